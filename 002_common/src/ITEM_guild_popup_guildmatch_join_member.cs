/*
 * Renders one guild member's row in the guild match entry popup and lets the viewer change that
 * member's participation. Init stores the member data and callback, then InitComponent picks the
 * "list_my" or "list_member" layout from the viewer's hired state, the viewer's grade and the
 * row's grade, and fills icons, picture, level, name and last-login text under the chosen root.
 * Only some branches wire a live toggle; the others draw a disabled toggle from the stored flag. A
 * click runs OnButton_AttendSetting, which checks capacity or asks for confirmation, then
 * CoChangeGuildMatchParticipation sends the request while _waitChange blocks repeat clicks.
 */
using System;
using System.Collections;
using UnityEngine;

public class ITEM_guild_popup_guildmatch_join_member : MonoBehaviour
{
	/// <summary>
	/// 정보
	/// </summary>
	GuildUserInfo _guildUserInfo;
	/// <summary>
	/// 출전 토글
	/// </summary>
	UIToggle _uiToggleAttend;
	/// <summary>
	/// 출전On 표시
	/// </summary>
	GameObject _goAttendOnOff;
	/// <summary>
	/// 출전 콜백
	/// </summary>
	Action<long, bool> _changeParticipation;

	/// <summary>
	/// True while a participation request is in flight; OnButton_AttendSetting ignores clicks until
	/// the response callback clears it.
	/// </summary>
	bool _waitChange = false;

	/// <summary>
	/// changeParticipation may be null, in which case a successful change is not reported to the
	/// caller.
	/// </summary>
	public void Init(GuildUserInfo guildUserInfo, Action<long,bool> changeParticipation = null)
	{
		_guildUserInfo = guildUserInfo;
		_changeParticipation = changeParticipation;

		InitComponent();
	}

	/// <summary>
	/// 초기화 (1회)
	/// </summary>
	void InitComponent()
	{
		GameObject listMyGo = util.Find ( gameObject , "list_my" , false );
		GameObject listMemberGo = util.Find ( gameObject , "list_member" , false );

		// Both layouts start hidden so only the one chosen by the branches below becomes visible.
		listMyGo.SetActive(false);
		listMemberGo.SetActive(false);

		var listMemberGoBG = util.Find ( listMemberGo , "list_bg/my_info" , false );
		if (listMemberGoBG != null)
		{
			listMemberGoBG.SetActive ( false );
		}

		var listMyGoBG = util.Find ( listMyGo , "list_bg/my_info" , false );
		if (listMyGoBG != null)
		{
			listMyGoBG.SetActive ( false );
		}

		bool isMyInfo = (_guildUserInfo.account_seq == GameGlobal.Instance().OwnerInfo.accountSeq);
		bool isAttendGuildMatch = _guildUserInfo.participate_guild_game;
		bool isGuildMaster = (_guildUserInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_MASTER);
		bool isGuildViceMaster = (_guildUserInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_ADMIN);

		// Each branch below sets root, and the shared fill at the end of the method writes into
		// whichever layout root points to.
		GameObject root = listMemberGo;
		// 용병일때 토글 제어 불가
		if (GameGlobal.Instance().IsGuildHired())
		{
			// A hired viewer always gets the member layout with a read-only toggle showing the
			// stored participation flag.
			root = listMemberGo;
			root.SetActive( true );

			var listMemberGoInfo = util.Find(listMemberGo, "list_bg/my_info", false);
			if ( listMemberGoInfo != null )
			{
				listMemberGoInfo.SetActive ( false );
			}

			SetGuildMatchAttendControlUI(root, false);
			AttendSettingToggle(util.Find(root, "entry_setting/btn_setting_disabe", false), isAttendGuildMatch);
		}
		else if(GuildManager.instance._ownerInfo.grade != Define.GUILD_USER_GRADE.GUILD_USER_USER)
		{
			// Viewer's grade is above ordinary member: master and admin rows use the member
			// layout, the viewer's own row uses list_my, and all others use the member layout.
			if (isGuildMaster || isGuildViceMaster)
			{
				root = listMemberGo;
				listMemberGo.SetActive(true);
			}
			else if (isMyInfo) 
			{
				root = listMyGo;
				listMyGo.SetActive(true);
			}
			else 
			{
				root = listMemberGo;
				listMemberGo.SetActive(true);
			}

			// 예외:길드원용병 도전권 보유
			if ( _guildUserInfo.grade != Define.GUILD_USER_GRADE.GUILD_USER_MERCENARY)
			{
				// Non-mercenary rows get a live toggle here, so this viewer can change other
				// members' participation, not only their own.
				SetGuildMatchAttendControlUI(root, true);

				_uiToggleAttend = util.GetComponent<UIToggle>(root, "entry_setting/btn_setting", false);
				_uiToggleAttend.value = isAttendGuildMatch;
				_goAttendOnOff = util.Find(root, "entry_setting/btn_setting/on", false);

				// Assignment replaces any handler already set on the toggle object rather than
				// adding a second one.
				UIEventListener.Get(_uiToggleAttend.gameObject).onClick = OnButton_AttendSetting;
				// Draws the knob and the "on" marker from the value set just above.
				AttendSettingToggle();
			}
			// 용병
			else
			{
				SetGuildMatchAttendControlUI(root, false);

				var rootGoInfo = util.Find ( root , "list_bg/my_info" , false );
				if ( rootGoInfo != null )
				{
					// On mercenary rows the my_info highlight is shown only on the viewer's own
					// row.
					rootGoInfo.SetActive ( isMyInfo );
				}

				AttendSettingToggle(util.Find(root, "entry_setting/btn_setting_disabe", false), isAttendGuildMatch);
			}
		}
		else if(isMyInfo)
		{
			// An ordinary member can change only their own row, shown with the list_my layout.
			root = listMyGo;
			listMyGo.SetActive(true);

			SetGuildMatchAttendControlUI(root, true);

			_uiToggleAttend = util.GetComponent<UIToggle>(listMyGo, "entry_setting/btn_setting", false);
			_uiToggleAttend.value = isAttendGuildMatch;
			_goAttendOnOff = util.Find(listMyGo, "entry_setting/btn_setting/on", false);

			UIEventListener.Get(_uiToggleAttend.gameObject).onClick = OnButton_AttendSetting;
			AttendSettingToggle();
		}
		else
		{
			// An ordinary member viewing someone else's row gets a read-only toggle.
			root = listMemberGo;
			listMemberGo.SetActive(true);

			SetGuildMatchAttendControlUI(root, false);

			var listListMemberGoInfo = util.Find ( listMemberGo , "list_bg/my_info" , false );
			if (listListMemberGoInfo != null)
			{
				listListMemberGoInfo.SetActive ( false );
			}

			AttendSettingToggle(util.Find(listMemberGo, "entry_setting/btn_setting_disabe", false), isAttendGuildMatch);
		}

		// The master and admin icons follow the row's grade, not the viewer's.
		GameObject goGuildMaster = util.Find(root, "lv_name/ico_master", false);
		goGuildMaster.SetActive(isGuildMaster);

		GameObject goGuildViceMaster = util.Find(root, "lv_name/ico_admin", false);
		goGuildViceMaster.SetActive(isGuildViceMaster);		

		// 초기화
		var itemPicPrefab = util.GetComponent<PrefabInstance>(root, "PI_IMG", false);
		// The picture component is added to the prefab instance if it is not already there.
		var userPic = util.GetOrAddComponent<ITEM_UserPic>(itemPicPrefab.Instance);
		userPic.Initialize();
		userPic.Refresh(_guildUserInfo.account_seq, _guildUserInfo.mcc);

		var lblLvText = util.GetComponent<UILabel>(root, "lv_name/lv/num", false);
		lblLvText.text = DataManager.instance.ExpToUserLevel(_guildUserInfo.exp).ToString();

		var lblNameText = util.GetComponent<UILabel>(root, "lv_name/name", false);
		lblNameText.text = _guildUserInfo.nickname;
		
		var lblLastConnectedDate = util.GetComponent<UILabel>(root, "lv_name/date", false);
		if (lblLastConnectedDate != null)
		{
			// An online member shows the label_time_on object instead of the last-connected date.
			if (_guildUserInfo.IsOn())
			{
				lblLastConnectedDate.gameObject.SetActive(false);
				util.Find(root, "lv_name/label_time_on", false).SetActive(true);
			}
			else
			{
				lblLastConnectedDate.gameObject.SetActive(true);
				util.Find(root, "lv_name/label_time_on", false).SetActive(false);

				// Time since last login, clamped at 0 so a login_time ahead of the current UTC
				// time never produces a negative value.
				long loignEpoch = TimeManager.GetCurrntUTCTime() - _guildUserInfo.login_time;
				loignEpoch = Math.Max(0, loignEpoch);
				string deltaTimeStr = StringManager.Instance().TimeToStrMinBefore(loignEpoch);

				lblLastConnectedDate.text = StringManager.Instance().GetSpecialString("COMMUNITY_LAST_CONNECTED_TIME", deltaTimeStr);
			}
		}
	}

	/// <summary>
	/// Shows exactly one of the live and the disabled toggle objects; either one may be missing
	/// from a layout and is then skipped.
	/// </summary>
	void SetGuildMatchAttendControlUI(GameObject root, bool isEnableControl)
	{
		var toggleGo = util.Find ( root , "entry_setting/btn_setting" , false );
		if (toggleGo != null)
		{
			toggleGo.SetActive ( isEnableControl );
		}

		var toggleDisableGo = util.Find ( root , "entry_setting/btn_setting_disabe" , false );
		if (toggleDisableGo != null)
		{
			toggleDisableGo.SetActive ( !isEnableControl );
		}
	}

	void AttendSettingToggle()
	{
		// The knob sits at x = -16 when off and x = 19 when on (-16 + 35 * 1).
		util.Find ( _uiToggleAttend.gameObject , "btn" , false ).transform.localPosition = new Vector2(-16 + 35 * Convert.ToInt32(_uiToggleAttend.value), 0); 
		_goAttendOnOff.SetActive ( _uiToggleAttend.value );
	}

	/// <summary>
	/// Read-only variant: draws the state onto the given object instead of _uiToggleAttend, so it
	/// works in branches where no live toggle was wired.
	/// </summary>
	void AttendSettingToggle(GameObject goObj, bool attend)
	{
		util.Find(goObj, "btn", false).transform.localPosition = new Vector2(-16 + 35 * Convert.ToInt32(attend), 0);
		
		var onGo = util.Find(goObj, "on", false);
		if ( onGo != null )
		{
			onGo.SetActive ( attend );
		}
	}

	void OnButton_AttendSetting(GameObject go) 
	{
		if(_waitChange == true)
			return;
		
		// Joining counts members already participating plus all mercenaries and blocks the change
		// when that sum reaches user_count_max; for example, with a max of 30, 5 mercenaries and
		// 25 participants, 30 <= 30 shows the toast.
		if ( _guildUserInfo.participate_guild_game == false )
		{
			int attendCount = 0;
			int guildUserInfoCount = GuildManager.instance._lstGuildUserInfo.Count;
			for(int i = 0; i < guildUserInfoCount; ++i)
			{
				GuildUserInfo guildUserInfo = GuildManager.instance._lstGuildUserInfo[i];
				if(guildUserInfo.participate_guild_game)
				{
					attendCount++;
				}
			}
			
			int mercenaryUserCount = GuildManager.instance._lstGuildMercenaryUserInfo.Count;
			int userCountMax = GuildManager.instance._ownerGuildInfo.user_count_max;
			if (userCountMax <= mercenaryUserCount + attendCount)
			{
				PopupManager.ShowToastID("MAX_GUILD_MATCH_COUNT");
				return;
			}

			StartCoroutine(CoChangeGuildMatchParticipation());
		}
		else if (GuildManager.instance.IsGuildMatchDay())
		{
			// Leaving on a guild match day needs two OK confirmations before the request is sent;
			// on other days leaving goes straight through.
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				message = StringManager.Instance().GetString("WARNING_DELETE_GUILDMATCH_POINT"),
				okAction = () =>
				{
					PopupManager.ShowPopupEx(new PopupInfo()
					{
						popupType = PopupManager.POPUPTYPE.OKCANCEL,
						message = StringManager.Instance().GetString("REAL_WARNING_DELETE_GUILDMATCH_POINT"),
						okAction = () =>
						{
							StartCoroutine(CoChangeGuildMatchParticipation());
						}
					});
				}
			});
		}
		else
		{
			StartCoroutine(CoChangeGuildMatchParticipation());
		}
	}

	IEnumerator CoChangeGuildMatchParticipation()
	{
		// Set before sending so that clicks made during the request are ignored.
		_waitChange = true;

		GuildManager.instance.SendChangeToParticipateGuildGame(
			(success, result) =>
			{
				if (success)
				{
					// The new value is derived from the unchanged _guildUserInfo; this class never
					// updates _guildUserInfo itself and leaves that to the callback owner.
					if (_changeParticipation != null)
						_changeParticipation.Invoke(_guildUserInfo.account_seq, !_guildUserInfo.participate_guild_game);
				}
				else
				{
					// Failure codes map to specific toasts, and any other code shows the generic
					// failure toast.
					if (result == (int)JsonErrorCode.GUILD_USER_NOT_EXIST)
					{
						PopupManager.ShowToastID("NOT_GUILD_MEMBER");
					}
					else if (result == (int)JsonErrorCode.NO_AUTHORITY)
					{
						PopupManager.ShowToastID("DO_NOT_HAVE_AUTHORITY");
					}
					else
					{
						PopupManager.ShowToastID("FAIL_CHANGE_PARTICIPATION");
					}
				}

				// Cleared on both success and failure, which ends the wait loop below.
				_waitChange = false;
			}, 
			GameGlobal.Instance().OwnerInfo.accountSeq, 
			GameGlobal.Instance().OwnerGuildSeq, 
			_guildUserInfo.account_seq, 
			!_guildUserInfo.participate_guild_game);

		// The coroutine stays alive until the response callback clears _waitChange, and the row
		// ignores clicks until then.
		while(_waitChange)
			yield return null;
	}
}
