/*
 * Decodes 38 one-byte flags after the header, one per slot, each set to true when its byte is
 * nonzero.
 */
using System;

public class P_GC_UI_LOCK_INFO : PACKET_BASE
{
	public bool[] isLock = new bool[38];

	public P_GC_UI_LOCK_INFO()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		for (int i = 0; i < 38; i++)
		{
			this.isLock[i] = BitConverter.ToBoolean(buffer, offset);
			offset++;
		}
		return offset;
	}
}
