/*
 * Builds a header-only request for skill mix fever info; only the type set in the constructor
 * distinguishes it.
 */
using System.IO;

public class P_CG_SKILLMIX_FEVER_INFO : PACKET_BASE
{
	public P_CG_SKILLMIX_FEVER_INFO()
	{
		this.type = 10031;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		// With no body, size equals the header length.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
