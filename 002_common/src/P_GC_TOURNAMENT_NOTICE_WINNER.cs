/*
 * Decodes a tournament winner notice: an 8-byte account seq, a 61-byte nickname block, an 8-byte
 * guild seq and a 61-byte guild name block, 138 bytes after the header.
 */
using System;

public class P_GC_TOURNAMENT_NOTICE_WINNER : PACKET_BASE {
	public long	accountSeq;
	public long	guildSeq;

	public byte[]	nickName = new byte[61];
	public byte[]	guildName = new byte[61];

    public P_GC_TOURNAMENT_NOTICE_WINNER () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        accountSeq = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		// The name blocks are copied as raw bytes of fixed length; no text decoding happens here.
		Buffer.BlockCopy(buffer, offset, nickName, 0, nickName.Length);
		offset += nickName.Length;

		guildSeq = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		Buffer.BlockCopy(buffer, offset, guildName, 0, guildName.Length);
		offset += guildName.Length;

        return offset;
    }
}
