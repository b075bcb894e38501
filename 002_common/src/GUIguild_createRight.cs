/*
 * Drives the right-hand detail pane of the guild creation screen and switches between a blank
 * none_select view and a select view filled from one GuildInfo. GUIguild_createRecommend and
 * GUIguild_createSearch call Refresh with a guild or null, and the stored _guildInfo then feeds
 * the join and member-info buttons. Joining runs the mercenary check and ProcesssCanJoin before
 * sending the join packet, with an invite sequence only in the owner's INVITE state. The create
 * button applies a mercenary check and a level check before opening the create popup. The
 * mercenary button may first reload guild data through a chain of requests before choosing a
 * popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIguild_createRight : MonoBehaviour
{
	private GUIguild_create _owner;
	
	UIPanel _panel;
	GuildInfo _guildInfo = null;

	//select
	private UITexture _txGuildFlag;
	private UILabel _lblGuildName;
	private UILabel _lblGuildMasterNick;
	private UILabel _lblGuildMemberCount;
	private UILabel _lblGuildAbout;

	GameObject _goSelect;
	//none select

	GameObject _goNoneSelect;
	private GameObject _goMercenaryReqGuildNew;
	
	bool _initialized = false;

	void InitComponent()
	{
		_panel = util.GetComponent<UIPanel>(gameObject);
		
		_goSelect = util.Find(gameObject, "select");
		_goNoneSelect = util.Find(gameObject, "none_select");

		_txGuildFlag = util.GetComponent<UITexture>(_goSelect, "guild_title/national_flag/flag");
		_lblGuildName = util.GetComponent<UILabel>(_goSelect, "guild_title/Label");
		_lblGuildName.UseArial = true;

		_lblGuildMasterNick = util.GetComponent<UILabel>(_goSelect, "guild_master/master/name");
		_lblGuildMasterNick.UseArial = true;

		_lblGuildMemberCount = util.GetComponent<UILabel>(_goSelect, "guild_master/member/name");
		_lblGuildAbout = util.GetComponent<UILabel>(_goSelect, "guild_info/Label");
		_lblGuildAbout.UseArial = true;

		_goMercenaryReqGuildNew = util.Find(_goNoneSelect, "btn_mercenary/new");
		// The new marker starts hidden; afterwards only Refresh changes it.
		_goMercenaryReqGuildNew.SetActive(false);

		UIEventListener.Get(util.Find(_goSelect, "btn_join")).onClick = OnButton_btn_join;
		
		UIEventListener.Get(util.Find(_goSelect, "guild_master/btn_view")).onClick = OnButton_btn_user_info;
		UIEventListener.Get(util.Find(_goSelect, "btn_back")).onClick = OnButton_btn_back;

		UIEventListener.Get(util.Find(gameObject, "btn_create")).onClick = OnButton_btn_create;
		UIEventListener.Get(util.Find(_goNoneSelect, "btn_mercenary")).onClick = OnButton_btn_mercenary;
	}

	public void Initialize(GUIguild_create owner)
	{
		_owner = owner;
		
		if (_initialized == false)
		{
			InitComponent();
			_initialized = true;
		}
		
		SetEmpty();
	}

	/// <summary>
	/// Resets the pane to the blank view; _guildInfo itself keeps its value.
	/// </summary>
	private void SetEmpty()
	{
		_goNoneSelect.SetActive(true);
		_goSelect.SetActive(false);

		_txGuildFlag.mainTexture = null;
		_lblGuildName.text = string.Empty;
		_lblGuildMasterNick.text = string.Empty;
		_lblGuildMemberCount.text = string.Empty;
		_lblGuildAbout.text = string.Empty;

		_panel.Refresh();
	}

	public void Refresh(GuildInfo guildInfo)
	{
		// The new marker under the mercenary button follows GuildManager's request list only while
		// the player is applying on the market; in other states it keeps its last value.
		if (GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_APPLY_MARKET && null != _goMercenaryReqGuildNew)
		{
			_goMercenaryReqGuildNew.SetActive(GuildManager.instance._lstMercenaryReqGuildList.Count > 0);
		}
		
		_guildInfo = guildInfo;
		// A null guild, as sent by SelectItem and by the search panel, shows the blank view.
		if (_guildInfo == null)
		{
			SetEmpty();
			return;
		}

		_goNoneSelect.SetActive(false);
		_goSelect.SetActive(true);

		util.SetNationalFlag(_txGuildFlag, _guildInfo.mcc);
		_lblGuildName.text = _guildInfo.guildname;
		_lblGuildMasterNick.text = _guildInfo.nickname;

		// NGUI colour tags: 12 of 30 members becomes [ffde47]12[-] [f3edcb]/ 30[-], with the
		// current count in one colour and the slash and maximum in another.
		_lblGuildMemberCount.text = string.Format("[ffde47]{0}[-] [f3edcb]/ {1}[-]", _guildInfo.user_count_cur, _guildInfo.user_count_max);
		_lblGuildAbout.text = _guildInfo.about;

		_panel.Refresh();
	}

	/// <summary>
	/// Shows a toast and returns false at the first failing rule: nothing selected, guild full (30
	/// of 30 fails), join_flag off outside the INVITE state, no positive inviteeventSeq in the
	/// INVITE state, or the siege rule below.
	/// </summary>
	bool ProcesssCanJoin()
	{
		if (_guildInfo == null)
		{
			PopupManager.ShowToastID("GUILD_JOIN_FAIL");
			return false;
		}

		if (_guildInfo.user_count_cur >= _guildInfo.user_count_max)
		{
			PopupManager.ShowToastID("GUILD_JOIN_FAIL");
			return false;
		}

		if (_owner._state != GUIguild_create.State.INVITE && _guildInfo.join_flag == false)
		{
			PopupManager.ShowToastID("GUILD_JOIN_FAIL");
			return false;
		}


		if (_owner._state == GUIguild_create.State.INVITE && _guildInfo.inviteeventSeq <= 0 )
		{
			PopupManager.ShowToastID("GUILD_JOIN_FAIL");
			return false;
		}
		
		
		//준비, 공성중엔 가입금지. (공격, 수비 가드에 상관없이)


		if (4 <= (int)SiegeManager.instance._curState && (int)SiegeManager.instance._curState <= 10 )
		{
			// Applies only while the siege state value lies in 4 to 10 inclusive, and only when
			// the chosen guild is the current defender or attacker.
			if (SiegeManager.instance._curDefenseGuildSeq == _guildInfo.guild_seq || SiegeManager.instance._curOffenseGuildSeq== _guildInfo.guild_seq)
			{
				PopupManager.ShowToastID("siege_condition_06");
				return false;
			}
		}
		
		return true;
	}
	
	
	private void OnButton_btn_join(GameObject go)
	{
		if (_guildInfo == null)
		{
			PopupManager.ShowToastID("GUILD_JOIN_NONE_SELECT");
			return;
		}

		// Any mercenary state other than MER_NONE blocks joining before the other checks run.
		if (GameGlobal.Instance().MercenaryInfo.state != (int)Define.MERCENARY_STATE.MER_NONE)
		{
			PopupManager.ShowToastID("NEED_CANCEL_MERCENARY_REGIST");
			return;
		}
		
		if (ProcesssCanJoin() == false)
			return;
		
		// Only an invite join carries inviteeventSeq, which ProcesssCanJoin has already required
		// to be positive.
		if (_owner._state == GUIguild_create.State.INVITE)
		{
			NetworkProcess.Instance().Send_CG_JOIN_GUILD(_guildInfo.guild_seq, true,_guildInfo.inviteeventSeq);
		}
		else
		{
			NetworkProcess.Instance().Send_CG_JOIN_GUILD(_guildInfo.guild_seq, false);
		}
	}
	
	private void OnButton_btn_create(GameObject go)
	{
		if (GameGlobal.Instance().MercenaryInfo.state != (int)Define.MERCENARY_STATE.MER_NONE)
		{
			PopupManager.ShowToastID("NEED_CANCEL_MERCENARY_REGIST");
			return;
		}

		// 레벨 제한 체크 (최소5)
		int userLevel = util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp);
		// Level comes from the owner's exp; below 5, a message popup showing the limit is opened
		// instead of the create popup.
		if (5 > userLevel) {
			PopupManager.ShowPopupEx(new PopupInfo(){ popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetSpecialString("GUILD_CREATE_LIMIT_BY_LEVEL",5)});
			return;
		}

		// The create popup belongs to the current root UI's GUIguild_create, looked up at click
		// time rather than through _owner.
		var ui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIguild_create>();
		if (ui == null)
			return;

		ui._popupCreate.Initialize();
	}
	
	private void OnButton_btn_user_info(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.GUILD_USER_INFO,
			arg = _guildInfo
		});
	}

	void OnButton_btn_back(GameObject go)
	{
		// Back returns to the blank view without clearing _guildInfo.
		SetEmpty();
	}

	// 용병 관련
	private void OnButton_btn_mercenary(GameObject go)
	{
		// Outside the registration period, only a toast is shown.
		if (false == GuildManager.instance.IsEnableMercanaryRegistTime())
		{
			PopupManager.ShowToastID("CLOSE_MERCENARY_REG_PERIOD");			
		}
		else
		{
			StartCoroutine(ShowMercenaryPopup());
		}
	}

	private System.Collections.IEnumerator ShowMercenaryPopup()
	{
		bool waitGuildInfo = false;
		
		// Guild data is reloaded only when the player has a guild seq but no cached guild info;
		// the three requests run one after another, each started from the previous callback.
		if (null == GuildManager.instance._ownerGuildInfo && 0 < GameGlobal.Instance().OwnerGuildSeq)
		{
			waitGuildInfo = true;
			
			GuildManager.instance.SendGuildMasterDelegation((bool s) =>
			{
				// When util.Disconnected reports true, the chain stops and the flag is still
				// cleared so the wait loop below ends.
				if (util.Disconnected(this))
				{
					waitGuildInfo = false; //방어 코드
					return;
				}
				
				GuildManager.instance.SendOwnerGuildInfo(() =>
				{
					if (util.Disconnected(this))
					{
						waitGuildInfo = false; //방어 코드
						return;
					}
					GuildManager.instance.SendOwnerInfo((bool ss) =>
					{
						// The last callback clears the flag whatever its result.
						waitGuildInfo = false;
	
						if (util.Disconnected(this))
						{
							return;
						}
					}, true);
				}, true);
			}, true);
		}
		

		// Polls once per frame until the request chain finishes.
		while (waitGuildInfo)
			yield return null;
		
		// With no mercenary state, guild members and players below MERCENARY_LIMIT_LEVEL get a
		// toast; every other case, including the other states, opens the registration popup.
		if ((int)Define.MERCENARY_STATE.MER_NONE == GameGlobal.Instance().MercenaryInfo.state)
		{
			if (0 < GameGlobal.Instance().OwnerGuildSeq)
				PopupManager.ShowToastID("ONLY_NONE_GUILD_USER");
			else if (DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp) < DataManager.instance.GetUiDefineValue(UIDefine.TYPE.MERCENARY_LIMIT_LEVEL))
				PopupManager.ShowToastID("LIMIT_REGIST_USER_LEVEL");
			else
			{
				PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_REGIST });
			}
		}
		else if ((int)Define.MERCENARY_STATE.MER_APPLY_MARKET == GameGlobal.Instance().MercenaryInfo.state)
		{
			PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_REGIST });
		}
		else
		{
			PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_REGIST });
		}
	}
}
