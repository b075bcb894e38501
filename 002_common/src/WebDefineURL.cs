using UnityEngine;
using GodLib;



public static class WebDefineURL {

    /// <summary>
    /// The active value is BuildSetting.WebConnectType; each host table and getter switches on
    /// these names, so a new value needs a case in each or it falls to the defaults.
    /// </summary>
    public enum ConnectType
    {
        LOCAL = 0,
        TEST_61,
        AWS_TEST,
        EDITOR_DIRECT_QA_TRUNK,
        EDITOR_DIRECT_QA_BRANCH,
        REVIEW,
        AI,
        RELEASE,
    }

    /// <summary>
    /// GetURLAddress casts these to int to index URL_PortList, so the declaration order must match
    /// that list; a new port needs a list entry at the same position or the lookup is out of range.
    /// </summary>
    private enum ConnectPort
    {
	    Login,
	    Friend,
	    Guild,
	    Report,
	    Mission,
	    Billing,
	    Promotion,
        Misc,
        MiddleWare,
        Siege,
    }

	/// <summary>
	/// The *_RELEASE constants are returned only when the type is RELEASE and
	/// BuildSetting._isVersion is false.
	/// </summary>
	private static readonly string URL_LoginServer_RELEASE = "http://auth.example:8000";
	private static readonly string URL_FriendServer_RELEASE = "http://community.example:8001";
	private static readonly string URL_GuildServer_RELEASE = "http://community.example:7000";
	/// <summary>
	/// Used by ExceptionReportURL as the fallback for connect types without their own case.
	/// </summary>
	private static readonly string URL_ReportServer_TEST_61 = "http://203.0.113.1:9000";
    private static readonly string URL_ReportServer_RELEASE = "http://scores.example:9000";
	/// <summary>
	/// Base for BundlePath in every case except RELEASE with _isVersion true.
	/// </summary>
	private static readonly string Dev_SharedFolder = "http://s3-ap-northeast-1.amazonaws.com/cdn-bucket.example/patch/qa/";
    private static readonly string MISSION_RELEASE = "http://quests.example:3000";
    private static readonly string URL_BillingServer_RELEASE = "http://payments.example:8500";
    private static readonly string URL_PromotionServer_RELEASE = "http://updates.example:5500";
    private static readonly string URL_MiscServer_RELEASE = "http://extras.example:8800";

    private static readonly string URL_MiddleWareServer_RELEASE = "http://middleware.example:18000";
    private static readonly string URL_SiegeServer_RELEASE = "http://middleware.example:9300";
    

    /// <summary>
    /// Ten entries, one per ConnectPort value in declaration order; for example, Guild has index 2
    /// and gives "7000".
    /// </summary>
    private static string[] URL_PortList = new string[]
    {
        "8000",
        "8001",
        "7000",
        "9000",
        "3000",
        "8500",
        "5500",
        "8800",
        "9300",
        "9300"
    };

    private static string URL_ServerList(ConnectType connectType)
    {
        switch (connectType)
        {
            case ConnectType.LOCAL:
                return "127.0.0.1";

            case ConnectType.TEST_61:
                return "203.0.113.1";

            case ConnectType.AWS_TEST:
                return "203.0.113.2";

            case ConnectType.EDITOR_DIRECT_QA_TRUNK:
                return "203.0.113.3";

            case ConnectType.EDITOR_DIRECT_QA_BRANCH:
                return "203.0.113.4";

            case ConnectType.REVIEW:
                return "203.0.113.2";

            case ConnectType.RELEASE:
                return "release";
            case ConnectType.AI:
                return "203.0.113.5";


            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Host for the MiddleWare and Siege ports; it matches URL_ServerList for LOCAL, TEST_61,
    /// AWS_TEST, RELEASE and AI but gives different hosts for the two QA types and REVIEW.
    /// </summary>
    private static string URL_MiddleWareServerList(ConnectType connectType)
    {
        switch (connectType)
        {
            case ConnectType.LOCAL:
                return "127.0.0.1";

            case ConnectType.TEST_61:
                return "203.0.113.1";

            case ConnectType.AWS_TEST:
                return "203.0.113.2";

            case ConnectType.EDITOR_DIRECT_QA_TRUNK:
                return "203.0.113.6";

            case ConnectType.EDITOR_DIRECT_QA_BRANCH:
                return "203.0.113.7";

            case ConnectType.REVIEW:
                return "203.0.113.8";

            case ConnectType.RELEASE:
                return "release";
            case ConnectType.AI:
                return "203.0.113.5";


            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Public game-server host lookup. RELEASE has no case and returns an empty string, and
    /// AWS_TEST returns the label "AWS_TEST" rather than an address.
    /// </summary>
    public static string GameServerList(ConnectType connectType)
    {
        switch (connectType)
        {
            case ConnectType.LOCAL:
                return "127.0.0.1";

            case ConnectType.TEST_61:
                return "203.0.113.1";

            case ConnectType.AWS_TEST:
                return "AWS_TEST";

            case ConnectType.EDITOR_DIRECT_QA_TRUNK:
                return "203.0.113.6";

            case ConnectType.EDITOR_DIRECT_QA_BRANCH:
                return "203.0.113.7";

            case ConnectType.REVIEW:
                return "203.0.113.8";
            case ConnectType.AI:
                return "203.0.113.5";

            default:
                return string.Empty;
        }
    }

	private static string GetURLAddress(ConnectPort port)
	{
        if (port == ConnectPort.MiddleWare || port == ConnectPort.Siege)
        {
            return "http://" + URL_MiddleWareServerList(BuildSetting.WebConnectType) + ":" + URL_PortList[(int)port];
        }
        else
        {
            return "http://" + URL_ServerList(BuildSetting.WebConnectType) + ":" + URL_PortList[(int)port];
        }
    }
	
	/// <summary>
	/// The pattern shared by the service getters below: RELEASE with _isVersion false gives the
	/// fixed constant, RELEASE with _isVersion true gives GameGlobal's patch URL, and any other
	/// type goes through GetURLAddress. GameGlobal.Instance() is touched only in the patch branch.
	/// </summary>
	public static string LoginServerURL
	{
		get 
		{
			if (BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if( false == BuildSetting._isVersion )
                {
                    return URL_LoginServer_RELEASE;
                }
                else
                {
                    return GameGlobal.Instance().patch_LoginUrl;
                }
            }
            else
            {
                return GetURLAddress(ConnectPort.Login);
            }
		}
	}
	
	public static string FriendServerURL
	{
		get 
		{
			if (BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if( false == BuildSetting._isVersion )
                {
                    return URL_FriendServer_RELEASE;
                }
                else
                {
                    return GameGlobal.Instance().patch_FriendUrl;
                }
            }
            else
            {
                return GetURLAddress(ConnectPort.Friend);
            }
		}
	}
	
	public static string GuildServerURL
	{
		get 
		{
			if( BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if( false == BuildSetting._isVersion )
                {
                    return URL_GuildServer_RELEASE;
                }
                else
                {
                    return GameGlobal.Instance().patch_GuildUrl;
                }
            }
            else
            {
                return GetURLAddress(ConnectPort.Guild);
            }
		}
	}
	
	/// <summary>
	/// Inherits LoginServerURL's resolution and appends the login path.
	/// </summary>
	public static string LoginProcessURL
	{
		get 
		{
			return LoginServerURL + "/LoginProcess";	
		}
	}
	
	/// <summary>
	/// type is appended to the query string as given, so callers must pass a URL-safe value.
	/// </summary>
	public static string RedirectPageURL(string type)
	{
		return LoginServerURL + "/Public/Redirect.html?type=" + type;	
	}
	
	/// <summary>
	/// readAddress is built for every type, including RELEASE, where it goes unused. LOCAL, TEST_61
	/// and AWS_TEST append "/ExceptionReport", the two QA types and REVIEW return the bare address,
	/// and RELEASE follows the constant-or-patch rule with the same path appended.
	/// </summary>
	public static string ExceptionReportURL
	{
		get 
		{
            string readAddress = GetURLAddress(ConnectPort.Report);
            switch (BuildSetting.WebConnectType)
            {
            case ConnectType.LOCAL:
            case ConnectType.TEST_61:
                return readAddress + "/ExceptionReport";

            case ConnectType.AWS_TEST:
                return readAddress + "/ExceptionReport";

            case ConnectType.EDITOR_DIRECT_QA_TRUNK:
                return readAddress;

            case ConnectType.EDITOR_DIRECT_QA_BRANCH:
                return readAddress;

            case ConnectType.REVIEW:
                return readAddress;

            case ConnectType.RELEASE:
                if( false == BuildSetting._isVersion )
                {
                    return URL_ReportServer_RELEASE + "/ExceptionReport";
                }
                else
                {
                    return GameGlobal.Instance().patch_ReportUrl + "/ExceptionReport";
                }



            // AI reaches this default and reports to the fixed TEST_61 address.
            default:
                return URL_ReportServer_TEST_61 + "/ExceptionReport";
            }
        }
	}

	/// <summary>
	/// Always the "android" channel with a trailing slash. Only RELEASE with _isVersion true uses
	/// GameGlobal's patch bundle URL; every other case uses Dev_SharedFolder.
	/// </summary>
	public static string BundlePath
	{
		get 
		{
            string channel = "android";

			if( BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if( false == BuildSetting._isVersion )
                {
                    return Dev_SharedFolder + channel + "/";
                }
                else
                {
                    return GameGlobal.Instance().patch_BundleUrl + channel + "/";
                }
            }
            else
            {
                return Dev_SharedFolder + channel + "/";
            }
		}
	}

	public static string MissionAddress
	{
		get 
		{
			if( BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if( false == BuildSetting._isVersion )
                {
                    return MISSION_RELEASE;
                }
                else
                {
                    return GameGlobal.Instance().patch_MissionUrl;
                }
            }
            else
            {
                return GetURLAddress(ConnectPort.Mission);
            }
		}
	}

    public static string BillingServerURL
    {
        get
        {
            if( BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if( false == BuildSetting._isVersion )
                {
                    return URL_BillingServer_RELEASE;
                }
                else
                {
                    return GameGlobal.Instance().patch_BillingUrl;
                }
            }
            else
            {
                return GetURLAddress(ConnectPort.Billing);
            }
        }
    }
    
    public static string PromotionServerURL
    {
        get
        {
            if( BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if( false == BuildSetting._isVersion )
                {
                    return URL_PromotionServer_RELEASE;
                }
                else
                {
                    return GameGlobal.Instance().patch_PromotionUrl;
                }
            }
            else
            {
                return GetURLAddress(ConnectPort.Promotion);
            }
        }
    }
    
    public static string MiscServerURL
    {
        get
        {
            if( BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if( false == BuildSetting._isVersion )
                {
                    return URL_MiscServer_RELEASE;
                }
                else
                {
                    return GameGlobal.Instance().patch_MiscUrl;
                }
            }
            else
            {
                return GetURLAddress(ConnectPort.Misc);
            }
        }
    }
    
    public static string URLMiddleWareServerURL
    {
        get
        {
            if( BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if( false == BuildSetting._isVersion )
                {
                    return URL_MiddleWareServer_RELEASE;
                }
                else
                {
                    return GameGlobal.Instance().patch_MiddleWareUrl;
                }
            }
            else
            {
                return GetURLAddress(ConnectPort.MiddleWare);
            }
        }
    }

    public static string URLSiegeServerURL
    {
        get
        {
            if (BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if (false == BuildSetting._isVersion)
                {
                    return URL_SiegeServer_RELEASE;
                }
                else
                {
                    return GameGlobal.Instance().patch_SiegeUrl;
                }
            }
            else
            {
                return GetURLAddress(ConnectPort.Siege);
            }
        }
    }

    /// <summary>
    /// The getter rereads PlayerPrefs only while the cached flag is false, so once true it stays
    /// true for the process unless the setter clears it. The setter updates the cache and persists
    /// 1 or 0.
    /// </summary>
    public static bool IsVersionServerQA
    {
        get
        {
            if (BuildSetting._isQA == false)
            {
                BuildSetting._isQA = PlayerPrefs.GetInt(PlayerPrefsKey.IS_QA_VERSION, 0) == 1 ? true : false;
            }

            return BuildSetting._isQA;
        }

        set
        {
            BuildSetting._isQA = value;
            int value_int = BuildSetting._isQA ? 1 : 0;
            PlayerPrefs.SetInt(PlayerPrefsKey.IS_QA_VERSION, value_int);
        }
    }

    public static string URL_VersionServer
    {
        get
        {
            return "http://updates.example:5000";
        }
    }

    /// <summary>
    /// Returns error text instead of a URL for every non-RELEASE type. AI is not in the first list,
    /// so it reaches the last branch. For RELEASE with _isVersion true, the path under the CDN base
    /// from DradevoInfoSettings depends on IsVersionServerQA, which may read PlayerPrefs.
    /// </summary>
    public static string VersionServerURL
    {
        get
        {
            if ((BuildSetting.WebConnectType == ConnectType.LOCAL) ||
                (BuildSetting.WebConnectType == ConnectType.TEST_61) ||
                (BuildSetting.WebConnectType == ConnectType.AWS_TEST) ||
                (BuildSetting.WebConnectType == ConnectType.REVIEW) ||
                (BuildSetting.WebConnectType == ConnectType.EDITOR_DIRECT_QA_TRUNK) ||
                (BuildSetting.WebConnectType == ConnectType.EDITOR_DIRECT_QA_BRANCH))
            {
                MLog.LogError("VersionServerURL is only RELEASE available.");
                return "VersionServerURL is only RELEASE available.";
            }

            if( BuildSetting.WebConnectType == ConnectType.RELEASE)
            {
                if (BuildSetting._isVersion == false)
                {
                    MLog.LogError("VersionServerURL is not avaliable BuildSetting._isVersion == false. Only isDev == false then Available!!!!");
                    return "Dev is not available";
                }
                else
                {
                    string versionUrl = Welmeza.DradevoInfoSettings.Instance.Server.game_cdn +"/version";

                    if (IsVersionServerQA)
                    {
                        versionUrl = Welmeza.DradevoInfoSettings.Instance.Server.game_cdn + "/qa/mojito/version";
                    }
                    else
                    {
                        versionUrl = Welmeza.DradevoInfoSettings.Instance.Server.game_cdn + "/version/aos";
                    }

                    return versionUrl;
                }
            }
            else
            {
                return "VersionServerURL - Invalid ConnetType:" + BuildSetting.WebConnectType;
            }
        }
    }

    /// <summary>
    /// The branch-server, AI and version constants are fixed and do not depend on the connect type.
    /// </summary>
    public static string DradevoBranchServer_QA
    {
        get
        {
            return "http://zone-test.example/gbranch/branch/getzone";
        }        
    }

    public static string DradevoBranchServer_REVIEW
    {
        get
        {
            return "https://zone-review.example/branch/getzone";
        }
    }

    public static string DradevoBranchServer_LIVE
    {
        get
        {
            return "https://zone-live.example/branch/getzone";
        }
    }

    public static string AIServer
    {
        get
        {
            return "http://inference.example:80/predict/skill";
        }
    }

    /// <summary>
    /// Reads BuildSetting._isQA directly rather than IsVersionServerQA, so a QA flag stored in
    /// PlayerPrefs counts only after that property has been read or set; a REVIEW version server
    /// type also selects the test endpoint.
    /// </summary>
    public static string DradevoTracker_URL
    {
        get
        {
            if (BuildSetting._isQA || GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW)
            {
                //qa
                return "https://tracking-test.example/collect/v1/logs";
            }
            else
            {
                //real
                return "https://tracking.example/collect/v1/logs";
            }
        }
    }

    /// <summary>
    /// Same selection rule as DradevoTracker_URL, pointing at the game-log endpoints.
    /// </summary>
    public static string DradevoTracker_GameLogURL
    {
        get
        {
            if (BuildSetting._isQA || GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW)
            {
                //qa
                return "https://events-test.example/collect/v1-1/logs";
            }
            else
            {
                //real
                return "https://events.example/collect/v1-1/logs";
            }
        }
    }
}
