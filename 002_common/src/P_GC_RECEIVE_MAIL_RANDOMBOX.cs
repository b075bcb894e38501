/*
 * Decodes a random box mail result: the header, an 8-byte mail sequence, a 1-byte flag, then a 10
 * by 5 grid of mail records, 50 in total.
 */
using System;

public class P_GC_RECEIVE_MAIL_RANDOMBOX : PACKET_BASE
{
	public long mailSeq;

	public bool isInventory;

	public USER_MAIL_INFO[,] userMailInfo = new USER_MAIL_INFO[10, 5];

	public P_GC_RECEIVE_MAIL_RANDOMBOX()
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
		// The grid is read row by row, with the inner index changing fastest: [0,0] to [0,4], then
		// [1,0].
		for (int i = 0; i < 10; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				this.userMailInfo[i, j] = new USER_MAIL_INFO();
				offset = this.userMailInfo[i, j].Decoding(buffer, offset);
			}
		}
		return offset;
	}
}
