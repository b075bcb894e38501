/*
 * Serializes a guild skin change: the header, then skinID as a 4-byte int in the byte order
 * BitConverter uses on the running machine.
 */
using System;
using System.IO;

public class P_CG_CHANGE_GUILD_SKIN : PACKET_BASE
{
	public int skinID;
	public P_CG_CHANGE_GUILD_SKIN()
	{
		this.type = 10150;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.skinID), 0, 4);
		// The total length, header included, becomes size before the header is rebuilt.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
