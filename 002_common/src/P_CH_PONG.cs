/*
 * Builds the chat server's pong packet, which has no payload: it writes the base part, sets size
 * to the stream length, then encodes the base part again and writes it over the start.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 채팅서버 패킷.
/// </summary>
public class P_CH_PONG : PACKET_BASE {
	public P_CH_PONG()
    {
        type = (int)Packet_CH.PACKET_CH.CH_PONG;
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
