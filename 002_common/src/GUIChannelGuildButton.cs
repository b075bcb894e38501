/*
 * Drives the guild match button: once per second it recomputes the guild play tickets from the
 * recharge completion time and updates the match-time label and on/off state from guild membership
 * and match day. A click passes through gates for joy balance, membership, match day, owner info
 * and tickets; if all pass, it reloads owner info from the server before opening the guild
 * settings popup and requesting the guild event list. _guildStaminaCount, written by the update
 * loop, is the value the click checks.
 */
using UnityEngine;
using System.Collections;
using common;

public class GUIChannelGuildButton : MonoBehaviour 
{
	private class Comp 
	{
		public GameObject _goOff;
		public GameObject _goTicketInfo;

		public UILabel _lblStamina;
		public UILabel _lblRemainedChargeTime;
		public UILabel _lblRemainedMatchTime;
	}

	private Comp				_c = new Comp();
	private bool				_initialized = false;
	private long 				_guildStaminaCount;

	private void InitComponent()
	{
		_c._goTicketInfo = util.Find(gameObject, "normal/ico_ticket");
		_c._lblStamina = util.GetComponent<UILabel>(gameObject, "normal/ico_ticket/label_num");
		_c._lblRemainedChargeTime = util.GetComponent<UILabel>(gameObject, "normal/ico_ticket/label_time");
		_c._goOff = util.Find(gameObject, "off");
		_c._lblRemainedMatchTime = util.GetComponent<UILabel>(gameObject, "next_round/Label");

		UIEventListener.Get(gameObject).onClick = OnButton_btn_guild_league;
	}

	public void Initialize()
	{
		// Lookups and click binding happen once; later Initialize calls only restart the update
		// loop.
		if (false == _initialized)
		{
			InitComponent();

			_initialized = true;
		}

		Refresh();
	}

	public void Refresh()
	{
		// Stopping by name first keeps a single update loop running however often Refresh is
		// called.
		StopCoroutine("Co_Update");
		StartCoroutine("Co_Update");
	}

	private IEnumerator Co_Update()
	{
		while (true)
		{
			RefreshGuildMatchPlayCount();
			RefreshGuildMatch();
			yield return new WaitForSeconds (1.0f);
		}
	}

	public void RefreshGuildMatch()
	{
		bool joinGuild = 0 < GameGlobal.Instance().OwnerGuildSeq;

		if (false == joinGuild)
		{
			_c._lblRemainedMatchTime.text = StringManager.Instance().GetString ("Guild_button_noguuld");
			_c._goOff.SetActive(true);
			_c._goTicketInfo.SetActive(false);
			return;
		}

		_c._lblRemainedMatchTime.text = StringManager.Instance().GetGuildRemainTime(true);
		bool isGuildMatchDay = GuildManager.instance.IsGuildMatchDay();
		_c._goOff.SetActive(!isGuildMatchDay);
		_c._goTicketInfo.SetActive(isGuildMatchDay);
	}

	private void RefreshGuildMatchPlayCount()
	{
		long currentTime = TimeManager.GetCurrntUTCTime();
		long completeTime = GameGlobal.Instance().userGuildInfo.chargePlayTime;

		// Once the recharge completion time has passed, tickets are full at limitPlayCount.
		if ( completeTime <= currentTime)
		{
			_guildStaminaCount = DataManager.instance._rank_info_guild.limitPlayCount;
			_c._lblStamina.text = _guildStaminaCount.ToString();
			_c._lblRemainedChargeTime.text = StringManager.Instance().GetString("Guild_Ticket_Max");
			
			return;
		}
		
		// TotalRemainTime 계산
		long totalRemainedChargeTime = 0;
		long remainedTime = completeTime - currentTime;

		if(remainedTime <= 0)
		{
			totalRemainedChargeTime = DataManager.instance._rank_info_guild.limitPlayCount;
			_c._lblRemainedChargeTime.text = StringManager.Instance().TimeToStrHMS(0L);
		}
		else
		{
			// Each ticket takes chargePlayCountTime to recharge and a partial interval counts as a
			// missing ticket; the remainder is shown as time to the next one. Example: limit 5,
			// interval 600, remaining 1300 gives 2 full intervals plus 100 left, so 3 missing, 2
			// tickets, label 100.
			long remainedTimeUnder = remainedTime % DataManager.instance._rank_info_guild.chargePlayCountTime;
			if(remainedTimeUnder > 0)
				totalRemainedChargeTime++;
				
			int maxChargeTimeAdjust = (int)(remainedTime / DataManager.instance._rank_info_guild.chargePlayCountTime);
			totalRemainedChargeTime += maxChargeTimeAdjust;
			
			totalRemainedChargeTime = DataManager.instance._rank_info_guild.limitPlayCount - totalRemainedChargeTime;

			// Clamped so a long remaining time never yields a negative ticket count.
			if (totalRemainedChargeTime <= 0)
				totalRemainedChargeTime = 0;

			_c._lblRemainedChargeTime.text = StringManager.Instance().TimeToStrHMS(remainedTimeUnder);
		}

		_guildStaminaCount = totalRemainedChargeTime;
		_c._lblStamina.text = _guildStaminaCount.ToString();
	}

	private void OnButton_btn_guild_league(GameObject go)
	{
		long guildMatchJoyLimit = DataManager.instance.GetUiDefineValue( UIDefine.TYPE.GUILDMATCH_LIMIT_JOY );
		
		// The limit from the UI definition is scaled by 100000000 before being compared with the
		// joy balance.
		if( GameGlobal.Instance().WalletInfo.joy_value < (guildMatchJoyLimit * 100000000L) )
		{
			PopupManager.ShowToastID("LACK_JOY_GUILD_MATCH");
			return;
		}
		
		if (false == GuildManager.instance.IsGuildJoin())
		{
			PopupManager.ShowPopupEx(new PopupInfo()
			{
                popupType = PopupManager.POPUPTYPE.OK,
				message = StringManager.Instance().GetString("Guild_Guide_Popup1"),
			});
			return;
		}

		bool isGuildMatchDay = GuildManager.instance.IsGuildMatchDay();
		if (false == isGuildMatchDay)
		{
			// Restarts the update loop so the button shows the non-match-day state at once.
			Refresh();
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OK,
				message = StringManager.Instance().GetString("NONE_GUILD_TIME"),
			});
			return;
		}

		if (null == GuildManager.instance._ownerInfo)
		{
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OK,
				message = StringManager.Instance().GetString("NONE_GUILD"),
			});
			return;
		}

		// 티켓 부족 체크
		if (_guildStaminaCount <= 0)
		{
			// With no tickets, the charge popup appears only when tickets can be bought
			// (sellPlayCount above zero); otherwise a toast says none remain.
			if (DataManager.instance._rank_info_guild.sellPlayCount > 0)
			{
				PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.CHARGE_GUILD_TICKET });
			}
			else
			{
				PopupManager.ShowToast(StringManager.Instance().GetString("Guild_NoMoreStamina_Alert"), POPUP_common_popup_resize_toast.TYPE.COMMON);
			}
			return;
		}

		StopCoroutine("ShowGuildMatchPopup");
		StartCoroutine(ShowGuildMatchPopup());
	}

	private IEnumerator ShowGuildMatchPopup()
	{
		bool waitOwnInfo = true;
		// The callback only clears the wait flag; owner info is read from GuildManager afterwards,
		// and the success flag is not checked.
		GuildManager.instance.SendOwnerInfo((bool s) => { waitOwnInfo = false; }, true);
		
		while (waitOwnInfo == true)
		{
			yield return null;
		}

		if (null == GuildManager.instance._ownerInfo)
		{
			// Owner info still missing after the reload: the message is FIRED_BY_GUILD only when
			// the mercenary state is hired, otherwise INVALID_GUILD.
			string strValue = "FIRED_BY_GUILD";
			if (GameGlobal.Instance().MercenaryInfo.state != (int)Define.MERCENARY_STATE.MER_HIRED)
			{
				strValue = "INVALID_GUILD";
			}
			
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OK,
                message = StringManager.Instance().GetString(strValue),
			});
			
			yield break;
		}

		// A player with no mercenary state must have opted into guild game participation before
		// the settings popup opens.
		if (GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_NONE
		   && GuildManager.instance._ownerInfo.participate_guild_game == false)
		{
			PopupManager.ShowToastID("CHECK_GUILDMATCH_PARTICITATION");
			yield break;
		}

		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.SETTINGS,
			arg = new POPUP_common_popup_setting.ARG()
			{
				_IsGuild = true
			}
		});
		
		
		GuildManager.instance.ClearEvent();
		
		NetworkProcess.Instance().Send_CG_USER_GUILD_EVENT_LIST(0L);
		
		// Returns early if this button is gone; if the player no longer has a guild, it updates
		// the button and closes an open settings popup.
		GuildManager.instance.SetGuildEvnetCb(() =>
		{
			if (util.Disconnected(this)) return;

			if (GameGlobal.Instance().OwnerGuildSeq <= 0)
			{
				RefreshGuildMatch();
				POPUP_common_popup_setting popup = GUIManager.Instance.GetPopupRoot< POPUP_common_popup_setting >();
				if ( null != popup )
				{
					PopupManager.ClosePopupEx(popup._PopupInfo, popup.gameObject);
				}
			}
		});
	}
}
