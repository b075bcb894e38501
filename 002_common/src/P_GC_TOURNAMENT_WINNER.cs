/*
 * Decodes a tournament winner record: account seq, a 61-byte nickname, a 4-byte mcc, guild seq, a
 * 61-byte guild name and the equipped character ID, 146 bytes after the header.
 */
using System;

public class P_GC_TOURNAMENT_WINNER : PACKET_BASE {
	public long		accountSeq;
	public int		mcc;
	public long		guildSeq;
	public int		equiped_char_ID;

	public byte[]	nickName = new byte[61];
	public byte[]	guildName = new byte[61];

    public P_GC_TOURNAMENT_WINNER () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        accountSeq = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		Buffer.BlockCopy(buffer, offset, nickName, 0, nickName.Length);
		offset += nickName.Length;
		// Here mcc is a 4-byte int read between the two name blocks, unlike the 16-byte block of
		// the same name in the tournament info packet.
		mcc = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		guildSeq = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		Buffer.BlockCopy(buffer, offset, guildName, 0, guildName.Length);
		offset += guildName.Length;
		equiped_char_ID = BitConverter.ToInt32(buffer, offset);
		offset += 4;

        return offset;
    }
}
