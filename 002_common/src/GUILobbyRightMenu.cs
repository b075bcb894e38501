/*
 * Runs the lobby's right-hand menu: it looks up its child widgets by path once, hooks up their
 * click handlers, and on each Refresh recomputes the alert badges, the ladder rank label and the
 * minigame button. Refresh also restarts the polling coroutines for the guild or siege countdown,
 * the promotion banners and the time box timer. Initialize must run before Refresh, because every
 * refresh step reads the widget references that InitComponent stores in _c. Pressing the ranking
 * button only sends a request. The receive handlers then call ShowRankPopup, which may send a
 * ladder reward request first and wait for its reply before it shows any popup.
 */
using common;
using common.def;
using siege = common.def.siege;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUILobbyRightMenu : MonoBehaviour
{
	/// <summary>
	/// Widgets of one banner slot; InitComponent finds the texture, title label and remaining-time
	/// localizer by child name under the given banner object.
	/// </summary>
	private class BannerItem
	{
		public GameObject _go;
		public UITexture _tex;
		public UILabel _lblTitle;
		public MojitoLocalize _mllRemainTime;

		public void InitComponent(GameObject go)
		{
			_go = go;
			_tex = util.GetComponent<UITexture>(go, "banner", false);
			_lblTitle = util.GetComponent<UILabel>(go, "title", false);
			_mllRemainTime = util.GetComponent<MojitoLocalize>(go, "time", false);
		}
	}

	/// <summary>
	/// Widget references filled once by InitComponent; the three BannerItem objects are created
	/// here so InitComponent can fill them in place.
	/// </summary>
	private class Comp
	{
		public GameObject _goGameStartGuild;
		public GameObject _goGameStartCommon;
		public UILabel _lblGuildMatchRemainTime;
		public GameObject _goBtnInventory;
		public GameObject _goBtnGuild;
		public GameObject _goBtnRanking;
		public UISprite _spTimeBoxIcon;
		public UILabel _lblTimeBox;
		public GameObject _goSkillCardHottime;
		public GameObject _goBannerDefault;
		public BannerItem _bannerLarge = new BannerItem();
		public BannerItem _bannerLeft = new BannerItem();
		public BannerItem _bannerRight = new BannerItem();
	}

	public GUITournamentLobbyButton _guiTournamentLobbyButton;
	private bool _initComponent = false;
	/// <summary>
	/// Set as soon as SendRankRewardLadder runs, even when it decides not to send, so ShowRankPopup
	/// tries the ladder reward at most once per Initialize.
	/// </summary>
	private bool _rankRewardLadderSended = false;
	/// <summary>
	/// Holds the success flag of the ladder reward reply; ShowRankPopup uses it to pick the
	/// last-season popup and then clears it.
	/// </summary>
	private bool _rankRewardLadderReceiveSuccess = false;
	/// <summary>
	/// Lets the time box alert animation play only once per Initialize; later refreshes just show
	/// the icon at full alpha.
	/// </summary>
	private bool _isPlayedTimeBoxAni = false;
	private Comp _c = new Comp();

	#region GUI Component
	/// <summary>
	/// All paths are relative to this GameObject. The default banner and all three banner slots
	/// share one click handler.
	/// </summary>
	void InitComponent()
	{
		_c._goGameStartCommon = util.Find(gameObject, "AnchorBottomRight/btn_game_start/game_start", false);
		_c._goGameStartGuild = util.Find(gameObject, "AnchorBottomRight/btn_game_start/guild_match_open", false);
		_c._lblGuildMatchRemainTime = util.GetComponent<UILabel>(gameObject, "AnchorBottomRight/btn_game_start/guild_match_open/Label", false);

		_c._goBtnInventory = util.Find(gameObject, "AnchorBottomRight/bottom_menu/btn_inventory", false);
		_c._goBtnGuild = util.Find(gameObject, "AnchorBottomRight/bottom_menu/btn_guild", false);
		_c._goBtnRanking = util.Find(gameObject, "AnchorBottomRight/bottom_menu/btn_ranking", false);

		_c._spTimeBoxIcon = util.GetComponent<UISprite>(gameObject, "AnchorBottomRight/bottom_menu/btn_inventory/timecapsul_alert", false);
		_c._lblTimeBox = util.GetComponent<UILabel>(gameObject, "AnchorBottomRight/bottom_menu/btn_inventory/timecapsul_alert/time", false);		
		_c._goSkillCardHottime = util.Find(gameObject,"AnchorBottomRight/bottom_menu/btn_inventory/skillcard_event", false);
		_c._goBannerDefault = util.Find(gameObject, "AnchorTopRight/sale_event/event_1set/btn_banner_mall_default", false);
        _c._bannerLarge.InitComponent(util.Find(gameObject, "AnchorTopRight/sale_event/event_1set/btn_banner_mall", false));
		_c._bannerLeft.InitComponent(util.Find(gameObject, "AnchorTopRight/sale_event/event_2set/btn_banner_mall1", false));
		_c._bannerRight.InitComponent(util.Find(gameObject, "AnchorTopRight/sale_event/event_2set/btn_banner_mall2", false));

		UIEventListener.Get(util.Find(gameObject, "AnchorBottomRight/btn_game_start", false)).onClick = OnButton_btn_game_start;
		UIEventListener.Get(util.Find(gameObject, "AnchorBottomRight/bottom_menu/btn_shop", false)).onClick = OnButton_btn_shop;
		UIEventListener.Get(_c._goBtnInventory).onClick = OnButton_btn_inventory;
		UIEventListener.Get(_c._goBtnRanking).onClick = OnButton_btn_ranking;
		UIEventListener.Get(_c._goBtnGuild).onClick = OnButton_btn_guild;

		UIEventListener.Get(_c._bannerLarge._go).onClick = OnButton_btn_banner_mall;
		UIEventListener.Get(_c._bannerLeft._go).onClick = OnButton_btn_banner_mall;
		UIEventListener.Get(_c._bannerRight._go).onClick = OnButton_btn_banner_mall;
		UIEventListener.Get(_c._goBannerDefault).onClick = OnButton_btn_banner_mall;
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Widgets are looked up only on the first call, but the ranking and animation flags are reset
	/// on every call.
	/// </summary>
	public void Initialize()
	{
		if(!_initComponent)
		{
			InitComponent();
			_initComponent = true;
		}

		_rankRewardLadderSended = false;
		_rankRewardLadderReceiveSuccess = false;
		_isPlayedTimeBoxAni = false;
	}

	public void Refresh()
	{
		// Stopping everything first means each Refresh leaves a single copy of each polling loop
		// instead of stacking them. This also kills CoRemainHotTime, so it has to come before
		// RefreshNewIcons, which restarts that coroutine when a hottime is active.
		StopAllCoroutines();
		RefreshNewIcons();
		RefreshRanking();
		RefreshTapTap();

		StartCoroutine(Co_GuildRemainTime());
		StartCoroutine(Co_ShowPromotionButton());

		StartCoroutine(Co_TimeBoxRemainTime());
	}
	#endregion

	#region Refresh
	/// <summary>
	/// Both handlers are cleared and both states hidden first, so exactly one of on/off ends up
	/// visible and clickable. Example: a user level of 10 against an open level of 10 shows "on".
	/// </summary>
	void RefreshTapTap()
	{
		var parent = util.Find(gameObject, "AnchorBottomRight/btn_minigame", false);
        if (parent != null)
        {
            var goOn = util.Find(parent, "on", false);
            var goOff = util.Find(parent, "off", false);

            UIEventListener.Get(goOn).onClick = null;
            UIEventListener.Get(goOff).onClick = null;

            goOn.SetActive(false);
            goOff.SetActive(false);

            var userLV = DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp);
            var openLV = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.OPEN_TAPTAP_LEVEL);
            if (userLV >= openLV)
            {
                goOn.SetActive(true);
                UIEventListener.Get(goOn).onClick = OnButton_btn_minigame;
            }
            else
            {
                goOff.SetActive(true);
                UIEventListener.Get(goOff).onClick = OnButton_btn_minigame_off;
            }
        }
	}

	void RefreshRanking()
	{
		var goRank = util.Find(_c._goBtnRanking, "ranking", false);
		var ladder = FriendManager.instance._RankInfoLadder.curWeekLadderRank;
		// The badge shows only for a rank above 0, but the label is written anyway, so it holds
		// "0" while hidden.
		var isRank = (FriendManager.instance._RankInfoLadder.curWeekLadderRank > 0);

		goRank.SetActive(isRank);
		util.GetComponent<UILabel>(_c._goBtnRanking, "ranking/lb_rank", false).text = ladder.ToString();
	}

	/// <summary>
	/// The else-if chain stops at the first check that returns true; any one of them is enough to
	/// turn on the inventory badge.
	/// </summary>
	void RefreshNewIcons()
	{
		// 인벤토리 알림
		bool isNewInventory = false;

        if (GameGlobal.Instance().Inventory.IsNewCharacterIcon())
        {
            isNewInventory = true;
        }
		else if(GameGlobal.Instance().Inventory.IsNewGoodsIcon())
		{
			isNewInventory = true;
		}
		else if(GameGlobal.Instance().Inventory.IsNewDiceIcon())
		{
			isNewInventory = true;
		}
		else if(GameGlobal.Instance().Inventory.IsNewSkillCardIcon())
		{
			isNewInventory = true;
		}
		else if(GameGlobal.Instance().Inventory.IsNewTimeBoxIcon())
		{
			isNewInventory = true;
		}
		else if(GameGlobal.Instance()._completeItemManager.IsExistCollection())
		{
			isNewInventory = true;
		}
		else if(GameGlobal.Instance()._completeItemManager.IsExistReward(UIDefine.CompleteTab.CONTINUE))
		{
			isNewInventory = true;
		}

		util.SetActiveNew(_c._goBtnInventory, isNewInventory, -1);

		// 카드 핫타임
		bool isHottime = false;
		long startTime = 0;
        long endTime = 0;

		// endTime keeps the earliest end date that is still in the future among the entries
		// checked so far. isHottime is set when the current entry has started and that end is
		// still ahead. Example: at time 100, entries (50,200) and (80,150) give endTime 200 and
		// then 150, so the countdown targets 150.
		for(int i = 0; i < WebDataManager.instance._lstSkillMixHottime.Count; ++i)
		{
			startTime = WebDataManager.instance._lstSkillMixHottime[i].startDate;

			if(WebDataManager.instance._lstSkillMixHottime[i].endDate > TimeManager.GetCurrntUTCTime())
			{
				if(endTime > WebDataManager.instance._lstSkillMixHottime[i].endDate || endTime == 0)
				{
					endTime = WebDataManager.instance._lstSkillMixHottime[i].endDate;
				}
			}

			if((startTime != -1 && startTime < TimeManager.GetCurrntUTCTime()) &&
				(endTime != -1 && endTime > TimeManager.GetCurrntUTCTime()))
			{
				isHottime = true;
			}
		}

		if(isHottime)
		{
			// The coroutine is started by its string name, which lets StopCoroutine with the same
			// name cancel an earlier countdown; endTime is passed as its argument.
			StopCoroutine("CoRemainHotTime");
			StartCoroutine("CoRemainHotTime", endTime);

			_c._goSkillCardHottime.SetActive(true);
		}
		else
		{
			// The time box alert is handled only when no hottime is active; both indicators sit
			// under the inventory button.
			_c._goSkillCardHottime.SetActive(false);

			// 타임캡슐 알림
			_c._spTimeBoxIcon.gameObject.SetActive(true);
			// The icon object is switched on at alpha 0, so only the animation or the alpha below
			// makes it visible.
			_c._spTimeBoxIcon.alpha = 0;

			Animation ani = _c._goBtnInventory.GetComponent<Animation>();
			// Stopping first means a replay starts from the beginning rather than continuing a
			// running clip.
			ani.Stop();

			if(GameGlobal.Instance().Inventory.HasEquipedTimeBox())
			{
				if(!_isPlayedTimeBoxAni)
				{
					ani["lobby_menu_timecapsul_alert"].speed = 1;
					ani.Play("lobby_menu_timecapsul_alert");

					_isPlayedTimeBoxAni = true;
				}
				else
				{
					_c._spTimeBoxIcon.alpha = 1;
				}
			}
			else
			{
				// With no equipped time box, the clip is started and then pinned at time 0 with
				// speed 0, which holds it on its first frame.
				ani.Play("lobby_menu_timecapsul_alert");
				ani["lobby_menu_timecapsul_alert"].time = 0;
				ani["lobby_menu_timecapsul_alert"].speed = 0;
			}
		}

		// 수호대 버프 변경 알림
		GuildUserInfo ownerGuildUserInfo = GuildManager.instance._ownerInfo;
		bool isGuildDropBuffEffect = false;

		if(ownerGuildUserInfo != null)
		{
			// The buff alert fires when stamp_time falls in yesterday's day window [todayBegin -
			// 86400, todayBegin). Example: if today begins at 864000, the window is 777600 up to
			// but not including 864000.
			long todayBeginTime = TimeManager.NowDayTime();
			long yesterdayBeginTime = todayBeginTime - (60 * 60 * 24);

			if(yesterdayBeginTime <= ownerGuildUserInfo.stamp_time && ownerGuildUserInfo.stamp_time < todayBeginTime)
			{
				isGuildDropBuffEffect = true;
			}
		}

		bool isGuildMissionAlert = GuildManager.instance.IsGuildJoin() && 
				(GameGlobal.Instance()._missionManager.GetRewardPossibleGuildMissionCount(true)>0 || GameGlobal.Instance()._missionManager.GetRewardPossibleGuildSkinMissionCount() > 0);
		
		bool mercenaryApplied = false;
		
		// Pending mercenary requests count only while MercenaryInfo.state equals 1.
		if(GameGlobal.Instance().MercenaryInfo.state == 1)
		{
			mercenaryApplied = GuildManager.instance._lstMercenaryReqGuildList.Count > 0;
		}

		util.SetActiveNew(_c._goBtnGuild, isGuildDropBuffEffect || isGuildMissionAlert||mercenaryApplied, -1);
		
		// 수호대 스킨 변경 알림( 스킨 적용기록과 다른 경우, 혹은 기록 없는경우. )
		bool isGuildSkinChanged = false;
		// The skin counts as changed when the stored last skin id, defaulting to 0, differs from
		// the equipped one. The update icon also shows while the GUILD_SKIN_SHOWN key is 0 or
		// missing.
		if(GuildManager.instance._ownerGuildInfo!=null){
			isGuildSkinChanged = PlayerPrefs.GetInt( PlayerPrefsKey.GUILD_SKIN_LAST_SKIN_ID, 0 ) != GuildManager.instance._ownerGuildInfo.equip_skin_id;			
		}
		GameObject updateIcon = util.Find(_c._goBtnGuild, "update", false);
		updateIcon.SetActive( PlayerPrefs.GetInt( PlayerPrefsKey.GUILD_SKIN_SHOWN, 0 ) == 0 || isGuildSkinChanged);
	}

	/// <summary>
	/// Polls every half second and only hides the hottime badge once the end time is reached. It
	/// updates no text and stops itself after hiding the badge.
	/// </summary>
	IEnumerator CoRemainHotTime(long endTime)
	{
		long remainTime = 0;

		while( true )
		{
			remainTime = endTime - TimeManager.GetCurrntUTCTime();

			if( remainTime <= 0 )
			{
				_c._goSkillCardHottime.SetActive(false);
				break;
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// The texture comes from display image entry 1 of the given type, the title from the mall
	/// info's string index. For type 0 the end time comes from the matching mall entry; for type 1
	/// it comes from the first monthly package whose month equals the current UTC month.
	/// </summary>
	void SetBanner(BannerItem banner, LOBBY_MALL_INFO lobbyMallInfo, WebDataManager.ImageType imageType)
	{
		MISC_DISPLAY_IMAGE_INFO imageInfo = WebDataManager.instance.GetDisplayImageInfo(imageType, 1);

		if(imageInfo != null)
		{
			string url = TextureManager.instance.GetImageUrl(imageInfo.bannerImage);
			UtilForNGUI.SetTextureFromURL(banner._tex, url);
		}

		// 타이틀, 이미지, 시간 설정
		banner._lblTitle.text = StringManager.Instance().GetString(lobbyMallInfo.stringIndex);
		
		// Stays -1 when no end date is found, and the time text is then cleared.
		long remainTimeUTC = -1;

		if(lobbyMallInfo.type == 0)
		{
			if(GameGlobal.Instance().AllMall._lstMallInfo.ContainsKey(lobbyMallInfo.mallInfoSeq))
			{
				MALL_INFO info = GameGlobal.Instance().AllMall._lstMallInfo[lobbyMallInfo.mallInfoSeq];
				remainTimeUTC = info.endDate;
			}
		}
		else if(lobbyMallInfo.type == 1)
		{
			// month_package
			System.DateTime now = TimeManager.ToCSharpTime(TimeManager.GetCurrntUTCTime());

			foreach(var node in GameGlobal.Instance().AllMall._monthlyLimitedPackage)
			{
				if(now.Month != node.Value.month)
				{
					continue;
				}

				remainTimeUTC = node.Value.endDateTime;
				break;
			}
		}

		// Computed even when remainTimeUTC is -1, but only read when an end date exists. Example:
		// end 1000 at now 400 shows 600 formatted; at now 1200 it shows the goods-end text.
		long remainTime = remainTimeUTC - TimeManager.GetCurrntUTCTime();
		
		if(remainTimeUTC > 0)
		{
			if(remainTime > 0)
			{
				banner._mllRemainTime.Set(StringManager.Instance().TimeToStr( remainTime, false ));
			}
			else
			{
				banner._mllRemainTime.SetText(StringManager.Instance().GetString("Bannermall_goods_end"));
			}
		}
		else
		{
			banner._mllRemainTime.SetText(string.Empty);
		}
		
	}
	#endregion

	#region Coroutine
	/// <summary>
	/// The list reference is taken once, but its count is read again every second. 0 entries shows
	/// the default banner, 1 shows the large slot, and 2 or more fill the left and right slots from
	/// the first two entries; any further entries are not shown.
	/// </summary>
	IEnumerator Co_ShowPromotionButton()
	{
		List<LOBBY_MALL_INFO> lstLobbyMallInfo = GameGlobal.Instance().AllMall._lstLobbyMallInfo;

		while(true)
		{
			int bannerCount = lstLobbyMallInfo.Count;

			_c._goBannerDefault.SetActive(bannerCount == 0);
			_c._bannerLarge._go.SetActive(bannerCount == 1);
			_c._bannerLeft._go.SetActive(bannerCount > 1);
			_c._bannerRight._go.SetActive(bannerCount > 1);

			if(bannerCount == 1)
			{
				SetBanner(_c._bannerLarge, lstLobbyMallInfo[0], WebDataManager.ImageType.LobbyPPLLarge);
			}
			else if(bannerCount > 1)
			{
				SetBanner(_c._bannerLeft, lstLobbyMallInfo[0], WebDataManager.ImageType.LobbyPPLSmall1);
				SetBanner(_c._bannerRight, lstLobbyMallInfo[1], WebDataManager.ImageType.LobbyPPLSmall2);
			}

			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Every second this chooses between the guild and the common start button. Siege time means
	/// any state other than ready or end. When guild match day and siege time are both true, the
	/// siege text overwrites the guild text because it is written second.
	/// </summary>
	IEnumerator Co_GuildRemainTime()
	{
		while(true)
		{
			var isGuildMatchDay = GuildManager.instance.IsGuildMatchDay();
			var isSiegeTime = (SiegeManager.instance._curState != siege.siege_state.siege_ready && SiegeManager.instance._curState != siege.siege_state.siege_end);

			_c._goGameStartCommon.SetActive(!isGuildMatchDay && !isSiegeTime);
			_c._goGameStartGuild.SetActive(isGuildMatchDay || isSiegeTime);
			
			if(isGuildMatchDay)
			{
				var timeStr = StringManager.Instance().GetGuildRemainTime(false).Replace("\n", " ");
				_c._lblGuildMatchRemainTime.text = timeStr;
			}

			if(isSiegeTime)
			{
				var timeStr = StringManager.Instance().GetSiegeRemainTime().Replace("\n", " ");
				_c._lblGuildMatchRemainTime.text = timeStr;
			}

			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// Ends at once if no time box is equipped.
	/// </summary>
	IEnumerator Co_TimeBoxRemainTime()
	{
		while(true)
		{
			if(!GameGlobal.Instance().Inventory.HasEquipedTimeBox())
			{
				yield break;
			}

			// 60 is added before formatting, and the loop ends on the open text once this padded
			// value is 60 or less, that is, once the real remaining time is zero or below.
			// Example: 30 seconds left becomes 90 and is formatted; -5 becomes 55 and shows
			// lobby_capsule_open.
			long remainTime = GameGlobal.Instance().Inventory.GetTimeBoxRemainTime()+ 60;
            string strTime = StringManager.Instance().TimeToStrHM(remainTime);

			_c._lblTimeBox.text = strTime;

			if(remainTime <= 60)
			{
				_c._lblTimeBox.text = StringManager.Instance().GetString("lobby_capsule_open");
				yield break;
			}

			yield return new WaitForSeconds(1);
		}	
	}
	#endregion

	#region Packet Receive
	/// <summary>
	/// Reply to the ranking button's request; this starts the reward and popup sequence.
	/// </summary>
	public void OnReceive_GC_UPDATE_GAME_RECORD_INFO( P_GC_UPDATE_GAME_RECORD_INFO p )
	{
		ShowRankPopup();
	}

	public void OnReceive_CG_USE_RANK_REWARD_SCORE( P_GC_USE_RANK_REWARD_SCORE p )
	{
		ShowRankPopup();
	}

	/// <summary>
	/// By now the ladder flag is already set, so ShowRankPopup goes on to the asset reward and the
	/// popup choice.
	/// </summary>
	public void OnReceive_CG_USE_RANK_REWARD_LADDER( P_GC_USE_RANK_REWARD_LADDER p )
	{
		_rankRewardLadderReceiveSuccess = p.success;
	
		ShowRankPopup();
	}
	#endregion

	#region Ranking Popup
	/// <summary>
	/// Marks the attempt first, then sends only when ladder_limittime is above 0, the grade is at
	/// least 1, and the parts after the last ':' of the last-week key and the reward rank name
	/// differ or either string is empty. Example: "a:12" against "b:12" sends nothing. Returns true
	/// only when a request was sent.
	/// </summary>
	private bool SendRankRewardLadder()
	{
		_rankRewardLadderSended = true;
		var lastWeek = GameGlobal.Instance().lastSeasonRankRecord.lastWeekKeyName_Ladder.Trim();
		var reward = Utility.ByteToString(GameGlobal.Instance().gameRecordInfo.ladder_reward_rankname).Trim();
		if (GameGlobal.Instance().gameRecordInfo.ladder_limittime <= 0) return false;
		if (GameGlobal.Instance().gameRecordInfo.ladder_reward_grade < 1) return false;
		var s1 = lastWeek.Split(':');
		var s2 = reward.Split(':');
		if (string.IsNullOrEmpty(lastWeek) == false && string.IsNullOrEmpty(reward) == false && s1[s1.Length - 1] == s2[s2.Length - 1]) return false;

		NetworkProcess.Instance().Send_CG_USE_RANK_REWARD_LADDER();
		return true;
	}

	/// <summary>
	/// Sends when the reward rank name is non-empty and differs from the whole last-week key;
	/// unlike the ladder check, it compares full strings. ShowRankPopup ignores the result.
	/// </summary>
	private bool SendRankRewardAsset()
	{
		var lastWeek = GameGlobal.Instance().lastSeasonRankRecord.lastWeekKeyName_Asset.Trim();
		var reward = Utility.ByteToString(GameGlobal.Instance().gameRecordInfo.asset_reward_rankname).Trim();
		if (string.IsNullOrEmpty(reward))
		{
			return false;
		}

		if(lastWeek == reward)
		{
			return false;
		}

		NetworkProcess.Instance().Send_CG_USE_RANK_REWARD_ASSET();
		return true;
	}

	/// <summary>
	/// If a ladder request goes out, this returns at once and runs again when
	/// OnReceive_CG_USE_RANK_REWARD_LADDER fires. Otherwise it sends the asset reward check and
	/// shows the last-season popup after a successful ladder reward, the season-open popup when the
	/// current week rank name differs from the stored one, or else the plain rank popup.
	/// </summary>
	public void ShowRankPopup()
	{
		if (_rankRewardLadderSended == false)
		{
			if (SendRankRewardLadder()) return;
		}

		SendRankRewardAsset();

		if (_rankRewardLadderReceiveSuccess)
		{
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.LAST_SEASON_RANKING
			});
			_rankRewardLadderReceiveSuccess = false;
		}
		else
		{
			string weekRankName = Utility.ByteToString(GameGlobal.Instance().gameRecordInfo.weekRankName);

			if(weekRankName != PlayerPrefs.GetString(PlayerPrefsKey.SEASON_OPEN_SHOW_WEEK_RANK_NAME, string.Empty))
			{
				PopupManager.ShowPopupEx(new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.SEASON_OPEN
				});
			}
			else
			{
				PopupManager.ShowPopupEx(new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.RANK
				});
			}
		}
	}
	#endregion

	#region Button CallBack
	void OnButton_btn_minigame(GameObject btnObj)
	{
		NetworkProcess.Instance().Send_CG_MINIGAME_SCORE();
	}

	void OnButton_btn_minigame_off(GameObject btnObj)
	{
	}

	void OnButton_btn_game_start(GameObject btnObj)
	{
		SoundManager.instance.Play(new SoundInfo(){ soundName = "Sound/Voice_Lobby_RoomTouch", isBGM = false});

		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHANNEL);
	}

	void OnButton_btn_shop(GameObject btnObj)
	{
		SoundManager.instance.Play(new SoundInfo(){ soundName = "Sound/Voice_Lobby_ShopTouch", isBGM = false});

		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SHOP);
	}

	void OnButton_btn_inventory(GameObject btnObj)
	{
		PopupManager.Instance.ShowPopup(new PopupInfo(){ popupType = PopupManager.POPUPTYPE.LOBBY_INVENTORY });

	}

	/// <summary>
	/// Opens nothing directly; the popup appears only after the record-info reply reaches
	/// OnReceive_GC_UPDATE_GAME_RECORD_INFO.
	/// </summary>
	void OnButton_btn_ranking(GameObject btnObj)
	{
		NetworkProcess.Instance().Send_CG_UPDATE_GAME_RECORD_INFO();
	}

	/// <summary>
	/// The level locks for both guild scenes are checked first, and either one stops the click. A
	/// joined user whose guild info has not arrived gets an error toast instead of a scene change.
	/// </summary>
	void OnButton_btn_guild(GameObject btnObj)
	{		
		if(util.ProcessIsUserLevelLocked(GameGlobal.SCENE.SCENE_GUILD_AGIT) || util.ProcessIsUserLevelLocked(GameGlobal.SCENE.SCENE_GUILD_CREATE))
		{
			return;
		}
		if(GuildManager.instance.IsGuildJoin())
		{
			if (null == GuildManager.instance._ownerGuildInfo)
			{
				PopupManager.ShowToastID("error_guild_info_null");
			}
			else
			{
				GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GUILD_AGIT);
			}
		}
		else
		{
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GUILD_CREATE);
		}
	}

	/// <summary>
	/// During an app store review build outside the editor, this opens the review tab of the wallet
	/// mall. Otherwise it sends a tracker log with fixed arguments and opens the banner mall popup
	/// with gameLogEnter 100, the same value passed third to the log call.
	/// </summary>
	void OnButton_btn_banner_mall(GameObject go)
	{
        if(util.IsAppleReview() && !Application.isEditor)
        {
            PopupManager.ShowPopupEx(new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.WALLET_MALL,
                arg = POPUP_shop_popup_wallet_mall.TAB_TYPE.REVIEW
            });
        }
        else
        {
            WebNetworkMgr.instance.SendPostDradevoTrackerGameLog
	            (
	                2000,
	                "none",
	                100,
	                -1,
	                "none"
	            );
            PopupManager.Instance.ShowPopup(new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.BANNER_MALL,
                gameLogEnter = 100,
            });
        }
	}

	/// <summary>
	/// Opens the promotion character shop only while the promotion show time check passes.
	/// </summary>
	void OnButton_btn_ppl_character(GameObject go)
	{
		if(!WebDataManager.instance.IsPromotionCharacterShowTime())
		{
			return;
		}

		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_PROMOTION_CHARACTER_SHOP);
	}
	#endregion
}
