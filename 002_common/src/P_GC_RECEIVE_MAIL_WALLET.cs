/*
 * Decodes a wallet mail result: the header, an 8-byte mail sequence, a 1-byte flag, then one
 * wallet record that begins 9 bytes past the header.
 */
using System;

public class P_GC_RECEIVE_MAIL_WALLET : PACKET_BASE
{
	public long mailSeq;

	public bool isInventory;

	public WALLET_INFO walletInfo = new WALLET_INFO();

	public P_GC_RECEIVE_MAIL_WALLET()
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
		offset = this.walletInfo.Decoding(buffer, offset);
		return offset;
	}
}
