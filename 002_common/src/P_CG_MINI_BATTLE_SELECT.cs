/*
 * Serializes the selection as one 4-byte int after the header, then rewrites the header at offset
 * 0 once size is known.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

//미니게임 셀렉...
public class P_CG_MINI_BATTLE_SELECT : PACKET_BASE
{
    public int _select;

    public P_CG_MINI_BATTLE_SELECT()
    {
        type = (int)Packet_CG.PACKET_CG.CG_MINI_BATTLE_SELECT;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);
        ms.Write(BitConverter.GetBytes(_select), 0, 4);

        // With a single int payload, size is the header length plus 4.
        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }
}
