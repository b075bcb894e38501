/// <summary>
/// Decodes a game record after the header into the instance created with the packet, returning the
/// offset past its last byte.
/// </summary>
public class P_GC_UPDATE_RANK_LADDER_GRADE : PACKET_BASE {
    public USER_GAME_RECORD	gameRecord = new USER_GAME_RECORD();
      
    public P_GC_UPDATE_RANK_LADDER_GRADE () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);
        
        offset = gameRecord.Decoding(buffer, offset);
        
        return offset;
    }
}
