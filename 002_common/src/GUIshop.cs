/*
 * Runs the shop screen. On the first enable it caches child objects and wires the buttons; on
 * every enable it points two clipping viewports at the UI camera and calls Refresh. Refresh
 * updates the day-pass buttons and the title, then rebuilds the recommended mall list that the
 * reusable grid reads through OnGridItemActive. It also restarts two single coroutines: one that
 * calls Refresh again after a delay, and one that ticks the card-pack countdown every second. The
 * navigation buttons open popups or change scenes.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System;

public class GUIshop : UIRootEx
{
    /// <summary>
    /// OnEnable runs on every reactivation, so this flag limits the child lookups, grid setup and
    /// listener wiring to the first enable of this instance.
    /// </summary>
    bool _initComponent = false;

    /// <summary>
    /// Holds references that InitComponent fills; every field is null until the first OnEnable.
    /// </summary>
    class Comp
    {
        public GameObject _goBtnDaypassTicketPurchased;
        public GameObject _goBtnDaypassTicketPurchasedExtend;
        public GameObject _goBtnDaypassTicketPurchase;

        public UILabel _lblDaypassRemainTime;
        public UIGridReuse _gridReuse;
        public MojitoLocalize _mllTitle;

        public GameObject _goMyPack;
        public GameObject _goMyPackNew;
        public GameObject _goMyPackNormal;
        public GameObject _goMyPackLock;
        public UILabel _lblMyPackRemainTime;
    }

    Comp _c = new Comp();

    /// <summary>
    /// Backing data for the grid. OnGridItemActive indexes it directly, so it must only change
    /// together with a call to _gridReuse.Refresh using its new Count.
    /// </summary>
    List<MALL_INFO> _lstRecommendMallInfo = new List<MALL_INFO>();
    /// <summary>
    /// Delay in seconds for Co_WaitAndRefresh. It is recomputed at the start of each Refresh and
    /// stays long.MaxValue when no mall has a positive endDate.
    /// </summary>
    long _refreshTime = -1;

    void InitComponent()
    {
        //-------------------------
        // AnchorTopRight
        _c._goBtnDaypassTicketPurchased = util.Find(gameObject, "AnchorTopRight/Ticket/Purchased");
        _c._goBtnDaypassTicketPurchasedExtend = util.Find(gameObject, "AnchorTopRight/Ticket/Purchased/extension");
        _c._goBtnDaypassTicketPurchase = util.Find(gameObject, "AnchorTopRight/Ticket/Purchase");

        _c._lblDaypassRemainTime = util.GetComponent<UILabel>(_c._goBtnDaypassTicketPurchased, "lblRemainDay");

        // Anchor
        _c._gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "Anchor/recommend/Scroll View/Grid");
        // The prefab is assigned before Initialize so the grid has a template for its rows.
        _c._gridReuse._Prefab = ResourceManager.Load("Prefab/RECOMMEND_SHOP_LIST") as GameObject;
        _c._gridReuse.Initialize(OnGridItemActive);

        _c._mllTitle = util.GetComponent<MojitoLocalize>(gameObject, "Anchor/recommend/title/Label");

        // myCardPack
        _c._goMyPack = util.Find(gameObject, "Anchor/navigation/Scroll View/table/btn_01");
        _c._goMyPackNew = util.Find(_c._goMyPack, "new");
        _c._goMyPackNormal = util.Find(_c._goMyPack, "label_desc");
        _c._goMyPackLock = util.Find(_c._goMyPack, "lock");
        _c._lblMyPackRemainTime = util.GetComponent<UILabel>(_c._goMyPack, "time/time");
        //-------------------------
        UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_back;

        UIEventListener.Get(_c._goMyPack).onClick = OnButton_btn_mycardpack;

        UIEventListener.Get(util.Find(gameObject, "Anchor/navigation/Scroll View/table/btn_02")).onClick = OnButton_btn_banner_mall;
        UIEventListener.Get(util.Find(gameObject, "Anchor/navigation/Scroll View/table/btn_03")).onClick = OnButton_btn_joy_mall;
        UIEventListener.Get(util.Find(gameObject, "Anchor/navigation/Scroll View/table/btn_04")).onClick = OnButton_btn_luxury_mall;
        UIEventListener.Get(util.Find(gameObject, "Anchor/navigation/Scroll View/table/btn_05")).onClick = OnButton_btn_wallet_mall;

        UIEventListener.Get(_c._goBtnDaypassTicketPurchase).onClick = OnButton_btn_daypass;
        UIEventListener.Get(_c._goBtnDaypassTicketPurchased).onClick = OnButton_btn_daypass_info;
    }
	
    protected override void OnEnable()
    {
        base.OnEnable();

        if (_initComponent == false)
        {
            InitComponent();
            _initComponent = true;
        }

        // The back handler is given by its method name as a string, so that string and the method
        // name must stay in step.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");

        // These lookups run on every enable, not just the first one.
        UIViewport viewport = util.GetComponent<UIViewport>( gameObject, "Anchor/recommend/ScrollViewClip/CameraClipping");
        viewport.sourceCamera = GUIManager.Instance._CameraUIRoot;

        UIViewport viewport2 = util.GetComponent<UIViewport>( gameObject, "Anchor/recommend/ScrollViewClipArtCam/art_cam_4");
        viewport2.sourceCamera = GUIManager.Instance._CameraUIRoot;

        // MALL_RECOMMEND list    
        Refresh();

        util.UpdateRecommendShopMarkList();
    }

    private void OnGridItemActive(int index, GameObject go)
    {
        // Assumes index is below the count last passed to _gridReuse.Refresh.
        MALL_INFO mallInfo = _lstRecommendMallInfo[index];
        ITEM_recommendshop_list listItem = util.GetOrAddComponent<ITEM_recommendshop_list>(go);
        listItem.Initialize(mallInfo);
    }

    public void Refresh()
    {
        RefreshDayPass();

        string nickName = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName);
        _c._mllTitle.Set(nickName);

        //---------------------------
        // List
        _refreshTime = long.MaxValue;

        _lstRecommendMallInfo.Clear();
        // The loop keeps the smallest positive endDate, including malls that are later filtered
        // out. For endDates 0, 300 and 120: 0 is skipped, 300 is taken, then 120 replaces it, so
        // _refreshTime ends at 120.
        List<MALL_INFO> allMallInfo = GameGlobal.Instance().AllMall.GetMallInfoList(Define.MALL_TYPE.MALL_TYPE_RECOMMEND, 0);
        foreach(MALL_INFO mallInfo in allMallInfo)
        {
            long remainTime = mallInfo.endDate;
            if (_refreshTime >= remainTime && remainTime > 0)
                _refreshTime = remainTime;
            
            ALL_MALL_INFO allMallInfo2;
            // Malls with no matching product in the recommend map for their mallIndex are left out
            // of the list.
            if (DataManager.instance._recommendMallMap[mallInfo.mallIndex].TryGetValue(mallInfo.productID, out allMallInfo2) == false)
                continue;

            if (util.IsUserLevelLimitAllMall(mallInfo, allMallInfo2))
                continue;

            _lstRecommendMallInfo.Add(mallInfo);
        }

        // The list is passed by ref, so the sort may replace the list object itself. The grid
        // count is read only after sorting.
        util.SortAllMall(ref _lstRecommendMallInfo, Define.MALL_TYPE.MALL_TYPE_RECOMMEND);
        _c._gridReuse.Refresh(_lstRecommendMallInfo.Count);
        //---------------------------
        //RefreshTime
        util.StartSingleCoroutine(this, Co_WaitAndRefresh());

        //---------------------------
        //MyCardPack
        List<int> oldIdList = PlayerPrefsKey.GetListInt(PlayerPrefsKey.MYCARD_PACK_NEW_LIST);
        // If any current new-pack id is missing from the stored id list, the shown flag is reset
        // to 0 and the badge reappears. One miss is enough, so the loop breaks. The stored list is
        // not updated here.
        foreach( MYCARD_PACK_NEW_INFO mycardPackNewInfo in DataManager.instance._mycardPackInfoNewList )
        {
            if (oldIdList.Contains(mycardPackNewInfo.skillcardId) == false)
            {
                PlayerPrefs.SetInt(PlayerPrefsKey.MYCARD_PACK_NEW_SHOWN, 0);
                break;
            }
        }

        // The new badge needs at least one new pack and a flag other than 1. The normal label
        // takes the opposite state, read from activeSelf just after it is set.
        bool isShown = PlayerPrefs.GetInt(PlayerPrefsKey.MYCARD_PACK_NEW_SHOWN, 0) == 1;
        bool isExistNew = DataManager.instance._mycardPackInfoNewList.Count > 0;
        _c._goMyPackNew.SetActive(isExistNew && (isShown == false));
        _c._goMyPackNormal.SetActive(!_c._goMyPackNew.activeSelf);

        util.StartSingleCoroutine(this, Co_MyCardPackRemainTime());
    }

    /// <summary>
    /// Runs once per Refresh. Refresh restarts it, so each wake-up schedules the next one. With
    /// long.MaxValue the wait, converted to float seconds, is effectively endless.
    /// </summary>
    IEnumerator Co_WaitAndRefresh()
    {
        if (_refreshTime > 0)
        {
            yield return new WaitForSeconds(_refreshTime);
            Refresh();
        }
    }

    /// <summary>
    /// endTime is read once per start. A later Refresh restarts the coroutine and picks up a new
    /// value. Once the current time reaches it, the label shows the time-over text, the lock
    /// appears and the loop ends.
    /// </summary>
    IEnumerator Co_MyCardPackRemainTime()
    {
        long endTime = DataManager.instance.GetEndTime(Define.ENDTIME_TYPE.MYCARD_PACK);

        while (true)
        {
            long curTime = TimeManager.GetCurrntUTCTime();

            if (curTime < endTime)
            {
                long remainTime = endTime - curTime;

                string strTime = StringManager.Instance().TimeToStr(remainTime);
                strTime = StringManager.Instance().GetSpecialString("HOTDEAL_TIME", strTime);

                _c._lblMyPackRemainTime.text = strTime;
                _c._goMyPackLock.SetActive(false);

            }
            else
            {
                _c._lblMyPackRemainTime.text = StringManager.Instance().GetString("TIME_OVER_ITEM");
                _c._goMyPackLock.SetActive(true);
                yield break;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    public void RefreshDayPass()
    {
        long remainTime = GameGlobal.Instance().GetDayPassRemainTime();
        // Extend shows while the remaining time is below remainDayCount whole days. For example,
        // with 5 days left and remainDayCount 30, both Purchased and Extend are active. Extend is
        // a child of Purchased, so it is hidden whenever Purchased is.
        long maxTime = DataManager.instance._itemDayPassExtend.remainDayCount * TimeManager.DAY_SEC;
        // Purchased and Purchase are exclusive: remainTime 0 or below shows only Purchase.
        _c._goBtnDaypassTicketPurchased.SetActive(remainTime > 0);
        _c._goBtnDaypassTicketPurchasedExtend.SetActive(remainTime < maxTime);
        _c._goBtnDaypassTicketPurchase.SetActive(remainTime <= 0);

        _c._lblDaypassRemainTime.text = StringManager.Instance().TimeToStrDay(remainTime);
    }
    #region EVENT
    void OnButton_btn_back(GameObject go)
    {
        GameGlobal.Instance().PrevScene();
    }

    void OnButton_btn_mycardpack(GameObject go)
    {
        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_MYCARD_PACK, false);
    }

    void OnButton_btn_banner_mall(GameObject go)
    {
        // In review mode outside the editor, the wallet mall opens on its REVIEW tab instead of
        // the banner mall, and no game log is sent.
        if (util.IsAppleReview() && !Application.isEditor)
        {
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.WALLET_MALL,
                arg = POPUP_shop_popup_wallet_mall.TAB_TYPE.REVIEW,
            });
        }
        else
        {
            // The banner mall logs code 2000 with flag 0 and opens with gameLogEnter 0; the wallet
            // mall below uses 3000 and 1.
            WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(2000, "none", 0);

            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.BANNER_MALL,
                gameLogEnter = 0
            });
        }
    }

    void OnButton_btn_joy_mall(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.JOYMALL });
    }

    void OnButton_btn_luxury_mall(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.LUXURY_SHOP });
    }

    void OnButton_btn_wallet_mall(GameObject go)
    {
        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(3000, "none", 1);

        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.WALLET_MALL,
            gameLogEnter = 1
        });
    }

    void OnButton_btn_daypass(GameObject btnObj)
    {
        // This button plays a voice clip and reruns Refresh; it opens no popup here.
        SoundManager.instance.Play(new SoundInfo
        {
            soundName = "Sound/Voice_Lobby_ShopTouch",
            isBGM = false
        });

        Refresh();
    }

    void OnButton_btn_daypass_info(GameObject btnObj)
    {
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.DAYPASS_INFO });

    }
    #endregion
}
