/*
 * Serializes three 8-byte character sequences after the header, so size is header length plus 24.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_MINIGAME_START : PACKET_BASE
{
    public Int64[] userCharSeq = new Int64[3];

    public P_CG_MINIGAME_START()
    {
        type = 10177;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();
        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);
        // The loop reads exactly three entries: an assigned array shorter than three throws, and
        // entries past the third are not sent.
        for (int i = 0; i < 3; ++i)
        {
            ms.Write(BitConverter.GetBytes(userCharSeq[i]), 0, 8);
        }
        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);
        return ms.ToArray();
    }
}
