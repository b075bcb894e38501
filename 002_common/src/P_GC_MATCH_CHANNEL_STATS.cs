/*
 * Decodes a variable-length list of match channel stats: a 4-byte count after the header, then
 * that many records, each starting where the previous one ended.
 */
using System;

public class P_GC_MATCH_CHANNEL_STATS : PACKET_BASE {
    public int count;
    public MATCH_CHANNEL_STATS[] matchChannelStats;
    
    public P_GC_MATCH_CHANNEL_STATS () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);
        
        this.count = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        
        // A count below zero or above the remaining byte count throws before the array is
        // allocated; a count of zero yields an empty array.
        if (count < 0 || count > buffer.Length - offset)
            throw new ArgumentOutOfRangeException("count");
        
        matchChannelStats = new MATCH_CHANNEL_STATS[count];
        
        for(int cnt = 0; cnt < count; cnt++)
        {
        	matchChannelStats[cnt] = new MATCH_CHANNEL_STATS();
        	offset = matchChannelStats[cnt].Decoding(buffer, offset);
        }
        
        return offset;
    }
}
