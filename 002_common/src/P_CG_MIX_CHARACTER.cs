/*
 * Serializes a request made of the header followed by two item sequence numbers of 8 bytes each.
 */
using UnityEngine;
using System.IO;

public class P_CG_MIX_CHARACTER : PACKET_BASE
{
    public long[] userItemSeq = new long[2];                              // 유저 보유 시퀀스
    
    public P_CG_MIX_CHARACTER()     {      type = PROTOCOL.CG_MIX_CHARACTER;     }
	
	public override byte[] Encoding() 
	{
		MemoryStream ms = new MemoryStream ();
		
		byte[] buffer = base.Encoding ();
		ms.Write (buffer, 0, buffer.Length);
        for (int i = 0; i < 2; i++)
        {
            ms.Write(System.BitConverter.GetBytes(userItemSeq[i]), 0, 8);
        }
		// The header is encoded again with the full length and written over its first bytes, which
		// only fits if its encoded length stays the same.
		size = (int) ms.Length;		buffer = base.Encoding ();
		ms.Seek (0, SeekOrigin.Begin);		ms.Write (buffer, 0, buffer.Length);
		
		return ms.ToArray ();
	}
}
