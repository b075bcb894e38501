/*
 * Decodes a length-prefixed payload after the header: a 4-byte size followed by that many raw
 * bytes, copied out unchanged.
 */
using System;

public class P_GC_CHEAT_COMMAND : PACKET_BASE {
	public int commandSize;
	public byte[] command;
    
    public P_GC_CHEAT_COMMAND () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        this.commandSize = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        
        // A negative size, or one larger than the bytes left after the prefix, throws before
        // allocating; a 100-byte buffer with offset 90 allows at most 10.
        if (commandSize < 0 || commandSize > buffer.Length - offset)
            throw new ArgumentOutOfRangeException("commandSize");
        
        command = new byte[commandSize];
        Buffer.BlockCopy(buffer, offset, command, 0, commandSize);
        offset += commandSize;
        
        return offset;
    }
}
