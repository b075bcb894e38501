/*
 * Serializes a header-only message; size is set to the header length and the header is rewritten
 * at offset 0.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_LOADING_SUCCESS : PACKET_BASE
{
    public P_CG_LOADING_SUCCESS()
    {
        type = 10193;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);

        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }

    /// <summary>
    /// Returns base.Decoding's offset unchanged, because this message adds no fields to read.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        return offset;
    }
}
