/*
 * Builds the client request to remove a member from a guild. After the header come guildSeq (8
 * bytes), mcc (4), targetSeq (8) and the 61-byte targetName buffer, in that order.
 */
using System;
using System.IO;

public class P_CG_BANISH_GUILD : PACKET_BASE
{
	public long guildSeq;
	public int mcc;
	public long targetSeq;
	public byte[] targetName = new byte[61];
	public P_CG_BANISH_GUILD()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_BANISH_GUILD;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.guildSeq), 0, 8);
		memoryStream.Write(BitConverter.GetBytes(this.mcc), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.targetSeq), 0, 8);
		memoryStream.Write(this.targetName, 0, this.targetName.Length);
		// size counts header plus body, here header length + 81. The header is then re-encoded
		// with it and written over the first bytes, which relies on the header having the same
		// length both times.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
