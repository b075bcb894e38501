/*
 * Serializes a request to update the user's mcc value: the header, then mcc as a 4-byte int.
 */
using System;
using System.IO;

public class P_CG_UPDATE_USER_MCC : PACKET_BASE
{
	public int mcc;
	public P_CG_UPDATE_USER_MCC()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_UPDATE_USER_MCC;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.mcc), 0, 4);
		// size is header length + 4. The second header overwrites the first at offset 0.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
