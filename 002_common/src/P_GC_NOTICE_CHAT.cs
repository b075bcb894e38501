/*
 * Decodes a notice chat message as a 4-byte length followed by that many raw bytes; the bytes are
 * copied out with no text decoding.
 */
using System;

public class P_GC_NOTICE_CHAT : PACKET_BASE {
	public int chatSize;
	public byte[] chatData;
    
    public P_GC_NOTICE_CHAT () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        this.chatSize = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        
        // A negative length or one running past the buffer's end throws; zero gives an empty
        // chatData and leaves the offset just after the prefix.
        if (chatSize < 0 || chatSize > buffer.Length - offset)
            throw new ArgumentOutOfRangeException("chatSize");
        
        chatData = new byte[chatSize];
        Buffer.BlockCopy(buffer, offset, chatData, 0, chatSize);
        offset += chatSize;
        
        return offset;
    }
}
