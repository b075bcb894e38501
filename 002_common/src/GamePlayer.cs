/*
 * Keeps one match player's server data and drives that player's on-screen HUD, alerts and
 * character effects. Init stores the data records and the shared ingame_main reference. The HUD
 * object must then be assigned, and SetupPlayerHUD caches the HUD children that every later method
 * uses. Turn methods start and stop the ProcessLimitTime coroutine, which can start
 * BlinkProgressBar, and both coroutines stop counting while _isPausedTurn or
 * _main.IsPausedTurnBySkill is set. RefreshPlayerBuffUI reads the player's current buff from
 * ingame_main, swaps the buff alerts and mounts effects through the buffEffect_control child.
 * ShowGoodsAlert and ShowCharSpecialAbility play the goods and ability pop-ups.
 */
using System.Collections;
using UnityEngine;

public class GamePlayer : MonoBehaviour
{
	/// <summary>
	/// Free-for-all palette, indexed by SlotIndex in SetupPlayerHUD and MovePlayerHUDForSkill. The
	/// five free-for-all arrays line up entry by entry, and each has four entries, so SlotIndex
	/// must be 0 to 3 or the lookups throw IndexOutOfRangeException.
	/// </summary>
	static Color32[] _nickNameColors = { new Color32(0xff, 0x4f, 0x4f, 0xff), new Color32(0x4f, 0x92, 0xff, 0xff), new Color32(0x97, 0xd1, 0x41, 0xff), new Color32(0xff, 0x8B, 0xAB, 0xff) };
	static string[] _nameBG_String = { "ingame_frame_user_info_red", "ingame_frame_user_info_blue", "ingame_frame_user_info_green" , "ingame_frame_user_info_yellow" };
	static string[] _hudBG_String = { "ingame_frame_hud_moneyinfo_red", "ingame_frame_hud_moneyinfo_blue", "ingame_frame_hud_moneyinfo_green", "ingame_frame_hud_moneyinfo_yellow" };
	static string[] _chatacterBG_String = { "ingame_frame_character_red", "ingame_frame_character_blue" , "ingame_frame_character_green", "ingame_frame_character_yellow" };
	static string[] _progressBar_String = { "ingame_hud_gauge_count_red", "ingame_hud_gauge_count_blue" , "ingame_hud_gauge_count_green", "ingame_hud_gauge_count_yellow" };

	/// <summary>
	/// Team-mode palette, picked instead of the arrays above when the room's play type is a team
	/// type. Entries 0 and 1 are red and pink, and entries 2 and 3 are blue and sky blue. The other
	/// team arrays follow the same order, so index i means the same color in every one of them.
	/// </summary>
	static Color32[] _nickNameColors_Team = { new Color32(0xff, 0x4f, 0x4f, 0xff), new Color32(0xff, 0x8B, 0xAB, 0xff), new Color32(0x4f, 0x92, 0xff, 0xff), new Color32(0x72, 0xD3, 0xFE, 0xff)};
	static string[] _nameBG_String_Team = { "ingame_frame_user_info_red", "ingame_frame_user_info_pink", "ingame_frame_user_info_blue" , "ingame_frame_user_info_skyblue"};
	static string[] _hudBG_String_Team = { "ingame_frame_hud_moneyinfo_red", "ingame_frame_hud_moneyinfo_pink", "ingame_frame_hud_moneyinfo_blue", "ingame_frame_hud_moneyinfo_skyblue" };
	static string[] _chatacterBG_String_Team = { "ingame_frame_character_red", "ingame_frame_character_pink", "ingame_frame_character_blue" , "ingame_frame_character_skyblue"};
	static string[] _progressBar_String_Team = { "ingame_hud_gauge_count_red", "ingame_hud_gauge_count_pink", "ingame_hud_gauge_count_blue" , "ingame_hud_gauge_count_skyblue" };

	/// <summary>
	/// Stays -1 until Init copies the account sequence into it. Every lookup into
	/// _main.GetPlayers() is keyed by this value.
	/// </summary>
	long _playerID = -1;
	ingame_main _main;
	USER_EQUIP_INFO _equipInfo;
	USER_INFO _userInfo;
	USER_MERCENARY_INFO _mercenaryInfo;
	USER_GAME_RECORD _gameRecord;
	USER_GUILD_INFO _guildInfo;
	/// <summary>
	/// Also scales alert depth in SetAlertDepth and picks the palette entry in SetupPlayerHUD.
	/// </summary>
	int _slotIndex = -1;				// 게임 매니저에서 부여한 인덱스 (멤버) 
	int _orderNum = -1;					// 서버에서 계산된 인덱스
	public int RankInBattle = -1;
	public int Rank = -1;
	GameObject _hud;
	Vector3 _hudOriginPos;
	/// <summary>
	/// Not updated here; callers read and write it through CurPlayMoneyOnHud.
	/// </summary>
	long _curPlayMoneyOnHud = 0;		// HUD에 표시되는 돈
	bool _isExitPlayer = false;
	public bool HasAchieve1stExperience;	//업적카드 "들어볼테면 들어보라지" 처리를 위한 노비스의 결투도전장 첫 사용
	public long Rankpoint;
	public int _countryCode = 0;        // 없는 경우 0

	//스킬 추가용
	GameObject _goSkillAnestheticShot = null;

	Define.TEAM_TYPE _teamType;

	GameObject _hudBG;
	GameObject _hudPortrait;
	GameObject _chatacterBG;
	GameObject _nickName;
	UISprite _spGradeBox;
	GameObject _limitTimeProgressBar;
	GameObject _limitTimeProgressBarWhite;
	GameObject _goGoodsActiveInfo;

	/// <summary>
	/// Chooses the animation sequence in ShowGoodsAlert. DEFAULT and any value without its own
	/// branch, MAX_GOODS_ALERT_TYPE included, take the plain in/out path.
	/// </summary>
	public enum GOODS_ALERT_TYPE
	{
		DEFAULT = 1,
		HIGHLIGHT,
		DEFENCE_ATTACK,
		DEFENCE_DEF,
		MAX_GOODS_ALERT_TYPE
	}

	/// <summary>
	/// Must run before SetupPlayerHUD, which reads SlotIndex, TeamType, _equipInfo and _main set
	/// here. Besides copying the records, it creates one hidden anesthetic-shot effect under the
	/// shared particle root. RefreshPlayerBuffUI moves and shows that effect for BFT_BAN_BUYOUT.
	/// </summary>
	public void Init(ingame_main main, USER_INFO userInfo, USER_PLAY_INFO playInfo, USER_EQUIP_INFO equipInfo, USER_MERCENARY_INFO mercenaryInfo, USER_GAME_RECORD gameRecord, USER_GUILD_INFO guildInfo )
	{
		_main = main;          
		SlotIndex = playInfo._slotIndex;
		_orderNum = playInfo._orderNum;
		TeamType = (Define.TEAM_TYPE)playInfo._teamType;
		WalletJoy = playInfo._walletJoy;
		_userInfo = userInfo;
		_equipInfo = equipInfo;
		_mercenaryInfo = mercenaryInfo;
		_gameRecord = gameRecord;
		_guildInfo = guildInfo;

		// The account sequence becomes the player ID. NickName treats values of -10 and below as
		// non-user entries.
		_playerID = userInfo.accountSeq;
		_isExitPlayer = playInfo._isExit;
		
		// 스킬 추가
		_goSkillAnestheticShot = NGUITools.AddChild(_main.ParticleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/skill/eff_skill_AnestheticShotsFired"));
		// Kept inactive until a BFT_BAN_BUYOUT buff arrives; RefreshPlayerBuffUI deactivates it
		// again after the flight.
		_goSkillAnestheticShot.SetActive(false);
	}

	public long PlayerID
	{
		get { return _playerID; }
		set { _playerID = value; }
	}

    public USER_INFO UserInfo
    {
        get { return _userInfo; }
    }

	public USER_EQUIP_INFO EquipInfo
	{
		get { return _equipInfo; }
	}

	public USER_MERCENARY_INFO MercenaryInfo
	{
		get { return _mercenaryInfo; }
	}

    public USER_GAME_RECORD GameRecordInfo
    {
        get { return _gameRecord; }
	}

	public USER_GUILD_INFO GuildInfo
	{
		get { return _guildInfo; }
	}

	/// <summary>
	/// A hired mercenary reports the guild that hired it, not its own user guild; any other
	/// mercenary state falls back to the user's guild.
	/// </summary>
	public long GuildSeq
	{
		get
		{
			if (_mercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED)
				return MercenaryInfo.guildSeq;
			return UserInfo.guildSeq;
		}
	}

	/// <summary>
	/// Same mercenary rule as GuildSeq, so the guild name and the guild sequence always come from
	/// the same record.
	/// </summary>
	public byte[] GuildName
	{
		get
		{
			if (_mercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED)
				return MercenaryInfo.guildName;
			return UserInfo.guildName;
		}
	}

	#region Buff
	/// <summary>
	/// Buff type last shown on this HUD. RefreshPlayerBuffUI compares it with the server's current
	/// type to decide whether a destroy alert plays.
	/// </summary>
	BUFF_TYPE _curCharBuffType = BUFF_TYPE.BFT_NONE;

	GameObject _buffInfo;
	GameObject _buffIcon;
	GameObject _debuffIcon;
	ScrollText _buffScrollText;

	GameObject _abilityBuffInfo;
	ScrollText _abilityBuffScrollText;
	/// <summary>
	/// World Y of the ability-buff panel captured during setup. It is restored whenever the normal
	/// buff panel is visible, so the two panels do not overlap.
	/// </summary>
	float _abilityBuffInfoPosY;

	/// <summary>
	/// Whichever of the buff or debuff alerts is currently in use. It starts as the buff alert and
	/// is swapped in RefreshPlayerBuffUI; UpdateBuffAlertPos follows whatever it points to.
	/// </summary>
	GameObject _curAlert;
	GameObject _buffAlert;
	GameObject _debuffAlert;
	GameObject _buffDestroyAlert;
	GameObject _debuffDestroyAlert;
	GameObject _goodsAlert;
	GameObject _goodsSmall;
	GameObject _titleAlert;
	GameObject _goCharSpecialAbilityAlert;
	GameObject _goHiddenCardIcon;

	buffEffect_control _buffEffectControl;
	#endregion

	public GameObject HUD
	{
		get { return _hud; }
		set { _hud = value; }
	}

	public Vector3 HUDOriginPos
	{
		get { return _hudOriginPos; }
	}

	public int SlotIndex
	{
		get { return _slotIndex; }
		set { _slotIndex = value; }
	}

	public int OrderNum
	{
		get { return _orderNum; }
	}

	public long CurPlayMoneyOnHud
	{
		get { return _curPlayMoneyOnHud; }
		set { _curPlayMoneyOnHud = value; }
	}

	public bool IsExitPlayer
	{
		get
		{
			return _isExitPlayer;
		}
		// Needs _hud set, since it toggles children under it. Setting true hides the flag and
		// bankruptcy icon. Setting false only turns the exit marker off and does not bring the
		// flag back.
		set
		{
			_isExitPlayer = value;
			util.Find(_hud, "exit_player").SetActive(_isExitPlayer);

			if( _isExitPlayer == true )
			{
				util.Find(_hud, "main/national_flag").SetActive(false);
				util.FindChildRecursive(_hud.transform, "bankruptcy").gameObject.SetActive(false);
			}
		}
	}

    public int CountryCode
    {
        // Story mode always stores 0 and ignores the given value. Either way, the flag texture is
        // reloaded at once from the national-flag table, so this setter also needs _hud to be
        // assigned.
        set
        {
			if (StorymodeManager.Instance._isPlaying)
				_countryCode = 0;
			else
				_countryCode = value;

            UITexture flag = util.Find(_hud, "main/national_flag/flag").GetComponent<UITexture>();
            NationalFlagInfo info = DataManager.instance.GetNationalFlagInfo(this._countryCode);
            string flag_full_path = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, info.resourcePath);
            UtilForNGUI.SetTexture2(flag, flag_full_path);
        }
        get { return _countryCode; }
    }

    public bool IsBlockEmoticon
    {
        get;
        set;
    }

	/// <summary>
	/// Account sequences above -10 are real users, and their byte name is shown as is. Sequences of
	/// -10 and below treat the decoded name as a string-table key and show its localized text
	/// instead.
	/// </summary>
	public string NickName()
	{
		byte[] nameByte = _userInfo.nickName;

		// Written as -10 < accountSeq: for example, -9 takes the raw-name branch and -10 takes the
		// lookup branch.
		if (-10 < _userInfo.accountSeq)
			return Utility.ByteToString(nameByte, -1);
		else
			return StringManager.Instance().GetString(Utility.ByteToString(nameByte, -1)); // -10 ~ -11, 몬스터 
	}

	public Define.TEAM_TYPE TeamType
	{
		get { return _teamType; }
		set { _teamType = value; }
	}

	public long WalletJoy { get; set; }

	public buffEffect_control BuffEffectControl
	{
		get { return _buffEffectControl; }
	}

	/// <summary>
	/// Tracks the darkened state so ChangeDark never halves or doubles colors twice in a row.
	/// </summary>
	bool _isDark = false;
	/// <summary>
	/// Set by OnPauseTurn and cleared by OnLostTurn. Both ProcessLimitTime and BlinkProgressBar
	/// freeze while it is true.
	/// </summary>
	bool _isPausedTurn = false;

	/// <summary>
	/// Raises every widget, inactive ones included, by SlotIndex * 10. Slot 3's alerts therefore
	/// sit 30 depth above slot 0's when they overlap. The offset adds up, so each alert must pass
	/// through here only once.
	/// </summary>
	void SetAlertDepth(GameObject alert)
	{
		UIWidget[] widget_list = alert.GetComponentsInChildren<UIWidget>(true);
		foreach (UIWidget w in widget_list)
		{
			w.depth += (SlotIndex * 10);
		}
	}

	/// <summary>
	/// Builds the HUD for this player once HUD is assigned. It caches the child objects that the
	/// turn, buff and goods methods later touch. If the equipped character has no item data, it
	/// returns early, and every field assigned below that point stays unset.
	/// </summary>
	public void SetupPlayerHUD()
	{
		GameObject hudName = util.FindChildRecursive(_hud.transform, "bg_name").gameObject;
		_hudBG = util.FindChildRecursive(_hud.transform, "bg_moneyinfo").gameObject;
		_hudPortrait = util.FindChildRecursive(_hud.transform, "img_portrait").gameObject;
		_nickName = util.FindChildRecursive(_hud.transform, "txt_name").gameObject;
		_chatacterBG = util.FindChildRecursive(_hud.transform, "bg_character").gameObject;

		_spGradeBox = util.GetComponent<UISprite>(util.FindChildRecursive(_hud.transform, "box_grade").gameObject);
		
		// The limit-time gauge is a pair of sliders. The white copy stays hidden until
		// BlinkProgressBar shows it, and its activeSelf doubles as that coroutine's run flag.
		_limitTimeProgressBar = util.FindChildRecursive(_hud.transform, "Progress Bar", true).gameObject;
		_limitTimeProgressBarWhite = util.FindChildRecursive(_hud.transform, "Progress Bar_white", true).gameObject;
		_limitTimeProgressBarWhite.SetActive(false);

		// The room's play type picks the palette family. Both branches index by SlotIndex, so slot
		// 1 is blue in free-for-all but pink in team play.
		if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == false)
		{
			hudName.GetComponent<UISprite>().spriteName = _nameBG_String[SlotIndex];
			_nickName.GetComponent<UILabel>().color = _nickNameColors[SlotIndex];
			_hudBG.GetComponent<UISprite>().spriteName = _hudBG_String[SlotIndex];
			_chatacterBG.GetComponent<UISprite>().spriteName = _chatacterBG_String[SlotIndex];
			util.FindChildRecursive(_limitTimeProgressBar.transform, "Foreground").gameObject.GetComponent<UISprite>().spriteName = _progressBar_String[SlotIndex];
		}
		else
		{
			hudName.GetComponent<UISprite>().spriteName = _nameBG_String_Team[SlotIndex];
			_nickName.GetComponent<UILabel>().color = _nickNameColors_Team[SlotIndex];
			_hudBG.GetComponent<UISprite>().spriteName = _hudBG_String_Team[SlotIndex];
			_chatacterBG.GetComponent<UISprite>().spriteName = _chatacterBG_String_Team[SlotIndex];
			util.FindChildRecursive(_limitTimeProgressBar.transform, "Foreground").gameObject.GetComponent<UISprite>().spriteName = _progressBar_String_Team[SlotIndex];
		}

		string nickName = NickName();
		_nickName.GetComponent<UILabel>().text = nickName;
		// Arial is switched on when the nickname holds characters that need it, as reported by
		// IsExistMismatchedLanguage.
		_nickName.GetComponent<UILabel>().UseArial = StringManager.Instance().IsExistMismatchedLanguage(nickName);

		ITEM_CHARACTER itemInfo = null;
		// An unknown character ID ends setup here. Buff, goods and alert fields stay null, and
		// later calls that use them would throw.
		if (!DataManager.instance.GetItemInfo(_equipInfo.character.iteminfo_char_ID, out itemInfo))
			return;

		// The portrait texture path is the literal "Sprite" followed by the table's portraitName,
		// with nothing added between them.
		_hudPortrait.GetComponent<UITexture>().mainTexture = ResourceManager.Load(string.Format("Sprite{0}", itemInfo.portraitName)) as Texture;

		// Characters flagged in data as reversed are mirrored with a negative X scale, but only in
		// HUD positions 1 and 2; other positions keep the normal facing.
		if (DataManager.instance.IsCharPortraitRevere(_equipInfo.character.iteminfo_char_ID))
		{
			int index = _main.GetHUDIndex(PlayerID);
			if (index == 1 || index == 2) //2,3
			{
				_hudPortrait.transform.localScale = new Vector3(-1, 1, 1);
			}
		}

		// 게임 생성시 자신의 grade와 동일한 것만 활성화시킴.

		string gradeSpriteName;
		GameObject grade_group = util.FindChildRecursive(_hud.transform, "iocn_grade").gameObject;
		// Enables exactly one of icon_grade_1 to icon_grade_12: the one numbered grade + 2. For
		// example, a grade value of 3 leaves only icon_grade_5 active. icon_grade_13 is not
		// touched by this loop.
		for (int i = 1; i < 13; i++)
		{
			gradeSpriteName = string.Format("icon_grade_{0}", i);

			if (_equipInfo.character.grade + 2 == i)
			{
				grade_group.transform.Find(gradeSpriteName).gameObject.SetActive(true);
			}
			else
			{
				grade_group.transform.Find(gradeSpriteName).gameObject.SetActive(false);
			}
		}

		UITexture plusImage = util.GetComponent<UITexture>(grade_group, "plus");
		// The plus badge shows only for items whose plus_flag is positive.
		plusImage.gameObject.SetActive(itemInfo.plus_flag > 0);

		if (_equipInfo.character.grade == (int)Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_5 && itemInfo.plus_flag > 0) // 원래 4등급에게만 등급뱃지에 플러스 밖으로 나와야 함(임시방편)
		{
			plusImage.gameObject.SetActive(false); // + 마크 삭제
			grade_group.transform.Find("icon_grade_9").gameObject.SetActive(false); // 4+ 마크 삭제
			grade_group.transform.Find("icon_grade_13").gameObject.SetActive(true); // 5등급 뱃지 새로 붙임
		}

		// Only grade types 6, 7 and 8 swap the plus texture to gold, platinum or diamond. Other
		// plus grades keep whatever texture the prefab already had.
		if (itemInfo.plus_flag > 0)
		{
			Define.CHARACTER_GRADE_TYPE type = (Define.CHARACTER_GRADE_TYPE)_equipInfo.character.grade;
			if (type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_6)
			{
				UtilForNGUI.SetTexture2(plusImage, "Sprite/icon_group/icon_star/common_icon_star_gold_PLUS");
			}
			else if (type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_7)
			{
				UtilForNGUI.SetTexture2(plusImage, "Sprite/icon_group/icon_star/common_icon_star_platinum_PLUS");
			}
			else if (type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8)
			{
				UtilForNGUI.SetTexture2(plusImage, "Sprite/icon_group/icon_star/common_icon_star_diamond_PLUS");
			}
		}

		// Only the red and blue team markers exist. Other team types enable neither, and nothing
		// here turns a marker off.
		if (TeamType == Define.TEAM_TYPE.TEAM_RED)
        {
            util.FindChildRecursive(_hud.transform, "img_red_team").gameObject.SetActive(true);
        }
        else if (TeamType == Define.TEAM_TYPE.TEAM_BLUE)
        {
            util.FindChildRecursive(_hud.transform, "img_blue_team").gameObject.SetActive(true);
        }

		GameObject bankruptcyIcon = util.FindChildRecursive(_hud.transform, "bankruptcy").gameObject;
		bankruptcyIcon.SetActive(false);

		// Cached once; RefreshPlayerBuffUI and RefreshPlayerAbilityBuffUI only toggle and refill
		// these objects.
		_buffInfo = util.FindChildRecursive(_hud.transform, "skill_status_infomation").gameObject;
		_buffIcon = util.FindChildRecursive(_buffInfo.transform, "img_buff_icon").gameObject;
		_debuffIcon = util.FindChildRecursive(_buffInfo.transform, "img_debuff_icon").gameObject;
		_buffScrollText = util.FindChildRecursive(_buffInfo.transform, "buff_text").gameObject.GetComponent<ScrollText>();

		_abilityBuffInfo = util.FindChildRecursive(_hud.transform, "ability_status_infomation").gameObject;
		_abilityBuffScrollText = util.FindChildRecursive(_abilityBuffInfo.transform, "buff_text").gameObject.GetComponent<ScrollText>();
		// Recorded before any refresh moves the ability panel, so it remains the panel's home
		// position.
		_abilityBuffInfoPosY = _abilityBuffInfo.transform.position.y;

		// Alerts are spawned under the UI root's shared alert_mount rather than under the HUD, so
		// that they can be placed over the character in world view.
		GameObject alertMount = util.FindChildRecursive(_main.GetUIRoot().transform, "alert_mount").gameObject;

		// _curAlert starts pointing at the buff alert, so the first destroy sequence always has an
		// alert to animate out.
		_curAlert = _buffAlert = NGUITools.AddChild(alertMount, ResourceManager.Load<GameObject>("Prefab/INGAME_STATUS_ALERT_SKILL_BUFF"));
		_buffAlert.SetActive(false);
		_debuffAlert = NGUITools.AddChild(alertMount, ResourceManager.Load<GameObject>("Prefab/INGAME_STATUS_ALERT_SKILL_DEBUFF"));
		_debuffAlert.SetActive(false);
		_buffDestroyAlert = NGUITools.AddChild(alertMount, ResourceManager.Load<GameObject>("Prefab/INGAME_STATUS_ALERT_SKILL_BUFF_DESTROY"));
		_buffDestroyAlert.SetActive(false);
		_debuffDestroyAlert = NGUITools.AddChild(alertMount, ResourceManager.Load<GameObject>("Prefab/INGAME_STATUS_ALERT_SKILL_DEBUFF_DESTROY"));
		_debuffDestroyAlert.SetActive(false);

		// All four alerts share one mount across players; the slot offset keeps each player's
		// alerts layered distinctly.
		SetAlertDepth(_buffAlert);
		SetAlertDepth(_debuffAlert);
		SetAlertDepth(_buffDestroyAlert);
		SetAlertDepth(_debuffDestroyAlert);

		_goodsAlert = util.FindChildRecursive(_hud.transform, "goods_ani").gameObject;
		_goodsAlert.SetActive(false);

		GameObject goods = util.Find(_goodsAlert, "Hexa/Hexa_instance");
		PrefabInstance goodsPrefabInstance = goods.GetComponent<PrefabInstance>();
		goodsPrefabInstance.Initialize();
		_goodsSmall = goodsPrefabInstance.Instance;
		// With the collider disabled, the small goods icon inside the alert does not take clicks.
		BoxCollider clickCollider = _goodsSmall.GetComponent<BoxCollider>();
		if (clickCollider != null)
			clickCollider.enabled = false;

		// ChangeDark skips any widget that carries a ColorKeeper, and this runs before the
		// ChangeDark(true) at the end of setup.
		ColorKeeperMaker colorKeeperMaker = _goodsAlert.GetComponent<ColorKeeperMaker>();
		if (colorKeeperMaker != null)
			colorKeeperMaker.MakeColorKeeper();

		_titleAlert = util.FindChildRecursive(_hud.transform, "character_title_bonus").gameObject;
		_titleAlert.SetActive(false);

        _goCharSpecialAbilityAlert = util.FindChildRecursive(_hud.transform, "character_event_skill").gameObject;
        // The special-ability alert reuses the same portrait texture path as the HUD portrait.
        UITexture CharSpecialAbilityCharTexture = util.Find(_goCharSpecialAbilityAlert, "char_eventskill_ani/character/img_portrait").GetComponent<UITexture>();
        CharSpecialAbilityCharTexture.mainTexture = ResourceManager.Load(string.Format("Sprite{0}", itemInfo.portraitName)) as Texture;
        _goCharSpecialAbilityAlert.SetActive(false);

		_goHiddenCardIcon = util.FindChildRecursive(_hud.transform, "icon_hiddencard").gameObject;
		_goHiddenCardIcon.SetActive(EquipInfo.character.hidden_card > 0);

		// The click handler is bound by method name through EventDelegate, so renaming
		// Onclik_PlayerHUD silently removes HUD clicks.
		UIEventTrigger hudBG_Trigger = _hudBG.AddComponent<UIEventTrigger>();
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.Set(this, "Onclik_PlayerHUD");
		hudBG_Trigger.onClick.Add(eventDelegate);

        // Every StartBuffEffect and ClearBuffEffect call on this player's character goes through
        // this component on the render_object child.
        _buffEffectControl = util.Find(gameObject, "render_object").AddComponent<buffEffect_control>();

		// Captured after setup so HUDOriginPos reflects the HUD's resting place before any
		// MovePlayerHUD animation runs.
		_hudOriginPos = _hud.transform.position;

		GameObject finalOwnBuilding = util.FindChildRecursive(HUD.transform, "own_building", true).gameObject;
		// The owned-building count starts at 0 until RefreshOwnedBlockCount writes the real count.
		util.Find(finalOwnBuilding, "label").GetComponent<UILabel>().text = "0";

		if (IsExitPlayer == false)
		{
			// During the in-game tutorial, only the local player's flag stays visible.
			bool isDisableNationalFlag = (GameGlobal.Instance().isIngameTutorial && _main.CurrentMyPlayerID != _userInfo.accountSeq);
			util.Find(_hud, "main/national_flag").SetActive(!isDisableNationalFlag);

			UITexture flag = util.Find(_hud, "main/national_flag/flag").GetComponent<UITexture>();
			NationalFlagInfo info = DataManager.instance.GetNationalFlagInfo(CountryCode);
			string flag_full_path = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, info.resourcePath);
			UtilForNGUI.SetTexture2(flag, flag_full_path);

			// Search Honor Info
			HONOR_REWARD honorInfo = DataManager.instance.GetHonorReward(_userInfo.rankhonorIndex);
			if (honorInfo != null)
			{
				if (!string.IsNullOrEmpty(honorInfo.groundEffectName))
				{
					// Models that use 3D get ground and tail effects on render_object; 2D
					// characters get them on the "main" child.
					if (itemInfo.use3D > 0)
						util.AddChild(util.Find(gameObject, "render_object"), ResourceManager.Load<GameObject>(honorInfo.groundEffectName));
					else
						util.AddChild(util.FindChildRecursive(gameObject.transform, "main").gameObject, ResourceManager.Load<GameObject>(honorInfo.groundEffectName));
				}
			}
			// Search Tail Status Effect
			CHARACTER_TAIL_EFFECT tailInfo = DataManager.instance.GetCharacterTailEffect(_equipInfo.character.grade);
			// The tail effect is chosen by character grade alone. Its resource path gets the
			// "Effect/" prefix here, unlike the honor effect name, which is used as given.
			if (tailInfo != null)
			{
				if (!string.IsNullOrEmpty(tailInfo.tailEffectName))
				{
					if (itemInfo.use3D > 0)
						util.AddChild(util.Find(gameObject, "render_object"), ResourceManager.Load<GameObject>(string.Format("Effect/{0}", tailInfo.tailEffectName)));
					else
						util.AddChild(util.FindChildRecursive(gameObject.transform, "main").gameObject, ResourceManager.Load<GameObject>(string.Format("Effect/{0}", tailInfo.tailEffectName)));
				}
			}

			GameObject start_bonus = util.Find(_hud, "START_BONUS");
			int index = _main.GetHUDIndex(PlayerID);

			// HUD의 1, 2번은 캐릭터 좌우의 위치에 따라 텍스트 정렬이 다릅니다.
			// 시작보너스, 발동중스킬, 캡틴효과 ui에서 지역변수로 사용해야합니다.
			if (index == 1 || index == 2)
			{
				util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_START_ITEM_INSTANCES_CITY_CONQUERED_L"));
				util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_START_ITEM_INSTANCES_FACTOR_L"));
				util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_START_ITEM_INSTANCES_INCREASE_L"));
				util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_START_ITEM_START_MONEY_BONUS_L"));
				util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_START_ITEM_SUPPORT_INVESTMENT_L"));
			}
			else
			{
				// Only HUD position 0 also receives the hidden ability-buff HUD prefab. In
				// observer mode, that position shows its SkillInfo1 panel as well.
				if (index == 0)
				{
					GameObject ability = util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_ITEM_STATUS_SKILL_ABILITYBUFF_HUD"));
					ability.SetActive(false);

					if (GameGlobal.Instance().isObserverMode)
					{
						util.FindChildRecursive(HUD.transform, "SkillInfo1", true).gameObject.SetActive(true);
					}
				}
				util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_START_ITEM_INSTANCES_CITY_CONQUERED_R"));
				util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_START_ITEM_INSTANCES_FACTOR_R"));
				util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_START_ITEM_INSTANCES_INCREASE_R"));
				util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_START_ITEM_START_MONEY_BONUS_R"));
				util.AddChild(start_bonus, ResourceManager.Load<GameObject>("Prefab/INGAME_START_ITEM_SUPPORT_INVESTMENT_R"));
			}
		}
		else
		{
			// Going through the setter hides the flag and bankruptcy icon for a player who has
			// already left.
			IsExitPlayer = true;
		}

		// Every HUD starts darkened because _isDark begins false. OnGetTurn brightens it when this
		// player's turn starts.
		ChangeDark(true);

		IsBlockEmoticon = false;

		// Each map-ability ID enables its own HUD extra: 2 shows toll bonus, 3 shows mystery info
		// and 9 or 10 shows the charm toll count. The second charm_tolls_num call runs last and
		// decides the final state for both IDs.
		util.FindChildRecursive(_hud.transform, "TollBonusInfo").gameObject.SetActive(_main.MapLogicInfo.mapAbilityID == 2);
		util.FindChildRecursive(_hud.transform, "mystery_info").gameObject.SetActive(_main.MapLogicInfo.mapAbilityID == 3);
		util.FindChildRecursive(_hud.transform, "charm_tolls_num").gameObject.SetActive(_main.MapLogicInfo.mapAbilityID == 9);

		util.FindChildRecursive(_hud.transform, "charm_tolls_num").gameObject.SetActive(_main.MapLogicInfo.mapAbilityID == 9 || _main.MapLogicInfo.mapAbilityID == 10);
		
		if (_equipInfo.character != null)
		{
			// Here the grade is compared after subtracting 2, the opposite offset from the badge
			// loop above. Only those four matches get a special background; every other grade uses
			// "bg_char".
			if (_equipInfo.character.grade - 2 == (int)Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_5)//7
				_spGradeBox.spriteName = "bg_char_6star";
			else if (_equipInfo.character.grade - 2 == (int)Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_6)//8
				_spGradeBox.spriteName = "bg_char_6star_gold";
			else if (_equipInfo.character.grade - 2 == (int)Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_7)//9
				_spGradeBox.spriteName = "bg_char_6star_platinum";
			else if (_equipInfo.character.grade - 2 == (int)Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8)//10
				_spGradeBox.spriteName = "bg_char_6star_diamond";
			else
				_spGradeBox.spriteName = "bg_char";
		}
		else
		{
			_spGradeBox.spriteName = "bg_char";
		}

		ingame_main.Player player = _main.GetPlayers()[PlayerID];

		_goGoodsActiveInfo = util.Find(_hud, "goods_slot");
		// Four fixed goods slots. Index i maps to children "PI_GOODS_0{i+1}" and
		// "slot_0{i+1}_info", so i = 0 uses PI_GOODS_01 and slot_01_info. Empty slots are skipped
		// and keep their prefab state.
		for (int i = 0; i < 4; i++)
		{
			if (_equipInfo.goodsList.goodsList[i] == null)
			{
				continue;
			}

			PrefabInstance goodsInstance = util.Find(_goGoodsActiveInfo, string.Format("PI_GOODS_{0:00}", i + 1)).GetComponent<PrefabInstance>();
			goodsInstance.Initialize();

			ITEM_GoodsHud goodsHud = util.GetOrAddComponent<ITEM_GoodsHud>(goodsInstance.Instance);
			goodsHud.Initialize(null);
			// A slot entry with a non-positive item ID still gets a HUD component, but SetGoods
			// receives -1 for both the ID and the count.
			if (_equipInfo.goodsList.goodsList[i] != null && _equipInfo.goodsList.goodsList[i].iteminfo_ID > 0)
			{
				goodsHud.SetGoods(_equipInfo.goodsList.goodsList[i].iteminfo_ID, player.PlayInfo._curGoodsActiveCount[i]);
			}
			else
			{
				goodsHud.SetGoods(-1, -1);
			}

			GameObject goInfo = util.Find(_goGoodsActiveInfo, string.Format("slot_{0:00}_info", i + 1));
			if (goInfo != null)
			{
				// Info panels start hidden and are filled now. Later they only toggle, in
				// OnClickGoodsInfo or in UpdateGoodsActiveCount(false).
				goInfo.SetActive(false);

				ITEM_GOODS goodsInfo = null;
				if (_equipInfo.goodsList.goodsList[i] != null && DataManager.instance.GetItemInfo(_equipInfo.goodsList.goodsList[i].iteminfo_ID, out goodsInfo))
				{
					UILabel labelName = util.GetComponent<UILabel>(goInfo, "back/name");
					if (labelName != null)
					{
						labelName.text = StringManager.Instance().GetString(goodsInfo.name);
					}
					UILabel labelDesc = util.GetComponent<UILabel>(goInfo, "back/desc");
					if (labelDesc != null)
					{
						labelDesc.text = StringManager.Instance().GetString(goodsInfo.desc);
					}
				}
			}
		}
	}

	/// <summary>
	/// Toggles the info panel of every slot whose item ID matches the clicked HUD. If two slots
	/// hold the same item, both panels flip together.
	/// </summary>
	private void OnClickGoodsInfo(ITEM_GoodsHud goodsHud)
	{
		ingame_main.Player player = _main.GetPlayers()[PlayerID];

		for (int i = 0; i < 4; i++)
		{
			if (_equipInfo.goodsList.goodsList[i] == null)
			{
				continue;
			}

			if ( _equipInfo.goodsList.goodsList[i].iteminfo_ID == goodsHud.GoodsId() )
			{
				GameObject goInfo = util.Find(_goGoodsActiveInfo, string.Format("slot_{0:00}_info", i + 1));
				if (goInfo != null)
				{
					if (goInfo.activeSelf)
						goInfo.SetActive(false);
					else
						goInfo.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Moves and scales the HUD in a straight line over moveTime seconds. Z is kept from the
	/// current position. Speeds are distance divided by time, so position and scale arrive
	/// together. For example, a distance of 2 over 0.5 s moves 4 units per second. The last frame
	/// may overshoot, so the final assignments snap to the exact target.
	/// </summary>
	public IEnumerator MovePlayerHUD(Vector3 targetPos, Vector3 targetScale, float moveTime)
	{
		targetPos.z = HUD.transform.position.z;
		float dis = Vector3.Distance(targetPos, HUD.transform.position);
		float moveSpeed = dis / moveTime;
		Vector3 dir = targetPos - HUD.transform.position;
		// When the target equals the current position, Normalize yields a zero vector, and the
		// loop just waits out moveTime.
		dir.Normalize();

		float disScale = Vector3.Distance(targetScale, HUD.transform.localScale);
		float moveScaleSpeed = disScale / moveTime;
		Vector3 dirScale = targetScale - HUD.transform.localScale;
		dirScale.Normalize();

		for (; 0.0f < moveTime; )
		{
			HUD.transform.position += dir * (moveSpeed * Time.deltaTime);
			HUD.transform.localScale += dirScale * (moveScaleSpeed * Time.deltaTime);

			moveTime -= Time.deltaTime;
			yield return null;
		}
		HUD.transform.position = targetPos;
		HUD.transform.localScale = targetScale;
	}

	/// <summary>
	/// True from the moment a skill-target selection opens until it closes; Onclik_PlayerHUD routes
	/// clicks by this flag.
	/// </summary>
	bool _hudBtnWaitingSkillSelect = false;
	public bool WaitingSkillSelect
	{
		get { return _hudBtnWaitingSkillSelect; }
	}

	/// <summary>
	/// The flag is set before the animation plays, so clicks during the open animation already
	/// count as skill-target picks. Opening shows a character-name alert colored with the same
	/// palette rule as SetupPlayerHUD. Closing hides that alert, the building count and the target
	/// markers.
	/// </summary>
	public IEnumerator MovePlayerHUDForSkill(bool active)
	{
		_hudBtnWaitingSkillSelect = active;

		string aniName = "ingame_hud_select_close";
		if (active)
		{
			aniName = "ingame_hud_select_open";

			GameObject char_alert = _main.GetCharAlert(PlayerID).OnShowAlert("INGAME_ALERT_CHARACTER_NAME", 1);
			UILabel lb_char_name = util.Find(char_alert, "txt_name").GetComponent<UILabel>();
			lb_char_name.text = NickName();
			if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == false)
				lb_char_name.color = _nickNameColors[SlotIndex];
			else
				lb_char_name.color = _nickNameColors_Team[SlotIndex];
        }
		else
		{
			_main.GetCharAlert(PlayerID).OffCurrentAlert(1);
			if (_main.IsShowBlockTollUI == false)
			{
				this.ShowOwnedBlockCount(false);
			}

			util.Find(_hud, "select_target").SetActive(false);
			util.Find(_hud, "touch_effect").SetActive(false);
		}

		// ani end wait;
		yield return StartCoroutine(util.WaitAnimation(HUD.GetComponent<Animation>(), aniName));

		// Rechecked after the wait because another call may have closed the selection while the
		// open animation played. The target markers appear only if selection is still open, and
		// the touch effect stays off in the tutorial.
		if (_hudBtnWaitingSkillSelect)
		{
			if (_main.IsShowBlockTollUI == false)
			{
				this.ShowOwnedBlockCount(true);
			}

			util.Find(_hud, "select_target").SetActive(true);
			util.Find(_hud, "touch_effect").SetActive(!GameGlobal.Instance().isIngameTutorial);
		}
    }

	void Onclik_PlayerHUD()
    {
		if (_hudBtnWaitingSkillSelect)
			StartCoroutine(ClickPlayerHUDForSkill());
		else
			ClickPlayerHUDForPopup();
	}

	/// <summary>
	/// A player who has left gets a chat notice instead of the player-info popup.
	/// </summary>
	public void ClickPlayerHUDForPopup()
    {
        if (IsExitPlayer == true)
        {
            ChatManager.Instance.OnNoticeChat(StringManager.Instance().GetString("s2351"));
            return;
        }

		GameObject goPopup = _main.InGamePopupManager.Show(INGAME_POPUP_TYPE.PLAYER_INFO);
		if (goPopup != null)
		{
			popup_player_info popup = goPopup.GetComponent<popup_player_info>();
			popup.Show(this);
		}
    }

	/// <summary>
	/// Clears the touch effect on every character's HUD, then hands this player's ID to the skill
	/// card HUD as the target. The player-select UI hides only after the click animation finishes.
	/// </summary>
	public IEnumerator ClickPlayerHUDForSkill()
    {
		// 터치 이펙트 비활성화
		var iter = _main.Characters.GetEnumerator();
		while (iter.MoveNext())
		{
			GameObject goChar = iter.Current.Value;
			GamePlayer gamePlayer = goChar.GetComponent<GamePlayer>();
			util.Find(gamePlayer.HUD, "touch_effect").SetActive(false);
		}

		// 스킬카드 즉시사용허가
		SkillCardHud cardHud = _main.SkillHud;
		cardHud.SetSkillTargetPlayerId(_playerID);

		yield return StartCoroutine(util.WaitAnimation(_hud.GetComponent<Animation>(), "ingame_hud_select_hud_click"));
		cardHud.VisibleUIPlayerSelect(false);
	}

	/// <summary>
	/// 어둡게 만들기
	/// </summary>
	public void ChangeDark(bool isDark)
	{
		if (_isDark == isDark)
			return;

		_isDark = isDark;

		// alpha값 변경.
		UIWidget[] widget_list = _hud.GetComponentsInChildren<UIWidget>(true);
		foreach (UIWidget w in widget_list)
		{
			// 어두워지지 않는 항목
			if (w.GetComponent<ColorKeeper>() != null)
				continue;

			if (isDark == true)
			{
				Color wColor = w.color;
				wColor.r *= 0.5f; wColor.g *= 0.5f; wColor.b *= 0.5f;
				w.color = wColor;
			}
			else
			{
				Color wColor = w.color;
				wColor.r *= 2f; wColor.g *= 2f; wColor.b *= 2f;
				w.color = wColor;
			}
		}
	}

	/// <summary>
	/// Pulses the white gauge's alpha between 0 and 1 at 4 units per second, so each half-sweep
	/// takes about 0.25 s. It runs while the white gauge is active; hiding it in OnLostTurn ends
	/// the loop on its next frame.
	/// </summary>
	public IEnumerator BlinkProgressBar()
	{
		_limitTimeProgressBarWhite.SetActive(true);
		UISprite progressBarSprite = util.Find(_limitTimeProgressBarWhite, "Foreground").GetComponent<UISprite>();
		float alpha = 1.0f;
		bool down = true;

		while (_limitTimeProgressBarWhite.activeSelf)
		{
			if (!_isPausedTurn && !_main.IsPausedTurnBySkill)
			{
				// Alpha can step a little past 0 or 1 on one frame; the direction flips on the
				// next frame.
				if (alpha >= 1.0f)
					down = true;
				else if (alpha <= 0.0f)
					down = false;

				if (down)
					alpha -= 4.0f * Time.deltaTime;
				else
					alpha += 4.0f * Time.deltaTime;

				progressBarSprite.color = new Color(progressBarSprite.color.r, progressBarSprite.color.g, progressBarSprite.color.b, alpha);
			}
			else
			{
				// While paused, the white gauge is fully transparent, and the pulse resumes from 0
				// once play continues.
				alpha = 0.0f;
				progressBarSprite.color = new Color(progressBarSprite.color.r, progressBarSprite.color.g, progressBarSprite.color.b, alpha);
			}

			yield return null;
		}
	}

	/// <summary>
	/// 플레이어의 점멸 시간 처리
	/// </summary>
	/// <returns></returns>
	public IEnumerator ProcessLimitTime()
	{
		// Maps without a turn time limit skip the whole timer.
		if (!_main.UsePlayerTurnLimiTime) yield break;

		float remainTime = _main.MapLogicInfo.playerTurnLimiTime;
		int showBalloonType = 0;
		
		// Each tick waits 0.1 s and subtracts a fixed 0.1 rather than real elapsed time. A 20 s
		// limit takes about 201 ticks before remainTime drops below zero. Paused ticks still wait
		// but do not subtract.
		while (0.0f <= remainTime)
		{
			if (!_isPausedTurn && !_main.IsPausedTurnBySkill)
			{
				remainTime -= 0.1f;
				_limitTimeProgressBar.GetComponent<UISlider>().value = remainTime / _main.MapLogicInfo.playerTurnLimiTime;
				_limitTimeProgressBarWhite.GetComponent<UISlider>().value = remainTime / _main.MapLogicInfo.playerTurnLimiTime;
				// In story mode, once 10 seconds have passed, the INPUT_DELAY script is requested
				// on every following tick. The local player passes equip ID 0 instead of its AI
				// equip ID.
				if (StorymodeManager.Instance._isPlaying)
				{
					float passedTime = _main.MapLogicInfo.playerTurnLimiTime - remainTime;
					if (passedTime >= 10.0f) // 10초
					{
						// 스토리모드는 일단 캡틴만 곁들여진다.
						int aiEquipID = StorymodeManager.Instance.GetAiUserEquipID(_playerID);
						if (_main.CurrentMyPlayerID == _playerID)
							aiEquipID = 0;

						StorymodeManager.Instance.ProcessIngameScript(_main, STORY_INGAME_SCRIPT_TYPE.INPUT_DELAY, new object[] { aiEquipID });
					}
				}
				else
				{
					if (!_main.IsOwnerTurn())
					{
						float passedTime = _main.MapLogicInfo.playerTurnLimiTime - remainTime;
						// showBalloonType gives the order: the second time-over balloon can show
						// only after the first, and each shows at most once per timer run.
						if (showBalloonType == 0 && _main.MapLogicInfo.timeOverBalloonTime[0] < passedTime)
						{
							StartCoroutine(_main.ShowEmotionBalloon(_playerID, EMOTION_TYPE.ET_TIME_OVER_1, string.Empty, 0, true));
							showBalloonType++;
						}
						if (showBalloonType == 1 && _main.MapLogicInfo.timeOverBalloonTime[1] < passedTime)
						{
							StartCoroutine(_main.ShowEmotionBalloon(_playerID, EMOTION_TYPE.ET_TIME_OVER_2, string.Empty, 0, true));
							showBalloonType++;
						}
					}
				}

				// BlinkProgressBar activates the white gauge at once, so this check starts the
				// blink only once: on the first tick with under 8 seconds left.
				if (_limitTimeProgressBarWhite.activeSelf == false && remainTime < 8.0f)
					StartCoroutine("BlinkProgressBar");
			}

			yield return new WaitForSeconds(0.1f);
		}

		// The sliders are pinned to empty because the last tick can leave remainTime slightly
		// negative.
		_limitTimeProgressBar.GetComponent<UISlider>().value = 0.0f;
		_limitTimeProgressBarWhite.GetComponent<UISlider>().value = 0.0f;
	}

	/// <summary>
	/// Darkens the HUD, clears any pause and stops the timer by name. Both gauges are reset to
	/// full, and hiding the white gauge also ends BlinkProgressBar.
	/// </summary>
	public void OnLostTurn()
	{
		ChangeDark(true);
		_isPausedTurn = false;

		// Stopping by string works only because the timer was started with the same string name in
		// OnGetTurn.
		StopCoroutine("ProcessLimitTime");
		_limitTimeProgressBar.GetComponent<UISlider>().value = 1.0f;
		_limitTimeProgressBarWhite.GetComponent<UISlider>().value = 1.0f;
		_limitTimeProgressBarWhite.SetActive(false);
	}

	public void OnGetTurn()
	{        
		// Stopping before starting means a repeated call restarts the timer from the full limit
		// instead of running two timers.
		ChangeDark(false);

		StopCoroutine("ProcessLimitTime");
		StartCoroutine("ProcessLimitTime");
	}


    public void OnPauseTurn(bool bIs)
    {
        _isPausedTurn = bIs;
    }

	#region BuffEffect

	/// <summary>
	/// Only acts while the buff panel is shown. HUD positions 0 and 1 play the variant named
	/// "bottom"; the others play "top".
	/// </summary>
	public void EnlargeBuffUI()
	{
		if (_buffInfo.activeSelf)
		{
			if (_main.GetHUDIndex(PlayerID) < 2)   //상단 UI
			{
				_buffInfo.GetComponent<Animation>().Play("ingame_ui_hud_skill_info_bottom");
			}
			else   //하단 UI
			{
				_buffInfo.GetComponent<Animation>().Play("ingame_ui_hud_skill_info_top");
			}
		}
	}

    /// <summary>
    /// Syncs this HUD with the server-side buff on this player's ingame_main record. causeType -1
    /// refreshes text and alerts only. Any other value also mounts the buff's character effect;
    /// 4001 and 1101 add a HUD target marker, and some causes wait for intro effects. Several
    /// branches yield, so later steps can run seconds after the call.
    /// </summary>
    public IEnumerator RefreshPlayerBuffUI( int causeType = -1)
    {
		ingame_main.Player pl = _main.GetPlayers()[_playerID];
        BUFF_INFO plBuffInfo = pl.GetBuffInfo();
        
		// No destroy alert plays when a buff is first applied, when the same type is refreshed, or
		// when the buff is cleared to BFT_NONE.
		if (_curCharBuffType != BUFF_TYPE.BFT_NONE && plBuffInfo.buffType != BUFF_TYPE.BFT_NONE && _curCharBuffType != plBuffInfo.buffType)
		{
            // The destroy alert's color follows the previous buff's effect type, not the new one.
            BUFF_INFO prevBuffInfo = DataManager.instance.GetBuffInfo(_curCharBuffType);

            GameObject destroyAlert = null;
            if (prevBuffInfo.buffEffectType == BUFF_EFFECT_TYPE.BET_BUFF)
                destroyAlert = _buffDestroyAlert;
            else
                destroyAlert = _debuffDestroyAlert;

            destroyAlert.SetActive(true);

            // Places the alert under the character: the world position becomes viewport
            // coordinates in the character's camera, then a world point in the UI camera. It sits
            // 0.1 lower with Z forced to 0, the same math as UpdateBuffAlertPos.
            Camera wCamera = NGUITools.FindCameraForLayer(gameObject.layer);
            Camera uiCamera = NGUITools.FindCameraForLayer(destroyAlert.layer);
            Vector3 pos = uiCamera.ViewportToWorldPoint(wCamera.WorldToViewportPoint(gameObject.transform.position));
            pos.y -= 0.1f;
            pos.z = 0.0f;
            destroyAlert.transform.position = pos;

            _curAlert.GetComponent<Animation>().Play("ingame_alert_out");

            yield return StartCoroutine(util.WaitAnimation(destroyAlert.GetComponent<Animation>(), "ingame_alert_skill_destroy"));

            destroyAlert.SetActive(false);
        }

        // Updated only after the destroy sequence, so the comparison above always uses the type
        // that was actually on screen.
        _curCharBuffType = plBuffInfo.buffType;

		if (plBuffInfo.buffType != BUFF_TYPE.BFT_NONE)
		{
			// 캐릭 스킬발생시 주문타겟 필터
			if (causeType == 4001)
			{
				StartCoroutine(util.DelayDeactive(util.Find(HUD, "eff_Target_hud"), 3.0f));
				yield return StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_target_character"));
			}

			// Show HUD buff status UI
			_buffInfo.SetActive(true);
			_buffInfo.transform.localScale = Vector3.one;
			// The room's starting money. Percentage buffs scale from it: with 1,000,000 and a
			// value of 15, the text shows 150,000. The multiply runs before the divide on long, so
			// small percentages are not truncated to zero.
			long startJoy = GameGlobal.Instance().RoomInfo.roomGameStart;

			// Each branch passes exactly the arguments that buff's description string expects.
			// Trigger-player branches look up the caster by triggerPlayerId.
			if (plBuffInfo.buffType == BUFF_TYPE.BFT_LOSE_MONEY_BY_DICE || plBuffInfo.buffType == BUFF_TYPE.BFT_SPEEDING || plBuffInfo.buffType == BUFF_TYPE.BFT_BAN_PASS_BY)
			{
				ingame_main.Player triggerPlayer = _main.GetPlayers()[plBuffInfo.triggerPlayerId];
				long value = startJoy * (long)plBuffInfo.value / 100;
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc), StringManager.Instance().GetStringFromMoney(value), triggerPlayer.NickName()));
			}
			else if (plBuffInfo.buffType == BUFF_TYPE.BFT_HOSTAGE_UNTIL_GET_SKILL || plBuffInfo.buffType == BUFF_TYPE.BFT_WANTED_UNTIL_PASS_START
				|| plBuffInfo.buffType == BUFF_TYPE.BFT_MYSTERY_COMMISSION || plBuffInfo.buffType == BUFF_TYPE.BFT_SUPER_COUNTER
				|| plBuffInfo.buffType == BUFF_TYPE.BFT_MOVE_RANDOM_ON_LESS_DICE || plBuffInfo.buffType == BUFF_TYPE.BFT_MULTIPLE_DICE_NUM)
			{
				ingame_main.Player triggerPlayer = _main.GetPlayers()[plBuffInfo.triggerPlayerId];
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc), (int)plBuffInfo.value, triggerPlayer.NickName()));
			}
			else if (plBuffInfo.buffType == BUFF_TYPE.BFT_LUCKY_SEVEN || plBuffInfo.buffType == BUFF_TYPE.BFT_SUPER_COUNTER_2)
			{
				ingame_main.Player triggerPlayer = _main.GetPlayers()[plBuffInfo.triggerPlayerId];
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc), (long)plBuffInfo.value, triggerPlayer.NickName()));
			}
			else if (plBuffInfo.buffType == BUFF_TYPE.BFT_GET_MONEY_BY_DICE || plBuffInfo.buffType == BUFF_TYPE.BFT_GET_PLAYER_MONEY_BY_DICE)
			{
				long value = startJoy * (long)plBuffInfo.value / 100;
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc), StringManager.Instance().GetStringFromMoney(value)));
			}
			else if (plBuffInfo.buffType == BUFF_TYPE.BFT_TOUR)
			{
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc), startJoy, plBuffInfo.value));
			}
			else if (plBuffInfo.buffType == BUFF_TYPE.BFT_APPLY_TOLL_INCREASE_BY_TURN)
			{
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc), (long)plBuffInfo.additionalData, (long)plBuffInfo.value));
			}
			else if (plBuffInfo.buffType == BUFF_TYPE.BFT_NO_ENTRY || plBuffInfo.buffType == BUFF_TYPE.BFT_MOVE_RANDOM_ON_CLEAR
				|| plBuffInfo.buffType == BUFF_TYPE.BFT_BAN_PASS_BY_2 || plBuffInfo.buffType == BUFF_TYPE.BFT_SECRET_DOOR
				|| plBuffInfo.buffType == BUFF_TYPE.BFT_UNKNOWN_ADDRESSEE || plBuffInfo.buffType == BUFF_TYPE.BFT_GREEDY_PERSON
				|| plBuffInfo.buffType == BUFF_TYPE.BFT_APPLY_TOLL_INCREASE_N_SUMMON_ENEMY)
			{
				ingame_main.Player triggerPlayer = _main.GetPlayers()[plBuffInfo.triggerPlayerId];
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc), triggerPlayer.NickName()));
			}
			else if (plBuffInfo.buffType == BUFF_TYPE.BFT_RUN_AND_HEAT2)
			{
				// Two numbers are derived from one value: a value of 35 gives jackpotGetProb 3
				// (integer division by 10) and refundDecRate 700 (value × 20).
				int jackpotGetProb = (int)plBuffInfo.value / 10;
				double refundDecRate = plBuffInfo.value * 20;
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc),(long)plBuffInfo.additionalData, (long)plBuffInfo.value, jackpotGetProb, refundDecRate));

			}
			else if (plBuffInfo.buffType == BUFF_TYPE.BFT_SMASHING)
			{
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc), (long)plBuffInfo.value, (long)plBuffInfo.additionalData));
			}
			else if (plBuffInfo.buffType == BUFF_TYPE.BFT_GIRL_CRUSH)
			{
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc), plBuffInfo.value, plBuffInfo.additionalData));
			}
			else if (plBuffInfo.value != 0)
			{
				_buffScrollText.SetText(string.Format(StringManager.Instance().GetString(plBuffInfo.buffDesc), (long)plBuffInfo.value));
			}
			else
			{
				_buffScrollText.SetText(StringManager.Instance().GetString(plBuffInfo.buffDesc));
			}

			// The icon and the alert each show exactly one of the buff or debuff variants,
			// matching the new buff's effect type.
			_buffIcon.SetActive(plBuffInfo.buffEffectType == BUFF_EFFECT_TYPE.BET_BUFF);
			_debuffIcon.SetActive(plBuffInfo.buffEffectType == BUFF_EFFECT_TYPE.BET_DEBUFF);

			_buffAlert.SetActive(plBuffInfo.buffEffectType == BUFF_EFFECT_TYPE.BET_BUFF);
			_debuffAlert.SetActive(plBuffInfo.buffEffectType == BUFF_EFFECT_TYPE.BET_DEBUFF);

			if (plBuffInfo.buffEffectType == BUFF_EFFECT_TYPE.BET_BUFF)
			{
				_curAlert = _buffAlert;
			}
			else
			{
				_curAlert = _debuffAlert;
			}

			_curAlert.GetComponent<Animation>().Play("ingame_alert_in");

			GameObject alert = _curAlert;
			UILabel skillNameLabel = util.FindChildRecursive(alert.transform, "skill_name").gameObject.GetComponent<UILabel>();
			UILabel skillTurnLabel = util.FindChildRecursive(alert.transform, "skill_turn").gameObject.GetComponent<UILabel>();

			StringManager.Instance().FillUILabel(skillNameLabel, plBuffInfo.buffName);

			// A remaining count of 0 is shown as a count of 1, and a negative count is shown as
			// "∞". A positive count uses the turn-based string instead, so 3 shows as three turns.
			if (plBuffInfo.remainTurnCount == 0)
			{
				skillTurnLabel.text = string.Format(StringManager.Instance().GetString("p_skillbuffcount"), 1);
			}
			else if (plBuffInfo.remainTurnCount < 0)
			{
				skillTurnLabel.text = string.Format(StringManager.Instance().GetString("p_skillbuffcount"), "∞");
			}
			else
			{
				skillTurnLabel.text = string.Format(StringManager.Instance().GetString("p_skillbuffturn"), plBuffInfo.remainTurnCount);
			}

			// Update Alert position
			StartCoroutine("UpdateBuffAlertPos");

			// Without a cause, the existing character effect is left as it is; with one, it is
			// cleared and replaced by the effect for the buff type.
			if (causeType != -1)
			{
				#region Mount Buff Effect
				_buffEffectControl.ClearBuffEffect(0);

				switch (plBuffInfo.buffType)
				{
				    case BUFF_TYPE.BFT_STEAL_BLOCK:
					{
						StartCoroutine(StartStealBlockBuffEffect());
					}
					break;

				case BUFF_TYPE.BFT_FIX_DOUBLE_DICE:
				case BUFF_TYPE.BFT_FIX_DOUBLE_DICE_BUFF:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Haste"));
                    }
					break;

                case BUFF_TYPE.BFT_APPLY_TOLL_INCREASE:
                case BUFF_TYPE.BFT_CURSE_REAPERCY:
                case BUFF_TYPE.BFT_CURSE_REAPERCY_PLUS:
                case BUFF_TYPE.BFT_APPLY_TOLL_INCREASE_N_SUMMON_ENEMY:
					{
                        // During the before-skill phase, a cause below 1000 plays the draw curse. The
                        // other causes choose their own effect. The 1101 path waits the full
                        // three-second target marker before cursing.
                        if (_main.CurTurnPhase == ingame_main.TURN_PHASE.BEFORE_SKILL_PHASE && causeType < 1000)
                        {
                            StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Draw_Curse"));
                        }
                        else if (causeType == (int)SKILL_TYPE.ST_LEAVE_IT_TO_CHANCE) {
                            StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_LeaveItToChance1"));
                        } 
                        else if (causeType == 1101) {
                            yield return StartCoroutine(util.DelayDeactive(util.Find(HUD, "eff_Target_hud"), 3.0f));
                            StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Curse"));
                        }
                        else if (causeType == (int)SKILL_TYPE.ST_ALERADY_DEATH)
                        {
                            StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_already_dead_1", 0, false));
                        }
                        else {
                            StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Curse"));
                        }
					}
					break;

                    
				case BUFF_TYPE.BFT_APPLY_TOLL_DECREASE:
                    StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Discount_Coupon_1"));
					break;

                case BUFF_TYPE.BFT_GET_MONEY_FROM_PASSED_CHAR:
				case BUFF_TYPE.BFT_RUN_AND_HEAT:
				case BUFF_TYPE.BFT_DAGGER_OF_DARKNESS:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Ambush_1"));
					}
					break;

				case BUFF_TYPE.BFT_SPEEDING:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Speeding_1"));
                    }
					break;

				case BUFF_TYPE.BFT_HIGH_JUMP:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_High_Jump"));
                    }
					break;

				case BUFF_TYPE.BFT_LUCKY_SEVEN:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Lucky_Seven_1"));
                    }
					break;

				case BUFF_TYPE.BFT_GET_MONEY_BY_DICE:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Dice_of_blessing_1"));
                    }
					break;

				case BUFF_TYPE.BFT_LOSE_MONEY_BY_DICE:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Divine_Judgment_1"));
                    }
					break;

                // Turns the character toward the previous block. A 2D character flips by X scale
                // and sprite. A 3D character flips its mesh, using its source scale.
                case BUFF_TYPE.BFT_U_TURN:
                    {
                        StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Uturn"));
                        ingame_main.Block from = _main.GetBlock(pl.CurrentBlockId());
                        GameObject currentPreBlock = _main.GetRegion(from.Prev().Id());
                        Transform nextMount = util.FindChildRecursive(currentPreBlock.transform, "char_mount");
                        Vector3 nextPos = nextMount.transform.position;

                        GameObject goRenderObj = util.Find(gameObject, "render_object");
                        //Check 3D Object
                        ingame_character character = _main.GetIngameCharacter(pl.AccountId());
                        if (character.Use3D == false)
                        {
                            if (nextPos.x > gameObject.transform.position.x)
                            {
                                goRenderObj.transform.localScale = new Vector3(-1, 1, 1);
                                character.FlipSprite(true);
                            }
                            else
                            {
                                goRenderObj.transform.localScale = new Vector3(1, 1, 1);
                                character.FlipSprite(false);
                            }
                        }
                        else
                        {
                            util.FlipMesh(goRenderObj, nextPos.x > gameObject.transform.position.x, character.SrcScale);
                        }
                    }
                    break;

				case BUFF_TYPE.BFT_CITY_TOUR:
					{
						// The city-tour effect plays on the board region under the player instead
						// of on the character.
						StartCoroutine(_main.GetRegion(pl.CurrentBlockId()).GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_City_Visit"));
                    }
					break;

				case BUFF_TYPE.BFT_LIMIT_UPGRADE_BLOCK:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Green_Belt", 0, false));
					}
					break;

				case BUFF_TYPE.BFT_FIX_ODD_DICE:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_AllOdd", 0, true, true));
					}
					break;

				case BUFF_TYPE.BFT_FIX_EVEN_DICE:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_AllEven", 0, true, true));
					}
					break;

				case BUFF_TYPE.BFT_POWER_BUILD:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_PowerBuild1", 0, false));
					}
					break;

				case BUFF_TYPE.BFT_MOVE_THE_BLESSING:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_MovetheBlessing1", 0, false, true));
					}
					break;

				case BUFF_TYPE.BFT_TOUR:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Tour1"));
                    }
					break;

				case BUFF_TYPE.BFT_PUSH_MAN:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Pushman", 0, false));
					}
					break;

				case BUFF_TYPE.BFT_KEROPPI_PUSH:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_PushOfKeroppi_1", 0, false));
					}
					break;

				case BUFF_TYPE.BFT_FRAUD_DEAL:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("Eff_skill_FraudDeal1", 0, false));
					}
					break;

				case BUFF_TYPE.BFT_BAN_PASS_BY:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_YourStop_1", 0, false));
                    }
					break;

				case BUFF_TYPE.BFT_BLACK_OUT:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_BlackOut", 0, false));
					}
					break;

				case BUFF_TYPE.BFT_SLOW:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Slow", 0, false));
                    }
					break;

				case BUFF_TYPE.BFT_SLOW_N_DECREASE_GOODS_ACTIVE_RATE:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_great_slow"));
					}
					break;

				case BUFF_TYPE.BFT_FUNDAGE_COLLECTION:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_XmarsMoney_1", 0, false));
					}
					break;

				case BUFF_TYPE.BFT_DISCHARGE:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Discharge_1", 0, false));
                    }
					break;

				case BUFF_TYPE.BFT_DICEUPCHAR:
				case BUFF_TYPE.BFT_DICE_ODD_MOVE_ENEMY:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Diceupchar_1", 0, false));
                    }
					break;

				case BUFF_TYPE.BFT_DICECONTROL:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_DiceControl", 0, true, true));
						// Shows only the number object matching the fixed dice value. For example,
						// a value of 7 enables number_7 and hides number_2 to number_12 otherwise.
						for (int i = 2; i < 13; ++i)
						{
							util.Find(_buffEffectControl.CurBuffEffect[0], string.Format("number/number_{0}", i)).SetActive(( ((int)plBuffInfo.value) == i));
						}
					}
					break;

				// The shot starts at the caster's character, flies to this character at Z -20 over
				// one second, and has its particles cleared before it is hidden. The hit effect
				// then plays on this character.
				case BUFF_TYPE.BFT_BAN_BUYOUT:
					{
						// Anesthetic Shot.
						GameObject trigger = _main.Characters[plBuffInfo.triggerPlayerId];
						_goSkillAnestheticShot.transform.position = new Vector3(trigger.transform.position.x, trigger.transform.position.y, -20);
						_goSkillAnestheticShot.SetActive(true);
						yield return StartCoroutine(util.MovePosition(_goSkillAnestheticShot, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -20), 1.0f));

						// 파티클 클리어 후 모션
						var ps = _goSkillAnestheticShot.GetComponentsInChildren<ParticleSystem>(true);
						foreach (var iter in ps)
							iter.Clear();
						_goSkillAnestheticShot.SetActive(false);

						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_AnestheticShotsFired_2"));
                    }
					break;

				case BUFF_TYPE.BFT_HOSTAGE_UNTIL_GET_SKILL:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_SecuringHostages", 0, false));
                    }
					break;

				case BUFF_TYPE.BFT_WANTED_UNTIL_PASS_START:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_BountyWanted_1", 0, false));
                    }
					break;

				case BUFF_TYPE.BFT_CONFUSION:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_CompassDisappeared"));
                    }
					break;

				case BUFF_TYPE.BFT_SHIPWRECK:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Shipwreck"));
                    }
					break;

				case BUFF_TYPE.BFT_AVOID_ENEMY_CITY:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_CrewRecruitment"));
					}
					break;

				case BUFF_TYPE.BFT_ARRIVE_ENEMY_CITY:
				case BUFF_TYPE.BFT_BROKEN_BREAK:
				{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_MapOfNavy"));
					}
					break;

				case BUFF_TYPE.BFT_EMERGENCE_PIRATE:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_EmergencePirate"));
                    }
					break;

				case BUFF_TYPE.BFT_FIX_DOUBLE_DICE_AND_JUMP:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Flight"));
					}
					break;   

				case BUFF_TYPE.BFT_APPLY_TOLL_INCREASE_BY_TURN:
					{
						if (plBuffInfo.value != 0)
							StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_MoreAndMore"));
					}
					break;

                case BUFF_TYPE.BFT_RUBBER_PULL:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Rubber1"));
					}
					break;

                case BUFF_TYPE.BFT_RUBBER_PULL_REVERSE:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_rubber_reverse_1"));
					}
					break;

                case BUFF_TYPE.BFT_INTO_THE_MIRROR:
				case BUFF_TYPE.BFT_AVOID_ENEMY_BLOCK_MYBLOCK_SUMMON_ENEMY:
                    {
                        StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_IntoTheMirror"));
                    }
                    break;
                case BUFF_TYPE.BFT_NO_ENTRY:
                    {
                        StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_NoEntry"));
                    }
                    break;

                case BUFF_TYPE.BFT_SUPER_COUNTER:
                {
                    yield return StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_SuperCounter"));
                    StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_SuperCounter2", 0, false, false));
                }
                break;

                case BUFF_TYPE.BFT_BET_WINNIG_MOVE:
                {
                    // Marks every occupied deal block owned by an opposing team. It then plays a
                    // second effect, on layer index 1, on every non-bankrupt opposing player's
                    // character.
                    foreach (ingame_main.Block iter in _main.GetBlocks().Values)
                    {
                        ingame_main.Block block = iter;
                        if (block.BlockType() == ingame_main.Block.Type.BT_DEAL && block.IsEmpty() == false && _main.IsSameTeam(_playerID, block.Owner) == false)
                        {
                            GameObject regionGameObject = _main.GetRegion(block.Id());
                            StartCoroutine(regionGameObject.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_BetWinnigMove", 0, false));
                        }
                    }

                    var iterPlayer = _main.GetPlayers().GetEnumerator();
                    while (iterPlayer.MoveNext())
                    {
                        ingame_main.Player player = iterPlayer.Current.Value;
                        if (player.Bankruptcy == false && _main.IsSameTeam(player.AccountId(), _playerID) == false)
                        {
                            GamePlayer gamePlayer = _main.GetPlayInfo(player.AccountId());
                            StartCoroutine(gamePlayer.BuffEffectControl.StartBuffEffect("eff_skill_BetWinnigMove3", 1, false));
                        }
                    }
                }
                break;

                case BUFF_TYPE.BFT_MOVE_RANDOM_ON_CLEAR:
                case BUFF_TYPE.BFT_MOVE_RANDOM_ON_LESS_DICE:
                {
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_RevengeOfKuromi_1", 0, false));
                    }
					break;

				case BUFF_TYPE.BFT_FIX_POSITION:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_MischiefOfBatsumaru_1", 0, false));
					}
					break;

				case BUFF_TYPE.BFT_DICE_CONTROL_BY_BLOCK_COUNT:
                        // Numbers 1 to 24 exist, and only the one equal to this player's
                        // owned-block count turns on. A count of 0 or above 24 leaves none
                        // visible.
                        int blockCount = _main.GetOwnedBlockCount(PlayerID);
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_DiceOfCinnamonroll", 0, true, true));
                        for (int i = 1; i < 25; ++i)
                        {
                            util.Find(_buffEffectControl.CurBuffEffect[0], string.Format("number/number_{0}", i)).SetActive((blockCount == i));
                        }
					break;

				case BUFF_TYPE.BFT_CRAPSHOOT_OF_KITTY:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_CrapshootOfKitty_1"));
					}

					break;

				case BUFF_TYPE.BFT_SEA_FISHING:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_SeaFishing_1", 0, false));
					}
					break;

				case BUFF_TYPE.BFT_HORROR_SPEEDING:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_HorrorSpeeding_1"));
					}
					break;

				case BUFF_TYPE.BFT_SMALL_TORNADO:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_SmallTornado_1"));
					}
					break;

				case BUFF_TYPE.BFT_POWER_UP:
				case BUFF_TYPE.BFT_INCREASE_TOLL_BY_DICE_NUM:
				case BUFF_TYPE.BFT_TWO_SPA:
					{
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_PowerUp_1"));
                    }
					break;

				case BUFF_TYPE.BFT_FREEZE:
					{
						// Freeze, Doll, Super Counter and Robbery wait for a one-shot intro effect
						// and then start a second effect with different flags.
						yield return StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Freeze_1"));
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Freeze_2", 0, false));
					}
					break;

				case BUFF_TYPE.BFT_DOLL:
				case BUFF_TYPE.BFT_DOLL_REVERSE:
					{
						yield return StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Doll_1"));
						StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Doll_2", 0, false));
					}
					break;
				case BUFF_TYPE.BFT_GET_EMPTY_CITY_PASSED_COUNT:
					{
						yield return StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_OvertakingExpert"));
					}
					break;
                case BUFF_TYPE.BFT_BAN_PASS_BY_2:
                    {
                        StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_FlyCharacter"));
                    }
                    break;
                case BUFF_TYPE.BFT_SECRET_DOOR:
                    {
                        StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_SecretDoor"));
                    }
                    break;
                case BUFF_TYPE.BFT_NEW_TOWN:
                    {
                        StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_newtown_1", 0, false));
                    }
                    break;
                case BUFF_TYPE.BFT_UNKNOWN_ADDRESSEE:
                    {
                        StartCoroutine(_buffEffectControl.StartBuffEffect("eff_Skill_UnknownAddressee", 0, false));
                    }
                    break;
                case BUFF_TYPE.BFT_GIRL_CRUSH:
					StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Curse"));
					break;
				}
				#endregion
			}

			// Once the buff panel is visible, the ability panel goes back to its recorded Y. In
			// the clear branch below, it takes the buff panel's spot instead.
			if (_abilityBuffInfo.activeInHierarchy == true)
			{
				Vector3 pos = _abilityBuffInfo.transform.position;
				pos.y = _abilityBuffInfoPosY;
				_abilityBuffInfo.transform.position = pos;
			}
		}
		else
		{
			// Hide HUD buff status UI
			_buffInfo.SetActive(false);

			_curAlert.SetActive(false);
			// The follow loop stops only here, when the buff clears.
			StopCoroutine("UpdateBuffAlertPos");

			_buffEffectControl.ClearBuffEffect(0);

            if (_abilityBuffInfo.activeInHierarchy == true)
				_abilityBuffInfo.transform.position = _buffInfo.transform.position;
		}
	}

	/// <summary>
	/// Never ends on its own. It reads _curAlert on each frame, so switching alerts in
	/// RefreshPlayerBuffUI moves the follow target without a restart.
	/// </summary>
	public IEnumerator UpdateBuffAlertPos()
	{
		while(true)
		{
			Camera wCamera = NGUITools.FindCameraForLayer(gameObject.layer);
			Camera uiCamera = NGUITools.FindCameraForLayer(_curAlert.layer);
			Vector3 pos = uiCamera.ViewportToWorldPoint(wCamera.WorldToViewportPoint(gameObject.transform.position));
			pos.y -= 0.1f;
			pos.z = 0.0f;
			_curAlert.transform.position = pos;
			yield return null;
		}
	}

    /// <summary>
    /// An ability buff type of -1 means none and hides the panel. Otherwise the panel shows at its
    /// recorded Y when the normal buff panel is visible, or in the buff panel's place when it is
    /// not. An enchant ID with no table entry leaves the previous text as it was.
    /// </summary>
    public void RefreshPlayerAbilityBuffUI(int enchantID = -1 )
    {
		ingame_main.Player pl = _main.GetPlayers()[_playerID];
		if (pl.AbilityBuffType != -1)
		{
			_abilityBuffInfo.SetActive(true);

			if (_buffInfo.activeInHierarchy == true)
			{
				Vector3 pos = _abilityBuffInfo.transform.position;
				pos.y = _abilityBuffInfoPosY;
				_abilityBuffInfo.transform.position = pos;
			}
			else
			{
				_abilityBuffInfo.transform.position = _buffInfo.transform.position;
			}

			SKILL_ENCHANT_ABILITY detailInfo = DataManager.instance.GetSkillEnchantAbility(enchantID);
			if (detailInfo != null)
			{
				_abilityBuffScrollText.SetText(string.Format(StringManager.Instance().GetString(detailInfo.descStringIndex), detailInfo.abilityValue[0], detailInfo.abilityValue[1]));
			}
        }
        else
        {
			_abilityBuffInfo.SetActive(false);
		}
	}

	/// <summary>
	/// Used by BFT_STEAL_BLOCK: the first robbery effect finishes before the second one starts.
	/// </summary>
	public IEnumerator StartStealBlockBuffEffect()
	{
		yield return StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Robbery_1"));

		StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Robbery_2", 0, false));
	}


	#endregion


	/// <summary>
	/// 소유건물갯수 표시
	/// </summary>
	public void RefreshOwnedBlockCount()
	{
		// Writes the live owned-block count from ingame_main; setup initialized this same label to
		// "0".
		GameObject finalOwnBuilding = util.FindChildRecursive(HUD.transform, "own_building", true).gameObject;
		util.Find(finalOwnBuilding, "label").GetComponent<UILabel>().text = _main.GetOwnedBlockCount(PlayerID).ToString();
	}

	/// <summary>
	/// 플레이어 건물갯수 
	/// </summary>
	public void ShowOwnedBlockCount(bool bShow)
	{
		GameObject refererceObj = util.Find(HUD, "ITEM");
        bool isObserverMode = GameGlobal.Instance().isObserverMode;
        if ((isObserverMode == false) || (((HUD as UnityEngine.Object).name != "HUD_01")))
        {

            if (bShow)
            {
                refererceObj.GetComponent<Animation>().Play("ingame_hud_select_building_in");
            }
            else
            {
                refererceObj.GetComponent<Animation>().Play("ingame_hud_select_item_in");
            }
        }
        else
        {
            if (bShow)
            {
                refererceObj.GetComponent<Animation>().Play("ingame_hud_select_building_in_observer");
            }
            else
            {
                refererceObj.GetComponent<Animation>().Play("ingame_hud_select_item_in_observer");
            }
        }
	}

	/// <summary>
	/// Plays a character effect chosen by goods type, then one pop-up. If the goods grants a title,
	/// the title alert is shown; otherwise the goods alert is shown for the equipped slot holding
	/// that item. Goods types not in the switch play no effect. If no equipped slot matches the
	/// item, no pop-up appears.
	/// </summary>
	public IEnumerator ShowGoodsAlert(ITEM_GOODS goods, GOODS_ALERT_TYPE goodsAlertType = GOODS_ALERT_TYPE.DEFAULT, int transcendAbilityId = 0)
	{
		switch ((GOODS_TYPE)goods.type)
		{
			case GOODS_TYPE.GT_GOD_OF_DOUBLE:
                yield return new WaitForSeconds(2.0f);//haste 중에 덮이지 않도록 딜레이줌
                StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_Double", 0, true));
				break;
			case GOODS_TYPE.GT_AUTO_DEFENSE:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_Discount_Coupon", 0, true));
                break;
			case GOODS_TYPE.GT_RYTHME_OF_DOUBLE:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_Double2", 0, true));
                break;
			case GOODS_TYPE.GT_KNIFE_OF_REVENGE:
			case GOODS_TYPE.GT_RESORT_TOLL_UP:
			case GOODS_TYPE.GT_RESORT_GUIDE:
			case GOODS_TYPE.GT_TAX_BENEFIT:
			case GOODS_TYPE.GT_PAY_CITY_TOLL:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_TollUp", 0, true));
				break;
			case GOODS_TYPE.GT_FREE_OWNERSHIP:
			case GOODS_TYPE.GT_FRIEND_OF_GHOST:
			case GOODS_TYPE.GT_MY_NEW_HOUSE:
			case GOODS_TYPE.GT_GET_CITY:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_CityGet", 0, true));
				break;
			case GOODS_TYPE.GT_CITY_TOUR_2:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_OneMore", 0, true));
				break;
			case GOODS_TYPE.GT_BLESSING_OF_START:
			case GOODS_TYPE.GT_BOYOUT_INSTEAD_OF_BLOCK:
			case GOODS_TYPE.GT_COMMEMORATIVE_COIN:
			case GOODS_TYPE.GT_REAL_ESTATE_PRINCE:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_takeover", 0, true));
				break;
			case GOODS_TYPE.GT_DOUBLE_FUND_MANAGER:
			case GOODS_TYPE.GT_VIP_CUSTOMER:
			case GOODS_TYPE.GT_WALLET_OF_FATHER:
			case GOODS_TYPE.GT_LUCKY_SEVEN:
			case GOODS_TYPE.GT_SECRET_FUND:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_money", 0, true));
				break;
			case GOODS_TYPE.GT_GIVE_ME_THE_MONEY:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_moneymove", 0, true));
				break;
			case GOODS_TYPE.GT_TOY_HAMMER:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_CityDown", 0, true));
				break;
			case GOODS_TYPE.GT_VACATION_RIP_OFF:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_ResortGet", 0, true));
				break;
			case GOODS_TYPE.GT_PRISON_MANIA:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_jail", 0, true));
				break;
			case GOODS_TYPE.GT_SECRET_GLOVES:
			case GOODS_TYPE.GT_FOUR_LEAF_CLOVER:
			case GOODS_TYPE.GT_RUN_SKILL:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_DiceControl", 0, true));
				break;
			case GOODS_TYPE.GT_TERRITORY_MARK:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_TakeoverShield", 0, true));
                break;
			case GOODS_TYPE.GT_APPLE_MAGNET:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_ItemGet", 0, true));
				break;
			case GOODS_TYPE.GT_RAGE_OF_ELEVEN:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_OneMore", 0, true));
				break;
			case GOODS_TYPE.GT_CLEAR_DEBUFF:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_Clean", 0, true));
				break;
			case GOODS_TYPE.GT_MY_BLOCK:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_StealBuilding", 0, true));
				break;
			case GOODS_TYPE.GT_RAPID_GET_SKILL:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_Skill_Get", 0, true));
				break;
			case GOODS_TYPE.GT_INVALIDATE_BLOCK:
				StartCoroutine(_buffEffectControl.StartBuffEffect("eff_goods_Block_Clean", 0, true));
				break;

            case GOODS_TYPE.GT_SPECIAL_COUPON:
                StartCoroutine(_buffEffectControl.StartBuffEffect("eff_skill_Discount_Coupon_2", 0, true));
                break;
        }

		// 굿즈 어빌리티 관련 타이틀도 있는 경우 창을 두개띄울수 없으므로 굿즈 창 생략하고 타이틀 습득창만 호출한다.
		if (goods.titleID > 0)
		{
			// Fills the title name, description and background before showing the alert, then
			// waits for the in and out animations back to back before hiding it.
			CHARACTER_TITLE_DETAIL_INFO titleInfo = DataManager.instance.GetCharacterTitleInfo(goods.titleID);
			util.Find(_titleAlert, "main/charcter_title/Label").GetComponent<UILabel>().text = StringManager.Instance().GetString(titleInfo.nameStrID);
			util.Find(_titleAlert, "main/text_02").GetComponent<UILabel>().text = StringManager.Instance().GetString(titleInfo.descStrID );
			string texPath = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.TITLE_BACKGROUND, titleInfo.backgroundResource);
			util.Find(_titleAlert, "main/charcter_title").GetComponent<UITexture>().mainTexture = ResourceManager.Load(texPath) as Texture;
			_titleAlert.SetActive(true);

			yield return StartCoroutine(util.WaitAnimation(_titleAlert.GetComponent<Animation>(), "ingame_character_title_bonus_in"));

			yield return StartCoroutine(util.WaitAnimation(_titleAlert.GetComponent<Animation>(), "ingame_character_title_bonus_out"));
			_titleAlert.SetActive(false);
		}
		else
		{
			int hudIdx = _main.GetHUDIndex(PlayerID);
			for (int cnt = 0; cnt < 4; cnt++)
			{
				// Uses the first equipped slot whose item ID matches; the break after the
				// animations stops the search at that slot.
				if (EquipInfo.goodsList.goodsList[cnt] != null && EquipInfo.goodsList.goodsList[cnt].iteminfo_ID == goods.itemInfoID)
				{
					ITEM_goods_small_list goodsSmall = util.GetOrAddComponent<ITEM_goods_small_list>(_goodsSmall);
					goodsSmall.OnInitialized(Goods.Create(EquipInfo.goodsList.goodsList[cnt], false, 0));
					goodsSmall.SetLock(false);
					goodsSmall.SetEquip(false);
					util.Find(_goodsAlert, "main/back/txt_info/text_01").GetComponent<UILabel>().text = StringManager.Instance().GetString(goods.name);
					util.Find(_goodsAlert, "main/back/txt_info/text_02").GetComponent<UILabel>().text = StringManager.Instance().GetString(goods.shortDesc);
					// Both the normal and the highlight layouts get the same texts, because the
					// alert type picks which one animates.
					util.Find(_goodsAlert, "main_highlight/back/txt_info/text_01").GetComponent<UILabel>().text = StringManager.Instance().GetString(goods.name);
					util.Find(_goodsAlert, "main_highlight/back/txt_info/text_02").GetComponent<UILabel>().text = StringManager.Instance().GetString(goods.shortDesc);
                    
					// Transcend texts are written only for a known non-zero ID. Otherwise those
					// labels keep whatever an earlier alert left in them.
					if (transcendAbilityId != 0 && DataManager.instance._goodsTranscendAbilityMap.ContainsKey(transcendAbilityId))
                    {
                        GOODS_TRANSCEND_ABILITY transData = DataManager.instance._goodsTranscendAbilityMap[transcendAbilityId];
                        util.Find(_goodsAlert, "main/back/txt_tran/text_01").GetComponent<UILabel>().text = StringManager.Instance().GetString(transData.ability_Name);
                        util.Find(_goodsAlert, "main/back/txt_tran/text_02").GetComponent<UILabel>().text = StringManager.Instance().GetGoodsTranscendAbilityDesc(transcendAbilityId);
                        
						util.Find(_goodsAlert, "main_highlight/back/txt_tran/text_01").GetComponent<UILabel>().text = StringManager.Instance().GetString(transData.ability_Name);
                        util.Find(_goodsAlert, "main_highlight/back/txt_tran/text_02").GetComponent<UILabel>().text = StringManager.Instance().GetGoodsTranscendAbilityDesc(transcendAbilityId);	
                    }
					_goodsAlert.SetActive(true);

					if (goodsAlertType == GOODS_ALERT_TYPE.HIGHLIGHT)
					{
						// Position-specific clips use hudIdx + 1 as a two-digit suffix, so HUD
						// index 2 plays "_03".
						yield return StartCoroutine(util.WaitAnimation(_goodsAlert.GetComponent<Animation>(), string.Format("ingame_good_bonus_highlight_in_{0:00}", hudIdx + 1)));
						Animation transGoodsAlertAni = util.GetComponent<Animation>(_goodsAlert, "main_highlight");
						if (transcendAbilityId == 0)
						{
							yield return StartCoroutine(util.WaitAnimation(transGoodsAlertAni, "ingame_good_bonus_normal"));
						}
                        else
                        {
							yield return StartCoroutine(util.WaitAnimation(transGoodsAlertAni, "ingame_good_bonus_trans_highlight"));
						}
						yield return StartCoroutine(util.WaitAnimation(_goodsAlert.GetComponent<Animation>(), string.Format("ingame_good_bonus_highlight_out_{0:00}", hudIdx + 1)));
					}
					else if (goodsAlertType == GOODS_ALERT_TYPE.DEFENCE_ATTACK)
					{
						// The attack side of a nullified goods plays only the out clip, with no
						// middle animation.
						yield return StartCoroutine(util.WaitAnimation(_goodsAlert.GetComponent<Animation>(), string.Format("ingame_good_bonus_nullity_out_{0:00}", hudIdx + 1)));
					}
					else if (goodsAlertType == GOODS_ALERT_TYPE.DEFENCE_DEF)
					{
						yield return StartCoroutine(util.WaitAnimation(_goodsAlert.GetComponent<Animation>(), string.Format("ingame_good_bonus_nullity_in_{0:00}", hudIdx + 1)));

						Animation transGoodsAlertAni = util.GetComponent<Animation>(_goodsAlert, "main_highlight");
						if (transcendAbilityId == 0)
						{
							yield return StartCoroutine(util.WaitAnimation(transGoodsAlertAni, "ingame_good_bonus_normal"));
						}
						else
						{
							yield return StartCoroutine(util.WaitAnimation(transGoodsAlertAni, "ingame_good_bonus_trans_nullity"));
						}
						yield return StartCoroutine(util.WaitAnimation(_goodsAlert.GetComponent<Animation>(), string.Format("ingame_good_bonus_highlight_out_{0:00}", hudIdx + 1)));
					}
					else
					{
						yield return StartCoroutine(util.WaitAnimation(_goodsAlert.GetComponent<Animation>(), "ingame_good_bonus_in"));
						Animation transGoodsAlertAni = util.GetComponent<Animation>(_goodsAlert, "main");
						if (transcendAbilityId == 0)
						{
							yield return StartCoroutine(util.WaitAnimation(transGoodsAlertAni, "ingame_good_bonus_normal"));
						}
						else
						{
							yield return StartCoroutine(util.WaitAnimation(transGoodsAlertAni, "ingame_good_bonus_trans"));
						}

						yield return StartCoroutine(util.WaitAnimation(_goodsAlert.GetComponent<Animation>(), "ingame_good_bonus_out"));
					}

					_goodsAlert.SetActive(false);
					break;
				}
			}
		}
	}

	public void IncreseTollByCharmBlockCount()
	{
		// The charm toll count lives under the own_building group and shows the player's
		// IncreseTollByCharmBlockCount value from ingame_main.
		GameObject finalOwnBuilding = util.FindChildRecursive(HUD.transform, "own_building", true).gameObject;
		ingame_main.Player player = _main.GetPlayers()[_playerID];
		util.Find(finalOwnBuilding, "charm_tolls_num/label").GetComponent<UILabel>().text = player.IncreseTollByCharmBlockCount.ToString();
	}

	/// <summary>
	/// 캐릭터 특별 고유 어빌리티 표시
	/// </summary>
	public System.Collections.IEnumerator ShowCharSpecialAbility(ITEM_GOODS goods)
	{
        util.Find(_goCharSpecialAbilityAlert, "char_eventskill_ani/main/text_01").GetComponent<UILabel>().text = StringManager.Instance().GetString(goods.name);
        util.Find(_goCharSpecialAbilityAlert, "char_eventskill_ani/main/text_02").GetComponent<UILabel>().text = StringManager.Instance().GetString(goods.shortDesc);
        
        _goCharSpecialAbilityAlert.SetActive(true);

        Animation charSpecialAbilityAlertAni = util.GetComponent<Animation>(_goCharSpecialAbilityAlert, "char_eventskill_ani");
        // If the banner has no Animation component, it is hidden at once without waiting.
        if (charSpecialAbilityAlertAni != null)
        {
            yield return StartCoroutine(util.WaitAnimation(charSpecialAbilityAlertAni, "ingame_char_skill_in"));
            yield return StartCoroutine(util.WaitAnimation(charSpecialAbilityAlertAni, "ingame_char_skill_out"));
        }

        _goCharSpecialAbilityAlert.SetActive(false);

        // 주사위 관련 이펙트 해당 능력 발동 시, 실제 이동 시까지 종일 켜지는 현상
        GameObject goCharAbilityEffect = null;
        if (goods.type == (int)GOODS_TYPE.GT_ENJOY_WORLD_TOUR)
        {
            goCharAbilityEffect = util.Find(gameObject, "eff_char_ability_tour", true);
            if (goCharAbilityEffect == null)
            {
                goCharAbilityEffect = util.AddChild(gameObject, ResourceManager.Load("Effect/Prefab/skill/eff_char_ability_tour") as GameObject);
                goCharAbilityEffect.name = "eff_char_ability_tour";
            }
        }
        else if (goods.type == (int)GOODS_TYPE.GT_INVALIDATE_BUYOUT)
        {
            goCharAbilityEffect = _main._goTakeOverFailEffect;
        }
        else if (goods.type == (int)GOODS_TYPE.GT_BETTING_SUMMON)
        {
            goCharAbilityEffect = util.Find(gameObject, "eff_char_ability_blackhole", true);
            if (goCharAbilityEffect == null)
            {
                goCharAbilityEffect = util.AddChild(gameObject, ResourceManager.Load("Effect/Prefab/skill/eff_char_ability_blackhole") as GameObject);
                goCharAbilityEffect.name = "eff_char_ability_blackhole";
            }
        }

        if (goCharAbilityEffect != null)
        {
            // The chosen effect is turned off once its particles finish, instead of staying on
            // until the character moves.
            StartCoroutine(util.DelayDeactiveByEffectAlive(goCharAbilityEffect));
        }
	}

    /// <summary>
    /// Shows or hides the goods slot panel. Showing it refreshes each equipped slot's active count
    /// from the player's play info. Hiding it also closes all four info panels.
    /// </summary>
    public void UpdateGoodsActiveCount(bool bShow)
    {
		_goGoodsActiveInfo.SetActive(bShow);

		if ( bShow )
		{
			ingame_main.Player player = _main.GetPlayers()[PlayerID];

			for (int i = 0; i < 4; i++)
			{
				if (_equipInfo.goodsList.goodsList[i] == null)
				{
					continue;
				}

				PrefabInstance goodsInstance = util.Find(_goGoodsActiveInfo, string.Format("PI_GOODS_{0:00}", i + 1)).GetComponent<PrefabInstance>();
				goodsInstance.Initialize();

				// GetComponent, not GetOrAdd, so a slot whose HUD component was never added in
				// SetupPlayerHUD is skipped without error.
				ITEM_GoodsHud goodsHud = util.GetComponent<ITEM_GoodsHud>(goodsInstance.Instance);
				if (goodsHud != null)
				{
					goodsHud.UpdateGoodsCount(_equipInfo.goodsList.goodsList[i].iteminfo_ID, player.PlayInfo._curGoodsActiveCount[i]);
				}
			}
		}
		else
		{ 
			for (int i = 0; i < 4; i++)
			{
				GameObject goInfo = util.Find(_goGoodsActiveInfo, string.Format("slot_{0:00}_info", i + 1));
				if (goInfo != null)
				{
					goInfo.SetActive(false);
				}
			}
		}
    }

    /// <summary>
    /// Refreshes the counts the same way as the show branch above but leaves the panel's visibility
    /// unchanged.
    /// </summary>
    public void UpdateGoodsActiveCount()
    {
        ingame_main.Player player = _main.GetPlayers()[PlayerID];

        for (int i = 0; i < 4; i++)
        {
            if (_equipInfo.goodsList.goodsList[i] == null)
            {
                continue;
            }

            PrefabInstance goodsInstance = util.Find(_goGoodsActiveInfo, string.Format("PI_GOODS_{0:00}", i + 1)).GetComponent<PrefabInstance>();
            goodsInstance.Initialize();

            ITEM_GoodsHud goodsHud = util.GetComponent<ITEM_GoodsHud>(goodsInstance.Instance);
            if (goodsHud != null)
            {
                goodsHud.UpdateGoodsCount(_equipInfo.goodsList.goodsList[i].iteminfo_ID, player.PlayInfo._curGoodsActiveCount[i]);
            }
        }
    }
}
