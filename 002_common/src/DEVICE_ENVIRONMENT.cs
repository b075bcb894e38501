/*
 * Serializes device, build and connection details into a flat byte record with no length prefixes
 * or padding, and fills this object's fields from a buffer starting at a caller-given offset.
 * Numbers go through BitConverter, so they use the running platform's byte order. Each byte-array
 * field is copied at its full current length. Decoding returns the offset just past what it read,
 * so a caller can read records packed back to back by passing each return value into the next
 * call.
 */
using UnityEngine;
using System;
using System.IO;

public class DEVICE_ENVIRONMENT {
	public int platform;
	public int marketID;
	public int os;
	public int deviceName;
	public double accumLatency;
	public double pingCount;
	public int langType;
	/// <summary>
	/// These are fixed-size byte buffers. Their lengths, not their content, set how many bytes
	/// Encoding writes and Decoding copies, so replacing one with an array of another length shifts
	/// every later field.
	/// </summary>
	public byte[] mcc = new byte[4];
	public byte[] build_version = new byte[32];
	public byte[] dradevoTrackerID = new byte[128];
	public byte[] dradevoTrackerADID = new byte[128];
	public byte[] deviceModel = new byte[32];
	public byte[] os_version = new byte[32];
	public byte[] ip = new byte[64];
	public byte[] udid = new byte[256];
	
	
	public DEVICE_ENVIRONMENT ()
	{
	}
	
	/// <summary>
	/// Appends the fields in the order below to a growing MemoryStream. With the default array
	/// sizes the result is 712 bytes; for example, platform lands at bytes 4 to 7, right after the
	/// 4-byte mcc.
	/// </summary>
	public byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(mcc, 0, mcc.Length);
		memoryStream.Write(BitConverter.GetBytes(platform), 0, sizeof(int));
		memoryStream.Write(build_version, 0, build_version.Length);
		memoryStream.Write(BitConverter.GetBytes(marketID), 0, sizeof(int));
		memoryStream.Write(dradevoTrackerID, 0, dradevoTrackerID.Length);
		memoryStream.Write(dradevoTrackerADID, 0, dradevoTrackerADID.Length);
		memoryStream.Write(deviceModel, 0, deviceModel.Length);
		memoryStream.Write(BitConverter.GetBytes(os), 0, sizeof(int));
		memoryStream.Write(os_version, 0, os_version.Length);
		memoryStream.Write(BitConverter.GetBytes(deviceName), 0, sizeof(int));
		memoryStream.Write(ip, 0, ip.Length);
		memoryStream.Write(udid, 0, udid.Length);
		memoryStream.Write(BitConverter.GetBytes(accumLatency), 0, sizeof(double));
		memoryStream.Write(BitConverter.GetBytes(pingCount), 0, sizeof(double));
		memoryStream.Write(BitConverter.GetBytes(langType), 0, sizeof(int));
		

		
		return memoryStream.ToArray();
	}

	
	
	/// <summary>
	/// Reads fields one after another from startOffset and returns startOffset plus 424 with the
	/// default array sizes. BitConverter and Buffer.BlockCopy throw if the buffer ends before a
	/// field does, and fields assigned before that point stay changed.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		Buffer.BlockCopy(buffer, startPosition, mcc, 0, mcc.Length);
		startPosition += mcc.Length;
		platform = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		Buffer.BlockCopy(buffer, startPosition, build_version, 0, build_version.Length);
		startPosition += build_version.Length;
		marketID = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		os= BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		Buffer.BlockCopy(buffer, startPosition, os_version, 0, os_version.Length);
		startPosition += os_version.Length;
		deviceName = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		Buffer.BlockCopy(buffer, startPosition, ip, 0, ip.Length);
		startPosition += ip.Length;
		Buffer.BlockCopy(buffer, startPosition, udid, 0, udid.Length);
		startPosition += udid.Length;
		accumLatency = BitConverter.ToDouble(buffer, startPosition);
		startPosition += sizeof(double);
		pingCount = BitConverter.ToDouble(buffer, startPosition);
		startPosition += sizeof(double);
		langType = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);

		return startPosition;
	}
	
}
