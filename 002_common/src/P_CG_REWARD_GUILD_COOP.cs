/*
 * Encodes and decodes a guild co-op reward request made of guildSeq (8 bytes) and rewardCoopGrade
 * (4 bytes). Decoding reads these fields in the same order that Encoding writes them.
 */
using System.IO;
using System;

public class P_CG_REWARD_GUILD_COOP : PACKET_BASE
{

	public long guildSeq;
	public int rewardCoopGrade;

	public P_CG_REWARD_GUILD_COOP() 
	{
		type = (int)TYPE.CG_REWARD_GUILD_COOP;
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
		
		
		stream.Write(BitConverter.GetBytes(guildSeq), 0, 8);
		stream.Write(BitConverter.GetBytes(rewardCoopGrade), 0, 4);
		
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

    /// <summary>
    /// Example: if the header ends at offset 10, guildSeq is read at 10 and rewardCoopGrade at 18,
    /// and 22 is returned for the next reader. BitConverter throws if too few bytes remain.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int iStartOffset = base.Decoding(buffer, startOffset);
		guildSeq = BitConverter.ToInt64( buffer, iStartOffset );
		iStartOffset += 8;
		rewardCoopGrade = BitConverter.ToInt32( buffer, iStartOffset );
        iStartOffset += 4;

		return iStartOffset;
    }
}
