/*
 * Decodes a default-win notice: state and stage as 4-byte ints, then a one-byte flag that is true
 * when nonzero, nine bytes after the header.
 */
using System;

public class P_GC_TOURNAMENT_NOTICE_DEFAULT_WIN : PACKET_BASE {
	public int	state;
	public int	stage;
	public bool	haveDefaultWin;

    public P_GC_TOURNAMENT_NOTICE_DEFAULT_WIN () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        state = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		stage = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		haveDefaultWin = BitConverter.ToBoolean(buffer, offset);
		offset += sizeof(Boolean);

        return offset;
    }
}
