/*
 * Sends game milestone and purchase events to analytics. Most milestone methods go through
 * SendEventBoth, which builds a key/value payload for AppsFlyerController and, when
 * BuildSetting._isChina is false, a matching payload for DradevoAnalyticsManager. Purchases take
 * their own path with revenue, product and currency fields. One-time events are guarded by
 * PlayerPrefs flags that are stored before sending, so each fires at most once while those flags
 * persist. Several methods also call DradevoTracker funnel or user-info hooks on every call,
 * whatever the flags say.
 */
using Welmeza;
using Welmeza.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports game milestones and purchases to AppsFlyer and, outside China builds, also to
/// DradevoAnalyticsManager.
/// </summary>
public static class GODPluginHelper
{
    /// <summary>
    /// Puts eventData under the event's own name as key, then adds one identity entry: the local
    /// user's userKey, or the current UTC time under userkeyTime when no local user exists yet. The
    /// content is built twice because AppsFlyerController takes string values while
    /// DradevoAnalyticsManager takes object values.
    /// </summary>
    static void SendEventBoth(string eventName, string eventData = "")
    {
        GodLib.MLog.Log("SendEventBoth eventName : " + eventName);
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add(eventName, eventData);
        if (DradevoUser.Instance.LocalUser != null)
        {
            eventValue.Add("userkey", DradevoUser.Instance.LocalUser.userKey.ToString());
        }
        else
        {
            eventValue.Add("userkeyTime", TimeManager.GetCurrntUTCTime().ToString());
        }

        AppsFlyerController.instance.Event(eventName, eventValue);

        if (BuildSetting._isChina == false)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(eventName, eventData);
            if (DradevoUser.Instance.LocalUser != null)
            {
                parameters.Add("userkey", DradevoUser.Instance.LocalUser.userKey.ToString());
            }
            else
            {
                parameters.Add("userkeyTime", TimeManager.GetCurrntUTCTime().ToString());
            }
            DradevoAnalyticsManager.LogEvent(Welmeza.Analytics.EventType.EVENT_AF, eventName, parameters);
        }
    }

    public static void SendPurchaseEventBoth(double dollar, string orderID, string productID)
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("orderID", orderID);
        // Invariant culture keeps the decimal point fixed, so 4.99 is sent as "4.99" even on a
        // device whose locale would write "4,99".
        eventValue.Add("af_revenue", dollar.ToString(System.Globalization.CultureInfo.InvariantCulture));
        eventValue.Add("af_quantity", "1");
        eventValue.Add("af_content_id", productID);
		string iso = "USD";
		// The same code is passed to LogPurchase below, but that branch runs only outside China
		// builds, so there it is always USD.
		if(BuildSetting._isChina == true){
			iso = "CNY";
		}
        eventValue.Add("af_currency", iso);

        AppsFlyerController.instance.Event("af_purchase", eventValue);

        if (BuildSetting._isChina == false)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("orderID", orderID);
            // The owner's level is worked out from accumulated exp through DataManager at the
            // moment of purchase.
            parameters.Add("fb_level", DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp));
            DradevoAnalyticsManager.LogPurchase(Welmeza.Analytics.EventType.EVENT_AF, dollar, iso, parameters);
        }
    }

    public static void SendEvent_BeforUpdate()
    {
        // The -1 default marks a key never written. Because the flag is stored before sending, the
        // event goes out once, while the tracker call below runs on every call.
        if (PlayerPrefs.GetInt("BeforUpdate", -1) == -1)
        {
            PlayerPrefs.SetInt("BeforUpdate", 1);
            SendEventBoth("BeforUpdate");
        }

        DradevoTracker.TrackerEventFunnelDownloadStart();
    }
    
    public static void SendEvent_AfterUpdate()
    {
        if (PlayerPrefs.GetInt("AfterUpdate", -1) == -1)
        {
            PlayerPrefs.SetInt("AfterUpdate", 1);
            SendEventBoth("AfterUpdate");
        }

        DradevoTracker.TrackerEventFunnelDownloadEnd();
    }

    // 캐릭터 생성 완료 후
    public static void SendEvent_CharacterCreate()
    {
        SendEventBoth("Character Create");
    }

    // 캐릭터 튜토리얼 종료 후
    public static void SendEvent_TutorialComplete()
    {
        SendEventBoth("Tutorial Complete");
        DradevoTracker.TrackerEventFunnelTutorialEnd();
    }

    // 캐릭터가 게임을 할때마다 전적까지 2,4,8번째
    public static void SendEvent_TotalPlayCount(ref USER_GAME_RECORD gameRecord)
    {
        // Each threshold has its own flag and is checked on its own against wins plus losses, so
        // one call can send several events. With 3 wins and 2 losses (total 5) and no flags set,
        // 2_Stage Clear and 4_Stage Clear are both sent, and 8_Stage Clear waits until the total
        // reaches 8.
        if (gameRecord.totalWin + gameRecord.totalLose >= 2 && PlayerPrefs.GetInt(PlayerPrefsKey.TOTAL_PLAY_COUNT_EVENT(2), 0) == 0)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.TOTAL_PLAY_COUNT_EVENT(2), 1);
            SendEventBoth("2_Stage Clear");
        }

        if (gameRecord.totalWin + gameRecord.totalLose >= 4 && PlayerPrefs.GetInt(PlayerPrefsKey.TOTAL_PLAY_COUNT_EVENT(4), 0) == 0)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.TOTAL_PLAY_COUNT_EVENT(4), 1);
            SendEventBoth("4_Stage Clear");
        }

        if (gameRecord.totalWin + gameRecord.totalLose >= 8 && PlayerPrefs.GetInt(PlayerPrefsKey.TOTAL_PLAY_COUNT_EVENT(8), 0) == 0)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.TOTAL_PLAY_COUNT_EVENT(8), 1);
            SendEventBoth("8_Stage Clear");
        }
    }

    public static void SendEvent_LevelUp(int level)
    {
        // Only the listed levels send a milestone event. Any other level, such as 6, sends nothing
        // here but still reaches the tracker update below.
        switch (level)
        {
            case 2: SendEventBoth("Level_2_Complete"); break;
            case 3: SendEventBoth("Level_3_Complete"); break;
            case 4: SendEventBoth("Level_4_Complete"); break;
            case 5: SendEventBoth("Level_5_Complete"); break;
            case 10: SendEventBoth("Level_10_Complete"); break;
            case 20: SendEventBoth("Level_20_Complete"); break;
            case 30: SendEventBoth("Level_30_Complete"); break;
            case 40: SendEventBoth("Level_40_Complete"); break;
            case 50: SendEventBoth("Level_50_Complete"); break;
            case 60: SendEventBoth("Level_60_Complete"); break;
            case 70: SendEventBoth("Level_70_Complete"); break;
            case 80: SendEventBoth("Level_80_Complete"); break;
            case 90: SendEventBoth("Level_90_Complete"); break;
            case 99: SendEventBoth("Level_99_Complete"); break;  
        }

        string gameID = (BuildSetting._isChina == true) ? "fw" : "god";
        // The account sequence string fills three identifying arguments of the tracker call.
        string mno = GameGlobal.Instance().OwnerInfo.accountSeq.ToString();
        DradevoTracker.TrackerEventChangeUserInfo(1, gameID, level, mno, 
                                                mno, mno);
    }

    public static void SendEvent_LoginTime(long serverTime, int level)
    {
        DateTime time = TimeManager.ToCSharpTime(serverTime);
        string eventData = "{ \"time\": \"" + time.ToString("yyyy/MM/dd hh:mm:ss") + "\", \"level\": \"" + level.ToString() + "\" }";
        util.Unused(eventData);

        // Repeats the user-info update from SendEvent_LevelUp, then calls the sign-in and
        // play-start tracker hooks in that order.
        string gameID = (BuildSetting._isChina == true) ? "fw" : "god";
        string mno = GameGlobal.Instance().OwnerInfo.accountSeq.ToString();
        DradevoTracker.TrackerEventChangeUserInfo(1, gameID, level, mno,
                                                mno, mno);

        DradevoTracker.TrackerEventFunnelSignIn();
        DradevoTracker.TrackerEventGamePlayStart();
    }
}
