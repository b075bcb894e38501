/*
 * Serializes a skill-ability-change request with two 64-bit values, userItemSeq and then
 * userItemOtherSeq. That makes 16 payload bytes after the base header, which is encoded again once
 * size is set.
 */
using System.IO;
using System;

public class P_CG_ENCHANT_SKILL_ABILITY_CHANGE : PACKET_BASE
{
	public long userItemSeq;
	public long userItemOtherSeq;

	public P_CG_ENCHANT_SKILL_ABILITY_CHANGE() 
	{
		type = (int)TYPE.CG_ENCHANT_SKILL_ABILITY_CHANGE;
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
	
		stream.Write(BitConverter.GetBytes(userItemSeq), 0, 8);
		stream.Write(BitConverter.GetBytes(userItemOtherSeq), 0, 8);

		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }
}
