/*
 * Decodes a mission-complete item list: a 4-byte maxCount after the header, then twenty
 * USER_MISSION_COMPLETE_ITEM_INFO records.
 */
using System;

public class P_GC_USER_MISSION_COMPLETE_ITEM_LIST : PACKET_BASE {
	public int	maxCount;
    public USER_MISSION_COMPLETE_ITEM_INFO[] itemlList = new USER_MISSION_COMPLETE_ITEM_INFO[20];

    public P_GC_USER_MISSION_COMPLETE_ITEM_LIST () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
		
		maxCount = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        // All twenty slots are decoded whatever maxCount holds; each gets a new instance, and the
        // offset advances through each record in turn.
        for(int loop = 0 ; loop < itemlList.Length  ; loop++)
        {
            itemlList[loop] = new USER_MISSION_COMPLETE_ITEM_INFO();
            offset = itemlList[loop].Decoding(buffer, offset);    
        }
        
        return offset;
    }
}
