/*
 * Serializes an advertising use request: the header, then advertisingType as 4 bytes.
 */
using System;
using System.IO;

public class P_CG_USE_ADVERTISING : PACKET_BASE
{
	public int advertisingType;
	public P_CG_USE_ADVERTISING()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_USE_ADVERTISING;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.advertisingType), 0, 4);
		// size is header length + 4, and the stream is rewound so the rebuilt header replaces the
		// first.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
