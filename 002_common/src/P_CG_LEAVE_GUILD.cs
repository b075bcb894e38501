/*
 * Serializes a request to leave a guild: the header, then guildSeq in 8 bytes.
 */
using System;
using System.IO;

public class P_CG_LEAVE_GUILD : PACKET_BASE
{
	public long guildSeq;
	public P_CG_LEAVE_GUILD()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_LEAVE_GUILD;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.guildSeq), 0, 8);
		// With the header counted, size is header length + 8. The header is rewritten at the start
		// after this.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
