/*
 * Serializes a powder mall slot purchase as the header followed by slotIndex in 4 bytes.
 */
using System;
using System.IO;

public class P_CG_BUY_SLOT_POWDER_MALL : PACKET_BASE
{
	public int slotIndex;
	public P_CG_BUY_SLOT_POWDER_MALL()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_BUY_SLOT_POWDER_MALL;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.slotIndex), 0, 4);
		// size is header length + 4, and it only appears in the output once the header is
		// re-encoded and written back at the start.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
