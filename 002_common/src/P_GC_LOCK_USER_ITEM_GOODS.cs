/*
 * Decodes a lock-state reply for one goods item as an 8-byte seq followed by a 1-byte flag, nine
 * bytes after the header.
 */
using System;

public class P_GC_LOCK_USER_ITEM_GOODS : PACKET_BASE {
	public long	userItemSeq;
    public bool	isLock;

    public P_GC_LOCK_USER_ITEM_GOODS () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
		
		userItemSeq = BitConverter.ToInt64(buffer, offset);
        offset += 8;
		// The flag is one byte; any nonzero value reads as true.
		isLock = BitConverter.ToBoolean(buffer, offset);
		offset += sizeof(bool);

        return offset;
    }
}
