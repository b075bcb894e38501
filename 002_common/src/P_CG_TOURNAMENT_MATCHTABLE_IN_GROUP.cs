/*
 * Serializes stage and group as two 4-byte ints after the header, in that order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_TOURNAMENT_MATCHTABLE_IN_GROUP : PACKET_BASE
{
	public int stage;
	public int group;

	public P_CG_TOURNAMENT_MATCHTABLE_IN_GROUP()
	{
		type = (int)Packet_CG.PACKET_CG.CG_TOURNAMENT_MATCHTABLE_IN_GROUP;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(BitConverter.GetBytes(stage), 0, 4);
		ms.Write(BitConverter.GetBytes(group), 0, 4);
		// size is header length plus 8, and the header written again at offset 0 carries it.
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
