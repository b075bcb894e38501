/*
 * Decodes a make-item list: a 4-byte maxCount, then twenty USER_MAKE_ITEM_INFO records.
 */
using System;

public class P_GC_USER_MAKE_ITEM_LIST : PACKET_BASE {
	public int	maxCount;
    public USER_MAKE_ITEM_INFO[] itemlList = new USER_MAKE_ITEM_INFO[20];

    public P_GC_USER_MAKE_ITEM_LIST () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
		
		maxCount = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        // The loop covers all twenty array slots, and maxCount does not limit how many records are
        // read, so the layout has a fixed size.
        for(int loop = 0 ; loop < itemlList.Length  ; loop++)
        {
            itemlList[loop] = new USER_MAKE_ITEM_INFO();
            offset = itemlList[loop].Decoding(buffer, offset);    
        }
        
        return offset;
    }
}
