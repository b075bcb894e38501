/*
 * Shows the player's guild panel (master nickname, notice, experience toward the next level and
 * coin donations) and handles its leave, management and donate buttons. Initialize binds widgets
 * once and then calls Refresh. Refresh reads GuildManager and DataManager into the labels and
 * caches the donation count and limit. OnButton_btn_GuildCoinDonate checks those cached values, so
 * its limit check is only as current as the last Refresh. Leaving branches on mercenary state,
 * siege rules and grade before a confirm popup sends the chosen request.
 */
using System;
using UnityEngine;

public class GUIAgitGuildDonate : MonoBehaviour
{
	/// <summary>
	/// Holds the widget references found by InitComponent. Refresh passes the whole object to
	/// util.SetEmpty when there is no guild.
	/// </summary>
	public class Comp
	{
		public UIProgressBar _proGuildExp;

		public UILabel _lblGuildExp;

		public UILabel _lblGuildMasterNick;

		public UILabel _lblGuildNotice;

		public UILabel _lblGuildDonateCount;

		public UITexture _texGuildDonateIco;

		public UILabel _lblGuildDonateValue;

		public GameObject _goBtnSetting;

		public GameObject _goBtnDonate;
	}

	public GUIAgitGuildDonate.Comp _c = new GUIAgitGuildDonate.Comp();

	/// <summary>
	/// Set after the first InitComponent, so later Initialize calls neither look up widgets again
	/// nor add the click handlers a second time.
	/// </summary>
	private bool _initComponent;

	/// <summary>
	/// Donations made so far, as last read by Refresh. It is zero when GuildManager has no owner
	/// info.
	/// </summary>
	private int _currentDonateCount;

	/// <summary>
	/// Donation limit read by Refresh from the global data list. The donate button compares it with
	/// _currentDonateCount before offering a donation.
	/// </summary>
	private long _maxDonateCount;

	/// <summary>
	/// Read from GuildManager on every access rather than cached. The price label and the confirm
	/// popup text both use it.
	/// </summary>
	private long _donateItemValue
	{
		get
		{
			return GuildManager.instance.GetDonateItemValue();
		}
	}

	/// <summary>
	/// Looks up child widgets by path under this object and wires the leave, management and donate
	/// clicks. The master name and notice labels are switched to Arial.
	/// </summary>
	private void InitComponent()
	{
		this._c._proGuildExp = util.GetComponent<UIProgressBar>(base.gameObject, "guild_info/guild_donation/progress", false);
		this._c._lblGuildExp = util.GetComponent<UILabel>(base.gameObject, "guild_info/guild_donation/progress/lblMileage", false);
		this._c._lblGuildMasterNick = util.GetComponent<UILabel>(base.gameObject, "guild_info/guild_master/lbl", false);
		this._c._lblGuildMasterNick.UseArial = true;
		this._c._lblGuildNotice = util.GetComponent<UILabel>(base.gameObject, "guild_info/guild_notice/lbl", false);
		this._c._lblGuildNotice.UseArial = true;
		this._c._lblGuildDonateCount = util.GetComponent<UILabel>(base.gameObject, "guild_info/guild_donation/btn_donation/num", false);
		this._c._texGuildDonateIco = util.GetComponent<UITexture>(base.gameObject, "guild_info/guild_donation/btn_donation/price/icon", false);
		this._c._lblGuildDonateValue = util.GetComponent<UILabel>(base.gameObject, "guild_info/guild_donation/btn_donation/price/label_num", false);
		this._c._goBtnSetting = util.Find(base.gameObject, "guild_info/guild_guild_management", false);
		this._c._goBtnDonate = util.Find(base.gameObject, "guild_info/guild_donation/btn_donation", false);
		UIEventListener.Get(util.Find(base.gameObject, "guild_info/guild_out", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_out);
		UIEventListener.Get(util.Find(base.gameObject, "guild_info/guild_guild_management", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_setting);
		UIEventListener.Get(this._c._goBtnDonate).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_GuildCoinDonate);
	}

	public void Initialize()
	{
		if (!this._initComponent)
		{
			this.InitComponent();
			this._initComponent = true;
		}
		this.Refresh();
	}

	/// <summary>
	/// Fills the panel from the owned guild. With no guild, the widgets are emptied and the
	/// management button is hidden, while the cached donation values keep their earlier content.
	/// </summary>
	public void Refresh()
	{
		GuildInfo ownerGuildInfo = GuildManager.instance._ownerGuildInfo;
		if (ownerGuildInfo == null)
		{
			util.SetEmpty(this._c);
			this._c._goBtnSetting.SetActive(false);
			return;
		}
		this._c._lblGuildMasterNick.text = ownerGuildInfo.nickname;
		this._c._lblGuildNotice.text = ownerGuildInfo.notice;
		int guildLevel = GuildManager.instance.GetGuildLevel();
		GUILD_LEVEL_SETTING_INFO currentLevelSetting = DataManager.instance._guildLevelSettingList.Find((GUILD_LEVEL_SETTING_INFO x) => x.level == guildLevel);
		GUILD_LEVEL_SETTING_INFO nextLevelSetting = DataManager.instance._guildLevelSettingList.Find((GUILD_LEVEL_SETTING_INFO x) => x.level == guildLevel + 1);
		// The experience shown is counted from the start of the current level, except at level 1,
		// where the full total is used. Example: level 3 starts at 1000, level 4 at 1800, and
		// guild_exp is 1300; the label reads 300/800 and the bar sits at 0.375.
		long currentExp = 0L;
		if (guildLevel == 1)
		{
			currentExp = GuildManager.instance._ownerGuildInfo.guild_exp;
		}
		else
		{
			currentExp = GuildManager.instance._ownerGuildInfo.guild_exp - currentLevelSetting.exp;
		}
		long requiredExp = 0L;
		// At the top level both numbers become that level's table exp, so the label reads N/N and
		// the bar is full.
		if (guildLevel == DataManager.instance.GetMaxGuildLevel())
		{
			currentExp = (requiredExp = DataManager.instance._guildLevelSettingList.Find((GUILD_LEVEL_SETTING_INFO x) => x.level == guildLevel).exp);
		}
		else
		{
			requiredExp = nextLevelSetting.exp - currentLevelSetting.exp;
		}
		this._c._lblGuildExp.text = string.Format("[ffb900]{0}[-]/{1}", currentExp, requiredExp);
		this._c._proGuildExp.value = (float)currentExp / (float)requiredExp;
		Define.GUILD_USER_GRADE ownerGrade = GuildManager.instance.GetOwnerGrade();
		// Only admins and the master see the management button.
		if (ownerGrade == Define.GUILD_USER_GRADE.GUILD_USER_ADMIN || ownerGrade == Define.GUILD_USER_GRADE.GUILD_USER_MASTER)
		{
			this._c._goBtnSetting.SetActive(true);
		}
		else
		{
			this._c._goBtnSetting.SetActive(false);
		}
		if (GuildManager.instance._ownerInfo == null)
		{
			this._currentDonateCount = 0;
		}
		else
		{
			this._currentDonateCount = GuildManager.instance._ownerInfo.guildCoin_donate_count;
		}
		// The limit comes from entry 16 of the global data list. The label reads count/limit, for
		// example 2/5.
		this._maxDonateCount = DataManager.instance._globalDataList[16].value;
		this._c._lblGuildDonateCount.text = string.Format("{0}/{1}", this._currentDonateCount, this._maxDonateCount);
		// The price icon and label are set only when a coin-donate reward row exists. Otherwise
		// they keep whatever they showed before.
		GUILD_COMMON_REWARD donateReward = DataManager.instance._guildCommonRewardList.Find((GUILD_COMMON_REWARD x) => x.type == (int)Define.GUILD_COMMON_REWARD_INFO.GUILD_COIN_DONATE);
		if (donateReward != null)
		{
			string textureNameFromItemType = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)donateReward.donate_ItemType, donateReward.donate_ItemID);
			UtilForNGUI.SetTexture2(this._c._texGuildDonateIco, textureNameFromItemType);
			this._c._lblGuildDonateValue.text = this._donateItemValue.ToString();
		}
	}

	/// <summary>
	/// Asks to end the mercenary contract. On success, if the global owner account equals the guild
	/// owner info account, the local mercenary state, guild and expiry are reset and the lobby
	/// loads. Any other result shows a toast; a missing authority and a missing guild user share
	/// one message.
	/// </summary>
	private void ShowGuildMercenaryDismiss()
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = StringManager.Instance().GetString("MERCENARY_DISMISS_CONTRACT_DESC", null),
			okAction = delegate
			{
				GuildManager.instance.SendDismissMercenaryContract(delegate(bool success, int result)
				{
					if (success)
					{
						if (GameGlobal.Instance().OwnerInfo.accountSeq == GuildManager.instance._ownerInfo.account_seq)
						{
							GameGlobal.Instance().MercenaryInfo.state = (int)Define.MERCENARY_STATE.MER_NONE;
							GameGlobal.Instance().MercenaryInfo.guildSeq = 0L;
							GameGlobal.Instance().MercenaryInfo.expireTime = 0L;
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, true, true);
						}
						return;
					}
					if (result == (int)JsonErrorCode.NO_AUTHORITY)
					{
						PopupManager.ShowToastID("DO_NOT_HAVE_AUTHORITY", new object[0]);
					}
					else if (result == (int)JsonErrorCode.GUILD_USER_NOT_EXIST)
					{
						PopupManager.ShowToastID("DO_NOT_HAVE_AUTHORITY", new object[0]);
					}
					else if (result == (int)JsonErrorCode.NOT_MERCENARY)
					{
						PopupManager.ShowToastID("NOT_MERCENARY", new object[0]);
					}
					else
					{
						PopupManager.ShowToastID("FAIL_DISMISS_CONTRACT", new object[0]);
					}
				}, GameGlobal.Instance().OwnerInfo.accountSeq, GameGlobal.Instance().OwnerGuildSeq, GuildManager.instance._ownerInfo.account_seq, true);
			}
		});
	}

	/// <summary>
	/// Nothing happens without a guild. A hired mercenary gets the contract dismissal instead, and
	/// SiegeManager may stop the leave. A master with other members sees an OK popup only. A lone
	/// master is asked to delete the guild and anyone else to leave it; the matching send runs when
	/// OK is pressed.
	/// </summary>
	private void ProcessLeave()
	{
		if (GuildManager.instance._ownerGuildInfo == null)
		{
			return;
		}
		if (GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED)
		{
			this.ShowGuildMercenaryDismiss();
			return;
		}
		string guildname = GuildManager.instance._ownerGuildInfo.guildname;
		string message = string.Empty;
		string message2 = string.Empty;
		bool use_two_label = false;
		Func<bool> sendFunc = null;
		if (!SiegeManager.ProcessCanLeaveGuild())
		{
			return;
		}
		if (GuildManager.instance.GetOwnerGrade() == Define.GUILD_USER_GRADE.GUILD_USER_MASTER)
		{
			if (GuildManager.instance._ownerGuildInfo.user_count_cur > 1)
			{
				message = StringManager.Instance().GetString("GUILD_LEAVE_MASTER_LIMIT", null);
				PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.OK,
					message = message
				});
				return;
			}
			message = StringManager.Instance().GetSpecialString("GUILD_MANAGE_DELETE_MSG", guildname, null, null, null);
			message2 = StringManager.Instance().GetString("s2731", null);
			use_two_label = true;
			sendFunc = new Func<bool>(NetworkProcess.Instance().Send_CG_DELETE_GUILD);
		}
		else
		{
			message = StringManager.Instance().GetSpecialString("GUILD_LEAVE_MSG", guildname, null, null, null);
			message2 = StringManager.Instance().GetString("s2731", null);
			use_two_label = true;
			sendFunc = new Func<bool>(NetworkProcess.Instance().Send_CG_LEAVE_GUILD);
		}
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = message,
			message2 = message2,
			use_two_label = use_two_label,
			okAction = delegate
			{
				sendFunc();
			}
		});
	}

	private void OnButton_btn_out(GameObject go)
	{
		this.ProcessLeave();
	}

	private void OnButton_btn_setting(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GUILD_POPUP_MANAGE
		});
	}

	/// <summary>
	/// Checks run in order: guild activity is allowed, donations remain (at 5/5 the limit toast
	/// shows), and there are enough guild coins for the reward's item value. Only then does a
	/// confirm popup show the price and the exp gained. OK sends the guild coin's inventory seq.
	/// </summary>
	private void OnButton_btn_GuildCoinDonate(GameObject go)
	{
		if (!GuildManager.instance.ProcessIsGuildActivityPossible(true))
		{
			return;
		}
		if ((long)this._currentDonateCount >= this._maxDonateCount)
		{
			PopupManager.ShowToastID("s_guild_donate_limit", new object[0]);
			return;
		}
		GUILD_COMMON_REWARD donateReward = DataManager.instance._guildCommonRewardList.Find((GUILD_COMMON_REWARD x) => x.type == (int)Define.GUILD_COMMON_REWARD_INFO.GUILD_COIN_DONATE);
		if (GameGlobal.Instance().Inventory.GetGuildCoinCount() < donateReward.donate_ItemValue)
		{
			PopupManager.ShowToastID("s_guild_donate_less", new object[0]);
			return;
		}
		string itemCountString = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)donateReward.donate_ItemType, this._donateItemValue, donateReward.donate_ItemID, false);
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = StringManager.Instance().Format("s_guild_donate_yn", new object[]
			{
				itemCountString,
				donateReward.exp
			}),
			okAction = delegate
			{
				NetworkProcess.Instance().Send_CG_DONATE_GUILD_COIN(GameGlobal.Instance().Inventory.GetGuildCoinSeq());
			}
		});
	}
}
