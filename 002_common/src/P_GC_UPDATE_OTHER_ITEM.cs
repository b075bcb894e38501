/// <summary>
/// Decodes a single other-item record after the header; the field stays null until Decoding creates
/// it, and every decode replaces it.
/// </summary>
public class P_GC_UPDATE_OTHER_ITEM : PACKET_BASE {
    public USER_ITEM_OTHER otherItemInfo;     	             
          
    public P_GC_UPDATE_OTHER_ITEM () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;        
        offset = base.Decoding(buffer, offset);
        
        otherItemInfo = new USER_ITEM_OTHER();
        offset = otherItemInfo.Decoding(buffer, offset); 

        return offset;
    }
}
