/*
 * Holds shared UI tuning values, asset paths, sprite names, NGUI colour-tag format strings and
 * enums, along with small helper classes that wrap a prefab's named child objects. Each helper's
 * Init or Initialize looks up children under the GameObject it is given and keeps them in fields.
 * Later calls such as SetOn or Set only toggle those cached objects, so the lookup has to happen
 * before them. SortButton2 and BtnTab also attach UIEventListener click handlers during Init. The
 * constants and enums carry no state and are read directly by callers.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System;

/// <summary>
/// Const members are copied into each calling assembly when it is compiled, so changing one means
/// rebuilding those callers. Colour and vector values are structs and cannot be const, so they are
/// static readonly fields that are read at run time instead.
/// </summary>
public static class UIDefine {
	public const float CharacterProgressAddVal = 20f;
	public const float CharacterProgressAccelVal = 180f;
	public const float CharacterUpgradeProgressAddVal = 4f;
	public const int CharacterStatMax = 200;
	// On value of the push settings (PlayerPrefs PushSet/PushSetTimeBox default to it).
	public const int VALUE_ON = 1;
	public const int CharacterStatMax_Ingame = 200;
	public const int CharacterStatOver = 100;
	/// <summary>
	/// Color32 converts implicitly to Color by dividing each channel by 255, so 133 becomes about
	/// 0.52 and 255 becomes 1.0. Alpha 255 keeps every one of these label colours fully opaque.
	/// </summary>
	public static readonly UnityEngine.Color CharacterCompareLabelColorPlus = new UnityEngine.Color32(133, 235, 12, 255);
	public static readonly UnityEngine.Color CharacterCompareLabelColorMinus = new UnityEngine.Color32(235, 53, 43, 255);
	public static readonly UnityEngine.Color CharacterCompareLabelColorDefault = new UnityEngine.Color32(255, 255, 255, 255);
	public static readonly UnityEngine.Color CharacterStatLabelColorDefault = new UnityEngine.Color32(228, 186, 89, 255);
	public static readonly UnityEngine.Color CharacterStatLabelColorOver = new UnityEngine.Color32(163, 58, 251, 255);
	public static readonly UnityEngine.Color CharacterStatLabelColorMaxOver = new UnityEngine.Color32(243, 41, 37, 255);
	public const float CharacterSellResultPopupDissaperTime = 2f;

	public const int CharacterPrefabDepth = 25;

	public const string CharacterSmallListTexSmallStarBronze = "Sprite/icon_group/icon_star/common_icon_star_bronze";
	public const string CharacterSmallListTexSmallStarBlue = "Sprite/icon_group/icon_star/common_icon_star_blue";
	public const string CharacterSmallListTexSmallStarPurple = "Sprite/icon_group/icon_star/common_icon_star_purple";
	public const string CharacterSmallListTexSmallStarGold = "Sprite/icon_group/icon_star/common_icon_star_gold";
	public const string CharacterSmallListTexSmallStarGold5 = "Sprite/icon_group/icon_star/common_icon_star_gold_5";
	public const string CharacterSmallListTexSmallStar6 = "Sprite/icon_group/icon_star/common_icon_star_6";
	public const string CharacterSmallListTexSmallStar6Gold = "Sprite/icon_group/icon_star/common_icon_star_gold_6";
	public const string CharacterTexStarGoldPlus = "Sprite/icon_group/icon_star/common_icon_star_gold_PLUS";
	public const string CharacterTexStarPlatinumPlus = "Sprite/icon_group/icon_star/common_icon_star_platinum_PLUS";
	public const string CharacterTexStarDiamondPlus = "Sprite/icon_group/icon_star/common_icon_star_diamond_PLUS";
	public const string CharacterTexStarDiamondSkillPlus = "Sprite/icon_group/icon_star/common_icon_star_gold_diamond_skill_PLUS";
	public const string CharacterTex6StarGoldPlus = "Sprite/icon_group/icon_star/common_icon_6star_gold_PLUS";
	public const string CharacterTex6StarPlatinumPlus = "Sprite/icon_group/icon_star/common_icon_6star_platinum_PLUS";
	public const string CharacterTex6StarDiamondPlus = "Sprite/icon_group/icon_star/common_icon_6star_diamond_PLUS";
	/// <summary>
	/// Unlike the star entries above, these are bare names with no folder prefix.
	/// </summary>
	public const string CharacterSmallListSpFrameGold = "frame_grade_gold";
	public const string CharacterSmallListSpFramePlatinum = "frame_grade_platinum";
	public const string CharacterSmallListSpFrameDiamond = "frame_grade_diamond";
	public const string CharacterSmallListSpFrame6Star = "frame_grade_diamond";
	public const string CharacterSmallListSpFrame6StarGold = "frame_grade_6star_gold";
	public const string CharacterSmallListSpFrame6StarPlatinum = "frame_grade_6star_platinum";
	public const string CharacterSmallListSpFrame6StarDiamond = "frame_grade_6star_diamond";
	public const string CharacterSmallListSpBoxGradeNormal = "bg_char";
	public const string CharacterSmallListSpBoxGrade6star = "bg_char_6star";
	public const string CharacterSmallListSpBoxGrade6starGold = "bg_char_6star_gold";
	public const string CharacterSmallListSpBoxGrade6starPlatinum = "bg_char_6star_platinum";
	public const string CharacterSmallListSpBoxGrade6starDiamond = "bg_char_6star_diamond";
	public const string CharacterSmallListSpTxtGold = "txt_grade_gold";
	public const string CharacterSmallListSpTxtPlatinum = "txt_grade_platinum";
	public const string CharacterSmallListSpTxtDiamond = "txt_grade_diamond";
	public const string CharacterSmallListSpTxtDiamondSkill = "txt_grade_diamond_skill";
	/// <summary>
	/// This is a folder only; the eff_ names that follow carry no folder of their own.
	/// </summary>
	public const string CharacterEffectHighGradePath = "Effect/Prefab/ui_effect";
	public const string CharacterEffectHighGradeGold = "eff_label_gold";
	public const string CharacterEffectHighGradePlatinum = "eff_label_platinum";
	public const string CharacterEffectHighGradeDiamind = "eff_label_diamond";
	public const string CharacterEffectHighGradeSkill = "eff_character_skill";
	public const string CharacterEffectHighGrade6Star = "eff_label_6star";
	public const string CharacterEffectHighGrade6StarGold = "eff_label_6star_gold";
	public const string CharacterEffectHighGrade6StarPlatinum = "eff_label_6star_platinum";
	public const string CharacterEffectHighGrade6StarDiamond = "eff_label_6star_diamond";

	/// <summary>
	/// INVALID is 0, which is also the value of an uninitialised field of this enum type.
	/// </summary>
	public enum START_PACKAGE_TYPE {
		INVALID = 0,
		FIRST = 1,
		SECOND = 2
	};

	/// <summary>
	/// The leading members are implicit and run from NONE = 0 to FRIEND = 30, so inserting a member
	/// anywhere before FRIEND renumbers every member after it.
	/// </summary>
	public enum DIRECT_MOVE_TYPE {
		NONE,
		JOY_MALL,
		SHOP,
		CHARACTER_DRAW,
		DICE_DRAW,
		SKILLCARD_DRAW,
		COMPLETE,
		GOODS_DRAW,
		INGAME,
		GUILD,
		MONTH_STAMP,
		SHOP_GOLD,
		MISSION,
		POWDER_MALL,
		DAILY_REWARD,
		GP_REWARD,
		LUXURY_SHOP,
		SHOP_TOPAZ,
		SHOP_RECOMMEND,
		GOODS_SMELT,
		SKILLCARD_MIX_LIST,
		PROMOTION_CHARACTER,
		GUIDE_MISSION,
		COLLECT,
		RANKING,
		CHARACTER_ENCHANT,
		CHARACTER_COMBINE,
		SKILL_BOOK,
		DICE_SCENE,
		GOODS_SCENE,
		FRIEND ,
		/// <summary>
		/// FRIEND is 30, so 31 is left unused; explicit numbering starts here.
		/// </summary>
		PLAY_PRACTICE = 32,
		PLAY_GAME_ROOKIE = 33,
		PLAY_GAME_PRO = 34,
		PLAY_GAME_MASTER = 35,
		PLAY_GAME_GRAND = 36,
		TIME_BOX = 37,
		SKILLCARD_ENCHANT = 38,
		CHANGE_NICKNAME = 39,
		PLAY_GAME_UNIVERSE = 40,
		GUILD_SHOP = 41,
		GUILD_EMBLERM = 42,
		MINIGAME = 43,
		TOURNAMENT = 44,
		PLAY_GAME_GUILD = 45,
		PERIOD_MISSION = 46,
		CHARACTER_BOOK = 47,
		CHARACTER_EQUIP = 48,
		TEST_MODE = 49,
		GOODS_BOOK = 50,
		MAIL_BOX = 51,
		BANNER_MALL = 52,
		/// <summary>
		/// Implicit numbering resumes after BANNER_MALL = 52, so SKILLCARD_EQUIP is 53 and
		/// GOODS_TRANSCEND is 58.
		/// </summary>
		SKILLCARD_EQUIP,
		SKILLCARD_EDITION,
		SUB_STORY,
		OPTION_POPUP,
		TIME_REWARD,
		GOODS_TRANSCEND
	}

	/// <summary>
	/// Values start at 1, so the default value 0 matches no named member.
	/// </summary>
	public enum TIMEBOX_REWARD_TYPE {
		BANNER = 1,
		REWARD = 2,
	}

	/// <summary>
	/// Vector3 is a struct, so reading this field hands out a copy, and the shared start scale of
	/// 0.6 on every axis cannot be altered through it.
	/// </summary>
	public static readonly UnityEngine.Vector3 CommonPopupInAniStartScale = new UnityEngine.Vector3(0.6f, 0.6f, 0.6f);

	[Serializable]
	public class PageDot {
		public UnityEngine.GameObject _Go;
		public UnityEngine.GameObject _GoOn;
		public UnityEngine.GameObject _GoOff;

		/// <summary>
		/// Looks up the children named on and off under go. SetOn uses them without a null check.
		/// </summary>
		public void Init(UnityEngine.GameObject go) {
			_Go		= go;
			_GoOn	= util.Find(go, "on");
			_GoOff	= util.Find(go, "off");
		}

		/// <summary>
		/// Activates one child and deactivates the other, so after any call exactly one of the two
		/// is active.
		/// </summary>
		public void SetOn(bool flag) {
			_GoOn.SetActive(flag);
			_GoOff.SetActive(!flag);
		}
	}

	[Serializable]
	public class BtnTab {
		public UnityEngine.GameObject _Go;
		private UnityEngine.GameObject _goOn;
		private UnityEngine.GameObject _goOff;

		/// <summary>
		/// A null cb or param leaves any handler or parameter already on the listener as it was,
		/// rather than clearing it.
		/// </summary>
		public void Init(UnityEngine.GameObject go, UIEventListener.VoidDelegate cb = null, object param = null) {
			_Go = go;
			_goOn = util.Find(go, "on");
			_goOff = util.Find(go, "off");
			if(cb != null)
				UIEventListener.Get(_Go).onClick = cb;
			if(param != null)
				UIEventListener.Get(_Go).parameter = param;
		}
		public void SetOn(bool flag) {
			_goOn.SetActive(flag);
			_goOff.SetActive(!flag);
		}
		/// <summary>
		/// Reads activeSelf, so it reflects the last SetOn call or the prefab's starting state,
		/// even if a parent object is hidden.
		/// </summary>
		public bool IsOn() {
			return _goOn.activeSelf;
		}
	}

	public const float SkillCardSmallDragUpPosY = 30f;
	public const float SkillCardSmallDragAlpha = 0.5f;
	public const float SkillCardLargeDragAlpha = 0.5f;
	public const int SkillCardMaxOverlapCount = 99;
	public const int SkillCardBookColumnCount = 6;
	public const int SkillCardBookLowCount = 4;
	public const int GoodsBookColumnCount = 5;
	public const int GoodsBookLowCount = 3;
	/// <summary>
	/// NGUI colour tags: with {0} = 3 and {1} = 10 this gives [ffd941]3[-] / 10, so only the first
	/// number is tinted, and [-] restores the previous colour.
	/// </summary>
	public const string SkillCardBookCountFormat = "[ffd941]{0}[-] / {1}";
	public const int SkillCardGradeRangeBegin = 2;		// 희귀도 기준 은 ~ 
	public const int SkillCardGradeRangeEnd = 7;		// 희귀도 기준 유니버스 ~
	public const float ScrollViewDragDeltaWeightX = 2.7f;
	public const float DragSpringStrength = 20f;
	public const float StartDragWaitTime = 0.3f;
	public const float LobbyCharacterClickSoundWaitTime = 5f;
	public const int LobbyImageNoticeMax = 10;
	public const int LobbyImportantImageNoticeMax = 2;
	public const float ShopBannerRolliingTime = 5f;
	/// <summary>
	/// Same layout as the book count: only the current value is tinted.
	/// </summary>
	public const string ShopVipExpFormat = "[e5bb59]{0}[-] / {1}";
	public const float ChatLimitTime = 10f;	// 초
	public const int ChatLimitCountMax = 3;	// ChatLimitTime 동안 메세지 최대 전송 횟수
	/// <summary>
	/// Stored as bare six-digit hex with no brackets, unlike the tagged format strings.
	/// </summary>
	public const string DefaultChatColor = "96d2b4";
	public const string INGAME_CHAT_ME_COLOR = "0000ff";
	public const string INGAME_CHAT_ENEMY_COLOR = "ff0000";
	public const string INGAME_CHAT_MYTEAM_COLOR = "00ff00";
	public const string AGIT_NAME_COLOR = "ffffff";
	public const string AGIT_NAME_ME_COLOR = "2EFE2E";

	public const int AiModeCharacterPrefabDepth = 7;

	/// <summary>
	/// NONE has no button in SortButton2, so SortButton2.Set(NONE) leaves every on marker switched
	/// off.
	/// </summary>
	public enum SORT_STATE {
		NONE            = 0,
		NEW_ASCENDING   = 1,
		NEW_DESCENDING  = 2,
		GRADE_ASCENDING = 3,
		GRADE_DESCENDING= 4
	}

	[Serializable]
	public class SortButton {
		public	UnityEngine.GameObject	_Go;
		public	UnityEngine.GameObject	_GoOn;
		public	UISprite				_spArrow;

		public void Init(UnityEngine.GameObject go) {
			_Go = go;
			_GoOn = util.Find(go, "on");
			_spArrow = util.GetComponent<UISprite>(go, "arrow_updown");
		}

		public void SetEnable(bool flag) {
			_GoOn.SetActive(flag);
		}
		public void SetArrowUp(bool flag) {
			if(flag) _spArrow.spriteName = "Skill_sort_up";
			else     _spArrow.spriteName = "Skill_sort_down";
		}
	}

	/// <summary>
	/// Drop-down of four sort buttons under a btns panel. Init wires each button to the shared
	/// OnClick_btn_sort and stores its SORT_STATE as the listener parameter, so the callback can
	/// tell which order was picked by reading UIEventListener.Get(go).parameter. Set marks the
	/// chosen button and closes the panel.
	/// </summary>
	public class SortButton2 {
		public	UnityEngine.GameObject	_go;
		private UnityEngine.GameObject	_goBtns;
		Dictionary<UIDefine.SORT_STATE,UnityEngine.GameObject> _dicBtn = new Dictionary<UIDefine.SORT_STATE,UnityEngine.GameObject>();
		private UIEventListener.VoidDelegate _cb;
		/// <summary>
		/// Uses Dictionary.Add, so calling Init a second time on the same instance throws on the
		/// duplicate keys.
		/// </summary>
		public void Init(UnityEngine.GameObject go,UIEventListener.VoidDelegate cb) {
			_go = go;
			_cb = cb;
			_goBtns = util.Find(_go,"btns");
			_dicBtn.Add( UIDefine.SORT_STATE.NEW_ASCENDING  ,util.Find(go,"btns/btn_Latest_Up"));
			_dicBtn.Add( UIDefine.SORT_STATE.NEW_DESCENDING ,util.Find(go,"btns/btn_Latest_Down"));
			_dicBtn.Add( UIDefine.SORT_STATE.GRADE_ASCENDING,util.Find(go,"btns/btn_Rating_Up"));
			_dicBtn.Add( UIDefine.SORT_STATE.GRADE_DESCENDING ,util.Find(go,"btns/btn_Rating_Down"));

			UIEventListener.Get(_dicBtn[UIDefine.SORT_STATE.NEW_ASCENDING]).onClick = OnClick_btn_sort;
			UIEventListener.Get(_dicBtn[UIDefine.SORT_STATE.NEW_ASCENDING]).parameter = UIDefine.SORT_STATE.NEW_ASCENDING;

			UIEventListener.Get(_dicBtn[UIDefine.SORT_STATE.NEW_DESCENDING]).onClick = OnClick_btn_sort;
			UIEventListener.Get(_dicBtn[UIDefine.SORT_STATE.NEW_DESCENDING]).parameter = UIDefine.SORT_STATE.NEW_DESCENDING;

			UIEventListener.Get(_dicBtn[UIDefine.SORT_STATE.GRADE_ASCENDING]).onClick = OnClick_btn_sort;
			UIEventListener.Get(_dicBtn[UIDefine.SORT_STATE.GRADE_ASCENDING]).parameter = UIDefine.SORT_STATE.GRADE_ASCENDING;

			UIEventListener.Get(_dicBtn[UIDefine.SORT_STATE.GRADE_DESCENDING]).onClick = OnClick_btn_sort;
			UIEventListener.Get(_dicBtn[UIDefine.SORT_STATE.GRADE_DESCENDING]).parameter = UIDefine.SORT_STATE.GRADE_DESCENDING;

			// Clicking the bg_lock backdrop only hides the panel and never calls _cb, so
			// dismissing the panel leaves the sort unchanged.
			UIEventListener.Get(util.Find(_go,"btns/bg_lock")).onClick = OnClick_btn_bg;


		}

		/// <summary>
		/// Passes the clicked button to _cb, and the click is dropped when no callback was given.
		/// This handler does not close the panel; Set or the backdrop does that.
		/// </summary>
		private void OnClick_btn_sort(UnityEngine.GameObject go) {
			if(_cb != null) {
				UnityEngine.Debug.Log(UIEventListener.Get(go).parameter);
				_cb(go);
			}
		}

		private void OnClick_btn_bg(UnityEngine.GameObject go) {
			_goBtns.SetActive(false);
		}

		public void SetActiveBtns(bool flag) {
			_goBtns.SetActive(flag);
		}

		/// <summary>
		/// Looks up each button's on child again on every call instead of caching it. Only the
		/// button whose key equals arg stays lit, so NONE or any unmapped value lights none. The
		/// panel is then hidden whatever arg was.
		/// </summary>
		public void Set(UIDefine.SORT_STATE arg) {
			foreach(KeyValuePair<UIDefine.SORT_STATE,UnityEngine.GameObject> pair in _dicBtn) {
				UnityEngine.GameObject goOn = util.Find(pair.Value.gameObject,"on");
				goOn.SetActive(pair.Key == arg);
			}

			_goBtns.SetActive(false);
		}

	}

	/// <summary>
	/// Shows one ladder grade emblem out of eight child objects, and keeps both the current and the
	/// previously shown emblem.
	/// </summary>
	public class LadderGradeImage {
		public	UnityEngine.GameObject	_go;
		public	UnityEngine.GameObject	_goCurGrade;
		public	UnityEngine.GameObject	_goPrevGrade;
		private Dictionary<Define.RANK_LADDER_GROUP_GRADE,UnityEngine.GameObject> _dicGoGrade = new Dictionary<Define.RANK_LADDER_GROUP_GRADE,UnityEngine.GameObject>();

		/// <summary>
		/// Uses the indexer, so a repeated Initialize overwrites entries instead of throwing. It
		/// ends with Set(RANK_LADDER_GROUP_NONE), which hides every emblem whose key differs from
		/// that value.
		/// </summary>
		public void Initialize(UnityEngine.GameObject go) {
			_go = go;
			_dicGoGrade[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BATCH]		= util.Find(_go,"none");
			_dicGoGrade[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BRONZE]	= util.Find(_go,"bronze");
			_dicGoGrade[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_SILVER]	= util.Find(_go,"silver");
			_dicGoGrade[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_GOLD]		= util.Find(_go,"gold");
			_dicGoGrade[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_PLATINUM]	= util.Find(_go,"platinum");
			_dicGoGrade[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_DIAMOND]	= util.Find(_go,"diamond");
			_dicGoGrade[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_MASTER]	= util.Find(_go,"master");
			_dicGoGrade[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER]	= util.Find(_go,"challenger");

			Set(Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_NONE);
		}

		/// <summary>
		/// The cast accepts any int, so a value that matches no key simply hides every emblem.
		/// </summary>
		public void Set(int grade) {
			Set((Define.RANK_LADDER_GROUP_GRADE)grade);
		}

		/// <summary>
		/// _goPrevGrade takes the old current object before the loop. For example, Set(GOLD)
		/// followed by Set(SILVER) leaves prev on the gold object and cur on the silver one. When
		/// grade matches no key, every emblem is hidden and _goCurGrade keeps its old value, so
		/// both fields then point at the same object.
		/// </summary>
		public void Set(Define.RANK_LADDER_GROUP_GRADE grade) {
			_goPrevGrade = _goCurGrade;
			foreach(KeyValuePair<Define.RANK_LADDER_GROUP_GRADE,UnityEngine.GameObject> pair in _dicGoGrade) {
				pair.Value.SetActive(pair.Key == grade);
				if(pair.Key == grade)
					_goCurGrade = pair.Value;
			}
		}
	}


	public const float MatchTipRollingTime			= 10f;

	public const float MailAllReceiveDelay			= 0.2f;

	public const float NotcieRealtimeRemainTime		= 3f;		// 실시간 공지 3초동안 유지후 사라짐

	public const float InviteRoomPopupShowDuration	= 30f;      // 게임 초대 팝업 보여지는 시간
	public const int MaxPopupSize					= 5;				

	public const int MaxProductWithRewardCount		= 3;
	
	public const int VipCard1LimitLevel				= 4;
	public const int VipCard2LimitLevel				= 7;
	public const int VipCard3LimitLevel				= 9;

	/// <summary>
	/// The count and the slash-and-total part get separate colours; the second format differs only
	/// in the colour of the slash and total.
	/// </summary>
	public const string GuildMemberCountFormat		= "[ffde47]{0}[-] [f3edcb]/ {1}[-]";
	public const string GuildMemberCountFormat2		= "[ffde47]{0}[-] [ffffff]/ {1}[-]";
	public const int GuildCreateLevelLlmit			= 5;
	public const int GuildNameMin					= 2;			// 길드명 2자부터 4자.
	public const int GuildDisplayMax				= 10;
	public const int GuildBoardMaxLen				= 50;
	public const int GuildUserNameMax				= 12;

	/// <summary>
	/// Here the first number is left untinted and only the slash and total are coloured, which is
	/// the reverse of the book count format.
	/// </summary>
	public const string RandomBoxCountFormat		= "{0} [928977]/ {1}[-]";

	public const string GoodsEnchantSourceCountFormat		= "[ffd941]{0}[-] / {1}";
	public const int GoodsGradeRangeBegin = 2;		// 희귀도 기준 은 ~ 
	public const int GoodsGradeRangeEnd = 7;		// 희귀도 기준 유니버스 ~
	public const float GoodsEnchantPrgMaxDiff			= 1500.0f;

	public const float ShopNavigationSkillCardBuyPopupWaitSec = 0.6f;
	public const float ShopNavigationCommonWaitSec = 0.3f;

	/// <summary>
	/// Implicit values run from TURN = 0 to INFINITY = 5, so the order of the members fixes their
	/// numbers.
	/// </summary>
	public enum SKILL_TOOLTIP_TYPE
	{
		TURN	= 0,
		HOLOGRAM,
		ILLUSION,
		OPTION,	// 스킬 옵션중에 별도의 설명을 위해 필요함 (2016.09.06) - 면역성
		BLACK,	// 계정차단
		INFINITY,	// 무한의주사위
	}

	/// <summary>
	/// Starts at 1, so 0 names no option.
	/// </summary>
	public enum SKILL_TOOLTIP_OPTION_TYPE
	{
		IMMUNE = 1,	// 스킬 옵션중에 별도의 설명을 위해 필요함 (2016.09.06) - 면역성
	}

	public enum BANNERMALL_DISPLAY_ORDER {
		START_FIRST = 0,
		START_SECOND = 1,
		MONTH_LOW = 2,
		MONTH_MID = 3,
		MONTH_HIGH = 4,
	}

	/// <summary>
	/// Regular maps run from 0 to 5 in order. NONE sits at -1, and the guild maps are at 100 and
	/// 101, so in ascending order they come after every regular map.
	/// </summary>
	public enum MAP_DISPLAY_ORDER {
		NONE		= -1,
		PRACTICE	= 0,
		ROOKIE		= 1,
		PRO			= 2,
		MASTER		= 3,
		GRAND		= 4,
		UNIVERSE	= 5,
		GUILD_MINOR = 100,
		GUILD_MAJOR = 101,
	}

	public const int TutorialMeCharacterID				= 1;
	public const int TutorialEnemyCharacterID			= 22;
	public const int TutorialMeCharacterGrade			= 1;
	public const int TutorialEnemyCharacterGrade		= 1;
	public const int TutorialMeDiceID					= 1;
	public const int TutorialEnemyDiceID				= 2;

	/// <summary>
	/// Every member is implicit, counting up from USE_FRIEND_RANK = 0, so reordering or inserting
	/// members shifts the value of every member after that point.
	/// </summary>
	public enum TYPE 
	{
		USE_FRIEND_RANK = 0,
		MAX_GUILD_NAME,
		NEWBIE_LEVEL_LIMIT,
		NEWBIE_WIN_RATE_LIMIT,
		NEWBIE_SKILL_LEVEL_LIMIT,
		NEWBIE_TRY_COUNT_LIMIT,
		MATCH_DISCONNECT_WAIT_TIME,
		SIDEMENU_UNFOLD_LEVEL,
		CHAT_COLOR_VIP_LEVEL,
		INVITE_DELAY,
		TIME_OUT,
		MAX_IMG_NOTICE_COUNT,
		IMG_NOTICE_ROLLING_TIME,
		START_PACKAGE_SHOW_USERLEVEL,
		CHAT_LIMIT_LEVEL,
		BEGGINER_MATCH_GUIDE_LEVEL_LIMIT,
		BEGGINER_MATCH_GUIDE_TIME_LIMIT,
		DRADEVO_LOGIN_WAIT_TIME,
		JOY_RECOVERY_TIME,
		SKIP_INTRO_MOVIE,
		SKIP_GACHA_MOVIE,
		DOWNLOAD_TEXTURE_KEEPING_DAY,
		MINIGAME_FEVER_ADD_PERCENTAGE,
		MINIGAME_FEVER_HOLD_TIME,
		LOBBY_TIMEBOX_ALERT_TIME,
		OBSERVER_CHAT_EMOTICON_LIMIT_TIME,
		ROTATE_GACHA_SKILLCARD,
		LOCAL_PUSH_STATE,
		LOCAL_PUSH_TIMEBOX,
		LOCAL_PUSH_HOTTIME,
		LOCAL_PUSH_TOURNAMENT,
		LOCAL_PUSH_TIMESTAMP,
		START_CHARACTER_ID,
		FREE_CHARGE_LIMIT_JOY,
		USE_HOTTIME_ICON,											// 결전지 시즌 핫타임 아이콘 사용여부
		AGIT_MAX_PLAYER_LOW,
		AGIT_MAX_PLAYER_MID,
		NEWBE_ORIGINAL_TIP,
		JOYMALL_TUTORIAL_LIMIT_JOY,
		USE_AI_SKILL_CARD_RECOMMEND,
		MERCENARY_LIMIT_LEVEL,
		GUILDMATCH_LIMIT_JOY,
		USE_SCROLLVIEW_DRAG_EXTENTION,
		STORYMODE_LEVEL_LIMIT_ID,
		STORYMODE_LEVEL_LIMIT,
		CHARACTER_STAT_MAX,
		ABILITY_COLOR_MONOPOLY_TOLL_INCREASE,
		ABILITY_GOLDENCOW_TOLL_INCREASE,
		CHALENGER_CHAR_SIZE_RATE,
		COMPLETE_DEFAULT_TAB,
		BANNER_MALL_TAB_NEWBIE,
		BANNER_MALL_TAB_COMEBACK,
		BANNER_MALL_TAB_VIP,
		LEAGUE_TOURNAMENT_GUIDE_TIME,
		OPEN_TAPTAP_LEVEL,
		SHOW_LOBBY_WEBVIEW,
	}

	public const int MaxDisplayMap					= 3;
	public const int CLIENT_ERROR_CODE_INDEX		= 10000;
	public const int MAX_SHOW_ACTIVE_CHARM_GUIDE	= 5;
	public const int MAX_LIMIT_USER_LEVEL_TEAM_RANDOM_MATCH   = 5;
	public const float GUILD_CHAT_BUBBLE_SHOW_TIME = 2f;

	/// <summary>
	/// Starts at 1, so the default value 0 matches no state.
	/// </summary>
	public enum PingLatencyState {
		VERY_GOOD = 1,	// < 0.4
		GOOD = 2,		// < 0.6
		NORMAL = 3,		// < 0.8
		BAD = 4,		// >= 0.8
	}

	/// <summary>
	/// Implicit values run from NONE = 0 to ALL = 9, following the order of declaration.
	/// </summary>
	public enum CompleteTab {
		NONE = 0,
		NO_LIMIT,
		NO_LIMIT_VIP,
		LIMIT_CHARACTER,
		LIMIT_SKILL_CARD,
		LIMIT_SEASON,
		LIMIT,
		LIMIT_VIP,
		CONTINUE,
		ALL,	// every tab (CompleteItemManager.UpdateConfirm)
	}

	/// <summary>
	/// Values are explicit up to CL_GC_ERROR = 24, then continue implicitly: CL_COWAIT_MATCH_POPUP
	/// is 25 and CL_DRADEVO_GET_PROFILE_ERROR is 26.
	/// </summary>
	public enum CLIENT_ERROR_CODE {
		CL_DRADEVO_ACCOUNT_NULL = 0,                   // 플레이어 Dradevo ID 가 만들어지지 않았거나 만들어질때 정보가 잘못되어 계정이 null인 상태
		CL_DRADEVO_GET_GLOBALSERVERINFO_FAIL = 1,      // 조이플회원은 통신게이트웨이에서 글로벌 서버 정보와 국가 코드를 받지 못한 상태
		CL_INSTALL_PATCH_RESULT_FILE_DATA_NONE = 2,   // 인스톨 패치 결과 파일을 데이터 처리할 수 없는 상태
		CL_INSTALL_PATCH_RESULT_FILE_DOWN_FAIL = 3,   // 인스톨 패치 결과 파일을 다운로드 할 수 없는 상태
		CL_PATCH_RESULT_FILE_DATA_NONE = 4,           // 클라이언트가 받은 패치 결과 파일을 데이터 처리할 수 없는 상태
		CL_PATCH_RESULT_FILE_DOWN_FAIL = 5,           // 클라이언트가 패치 결과 파일을 다운로드 할 수 없는 상태
		CL_PATCH_FILE_DOWN_FAIL = 6,                  // 인스톨 패치 파일 다운로드 확인용
		CL_PATCH_FILE_DOWN_FAIL_TIME_OUT = 7,	      // 인스톨 패치 파일 다운로드 타임 아웃. 10초 뒤에 체크함. 1회 초과 실패 상태에서 사용한다.
		CL_GET_VERSION_SERVER_INFO_FAIL = 8,		  // 버전 서버 정보를 받아오지 못할 상황
		CL_GUID_MISSION_COUNT_ZERO = 9,			      // 가이드 미션 "Mission_IDs" 가 비어있음.
		CL_NETWORK_ERROR = 10,						  // 네트워크를 사용할 수 없는 상태 (인터넷 연결이 끊어짐)
		CL_DRADEVO_LOGIN_ERROR = 11,                   // 조이플회원은 자동 로그인이 되지 않았던 상태
		CL_DRADEVO_OTHER_LOGIN_ERROR = 12,             // 조이플회원은 제 3국가에서 로그인 상태
		CL_DRADEVO_GUEST_LOGIN_ERROR = 13,             // 조이플회원은 게스트 로그인 상태
		CL_DRADEVO_LOGIN_ACCESS_FAIL_ERROR = 14,       // 조이플회원은 조이플 로그인 서버 정보 요청을 하였고 결과 데이터가 없는 상태
		CL_WAIT_FOR_TIME_OUT = 15,                    // 각 초의 처리 시간이 제한 시간을 초과함
		CL_CHECK_BUNDLE_VERSION_TIME_OUT =16,			//번들 버전 체크 확인이 제한시간을 초과함
		CL_CONNECT_GAMESERVER_FAIL = 17,              // 로그인 서버는 게임서버에 접속 및 인증 절차에서 게임서버와의 연결에 실패한 상태
		CL_CONNECT_LOGINSERVER_TIME_OUT = 18,         // 클라이언트가 로그인 서버에 접속 요청을 처리하는데 시간 초과
		CL_CONNECT_LOGINSERVER_FAIL = 19,             // 클라이언트 연결에 실패하였고 연결 오류 갯수 이상이다.
		CL_CONNECT_LOGINSERVER_RESULT_DATA_FAIL = 20, // 로그인 서버는 게임서버에 접속 및 인증 절차에서 게임서버와의 연결에 실패한 상태
		CL_CONNECT_LOGINSERVER_RESULT_DATA_NOT_ENOUGH_ARGS = 21, // 로그인 서버는 게임서버에 접속 및 인증 절차에서 게임서버와의 연결에 실패한 상태
		CL_COWAIT_NEXT_PING_OVER = 22,                // 클라이언트 each 문 X, now 문 O 다음 Ping 을 보낼 때 쌓인 Ping 이 초과
		CL_CALLBACK_SOCKET_DISCONNECT = 23,           // 클라이언트 SocketThread 에서의 DisConsume 예외
		CL_GC_ERROR = 24,
		CL_COWAIT_MATCH_POPUP,
		CL_DRADEVO_GET_PROFILE_ERROR,
	}

	/// <summary>
	/// Each screen's events share one block of a thousand, such as 1000 to 1005 for the popup
	/// store, and the round value is the first event of each block. Common events use 9000, 9001
	/// and 9999, and no 8000 block is defined.
	/// </summary>
	public enum GAME_LOG_CATEGORY_TYPE {
		SHOW_POPUPSTORE							= 1000,
		POPUPSTORE_SELECT_ITEM					= 1001,
		POPUPSTORE_SHOW_DETAIL					= 1002,
		POPUPSTORE_BUY_ITEM						= 1003,
		POPUPSTORE_CANCEL_BUY_ITEM				= 1004,
		POPUPSTORE_CLOSE						= 1005,

		SHOW_BANNER_MALL						= 2000,
		BANNER_MALL_BUY_BUTTON					= 2001,
		BANNER_MALL_BUY_ITEM					= 2002,
		BANNER_MALL_CANCEL_BUY_ITEM				= 2003,
		BANNER_MALL_CLOSE						= 2004,

		SHOW_WALLET_MALL						= 3000,
		WALLET_MALL_BUY_BUTTON					= 3001,
		WALLET_MALL_BUY_ITEM					= 3002,
		WALLET_MALL_CANCEL_BUY_ITEM				= 3003,
		WALLET_MALL_CLOSE						= 3004,

		SHOW_CHARACTER_GACHA					= 4000,
		CHARACTER_GACHA_SELECT_ITEM				= 4001,
		CHARACTER_GACHA_SHOW_REWARD				= 4002,
		CHARACTER_GACHA_BUY_ITEM				= 4003,
		CHARACTER_GACHA_BUY_CANCEL_ITEM			= 4004,
		CHARACTER_GACHA_SHOW_CHARACTER_BOOK		= 4005,
		CHARACTER_GACHA_CLOSE					= 4006,

		SKILLCARD_GACHA							= 5000,
		SKILLCARD_GACHA_SELECT_ITEM				= 5001,
		SKILLCARD_GACHA_SHOW_REWARD				= 5002,
		SKILLCARD_GACHA_BUY_ITEM				= 5003,
		SKILLCARD_GACHA_BUY_CANCEL_ITEM			= 5004,
		SKILLCARD_GACHA_SHOW_SKILLCARD_BOOK		= 5005,
		SKILLCARD_GACHA_CLOSE					= 5006,

		DICE_GACHA								= 6000,
		DICE_GACHA_SELECT_ITEM					= 6001,
		DICE_GACHA_BUY_ITEM						= 6002,
		DICE_GACHA_BUY_CANCEL_ITEM				= 6003,
		DICE_GACHA_CLOSE						= 6004,

		GOODS_GACHA								= 7000,
		GOODS_GACHA_SHOW_REWARD					= 7001,
		GOODS_GACHA_SELECT_ITEM					= 7002,
		GOODS_GACHA_BUY_ITEM					= 7003,
		GOODS_GACHA_BUY_CANCEL_ITEM				= 7004,
		GOODS_GACHA_SHOW_GOODS_BOOK				= 7005,
		GOODS_GACHA_CLOSE						= 7006,

		COMMON_LOBBY_TO_SHOP					= 9000,
		COMMON_SHOW_PROBABILITY					= 9001,
		COMMON_BILLING_CANCEL					= 9999,
	}
}
