/*
 * Builds a header-only request to update game record info; no fields follow the header.
 */
using System.IO;

public class P_CG_UPDATE_GAME_RECORD_INFO : PACKET_BASE
{
	public P_CG_UPDATE_GAME_RECORD_INFO()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_UPDATE_GAME_RECORD_INFO;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		// size counts only the header here, and the rebuilt header replaces the first in place.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
