/*
 * Drives the guild info panel: it binds its widgets and click handlers once, blanks the display,
 * then fills in guild data when the owner-guild-info request completes. The attendance stamp area
 * shows one of three buttons (attend, claim reward, countdown), chosen by comparing the player's
 * stamp_time with today's day boundary; a coroutine updates the countdown every second. Button
 * handlers send guild requests through GuildManager, and their callbacks call RefreshStampBtn or
 * Refresh again. Each callback first checks whether this component has been destroyed. Initialize
 * must run before Refresh or any handler, because InitComponent is what resolves every widget
 * reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Define;
using GodLib;
using static UIDefine;

/// <summary>
/// Guild overview tab owned by a GUIguild, which supplies the popups and member tab that the
/// handlers call into.
/// </summary>
public class GUIGuildInfo : MonoBehaviour
{
	GUIguild _guiGuild = null;

	BtnTab _btnTabNotice = new BtnTab();
	BtnTab _btnTabAbout = new BtnTab();

	UITexture _texGuildFlag = null;
	UILabel _lblGuildName = null;
	UILabel _lblGuildMasterNick = null;
	UILabel _lblGuildMemberCount = null;
	UILabel _lblGuildAbout = null;
	UILabel _lblGuildNotice = null;

	UILabel _lblStampRewardRemainTime = null;
	UILabel _lblStampRewardBaloon = null;

	UITexture _texGuildRankGradeIco = null;
	UILabel _lblGuildRank = null;
	UILabel _lblGuildRankPoint = null;

	GameObject _goBtnTime = null;
	GameObject _goBtnAttend = null;
	GameObject _goBtnReward = null;

	GameObject _goBtnSetting = null;
	GameObject _goBtnAboutWrite = null;
	GameObject _goBtnNoticeWrite = null;
	GameObject _goBtnStampRemainTime = null; // 보상시간
	GameObject _goBtnStampAttend = null; // 길드출첵
	GameObject _goBtnStampReward = null; // 보상

	GUIGuildInfoUserDetailInfo _guiUserDetailInfo = null;

	GameObject _goJoinRankInfo = null;
	GameObject _goNoJoinRankInfo = null;

	/// <summary>
	/// Guards InitComponent so lookups, the added detail component and the listener bindings happen
	/// only once, even when Initialize is called again.
	/// </summary>
	bool _initialized = false;

	#region 컴포넌트, 초기화
	/// <summary>
	/// Resolves child widgets by hierarchy path and wires the click handlers; a path that does not
	/// match the prefab leaves a null reference, and that fails on first use.
	/// </summary>
	void InitComponent()
	{
		_btnTabNotice.Init(util.Find(gameObject, "btn_tab_notice"));
		_btnTabAbout.Init(util.Find(gameObject, "btn_tab_about"));

		_texGuildFlag = util.GetComponent<UITexture>(gameObject, "guild_title/national_flag/flag");
		_lblGuildName = util.GetComponent<UILabel>(gameObject, "guild_title/Label");
		_lblGuildName.UseArial = true;

		_lblGuildMasterNick = util.GetComponent<UILabel>(gameObject, "guild_master/master/name");
		_lblGuildMasterNick.UseArial = true;
		_lblGuildMemberCount = util.GetComponent<UILabel>(gameObject, "guild_master/member/name");

		_lblGuildAbout = util.GetComponent<UILabel>(gameObject, "btn_tab_about/on/board/Label");
		_lblGuildAbout.UseArial = true;
		_lblGuildNotice = util.GetComponent<UILabel>(gameObject, "btn_tab_notice/on/board/Label");
		_lblGuildNotice.UseArial = true;

		_lblStampRewardRemainTime = util.GetComponent<UILabel>(gameObject, "btn_time/Label");
		_lblStampRewardBaloon = util.GetComponent<UILabel>(gameObject, "btn_reward/tip/Label");

		_texGuildRankGradeIco = util.GetComponent<UITexture>(gameObject, "rank/join/medal/Texture");
		_lblGuildRank = util.GetComponent<UILabel>(gameObject, "rank/join/label_rank");
		_lblGuildRankPoint = util.GetComponent<UILabel>(gameObject, "rank/join/label_point");

		_goBtnTime		= util.Find(gameObject, "btn_time");
		_goBtnAttend	= util.Find(gameObject, "btn_attend");
		_goBtnReward	= util.Find(gameObject, "btn_reward");

		// Attend is the default stamp button until RefreshStampBtn decides otherwise.
		_goBtnTime.SetActive(false);	
		_goBtnAttend.SetActive(true);	
		_goBtnReward.SetActive(false);

		_goBtnSetting = util.Find(gameObject, "guild_title/btn_setting");
		_goBtnAboutWrite = util.Find(gameObject, "btn_tab_about/btn_modify");
		_goBtnNoticeWrite = util.Find(gameObject, "btn_tab_notice/btn_modify");
		// These are the same three objects as _goBtnTime, _goBtnAttend and _goBtnReward, looked up
		// again under the names the stamp logic uses.
		_goBtnStampAttend = util.Find(gameObject, "btn_attend");
		_goBtnStampRemainTime = util.Find(gameObject, "btn_time");
		_goBtnStampReward = util.Find(gameObject, "btn_reward");

		_goJoinRankInfo = util.Find(gameObject, "rank/join");
		_goNoJoinRankInfo = util.Find(gameObject, "rank/no_join");

		// AddComponent adds a new component each time it runs, so this relies on the _initialized
		// guard to keep a single detail view.
		_guiUserDetailInfo = util.Find(gameObject, "user_detail_info").AddComponent<GUIGuildInfoUserDetailInfo>();

		UIEventListener.Get(_btnTabAbout._Go).onClick = OnButton_btn_about;
		UIEventListener.Get(_btnTabNotice._Go).onClick = OnButton_btn_notice;

		UIEventListener.Get(_goBtnSetting).onClick = OnButton_btn_setting;
		UIEventListener.Get(_goBtnAboutWrite).onClick = OnButton_btn_about_write;
		UIEventListener.Get(_goBtnNoticeWrite).onClick = OnButton_btn_notice_write;
		UIEventListener.Get(util.Find(gameObject, "btn_out")).onClick = OnButton_btn_out;

		UIEventListener.Get(_goBtnStampAttend).onClick = OnButton_btn_stamp_attned;
		UIEventListener.Get(_goBtnStampRemainTime).onClick = OnButton_btn_stamp_remaintime;
		UIEventListener.Get(_goBtnStampReward).onClick = OnButton_btn_stamp_reward;

		// Each stamp button has its own child info button, and all three open the same
		// reward-table popup.
		UIEventListener.Get(util.Find(_goBtnStampAttend, "btn_info")).onClick   = OnButton_btn_stamp_info;
		UIEventListener.Get(util.Find(_goBtnStampRemainTime, "btn_info")).onClick = OnButton_btn_stamp_info;
		UIEventListener.Get(util.Find(_goBtnStampReward, "btn_info")).onClick     = OnButton_btn_stamp_info;

		UIEventListener.Get(util.Find(gameObject, "guild_title/national_flag")).onClick = OnButton_btn_national_flag;
		UIEventListener.Get(util.Find(gameObject, "rank/btn_rank")).onClick = OnButton_btn_rank;
		UIEventListener.Get(util.Find(gameObject, "rank/btn_reward")).onClick = OnButton_btn_reward;

	}
	#endregion

	#region 초기화
	/// <summary>
	/// The parent reference is updated on every call, but component setup happens only the first
	/// time; the notice tab is selected and the panel starts blank until Refresh delivers data.
	/// </summary>
	public void Initialize(GUIguild guiGuild)
	{
		_guiGuild = guiGuild;

		if( _initialized == false)
		{
			InitComponent();
			_initialized = true;
		}

		_btnTabNotice.SetOn(true);
		_btnTabAbout.SetOn(false);

		_guiUserDetailInfo.Initialize();
		_guiUserDetailInfo.gameObject.SetActive(false);

		RefreshStampBtn();

		// Hides the master-only buttons and clears old guild text so nothing stale shows before
		// the next owner-info response.
		SetEmpty();
	}

	public void ShowUserDetailInfo(long seq)
	{
		_guiUserDetailInfo.Show(seq);
	}

	public void OnFinishGetUserDetailInfo(P_GC_USER_DETAIL_INFO p)
	{
		_guiUserDetailInfo.OnFinishGetUserDetailInfo(p);
	}

	#endregion

	#region
	/// <summary>
	/// Leaves the rank-panel join and no-join toggles as they are; only labels, textures and the
	/// management buttons are reset.
	/// </summary>
	void SetEmpty()
	{
		_texGuildFlag.mainTexture = null;
		_lblGuildName.text = string.Empty;
		_lblGuildMasterNick.text = string.Empty;
		_lblGuildMemberCount.text = string.Empty;
		_lblGuildAbout.text = string.Empty;
		_lblGuildNotice.text = string.Empty;
		_lblGuildRank.text = string.Empty;
		_lblGuildRankPoint.text = string.Empty;
		_texGuildRankGradeIco.mainTexture = null;

		_goBtnSetting.SetActive(false);
		_goBtnNoticeWrite.SetActive(false);
		_goBtnAboutWrite.SetActive(false);
	}


	/// <summary>
	/// Builds the reward-tip text from today's attendance count and the matching reward tier.
	/// </summary>
	void SetStampBollon()
	{
		GuildStampInfo stampInfo = GuildManager.instance._guildStampInfo;
		if( stampInfo == null)
		{
			_lblStampRewardBaloon.text = string.Empty;
			return;
		}

		// 길드에 출첵한 유저 수에 따른 보상정보를 찾는다.
		GUILD_STAMP_INFO guildStampInfo = null;
		// Scans the tier list from the end and takes the first entry whose memberCount is at most
		// the count. With tiers 5, 10, 20 and a count of 12, index 2 fails (12 < 20) and index 1
		// matches, giving the 10 tier.
		for( int i = DataManager.instance._guildStampInfoList.Count-1; i >= 0; i-- )
		{
			GUILD_STAMP_INFO temp = DataManager.instance._guildStampInfoList[i];
			if( stampInfo.count >= temp.memberCount)
			{
				guildStampInfo = temp;
				break;
			}
		}

		// When no tier matches, the label keeps whatever text it had before.
		if( guildStampInfo == null)
			return;

		// 유저수에 따른 기간토탈 보상 골드
		REWARD_ITEM_INFO reward_info = guildStampInfo.rewardItemInfo;
		string rewardStr = StringManager.Instance().GetItemCountString((ITEM_TYPE)reward_info.reward_ItemType, reward_info.reward_iteminfo_value, reward_info.reward_iteminfoID);
		_lblStampRewardBaloon.text = StringManager.Instance().GetSpecialString("GUILD_STAMP_REWARD_DESC3", stampInfo.count, rewardStr);

	}

	/// <summary>
	/// Picks which stamp button to show; without the player's guild user record, only the attend
	/// button stays visible.
	/// </summary>
	public void RefreshStampBtn()
	{
		_goBtnStampAttend.SetActive(true);
		_goBtnStampRemainTime.SetActive(false);
		_goBtnStampReward.SetActive(false);

		GuildUserInfo userInfo = GuildManager.instance.GetGuildUserInfo(GameGlobal.Instance()._account_Seq);
		if( userInfo == null)
			return;

		long currentDayTime = TimeManager.NowDayTime();
		// The start of yesterday, 86,400 seconds before the start of today.
		long yesterDayTime = currentDayTime - 60 * 60 * 24;

		_goBtnStampAttend.SetActive(false);
		// A stamp_time in [yesterday, today) means the player attended yesterday and can now
		// claim. For example, with today starting at 1,000,000 the window is [913,600, 1,000,000).
		if( yesterDayTime <= userInfo.stamp_time && userInfo.stamp_time < currentDayTime)
		{	// 보상받을수 있음
			_goBtnStampReward.SetActive(true);
			
			// 현재보상 정보를 갱신한다. 출석직후 받아온 정보가 없을수 있으니..
			SetStampBollon();
			// Stamp info may not have arrived yet right after attending, so it is requested here
			// and the tip is drawn again once the request succeeds.
			if( GuildManager.instance._guildStampInfo == null)
			{
				GuildManager.instance.SendGuildStampInfo(delegate(bool success) {
					if( this == null)	return;
					if( gameObject == null)	return;
					if( !success)		return;

					SetStampBollon();
				});
			}

		}
		else
		if( userInfo.stamp_time < currentDayTime)
		{	// 출석 가능
			_goBtnStampAttend.SetActive(true);
		}
		else
		{
			// 남은시간 표시
			_goBtnStampRemainTime.SetActive(true);

			// Stopping first keeps a single countdown running. The name-based overloads are
			// paired, so StopCoroutine can find the coroutine that StartCoroutine started.
			StopCoroutine("CoRemainTime");
			StartCoroutine("CoRemainTime");
		}
	}
	/// <summary>
	/// Counts down to the next day boundary. The target is fixed when the coroutine starts, and the
	/// current UTC time is read again on each tick.
	/// </summary>
	IEnumerator CoRemainTime()
	{
		// 내일 0시 시간
		long tomorrowTime = TimeManager.NowDayTime() + 60*60*24;
		long remainedTime = 0;
		while( true)
		{
			remainedTime = tomorrowTime - TimeManager.GetCurrntUTCTime();
			if( remainedTime <= 0)
			{	// 시간 다됨. 
				// At zero, the buttons are chosen again and the countdown ends; otherwise the
				// label updates once per second.
				RefreshStampBtn();
				yield break;
			}

			// 시간 표시
			_lblStampRewardRemainTime.text = StringManager.Instance().TimeToStrHMS(remainedTime);

			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// Requests the owner's guild info; the display is filled in by OnFinishSendOwnerGuildInfo when
	/// it returns.
	/// </summary>
	public void Refresh()
	{
		GuildManager.instance.SendOwnerGuildInfo(OnFinishSendOwnerGuildInfo, true);
	}

	/// <summary>
	/// Claims the weekly guild rank reward only when all of these hold: the rank data exists, it is
	/// reward time, the guild's week rank name equals both the current period's name and the
	/// owner's, and the owner's reward_rankname does not already equal it.
	/// </summary>
	void SendGuidRankReward()
	{
		// 보상 GET 할 수 있나?
		if( GuildManager.instance._guildRankInfo == null)		return;
		if( GuildManager.instance._guildRankInfo._weekRankInfo == null)		return;
		if( GuildManager.instance._ownerGuildInfo == null)		return;
		if( GuildManager.instance._ownerInfo == null)			return;

		string currentRankName = GuildManager.instance._guildRankInfo._weekRankInfo.curRankName;
		string guildRankName = GuildManager.instance._ownerGuildInfo.week_rankname;
		string ownerRankName = GuildManager.instance._ownerInfo.week_rankname;
		string ownerRewardRankName = GuildManager.instance._ownerInfo.reward_rankname;

		if( !GuildManager.instance.IsGuildRewardTime())	return;
		if( string.IsNullOrEmpty(currentRankName))	return;
		if( string.IsNullOrEmpty(guildRankName))	return;
		if( string.IsNullOrEmpty(ownerRankName))	return;
		if( guildRankName != currentRankName)		return;
		if( guildRankName != ownerRankName)			return;
		if( guildRankName == ownerRewardRankName)	return;


		NetworkProcess.Instance().Send_CG_USE_RANK_REWARD_GUILD(guildRankName);
	}

	/// <summary>
	/// A destroyed Unity object compares equal to null, so the first two checks drop responses that
	/// arrive after the panel is gone.
	/// </summary>
	void OnFinishSendOwnerGuildInfo()
	{
		if( this == null)	return;
		if( gameObject == null) return;

		GuildInfo info = GuildManager.instance._ownerGuildInfo;
		if( info == null)
		{
			SetEmpty();
			return;
		}

		// The reward claim is checked on every successful refresh, before the fields are drawn.
		SendGuidRankReward();

		// Every grade except a plain user can open settings and edit the about and notice text.
		Define.GUILD_USER_GRADE grade = GuildManager.instance.GetOwnerGrade();
		_goBtnSetting.SetActive(  grade != GUILD_USER_GRADE.GUILD_USER_USER);
		_goBtnAboutWrite.SetActive(  grade != GUILD_USER_GRADE.GUILD_USER_USER);
		_goBtnNoticeWrite.SetActive(  grade != GUILD_USER_GRADE.GUILD_USER_USER);

		util.SetNationalFlag(_texGuildFlag, info.mcc);
		_lblGuildName.text	= info.guildname;
		_lblGuildMasterNick.text = info.nickname;
		// NGUI color tags colour the current count separately from the maximum, for example
		// "[ffde47]12[-] [f3edcb]/ 30[-]".
		_lblGuildMemberCount.text = string.Format("[ffde47]{0}[-] [f3edcb]/ {1}[-]", info.user_count_cur, info.user_count_max);

		_lblGuildAbout.text = info.about;
		_lblGuildNotice.text = info.notice;

		GUILD_RANK_GRADE rankGrade = info.GetRankGrade();
		string rankStr = StringManager.GetOrdinalNumber(info.rank);
		// An unranked guild (grade NONE) shows "-" for both rank and points.
		_lblGuildRank.text = (rankGrade == GUILD_RANK_GRADE.NONE ? "-" : StringManager.Instance().GetSpecialString("r_RankStringIndex2", rankStr));
		_lblGuildRankPoint.text = (rankGrade == GUILD_RANK_GRADE.NONE ? "-" : StringManager.Instance().GetStringFromMoney(info.week_rankpoint));
		util.SetGuildRankIco(_texGuildRankGradeIco, rankGrade);


		long currentTime = TimeManager.GetCurrntUTCTime();
		GuildWeekRankInfo weekRankInfo = GuildManager.instance._guildRankInfo._weekRankInfo;
		// During the current week, a guild with zero or fewer points gets the no-join panel;
		// outside that window, or with points, the join panel shows.
		if( weekRankInfo.thisWeekStartTime <= currentTime && currentTime < weekRankInfo.thisWeekEndTime && info.week_rankpoint <= 0)
		{
			_goNoJoinRankInfo.SetActive(true);
			_goJoinRankInfo.SetActive(false);
		}
		else
		{
			_goNoJoinRankInfo.SetActive(false);
			_goJoinRankInfo.SetActive(true);
		}
	}
	#endregion

	#region 나가기
	void SendLeave()
	{
		NetworkProcess.Instance().Send_CG_LEAVE_GUILD();
	}

	void SendDelete()
	{
		NetworkProcess.Instance().Send_CG_DELETE_GUILD();
	}

	/// <summary>
	/// Chooses between leaving and disbanding, then asks for confirmation; nothing is sent until OK
	/// is pressed.
	/// </summary>
	void ProcessLeave()
	{
		if( GuildManager.instance._ownerGuildInfo == null)
			return;

		string guildName = GuildManager.instance._ownerGuildInfo.guildname;
		string msg = string.Empty;
		System.Action cbOk = null;
		if( GuildManager.instance.GetOwnerGrade() == GUILD_USER_GRADE.GUILD_USER_MASTER)
		{	// 마스터
			// The member list includes the master, so a count above 1 means other members remain
			// and the master may not leave.
			if( GuildManager.instance._lstGuildUserInfo.Count > 1)
			{	// 사람이 남아있으면 안됨.
				msg = StringManager.Instance().GetString("GUILD_LEAVE_MASTER_LIMIT");
				PopupManager.ShowPopupEx(new PopupInfo(){
					popupType = PopupManager.POPUPTYPE.OK,
					message = msg,
				});
				return;
			}

			// 본인만 남았으니 길드폭파
			msg = StringManager.Instance().GetSpecialString("GUILD_MANAGE_DELETE_MSG", guildName);
			cbOk = SendDelete;

		}
		else
		{	// 마스터 아님.
			msg = StringManager.Instance().GetSpecialString("GUILD_LEAVE_MSG", guildName);
			cbOk = SendLeave;
		}


		PopupManager.ShowPopupEx(new PopupInfo(){
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = msg,
			okAction = cbOk,
		});
	}

	#endregion

	#region 버튼
	/// <summary>
	/// The tabs are mutually exclusive; each handler turns one on and the other off.
	/// </summary>
	void OnButton_btn_about(GameObject go)
	{
		_btnTabAbout.SetOn(true);
		_btnTabNotice.SetOn(false);
	}
	void OnButton_btn_notice(GameObject go)
	{
		_btnTabAbout.SetOn(false);
		_btnTabNotice.SetOn(true);
	}
	void OnButton_btn_setting(GameObject go)
	{
		_guiGuild._guiPopupManage.Initialize(_guiGuild);
	}

	void OnButton_btn_about_write(GameObject go)
	{
		_guiGuild._guiPopupWrite.Initialize( GUIguild_popup_write.TYPE.ABOUT, Refresh);
	}
	void OnButton_btn_notice_write(GameObject go)
	{
		_guiGuild._guiPopupWrite.Initialize( GUIguild_popup_write.TYPE.NOTICE, Refresh);
	}


	// 탈퇴
	void OnButton_btn_out(GameObject go)
	{
		ProcessLeave();
	}

	// 스템프 출첵
	void OnButton_btn_stamp_attned(GameObject go)
	{
		GuildManager.instance.SendGuildStamp(delegate(bool success) {
			if( this == null)	return;
			if( gameObject == null)	return;
			if( success == false)	return;

			// 길드 유저목록 정보 받아온다 - 목록에서 오늘 출첵 했는지 쓰는 부분이 있음.
			GuildManager.instance.SendGuildUserInfoList(delegate(bool s) {
				if( this == null)	return;
				if( gameObject == null)	return;
				if( s == false)		return;

				// 멤버탭 갱신
				_guiGuild._guiGuildMember.RefreshGuildMember();

				RefreshStampBtn();

				// 완료 메시지
				string msg = StringManager.Instance().GetSpecialString("GUILD_STAMP_COMPLETE",  _lblStampRewardRemainTime.text);
				PopupManager.ShowToast( msg);

			}, true);

		});
	}

	// 스템프 남은시간
	void OnButton_btn_stamp_remaintime(GameObject go)
	{
		PopupManager.ShowToastID("GUILD_STAMP_REWARD_IMPOSSIBLE");
	}

	/// <summary>
	/// Claims the stamp reward, refreshes the owner's currencies, and reloads the member list.
	/// </summary>
	void OnButton_btn_stamp_reward(GameObject go)
	{
		GuildManager.instance.SendGuildStampReward(delegate(bool success) {
			if( this == null)	return;
			if( gameObject == null)	return;
			if( success == false)	return;

			// 팝업
			PopupManager.ShowToastID("GUILD_STAMP_REWARD_SUCCESS");

			// 헤븐/다이아 갱신 
			GuildManager.instance.SendOwnerInfo(null, false);

			// 길드 유저목록 정보 받아온다 - 목록에서 오늘 출첵 했는지 쓰는 부분이 있음.
			GuildManager.instance.SendGuildUserInfoList(delegate(bool s) {
				if( this == null)	return;
				if( gameObject == null)	return;
				if( s == false)		return;

				// 멤버탭 갱신
				_guiGuild._guiGuildMember.RefreshGuildMember();
				RefreshStampBtn();
				return;
			}, true);

			// Redraws the buttons immediately, and again in the inner callback once the user list
			// arrives.
			RefreshStampBtn();
			
		});

	}

	// 스템프 보상 정보
	void OnButton_btn_stamp_info(GameObject go)
	{
		PopupManager.ShowPopupEx( new PopupInfo{popupType = PopupManager.POPUPTYPE.GUILD_STAMP_REWARD});
	}

	/// <summary>
	/// Only non-user grades may change the flag; the popup reports the chosen mcc, which is sent,
	/// and the panel refreshes on success.
	/// </summary>
	void OnButton_btn_national_flag(GameObject go)
	{
		GUILD_USER_GRADE ownerGrade = GuildManager.instance.GetOwnerGrade();
		if( ownerGrade == GUILD_USER_GRADE.GUILD_USER_USER)
			return;

		PopupInfo pi = new PopupInfo();
		pi.popupType = PopupManager.POPUPTYPE.NATIONAL_FLAG_SETTING;

		GameObject popup = PopupManager.ShowPopupEx(pi);
		POPUP_lobby_popup_national_flag_setting popupSetting = popup.GetComponent<POPUP_lobby_popup_national_flag_setting>();
		if( popupSetting != null)
		{
			popupSetting.SetGuildType(delegate(int mcc){
				if( this == null)	return;
				if( gameObject == null)	return;

				GuildManager.instance.SendGuildChangeFlag(delegate(bool s){
					if( !s)	return;
					Refresh();
				},mcc);
			});
		}
	}

	void OnButton_btn_rank(GameObject go)
	{
		PopupManager.ShowPopupEx( new PopupInfo{popupType = PopupManager.POPUPTYPE.GUILD_RANKING});
	}


	void OnButton_btn_reward(GameObject go)
	{
		PopupManager.ShowPopupEx( new PopupInfo{popupType = PopupManager.POPUPTYPE.GUILD_RANKING_REWARD});
	}
	#endregion
}
