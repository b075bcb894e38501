// -- P_GC_BUY_ITEM_PACKAGE
public class P_GC_BUY_ITEM_PACKAGE : PACKET_BASE 
{
    /// <summary>
    /// The only scalar, read as 4 bytes directly after the header; this reply has no mallSeq.
    /// </summary>
    public int productID;
    public WALLET_INFO walletInfo = new WALLET_INFO();
    /// <summary>
    /// Six mail slots, filled between the wallet and the privilege info.
    /// </summary>
    public USER_MAIL_INFO[] userMailInfo = new USER_MAIL_INFO[ 6 ];
    public USER_PRIVILEGE_INFO privilegeInfo = new USER_PRIVILEGE_INFO();

    public P_GC_BUY_ITEM_PACKAGE() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          productID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          offset = walletInfo.Decoding(buffer, offset);
          for( int i = 0; i < 6; i++)
          {
            userMailInfo[i] = new USER_MAIL_INFO();
            offset = userMailInfo[i].Decoding(buffer, offset);
          }
        
          // Privilege info comes last, so its Decoding result is the offset returned to the
          // caller.
          offset = privilegeInfo.Decoding(buffer, offset);
         return offset;
    }
}
