/*
 * Serializes a skill card use after the header: skill index, skill ID, target block, an 8-byte
 * target player and a 1-byte flag for isCharSkill.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_USE_SKILLCARD : PACKET_BASE
{
    public int skillIndex;
    public int skillID;
    public int targetBlockID;
    public Int64 targetPlayerID;
    public bool isCharSkill;
    public P_CG_USE_SKILLCARD()
    {
        type = 10198;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);

        ms.Write(BitConverter.GetBytes(skillIndex), 0, 4);
        ms.Write(BitConverter.GetBytes(skillID), 0, 4);
        ms.Write(BitConverter.GetBytes(targetBlockID), 0, 4);
        ms.Write(BitConverter.GetBytes(targetPlayerID), 0, 8);
        ms.Write(BitConverter.GetBytes(isCharSkill), 0, 1);
         
        // The payload is 4+4+4+8+1 = 21 bytes, so size is header length plus 21, and the header
        // written again at offset 0 carries it.
        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }
}
