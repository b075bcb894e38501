/*
 * Keeps mall and banner display-image info grouped by image type and product id, and puts
 * downloaded images onto UITextures with a PNG cache on disk. Instance lazily creates one
 * persistent object and prunes old cached files when it is created. AddInfo registers entries.
 * SetDownLoadImage then reuses the cached PNG when its saved update time is current, or starts
 * DownLoadAndSet. DownLoadAndSet fetches from a server- and language-specific URL, writes the PNG
 * and records the update time in PlayerPrefs. A shared request counter ensures that only the
 * newest request for a texture sets its image.
 */
using GodLib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MallImageManager : MonoBehaviour
{
    /// <summary>
    /// Bumped on every SetDownLoadImage call; a download only assigns its texture if no newer
    /// request started after it for the same texture.
    /// </summary>
    static long _downloadIndex = 0;
    /// <summary>
    /// Maps each target texture to the counter value of its newest request; DownLoadAndSet compares
    /// its captured value with this before assigning.
    /// </summary>
    static Dictionary<UITexture, long> _latestDownloadIndex = new Dictionary<UITexture, long>();
    /// <summary>
    /// Folder in which downloaded PNGs are written, read and pruned.
    /// </summary>
    public const string _dir = "DownloadMallTextures";
    /// <summary>
    /// When this is left empty, DownLoadAndSet falls back to built-in base addresses.
    /// </summary>
    public string s3Address = string.Empty;

    /// <summary>
    /// The outer key is the int image type and the inner key is the product id.
    /// </summary>
    Dictionary<int, Dictionary<int, MISC_DISPLAY_IMAGE_INFO>> _imageInfoList = new Dictionary<int, Dictionary<int, MISC_DISPLAY_IMAGE_INFO>>();

    #region MallImageManager

    static MallImageManager _instance = null;
    public static MallImageManager Instance()
    {
        if (_instance == null)
        {
            // The first call creates a persistent GameObject and immediately removes cached PNGs
            // older than the keeping period.
            _instance = new GameObject("MallImageManager").AddComponent<MallImageManager>();
            DontDestroyOnLoad(_instance);
            _instance.ClearOldPng();
        }
        return _instance;
    }

    public bool IsContainInfo(ImageType imageType, int productId)
    {
        int infoType = (int)imageType;
        if (_imageInfoList.ContainsKey(infoType) && _imageInfoList[infoType].ContainsKey(productId))
        {
            // An entry counts only when its bannerUpdateTime is positive, so an entry with 0
            // returns false.
            return 0L < _imageInfoList[infoType][productId].bannerUpdateTime;
        }
        return false;
    }

    public MISC_DISPLAY_IMAGE_INFO GetInfo(ImageType imageType, int productId)
    {
        int infoType = (int)imageType;
        // There is no existence check: a missing type or product throws KeyNotFoundException, so
        // call IsContainInfo first.
        return _imageInfoList[infoType][productId];
    }

    public void AddInfo(int imageType, MISC_DISPLAY_IMAGE_INFO info)
    {
        int infoType = imageType;
        if (_imageInfoList.ContainsKey(infoType) == false)
        {
            Dictionary<int, MISC_DISPLAY_IMAGE_INFO> newDic = new Dictionary<int, MISC_DISPLAY_IMAGE_INFO>();
            _imageInfoList.Add(infoType, newDic);
        }
        // The first entry for a product wins; later duplicates are logged and dropped rather than
        // replacing it.
        if (_imageInfoList[infoType].ContainsKey(info.productId) == true)
        {
            MLog.LogWarning("Key Duplication! (" + imageType + ", " + info.productId + ")");
            return;
        }
        _imageInfoList[infoType].Add(info.productId, info);
    }

    public void ClearItem(ImageType imageType)
    {
        int infoType = (int)imageType;
        if (_imageInfoList.ContainsKey(infoType) == true)
        {
            // Empties the products but keeps the type key, so SetDownLoadImage still accepts that
            // type afterwards.
            _imageInfoList[infoType].Clear();
        }
    }

    public void Clear()
    {
        ClearItem(ImageType.BannerVIP);
        ClearItem(ImageType.BannerLimit);
        ClearItem(ImageType.BannerIAP);

        ClearItem(ImageType.GachaCharacter);
        ClearItem(ImageType.GachaSkill);
        ClearItem(ImageType.GachaGoods);

        // Because the keys are removed as well, SetDownLoadImage rejects every type until AddInfo
        // runs again.
        _imageInfoList.Clear();
    }

    public static ImageType GetImageType(Define.MALL_TYPE mallType, int index)
    {
        if (mallType == Define.MALL_TYPE.MALL_TYPE_GACHA)
        {
            switch (index)
            {
                case 0:
                    return ImageType.GachaCharacter;
                case 1:
                    return ImageType.GachaSkill;
                case 2:
                    return ImageType.GachaGoods;
            }
        }
        else if (mallType == Define.MALL_TYPE.MALL_TYPE_BANNER)
        {
            // Banner tab order differs from enum order: index 0 is BannerLimit and 1 is BannerVIP.
            switch (index)
            {
                case 0:
                    return ImageType.BannerLimit;
                case 1:
                    return ImageType.BannerVIP;
                case 2:
                    return ImageType.BannerIAP;
            }
        }

        // Unknown combinations are logged and fall back to GachaCharacter rather than failing.
        MLog.LogError("GetImageType(), Not Found Mall Type: " + mallType.ToString() + ", " + index.ToString());
        return ImageType.GachaCharacter;
    }

    public static ImageType GetImageType(int infoType)
    {
        // Turns a stored int back into the enum only for defined values. For example, 10002 gives
        // BannerLimit, while 5 is logged and yields GachaCharacter.
        switch (infoType)
        {
            case (int)ImageType.BannerVIP:
                return ImageType.BannerVIP;
            case (int)ImageType.BannerLimit:
                return ImageType.BannerLimit;
            case (int)ImageType.BannerIAP:
                return ImageType.BannerIAP;
            case (int)ImageType.GachaCharacter:
                return ImageType.GachaCharacter;
            case (int)ImageType.GachaSkill:
                return ImageType.GachaSkill;
            case (int)ImageType.GachaGoods:
                return ImageType.GachaGoods;
        }

        MLog.LogError("GetImageType(), Not Found Info Type: " + infoType.ToString());
        return ImageType.GachaCharacter;
    }

    public enum ImageType
    {
        // Service
        BannerVIP = 10001,
        BannerLimit = 10002,
        BannerIAP = 10003,

        // Mall
        GachaCharacter = 20001,
        GachaSkill = 20002,
        GachaGoods = 20003,
    }

    #endregion MallImageManager

    #region DownLoad

    public void SetDownLoadImage(MISC_DISPLAY_IMAGE_INFO info, UITexture downloadTexture, GameObject goDefualtTexture)
    {
        // The counter is bumped even when the cached PNG is used, so a cache hit also overrides an
        // older pending download. For example, request A starts downloading at 5, then request B
        // hits the cache at 6. When A finishes, 5 is not 6, so A leaves the texture alone.
        ++_downloadIndex;
        if (downloadTexture != null)
        {
            _latestDownloadIndex[downloadTexture] = _downloadIndex;
        }
        if (_imageInfoList.ContainsKey(info.infoType))
        {
            // The saved value is the bannerUpdateTime of the last successful download for this
            // image; no value means nothing is cached yet.
            string recode = PlayerPrefs.GetString(PlayerPrefsKey.DOWNLOAD_IMAGE(info), string.Empty);
            if (string.IsNullOrEmpty(recode))
            {
                StartCoroutine(DownLoadAndSet(info, downloadTexture, goDefualtTexture));
            }
            else
            {
                long recodeBannerUpdateTime = long.Parse(recode);
                // A newer server time forces a fresh download. For example, saved 100 with info
                // 120 downloads again, while saved 120 uses the disk copy.
                if (recodeBannerUpdateTime < info.bannerUpdateTime)
                {
                    StartCoroutine(DownLoadAndSet(info, downloadTexture, goDefualtTexture));
                }
                else
                {
                    downloadTexture.mainTexture = TextureManager.instance.ReadPng(GetFileName(info), _dir);
                    // A missing or unreadable PNG falls back to downloading despite the saved
                    // time.
                    if (downloadTexture.mainTexture == null)
                    {
                        StartCoroutine(DownLoadAndSet(info, downloadTexture, goDefualtTexture));
                    }
                    else
                    {
                        if (goDefualtTexture != null)
                        {
                            goDefualtTexture.SetActive(false);
                        }
                        if (downloadTexture != null)
                        {
                            downloadTexture.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
        else
        {
            MLog.LogError("SetDownLoadImage(), Not Found Info Type: " + info.infoType.ToString());
            return;
        }
    }

    private string GetFileName(MISC_DISPLAY_IMAGE_INFO info)
    {
        // The same string serves as the PlayerPrefs key and as the cached file name, which ties
        // the saved update time to its file.
        return PlayerPrefsKey.DOWNLOAD_IMAGE(info);
    }

    string GetServerString()
    {
        // Maps the expected database to the URL path segment; unknown values are logged and use
        // dev.
        GameGlobal.ExpectedDB expectedDB = GameGlobal.Instance().GetExpectedDB();
        switch (expectedDB)
        {
            case GameGlobal.ExpectedDB.DEV:
                {
                    return "dev";
                }
            case GameGlobal.ExpectedDB.QA_BRANCH:
                {
                    return "branch";
                }
            case GameGlobal.ExpectedDB.QA_TRANK:
                {
                    return "trunk";
                }
            case GameGlobal.ExpectedDB.REVIEW:
                {
                    return "review";
                }
            case GameGlobal.ExpectedDB.LIVE:
                {
                    return "live";
                }
        }

        MLog.LogError("GetServerString(), Not Found DB Type: " + expectedDB.ToString());
        return "dev";
    }

    IEnumerator DownLoadAndSet(MISC_DISPLAY_IMAGE_INFO info, UITexture downloadTexture, GameObject goDefualtTexture)
    {
        // StartCoroutine runs this body up to the first yield immediately, so this captures the
        // counter value that SetDownLoadImage just assigned.
        long index = _downloadIndex;

        // The placeholder shows while downloading and stays visible if the download fails.
        if (goDefualtTexture != null)
        {
            goDefualtTexture.SetActive(true);
        }
        if (downloadTexture != null)
        {
            downloadTexture.gameObject.SetActive(false);
        }

        string path = string.Format("{0}/{1}", _dir, GetFileName(info));
        // The old cached file is deleted before fetching. If the download then fails, the saved
        // time remains, but the next call finds no PNG and downloads again.
        FileUtilEx.Delete(path);

        string address = Instance().s3Address;
        string serverString = GetServerString();
        // A configured s3Address takes precedence. Otherwise China builds pick a base address by
        // server string, and other builds use a fixed one.
        if (string.IsNullOrEmpty(Instance().s3Address))
        {
            if (BuildSetting._isChina)
            {
                if (string.Equals(serverString, "review"))
                {
                    address = "https://display-images.example/DisplayImage/";
                }
                else
                {
                    address = "https://display-images-cn.example/DisplayImage/";
                }
            }
            else
            {
                address = "https://display-images.example/DisplayImage/";
            }
        }

        string languageString = ResourceManager.GetLanguage(ResourceManager.LangType);
        // The URL is the base address, the server segment, the language, then the image name. For
        // example: base + live/ + language + / + bannerImage.
        string url = address + serverString + "/" + languageString;
        url += "/" + info.bannerImage;
        MLog.Log("Image URL: " + url);

        WWW www = new WWW(url);
        // Polled once per frame until the request finishes or an error appears.
        while (www.isDone == false && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }
        if (string.IsNullOrEmpty(www.error) == false)
        {
            Debug.LogError(www.error.ToString());
            www.Dispose();
        }
        else if (www.textureNonReadable == null)
        {
            Debug.LogError("tex null;");
        }
        else
        {
            Texture2D tex = www.texture;
            long latestIndex;
            // Only the newest request for this texture assigns it; older requests still write the
            // PNG and save the update time.
            if (downloadTexture != null && _latestDownloadIndex.TryGetValue(downloadTexture, out latestIndex) && index == latestIndex)
            {
                downloadTexture.mainTexture = tex;
            }
            TextureManager.instance.WritePng(tex, PlayerPrefsKey.DOWNLOAD_IMAGE(info), _dir);

            // Saving the update time after writing the PNG lets later SetDownLoadImage calls use
            // the disk copy.
            PlayerPrefs.SetString(GetFileName(info), info.bannerUpdateTime.ToString());
            if (goDefualtTexture != null)
            {
                goDefualtTexture.SetActive(false);
            }
            if (downloadTexture != null)
            {
                downloadTexture.gameObject.SetActive(true);
            }
        }
    }

    public void ClearOldPng()
    {
        int keepingDay = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.DOWNLOAD_TEXTURE_KEEPING_DAY);
        // The cutoff is now minus keepingDay days. For example, keepingDay 3 gives the current UTC
        // time minus 3 × DAY_SEC, which is passed to DeleteAllByDateLimit for the download folder.
        long pastTime = TimeManager.GetCurrntUTCTime() - (TimeManager.DAY_SEC * keepingDay);
        FileUtilEx.DeleteAllByDateLimit(MallImageManager._dir, pastTime);
    }

    #endregion
}
