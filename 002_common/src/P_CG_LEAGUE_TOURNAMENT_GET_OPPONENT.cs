/*
 * Serializes a rank ladder group and its index as two 4-byte ints after the header, so size is
 * header length plus 8 when the header is rewritten.
 */
using System.IO;

public class P_CG_LEAGUE_TOURNAMENT_GET_OPPONENT : PACKET_BASE
{
	public int rankLadderGroup;
	public int rankLadderGroupIndex;

	public P_CG_LEAGUE_TOURNAMENT_GET_OPPONENT()
	{
		type = 10075;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(System.BitConverter.GetBytes(rankLadderGroup), 0, 4);
		ms.Write(System.BitConverter.GetBytes(rankLadderGroupIndex), 0, 4);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
