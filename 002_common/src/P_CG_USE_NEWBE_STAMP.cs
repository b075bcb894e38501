/*
 * Builds a header-only CG_USE_NEWBE_STAMP request.
 */
using System.IO;

public class P_CG_USE_NEWBE_STAMP : PACKET_BASE
{
	public P_CG_USE_NEWBE_STAMP()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_USE_NEWBE_STAMP;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		// size is the header's own length, then the header is encoded again with it.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
