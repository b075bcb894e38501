using System;

public class P_GC_REWARD_USER_MISSION_ACHIEVE : PACKET_BASE
{
	public byte[] msg = new byte[32];

	public byte[] google = new byte[32];

	public byte[] apple = new byte[32];

	public P_GC_REWARD_USER_MISSION_ACHIEVE()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = base.Decoding(buffer, startOffset);
		// Three fixed 32-byte fields are copied raw, with no terminator handling, for 96 bytes in
		// all.
		Buffer.BlockCopy(buffer, num, this.msg, 0, (int)this.msg.Length);
		num += (int)this.msg.Length;
		Buffer.BlockCopy(buffer, num, this.google, 0, (int)this.google.Length);
		num += (int)this.google.Length;
		Buffer.BlockCopy(buffer, num, this.apple, 0, (int)this.apple.Length);
		num += (int)this.apple.Length;
		return num;
	}
}
