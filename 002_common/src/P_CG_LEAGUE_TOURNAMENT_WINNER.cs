/*
 * Serializes one 4-byte rank ladder grade after the header, so size is header length plus 4 when
 * the header is rewritten.
 */
using System.IO;

public class P_CG_LEAGUE_TOURNAMENT_WINNER : PACKET_BASE
{
	public int rankLadderGrade;
	public P_CG_LEAGUE_TOURNAMENT_WINNER()
	{
		type = 10074;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(System.BitConverter.GetBytes(rankLadderGrade), 0, 4);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
