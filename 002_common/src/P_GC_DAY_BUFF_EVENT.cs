/*
 * Decodes a daily buff event in fixed positions: header, buff index and limit time, two
 * SYS_BUFF_INFO records, a start and end time pair, then a skill setting int.
 */
using System;

public class P_GC_DAY_BUFF_EVENT : PACKET_BASE {
	public int dayBuffIndex;
	public long limitTime;
	
	public long sysBuff_StartTime;
	public long sysBuff_EndTime;

    public int daySkillSetting;
    
	public SYS_BUFF_INFO[] sysBuffInfo = new SYS_BUFF_INFO[2];
	
    public P_GC_DAY_BUFF_EVENT () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        this.dayBuffIndex = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        this.limitTime = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        
        // Exactly two records are read, matching the array size; each decode replaces the elements
        // with new instances instead of reusing earlier ones.
        for(int loop = 0 ; loop < 2  ; loop++)
        {
            sysBuffInfo[loop] = new SYS_BUFF_INFO();
            offset = sysBuffInfo[loop].Decoding(buffer, offset);    
        }
        
        // The start and end times follow the two buff records on the wire, so reading them before
        // the loop would shift every later field.
        this.sysBuff_StartTime = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        this.sysBuff_EndTime = BitConverter.ToInt64(buffer, offset);
        offset += 8;

        this.daySkillSetting = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        return offset;
    }  
}
