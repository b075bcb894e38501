/*
 * Serializes a request to add a chat block. Its payload is the 64-bit denyAccountSeq after the
 * header, and the header is encoded again once size is set.
 */
using System.IO;
using System;

public class P_CG_USER_CHAT_BLOCK_INSERT : PACKET_BASE
{

	public long denyAccountSeq;

	public P_CG_USER_CHAT_BLOCK_INSERT() {
		type = (int)TYPE.C_USER_CHAT_BLOCK_INSERT;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);

		
		stream.Write(BitConverter.GetBytes(denyAccountSeq), 0, 8);
		
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

}
