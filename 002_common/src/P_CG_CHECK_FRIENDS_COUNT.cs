/*
 * Sends a header-only friends-count request. Encoding writes the base header, stores its length as
 * size, and then encodes the header again over offset 0.
 */
using System.IO;

public class P_CG_CHECK_FRIENDS_COUNT : PACKET_BASE
{

	public P_CG_CHECK_FRIENDS_COUNT() {
		type = (int)TYPE.C_REQ_CHECK_FRIENDS_COUNT;	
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

}
