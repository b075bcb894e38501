/*
 * Encodes and decodes a mission-complete item list request whose only field is lastSeq, a 64-bit
 * value after the base header. Decoding mirrors Encoding byte for byte.
 */
using System.IO;
using System;

public class P_CG_USER_MISSION_COMPLETE_ITEM_LIST : PACKET_BASE
{

	public long lastSeq;

	public P_CG_USER_MISSION_COMPLETE_ITEM_LIST() {
		type = (int)TYPE.C_USER_MISSION_COMPLETE_ITEM_LIST;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
		
		
		stream.Write(BitConverter.GetBytes(lastSeq), 0, 8);
		
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

    /// <summary>
    /// Example: if the header ends at offset 10, lastSeq is read from bytes 10 to 17 and 18 is
    /// returned. The read throws if fewer than 8 bytes remain.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int iStartOffset = base.Decoding(buffer, startOffset);
		lastSeq = BitConverter.ToInt64( buffer, iStartOffset);
		iStartOffset += 8;
		
		return iStartOffset;
    }
}
