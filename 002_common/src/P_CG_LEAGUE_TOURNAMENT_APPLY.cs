/*
 * Serializes a header-only request; size is set to the header length and the header is then
 * rewritten over itself.
 */
using System.IO;

public class P_CG_LEAGUE_TOURNAMENT_APPLY : PACKET_BASE
{
	public P_CG_LEAGUE_TOURNAMENT_APPLY()
	{
		type = (int)Packet_CG.PACKET_CG.CG_LEAGUE_TOURNAMENT_APPLY;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
