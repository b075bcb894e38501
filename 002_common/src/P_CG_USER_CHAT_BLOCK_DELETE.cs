/*
 * Serializes a request to remove a chat block. Its payload is the 64-bit allowAccountSeq after the
 * header, and the header is encoded again once size is set.
 */
using System.IO;
using System;

public class P_CG_USER_CHAT_BLOCK_DELETE : PACKET_BASE
{

	public long allowAccountSeq;

	public P_CG_USER_CHAT_BLOCK_DELETE() {
		type = (int)TYPE.C_USER_CHAT_BLOCK_DELETE;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);

		
		stream.Write(BitConverter.GetBytes(allowAccountSeq), 0, 8);
		
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

}
