/// <summary>
/// Carries the mission info after the header.
/// </summary>
public class P_GC_RECEIVE_USER_MISSION_REWARD : PACKET_BASE {
	/// <summary>
	/// Created with the packet so Decoding can fill it in place; it is read directly after the base
	/// header.
	/// </summary>
	public USER_MISSION_INFO	userMissionInfo = new USER_MISSION_INFO();

    public P_GC_RECEIVE_USER_MISSION_REWARD () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        offset = userMissionInfo.Decoding(buffer, offset);

        return offset;
    }
}
