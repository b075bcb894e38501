/*
 * Serializes one 4-byte mileage ID after the header; size is header length plus 4 when the header
 * is written again at offset 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_SKILLMIX_MILEAGE_REWARD : PACKET_BASE
{
	public int mixMileageID;

	public P_CG_SKILLMIX_MILEAGE_REWARD()
	{
		type = (int)Packet_CG.PACKET_CG.CG_SKILLMIX_MILEAGE_REWARD;
	}

	public override byte[] Encoding()
	{
		MemoryStream ms = new MemoryStream();
		byte[] bytes = base.Encoding();
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(BitConverter.GetBytes(mixMileageID), 0, 4);
		size = (int)ms.Length;
		bytes = base.Encoding();
		ms.Seek(0, SeekOrigin.Begin);
		ms.Write(bytes, 0, bytes.Length);
		return ms.ToArray();
	}
}
