/*
 * Serializes a dice throw as a 4-byte float gauge value and a 1-byte force flag after the header,
 * then rewrites the header with size.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

//주사위던졌어...
public class P_CG_THROW_DICE : PACKET_BASE
{
    public float gaugeValue;
    public bool isForce;

    public P_CG_THROW_DICE()
    {
        type = 10195;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);
        ms.Write(BitConverter.GetBytes(gaugeValue), 0, 4);
        ms.Write(BitConverter.GetBytes(isForce), 0, 1);

        // The payload is 4 + 1 = 5 bytes, so size is the header length plus 5.
        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }

    /// <summary>
    /// Reads only the base fields and returns base.Decoding's offset.
    /// </summary>
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = base.Decoding(buffer, startOffset);

        return offset;
    }
}
