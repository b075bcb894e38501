/*
 * Serializes a betting choice: the base header is written, the betting type and block ID follow as
 * 4-byte ints, then the header is rewritten with the final size.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

//마지막 이벤트가 건물 베팅 확인후 유저 선택이 끝나면 전송..
public class P_CG_BETTING : PACKET_BASE
{
    public int _bettingType;
    public int _blockID;

    public P_CG_BETTING()
    {
        type = (int)Packet_CG.PACKET_CG.CG_BETTING;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);
        ms.Write(BitConverter.GetBytes(_bettingType), 0, 4);
        ms.Write(BitConverter.GetBytes(_blockID), 0, 4);

        // size covers the header plus both ints, header length + 8, and base.Encoding is called
        // again so the header at offset 0 carries it.
        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }
}
