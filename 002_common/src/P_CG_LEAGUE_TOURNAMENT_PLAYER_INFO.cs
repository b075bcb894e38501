/*
 * Serializes a header-only request; with no fields, size is just the header length, carried by the
 * second header written at offset 0.
 */
using System.IO;

public class P_CG_LEAGUE_TOURNAMENT_PLAYER_INFO : PACKET_BASE
{
	public P_CG_LEAGUE_TOURNAMENT_PLAYER_INFO()
	{
		type = (int)Packet_CG.PACKET_CG.CG_LEAGUE_TOURNAMENT_PLAYER_INFO;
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
