/*
 * Serializes a tutorial skip request: the header followed by tutorialIndex as 4 bytes.
 */
using System;
using System.IO;

public class P_CG_SKIP_TUTORIAL : PACKET_BASE
{
	public int tutorialIndex;
	public P_CG_SKIP_TUTORIAL()
	{
		this.type = (int)Packet_CG.PACKET_CG.CG_SKIP_TUTORIAL;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.tutorialIndex), 0, 4);
		// size is header length + 4. The header is then encoded again and written over the first
		// copy.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
