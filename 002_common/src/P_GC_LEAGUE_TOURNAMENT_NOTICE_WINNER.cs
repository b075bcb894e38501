/*
 * Decodes a 138-byte body: an Int64 account sequence, a 61-byte name buffer, an Int64 guild
 * sequence, then a 61-byte guild name buffer.
 */
using System;

public class P_GC_LEAGUE_TOURNAMENT_NOTICE_WINNER : PACKET_BASE
{
	public long accountSeq;
	public long guildSeq;
	public byte[] nickName = new byte[61];
	public byte[] guildName = new byte[61];
		
	public P_GC_LEAGUE_TOURNAMENT_NOTICE_WINNER() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
	
		accountSeq = BitConverter.ToInt64(buffer, offset);			offset += sizeof(Int64);
		// The name stays as raw bytes, and turning it into text is left to the caller. This places
		// guildSeq at +69 past the header.
		Buffer.BlockCopy(buffer, offset, nickName, 0, nickName.Length);					offset += nickName.Length;

		guildSeq = BitConverter.ToInt64(buffer, offset);			offset += sizeof(Int64);
		Buffer.BlockCopy(buffer, offset, guildName, 0, guildName.Length);					offset += guildName.Length;

		
		return offset;
	}
}
