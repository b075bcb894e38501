/*
 * Defines small data holders plus one container whose fixed array of eight entries is serialized
 * inline after a limit time and a refresh count. Only the container has Encoding and Decoding; the
 * other holder types carry no conversion code here.
 */
using UnityEngine;
using System;
using System.IO;

public class POWDER_MALL_REFRESH_INFO {
	public int refreshCount;
	public int itemType;
	public int itemInfoID;
	public long itemValue;
	//--------------------
}

public class POWDER_MALL_SLOT_INFO {
	public int slotIndex;
	public int probIndex;
	public int vipSlogFlag;
	public int freeSlotFlag;
	public int sellItemType;
	public int sellItemInfoID;
	public long sellItemValue;
}

public class POWDER_MALL_ITEM_INFO {
	public int itemIndex;
	public int prob;
	public REWARD_ITEM_INFO rewardItemInfo;
	
	public int sellItemType;
	public int sellItemInfoID;
	public long sellItemValue;
}

public class POWDER_MALL_INFO {
	public bool isOpen;
	public bool isSoldOut;
	public int probIndex;
	public int itemIndex;
	
}

public class USER_POWDER_MALL_INFO {
	public long limit_time;
	public int refreshCount;
	/// <summary>
	/// The hardcoded loop bounds in the constructor, Encoding and Decoding all assume these eight
	/// entries.
	/// </summary>
	public POWDER_MALL_INFO[] powderMallInfo = new POWDER_MALL_INFO[8];
	//--------------------
	
	public USER_POWDER_MALL_INFO()
	{
		// Filling every slot up front lets Encoding run on a fresh instance without hitting a null
		// entry.
		for(int i=0;i<8;i++)
			powderMallInfo[i] = new POWDER_MALL_INFO();
		
	}
		
	/// <summary>
	/// Produces 92 bytes: 12 for the two header fields, then 10 per entry (two one-byte flags and
	/// two ints). Entry i therefore starts at byte 12 + 10*i; entry 3, for example, starts at byte
	/// 42.
	/// </summary>
	public byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(BitConverter.GetBytes(limit_time), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(refreshCount), 0, sizeof(int));
		for(int i=0;i<8;i++) {
			memoryStream.Write(BitConverter.GetBytes(powderMallInfo[i].isOpen), 0, sizeof(bool));
			memoryStream.Write(BitConverter.GetBytes(powderMallInfo[i].isSoldOut), 0, sizeof(bool));
			memoryStream.Write(BitConverter.GetBytes(powderMallInfo[i].probIndex), 0, sizeof(int));
			memoryStream.Write(BitConverter.GetBytes(powderMallInfo[i].itemIndex), 0, sizeof(int));
		}		
		return memoryStream.ToArray();
	}

	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		limit_time = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		refreshCount = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		for(int i=0;i<8;i++) {
			// Each entry is replaced with a new object, so a reference to an old entry taken
			// before Decoding keeps its former values.
			powderMallInfo[i] = new POWDER_MALL_INFO();
			powderMallInfo[i].isOpen = BitConverter.ToBoolean(buffer, startPosition);
			startPosition += sizeof(bool);
			powderMallInfo[i].isSoldOut = BitConverter.ToBoolean(buffer, startPosition);
			startPosition += sizeof(bool);
			powderMallInfo[i].probIndex = BitConverter.ToInt32(buffer, startPosition);
			startPosition += sizeof(int); 
			powderMallInfo[i].itemIndex = BitConverter.ToInt32(buffer, startPosition);
			startPosition += sizeof(int);
		}
		return startPosition;
	}

}
