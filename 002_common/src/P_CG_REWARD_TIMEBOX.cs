/*
 * Serializes a timebox reward request whose payload is the 4-byte slotNo. The header is encoded
 * again over offset 0 once size is set.
 */
using System.IO;
using System;

public class P_CG_REWARD_TIMEBOX : PACKET_BASE
{

	public int slotNo;

	public P_CG_REWARD_TIMEBOX() {
		type = (int)TYPE.CG_REWARD_TIMEBOX;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
		
		
		stream.Write(BitConverter.GetBytes(slotNo), 0, 4);
		
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }

}
