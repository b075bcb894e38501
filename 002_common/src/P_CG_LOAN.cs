/*
 * Serializes the loan choice as a single byte after the header, then rewrites the header with the
 * final size.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

//대출 받을지 말지.
public class P_CG_LOAN : PACKET_BASE
{
    public bool _useLoan;

    public P_CG_LOAN()
    {
        type = (int)Packet_CG.PACKET_CG.CG_LOAN;
    }

    public override byte[] Encoding()
    {
        MemoryStream ms = new MemoryStream();

        byte[] bytes = base.Encoding();
        ms.Write(bytes, 0, bytes.Length);
        // BitConverter gives one byte for the bool, 1 for true and 0 for false, so size is header
        // length plus 1.
        ms.Write(BitConverter.GetBytes(_useLoan), 0, 1);

        size = (int)ms.Length;
        bytes = base.Encoding();
        ms.Seek(0, SeekOrigin.Begin);
        ms.Write(bytes, 0, bytes.Length);

        return ms.ToArray();
    }
}
