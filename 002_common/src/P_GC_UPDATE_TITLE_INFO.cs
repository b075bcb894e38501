/*
 * Decodes a count-prefixed array of title records. The array is sized from the count read off the
 * wire.
 */
using System;

public class P_GC_UPDATE_TITLE_INFO : PACKET_BASE
{
    public int title_count;
    public USER_TITLE[] title_list;

    public P_GC_UPDATE_TITLE_INFO()
    {
    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);

        title_count = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(Int32);

        // A negative count makes this allocation throw, and a count of 0 gives an empty array.
        title_list = new USER_TITLE[title_count];
        for (int cnt = 0; cnt < title_count; ++cnt)
        {
            title_list[cnt] = new USER_TITLE();
            offset = title_list[cnt].Decoding(buffer, offset);
        }
        return offset;
    }
}
