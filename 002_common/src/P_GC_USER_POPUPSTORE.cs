/*
 * Encodes and decodes a body holding one Int32 store id, so a packet built by Encoding reads back
 * through Decoding.
 */
using System;
using System.IO;

public class P_GC_USER_POPUPSTORE : PACKET_BASE
{		
	public int popupstoreID;

	public P_GC_USER_POPUPSTORE() : base()
	{
	}

    public override byte[] Encoding()
    {
        MemoryStream s = new MemoryStream();

        // PACKET_BASE ENCODING
        byte[] b = base.Encoding();
        s.Write(b, 0, b.Length);

        s.Write(BitConverter.GetBytes(popupstoreID), 0, sizeof(Int32));

        //반드시 추가해줘야 함
        size = (int)s.Length;
        // The header is rebuilt once size holds the full length, header plus 4, and written over
        // the placeholder at position 0. Both header encodings must have the same length.
        b = base.Encoding();
        s.Seek(0, SeekOrigin.Begin);
        s.Write(b, 0, b.Length);

        return s.ToArray();
    }

    public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);

        popupstoreID = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		
		return offset;		
	}
}
