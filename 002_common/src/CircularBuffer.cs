/*
 * Collects incoming bytes in one byte array that only grows: WriteBytes appends at the write head
 * and enlarges the array when needed, and ReadBytes copies from the read head, either advancing it
 * or only peeking. Space already read is never reused or shifted; only Flush resets both heads and
 * frees the array, dropping unread data.
 */
using System;

public class CircularBuffer
{
	private byte[] _buffer;

	private long _bufferSize;

	public long _WriteHead
	{
		get;
		private set;
	}

	public long _ReadHead
	{
		get;
		private set;
	}

	public CircularBuffer()
	{
		this.Flush();
	}

	public static Array ResizeArray(Array oldArray, long newSize)
	{
		long longLength = oldArray.LongLength;
		Type elementType = oldArray.GetType().GetElementType();
		Array array = Array.CreateInstance(elementType, newSize);
		long copyLength = Math.Min(longLength, newSize);
		if (copyLength > 0L)
		{
			Array.Copy(oldArray, array, copyLength);
		}
		return array;
	}

	public void Allocate(long nLength)
	{
		// Grows by the requested length, not by the shortfall: size 10, write head 8, writing 5
		// gives 8+5>10, so the size becomes 15.
		this._bufferSize += nLength;
		this._buffer = (byte[])CircularBuffer.ResizeArray(this._buffer, this._bufferSize);
	}

	public void Flush()
	{
		this._WriteHead = 0L;
		this._ReadHead = 0L;
		this._bufferSize = 0L;
		this._buffer = new byte[0];
	}

	public void WriteBytes(byte[] nBytes, int nLength)
	{
		// A length longer than the source array is dropped with no write and no error.
		if ((long)nLength > nBytes.GetLongLength(0))
		{
			return;
		}
		if (this._WriteHead + (long)nLength > this._bufferSize)
		{
			this.Allocate((long)nLength);
		}
		Array.Copy(nBytes, 0L, this._buffer, this._WriteHead, (long)nLength);
		this._WriteHead += (long)nLength;
	}

	public bool PeekBytes(long nLength)
	{
		return this._ReadHead + nLength <= this._bufferSize;
	}

	/// <summary>
	/// If the range runs past the array, the copy throws; the zero-filled result is returned and
	/// the read head does not move.
	/// </summary>
	public byte[] ReadBytes(long nLength, bool peek)
	{
		byte[] array = null;
		try
		{
			array = new byte[nLength];
			Array.Copy(this._buffer, this._ReadHead, array, 0L, nLength);
			if (!peek)
			{
				this._ReadHead += nLength;
			}
		}
		catch (Exception ex)
		{
			GodLib.MLog.LogCritical(string.Format("ReadBytes Failed:ex:{0}:{1}:{2}:{3}", new object[]
			{
				ex.ToString(),
				nLength,
				this._WriteHead,
				this._ReadHead
			}));
		}
		return array;
	}

	public long Count()
	{
		return this._buffer.LongLength;
	}

	/// <summary>
	/// Counts from the read head to the end of the allocated array, not to the write head.
	/// </summary>
	public long Length()
	{
		return this.Count() - this._ReadHead;
	}

	public byte[] ToArray()
	{
		// Returns the internal array itself, so changes made through it change the buffer.
		return this._buffer;
	}
}
