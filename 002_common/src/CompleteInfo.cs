/*
 * Works out whether the player holds enough of every part that _complete_item_info requires.
 * UpdatePartsData rebuilds one array of held entries per part, from wallet balances for currencies
 * and from inventory queries for items. It then calls ComputeComplete, which sums each part
 * through GetPartsCount, so _complete_item_info must be set before the first update.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompleteInfo
{
	public bool _is_completed;
	public int _success_count;
	public COMPLETE_ITEM_INFO _complete_item_info;
	/// <summary>
	/// Slot i matches partsInfo[i], so a recipe is expected to have at most ten parts.
	/// </summary>
	public USE_MAKE_ITEM_PARTS[][] _current_complete_item_info = new USE_MAKE_ITEM_PARTS[10][];

	/// <summary>
	/// For item parts, isCollect and decideFlag together choose the query. When collecting,
	/// decideFlag 1 uses GetCurrentItemListIncludeEquip and any other value uses
	/// GetCurrentCollectItemList. Otherwise decideFlag 1 uses GetCurrentItemList and any other
	/// value uses GetCurrentItemListIncludeEquip.
	/// </summary>
	public void UpdatePartsData(bool isCollect = true)
	{
		for (int i = 0; i < _complete_item_info.partsInfo.Length; i++ )
		{
			MAKE_ITEM_PARTS_INFO info = _complete_item_info.partsInfo[i];

			List<USE_MAKE_ITEM_PARTS> temp_list = new List<USE_MAKE_ITEM_PARTS>();

			if (info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
			{
				USE_MAKE_ITEM_PARTS use_make_item = new USE_MAKE_ITEM_PARTS();
				use_make_item.itemType = info.itemType;
				// Only Joy above channel grade 3's limitJoyMin counts. For example, 1500 held
				// against a minimum of 1000 gives 500, and 800 held gives 0.
				long item_count = util.GetWalletCount((Define.ITEM_TYPE)info.itemType);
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
			else if(info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CASH ||
					info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD ||
					info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CASH_P ||
                    info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT ||
                    info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER ||
                    info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_TOPAZ)
			{
				USE_MAKE_ITEM_PARTS use_make_item = new USE_MAKE_ITEM_PARTS();
				use_make_item.itemType = info.itemType;
				use_make_item.itemValue = util.GetWalletCount((Define.ITEM_TYPE)info.itemType);
				temp_list.Add(use_make_item);
			}
			else 
			{
                if (isCollect)
                {
					if (info.decideFlag == 1)
                        GameGlobal.Instance().Inventory.GetCurrentItemListIncludeEquip(info.itemType, info.itemInfoID, info.grade, info.enchantValue, temp_list);
                    else
                        GameGlobal.Instance().Inventory.GetCurrentCollectItemList(info.itemType, info.itemInfoID, info.grade, info.enchantValue, temp_list);
                }
                else
                {
                    if (info.decideFlag == 1)
                        GameGlobal.Instance().Inventory.GetCurrentItemList(info.itemType, info.itemInfoID, info.grade, info.enchantValue, temp_list);
                    else
                        GameGlobal.Instance().Inventory.GetCurrentItemListIncludeEquip(info.itemType, info.itemInfoID, info.grade, info.enchantValue, temp_list);
                }
			}

			// Each part's slot is replaced outright, so entries from an earlier update never
			// remain.
			_current_complete_item_info[i] = new USE_MAKE_ITEM_PARTS[temp_list.Count];

			for (int j = 0; j < temp_list.Count; j++ )
			{
				_current_complete_item_info[i][j] = temp_list[j];
			}
			temp_list = null;
		}

		ComputeComplete();
	}
	

	/// <summary>
	/// Sums itemValue over the part's entries and skips null slots, so a part that has never been
	/// filled gives 0.
	/// </summary>
	public long GetPartsCount(int parts_index)
	{
		long count = 0;

		if (_current_complete_item_info[parts_index] != null)
		{
			for (int i = 0; i < _current_complete_item_info[parts_index].Length; i++ )
			{
				if (_current_complete_item_info[parts_index][i] != null)
				{
					count += _current_complete_item_info[parts_index][i].itemValue;
				}
			}
		}
		return count;
	}


	public bool IsComplete()
	{
		return _is_completed;
	}


	void ComputeComplete()
	{
		int success_count = 0;
		
		for (int i = 0; i < _complete_item_info.partsInfo.Length; i++ )
		{
			MAKE_ITEM_PARTS_INFO info = _complete_item_info.partsInfo[i];
			
			// A part passes when its total reaches itemValue: 5 held against 5 needed passes, 4
			// fails. An empty partsInfo counts as complete, because 0 passes equals a length of 0.
			if ( GetPartsCount(i) >= info.itemValue)
			{
				success_count++;
			}
		}
		
		if (success_count == _complete_item_info.partsInfo.Length)
		{
			_is_completed = true;
		}
		else
		{
			_is_completed = false;
		}
	}
}
