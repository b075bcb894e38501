/*
 * Decodes a skill enchant reply built from fixed-size sections: the skill item record, six 8-byte
 * seq values, wallet info, six 4-byte multipliers and six other-item records.
 */
using System;

public class P_GC_ENCHANT_SKILL : PACKET_BASE {
	public USER_ITEM_SKILL	userItemInfo = new USER_ITEM_SKILL();
	
	public long[]	seq_list = new long[6];
	public WALLET_INFO walletInfo = new WALLET_INFO();
    public int[] enchantMultiply = new int[6];

	public USER_ITEM_OTHER[] userItemOther = new USER_ITEM_OTHER[6];

    public P_GC_ENCHANT_SKILL () {
		// The six other-item slots are created here because Decoding calls Decoding on them in
		// place and never allocates them itself.
		for ( int i = 0 ; i < 6 ; ++i ) {
			userItemOther[i] = new USER_ITEM_OTHER();
		}
	}
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);

		offset = userItemInfo.Decoding(buffer, offset);
		// The six seq values take 48 bytes; the six multipliers read after the wallet take 24.
		for ( int i = 0 ; i < 6 ; ++i ) {
			seq_list[i] = BitConverter.ToInt64(buffer, offset);
			offset += 8;
		}

		offset = walletInfo.Decoding(buffer, offset);

		for ( int i = 0 ; i < 6 ; ++i ) {
			enchantMultiply[i] = BitConverter.ToInt32(buffer, offset);
			offset += 4;
		}
		for ( int i = 0 ; i < 6 ; ++i ) {
			offset = userItemOther[i].Decoding(buffer, offset);
		}

        return offset;
    }
}
