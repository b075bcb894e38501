/*
 * Lists every guild rank reward tier from DataManager's table, one row per tier, and highlights
 * the tier that matches the player's guild. The owner's tier id is worked out once on open, before
 * SetGrid builds the rows.
 */
using UnityEngine;
using Newtonsoft.Json;

public class POPUP_guild_popup_ranking_reward_view : POPUP_Base
{
	UIGrid _grid;
	UIScrollView _scrollView;

	/// <summary>
	/// -1 is kept when the player has no guild or the guild has no reward tier.
	/// </summary>
	int _ownerRankRewardGuildInfoID = -1;

	void InitComponent()
	{
		_scrollView = util.GetComponent<UIScrollView>(gameObject, "ScrollView");
		_grid = util.GetComponent<UIGrid>(gameObject, "ScrollView/Grid");

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		_cbClickBackBoard = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		if(GuildManager.instance._ownerGuildInfo != null)
		{
			RANK_REWARD_GUILD_INFO lol = GuildManager.instance._ownerGuildInfo.GetRankRewardGuildInfo();
			_ownerRankRewardGuildInfoID = (lol != null) ? lol.id : -1;
		}

		SetGrid();
	}

	void SetGrid()
	{
		GameObject prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_POPUP_RANKING_REWARD_VIEW_LIST") as GameObject;

		// Rows follow the table's order. A row is highlighted only when its id equals the owner's
		// tier id.
		for (int i = 0; i < DataManager.instance._rankRewardGuildInfoList.Count; ++i)
		{
			GameObject go = ResourceManager.Instantiate(prefab, _grid.transform, _grid.gameObject.layer, false);
			ITEM_guild_popup_ranking_reward_view_list item = go.AddComponent<ITEM_guild_popup_ranking_reward_view_list>();
			item.Initialize(DataManager.instance._rankRewardGuildInfoList[i]);

			if (DataManager.instance._rankRewardGuildInfoList[i].id == _ownerRankRewardGuildInfoID)
				item.SetHighlight(true);
			else
				item.SetHighlight(false);
		}

		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
