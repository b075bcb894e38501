using System;

public class P_GC_USER_ITEM_GOODS_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_ITEM_GOODS[] itemlList = new USER_ITEM_GOODS[20];

	public P_GC_USER_ITEM_GOODS_LIST()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = startOffset;
		num = base.Decoding(buffer, num);
		// Exactly 20 goods records follow this count, regardless of its value.
		this.maxCount = BitConverter.ToInt32(buffer, num);
		num += 4;
		for (int i = 0; i < 20; i++)
		{
			this.itemlList[i] = new USER_ITEM_GOODS();
			num = this.itemlList[i].Decoding(buffer, num);
		}
		return num;
	}
}
