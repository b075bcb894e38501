/*
 * Declares the persistent MonoBehaviour singleton that holds the patch and server configuration
 * read at startup: download links per store, service endpoints, patch version numbers and a
 * comma-separated tutorial map list. The class is partial, so its state and behavior continue in
 * the other GameGlobal files. MakeTutorialPassList turns the raw tutorial string into integer ids.
 * GetExpectedDB combines build flags with isLive to choose which database environment the client
 * expects.
 */
using GodLib;
using Welmeza;
using System.Collections.Generic;
using Ev;
using ObveVik;
using SimpleJSON;
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
[RequireComponent(typeof(AudioSource))]
public partial class GameGlobal : MonoBehaviour
{
    private static GameGlobal _instance = null;
    private static GameObject _container = null;

    public enum LACK_PROPERTY_PREVIOUS_SEQUENCE
    {
        NONE		    = 0,
        JOY_RECOVERY	= 1,
    }

    public enum VersionServerType
    {
        NoUseVersionServer,
        LIVE,
        REVIEW,
        QA,
    }
    public VersionServerType _versionServerType;

    public int  patch_State;
    public int  patch_Version = 1;
    public int  patch_FullMinVersion;
    public bool change_Language;
    public bool _IsDradevoProfileBtnClicked = false;

    public string patch_download_android_url    = string.Empty;
    public string patch_download_ios_url        = string.Empty;
    public string patch_download_mycard_url     = string.Empty;
    public string patch_download_onestore_url   = string.Empty;
    public string patch_download_360_url        = string.Empty;
    public string patch_download_uc_url         = string.Empty;
    public string patch_download_xiaomi_url     = string.Empty;
    public string patch_download_wandouja_url   = string.Empty;
    public string patch_download_huawei_url     = string.Empty;
    public string patch_download_baidu_url      = string.Empty;
    public string patch_download_facebook_gameroom_url = string.Empty;
    public string patch_download_china_android_url   = string.Empty;
    public string patch_download_china_ios_url   = string.Empty;
    
    public string patch_BundleUrl         = string.Empty;
    public string patch_LoginUrl          = string.Empty;
    public string patch_FriendUrl         = string.Empty;
    public string patch_GuildUrl          = string.Empty;
    public string patch_ReportUrl         = string.Empty;
    public string patch_MissionUrl        = string.Empty;
    public string patch_BillingUrl        = string.Empty;
    public string patch_PromotionUrl      = string.Empty;
    public string patch_MiscUrl           = string.Empty;
    public string patch_MiddleWareUrl     = string.Empty;
    public string patch_SiegeUrl          = string.Empty;
    public string patch_TutorialPass      = string.Empty;
    public string patch_string            = string.Empty;

    public List<int> patch_TutorialPassList = new List<int>();

    /// <summary>
    /// A MonoBehaviour constructor runs while AddComponent is still executing inside Instance(),
    /// before _instance is assigned, so this Init call returns at its first check; the real reset
    /// only happens when Init is called later on the live instance.
    /// </summary>
    public GameGlobal()
    {
        Init();
    }

    /// <summary>
    /// Rebuilds patch_TutorialPassList from patch_TutorialPass; for "3,abc,7" the list becomes 3
    /// and 7, and unparsable entries are skipped. An empty or null string returns before Clear, so
    /// the previous list stays as it was.
    /// </summary>
    public void MakeTutorialPassList()
    {
        if (string.IsNullOrEmpty(this.patch_TutorialPass))
        {
            return;
        }

        this.patch_TutorialPassList.Clear();
        string[] tutorialPassList = this.patch_TutorialPass.Split(',');
        for( int n = 0; n < tutorialPassList.Length; ++n )
        {
            int mapId = -1;
            if( int.TryParse(tutorialPassList[n], out mapId) )
            {
                this.patch_TutorialPassList.Add(mapId);
            }
        }
    }

    public bool patch_review_hide = true;

    public bool                 isLive      = true;    //베타 및 라이브의 판단 기준.

    public ExpectedDB           GetExpectedDB()
    {
        // Resolves as follows: BuildSetting._isVersion false gives DEV; otherwise a QA version
        // server gives QA_BRANCH when isLive and QA_TRANK when not; any other server gives LIVE
        // when isLive and REVIEW when not.
        return BuildSetting._isVersion ? WebDefineURL.IsVersionServerQA ? this.isLive ? ExpectedDB.QA_BRANCH : ExpectedDB.QA_TRANK : this.isLive ? ExpectedDB.LIVE : ExpectedDB.REVIEW : ExpectedDB.DEV;
    }

    public enum ExpectedDB
    {
        DEV,
        QA_TRANK,
        QA_BRANCH,
        REVIEW,
        LIVE,
    }
}
