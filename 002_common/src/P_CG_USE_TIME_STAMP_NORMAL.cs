/*
 * Serializes a header-only request; the second header, written over the first, carries size as the
 * header length.
 */
using System.IO;

public class P_CG_USE_TIME_STAMP_NORMAL : PACKET_BASE
{
	public P_CG_USE_TIME_STAMP_NORMAL()
	{
		type = (int)Packet_CG.PACKET_CG.CG_USE_TIME_STAMP_NORMAL;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
