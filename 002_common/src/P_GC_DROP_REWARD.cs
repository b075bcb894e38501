/*
 * Decodes three consecutive 4-byte integers after the header, so the returned offset is always the
 * end of the header plus 12.
 */
using System;

public class P_GC_DROP_REWARD : PACKET_BASE
{
	public int dropreward_repeat_value;

	public int dropreward_accrue_value;

	public int gainDropReward;

	public P_GC_DROP_REWARD()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		// Each integer is read in the platform byte order that BitConverter uses.
		this.dropreward_repeat_value = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.dropreward_accrue_value = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.gainDropReward = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}
