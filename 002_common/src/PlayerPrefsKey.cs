/*
 * Holds the key names under which the game stores local settings and flags with Unity's
 * PlayerPrefs, plus two helpers that save and load an int list as one delimited string. Fixed keys
 * are constants or static strings, and keys with parameters are built by string.Format from an id,
 * type or sequence number. Many keys are properties that read GameGlobal.Instance() on every
 * access and put the current account sequence (or map or tournament id) in front, so the same
 * setting gets a separate stored value per account. Those properties must be read after the
 * globals hold the right values. Saved values are found only by the exact string, so changing any
 * literal here leaves earlier data under the old key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;


public static class PlayerPrefsKey
{
    /// <summary>
    /// Plain setting keys with the same name for every account on the device.
    /// </summary>
    public const string SHOW_PROFILE_PHOTO = "ShowProfilePhoto";
    public const string BGM_SET = "BGMSet";
	public const string SOUND_SET = "SoundSet";
    public const string LOBBY_NOTIFICATION_CHECK_TIME = "LOBBY_NOTIFICATION_CHECK_TIME";
    public const string GRAPHIC_HIGH = "GRAPHIC_HIGH";
    public const string VIBRATION = "Vibration";
    public const string IOS_RECORD = "IOS_RECORD";
    public const string SKILL_BOOK_SHOW_NAME = "SKILL_BOOK_SHOW_NAME";
    public const string GOODS_BOOK_SHOW_NAME = "GOODS_BOOK_SHOW_NAME";
    public const string AD_JOY_SHOW_COUNT = "AD_JOY_SHOW_COUNT";
    public const string AD_JOY_SHOW_TIME = "AD_JOY_SHOW_TIME";
    public const string SELECT_VOICE_TYPE = "SELECT_VOICE_TYPE";
    public const string GRAND_ALERT = "grand_alert";
    public const string UNIVERSE_ALERT = "universe_alert";
    public const string CUR_SKILL_GACHA_CNT = "curSkillGachaCnt";
    public const string SKILL_CHARGING = "SkillCharging";
    /// <summary>
    /// Builds one key per index, e.g. index 3 gives "USE_INSTANCE_3"; it does not include the
    /// account.
    /// </summary>
    public static string USE_INSTANCE(int index)
    { return string.Format("USE_INSTANCE_{0}", index); }   
    public static string USE_GUILD_ITEM(int index)
    { return string.Format("USE_GUILD_ITEM_{0}", index);}

    /// <summary>
    /// Keyed by promotion sequence so each promotion keeps its own next-show time, e.g. 42 gives
    /// "SKillMixFeverPopupNextShowTime_42"; the literal's casing is part of the key.
    /// </summary>
    public static string SKILL_MIX_FEVER_POPUP_NEXT_SHOW_TIME(long promoSeq)
    { return string.Format("SKillMixFeverPopupNextShowTime_{0}", promoSeq); }

    /// <summary>
    /// Rebuilt on each read from the current room's map id, e.g. map 7 gives "7_MAP_PLAY_COUNT", so
    /// it follows whichever room GameGlobal holds at that moment.
    /// </summary>
    public static string PLAY_COUNT_PER_MAP { get { return string.Format("{0}_MAP_PLAY_COUNT", GameGlobal.Instance().RoomInfo.mapID); } }

    /// <summary>
    /// Takes the tournament id from the global tournament info on every read; the next line does
    /// the same from the league tournament info.
    /// </summary>
    public static string TOURNAMENT_REGISTRATION_EFFECT { get { return string.Format("{0}_TOURNAMENT_REGIST", GameGlobal.Instance().tournamentInfo.info.tournamentID); } }
    public static string LEAGUE_TOURNAMENT_REGISTRATION_EFFECT { get { return string.Format("{0}_TOURNAMENT_REGIST", GameGlobal.Instance()._leagueTournamentInfo.info.tournamentID); } }

    /// <summary>
    /// From here most keys put the account sequence first, e.g. account 1001 gives
    /// "1001_LimitIapPackage", which keeps these values apart for each account that signs in on the
    /// same device.
    /// </summary>
    public static string IAP_LIMIT_PACKAGE_SHOW_REMAIN_TIME { get { return string.Format("{0}_LimitIapPackage", GameGlobal.Instance()._account_Seq); } }

    /// <summary>
    /// Combines account and product, e.g. account 1001 and product 5 give "1001_Package_5", so each
    /// product has its own stored entry per account.
    /// </summary>
    public static string IAP_PACKAGE_SHOW_REMAIN_TIME(int productID)
    { return string.Format("{0}_Package_{1}", GameGlobal.Instance()._account_Seq, productID); }

    public static string LOBBY_ENTER_COUNT { get { return string.Format("{0}_LOBBY_ENTER_COUNT", GameGlobal.Instance()._account_Seq); } }

    public static string COMPLETED_LAST_MISSION_IDX { get { return string.Format("{0}_COMPLETED_LAST_MISSION_IDX", GameGlobal.Instance()._account_Seq); } }

    public static string GIFT_MALL_USE_TIME { get { return string.Format("{0}_GIFT_MALL_USE_TIME", GameGlobal.Instance()._account_Seq); } }
    public static string JOY_SHIELD_USE_TIME { get { return string.Format("{0}_JOY_SHIELD_USE_TIME", GameGlobal.Instance()._account_Seq); } }
    public static string BEGINNER_CHARGE_USE_TIME { get { return string.Format("{0}_BEGINNER_CHARGE_USE_TIME", GameGlobal.Instance()._account_Seq); } }

    public static string SEASON_OPEN_SHOW_WEEK_RANK_NAME { get { return string.Format("{0}_SEASON_OPEN_SHOW_WEEK_RANK_NAME", GameGlobal.Instance()._account_Seq); } }

    public static string INTERLEAGUE_REWARD_ID { get { return string.Format("{0}_INTERLEAGUE_REWARD_ID", GameGlobal.Instance()._account_Seq); } }

    /// <summary>
    /// The count is part of the key, so each count value is stored as its own entry, e.g.
    /// "1001_TOTAL_PLAY_COUNT_EVENT_50" for count 50.
    /// </summary>
    public static string TOTAL_PLAY_COUNT_EVENT(int count)
    { return string.Format("{0}_TOTAL_PLAY_COUNT_EVENT_{1}", GameGlobal.Instance()._account_Seq, count); } 

    public static string VIP_DICE_SHOWNED(int itemInfoID_Dice)
    { return string.Format("{0}_VIP_DICE_SHOWNED_{1}", GameGlobal.Instance()._account_Seq, itemInfoID_Dice);}

	public static string LAST_GUILD_BOARD_SEEN_TIME { get { return string.Format("{0}_LAST_GUILD_BOARD_SEEN_TIME", GameGlobal.Instance()._account_Seq); } }

    public static string LAST_JOY_RECOVERY_POPUP_OPEN_TIME { get { return string.Format("{0}_LAST_JOY_RECOVERY_POPUP_OPEN_TIME", GameGlobal.Instance()._account_Seq); } }
    public static string JOY_RECOVERY_USE_TIME { get { return string.Format("{0}_JOY_RECOVERY_USE_TIME", GameGlobal.Instance()._account_Seq); } }
   
    /// <summary>
    /// The buy and view keys for the same store id differ only in their middle text, so the two are
    /// stored independently.
    /// </summary>
    public static string IAP_POPUP_STORE_BUY_REMAIN_TIME(int storeInfoID)
    { return string.Format("{0}_IAP_POPUP_STORE_BUY_REMAIN_TIME_{1}", GameGlobal.Instance()._account_Seq, storeInfoID); }
    public static string IAP_POPUP_STORE_VIEW_REMAIN_TIME(int storeInfoID)
    { return string.Format("{0}_IAP_POPUP_STORE_VIEW_REMAIN_TIME_{1}", GameGlobal.Instance()._account_Seq, storeInfoID); }
    public static string IAP_START_PACKAGE_REMAIN_TIME { get { return string.Format("{0}_IAP_START_PACKAGE_TIME", GameGlobal.Instance()._account_Seq); } }


    public static string TRIAL_GOODS_LIST { get { return string.Format("{0}_TRIAL_SKILLCARD_LIST", GameGlobal.Instance()._account_Seq); } }
    public static string TRIAL_SKILLCARD_LIST { get { return string.Format("{0}_TRIAL_SKILLCARD_LIST", GameGlobal.Instance()._account_Seq); } }

    /// <summary>
    /// These span two lines but build keys the same way: account sequence first, then a fixed
    /// suffix.
    /// </summary>
    public static string NEW_CHARACTER_TITLE_LIST { get { return string.Format("{0}_NEW_CHARACTER_TITLE_LIST", 
        GameGlobal.Instance()._account_Seq); } }
    public static string STORYMODE_SHOWN_INDEX { get { return string.Format("{0}_STORYMODE_SHOWN_INDEX", 
        GameGlobal.Instance()._account_Seq); } }
    public static string POPUP_STORE_SHOWN_ID { get { return string.Format("{0}_POPUP_STORE_SHOWN_ID", 
        GameGlobal.Instance()._account_Seq); } }
    public static string MYCARD_PACK_JOYMALL_EQUIP { get { return string.Format("{0}_MYCARD_PACK_JOYMALL_EQUIP", 
        GameGlobal.Instance()._account_Seq); } }
    public static string MYCARD_PACK_NEW_LIST { get { return string.Format("{0}_MYCARD_PACK_NEW_LIST", 
        GameGlobal.Instance()._account_Seq); } }
    public static string MYCARD_PACK_NEW_SHOWN { get { return string.Format("{0}_MYCARD_PACK_NEW_SHOWN", 
        GameGlobal.Instance()._account_Seq); } }
    public static string GUILD_SKIN_PREV_ID { get { return string.Format("{0}_GUILD_SKIN_PREV_ID", 
        GameGlobal.Instance()._account_Seq); } }

	public static string GUILD_SKIN_LAST_SKIN_ID { get { return string.Format("{0}_GUILD_SKIN_LAST_SKIN_ID", 
		GameGlobal.Instance()._account_Seq); } }

    /// <summary>
    /// The siege result and siege auction result keys are kept apart per account, e.g.
    /// "1001_SIEGE_RESULT_ID" and "1001_SIEGE_AUCTION_RESULT_ID".
    /// </summary>
    public static string SIEGE_RESULT_ID { get { return string.Format("{0}_SIEGE_RESULT_ID", GameGlobal.Instance()._account_Seq); } }

	public static string SIEGE_AUCTION_RESULT_ID { get { return string.Format("{0}_SIEGE_AUCTION_RESULT_ID", 
		GameGlobal.Instance()._account_Seq); } }

    /// <summary>
    /// Not tied to the account: the item id follows "JL_", e.g. "JL_abc" for id "abc", and all
    /// accounts on the device share it.
    /// </summary>
    public static string JOYMALL_LIMITED(string iid) { return string.Format("JL_{0}", iid); }    
    
    public static string HOTTIME(int type) { return string.Format("HOTTIME_{0}", type); }

    public static string RECOMMEND_COUNT(long account) { return string.Format("RECOMMEND_COUNT_{0}", account); }

    /// <summary>
    /// Built from the image's info type, product id and current language string, e.g. type 2 and
    /// product 15 give "downloadimage_2_15_" followed by the language, so changing the language
    /// looks up a different entry.
    /// </summary>
    public static string DOWNLOAD_IMAGE(MISC_DISPLAY_IMAGE_INFO info)
    {return string.Format("downloadimage_{0}_{1}_{2}", info.infoType, info.productId, ResourceManager.GetLanguage(ResourceManager.LangType, true));}

	/// <summary>
	/// The store id comes first here, e.g. store 9 gives "9_DAY_SHOW_TARGET_AD_TIME"; the account
	/// is not part of it.
	/// </summary>
	public static string DAY_SHOW_TARGET_IAP_AD_TIME(int storeId) {return string.Format("{0}_DAY_SHOW_TARGET_AD_TIME", storeId);}
	public const string NOT_TODAY_SHOW_IAP_TARGET_AD = "NOT_TODAY_SHOW_IAP_TARGET_AD";

	public const string PUSH_SET = "PushSet";
    public const string PUSH_SET_TIMEBOX = "PushSetTimeBox";
    public const string GUILD_CHAT_ALRAM = "GuildChatAlram";

    /// <summary>
    /// The tournament key takes the id as an int and the league version takes it as a string; both
    /// put the id first.
    /// </summary>
    public static string TOURNAMENT_APPLICANT(int tid) { return string.Format("{0}_TOURNAMENT_APPLICANT", tid); }
    public static string LEAGUE_TOURNAMENT_APPLICANT(string tid) { return string.Format("{0}_LEAGUE_TOURNAMENT_APPLICANT", tid); }
    public static string TOURNAMENT_PUSH(int tid) { return string.Format("{0}_TOURNAMENT_PUSH", tid); }

	public const string SHOWLOG_ACCOUNTSEQ = "SHOWLOG_ACCOUNTSEQ";

	public const string MOJITO_USER_KEY = "mojito_userkey";
	public const string MOJITO_IP = "mojito_ip";
	public const string MOJITO_PORT = "mojito_port";
	/// <summary>
	/// PlayerPrefs matches on the string value, not the constant name, so the name can change but
	/// the string must stay as it is to find saved data.
	/// </summary>
	public const string OBVEVIK_CONN_TYPE = "mojito_webConnType";
	public const string MOJITO_IS_CHINA = "mojito_ischina";

	public const string LOCAL_PUSH = "LOCAL_PUSH";
	public const string LOCAL_PUSH_COUNT = "LOCAL_PUSH_COUNT";

    public static string POPUP_STORE_ALERT(int id) { return string.Format("{0}_POPUP_STORE_ALERT", id); }

	public static string GUILD_EMBLEM_ACTIVE_POPUP_VIEW(int id) { return string.Format("GUILD_EMBLEM_ACTIVE_POPUP_VIEW_{0}", id); }

    /// <summary>
    /// From here many keys are static string fields instead of const; callers read them the same
    /// way, but their values are looked up at run time instead of being copied into calling code at
    /// compile time.
    /// </summary>
    public static string CHANNEL_BTN_PLAY_TYPE = "CHANNEL_BTN_PLAY_TYPE";

    public static string LOBBY_BANNER_GUIDE_POPUP(int id) {return string.Format("{0}_LOBBY_BANNER_GUIDE_POPUP", id); }
    public static string BANNER_MALL_POPUP(int seq) {return string.Format("{0}_BANNER_MALL_POPUP", seq); }
    public static string MISSION_POPUP(int seq) {return string.Format("{0}_MISSION_POPUP", seq); }

	public static string GUILD_SKIN_SHOWN = "GUILD_SKIN_SHOWN";
	public static string GUILD_SKIN_ALERT_SHOWN = "GUILD_SKIN_ALERT_SHOWN";

    public static string IS_QA_VERSION = "Is_QA_VERSION";

    public static string LOBBY_SIDE_MENU_FIRST_TOUCH = "LOBBY_SIDE_MENU_FIRST_TOUCH";
    public static string LOBBY_SIDE_MENU_FOLD = "LOBBY_SIDE_MENU_FOLD";

    public static string SEASONAL_TITLE_NAME = "SEASONAL_TITLE_NAME";

    public static string FACEBOOK_AUTH_NOTICE = "FACEBOOK_GAMEROOM_AUTH_NOTICE";

    public static string MINIGAME_OPTION = "MINIGAME_OPTION";
    public static string MINIGAME_NOTICE = "MINIGAME_NOTICE";

    public static string TESTMODE_JSON_DATA = "TESTMODE_JSON_DATA";


    /// <summary>
    /// Joins a caller-supplied time string and value, e.g. "0900" and 3 give "TENTEN_ALERT_0900_3".
    /// </summary>
    public static string TENTENN_ALERT(string timeStr, int value) { return string.Format("TENTEN_ALERT_{0}_{1}", timeStr, value); }

    public static string GUILD_LEVEL_OLD_DATA = "GuildLevelOldData";

    public static string CHARACTER_HIDDEN_CARD_OPEN = "CHARACTER_HIDDEN_CARD_OPEN";
    public static string CHARACTER_HIDDEN_CARD_ALERT = "CHARACTER_HIDDEN_CARD_ALERT";

    public static string USER_GUIDE_POPUP = "USER_GUIDE_POPUP";

    public static string LEAGUE_TOURNAMENT_GUIDE_POPUP = "LEAGUE_TOURNAMENT_GUIDE_POPUP";

    public static string GOODS_TRANSCEND_TOOL_TIP = "GOODS_TRANSCEND_TOOL_TIP";

    public static string COLORFUL_MAP_GUIDE_1 = "COLORFUL_MAP_GUIDE_1";
    public static string COLORFUL_MAP_GUIDE_2 = "COLORFUL_MAP_GUIDE_2";

    #region PlayerPref

    /// <summary>
    /// Reads the string stored under key (empty if missing) and splits it on delim, e.g. "3,7,12"
    /// gives [3,7,12]; empty pieces are dropped, so "3,,7" gives [3,7] and a missing key gives an
    /// empty list.
    /// </summary>
    public static List<int> GetListInt(string key,string delim = ",")
    {
        string arrVal = PlayerPrefs.GetString(key, string.Empty);
        List<int> lst = new List<int>();
        string[] strval = arrVal.Split(new string[] { delim}, StringSplitOptions.RemoveEmptyEntries);
        if(strval != null && strval.Length>0)
        {
            for(int i=0 ; i< strval.Length; i++)
            {
                // int.Parse throws FormatException for a piece that is not an integer, such as "x"
                // in "3,x", or OverflowException outside the int range, so the whole read fails
                // instead of skipping that piece.
                lst.Add(int.Parse(strval[i]));
            }
        }

        return lst;
    }

    /// <summary>
    /// Writes the list as one string with delim only between items, e.g. [3,7,12] with "," gives
    /// "3,7,12"; pass the same delim to GetListInt to read it back.
    /// </summary>
    public static void SetListInt(string key, List<int> lst, string delim)
    {
        StringBuilder sb = new StringBuilder();
        // For an empty list lastIndex is -1, the loop does not run, and an empty string is stored,
        // which GetListInt reads back as an empty list.
        int lastIndex = lst.Count-1;
        for(int i=0; i< lst.Count; i++)
        {
            sb.Append(lst[i]);
            if(i != lastIndex)
            {
                sb.Append(delim);
            }
        }
        // SetString updates the value in memory; it reaches disk when PlayerPrefs.Save runs or the
        // application quits normally.
        PlayerPrefs.SetString(key, sb.ToString());
    }

    #endregion
}
