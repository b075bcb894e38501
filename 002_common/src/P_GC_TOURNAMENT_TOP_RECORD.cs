/// <summary>
/// Decodes a reply holding one top-record entry, which decodes itself right after the header and
/// returns the end offset.
/// </summary>
public class P_GC_TOURNAMENT_TOP_RECORD : PACKET_BASE {
	public TOURNAMENT_TOP_RECORD	record = new TOURNAMENT_TOP_RECORD();
    
    public P_GC_TOURNAMENT_TOP_RECORD () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        offset = record.Decoding(buffer, offset);

        return offset;
    }
}
