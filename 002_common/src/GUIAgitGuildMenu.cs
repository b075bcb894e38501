/*
 * Drives the guild hall menu: the guild match entry, the daily attendance stamp buttons, the
 * badges on widget buttons and the popups they open. Initialize binds widgets once, hides the
 * stamp buttons, fetches guild info and then owner info, and calls Refresh when both replies
 * arrive. Refresh picks one of three stamp buttons from the owner's last stamp time. It may start
 * a one-second countdown coroutine that calls RefreshStampBtn again at the day boundary. Server
 * callbacks re-check that this component is still alive before touching widgets, and several
 * actions call back into the owning GUIAgit.
 */
using System.Collections;
using UnityEngine;

public class GUIAgitGuildMenu : MonoBehaviour
{
	public class Comp
	{
		public GameObject _goBtnOpenClose;

		public GameObject _goBtnGuildMatch;

		public GameObject _goBtnStampAttend;

		public GameObject _goBtnStampReward;

		public GameObject _goBtnStampRemainTime;

		public GameObject _goBtnGuildSkin;

		public UILabel _lblStampRemainTime;

		public GameObject _goBtnWidgetGuildWidget;

		public GameObject _goBtnWidgetGuildMission;

		public GameObject _goBtnWidgetGuildEmblem;

		public GameObject _goBtnWidgetGuildShop;

		public GameObject _goBtnWidgetGuildHistory;
	}

	public GUIAgitGuildMenu.Comp _c = new GUIAgitGuildMenu.Comp();

	private bool _initComponent;

	/// <summary>
	/// The owning screen, set on each Initialize. Stamp attendance refreshes its UI, and the skin
	/// and emblem buttons read or change its state, so these handlers need Initialize to have run.
	/// </summary>
	private GUIAgit _owner;

	/// <summary>
	/// Most buttons sit under the bottom-left menu object. The guild match button is found from the
	/// root instead.
	/// </summary>
	private void InitComponent()
	{
		GameObject go = util.Find(base.gameObject, "AnchorBottomLeft/menu", false);
		this._c._goBtnGuildMatch = util.Find(base.gameObject, "AnchorBottom/btn_guild_go/btn_guild_go", false);
		this._c._goBtnOpenClose = util.Find(go, "widget_menu/btn_open_close", false);
		this._c._goBtnStampAttend = util.Find(go, "btn_guild_attendance/btn_guild_attendance_attend", false);
		this._c._goBtnStampReward = util.Find(go, "btn_guild_attendance/btn_guild_attendance_reward", false);
		this._c._goBtnStampRemainTime = util.Find(go, "btn_guild_attendance/btn_guild_attendance_remain_time", false);
		this._c._goBtnGuildSkin = util.Find(go, "btn_guild_agit_edit", false);
		this._c._lblStampRemainTime = util.GetComponent<UILabel>(go, "btn_guild_attendance/btn_guild_attendance_remain_time/lbl", false);
		this._c._goBtnWidgetGuildWidget = util.Find(go, "widget_menu/menu/menu_grid/btn_guild_guild_wars", false);
		this._c._goBtnWidgetGuildMission = util.Find(go, "widget_menu/menu/menu_grid/btn_guild_mission", false);
		this._c._goBtnWidgetGuildEmblem = util.Find(go, "widget_menu/menu/menu_grid/btn_guild_emblem", false);
		this._c._goBtnWidgetGuildShop = util.Find(go, "widget_menu/menu/menu_grid/btn_guild_shop", false);
		this._c._goBtnWidgetGuildHistory = util.Find(go, "widget_menu/menu/menu_grid/btn_guild_history", false);
		UIEventListener.Get(this._c._goBtnOpenClose).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_open_close);
		UIEventListener.Get(this._c._goBtnGuildMatch).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_guild_match);
		UIEventListener.Get(this._c._goBtnStampAttend).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_stamp_attned);
		UIEventListener.Get(this._c._goBtnStampReward).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_stamp_reward);
		UIEventListener.Get(util.Find(go, "btn_guild_attendance_info/bg", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_stamp_reward_info);
		UIEventListener.Get(this._c._goBtnStampRemainTime).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_stamp_remaintime);
		UIEventListener.Get(util.Find(go, "btn_guild_member/bg", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_member_list);
		UIEventListener.Get(util.Find(go, "btn_guild_agit_edit/btn_off", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_skin_change);
		UIEventListener.Get(this._c._goBtnWidgetGuildWidget).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_widget_guild_widget);
		UIEventListener.Get(this._c._goBtnWidgetGuildMission).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_widget_guild_mission);
		UIEventListener.Get(this._c._goBtnWidgetGuildEmblem).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_widget_guild_emblem);
		UIEventListener.Get(this._c._goBtnWidgetGuildShop).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_widget_guild_shop);
		UIEventListener.Get(this._c._goBtnWidgetGuildHistory).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_widget_guild_history);
	}

	/// <summary>
	/// The stamp buttons stay hidden until the owner data arrives. Owner info is requested only
	/// after guild info returns, and Refresh runs after both replies.
	/// </summary>
	public void Initialize(GUIAgit owner)
	{
		if (!this._initComponent)
		{
			this.InitComponent();
			this._initComponent = true;
		}
		this._owner = owner;
		this._c._goBtnStampAttend.SetActive(false);
		this._c._goBtnStampReward.SetActive(false);
		this._c._goBtnStampRemainTime.SetActive(false);
		util.SetActiveNew(this._c._goBtnStampReward, true, -1);
		GuildManager.instance.SendOwnerGuildInfo(delegate
		{
			if (util.Disconnected(this))
			{
				return;
			}
			GuildManager.instance.SendOwnerInfo(delegate(bool x)
			{
				if (util.Disconnected(this))
				{
					return;
				}
				this.Refresh();
			}, false);
		}, false);
	}

	/// <summary>
	/// Stopping coroutines first ends any running countdown before RefreshStampBtn decides whether
	/// to start a new one.
	/// </summary>
	public void Refresh()
	{
		this._c._goBtnGuildMatch.SetActive(GuildManager.instance.IsGuildMatchTime());
		base.StopAllCoroutines();
		this.RefreshStampBtn();
		this.RefreshNew();
	}

	/// <summary>
	/// The mission badge carries the count of claimable missions. The skin update marker stays
	/// until the skin button has been pressed once, which sets the PlayerPrefs key to 1.
	/// </summary>
	private void RefreshNew()
	{
		util.SetActiveNew(this._c._goBtnWidgetGuildWidget, false, -1);
		int rewardPossibleGuildMissionCount = GameGlobal.Instance()._missionManager.GetRewardPossibleGuildMissionCount(true, true);
		bool showMissionNew = GuildManager.instance.IsGuildJoin() && rewardPossibleGuildMissionCount > 0;
		bool showSkinNew = GuildManager.instance.IsGuildJoin() && GameGlobal.Instance()._missionManager.GetRewardPossibleGuildSkinMissionCount() > 0;
		util.SetActiveNew(this._c._goBtnWidgetGuildMission, showMissionNew, rewardPossibleGuildMissionCount);
		util.SetActiveNew(this._c._goBtnWidgetGuildEmblem, false, -1);
		util.SetActiveNew(this._c._goBtnWidgetGuildShop, false, -1);
		util.SetActiveNew(this._c._goBtnWidgetGuildHistory, false, -1);
		util.SetActiveNew(this._c._goBtnGuildSkin, showSkinNew, -1);
		util.Find(this._c._goBtnGuildSkin, "update", false).SetActive(PlayerPrefs.GetInt(PlayerPrefsKey.GUILD_SKIN_SHOWN, 0) == 0);
	}

	/// <summary>
	/// Shows exactly one stamp button, or none when there is no owner info. With todayTime 172800:
	/// a stamp at 100000 (yesterday) shows the reward button and fetches stamp info if it is
	/// missing; a stamp at 50000 shows attend; a stamp at 180000 shows the countdown.
	/// </summary>
	private void RefreshStampBtn()
	{
		this._c._goBtnStampAttend.SetActive(false);
		this._c._goBtnStampReward.SetActive(false);
		this._c._goBtnStampRemainTime.SetActive(false);
		GuildUserInfo ownerInfo = GuildManager.instance._ownerInfo;
		if (ownerInfo == null)
		{
			return;
		}
		long todayTime = TimeManager.NowDayTime();
		long yesterdayTime = todayTime - 86400L;
		if (yesterdayTime <= ownerInfo.stamp_time && ownerInfo.stamp_time < todayTime)
		{
			this._c._goBtnStampReward.SetActive(true);
			if (GuildManager.instance._guildStampInfo == null)
			{
				// The method runs again once stamp info has loaded, provided the component still
				// exists and the request succeeded.
				GuildManager.instance.SendGuildStampInfo(delegate(bool success)
				{
					if (this == null || base.gameObject == null || !success)
					{
						return;
					}
					this.RefreshStampBtn();
				});
			}
		}
		else if (ownerInfo.stamp_time < todayTime)
		{
			this._c._goBtnStampAttend.SetActive(true);
		}
		else
		{
			this._c._goBtnStampRemainTime.SetActive(true);
			util.StartSingleCoroutine(this, this.Co_RemainTime());
		}
	}

	/// <summary>
	/// Counts down to todayTime plus one day, updating the label each second in hours and minutes.
	/// At zero it re-evaluates the stamp buttons.
	/// </summary>
	private IEnumerator Co_RemainTime()
	{
		long tomorrowTime = TimeManager.NowDayTime() + 86400L;
		long remainedTime = 0L;
		for (;;)
		{
			remainedTime = tomorrowTime - TimeManager.GetCurrntUTCTime();
			if (remainedTime <= 0L)
			{
				break;
			}
			this._c._lblStampRemainTime.text = StringManager.Instance().TimeToStrHM(remainedTime);
			yield return new WaitForSeconds(1f);
		}
		this.RefreshStampBtn();
		yield break;
	}

	/// <summary>
	/// The button's rotation tells the current state. Zero rotation plays the out clip and any
	/// other rotation plays the in clip, on the parent's Animation.
	/// </summary>
	private void OnButton_btn_open_close(GameObject go)
	{
		bool isZeroRotation = this._c._goBtnOpenClose.transform.localEulerAngles == Vector3.zero;
		string clipName = (!isZeroRotation) ? "lobby_widget_in" : "lobby_widget_out";
		util.GetComponent<Animation>(this._c._goBtnOpenClose.transform.parent.gameObject).Play(clipName);
	}

	/// <summary>
	/// Requires joy of at least the configured value times 100000000 (a value of 3 means 300000000)
	/// before asking the server for fresh owner info.
	/// </summary>
	private void OnButton_btn_guild_match(GameObject go)
	{
		long requiredJoy = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.GUILDMATCH_LIMIT_JOY) * 100000000L;
		if (GameGlobal.Instance().WalletInfo.joy_value < requiredJoy)
		{
			PopupManager.ShowToastID("LACK_JOY_GUILD_MATCH", new object[0]);
			return;
		}
		GuildUserInfo ownerGuildUserInfo = GuildManager.instance._ownerInfo;
		if (ownerGuildUserInfo == null)
		{
			return;
		}
		GuildManager.instance.SendOwnerInfo(delegate(bool s)
		{
			if (util.Disconnected(this))
			{
				return;
			}
			// The checks below use the fresh reply, not the info cached before the request.
			ownerGuildUserInfo = GuildManager.instance._ownerInfo;
			// Removed mercenaries are told and sent to the lobby; a null info without mercenary
			// state 2 stops here.
			if (ownerGuildUserInfo == null && GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED)
			{
				PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.OK,
					message = StringManager.Instance().GetString("FIRED_BY_GUILD", null),
					okAction = delegate
					{
						GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
					}
				});
			}
			else if (ownerGuildUserInfo == null)
			{
				return;
			}
			else if (!ownerGuildUserInfo.participate_guild_game)
			{
				// Members not marked as taking part in guild games are stopped here.
				PopupManager.ShowToastID("CHECK_GUILDMATCH_PARTICITATION", new object[0]);
			}
			else if (util.GetGuildStaminaCount() <= 0)
			{
				// With no stamina left, the ticket charge popup opens only if the rank info still
				// allows purchases. Otherwise an alert toast shows.
				if (DataManager.instance._rank_info_guild.sellPlayCount > 0)
				{
					PopupManager.ShowPopupEx(new PopupInfo
					{
						popupType = PopupManager.POPUPTYPE.CHARGE_GUILD_TICKET
					});
				}
				else
				{
					PopupManager.ShowToast(StringManager.Instance().GetString("Guild_NoMoreStamina_Alert", null), POPUP_common_popup_resize_toast.TYPE.COMMON);
				}
			}
			else
			{
				// Agit data is cleared before the settings popup opens in guild mode.
				GameGlobal.Instance()._agitData.Clear();
				PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.SETTINGS,
					arg = new POPUP_common_popup_setting.ARG
					{
						_IsGuild = true
					}
				});
			}
		}, true);
	}

	/// <summary>
	/// Claims the stamp reward, then reloads owner info so RefreshStampBtn sees the new state
	/// before the success toast appears.
	/// </summary>
	private void OnButton_btn_stamp_reward(GameObject go)
	{
		GuildManager.instance.SendGuildStampReward(delegate(bool success)
		{
			if (this == null || base.gameObject == null || !success)
			{
				return;
			}
			GuildManager.instance.SendOwnerInfo(delegate(bool s)
			{
				if (this == null || base.gameObject == null)
				{
					return;
				}
				this.RefreshStampBtn();
				PopupManager.ShowToastID("GUILD_STAMP_REWARD_SUCCESS", new object[0]);
			}, true);
		});
	}

	private void OnButton_btn_stamp_reward_info(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GUILD_STAMP_REWARD
		});
	}

	/// <summary>
	/// After a successful stamp, guild info and owner info are fetched in turn. The toast then
	/// shows the time left until todayTime plus one day and the stamp reward exp, and both this
	/// menu and the owner screen refresh.
	/// </summary>
	private void OnButton_btn_stamp_attned(GameObject go)
	{
		if (!GuildManager.instance.ProcessIsGuildActivityPossible(true))
		{
			return;
		}
		GuildManager.instance.SendGuildStamp(delegate(bool success)
		{
			if (util.Disconnected(this))
			{
				return;
			}
			if (!success)
			{
				return;
			}
			GuildManager.instance.SendOwnerGuildInfo(delegate
			{
				if (util.Disconnected(this))
				{
					return;
				}
				GuildManager.instance.SendOwnerInfo(delegate(bool s)
				{
					if (util.Disconnected(this))
					{
						return;
					}
					long tomorrowTime = TimeManager.NowDayTime() + 86400L;
					long time = tomorrowTime - TimeManager.GetCurrntUTCTime();
					string remainTimeText = StringManager.Instance().TimeToStrHM(time);
					long stampExp = DataManager.instance._guildCommonRewardList.Find((GUILD_COMMON_REWARD x) => x.type == (int)Define.GUILD_COMMON_REWARD_INFO.GUILD_STAMP).exp;
					string message = StringManager.Instance().GetSpecialString("GUILD_STAMP_COMPLETE_RENEWAL", remainTimeText, stampExp, null, null);
					PopupManager.ShowToast(message, POPUP_common_popup_resize_toast.TYPE.COMMON);
					this.RefreshStampBtn();
					this._owner.RefreshUI();
				}, true);
			}, true);
		});
	}

	/// <summary>
	/// This button is shown when the stamp time is not before today.
	/// </summary>
	private void OnButton_btn_stamp_remaintime(GameObject go)
	{
		PopupManager.ShowToastID("GUILD_STAMP_REWARD_IMPOSSIBLE", new object[0]);
	}

	private void OnButton_btn_member_list(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GUILD_MEMBER_LIST
		});
	}

	/// <summary>
	/// Marks the skin screen as seen, which hides the update marker on the next RefreshNew. It then
	/// puts the owner into skin mode with default selections, refreshes it and starts its skin-mode
	/// coroutine.
	/// </summary>
	private void OnButton_btn_skin_change(GameObject go)
	{
		if (!GuildManager.instance.ProcessIsGuildActivityPossible(true))
		{
			return;
		}
		PlayerPrefs.SetInt(PlayerPrefsKey.GUILD_SKIN_SHOWN, 1);
		this._owner._isSkinState = true;
		this._owner._c._guiAgitGuildSkinMenu.SetDefaultSelectedIndex();
		this._owner._c._guiAgitGuildSkinInfo.SetDefaultDataIndex();
		this._owner.RefreshUI();
		util.StartSingleCoroutine(this._owner, this._owner.Co_ShowSkinMode());
	}

	private void OnButton_btn_widget_guild_widget(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GUILD_POPUP_WIDGET
		});
	}

	/// <summary>
	/// The mission popup opens only when guild activity is allowed.
	/// </summary>
	private void OnButton_btn_widget_guild_mission(GameObject go)
	{
		if (!GuildManager.instance.ProcessIsGuildActivityPossible(true))
		{
			return;
		}
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.MISSION_GUILD
		});
	}

	/// <summary>
	/// Does nothing until the owner reports a successful emblem request.
	/// </summary>
	private void OnButton_btn_widget_guild_emblem(GameObject go)
	{
		if (!this._owner._sendGuildEmblemSuccess)
		{
			return;
		}
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GUILD_POPUP_EMBLEM
		});
	}

	private void OnButton_btn_widget_guild_shop(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GUILD_POPUP_SHOP
		});
	}

	private void OnButton_btn_widget_guild_history(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GUILD_POPUP_BOARD
		});
	}
}
