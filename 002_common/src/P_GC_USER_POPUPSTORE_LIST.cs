/*
 * Reads 20 store records, then an Int32 count that follows them.
 */
using System;

public class P_GC_USER_POPUPSTORE_LIST : PACKET_BASE
{		
	public int count = 0;
	public USER_POPUPSTORE_INFO[] popupstoreInfos = new USER_POPUPSTORE_INFO[20];
	
	public P_GC_USER_POPUPSTORE_LIST() : base()
	{
		// The records are created once here and refilled by every later Decoding.
		for (int i = 0; i < 20; ++i)
			popupstoreInfos[i] = new USER_POPUPSTORE_INFO();
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		
        for (int i = 0; i < 20; ++i)
            offset = popupstoreInfos[i].Decoding(buffer, offset);

        // On the wire, count comes after all 20 records.
        count = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);

        return offset;		
	}
}
