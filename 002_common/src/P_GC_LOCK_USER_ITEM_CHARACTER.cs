/*
 * Decodes a lock-state reply for one character item: after the header come an 8-byte item seq and
 * a 1-byte flag.
 */
using System;

public class P_GC_LOCK_USER_ITEM_CHARACTER : PACKET_BASE {
	public long	userItemSeq;
    public bool	isLock;

    public P_GC_LOCK_USER_ITEM_CHARACTER () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
		
		userItemSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;
		// ToBoolean yields true for any nonzero byte.
		isLock = BitConverter.ToBoolean(buffer, offset);
		offset += sizeof(bool);

        return offset;
    }
}
