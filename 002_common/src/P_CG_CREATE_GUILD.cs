/*
 * Serializes a guild creation request: the header, the 61-byte guildName, then mcc in 4 bytes.
 */
using System;
using System.IO;

public class P_CG_CREATE_GUILD : PACKET_BASE
{
	public int mcc;
	public byte[] guildName = new byte[61];
	public P_CG_CREATE_GUILD()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_CREATE_GUILD;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		// The name goes out before mcc, the reverse of the field order above. The wire layout
		// follows this write order, not the declarations, so keep it when editing.
		memoryStream.Write(this.guildName, 0, this.guildName.Length);
		memoryStream.Write(BitConverter.GetBytes(this.mcc), 0, 4);
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
