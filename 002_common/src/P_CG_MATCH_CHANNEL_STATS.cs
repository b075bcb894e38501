/*
 * Builds a header-only request for match channel stats; the body is empty.
 */
using System.IO;

public class P_CG_MATCH_CHANNEL_STATS : PACKET_BASE
{
	public P_CG_MATCH_CHANNEL_STATS()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_MATCH_CHANNEL_STATS;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		// size is just the header length, and the re-encoded header written at offset 0 carries
		// it.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
