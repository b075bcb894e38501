/*
 * Serializes the extra reward request for one mission: the header, missionType in 4 bytes, then
 * missionSeq in 8, giving a 12-byte body.
 */
using System;
using System.IO;

public class P_CG_USER_MISSION_GUIDE_EXTRA_REWARD_REQ : PACKET_BASE
{
	public int missionType;
	public long missionSeq;
	public P_CG_USER_MISSION_GUIDE_EXTRA_REWARD_REQ()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_USER_MISSION_GUIDE_EXTRA_REWARD_REQ;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.missionType), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.missionSeq), 0, 8);
		// size is header length + 12. The header encoded with it is written back over the start of
		// the stream.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
