/*
 * Builds a header-only request to use the ladder rank shield.
 */
using System.IO;

public class P_CG_USE_RANK_SHIELD_LADDER : PACKET_BASE
{
	public P_CG_USE_RANK_SHIELD_LADDER()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_USE_RANK_SHIELD_LADDER;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		// size is set to the header's length before the header is rebuilt and rewritten.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
