/*
 * Encodes a packet with no payload of its own: it writes the base part, sets size to the stream
 * length, then encodes the base part again and writes it over the same leading bytes.
 */
using System.IO;
using UnityEngine;

public class P_GG_USER_DISCONNECTED : PACKET_BASE
{
    public P_GG_USER_DISCONNECTED()
    {
        type = (int)Packet_CG.PACKET_CG.GG_USER_DISCONNECTED;
    }

    public override byte[] Encoding()
    {
        MemoryStream oStream = new MemoryStream();
        byte[] dataByte = base.Encoding();

        oStream.Write(dataByte, 0, dataByte.Length);

        size = (int)oStream.Length;
        dataByte = base.Encoding();

        oStream.Seek(0, SeekOrigin.Begin);
        oStream.Write(dataByte, 0, dataByte.Length);

        byte[] finalData = oStream.ToArray();

        return finalData;
    }
}
