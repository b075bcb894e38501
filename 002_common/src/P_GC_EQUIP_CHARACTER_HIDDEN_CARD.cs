// -- P_GC_EQUIP_CHARACTER_HIDDEN_CARD
public class P_GC_EQUIP_CHARACTER_HIDDEN_CARD : PACKET_BASE 
{
    public long userCharacterSeq;
    public int hiddenCardID;
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_EQUIP_CHARACTER_HIDDEN_CARD() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          // Passes startOffset rather than offset; the two are equal at this point, so the result
          // is the same.
          offset = base.Decoding(buffer, startOffset);
          // userCharacterSeq (8 bytes) and hiddenCardID (4 bytes) are read before the wallet, 12
          // bytes in all.
          userCharacterSeq = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          hiddenCardID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          offset = walletInfo.Decoding(buffer, offset);
         return offset;
    }
}
