/*
 * Serializes a user mission list request that carries lastMissionType (4 bytes) and lastMissionSeq
 * (8 bytes) after the header.
 */
using System;
using System.IO;

public class P_CG_USER_MISSION_LIST : PACKET_BASE
{
	public int lastMissionType;
	public long lastMissionSeq;
	public P_CG_USER_MISSION_LIST()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_USER_MISSION_LIST;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.lastMissionType), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.lastMissionSeq), 0, 8);
		// This is the same layout as the extra reward request: size is header length + 12, then
		// the header is rewritten at offset 0.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
