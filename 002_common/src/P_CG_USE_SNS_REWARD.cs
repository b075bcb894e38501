/*
 * Serializes an SNS reward request: the header, then snsRewardType as 4 bytes.
 */
using System;
using System.IO;

public class P_CG_USE_SNS_REWARD : PACKET_BASE
{
	public int snsRewardType;
	public P_CG_USE_SNS_REWARD()
	{
		this.type = 10135;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.snsRewardType), 0, 4);
		// size is header length + 4 and reaches the output when the second header replaces the
		// first.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
