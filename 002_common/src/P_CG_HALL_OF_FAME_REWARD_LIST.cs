/*
 * Serializes one 8-byte account sequence after the header; size becomes header length plus 8
 * before the header is rewritten at offset 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_HALL_OF_FAME_REWARD_LIST : PACKET_BASE
{
	public Int64 accountSeq;

	public P_CG_HALL_OF_FAME_REWARD_LIST()
	{
		type = (int)Packet_CG.PACKET_CG.CG_HALL_OF_FAME_REWARD_LIST;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(BitConverter.GetBytes(accountSeq), 0, 8);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
