/*
 * Serializes four 4-byte ints after the header in this order: stage, group, rank ladder group and
 * its index.
 */
using System.IO;

public class P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP : PACKET_BASE
{
	public int stage;
	public int group;
	public int rankLadderGroup;
	public int rankLadderGroupIndex;

	public P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP()
	{
		type = 10073;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(System.BitConverter.GetBytes(stage), 0, 4);
		ms.Write(System.BitConverter.GetBytes(group), 0, 4);
		ms.Write(System.BitConverter.GetBytes(rankLadderGroup), 0, 4);
		ms.Write(System.BitConverter.GetBytes(rankLadderGroupIndex), 0, 4);
		// Size is header length plus 16; the field order above is the byte order a reader of this
		// message must follow.
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
