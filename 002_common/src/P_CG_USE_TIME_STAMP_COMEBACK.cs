/*
 * Serializes a header-only request; size is the header length, carried by the header written a
 * second time at offset 0.
 */
using System.IO;

public class P_CG_USE_TIME_STAMP_COMEBACK : PACKET_BASE
{
	public P_CG_USE_TIME_STAMP_COMEBACK()
	{
		type = (int)Packet_CG.PACKET_CG.CG_USE_TIME_STAMP_COMEBACK;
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
