/*
 * Keeps lists of server-supplied display data in a persistent singleton and answers lookups
 * against them. Load starts CoLoad at most once unless forced. CoLoad requests promotion
 * characters through WebNetworkMgr and waits until the response callback clears _inWorking before
 * it marks the load finished. Each other Send method refreshes one list by taking the list from
 * the received packet; a failed response leaves the old list in place. The query methods read
 * those lists as they stand when called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;
using ObveVik.Packet;

public class WebDataManager : MonoBehaviour
{
    static WebDataManager _instance = null;

    /// <summary>
    /// Compared as ints against infoType in GetDisplayImageInfo. Each group starts at a fixed base
    /// and the following members count up by one, so GachaSkill is 20002 and PurchaseMissionBanner
    /// is 30003.
    /// </summary>
    public enum ImageType
    {
        BannerVIP = 10001,
        BannerLimit,
        BannerIAP,

        GachaCharacter = 20001,
        GachaSkill,
        GachaGoods,

        MissionBanner = 30001,
        PeriodMissionBanner,
        PurchaseMissionBanner,

        LobbyPPLLarge = 40001,
        LobbyPPLSmall1,
        LobbyPPLSmall2,

        UserGuidePopup = 50001,
    }

    /// <summary>
    /// _isLoadStarted blocks repeat Load calls, _IsLoadFinished lets them call back at once, and
    /// _inWorking stays true while the promotion request is outstanding.
    /// </summary>
    bool _isLoadStarted = false;
    public bool _IsLoadFinished { get; private set; }
    bool _inWorking = false;

    public List<PromotionCharacterInfo> _lstPromotionCharacterInfo = new List<PromotionCharacterInfo>();
    public List<MISC_DISPLAY_IMAGE_INFO> _lstMiscDisplayImageInfo = new List<MISC_DISPLAY_IMAGE_INFO>();
    public List<SKILLCARD_MIX_HOTTIME_INFO> _lstSkillMixHottime = new List<SKILLCARD_MIX_HOTTIME_INFO>();
    public List<MISC_MYCARD_PACK_RANK_INFO> _lstMyCardPackRankInfo = new List<MISC_MYCARD_PACK_RANK_INFO>();

    public List<ITEM_GET_INFO> _lstItemGetInfo = new List<ITEM_GET_INFO>();
    public List<USER_GUIDE_POPUP> _lstUserGuidePopup = new List<USER_GUIDE_POPUP>();

    /// <summary>
    /// Creates the instance on first access; Awake runs inside AddComponent and moves the container
    /// under ControllerBase.
    /// </summary>
    public static WebDataManager instance
    {
        get
        {
            if (_instance == null)
            {
                var containerObj = new GameObject();
                containerObj.name = "WebDataManagerContainer";

                DontDestroyOnLoad(containerObj);
                _instance = containerObj.AddComponent(typeof(WebDataManager)) as WebDataManager;
            }
            return _instance;
        }
    }

    void Awake()
    {
        var baseObj = GameObject.Find("ControllerBase");
        if (baseObj == null)
        {
            baseObj = new GameObject("ControllerBase");
            DontDestroyOnLoad(baseObj);
        }

        baseObj.transform.localPosition = Vector3.zero;
        baseObj.transform.localScale = Vector3.one;
        baseObj.transform.localRotation = Quaternion.identity;

        //root는 ControllerBase하위로.
        transform.parent = baseObj.transform;

    }

    /// <summary>
    /// StopCoroutine by name only stops coroutines started by name, which is how Load starts
    /// CoLoad. Only the promotion and image lists are emptied; the other lists keep their contents.
    /// </summary>
    public void Clear()
    {
        StopCoroutine("CoLoad");
        _isLoadStarted = false;

        _IsLoadFinished = false;
        _inWorking = false;
        _lstPromotionCharacterInfo.Clear();
        _lstMiscDisplayImageInfo.Clear();
    }

    /// <summary>
    /// After a finished load, Load(cb, false) calls cb at once. While a load is running, Load(cb,
    /// false) returns and that cb is never called. Load(cb, true) restarts CoLoad, and only the
    /// newest cb runs.
    /// </summary>
    public void Load(Action cbFinish, bool force)
    {
        if (!force && _IsLoadFinished)
        {
            if (cbFinish != null)
                cbFinish();
            return;
        }

        if (!force && _isLoadStarted)
            return;

        _isLoadStarted = true;
        _IsLoadFinished = false;
        _inWorking = false;

        StopCoroutine("CoLoad");
        StartCoroutine("CoLoad", cbFinish);
    }

    IEnumerator CoLoad(Action cbFinish)
    {
        // 이벤트 캐릭터 데이터 로드
        LoadPromotionCharacterInfo();
        // A failed response still clears _inWorking, so the load is marked finished with whatever
        // the list then holds.
        while (_inWorking)
            yield return null;

        _IsLoadFinished = true;

        if (cbFinish != null)
            cbFinish();
    }

    // 서버에서 이벤트 캐릭터 데이터 로드
    void LoadPromotionCharacterInfo()
    {
        _inWorking = true;

        WebNetworkMgr.instance.SendGetPromotionCharacerData((pw) =>
        {
            _inWorking = false;

            if (!pw._Success)
                return;

            var p = pw._ReceivePacket as PacketReceiveGetWebDataPromotionCharacter;
            // Copied into a new list, then each end time is moved 600 earlier, in the units of
            // TimeManager.GetCurrntUTCTime. As a result, IsPromotionCharacterShowTime stops
            // reporting an entry that much before the received end.
            _lstPromotionCharacterInfo = new List<PromotionCharacterInfo>(p._lstItem);

            for(int i = 0; i < _lstPromotionCharacterInfo.Count; i++)
            {
                _lstPromotionCharacterInfo[i].end_datetime -= 600L;
            }
        }, false);
    }

    // 이벤트 캐릭터 표시 기간인가?
    public bool IsPromotionCharacterShowTime()
    {
        PromotionCharacterInfo lpci = null;
        long currTime = TimeManager.GetCurrntUTCTime();

        for (int i = 0; i < instance._lstPromotionCharacterInfo.Count; i++)
        {
            if (!instance._lstPromotionCharacterInfo[i].HasLangType())
                continue;

            if (instance._lstPromotionCharacterInfo[i].start_datetime <= currTime &&
                currTime < instance._lstPromotionCharacterInfo[i].end_datetime)
            {
                lpci = instance._lstPromotionCharacterInfo[i];
                break;
            }
        }

        return lpci != null ? true : false;
    }

    /// <summary>
    /// 뱉어냈던 이미지 로드하는 툴
    /// </summary>
    public void SendMiscPostDisplayImageList()
    {
        WebNetworkMgr.instance.SendMiscPostDisplayImageList((pw) =>
        {
            if (!pw._Success)
                return;

            var p = pw._ReceivePacket as PacketReceiveMiscDisplayImageList;
            _lstMiscDisplayImageInfo.Clear();
            // Clear empties the old list object, then the field is pointed at the packet's list.
            _lstMiscDisplayImageInfo = p.imageInfoList;
        });
    }

    /// <summary>
    /// 몰과 무슨 상품인지로 이미지 타입을 찾아준다. (실제 이미지 공개 유무는 체크하지 않음)
    /// </summary>
    public static WebDataManager.ImageType GetImageType(Define.MALL_TYPE mallType, int index)
    {
        if (mallType == Define.MALL_TYPE.MALL_TYPE_GACHA)
        {
            if (index == 0)
                return WebDataManager.ImageType.GachaCharacter;
            else if (index == 1)
                return WebDataManager.ImageType.GachaSkill;
            else if (index == 2)
                return WebDataManager.ImageType.GachaGoods;
        }
        else if (mallType == Define.MALL_TYPE.MALL_TYPE_BANNER)
        {
            if (index == 0)
                return WebDataManager.ImageType.BannerLimit;
            else if (index == 1)
                return WebDataManager.ImageType.BannerVIP;
            else if (index == 2)
                return WebDataManager.ImageType.BannerIAP;
        }


        MLog.LogError("GetImageType(), Not Found Mall Type: " + mallType + ", " + index);
        return ImageType.GachaCharacter;
    }

    public MISC_DISPLAY_IMAGE_INFO GetDisplayImageInfo(WebDataManager.ImageType imageType, int productId = 1)
    {
        // Returns null when no entry matches both infoType and productId; productId defaults to 1.
        return _lstMiscDisplayImageInfo.Find(x => x.infoType == (int)imageType && x.productId == productId);
    }

    /// <summary>
    /// 서버에 등록된 아이템인지 간단히 체크.
    /// </summary>
    public ITEM_GET_INFO GetItemGetInfo(int itemType, int itemInfoID = -1)
    {
        // For the listed currency types, the itemInfoID argument is ignored and -1 is matched, so
        // ITEM_TYPE_GOLD with id 7 finds the GOLD entry stored with -1. Other types need an exact
        // id match, and null comes back when the type or the pair is absent.
        if (_lstItemGetInfo.Find(x => x.itemType == itemType) == null)
            return null;

        switch ((Define.ITEM_TYPE)itemType)
        {
            case Define.ITEM_TYPE.ITEM_TYPE_CASH:
            case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:
            case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
            case Define.ITEM_TYPE.ITEM_TYPE_JOY:
            case Define.ITEM_TYPE.ITEM_TYPE_SOCIAL:
            case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:
            case Define.ITEM_TYPE.ITEM_TYPE_TOPAZ:
            case Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT:
                itemInfoID = -1;
                break;
        }

        if (_lstItemGetInfo.Find(x => x.itemType == itemType && x.itemInfoID == itemInfoID) == null)
            return null;

        return _lstItemGetInfo.Find(x => x.itemType == itemType && x.itemInfoID == itemInfoID);
    }

    public void SendGetSkillMixHottime()
    {
        WebNetworkMgr.instance.SendMiscSkillCardMixHottimeList((pw) =>
        {
            // Returns without updating when util.Disconnected(this) is true.
            if (util.Disconnected(this))
                return;

            if (!pw._Success)
                return;

            var p = pw._ReceivePacket as PacketReceiveSkillMixHottime;
            _lstSkillMixHottime.Clear();
            _lstSkillMixHottime = null;
            _lstSkillMixHottime = p.skillMixHottimeList;
        }, false);
    }

    public void SendMyCardPackRank()
    {
        WebNetworkMgr.instance.SendMiscMyCardPackRank((pw) =>
        {
            if (util.Disconnected(this))
                return;

            if(!pw._Success)
                return;

            var p = pw._ReceivePacket as PakcetReceiveSkillcardPopularityInMyCardPack;
            _lstMyCardPackRankInfo.Clear();
            _lstMyCardPackRankInfo = null;
            _lstMyCardPackRankInfo = p.lst;

        }, 1, false);
    }

    public void SendItemGetInfo()
    {
        WebNetworkMgr.instance.SendMiscPostItemGetInfoList((pw) =>
        {
            if (!pw._Success)
                return;

            var p = pw._ReceivePacket as PacketReceiveMiscItemGetInfo;
            _lstItemGetInfo.Clear();
            _lstItemGetInfo = p.itemGetInfoList;
        });
    }

    public void SendUserGuidePopup()
    {
        WebNetworkMgr.instance.SendMiscPostUserGuidePopupList((pw) =>
        {
            if (!pw._Success)
                return;

            var p = pw._ReceivePacket as PacketReceiveMiscUserGuidePopup;
            _lstUserGuidePopup.Clear();
            _lstUserGuidePopup = p.userGuidePopupList;
        });
    }

}
