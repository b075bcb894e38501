/*
 * Builds a header-only request for the start package popup; no body bytes follow.
 */
using System.IO;

public class P_CG_INIT_START_PACKAGE_POPUP : PACKET_BASE
{
	public P_CG_INIT_START_PACKAGE_POPUP()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_INIT_START_PACKAGE_POPUP;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		// Re-encoding after setting size relies on the header having the same length both times,
		// since it overwrites bytes in place.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
