/*
 * Fills a fixed grid of reward slots from a list of reward infos. InitComponent makes one slot for
 * each child already in the grid. Initialize puts reward i into slot i, hides slots that get no
 * reward, and then repositions the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class ITEM_siege_popup_reward_list : MonoBehaviour
{
	// CacheComponent
	private class ITEM_siege_popup_reward_list_item
	{
		public GameObject _go;
		public ITEM_alltype_icon _alltype;
		public UILabel _lblCount;
	}
	private class Comp
	{
		public UIGrid _grid;
		public List<ITEM_siege_popup_reward_list_item> _lstItem = new List<ITEM_siege_popup_reward_list_item>();
	}
	private Comp _c = new Comp();

	void InitComponent()
	{
		_c._grid = util.GetComponent<UIGrid>(gameObject, "genius/reward");

		// The slot count equals the grid's child count, so rewards beyond that number are never
		// shown.
		for (int i = 0; i < _c._grid.transform.childCount; ++i)
		{
			ITEM_siege_popup_reward_list_item item = new ITEM_siege_popup_reward_list_item();
			item._go = _c._grid.transform.GetChild(i).gameObject;
			PrefabInstance pi = util.GetComponent<PrefabInstance>(item._go, "PI_ITEM");
			pi.Initialize();
			item._alltype = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
			item._lblCount = util.GetComponent<UILabel>(item._go, "lb_count");

			_c._lstItem.Add(item);
		}
	}

	public void Initialize(List<common.dto.siege_reward_info> lstRewardInfo)
	{
		InitComponent();

		for (int i = 0; i < _c._lstItem.Count; ++i)
		{
			// A slot whose Get returns null is hidden. Example: with four slots and two rewards,
			// slots 0 and 1 show and slots 2 and 3 are hidden.
			common.dto.siege_reward_info rewardInfo = lstRewardInfo.Get(i);
			ITEM_siege_popup_reward_list_item item = _c._lstItem.Get(i);

			item._go.SetActive(rewardInfo != null);
			if (rewardInfo != null)
			{
				// Data
				REWARD_ITEM_INFO rewardData = new REWARD_ITEM_INFO();
				rewardData.reward_ItemType = rewardInfo.item_type;
				rewardData.reward_iteminfoID = rewardInfo.item_id;
				rewardData.reward_iteminfo_value = rewardInfo.item_value;

				// Fill
				item._alltype.Initialize(rewardData);
				// The count text is formatted from the item type and value, so different item
				// types can show their amounts differently.
				item._lblCount.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)rewardData.reward_ItemType, rewardData.reward_iteminfo_value);
			}
		}

		// Repositioning after the slots are toggled lets the layout follow the slots that were
		// just shown or hidden.
		_c._grid.Reposition();
	}
}
