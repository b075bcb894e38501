/*
 * Decodes a select box mail result: the header, an 8-byte mail sequence, a 1-byte flag, then
 * exactly five mail records read back to back.
 */
using System;

public class P_GC_RECEIVE_MAIL_SELECTBOX : PACKET_BASE
{
	public long mailSeq;

	public bool isInventory;

	public USER_MAIL_INFO[] userMailInfo = new USER_MAIL_INFO[5];

	public P_GC_RECEIVE_MAIL_SELECTBOX()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.mailSeq = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.isInventory = BitConverter.ToBoolean(buffer, offset);
		offset++;
		// Each slot gets a new record before it is decoded, replacing any record left from an
		// earlier decode.
		for (int i = 0; i < 5; i++)
		{
			this.userMailInfo[i] = new USER_MAIL_INFO();
			offset = this.userMailInfo[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
