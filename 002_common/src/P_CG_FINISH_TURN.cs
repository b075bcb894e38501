/*
 * Serializes a header-only message, with size set to the header length before the header is
 * encoded again and written back at offset 0.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

//유저가 이벤트가 끝났다...
public class P_CG_FINISH_TURN : PACKET_BASE
{
    public P_CG_FINISH_TURN()
    {
        type = (int)Packet_CG.PACKET_CG.CG_FINISH_TURN;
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
    /// Reads only what base.Decoding reads and returns its offset, since this message declares no
    /// fields of its own.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        return offset;
    }
}
