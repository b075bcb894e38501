/*
 * Encodes and decodes a mission reward request made of mission_type (4 bytes) and then mission_seq
 * (8 bytes). Decoding mirrors the order used by Encoding.
 */
using System.IO;
using System;

public class P_CG_REWARD_USER_MISSION : PACKET_BASE
{

	public int mission_type;
	public long mission_seq;

	public P_CG_REWARD_USER_MISSION() {
		type = (int)TYPE.CG_REWARD_USER_MISSION;
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
		
		
		stream.Write(BitConverter.GetBytes(mission_type), 0, 4);
		stream.Write(BitConverter.GetBytes(mission_seq), 0, 8);
		
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

    /// <summary>
    /// Example: if the header ends at offset 10, mission_type is read at 10 and mission_seq at 14,
    /// and 22 is returned. BitConverter throws if the buffer is too short.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int iStartOffset = base.Decoding(buffer, startOffset);
		mission_type = BitConverter.ToInt32( buffer, iStartOffset );
		iStartOffset += 4;
		mission_seq = BitConverter.ToInt64( buffer, iStartOffset );
        iStartOffset += 8;

		return iStartOffset;
    }
}
