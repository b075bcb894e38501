/*
 * Drives the siege screen: one status item per branch office tagged among the children, plus a
 * description panel for the office that SiegeManager marks as current. Initialize wires components
 * once and hides everything, then requests siege info. That callback starts the final-result popup
 * coroutine and calls Refresh, then sends guild-info, auction-result and match-entry requests
 * whose callbacks call Refresh again. Refresh alone turns SiegeManager's _curOfficeID, _curState
 * and _curOfficeData into what is visible, and starts the one-second countdown. Result popups
 * already seen are skipped by comparing "office:season" strings read from PlayerPrefs, and each
 * button checks selection, siege_state and guild conditions before acting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using common.def;
using common.def.siege;
using common.dto;
using Newtonsoft.Json;
using UnityEngine;

public class GUIsiege : UIRootEx
{
	/// <summary>
	/// 컴포넌트 초기화 완료시점 체크용 (최초 1회만 Initialize)
	/// </summary>
	private bool _initComponent = false;

	/// <summary>
	/// 공성 매니저 참조값
	/// </summary>
	private SiegeManager _sm = null;

	/// <summary>
	/// GUI 컴포넌트
	/// </summary>
	private Comp _c = new Comp();

	/// <summary>
	/// GUI 컴포넌트 모음
	/// </summary>
	private class Comp
	{
		/// <summary>
		/// 공성 설명 UI 컨테이너
		/// </summary>
		public GameObject _goSiegeDesc = null;

		/// <summary>
		/// 선택된 지국이 없을 때 표시하는 UI 컨테이너
		/// </summary>
		public GameObject _goSiegeDescNothing = null;

		/// <summary>
		/// 지국별 공성 도시 이름
		/// </summary>
		public UILabel _lblSiegeName = null;

		/// <summary>
		/// 입찰 버튼
		/// </summary>
		public GameObject _goBtnBid = null;

		/// <summary>
		/// 대진표 버튼 (입찰종료 후 표시)
		/// </summary>
		public GameObject _goBtnMatchTable = null;

		/// <summary>
		/// 시작 버튼 (비활성화)
		/// </summary>
		public GameObject _goBtnStartDisable = null;

		/// <summary>
		/// 각 지국 UI 아이템들
		/// </summary>
		public Dictionary<common.def.siege.branch_office_name, ITEM_siege_state> _dicItem =
			new Dictionary<common.def.siege.branch_office_name, ITEM_siege_state>();

		/// <summary>
		/// 우측 공성 상태 및 남은시간 표시용 컨테이너 (입찰 기간의 남은시간)
		/// </summary>
		public RemainTime _remainTimeRight = new RemainTime();

		/// <summary>
		/// 중앙 공성 상태 및 남은시간 표시용 컨테이너 (공성 준비/공성전 종료까지 남은 시간)
		/// </summary>
		public RemainTime _remainTimeCenter = new RemainTime();
	}

	/// <summary>
	/// 공성 상태 및 남은 시간 표시용 컴포넌트
	/// </summary>
	private class RemainTime
	{
		/// <summary>
		/// Root of one countdown block, shown or hidden by Co_RemainTime according to the UI state;
		/// the other fields are children of it.
		/// </summary>
		public GameObject _go = null;
		public GameObject _goTimer = null;
		public UILabel _lblState = null;
		public UILabel _lblRemainTimeState = null;
		public UILabel _lblRemainTime = null;

		/// <summary>
		/// Resolves the child paths relative to go, so the prefab must contain "Timer",
		/// "Label_info", "Timer/label" and "Timer/lblTime".
		/// </summary>
		public void Init(GameObject go)
		{
			_go = go;
			_goTimer = util.Find(_go, "Timer");
			_lblState = util.GetComponent<UILabel>(_go, "Label_info");
			_lblRemainTimeState = util.GetComponent<UILabel>(_go, "Timer/label");
			_lblRemainTime = util.GetComponent<UILabel>(_go, "Timer/lblTime");
		}
	}

	/// <summary>
	/// 컴포넌트 초기화
	/// </summary>
	private void InitComponent()
	{
		// Passing true includes inactive children, so office slots are found even while hidden;
		// tags without a branch_office_name value are skipped.
		KeyValueData[] kvs = GetComponentsInChildren<KeyValueData>(true);
		foreach (KeyValueData kv in kvs)
		{
			string strName = kv.Value("branch_office_name");
			if (string.IsNullOrEmpty(strName))
				continue;

			// Enum.Parse throws if the tag holds a name the enum lacks, and a repeated name
			// overwrites the earlier item in _dicItem.
			var branchOfficeName = (common.def.siege.branch_office_name) Enum.Parse(typeof(common.def.siege.branch_office_name), strName);
			var prefab = util.GetComponent<PrefabInstance>(kv.gameObject);
			// Initialize is called before Instance is read, because the status component is looked
			// up on that instance.
			prefab.Initialize();
			_c._dicItem[branchOfficeName] = util.GetOrAddComponent<ITEM_siege_state>(prefab.Instance);
		}

		_c._goSiegeDesc = util.Find(gameObject, "Anchor/decription");
		_c._goSiegeDescNothing = util.Find(gameObject, "Anchor/decription_nothing");
		_c._lblSiegeName = util.GetComponent<UILabel>(gameObject, "Anchor/decription/city/name");
		_c._remainTimeRight.Init(util.Find(gameObject, "Anchor/decription/right/remain_time"));
		_c._remainTimeCenter.Init(util.Find(gameObject, "Anchor/decription/city/info/remain_time"));
		_c._goBtnBid = util.Find(gameObject, "Anchor/decription/right/btn_bid");
		_c._goBtnMatchTable = util.Find(gameObject, "Anchor/decription/right/btn_checkgame");
		_c._goBtnStartDisable = util.Find(gameObject, "Anchor/decription/btn_start/disabled");

		// Listeners are assigned with '=', replacing any earlier onClick on the same object rather
		// than adding to it.
		UIEventListener.Get(_c._goBtnBid).onClick = OnButton_btn_bid;
		UIEventListener.Get(_c._goBtnMatchTable).onClick = OnButton_btn_match_table;
		UIEventListener.Get(util.Find(gameObject, "Anchor/decription/btn_info_siege")).onClick = OnButton_btn_guide;
		UIEventListener.Get(util.Find(gameObject, "Anchor/decription/left/btn_timeguide")).onClick = OnButton_btn_time_table;
		UIEventListener.Get(util.Find(gameObject, "Anchor/decription/left/btn_reward_view")).onClick = OnButton_btn_reward_view;
		UIEventListener.Get(util.Find(gameObject, "Anchor/decription/left/btn_biding_info")).onClick = OnButton_btn_auction_result;
		UIEventListener.Get(util.Find(gameObject, "Anchor/decription/btn_start")).onClick = OnButton_btn_start;
		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_back;
	}

	/// <summary>
	/// GUI 초기화
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();

		// Re-read on every Initialize, and every handler below depends on it being set.
		_sm = SiegeManager.instance;

		// The flag limits path lookups and listener wiring to the first Initialize of this
		// instance.
		if (_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}

		// The handler is registered by name, so renaming OnButton_btn_back would break the back
		// key.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0f);

		// Stops the countdown and result coroutines from an earlier Initialize before the server
		// reply starts new ones.
		StopAllCoroutines();

		// Office items and both description panels stay hidden until the siege-info reply calls
		// Refresh, which shows them again.
		foreach (var keyValue in _c._dicItem)
		{
			keyValue.Value.gameObject.SetActive(false);
		}

		_c._goSiegeDesc.SetActive(false);
		_c._goSiegeDescNothing.SetActive(false);

		_sm.SendSiegeInfo(() =>
		{
			// Ignores the reply once util.Disconnected reports true for this screen.
			if (util.Disconnected(this))
				return;

			util.StartSingleCoroutine(this, Co_ShowSiegeResult());
			Refresh();

			// Each office whose holding guild has no _guildInfo gets its own request, and each one
			// that returns non-null info calls Refresh again, so Refresh can run several times.
			foreach (var data in _sm._dicData.Values)
			{
				// 길드정보 요청 (길드명칭, 엠블렘 표시에 필요)
				if (data._guildInfo == null)
				{
					SiegeManager.instance.SendGuildInfo(
					(GuildInfo guildInfo) =>
						{
							// 길드정보가 적용되었으면 UI 갱신
							if (guildInfo != null)
							{
								this.Refresh();
							}
						}, data._siegeOffice.guild_seq);
				}
			}

			// 입찰 종료 여부 체크 후 정보 조회
			if (_sm._curOfficeData != null && _sm._curState >= siege_state.auction_result_open)
			{
				// The comparison relies on siege_state being ordered by phase, as in
				// ShowAuctionResult, so results are fetched from auction_result_open onward; the
				// callback refreshes whether or not it succeeded.
				_sm.SendAuctionResult(
					(bool success) =>
						{
							Refresh();
						}, _sm._curOfficeID);
			}

			// 입찰 결과 확인 여부 체크 후 정보 조회
			if (_sm._curOfficeData != null && _sm._curState >= siege_state.siege_ready)
			{
				// Match entries are fetched from siege_ready onward, and Refresh runs whatever the
				// outcome.
				_sm.SendMatchEntry(
					(bool success) =>
						{
							Refresh();
						}, _sm._curOfficeID);
			}
		});
	}

	/// <summary>
	/// 대진표 정보 갱신
	/// </summary>
	private IEnumerator Co_SendMatchEntry(branch_office_name officeID)
	{
		// Turns the callback into something a coroutine can wait on by polling once per frame;
		// success is ignored, and the loop never ends if the callback never fires.
		bool finished = false;
		_sm.SendMatchEntry((bool success) =>
			{
				finished = true;
			}, officeID);

		while (finished == false)
			yield return null;
	}

	/// <summary>
	/// 최종 우승팀 결과 팝업 표시 (이미 본 결과는 표시 안함)
	/// </summary>
	private IEnumerator Co_ShowSiegeResult()
	{
		// A guildSeq of zero or less means the owner has no guild, so there is no result to show.
		if (GameGlobal.Instance().OwnerInfo.guildSeq <= 0)
			yield break;

		// Picks the office held by the owner's guild; no such office, or one still in siege, ends
		// the coroutine.
		var data = _sm._dicData.Values.Find(x =>
								x._siegeOffice.guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq);

		// 길드 조건 때문에 결과가 없는경우 있음
		if (data == null || data.IsInSiege())
			yield break;

		// 결과화면 표시전에 대진표 정보를 갱신 (결과가 있으면 계속 시즌이 진행중인것으로 간주하고 대진표 쿼리)
		yield return util.StartSingleCoroutine(this, Co_SendMatchEntry(data._siegeOffice.office_id));

		// Captured for the popup argument and the seen check.
		var curOfficeID = data._siegeOffice.office_id;
		int curSeasonID = data._siegeOffice.season_id;

		// 이미 본 결과화면인지 체크
		bool showPopup = false;
		// The stored value is expected as "office:season", for example "2:7"; with current office
		// 2 and season 8 the seasons differ, so the popup is shown. int.Parse throws if the value
		// is malformed.
		string prevKey = PlayerPrefs.GetString(PlayerPrefsKey.SIEGE_RESULT_ID, string.Empty);
		if (string.IsNullOrEmpty(prevKey))
		{
			showPopup = true;
		}
		else
		{
			var tmp = prevKey.Split(':');
			var prevOfficeID = int.Parse(tmp[0]);
			var prevSeasonID = int.Parse(tmp[1]);

			if (curSeasonID != prevSeasonID ||
				curOfficeID != (common.def.siege.branch_office_name)prevOfficeID)
			{
				showPopup = true;
			}
		}

		// 본 결과화면 이면 무시
		if (showPopup == false)
			yield break;

		// 공성화면 진입시 최종 우승팀 확인 팝업 표시
		_sm.SendSiegeResult(
			(bool success) =>
			{
				// Nothing is shown if the request fails, the screen is disconnected, or the office
				// has no results.
				if (!success || util.Disconnected(this))
					return;

				if (data._lstSiegeResult == null || data._lstSiegeResult.Count == 0)
					return;

				// User infos are loaded before the result popup opens, and a failure or disconnect
				// skips the popup.
				_sm.SendUserInfos(
					(bool success2) =>
					{
						if (!success2 || util.Disconnected(this))
							return;

						POPUP_siege_popup_result.ARG arg = new POPUP_siege_popup_result.ARG();
						arg._officeID = curOfficeID;
						arg._seasonID = curSeasonID;
						PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.SIEGE_RESULT, arg = arg});
					}, curOfficeID, false, true);
			}, curOfficeID, curSeasonID);
	}

	/// <summary>
	/// 정보 갱신
	/// </summary>
	public void Refresh()
	{
		// Every office item is re-initialized with this screen and its current data, even offices
		// not selected.
		foreach (var keyValue in _c._dicItem)
		{
			var officeID = keyValue.Key;
			var data = _sm._dicData.Get(officeID);
			keyValue.Value.Initialize(this, data);
		}

		// Exactly one of the description panel and the "nothing selected" panel is active.
		_c._goSiegeDesc.SetActive(_sm._curOfficeID != branch_office_name.na);
		_c._goSiegeDescNothing.SetActive(_sm._curOfficeID == branch_office_name.na);
		// Bidding is offered only during auction_ingress, and the match-table button is shown in
		// every other state once an office is selected.
		_c._goBtnBid.SetActive(_sm._curState == siege_state.auction_ingress);
		_c._goBtnMatchTable.SetActive(_sm._curOfficeID != branch_office_name.na &&
									_sm._curState != siege_state.auction_ingress);
		// The disabled overlay covers the start button in every state except siege_ingress.
		_c._goBtnStartDisable.SetActive(_sm._curState != siege_state.siege_ingress);

		// With no office selected, the name, auction popup and countdown are left untouched.
		if (_sm._curOfficeID == branch_office_name.na)
			return;

		var officeInfo = DataManager.instance._dicSiegeOfficeInfo.Get(_sm._curOfficeID);
		if (officeInfo != null)
			_c._lblSiegeName.text = StringManager.Instance().GetString(officeInfo.officeName);

		// May open the auction result popup on any Refresh; the PlayerPrefs comparison inside
		// keeps one already seen from showing.
		ShowAuctionResult();
		util.StartSingleCoroutine(this, Co_RemainTime());
	}

	/// <summary>
	/// 입찰 결과 팝업 표시
	/// </summary>
	private void ShowAuctionResult()
	{
		// This relies on the siege_state enum values being ordered by phase, so the check covers
		// every state from auction_result_open through siege_ready.
		bool isValidSiegeState = siege_state.auction_result_open <= _sm._curState && _sm._curState <= siege_state.siege_ready;
		if (!isValidSiegeState)
			return;

		// From here _curOfficeData must exist, so the auction result list is read only for a
		// selected office.
		var data = _sm._curOfficeData;
		if (data == null)
			return;

		// A missing entry for the owner's guild means it did not take part, so no popup is shown.
		var auctionResult = data._lstAuctionResult.Find(x =>
										x.guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq);
		if (auctionResult == null)
			return;

		// 기존에 본 입찰 결과이면 표시안함
		if (string.Format("{0}:{1}", (int)auctionResult.office_id, auctionResult.season_id) == PlayerPrefs.GetString(PlayerPrefsKey.SIEGE_AUCTION_RESULT_ID, string.Empty))
			return;

		// All open popups are closed first so the auction result appears alone.
		GUIManager.Instance.DestroyAllPopup();
		PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.SIEGE_AUCTION_RESULT, arg = data._siegeOffice.office_id});

		// Entry 0 is treated as the winning bid, as in OnButton_btn_start; only that guild also
		// gets the "siege_056" confirmation.
		if (data._lstAuctionResult[0].guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq)
			PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("siege_056")});
	}

	/// <summary>
	/// 남은 시간 갱신
	/// </summary>
	private IEnumerator Co_RemainTime()
	{
		// The office data is captured once, so switching offices needs a new coroutine, which
		// Refresh starts.
		var data = _sm._dicData.Get(_sm._curOfficeID);

		while (true)
		{
			// The UI state chooses which timer is shown: right during auction_ingress, centre
			// during siege_ready or siege_ingress, and neither in any other state.
			var uiState = data.GetUIState();

			var remainTimePrefixIndex = data.GetUIStateStrPrefix();

			var timeLimit = data._timeTable.Get(uiState);
			var timeLimitUnix = TimeManager.ToUTCTime(timeLimit.DateTime);
			var remainTime = data.GetRemainTimeFromUIState(uiState);

			_c._remainTimeRight._go.SetActive(uiState == siege_state.auction_ingress);
			_c._remainTimeCenter._go.SetActive(uiState == siege_state.siege_ready || uiState == siege_state.siege_ingress);

			if (_c._remainTimeRight._go.activeSelf)
			{
				// The state label is hidden while the timer and its prefix label show the
				// remaining time.
				_c._remainTimeRight._goTimer.SetActive(true);
				_c._remainTimeRight._lblState.gameObject.SetActive(false);
				_c._remainTimeRight._lblState.text = StringManager.Instance().GetString(remainTimePrefixIndex);
				_c._remainTimeRight._lblRemainTimeState.text = StringManager.Instance().GetString(remainTimePrefixIndex);
				_c._remainTimeRight._lblRemainTime.text = StringManager.Instance().TimeToStr(remainTime, true);
			}

			if (_c._remainTimeCenter._go.activeSelf)
			{
				_c._remainTimeCenter._goTimer.SetActive(true);
				_c._remainTimeCenter._lblState.gameObject.SetActive(false);
				_c._remainTimeCenter._lblState.text = StringManager.Instance().GetString(remainTimePrefixIndex);
				_c._remainTimeCenter._lblRemainTimeState.text = StringManager.Instance().GetString(remainTimePrefixIndex);
				_c._remainTimeCenter._lblRemainTime.text = StringManager.Instance().TimeToStr(remainTime, true);
			}

			// Updates once per second until the coroutine is stopped.
			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// 인스턴스 생성 입장 팝업 표시
	/// </summary>
	private void ShowInstancePopup()
	{
		// Without office table data there is no matching map, so only an error toast is shown.
		var item = DataManager.instance._dicSiegeOfficeInfo.Get(_sm._curOfficeID);
		if (item == null)
		{
			PopupManager.ShowToastID("data_error");
			return;
		}

		GameObject go = PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM});
		POPUP_common_popup_instance cs = go.GetComponent<POPUP_common_popup_instance>();

		if(cs != null)
		{
			// Play type and map are set before cs.Initialize, which receives currentGradeType.
			GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_SIEGE_INDIVIDUAL);
			GameGlobal.Instance().SetCurMapId(item.matchingMapID);
			cs.Initialize(GameGlobal.Instance().currentGradeType);
		}
	}

	//------------------------------------------------------------------------------------
	//	EVENT
	//------------------------------------------------------------------------------------
	/// <summary>
	/// 버튼 이벤트: 뒤로
	/// </summary>
	private void OnButton_btn_back(GameObject go)
	{
		GameGlobal.Instance().PrevScene();
	}

	/// <summary>
	/// 버튼 이벤트: 도움말
	/// </summary>
	private void OnButton_btn_guide(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.SIEGE_GUIDE});
	}

	/// <summary>
	/// 버튼 이벤트: 시간표 안내
	/// </summary>
	private void OnButton_btn_time_table(GameObject go)
	{
		// Each informational popup needs a selected office and shows a toast otherwise.
		if (_sm._curOfficeID == branch_office_name.na)
		{
			PopupManager.ShowToastID("siege_error_select_office");
			return;
		}

		PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.SIEGE_TIME_TABLE, arg = _sm._curOfficeID});
	}

	/// <summary>
	/// 버튼 이벤트: 보상 미리보기
	/// </summary>
	private void OnButton_btn_reward_view(GameObject go)
	{
		if (_sm._curOfficeID == branch_office_name.na)
		{
			PopupManager.ShowToastID("siege_error_select_office");
			return;
		}

		PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.SIEGE_REWARD, arg = _sm._curOfficeID});
	}

	/// <summary>
	/// 버튼 이벤트: 입찰 결과
	/// </summary>
	private void OnButton_btn_auction_result(GameObject go)
	{
		if (_sm._curOfficeID == branch_office_name.na)
		{
			PopupManager.ShowToastID("siege_error_select_office");
			return;
		}

		// Results exist only from auction_result_open onward.
		if (_sm._curState < siege_state.auction_result_open)
		{
			PopupManager.ShowToastID("siege_error_invalid_auction_time");
			return;
		}

		SiegeManager.instance.SendAuctionResult(
			(bool success) =>
			{
				if (success)
				{
					// The count is checked after the fresh fetch, so an empty auction gives a
					// toast instead of an empty popup.
					if (_sm._curOfficeData._lstAuctionResult.Count == 0)
					{
						PopupManager.ShowToastID("siege_error_nothing_auction");
						return;
					}

					PopupManager.ShowPopupEx(new PopupInfo
						{popupType = PopupManager.POPUPTYPE.SIEGE_AUCTION_RESULT, arg = _sm._curOfficeID});
				}
				else
				{
					PopupManager.ShowToastID("network_error");
				}
			}, _sm._curOfficeID);
	}

	/// <summary>
	/// 버튼 이벤트: 입찰하기
	/// </summary>
	private void OnButton_btn_bid(GameObject go)
	{
		// ProcessCanBidding shows its own toast on failure, so the bid popup opens only when every
		// check passes.
		if (ProcessCanBidding() == false)
			return;

		PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.SIEGE_BID, arg = _sm._curOfficeID});
	}

	/// <summary>
	/// 버튼 이벤트: 대진표 확인하기
	/// </summary>
	private void OnButton_btn_match_table(GameObject go)
	{
		if (_sm._curOfficeID == branch_office_name.na)
		{
			PopupManager.ShowToastID("siege_error_select_office");
			return;
		}

		// The bracket opens only before siege_ingress, so from that state on the toast is shown
		// instead.
		if (_sm._curState >= siege_state.siege_ingress)
		{
			PopupManager.ShowToastID("siege_error_invalid_match_time");
			return;
		}

		// With no auction results there is no bracket, so the scene is not changed.
		if (_sm._curOfficeData._lstAuctionResult.Count == 0)
		{
			PopupManager.ShowToastID("siege_error_nothing_auction");
			return;
		}

		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SIEGE_MATCH);
	}

	/// <summary>
	/// 버튼 이벤트: 공성전 시작
	/// </summary>
	private void OnButton_btn_start(GameObject go)
	{
		// Checks run in order (selection, state, auction results, role, entry list, match
		// records), and the first failure shows its toast and stops.
		if (_sm._curOfficeID == branch_office_name.na)
		{
			PopupManager.ShowToastID("siege_error_select_office");
			return;
		}

		if (_sm._curState != siege_state.siege_ingress)
		{
			PopupManager.ShowToastID("siege_error_invalid_match_time");
			return;
		}

		if (_sm._curOfficeData._lstAuctionResult.Count == 0)
		{
			PopupManager.ShowToastID("siege_error_nothing_auction");
			return;
		}

		var data = _sm._curOfficeData;
		// A player may enter as a member of the top bidder or of the guild holding the office.
		bool isAuctionWinner = data._lstAuctionResult[0].guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq;
		bool isDefender = data._guildInfo != null && data._guildInfo.guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq;
		if (isAuctionWinner == false && isDefender == false)
		{
			PopupManager.ShowToastID("siege_error_invalid_match_user");
			return;
		}

		// The account must also be in the match entries fetched for this office.
		var isValidUser = data._lstMatchEntry.Exists(x => x.user_seq == GameGlobal.Instance()._account_Seq);
		if (isValidUser == false)
		{
			PopupManager.ShowToastID("siege_error_invalid_match_user");
			return;
		}

		// A record for this account with win equal to 0 blocks entry, with the "no alive match
		// user" toast.
		var isMatchWin = data._lstMatchRecord.Exists(x => x.user_seq == GameGlobal.Instance()._account_Seq && x.win == 0);
		if (isMatchWin)
		{
			PopupManager.ShowToastID("siege_error_no_alive_match_user");
			return;
		}

		ShowInstancePopup();
	}

	/// <summary>
	/// 입찰하기 조건 확인용
	/// </summary>
	private bool ProcessCanBidding()
	{
		// Checks run in a fixed order, and the first failure shows its toast and returns false.
		var siegeBidInfo = DataManager.instance._siegeBidInfo;
		var itemType = (Define.ITEM_TYPE) siegeBidInfo.bid_item_type;

		if (GameGlobal.Instance().OwnerInfo.guildSeq <= 0)
		{
			PopupManager.ShowToastID("siege_error_none_guild");
			return false;
		}

		// A guild that already appears as the guild_seq of any office cannot bid again.
		bool isMyGuildBiding =
			SiegeManager.instance._dicData.Values.Exists(
				x => x._siegeOffice.guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq);
		if (isMyGuildBiding)
		{
			PopupManager.ShowToastID("siege_condition_03");
			return false;
		}

		var guildInfo = GuildManager.instance._ownerGuildInfo;
		if (guildInfo == null)
		{
			PopupManager.ShowToastID("network_error");
			return false;
		}

		// For example, a minimum level of 5 against guild level 4 fails here with
		// "siege_condition_02"; member count is checked the same way.
		if (siegeBidInfo.qualification_min_guild_level > guildInfo.level)
		{
			PopupManager.ShowToastID("siege_condition_02");
			return false;
		}

		if (siegeBidInfo.qualification_min_guild_member_count > guildInfo.user_count_cur)
		{
			PopupManager.ShowToastID("siege_condition_01");
			return false;
		}

		if (_sm._curOfficeID == branch_office_name.na)
		{
			PopupManager.ShowToastID("siege_error_select_office");
			return false;
		}

		if (_sm._curState != siege_state.auction_ingress)
		{
			PopupManager.ShowToastID("siege_error_bid");
			return false;
		}

		// The guild holding the selected office cannot bid on it.
		if (_sm._curOfficeData._siegeOffice.guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq)
		{
			PopupManager.ShowToastID("siege_error_bid_owner_guild");
			return false;
		}

		return true;
	}
}
