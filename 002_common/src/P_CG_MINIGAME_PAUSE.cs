/*
 * Serializes the pause flag as one byte, 1 for true and 0 for false, after the header, so size is
 * header length plus 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_MINIGAME_PAUSE : PACKET_BASE
{
	public bool isPause;

	public P_CG_MINIGAME_PAUSE()
	{
		type = 10053;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(BitConverter.GetBytes(isPause), 0, 1);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
