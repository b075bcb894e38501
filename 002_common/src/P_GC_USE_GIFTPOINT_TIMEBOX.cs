/*
 * Decodes a gift-point time box use reply: slotNo, reduceMin and timeBoxEffectGrade as 4-byte
 * ints, then wallet info and the equipped time box record.
 */
using System;

public class P_GC_USE_GIFTPOINT_TIMEBOX : PACKET_BASE {
    public int		slotNo;
    public int		reduceMin;
    public int		timeBoxEffectGrade;    
	public WALLET_INFO		userWalletInfo = new WALLET_INFO();
	public USER_EQUIP_TIMEBOX	userEquipTimeBox = new USER_EQUIP_TIMEBOX();

    public P_GC_USE_GIFTPOINT_TIMEBOX () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
		
		this.slotNo = BitConverter.ToInt32(buffer, offset);
        offset += 4;

		this.reduceMin = BitConverter.ToInt32(buffer, offset);
        offset += 4;
		
		this.timeBoxEffectGrade = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        
        // The two nested records start 12 bytes past the header, with wallet info first; swapping
        // them would misread both.
        offset = userWalletInfo.Decoding(buffer, offset);
        offset = userEquipTimeBox.Decoding(buffer, offset);

        return offset;
    }
}
