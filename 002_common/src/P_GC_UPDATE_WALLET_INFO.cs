/*
 * Decodes a wallet update: a one-byte beginner flag, true when nonzero, followed by the wallet
 * info record, which decodes itself.
 */
using System;

public class P_GC_UPDATE_WALLET_INFO : PACKET_BASE {
    public bool	beginner;
    public WALLET_INFO walletInfo = new WALLET_INFO();
              
    public P_GC_UPDATE_WALLET_INFO () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);
        
		beginner = BitConverter.ToBoolean(buffer, offset);
		offset += sizeof(bool);

        offset = walletInfo.Decoding(buffer, offset);        

        return offset;
    }
}
