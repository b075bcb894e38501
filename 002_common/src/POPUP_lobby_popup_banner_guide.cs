/*
 * Builds a lobby popup that lists guide banners taken from web data, keeping only entries that
 * match the player's level, VIP grade, time window, user type, use flag and country code, sorted
 * by displayOrder, and shows them in a recycling grid. Choosing an entry, either by a row click or
 * the preselection at open, goes through SetInfo. SetInfo loads the banner image, stores a seen
 * flag in PlayerPrefs and refreshes the lobby side menu. Depending on naviType it then asks before
 * opening a URL, shows the ten-win event panel, or shows a stamp board. The link button either
 * opens a URL for the current language or starts a direct move. _lstUserGuidePopup and
 * _selectedIndex are the state shared by the popup, its rows and the stamp board, which reaches
 * back into the owner's grid to refresh the row's new mark.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class POPUP_lobby_popup_banner_guide : POPUP_Base
{
	#region Components
	/// <summary>
	/// Recycling grid; rows are bound to data indices through OnGridItemActive, and GetItemByIndex
	/// can return null, which SetInfo checks for.
	/// </summary>
	UIGridReuse _gridReuse;
	GameObject _goBtnDirectMove;
	GameObject _goLoading;
	GameObject _goEmpty;
	GameObject _goTenten;
	GameObject _goStamp;

	UITexture _texBanner;
	#endregion

	/// <summary>
	/// Comes from the popup argument; when true, OnInitialized preselects an entry with naviType
	/// 20001 instead of index 0.
	/// </summary>
	private bool _isTentenReward;
	/// <summary>
	/// Set in SetInfo whenever the stamp board is shown.
	/// </summary>
	public BANNER_GUIDE_STAMP _bannerGuideStamp;
    private List<USER_GUIDE_POPUP> _lstUserGuidePopup = new List<USER_GUIDE_POPUP>();
	/// <summary>
	/// Index into both _lstUserGuidePopup and the grid; it stays 0 unless the preselection or a
	/// click changes it.
	/// </summary>
	private int _selectedIndex;
	/// <summary>
	/// Row component currently bound to _selectedIndex, or null when that row is not bound.
	/// </summary>
	private LOBBY_POPUP_BANNER_GUIDE_LIST _selectedList
	{
		get 
		{
			return _gridReuse.GetItemByIndex<LOBBY_POPUP_BANNER_GUIDE_LIST>(_selectedIndex);
		}
	}

	void InitComponent()
	{
		// The row prefab is assigned here, before OnInitialized calls _gridReuse.Initialize and
		// Refresh, so the grid has something to instantiate.
		_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(this.gameObject, "left/ScrollView/grid"));
		_gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Lobby/LOBBY_POPUP_BANNER_GUIDE_LIST") as GameObject;
		_goBtnDirectMove = util.Find(this.gameObject, "right/selecte_item/btn_link");
		_goLoading = util.Find(this.gameObject, "right/loading");
		_texBanner = util.GetComponent<UITexture>(this.gameObject, "right/selecte_item/img");
		_goEmpty = util.Find(this.gameObject, "right/empty");

		_goTenten = util.Find(this.gameObject, "right/tenten");
		// Both special panels start hidden; SetInfo turns on at most one of them for the chosen
		// entry.
		_goTenten.SetActive(false);

		_goStamp = util.Find(this.gameObject, "right/timestamp");
		_goStamp.SetActive(false);

		UIEventListener.Get(_goBtnDirectMove).onClick = OnButton_btn_DirectMove;
		UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;
		// Tapping the backboard closes the popup the same way the close button does.
		_cbClickBackBoard = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		this._cbClickBackBoard = OnButton_btn_close;

		// The argument is cast to bool, so any non-null argument has to be a boxed bool or the
		// cast throws.
		if (this._PopupInfo.arg != null) {
			_isTentenReward = (bool)_PopupInfo.arg;
		}

		// The filtered list must exist before the counts below decide what is visible.
		MakeGridList();

		// With no entries, only the empty panel shows and the grid is never initialised.
		_goBtnDirectMove.SetActive(_lstUserGuidePopup.Count > 0);
		_goEmpty.SetActive(_lstUserGuidePopup.Count == 0);
		_goLoading.SetActive(false);

		if (_lstUserGuidePopup.Count > 0)
		{
			// The loop does not stop at the first match, so the last entry with naviType 20001
			// becomes the selection. Clearing the flag only affects later reads of
			// _isTentenReward.
			if (_isTentenReward) {
				for (int i = 0; i < _lstUserGuidePopup.Count; i++) {
					if (_lstUserGuidePopup [i].naviType == 20001) {
						_isTentenReward = false;
						_selectedIndex = i;
					}
				}
			}

		    // Initialize comes first, then Refresh binds rows for Count entries, and only then can
		    // SetInfo find the selected row through GetItemByIndex.
		    _gridReuse.Initialize(OnGridItemActive, false);
		    _gridReuse.Refresh(_lstUserGuidePopup.Count);
		    SetInfo(_selectedIndex);
		}

		// The close handler is registered with the back button by its method name as a string, so
		// that string has to match the method name.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);     
	}

	#region UI Event
	/// <summary>
	/// Called for each row the grid binds, with the data index and the row object. The row
	/// component is added on first use and reinitialised on each rebind, so the selection mark
	/// follows _selectedIndex as rows are recycled.
	/// </summary>
	private void OnGridItemActive(int index, GameObject go)
	{
        USER_GUIDE_POPUP info = _lstUserGuidePopup[index];
		LOBBY_POPUP_BANNER_GUIDE_LIST item = util.GetOrAddComponent<LOBBY_POPUP_BANNER_GUIDE_LIST>(go);
		item.Initialize(info, OnClickItem);
		if (index == _selectedIndex) {
			item.SetSelect (true);
		} else {
			item.SetSelect (false);
		}
	}
	#endregion

	/// <summary>
	/// Rebuilds _lstUserGuidePopup from WebDataManager's list by skipping every entry that fails a
	/// filter. Both level checks are inclusive: with minLevel 10 and maxLevel 20, levels 10 through
	/// 20 pass and a level of 25 is skipped.
	/// </summary>
	private void MakeGridList()
	{
		_lstUserGuidePopup.Clear();

		for (int i = 0; i < WebDataManager.instance._lstUserGuidePopup.Count; i++) {
			USER_GUIDE_POPUP USER_GUIDE_POPUP = WebDataManager.instance._lstUserGuidePopup[i];
			if (USER_GUIDE_POPUP.minLevel > GameGlobal.Instance().GetMyLevel() || USER_GUIDE_POPUP.maxLevel < GameGlobal.Instance().GetMyLevel())
				continue;
			if (USER_GUIDE_POPUP.vip_minLevel > GameGlobal.Instance().curUserVipInfo.grade || USER_GUIDE_POPUP.vip_maxLevel < GameGlobal.Instance().curUserVipInfo.grade)
				continue;

			// 活动开始时间
			long cur_time = TimeManager.GetCurrntUTCTime();
			// A value of -1 turns off that side of the time window. For example, startDate -1 with
			// an endDate already in the past is still skipped because of the end check.
			if((USER_GUIDE_POPUP.startDate != -1 && USER_GUIDE_POPUP.startDate > cur_time) || (USER_GUIDE_POPUP.endDate != -1 && USER_GUIDE_POPUP.endDate < cur_time))
				continue;

			// userType 1 keeps only newbie stamp users, 2 keeps only comeback stamp users, and 3
			// keeps only users who are neither; any other value skips this filter.
			if (USER_GUIDE_POPUP.userType == 1) {
				if (!util.IsNewbeStampUser()) {
					continue;
				}
			} else if (USER_GUIDE_POPUP.userType == 2) {
				if (!util.IsCombackStampUser()) {
					continue;
				}
			} else if (USER_GUIDE_POPUP.userType == 3) {
				if (util.IsNewbeStampUser() || util.IsCombackStampUser()) {
					continue;
				}
			}

			// 사용여부 확인
			if (!USER_GUIDE_POPUP.isUse)
				continue;

			bool Is_AppendData = false;
			// The MCC field is a semicolon-separated list, and "-1" in it matches every device.
			// For example, "450;-1" passes for any value returned by GetMCC.
			string[] MCC = USER_GUIDE_POPUP.MCC.Split(';');
			if (MCC.Length > 0) {
				for (int j = 0; j < MCC.Length; j++) {
					GodLib.MLog.Log ("[MakeGridList] " + MCC [j] + " : JMCC " + DradevoController.instance.GetMCC());

					if (MCC [j] == DradevoController.instance.GetMCC() || MCC [j] == "-1") {
						Is_AppendData = true;
						break;
					}
				}
			}

			if (!Is_AppendData) {
				continue;
			}

			_lstUserGuidePopup.Add(USER_GUIDE_POPUP);
		}
        // Ordered ascending by displayOrder; List.Sort is not stable, so entries with equal
        // displayOrder can come out in any relative order.
        _lstUserGuidePopup.Sort((USER_GUIDE_POPUP lhs, USER_GUIDE_POPUP rhs)=>
		    {
			    return lhs.displayOrder.CompareTo(rhs.displayOrder);
		    });
	}

	/// <summary>
	/// Shows the entry at index. The grid row must be bound first; if it is not, the method returns
	/// before anything but the two panels is changed.
	/// </summary>
	void SetInfo(int index)
	{
		// Both panels are cleared first so switching between entries never leaves the previous
		// entry's panel visible.
		_goTenten.SetActive (false);
		_goStamp.SetActive (false);


		LOBBY_POPUP_BANNER_GUIDE_LIST item = _gridReuse.GetItemByIndex<LOBBY_POPUP_BANNER_GUIDE_LIST>(index);

		if (item == null) {
			return;
		}

		// Looks up the banner image by bannerID; without one, the texture and the loading
		// indicator are both hidden.
		MISC_DISPLAY_IMAGE_INFO imageInfo = WebDataManager.instance.GetDisplayImageInfo(WebDataManager.ImageType.UserGuidePopup, _lstUserGuidePopup[index].bannerID);
		if (imageInfo != null) {
			TextureManager.instance.SetMallImage(imageInfo, _texBanner, _goLoading);
		} else {
			_texBanner.gameObject.SetActive(false);
			_goLoading.SetActive(false);
		}

		// A negative naviType means the entry has no link, so the button is hidden. The branches
		// below can still hide it for the panel types.
		if (_lstUserGuidePopup[index].naviType < 0) {
			_goBtnDirectMove.SetActive(false);
		} else {
			_goBtnDirectMove.SetActive(true);
		}

		// This has to run before _selectedIndex is updated below, because _selectedList still
		// reads the old index and so unmarks the previous row.
		if (_selectedList != null) {
			_selectedList.SetSelect (false);
		}
		// Writes the seen flag keyed by the entry id. SetNew, called a few lines later, reads the
		// same key and so hides the row's new mark.
		PlayerPrefs.SetInt (string.Format ("{0}_LOBBY_BANNER_GUIDE_POPUP", _lstUserGuidePopup [index].id), 1);

		item.SetSelect (true);
		_selectedIndex = index;
		item.SetNew ();

		// The side menu is refreshed only when the current root UI has a GUIlobby component.
		GUIlobby lobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby> ();
		if (lobby != null) {
			lobby._c._guiSideMenu.Refresh ();
		}

		// naviType 10001 asks for confirmation, and its OK runs DirectUrlLink. 20001 builds the
		// ten-win panel, and the TIMESTAMP value builds the stamp board. The last two also hide
		// the link button that was shown above.
		if (_lstUserGuidePopup [index].naviType == 10001) {
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
			popupInfo.message = StringManager.Instance().GetString("popup_web_confirm");
			popupInfo.okAction = DirectUrlLink;
			PopupManager.ShowPopupEx(popupInfo);
		} else if (_lstUserGuidePopup [index].naviType == 20001) {
			_goTenten.SetActive (true);
			_goBtnDirectMove.SetActive (false);

			PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(_goTenten);
			prefabInstance.Initialize ();
			BANNER_GUIDE_TENTEN comp = util.GetOrAddComponent<BANNER_GUIDE_TENTEN> (prefabInstance.Instance);
			comp.OnInitialized ();
		}
		else if (_lstUserGuidePopup [index].naviType == (int)POPUP_lobby_popup.GUIDE_NAVITYPE.TIMESTAMP)
		{
			_goStamp.SetActive (true);
			_goBtnDirectMove.SetActive (false);

			PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(_goStamp);
			prefabInstance.Initialize ();
			_bannerGuideStamp = util.GetOrAddComponent<BANNER_GUIDE_STAMP> (prefabInstance.Instance);
			_bannerGuideStamp.OnInitialized (GetTimeStampPopupType(), this);
		}
	}

	/// <summary>
	/// Newbie wins over comeback when both apply; otherwise the normal time-stamp type is the
	/// fallback.
	/// </summary>
	PopupManager.POPUPTYPE GetTimeStampPopupType()
	{
		if (util.IsNewbeStampUser () && GameGlobal.Instance ().IsTimeNewbeStamp ()) {
			return PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP;
		}

		if (util.IsCombackStampUser () && GameGlobal.Instance ().IsTimeCombackStamp ()) {
			return PopupManager.POPUPTYPE.COMBACK_TIME_STAMP;
		}

		return PopupManager.POPUPTYPE.NORMAL_TIME_STAMP;
	}

	void OnClickItem(int index)
	{
		SetInfo(index);
	}

	#region UI Event

	/// <summary>
	/// Bounds guard against an empty list or a stale index. naviType 10000 opens its URL without
	/// asking, while every other value goes to DirectMove.
	/// </summary>
	void OnButton_btn_DirectMove(GameObject btnObj)
	{
		if (_lstUserGuidePopup.Count == 0)
			return;
		if (_lstUserGuidePopup.Count <= _selectedIndex)
			return;

		if (_lstUserGuidePopup [_selectedIndex].naviType == 10000)
		{
			// A delayed ping is sent before the URL is opened.
			NetworkProcess.Instance ().Send_CG_DELAYED_PINGPONG();

			// The URL field is picked by the client language: Korean, Japanese, Taiwan and Chinese
			// have their own fields, and every other language uses enURL.
			if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
				Application.OpenURL(_lstUserGuidePopup[_selectedIndex].krURL);
			else if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE)
				Application.OpenURL(_lstUserGuidePopup[_selectedIndex].jpURL);
			else if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_TAIWAN)
				Application.OpenURL(_lstUserGuidePopup[_selectedIndex].ctURL);
			else if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_CHINESE)
				Application.OpenURL(_lstUserGuidePopup[_selectedIndex].csURL);
			else
				Application.OpenURL(_lstUserGuidePopup[_selectedIndex].enURL);
		}
		else
		{
			DirectMove(_selectedIndex);
		}
	}

	/// <summary>
	/// Runs as the OK action of the confirmation, so it reads _selectedIndex at the time OK is
	/// pressed and checks that entry's naviType again.
	/// </summary>
	void DirectUrlLink()
	{
		if (_lstUserGuidePopup [_selectedIndex].naviType == 10001)
		{
			NetworkProcess.Instance ().Send_CG_DELAYED_PINGPONG();

			if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
				Application.OpenURL(_lstUserGuidePopup[_selectedIndex].krURL);
			else if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE)
				Application.OpenURL(_lstUserGuidePopup[_selectedIndex].jpURL);
			else if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_TAIWAN)
				Application.OpenURL(_lstUserGuidePopup[_selectedIndex].ctURL);
			else if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_CHINESE)
				Application.OpenURL(_lstUserGuidePopup[_selectedIndex].csURL);
			else
				Application.OpenURL(_lstUserGuidePopup[_selectedIndex].enURL);
		}
	}

	/// <summary>
	/// Uses naviType as the key into the item place table. A missing entry or a missing key logs
	/// the problem and stops, and the move starts only if DirectMoveManager allows that place type.
	/// </summary>
	void DirectMove(int index)
	{
		USER_GUIDE_POPUP userGuidePopup = ListEx.Get(_lstUserGuidePopup, index);
		if (userGuidePopup == null)
			return;

		ITEM_GET_PLACE_INFO itemPlaceInfo = DataManager.instance._itemGetPlaceInfoMap.Get(userGuidePopup.naviType);
		if (itemPlaceInfo == null)
		{
			GodLib.MLog.LogCritical("Invalide ITEM_GET_PLACE_INFO key:" + userGuidePopup.naviType);
			return;
		}

		if (DirectMoveManager.Instance.CanMove((UIDefine.DIRECT_MOVE_TYPE)itemPlaceInfo.type))
			DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.COMMON, itemPlaceInfo.ID);
	}

	void OnButton_btn_close(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
	#endregion

	/// <summary>
	/// One grid row: it picks the normal or the special layout, shows the selection highlight, and
	/// shows the new mark.
	/// </summary>
	class LOBBY_POPUP_BANNER_GUIDE_LIST : MonoBehaviour
	{
		#region Conponent
		GameObject _goNormal;
		UILabel _lblNormalTitle;
		UILabel _lblNormalSubTitle;

		GameObject _goSpecial;
		UILabel _lblSpecialTitle;
		UILabel _lblSpecialSubTitle;

		GameObject _goSelect;
		GameObject _goNew;
		#endregion

		private System.Action<int> _onClickEvent;

        private USER_GUIDE_POPUP _info;
        /// <summary>
        /// Called again each time the grid rebinds this row to data. A displayType that is neither
        /// NORMAL nor SPECIAL leaves both layouts as they were.
        /// </summary>
        public void Initialize(USER_GUIDE_POPUP info, System.Action<int> clickCb)
		{
			_info = info;

			InitComponent();

			// onClick is assigned, not added, so rebinding a recycled row replaces its handler
			// instead of stacking a second one.
			UIEventListener.Get(this.gameObject).onClick = OnClickItem;
			_onClickEvent = clickCb;

			if (info.displayType == (int)POPUP_lobby_popup.GUIDE_DISPLAY_TYPE.NORMAL) {
				_goNormal.SetActive (true);
				_goSpecial.SetActive (false);

				_lblNormalTitle.text = StringManager.Instance().GetString(_info.topText);

				// With no bottomText, the subtitle shows the entry's endDate as a local month and
				// day through the s_banner_guide_1 format.
				if (string.IsNullOrEmpty(_info.bottomText)) {
					System.DateTime dateTime = TimeManager.ToLocalTime (_info.endDate);
					_lblNormalSubTitle.text = StringManager.Instance().Format ("s_banner_guide_1", dateTime.Month, dateTime.Day);
				} else {
					_lblNormalSubTitle.text = StringManager.Instance().GetString(_info.bottomText);
				}
			} else if (info.displayType == (int)POPUP_lobby_popup.GUIDE_DISPLAY_TYPE.SPECIAL) {
				_goNormal.SetActive (false);
				_goSpecial.SetActive (true);

				_lblSpecialTitle.text = StringManager.Instance().GetString(_info.topText);

				if (string.IsNullOrEmpty(_info.bottomText)) {
					System.DateTime dateTime = TimeManager.ToLocalTime (_info.endDate);
					_lblSpecialSubTitle.text = StringManager.Instance().Format ("s_banner_guide_1", dateTime.Month, dateTime.Day);
				} else {
					_lblSpecialSubTitle.text = StringManager.Instance().GetString(_info.bottomText);
				}
			}

			SetNew ();
		}

		private void InitComponent()
		{
			_goNormal = util.Find(this.gameObject, "normal");
			_lblNormalTitle = util.GetComponent<UILabel>(_goNormal, "title");
			_lblNormalSubTitle = util.GetComponent<UILabel>(_goNormal, "sub_title/lbl_sub title");

			_goSpecial = util.Find(this.gameObject, "special");
			_lblSpecialTitle = util.GetComponent<UILabel>(_goSpecial, "title");
			_lblSpecialSubTitle = util.GetComponent<UILabel>(_goSpecial, "sub_title/lbl_sub title");

			_goSelect = util.Find (this.gameObject, "bg_select");
			_goNew = util.Find (this.gameObject, "new");
		}

		/// <summary>
		/// Reports the grid's current index for this row object rather than anything stored at
		/// Initialize, so recycled rows send the right index.
		/// </summary>
		private void OnClickItem(GameObject go)
		{
			if (_onClickEvent != null) {
				_onClickEvent.Invoke (GetComponent<UIGridReuseItem>()._Index);
			}
		}

		public void SetSelect(bool isSelect) {
			_goSelect.SetActive (isSelect);
		}

		/// <summary>
		/// The new mark stays on until SetInfo writes the seen flag. For TIMESTAMP entries,
		/// IsTimeRewardOn replaces that result whatever the flag says.
		/// </summary>
		public void SetNew() {
			if (PlayerPrefs.GetInt (string.Format ("{0}_LOBBY_BANNER_GUIDE_POPUP", _info.id), 0) == 0) {
				_goNew.SetActive (true);
			} else {
				_goNew.SetActive (false);
			}

            if (_info.naviType == (int)POPUP_lobby_popup.GUIDE_NAVITYPE.TIMESTAMP)
		    {
			    _goNew.SetActive(util.IsTimeRewardOn());
		    }
        }
	}

	/// <summary>
	/// Ten-win event panel: it shows the remaining wins, five reward slots with stamps, or a
	/// final-reward view once the event has been completed.
	/// </summary>
	class BANNER_GUIDE_TENTEN : MonoBehaviour
	{
		/// <summary>
		/// Slot i maps to child "02", "04" and so on up to "10", to reward list index 1+2i, and to
		/// event value index 2i+1. For example, slot 2 uses child "06", reward 5 and value[5].
		/// </summary>
		private const int _maxRewardBtn = 5;
		class RewardBtn
		{
			public GameObject _go;
			public GameObject _goStamp;
			public GameObject _goEffect;
			public MojitoLocalize _mlName;
			public void Initiazlie(GameObject go) 
			{
				_go = go;
				_goStamp = util.Find (_go, "stamp");
				_goEffect = util.Find (_go, "stamp/eff_tenten_get");
				_mlName = util.GetComponent<MojitoLocalize> (go, "label_info");
			}
		}

		struct Comp
		{
			public RewardBtn[] _rewardBtn;

			public GameObject _goNormal;

			public GameObject _goFinalReward;
			public GameObject _goFinalRewardEffect;
			public UILabel _lblFinalRewardUserNick;

			public UILabel _lblRemainedWinCount;
			public GameObject _goWinEffect;
			public GameObject _goLoseEffect;
			public MojitoLocalize _mlMapInfo;
			public MojitoLocalize _mlTitle;

			public void Initiazlie(GameObject go)
			{
				_goNormal = util.Find(go, "info");

				// 최종보상
				_goFinalReward = util.Find (go, "reward");
				_goFinalRewardEffect = util.Find (_goFinalReward, "eff_tenten_reward");

				// The array and its five entries are created before any slot's children are looked
				// up.
				_rewardBtn = new RewardBtn[_maxRewardBtn];
				for (int i = 0; i < _maxRewardBtn; i++) {
					_rewardBtn [i] = new RewardBtn ();
				}

				_rewardBtn [0].Initiazlie (util.Find (_goNormal, "02"));
				_rewardBtn [1].Initiazlie (util.Find (_goNormal, "04"));
				_rewardBtn [2].Initiazlie (util.Find (_goNormal, "06"));
				_rewardBtn [3].Initiazlie (util.Find (_goNormal, "08"));
				_rewardBtn [4].Initiazlie (util.Find (_goNormal, "10"));

				_lblFinalRewardUserNick = util.GetComponent<UILabel> (_goFinalReward, "lblNick");

				_lblRemainedWinCount = util.GetComponent<UILabel>(_goNormal, "num");
				_goWinEffect = util.Find(_goNormal, "eff_win");
				_goLoseEffect = util.Find(_goNormal, "eff_lose");
				_mlMapInfo = util.GetComponent<MojitoLocalize>(go, "info/sub/label");
				_mlTitle = util.GetComponent<MojitoLocalize>(go, "info/num/Label");
			}
		}

		Comp _c;

		private void InitComponent()
		{
			_c.Initiazlie (this.gameObject);
		}

		public void OnInitialized()
		{
			InitComponent();
			// The success flag decides between the final view and the normal progress view.
			bool isFinalReward = GameGlobal.Instance().customEventInfo.success == true;

			bool finalRewardEffect = false;
			if (isFinalReward) {
				// The final-reward effect plays only on the first view on this device, because the
				// PlayerPrefs key is never removed here.
				if (PlayerPrefs.HasKey ("SHOW_TENTEN_FINAL_REWARD") == false) {
					PlayerPrefs.SetInt ("SHOW_TENTEN_FINAL_REWARD", 1);
					finalRewardEffect = true;
				}
			}
			_c._goFinalRewardEffect.SetActive (finalRewardEffect);
			_c._goFinalReward.SetActive (isFinalReward);
			_c._goNormal.SetActive (!isFinalReward);

			if (isFinalReward)
				RefreshFinal ();
			else
				RefreshNormal ();
			// The flag is cleared after RefreshNormal has read it, so the just-received effect
			// shows once per reward.
			GameGlobal.Instance().tentenRewardReceived = false;
		}

		private void RefreshFinal()
		{
			string nickname = Utility.ByteToString (GameGlobal.Instance().OwnerInfo.nickName);
			_c._lblFinalRewardUserNick.text = StringManager.Instance().GetSpecialString("TENTEN_REWARD_USER_NAME", nickname);
		}

		void RefreshNormal()
		{
			// For example, 7 consecutive wins display as 3 remaining.
			int winCount = (int)GameGlobal.Instance().gameRecordInfo.continuous_master_win;
			int remainedCount = 10 - winCount;
			_c._lblRemainedWinCount.text = remainedCount.ToString();
			_c._mlMapInfo.Set (new object[]{StringManager.Instance().GetString(DataManager.instance._customEventInfo.mapStr)});
			// The title uses the name of the last entry in the reward list.
			_c._mlTitle.Set (new object[]{StringManager.Instance().GetString(DataManager.instance._lstCustomEventReward[DataManager.instance._lstCustomEventReward.Count - 1].nameStr)});

			_c._goWinEffect.SetActive (GameGlobal.Instance().gameRecordInfo.lastWin == 1);
			_c._goLoseEffect.SetActive (GameGlobal.Instance().gameRecordInfo.lastWin != 1);

			for (int i = 0; i < _c._rewardBtn.Length; i++) {
				_c._rewardBtn [i]._mlName.SetText(StringManager.Instance().GetString(DataManager.instance._lstCustomEventReward[1 + (i*2)].nameStr));
			}

			_c._rewardBtn [4]._goEffect.SetActive (false);
			_c._rewardBtn [3]._goEffect.SetActive (false);
			_c._rewardBtn [2]._goEffect.SetActive (false);
			_c._rewardBtn [1]._goEffect.SetActive (false);
			_c._rewardBtn [0]._goEffect.SetActive (false);

			_c._rewardBtn [0]._goStamp.SetActive (GameGlobal.Instance().customEventInfo.value[1] != 0);
			_c._rewardBtn [1]._goStamp.SetActive (GameGlobal.Instance().customEventInfo.value[3] != 0);
			_c._rewardBtn [2]._goStamp.SetActive (GameGlobal.Instance().customEventInfo.value[5] != 0);
			_c._rewardBtn [3]._goStamp.SetActive (GameGlobal.Instance().customEventInfo.value[7] != 0);
			_c._rewardBtn [4]._goStamp.SetActive (GameGlobal.Instance().customEventInfo.value[9] != 0);

			// Only the highest stamped slot gets the received effect, found by checking from
			// value[9] down to value[1].
			if (GameGlobal.Instance().tentenRewardReceived) {
				if (GameGlobal.Instance().customEventInfo.value[9] != 0) {
					_c._rewardBtn [4]._goEffect.SetActive (true);
				} else if (GameGlobal.Instance().customEventInfo.value[7] != 0) {
					_c._rewardBtn [3]._goEffect.SetActive (true);
				} else if (GameGlobal.Instance().customEventInfo.value[5] != 0) {
					_c._rewardBtn [2]._goEffect.SetActive (true);
				} else if (GameGlobal.Instance().customEventInfo.value[3] != 0) {
					_c._rewardBtn [1]._goEffect.SetActive (true);
				} else if (GameGlobal.Instance().customEventInfo.value[1] != 0) {
					_c._rewardBtn [0]._goEffect.SetActive (true);
				}
			}

			// Only odd indices, the ones the slots use, are checked. Each stamped one sets a
			// PlayerPrefs flag keyed by the event end time and the index, such as
			// TENTENN_ALERT_<end>_3.
			for (int i = 0; i < GameGlobal.Instance().customEventInfo.value.Length; i++) {
				if (i % 2 == 0) {
					continue;
				}
				if (GameGlobal.Instance().customEventInfo.value[i] != 0) {
					PlayerPrefs.SetInt (string.Format("TENTENN_ALERT_{0}_{1}", GameGlobal.Instance().customEventInfo.eventEndTime, i), 1);
				}

			}

			GUIlobby lobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby> ();
			if (lobby != null) {
				lobby._c._guiSideMenu.Refresh ();
			}
		}
	}

	/// <summary>
	/// Stamp board with two modes. In daily newbie mode, one stamp can be claimed per passed day
	/// from _newbeStampList. In time mode, each next stamp opens after a delay; it has newbie,
	/// comeback and normal variants, and its row of stamps resets after a full cycle.
	/// </summary>
	public class BANNER_GUIDE_STAMP : MonoBehaviour
	{
		class Item : MonoBehaviour
		{
			UILabel _lblName;
			UILabel _lblCount;
			UILabel _lblTime;
			UILabel _lblDay;
			UILabel _lblComplete;
			GameObject _goTouch;
			GameObject _goStamp;
			ITEM_alltype_icon _icon;
			Animation _animation;
			public void Init(NEWBE_STAMP_INFO info)
			{
				SetObject();
				// The day label key comes from the entry count; for a count of 3 it is
				// DayStamp_CN3.
				_lblDay.text = StringManager.Instance().GetString(string.Format("DayStamp_CN{0}", info.count));
				_icon.Initialize (info.rewardItemInfo);
				_lblCount.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.rewardItemInfo.reward_ItemType, info.rewardItemInfo.reward_iteminfo_value);
				_lblName.text = StringManager.Instance().GetString(info.dispIndex);
				_lblComplete.text = StringManager.Instance ().GetString ("s3046");
			}

			public void Init(TIME_STAMP_COMMON_INFO info)
			{
				SetObject();
				// The day label key is offset from the count; for a count of 1 it is "s3079".
				_lblDay.text = StringManager.Instance().GetString(string.Format("s{0}", 3078 + info.count));
				_icon.Initialize (info.rewardItemInfo);
				_lblCount.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.rewardItemInfo.reward_ItemType, info.rewardItemInfo.reward_iteminfo_value);
				_lblName.text = StringManager.Instance().GetString(info.dispIndex);
				_lblComplete.text = StringManager.Instance ().GetString ("s3078");
				// Only the time-stamp Init caches the Animation, so PlayResetAnimation does
				// nothing for newbie items.
				_animation = GetComponent<Animation> ();
			}

			private void SetObject()
			{
				// The select child is forced active so its frame and stamp children can be toggled
				// one at a time by SetTouch and SetStamp.
				_icon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(this.gameObject, "PI_ALLTYPE").Instance);
				_lblName = util.GetComponent<UILabel>(this.gameObject, "label_name");
				_lblCount = util.GetComponent<UILabel>(this.gameObject, "label");
				_lblTime = util.GetComponent<UILabel>(this.gameObject, "label_time");
				_lblDay = util.GetComponent<UILabel>(this.gameObject, "num/Label");
				_lblComplete = util.GetComponent<UILabel>(this.gameObject, "select/ico_stamp/size/img/Label");
				GameObject goSelect = util.Find(this.gameObject, "select");
				goSelect.SetActive(true);
				_goTouch = util.Find(this.gameObject, "select/frame_g");
				_goStamp = util.Find(this.gameObject, "select/ico_stamp");
			}

			public void SetTouch(bool flag)
			{
				_goTouch.SetActive(flag);
			}

			public void SetStamp(bool flag)
			{
				_goStamp.SetActive(flag);
			}

			public void SetTime(bool flag)
			{
				_lblTime.gameObject.SetActive(flag);
			}

			public void SetTimeText(long time)
			{
				_lblTime.text = StringManager.Instance().TimeToStr(time, true);
			}

			public void PlayResetAnimation()
			{
				if (_animation != null)
				{
					StartCoroutine(util.WaitAnimation(_animation, "common_popup_in", null));
				}
			}
		}

		private Item[] _item;
		private Coroutine _timerCoroutine;
		private Coroutine _delayResetStampCoroutine;
		private UILabel _desc;
		private GameObject _goCheckCollider;
		/// <summary>
		/// Seconds to wait after a completed cycle before every stamp is cleared.
		/// </summary>
		public float _delayTime = 2.0f;
		private PopupManager.POPUPTYPE _popupType;
		private POPUP_lobby_popup_banner_guide _owner;
		/// <summary>
		/// Needs _item already sized by OnInitialized. Item i is attached to child "7days/(i+1)",
		/// so the prefab needs at least that many numbered children.
		/// </summary>
		private void InitComponent()
		{
			_desc = util.Find(this.gameObject, "label_desc").GetComponent<UILabel>();
			if (IsTimeStamp())
			{
				// The remaining event time is clamped at zero and put into the variant's
				// description text.
				long remainTime = GetRemainStampTime ();
				string str = StringManager.Instance ().TimeToStrDayOrHourMin (remainTime);

				switch (_popupType) {
				case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:
					_desc.text = StringManager.Instance().GetString("CheckIn100_LowerText_Newbe", str);				
					break;
				case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
					_desc.text = StringManager.Instance().GetString("CheckIn100_LowerText_Comeback", str);
					break;
				case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
					_desc.text = StringManager.Instance().GetString("CheckIn100_LowerText_Normal", str);
					break;
				default:
					break;
				}
			}
			else
			{
				_desc.text = StringManager.Instance().GetString("s1792");
			}

			for (int i = 0; i < _item.Length; ++i)
			{
				_item[i] = util.Find(this.gameObject, "7days/" + (i + 1).ToString()).AddComponent<Item>();
			}

			_goCheckCollider = util.Find (this.gameObject, "Check");
			UIEventListener.Get(_goCheckCollider).onClick = OnButton_btn_check;
		}

		/// <summary>
		/// _popupType has to be set first, because IsTimeStamp, GetInfos and every other lookup
		/// switch on it. When the list is empty, the method returns before any component is looked
		/// up.
		/// </summary>
		public void OnInitialized(PopupManager.POPUPTYPE popupType, POPUP_lobby_popup_banner_guide owner)
		{
			_popupType = popupType;
			_owner = owner;
			if (IsTimeStamp() == false)
			{
				_item = new Item[DataManager.instance._newbeStampList.Count];
			}
			else
			{
				List<TIME_STAMP_COMMON_INFO> list = GetInfos();
				_item = new Item[list.Count];
			}

			if (_item.Length <= 0) { return; }

			InitComponent();
			SetInfo();
			// The check collider is enabled only when a stamp can be claimed right now.
			_goCheckCollider.SetActive(CanReceive());
		}

		/// <summary>
		/// day is 1-based, so day 1 marks item 0. Refresh runs first so that a completed cycle
		/// queues the delayed reset before this stamp is shown.
		/// </summary>
		public void PlayStamp(int day)
		{
			int itemIndex = day - 1;
			Refresh();
			_item[itemIndex].SetStamp(true);			_item[itemIndex].SetTouch(false);
			SoundManager.instance.Play (new SoundInfo {soundName = "Sound/FX_Stamp"});
			// Refreshes the owner's selected row so its new mark reflects the reward state after
			// the stamp.
			_owner._gridReuse.GetItemByIndex<POPUP_lobby_popup_banner_guide.LOBBY_POPUP_BANNER_GUIDE_LIST>(_owner._selectedIndex).SetNew();
			NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
		}

		void SetInfo() 
		{
			if (IsTimeStamp() == false)
			{
				// Newbie mode: the first curCount items are stamped. The item at curCount becomes
				// touchable only once a day has passed since the last stamp. For example, with
				// curCount 3 and a day passed, items 0 to 2 show stamps and item 3 can be touched.
				int curCount = GameGlobal.Instance().monthStampInfo.newbeStampCount;
				for (int i = 0; i < DataManager.instance._newbeStampList.Count; ++i)
				{
					_item[i].Init(DataManager.instance._newbeStampList[i]);
					_item[i].SetStamp(i < curCount);
					_item[i].SetTime(false);

					if (TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.newbeStampTime) == true)
					{
						_item[i].SetTouch(i == curCount);
					}
					else
					{
						_item[i].SetTouch(false);
					}
				}
			}
			else
			{
				// Time mode: the index wraps to 0 once the count reaches the number of items. With
				// 7 items and a count of 7, no stamps show and item 0 waits for stamp number 8.
				int count = GetStampCount();
				int index = count;
				if (index >= _item.Length) { index = 0; }

				List<TIME_STAMP_COMMON_INFO> infoList = GetInfos();
				for (int i = 0; i < infoList.Count; ++i)
				{
					_item[i].Init(infoList[i]);
					_item[i].SetStamp(i < index);
					_item[i].SetTime(false);
					_item[i].SetTouch(false);
				}

				if (CanGetNextTimeStamp(count + 1))
				{
					_item[index].SetTouch(true);
				}
				else
				{
					_item[index].SetTime(true);
					if (_timerCoroutine != null)
					{
						StopCoroutine(_timerCoroutine);
						_timerCoroutine = null;
					}

					// Any earlier timer is stopped first so only one countdown updates the labels.
					_timerCoroutine = StartCoroutine(UpdateTime());
				}
			}
		}

		/// <summary>
		/// Runs only after a full cycle: it waits _delayTime, then plays each item's reset
		/// animation and clears its stamp.
		/// </summary>
		private IEnumerator DelayResetStamp()
		{
			yield return new WaitForSeconds(_delayTime);

			for (int i = 0; i < _item.Length; ++i)
			{
				_item[i].PlayResetAnimation();
				_item[i].SetStamp(false);
			}
		}

		/// <summary>
		/// Does nothing in newbie mode. In time mode it moves the touch or the timer to the next
		/// slot, leaving stamps to the caller.
		/// </summary>
		private void Refresh()
		{
			if (IsTimeStamp())
			{
				int count = GetStampCount();
				int index = count;
				if (index >= _item.Length)
				{
					index = 0;
					if (_delayResetStampCoroutine != null)
					{
						StopCoroutine(_delayResetStampCoroutine);
						_delayResetStampCoroutine = null;
					}

					_delayResetStampCoroutine = StartCoroutine(DelayResetStamp());
				}

				for (int i = 0; i < _item.Length; ++i)
				{
					_item[i].SetTouch(false);
				}

				if (CanGetNextTimeStamp(count + 1))
				{
					_item[index].SetTouch(true);
				}
				else
				{
					_item[index].SetTime(true);
					if (_timerCoroutine != null)
					{
						StopCoroutine(_timerCoroutine);
						_timerCoroutine = null;
					}

					_timerCoroutine = StartCoroutine(UpdateTime());
				}
			}
		}

		/// <summary>
		/// NORMAL_TIME_STAMP is always in time mode. The newbie and comeback types depend on
		/// GameGlobal, and any type that is false falls back to the daily newbie mode.
		/// </summary>
		private bool IsTimeStamp()
		{
			bool result = false;
			switch (_popupType) {
			case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
				result = true;
				break;
			case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:			
				result = GameGlobal.Instance().IsTimeNewbeStamp();
				break;
			case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
				result = GameGlobal.Instance().IsTimeCombackStamp();				
				break;
			default:
				break;
			}

			return result;
		}

		private int GetStampCount()
		{
			int count = 0;

			switch (_popupType) {
			case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
				count = GameGlobal.Instance().monthStampInfo.normalStampCount;
				break;
			case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:			
				count = GameGlobal.Instance().monthStampInfo.newbeStampCount;				
				break;
			case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
				count = GameGlobal.Instance().monthStampInfo.comebackuserStampCount;				
				break;
			default:
				break;
			}

			return count;
		}

		private long GetStampTime()
		{
			long time = 0;
			switch (_popupType) {
			case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
				time = GameGlobal.Instance ().monthStampInfo.normalStampTime;
				break;
			case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:			
				time = GameGlobal.Instance().monthStampInfo.newbeStampTime;				
				break;
			case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
				time = GameGlobal.Instance().monthStampInfo.comebackuserStampTime;				
				break;
			default:
				break;
			}

			return time;
		}

		/// <summary>
		/// count is the 1-based number of the next stamp. A stored time of zero or less counts as
		/// never stamped, so it is claimable right away.
		/// </summary>
		private bool CanGetNextTimeStamp(int count)
		{
			bool result = false;

			long time = GetStampTime();

			if (time <= 0) return true;

			switch (_popupType) {
			case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
				result = GameGlobal.Instance().CanGetNormalUserTimeStamp(time, count);
				break;
			case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:			
				result = GameGlobal.Instance().CanGetNewbeTimeStamp(time, count);				
				break;
			case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
				result = GameGlobal.Instance().CanGetComebackTimeStamp(time, count);				
				break;
			default:
				break;
			}

			return result;
		}

		private long GetRemainStampTime()
		{
			long endTime = 0;

			switch (_popupType) {
			case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
				endTime = DataManager.instance.GetEndTime (Define.ENDTIME_TYPE.NORMAL_USER_STAMP);
				break;
			case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:			
				endTime = GameGlobal.Instance().monthStampInfo.newbeStampLimittime;
				break;
			case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
				endTime = GameGlobal.Instance().monthStampInfo.comebackuserStampLimittime;				
				break;
			default:
				break;
			}

			long time = endTime - TimeManager.GetCurrntUTCTime ();

			return System.Math.Max (0, time);
		}

		private List<TIME_STAMP_COMMON_INFO> GetInfos() 
		{
			List<TIME_STAMP_COMMON_INFO> timeStampInfo = null;
			switch (_popupType) {
			case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
				timeStampInfo = DataManager.instance._normalTimeStampList;
				break;
			case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:			
				timeStampInfo = DataManager.instance._newbeTimeStampList;				
				break;
			case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
				timeStampInfo = DataManager.instance._comebackTimeStampList;				
				break;
			default:
				break;
			}

			return timeStampInfo;
		}

		private TIME_STAMP_COMMON_INFO GetInfo(int count) 
		{
			TIME_STAMP_COMMON_INFO timeStampInfo = null;
			switch (_popupType) {
			case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
				timeStampInfo = DataManager.instance.GetNormalTimeStampInfo(count);
				break;
			case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:			
				timeStampInfo = DataManager.instance.GetNewbeTimeStampInfo(count);				
				break;
			case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
				timeStampInfo = DataManager.instance.GetComebackTimeStampInfo(count);				
				break;
			default:
				break;
			}

			return timeStampInfo;
		}

		/// <summary>
		/// Newbie mode is claimable once a day has passed since the last newbie stamp; time mode
		/// asks whether stamp count+1 is open.
		/// </summary>
		private bool CanReceive()
		{
			if (IsTimeStamp() == false)
			{
				return TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.newbeStampTime);
			}
			else
			{
				int count = GetStampCount();
				return CanGetNextTimeStamp(count + 1);
			}
		}
		/// <summary>
		/// The collider is hidden after sending so repeated taps do not send again before the
		/// reply. Newbie mode also stops once every stamp in the list is claimed.
		/// </summary>
		private void OnButton_btn_check(GameObject btnobj)
		{
			if (IsTimeStamp() == false)
			{
				if (CanReceive())
				{
					if (GameGlobal.Instance().monthStampInfo.newbeStampCount >= DataManager.instance._newbeStampList.Count) return;

					NetworkProcess.Instance().Send_CG_USE_NEWBE_STAMP();	
					_goCheckCollider.SetActive(false);
				}
			}
			else
			{
				if (CanReceive())
				{
					SendPacket();
					_goCheckCollider.SetActive(false);
				}
			}
		}

		private void SendPacket()
		{
			switch (_popupType) {
			case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:			
				NetworkProcess.Instance().Send_CG_USE_TIME_STAMP_NEWBE();
				break;
			case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:			
				NetworkProcess.Instance().Send_CG_USE_TIME_STAMP_NORMAL();
				break;
			case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
				NetworkProcess.Instance().Send_CG_USE_TIME_STAMP_COMEBACK();
				break;
			}
		}

		/// <summary>
		/// Each second it computes last stamp time + delaySec - now - 1. For example, a last stamp
		/// at 1000, a delay of 3600 and a current time of 4000 give 599. Once the value goes
		/// negative, the slot becomes touchable, the collider is enabled and the loop ends. It also
		/// ends when there is no next stamp entry.
		/// </summary>
		private IEnumerator UpdateTime()
		{
			while (true)
			{
				int curCount = GetStampCount();
				int nextCount = curCount + 1;
				TIME_STAMP_COMMON_INFO infoList = GetInfo (nextCount);

				if (infoList == null) { yield break; }

				int itemIndex = curCount;
				if (itemIndex >= _item.Length) { itemIndex = 0; }

				int delayTime = infoList.delaySec;
				long countDown = GetStampTime() + delayTime - TimeManager.GetCurrntUTCTime();
				--countDown;
				if (countDown < 0)
				{
					countDown = 0;
					_item[itemIndex].SetTime(false);
					_item[itemIndex].SetTouch(true);
					_goCheckCollider.SetActive(true);
					yield break;
				}

				_item[itemIndex].SetTimeText(countDown);
				yield return new WaitForSeconds(1f);
			}
		}
	}
}
