/*
 * Serializes one 4-byte stage value after the header, then rewrites the header at offset 0 with
 * size, header length plus 4.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_TOURNAMENT_MATCHTABLE_INFO : PACKET_BASE
{
	public int stage;

	public P_CG_TOURNAMENT_MATCHTABLE_INFO()
	{
		type = (int)Packet_CG.PACKET_CG.CG_TOURNAMENT_MATCHTABLE_INFO;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(BitConverter.GetBytes(stage), 0, 4);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
