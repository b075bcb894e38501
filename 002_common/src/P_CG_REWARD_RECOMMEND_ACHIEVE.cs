/*
 * Serializes a request for a recommend achievement reward: the header, then reward_index in 4
 * bytes.
 */
using System;
using System.IO;

public class P_CG_REWARD_RECOMMEND_ACHIEVE : PACKET_BASE
{
	public int reward_index;
	public P_CG_REWARD_RECOMMEND_ACHIEVE()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_REWARD_RECOMMEND_ACHIEVE;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.reward_index), 0, 4);
		// size covers header and body alike, header length + 4, and reaches the output only
		// through the second base.Encoding call.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
