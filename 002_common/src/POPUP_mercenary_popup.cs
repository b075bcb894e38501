/*
 * Drives the mercenary market popup, whose content depends on the player's mercenary state. An
 * unregistered player gets a register button, a player listed on the market gets a two-tab request
 * view, and any other state shows the hiring guild's name with a button that leaves for the guild
 * screen. In the request view, Show first waits for owner guild data and then opens the mercenary
 * tab, and SetTab starts one loading coroutine per tab. SetMercenaryInfo pages the market list
 * from the server and fills in user details, while ShowRequestGuild fetches the guilds that sent
 * hire requests one at a time. Nation filtering and level or contribution sorting all rebuild
 * _sortMercenaryList from _mercenaryList, and the mercenary grid reads its rows from that copy.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using ObveVik;
using ObveVik.Packet;

public class POPUP_mercenary_popup : POPUP_Base
{
	/// <summary>
	/// Which panel of the request view is showing; InitRequestUI sets NONE so the first SetTab call
	/// passes its change check.
	/// </summary>
	enum TabType
	{
		NONE,
		MERCENARY,
		GUILD
	}

	#region private
	TabType _currentTabType = TabType.NONE;
	GameObject _goTabMercenary = null;
	GameObject _goTabGuild = null;

	GameObject _goMercenaryListRoot = null;
	UIGridReuse _uiGridMercenaryListGrid = null;
	GameObject _goMercenaryListEmpty = null;
	GameObject _goMercenarySortSelectNation = null;
	GameObject _goMercenarySortNationList = null;
	UIGridReuse _uiGridMercenarySortNationalFlagGrid = null;

	GameObject _goGuildListRoot = null;
	UIGridReuse _uiGridGuildListGrid = null;
	GameObject _goGuildListEmpty = null;

	/// <summary>
	/// Seqs of guilds that sent hire requests, deduplicated on arrival; ShowRequestGuild fetches
	/// each one's GuildInfo in this order.
	/// </summary>
	List<long> _requestedGuildSeqList = new List<long>();
	/// <summary>
	/// GuildInfo rows backing the guild grid; a seq whose lookup returns null adds no row, so an
	/// index here can differ from the same index in _requestedGuildSeqList.
	/// </summary>
	List<GuildInfo> _requestedGuildInfoList = new List<GuildInfo>();

	List<NationalFlagInfo> _nationalFlagInfoList = null;
	/// <summary>
	/// Country code used as the nation filter; 0 means no filter.
	/// </summary>
	int _nationalFlagSortMcc = 0;
	/// <summary>
	/// Sort direction toggles for level and contribution: 0 is ascending with the up arrow, 1 is
	/// descending with the down arrow. Each click flips the value before sorting, and
	/// ClearSortOption resets both to 0, so the first click after a reset sorts descending.
	/// </summary>
	int _levelRankAscendDescend = 1;
	int _contributeAscendDescend = 1;

	/// <summary>
	/// Row index highlighted in whichever grid is showing; -1 highlights none.
	/// </summary>
	int _searchIndex = -1;

	/// <summary>
	/// Full market list gathered across pages, unique by userkey.
	/// </summary>
	List<GuildMercenaryUserInfo> _mercenaryList = new List<GuildMercenaryUserInfo>();
	/// <summary>
	/// Filtered and sorted view of _mercenaryList that the mercenary grid renders; its Count is
	/// what each refresh passes to the grid.
	/// </summary>
	List<GuildMercenaryUserInfo> _sortMercenaryList = new List<GuildMercenaryUserInfo>();

	/// <summary>
	/// Page number sent with the next market request, bumped only when a page comes back full.
	/// </summary>
	int _reqMercenaryListPageIndex = -1;
	/// <summary>
	/// Generation counter for SetMercenaryInfo: each run takes a new id, and a run or callback
	/// whose id no longer matches stops, so a reload started by switching tabs discards older
	/// results.
	/// </summary>
	int _mercenaryLoadId = 0;

	/// <summary>
	/// Market page size: a page shorter than this ends paging.
	/// </summary>
	const int REQ_MERCENARY_COUNT = 500;
	const int REQ_REQUESTED_GUILD_COUNT = 20;
	#endregion

	#region POPUP 기본 함수
	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
	}
	#endregion
	#region private func
	/// <summary>
	/// Hides the register, request and complete panels and then shows one of them, chosen by
	/// MercenaryInfo.state. Only the request branch builds the lists and starts loading.
	/// </summary>
	void InitComponent()
	{
		GameObject goBtnRanking = util.Find(gameObject, "btn_ranking");
		UIEventListener.Get(goBtnRanking).onClick = OnButton_btn_ranking;

		GameObject goBtnClose = util.Find(gameObject, "btn_close");
		UIEventListener.Get(goBtnClose).onClick = OnButton_btn_close;

		// 용병계약 정보
		GameObject goRegister = util.Find(gameObject, "register");
		goRegister.SetActive(false);

		GameObject goRequest = util.Find(gameObject, "request");
		goRequest.SetActive(false);

		GameObject goComplete = util.Find(gameObject, "complete");
		goComplete.SetActive(false);

		if (GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_NONE)
		{
			goRegister.SetActive(true);

			GameObject goBtnRegister = util.Find(gameObject, "register/btn_register");
			UIEventListener.Get(goBtnRegister).onClick = OnButton_btn_register;
		}
		else if (GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_APPLY_MARKET)
		{
			goRequest.SetActive(true);

			// Sort options are reset before InitRequestUI, whose nation label lookup reads the
			// reset filter value of 0.
			ClearSortOption();
			// 리스트
			InitRequestUI();

			// Loading runs in a coroutine because the guild data must arrive before the mercenary
			// tab opens.
			StartCoroutine(Show());
		}
		else
		{
			goComplete.SetActive(true);

			// The guild name arrives as bytes and is converted before being passed as the
			// localized label's format argument.
			MojitoLocalize lbGuildInfo = util.GetComponent<MojitoLocalize>(goComplete, "lb_guild_info");
			object[] args = new object[] {
				Utility.ByteToString(GameGlobal.Instance().MercenaryInfo.guildName)
			};
			lbGuildInfo.Set(args);

			GameObject goBtnGuild = util.Find(goComplete, "btn_guild");
			UIEventListener.Get(goBtnGuild).onClick = OnButton_btn_move_guild;
		}
	}

	/// <summary>
	/// Waits for owner guild info when the player belongs to a guild whose info is not cached yet.
	/// It then shows the new-request marker on the guild tab when the cached requesting-guild list
	/// is non-empty, and opens the mercenary tab.
	/// </summary>
	IEnumerator Show()
	{
		bool waitGuildInfo = false;
		if( GuildManager.instance._ownerGuildInfo == null &&
			0 < GameGlobal.Instance().OwnerGuildSeq)
		{
			waitGuildInfo = true;
			// Three requests run in sequence, each started from the previous callback.
			// waitGuildInfo is cleared when the chain ends or when the popup is found
			// disconnected, so the loop below stops waiting in those cases.
			GuildManager.instance.SendGuildMasterDelegation((bool success) =>
			{
				if(util.Disconnected(this) == true)
				{
					waitGuildInfo = false;
					return;
				}

				GuildManager.instance.SendOwnerGuildInfo(delegate()
				{
					if(util.Disconnected(this) == true)
					{
						waitGuildInfo = false;
						return;
					}

					GuildManager.instance.SendOwnerInfo(delegate( bool ss )
					{
						waitGuildInfo = false;

						if(util.Disconnected(this) == true)
							return;

					});
				});
			});
		}
		while(waitGuildInfo)
		{
			yield return null;
		}

		GameObject goReqGuildNew = util.Find(gameObject, "request/tab/tab_guild/new");
		if(goReqGuildNew != null)
		{
			goReqGuildNew.SetActive(0 < GuildManager.instance._lstMercenaryReqGuildList.Count);
		}

		SetTab(TabType.MERCENARY);
	}

	/// <summary>
	/// A player who already belongs to a guild must confirm before the register popup opens; one
	/// without a guild goes straight to it.
	/// </summary>
	void OnButton_btn_register(GameObject go)
	{
		if( GameGlobal.Instance().OwnerGuildSeq > 0 )
		{
			string reqMsg = "NEED_CHANGE_PARTICIPATE";
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				message     = reqMsg,
				popupType   = PopupManager.POPUPTYPE.OKCANCEL,

				okAction    = () =>
				{
					ShowPOPUPMercenaryRegister();
				}
			});
		}
		else
		{
			ShowPOPUPMercenaryRegister();
		}
	}

	void ShowPOPUPMercenaryRegister()
	{
		POPUP_mercenary_popup_register.RegistArg arg = new POPUP_mercenary_popup_register.RegistArg();
		// On success the mercenary info is re-fetched from the server and this popup closes;
		// failure leaves it open.
		arg.registAction = (bool success, string comment) =>
		{
			if(success == true)
			{
				// 강제로 한번 서버에서 업데이트 된 정보 가져옴
				NetworkProcess.Instance().Send_CG_UPDATE_MERCENARY_USER_INFO(GameGlobal.Instance().OwnerInfo.accountSeq);

				PopupManager.ClosePopupEx(_PopupInfo, gameObject);
			}
			else
			{

			}
		};

		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType   = PopupManager.POPUPTYPE.GUILD_MERCENARY_MARKET_REGISTER,
			arg         = arg,
		});
	}

	/// <summary>
	/// Grid callback for the guild list: index is a row in _requestedGuildInfoList, and the row is
	/// highlighted when it matches _searchIndex.
	/// </summary>
	void OnRequestedGuildGridItemActive(int index, GameObject go)
	{
		ITEM_mercenary_popup_market_guild_list itemRequestedGuild = util.GetOrAddComponent<ITEM_mercenary_popup_market_guild_list>(go);
		itemRequestedGuild.Initialize(_requestedGuildInfoList[index],
			_searchIndex == index,
			OnRequestHire);
	}

	/// <summary>
	/// Accepts the given guild's hire request for the owner account. Success re-fetches the
	/// mercenary info, shows a toast with the guild name and closes the popup, so the next open
	/// starts from fresh data. Failure maps the result code to one of three toasts and keeps the
	/// popup open.
	/// </summary>
	void OnRequestHire(GuildInfo requestGuildInfo)
	{
		GuildManager.instance.SendAcceptMercenaryRequest((bool success, int result) =>
		{
			if(util.Disconnected(this) == true)
				return;

			if (success)
			{
				// 강제로 한번 서버에서 업데이트 된 정보 가져옴
				NetworkProcess.Instance().Send_CG_UPDATE_MERCENARY_USER_INFO(GameGlobal.Instance().OwnerInfo.accountSeq);
				PopupManager.ShowToastID("HIRED_MERCENARY", new object[] { requestGuildInfo.guildname });

				// 팝업을 닫아 리스트 다시 갱신
				PopupManager.ClosePopupEx(_PopupInfo, gameObject);
			}
			else
			{
				if (result == (int)ResultType.ERROR_INVALID_GUILDKEY)
				{
					PopupManager.ShowToastID("INVALID_GUILD");
				}
				else if (result == -2156)
				{
					PopupManager.ShowToastID("ALREADY_MAX_GUILDMATCH_COUNT");
				}
				else
				{
					PopupManager.ShowToastID("FAIL_ACCEPT_MERCENARY");
				}
			}
		},
		GameGlobal.Instance().OwnerInfo.accountSeq,
		requestGuildInfo.guild_seq,
		true);
	}

	/// <summary>
	/// Fills the guild tab in two phases: one request for the list of requesting guild seqs, then
	/// one GuildInfo request per seq. Each request is awaited before the next starts, so rows keep
	/// the seq order. With no seqs it shows a toast and the empty marker and stops; otherwise the
	/// grid is sized to the infos that arrived.
	/// </summary>
	IEnumerator ShowRequestGuild()
	{
		GameObject goEmpty = util.Find(gameObject, "request/empty");
		if ( goEmpty != null)
		{
			goEmpty.SetActive(true);
		}

		// The grid is emptied first so stale rows do not show while the request is pending.
		_uiGridGuildListGrid.ResetPosition(0);

		_requestedGuildSeqList.Clear();

		bool waitRequestGuildList = true;
		GuildManager.instance.SendMercenaryRequestList((List<long> requestGuildList) =>
		{
			if(util.Disconnected(this) == true)
				return;

			waitRequestGuildList = false;
			
			if (requestGuildList != null)
			{
				// Duplicates in the reply are dropped, e.g. seqs 7, 9, 7 become 7, 9.
				for(int i=0; i<requestGuildList.Count; ++i)
				{
					if (_requestedGuildSeqList.Contains(requestGuildList[i]) == false)
					{
						_requestedGuildSeqList.Add(requestGuildList[i]);
					}
				}
			}
			else
			{
				
			}
		}, GameGlobal.Instance().OwnerInfo.accountSeq, true);

		while(waitRequestGuildList)
		{
			yield return null;
		}

		if(_requestedGuildSeqList.Count <= 0)
		{
			PopupManager.ShowToastID("NONE_REQUESTED_GUILD_LIST");
			if (_goGuildListEmpty != null)
			{
				_goGuildListEmpty.SetActive(true);
			}

			yield break;
		}

		if (_goGuildListEmpty != null)
		{
			_goGuildListEmpty.SetActive(false);
		}

		_requestedGuildInfoList.Clear();

		int reqCount = 0;
		int reqMaxCount = _requestedGuildSeqList.Count;
		while (reqCount < reqMaxCount)
		{
			waitRequestGuildList = true;
			// A null reply still releases the wait but adds no row.
			GuildManager.instance.SendGuildInfo((GuildInfo x) =>
			{
				waitRequestGuildList = false;

				if(x == null)
					return;
				
				_requestedGuildInfoList.Add(x);
			},
			_requestedGuildSeqList[reqCount],
			true);
			reqCount++;

			while(waitRequestGuildList)
			{
				yield return null;
			}
		}

		// The empty marker stays on when every lookup returned null.
		if(goEmpty != null)
		{
			goEmpty.SetActive(_requestedGuildInfoList.Count <= 0);
		}

		_uiGridGuildListGrid.ResetPosition(_requestedGuildInfoList.Count);
		yield break;
	}

	/// <summary>
	/// After confirmation the popup closes first and the removal request follows, so a failure
	/// toast appears with the popup already gone.
	/// </summary>
	void OnButton_btn_withdraw(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType   = PopupManager.POPUPTYPE.OKCANCEL,
			message     = StringManager.Instance().GetString("WITHDRAW_MERCENARY"),
			okAction    = () =>
			{
				OnButton_btn_close(null);
				GuildManager.instance.SendRemoveFromMercenaryMarket((success) =>
				{
					if (success)
					{
						// 강제로 한번 서버에서 업데이트 된 정보 가져옴
						NetworkProcess.Instance().Send_CG_UPDATE_MERCENARY_USER_INFO(GameGlobal.Instance().OwnerInfo.accountSeq);

						// 팝업은 OnButton_btn_close에서 닫아준다
					}
					else
					{
						PopupManager.ShowToastID("WITHDRAW_MERCENARY_FAIL");
					}
				}, GameGlobal.Instance().OwnerInfo.accountSeq);
			}
		});
	}

	/// <summary>
	/// Closes this popup before starting the move to the guild screen.
	/// </summary>
	void OnButton_btn_move_guild(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
		DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.NONE, UIDefine.DIRECT_MOVE_TYPE.GUILD, string.Empty);
	}

	void OnButton_btn_ranking(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_MARKET_RANKING
		});
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	#region 용병 모집 마켓 기본
	/// <summary>
	/// Hooks the withdraw and tab buttons and sets up three reusable grids (mercenary rows, nation
	/// flags, requesting guilds) with their prefabs and row callbacks. The mercenary and guild
	/// grids start at zero rows. The flag grid is sized to every entry of the national flag table,
	/// which is copied into _nationalFlagInfoList so its indices stay fixed.
	/// </summary>
	void InitRequestUI()
	{
		// 철회하기 버튼
		GameObject goBtnWithdraw = util.Find(gameObject, "request/btn_withdraw");
		UIEventListener.Get(goBtnWithdraw).onClick = OnButton_btn_withdraw;

		// 용병, 길드 구분값 지우기
		_goTabMercenary = util.Find(gameObject, "request/tab/tab_mercenary");
		UIEventListener.Get(_goTabMercenary).onClick = OnButton_btn_tab_mercenary;

		_goTabGuild = util.Find(gameObject, "request/tab/tab_guild");
		UIEventListener.Get(_goTabGuild).onClick = OnButton_btn_tab_guild;

		_currentTabType = TabType.NONE;

		// 용병 리스트 UI 초기화
		_goMercenaryListRoot = util.Find(gameObject, "request/mercenary");

		_uiGridMercenaryListGrid = util.GetOrAddComponent<UIGridReuse>(_goMercenaryListRoot, "ScrollView/Grid");
		_uiGridMercenaryListGrid._Prefab = ResourceManager.Load("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_MERCENARY_LIST") as GameObject;
		_uiGridMercenaryListGrid.Initialize(OnMercenaryListGridItemActive);
		_uiGridMercenaryListGrid.ResetPosition(0);

		_goMercenaryListEmpty = util.Find(_goMercenaryListRoot, "empty");
		_goMercenaryListEmpty.SetActive(false);

		_goMercenarySortNationList = util.Find(_goMercenaryListRoot, "sort/nation/list");

		_uiGridMercenarySortNationalFlagGrid = util.GetOrAddComponent<UIGridReuse>(_goMercenaryListRoot, "sort/nation/list/ScrollView/Grid");
		_uiGridMercenarySortNationalFlagGrid._Prefab = ResourceManager.Load("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_NATION_LIST") as GameObject;
		_goMercenarySortNationList.SetActive(false);

		_goMercenarySortSelectNation = util.Find(_goMercenaryListRoot, "sort/nation/btn_nation");

		_nationalFlagInfoList = new List<NationalFlagInfo>(DataManager.instance._dicNationalFlag.Values);

		_uiGridMercenarySortNationalFlagGrid.Initialize(OnGridNationalItemActive);
		_uiGridMercenarySortNationalFlagGrid.ResetPosition(_nationalFlagInfoList.Count);

		UIEventListener.Get(_goMercenarySortSelectNation).onClick = OnButton_btn_nation;

		// The selected-nation button gets its flag and label only when a flag entry has the
		// current filter code.
		NationalFlagInfo findNation = _nationalFlagInfoList.Find(x => x.mcc == _nationalFlagSortMcc);
		if (findNation != null)
		{
			SetSelectNation(findNation);
		}

		GameObject goSortBtnLevel = util.Find(_goMercenaryListRoot, "sort/btn_level");
		UIEventListener.Get(goSortBtnLevel).onClick = OnButton_btn_level;

		GameObject goSortBtnPiont = util.Find(_goMercenaryListRoot, "sort/point/btn_point");
		UIEventListener.Get(goSortBtnPiont).onClick = OnButton_btn_point;

		GameObject goSortBtnSearch = util.Find(_goMercenaryListRoot, "sort/btn_search");
		UIEventListener.Get(goSortBtnSearch).onClick = OnButton_btn_search;

		// 길드 리스트
		_goGuildListRoot = util.Find(gameObject, "request/guild");
		_uiGridGuildListGrid = util.GetOrAddComponent<UIGridReuse>(_goGuildListRoot, "ScrollView/Grid");
		_uiGridGuildListGrid._Prefab = ResourceManager.Load("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_GUILD_LIST") as GameObject;
		_uiGridGuildListGrid.Initialize(OnRequestedGuildGridItemActive);
		_uiGridGuildListGrid.ResetPosition(0);

		_goGuildListEmpty = util.Find(_goGuildListRoot, "empty");
	}

	/// <summary>
	/// Resets both tab buttons to their off look, then turns on the chosen one and shows its panel
	/// while hiding the other. With NONE both buttons end up off and the panels keep their current
	/// visibility.
	/// </summary>
	void SetTabUI(TabType tabType)
	{
		GameObject goBtnTabMercenary_On = util.Find(_goTabMercenary, "on");
		if (goBtnTabMercenary_On != null)
		{
			goBtnTabMercenary_On.SetActive(false);
		}

		GameObject goBtnTabGuild_On = util.Find(_goTabGuild, "on");
		if (goBtnTabGuild_On != null)
		{
			goBtnTabGuild_On.SetActive(false);
		}

		GameObject goBtnTabMercenary_Off = util.Find(_goTabMercenary, "off");
		if (goBtnTabMercenary_Off != null)
		{
			goBtnTabMercenary_Off.SetActive(true);
		}

		GameObject goBtnTabGuild_Off = util.Find(_goTabGuild, "off");
		if (goBtnTabGuild_Off != null)
		{
			goBtnTabGuild_Off.SetActive(true);
		}

		if (tabType == TabType.MERCENARY)
		{
			if (goBtnTabMercenary_On != null)
			{
				goBtnTabMercenary_On.SetActive(true);
			}

			if (_goMercenaryListRoot != null)
			{
				_goMercenaryListRoot.SetActive(true);
			}

			if (_goGuildListRoot != null)
			{
				_goGuildListRoot.SetActive(false);
			}
		}
		else if (tabType == TabType.GUILD)
		{
			if (goBtnTabGuild_On != null)
			{
				goBtnTabGuild_On.SetActive(true);
			}

			if ( _goMercenaryListRoot != null )
			{
				_goMercenaryListRoot.SetActive(false);
			}

			if ( _goGuildListRoot != null )
			{
				_goGuildListRoot.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Does nothing when the tab is already current, so clicking the active tab reloads nothing. A
	/// real change clears sort and search state, restyles the tabs and starts that tab's loading
	/// coroutine.
	/// </summary>
	void SetTab(TabType tabType)
	{
		if (_currentTabType != tabType)
		{
			_currentTabType = tabType;

			ClearSortOption();

			// State
			SetTabUI(_currentTabType);

			if (_currentTabType == TabType.MERCENARY)
			{
				StartCoroutine(SetMercenaryInfo());
			}
			else if (_currentTabType == TabType.GUILD)
			{
				StartCoroutine(ShowRequestGuild());

			}
		}
	}

	/// <summary>
	/// Loads the whole mercenary market page by page. It then fetches user details for every
	/// positive userkey, copies them into the matching entries and finally applies the nation
	/// filter.
	/// </summary>
	IEnumerator SetMercenaryInfo()
	{
		// Empties the grid at once so old rows vanish while pages load.
		RefreshMercenaryList(0, true);

		// Refresh 되면서 비워지므로 리스트 비우는 곳에서 코드 한번더
		if (_goMercenaryListEmpty != null)
		{
			_goMercenaryListEmpty.SetActive(true);
		}

		// Taking a new id makes any earlier run of this coroutine stop at its next id check.
		int loadId = ++_mercenaryLoadId;
		_mercenaryList.Clear();
		_reqMercenaryListPageIndex = 0;

		bool waitMercenaryList = false;
		bool isGetAllMercenaryList = false;

		// Each pass waits for the pending callback, then stops if a newer load has started or the
		// last page has arrived; otherwise it requests the page at _reqMercenaryListPageIndex.
		// With 1200 entries on the server the pages hold 500, 500 and 200, so three requests are
		// made and the loop ends after the third.
		while (isGetAllMercenaryList == false)
		{
			while (waitMercenaryList)
			{
				yield return null;
			}

			if (loadId != _mercenaryLoadId)
			{
				yield break;
			}

			if (isGetAllMercenaryList == true)
			{
				break;
			}

			waitMercenaryList = true;
			GuildManager.instance.SendMercenaryMerket((List<GuildMercenaryUserInfo> mercenaryUserList) =>
			{
				// Callback 오면 무조건 여기 호출됨
				if (util.Disconnected(this) == true)
				{
					return;
				}
				
				waitMercenaryList = false;

				if (loadId != _mercenaryLoadId)
				{
					return;
				}

				if (mercenaryUserList != null)
				{
					for (int i = 0; i < mercenaryUserList.Count; ++i)
					{
						// Entries already seen by userkey are skipped, so an entry that appears on
						// two pages is kept once.
						if (_mercenaryList.Exists(x => x.userInfo.userkey == mercenaryUserList[i].userInfo.userkey) == false)
						{
							_mercenaryList.Add(mercenaryUserList[i]);
						}
					}

					// 받아온 갯수가 REQ_MERCENARY_COUNT값 미만이면 모든 용병을 받아온 상태이다
					if (REQ_MERCENARY_COUNT > mercenaryUserList.Count)
					{
						isGetAllMercenaryList = true;
					}
					// 받아온 갯수가 REQ_MERCENARY_COUNT값 이상이면 다음 페이지를 요청
					else
					{
						_reqMercenaryListPageIndex++;
					}
				}
				else
				{
					// A null page is treated as the end of the list.
					isGetAllMercenaryList = true;
				}
			},
			_reqMercenaryListPageIndex,
			true);
		}

		// Builds a comma-separated key list with a trailing comma, e.g. keys 11 and 42 give
		// "11,42,"; keys of 0 or below are left out.
		System.Text.StringBuilder sbUserKey = new System.Text.StringBuilder();
		int requestCount = _mercenaryList.Count;
		for (int i = 0; i < requestCount; ++i)
		{
			if (_mercenaryList[i].userInfo.userkey > 0)
			{
				sbUserKey.Append(string.Format("{0},", _mercenaryList[i].userInfo.userkey));
			}
		}

		waitMercenaryList = true;
		WebNetworkMgr.instance.SendGetUsersInfo((PacketWrapper pw) =>
		{
			waitMercenaryList = false;

			if(util.Disconnected(this) == true)
				return;

			// Only a successful reply updates entries; each returned user is matched by userkey,
			// and unmatched ones are ignored.
			if (pw._Success)
			{
				ReceiveGetUsersInfoPacket rp = pw._ReceivePacket as ReceiveGetUsersInfoPacket;
				if (rp.lstUserInfo.Count > 0)
				{
					for (int i = 0; i < rp.lstUserInfo.Count; ++i)
					{
						GuildMercenaryUserInfo info = _mercenaryList.Find(x => x.userInfo.userkey == rp.lstUserInfo[i].userkey);
						if (info != null)
						{
							info.CopyUserInfo(rp.lstUserInfo[i]);
						}
					}
				}
				else
				{
				}
			}
			else
			{
			}

		}, sbUserKey.ToString(), true);

		while (waitMercenaryList)
		{
			yield return null;
		}

		// A newer load may have started during the user-info wait; in that case this run leaves
		// the grid to it.
		if (loadId != _mercenaryLoadId)
		{
			yield break;
		}

		if (_mercenaryList.Count <= 0)
		{
			if (_goMercenaryListEmpty != null)
			{
				_goMercenaryListEmpty.SetActive(true);
			}
		}
		else
		{
			if (_goMercenaryListEmpty != null)
			{
				_goMercenaryListEmpty.SetActive(false);
			}

			// Applies the nation filter in server order and refreshes the grid.
			SortMercenaryNation();
		}
	}

	void OnButton_btn_tab_mercenary(GameObject go)
	{
		SetTab(TabType.MERCENARY);
	}

	void OnButton_btn_tab_guild(GameObject go)
	{
		SetTab(TabType.GUILD);
	}

	/// <summary>
	/// Row callback for the mercenary grid: index is a row in _sortMercenaryList, not
	/// _mercenaryList, so the grid's row count must come from _sortMercenaryList.Count.
	/// </summary>
	void OnMercenaryListGridItemActive(int index, GameObject go)
	{
		ITEM_mercenary_popup_mercenary_list item = util.GetOrAddComponent<ITEM_mercenary_popup_mercenary_list>(go);
		item.Initialize(_sortMercenaryList[index],
			_searchIndex == index,
			OnRequestMercenary);
	}

	void OnRequestMercenary()
	{
		// 팝업 화면에서 이 버튼이 사라짐
	}
	#endregion
	#region 용병 모집 마켓 정렬
	/// <summary>
	/// Row callback for the flag grid; the flag whose code equals the current filter is shown
	/// selected.
	/// </summary>
	void OnGridNationalItemActive(int index, GameObject go)
	{
		NationalFlagInfo item = _nationalFlagInfoList[index];
		ITEM_national_flag_setting itemFlag = util.GetOrAddComponent<ITEM_national_flag_setting>(go);
		itemFlag.Initialize(item,
									item.mcc == _nationalFlagSortMcc,
									OnSelectedNationalFlag);
	}

	/// <summary>
	/// Stores the chosen country code, closes the flag list, updates the nation button and rebuilds
	/// the list with that filter in server order. This drops any level or contribution ordering.
	/// </summary>
	public void OnSelectedNationalFlag(ITEM_national_flag_setting item)
	{
		_nationalFlagSortMcc = item.MCC;

		_goMercenarySortNationList.SetActive(false);

		NationalFlagInfo findNation = _nationalFlagInfoList.Find(x => x.mcc == _nationalFlagSortMcc);
		if (findNation != null)
		{
			SetSelectNation(findNation);
		}

		SortMercenaryNation();
	}

	/// <summary>
	/// Clears the level and contribution highlights and toggles the flag list open or shut. The
	/// arrow points up while the list is open and down while it is closed.
	/// </summary>
	void OnButton_btn_nation(GameObject go)
	{
		GameObject goBtnLevelOn = util.Find(_goMercenaryListRoot, "sort/btn_level/on");
		if (goBtnLevelOn != null)
		{
			goBtnLevelOn.SetActive(false);
		}

		GameObject goBtnPiontOn = util.Find(_goMercenaryListRoot, "sort/point/btn_point/on");
		if (goBtnPiontOn != null)
		{
			goBtnPiontOn.SetActive(false);
		}

		if (_goMercenarySortNationList.activeSelf == false)
		{
			_goMercenarySortNationList.SetActive(true);
		}
		else
		{
			_goMercenarySortNationList.SetActive(false);
		}

		UISprite goDetailInfoArrow = util.GetComponent<UISprite>(_goMercenarySortSelectNation, "arrow_updown");

		if (_goMercenarySortNationList.activeSelf == true)
		{
			_uiGridMercenarySortNationalFlagGrid.ResetPosition(-1);

			goDetailInfoArrow.spriteName = "Skill_sort_up";
		}
		else
		{
			goDetailInfoArrow.spriteName = "Skill_sort_down";
		}
	}

	/// <summary>
	/// Shows the nation's flag texture and localized name on the nation button.
	/// </summary>
	public void SetSelectNation(NationalFlagInfo nationalFlagInfo)
	{
		string countryName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, nationalFlagInfo.resourcePath);

		UITexture flag = util.GetComponent<UITexture>(_goMercenarySortSelectNation, "national_flag/flag");
		UtilForNGUI.SetTexture2(flag, countryName);

		UILabel label = util.GetComponent<UILabel>(_goMercenarySortSelectNation, "label");
		label.text = StringManager.Instance().GetString(nationalFlagInfo.stringIndex);
	}

	/// <summary>
	/// Flips the level direction, highlights the level button, sets its arrow and re-sorts with the
	/// grid position reset.
	/// </summary>
	void OnButton_btn_level(GameObject go)
	{
		_levelRankAscendDescend = (_levelRankAscendDescend == 0) ? 1 : 0;

		GameObject goBtnLevelOn = util.Find(_goMercenaryListRoot, "sort/btn_level/on");
		if (goBtnLevelOn != null)
		{
			goBtnLevelOn.SetActive(true);
		}

		GameObject goBtnPiontOn = util.Find(_goMercenaryListRoot, "sort/point/btn_point/on");
		if (goBtnPiontOn != null)
		{
			goBtnPiontOn.SetActive(false);
		}

		UISprite goBtnLevelArrow = util.GetComponent<UISprite>(_goMercenaryListRoot, "sort/btn_level/arrow_updown");
		if (goBtnLevelArrow != null)
		{
			if (_levelRankAscendDescend == 0)
			{
				goBtnLevelArrow.spriteName = "Skill_sort_up";
			}
			else
			{
				goBtnLevelArrow.spriteName = "Skill_sort_down";
			}
		}

		SortMercenaryLevel(true);
	}

	/// <summary>
	/// Does the same as the level button for previous-week contribution points, but re-sorts
	/// without resetting the grid position.
	/// </summary>
	void OnButton_btn_point(GameObject go)
	{
		GameObject goBtnLevelOn = util.Find(_goMercenaryListRoot, "sort/btn_level/on");
		if (goBtnLevelOn != null)
		{
			goBtnLevelOn.SetActive(false);
		}

		GameObject goBtnPiontOn = util.Find(_goMercenaryListRoot, "sort/point/btn_point/on");
		if (goBtnPiontOn != null)
		{
			goBtnPiontOn.SetActive(true);
		}

		_contributeAscendDescend = (_contributeAscendDescend == 0) ? 1 : 0;

		UISprite goBtnPiontArrow = util.GetComponent<UISprite>(_goMercenaryListRoot, "sort/point/btn_point/arrow_updown");
		if (goBtnPiontArrow != null)
		{
			if (_contributeAscendDescend == 0)
			{
				goBtnPiontArrow.spriteName = "Skill_sort_up";
			}
			else
			{
				goBtnPiontArrow.spriteName = "Skill_sort_down";
			}
		}

		SortMercenaryContributePoint();
	}

	/// <summary>
	/// Opens the search popup only on the mercenary tab; it reports back either a nickname or a
	/// userkey.
	/// </summary>
	void OnButton_btn_search(GameObject go)
	{
		if (_currentTabType == TabType.MERCENARY)
		{
			POPUP_mercenary_popup_search.ARG arg = new POPUP_mercenary_popup_search.ARG();
			arg._actionSearchNickName = OnResultSearch;
			arg._actionSearchUserKey = OnResultSearchUserKey;

			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_MARKET_SEARCH_MERCENARY,
				arg = arg
			});
		}
	}

	/// <summary>
	/// Clears sort and search state, which also removes the nation filter. On the mercenary tab a
	/// nickname match leaves a one-row list holding the first entry with that nickname, and no
	/// match shows the full unfiltered list and a toast. On the guild tab a guild name match
	/// scrolls the guild grid to center that row.
	/// </summary>
	void OnResultSearch(string searchResult)
	{
		ClearSortOption();

		if (_currentTabType == TabType.MERCENARY)
		{
			int find = _mercenaryList.FindIndex(x => x.userInfo.nickname == searchResult);
			if (find == -1)
			{
				SortMercenaryNation();

				PopupManager.ShowToastID("FAIL_SEARCH_MERCENARY");
			}
			else
			{
				_searchIndex = find;

				_sortMercenaryList.Clear();
				_sortMercenaryList.Add(_mercenaryList.Find(x => x.userInfo.nickname == searchResult));
				RefreshMercenaryList(_sortMercenaryList.Count);
			}
		}
		else if (_currentTabType == TabType.GUILD)
		{
			int find = _requestedGuildInfoList.FindIndex(x => x.guildname == searchResult);

			if (find == -1)
			{
				PopupManager.ShowToastID("FAIL_SEARCH_GUILD");
			}
			else
			{
				_searchIndex = find;

				_uiGridGuildListGrid.MoveToLineImmediately(find, UIGridReuse.LINE_PIVOT.CENTER);
			}
		}
	}

	/// <summary>
	/// Works like a nickname search on the mercenary tab, but matches on userkey.
	/// </summary>
	void OnResultSearchUserKey(long searchResult)
	{
		ClearSortOption();

		int find = _mercenaryList.FindIndex(x => x.userInfo.userkey == searchResult);
		if (find == -1)
		{
			SortMercenaryNation();

			PopupManager.ShowToastID("FAIL_SEARCH_MERCENARY");
		}
		else
		{
			_searchIndex = find;

			_sortMercenaryList.Clear();
			_sortMercenaryList.Add(_mercenaryList.Find(x => x.userInfo.userkey == searchResult));
			RefreshMercenaryList(_sortMercenaryList.Count);
		}
	}

	// 정렬 옵션
	void ClearSortOption()
	{
		// Resets the filter, both sort directions and the search highlight; the sort-button arrows
		// and the nation button are not restyled here.
		_nationalFlagSortMcc = 0;
		_levelRankAscendDescend = 0;
		_contributeAscendDescend = 0;
		_searchIndex = -1;
	}

	// 리스트
	void RefreshMercenaryList(int listCount, bool resetPosition = true)
	{
		// true rebuilds the grid through ResetPosition; false goes through Refresh, which the
		// nation and contribution sorts use by default.
		if (resetPosition)
		{
			_uiGridMercenaryListGrid.ResetPosition(listCount);
		}
		else
		{
			_uiGridMercenaryListGrid.Refresh(listCount);

		}
	}
	
	// 국가
	void SortMercenaryNation(bool resetPosition = false)
	{
		// Keeps entries whose country code equals the filter, or all of them when the filter is 0,
		// in _mercenaryList order without sorting.
		_sortMercenaryList.Clear();

		int count = _mercenaryList.Count;

		for (int i = 0; i < count; ++i)
		{
			GuildMercenaryUserInfo item = _mercenaryList[i];
			if (_nationalFlagSortMcc != 0)
			{
				if (item.userInfo.mcc != _nationalFlagSortMcc)
				{
					continue;
				}
			}

			_sortMercenaryList.Add(item);
		}
		RefreshMercenaryList(_sortMercenaryList.Count, resetPosition);
	}

	// 기여도
	void SortMercenaryContributePoint(bool resetPosition = false)
	{
		// The nation filter is applied before sorting so a chosen nation stays in effect.
		_sortMercenaryList.Clear();

		int count = _mercenaryList.Count;

		for (int i = 0; i < count; ++i)
		{
			GuildMercenaryUserInfo item = _mercenaryList[i];
			if (_nationalFlagSortMcc != 0)
			{
				if (item.userInfo.mcc != _nationalFlagSortMcc)
				{
					continue;
				}
			}

			_sortMercenaryList.Add(item);
		}

		// Compares previous-week points; direction 0 keeps the comparison and 1 negates it. Points
		// 10, 30, 20 give 10, 20, 30 ascending and 30, 20, 10 descending. Equal points return 0,
		// and List.Sort is not stable, so their relative order is not guaranteed.
		_sortMercenaryList.Sort((lhs, rhs) =>
		{
			long lhsPoint = lhs.prevweek_guildgame_point;
			long rhsPoint = rhs.prevweek_guildgame_point;
			int sortResult = lhsPoint.CompareTo(rhsPoint);

			if (_contributeAscendDescend == 0)
			{
				if (0 != sortResult)
				{
					return sortResult;
				}
			}
			else
			{
				if (0 != sortResult)
				{
					// 내림차순 이기 때문에 음수에 sortResult 값을 곱해서 정렬
					return sortResult * -1;
				}
			}

			return 0;
		});

		RefreshMercenaryList(_sortMercenaryList.Count, resetPosition);
	}

	// 레벨
	void SortMercenaryLevel(bool resetPosition = false)
	{
		_sortMercenaryList.Clear();

		int count = _mercenaryList.Count;

		for (int i = 0; i < count; ++i)
		{
			GuildMercenaryUserInfo item = _mercenaryList[i];
			if (_nationalFlagSortMcc != 0)
			{
				if (item.userInfo.mcc != _nationalFlagSortMcc)
				{
					continue;
				}
			}

			_sortMercenaryList.Add(item);
		}

		// Compares levels derived from experience through the level table rather than raw
		// experience. Two users with different exp but the same level tie and keep no guaranteed
		// order; direction handling matches the contribution sort.
		_sortMercenaryList.Sort((lhs, rhs) =>
		{
			int lhsPoint = DataManager.instance.ExpToUserLevel(lhs.userInfo.exp);
			int rhsPoint = DataManager.instance.ExpToUserLevel(rhs.userInfo.exp);
			int sortResult = lhsPoint.CompareTo(rhsPoint);

			if (_levelRankAscendDescend == 0)
			{
				if (0 != sortResult)
				{
					return sortResult;
				}
			}
			else
			{
				if (0 != sortResult)
				{
					// 내림차순 이기 때문에 음수에 sortResult 값을 곱해서 정렬
					return sortResult * -1;
				}
			}

			return 0;
		});

		RefreshMercenaryList(_sortMercenaryList.Count, resetPosition);
	}

	#endregion
	#endregion
}
