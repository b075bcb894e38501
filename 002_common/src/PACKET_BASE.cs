using UnityEngine;
using GodLib;
using System;
using System.IO;

/// <summary>
/// Common 8-byte header: size then type, each a 4-byte int in BitConverter's machine byte order.
/// </summary>
public class PACKET_BASE
{
    public int size;                // 패킷 크기. 4
    public int type;                // 패킷의 타입은 각자의 역할별로 10000의 자리를 다르게 준다. 4
                                    // 1~:CG, 2~:GC, 3~:CH, 4~:HC, 5~:GG(Game Server - Game Server)
    public PACKET_BASE()
    {
    }

    /// <summary>
    /// Writes the header only; subclasses call it twice, once for a placeholder and once after size
    /// is known.
    /// </summary>
    public virtual byte[] Encoding()
    {
        MemoryStream m = new MemoryStream();

        m.Write(BitConverter.GetBytes(size), 0, sizeof(int));              // 4
        m.Write(BitConverter.GetBytes(type), 0, sizeof(int));              // 4

        return m.ToArray();
    }

    /// <summary>
    /// Returns the offset just past the header, where a subclass resumes reading.
    /// </summary>
    public virtual int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        size = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        type = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        return offset;
    }


}
