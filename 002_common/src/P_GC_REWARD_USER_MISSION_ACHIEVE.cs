/*
 * Decodes three fixed 32-byte raw fields after the header, in the order msg, google, apple, so the
 * body is always 96 bytes.
 */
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
		int offset = base.Decoding(buffer, startOffset);
		// The fields are copied as raw bytes, and no text decoding is done here.
		Buffer.BlockCopy(buffer, offset, this.msg, 0, this.msg.Length);
		offset += this.msg.Length;
		Buffer.BlockCopy(buffer, offset, this.google, 0, this.google.Length);
		offset += this.google.Length;
		Buffer.BlockCopy(buffer, offset, this.apple, 0, this.apple.Length);
		offset += this.apple.Length;
		return offset;
	}
}
