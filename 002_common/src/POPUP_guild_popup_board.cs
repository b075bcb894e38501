/*
 * Guild board popup with two reusable grids, one for guild history and one for board posts, both
 * reading rows straight from GuildManager's lists. Opening it requests history, and that request's
 * callback requests the board list, whose callback resets both grids, so the two are fetched in
 * sequence. The write button is hidden for hired players and opens a write popup whose OK action
 * runs the reset again.
 */
using System;
using UnityEngine;

public class POPUP_guild_popup_board : POPUP_Base
{
	UIGridReuse _gridReuse_History;
	UIGridReuse _gridReuse_Board;
	GameObject _goBtnWrite;

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		GuildManager.instance.SendGuildHistory(RefreshBoardList, false);

		// Hired players get no write button; everyone else does.
		if (GameGlobal.Instance().IsGuildHired() == true)
			_goBtnWrite.SetActive(false);
		else
			_goBtnWrite.SetActive(true);
	}

	void InitComponent()
	{
		_goBtnWrite = util.Find(gameObject, "guild_board/btn_write");

		_gridReuse_History = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "history_popup/list_box/ScrollView/Grid"));
		_gridReuse_History._Prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_HISTORY_LIST") as GameObject;
		_gridReuse_History.Initialize(OnGridItemActive_History, true);

		_gridReuse_Board = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "guild_board/list_box/ScrollView/Grid"));
		_gridReuse_Board._Prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_POPUP_BOARD_LIST") as GameObject;
		_gridReuse_Board.Initialize(OnGridItemActive_Board, true);

		UIEventListener.Get(util.Find(gameObject, "guild_board/btn_close")).onClick = OnButton_btn_close;

		_cbClickBackBoard = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		UIEventListener.Get(_goBtnWrite).onClick = OnButton_btn_WriteBoard;
	}

	void Refresh()
	{
		// Guards the network callback: nothing is touched once util.Disconnected reports this
		// popup.
		if (util.Disconnected(this))
			return;

		// The row counts come from the manager lists filled by the two requests.
		_gridReuse_History.ResetPosition(GuildManager.instance._lstGuildHistoryInfo.Count);
		_gridReuse_Board.ResetPosition(GuildManager.instance._lstGuildBoardInfo.Count);
	}

	void RefreshBoardList()
	{
		GuildManager.instance.SendGuildBoardList(Refresh, false);
	}

	void OnGridItemActive_History(int index, GameObject go)
	{
		ITEM_guild_history_list item = util.GetOrAddComponent<ITEM_guild_history_list>(go);
		GuildHistoryInfo GuildHistoryInfo = GuildManager.instance._lstGuildHistoryInfo[index];
		item.Initialize();
		item.Refresh(GuildHistoryInfo);
	}

	void OnGridItemActive_Board(int index, GameObject go)
	{
		ITEM_guild_board_list item = util.GetOrAddComponent<ITEM_guild_board_list>(go);
		GuildBoardInfo GuildBoardInfo = GuildManager.instance._lstGuildBoardInfo[index];
		item.Initialize(GuildBoardInfo);
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	//쓰기
	void OnButton_btn_WriteBoard(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.GUILD_POPUP_WRITE;
		popupInfo.arg = POPUP_guild_popup_write.TYPE.BOARD;
		// After writing, only Refresh runs, which resets the grids from the manager's current
		// lists without sending new requests.
		popupInfo.okAction = Refresh;

		PopupManager.ShowPopupEx(popupInfo);
	}
}
