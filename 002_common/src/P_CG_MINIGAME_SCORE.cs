/*
 * Serializes a header-only message whose size is the header length, carried by the second header
 * written over the first.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_MINIGAME_SCORE : PACKET_BASE
{
	public P_CG_MINIGAME_SCORE()
	{
		type = (int)Packet_CG.PACKET_CG.CG_MINIGAME_SCORE;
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
