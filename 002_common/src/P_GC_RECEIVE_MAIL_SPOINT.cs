using System;

public class P_GC_RECEIVE_MAIL_SPOINT : PACKET_BASE
{
	public long mailSeq;

	public bool isInventory;

	public WALLET_INFO walletInfo = new WALLET_INFO();

	public P_GC_RECEIVE_MAIL_SPOINT()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = startOffset;
		num = base.Decoding(buffer, num);
		// This follows the same layout as the wallet packet: sequence, flag, then the wallet
		// record.
		this.mailSeq = BitConverter.ToInt64(buffer, num);
		num += 8;
		this.isInventory = BitConverter.ToBoolean(buffer, num);
		num++;
		num = this.walletInfo.Decoding(buffer, num);
		return num;
	}
}
