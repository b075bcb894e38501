/*
 * Serializes the skill index as one 4-byte int after the header, then rewrites the header at
 * offset 0 so it carries the size.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_REMOVE_SKILLCARD : PACKET_BASE
{
    public int skillIdx;

    public P_CG_REMOVE_SKILLCARD()
    {
        type = (int)Packet_CG.PACKET_CG.CG_REMOVE_SKILLCARD;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);
        ms.Write(BitConverter.GetBytes(skillIdx), 0, 4);

        // One int in the payload makes size the header length plus 4.
        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }
}
