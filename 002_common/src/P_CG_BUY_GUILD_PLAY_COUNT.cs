/*
 * Builds a packet of type CG_BUY_GUILD_PLAY_COUNT that carries only the base header. Encoding
 * writes that header, stores its length in size, then encodes the header again over offset 0.
 * Decoding reads nothing more than the header.
 */
using System.IO;

public class P_CG_BUY_GUILD_PLAY_COUNT : PACKET_BASE
{

	public P_CG_BUY_GUILD_PLAY_COUNT() 
	{
		type = (int)TYPE.CG_BUY_GUILD_PLAY_COUNT;
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int iStartOffset = base.Decoding(buffer, startOffset);
        return iStartOffset;
    }
}
