/*
 * Serializes one 4-byte stage value after the header, giving a size of header length plus 4 that
 * the rewritten header carries.
 */
using System.IO;

public class P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO : PACKET_BASE
{
	public int stage;

	public P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO()
	{
		type = (int)Packet_CG.PACKET_CG.CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(System.BitConverter.GetBytes(stage), 0, 4);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
