/*
 * Serializes the chosen card as one 4-byte int after the header, then rewrites the header at
 * offset 0 so it carries the final size.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

//뽑고 싶은 카드.
public class P_CG_DRAW_SELECT_CARD : PACKET_BASE
{
    public int _select;

    public P_CG_DRAW_SELECT_CARD()
    {
        type = (int)Packet_CG.PACKET_CG.CG_DRAW_SELECT_CARD;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);
        ms.Write(BitConverter.GetBytes(_select), 0, 4);

        // With one int in the payload, size is the header length plus 4.
        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }
}
