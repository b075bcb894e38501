/*
 * Stores a 20-byte record of an 8-byte seq, a 4-byte itemType and an 8-byte itemValue, in the
 * machine's byte order.
 */
using UnityEngine;
using System.IO;

public class USE_MISSION_COMPLETE_ITEM
{
    public long seq;
    public int itemType;
    public long itemValue;
    
    public USE_MISSION_COMPLETE_ITEM()
	{
	}
	
	/// <summary>
	/// Writes the fields in the same order that Decoding reads them, so the two stay in step.
	/// </summary>
	public byte[] Encoding()
    {
		MemoryStream ms = new MemoryStream();
		
		ms.Write(System.BitConverter.GetBytes(seq),0,8);
		ms.Write(System.BitConverter.GetBytes(itemType),0,4);
		ms.Write(System.BitConverter.GetBytes(itemValue),0,8);
		
		return ms.ToArray();
	}
	
	public int Decoding( byte[] buffer , int startOffset )
	{
		int offset = startOffset;
		
		seq = System.BitConverter.ToInt64( buffer , offset );
		offset += 8;
		
		itemType = System.BitConverter.ToInt32( buffer , offset );
		offset += 4;
		
		itemValue = System.BitConverter.ToInt64( buffer , offset );
		offset += 8;
		
		// For startOffset 100 the result is 120, which is where the next field starts.
		return offset;
	}
}
