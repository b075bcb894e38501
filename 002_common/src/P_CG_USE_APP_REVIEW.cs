/*
 * Builds a header-only app review request and also overrides decoding, which reads only what the
 * base reads.
 */
using System.IO;

public class P_CG_USE_APP_REVIEW : PACKET_BASE
{
	public P_CG_USE_APP_REVIEW()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_USE_APP_REVIEW;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
	/// <summary>
	/// No body fields follow the header, so the offset returned by base decoding is passed back
	/// unchanged.
	/// </summary>
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		return offset;
	}
}
