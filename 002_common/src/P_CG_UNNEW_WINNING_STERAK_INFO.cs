/*
 * Encodes a packet of type 10032 that has no body beyond the base header.
 */
using UnityEngine;
using System.IO;

public class P_CG_UNNEW_WINNING_STERAK_INFO : PACKET_BASE
{
	public P_CG_UNNEW_WINNING_STERAK_INFO () 
	{
		type = 10032;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream ();

		byte[] buffer = base.Encoding ();
		ms.Write (buffer, 0, buffer.Length);

		// The header is encoded once to measure its length, the length is stored in size, and the
		// header is then encoded again and written over the first copy.
		size = (int)ms.Length;
		buffer = base.Encoding ();
		ms.Seek (0, SeekOrigin.Begin);
		ms.Write (buffer, 0, buffer.Length);

		return ms.ToArray ();
	}
}
