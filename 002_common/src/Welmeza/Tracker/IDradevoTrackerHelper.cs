/*
 * Declares the calls a tracker backend must offer: device lookups, configuration setters,
 * Initialize, one method per tracked event, and a generic TrackerEvent that takes a prepared field
 * dictionary. Nothing in the interface binds the setters to Initialize or puts the events in
 * order; any required sequence is left to the implementation.
 */
using System.Collections.Generic;

namespace Welmeza.Tracker
{
    public interface IDradevoTrackerHelper
    {
        string GetDeviceOsVersion();
        string GetDeviceModel();
        string GetDeviceUDID();
        string GetDeviceADID();
        void SetIsDebug(bool isDebug);
        void SetIsLive(bool isLive);
        void SetTrackerID(string trackerID);
        void SetGameBulidVersion(string gameBulidVersion);
        /// <summary>
        /// The market and auth type are passed as enums, so only the members defined in
        /// DradevoTrackerTypes can be given.
        /// </summary>
        void Initialize(int gameID, DRADEVO_TRACKER_MARKET marketID, DRADEVO_TRACKER_AUTH_TYPE authTypeID, int gCode);
        /// <summary>
        /// The funnel methods from here through TrackerEventFunnelPay take no arguments, so
        /// anything they record must come from state the implementation already holds.
        /// </summary>
        void TrackerEventFunnelInstallGame();
        void TrackerEventFunnelInitializeStart();
        void TrackerEventFunnelDownloadStart();
        void TrackerEventFunnelDownloadEnd();
        void TrackerEventFunnelInitializeEnd();
        void TrackerEventFunnelSignIn();
        void TrackerEventFunnelTutorialStart();
        void TrackerEventFunnelTutorialEnd();
        void TrackerEventFunnelPay();
        void TrackerEventFunnelKpi(int eventID, string eventName);
        /// <summary>
        /// No key group in DradevoTrackerGameInfo matches these user fields.
        /// </summary>
        void TrackerEventChangeUserInfo(int worldID, string gameServerID, int gameUserLevel, string authUserKey, string gameUserKey, string gameSubUserKey);
        /// <summary>
        /// Each typed event has as many parameters as its key group in DradevoTrackerGameInfo has
        /// keys: eight for Pay and Goods, seven for Contents and nine for Item.
        /// </summary>
        void TrackerEventPay(int pgID, string currencyCode, string productCode, string productName, double price, string orderID, string productMainCategoryName, string productSubCategoryName);
        void TrackerEventGoods(int actionID, string actionName, int gameMoneyID, string gameMoneyName, int gameMoneyChangeValue, string gameMoneyCategory, string actionMainCategoryName, string actionSubCategoryName);
        void TrackerEventContents(int contentID, string contentName, int contentSuccess, int contentScore, int contentPlayTime, string contentMainCategoryName, string contentSubCategoryName);
        void TrackerEventLevelUp(int userLevel);
        void TrackerEventItem(int actionID, string actionName, int itemID, string itemName, int itemChangeValue, string actionMainCategoryName, string actionSubCategoryName, string itemMainCategoryName, string itemSubCategoryName);
        void TrackerEventInGame();
        void TrackerEventLogout();
        void TrackerEventGamePlayStart();
        void TrackerEventGamePlayEnd();
        /// <summary>
        /// info carries the log fields keyed by the DradevoTrackerGameInfo constants.
        /// </summary>
        void TrackerEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info);
        /// <summary>
        /// Same as the overload above, with a second dictionary, extend, for fields beyond info.
        /// </summary>
        void TrackerEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info, Dictionary<string, object> extend);
    }
}
