/// <summary>
/// Decodes four other-item records in sequence after the header; the loop bound of 4 matches the
/// array size, and each element is replaced with a new instance.
/// </summary>
public class P_GC_UPDATE_INSTANCE_ITEM : PACKET_BASE {
    public USER_ITEM_OTHER[] otherItemInfo = new USER_ITEM_OTHER[4];   
                
    public P_GC_UPDATE_INSTANCE_ITEM () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;        
        offset = base.Decoding(buffer, offset);
        
        for(int loop = 0; loop < 4; loop++)
        {
        	otherItemInfo[loop] = new USER_ITEM_OTHER();
        	offset = otherItemInfo[loop].Decoding(buffer, offset);
        }

        return offset;
    }
}
