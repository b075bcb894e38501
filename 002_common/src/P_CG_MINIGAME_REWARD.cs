/*
 * Serializes one 4-byte step value after the header; the header is then rewritten at offset 0
 * carrying size, header length plus 4.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_MINIGAME_REWARD : PACKET_BASE
{
	public int step;

	public P_CG_MINIGAME_REWARD()
	{
		type = (int)Packet_CG.PACKET_CG.CG_MINIGAME_REWARD;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(BitConverter.GetBytes(step), 0, 4);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
