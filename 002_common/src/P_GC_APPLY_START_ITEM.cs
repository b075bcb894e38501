/*
 * Reads a game-packet body of 18 Int32 values: a 4x4 grid, then two more values. Reading starts
 * where base.Decoding stops, and BitConverter uses the host's byte order.
 */
using System;

public class P_GC_APPLY_START_ITEM : PACKET_GAME_BASE
{
    public int[,] startItemValue = new int[4, 4];
    public int[] todayEffectCity = new int[2];

    public P_GC_APPLY_START_ITEM()
        : base()
    {
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        for (int i = 0; i < 4; ++i)
        {
            for (int j = 0; j < 4; ++j)
            {
                // The grid is filled row by row, so [i, j] sits 4*(4*i+j) bytes past the header.
                // For example, [2, 1] is at +36. The grid takes 64 bytes and todayEffectCity takes
                // the next 8.
                startItemValue[i, j] = BitConverter.ToInt32(buffer, offset);
                offset += sizeof(Int32);
            }
        }

        for (int i = 0; i < 2; ++i)
        {
            todayEffectCity[i] = BitConverter.ToInt32(buffer, offset);
            offset += sizeof(Int32);
        }

        return offset;
    }
}
