/*
 * Encodes and decodes a lottery reward packet laid out as the header, a mail record, then two
 * fixed 32-byte raw fields. Encoding writes a placeholder header, appends the body, then
 * re-encodes the header with the final length. Decoding reads the same layout in the same order.
 */
using System;
using System.IO;

public class P_GC_LOTTERY_EVENT_REWARD : PACKET_BASE
{
	public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

	public byte[] strIndexTitle = new byte[32];

	public byte[] strIndexContents = new byte[32];

	public P_GC_LOTTERY_EVENT_REWARD()
	{
	}

	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		byte[] numArray = this.userMailInfo.Encoding();
		memoryStream.Write(numArray, 0, numArray.Length);
		// Both fields are written as exactly 32 bytes, matching the fixed sizes Decoding copies
		// back.
		memoryStream.Write(this.strIndexTitle, 0, 32);
		memoryStream.Write(this.strIndexContents, 0, 32);
		// size is set after the body is written, and the header bytes already in the stream are
		// rewritten with it.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		// Overwriting in place only works if base.Encoding returns the same number of bytes both
		// times.
		memoryStream.Position = 0;
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		offset = this.userMailInfo.Decoding(buffer, offset);
		Buffer.BlockCopy(buffer, offset, this.strIndexTitle, 0, this.strIndexTitle.Length);
		offset += this.strIndexTitle.Length;
		Buffer.BlockCopy(buffer, offset, this.strIndexContents, 0, this.strIndexContents.Length);
		offset += this.strIndexContents.Length;
		return offset;
	}
}
