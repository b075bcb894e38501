/*
 * Reads a one-byte result flag followed by wallet data.
 */
using System;
	
public class P_GC_LEAGUE_TOURNAMENT_APPLY : PACKET_BASE
{
	public bool result;
	public WALLET_INFO walletInfo = new WALLET_INFO();
		
	public P_GC_LEAGUE_TOURNAMENT_APPLY() : base()
	{
	}
		
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
	
		// ToBoolean treats any nonzero byte as true, and exactly one byte is consumed.
		result = BitConverter.ToBoolean(buffer, offset);		offset += sizeof(Boolean);
		
		offset = walletInfo.Decoding(buffer, offset);
		
		return offset;
	}
}
