/*
 * Writes five ints as a 20-byte record in declaration order and reads them back in the same order.
 * Decoding returns the position after the last int, so another record can follow in the same
 * buffer.
 */
using UnityEngine;
using System;
using System.IO;

public class USER_INAPP_INFO {
	public int limited_package_year;
	public int limited_package_month;
	public int limited_package_low_product_id;
	public int limited_package_mid_product_id;
	public int limited_package_high_product_id;
	//--------------------
	public USER_INAPP_INFO ()
	{
	}
	
	/// <summary>
	/// BitConverter uses the running platform's byte order for each int, so the writer and the
	/// reader must share that order for the values to round-trip.
	/// </summary>
	public byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(BitConverter.GetBytes(limited_package_year), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(limited_package_month), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(limited_package_low_product_id), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(limited_package_mid_product_id), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(limited_package_high_product_id), 0, sizeof(int));
		return memoryStream.ToArray();
	}
	
	/// <summary>
	/// With startOffset 40, the year comes from bytes 40 to 43 and the return value is 60.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		limited_package_year = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		limited_package_month = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		limited_package_low_product_id = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		limited_package_mid_product_id = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		limited_package_high_product_id = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		
		return startPosition;
	}
}
