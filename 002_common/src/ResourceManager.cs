/*
 * Locates, downloads, caches and serves the game's asset bundles, and routes asset loads either to
 * them or to Unity's Resources folder. CheckPatchList (or CheckInstallFileList for the copy
 * shipped in StreamingAssets) fetches a zipped JSON patch list and unzips it. LoadPatchResult
 * fills _patchResultList and sums _updateSize, and LoadBundleNameDic maps each contained file to
 * its bundle. DownloadAndCache then runs several Download coroutines that drain the shared
 * _patchResultList into _bundleTable, while counters and DownloadState tell it when all are in or
 * one has failed. After that, Load, Load<T> and GetFont resolve a resource path through
 * _bundleNameTable and _bundleTable. Each bundle's CRC is kept in a JSON file between runs, so the
 * next check can size only the changed bundles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;
using LitJson;
using System.Linq;
using SimpleJSON;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;
using GodLib;


public static class ResourceManager
{
    /// <summary>
    /// Languages the client can run in. GetURLLangType and GetLanguage fall through to English
    /// codes for LT_ENGLISH and for LT_INVALID alike.
    /// </summary>
    public enum LANGUAGE_TYPE
    {
        LT_KOREAN,
        LT_ENGLISH,
        LT_JAPANESE,
        LT_CHINESE,
        LT_TAIWAN,

        LT_INVALID,
    }

    // Voice language choice saved as SELECT_VOICE_TYPE (default 0); also the index of its toggle in
    // the option popup.
    public enum VOICE_TYPE
    {
        KOR = 0,
        JAPAN = 1,
    }

    /// <summary>
    /// Number of Download coroutines DownloadAndCache starts at once: one main coroutine that
    /// reports per-file progress plus four more that only drain the shared list.
    /// </summary>
    public const int MAX_DOWNLOAD_CORUTINE_COUNT = 5;
    /// <summary>
    /// Culture used for number and date formatting; the LangType setter resets it to the invariant
    /// culture, so it never follows the chosen language.
    /// </summary>
    static CultureInfo _culture_info = CultureInfo.InvariantCulture;
    static LANGUAGE_TYPE _langType = LANGUAGE_TYPE.LT_KOREAN;

    /// <summary>
    /// When true, GetAssetBundleObjByPath keeps "_local/" paths unchanged instead of rewriting them
    /// to the current language folder.
    /// </summary>
    static bool _useJapaneseVoice = false;

    /// <summary>
    /// Name of the zipped patch list, fetched from StreamingAssets/files or from the server folder
    /// of the current patch version.
    /// </summary>
    static string _patchResultFileName = "patch_result.assetbundle";
    /// <summary>
    /// Local file, read and written through FileUtilEx, that records the CRC of each bundle last
    /// installed or downloaded.
    /// </summary>
    static string _downloadPatchInfoName = "download_patch_info.json";

    /// <summary>
    /// Loaded bundles keyed by lower-cased bundle name. AddBundleToTable fills it; FullUnload,
    /// IsReady in Resources mode and InstallToCache empty it.
    /// </summary>
    static Dictionary<string/*bundle name*/, AssetBundle> _bundleTable = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Maps a lower-cased asset path without extension, such as "prefab/hero", to the lower-cased
    /// bundle that contains it; when two bundles list the same file, the first one listed keeps it.
    /// </summary>
    static Dictionary<string/*file name*/, string/*bundle name*/> _bundleNameTable = new Dictionary<string, string>();
    /// <summary>
    /// CRC recorded per bundle from the local patch info file; LoadPatchResult compares against it
    /// to decide which bundles count toward _updateSize.
    /// </summary>
    static Dictionary<string/*bundle name*/, PatchDownloadVersion> _downLoadPatchList = new Dictionary<string, PatchDownloadVersion>();
    static List<UIAtlas> _preloadAtlasList = new List<UIAtlas>();

    /// <summary>
    /// Set only at the end of a successful DownloadAndCache; while true, DownloadAndCache skips
    /// downloading and goes straight to loading data.
    /// </summary>
    static bool _isReady = false;
    /// <summary>
    /// True when no readable patch info file exists, making LoadPatchResult count sizes by
    /// LAST_VERSION instead of by CRC.
    /// </summary>
    static bool _isNonePatchFile = false;

    /// <summary>
    /// Progress from 0 to 1 of the bundle currently handled by the main Download coroutine.
    /// </summary>
    static float _patchAchieveRateCur = 0;
    /// <summary>
    /// Fraction of bundles finished, recomputed from _curPatchCount / _totalPatchCount after every
    /// bundle.
    /// </summary>
    static float _patchAchieveRate = 0;

    /// <summary>
    /// Seconds a request may sit at zero progress before it counts as timed out; a request that is
    /// moving slowly is never cut off.
    /// </summary>
    static float _timeOutSeconds = 20.0f;

    /// <summary>
    /// DownloadAndCache waits until _curPatchCount reaches this total, which is the list length
    /// taken before the download coroutines start removing entries.
    /// </summary>
    static int _totalPatchCount = 0;
    static int _curPatchCount = 0;

    /// <summary>
    /// Set by the check coroutines when the patch list cannot be loaded or is empty, for the caller
    /// to poll.
    /// </summary>
    public static bool _waitPatchError = false;
    /// <summary>
    /// Set once the patch list has been parsed (or skipped in Resources mode), for the caller to
    /// poll.
    /// </summary>
    public static bool _waitPatchList = false;

    /// <summary>
    /// True when an update has to be shown and downloaded; it also makes Download and
    /// DownloadBundle fetch each bundle again with a CRC check instead of taking the cached copy.
    /// </summary>
    public static bool _showWifi_UpdatePatch = false;
    /// <summary>
    /// True when the pending update comes from a language change (CHANGE_LOCAL key), which selects
    /// DOWNLOAD_LANGUAGE_PACK and skips the cache cleanup in CheckPatchList.
    /// </summary>
    public static bool _showLanguagePackPatch = false;

    static List<PatchResult> _patchResultList = new List<PatchResult>();

    /// <summary>
    /// Sum of sizes of bundles judged new or changed; CheckPatchList zeroes it before
    /// LoadPatchResult adds to it, and SetPatchResultInfo adds more when a changed CRC is stored.
    /// </summary>
    public static long _updateSize = 0;
    /// <summary>
    /// Set again to true by InstallToCache on success.
    /// </summary>
    public static bool _isInstalFinished = true;

    /// <summary>
    /// Cached on first use by GetFontArial and GetFontArialUnicodeMS.
    /// </summary>
    public static Font _ArialFont = null;
    public static Font _ArialUnicodeMSFont = null;


    /// <summary>
    /// Shared between the coroutines: any Download coroutine that fails sets FAILED, which ends the
    /// wait loop in DownloadAndCache.
    /// </summary>
    public static ResourceManager.DOWNLOAD_STATE DownloadState { get; set; }

    public enum DOWNLOAD_STATE
    {
        NONE,
        CHECK_FILE,
        INSTALL_FILE,
        INSTALL_LANGUAGE_PACK,
        DOWNLOAD,
        DOWNLOAD_LANGUAGE_PACK,
        LOADING,
        FINISH,
        FAILED,
    }

    /// <summary>
    /// One entry of the patch list JSON: bundle file name, patch version, CRC and optional byte
    /// size.
    /// </summary>
    public class PatchResult
    {
        public string bundleName = "";
        public int version;
        public uint crc;
        public uint size;
    }

    /// <summary>
    /// One record of the local patch info file, written by WritePatchResult and read back through
    /// JsonMapper, so the field names must stay "bundleName" and "crc".
    /// </summary>
    public class PatchDownloadVersion
    {
        public string bundleName = "";
        public uint crc;
    }

    /// <summary>
    /// Documents-folder directory that DownloadBundle saves bundles into.
    /// </summary>
    static string _assetBundleDirPath = "";
    /// <summary>
    /// Number of WebClient downloads in flight; DownloadBundle raises it and waits until
    /// DownloadFileCompleted brings it back to zero.
    /// </summary>
    static int _curDownloadBundleCount = 0;
    static bool _downloadBundleError = false;

    /// <summary>
    /// Setting the language also saves its GetLanguage code under LOCAL_LANGUAGE, e.g. LT_JAPANESE
    /// stores "jp".
    /// </summary>
    public static LANGUAGE_TYPE LangType
    {
        get { return _langType; }
        set {
            // Values outside the enum fall back to Korean, so a bad int cast into LANGUAGE_TYPE
            // cannot be stored.
            _langType = System.Enum.IsDefined(typeof(LANGUAGE_TYPE), value) ? value : LANGUAGE_TYPE.LT_KOREAN;
            PlayerPrefs.SetString("LOCAL_LANGUAGE", GetLanguage(_langType, false));
            _culture_info = CultureInfo.InvariantCulture;
        }
    }

    /// <summary>
    /// Two-letter codes for URLs. They differ from GetLanguage codes, e.g. Japanese is "ja" here
    /// and "jp" there, and Korean is "ko" versus "kr".
    /// </summary>
    public static string GetURLLangType(LANGUAGE_TYPE langType)
    {
        switch (langType)
        {
            case LANGUAGE_TYPE.LT_KOREAN:   return "ko";
            case LANGUAGE_TYPE.LT_JAPANESE: return "ja";
            case LANGUAGE_TYPE.LT_CHINESE:  return "zh";
            case LANGUAGE_TYPE.LT_TAIWAN:  return "zt";
            default:                        return "en";
        }
    }

    /// <summary>
    /// These two-letter codes are compared with the last two characters of "_local" bundle names
    /// and used to build the "Sprite_xx/" and "_xx/" localized folder names, so they must match the
    /// bundle naming.
    /// </summary>
    public static string GetLanguage(LANGUAGE_TYPE langType, bool replaceEng = true)
    {
        switch (langType)
        {
            case LANGUAGE_TYPE.LT_KOREAN:   return replaceEng ? "kr" : "kr";
            case LANGUAGE_TYPE.LT_JAPANESE: return "jp";
            case LANGUAGE_TYPE.LT_CHINESE:  return replaceEng ? "cs" : "cs";
            case LANGUAGE_TYPE.LT_TAIWAN:  return replaceEng ? "ct" : "ct";
            default:                        return replaceEng ? "en" : "en";
        }
    }

    public static CultureInfo GetCultureInfo()
    {
        return _culture_info;
    }

    public static bool UseJapaneseVoice
    {
        get { return _useJapaneseVoice; }
        set { _useJapaneseVoice = value; }
    }

	/// <summary>
	/// In Resources mode this frees unused assets and empties the bundle tables on every call, and
	/// always reports ready; otherwise it only reports whether DownloadAndCache has finished.
	/// </summary>
	public static bool IsReady()
	{
        if (BuildSetting._useResources)
        {
            Unload(true);
            _bundleTable.Clear(); 
            _preloadAtlasList.Clear();
            return true;
        }

        return _isReady;
	}


    /// <summary>
    /// Clears the ready flag so the next DownloadAndCache downloads and loads the bundles again.
    /// </summary>
    public static void SetReady()
    {
        _isReady = false;
    }

    /// <summary>
    /// Resources mode reports 0 for the current file and 1 for the total, so progress displays read
    /// as complete.
    /// </summary>
    public static float GetPatchAchieveRateCur()
    {
        if (BuildSetting._useResources)
            return 0;

        return _patchAchieveRateCur;
    }

    public static float GetPatchAchieveRate()
    {
        if (BuildSetting._useResources)
            return 1;

        return _patchAchieveRate;
    }

    /// <summary>
    /// Only asks Unity to release assets nothing references; bundles in _bundleTable stay loaded,
    /// and FullUnload is what releases them.
    /// </summary>
    public static void Unload(bool unloadAllLoadedObjects = false)
    {
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unloads every bundle together with all objects loaded from it, then forgets them; objects
    /// still in use lose their data.
    /// </summary>
    public static void FullUnload()
    {
        var iter = _bundleTable.Values.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Unload(true);
        }
        _bundleTable.Clear();
    }

    /// <summary>
    /// Parses the patch list JSON into entries for the current language and adds the size of each
    /// entry that needs downloading to _updateSize. ReadDownLoadPatchResultList must have run
    /// first, because the size check reads _isNonePatchFile and _downLoadPatchList.
    /// </summary>
    public static List<PatchResult> LoadPatchResult(string strJson)
    {
        var LastPatchVersion = PlayerPrefs.GetInt("LAST_VERSION", 0);

        List<PatchResult> patchResults = new List<PatchResult>();
        {
            JSONNode node = JSONNode.Parse(strJson);

            for (int i = 0; i < node.Count; ++i)
            {
                var item = node[i];
                string name = item["bundleName"].Value;

                {
                    bool isAdd = true;

                    // Example with LangType Japanese (code "jp"): "sprite_local_jp" is kept,
                    // "sprite_local_cs" is dropped, and any name containing "font_local" is always
                    // kept whatever its suffix.
                    if (name.Contains("_local") && !name.ToLower().Contains("font_local")) // local 폴더에 있는 파일만 체크
                    {
                        //local 폴더의 언어 패치에서 해당 언어가 아니면 패치데이터 목록에서 빼준다
                        string lang = ResourceManager.GetLanguage(ResourceManager.LangType, true);

                        if (name.Substring(name.Length - 2) != lang)
                        {
                            isAdd = false;
                        }
                    }

                    if (isAdd)
                    {
                        var patch = new PatchResult();
                        patch.bundleName = name;
                        patch.version = item["version"].AsInt;
                        // A CRC value that is not an unsigned decimal number makes Convert throw
                        // FormatException, which escapes this method.
                        patch.crc = Convert.ToUInt32(item["crc"].Value);

                        // Size is optional; without it the entry stays in the list with size 0 and
                        // adds nothing to _updateSize.
                        if (item["size"].Value != "")
                        {
                            patch.size = Convert.ToUInt32(item["size"].Value);

                            // Without a patch info file, an entry counts unless LAST_VERSION
                            // equals its version. With the file, it counts when its bundle is
                            // missing or its CRC differs, e.g. stored CRC 100 and listed CRC 120
                            // adds its size.
                            if (_isNonePatchFile)
                            {
                                if (LastPatchVersion == 0 || LastPatchVersion != patch.version)
                                    _updateSize += patch.size;
                            }
                            else
                            {
                                bool isContainsKey = _downLoadPatchList.ContainsKey(patch.bundleName);

                                if (isContainsKey)
                                {
                                    bool isDifferent = _downLoadPatchList[patch.bundleName].crc != patch.crc;
                                    if (isDifferent)
                                        _updateSize += patch.size;
                                }
                                else
                                {
                                    _updateSize += patch.size;
                                }
                            }
                        }

                        patchResults.Add(patch);
                    }
                }
            }
        }

        return patchResults;
    }

    /// <summary>
    /// Rebuilds _bundleNameTable from the same patch list JSON, keeping the language filter used by
    /// LoadPatchResult, so that a lookup of the name a file has without its extension finds the
    /// bundle it ships in.
    /// </summary>
    public static void LoadBundleNameDic(string strJson)
    {
        _bundleNameTable.Clear();

        JSONNode node = JSONNode.Parse(strJson);

        for (int i = 0; i < node.Count; ++i)
        {
            var item = node[i];
            string bundleName = item["bundleName"].Value;

            {
                bool isAdd = true;

                if (bundleName.Contains("_local") && !bundleName.ToLower().Contains("font_local")) // local 폴더에 있는 파일만 체크
                {
                    //local 폴더의 언어 패치에서 해당 언어가 아니면 데이터 목록에서 빼준다.
                    string lang = ResourceManager.GetLanguage(ResourceManager.LangType, true);
                    if (bundleName.Substring(bundleName.Length - 2) != lang)
                        isAdd = false;
                }

                if (isAdd)
                {
                    var includeFiles = item["includeFiles"].AsArray;
                    var iter = includeFiles.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        var include = iter.Current as JSONNode;
                        string val = include.Value;
                        // Cuts at the first dot, so "Prefab/Hero.prefab" gives "Prefab/Hero" (key
                        // "prefab/hero"); a file name without a dot makes IndexOf return -1 and
                        // Substring throw.
                        val = val.Substring(0, val.IndexOf("."));

                        // A file listed by several bundles keeps the first bundle seen.
                        if (_bundleNameTable.ContainsKey(val.ToLower()))
                        {
                            continue;
                        }

                        _bundleNameTable.Add(val.ToLower(), bundleName.ToLower());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the patch list shipped inside StreamingAssets instead of the server copy and fills
    /// _patchResultList for InstallToCache; it does not build _bundleNameTable.
    /// </summary>
    public static IEnumerator CheckInstallFileList()
    {
        DownloadState = DOWNLOAD_STATE.CHECK_FILE;
        _showWifi_UpdatePatch = false;

        _patchResultList.Clear();

        string patchResultFileURL = string.Format("{0}/files/{1}", Application.streamingAssetsPath , _patchResultFileName);

        if (Application.isEditor)
        {
            patchResultFileURL = string.Format("file://{0}/StreamingAssets/files/{1}", Application.dataPath, ResourceManager._patchResultFileName);
        }
        
        MLog.Log("Check StreamingBundle - patchResultFileURL : " + patchResultFileURL); 
        
        using (WWW www = new WWW(patchResultFileURL))
        {
            yield return www;

            if (www.error == null)
            {
                string json = UnZipFiles(www.bytes);
                if (json == "")
                {
                    util.SetLastError(2);//제로 사이즈
                    _waitPatchError = true;
                    yield break;
                }

                _patchResultList = LoadPatchResult(json);

                // update Data result           
                _waitPatchList = true;
            }
            else
            {
                util.SetLastError(3);//로드 실패
                _waitPatchError = true;
            }
        }
    }

    /// <summary>
    /// Highest version among the pending patch entries, or 0 when the list is empty.
    /// </summary>
    public static int GetInstallVersion()
    {
        int patcVersion = 0;
        var iter = _patchResultList.GetEnumerator();
        while (iter.MoveNext())
        {
            PatchResult item = iter.Current;
            if (patcVersion < item.version)
                patcVersion = item.version;
        }
        return patcVersion;
    }

    /// <summary>
    /// On Android, copies the UnityCache folder from internal storage to the app's external files
    /// folder and deletes the original. It returns 0 when write permission is missing; otherwise
    /// the returned seconds are added to the timeout start in CheckPatchList.
    /// </summary>
    static float MoveAssetBundleFileToExternalDir()
    {
        if (DradevoController.instance.IsPermissionGranted("WRITE_EXTERNAL_STORAGE") == false)
        {
            return 0.0f;
        }

        float startTime = Time.time;

        string internalPath = null;
        string shouldMoveAssetBundlePath = null;
        string shouldMoveAssetBundlePath2 = null;
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            using (AndroidJavaObject filesDir = activity.Call<AndroidJavaObject>("getFilesDir"))
            {
                internalPath = filesDir.Call<string>("getCanonicalPath");
                shouldMoveAssetBundlePath = internalPath + "/UnityCache";
            }

            using (AndroidJavaObject filesDir = activity.Call<AndroidJavaObject>("getExternalFilesDir", null))
            {
                shouldMoveAssetBundlePath2 = filesDir.Call<string>("getCanonicalPath") + "/UnityCache";
            }
        }

        if (Directory.Exists(shouldMoveAssetBundlePath))
        {
            Debug.Log("Call FileUtilEx.CopyDir");
            FileUtilEx.CopyDir(shouldMoveAssetBundlePath, shouldMoveAssetBundlePath2, true);
            Directory.Delete(shouldMoveAssetBundlePath, true);
        }

        return Time.time - startTime;
    }

    /// <summary>
    /// Fetches the server patch list for GameGlobal's patch_Version, fills _patchResultList,
    /// _bundleNameTable and _updateSize, and decides whether an update has to be shown. In
    /// Resources mode it only clears the language-change state and reports the list as ready.
    /// </summary>
    public static IEnumerator CheckPatchList()
    {
        DownloadState = DOWNLOAD_STATE.CHECK_FILE;

        if (BuildSetting._useResources)
        {
            _waitPatchList = true;

            GameGlobal.Instance().change_Language = false;
            PlayerPrefs.DeleteKey("CHANGE_LOCAL");
            _showLanguagePackPatch = false;
            yield break;
        }

        _showWifi_UpdatePatch = false;
        _patchResultList.Clear();

        // Must come before LoadPatchResult, whose size accounting depends on the CRCs and flag
        // this loads.
        ReadDownLoadPatchResultList();

        // The list lives in a folder named after the patch version, e.g. version 12 gives
        // BundlePath + "12/patch_result.assetbundle".
        string patchResultFileURL = string.Format("{0}{1}/{2}", WebDefineURL.BundlePath, GameGlobal.Instance().patch_Version, _patchResultFileName);
        MLog.Log("[ResourceManager::CheckPatchList] patchResultFileURL : " + patchResultFileURL);

        bool isTimeOut = false;
        float sendTime = Time.time;

        using (WWW www = new WWW(patchResultFileURL))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Runs after the request has started, and the time it takes pushes back the
                // timeout start so the move is not charged to the download.
                sendTime += MoveAssetBundleFileToExternalDir();
            }

            // Stops when the request finishes or errors, or times out when 20 seconds pass with no
            // progress at all.
            while (!www.isDone && String.IsNullOrEmpty(www.error))
            {
                if (sendTime + _timeOutSeconds < Time.time && www.progress <= float.Epsilon)
                {
                    isTimeOut = true;
                    break;
                }
                yield return null;
            }

            if (www.error == null && !isTimeOut)
            {
                MLog.Log("UnZipFiles Start");
                string json = UnZipFiles(www.bytes);
                MLog.Log("UnZipFiles End");
                if (json == "")
                {
                    util.SetLastError(4);//제로 사이즈
                    _waitPatchError = true;
                    yield break;
                }

                _updateSize = 0;

                _patchResultList = LoadPatchResult(json);

                LoadBundleNameDic(json);

                int LastPatchVersion = 0;

                // No LAST_VERSION means nothing was ever installed, so the update is shown; a
                // pending CHANGE_LOCAL marks it as a language pack.
                if (PlayerPrefs.HasKey("LAST_VERSION"))
                {
                    LastPatchVersion = PlayerPrefs.GetInt("LAST_VERSION");

                    if (PlayerPrefs.HasKey("CHANGE_LOCAL"))
                    {
                        _showLanguagePackPatch = true;
                        _showWifi_UpdatePatch = true;
                    }
                }
                else
                {
                    _showWifi_UpdatePatch = true;
                }

                // Otherwise an update is shown whenever the server patch version differs from the
                // last installed one.
                if (_showWifi_UpdatePatch == false)
                    _showWifi_UpdatePatch = (GameGlobal.Instance().patch_Version == LastPatchVersion) ? false : true;

                // The whole bundle cache is cleared for a plain update when the server is at
                // version 1 or the stored version exceeds it by more than 10, e.g. stored 25
                // against server 12 gives 13 > 10 and clears it.
                if (true == _showWifi_UpdatePatch && false == _showLanguagePackPatch
                    && (1 == GameGlobal.Instance().patch_Version || 10 < (LastPatchVersion - GameGlobal.Instance().patch_Version)))
                    Caching.CleanCache();

                // update Data result           
                _waitPatchList = true;
                GameGlobal.Instance().change_Language = false;
            }
            else
            {
                util.SetLastError(5);//로드 실패
                _waitPatchError = true;
            }
        }
    }

    /// <summary>
    /// Reads only the first entry of the zip, decodes it as ASCII and strips every space and "\n",
    /// including those inside JSON strings. It returns "" for an archive with no entries, which the
    /// callers treat as an error.
    /// </summary>
    public static string UnZipFiles(byte[] btData)
    {
        using (MemoryStream ms = new MemoryStream(btData))
        {
            using (ZipInputStream zip = new ZipInputStream(ms))
            {
                ZipEntry entry = zip.GetNextEntry();
                if (entry == null)
                    return "";

                byte[] buf = new byte[4096];  // 4K Buffer
                int count;

                MemoryStream os = new MemoryStream();

                try
                {
                    do
                    {
                        // The final read returns 0, and writing 0 bytes leaves the output
                        // unchanged, so the do-while ends cleanly.
                        count = zip.Read(buf, 0, buf.Length);
                        os.Write(buf, 0, count);
                    }
                    while (count > 0);

                    string json = Encoding.ASCII.GetString(os.ToArray());
                    json = json.Replace(" ", "");
                    json = json.Replace("\n", "");
                    os.Close();
                    return json;
                }
                finally
                {
                    if (os != null)
                        os.Dispose();
                }
            }
        }
    }

	/// <summary>
	/// Caches every bundle from the StreamingAssets patch list, one at a time, after clearing the
	/// existing cache. On success it saves the highest entry version as LAST_VERSION; the bundles
	/// are not put into _bundleTable here.
	/// </summary>
	public static IEnumerator InstallToCache()
	{
        bool success = true;

		// Caching operations are only valid once the cache system reports ready.
		while(Caching.ready == false)
			yield return null;

        Unload(true);
        _bundleTable.Clear();
        _preloadAtlasList.Clear();

        int installVersion = 0;

		DownloadState = DOWNLOAD_STATE.INSTALL_FILE;

        _curPatchCount = 0;
        _totalPatchCount = _patchResultList.Count;

        Caching.CleanCache();

		var iter = _patchResultList.GetEnumerator();
		while(iter.MoveNext())
		{
            var pResult = iter.Current;

            if (installVersion < pResult.version)
                installVersion = pResult.version;

            string strName = pResult.bundleName;
			string path = string.Format("{0}/files/{1}", Application.streamingAssetsPath, strName);
            using (WWW wwwBundle = WWW.LoadFromCacheOrDownload(path, 1))
			{
				yield return wwwBundle;
				if (wwwBundle.error != null)
				{
					success = false;
					util.SetLastError(6);//첫 로드 실패
					DownloadState = DOWNLOAD_STATE.FAILED;

                    yield break;
				}
				else
				{
                    _curPatchCount++;
                    _patchAchieveRate = (float)_curPatchCount / (float)_totalPatchCount;
                    // Records each cached bundle's CRC in the patch info file as it goes, so an
                    // interrupted install keeps what was already done.
                    SetPatchResultInfo(pResult);
				}
			}
		}

		_patchResultList.Clear();

		if (success)
		{
            _isInstalFinished = true;
            PlayerPrefs.SetInt("LAST_VERSION", installVersion);
			DownloadState = DOWNLOAD_STATE.FINISH;
		}
	}

	/// <summary>
	/// Downloads or loads from cache every pending bundle with parallel Download coroutines unless
	/// already ready, then commits LAST_VERSION and loads game data and strings. CheckPatchList
	/// must have filled _patchResultList and the update flags first.
	/// </summary>
	public static IEnumerator DownloadAndCache()
	{
        if (IsReady() == false)
        {
            while (Caching.ready == false)
                yield return null;

            FullUnload();
            Unload(true);
            _preloadAtlasList.Clear();

            // Only the state label differs here; it tells the UI whether this is a download, a
            // language pack, or a plain load from cache.
            if (_showWifi_UpdatePatch)
            {
                if (_showLanguagePackPatch) DownloadState = DOWNLOAD_STATE.DOWNLOAD_LANGUAGE_PACK;
                else DownloadState = DOWNLOAD_STATE.DOWNLOAD;
            }
            else
            {
                DownloadState = DOWNLOAD_STATE.LOADING;
            }

            // Taken before the coroutines start removing entries; an empty list makes the wait
            // below end at once.
            _totalPatchCount = _patchResultList.Count;
            _curPatchCount = 0;

            // Coroutines run one at a time on the main thread, so each RemoveAt(0) between yields
            // hands every entry to exactly one Download coroutine.
            GameGlobal.Instance().StartCoroutine(Download(true));

            for (int i = 1; i < MAX_DOWNLOAD_CORUTINE_COUNT; i++)
            {
                GameGlobal.Instance().StartCoroutine(Download(false));
            }

            // AddBundleToTable raises _curPatchCount once per bundle; a failing coroutine sets
            // FAILED instead, which also ends this wait.
            while (_curPatchCount != _totalPatchCount && DownloadState != DOWNLOAD_STATE.FAILED)
                yield return null;

            if (DownloadState == DOWNLOAD_STATE.FAILED)
                yield break;

            // Reached only when every bundle loaded, so the language change is cleared and the
            // server version stored as installed.
            PlayerPrefs.DeleteKey("CHANGE_LOCAL");
            PlayerPrefs.SetInt("LAST_VERSION", GameGlobal.Instance().patch_Version);

            _isReady = true;
        }

		DownloadState = DOWNLOAD_STATE.FINISH;

        // Game data loads first; string tables follow a frame later in the current language.
        DataManager.instance.LoadData();        
        yield return null;

        string rang = GetLanguage(LangType, true);
        StringManager.Instance().LoadData(rang, false);
		
    }

    public static void LoadDataFirst()
    {
        string rang = GetLanguage(LangType, true);
        StringManager.Instance().LoadFirstData(rang);
    }

    /// <summary>
    /// Resolves an asset path to its loaded bundle through _bundleNameTable and then _bundleTable.
    /// It returns null when either lookup fails, and only logs the miss when the name does not
    /// contain "font".
    /// </summary>
    public static AssetBundle GetAssetBundle(string objName)
    {
        if (_bundleNameTable.ContainsKey(objName.ToLower()) == false)
        {
            if (objName.Contains("font"))
                return null; //font파일은 번들에 기록 안됨.
            
            MLog.LogCritical("Cannot find asset bundle name by objName: " + objName);
            return null;
        }

        string bundleName = _bundleNameTable[objName.ToLower()];

        if (_bundleTable.ContainsKey(bundleName.ToLower()) == false)
        {
            MLog.LogCritical("Cannot find obj: " + objName + ", from asset bundle : " + bundleName);
            return null;
        }

        return _bundleTable[bundleName];
    }

    //i18n(Identification with number)
    public static AssetBundle GetAssetBundle(string bundleName, string objName)
    {
        // Probes bundleName_0, bundleName_1 and so on in order and returns the first that contains
        // objName; the search stops at the first missing number, so with "ui_0" and "ui_2" loaded
        // but no "ui_1", "ui_2" is never checked.
        int number = 0;

        while (true)
        {
            string real_bundleName = bundleName + "_" + number;

            if (_bundleTable.ContainsKey(real_bundleName.ToLower()))
            {
                var bundle = _bundleTable[real_bundleName.ToLower()];

                if (bundle.Contains(objName.ToLower()) == true)
                {
                    return bundle;
                }
            }
            else
            {
                break;
            }

            number += 1;
        }

        return null;
    }
    
    /// <summary>
    /// Finds an asset by its Resources-style path inside the loaded bundles, optionally converted
    /// to the requested type. It returns null when the path or bundle is unknown, no asset name
    /// matches, the type does not fit, or an exception occurs.
    /// </summary>
    static UnityEngine.Object GetAssetBundleObjByPath(string path, Type type = null)
    {
        string _path = path.ToLower();

        if (false == BuildSetting._isChina && false == UseJapaneseVoice && LANGUAGE_TYPE.LT_KOREAN != LangType) // (중국 클라이언트이거나 == 로컬음성사용) == 한글 음성을 사용
        {
            string lang = GetLanguage(LangType, true);

            // Example with LangType Japanese and Korean voice outside the China build:
            // "sound_local/v01" becomes "sound_jp/v01", so the language-specific bundle entry is
            // looked up.
            if (_path.Contains("_local/"))
            {
                _path = path.Replace("_local/", string.Format("_{0}/", lang));
            }
        }

        path = _path.ToLower();

        UnityEngine.Object asset = null;

        try
        {
            AssetBundle bundle = GetAssetBundle(path);

            if (bundle == null)
                return null;

            // Bundle asset names are full project paths with extension, e.g.
            // "assets/resources/prefab/hero.prefab"; cutting at the first dot gives
            // "assets/resources/prefab/hero", which matches path "prefab/hero".
            string findStr = ("assets/resources/" + path);
            var allAssetNames = bundle.GetAllAssetNames();

            for (int i = 0; i < allAssetNames.Length; ++i)
            {
                string objName = allAssetNames[i].Substring(0, allAssetNames[i].IndexOf("."));

                if (findStr.Equals(objName))
                {
                    if (type == null)
                        return bundle.LoadAsset(allAssetNames[i]);

                    // Component types are stored as prefabs, so the GameObject is loaded and the
                    // component taken from its root; null if the root lacks it.
                    if (type.IsSubclassOf(typeof(Component)))
                    {
                        var pref = bundle.LoadAsset(allAssetNames[i]) as GameObject;
                        if (pref != null)
                            return pref.GetComponent(type);
                    }
                    else
                    {
                        UnityEngine.Object loaded = bundle.LoadAsset(allAssetNames[i]);
                        if (loaded == null)
                            return null;

                        if (loaded.GetType() == type)
                            return loaded;

                        // A Texture2D requested as a Sprite becomes a new Sprite over the whole
                        // texture with a centered pivot and 100 pixels per unit.
                        if (loaded.GetType() == typeof(Texture2D) && type == typeof(Sprite))
                        {
                            Texture2D texture2D = loaded as Texture2D;
                            Rect rect = new Rect(0, 0, texture2D.width, texture2D.height);
                            return Sprite.Create(texture2D, rect, new Vector2(0.5f, 0.5f), 100f);
                        }

                        // A name match with an unsuitable type only logs a warning; the search
                        // goes on and ends in null if nothing else matches.
                        MLog.LogWarning("[GetAssetBundleObjByPath] Equal Asset Filename but FindType(" + loaded.GetType() + ") Arg Type = " + type + " Path = " + path);
                    }
                }
            }
        }
        catch (System.Exception exceptionException)
        {
            MLog.LogCritical(string.Format("Exception:{0}, GetAssetBundle Failed. path:{1}, ", exceptionException, path));
        }

        return asset;
    }

    /// <summary>
    /// Reports whether a load of this path can be served. In bundle mode the path must match a
    /// _bundleNameTable key exactly after lower-casing, with no "_local/" rewrite, and its bundle
    /// must already be loaded.
    /// </summary>
    public static bool Has(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;

        if (BuildSetting._useResources || path.Contains("ExcludeAssetBundle"))
        {   
            return (UnityEngine.Resources.Load(path) != null);
        }

        path = path.ToLower();

        if (_bundleNameTable.ContainsKey(path) == false)
        {
            return false;
        }

        string bundleName = _bundleNameTable[path];

        if (_bundleTable.ContainsKey(bundleName.ToLower()) == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Swaps the texture of every SpriteRenderer under a GameObject, inactive ones included, for
    /// the one with the same texture name in the current language's sprite folder, keeping each
    /// sprite's rect and using a centered pivot. Renderers whose texture is not found keep their
    /// sprite.
    /// </summary>
    public static void AdjustSpriteRendererLocalizing(UnityEngine.Object obj)
    {
        if (obj == null)
            return;

        // Only an object whose exact type is GameObject is handled; anything else returns
        // unchanged.
        if (obj.GetType() != typeof(GameObject))
            return;

        GameObject go = obj as GameObject;
        SpriteRenderer[] infos = go.GetComponentsInChildren<SpriteRenderer>(true);

        if (infos == null || infos.Length == 0)
            return;

        string i18nPath;
        if (LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
            i18nPath = string.Format("Sprite_local/");
        else
        {
            string lang = ResourceManager.GetLanguage(LangType, true);
            i18nPath = string.Format("Sprite_{0}/", lang);
        }

        for (int i = 0; i < infos.Length; ++i)
        {
            if (infos[i].sprite != null)
            {
                Texture2D tex = ResourceManager.Load<Texture2D>((i18nPath + infos[i].sprite.texture.name));

                if (tex != null)
                {
                    infos[i].sprite = Sprite.Create(tex, infos[i].sprite.rect, Vector2.one * 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Paths containing "ExcludeAssetBundle", and every path in Resources mode, come from the
    /// Resources folder; everything else comes from the loaded bundles.
    /// </summary>
    public static UnityEngine.Object Load(string path)
    {
        if (BuildSetting._useResources || path.Contains("ExcludeAssetBundle"))
        {
            UnityEngine.Object pref = UnityEngine.Resources.Load(path);
            return pref;
        }

        return GetAssetBundleObjByPath(path);
    }

    /// <summary>
    /// Same routing as Load; in bundle mode an asset of another type comes back as null through the
    /// "as T" cast.
    /// </summary>
    public static T Load<T>(string path) where T : UnityEngine.Object
    {
        if (BuildSetting._useResources || path.Contains("ExcludeAssetBundle"))
        {
            T loaded = UnityEngine.Resources.Load<T>(path);
            return loaded;
        }

        UnityEngine.Object pref = GetAssetBundleObjByPath(path, typeof(T));

        return pref as T;
    }

    /// <summary>
    /// Only paths served from Resources return assets; in bundle mode the result is null, so
    /// callers must handle that.
    /// </summary>
    public static T[] LoadAll<T>(string path) where T : UnityEngine.Object
    {
        if (BuildSetting._useResources || path.Contains("ExcludeAssetBundle"))
        {
            return UnityEngine.Resources.LoadAll<T>(path);
        }

        // AssetBundle은 Array 지원 안함
        // 현재로선 구현할 방법이 없으므로 Null 리턴
        // resources 로 넘겨줘서 내부 에셋만 이용하라는 것 같음
        return null;
    }

    public static UnityEngine.Object Load(string path, Type type)
    {
        if (BuildSetting._useResources || path.Contains("ExcludeAssetBundle"))
        {
            UnityEngine.Object loaded = UnityEngine.Resources.Load(path, type);
            return loaded;
        }
        return GetAssetBundleObjByPath(path, type);
    }

    /// <summary>
    /// Loaded once from the font folder under StringManager's ExcludeAssetBundlePath, then reused.
    /// </summary>
    public static Font GetFontArial()
    {
        if (_ArialFont == null)
            _ArialFont = Load<Font>(string.Format("{0}/Font/arial", StringManager.Instance().ExcludeAssetBundlePath));
        return _ArialFont;
    }

    public static Font GetFontArialUnicodeMS()
    {
        if (_ArialUnicodeMSFont == null)
            _ArialUnicodeMSFont = Load<Font>(string.Format("{0}/Font/arialuni", StringManager.Instance().ExcludeAssetBundlePath));

        return _ArialUnicodeMSFont;
    }

    /// <summary>
    /// The update scene uses Arial, or Arial Unicode for Chinese and Taiwan, since the bundled
    /// fonts may not be loaded yet. isNull forces Arial Unicode, and otherwise the font matching
    /// the current language is loaded through Load&lt;Font&gt;.
    /// </summary>
    public static Font GetFont(bool isNull = false)
    {
        if (SceneManager.GetActiveScene().name == "scene_update")
        {
            if (LangType == ResourceManager.LANGUAGE_TYPE.LT_CHINESE || LangType == ResourceManager.LANGUAGE_TYPE.LT_TAIWAN)
                return GetFontArialUnicodeMS();
            return GetFontArial();
        }

        if (isNull)
            return Load<Font>(string.Format("{0}/Font/arialuni", StringManager.Instance().ExcludeAssetBundlePath));

        return (LangType == LANGUAGE_TYPE.LT_JAPANESE) ? Load<Font>("Font_TTF/font_dradevo_jp") :
                (LangType == LANGUAGE_TYPE.LT_CHINESE) ? Load<Font>("Font_TTF/font_dradevo_cs") :
                (LangType == LANGUAGE_TYPE.LT_TAIWAN) ? Load<Font>("Font_TTF/font_dradevo_ct") :
                Load<Font>("Font_TTF/font_dradevo");
    }

    /// <summary>
    /// Loads the prefab by path and hands it to the GameObject overload; a failed load logs and
    /// returns null.
    /// </summary>
    public static GameObject Instantiate(string prefabPath, Transform parent, int layer = -1, bool applySrcScale = false)
    {
        GameObject pref = Load(prefabPath) as GameObject;

        if (pref == null)
        {
            MLog.LogError("ResourceManager.Instantiate prefab is NULL:" + prefabPath);
            return null;
        }

        return Instantiate(pref, parent, layer, applySrcScale);
    }

    /// <summary>
    /// Clones the prefab under parent with zero local position and rotation and, unless
    /// applySrcScale is set, unit scale; layer -1 leaves the clone's layers as they are.
    /// </summary>
    public static GameObject Instantiate(GameObject prefab, Transform parent, int layer = -1, bool applySrcScale = false)
    {
        if (prefab == null)
        {
            MLog.LogError("ResourceManager.Instantiate prefab is NULL");
            return null;
        }

        GameObject clone = GameObject.Instantiate(prefab);

        if (layer != -1)
            NGUITools.SetLayer(clone, layer);

        // The local values are overwritten right after parenting, so the clone ends up at the
        // parent's origin whatever its prefab transform was.
        clone.transform.parent = parent;
        clone.transform.localPosition = Vector3.zero;
        clone.transform.localEulerAngles = Vector3.zero;
        if (!applySrcScale)
            clone.transform.localScale = Vector3.one;

        return clone;
    }

    /// <summary>
    /// Registers a loaded bundle and counts it toward progress, e.g. the third of eight bundles
    /// gives 3 / 8 = 0.375. Dictionary.Add throws if the same bundle name is added twice before the
    /// table is cleared.
    /// </summary>
    public static void AddBundleToTable(string bundleName, AssetBundle bundle)
    {
        if (bundleName.Contains("effect_12"))
        {
            UnityEngine.Object[] objs = bundle.LoadAllAssets();
            int k = objs.Length;
        }

        _bundleTable.Add(bundleName.ToLower(), bundle);

        _curPatchCount++;
        _patchAchieveRate = (float)_curPatchCount / (float)_totalPatchCount;
    }

    /// <summary>
    /// Loads the stored bundle CRCs. A missing file, or one JsonMapper parses to null (which also
    /// deletes the file), sets _isNonePatchFile so LoadPatchResult falls back to LAST_VERSION.
    /// </summary>
    static void ReadDownLoadPatchResultList()
    {
        _downLoadPatchList.Clear();

        var result = new List<PatchDownloadVersion>();

        string _downloadPatchInfo = FileUtilEx.Read(_downloadPatchInfoName);
        if (_downloadPatchInfo != null)
        {
            result = JsonMapper.ToObject<List<PatchDownloadVersion>>(_downloadPatchInfo);
            if (result != null) // json 파싱이 실패할 경우 null 값으로 들어옴...
            {
                _isNonePatchFile = false;
                for (int i = 0; i < result.Count; i++)
                {
                    // Dictionary.Add throws if the file lists the same bundle name twice.
                    _downLoadPatchList.Add(result[i].bundleName, result[i]);
                }
            }
            else
            {
                FileUtilEx.Delete(_downloadPatchInfoName);
                _isNonePatchFile = true;
            }
        }
        else
        {
            _isNonePatchFile = true;
        }
    }

    /// <summary>
    /// Stores the bundle's current CRC when it is new or changed, adds its size to _updateSize, and
    /// rewrites the whole patch info file right away; an unchanged CRC does nothing.
    /// </summary>
    static void SetPatchResultInfo(PatchResult info)
    {
        PatchDownloadVersion patchInfo = new PatchDownloadVersion();
        patchInfo.bundleName = info.bundleName;
        patchInfo.crc = info.crc;

        if (_downLoadPatchList.ContainsKey(info.bundleName))
        {
            bool isDifferent = _downLoadPatchList[info.bundleName].crc != info.crc;
            if (isDifferent)
            {
                _updateSize += info.size;
                _downLoadPatchList[info.bundleName] = patchInfo;
                WritePatchResult();
            }
        }
        else
        {
            _updateSize += info.size;
            _downLoadPatchList.Add(info.bundleName, patchInfo);
            WritePatchResult();
        }
    }

    /// <summary>
    /// Writes every entry of _downLoadPatchList as a JSON array of {bundleName, crc} objects,
    /// replacing the previous file.
    /// </summary>
    static void WritePatchResult()
    {
        var sb = new StringBuilder();
        var jw = new JsonWriter(sb);

        jw.WriteArrayStart();
        jw.PrettyPrint = true;

        var iter = _downLoadPatchList.GetEnumerator();
        while (iter.MoveNext())
        {
            var v = iter.Current;
            jw.WriteObjectStart();
            jw.WritePropertyName("bundleName");
            jw.Write(v.Value.bundleName);

            jw.WritePropertyName("crc");
            jw.Write(v.Value.crc);
            jw.WriteObjectEnd();
        }

        jw.WriteArrayEnd();

        FileUtilEx.Write(sb.ToString(), _downloadPatchInfoName);
    }

    /// <summary>
    /// WebClient completion handler for DownloadBundle; any error is left in _downloadBundleError
    /// for the waiting coroutine to read.
    /// </summary>
    public static void DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        if (e.Error != null)
        {
            Debug.Log("DownloadFileCompleted Error : " + e.Error.Message);
            _downloadBundleError = true;
        }
        // Decremented on success and on error, so DownloadBundle always stops waiting.
        _curDownloadBundleCount--;
	}

    /// <summary>
    /// Another loader that saves each bundle as a file in the documents "AssetBundle" folder
    /// through WebClient, one download at a time, then loads it from disk. It consumes the same
    /// _patchResultList and counters as Download.
    /// </summary>
    public static IEnumerator DownloadBundle()
    {
        FileUtilEx.CreateDir("AssetBundle");
        _assetBundleDirPath = FileUtilEx.PathForDocumentsFile("AssetBundle");

        int patch_version = 0;
        if (PlayerPrefs.HasKey ("LAST_VERSION")) {
            patch_version = PlayerPrefs.GetInt ("LAST_VERSION");
        }

        while (_patchResultList.Count != 0)
        {
            PatchResult pResult = _patchResultList[0];
            _patchResultList.RemoveAt(0);

            string localPath = string.Format("{0}/{1}", _assetBundleDirPath, pResult.bundleName);
            // A bundle name that resolves outside the bundle folder, e.g. one containing "../",
            // fails the whole load before anything is written.
            if (IsPathInsideDir(_assetBundleDirPath, localPath) == false)
            {
                Debug.LogError("DownloadBundle - invalid bundle name : " + pResult.bundleName);
                DownloadState = DOWNLOAD_STATE.FAILED;
                yield break;
            }

            // When the installed version matches the server and no update is shown, the file from
            // an earlier run is loaded without downloading.
            if ( patch_version != GameGlobal.Instance().patch_Version || _showWifi_UpdatePatch) {
				string path = string.Format("{0}{1}/{2}", WebDefineURL.BundlePath, GameGlobal.Instance().patch_Version, pResult.bundleName);

				using (WebClient a = new WebClient()) {
					_downloadBundleError = false;
					a.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler (DownloadFileCompleted);
					a.DownloadFileAsync (new Uri (path), localPath);
					_curDownloadBundleCount++;
				}

				// Yields until the completion handler has decremented the counter, whether the
				// download succeeded or failed.
				while (0 < _curDownloadBundleCount) {
					yield return null;
				}

				if (_downloadBundleError) {
					DownloadState = DOWNLOAD_STATE.FAILED;
					yield break;
				}
			}

            AddBundleToTable(pResult.bundleName, AssetBundle.LoadFromFile(localPath));

            SetPatchResultInfo(pResult);
            
            yield return null;
        }
    }

    /// <summary>
    /// Both paths are made absolute, and the base gets exactly one trailing separator, so
    /// "/docs/AssetBundle2/x" does not pass for base "/docs/AssetBundle". The comparison is ordinal
    /// and therefore case-sensitive.
    /// </summary>
    private static bool IsPathInsideDir(string baseDir, string filePath)
    {
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(filePath).StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// Each running instance repeatedly takes the head of the shared _patchResultList and loads
    /// that bundle through Unity's cache until the list is empty or one load fails. Only the main
    /// instance reports per-file progress.
    /// </summary>
    public static IEnumerator Download(bool isMainCoroutine = false)
    {          
        int patch_version = PlayerPrefs.GetInt("LAST_VERSION", 0);
        MLog.Log(string.Format("BundlePath:{0}{1}/", WebDefineURL.BundlePath, GameGlobal.Instance().patch_Version));
        
        while (_patchResultList.Count != 0)
        {
            PatchResult pResult = _patchResultList[0];
         
            _patchResultList.RemoveAt(0);
			
			string path = string.Format("{0}{1}/{2}", WebDefineURL.BundlePath, GameGlobal.Instance().patch_Version, pResult.bundleName);

            bool isTimeOut = false;
            float sendTime = Time.time;
            // When the installed version is current and no update is shown, the cached bundle is
            // taken without a CRC; otherwise the listed CRC is passed, so Unity verifies the
            // bundle and a mismatch fails the request.
            bool isFastLoad = patch_version == GameGlobal.Instance().patch_Version && _showWifi_UpdatePatch == false;
            
            using (WWW wwwBundle =  isFastLoad ? WWW.LoadFromCacheOrDownload(path, 1) : WWW.LoadFromCacheOrDownload(path, 1, pResult.crc))
            {
                if (isMainCoroutine)
                    _patchAchieveRateCur = 0;

                while (!wwwBundle.isDone && String.IsNullOrEmpty(wwwBundle.error))
                {
                    if (sendTime + _timeOutSeconds < Time.time && wwwBundle.progress <= float.Epsilon)
                    {
                        isTimeOut = true;
                        break;
                    }

                    if (isMainCoroutine)
                        _patchAchieveRateCur = wwwBundle.progress;

                    yield return null;
                }

                if (isMainCoroutine)
                    _patchAchieveRateCur = wwwBundle.progress;
                    
                // A failure sets FAILED and stops only this coroutine; the others keep taking
                // entries while DownloadAndCache has already stopped waiting.
                if (null != wwwBundle.error || isTimeOut)
                {
                    DownloadState = DOWNLOAD_STATE.FAILED;
                    if (wwwBundle.error != null)
                    {
                        util.SetLastError(6);//첫 로드 실패
                        Debug.LogError("DOWNLOAD_STATE.FAILED error - " + wwwBundle.error);
                    }
                    else
                    {
                        util.SetLastError(7);//타임 아웃
                        Debug.LogError("DOWNLOAD_STATE.FAILED - Time Out Path: " + path);
                    }

                    break;
                }

                // The bundle is read before the using block disposes the request, and
                // AddBundleToTable's count is what lets DownloadAndCache finish.
                AddBundleToTable(pResult.bundleName, wwwBundle.assetBundle);
				
                SetPatchResultInfo(pResult);
            }
        }
    }
    /// <summary>
    /// Loads the saved title image named in SEASONAL_TITLE_NAME, if any; when the file cannot be
    /// read the name is reset to "none" so later starts use the default.
    /// </summary>
    public static void LoadSeasonalTexture()
    {
        tx2D_Seasonal = null;

        string seasonal_title_name = PlayerPrefs.GetString(PlayerPrefsKey.SEASONAL_TITLE_NAME, "none");
        if (seasonal_title_name != "none")
        {
            tx2D_Seasonal = FileUtilEx.ReadPng(string.Format("TitleTexture/{0}", seasonal_title_name));

            if (tx2D_Seasonal == null)
            {
                PlayerPrefs.SetString(PlayerPrefsKey.SEASONAL_TITLE_NAME, "none");
            }
        }
    }

    /// <summary>
    /// Downloads a title texture and, on success, makes it the current title and saves it as the
    /// only file in TitleTexture. A timeout (20 seconds with no progress), an error or a missing
    /// texture returns without changing anything.
    /// </summary>
    public static IEnumerator SaveSeaonalTexture(string url, string textureName) {       
        float sendTime = Time.time;
        WWW www = new WWW(url);

        while (!www.isDone && String.IsNullOrEmpty(www.error)) {
            if (sendTime + 20 < Time.time && www.progress < float.Epsilon) {
                Debug.LogError("SaveSeaonalTexture - time out");
                yield break;
            }
            yield return null;
        }

        if (String.IsNullOrEmpty(www.error) == false)
        {
            Debug.LogError(www.error.ToString());
            www.Dispose();
            yield break;
        }

        if (www.textureNonReadable == null ) {
            Debug.LogError("SaveSeaonalTexture - tex null");
            yield break;
        }

        tx2D_Seasonal = www.texture;

        // The folder is emptied and recreated so only the newest title image stays on disk.
        FileUtilEx.DeleteAll("TitleTexture");
        FileUtilEx.CreateDir("TitleTexture");       

        FileUtilEx.WritePng(www.texture, string.Format("TitleTexture/{0}", textureName));        
    }

    /// <summary>
    /// Current title texture; null makes SetSeasonalTexture fall back to the built-in background.
    /// </summary>
    public static Texture2D tx2D_Seasonal = null;
    /// <summary>
    /// Puts the title texture on the UITexture and adjusts its size and scale for the screen shape.
    /// </summary>
    public static void SetSeasonalTexture(UITexture uiTex)
    {
        if (tx2D_Seasonal != null)
        {
            uiTex.mainTexture = tx2D_Seasonal;
        }
        else
        {
            uiTex.mainTexture = ResourceManager.Load<Texture2D>(string.Format("{0}/Update_Patch/Sprite/common_title_background", StringManager.Instance().ExcludeAssetBundlePath));
        }

        //점선 때문에 높이 보정(텍스처 높이가 768이 아닐 경우 높이 768에 맞춰서 리사이즈)
        //UITexture를 높이 768 -> 720으로 자른거 때문에 UITexture높이는 132, 간격 보정은 60으로 설정됨...
        if (uiTex.mainTexture.height != 768)
        {
            // Integer math: on 1920x1080, height = 1280*1080/1920 = 720 and width = 1280*720/720 =
            // 1280; on 2436x1125, height = 591 and width = 1050.
            uiTex.height = 1280 * Screen.height / Screen.width;
            uiTex.width = 1280 * uiTex.height / 720;
        }

        // 타이틀 이미지 구성이 애매해서 스케일링 매직
        // 아이폰 X의 경우 윈도우 크기가 많이 넙쩍해지기 때문에 게임뷰를 벗어나는 문제 발생
        // 꼼수로 스케일링 해서 이미지가 화면 밖으로 나아가지 않도록 처리함 ㅠㅠ
        float threshold = 16f / 9f;
        float realScreenRatio = (float)Screen.width / (float)Screen.height;
        // Only screens wider than 16:9 are scaled up: 2436/1125 ≈ 2.17 gets 1.2, while 1920/1080
        // equals the threshold and keeps its scale.
        if (realScreenRatio > threshold)
            // 강제 스케일링 처리
                uiTex.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
    }
}
