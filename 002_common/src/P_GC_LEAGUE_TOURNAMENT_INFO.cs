/*
 * Decodes a 40-byte body: a raw 32-byte tournament id followed by two Int32 values.
 */
using System;

public class P_GC_LEAGUE_TOURNAMENT_INFO : PACKET_BASE
{
	public byte[] tournamentID = new byte[32];
	public int state;
	public int stage;

	public P_GC_LEAGUE_TOURNAMENT_INFO() : base()
	{
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
	
		// The id stays as bytes. That places state at +32 and stage at +36 past the header.
		Buffer.BlockCopy(buffer, offset, tournamentID, 0, tournamentID.Length * sizeof(byte)); offset += tournamentID.Length * sizeof(byte);
		state = BitConverter.ToInt32(buffer, offset);	offset += sizeof(Int32);
		stage = BitConverter.ToInt32(buffer, offset);	offset += sizeof(Int32);

		return offset;
	}
}
