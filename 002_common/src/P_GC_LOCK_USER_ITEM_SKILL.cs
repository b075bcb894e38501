/*
 * Decodes a lock-state reply for one skill item: an 8-byte seq then a single flag byte after the
 * header.
 */
using System;

public class P_GC_LOCK_USER_ITEM_SKILL : PACKET_BASE {
	public long	userItemSeq;
    public bool	isLock;

    public P_GC_LOCK_USER_ITEM_SKILL () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
		
		userItemSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;
		// The flag is true for any nonzero byte, and the offset advances by one.
		isLock = BitConverter.ToBoolean(buffer, offset);
		offset += sizeof(bool);

        return offset;
    }
}
