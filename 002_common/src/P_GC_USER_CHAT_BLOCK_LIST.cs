/*
 * Decodes a chat block list as exactly twenty 8-byte account seqs after the header, so the body is
 * always 160 bytes.
 */
using System;

public class P_GC_USER_CHAT_BLOCK_LIST : PACKET_BASE {
	public long[] chatBlockAccountSeqs = new long[20];

    public P_GC_USER_CHAT_BLOCK_LIST () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        for ( int tIndex = 0; tIndex < 20 ; ++tIndex )
		{
			chatBlockAccountSeqs[tIndex] = BitConverter.ToInt64(buffer, offset);
			offset += 8;
		}

        return offset;
    }
}
