/// <summary>
/// Decodes a reply carrying a skill item record followed by an other-item record, each decoding
/// into an instance created with the packet and returning the next offset.
/// </summary>
public class P_GC_ENCHANT_SKILL_ABILITY_CHANGE : PACKET_BASE {
	public USER_ITEM_SKILL		userItemInfo	= new USER_ITEM_SKILL();
	public USER_ITEM_OTHER		userItemOther	= new USER_ITEM_OTHER();

    public P_GC_ENCHANT_SKILL_ABILITY_CHANGE () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        offset = userItemInfo.Decoding(buffer, offset);
        offset = userItemOther.Decoding(buffer, offset);

        return offset;
    }
}
