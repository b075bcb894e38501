/*
 * Decodes a time box use reply: a 4-byte slot number, then an other-item record and the equipped
 * time box record, each nested record returning the offset where the next begins.
 */
using System;

public class P_GC_USE_TIMEBOX : PACKET_BASE {
    public int		slotNo;
	public USER_ITEM_OTHER	userItemOther = new USER_ITEM_OTHER();
	public USER_EQUIP_TIMEBOX	userEquipTimeBox = new USER_EQUIP_TIMEBOX();

    public P_GC_USE_TIMEBOX () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
		
		this.slotNo = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        
        offset = userItemOther.Decoding(buffer, offset);
        offset = userEquipTimeBox.Decoding(buffer, offset);

        return offset;
    }
}
