/*
 * Creates, places and closes popup windows for the UI, and keeps one shared toast and one
 * packet-wait overlay. A POPUPTYPE value goes through GetCreateInfo to a prefab path and
 * show/close animation names. ShowPopup loads and instantiates that prefab, attaches a POPUP_
 * script named after the prefab, and parents it either under the in-game UI root or through
 * GUIManager, optionally with an input-blocking backdrop. Open popups are recorded in the static
 * _popupTypes table and in GameGlobal's _PopupCnt; ClosePopupEx and DestroyClosePopupEx undo both
 * after any close clip ends. Most entry points are static and reach the component through the
 * lazily created Instance, whose coroutines queue a popup until others are gone or until a given
 * one has closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;

/// <summary>
/// A MonoBehaviour so it can run coroutines. The static helpers reach it through Instance, while
/// the type table, toast objects and overlay are static and shared by every caller.
/// </summary>
public class PopupManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance; stays null until the getter first runs.
    /// </summary>
    private static PopupManager _instance = null;

    /// <summary>
    /// Popups currently registered, keyed by type, filled in ShowPopup and emptied by the close
    /// paths. It holds at most one entry per POPUPTYPE. The value stored is the POPUP_Base script,
    /// so POPUP_Base has to derive from UIRootEx for that Add to compile.
    /// </summary>
    private static Dictionary<POPUPTYPE, UIRootEx> _popupTypes = new Dictionary<POPUPTYPE, UIRootEx>();

    /// <summary>
    /// Lazily builds a GameObject named PopupManagerContainer carrying this component, so any
    /// static helper that touches Instance brings the manager into existence.
    /// </summary>
    public static PopupManager Instance
    {
        get
        {
            // Unity's == also reports a destroyed component as null, so a manager lost with its
            // GameObject is rebuilt here on the next read.
            if (_instance == null)
            {
                GameObject go = new GameObject("PopupManagerContainer");
                _instance = go.AddComponent<PopupManager>();
                MLog.Log("PopupManager was created");
            }

            return _instance;
        }
    }

    /// <summary>
    /// Keeps the manager across scene loads; since a component is passed, Unity keeps its whole
    /// GameObject. This runs from Start, not inside the Instance getter.
    /// </summary>
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Prefab path and animation settings for one popup type. A null clip argument becomes
    /// common_popup_in or common_popup_out, while an empty string is kept as is, and the show and
    /// close code skips any clip whose name is null or empty. For example CrateInfo(path, null, "")
    /// shows with common_popup_in and closes with no clip, so ClosePopupEx destroys it at once.
    /// </summary>
    public struct CrateInfo
    {
        public string _path;
        public string _showAni;
        public string _closeAni;
        /// <summary>
        /// When true, ShowPopup treats the prefab as carrying its own camera: in the game scene
        /// only the root's layer changes, and outside it GUIManager is told not to change depth and
        /// uses the pivot-only always-on-top call.
        /// </summary>
        public bool _hasCamera;

        /// <summary>
        /// Overload without the camera flag, which stays false. A call such as new CrateInfo(path,
        /// true) binds to the second overload instead, because true cannot convert to string.
        /// </summary>
        public CrateInfo(string path, string showAni = null, string closeAni = null)
        {
            _hasCamera = false;
            _path = path;
            _showAni = showAni == null ? "common_popup_in" : showAni;
            _closeAni = closeAni == null ? "common_popup_out" : closeAni;
        }

        public CrateInfo(string path, bool hasCamera, string showAni = null, string closeAni = null)
        {
            _hasCamera = hasCamera;
            _path = path;
            _showAni = showAni == null ? "common_popup_in" : showAni;
            _closeAni = closeAni == null ? "common_popup_out" : closeAni;
        }
    }

    /// <summary>
    /// Maps a popup type to its CrateInfo. ShowPopup, both close paths, InitToast and
    /// InitLockPacket all call it, each time building a fresh struct, so a type's path and clips
    /// must come out the same on every call. Types with no case fall to the default branch and get
    /// the resize OK dialog with default clips.
    /// </summary>
    public static PopupManager.CrateInfo GetCreateInfo(POPUPTYPE popup)
    {
        switch (popup)
        {
            case POPUPTYPE.NICKNAME_INPUT:
                return new CrateInfo("Prefab/COMMON_NICKNAMEINPUTPOPUP");
            case POPUPTYPE.BUY_INSTANCE_ITEM:
                // Camera flag set, default show clip, empty close name: this popup is destroyed
                // straight away on close, with no clip.
                return new CrateInfo("Prefab/COMMON_POPUP_INSTANCE", true, null, "");
            case POPUPTYPE.GRANDSLAM_ALLERT:
                return new CrateInfo("Prefab/CHANNEL_POPUP_WARNING", null, "");
            case POPUPTYPE.COMMUNITY:
                // Camera flag only; both clips stay at their defaults.
                return new CrateInfo("Prefab/COMMON_POPUP_COMMUNITY", true);
            case POPUPTYPE.COMMUNITY_GIFTPOINT_REWARD:
                return new CrateInfo("Prefab/COMMON_POPUP_GIFT_POINT_REWARD");
            case POPUPTYPE.MISSION:
                return new CrateInfo("Prefab/COMMON_POPUP_MISSION", true);
            case POPUPTYPE.MISSION_GUILD:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_MISSION", true);
            case POPUPTYPE.MISSION_REWARD:
                // Both names empty: the popup appears and disappears without any clip, and
                // ClosePopupEx removes it at once.
                return new CrateInfo("Prefab/LOBBY_POPUP_MISSION_REWARD", "", "");
            case POPUPTYPE.MISSION_RESET:
                return new CrateInfo("Prefab/COMMON_POPUP_MISSION_RESET", "", "");
            case POPUPTYPE.MISSION_PERIOD_REWARD:
                return new CrateInfo("Prefab/POPUP_WEEKLY_MISSION_REWARD_ALERT");
            case POPUPTYPE.SETTINGS:
                // Own show clip and no close clip.
                return new CrateInfo("Prefab/COMMON_POPUP_SETTING", "common_popup_setting_step1_in", "");
            case POPUPTYPE.JOYMALL:
                return new CrateInfo("Prefab/LOBBY_POPUP_JOYMALL");
            case POPUPTYPE.DAILYREWARD:
                return new CrateInfo("Prefab/LOBBY_POPUP_DAILY_TIME_COUNT");

            // These four and the three SHOP_BUY types are the only members between COMMON_BEGIN
            // and COMMON_END, the range ShowPopup treats as common dialogs.
            case POPUPTYPE.TITLE_OK:
                return new CrateInfo("Prefab/COMMON_POPUP_RESIZE_TITLE_OK");
            case POPUPTYPE.OK:
                return new CrateInfo("Prefab/COMMON_POPUP_RESIZE_OK");
            case POPUPTYPE.TITLE_OKCANCEL:
                return new CrateInfo("Prefab/COMMON_POPUP_RESIZE_TITLE_YES_NO");
            case POPUPTYPE.OKCANCEL:
                return new CrateInfo("Prefab/COMMON_POPUP_RESIZE_YES_NO");

            case POPUPTYPE.MAIL:
                return new CrateInfo("Prefab/COMMON_POPUP_MAILBOX");
            case POPUPTYPE.MAIL_ALL_RESULT:
                return new CrateInfo("Prefab/COMMON_POPUP_MAILBOX_ALLCHECKBOX");
            case POPUPTYPE.GUEST_INVITE:
                return new CrateInfo("Prefab/COMMON_POPUP_INVITE");
            case POPUPTYPE.GUEST_INVITE_TICKET:
                return new CrateInfo("Prefab/COMMON_POPUP_INVITE_TICKET");

            // 캐릭터
            case POPUPTYPE.CHARACTER_BOOK:
                return new CrateInfo("Prefab/CHARACTER_POPUP_BOOK", true);
            case POPUPTYPE.CHARACTER_COMPARE:
                return new CrateInfo("Prefab/GUI/Character/CHARACTER_COMPARE");
            case POPUPTYPE.CHARACTER_BUY:
                return new CrateInfo("Prefab/GUI/Character/CHARACTER_BUY");
            case POPUPTYPE.CHARACTER_GUIDE:
                return new CrateInfo("Prefab/GUI/Character/CHARACTER_GUIDE");
            case POPUPTYPE.CHARACTER_ENCHANT_LIST:
                return new CrateInfo("Prefab/GUI/Character/CHARACTER_ENCHANT_LIST");
            case POPUPTYPE.CHARACTER_EVOLVE_CONFIRM:
                return new CrateInfo("Prefab/GUI/Character/CHARACTER_EVOLVE_CONFIRM");
            case POPUPTYPE.CHARACTER_TITLE_GAIN:
                return new CrateInfo("Prefab/GUI/Character/CHARACTER_TITLE_GAIN");
            case POPUPTYPE.CHARACTER_SKILL_INFO:
                return new CrateInfo("Prefab/GUI/Character/CHARACTER_SKILL_INFO");
            case POPUPTYPE.CHARACTER_HIDDEN_CARD:
                return new CrateInfo("Prefab/CHARACTER_POPUP_HIDDENCARD");
            case POPUPTYPE.CHARACTER_HIDDEN_CARD_CHANGE:
                return new CrateInfo("Prefab/CHARACTER_POPUP_HIDDENCARD_CHANGE");
            case POPUPTYPE.CHARACTER_HIDDENCARD_UNLOCK:
                return new CrateInfo("Prefab/CHARACTER_POPUP_HIDDENCARD_UNLOCK");

            case POPUPTYPE.COMMON_GACHA_RESULT:
                // Gacha result screens carry their own camera and skip both clips.
                return new CrateInfo("Prefab/COMMON_GACHA_RESULT", true, "", "");
            case POPUPTYPE.SKILLCARD_GACHA_RESULT:
                return new CrateInfo("Prefab/SKILLCARD_GACHA_RESULT", true, "", "");
            case POPUPTYPE.SKILLCARD_GACHA_RESULT_UI:
                return new CrateInfo("Prefab/SKILLCARD_GACHA_RESULT_UI", true, "", "");

            case POPUPTYPE.CHARACTER_SELL_POPUP:
                return new CrateInfo("Prefab/CHARACTER_SELL_POPUP");

            case POPUPTYPE.RANK_REWARD_ASSET:
                return new CrateInfo("Prefab/LOBBY_POPUP_RANKING_REWARD_ASSET");
            case POPUPTYPE.RANK_REWARD_LADDER:
                return new CrateInfo("Prefab/LOBBY_POPUP_RANKING_REWARD_LADDER");
            case POPUPTYPE.RANK_REWARD:
                return new CrateInfo("Prefab/LOBBY_POPUP_RANKING_REWARD");
            case POPUPTYPE.RANK_REWARD_INFO:
                return new CrateInfo("Prefab/LOBBY_POPUP_RANKING_REWARD_INFO", true);
            case POPUPTYPE.RANK:
                return new CrateInfo("Prefab/LOBBY_POPUP_RANKING");
            case POPUPTYPE.RANK_GUIDE:
                return new CrateInfo("Prefab/LOBBY_POPUP_RANKING_GUIDE");

            case POPUPTYPE.OPTION:
                return new CrateInfo("Prefab/COMMON_POPUP_OPTION");
            case POPUPTYPE.OPTION_POPUP_VIDEO:
                return new CrateInfo("Prefab/COMMON_POPUP_VIDEO");
            case POPUPTYPE.OPTION_POPUP_VIDEO_TOP:
                return new CrateInfo("Prefab/COMMON_POPUP_VIDEO_TOP");

            case POPUPTYPE.IMG_NOTICE:
                return new CrateInfo("Prefab/COMMON_POPUP_NOTIFICATIONS");
            case POPUPTYPE.IMG_BANNER_NOTICE:
                return new CrateInfo("Prefab/COMMON_POPUP_BANNER_NOTIFICATIONS");
            case POPUPTYPE.REALTIME_NOTICE:
                return new CrateInfo("Prefab/COMMON_POPUP_NOTICE_REALTIME", "", "");

            case POPUPTYPE.DICE_DUST_COMPOSE:
                return new CrateInfo("Prefab/DICE_DUST_COMPOSE");
            case POPUPTYPE.DICE_INFO_POPUP:
                return new CrateInfo("Prefab/DICE_INFO_POPUP");
            case POPUPTYPE.DICE_TREASURE:
                return new CrateInfo("Prefab/DICE_TREASURE_POPUP");
            case POPUPTYPE.DICE_TREASURE_REWARD_ALL:
                return new CrateInfo("Prefab/DICE_TREASURE_REWARD_ALL");
            case POPUPTYPE.DICE_DUST_INVEN:
                // Its own show and close clips replace both defaults.
                return new CrateInfo("Prefab/DICE_DUST_INVEN", "dice_inven_in", "dice_inven_out");
            case POPUPTYPE.DICE_DUST_SELL_POPUP:
                return new CrateInfo("Prefab/DICE_DUST_SELL_POPUP");
            case POPUPTYPE.DICE_DUST_GACHA:
                // Show clip given and close argument left null, so it closes with
                // common_popup_out.
                return new CrateInfo("Prefab/DICE_DUST_GACHA", true, "dice_piece_gacha_machine_on");

            case POPUPTYPE.FREE_CHARGE:
                return new CrateInfo("Prefab/COMMON_POPUP_FREE_JOY");
            case POPUPTYPE.CONNECT:
                return new CrateInfo("Prefab/COMMON_CONNECTING");
            case POPUPTYPE.SKILL_BOOK:
                return new CrateInfo("Prefab/SKILLCARD_POPUP_BOOK");
            case POPUPTYPE.COMMON_MATCH:
                return new CrateInfo("Prefab/COMMON_MATCH_POPUP");
            case POPUPTYPE.USER_LEVEL_UP:
                return new CrateInfo("Prefab/COMMON_POPUP_USER_LEVEL_UP");

            case POPUPTYPE.IAP_PACKAGE:
                return new CrateInfo("Prefab/POPUP_IAP_PACKAGES");
            case POPUPTYPE.IAP_START_PACKAGE:
                return new CrateInfo("Prefab/POPUP_IAP_START_PACKAGE");
            case POPUPTYPE.IAP_POPUP_STORE:
                return new CrateInfo("Prefab/POPUP_IAP_POPUP_STORE");
            case POPUPTYPE.IAP_PACKAGE_APPLE_REVIEW:
                return new CrateInfo("Prefab/POPUP_IAP_PACKAGES_APPLE_REVIEW");
            case POPUPTYPE.SHOP_BUY:
                return new CrateInfo("Prefab/SHOP_BUY_POPUP");
            case POPUPTYPE.SHOP_BUY_FOOL:
                return new CrateInfo("Prefab/SHOP_BUY_FOOL_POPUP");
            case POPUPTYPE.SHOP_BUY_SUBSCRIPTION:
                return new CrateInfo("Prefab/SHOP_BUY_SUBSCRIPTION_POPUP");

            case POPUPTYPE.DISCONNECT_RESULT:
                return new CrateInfo("Prefab/COMMON_POPUP_DISCONNECT_RESULT");

            case POPUPTYPE.JOY_RECOVERY:
                return new CrateInfo("Prefab/COMMON_POPUP_JOY_RECOVERY");

            case POPUPTYPE.LOWLEVEL_REWARD:
                return new CrateInfo("Prefab/COMMON_POPUP_LOWLEVEL_REWARD");

            case POPUPTYPE.VIP:
                return new CrateInfo("Prefab/COMMON_POPUP_VIP");
            case POPUPTYPE.VIP_LEVEL_UP:
                return new CrateInfo("Prefab/COMMON_POPUP_VIP_LEVEL_UP", true, "", "");
            case POPUPTYPE.VIP_INFO:
                return new CrateInfo("Prefab/COMMON_POPUP_VIP_INFO");

            case POPUPTYPE.STAMP:
                return new CrateInfo("Prefab/LOBBY_POPUP_STAMP");
            case POPUPTYPE.COMEBACK_STAMP:
                return new CrateInfo("Prefab/LOBBY_POPUP_STAMP_COMEBACK");
            case POPUPTYPE.NEWBIE_STAMP:
                return new CrateInfo("Prefab/LOBBY_POPUP_NEWBIE_STAMP");

            case POPUPTYPE.APP_REVIEW:
                return new CrateInfo("Prefab/LOBBY_POPUP_APP_REVIEW");

            case POPUPTYPE.CONTINUOS_WIN_MISSION:
                return new CrateInfo("Prefab/LOBBY_POPUP_CONTINUOS_WIN_MISSION");
            case POPUPTYPE.CONTINUOS_WIN_OPEN:
                return new CrateInfo("Prefab/COMMON_POPUP_CONTINUOS_WIN_OPEN", "", "");

            case POPUPTYPE.ENDING:
                return new CrateInfo("Prefab/COMMON_POPUP_ENDING");

            case POPUPTYPE.WAITING_LOCK_PACKET:
                // Read by InitLockPacket rather than ShowPopup, so this prefab gets no POPUP_
                // script from this class.
                return new CrateInfo("Prefab/COMMON_POPUP_WAITING_LOCK_PACKET");

            case POPUPTYPE.TOAST:
                // Used by InitToast and GetIngameToast; with both names empty, the toast popup
                // itself plays no show or close clip.
                return new CrateInfo("Prefab/COMMON_POPUP_RESIZE_TOAST", "", "");

            case POPUPTYPE.WRAP:
                return new CrateInfo("Prefab/COMMON_POPUP_WRAP", "", "");
            case POPUPTYPE.LOGOUT:
                return new CrateInfo("Prefab/COMMON_POPUP_LOGOUT");
            case POPUPTYPE.TODAY_BUFF_EVENT:
                return new CrateInfo("Prefab/COMMON_POPUP_TODAYBUFF", "", "");

            case POPUPTYPE.MONTHLY_LIMIT_PACKAGE:
                return new CrateInfo("Prefab/COMMON_POPUP_MONTHLY_PACKAGE");

            case POPUPTYPE.DAYPASS_INFO:
                return new CrateInfo("Prefab/LOBBY_POPUP_DAYPASS_INFO");

            case POPUPTYPE.LAST_SEASON_RANKING:
                return new CrateInfo("Prefab/LOBBY_POPUP_LAST_RANKING", null, "");

            case POPUPTYPE.SEASON_OPEN:
                return new CrateInfo("Prefab/COMMON_POPUP_GENIUS_OPEN", true, "", "");

            case POPUPTYPE.URGENT_NOTICE:
                return new CrateInfo("Prefab/POPUP_URGENT_NOTICE");

            case POPUPTYPE.NATIONAL_FLAG_SETTING:
                return new CrateInfo("Prefab/LOBBY_POPUP_NATIONAL_FLAG_SETTING");

            case POPUPTYPE.SCREENSHOT:
                return new CrateInfo("Prefab/COMMON_POPUP_SCREENSHOT");

            case POPUPTYPE.EMERGENCY_TICKET:
                return new CrateInfo("Prefab/COMMON_POPUP_SUPPORT");

            case POPUPTYPE.CONTINUOS_LOSE_REWARD:
                return new CrateInfo("Prefab/COMMON_POPUP_CONTINUOS_LOSE");

            case POPUPTYPE.DROP_REWARD:
                return new CrateInfo("Prefab/LOBBY_POPUP_DROP_REWARD", true);
            case POPUPTYPE.DROP_ACCURE_REWARD_LIST:
                return new CrateInfo("Prefab/LOBBY_POPUP_DROP_REWARD_ACCURE");

            case POPUPTYPE.PROMOTION:
                return new CrateInfo("Prefab/LOBBY_POPUP_PROMOTION");

            case POPUPTYPE.PROMOTION_CHARACTER_BUY:
                return new CrateInfo("Prefab/LOBBY_POPUP_PROMOTION_CHARACTER_BUY");

            case POPUPTYPE.GUILD_STAMP_REWARD:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_STAMP_REWARD");

            case POPUPTYPE.GUILD_RANKING:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_RANKING");

            case POPUPTYPE.GUILD_RANKING_REWARD:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_RANKING_REWARD");

            case POPUPTYPE.GUILD_RANKING_REWARD_VIEW:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_RANKING_REWARD_VIEW");

            case POPUPTYPE.GUILD_RANKING_REWARD_RESULT:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_RANKING_REWARD_RESULT");

            case POPUPTYPE.GUILD_INFO:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_INFO");

            case POPUPTYPE.GUILD_USER_INFO:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_USER_INFO");

            case POPUPTYPE.GUILD_POPUP_EMBLEM_INFO:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_EMBLEM_INFO");

            case POPUPTYPE.GUILD_POPUP_MANAGE:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_MANAGE");

            case POPUPTYPE.GUILD_POPUP_HOTTIME:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_HOTTIME");

            case POPUPTYPE.GUILD_MEMBER_LIST:
                return new CrateInfo("Prefab/GUI/Guild/AGIT_MEMBER_POPUP");

            case POPUPTYPE.GUILD_POPUP_SHOP:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_SHOP");

            case POPUPTYPE.GUILD_POPUP_HISTORY:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_HISTORY");

            case POPUPTYPE.GUILD_POPUP_WIDGET:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_WIDGET", "guild_popup_widget_in", "guild_popup_widget_out");

            case POPUPTYPE.GUILD_POPUP_EMBLEM:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_EMBLEM");

            case POPUPTYPE.GUILD_POPUP_WRITE:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_WRITE");

            case POPUPTYPE.GUILD_POPUP_EDIT_GUIDE:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_AGIT_EDIT_GUIDE", "", "");

            case POPUPTYPE.GUILD_POPUP_USER_CONTEXT:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_USER_CONTEXT", "", "");

            case POPUPTYPE.GUILD_POPUP_LEVEL_UP:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_LEVEL_UP");

            case POPUPTYPE.GUILD_POPUP_BUFF_INFO:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_BUFF_INFO");

            case POPUPTYPE.GUILD_POPUP_BOARD:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_BOARD");

            case POPUPTYPE.GUILD_POPUP_CHANGE_NAME:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_CHANGE_NAME");

            case POPUPTYPE.GUILD_TOAST_SKIN_ALERT:
                return new CrateInfo("Prefab/GUILD_TOAST_SKIN_ALERT", "", "");

            case POPUPTYPE.PROMOTION_TENTEN:
                return new CrateInfo("Prefab/LOBBY_POPUP_PROMOTION_TENTEN");

            case POPUPTYPE.TOAST_TENTEN:
                return new CrateInfo("Prefab/COMMON_POPUP_TOAST_TENTEN", "", "");

            case POPUPTYPE.TOAST_LOTTERY:
                return new CrateInfo("Prefab/COMMON_POPUP_TOAST_LOTTERY", "", "");

            case POPUPTYPE.TOAST_INTERLEAGUE:
                // Paths starting with lowercase prefab/ are passed to ResourceManager.Load exactly
                // as written.
                return new CrateInfo("prefab/GUI/Interleague/INTERLEAGUE_POPUP_RANK_CHANGED", "", "");

            case POPUPTYPE.TOAST_SIEGE_RESULT:
                return new CrateInfo("prefab/GUI/Siege/SIEGE_POPUP_TOAST_RESULT", "", "");

            case POPUPTYPE.SKILL_LARGE:
                return new CrateInfo("Prefab/COMMON_POPUP_SKILL_LARGE", "", "");

            case POPUPTYPE.LUXURY_TOAST:
                // Shown through PlayToastLuxury, with its own camera and its own clip pair.
                return new CrateInfo("Prefab/COMMON_TOAST_LUXURY", true, "toast_luxury_in", "toast_luxury_out");
            case POPUPTYPE.LUXURY_SHOP:
                return new CrateInfo("Prefab/SKILLCARD_POPUP_LUXURY");
            case POPUPTYPE.LUXURY_SHOP_SKILL_INFO:
                return new CrateInfo("Prefab/SKILLCARD_POPUP_LUXURY_INFO");
            case POPUPTYPE.LUXURY_SHOP_GOODS_INFO:
                return new CrateInfo("Prefab/GOODS_POPUP_LUXURY_INFO");

            case POPUPTYPE.COMPLETE_REWARD_INFO:
                return new CrateInfo("Prefab/COMPLETE_POPUP_REWARD_ALERT");
            case POPUPTYPE.COMPLETE_CHARACTER_INFO:
                return new CrateInfo("Prefab/COMPLETE_POPUP_CHARACTER_ALERT_INFO");

            case POPUPTYPE.LOCALLOGIN_REWARD:
                return new CrateInfo("Prefab/LOBBY_POPUP_LOCALLOGIN_REWARD");

            case POPUPTYPE.RANDOM_BOX:
                return new CrateInfo("Prefab/COMMON_POPUP_RANDOMBOX");

            case POPUPTYPE.CHARACTER_TICKET_INFO:
                return new CrateInfo("Prefab/GUI/Complete/COMPLETE_CHARACTER_INFO", true);

            case POPUPTYPE.SKILLCARD_MIX_FEVER:
                return new CrateInfo("Prefab/SKILLCARD_POPUP_FEVER");

            case POPUPTYPE.GOODS_GACHA_RESULT:
                return new CrateInfo("Prefab/GOODS_GACHA_RESULT_NEW", true, "", "");

            case POPUPTYPE.GOODS_BOOK:
                return new CrateInfo("Prefab/GUI/Goods/GOODS_POPUP_BOOK");

            case POPUPTYPE.GOODS_SMELT_ORIGIN:
                return new CrateInfo("Prefab/GUI/Goods/POPUP_GOODS_SMELT_ORIGIN");
            case POPUPTYPE.GOODS_SMELT:
                return new CrateInfo("Prefab/GUI/Goods/POPUP_GOODS_SMELT");
            case POPUPTYPE.GOODS_SMELT_RESULT:
                return new CrateInfo("Prefab/GUI/Goods/POPUP_GOODS_SMELT_RESULT");
            case POPUPTYPE.GOODS_POPUP_INFO:
                return new CrateInfo("Prefab/GUI/Goods/GOODS_POPUP_INFO");

            case POPUPTYPE.GOODS_SMELT_RANDOM:
                return new CrateInfo("Prefab/GUI/Goods/GOODS_POPUP_SMELT_RANDOM");
            case POPUPTYPE.GOODS_SMELT_FIX:
                return new CrateInfo("Prefab/GUI/Goods/GOODS_POPUP_SMELT_FIX");

            case POPUPTYPE.POWDER_MALL:
                return new CrateInfo("Prefab/GUI/PowderMall/POWDER_MALL", true);

            case POPUPTYPE.RECOMMENDER_INPUT:
                return new CrateInfo("Prefab/COMMON_POPUP_RECOMMENDER");
            case POPUPTYPE.RECOMMENDER_REWARD_CONFIRM:
                return new CrateInfo("Prefab/COMMON_POPUP_RECOMMENDER_REWARD");

            case POPUPTYPE.TOPAZ_INFO:
                return new CrateInfo("Prefab/COMMON_HUD_TOPAZ_INFO", "", "");

            case POPUPTYPE.COMPLETE_GOODS_INFO:
                return new CrateInfo("Prefab/COMPLETE_POPUP_GOODS_ALERT_INFO");

            case POPUPTYPE.USER_INFO:
                // Empty show name but null close name: no show clip, and it closes with
                // common_popup_out.
                return new CrateInfo("Prefab/COMMON_POPUP_USER_INFO", "", null);

            case POPUPTYPE.DICE_INFO:
                return new CrateInfo("Prefab/COMMON_POPUP_DICE_INFO");
            case POPUPTYPE.BEGGINER_MATCH_GUIDE:
                return new CrateInfo("Prefab/COMMON_POPUP_BEGGINER_MATCH_GUIDE");
            case POPUPTYPE.EXTEND_INVENTORY:
                return new CrateInfo("Prefab/COMMON_POPUP_EXTEND_INVENTORY");

            case POPUPTYPE.GUILD_COOPERATION:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_COOPERATION_RANKING_REWARD");

            case POPUPTYPE.ITEM_GET_INFO:
                return new CrateInfo("Prefab/COMMON_POPUP_ITEM_GET_INFO");
            case POPUPTYPE.GUIDE_MISSION:
                return new CrateInfo("Prefab/COMMON_POPUP_GUIDE_MISSION");

            case POPUPTYPE.GUIDE_MISSION_COMPLETE_ALERT:
                return new CrateInfo("Prefab/COMMON_POPUP_GUIDE_MISSION_COMPLETE_ALERT", "common_popup_in", "");
            case POPUPTYPE.MISSION_REWARD_ALERT:
                return new CrateInfo("Prefab/MISSION_POPUP_REWARD_ALERT");

            case POPUPTYPE.CRAFT:
                return new CrateInfo("Prefab/COMMON_POPUP_CRAFT");

            case POPUPTYPE.NOTIFICATIONS_HOTTIME_DAILY:
                return new CrateInfo("Prefab/COMMON_POPUP_NOTIFICATIONS_HOTTIME");
            case POPUPTYPE.NOTIFICATIONS_HOTTIME_WEEKLY:
                return new CrateInfo("Prefab/COMMON_POPUP_TODAY_EVENT");

            case POPUPTYPE.LUXURY_GACHA:
                return new CrateInfo("Prefab/POPUP_LUXURY_GACHA");

            case POPUPTYPE.CHARGE_GUILD_TICKET:
                return new CrateInfo("Prefab/LOBBY_POPUP_CHARGE_GUILD_TICKET");

            case POPUPTYPE.BANNER_MALL:
                return new CrateInfo("Prefab/GUI/Lobby/LOBBY_POPUP_BANNER_MALL");

            case POPUPTYPE.LOBBY_INVENTORY:
                return new CrateInfo("Prefab/LOBBY_POPUP_INVENTORY", "lobby_popup_inventory_in_", "lobby_popup_inventory_out_");
            case POPUPTYPE.LOBBY_EXCHANGE:
                return new CrateInfo("Prefab/LOBBY_POPUP_CHANGE", "lobby_popup_inventory_in", "lobby_popup_inventory_out");

            case POPUPTYPE.NICKNAME_INPUT_WITH_SEX:
                return new CrateInfo("Prefab/COMMON_BEGINNER_NICKNAMEINPUTPOPUP");

            case POPUPTYPE.STIPULATION_CHINA:
                return new CrateInfo("Prefab/COMMON_POPUP_STIPULATION_CHINA");

            case POPUPTYPE.MILEAGE_GOODS_INFO:
                return new CrateInfo("Prefab/ITEM_GOODS_POPUP_LUXURY_INFO");

            case POPUPTYPE.TIMEBOX_INFO:
                return new CrateInfo("Prefab/GUI/TimeBox/POPUP_TIMEBOX_INFO");
            case POPUPTYPE.TIMEBOX_EQUIP:
                return new CrateInfo("Prefab/GUI/TimeBox/POPUP_TIMEBOX_EQUIP");
            case POPUPTYPE.TIMEBOX_BOOK:
                return new CrateInfo("Prefab/GUI/TimeBox/POPUP_TIMEBOX_BOOK");
            case POPUPTYPE.TIMEBOX_REWARD:
                return new CrateInfo("Prefab/GUI/TimeBox/POPUP_TIMEBOX_REWARD");
            case POPUPTYPE.TIMEBOX_GP:
                return new CrateInfo("Prefab/GUI/TimeBox/POPUP_TIMEBOX_GP");

            case POPUPTYPE.GACHA_POPUP_REWARD:
                return new CrateInfo("Prefab/GACHA_POPUP_REWARD");

            case POPUPTYPE.FB_ARCADE_NOTIFICATION:
                return new CrateInfo("Prefab/COMMON_POPUP_FB_ARCADE");
            case POPUPTYPE.FB_ARCADE_AUTH_COMBINE:
                return new CrateInfo("Prefab/COMMON_POPUP_FB_ARCADE_CONNECT");

            case POPUPTYPE.COMMON_POPUP_PACKAGE_INFO:
                return new CrateInfo("Prefab/COMMON_POPUP_PACKAGE_INFO");

            //구독
            case POPUPTYPE.SUBSCRIPTION:
                return new CrateInfo("Prefab/COMMON_POPUP_SUBSCRIPTION");
            case POPUPTYPE.SELECTION_BOX:
                return new CrateInfo("Prefab/LOBBY_POPUP_SELECTION_BOX");

            case POPUPTYPE.MAKE_ITEM_BONUS_REWARD_INFO:
                return new CrateInfo("Prefab/COMPLETE_POPUP_CONTINUE_BONUS");

            case POPUPTYPE.TOURNAMENT_MATCH_TABLE:
                return new CrateInfo("Prefab/GUI/Tournament/TOURNAMENT_POPUP_MATCH_TABLE");
            case POPUPTYPE.TOURNAMENT_INFO:
                return new CrateInfo("Prefab/GUI/Tournament/TOURNAMENT_POPUP_CALENDAR");
            case POPUPTYPE.TOURNAMENT_REWARD:
                return new CrateInfo("Prefab/GUI/Tournament/TOURNAMENT_POPUP_REWARD");
            case POPUPTYPE.TOURNAMENT_RULE:
                return new CrateInfo("Prefab/GUI/Tournament/TOURNAMENT_POPUP_RULE");
            case POPUPTYPE.LEAGUE_TOURNAMENT_RANK_GROUP:
                return new CrateInfo("Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_POPUP_MATCH_TABLE");

            case POPUPTYPE.SKILLCARD_EDITION_MIX_SELECT:
                return new CrateInfo("Prefab/SKILLCARD_POPUP_EDITION_MIX_SELECT");

            case POPUPTYPE.TARGET_AD:
                return new CrateInfo("Prefab/COMMON_POPUP_TARGET_BANNER");

            case POPUPTYPE.SKILLCARD_ENCHANT_COMPLETE:
                return new CrateInfo("Prefab/COMPLETE_POPUP_SKILLCARD_ALERT");

            case POPUPTYPE.SKILLCARD_ENCHANT_MATERIAL_INVENTORY:
                return new CrateInfo("Prefab/GUI/Skill/SKILL_POPUP_MATERIAL_INVENTORY");

            case POPUPTYPE.SKILLCARD_MIX_MORE:
                return new CrateInfo("Prefab/GUI/Skill/SKILLCARD_POPUP_MIX_MORE");

            case POPUPTYPE.SKILLCARD_MIX_MILEAGE:
                return new CrateInfo("Prefab/GUI/Skill/SKILLCARD_POPUP_MIX_MILEAGE");

            case POPUPTYPE.SKILLCARD_DESC_TOOLTIP:
                return new CrateInfo("Prefab/SKILLCARD_POPUP_DESC_TOOLTIP", "", "");

            case POPUPTYPE.MINIGAME_SCORE_REWARD:
                return new CrateInfo("Prefab/minigame/MINIGAME_POPUP_SCORE_REWARD");

            case POPUPTYPE.MAP_POPUP_GUIDE:
                return new CrateInfo("Prefab/GUI/MapGuide/MAP_POPUP_GUIDE");

            case POPUPTYPE.ITEM_WEB_HELP:
                return new CrateInfo("Prefab/BOOK_POPUP_HELP");
            case POPUPTYPE.GUILD_MERCENARY_REGIST:
                return new CrateInfo("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP");
            case POPUPTYPE.GUILD_MERCENARY_MASTER:
                return new CrateInfo("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_MASTER");
            case POPUPTYPE.GUILD_MERCENARY_MARKET_SEARCH_MERCENARY:
                return new CrateInfo("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_SEARCH");
            case POPUPTYPE.GUILD_MERCENARY_MARKET_RANKING:
                return new CrateInfo("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_RANKING");
            case POPUPTYPE.GUILD_MERCENARY_MARKET_REGISTER:
                return new CrateInfo("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_REGISTER");
            case POPUPTYPE.GUILDMATCH_JOIN:
                return new CrateInfo("Prefab/GUI/Guild/GUILD_POPUP_GUILDMATCH_JOIN");

            case POPUPTYPE.TEST_MODE_SETTING:
                return new CrateInfo("Prefab/COMMON_POPUP_INSTANCE_TESTMODE", true, null, "");

            case POPUPTYPE.MIX_MILEAGE_SELECTION_BOX:
                return new CrateInfo("Prefab/GUI/Skill/MIX_MILEAGE_POPUP_SELECTION_BOX");

            case POPUPTYPE.STORY_TITLE:
                // Story screens carry their own camera and play no clips.
                return new CrateInfo("Prefab/GUI/Storymode/STORY_POPUP_TITLE", true, "", "");
            case POPUPTYPE.STORY_SCRIPT:
                return new CrateInfo("Prefab/COMMON_POPUP_STORY_SCRIPT", true, "", "");
            case POPUPTYPE.MAIN_STORY_MODE:
                return new CrateInfo("Prefab/UI_STORY_MODE", true, "", "");


            case POPUPTYPE.SINGLE_MODE_SELECT:
                return new CrateInfo("Prefab/COMMON_POPUP_SINGLE_MODE_SELECT");

            case POPUPTYPE.HALL_OF_FAME:
                return new CrateInfo("Prefab/GUI/Lobby/LOBBY_POPUP_HALL_OF_FAME");

            case POPUPTYPE.DIALOGUE:
                return new CrateInfo("Prefab/COMMON_POPUP_DIALOGUE", "", "");

            case POPUPTYPE.POPUP_STORE_GUIDE:
                return new CrateInfo("prefab/POPUP_IAP_POPUP_STORE_GUIDE");

            case POPUPTYPE.PROBABILITY:
                return new CrateInfo("prefab/GUI/Probability/POPUP_PROBABILITY");

            case POPUPTYPE.USER_GUIDE_POPUP:
                return new CrateInfo("prefab/GUI/Lobby/LOBBY_POPUP_BANNER_GUIDE");

            //IndividualShop
            case POPUPTYPE.WALLET_MALL:
                return new CrateInfo("prefab/SHOP_POPUP_WALLET_MALL", true);


            // INTERLEAGUE
            case POPUPTYPE.INTERLEAGE_SELECT:
                return new CrateInfo("prefab/GUI/Interleague/INTERLEAGUE_POPUP_SELECT_MAP", "", "");
            case POPUPTYPE.INTERLEAGE_GUIDE:
                return new CrateInfo("prefab/GUI/Interleague/INTERLEAGUE_POPUP_RANKING_GUIDE");
            case POPUPTYPE.INTERLEAGE_REWARD:
                return new CrateInfo("prefab/GUI/Interleague/INTERLEAGUE_POPUP_RANKING_REWARD");
            case POPUPTYPE.INTERLEAGE_RESULT:
                return new CrateInfo("prefab/GUI/Interleague/INTERLEAGUE_POPUP_RANK_RESULT", "", "");

            // 리그 토너먼트
            case POPUPTYPE.LEAGUE_TOURNAMENT_GUIDE:
                // Only the show clip is given; closing uses common_popup_out.
                return new CrateInfo("Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_POPUP_GUIDE", "league_tournament_guide_in");

            // 장착해제 팝업
            case POPUPTYPE.GOODS_UNEQUIP:
                return new CrateInfo("prefab/GOODS_POPUP_UNEQUIP");

            // 셀 팝업
            case POPUPTYPE.GOODS_SELL:
                return new CrateInfo("prefab/GOODS_SELL_POPUP");

            case POPUPTYPE.GOODS_POPUP_TRANSCEND:
                return new CrateInfo("Prefab/GUI/Goods/GOODS_POPUP_TRANSCEND", "", "");
            case POPUPTYPE.GOODS_POPUP_GUIDE:
                return new CrateInfo("Prefab/GUI/Goods/GOODS_POPUP_GUIDE");
            case POPUPTYPE.GOODS_POPUP_TRANSCEND_OPTION:
                return new CrateInfo("Prefab/GUI/Goods/GOODS_POPUP_TRANSCEND_OPTION");

            case POPUPTYPE.TODAY_SKILLCARD:
                return new CrateInfo("Prefab/SKILLCARD_POPUP_TODAY");

            //SIEGE
            case POPUPTYPE.SIEGE_TIME_TABLE:
                return new CrateInfo("Prefab/GUI/Siege/SIEGE_POPUP_TIME_TABLE");
            case POPUPTYPE.SIEGE_REWARD:
                return new CrateInfo("Prefab/GUI/Siege/SIEGE_POPUP_REWARD");
            case POPUPTYPE.SIEGE_BID:
                return new CrateInfo("Prefab/GUI/Siege/SIEGE_POPUP_BID");
            case POPUPTYPE.SIEGE_BID_CONFIRM:
                return new CrateInfo("Prefab/GUI/Siege/SIEGE_POPUP_BID_CONFIRM");
            case POPUPTYPE.SIEGE_OFFICE_INFO:
                return new CrateInfo("Prefab/GUI/Siege/SIEGE_POPUP_OFFICE_INFO");
            case POPUPTYPE.SIEGE_AUCTION_RESULT:
                return new CrateInfo("Prefab/GUI/Siege/SIEGE_POPUP_AUCTION_RESULT");
            case POPUPTYPE.SIEGE_MATCH_HISTORY:
                return new CrateInfo("Prefab/GUI/Siege/SIEGE_POPUP_MATCH_HISTORY");
            case POPUPTYPE.SIEGE_RESULT:
                return new CrateInfo("Prefab/GUI/Siege/SIEGE_POPUP_RESULT");
            case POPUPTYPE.SIEGE_GUIDE:
                return new CrateInfo("Prefab/GUI/Siege/SIEGE_POPUP_GUIDE");

            // Fallback for every type with no case, including the markers NONE, COMMON_BEGIN,
            // COMMON_END and MAX.
            default:
                return new CrateInfo("Prefab/COMMON_POPUP_RESIZE_OK");
        }
    }

    /// <summary>
    /// Returns null in the game scene, where ShowPopup parents popups under the in-game UI root
    /// instead of handing them to GUIManager; in other scenes GUIManager looks the root up by type.
    /// </summary>
    public static UIRootEx GetPopupRoot(POPUPTYPE type)
    {
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            return null;
        }
        else
        {
            return GUIManager.Instance.GetPopupRoot(type);
        }
    }

    /// <summary>
    /// Polls once per frame until GUIManager reports no popups, then shows the queued one. If the
    /// count never reaches zero the coroutine keeps waiting.
    /// </summary>
    private IEnumerator CoShowPopupWaitEx(PopupInfo popupInfo)
    {
        while (GUIManager.Instance.GetPopupCount() > 0)
        {
            yield return null;
        }

        PopupManager.Instance.ShowPopup(popupInfo);
    }

    /// <summary>
    /// Queues a popup to open once no others are shown. Stopping by name first cancels any earlier
    /// waiting call, so two calls made while a popup is open show only the second. Both calls use
    /// the string form, the only form that StopCoroutine by name can stop.
    /// </summary>
    public static void ShowWaitPopupEx(PopupInfo popupInfo)
    {
        Instance.StopCoroutine("CoShowPopupWaitEx");
        Instance.StartCoroutine("CoShowPopupWaitEx", popupInfo);
    }

    /// <summary>
    /// Bundles the arguments for CoCloseAndShowPopupEx, because the string form of StartCoroutine
    /// carries a single object.
    /// </summary>
    class ArgCloseAndShow
    {
        public PopupInfo _CloseInfo;
        public GameObject _CloseGo;
        public PopupInfo _OpenInfo;
        public System.Action _Action;
    }

    /// <summary>
    /// Starts closing the old popup, waits until its GameObject reads as null, then opens the new
    /// one and runs the optional callback after ShowPopup returns. The loop ends only when that
    /// object is destroyed: a closeGo already null skips the wait, while a null close info makes
    /// ClosePopupEx return early and leaves the object alive.
    /// </summary>
    private IEnumerator CoCloseAndShowPopupEx(ArgCloseAndShow arg)
    {
        ClosePopupEx(arg._CloseInfo, arg._CloseGo);
        while ( arg._CloseGo != null )
        {
            yield return null;
        }

        Instance.ShowPopup(arg._OpenInfo);

        if (arg._Action != null)
        {
            arg._Action.Invoke();
        }

        yield break;
    }

    /// <summary>
    /// Closes one popup and opens another once the first is gone. A second call cancels a first one
    /// still waiting, so the first call's new popup never opens and its action never runs, although
    /// its close has already started.
    /// </summary>
    public static void CloseAndShowPopupEx(PopupInfo closePopupInfo, GameObject closeGo, PopupInfo openPopupInfo, System.Action action = null)
    {
        ArgCloseAndShow arg = new ArgCloseAndShow();
        arg._CloseGo = closeGo;
        arg._CloseInfo = closePopupInfo;
        arg._OpenInfo = openPopupInfo;
        arg._Action = action;

        Instance.StopCoroutine("CoCloseAndShowPopupEx");
        Instance.StartCoroutine("CoCloseAndShowPopupEx", arg);
    }

    /// <summary>
    /// Static entry point that forwards to ShowPopup on the singleton.
    /// </summary>
    public static GameObject ShowPopupEx(PopupInfo popupInfo)
    {
        return PopupManager.Instance.ShowPopup(popupInfo);
    }
    /// <summary>
    /// Builds and shows one popup and returns its GameObject, or null when the game scene has no
    /// ingame_main. In order it drops a current common dialog, instantiates the prefab, attaches
    /// the script, sets layer and depth, adds the optional backdrop, starts the show clip,
    /// registers the type, and finally calls OnInitialized.
    /// </summary>
    public GameObject ShowPopup(PopupInfo popupInfo)
    {
        MLog.Log("ShowPopup:" + popupInfo.popupType);
        // Common dialogs are the types strictly between COMMON_BEGIN and COMMON_END; outside the
        // game scene, opening one first asks GUIManager to destroy the common popup already shown.
        if ((POPUPTYPE.COMMON_BEGIN < popupInfo.popupType) && (popupInfo.popupType < POPUPTYPE.COMMON_END) &&
            GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
        {
            GUIManager.Instance.DestroyCommonPopup();
        }

        PopupManager.CrateInfo info = GetCreateInfo(popupInfo.popupType);
        string path = info._path;
        Object obj = ResourceManager.Load(path);
        GameObject pb = obj as GameObject;
        GameObject newObj = GameObject.Instantiate(pb);
        // Replaces the name Unity gives clones, which ends in (Clone), with the prefab's own name.
        newObj.name = pb.name;

        // Script name is POPUP_ plus the lowercase prefab name: COMMON_POPUP_RESIZE_TOAST gives
        // POPUP_common_popup_resize_toast, the toast class used below. A non-empty
        // popupInfo.scriptName replaces it.
        string scriptName = string.Format("POPUP_{0}", pb.name.ToLower());
        if (string.IsNullOrEmpty(popupInfo.scriptName) == false)
        {
            scriptName = popupInfo.scriptName;
        }

        // The named class must exist and derive from POPUP_Base, since the result is used at once
        // without a check. _PopupInfo is set before placement so the script already has it in
        // OnLayerChanged.
        POPUP_Base popupBase = newObj.AddComponentByName(scriptName) as POPUP_Base;
        popupBase._PopupInfo = popupInfo;

        // Manager에 넘겨주기 위한 Dummy 변수
        GUIManager.PopupInfo manageInfo = new GUIManager.PopupInfo();

        // 인게임상황인 경우
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            // In the game scene popups sit under the UIRoot of the ingame_main found on the
            // MainMessage object instead of going through GUIManager; without that component the
            // fresh popup is destroyed and null is returned.
            ingame_main IngameMain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
            if (IngameMain == null)
            {
                GameObject.Destroy(newObj);
                return null;
            }

            // A UIPanel is added if missing and set to depth 200, so the popup draws at that depth
            // inside the in-game hierarchy.
            UIPanel newObjPanel = util.GetOrAddComponent<UIPanel>(newObj);
            newObjPanel.depth = 200;

            GameObject goRoot = IngameMain.GetUIRoot();
            Transform panel = goRoot.transform.Find("AlwaysOnTop/Panel");

            // Setting transform.parent keeps the world transform, so scale and position are reset
            // afterwards to put the popup at the panel's origin at unit scale.
            newObj.transform.parent = panel;
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = Vector3.zero;
            // With its own camera only the root takes the panel's layer and its children keep
            // theirs; otherwise NGUITools.SetLayer gives the layer to the whole hierarchy.
            if (info._hasCamera)
            {
                newObj.layer = panel.gameObject.layer;
            }
            else
            {
                NGUITools.SetLayer(newObj, panel.gameObject.layer);
            }
        }
        else
        {
            // A prefab authored on the ALWAYSONTOP layer forces alwaysOnTop; this writes into the
            // caller's PopupInfo, where it stays set afterwards.
            if (newObj.layer == LayerMask.NameToLayer("ALWAYSONTOP"))
            {
                popupInfo.alwaysOnTop = true;
            }

            // Always-on-top popups skip SetPopup, so manageInfo carries only the layer; with its
            // own camera the popup goes through SetAlwaysOnTopOnlyPivot, otherwise through
            // SetAlwaysOnTop.
            if (popupInfo.alwaysOnTop)
            {
                if (info._hasCamera)
                {
                    GUIManager.Instance.SetAlwaysOnTopOnlyPivot(newObj);
                }
                else
                {
                    GUIManager.Instance.SetAlwaysOnTop(newObj);
                }
                manageInfo._Layer = newObj.layer;
            }
            else
            {
                // Depth is changed only for popups without their own camera; SetPopup returns the
                // layer data later handed to OnLayerChanged.
                bool isChangeDepth = info._hasCamera ? false : true;
                manageInfo = GUIManager.Instance.SetPopup(newObj, isChangeDepth, newObj.layer);
            }
        }

        // In the game scene manageInfo is still the freshly built default, since neither
        // GUIManager call ran.
        popupBase.OnLayerChanged(manageInfo);

        // isLock adds a back_board child holding a 10000 by 10000 widget and box collider, so
        // input behind the popup lands on the board. With isLockBlack the board shows the bg_black
        // texture at alpha 0.7; otherwise the widget draws nothing.
        if (popupInfo.isLock)
        {
            GameObject goLockPopup = new GameObject("back_board");
            goLockPopup.layer = newObj.layer;
            goLockPopup.transform.parent = newObj.transform;

            UIPanel popupPanel = newObj.GetComponent<UIPanel>();
            if (popupPanel != null)
            {
                UIPanel panel = goLockPopup.AddComponent<UIPanel>();
                // Only when the popup root has a UIPanel does the board get its own panel one
                // lower, e.g. depth 199 under an in-game popup at 200.
                panel.depth = (newObj.GetComponent<UIPanel>().depth - 1);
            }

            GameObject sprite = new GameObject("Sprite");
            sprite.layer = goLockPopup.layer;
            sprite.transform.parent = goLockPopup.transform;

            BoxCollider boxCol = null;
            if (popupInfo.isLockBlack)
            {
                UITexture sp = sprite.AddComponent<UITexture>();
                sp.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                sp.mainTexture = ResourceManager.Load("Sprite/bg_black") as Texture;
                sp.alpha = 0.7f;
                sp.width = 10000;
                sp.height = 10000;
                sp.depth = -1;
                boxCol = sp.gameObject.AddComponent<BoxCollider>();
            }
            else
            {
                UIWidget uiWidget = sprite.AddComponent<UIWidget>();
                uiWidget.width = 10000;
                uiWidget.height = 10000;
                uiWidget.depth = -1;
                boxCol = uiWidget.gameObject.AddComponent<BoxCollider>();
            }
            // The collider matches the widget's 10000 by 10000 size, centred on the board and flat
            // in depth.
            boxCol.center = new Vector3(0f, 0f, 0f);
            boxCol.size = new Vector3(10000, 10000, 0f);
            boxCol.isTrigger = true;
            // Reapplies the popup's layer to the board and its sprite once their components exist.
            NGUITools.SetLayer(goLockPopup, newObj.layer);
        }

        // Show clip name; the in sound below plays whether or not a clip runs.
        string aniName = PopupManager.GetCreateInfo(popupInfo.popupType)._showAni;

        util.PlayPopupInSound();

        // A clip runs only when the prefab has an Animation component and the name is non-empty.
        // Common dialogs start CoShowAniLock by name with the popup and clip packed in an object
        // array; all others just play the clip.
        if (newObj.GetComponent<Animation>() != null && string.IsNullOrEmpty(aniName) == false)
        {
			if (( POPUPTYPE.COMMON_BEGIN < popupInfo.popupType) && (popupInfo.popupType < POPUPTYPE.COMMON_END ) )
			{
				//팝업이 재등장될때 우선순위높은 팝업이 위로 올라가지 않게 input을 막아준다.
				base.StartCoroutine("CoShowAniLock", new object[] { newObj, aniName });
			}
			else
			{
				newObj.GetComponent<Animation>().Play(aniName);
			}
        }

        // Only the first popup of a type is registered, watched by WaitForClose and counted in
        // _PopupCnt; another of the same type opened while that entry exists is shown but neither
        // stored nor counted.
        if (_popupTypes.ContainsKey(popupInfo.popupType) == false)
        {
            _popupTypes.Add(popupInfo.popupType, popupBase);
            CoroutineEx.StartCoroutineEx(this, "WaitForClose", new object[] { popupInfo }, null, null);
            ++GameGlobal.Instance()._PopupCnt;
        }

        // Called last, once layer, backdrop and show clip are in place.
        popupBase.OnInitialized();

        return newObj;
    }

    /// <summary>
    /// Adds a LockInput child with a depth-1000 widget and a 10000 by 10000 collider over the
    /// popup, waits for util.WaitAnimation on the show clip, then destroys the child. The arguments
    /// arrive as an object array because the coroutine is started by name with a single value.
    /// </summary>
    IEnumerator CoShowAniLock(object[] args)
    {
        GameObject popupObj = args[0] as GameObject;
        string aniName = args[1] as string;

        GameObject goLockInput = new GameObject("LockInput");
        goLockInput.layer = popupObj.layer;
        goLockInput.transform.parent = popupObj.transform;
        UIWidget uiWidget = goLockInput.AddComponent<UIWidget>();
        uiWidget.depth = 1000;
        BoxCollider boxCollider = goLockInput.AddComponent<BoxCollider>();
        boxCollider.center = new Vector3(0f, 0f, 0f);
        boxCollider.size = new Vector3(10000, 10000, 0f);
        boxCollider.isTrigger = true;

        yield return base.StartCoroutine(util.WaitAnimation(popupObj.GetComponent<Animation>(), aniName));
        GameObject.Destroy(goLockInput);
    }

    /// <summary>
    /// Started under the name WaitForClose by ShowPopup through CoroutineEx; it waits on an
    /// Ev.WaitForCondition whose test turns true once CoroutineEx no longer reports a
    /// DestroyClosePopupEx run on this component.
    /// </summary>
    IEnumerator WaitForClose(PopupInfo popupInfo)
    {
        yield return new Ev.WaitForCondition(() =>
        {
            return (CoroutineEx.IsCoroutineEx(this, "DestroyClosePopupEx") == false);
       });
    }

    /// <summary>
    /// Starts closing a popup; with a null info or object it logs and returns without changing any
    /// state. Without an Animation or with an empty close name the type is removed from
    /// _popupTypes, the object destroyed and _PopupCnt lowered at once; otherwise the close clip
    /// plays behind an input lock and DestroyClosePopupEx finishes the job.
    /// </summary>
    public static void ClosePopupEx(PopupInfo popupInfo, GameObject popupObj)
    {
        if (popupInfo == null)
        {
            MLog.LogCritical("ClosePopupEx Failed. popupInfo is null");
            return;
        }
        if (popupObj == null)
        {
            MLog.LogCritical("ClosePopupEx Failed. popupObj is null");
            return;
        }

        string aniName = PopupManager.GetCreateInfo(popupInfo.popupType)._closeAni;

        // The out sound plays before the branch, so both immediate and animated closes play it
        // here.
        util.PlayPopupOutSound();

        if (popupObj.GetComponent<Animation>() == null || string.IsNullOrEmpty(aniName) == true)
        {
            _popupTypes.Remove(popupInfo.popupType);
            GameObject.Destroy(popupObj);
            --GameGlobal.Instance()._PopupCnt;
            return;
        }

        // _isClosing marks the info for as long as the close clip is playing.
        popupInfo._isClosing = true;
        popupObj.GetComponent<Animation>().Play(aniName);

        // Same LockInput blocker as CoShowAniLock, parented to the popup so it is destroyed along
        // with it.
        GameObject goLockInput = new GameObject("LockInput");
        goLockInput.layer = popupObj.layer;
        goLockInput.transform.parent = popupObj.transform;
        UIWidget uiWidget = goLockInput.AddComponent<UIWidget>();
        uiWidget.depth = 1000;
        BoxCollider boxCollider = goLockInput.AddComponent<BoxCollider>();
        boxCollider.center = new Vector3(0f, 0f, 0f);
        boxCollider.size = new Vector3(10000, 10000, 0f);
        boxCollider.isTrigger = true;

        // Arguments travel as an object array because the string form of StartCoroutine takes one
        // value.
        Instance.StartCoroutine("DestroyClosePopupEx", new object[] { popupInfo, popupObj });
    }

    /// <summary>
    /// Finishes an animated close. The out sound is played a second time here, then the coroutine
    /// waits for the close clip before removing the popup.
    /// </summary>
    IEnumerator DestroyClosePopupEx(object[] args)
    {
        PopupInfo popupInfo = args[0] as PopupInfo;
        GameObject popupObj = args[1] as GameObject;

        // Object already destroyed: nothing is removed or decremented.
        if (popupObj == null)
        {
            yield break;
        }

        string aniName = PopupManager.GetCreateInfo(popupInfo.popupType)._closeAni;

        util.PlayPopupOutSound();
        yield return StartCoroutine(util.WaitAnimation(popupObj.GetComponent<Animation>(), aniName));

        // Destroyed by other code during the clip: UI camera input is switched back on, and the
        // type entry and _PopupCnt are left unchanged.
        if (popupObj == null)
        {
            GameGlobal.Instance().SetActiveUICameraInput(true);
            yield break;
        }

        if (_popupTypes.ContainsKey(popupInfo.popupType) == true)
        {
            _popupTypes.Remove(popupInfo.popupType);
        }

        // _PopupCnt is lowered here whether or not ShowPopup counted this particular popup.
        GameObject.Destroy(popupObj);
        --GameGlobal.Instance()._PopupCnt;

        // Only after the character book or skill book closes does ResourceManager.Unload(false)
        // run and a full garbage collection get forced.
        if (popupInfo.popupType == PopupManager.POPUPTYPE.CHARACTER_BOOK || popupInfo.popupType == PopupManager.POPUPTYPE.SKILL_BOOK)
        {
            ResourceManager.Unload(false);
            System.GC.Collect();
        }
    }

    /// <summary>
    /// Closes a popup from its object alone: waits for the close clip when a POPUP_Base is present,
    /// then destroys it. Unlike ClosePopupEx it leaves _popupTypes and _PopupCnt unchanged and adds
    /// no input lock.
    /// </summary>
    void ClosePopup(GameObject popupObj)
    {
        StartCoroutine(DestroyClosePopup(popupObj));
    }

    IEnumerator DestroyClosePopup(GameObject popupObj)
    {
        POPUP_Base popupBase = popupObj.GetComponent<POPUP_Base>();
        if (popupBase != null)
        {
            string aniName = PopupManager.GetCreateInfo(popupBase._PopupInfo.popupType)._closeAni;

            util.PlayPopupOutSound();
            yield return StartCoroutine(util.WaitAnimation(popupObj.GetComponent<Animation>(), aniName));
        }
        GameObject.Destroy(popupObj);

        yield break;
    }

    /// <summary>
    /// Lobby-side toast, built once by InitToast and reused; the in-game toast is a separate object
    /// found through GetIngameToast.
    /// </summary>
    static GameObject _goToast = null;
    static POPUP_common_popup_resize_toast _toastPopup = null;

    /// <summary>
    /// Queues a message with a play speed on the lobby toast; in the game scene the call does
    /// nothing.
    /// </summary>
    static public void ShowToastQueue(string msg, float playSpeed = 1f)
    {
        MLog.Log("ShowToastQueue:" + msg);
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            return;
        }

        if (_goToast == null)
        {
            InitToast();
        }

        _toastPopup.Queue(msg, playSpeed, POPUP_common_popup_resize_toast.TYPE.COMMON);
    }

    /// <summary>
    /// Shows a resale message on the lobby toast, skipped in the game scene. The price uses N0 in
    /// ResourceManager's culture, so 1234567 becomes 1,234,567 under a culture that groups with
    /// commas.
    /// </summary>
    static public void ShowToastResellResult(long price, Define.ITEM_TYPE itemType)
    {
        MLog.Log("ShowToastResellResult:" + price);
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            return;
        }

        if (_goToast == null)
        {
            InitToast();
        }

        string typeName = StringManager.Instance().GetItemTypeString(itemType, -1);
        string msg = StringManager.Instance().GetSpecialString2("Goods_Resell_Alert", typeName, price.ToString("N0", ResourceManager.GetCultureInfo()));
        _toastPopup.Show(msg, POPUP_common_popup_resize_toast.TYPE.CHARACTER_RESELL);
    }

    /// <summary>
    /// Returns the toast under the in-game UI root, or null outside the game scene or without
    /// ingame_main or a root. Inactive children are searched too. If none exists one is made with
    /// ShowPopupEx and the TOAST type, which in the game scene parents it under that same root, so
    /// later calls find it there.
    /// </summary>
    public static POPUP_common_popup_resize_toast GetIngameToast()
    {
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
        {
            return null;
        }

        ingame_main IngameMain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
        if (IngameMain == null)
        {
            return null;
        }

        GameObject goRoot = IngameMain.GetUIRoot();
        if( goRoot == null )
        {
            return null;
        }

        POPUP_common_popup_resize_toast popupToast = goRoot.GetComponentInChildren<POPUP_common_popup_resize_toast>(true);
        if( popupToast == null )
        {
            // isLock is false, so no back_board is built behind the in-game toast.
            var go = ShowPopupEx(new PopupInfo()
            {
                popupType = POPUPTYPE.TOAST,
                isLock = false
            });

            popupToast = go.GetComponent<POPUP_common_popup_resize_toast>();
        }
        return popupToast;
    }

    /// <summary>
    /// Sends the message to the in-game toast in the game scene and to the lobby toast elsewhere,
    /// building the lobby toast on first use.
    /// </summary>
    static public void ShowToast(string msg, POPUP_common_popup_resize_toast.TYPE type = POPUP_common_popup_resize_toast.TYPE.COMMON)
    {
        MLog.Log("ShowToast:" + msg);
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            var toast = GetIngameToast();
            if( toast != null ) toast.Show(msg, type);
            return;
        }

        if (_goToast == null)
        {
            InitToast();
        }

        SetToastText(msg, type);
    }

    /// <summary>
    /// Shows a toast from a string id. A call with only an id gives args an empty array, not null,
    /// so GetSpecialString2 runs with no values; GetString is reached only when null is passed
    /// explicitly.
    /// </summary>
    static public void ShowToastID(string index, params object[] args)
    {
        MLog.Log("ShowToastID:" + index);
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            
            var toast = GetIngameToast();
            if (toast != null)
            {
                if (args != null)
                {
                    string msg = StringManager.Instance().GetSpecialString2(index, args);
                    toast.Show(msg, POPUP_common_popup_resize_toast.TYPE.COMMON);
                }
                else
                {
                    toast.Show(StringManager.Instance().GetString(index, null), POPUP_common_popup_resize_toast.TYPE.COMMON);
                }
            }
            return;
        }

        if (_goToast == null)
        {
            InitToast();
        }

        if (args != null)
        {
            string msg = StringManager.Instance().GetSpecialString2(index, args);
            SetToastText(msg);
        }
        else
        {
            SetToastText(StringManager.Instance().GetString(index, null));
        }
    }

    /// <summary>
    /// Needs InitToast to have run; every caller checks _goToast first.
    /// </summary>
    static void SetToastText(string msg, POPUP_common_popup_resize_toast.TYPE type = POPUP_common_popup_resize_toast.TYPE.COMMON)
    {
        _toastPopup.Show(msg, type);
    }

    /// <summary>
    /// Builds the lobby toast once: instantiates the TOAST prefab, attaches its script by the same
    /// POPUP_ naming rule as ShowPopup, leaves it inactive and hands it to GUIManager. It is
    /// neither registered in _popupTypes nor counted. A destroyed _goToast reads as null, so the
    /// next call builds it again.
    /// </summary>
    public static void InitToast()
    {
        if (_goToast != null)
        {
            return;
        }

        PopupManager.CrateInfo info = GetCreateInfo(PopupManager.POPUPTYPE.TOAST);
        string path = info._path;
        Object obj = ResourceManager.Load(path);
        GameObject pb = obj as GameObject;
        _goToast = GameObject.Instantiate(pb);
        _goToast.name = pb.name;
        _toastPopup = _goToast.AddComponentByName(string.Format("POPUP_{0}", pb.name.ToLower())) as POPUP_common_popup_resize_toast;
        _goToast.SetActive(false);

        GUIManager.Instance.SetToast(_goToast);
    }

    /// <summary>
    /// Shared waiting overlay, created on first use and from then on only switched active or
    /// inactive.
    /// </summary>
    static GameObject _goWaitLockPacketPopup = null;
    /// <summary>
    /// Shows the waiting overlay except in the game scene or in SCENE_NONE. The first call creates
    /// it already active through InitLockPacket; later calls reactivate the same object.
    /// </summary>
    static public void ShowWaitLockPacket()
    {
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            return;
        }

        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_NONE)
        {
            return;
        }

        if (_goWaitLockPacketPopup == null)
        {
            InitLockPacket();
        }
        else
        {
            _goWaitLockPacketPopup.SetActive(true);
        }
    }

    /// <summary>
    /// Instantiates the WAITING_LOCK_PACKET prefab, passes it to GUIManager and activates it; no
    /// script is attached and no popup count changes.
    /// </summary>
    static void InitLockPacket()
    {
        PopupManager.CrateInfo info = GetCreateInfo(PopupManager.POPUPTYPE.WAITING_LOCK_PACKET);
        string path = info._path;
        Object obj = ResourceManager.Load(path);
        GameObject pb = obj as GameObject;
        _goWaitLockPacketPopup = GameObject.Instantiate(pb);
        _goWaitLockPacketPopup.name = pb.name;
        GUIManager.Instance.SetWaitLockPacket(_goWaitLockPacketPopup);
        _goWaitLockPacketPopup.SetActive(true);
    }

    /// <summary>
    /// Hides the overlay if it exists; a call before any show does nothing.
    /// </summary>
    static public void HideWaitLockPacket()
    {
        if (_goWaitLockPacketPopup == null)
        {
            return;
        }

        _goWaitLockPacketPopup.SetActive(false);
    }

    /// <summary>
    /// Pending luxury toast, stored by ShowToastLuxury and cleared by PlayToastLuxury once shown.
    /// </summary>
    private static PopupInfo _toastLuxuryPopupInfo = null;
    /// <summary>
    /// Stores the luxury toast request, then shows it unless the current root UI has a GUIskill in
    /// the MIX or MIX_MILEAGE state. In those states the request stays pending until
    /// PlayToastLuxury is called, and a newer request replaces it; any other state, or no GUIskill,
    /// shows it at once.
    /// </summary>
    public static void ShowToastLuxury(POPUP_common_toast_luxury.InitialData initialData)
    {
        _toastLuxuryPopupInfo = new PopupInfo();
        _toastLuxuryPopupInfo.popupType = POPUPTYPE.LUXURY_TOAST;
        _toastLuxuryPopupInfo.isLock = false;
        _toastLuxuryPopupInfo.arg = initialData;

        GUIskill guiSkill = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
        if (guiSkill != null)
        {
            if (guiSkill._State == GUIskill.SKILL_STATE.MIX || guiSkill._State == GUIskill.SKILL_STATE.MIX_MILEAGE)
            {
                return;
            }

            // An open luxury shop popup leads to the same immediate showing as the path below.
            POPUP_skillcard_popup_luxury popupLuxury = GUIManager.Instance.GetPopupRoot<POPUP_skillcard_popup_luxury>();
            if (popupLuxury != null)
            {
                PlayToastLuxury();
                return;
            }
        }

        PlayToastLuxury();
    }
    /// <summary>
    /// Shows the pending luxury toast once and clears it, so a repeated call does nothing until
    /// another request is stored.
    /// </summary>
    public static void PlayToastLuxury()
    {
        if (_toastLuxuryPopupInfo == null)
        {
            return;
        }

        ShowPopupEx(_toastLuxuryPopupInfo);

        _toastLuxuryPopupInfo = null;
    }

    /// <summary>
    /// Popup types as consecutive ints from NONE = 0. Order matters: ShowPopup treats the members
    /// between COMMON_BEGIN and COMMON_END as common dialogs, so inserting a member inside that
    /// span changes behaviour. Members with no case in GetCreateInfo, such as SKILL_BUY, GOODS_BUY
    /// or LOBBY_WIDGET, use its default prefab.
    /// </summary>
    public enum POPUPTYPE : int
    {
        NONE = 0,
        /// <summary>
        /// Lower marker of the common range, compared with &lt; so it is never itself common.
        /// </summary>
        COMMON_BEGIN,
        OK,
        TITLE_OK,
        OKCANCEL,
        TITLE_OKCANCEL,
        SHOP_BUY,
        SHOP_BUY_FOOL,
        SHOP_BUY_SUBSCRIPTION,
        /// <summary>
        /// Upper marker of the common range, also excluded by the &lt; comparison.
        /// </summary>
        COMMON_END,
        NICKNAME_INPUT,
        ENDING,
        GRANDSLAM_ALLERT,
        COMMON_MATCH,
        RANK,
        RANK_GUIDE,
        RANK_REWARD,
        RANK_REWARD_INFO,
        RANK_REWARD_ASSET,
        RANK_REWARD_LADDER,
        COMMUNITY,
        COMMUNITY_GIFTPOINT_REWARD,
        MAIL,
        MAIL_ALL_RESULT,
        GUEST_INVITE,
        GUEST_INVITE_TICKET,
        MISSION,
        MISSION_GUILD,
        MISSION_PERIOD_REWARD,
        MISSION_REWARD,
        MISSION_RESET,
        SETTINGS,
        JOYMALL,
        DAILYREWARD,
        OPTION,
        OPTION_POPUP_VIDEO,
        OPTION_POPUP_VIDEO_TOP,
        USER_LEVEL_UP,
        IAP_PACKAGE,
        IAP_START_PACKAGE,
        IAP_POPUP_STORE,
        IAP_PACKAGE_APPLE_REVIEW,
        DISCONNECT_RESULT,
        JOY_RECOVERY,
        LOWLEVEL_REWARD,
        VIP,
        VIP_LEVEL_UP,
        VIP_INFO,
        STAMP,
        COMEBACK_STAMP,
        NEWBIE_STAMP,
        NEWBIE_TIME_STAMP,
        COMBACK_TIME_STAMP,
        NORMAL_TIME_STAMP,
        APP_REVIEW,
        CONTINUOS_WIN_MISSION,
        CONTINUOS_WIN_OPEN,
        CHARACTER_GUIDE,
        CHARACTER_COMPARE,
        CHARACTER_BUY,
        CHARACTER_BOOK,
        CHARACTER_ENCHANT_LIST,
        CHARACTER_EVOLVE_CONFIRM,
        CHARACTER_TITLE_GAIN,
        CHARACTER_SKILL_INFO,
        CHARACTER_HIDDEN_CARD,
        CHARACTER_HIDDEN_CARD_CHANGE,
        CHARACTER_HIDDENCARD_UNLOCK,
        SKILL_BUY,
        COMMON_GACHA_RESULT,
        SKILLCARD_GACHA_RESULT,
        SKILLCARD_GACHA_RESULT_UI,
        CHARACTER_SELL_POPUP,
        IMG_NOTICE,
        IMG_BANNER_NOTICE,
        REALTIME_NOTICE,
        DICE_DUST_COMPOSE,
        DICE_INFO_POPUP,
        DICE_TREASURE,
        DICE_TREASURE_REWARD_ALL,
        DICE_DUST_INVEN,
        DICE_DUST_SELL_POPUP,
        DICE_DUST_GACHA,
        BUY_INSTANCE_ITEM,
        FREE_CHARGE,
        CONNECT,
        SKILL_BOOK,
        WAITING_LOCK_PACKET,
        TOAST,
        WRAP,
        LOGOUT,
        TODAY_BUFF_EVENT,
        MONTHLY_LIMIT_PACKAGE,
        DAYPASS_INFO,
        LAST_SEASON_RANKING,
        SEASON_OPEN,
        URGENT_NOTICE,
        NATIONAL_FLAG_SETTING,
        SCREENSHOT,
        EMERGENCY_TICKET,
        CONTINUOS_LOSE_REWARD,
        DROP_REWARD,
        DROP_ACCURE_REWARD_LIST,
        PROMOTION,
        PROMOTION_CHARACTER_BUY,
        PROMOTION_TENTEN,
        TOAST_TENTEN,
        TOAST_LOTTERY,
        TOAST_INTERLEAGUE,
        TOAST_SIEGE_RESULT,
        GUILD_STAMP_REWARD,
        GUILD_RANKING,
        GUILD_RANKING_REWARD,
        GUILD_RANKING_REWARD_VIEW,
        GUILD_RANKING_REWARD_RESULT,
        GUILD_INFO,
        GUILD_USER_INFO,
        GUILD_POPUP_EMBLEM_INFO,
        GUILD_POPUP_MANAGE,
        GUILD_POPUP_HOTTIME,
        GUILD_POPUP_BOARD,
        GUILD_POPUP_CHANGE_NAME,
        GUILD_TOAST_SKIN_ALERT,
        GUILD_MEMBER_LIST,
        GUILD_POPUP_SHOP,
        GUILD_POPUP_HISTORY,
        GUILD_POPUP_WIDGET,
        GUILD_POPUP_EMBLEM,
        GUILD_POPUP_WRITE,
        GUILD_POPUP_EDIT_GUIDE,
        GUILD_POPUP_USER_CONTEXT,
        GUILD_POPUP_LEVEL_UP,
        GUILD_POPUP_BUFF_INFO,
        SKILL_LARGE,
        LUXURY_TOAST,
        LUXURY_SHOP,
        LUXURY_SHOP_SKILL_INFO,
        LUXURY_SHOP_GOODS_INFO,
        COMPLETE_REWARD_INFO,
        COMPLETE_CHARACTER_INFO,
        CHARACTER_TICKET_INFO,
        LOCALLOGIN_REWARD,
        RANDOM_BOX,
        SKILLCARD_MIX_FEVER,
        GOODS_BUY,
        GOODS_GACHA_RESULT,
        GOODS_BOOK,
        GOODS_SMELT_ORIGIN,
        GOODS_SMELT,
        GOODS_SMELT_RESULT,
        GOODS_POPUP_INFO,
        GOODS_SMELT_RANDOM,
        GOODS_SMELT_FIX,
        POWDER_MALL,
        RECOMMENDER_INPUT,
        RECOMMENDER_REWARD_CONFIRM,
        TOPAZ_INFO,
        COMPLETE_GOODS_INFO,
        USER_INFO,
        DICE_INFO,
        BEGGINER_MATCH_GUIDE,
        EXTEND_INVENTORY,
        GUILD_COOPERATION,
        ITEM_GET_INFO,
        GUIDE_MISSION,
        GUIDE_MISSION_COMPLETE_ALERT,
        MISSION_REWARD_ALERT,
        NOTIFICATIONS_HOTTIME_DAILY,
        NOTIFICATIONS_HOTTIME_WEEKLY,
        CRAFT,
        LUXURY_GACHA,
        CHARGE_GUILD_TICKET,
        LOBBY_WIDGET,
        LOBBY_INVENTORY,
        LOBBY_EXCHANGE,
        BANNER_MALL,
        TIMEBOX_INFO,
        TIMEBOX_EQUIP,
        TIMEBOX_BOOK,
        TIMEBOX_REWARD,
        TIMEBOX_GP,
        NICKNAME_INPUT_WITH_SEX,
        STIPULATION_CHINA,
        MILEAGE_GOODS_INFO,
        GACHA_POPUP_REWARD,
        FB_ARCADE_NOTIFICATION,
        FB_ARCADE_AUTH_COMBINE,
        COMMON_POPUP_PACKAGE_INFO,
        SUBSCRIPTION,
        SELECTION_BOX,
        MAKE_ITEM_BONUS_REWARD_INFO,
        TOURNAMENT_MATCH_TABLE,
        TOURNAMENT_INFO,
        TOURNAMENT_REWARD,
        TOURNAMENT_RULE,
        LEAGUE_TOURNAMENT_RANK_GROUP,
        SKILLCARD_EDITION_MIX_SELECT,
        TARGET_AD,
        SKILLCARD_ENCHANT_COMPLETE,
        SKILLCARD_ENCHANT_MATERIAL_INVENTORY,
        SKILLCARD_MIX_MORE,
        SKILLCARD_MIX_MILEAGE,
        SKILLCARD_DESC_TOOLTIP,
        MINIGAME_SCORE_REWARD,
        MAP_POPUP_GUIDE,
        ITEM_WEB_HELP,
        GUILD_MERCENARY_MARKET,
        GUILD_MERCENARY_REGIST,
        GUILD_MERCENARY_MASTER,
        GUILD_MERCENARY_MARKET_SEARCH_MERCENARY,
        GUILD_MERCENARY_MARKET_SEARCH_GUILD,
        GUILD_MERCENARY_MARKET_RANKING,
        GUILD_MERCENARY_MARKET_REGISTER,
        GUILDMATCH_JOIN,
        TEST_MODE_SETTING,
        MIX_MILEAGE_SELECTION_BOX,
        STORY_TITLE,
        STORY_SCRIPT,
        MAIN_STORY_MODE,
        SINGLE_MODE_SELECT,
        HALL_OF_FAME,
        DIALOGUE,
        POPUP_STORE_GUIDE,
        PROBABILITY,
        USER_GUIDE_POPUP,
        WALLET_MALL,
        INTERLEAGE_SELECT,
        INTERLEAGE_GUIDE,
        INTERLEAGE_REWARD,
        INTERLEAGE_RESULT,
        LEAGUE_TOURNAMENT_GUIDE,
        GOODS_UNEQUIP,
        GOODS_SELL,
        GOODS_POPUP_TRANSCEND,
        GOODS_POPUP_GUIDE,
        GOODS_POPUP_TRANSCEND_OPTION,
        TODAY_SKILLCARD,
        SIEGE_TIME_TABLE,
        SIEGE_REWARD,
        SIEGE_BID,
        SIEGE_BID_CONFIRM,
        SIEGE_OFFICE_INFO,
        SIEGE_AUCTION_RESULT,
        SIEGE_MATCH_HISTORY,
        SIEGE_RESULT,
        SIEGE_GUIDE,
        // Named by their callers (GUIwinningStreak, GUIGuildLobby/ITEM_guild_emblem_list, GUIGuildEmblem,
        // POPUP_skillcard_buy); GetCreateInfo has no prefab for them, so they fall to its default.
        WINNING_STREAK_START,
        WINNING_STREAK_REWARD_INFO,
        GUILD_POPUP_DONATE,
        GUILD_EMBLEM_CHARGE,
        LUXURY_TOAST_ON_SCENE,
        /// <summary>
        /// Marker after every popup type.
        /// </summary>
        MAX,
    }

    /// <summary>
    /// Callback type taking a popup's GameObject and a UIButton.
    /// </summary>
    public delegate void PopupMessage(GameObject popupObj, UIButton btn);
}  // class PopupManager
