/*
 * Builds a header-only month stamp request.
 */
using System.IO;

public class P_CG_USE_MONTH_STAMP : PACKET_BASE
{
	public P_CG_USE_MONTH_STAMP()
	{
		this.type = 10129;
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
