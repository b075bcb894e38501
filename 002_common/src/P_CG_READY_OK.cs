/*
 * Serializes a header-only message, with size set to the header length before the header is
 * encoded again and written at offset 0.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

//유저가 로딩이 끝났다...
public class P_CG_READY_OK : PACKET_BASE
{
    public P_CG_READY_OK()
    {
        type = (int)Packet_CG.PACKET_CG.CG_READY_OK;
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
    /// Reads only the base fields and returns base.Decoding's offset, since no fields of its own
    /// follow.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        return offset;
    }
}
