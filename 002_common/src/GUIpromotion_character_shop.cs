/*
 * Runs the promotion character shop screen. It shows the selected promotion's caption, grade
 * stars, large character image, background and buy or rebuy price, and it drives the store
 * purchase. A separate scroll view object is instantiated on the first enable and receives this
 * screen through Init; the public setters are how the screen is updated from outside. A purchase
 * registers a billing state callback, reloads web data, rebuilds the billing info, checks that its
 * SKU still exists and calls BuyItem. Meanwhile _inputBlockState ignores further taps until the
 * callback reports a result.
 */
using UnityEngine;
using System.Collections;
using Welmeza;

public class GUIpromotion_character_shop : UIRootEx {

    /// <summary>
    /// Ensures InitComponent and the scroll view instance are created only on the first OnEnable.
    /// </summary>
    private bool _initialized = false;
    private string _scrollview_prefab_name = "Prefab/COMMON_PROMOTION_CHARACTER_SCROLL_ROOT";

    private GUIPromotionCharacterScrollView scrollView;
    private PromotionAnimationController aniController;

    private UILabel _lblPrice;
    private UILabel _lblRemainTime;
    private UILabel _lblComment;

    private UISprite _spCharacterName;
    private UISprite _spMinGrade;
    private UISprite _spMaxGrade;
    private UISprite _spHyphen;

    private SpriteRenderer _current_bg;
    private SpriteRenderer _next_bg;

    private GameObject _goBtnBuy;
    private GameObject _goBtnReBuy;

    private GameObject _char_pivot;
    /// <summary>
    /// Item id of the character currently shown under the pivot; -1 until the first image is
    /// created.
    /// </summary>
    private int char_Id = -1;

    /// <summary>
    /// Set when a purchase starts and cleared only in OnJoyBillingStateChanged, on failure or
    /// success. While it is set, buy taps are ignored.
    /// </summary>
    private bool _inputBlockState = false;

    /// <summary>
    /// Names of the sprites loaded into each background renderer, used to skip loading the same
    /// sprite again.
    /// </summary>
    private string _current_bg_name = null;
    private string _next_bg_name = null;

    /// <summary>
    /// Running expiry coroutine. It is kept so that a repeated expiry restarts it instead of
    /// stacking popups.
    /// </summary>
    private Coroutine _coWaitAndClose = null;

    PromotionCharacterInfo _info;
    /// <summary>
    /// Unit whose state decides between buy and rebuy pricing and SKU. RefreshBuyButton sets it.
    /// </summary>
    ITEM_promotion_character_unit _selected_item;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (_initialized == false)
        {
            InitComponent();
            _initialized = true;
        }

        // The scroll view is instantiated without a parent, so it does not toggle with this
        // screen. It has to be shown here and hidden in Close.
        scrollView.SetActive(true);

        aniController.PlayStartAnimation();

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0.0f);
    }

    private void InitComponent()
    {
        aniController = GetComponent<PromotionAnimationController>();
        GameObject prefab = ResourceManager.Load<GameObject>(_scrollview_prefab_name);
        // The root-level scroll view is given the camera for this screen's layer and the two
        // viewport marker objects before Init runs.
        scrollView = GameObject.Instantiate(prefab).GetComponent<GUIPromotionCharacterScrollView>();
        scrollView.sourceCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        scrollView.viewport_TopPostion = util.Find(gameObject, "AnchorBottom/select_character/viewport_top");
        scrollView.viewport_BottomPostion = util.Find(gameObject, "AnchorBottom/select_character/viewport_bottom");
        scrollView.Init(this);

        _lblPrice = util.Find(gameObject, "AnchorBottom/btn_buy_group/Label_Price").GetComponent<UILabel>();
        _lblRemainTime = util.Find(gameObject, "AnchorBottom/btn_buy_group/Label_RemainTime").GetComponent<UILabel>();
        _lblComment = util.Find(gameObject, "AnchorBottom/char_name/Label").GetComponent<UILabel>();

        _spCharacterName = util.Find(gameObject, "AnchorBottom/char_name/SpriteName/SpriteName").GetComponent<UISprite>();
        _spMinGrade = util.Find(gameObject, "AnchorBottom/char_name/SpriteGradeLow").GetComponent<UISprite>();
        _spMaxGrade = util.Find(gameObject, "AnchorBottom/char_name/SpriteGradeHigh").GetComponent<UISprite>();
        _spHyphen = util.Find(gameObject, "AnchorBottom/char_name/Sprite").GetComponent<UISprite>();

        _current_bg = util.Find(gameObject, "Anchor/Img_scene_bg").GetComponent<SpriteRenderer>();
        _next_bg = util.Find(gameObject, "Anchor/Img_scene_bg_2").GetComponent<SpriteRenderer>();

        _char_pivot = util.Find(gameObject, "AnchorBottom/char_pivot/pivot");

        var BackBtn = util.Find(gameObject, "AnchorTop/title_title/btn_back");
        var LeftArrowBtn = util.Find(gameObject, "AnchorBottom/select_character/arrow_L");
        var RightArrowBtn = util.Find(gameObject, "AnchorBottom/select_character/arrow_R");
        _goBtnBuy = util.Find(gameObject, "AnchorBottom/btn_buy_group/first_buy_btn");
        _goBtnReBuy = util.Find(gameObject, "AnchorBottom/btn_buy_group/re_buy_btn");

        UIEventListener.Get(BackBtn).onClick = OnButton_btn_back;
        UIEventListener.Get(LeftArrowBtn).onClick = OnButton_btn_left_arrow;
        UIEventListener.Get(RightArrowBtn).onClick = OnButton_btn_right_arrow;

        UIEventListener.Get(_goBtnBuy).onClick = OnButton_btn_buy;
        UIEventListener.Get(_goBtnReBuy).onClick = OnButton_btn_rebuy;
    }

    /// <summary>
    /// Applies one promotion. It stores the info, chooses the buy or rebuy button and price from
    /// the unit's state, and sets the caption, name sprite and grade stars. The large character is
    /// replaced only if the item id changed.
    /// </summary>
    public void SetPromotionInfo(PromotionCharacterInfo info, ITEM_promotion_character_unit unit)
    {
        _info = info;
        RefreshBuyButton(unit);

        _lblComment.text = StringManager.Instance().GetString(_info.string_index2);

        _spCharacterName.spriteName = _info.character_img_name;
        _spCharacterName.MakePixelPerfect();
        SetGrade(_info.grade_info);
        SetCharacterImage(_info.iteminfo_id);
    }

    /// <summary>
    /// Re-applies the button for the stored unit, for example after SetBuyItemState has changed its
    /// state.
    /// </summary>
    public void RefreshBuyButton()
    {
        RefreshBuyButton(_selected_item);
    }

    private void RefreshBuyButton(ITEM_promotion_character_unit unit)
    {
        _selected_item = unit;
        // States other than BUY and REBUY leave the buttons and the price label unchanged.
        switch (_selected_item.State)
        {
            case ITEM_promotion_character_unit.STATE.BUY:
                _lblPrice.text = DataManager.instance.GetPriceTierString(_info.display_price);
                _goBtnBuy.SetActive(true);
                _goBtnReBuy.SetActive(false);
                break;
            case ITEM_promotion_character_unit.STATE.REBUY:
                _lblPrice.text = DataManager.instance.GetPriceTierString(_info.re_display_price);
                _goBtnBuy.SetActive(false);
                _goBtnReBuy.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Changes only the stored unit's state. The buttons change once RefreshBuyButton runs.
    /// </summary>
    public void SetBuyItemState(ITEM_promotion_character_unit.STATE state)
    {
        if(_selected_item != null)
        {
            _selected_item.State = state;
        }
    }

    /// <summary>
    /// A range such as "3_5" shows img_star_03, a hyphen and img_star_05. A single value such as
    /// "4" shows only img_star_04. Only the first two parts of a range are used.
    /// </summary>
    private void SetGrade(string grade_info)
    {
        if (grade_info.Contains("_"))
        {
            string[] grade_str_ary = grade_info.Split('_');

            _spHyphen.gameObject.SetActive(true);
            _spMaxGrade.gameObject.SetActive(true);
            _spMinGrade.gameObject.SetActive(true);

            _spMinGrade.spriteName = string.Format("img_star_0{0}", grade_str_ary[0]);
            _spMaxGrade.spriteName = string.Format("img_star_0{0}", grade_str_ary[1]);
            _spMinGrade.MakePixelPerfect();
            _spMaxGrade.MakePixelPerfect();
        }
        else
        {
            _spHyphen.gameObject.SetActive(false);
            _spMaxGrade.gameObject.SetActive(false);
            _spMinGrade.gameObject.SetActive(true);

            _spMinGrade.spriteName = string.Format("img_star_0{0}", grade_info);
            _spMinGrade.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Plays the select animation and preloads the next background. The visible background changes
    /// only when ChangeBackground is called.
    /// </summary>
    public void PlaySelectAnimation(string name)
    {
        aniController.PlaySelectAnimation();
        SetNextBackground(name);
    }

    public void SetPromotionRemainTime(string remainTime)
    {
        _lblRemainTime.text = remainTime;
    }

    /// <summary>
    /// Creates the large character under the pivot if none exists, and replaces it only when the id
    /// differs, so selecting the same character again keeps the existing instance. Destroy takes
    /// effect at the end of the frame, so the old and new instances exist side by side under the
    /// pivot until then.
    /// </summary>
    private void SetCharacterImage(int charId)
    {
        GUICharacterLargePrefab largePrefab = _char_pivot.GetComponentInChildren<GUICharacterLargePrefab>();
        if (largePrefab == null)
        {
            char_Id = charId;
            GUICharacterLargePrefab.Create(char_Id, _char_pivot.transform);
        }
        else if (char_Id != charId)
        {
            char_Id = charId;
            Destroy(largePrefab.gameObject);
            GUICharacterLargePrefab.Create(char_Id, _char_pivot.transform);
        }
    }

    /// <summary>
    /// Makes the sprite preloaded by SetNextBackground the current background.
    /// </summary>
    public void ChangeBackground()
    {
        SetCurrentBackground(_next_bg_name);
    }

    /// <summary>
    /// Skips loading when the name matches the last one. A missing sprite falls back to common_bg,
    /// but the requested name is still recorded.
    /// </summary>
    public void SetCurrentBackground(string name)
    {
        if (string.IsNullOrEmpty(_current_bg_name) == false && _current_bg_name.Equals(name))
        {
            return;
        }

        _current_bg_name = name;
        string path = "Sprite/ppl_background/" + name;
        _current_bg.sprite = ResourceManager.Load<Sprite>(path);
        if (_current_bg.sprite == null)
        {
            _current_bg.sprite = ResourceManager.Load<Sprite>("Sprite/ppl_background/common_bg");
        }
    }

    /// <summary>
    /// Uses the same caching and fallback as SetCurrentBackground, but for the second renderer.
    /// </summary>
    public void SetNextBackground(string name)
    {
        if (string.IsNullOrEmpty(_next_bg_name) == false && _next_bg_name.Equals(name))
        {
            return;
        }

        _next_bg_name = name;
        string path = "Sprite/ppl_background/" + name;
        _next_bg.sprite = ResourceManager.Load<Sprite>(path);
        if (_next_bg.sprite == null)
        {
            _next_bg.sprite = ResourceManager.Load<Sprite>("Sprite/ppl_background/common_bg");
        }
    }

    /// <summary>
    /// Restarts the expiry wait so that only one popup chain is ever pending.
    /// </summary>
    public void OnTimeExpired(PromotionCharacterInfo info)
    {
        if (_coWaitAndClose != null)
        {
            StopCoroutine(_coWaitAndClose);
        }
        _coWaitAndClose = StartCoroutine(CoWaitAndClose());
    }

    /// <summary>
    /// Waits frame by frame while the inventory reports a promotion purchase in progress. Then it
    /// shows an OK popup whose action closes the shop.
    /// </summary>
    IEnumerator CoWaitAndClose()
    {
        while(GameGlobal.Instance().Inventory._IsPromotionCharacterBuyState == true)
        {
            yield return null;
        }

        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.OK;
        popupInfo.message = StringManager.Instance().GetString("PROMOTION_CHARACTER_PRODUCT_EXPIRED");
        popupInfo.okAction = () =>
        {
            // The popup can outlive this screen. Unity's overloaded null check is true for a
            // destroyed component, and in that case Close is skipped.
            if(this == null || gameObject == null)
            {
                return;
            }
            Close();
        };
        PopupManager.ShowPopupEx(popupInfo);
    }

    /// <summary>
    /// Checks the SKU against every store id, first-buy and rebuy, of every promotion in the loaded
    /// list, so an id from any market passes.
    /// </summary>
    bool HasSku(string sku)
    {
        for (int i = 0; i < WebDataManager.instance._lstPromotionCharacterInfo.Count; i++)
        {
            PromotionCharacterInfo info = WebDataManager.instance._lstPromotionCharacterInfo[i];
            if (info.product_id_google == sku)
            {
                return true;
            }

            if (info.re_product_id_google == sku)
            {
                return true;
            }

            if (info.product_id_apple == sku)
            {
                return true;
            }

            if (info.re_product_id_apple == sku)
            {
                return true;
            }

            if (info.product_id_one_market == sku)
            {
                return true;
            }

            if (info.re_product_id_one_market == sku)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Chooses the store id for the unit's state and the build's market. Apple and OneStore have
    /// their own ids; the other listed markets use the Google id. Any other state or market yields
    /// null.
    /// </summary>
    string GetSku()
    {
        if (_selected_item != null && _selected_item.State == ITEM_promotion_character_unit.STATE.BUY)
        {
            switch (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET)
            {
                case (DradevoSettings.Market.AppleAppstore):
                    return _info.product_id_apple;
                case (DradevoSettings.Market.GoogleAndroid):
                    return _info.product_id_google;
                case (DradevoSettings.Market.OneStore):
                    return _info.product_id_one_market;
                case (DradevoSettings.Market.AmazonAppstore):
                    return _info.product_id_google;
                case (DradevoSettings.Market.SamsungApps):
                    return _info.product_id_google;
                case (DradevoSettings.Market.Tstore):
                    return _info.product_id_google;
                case (DradevoSettings.Market.QihooMarket):
                    return _info.product_id_google;
            }
        }
        else if (_selected_item != null && _selected_item.State == ITEM_promotion_character_unit.STATE.REBUY)
        {
            switch (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET)
            {
                case (DradevoSettings.Market.AppleAppstore):
                    return _info.re_product_id_apple;
                case (DradevoSettings.Market.GoogleAndroid):
                    return _info.re_product_id_google;
                case (DradevoSettings.Market.OneStore):
                    return _info.re_product_id_one_market;
                case (DradevoSettings.Market.AmazonAppstore):
                    return _info.re_product_id_google;
                case (DradevoSettings.Market.SamsungApps):
                    return _info.re_product_id_google;
                case (DradevoSettings.Market.Tstore):
                    return _info.re_product_id_google;
                case (DradevoSettings.Market.QihooMarket):
                    return _info.re_product_id_google;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds the billing request for the selected unit, pricing MyCard points from the buy or
    /// rebuy price tier. It returns null when the SKU is not in the freshly loaded promotion list.
    /// </summary>
    DradevoBillingController.BillingItemInfo GetBillingItemInfo()
    {
        DradevoBillingController.BillingItemInfo itemInfo = new DradevoBillingController.BillingItemInfo();
        itemInfo.itemName = StringManager.Instance().GetString("MyCardPromotionCharacterItemName");

        if (_selected_item != null && _selected_item.State == ITEM_promotion_character_unit.STATE.BUY)
        {
            itemInfo.myCardPoint = DataManager.instance.GetPriceTier_MyCardPoint(_info.display_price);
        }
        else if (_selected_item != null && _selected_item.State == ITEM_promotion_character_unit.STATE.REBUY)
        {
            itemInfo.myCardPoint = DataManager.instance.GetPriceTier_MyCardPoint(_info.re_display_price);
        }

        // In the editor, the Google first-buy id is used whatever the market or unit state.
        if (Application.isEditor)
        {
            itemInfo.sku = _info.product_id_google;
            if (HasSku(itemInfo.sku) == false)
            {
                return null;
            }
            return itemInfo;
        }

        itemInfo.sku = GetSku();
        if (HasSku(itemInfo.sku) == false)
        {
            return null;
        }
        return itemInfo;
    }

    /// <summary>
    /// Billing callback registered by the buy buttons. On a failure, the button that matches the
    /// unit's state is shown again and input is unblocked; success only unblocks input.
    /// </summary>
    private void OnJoyBillingStateChanged(DradevoBillingController.STATE state)
    {
        if (state == DradevoBillingController.STATE.FAIL_ERROR_DRADEVO ||
            state == DradevoBillingController.STATE.FAIL_EXCEPTION)
        {
            _goBtnBuy.SetActive(_selected_item.State == ITEM_promotion_character_unit.STATE.BUY);
            _goBtnReBuy.SetActive(_selected_item.State == ITEM_promotion_character_unit.STATE.REBUY);
            _inputBlockState = false;
        }
        else if (state == DradevoBillingController.STATE.FAIL_ERROR_DRADEVO)
        {
            _inputBlockState = true;
        }
        else if (state == DradevoBillingController.STATE.SUCCESS)
        {
            _inputBlockState = false;
        }
    }

    private void ReloadWebDataAndStartBilling()
    {
        if (_inputBlockState == true)
        {
            return;
        }
        // The block is set before the asynchronous reload, so a second tap during loading is
        // ignored.
        _inputBlockState = true;

        WebDataManager.instance.Load(()=> {
            // The reload callback can arrive after this screen has been destroyed. The Unity null
            // check stops the callback at that point.
            if (this == null || gameObject == null)
            {
                return;
            }

            DradevoBillingController.BillingItemInfo itemInfo = GetBillingItemInfo();
            // No valid SKU after the reload: the lobby is refreshed, an error popup is shown, and
            // its OK clears the billing callback.
            if (itemInfo == null)
            {
                GUIlobby guiLobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
                if (guiLobby != null)
                {
                    guiLobby.Refresh();
                }

                PopupInfo popupInfo = new PopupInfo();
                popupInfo.popupType = PopupManager.POPUPTYPE.OK;
                popupInfo.message = StringManager.Instance().GetString("ERROR_INVALID_PROMOTION_CHARACTER");
                popupInfo.okAction = () => {
                    DradevoBillingController.instance.SetStateChageCb(null, DradevoBillingController.IDX_STATE.BUY);
                };
                PopupManager.ShowPopupEx(popupInfo);
                return;
            }
            DradevoBillingController.instance.BuyItem(itemInfo.sku, itemInfo.myCardPoint, itemInfo.itemName);
        }, true);
    }

    private void OnButton_btn_buy(GameObject go)
    {
        // The callback is registered before the block test, so it is in place for any purchase
        // that ReloadWebDataAndStartBilling starts.
        DradevoBillingController.instance.SetStateChageCb(OnJoyBillingStateChanged, DradevoBillingController.IDX_STATE.BUY);
        if (_inputBlockState == true)
        {
            return;
        }
        ReloadWebDataAndStartBilling();
    }

    private void OnButton_btn_rebuy(GameObject go)
    {
        // Identical to the buy handler. The SKU and price used depend on the unit's state, not on
        // which button was pressed.
        DradevoBillingController.instance.SetStateChageCb(OnJoyBillingStateChanged, DradevoBillingController.IDX_STATE.BUY);
        if (_inputBlockState == true)
        {
            return;
        }
        ReloadWebDataAndStartBilling();
    }

    private void OnButton_btn_left_arrow(GameObject btn_obj)
    {
        scrollView.OnPressLeftDragCamera();
    }

    private void OnButton_btn_right_arrow(GameObject btn_obj)
    {
        scrollView.OnPressRightDragCamera();
    }

    private void OnButton_btn_back(GameObject btn_obj)
    {
        Close();
    }

    /// <summary>
    /// If the scroll view reports a rebuy state, leaving needs confirmation through an OK/Cancel
    /// popup. On either path, the billing callback is set to null before the scene changes, and the
    /// scroll view is hidden afterwards.
    /// </summary>
    public void Close()
    {
        if (scrollView.CheckReBuyState() == true)
        {
            var popupInfo = new PopupInfo();
            popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
            popupInfo.message = StringManager.Instance().GetSpecialString("PROMOTION_CHARACTER_REBUY_CLOSE_CONFIRM");
            popupInfo.okAction = () =>
            {
                DradevoBillingController.instance.SetStateChageCb(null, DradevoBillingController.IDX_STATE.BUY);
                GameGlobal.Instance().PrevScene();
                scrollView.SetActive(false);
            };
            PopupManager.Instance.ShowPopup(popupInfo);
        }
        else
        {
            DradevoBillingController.instance.SetStateChageCb(null, DradevoBillingController.IDX_STATE.BUY);
            GameGlobal.Instance().PrevScene();
            scrollView.SetActive(false);
        }
    }
}
