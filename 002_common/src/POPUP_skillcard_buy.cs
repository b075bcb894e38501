/*
 * Skill-card purchase popup with a premium tab and a normal tab. OnInitialized takes the GUIskill
 * of the current root UI, binds widgets and click handlers, then Refresh fills prices, VIP
 * benefit, tab state and a countdown timer for the continuing premium-5 event. Each buy button
 * writes _CurShopDisplay and _requestShopInfo on that shared GUIskill. ProcessCanDraw checks the
 * purchase, an OK/cancel confirm follows, then a mileage-cap check, and finally a VIP privilege
 * request or GUIskill's own purchase is sent. SendBuySkillcard reads _CurShopDisplay, so that
 * field must be set before a purchase flow starts. Close also closes the luxury toast opened in
 * OnInitialized.
 */
using UnityEngine;

public class POPUP_skillcard_buy : POPUP_Base
{
    /// <summary>
    /// SetEventDesc casts these values to int to index _skillcardGachaDisplayInfoList, so the
    /// numbers must match that list's order.
    /// </summary>
    public enum SkillShopDisplay
    {
        NORMAL_1        = 0,
        NORMAL_5        = 1,
        PREMIUM_1       = 2,
        PREMIUM_5_CONTINUE_1 = 3,
        PREMIUM_5_CONTINUE_2 = 4,
        PREMIUM_5_CONTINUE_3 = 5,
    }

    //////////////////////////////////////////////////////////////////////////
    GUIskill                        _guiSkill = null;
    /// <summary>
    /// Both tabs are created with the popup but bound only in InitComponent; calling SetOn before
    /// then would touch null GameObjects.
    /// </summary>
    Tab                             _tabPremium = new Tab();
    Tab                             _tabNormal = new Tab();

    GameObject                      _goPremium;
    GameObject                      _goNormal;

    //////////////////////////////////////////////////////////////////////////
    // 프리미엄 카드 목록 아이템
    //////////////////////////////////////////////////////////////////////////
    // 단뽑
    UILabel                         _lblPre1;

    // 연뽑
    UILabel                         _lblPre5;
    UILabel                         _lblNormal1;
    UILabel                         _lblNormal5;

    UITexture                       _texPre1;
    UITexture                       _texPre5;

    UITexture                       _texNormal1;
    UITexture                       _texNormal5;

    // 이벤트
    UILabel                         _lblEventTitle;
    UILabel                         _lblEventDesc;
    GameObject                      _goEvent1;
    GameObject                      _goEvent1More;

    // vip 특별 혜택 (스킬뽑기 1회 무료)
    GameObject[] _goPopupBuyProductWithReward = new GameObject[3];
    /// <summary>
    /// Slot i of these three arrays maps to child sub{i+2} under premium/event_label, so slots 0 to
    /// 2 map to sub2 to sub4. The hardcoded 3 in both loops must match these array sizes.
    /// </summary>
    UILabel[] _lblItemNamePopupBuyProductWithReward = new UILabel[3];
    UITexture[] _txtrItemTypePopupBuyProductWithReward = new UITexture[3];
    GameObject _goVipBenefit;
    UITexture _texVipBenefitIcon;


    // 연장 이벤트
    UILabel                         _lblContinue;
    /// <summary>
    /// Shows the countdown text handed to BonusTimeCb, or "00:00:00" when no last ticket purchase
    /// exists.
    /// </summary>
    UILabel                         _lblTimeLimit;

    /// <summary>
    /// The same PopupInfo is kept so that Close can pass it back to ClosePopupEx for the toast
    /// opened in OnInitialized.
    /// </summary>
    private PopupInfo _luxuryToastPopupInfo;
    private GameObject _goLuxuryPopup;

    //////////////////////////////////////////////////////////////////////////
    public bool                     _IsPre = true;

    /// <summary>
    /// Wraps the btn_on and btn_off children of one tab; SetOn shows exactly one of the two.
    /// </summary>
    private class Tab
    {
        public    void                  Init(GameObject go)
        {
            _goOn = util.Find(go, "btn_on");
            _goOff = util.Find(go, "btn_off");
        }
        public  void                  SetOn(bool flag)
        {
            _goOn.SetActive(flag);
            _goOff.SetActive(!flag);
        }

        GameObject                      _goOn;
        GameObject                      _goOff;
    }

    //////////////////////////////////////////////////////////////////////////
    // Component Override
    //////////////////////////////////////////////////////////////////////////
    protected override void         Awake()
    {
        // Set before base.Awake runs so the base already sees the value; this class binds its own
        // widgets later in InitComponent.
        _BindComponent = false;
        base.Awake();
    }



    //////////////////////////////////////////////////////////////////////////
	// Private Method Area
	//////////////////////////////////////////////////////////////////////////
    void                            InitComponent()
    {
        // Every path is relative to this popup's root. Each widget field stays null until this
        // method runs, so Refresh and every handler depend on it having run first.
        _tabPremium.Init(util.Find(this.gameObject, "tab/tab1"));
        _tabNormal.Init(util.Find(this.gameObject, "tab/tab2"));
        _goPremium = util.Find(this.gameObject, "premium");
        _goNormal = util.Find(this.gameObject, "normal");

        //[pre]
        _lblPre1 = util.GetComponent<UILabel>(this.gameObject, "premium/btn_gach1/price/label");
        _lblPre5 = util.GetComponent<UILabel>(this.gameObject, "premium/btn_gach5/price/label");
        _lblNormal1 = util.GetComponent<UILabel>(this.gameObject, "normal/btn_gach1/price/label");
        _lblNormal5 = util.GetComponent<UILabel>(this.gameObject, "normal/btn_gach5/price/label");

        _texPre1 = util.GetComponent<UITexture>(this.gameObject, "premium/btn_gach1/price/ico");
        _texPre5 = util.GetComponent<UITexture>(this.gameObject, "premium/btn_gach5/price/ico");
        _texNormal1 = util.GetComponent<UITexture>(this.gameObject, "normal/btn_gach1/price/ico");
        _texNormal5 = util.GetComponent<UITexture>(this.gameObject, "normal/btn_gach5/price/ico");


        // With i running 0 to 2, this binds sub2, sub3 and sub4. Each row is hidden until
        // ShowBuyProductWithReward turns it on.
        for (int i = 0; i < 3; i++)
        {
            _goPopupBuyProductWithReward[i] = util.Find(this.gameObject, string.Format("premium/event_label/sub{0}", i + 2));
            _lblItemNamePopupBuyProductWithReward[i] = util.GetComponent<UILabel>(this.gameObject, string.Format("premium/event_label/sub{0}/Label", i + 2));
            _txtrItemTypePopupBuyProductWithReward[i] = util.GetComponent<UITexture>(this.gameObject, string.Format("premium/event_label/sub{0}/icon", i + 2));
            _goPopupBuyProductWithReward[i].SetActive(false);
        }
        _lblEventTitle = util.GetComponent<UILabel>(this.gameObject, "premium/event_label/Label");
        _lblEventDesc = util.GetComponent<UILabel>(this.gameObject, "premium/event_label/sub/Label");
        _goEvent1 = util.Find(this.gameObject, "premium/btn_gach5/event/event_1");
        _goEvent1More = util.Find(this.gameObject, "premium/btn_gach5/event/event_continue");

        _goVipBenefit = util.Find(this.gameObject, "premium/vip_benefit");
        _texVipBenefitIcon = util.GetComponent<UITexture>(this.gameObject, "premium/vip_benefit/ico_vip");

        // 연장 이벤트
        _lblContinue = util.GetComponent<UILabel>(this.gameObject, "premium/btn_gach5/event/event_continue/Label");
        _lblTimeLimit = util.GetComponent<UILabel>(this.gameObject, "premium/btn_gach5/event/event_continue/time");

        //////////////////////////////////////////////////////////////////////////
        UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick               = OnButton_btn_close;

        UIEventListener.Get(util.Find(this.gameObject, "premium/btn_gach1")).onClick       = OnButton_btn_pre1;
        UIEventListener.Get(util.Find(this.gameObject, "premium/btn_gach5")).onClick       = OnButton_btn_pre5;
        UIEventListener.Get(util.Find(this.gameObject, "normal/btn_gach1")).onClick        = OnButton_btn_normal1;
        UIEventListener.Get(util.Find(this.gameObject, "normal/btn_gach5")).onClick        = OnButton_btn_normal5;

        UIEventListener.Get(util.Find(this.gameObject, "tab/tab1/btn_off")).onClick        = OnButton_btn_tab_pre;
        UIEventListener.Get(util.Find(this.gameObject, "tab/tab2/btn_off")).onClick        = OnButton_btn_tab_normal;
    }

    //////////////////////////////////////////////////////////////////////////
    // Public Method Area
    //////////////////////////////////////////////////////////////////////////
    public override void OnInitialized()
    {
        base.OnInitialized(); // InitComponent보다 먼저 실행되어야 한다. (_goDim 참조)

        // Every price lookup and purchase goes through this GUIskill, so the popup needs the skill
        // screen as the current root UI.
        _guiSkill = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
        
        InitComponent();

        // The shared display is reset to PREMIUM_1 before Refresh, so each time the popup opens it
        // starts from the single premium draw.
        _guiSkill._RedrawCount = 0;
        _guiSkill._CurShopDisplay = SkillShopDisplay.PREMIUM_1;

        Refresh();

        // The back button is routed to the close handler by method name, so renaming
        // OnButton_btn_close would silently break it.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        _luxuryToastPopupInfo = new PopupInfo();
        _luxuryToastPopupInfo.popupType = PopupManager.POPUPTYPE.LUXURY_TOAST_ON_SCENE;
        // The toast is opened unlocked next to this popup and closed with it in Close.
        _luxuryToastPopupInfo.isLock = false;
        _goLuxuryPopup = PopupManager.ShowPopupEx(_luxuryToastPopupInfo);
    }

    public void                     Close()
    {
        // The toast is closed first, then this popup itself.
        PopupManager.ClosePopupEx(_luxuryToastPopupInfo, _goLuxuryPopup);
        
        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
    }

    public void                     Refresh()
    {
        // pre1
        SHOP_INFO shopInfo = _guiSkill.GetShopInfo(SkillShopDisplay.PREMIUM_1);
        SetInfo(shopInfo, _lblPre1, _texPre1);

        // pre5
        shopInfo = _guiSkill.GetShopInfo(_guiSkill.GetContinuingShopDisplay());
        // The premium-5 price comes from whichever continuing stage GUIskill reports, not from a
        // fixed PREMIUM_5 entry.
        SetInfo(shopInfo, _lblPre5, _texPre5);

        // normal1
        shopInfo = _guiSkill.GetShopInfo(SkillShopDisplay.NORMAL_1);
        SetInfo(shopInfo, _lblNormal1, _texNormal1);

        // normal5
        shopInfo = _guiSkill.GetShopInfo(SkillShopDisplay.NORMAL_5);
        SetInfo(shopInfo, _lblNormal5, _texNormal5);

        // This must follow the SetInfo calls: it may replace the PREMIUM_1 price text with the
        // free-draw text, and a later SetInfo would overwrite that text.
        SetUI_VipBenefit();
        SetTab(_IsPre);

        TimeSetting();
    }

    private void SetInfo(SHOP_INFO shopInfo, UILabel label, UITexture tex)
    {
        // The icon depends only on the currency item type; the info id passed is 0.
        string iconName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)shopInfo.sell_ItemType, 0);

        // "N0" adds group separators and no decimals, so 1500 shows as "1,500" under an en-US
        // culture.
        label.text = shopInfo.sell_value.ToString("N0");
        UtilForNGUI.SetTexture2(tex, iconName);

        // Reward rows are shown only for the premium-5 button, found by comparing label
        // references.
        if (_lblPre5 == label)
        {
            ShowBuyProductWithReward(MissionManager.eBuyProductWithRewardPrefix.SHOP, shopInfo.productID, label.transform);
        }
    }

    private void SetUI_VipBenefit()
    {
        UtilForNGUI.SetTexture2(_texVipBenefitIcon, StringManager.Instance().GetTextureNameVIP(-1));
        //스킬 1회 무료 혜택
        if (util.IsAbleVipEnhanceFreeSkillCard())
        {
            // While the VIP free draw is available, the single premium price is replaced by a text
            // string.
            _lblPre1.text = StringManager.Instance().GetString("s2451");
            _goVipBenefit.SetActive(true); 
        }
        else
        {
            _goVipBenefit.SetActive(false);
        }
    }

    private void ShowBuyProductWithReward(MissionManager.eBuyProductWithRewardPrefix eType, int productID, Transform targetTrn)
    {
        // All three rows are hidden first so rows from an earlier product don't stay visible.
        for (int i = 0; i < 3; i++)
        {
            _goPopupBuyProductWithReward[i].SetActive(false);

        }


        System.Collections.Generic.List<MissionInfo> infoList = GameGlobal.Instance()._missionManager.GetBuyProductWithReward(eType, productID);

        // A null or empty list leaves every row hidden.
        if (infoList == null || infoList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < infoList.Count; i++)
        {
            // Only the first three missions can be shown; any further entries are ignored.
            if (i >= 3)
            {
                break;
            }
            MissionInfo popupInfo = infoList[i];
            long utcTime = TimeManager.ToUTCTime(popupInfo.expired);
            // A mission is skipped once the current UTC time passes its expiry minus 3600. The
            // skipped slot stays hidden and later missions keep their own index, so the visible
            // rows can have gaps.
            if (TimeManager.GetCurrntUTCTime() > utcTime - 3600)
            {
                continue;
            }

            string text = StringManager.Instance().GetItemCountString(popupInfo.reward, false);
            _lblItemNamePopupBuyProductWithReward[i].text = text;

            string type_name = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)popupInfo.reward.reward_ItemType, popupInfo.reward.reward_iteminfoID);
            UtilForNGUI.SetTexture2(_txtrItemTypePopupBuyProductWithReward[i], type_name);

            _goPopupBuyProductWithReward[i].SetActive(true);
        }
    }

    private ITEM_CHARACTER_TICKET GetTicket(int iteminfoID)
    {
        // Returns null, instead of throwing, when the id has no entry in the character-ticket map.
        if (!DataManager.instance._itemCharacterTicketMap.ContainsKey(iteminfoID))
            return null;

        return DataManager.instance._itemCharacterTicketMap[iteminfoID];
    }

    //////////////////////////////////////////////////////////////////////////

    public bool                     ProcessCanDraw(SHOP_INFO shopInfo)
    {
        // The reward count must fit the player's skill-card ticket capacity before any cost is
        // checked.
        if (!((util.CanReceiveItem(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET, shopInfo.rewardItemInfo.reward_iteminfo_value))))
            return false;

        // This condition must match the one in SendBuySkillcard, which turns the same case into a
        // VIP privilege request.
        if (_guiSkill._CurShopDisplay == SkillShopDisplay.PREMIUM_1 && util.IsAbleVipEnhanceFreeSkillCard())
        {
            return true;//기존 재화 확인 부분을 넘긴다
        }

        // A failed wallet check stops the flow before any confirm popup appears; this popup is
        // passed in to the check.
        if (!util.CheckWallet((Define.ITEM_TYPE)shopInfo.sell_ItemType, shopInfo.sell_value, this))
            return false;
        return true;
    }


    //////////////////////////////////////////////////////////////////////////
    // Event of UI Component
    //////////////////////////////////////////////////////////////////////////

    void                        OnButton_btn_close(GameObject go)
    {
        Close();
    }

    void                        ShowBuyOKPopup()
    {
        string itemString = StringManager.Instance().GetString(_guiSkill._requestShopInfo.nameIndex);
        string message = StringManager.Instance().GetString("s_buy_popup");

        // The confirm text is the item name, then a newline, then the generic buy message.
        string desc = string.Format("{0}\n{1}", itemString, message);

        PopupInfo popupInfo = new PopupInfo();
        // The lambda reads _requestShopInfo when OK is pressed, not when the popup is built.
        popupInfo.okAction = () => { CheckMileagePoint(_guiSkill._requestShopInfo); };
        popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
        popupInfo.message = desc;

        PopupManager.ShowPopupEx(popupInfo);
    }

    void                        CheckMileagePoint(SHOP_INFO shopInfo)
    {
        // Zero or negative mileage skips the cap check and buys at once.
        if ( shopInfo.mileage_value <= 0 )
        {
            SendBuySkillcard();
            return;
        }

        // The wallet's mileage plus this purchase is compared with global entry 10. For example,
        // 950 + 100 > 1000 shows a warning; OK still buys, and cancel does nothing.
        if (GameGlobal.Instance().WalletInfo.mileage_value + shopInfo.mileage_value > DataManager.instance._globalDataList[10].value)
        {
            string desc = StringManager.Instance().GetString("OVER_MILEAGE_POINT_WARN");

            PopupManager.ShowPopupEx(new PopupInfo() 
            { 
                okAction = () => 
                { 
                    SendBuySkillcard(); 
                }, 
                popupType = PopupManager.POPUPTYPE.OKCANCEL, 
                message = desc 
            });

            return;
        }

        SendBuySkillcard();
    }


    public void SetTab(bool isPre)
    {
        // Exactly one tab is on and exactly one content root is shown.
        _tabPremium.SetOn(isPre);
        _tabNormal.SetOn(!isPre);
        _goPremium.SetActive(isPre);
        _goNormal.SetActive(!isPre);
    }

    //시간 설정
    public void TimeSetting()
    {
        // The existing Timer is reused, so repeated Refresh calls don't stack components.
        Timer timer = this.gameObject.GetComponent<Timer>();
        if (timer == null)
            timer = this.gameObject.AddComponent<Timer>();
        
        // The first-stage description is the default; BonusTimeCb may replace it on each tick.
        SetEventDesc(SkillShopDisplay.PREMIUM_5_CONTINUE_1);
        int lastBuyTicketIdx = GameGlobal.Instance().GetLastBuyTicketSkillCardIndex();

        // -1 means no last ticket purchase: the first-stage look is shown and no timer starts.
        if (lastBuyTicketIdx == -1)
        {
            _lblTimeLimit.text = "00:00:00";
            _goEvent1More.SetActive(false);
            _goEvent1.SetActive(true);
            return;
        }

        long limitTime = GameGlobal.Instance().userBuyTicketInfo.buylimittime_skill;
        long utc = TimeManager.GetCurrntUTCTime();

        // Remaining time is limit minus now; a limit of 1000 and a now of 400 give 600. The result
        // turns negative once the limit has passed.
        long beforeTime = limitTime - utc;

        timer.SetTimer(beforeTime, BonusTimeCb);
    }

    // 이벤트 뽑기 타입에 따른 AB 설정
    private void SetEventDesc(SkillShopDisplay display)
    {
        // The display value is used directly as a list index, so an out-of-range value would
        // throw.
        SkillCardGachaDisplayInfo e = DataManager.instance._skillcardGachaDisplayInfoList[(int)display];

        _lblEventTitle.text = StringManager.Instance().GetString(e.desc_index1);
        _lblEventDesc.text = StringManager.Instance().GetString(e.desc_index2);
    }


    private void BonusTimeCb(string text)
    {
        // "00:00:00" marks the end of the continuation window, and the first-stage event look
        // returns.
        if (text == "00:00:00")
        {
            SetEventDesc(SkillShopDisplay.PREMIUM_5_CONTINUE_1);
            _goEvent1More.SetActive(false);
            _goEvent1.SetActive(true);

            return;
        }

        _goEvent1More.SetActive(true);
        _goEvent1.SetActive(false);

        SkillShopDisplay nextDisplay = _guiSkill.GetContinuingShopDisplay();
        SetEventDesc(nextDisplay);

        // 차수가 뛰었을 때 픽업 캐릭 정보가 달라져서 표시에 문제가 있으므로
        SHOP_INFO shopInfo = _guiSkill.GetShopInfo(_guiSkill.GetContinuingShopDisplay());
        // Only the label text is updated here; the price icon and the reward rows keep their
        // earlier state.
        _lblPre5.text = shopInfo.sell_value.ToString("N0");

        _lblTimeLimit.text = text;
        // times starts at 2 and becomes 3 only for CONTINUE_3; CONTINUE_2 and any other stage show
        // 2.
        int times = 2;
        if (nextDisplay == SkillShopDisplay.PREMIUM_5_CONTINUE_2)
            times = 2;
        else if(nextDisplay == SkillShopDisplay.PREMIUM_5_CONTINUE_3)
            times = 3;

        _lblContinue.text = StringManager.Instance().GetSpecialString("CHARACTER_GACHA_CONTINUOUS", times);
    }

    private void                    SendBuySkillcard()
    {
        // The VIP free single draw goes as a privilege request instead of a paid purchase.
        if (_guiSkill._CurShopDisplay == SkillShopDisplay.PREMIUM_1 && util.IsAbleVipEnhanceFreeSkillCard())
        {
            NetworkProcess.Instance().Send_CG_USE_VIP_PRIVILEGE(Define.VIP_PRIVILEGE_TYPE.VIP_PRIVILEGE_SKILLCARD_TICKET);
        }
        else
        {
            _guiSkill.SendBuySkillcard();
        }
    }

    void                            OnButton_btn_pre1(GameObject go)
    {
		// Each buy handler writes the shared display and request info before validating, so both
		// values stay set even when ProcessCanDraw fails.
		_guiSkill._CurShopDisplay = SkillShopDisplay.PREMIUM_1;
		_guiSkill._requestShopInfo = _guiSkill.GetShopInfo(_guiSkill._CurShopDisplay);
        if (ProcessCanDraw(_guiSkill._requestShopInfo))
        {
            //단뽑 구매 팝업 띄우기 
            ShowBuyOKPopup();
        }
    }

    void                            OnButton_btn_pre5(GameObject go)
    {
        // The premium-5 button buys at whichever continuing stage is current.
        _guiSkill._CurShopDisplay = _guiSkill.GetContinuingShopDisplay();
		_guiSkill._requestShopInfo = _guiSkill.GetShopInfo(_guiSkill._CurShopDisplay);
        if (ProcessCanDraw(_guiSkill._requestShopInfo))
        {
            //연뽑 구매 팝업 띄우기
            ShowBuyOKPopup();
        }
    }

    void                            OnButton_btn_normal1(GameObject go)
    {
		_guiSkill._CurShopDisplay = SkillShopDisplay.NORMAL_1;
		_guiSkill._requestShopInfo = _guiSkill.GetShopInfo(_guiSkill._CurShopDisplay);
        if (ProcessCanDraw(_guiSkill._requestShopInfo))
        {
            //잡지 단뽑 구매 팝업 띄우기
            ShowBuyOKPopup();
        }
    }

    void                            OnButton_btn_normal5(GameObject go)
    {
		_guiSkill._CurShopDisplay = SkillShopDisplay.NORMAL_5;
		_guiSkill._requestShopInfo = _guiSkill.GetShopInfo(_guiSkill._CurShopDisplay);
        if (ProcessCanDraw(_guiSkill._requestShopInfo))
        {
            //잡지 연뽑 구매 팝업 띄우기
            ShowBuyOKPopup();
        }
    }

    void                            OnButton_btn_tab_pre(GameObject go)
    {
        // Tab handlers only flip _IsPre and visibility; prices are not refreshed.
        _IsPre = true;
        SetTab(_IsPre);
    }

    void                            OnButton_btn_tab_normal(GameObject go)
    {
        _IsPre = false;
        SetTab(_IsPre);
    }
}
