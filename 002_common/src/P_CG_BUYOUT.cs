/*
 * Serializes a buyout decision for a block: header, then a 1-byte flag and a 4-byte block ID, then
 * the header is rewritten once size is known.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

//마지막 이벤트가 건물 바이아웃 확인후 유저 선택이 끝나면 전송..
public class P_CG_BUYOUT : PACKET_BASE
{
    public bool _needBuyout;
    public int _blockID;

    public P_CG_BUYOUT()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BUYOUT;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);
        // BitConverter turns the bool into a single byte, 1 for true and 0 for false, so the
        // payload is 5 bytes.
        ms.Write(BitConverter.GetBytes(_needBuyout), 0, 1);
        ms.Write(BitConverter.GetBytes(_blockID), 0, 4);

        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }
}
