/*
 * Serializes the last tournament ID as an 8-byte long after the header, so size is header length
 * plus 8 when the header is rewritten.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_TOURNAMENT_TOP_RECORD : PACKET_BASE
{
	public long lastTournamentID;

	public P_CG_TOURNAMENT_TOP_RECORD()
	{
		type = (int)Packet_CG.PACKET_CG.CG_TOURNAMENT_TOP_RECORD;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(BitConverter.GetBytes(lastTournamentID), 0, 8);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
