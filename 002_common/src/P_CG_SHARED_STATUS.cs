/*
 * Serializes a raw status byte block after the header, copied as is with no length prefix.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class P_CG_SHARED_STATUS : PACKET_BASE
{
    public byte[] status = new byte[65];

    public P_CG_SHARED_STATUS()
    {
        type = (int)Packet_CG.PACKET_CG.CG_SHARED_STATUS;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);

        // All status.Length bytes are written, 65 for the default array, so size is header length
        // plus 65.
        ms.Write(status, 0, status.Length);

        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }
}
