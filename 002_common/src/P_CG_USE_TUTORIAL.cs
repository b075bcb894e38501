/*
 * Serializes a tutorial progress request. After the header come tutorialIndex and state (4 bytes
 * each), three item sequence numbers (8 bytes each), then iteminfoID_Dice (4 bytes).
 */
using System;
using System.IO;

public class P_CG_USE_TUTORIAL : PACKET_BASE
{
	public int tutorialIndex;
	public int state;
	public long userItemSeq_character;
	public long userItemSeq_DiceDust;
	public long userItemSeq_Goods;
	public int iteminfoID_Dice;
	public P_CG_USE_TUTORIAL()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_USE_TUTORIAL;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.tutorialIndex), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.state), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.userItemSeq_character), 0, 8);
		memoryStream.Write(BitConverter.GetBytes(this.userItemSeq_DiceDust), 0, 8);
		memoryStream.Write(BitConverter.GetBytes(this.userItemSeq_Goods), 0, 8);
		memoryStream.Write(BitConverter.GetBytes(this.iteminfoID_Dice), 0, 4);
		// The body is 4 + 4 + 8 + 8 + 8 + 4 = 36 bytes, so size is header length + 36. The rebuilt
		// header then overwrites offset 0.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
