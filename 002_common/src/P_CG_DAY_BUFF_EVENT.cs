/*
 * Serializes a day buff event request that has no body, so the packet is only the header.
 */
using System.IO;

public class P_CG_DAY_BUFF_EVENT : PACKET_BASE
{
	public P_CG_DAY_BUFF_EVENT()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_DAY_BUFF_EVENT;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		// size here equals the header's own length, which the rebuilt header then carries.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
