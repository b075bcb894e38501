/*
 * Sends a header-only request to clear the last game record. Size ends up equal to the header's
 * own length, because no fields follow it.
 */
using UnityEngine;
using System.IO;

public class P_CG_CLEAR_LAST_GAME_RECORD : PACKET_BASE
{

	public P_CG_CLEAR_LAST_GAME_RECORD() {
		type = (int)TYPE.C_CLEAR_LASTGAME;	
	}

    public override byte[] Encoding()
    {
		
		MemoryStream stream = new MemoryStream();
		
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);		
		
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

    /// <summary>
    /// Consumes only the base header and returns the offset just past it.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        return offset;
    }

}
