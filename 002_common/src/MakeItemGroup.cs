/*
 * Groups the detail recipes of one craftable item and works out, for each detail, whether the
 * player holds enough of every required part. MakeItemData.UpdatePartsData fills one array per
 * part from wallet balances or inventory queries. It then calls ComputeComplete, which sums each
 * part with GetPartsCount and stores the result that IsComplete returns. _makeItemDetailInfo must
 * be set before UpdatePartsData runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class MakeItemGroup
{
	public int _currentSuccessCount;
	public int _orderIndex;
	public int _nextOrderIndex;			// 정렬을 위한
	public MAKE_ITEM_INFO _makeItemInfo;	// 제작 기본 정보
	public List<MakeItemData> _makeItemDetailList = new List<MakeItemData>();	// 상세제작 정보
	// 상세제작 정보 중 표시할 인덱스 초기값 -1.
	public int _detailInfoViewIndex = -1;
}


public class MakeItemData
{
	public bool _isComplete;	// 조합이 완료되었는지.
	public MAKE_ITEM_DETAIL_INFO _makeItemDetailInfo;	// 상세정보
	/// <summary>
	/// Slot i matches partsInfo[i], so a detail recipe is expected to have at most ten parts.
	/// </summary>
	public USE_MAKE_ITEM_PARTS[][] _currentMakeItemList = new USE_MAKE_ITEM_PARTS[10][];	// 현재 제작시 갖고있는 애들.

	public void UpdatePartsData()
	{
		// One list is reused for every part. It is copied into the part's array before Clear, so
		// each array keeps only its own entries.
		List<USE_MAKE_ITEM_PARTS> temp_list = new List<USE_MAKE_ITEM_PARTS>();

		MAKE_ITEM_DETAIL_INFO info = _makeItemDetailInfo;

		for (int i = 0; i < info.partsInfo.Length; i++ )
		{
			MAKE_ITEM_PARTS_INFO parts_info = info.partsInfo[i];

			if (parts_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
			{
				USE_MAKE_ITEM_PARTS use_make_item = new USE_MAKE_ITEM_PARTS();
				use_make_item.itemType = parts_info.itemType;
				long item_count = util.GetWalletCount((Define.ITEM_TYPE)parts_info.itemType);
                // Only Joy above channel grade 3's limitJoyMin counts. For example, 1500 held
                // against 1000 gives 500, and 800 held gives 0.
                long limitJoyMin = DataManager.instance.GetChannelGradeInfo(3).limitJoyMin;

                if (limitJoyMin > item_count)
                {
                    use_make_item.itemValue = 0;
                }
                else
                {
				    use_make_item.itemValue = item_count - limitJoyMin;
                }

				temp_list.Add(use_make_item);
			}
			else if(parts_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CASH ||
					parts_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD ||
					parts_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CASH_P ||
                    parts_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT||
                    parts_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER ||
                    parts_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_TOPAZ)
			{
				USE_MAKE_ITEM_PARTS use_make_item = new USE_MAKE_ITEM_PARTS();
				use_make_item.itemType = parts_info.itemType;
				// Other wallet currencies count in full, as a single entry.
				use_make_item.itemValue = util.GetWalletCount((Define.ITEM_TYPE)parts_info.itemType);
				temp_list.Add(use_make_item);
			}
			else
			{
                // There is no collect switch here: decideFlag 1 calls GetCurrentItemList, and any
                // other value calls GetCurrentItemListIncludeEquip.
                if(parts_info.decideFlag ==1)
                    GameGlobal.Instance().Inventory.GetCurrentItemList(parts_info.itemType, parts_info.itemInfoID, parts_info.grade, parts_info.enchantValue, temp_list);
                else
                    GameGlobal.Instance().Inventory.GetCurrentItemListIncludeEquip(parts_info.itemType, parts_info.itemInfoID, parts_info.grade, parts_info.enchantValue, temp_list);
			}

			_currentMakeItemList[i] = new USE_MAKE_ITEM_PARTS[temp_list.Count];

			for (int j = 0; j < temp_list.Count; j++ )
			{
				_currentMakeItemList[i][j] = temp_list[j];
			}

			temp_list.Clear();
		}

		temp_list = null;
		ComputeComplete();
	}


	/// <summary>
	/// Sums itemValue over the part's entries and skips null slots; a part that has never been
	/// filled gives 0.
	/// </summary>
	public long GetPartsCount(int parts_index)
	{
		long count = 0;

		if (_currentMakeItemList[parts_index] != null)
		{
			for (int i = 0; i < _currentMakeItemList[parts_index].Length; i++ )
			{
				if (_currentMakeItemList[parts_index][i] != null)
				{
					count += _currentMakeItemList[parts_index][i].itemValue;
				}
			}
		}
		return count;
	}


	public bool IsComplete()
	{
		return _isComplete;
	}

	void ComputeComplete()
	{
		int success_count = 0;
		
		for (int i = 0; i < _makeItemDetailInfo.partsInfo.Length; i++ )
		{
			MAKE_ITEM_PARTS_INFO info = _makeItemDetailInfo.partsInfo[i];
			
			// A part passes when its total reaches itemValue. Stacks of 3 and 4 against a need of
			// 7 pass, and against 8 they fail. An empty partsInfo counts as complete, because 0
			// equals 0.
			if ( GetPartsCount(i) >= info.itemValue)
			{
				success_count++;
			}
		}
		
		if (success_count == _makeItemDetailInfo.partsInfo.Length)
		{
			_isComplete = true;
		}
		else
		{
			_isComplete = false;
		}
	}

}
