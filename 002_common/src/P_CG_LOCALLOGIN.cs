/*
 * Serializes a local-login packet whose only payload is the 4-byte timezone integer in host byte
 * order. The header is encoded again after size is set.
 */
using System.IO;
using System;

public class P_CG_LOCALLOGIN : PACKET_BASE
{

	public int timezone;

	public P_CG_LOCALLOGIN() {
		type = (int)TYPE.C_LOCALLOGIN;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);

		
		stream.Write(BitConverter.GetBytes(timezone), 0, 4);
		
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

}
