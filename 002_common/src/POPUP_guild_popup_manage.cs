/*
 * Drives the guild management popup, which has a MANAGE tab and an INVITE tab. The MANAGE tab
 * shows a member grid, a member count, a flag and join toggles; the INVITE tab shows a
 * notice/about board and a user search. Components and the search result row are built only on the
 * first open; every open resets to MANAGE and requests the member list. Member list items call the
 * public grade, invite and banish methods. A successful grade change re-fetches guild info, owner
 * info and the member list in sequence, then redraws. Server callbacks return early once the popup
 * has been destroyed or disconnected.
 */
using System.Collections;
using UnityEngine;

public class POPUP_guild_popup_manage : POPUP_Base {
	/// <summary>
	/// NONE is used only as a reset value, so the early return in SetState cannot skip a redraw.
	/// </summary>
	public enum State {
		NONE,
		MANAGE,
		INVITE,
	}
	State _state;

	UIDefine.BtnTab _btnTabManage 	= new UIDefine.BtnTab();
	UIDefine.BtnTab _btnTabInvite 	= new UIDefine.BtnTab();
	UIDefine.BtnTab _btnTabNotice 	= new UIDefine.BtnTab();
	UIDefine.BtnTab _btnTabAbout 	= new UIDefine.BtnTab();

	UIGrid _grid;
	UIScrollView _scrollView;

	UIPanel _panel;

	UILabel _lblCount;

	UIToggle _tgJoinPossible;
	UIToggle _tgJoinImpossible;

	UITexture _texNationalFlag;

	GameObject _goBtnChangeName;

	UIToggle _tgSearchByNick;
	UIInput _ipSearch;
	GameObject _goPivotSearchResult;
	
	/// <summary>
	/// A single search result row that is reused for every search; it stays hidden until a search
	/// returns a user who can be found.
	/// </summary>
	ITEM_guild_manage_list _item;

	UILabel _lblNoticeAbout;

	/// <summary>
	/// The same popup object can be opened again, so the one-time setup in OnInitialized is guarded
	/// by this flag.
	/// </summary>
	bool _initialized;
	
	void InitComponent() {
		_btnTabManage.Init( util.Find(gameObject, "pivot/tab1"), null, null);
		_btnTabInvite.Init( util.Find(gameObject, "pivot/tab2"), null, null);
		_btnTabNotice.Init( util.Find(gameObject, "pivot/tab2/on/btn_tab_notice"), null, null);
		_btnTabAbout.Init( util.Find(gameObject, "pivot/tab2/on/btn_tab_about"), null, null);

		_panel 				= util.GetComponent<UIPanel>(gameObject);
		_scrollView 		= util.GetComponent<UIScrollView>(gameObject, "pivot/tab1/on/manage/ScrollView");
		_grid 				= util.GetComponent<UIGrid>(gameObject, "pivot/tab1/on/manage/ScrollView/grid");
		_lblCount			= util.GetComponent<UILabel>(gameObject, "pivot/tab1/on/manage/title/guild_count/count/count_label");

		_tgJoinPossible 	= util.GetComponent<UIToggle>(gameObject, "pivot/tab1/on/manage/title/Togglejoin1");
		_tgJoinImpossible 	= util.GetComponent<UIToggle>(gameObject, "pivot/tab1/on/manage/title/Togglejoin2");

		_texNationalFlag 	= util.GetComponent<UITexture>(gameObject, "pivot/tab1/on/manage/title/guild_count/national_flag/flag");

		_goBtnChangeName 	= util.Find(gameObject, "pivot/tab2/on/btn_change_guildname");

		_tgSearchByNick		= util.GetComponent<UIToggle>(gameObject, "pivot/tab2/on/invite/ToggleNickName");
		_ipSearch 			= util.GetComponent<UIInput>(gameObject, "pivot/tab2/on/invite/search/Input");
		_ipSearch.characterLimit = 12;
		_goPivotSearchResult= util.Find(gameObject, "pivot/tab2/on/invite/pivotItem");

		_ipSearch.label.UseArial = true;

		_lblNoticeAbout 	= util.GetComponent<UILabel>(gameObject, "pivot/tab2/on/lblBoard");

		UIEventListener.Get(util.Find(gameObject, "pivot/btn_close")).onClick = OnButton_btn_close;

		UIEventListener.Get(_btnTabManage._Go).onClick = OnButton_btn_tab_manage;
		UIEventListener.Get(_btnTabInvite._Go).onClick = OnButton_btn_tab_invite;
		UIEventListener.Get(_btnTabNotice._Go).onClick = OnButton_btn_tab_notice;
		UIEventListener.Get(_btnTabAbout._Go).onClick = OnButton_btn_tab_about;

		UIEventListener.Get(_tgJoinPossible.gameObject).onClick 	= OnButton_btn_toggle_join;
		UIEventListener.Get(_tgJoinImpossible.gameObject).onClick 	= OnButton_btn_toggle_join;

		UIEventListener.Get(util.Find(gameObject, "pivot/tab2/on/invite/search/btn_search")).onClick = OnButton_btn_search;

		UIEventListener.Get(util.Find(gameObject, "pivot/tab2/on/btn_modify/Background")).onClick = OnButton_btn_write;
		UIEventListener.Get(_goBtnChangeName).onClick = OnButton_btn_change_name;
	}

	public override void OnInitialized() {
		base.OnInitialized();

		if( !_initialized ) {
			InitComponent();

			GameObject itemRes = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_MANAGE_LIST") as GameObject;
			GameObject itemGo = ResourceManager.Instantiate(itemRes, _goPivotSearchResult.transform, _goPivotSearchResult.layer);

			_item = itemGo.AddComponent<ITEM_guild_manage_list>();
			_item.Initialize( this, ITEM_guild_manage_list.TYPE.INVITE );

			_initialized = true;
		}

		// The back button handler and the back board handler are registered again on every open.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
		_cbClickBackBoard = OnButton_btn_close;
		_item.gameObject.SetActive(false);
		gameObject.SetActive( true );

		Define.GUILD_USER_GRADE ownerGrade = GuildManager.instance.GetOwnerGrade();
		
		// Only the guild master sees the rename button.
		_goBtnChangeName.SetActive(ownerGrade == Define.GUILD_USER_GRADE.GUILD_USER_MASTER);

		_ipSearch.value = string.Empty;

		// Setting NONE first means SetState(MANAGE) always redraws, even when the popup was last
		// left on MANAGE.
		_state = State.NONE;
		SetState( State.MANAGE );

		// The grid is drawn now from cached data and drawn again by the callback once the fresh
		// member list arrives.
		GuildManager.instance.SendGuildUserInfoList(OnFinishSendGuildUserInfoList, true);
	}

	void OnFinishSendGuildUserInfoList(bool finishCb) {
		_state = State.NONE;
		SetState( State.MANAGE );
	}

	void SetState( State state ) {
		// A repeated tab click does nothing, so callers that need a forced redraw reset _state
		// first.
		if( _state == state ) {
			return;
		}

		this._state = state;

		_panel.Refresh();

		_btnTabManage.SetOn( state == State.MANAGE );
		_btnTabInvite.SetOn( state == State.INVITE );

		if( this._state == State.MANAGE ) {
			RefreshManageInfo();
		}
		else if( this._state == State.INVITE ) {
			RefreshInvite();
		}
	}

	void OnFinishSearch() {
		// Unity's overloaded == makes a destroyed popup compare equal to null, so a late reply is
		// ignored.
		if(this == null || gameObject == null) {
			return;
		}

		_ipSearch.value = string.Empty;

		GuildUserInfo info = GuildManager.instance._searchResultInviteGuildUserInfo;

		// A null result means nothing was found; an error popup is shown and the row is hidden.
		if(info == null) {
			PopupManager.ShowPopupEx(new PopupInfo() { 
				popupType = PopupManager.POPUPTYPE.OK, 
				message = StringManager.Instance().GetString("r_account_error_1") });
			
			_item.gameObject.SetActive(false);
			return;
		}

		// The user has turned off search, so a toast is shown instead of the row.
		if(info.friend_search_flag == false) {
			PopupManager.ShowToastID("FRIEND_SEARCH_REJECTED");

			_item.gameObject.SetActive(false);
			return;
		}

		_item.gameObject.SetActive(true);
		_item.Refresh( info );
	}


	void RefreshInvite() {
		// The invite tab always opens on the notice sub-tab.
		OnButton_btn_tab_notice(null);
	}

	/// <summary>
	/// Each request starts only after the previous one replies, and each step stops if the popup
	/// has been disconnected.
	/// </summary>
	void ReSendGuildUserInfoAndRefreshManageInfo() {
		GuildManager.instance.SendOwnerGuildInfo( () => {
			if(util.Disconnected(this)) {
				return;
			}
			
			GuildManager.instance.SendOwnerInfo( (bool ss) => {
				if(util.Disconnected(this)) {
					return;
				}
				GuildManager.instance.SendGuildUserInfoList(  (bool s) => {
					if(util.Disconnected(this)) {
						return;
					}
					RefreshManageInfo();
				}, true);
			}, true);
		}, true);
	}
	
	public void RefreshManageInfo() {
		GuildInfo guildInfo = GuildManager.instance._ownerGuildInfo;

		int count = GuildManager.instance._lstGuildUserInfo.Count;
		// With 7 members and a maximum of 20, this shows "7 / 20", with NGUI color tags making 7
		// yellow and the rest white.
		_lblCount.text = string.Format("[ffde47]{0}[-] [ffffff]/ {1}[-]", count, guildInfo.user_count_max );
		

		util.SetNationalFlag(_texNationalFlag, guildInfo.mcc, false );

		_tgJoinPossible.value = guildInfo.join_flag;
		// The two toggles are kept opposite to each other and mirror join_flag.
		_tgJoinImpossible.value = !_tgJoinPossible.value;

		GameObject itemRes = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_MANAGE_LIST") as GameObject;

		for(int i = 0; i < GuildManager.instance._lstGuildUserInfo.Count; i++) {
			GuildUserInfo info = GuildManager.instance._lstGuildUserInfo[i];
			
			ITEM_guild_manage_list item = null;

			// Existing grid children are reused by index, and a new one is created only when there
			// are more members than children. With 5 children and 8 members, children 0–4 are
			// refreshed and 3 new items are created.
			if( _grid.transform.childCount > i ) {
				Transform child = _grid.transform.GetChild(i);
				item = child.GetComponent<ITEM_guild_manage_list>();
			}
			else {
				GameObject itemGo = ResourceManager.Instantiate(itemRes, _grid.transform, _grid.gameObject.layer);

				item = itemGo.AddComponent<ITEM_guild_manage_list>();
				item.Initialize( this, ITEM_guild_manage_list.TYPE.MANAGE );
			}

			item.Refresh( info );
		}

		// Children beyond the member count are hidden instead of destroyed, so they can be reused
		// later.
		for(int i = 0; i < _grid.transform.childCount; i++) {
			Transform _child = _grid.transform.GetChild(i);
			if( _child == null ) {
				continue;
			}

			_child.gameObject.SetActive( GuildManager.instance._lstGuildUserInfo.Count > i );
		}

		StartCoroutine( CoRefreshGrid() );
	}

	IEnumerator CoRefreshGrid() {
		// Waiting until the end of the frame lets newly created or activated children exist before
		// the grid is repositioned and the scroll view is reset.
		yield return new WaitForEndOfFrame();

		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	public void BanishUser(GuildUserInfo info) {
		NetworkProcess.Instance().Send_CG_BANISH_GUILD(info.account_seq, info.nickname);
	}

	public void OnReceive_GC_BANISH_GUILD(P_GC_BANISH_GUILD packet  ) {

	}

	public void InviteUser(GuildUserInfo info) {
		// On success, a toast shows the invited user's nickname.
		GuildManager.instance.SendGuildInvite( ( bool success ) =>  {
			if(this == null || gameObject == null) {
				return;
			}

			if(!success) {
				return;
			}

			PopupManager.ShowToastID("GUILD_MANAGE_INVITE_MSG2", new object[]{info.nickname });
		}, info.account_seq, true );
	}

	public void AddAdmin(GuildUserInfo info) {
		// Promotes the user to admin; on success the full refresh chain redraws the grid.
		GuildManager.instance.SendGuildUpdateUserGrade( (bool success) => {
				if(this == null || gameObject == null) {
					return;
				}

				if(!success) {
					return;
				}

				PopupManager.ShowToastID("GUILD_MANAGE_GRADE_SUCCESS");
				ReSendGuildUserInfoAndRefreshManageInfo();
			}, info, Define.GUILD_USER_GRADE.GUILD_USER_ADMIN );

	}

	public void DeleteAdmin(GuildUserInfo info) {
		// Demotes the user to a regular member, followed by the same refresh chain.
		GuildManager.instance.SendGuildUpdateUserGrade( (bool success) => {
			if(this == null || gameObject == null) {
				return;
			}

			if(!success) {
				return;
			}

			PopupManager.ShowToastID("GUILD_MANAGE_GRADE_SUCCESS");
			ReSendGuildUserInfoAndRefreshManageInfo();
		}, info, Define.GUILD_USER_GRADE.GUILD_USER_USER );
	}

	public void ChangeMaster(GuildUserInfo info) {
		// Hands the master role to this user; on success the grid is refreshed.
		GuildManager.instance.SendGuildChangeMaster( (bool success) => {
			if(this == null || gameObject == null) {
				return;
			}

			if(!success) {
				return;
			}

			PopupManager.ShowToastID("GUILD_MANAGE_GRADE_SUCCESS");
			ReSendGuildUserInfoAndRefreshManageInfo();
		}, info);
	}

	void OnButton_btn_close( GameObject go ) {
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	void OnButton_btn_toggle_join( GameObject go ) {
		GuildManager.instance.SendGuildUpdateJoinFlag(() => {
			// The cached join_flag changes only when the server replies, and it takes the toggle's
			// value at that moment.
			GuildManager.instance._ownerGuildInfo.join_flag = _tgJoinPossible.value;
		}, _tgJoinPossible.value, true);
	}

	void OnButton_btn_tab_manage( GameObject go ) {
		SetState( State.MANAGE );
	}

	void OnButton_btn_tab_invite( GameObject go ) {
		SetState( State.INVITE );
	}

	void OnButton_btn_tab_notice ( GameObject go ) {
		_lblNoticeAbout.text = GuildManager.instance._ownerGuildInfo.notice;

		_btnTabNotice.SetOn(true);
		_btnTabAbout.SetOn( false );
	}

	void OnButton_btn_tab_about ( GameObject go ) {
		_lblNoticeAbout.text = GuildManager.instance._ownerGuildInfo.about;

		_btnTabNotice.SetOn(false);
		_btnTabAbout.SetOn( true );
	}

	void OnButton_btn_search (GameObject go ) {
		string search = _ipSearch.value.Trim();
		// Input that is empty or only whitespace sends no request.
		if(search.Length <= 0) {
			return;
		}

		// The nickname toggle decides which of the two search requests is sent with the trimmed
		// text.
		if(_tgSearchByNick.value) {
			GuildManager.instance.SendGuildUserSearchInfoByNick(OnFinishSearch, search );
		}
		else {
			GuildManager.instance.SendGuildUserSearchInfo(OnFinishSearch, search );
		}
	}

	void RefreshNoticeAbout(bool isNotice) {
		GuildManager.instance.SendOwnerGuildInfo(() => {
			if(util.Disconnected(this)) {
				return;
			}
			
			// If the current root UI is the agit screen, it is refreshed as well, so it shows the
			// new text.
			GUIAgit agitUI = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIAgit>();
			if(agitUI != null) {
				agitUI.RefreshUI();
			}
			
			// The board shows whichever sub-tab is active when the reply arrives.
			if(_btnTabNotice.IsOn()) {
				_lblNoticeAbout.text = GuildManager.instance._ownerGuildInfo.notice;
			}
			else {	
				_lblNoticeAbout.text = GuildManager.instance._ownerGuildInfo.about;
			}
		}, true);
	}

	void OnButton_btn_write( GameObject go ) {
		// The active sub-tab decides whether the write popup edits the notice or the about text;
		// OK re-fetches the guild info and updates the board.
		bool isNotice = _btnTabNotice.IsOn();

		PopupManager.ShowPopupEx(new PopupInfo() {popupType = PopupManager.POPUPTYPE.GUILD_POPUP_WRITE,
			arg = isNotice ? POPUP_guild_popup_write.TYPE.NOTICE : POPUP_guild_popup_write.TYPE.ABOUT,
			okAction = () => {RefreshNoticeAbout(_btnTabNotice.IsOn());},
		});
	}	

	/// <summary>
	/// Opens the rename popup; this button is visible only to the master.
	/// </summary>
	void OnButton_btn_change_name( GameObject go ) {
		PopupManager.ShowPopupEx(new PopupInfo() {
			popupType = PopupManager.POPUPTYPE.GUILD_POPUP_CHANGE_NAME } );
	}
}
