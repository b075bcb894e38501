/*
 * Serializes a lock or unlock request for a goods item: userItemSeq, then isLock. The header is
 * encoded again once size holds the total.
 */
using System.IO;
using System;

public class P_CG_LOCK_USER_ITEM_GOODS : PACKET_BASE
{
	public long userItemSeq;
	public bool isLock;

	public P_CG_LOCK_USER_ITEM_GOODS() {
		type = (int)TYPE.CG_LOCK_USER_ITEM_GOODS;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
	
		stream.Write(BitConverter.GetBytes(userItemSeq), 0, 8);
		// The bool takes one byte, so the payload is 8 + 1 = 9 bytes.
		stream.Write(BitConverter.GetBytes(isLock), 0, 1);

		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }
}
