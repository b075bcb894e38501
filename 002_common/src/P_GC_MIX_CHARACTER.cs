/*
 * Decodes the reply to a mix request in a fixed order: the header, two 8-byte sequence numbers, a
 * character item and then the wallet. Each nested decoder returns the offset where the next one
 * starts.
 */
using UnityEngine;

public class P_GC_MIX_CHARACTER : PACKET_BASE
{
    public long[] mixUserItemSeq = new long[2];                         // 조합에 사용된 유저보유시퀀스
    public USER_ITEM_CHARACTER userItemInfo = new USER_ITEM_CHARACTER();// 조합된 카드 정보
    public WALLET_INFO walletInfo = new WALLET_INFO();                  // 금액 정보

    public P_GC_MIX_CHARACTER() { }

    public override int Decoding (byte[] buffer, int startOffset )
	{
		int offset = startOffset;
		
		offset = base.Decoding (buffer, offset);
        for (int i = 0; i < 2; i++)
        {
            mixUserItemSeq[i] = System.BitConverter.ToInt64(buffer, offset);
            offset += 8;
        }
        offset = userItemInfo.Decoding(buffer, offset);
		offset = walletInfo.Decoding (buffer, offset);
		
        return offset;
    }
}
