// -- P_GC_RESELL_CHARACTER
public class P_GC_RESELL_CHARACTER : PACKET_BASE 
{
    public int titleID;
    /// <summary>
    /// Ten 8-byte values decoded first, taking up 80 bytes after the header.
    /// </summary>
    public long[] userItemSeq = new long[ 10 ];
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_RESELL_CHARACTER() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          for( int i = 0; i < 10; i++)
          {
            userItemSeq[i] = System.BitConverter.ToInt64(buffer, offset);
            offset += 8;
          }
        
          offset = walletInfo.Decoding(buffer, offset);
          // On the wire titleID comes after the wallet, although it is declared first; the
          // returned offset includes its 4 bytes.
          titleID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
         return offset;
    }
}
