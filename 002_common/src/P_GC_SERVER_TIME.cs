/*
 * Decodes the server time packet as three consecutive 8-byte values after the header, 24 bytes in
 * all.
 */
using System;

public class P_GC_SERVER_TIME : PACKET_BASE {
    public long serverTime;    
    public long resetTime_Gift; // 다음에 reset 해야하는 시간
    public long resetTime_JoyShield;

    
    public P_GC_SERVER_TIME () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);
        
        // BitConverter reads in the host byte order, and the values are stored exactly as read,
        // with no unit conversion.
        this.serverTime = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(long);            
        this.resetTime_Gift = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(long);
        this.resetTime_JoyShield = BitConverter.ToInt64(buffer, offset);
        offset += sizeof(long);

        return offset;
    }
}
