/*
 * Serializes a header-only message: no fields follow, so size equals the header's own length when
 * the header is written a second time over the first.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

//마지막 이벤트 처리후 다이얼로그 확인 후 전송..
public class P_CG_CONTINUE_INGAME : PACKET_BASE
{
    public P_CG_CONTINUE_INGAME()
    {
        type = (int)Packet_CG.PACKET_CG.CG_CONTINUE_INGAME;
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
}
