/*
 * Sends gameplay analytics as JSON POST requests through one persistent helper instance.
 * Initialize creates that instance once and records the game, market, auth and gcode ids in static
 * fields. Every public event method packs its arguments into a dictionary of short keys and calls
 * TrackerEvent. TrackerEvent routes the call to the persistent instance's SendEvent, which builds
 * a body holding a common header from the static user and device fields plus one game section,
 * then posts it from a coroutine. User fields are set by TrackerEventChangeUserInfo and
 * TrackerEventLevelUp and cleared by TrackerEventLogout. Play time is reported by a one-second
 * polling coroutine that runs between TrackerEventGamePlayStart and TrackerEventGamePlayEnd.
 * Initialize has to run before any event, because the routing dereferences the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SceneManagement;

namespace Welmeza.Tracker
{
    public class DradevoTrackerFacebookGameroomHelper : MonoBehaviour, IDradevoTrackerHelper
    {
        // <LiveSetting>
        public static bool IS_DEBUD = false;
        /// <summary>
        /// PostRequest reads this flag on every send to choose LIVE_URL over QA_URL, so a change
        /// affects the next request at once.
        /// </summary>
        public static bool IS_LIVE = true;
        public static int GAME_ID;
        //<--게임 추적 빌드 버전
        public static string GAME_BUILD_VERSION = null;

        /// <summary>
        /// This default is replaced by the cast market enum when Initialize runs, and it is sent as
        /// c6.
        /// </summary>
        public static int MARKET_ID = 23;

        /// <summary>
        /// Sent unchanged as c7 in every header.
        /// </summary>
        public static int OS = 3;

        /// <summary>
        /// Captured once when the class is initialized, whereas GetDeviceOsVersion reads SystemInfo
        /// afresh on each call. The header (c8) uses this cached value.
        /// </summary>
        public static string OS_VERSION = SystemInfo.operatingSystem;
        //< -- 인증 유저 키
        public static string AUTH_USER_KEY = null;
        //< -- 게임 유저 키
        public static string GAME_USER_KEY = null;
        /// <summary>
        /// Sent as c12 in every header, with c13 taken from DEVICE_MODEL.
        /// </summary>
        public static string UDID = string.Empty;
        public static string DEVICE_MODEL = string.Empty;
        //< -- 트래커 ID 키
        public static string TRACKER_ID = null;
        /// <summary>
        /// Held as a string and parsed back to an unsigned integer for c15.
        /// TrackerEventChangeUserInfo and TrackerEventLevelUp set it from an int.
        /// </summary>
        public static string GAME_USER_LEVEL = null;
        public static string ADID = null;
        //< -- 부캐릭터 구분자 키
        public static string GAME_SUB_USER_KEY = null;

        /// <summary>
        /// Sent as c5, or as an explicit null before TrackerEventChangeUserInfo has run or after
        /// logout.
        /// </summary>
        public static string GAME_SERVER_ID;

        /// <summary>
        /// The int world id is stored as text and converted to an unsigned integer for c2 in
        /// GetHeader.
        /// </summary>
        public static string WORLD_ID;

        /// <summary>
        /// Sent as c3 and set by Initialize.
        /// </summary>
        public static int GCODE;

        public static string QA_URL = "https://tracker-log-qa.example/collect/v1/logs";

        public static string LIVE_URL = "https://tracker-log.example/collect/v1/logs";
        // </LiveSetting>

        // <AuthSetting>
        public static int AUTH_TYPE_ID;

        // <ServerSetting>
        public static string LOCAL_CREATE_TIME;
        
        /// <summary>
        /// Guards play-time tracking. While it is true, a second GamePlayStart is refused, and
        /// setting it false ends the polling loop at its next one-second check.
        /// </summary>
        public bool loop = false;

        /// <summary>
        /// Both play-second fields hold whole seconds of Time.realtimeSinceStartup. current is the
        /// latest poll and minus is the start of the period not yet reported, so their difference
        /// is the play time to report.
        /// </summary>
        public int current_play_second = 0;

        public int minus_play_second = 0;

        /// <summary>
        /// The single persistent instance that sends requests and runs the coroutines. Every
        /// TrackerEvent call goes through it, whichever instance it was called on.
        /// </summary>
        private static DradevoTrackerFacebookGameroomHelper dradevoTrackerGameObject = null;

        /// <summary>
        /// Number of seconds of play between the periodic access logs that the polling coroutine
        /// sends.
        /// </summary>
        public int maxtime = 300;

        public float _elapsedTime = 0;

        public string GetDeviceOsVersion()
        {
            return SystemInfo.operatingSystem;
        }

        public string GetDeviceModel()
        {
            return SystemInfo.deviceModel;
        }

        public string GetDeviceUDID()
        {
            return string.Empty;
        }

        public string GetDeviceADID()
        {
            return null;
        }

        public void SetIsDebug(bool isDebug)
        {
            IS_DEBUD = isDebug;
        }

        public void SetIsLive(bool isLive)
        {
            IS_LIVE = isLive;
        }

        public void SetTrackerID(string trackerID)
        {
            TRACKER_ID = trackerID;
        }

        public void SetGameBulidVersion(string gameBulidVersion)
        {
            GAME_BUILD_VERSION = gameBulidVersion;
        }

        /// <summary>
        /// Creates the persistent instance only on the first call, so repeated calls just overwrite
        /// the static ids.
        /// </summary>
        public void Initialize(int gameID, DRADEVO_TRACKER_MARKET marketID, DRADEVO_TRACKER_AUTH_TYPE authTypeID, int gCode)
        {
            if(dradevoTrackerGameObject == null)
            {
                GameObject goTracker = new GameObject();
                goTracker.name = "DradevoTrackerFacebookGameroom";
                dradevoTrackerGameObject = goTracker.AddComponent(typeof(DradevoTrackerFacebookGameroomHelper)) as DradevoTrackerFacebookGameroomHelper;
                // DontDestroyOnLoad keeps the instance alive across scene loads, so the requests
                // and play-time coroutine it runs are not cut off by a scene change.
                DontDestroyOnLoad(dradevoTrackerGameObject);
            }
            GAME_ID = gameID;
            MARKET_ID = (int)marketID;
            AUTH_TYPE_ID = (int)authTypeID;
            GCODE = gCode;
        }

        /// <summary>
        /// Each funnel step sends a numeric code in f1 and a label in f2. The built-in codes run
        /// from 1000 (install) to 8000 (pay).
        /// </summary>
        public void TrackerEventFunnelInstallGame()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("f1", 1000);
            info.Add("f2", "install game");
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.FUNNEL, info);
        }

        public void TrackerEventFunnelInitializeStart()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("f1", 2000);
            info.Add("f2", "initialize start");
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.FUNNEL, info);
        }

        public void TrackerEventFunnelDownloadStart()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("f1", 2100);
            info.Add("f2", "download start");
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.FUNNEL, info);
        }

        public void TrackerEventFunnelDownloadEnd()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("f1", 2200);
            info.Add("f2", "download end");
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.FUNNEL, info);
        }

        public void TrackerEventFunnelInitializeEnd()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("f1", 3000);
            info.Add("f2", "initialize end");
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.FUNNEL, info);
        }

        public void TrackerEventFunnelSignIn()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("f1", 4000);
            info.Add("f2", "auth");
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.FUNNEL, info);
        }

        public void TrackerEventFunnelTutorialStart()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("f1", 5000);
            info.Add("f2", "tutorial start");
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.FUNNEL, info);
        }

        public void TrackerEventFunnelTutorialEnd()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("f1", 6000);
            info.Add("f2", "tutorial end");
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.FUNNEL, info);
        }

        public void TrackerEventFunnelPay()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("f1", 8000);
            info.Add("f2", "pay");
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.FUNNEL, info);
        }

        /// <summary>
        /// Sends a custom funnel step. eventID must convert to an int and eventName must be
        /// non-null, because SendEvent calls ToString on it.
        /// </summary>
        public void TrackerEventFunnelKpi(int eventID, string eventName)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("f1", eventID);
            info.Add("f2", eventName);
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.FUNNEL, info);
        }

        /// <summary>
        /// Resets the reporting period to start now. The coroutine runs on the persistent instance,
        /// but the iterator reads and writes this instance's loop and second counters.
        /// </summary>
        public void TrackerEventGamePlayStart()
        {
            if (loop)
            {
                Debug.Log("already running");
                return;
            }
            loop = true;
            current_play_second = 0;
            minus_play_second = (int)Time.realtimeSinceStartup;
            dradevoTrackerGameObject.StartCoroutine(InvokeMethod());
        }

        /// <summary>
        /// Polls once per second. When the unreported period reaches maxtime, it sends it and
        /// starts a new period. For example, a start at 100 s with maxtime 300 sends a2 = 300 at
        /// the 400 s poll, and 400 becomes the new start.
        /// </summary>
        public IEnumerator InvokeMethod()
        {
            while (loop == true)
            {
                current_play_second = (int)Time.realtimeSinceStartup;
                if (current_play_second - minus_play_second >= maxtime)
                {
                    SendPlayLog();
                    // Resetting both counters to the same moment starts the next period at zero,
                    // so seconds already reported are not counted again.
                    minus_play_second = (int)Time.realtimeSinceStartup;
                    current_play_second = minus_play_second;
                }
                // WaitForSeconds uses scaled game time while the measured seconds are real time.
                // The polling interval therefore follows Time.timeScale, but the reported amounts
                // do not.
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Sends an access log with a1 = 2 (play time) and a2 = the seconds of the current period.
        /// </summary>
        public void SendPlayLog()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("a1", 2);
            info.Add("a2", current_play_second - minus_play_second);
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.ACCESS, info);
            current_play_second = 0;
        }

        /// <summary>
        /// Stops polling and sends the rest of the current period. current is only updated by the
        /// poll, so the remainder counts up to the last poll. For example, a period start of 400
        /// and a last poll at 523 send a2 = 123.
        /// </summary>
        public void TrackerEventGamePlayEnd()
        {
            if(loop == false)
            {
                Debug.Log("not running");
                return;
            }
            loop = false;
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("a1", 2);
            info.Add("a2", current_play_second - minus_play_second);
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.ACCESS, info);
            current_play_second = 0;
        }

        /// <summary>
        /// Only stores the values, and sends nothing. They appear in the header of every later
        /// event until logout. worldID must not be negative, because GetHeader parses it as an
        /// unsigned integer.
        /// </summary>
        public void TrackerEventChangeUserInfo(int worldID, string gameServerID, int gameUserLevel, string authUserKey, string gameUserKey, string gameSubUserKey)
        {
            WORLD_ID = worldID.ToString();
            GAME_SERVER_ID = gameServerID;
            GAME_USER_LEVEL = gameUserLevel.ToString();
            AUTH_USER_KEY = authUserKey;
            GAME_USER_KEY = gameUserKey;
            GAME_SUB_USER_KEY = gameSubUserKey;
        }

        /// <summary>
        /// Keys are stored under the p1–p8 names that SendEvent reads. The p1, p2, p5 and p7 values
        /// go through ToString there, so they must be non-null. The two category names may be null
        /// and are then sent as JSON null.
        /// </summary>
        public void TrackerEventPay(int pgID, string currencyCode, string productCode, string productName, double price, string orderID, string productMainCategoryName, string productSubCategoryName)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("p8", pgID);
            info.Add("p5", currencyCode);
            info.Add("p1", productCode);
            info.Add("p2", productName);
            info.Add("p6", price);
            info.Add("p7", orderID);
            info.Add("p4", productMainCategoryName);
            info.Add("p3", productSubCategoryName);
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.PAYMENT, info);
        }

        /// <summary>
        /// SendEvent calls ToString on every string argument here, so none of them may be null. The
        /// ids and the change value are sent as integers.
        /// </summary>
        public void TrackerEventGoods(int actionID, string actionName, int gameMoneyID, string gameMoneyName, int gameMoneyChangeValue, string gameMoneyCategory, string actionMainCategoryName, string actionSubCategoryName)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("g1", actionID);
            info.Add("g2", actionName);
            info.Add("g5", gameMoneyID);
            info.Add("g6", gameMoneyName);
            info.Add("g8", gameMoneyChangeValue);
            info.Add("g7", gameMoneyCategory);
            info.Add("g4", actionMainCategoryName);
            info.Add("g3", actionSubCategoryName);
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.GOODS, info);
        }

        /// <summary>
        /// The same rule applies here: all the string arguments must be non-null, and the numeric
        /// ones are sent as integers.
        /// </summary>
        public void TrackerEventContents(int contentID, string contentName, int contentSuccess, int contentScore, int contentPlayTime, string contentMainCategoryName, string contentSubCategoryName)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("c1", contentID);
            info.Add("c2", contentName);
            info.Add("c5", contentSuccess);
            info.Add("c6", contentScore);
            info.Add("c7", contentPlayTime);
            info.Add("c4", contentMainCategoryName);
            info.Add("c3", contentSubCategoryName);
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.CONTENTS, info);
        }

        /// <summary>
        /// The level is updated before sending, so the header's c15 already carries the new level.
        /// This log has no game section.
        /// </summary>
        public void TrackerEventLevelUp(int userLevel)
        {
            GAME_USER_LEVEL = userLevel.ToString();
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.LEVEL_UP, null);
        }

        /// <summary>
        /// SendEvent calls ToString on all six string arguments, so each must be non-null.
        /// </summary>
        public void TrackerEventItem(int actionID, string actionName, int itemID, string itemName, int itemChangeValue, string actionMainCategoryName, string actionSubCategoryName, string itemMainCategoryName, string itemSubCategoryName)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("i1", actionID);
            info.Add("i2", actionName);
            info.Add("i5", itemID);
            info.Add("i6", itemName);
            info.Add("i9", itemChangeValue);
            info.Add("i4", actionMainCategoryName);
            info.Add("i3", actionSubCategoryName);
            info.Add("i8", itemMainCategoryName);
            info.Add("i7", itemSubCategoryName);
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.ITEM, info);
        }
        /// <summary>
        /// An access log with a1 = 1 and a2 = 0, which keeps it apart from the play-time reports
        /// that use a1 = 2.
        /// </summary>
        public void TrackerEventInGame()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("a1", 1);
            info.Add("a2", 0);
            TrackerEvent(DRADEVO_TRACKER_LOG_ID.DW, DRADEVO_TRACKER_LOG_SUB_ID.ACCESS, info);
        }

        /// <summary>
        /// Play tracking ends first, while the user fields are still set, so the final play-time
        /// log carries the user's header. GetHeader reads the fields synchronously before they are
        /// cleared below.
        /// </summary>
        public void TrackerEventLogout()
        {
            TrackerEventGamePlayEnd();
            WORLD_ID = null;
            GAME_SERVER_ID = null;
            GAME_USER_LEVEL = null;
            AUTH_USER_KEY = null;
            GAME_USER_KEY = null;
            GAME_SUB_USER_KEY = null;
        }

        public void TrackerEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info)
        {
            TrackerEvent(logID, logSubID, info, null);
        }

        /// <summary>
        /// Forwards to the persistent instance so that requests run on the object kept alive across
        /// scenes. This throws NullReferenceException if Initialize has not created it.
        /// </summary>
        public void TrackerEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info, Dictionary<string, object> extend)
        {
            dradevoTrackerGameObject.SendEvent(logID, logSubID, info, extend);
        }

        /// <summary>
        /// Only log id 1 builds a request, for sub ids 1 to 7. Every other combination sends
        /// nothing. Each request body has the shape {"logs":[{logid, subid, key, common,
        /// game:{&lt;section&gt;:{...}}}]}.
        /// </summary>
        void SendEvent(DRADEVO_TRACKER_LOG_ID logID, DRADEVO_TRACKER_LOG_SUB_ID logSubID, Dictionary<string, object> info, Dictionary<string, object> extend)
        {
            int logIDInt = (int)logID;
            int logSubIDInt = (int)logSubID;

            if (logIDInt == 1)
            {
                if (logSubIDInt == 1)
                {
                    JSONObject funnelObject = new JSONObject();
                    JSONArray logsArray = new JSONArray();

                    // header
                    logsArray[0].Add("logid", logIDInt);
                    logsArray[0].Add("subid", logSubIDInt);
                    // The key is GetKey's tick count at build time, sent as a string.
                    logsArray[0].Add("key", GetKey().ToString());
                    // The header is a snapshot taken now, so user fields changed after this call
                    // do not affect this log.
                    logsArray[0].Add("common", GetHeader());

                    JSONObject f;
                    f = new JSONObject();
                    // Convert.ToInt32 accepts a boxed int or a numeric string for f1. f2 goes
                    // through ToString and must be non-null.
                    f.Add("f1", Convert.ToInt32(info["f1"]));
                    f.Add("f2", info["f2"].ToString());

                    JSONObject funnelArray = new JSONObject();
                    funnelArray.Add("funnel", f);

                    logsArray[0].Add("game", funnelArray);

                    funnelObject.Add("logs", logsArray);

                    string bodyJsonString = funnelObject.ToString();
                    // The body string is already complete here, so only the network send is
                    // deferred to the coroutine.
                    StartCoroutine(PostRequest(bodyJsonString));
                }
                else if (logSubIDInt == 2)
                {
                    JSONObject accessObject = new JSONObject();
                    JSONArray logsArray = new JSONArray();

                    // header
                    logsArray[0].Add("logid", logIDInt);
                    logsArray[0].Add("subid", logSubIDInt);
                    logsArray[0].Add("key", GetKey().ToString());
                    logsArray[0].Add("common", GetHeader());

                    JSONObject a;
                    a = new JSONObject();
                    // Unlike the funnel f1 code, both access values are sent as strings.
                    a.Add("a1", info["a1"].ToString());
                    a.Add("a2", info["a2"].ToString());

                    JSONObject accessArray = new JSONObject();
                    accessArray.Add("access", a);

                    logsArray[0].Add("game", accessArray);

                    accessObject.Add("logs", logsArray);

                    string bodyJsonString = accessObject.ToString();
                    StartCoroutine(PostRequest(bodyJsonString));
                }
                else if (logSubIDInt == 3)
                {
                    JSONObject paymentObject = new JSONObject();
                    JSONArray logsArray = new JSONArray();

                    // header
                    logsArray[0].Add("logid", logIDInt);
                    logsArray[0].Add("subid", logSubIDInt);
                    logsArray[0].Add("key", GetKey().ToString());
                    logsArray[0].Add("common", GetHeader());

                    JSONObject p;
                    p = new JSONObject();
                    p.Add("p1", info["p1"].ToString());
                    p.Add("p2", info["p2"].ToString());
                    // The dictionary indexer needs the key to be present, which TrackerEventPay
                    // guarantees. A null category is still written as an explicit null field.
                    if (info["p3"] != null)
                    {
                        p.Add("p3", info["p3"].ToString());
                    }
                    else
                    {
                        p.Add("p3", null);
                    }
                    if (info["p4"] != null)
                    {
                        p.Add("p4", info["p4"].ToString());
                    }
                    else
                    {
                        p.Add("p4", null);
                    }
                    p.Add("p5", info["p5"].ToString());
                    // Price is sent as a double and the payment id as an int, while the other
                    // payment fields are sent as strings.
                    p.Add("p6", Convert.ToDouble(info["p6"]));
                    p.Add("p7", info["p7"].ToString());
                    p.Add("p8", Convert.ToInt32(info["p8"]));

                    JSONObject paymentArray = new JSONObject();
                    paymentArray.Add("pay", p);

                    logsArray[0].Add("game", paymentArray);

                    paymentObject.Add("logs", logsArray);

                    string bodyJsonString = paymentObject.ToString();
                    StartCoroutine(PostRequest(bodyJsonString));
                }
                else if (logSubIDInt == 4)
                {
                    JSONObject goodsObject = new JSONObject();
                    JSONArray logsArray = new JSONArray();

                    // header
                    logsArray[0].Add("logid", logIDInt);
                    logsArray[0].Add("subid", logSubIDInt);
                    logsArray[0].Add("key", GetKey().ToString());
                    logsArray[0].Add("common", GetHeader());

                    JSONObject g;
                    g = new JSONObject();
                    // Ids and the change value are converted to int, and all the names are sent as
                    // strings.
                    g.Add("g1", Convert.ToInt32(info["g1"]));
                    g.Add("g2", info["g2"].ToString());
                    g.Add("g3", info["g3"].ToString());
                    g.Add("g4", info["g4"].ToString());
                    g.Add("g5", Convert.ToInt32(info["g5"]));
                    g.Add("g6", info["g6"].ToString());
                    g.Add("g7", info["g7"].ToString());
                    g.Add("g8", Convert.ToInt32(info["g8"]));

                    JSONObject goodsArray = new JSONObject();
                    goodsArray.Add("goods", g);

                    logsArray[0].Add("game", goodsArray);

                    goodsObject.Add("logs", logsArray);

                    string bodyJsonString = goodsObject.ToString();
                    StartCoroutine(PostRequest(bodyJsonString));
                }
                else if (logSubIDInt == 5)
                {
                    JSONObject contentsObject = new JSONObject();
                    JSONArray logsArray = new JSONArray();

                    // header
                    logsArray[0].Add("logid", logIDInt);
                    logsArray[0].Add("subid", logSubIDInt);
                    logsArray[0].Add("key", GetKey().ToString());
                    logsArray[0].Add("common", GetHeader());

                    JSONObject c;
                    c = new JSONObject();
                    c.Add("c1", Convert.ToInt32(info["c1"]));
                    c.Add("c2", info["c2"].ToString());
                    c.Add("c3", info["c3"].ToString());
                    c.Add("c4", info["c4"].ToString());
                    c.Add("c5", Convert.ToInt32(info["c5"]));
                    c.Add("c6", Convert.ToInt32(info["c6"]));
                    // The success flag, score and play time are all sent as integers.
                    c.Add("c7", Convert.ToInt32(info["c7"]));

                    JSONObject contentsArray = new JSONObject();
                    contentsArray.Add("contents", c);

                    logsArray[0].Add("game", contentsArray);

                    contentsObject.Add("logs", logsArray);

                    string bodyJsonString = contentsObject.ToString();
                    StartCoroutine(PostRequest(bodyJsonString));
                }
                else if (logSubIDInt == 6)
                {
                    // A level-up carries no game section, because the new level travels in the
                    // header's c15.
                    JSONObject levelupObject = new JSONObject();
                    JSONArray logsArray = new JSONArray();

                    // header
                    logsArray[0].Add("logid", logIDInt);
                    logsArray[0].Add("subid", logSubIDInt);
                    logsArray[0].Add("key", GetKey().ToString());
                    logsArray[0].Add("common", GetHeader());

                    levelupObject.Add("logs", logsArray);

                    string bodyJsonString = levelupObject.ToString();
                    StartCoroutine(PostRequest(bodyJsonString));
                }
                else if (logSubIDInt == 7)
                {
                    JSONObject itemObject = new JSONObject();
                    JSONArray logsArray = new JSONArray();

                    // header
                    logsArray[0].Add("logid", logIDInt);
                    logsArray[0].Add("subid", logSubIDInt);
                    logsArray[0].Add("key", GetKey().ToString());
                    logsArray[0].Add("common", GetHeader());

                    JSONObject i;
                    i = new JSONObject();
                    i.Add("i1", Convert.ToInt32(info["i1"]));
                    i.Add("i2", info["i2"].ToString());
                    i.Add("i3", info["i3"].ToString());
                    i.Add("i4", info["i4"].ToString());
                    i.Add("i5", Convert.ToInt32(info["i5"]));
                    i.Add("i6", info["i6"].ToString());
                    i.Add("i7", info["i7"].ToString());
                    i.Add("i8", info["i8"].ToString());
                    // The change value is sent as an int, and a value outside the int range would
                    // make Convert.ToInt32 throw.
                    i.Add("i9", Convert.ToInt32(info["i9"]));

                    JSONObject itemArray = new JSONObject();
                    itemArray.Add("item", i);

                    logsArray[0].Add("game", itemArray);

                    itemObject.Add("logs", logsArray);

                    string bodyJsonString = itemObject.ToString();
                    StartCoroutine(PostRequest(bodyJsonString));
                }
                else if (logSubIDInt == 8)
                {

                }

            }
        }

        /// <summary>
        /// Sends the body as UTF-8 with a JSON content type, then waits until the request
        /// completes. The response is not read.
        /// </summary>
        IEnumerator PostRequest(string bodyJsonString)
        {
            bool requestErrorOccurred = false;
            util.Unused(requestErrorOccurred);

            string url = string.Empty;
            // The URL is chosen at send time, not at build time.
            if (IS_LIVE)
            {
                url = LIVE_URL;
            }
            else
            {
                url = QA_URL;
            }

            UnityWebRequest request = new UnityWebRequest(url, "POST");
            byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(bodyJsonString);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            yield return request.Send();
        }

        /// <summary>
        /// Builds the c1–c18 common block from the static fields. Optional fields are always
        /// written, using an explicit null when unset, so every header has the same set of keys.
        /// </summary>
        JSONObject GetHeader()
        {
            JSONObject cObject;

            cObject = new JSONObject();

            cObject.Add("c1", GAME_ID);

            if (WORLD_ID != null)
            {
                // Convert.ToUInt32 throws OverflowException on text for a negative number, such as
                // "-1".
                cObject.Add("c2", Convert.ToUInt32(WORLD_ID));
            }
            else
            {
                cObject.Add("c2", null);
            }

            cObject.Add("c3", GCODE);

            cObject.Add("c4", GAME_BUILD_VERSION);

            if (GAME_SERVER_ID != null)
            {
                cObject.Add("c5", GAME_SERVER_ID);
            }
            else
            {
                cObject.Add("c5", null);
            }

            cObject.Add("c6", MARKET_ID);

            cObject.Add("c7", OS);

            cObject.Add("c8", OS_VERSION);

            cObject.Add("c9", AUTH_TYPE_ID);

            if (AUTH_USER_KEY != null)
            {
                cObject.Add("c10", AUTH_USER_KEY);
            }
            else
            {
                cObject.Add("c10", null);
            }

            if (GAME_USER_KEY != null)
            {
                cObject.Add("c11", GAME_USER_KEY);
            }
            else
            {
                cObject.Add("c11", null);
            }

            cObject.Add("c12", UDID);

            cObject.Add("c13", DEVICE_MODEL);

            if (TRACKER_ID != null)
            {
                cObject.Add("c14", TRACKER_ID);
            }
            else
            {
                cObject.Add("c14", null);
            }

            if (GAME_USER_LEVEL != null)
            {
                // The level must be non-negative text, or the unsigned conversion throws.
                cObject.Add("c15", Convert.ToUInt32(GAME_USER_LEVEL));
            }
            else
            {
                cObject.Add("c15", null);
            }
            
            if (ADID != null)
            {
                cObject.Add("c16", ADID);
            }
            else
            {
                cObject.Add("c16", null);
            }

            // A UTC time in "yyyy-MM-dd HH:mm:ss" form, also kept in LOCAL_CREATE_TIME. The static
            // field is overwritten each time a header is built.
            LOCAL_CREATE_TIME = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
            cObject.Add("c17", LOCAL_CREATE_TIME);

            if(GAME_SUB_USER_KEY != null)
            {
                cObject.Add("c18", GAME_SUB_USER_KEY);
            }
            else
            {
                cObject.Add("c18", null);
            }

            return cObject;
        }

        /// <summary>
        /// The result is in 100-nanosecond ticks since 1970, so two calls one second apart differ
        /// by 10,000,000.
        /// </summary>
        long GetKey()
        {
            TimeSpan ts = System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            return ts.Ticks;
        }

        private string ByteToString(byte[] strByte)
        {
            string str = Encoding.Default.GetString(strByte);
            return str;
        }

        private byte[] StringToByte(string str)
        {
            byte[] StrByte = Encoding.UTF8.GetBytes(str);
            return StrByte;
        }
    }
}
