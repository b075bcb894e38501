/*
 * Drives the result screen shown after a skill-card gacha draw. It pairs this NGUI popup with a
 * separately loaded DirectGachaSkillCard object that plays the card reveal. OnInitialized reads
 * the ARG, then InitComponent caches widgets, shuffles the drawn cards, fills the result grid,
 * wires the buttons and sets the reveal camera's depth just below this popup's camera.
 * PopSkillCard, ShowButtonConfirm, ShowTitle and ShowResultPopup are public, and the reveal object
 * is given this popup as Popup_owner. PopSkillCard consumes the shared card list. Confirm then
 * prepares the next card, opens the grid summary or closes, and closing forwards any mail packet
 * before OnDisable destroys the reveal object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Date : 2017-05-31
/// Name : 스킬카드 뽑기 팝업(일반뽑기, 레어뽑기)
/// 가챠로 카드를 뽑은 후 결과 팝업
/// </summary>
public class POPUP_skillcard_gacha_result_ui : POPUP_Base
{
    /// <summary>
    /// Argument read from _PopupInfo.arg. _LstSkillCard is consumed in place by PopSkillCard, so it
    /// is empty once every card has been taken. A null _gachaInfo hides both mileage displays, and
    /// a _productID of -1 selects the tutorial flow.
    /// </summary>
    public class ARG
    {
        public bool _OneMore;
        public GACHA_MALL_INFO _gachaInfo;
        public List<SkillCard> _LstSkillCard;
        public int _productID; // 데일리 튜토리얼 전용 ID
        /// <summary>
        /// When set, handed to the mailbox popup on exit and then cleared.
        /// </summary>
        public P_GC_RECEIVE_MAIL_SKILLCARD _packet;
    }

    private ARG _arg;

    /// <summary>
    /// Incremented by PopSkillCard and compared with _max_choose_count to stop the all-view button
    /// once every card is taken.
    /// </summary>
    private int _choose_count;                  // 현재 선택한 카드 개수
    /// <summary>
    /// Set only when more than one card was drawn. It stays 0 for a single-card draw, which leaves
    /// the result grid empty and makes confirm close the popup instead of opening the summary.
    /// </summary>
    private int _max_choose_count;              // 최대 선택할수 있는 카드 개수

    private UILabel _select_comment;
    private UILabel _label_onemore_price;
    private UILabel _label_choose_count;
    private UILabel _label_luxury_point_price;
    private UILabel _label_once_luxury_point;

    private UILabel _label_once_increase_luxury_point; 
    private UILabel _label_all_view_increase_luxury_point; 


    private UITexture _tex_onemore_price_icon;
    
    private GameObject _luxury_point;   
    private GameObject _result_luxury_point;   
    
    private GameObject _result_popup;
    private GameObject _once_increase_luxury_point; 
    private GameObject _all_view_increase_luxury_point; 

    private GameObject _btn_one_more;
    private GameObject _btn_confirm;
    private GameObject _btn_all_view;
    private GameObject _btn_exit;
    private GameObject _btn_tutorial;
    private UIGrid _result_grid;

    private DirectGachaSkillCard _gacha_skillcard;

    /// <summary>
    /// One wrapper per child already placed under the result grid. SetResultInfo indexes this list
    /// by card count, so the grid needs at least as many children as cards drawn.
    /// </summary>
    List<SkillCardItem> _infoList = new List<SkillCardItem>();



    /// <summary>
    /// Wraps one result-grid slot. It initializes the slot's PrefabInstance, attaches a card view
    /// to the instantiated content with that component disabled, and hides the slot until
    /// SetResultInfo shows it.
    /// </summary>
    private class SkillCardItem
    {
        private GameObject _self;
        private PrefabInstance _prefab_instance;
        private ITEM_skillcard_large_list _itemSkillLargeList;

        public SkillCardItem(GameObject self)
        {
            _self = self;
            _prefab_instance = self.GetComponent<PrefabInstance>();
            _prefab_instance.Initialize();

            _itemSkillLargeList = util.GetOrAddComponent<ITEM_skillcard_large_list>(_prefab_instance.Instance);
            _itemSkillLargeList.enabled = false;
            
            self.SetActive(false);
        }

        public void SetInfo(SkillCard card)
        {
            _itemSkillLargeList.Initialize(card);
        }

        public void Show(bool flag)
        {
            _self.SetActive(flag);
        }
    }



    #region VirtualMethod

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        // The cast expects the popup to have been opened with an ARG; an argument of another type
        // throws InvalidCastException here.
        _arg = (ARG)_PopupInfo.arg;
        _choose_count = 0;
        InitComponent();
    }

    #endregion


    #region Init

    // Use this for initialization
    private void InitComponent()
    {
        _select_comment = util.Find(gameObject, "label_select").GetComponent<UILabel>();

        _result_popup                          = util.Find(gameObject, "result_popup");                           
        _luxury_point                          = util.Find(gameObject, "Anchor_Bottom/btn/btn_confirm/mileage");
        _result_luxury_point                   = util.Find(gameObject, "result_popup/popup/upgrade");
        _once_increase_luxury_point            = util.Find(gameObject, "Anchor_Bottom/btn/btn_confirm/mileage/increase_luxury_point");
        _all_view_increase_luxury_point        = util.Find(gameObject, "result_popup/popup/upgrade/increase_luxury_point");
        _label_once_luxury_point               = util.Find(gameObject, "Anchor_Bottom/btn/btn_confirm/mileage/lblPrice").GetComponent<UILabel>();
        _label_luxury_point_price              = util.Find(gameObject, "result_popup/popup/upgrade/lblPrice").GetComponent<UILabel>();
        _label_onemore_price                   = util.Find(gameObject, "Anchor_Bottom/btn/btn_one_more/upgrade/lblPrice").GetComponent<UILabel>();
        _label_choose_count                    = util.Find(gameObject, "Anchor_Bottom/btn/btn_all_view/lblPrice").GetComponent<UILabel>(); 
        _label_once_increase_luxury_point      = util.Find(gameObject, "Anchor_Bottom/btn/btn_confirm/mileage/increase_luxury_point/label_point").GetComponent<UILabel>();
        _label_all_view_increase_luxury_point  = util.Find(gameObject, "result_popup/popup/upgrade/increase_luxury_point/label_point").GetComponent<UILabel>();
        _tex_onemore_price_icon                = util.Find(gameObject, "Anchor_Bottom/btn/btn_one_more/upgrade/ico_flour").GetComponent<UITexture>();
             
        _btn_confirm            = util.Find(gameObject, "Anchor_Bottom/btn/btn_confirm");
        _btn_one_more           = util.Find(gameObject, "Anchor_Bottom/btn/btn_one_more");
        _btn_all_view           = util.Find(gameObject, "Anchor_Bottom/btn/btn_all_view");
        _btn_exit               = util.Find(gameObject, "Anchor_Bottom/btn/btn_exit");
        _btn_tutorial           = util.Find(gameObject, "Anchor/pivot/tutorial_skillcard_back");
        _result_grid            = util.Find(gameObject, "result_popup/popup/Grid").GetComponent<UIGrid>();

        // A _productID of -1 shows the tutorial back button and is also passed to the reveal
        // object's Show call.
        bool isTutorial = _arg._productID == -1;
        _btn_tutorial.SetActive(isTutorial);

        // Both mileage displays, on the confirm button and in the summary popup, appear only when
        // gacha mall info was supplied.
        bool enableLuxuryPoint = _arg._gachaInfo != null;
        _luxury_point.SetActive(enableLuxuryPoint);
        _result_luxury_point.SetActive(enableLuxuryPoint);


        // Shuffled before the grid is filled and before any card is popped. The grid order and the
        // reveal order are therefore the same shuffled order.
        if (1 < _arg._LstSkillCard.Count)      
        {     
            _arg._LstSkillCard.Shuffle();
        }    

        // Every child of the grid becomes a hidden slot; SetResultInfo later shows only the first
        // _max_choose_count of them.
        _infoList.Clear();
        GameObject grid = util.Find(gameObject, "result_popup/popup/Grid");      
        for (int iter = 0; iter < grid.transform.childCount; ++iter)
        {            
            SkillCardItem item = new SkillCardItem(grid.transform.GetChild(iter).gameObject);
            _infoList.Add(item);
        }      

        UIEventListener.Get(_btn_all_view).onClick  = OnButtonAllView;
        UIEventListener.Get(_btn_confirm).onClick   = OnButtonConfirm;
        UIEventListener.Get(_btn_one_more).onClick  = OnButtonOneMore;
        UIEventListener.Get(_btn_exit).onClick      = OnButtonExit;
        UIEventListener.Get(_btn_tutorial).onClick += OnButtonTutorial;



        // Reuses the existing DirectGachaSkillCard instance when there is one, otherwise
        // instantiates it from the prefab. In either case OnDisable destroys it when this popup is
        // disabled.
        if (DirectGachaSkillCard.instance == null)
        {
            GameObject resource = ResourceManager.Load<GameObject>("Prefab/SKILLCARD_GACHA_NEW");

            if (resource)
            {
                _gacha_skillcard = GameObject.Instantiate(resource).GetComponent<DirectGachaSkillCard>();
            }
        }
        else
        {
            _gacha_skillcard = DirectGachaSkillCard.instance;
        }

        // Unity renders lower-depth cameras first. Setting the reveal camera one below this
        // layer's popup camera draws the cards behind the popup's buttons and labels.
        GUIManager.PopupInfo popupInfo = GUIManager.Instance.GetPopupInfo(gameObject.layer);
        _gacha_skillcard._cam.depth = popupInfo._Camera.depth - 1;
        _gacha_skillcard.Show(true, isTutorial);
        _gacha_skillcard.Popup_owner = this;









        // Starts in the reveal state, with the summary hidden and the selection title shown.
        // SetInfo then hides every bottom button except all-view for multi-card draws.
        _result_popup.SetActive(false);
        ShowTitle(true);

        SetInfo();
    }

    void SetInfo()
    {
        _btn_all_view.SetActive(false);
        ShowButtonConfirm(false);
        _btn_one_more.SetActive(false);
        _btn_exit.SetActive(false);


        // A single-card draw skips this block, so no count label or all-view button appears and
        // _max_choose_count stays 0.
        if (null != _arg._LstSkillCard && 1 < _arg._LstSkillCard.Count)
        {       
            _choose_count       = 0;
            _max_choose_count   = _arg._LstSkillCard.Count;

            _btn_all_view.SetActive(true);        

            SetChooseCountLalbel(_choose_count);
        }

        SetResultInfo();
    }

    void SetResultInfo()
    {     
        // Fills and shows one slot per drawn card from the list as it stands now, before
        // PopSkillCard removes anything.
        for (int iter = 0; iter < _max_choose_count; ++iter)
        {        
            _infoList[iter].SetInfo(_arg._LstSkillCard[iter]);        
            _infoList[iter].Show(true);
        }

        // More than five cards are split over two rows by halving and rounding up. For example, 7
        // cards give 7/2 + 7%2 = 3 + 1 = 4 per line (rows of 4 and 3), and 10 give 5. Five or
        // fewer stay on one line of up to 5.
        if (5 < _max_choose_count)
        {
            int count = (_max_choose_count / 2) + _max_choose_count % 2;
            _result_grid.maxPerLine = count;        
        }        
        else
        {
            _result_grid.maxPerLine = 5;
        }
        _result_grid.Reposition();
    }

    /// <summary>
    /// Shows the one-more button only when ARG allows it, then prices the next purchase. Today's
    /// discount flag picks discountPrice or priceItemValue, and the player's purchase count so far
    /// indexes that array, so the shown price follows the purchase tier. _gachaInfo must be set
    /// whenever _OneMore is true.
    /// </summary>
    void SetOneMoreInfo()
    {
        _btn_one_more.SetActive(_arg._OneMore);

        if (false == _arg._OneMore)
        {
            return;
        }

        string texture = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_arg._gachaInfo.priceItemType);
        MALL_INFO mal_info = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, 1, _arg._gachaInfo.productID);
        // A value of 1 at today's day-of-week index marks a discount day.
        bool  is_discount = _arg._gachaInfo.discount_wday[(int)TimeManager.NowDayOfWeek()] == 1;
        int  purchase_count = GachaPopupBase.GetBuyCount(GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD, mal_info);

        long price = is_discount ? _arg._gachaInfo.discountPrice[ purchase_count ] : _arg._gachaInfo.priceItemValue[ purchase_count ];
        _label_onemore_price.text = string.Format("{0}", price);
        UtilForNGUI.SetTexture2(_tex_onemore_price_icon, texture);
    }    

    void SetChooseCountLalbel(int count)
    {
        // The count is clamped to the range 0.._max_choose_count, so a count of 4 with a maximum
        // of 3 still reads 3/3.
        count = Mathf.Clamp(count, 0, _max_choose_count);
        _label_choose_count.text = string.Format("{0}/{1}", count, _max_choose_count);
    }

    public void ShowTitle(bool flag)
    {
        _select_comment.gameObject.SetActive(flag);
    }

    /// <summary>
    /// Showing confirm also fills the confirm button's mileage display and hides all-view. Only
    /// once every card has been popped does it also set up the one-more button and price. Hiding
    /// confirm skips all of this.
    /// </summary>
    public void ShowButtonConfirm(bool flag)
    {
        _btn_confirm.SetActive(flag);

        if (flag)
        {
            if (0 >= _arg._LstSkillCard.Count)
            {       
                SetOneMoreInfo(); 
            }

            SetLuxuryPoint(_label_once_luxury_point, _label_once_increase_luxury_point, _once_increase_luxury_point);
            ShowButtonAllView(false);
        }    
    }

    public void ShowButtonAllView(bool flag)
    {
        _btn_all_view.SetActive(flag);        
    }

    void SetLuxuryPoint(UILabel label, UILabel increase, GameObject effect)
    {
        // The increase shown is current minus previous wallet mileage; for example, 120 before and
        // 150 now shows "+ 30". The maximum is the value of entry 10 of the global data list.
        long prevLuxuryPoint = GameGlobal.Instance().PrevWalletInfo.mileage_value;
        long curLuxuryPoint = GameGlobal.Instance().WalletInfo.mileage_value;
        long luxuryMaxPoint = DataManager.instance._globalDataList[10].value;

        // The [ec416d]...[-] pair is NGUI colour markup around the current value only.
        label.text = string.Format("[ec416d]{0}[-] / {1}", curLuxuryPoint, luxuryMaxPoint);
        increase.text = string.Format("+ {0}", curLuxuryPoint - prevLuxuryPoint);

        effect.SetActive(true);
    }

    /// <summary>
    /// Switching to the summary hides the title, shows exit, flags the reveal object as showing
    /// result UI, sets up one-more and fills the summary's mileage display. It also hides all-view
    /// and confirm; ShowButtonConfirm(false) skips its own mileage work. Passing false only hides
    /// the summary and exit and restores the title.
    /// </summary>
    public void ShowResultPopup(bool flag)
    {
        ShowTitle(!flag);
        _result_popup.SetActive(flag);
        _btn_exit.SetActive(flag);

        if (flag)
        {
            _gacha_skillcard.IsShowResultUI = true;
            SetOneMoreInfo();
            _btn_all_view.SetActive(false);
            ShowButtonConfirm(false);
            SetLuxuryPoint(_label_luxury_point_price, _label_all_view_increase_luxury_point, _all_view_increase_luxury_point);
        }
    }

    /// <summary>
    /// Takes cards from the front of the shared list, so successive calls return the shuffled cards
    /// in grid order until the list is empty. OnButtonConfirm checks for that empty list to end the
    /// reveal. Returns null without changing the count when the list is null or empty.
    /// </summary>
    public SkillCard PopSkillCard()
    {
        if (_arg._LstSkillCard != null && 0 < _arg._LstSkillCard.Count)
        {
            SkillCard card = _arg._LstSkillCard[0];
            _arg._LstSkillCard.RemoveAt(0);            

            // Pre-increment, so the label includes the card just taken: 1/5 after the first pop of
            // five.
            SetChooseCountLalbel(++_choose_count);
            return card;
        }

        return null;
    }
    #endregion


    #region Event

    private void OnButtonAllView(GameObject btn)
    {        
        // Ignored while the reveal object reports it cannot take clicks, or once every card has
        // been taken.
        if (_gacha_skillcard.IsAbleClick() && _choose_count < _max_choose_count)
        {
            _gacha_skillcard.AllViewCard();
        }
    }

    /// <summary>
    /// An empty list means every card has been revealed. A multi-card draw (_max_choose_count above
    /// 1) opens the summary and hides the reveal cards; a single-card draw, whose _max_choose_count
    /// is 0, closes. While cards remain, the next one is prepared by restoring all-view, hiding
    /// confirm and resetting the reveal.
    /// </summary>
    private void OnButtonConfirm(GameObject btn)
    {
        _gacha_skillcard.IsShowResultUI = false;
        if (_arg._LstSkillCard != null)
        {
            if (0 >= _arg._LstSkillCard.Count)
            {
                // 다중 결과
                if (1 < _max_choose_count) 
                {
                    ShowResultPopup(true);
                    _gacha_skillcard.HideAllCard();  
                }
                else
                {
                    OnButtonExit(gameObject);
                }
            }    
            else
            {
                ShowButtonAllView(true);
                ShowButtonConfirm(false);        
                _gacha_skillcard.Reset();
            }  

            
        }
    }
    
    private void OnButtonExit(GameObject btn)
    {
        _gacha_skillcard.IsShowResultUI = false;

        if (_arg._packet != null)
        {
            POPUP_common_popup_mailbox popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
            if (popup != null)
            {
                popup.OnMailItemSkillReceive(_arg._packet);
            }

            // Cleared after forwarding so a later exit call does not deliver the same packet
            // again.
            _arg._packet = null;
        }

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    private void OnButtonTutorial(GameObject btn)
    {
        _gacha_skillcard.OnClickTutorial();
    }

    /// <summary>
    /// When the current skill UI's gacha popup is available, it is redrawn with the same mall info;
    /// otherwise a message popup is shown. In every case, including a root UI without GUIskill,
    /// this result popup then closes through OnButtonExit.
    /// </summary>
    private void OnButtonOneMore(GameObject btn)
    {
        _gacha_skillcard.IsShowResultUI = false;
        GUIskill skillui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
        if (skillui != null)
        {
            if (skillui.IsEnableGachaPopup())
                skillui._popupGacha.RedrawByPopupResult(_arg._gachaInfo);
            else
            {
                PopupInfo info = new PopupInfo();
                info.popupType = PopupManager.POPUPTYPE.OK;
                info.message = StringManager.Instance().GetString("shop_0980");
                PopupManager.ShowPopupEx(info);
            }
        }
        OnButtonExit(gameObject);
    }


    /// <summary>
    /// Destroys the reveal object whether this popup instantiated it or reused the existing
    /// instance, so the card reveal does not outlive the popup.
    /// </summary>
    private void OnDisable()
    {
        if (_gacha_skillcard != null)
        {
            GameObject.Destroy(_gacha_skillcard.gameObject);
            _gacha_skillcard = null;
        }
    }

    #endregion
}
