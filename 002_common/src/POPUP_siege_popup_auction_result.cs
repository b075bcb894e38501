/*
 * Shows the auction result popup for one office, whose id comes from the popup arg. The rank-1
 * result goes into a fixed slot and the remaining results go into a reusable grid. Opening the
 * popup stores "officeId:seasonId" in PlayerPrefs under SIEGE_AUCTION_RESULT_ID. The grid callback
 * and Refresh each look up the office data again from SiegeManager.
 */
using UnityEngine;

using common.def.siege;

public class POPUP_siege_popup_auction_result : POPUP_Base
{
	private class Comp
	{
		public ITEM_siege_popup_auction_result_list _itemRank1;
		public UIGridReuse _gridReuse;
	}
	private branch_office_name _officeID;
	private Comp _c = new Comp();

	void InitComponent()
	{
		PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "winning_bid_guild/guild");
		pi.Initialize();
		// The rank-1 slot is the same list-item component as the grid rows, so both draw the same
		// way.
		_c._itemRank1 = util.GetOrAddComponent<ITEM_siege_popup_auction_result_list>(pi.Instance);

		_c._gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "biding_guild_list/ScrollView/Grid");
		_c._gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Siege/SIEGE_POPUP_AUCTION_LIST") as GameObject;
		_c._gridReuse.Initialize(OnGridItemActive);


		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		// The close button, the back button and a click on the backboard all go through the same
		// close handler.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();


		_officeID = (branch_office_name)_PopupInfo.arg;

		SiegeManager.DATA siegeData = SiegeManager.instance._dicData.Get(_officeID);

		// Example: office 3 in season 12 stores "3:12".
		string key = string.Format("{0}:{1}", (int)_officeID, siegeData._siegeOffice.season_id);
		PlayerPrefs.SetString(PlayerPrefsKey.SIEGE_AUCTION_RESULT_ID, key);

		Refresh();

	}

	/// <summary>
	/// Grid row 0 shows result 1, because result 0 is already in the rank-1 slot.
	/// </summary>
	void OnGridItemActive(int index, GameObject go)
	{
		SiegeManager.DATA siegeData = SiegeManager.instance._dicData.Get(_officeID);
		if (siegeData == null)
		{
			return;
		}

		ITEM_siege_popup_auction_result_list item = util.GetOrAddComponent<ITEM_siege_popup_auction_result_list>(go);
		item.Initialize(siegeData, index + 1);
	}

	void Refresh()
	{
		SiegeManager.DATA siegeData = SiegeManager.instance._dicData.Get(_officeID);
		// With no results, neither the rank-1 slot nor the grid is filled.
		if (siegeData == null || siegeData._lstAuctionResult.Count == 0)
		{
			return;
		}

		_c._itemRank1.Initialize(siegeData, 0);	// 0 : 직위 경매의 결과 리스트 rank1 데이터
		// Example: five results give the rank-1 slot plus four grid rows, showing results 1 to 4.
		_c._gridReuse.Refresh(siegeData._lstAuctionResult.Count - 1);
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
}
