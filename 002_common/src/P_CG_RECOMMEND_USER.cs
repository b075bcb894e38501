/*
 * Serializes a user recommendation request: the header followed by recommend_account_Seq as 8
 * bytes in the machine's byte order.
 */
using System;
using System.IO;

public class P_CG_RECOMMEND_USER : PACKET_BASE
{
	public long recommend_account_Seq;
	public P_CG_RECOMMEND_USER()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_RECOMMEND_USER;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.recommend_account_Seq), 0, 8);
		// The stream is rewound to 0 so that the size-bearing header replaces the first copy
		// without moving the body.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
