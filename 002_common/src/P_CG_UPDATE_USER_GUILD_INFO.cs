/*
 * Sends a header-only request to update the user's guild info. Size is set to the header length,
 * and the header is then encoded again in place.
 */
using System.IO;

public class P_CG_UPDATE_USER_GUILD_INFO : PACKET_BASE
{

	public P_CG_UPDATE_USER_GUILD_INFO() {
		type = (int)TYPE.C_UPDATE_USER_GUILD_INFO;	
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
