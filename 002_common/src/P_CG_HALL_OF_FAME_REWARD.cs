/*
 * Serializes an account sequence and a tournament ID after the header, then rewrites the header at
 * offset 0 with the final size.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_HALL_OF_FAME_REWARD : PACKET_BASE
{
	public Int64 accountSeq; // 유저의 고유 ID
	public int tournamentID; // 토너먼트 ID

	public P_CG_HALL_OF_FAME_REWARD()
	{
		type = (int)Packet_CG.PACKET_CG.CG_HALL_OF_FAME_REWARD;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		// The Int64 takes 8 bytes and the int 4, so size is the header length plus 12.
		ms.Write(BitConverter.GetBytes(accountSeq), 0, 8);
		ms.Write(BitConverter.GetBytes(tournamentID), 0, 4);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
