/*
 * Serializes a skill enchant request: userItemSeq, followed by six 64-bit entries from seq_list.
 * The header is encoded again once size is known.
 */
using System.IO;
using System;

public class P_CG_ENCHANT_SKILL : PACKET_BASE
{
	public long userItemSeq;
	public long[] seq_list = new long[6];

	public P_CG_ENCHANT_SKILL() 
	{
		type = (int)TYPE.CG_ENCAHNT_SKILL;
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
	
		stream.Write(BitConverter.GetBytes(userItemSeq), 0, 8);
		// Exactly six entries are written, so seq_list must hold at least six; the payload is 8 +
		// 6*8 = 56 bytes.
		for( int i = 0 ; i < 6 ; ++i )
		{
		    stream.Write(BitConverter.GetBytes(seq_list[ i ]), 0, 8);
		}

		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }
}
