/*
 * Serializes several groups of stamp counts, indices and times into a 105-byte record and reads
 * that record back field by field. Encoding and Decoding both follow the declaration order
 * exactly, so adding or moving a field in one method needs the same change at the same spot in the
 * other. Decoding returns the position after the last field, so a caller can continue reading.
 */
using UnityEngine;
using System;
using System.IO;



public class USER_MONTH_STAMP_INFO {
	public int month;
	public long resetMonthTime;
	public int stampCount;
	public long stampTime;
	public bool isNewbe;
	public int newbeStampCount;
	public long newbeStampTime;
	public int newbeStampIndex;
	public long newbeStampLimittime;
	public long comebackuserDate;
	public int comebackuserIndex;
	public int comebackuserStampCount;
	public long comebackuserStampTime;
	public long comebackuserStampLimittime;
	public int normalStampCount;
	public long normalStampTime;
	public long normalStampLimitTime;
	public int normalStampIndex;
	
	//--------------------
	public USER_MONTH_STAMP_INFO ()
	{
	}
	
	/// <summary>
	/// The record mixes 8 ints, 9 longs and one bool with no padding: 32 + 72 + 1 = 105 bytes.
	/// </summary>
	public byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(BitConverter.GetBytes(month), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(resetMonthTime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(stampCount), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(stampTime), 0, sizeof(long));
		// isNewbe is a single byte at offset 24, after month, resetMonthTime, stampCount and
		// stampTime (4+8+4+8). Every later field therefore starts one byte past a multiple of
		// four.
		memoryStream.Write(BitConverter.GetBytes(isNewbe), 0, sizeof(bool));
		memoryStream.Write(BitConverter.GetBytes(newbeStampCount), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(newbeStampTime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(newbeStampIndex), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(newbeStampLimittime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(comebackuserDate), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(comebackuserIndex), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(comebackuserStampCount), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(comebackuserStampTime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(comebackuserStampLimittime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(normalStampCount), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(normalStampTime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(normalStampLimitTime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(normalStampIndex), 0, sizeof(int));
	
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Reads the 105-byte layout from startOffset and returns startOffset plus 105. For example,
	/// with startOffset 0, comebackuserDate comes from bytes 49 to 56 and normalStampIndex from
	/// bytes 101 to 104.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		month = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		resetMonthTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		stampCount = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		stampTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		// Any nonzero byte reads as true here, while Encoding writes 1 for true, so any other
		// nonzero value still decodes as a set flag.
		isNewbe = BitConverter.ToBoolean(buffer, startPosition);
		startPosition += sizeof(bool);
		newbeStampCount = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		newbeStampTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		newbeStampIndex = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		newbeStampLimittime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		comebackuserDate = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		comebackuserIndex = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		comebackuserStampCount = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		comebackuserStampTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		comebackuserStampLimittime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		normalStampCount = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		normalStampTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		normalStampLimitTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		normalStampIndex = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		
		return startPosition;
	}
}
