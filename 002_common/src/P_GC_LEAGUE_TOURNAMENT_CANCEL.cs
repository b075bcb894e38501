/*
 * Copies a fixed 32-byte tournament id out of the body as raw bytes, without converting it to
 * text.
 */
using System;

public class P_GC_LEAGUE_TOURNAMENT_CANCEL : PACKET_BASE
{
	public byte[] tournamentID = new byte[32];

	public P_GC_LEAGUE_TOURNAMENT_CANCEL() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);

		// BlockCopy throws if fewer than 32 bytes remain after the header.
		Buffer.BlockCopy(buffer, offset, tournamentID, 0, tournamentID.Length * sizeof(byte)); offset += tournamentID.Length * sizeof(byte);

		return offset;
	}
}
