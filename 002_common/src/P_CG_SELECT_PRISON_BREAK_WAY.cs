/*
 * Serializes the prison break choice as one byte after the header, then rewrites the header with
 * the final size.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

//감옥 이벤트 해석 패킷.
public class P_CG_SELECT_PRISON_BREAK_WAY : PACKET_BASE
{
    public bool _byMoney;

    public P_CG_SELECT_PRISON_BREAK_WAY()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SELECT_PRISON_BREAK_WAY;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);
        // BitConverter gives one byte for the bool, 1 when _byMoney is true and 0 otherwise, so
        // size is header length plus 1.
        ms.Write(BitConverter.GetBytes(_byMoney), 0, 1);

        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }
}
