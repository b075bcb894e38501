// -- P_GC_RESELL_GOODS
public class P_GC_RESELL_GOODS : PACKET_BASE 
{
    public long[] userItemSeq = new long[ 10 ];
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_RESELL_GOODS() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          // Ten 8-byte values, 80 bytes in total, come before the wallet, and all ten are read
          // whatever their contents. The wallet then ends the packet.
          for( int i = 0; i < 10; i++)
          {
            userItemSeq[i] = System.BitConverter.ToInt64(buffer, offset);
            offset += 8;
          }
        
          offset = walletInfo.Decoding(buffer, offset);
         return offset;
    }
}
