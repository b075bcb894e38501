/*
 * Decodes a guild emblem use reply: a 4-byte emblem ID, then charge_point and limitTime as 8-byte
 * values, 20 bytes after the header.
 */
using System;

public class P_GC_USE_GUILD_EMBLEM : PACKET_BASE {
	public int emblemID;
	public long	charge_point;
	public long	limitTime;

    public P_GC_USE_GUILD_EMBLEM () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        this.emblemID = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        this.charge_point = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        this.limitTime = BitConverter.ToInt64(buffer, offset);
        offset += 8;

        return offset;
    }
}
