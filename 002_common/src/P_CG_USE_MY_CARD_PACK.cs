/*
 * Serializes a card pack after the header: a 4-byte type ID, then eight 4-byte skill card IDs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_USE_MY_CARD_PACK : PACKET_BASE
{
    public int typeID;
    public int[] skillcardIDs = new int[8];

    public P_CG_USE_MY_CARD_PACK()
    {
        type = (int)Packet_CG.PACKET_CG.CG_USE_MY_CARD_PACK;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();
        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);
        ms.Write(BitConverter.GetBytes(typeID), 0, 4);
        // Exactly eight IDs are written, so size is header length plus 36; an assigned array
        // shorter than eight throws, and entries past the eighth are not sent.
        for (int i = 0; i < 8; i++)
            ms.Write(BitConverter.GetBytes(skillcardIDs[i]), 0, 4);
        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);
        return ms.ToArray();
    }
}
