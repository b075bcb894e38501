/*
 * Serializes a user mission notice: the header, then mltType in 4 bytes and mlSeq in 8, for a
 * 12-byte body.
 */
using System;
using System.IO;

public class P_CG_NOTICE_USER_MISSION : PACKET_BASE
{
	public int mltType;
	public long mlSeq;
	public P_CG_NOTICE_USER_MISSION()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_NOTICE_USER_MISSION;
		// mlSeq starts at -1 rather than 0, so a packet sent without setting it carries -1, which
		// is all 8 bytes 0xFF.
		this.mlSeq = -1L;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.mltType), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.mlSeq), 0, 8);
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
