/*
 * Builds a header-only request whose type is set in the constructor; there is no body.
 */
using System.IO;

public class P_CG_UPDATE_IAP_INFO : PACKET_BASE
{
	public P_CG_UPDATE_IAP_INFO()
	{
		this.type = 10130;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		// size therefore equals the header length alone.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
