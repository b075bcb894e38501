/*
 * Shows one hot-deal product from the joy mall and handles its purchase. The product is chosen by
 * the mission passed to Initialize. Initialize finds the UI parts, attaches the nested
 * CharacterInfo and SkillCardInfo views, stores the mission and calls SetInfo. SetInfo looks up
 * the product whose productID equals the mission's complete value in the list under key 2 of the
 * joy mall map, fills the character, skill card or ticket view, and starts a once-a-second
 * countdown to the mission's expiry. The buy button repeats the lookup, checks expiry, VIP grade,
 * wallet and the joy balance limit, then asks for confirmation before sending the purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GUIJoyMallHotDeal : MonoBehaviour {

    /// <summary>
    /// Display for a character reward with a name label, a large portrait and grade markers.
    /// Initialize must run before SetInfo, because SetInfo and SetStar use the objects it finds.
    /// </summary>
    class CharacterInfo : MonoBehaviour
    {
        public UILabel _lblName;
        UITexture _texImg;

        GameObject _goGradeGold;
        GameObject _goGradePlatinum;
        GameObject _goGradeDiamond;
        Dictionary<Define.CHARACTER_GRADE_TYPE, GameObject> _dicGoStar = new Dictionary<Define.CHARACTER_GRADE_TYPE, GameObject>();
        
        public void Initialize()
        {
            _lblName = util.GetComponent<UILabel>(gameObject, "title_bg/Label");
            _texImg = util.GetComponent<UITexture>(gameObject, "img_char");
            _goGradeGold = util.Find(gameObject, "5star_gold");
            _goGradePlatinum = util.Find(gameObject, "5star_platinum");
            _goGradeDiamond = util.Find(gameObject, "5star_diamond");

            // 별 초기화
            _dicGoStar.Clear();
            // Maps grade values 2 and 3 to the child named by the value plus two, so grade 2 uses
            // "4star" and grade 3 uses "5star". No other grade gets an entry here.
            for (int i = 2; i <= 3; ++i)
            {
                Define.CHARACTER_GRADE_TYPE number = (Define.CHARACTER_GRADE_TYPE)(i);
                GameObject goStar = util.Find(gameObject, string.Format("{0}star", i + 2));
                _dicGoStar.Add(number, goStar);
            }
        }

        public void SetInfo(JOY_MALL_INFO joymallInfo)
        {
            gameObject.SetActive(true);

            // Only the first reward entry is used. Its id is a key into the hot-deal character
            // table, and the outer SetInfo only calls this after IsValidJoyMallInfo has found that
            // key.
            int idx = joymallInfo.rewardItemInfo[0].reward_iteminfoID;
            HotDealCharacterInfo hotDealCharacterInfo = DataManager.instance._hotDealCharacterInfoMap[idx];

            // A temporary character record (seq -1, enchant 1) carrying the table's character id
            // and grade. It is built only so that Character.Create can supply the name index,
            // portrait name and grade for display.
            USER_ITEM_CHARACTER characterData = new USER_ITEM_CHARACTER();
            characterData.seq = -1;
            characterData.iteminfo_char_ID = hotDealCharacterInfo.item_character_id;
            characterData.grade = hotDealCharacterInfo.grade;
            characterData.enchant_value = 1L;

            Character model = Character.Create(characterData, false);
            string name = StringManager.Instance().GetString(model.charaterInfo.nameIndex);
            // The product's name string is formatted with the character's name as its argument.
            _lblName.text = StringManager.Instance().GetString(joymallInfo.nameIndex, name);

            string path = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, model.charaterInfo.largeportraitName);
            UtilForNGUI.SetTexture2(_texImg, path);

            SetStar(model.grade);
        }

        /// <summary>
        /// Shows at most one marker from the dictionary and at most one of the gold, platinum or
        /// diamond objects. For grade 7 both dictionary entries (2 and 3) are hidden and only
        /// platinum is shown. For grade 3, "5star" is shown and all three metal objects stay
        /// hidden.
        /// </summary>
        void SetStar(Define.CHARACTER_GRADE_TYPE charGradeType)
        {
            var en = _dicGoStar.GetEnumerator();
            while(en.MoveNext())
            {
                bool active = en.Current.Key == charGradeType;
                en.Current.Value.SetActive(active);
            }

            // All three are hidden first, so a view reused for a different grade loses its
            // previous marker.
            _goGradeDiamond.SetActive(false);
            _goGradeGold.SetActive(false);
            _goGradePlatinum.SetActive(false);

            if (Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_6 == charGradeType)
            {
                _goGradeGold.SetActive(true);
            }
            else if (Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_7 == charGradeType)
            {
                _goGradePlatinum.SetActive(true);
            }
            else if (Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8 == charGradeType)
            {
                _goGradeDiamond.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Display for a skill card reward. It keeps the resolved card in _itemSkillCard so the view
    /// button opens the large image of the card last shown.
    /// </summary>
    class SkillCardInfo : MonoBehaviour
    {
        public UILabel _lblName;
        UITexture _texImg;

        ITEM_SKILLCARD _itemSkillCard;

        Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();

        public void Initialize()
        {
            _lblName = util.GetComponent<UILabel>(gameObject, "title_bg/Label");
            _texImg = util.GetComponent<UITexture>(gameObject, "Texture_card");
            
            // 별 초기화
            _dicGoStar.Clear();
            // The keys are card levels 4 and 5, mapped to "4star" and "5star". A card of any other
            // level shows no star.
            for (int i = 4; i <= 5; ++i)
            {
                GameObject goStar = util.Find(gameObject, string.Format("{0}star", i));
                _dicGoStar.Add(i, goStar);
            }

            UIEventListener.Get(util.Find(gameObject, "btn_view")).onClick = this.ShowSkillCardLarge;
        }

        public void SetInfo(JOY_MALL_INFO joymallInfo, bool isTicket)
        {
            gameObject.SetActive(true);

            // With isTicket true, the reward id is a key into the hot-deal skill card table, which
            // yields the item id. Otherwise the reward id is used as the item id directly. The
            // outer SetInfo passes true for SKILLCARD and false for SKILLCARD_BASIC.
            if (isTicket)
            {
                int idx = joymallInfo.rewardItemInfo[0].reward_iteminfoID;
                HotDealSkillCardInfo HotDealSkillCardInfo = DataManager.instance._hotDealSkillCardInfoMap[idx];
                DataManager.instance.GetItemInfo(HotDealSkillCardInfo.item_skillcard_id, out _itemSkillCard);
            }
            else
            {
                DataManager.instance.GetItemInfo(joymallInfo.rewardItemInfo[0].reward_iteminfoID, out _itemSkillCard);
            }

            string name = StringManager.Instance().GetString(_itemSkillCard.nameStrID);
            _lblName.text = StringManager.Instance().GetString(joymallInfo.nameIndex, name);

            string path = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _itemSkillCard.spriteName);
            UtilForNGUI.SetTexture2(_texImg, path);

            SetStar(_itemSkillCard.level);
        }

        void SetStar(int level)
        {
            var en = _dicGoStar.GetEnumerator();
            while (en.MoveNext())
            {
                bool active = en.Current.Key == level;
                en.Current.Value.SetActive(active);
            }
        }

        /// <summary>
        /// Does nothing when the joy mall popup root is not found.
        /// </summary>
        void ShowSkillCardLarge(GameObject go)
        {
            POPUP_lobby_popup_joymall root = GUIManager.Instance.GetPopupRoot<POPUP_lobby_popup_joymall>();
            if (root != null)
            {
                root.ShowSkillCardLarge(_itemSkillCard);
            }
        }
    }

    GameObject _goTimeout;

    GameObject _goPrice;
    UILabel _lblPrice;
    UILabel _lblRemainedTime;

    GameObject _goTicket;
    UILabel _lblTicketTitle;
    UITexture _texTicketIco;

    CharacterInfo _characterInfo;
    SkillCardInfo _skillCardInfo;

    /// <summary>
    /// The mission this deal belongs to. Its complete value is the product id, and its expired time
    /// drives both the countdown and the expiry check before buying. Null leads to the empty
    /// timeout view.
    /// </summary>
    MissionInfo _missionInfo;

    void InitComponent()
    {
        _goTimeout = util.Find(gameObject, "timeout");

        _characterInfo = util.Find(gameObject, "character").AddComponent<CharacterInfo>();
        _characterInfo.Initialize();

        _skillCardInfo = util.Find(gameObject, "skillcard").AddComponent<SkillCardInfo>();
        _skillCardInfo.Initialize();

        _goPrice = util.Find(gameObject, "Button/price");
        _lblPrice = util.GetComponent<UILabel>(gameObject, "Button/price/Label");
        _lblRemainedTime = util.GetComponent<UILabel>(gameObject, "time/Label");

        _goTicket = util.Find(gameObject, "ticket");

        _lblTicketTitle = util.GetComponent<UILabel>(gameObject, "ticket/title_bg/Label");
        _texTicketIco = util.GetComponent<UITexture>(gameObject, "ticket/texture");
        
        UIEventListener.Get(util.Find(gameObject, "Button")).onClick = OnButton_btn_Buy;
    }

    /// <summary>
    /// Must be called before the deal is shown. It builds the components, stores a ShallowCopy of
    /// the mission (or null) and fills the view immediately.
    /// </summary>
    public void Initialize(MissionInfo missionInfo)
    {
        InitComponent();

        if (missionInfo != null)
        {
            _missionInfo = missionInfo.ShallowCopy();
        }
        else
        {
            _missionInfo = null;
        }

        SetInfo();
    }

    JOY_MALL_INFO GetJoyMallInfo()
    {
        if (_missionInfo == null)
        {
            return null;
        }

        // The mission's complete value is the product id. The list under key 2 is searched in
        // order and the first match wins; SendBuyJoyMall sends the same key 2 with the purchase.
        // Returns null when there is no mission or no product matches.
        int productID = (int)_missionInfo.complete.value;
        List<JOY_MALL_INFO> joymallInfoList = DataManager.instance._joymallMap[2];
        for (int i = 0; i < joymallInfoList.Count; ++i)
        {
            if (joymallInfoList[i].productID == productID)
            {
                return joymallInfoList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Only products without a displayResource are checked. A CHARACTER reward needs its id in the
    /// hot-deal character table, and a SKILLCARD reward needs its id in the hot-deal skill card
    /// table. Products with a displayResource, and every other reward type such as SKILLCARD_BASIC,
    /// count as valid.
    /// </summary>
    bool IsValidJoyMallInfo(JOY_MALL_INFO joyMallInfo)
    {
        // 기본 리소스가 티켓이 아닌 경우 유효한지만 체크해서 리턴한다. 
        if (string.IsNullOrEmpty(joyMallInfo.displayResource))
        {
            if (joyMallInfo.rewardItemInfo[0].reward_ItemType == (int)Define.REWARD_ITEM_TYPE.CHARACTER)
            {
                int idx = joyMallInfo.rewardItemInfo[0].reward_iteminfoID;
                return DataManager.instance._hotDealCharacterInfoMap.ContainsKey(idx);
            }
            else if (joyMallInfo.rewardItemInfo[0].reward_ItemType == (int)Define.REWARD_ITEM_TYPE.SKILLCARD)
            {
                int idx = joyMallInfo.rewardItemInfo[0].reward_iteminfoID;
                return DataManager.instance._hotDealSkillCardInfoMap.ContainsKey(idx);
            }
        }

        return true;
    }

    void SetInfo()
    {
        JOY_MALL_INFO joyMallInfo = GetJoyMallInfo();

        // All three views are hidden first, so after a refresh only the view chosen below is
        // visible.
        _goTicket.SetActive(false);
        _characterInfo.gameObject.SetActive(false);
        _skillCardInfo.gameObject.SetActive(false);

        // A missing mission or product, or a failed table check, shows the timeout state with
        // empty labels and hides the price.
        if (joyMallInfo == null || _missionInfo == null)
        {
            SetNullInfo();
            return;
        }

        if (IsValidJoyMallInfo(joyMallInfo) == false)
        {
            SetNullInfo();
            return;
        }

        _goPrice.SetActive(true);

        // 기본 리소스 경로가 제공되지 않으면 캐릭터, 스킬카드를 직접 세팅한다.
        if (string.IsNullOrEmpty(joyMallInfo.displayResource))
        {
            if (joyMallInfo.rewardItemInfo[0].reward_ItemType == (int)Define.REWARD_ITEM_TYPE.CHARACTER)
            {
                _characterInfo.SetInfo(joyMallInfo);
            }
            else if (joyMallInfo.rewardItemInfo[0].reward_ItemType == (int)Define.REWARD_ITEM_TYPE.SKILLCARD)
            {
                _skillCardInfo.SetInfo(joyMallInfo, true);
            }
            else if (joyMallInfo.rewardItemInfo[0].reward_ItemType == (int)Define.REWARD_ITEM_TYPE.SKILLCARD_BASIC)
            {
                _skillCardInfo.SetInfo(joyMallInfo, false);
            }
        }
        else
        {
            // A non-empty displayResource selects the ticket view, whose icon is loaded from that
            // name.
            SetTicketInfo();
        }

        // Price and countdown are set for every valid product, whichever view was chosen.
        SetCommonInfo();
    }

    void SetNullInfo()
    {
        _goPrice.SetActive(false);

        _lblPrice.text = string.Empty;
        _lblTicketTitle.text = string.Empty;
        _lblRemainedTime.text = string.Empty;

        _goTimeout.SetActive(true);
    }

    /// <summary>
    /// Reads the name back from the label that SetInfo filled, so it matches what the player sees.
    /// Reward types other than CHARACTER and SKILLCARD return an empty string.
    /// </summary>
    string GetItemName()
    {
        JOY_MALL_INFO joyMallInfo = GetJoyMallInfo();

        if (joyMallInfo == null || _missionInfo == null)
        {
            return string.Empty;
        }

        // 캐릭터 소량지원의 경우, 단순 구슬 구매와는 다른 타이틀 UI를 가진다.
        if (string.IsNullOrEmpty(joyMallInfo.displayResource))
        {
            if (joyMallInfo.rewardItemInfo[0].reward_ItemType == (int)Define.REWARD_ITEM_TYPE.CHARACTER)
            {
                return _characterInfo._lblName.text;
            }
            else if (joyMallInfo.rewardItemInfo[0].reward_ItemType == (int)Define.REWARD_ITEM_TYPE.SKILLCARD)
            {
                return _skillCardInfo._lblName.text;
            }
        }
        else
        {
            return _lblTicketTitle.text;
        }

        return string.Empty;
    }

    void SetCommonInfo()
    {
        JOY_MALL_INFO joyMallInfo = GetJoyMallInfo();

        _lblPrice.text = StringManager.Instance().GetStringFromMoney(joyMallInfo.sell_value);

        // The coroutine is started by name so that StopCoroutine with the same name can end the
        // previous countdown. Without the stop, each refresh would add another loop writing to the
        // same labels.
        StopCoroutine("CoDisplayRemainTime");
        StartCoroutine("CoDisplayRemainTime");
    }

    IEnumerator CoDisplayRemainTime()
    {
        while (true)
        {
            // The mission is checked on every tick. Once it is null, the empty view is shown and
            // the loop ends.
            if (_missionInfo == null)
            {
                SetNullInfo();
                yield break;
            }

            long curTime = TimeManager.GetCurrntUTCTime();
            long expiredTime = TimeManager.ToUTCTime(_missionInfo.expired);
            
            long remainedTime = expiredTime - curTime;
            // Negative remaining time is clamped to zero. A deal that expired 100 seconds ago
            // gives -100, which becomes 0 and shows the timeout state instead of the time label.
            remainedTime = Math.Max(0, remainedTime);

            if (remainedTime == 0)
            {
                _goTimeout.SetActive(true);
                _lblRemainedTime.gameObject.SetActive(false);
            }
            else
            {
                _goTimeout.SetActive(false);
                _lblRemainedTime.gameObject.SetActive(true);

                string strTime = StringManager.Instance().TimeToStr(remainedTime);

                // 시간에 일(day)까지 포함되면 특화된 형식을 따른다. 
                if (remainedTime >= 86400)
                {
                    // Reached when at least 86400 seconds (one day) remain. With 90000 seconds
                    // left, the time string is wrapped in the HOTDEAL_TIME format; with 3600
                    // seconds left, the plain string is shown.
                    _lblRemainedTime.text = StringManager.Instance().GetSpecialString("HOTDEAL_TIME", strTime);
                }
                else
                {
                    _lblRemainedTime.text = strTime;
                }
            }

            // The labels update once per second until the mission becomes null or the coroutine is
            // stopped. The loop keeps running after expiry, so the timeout state stays shown.
            yield return new WaitForSeconds(1);
        }
    }

    void SetTicketInfo()
    {
        JOY_MALL_INFO joyMallInfo = GetJoyMallInfo();

        _goTicket.SetActive(true);

        _lblTicketTitle.text = StringManager.Instance().GetString(joyMallInfo.nameIndex);
        
        // displayResource is a sprite name under the shop icon folder.
        string path = string.Format("Sprite/icon_group/img_shop/{0}", joyMallInfo.displayResource);
        UtilForNGUI.SetTexture2(_texTicketIco, path);
    }

    /// <summary>
    /// Nothing is sent when the joy mall popup is not open. Otherwise the popup's type is set to
    /// hot deal before the purchase request goes out with the same list key 2 used in
    /// GetJoyMallInfo.
    /// </summary>
    void SendBuyJoyMall(int productID)
    {
        POPUP_lobby_popup_joymall currMall = GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.JOYMALL) as POPUP_lobby_popup_joymall;
        if (currMall == null)
        {
            return;
        }

        currMall.SetJoyMallType(JOY_MALL_TYPE.JOY_MALL_TYPE_HOTDEAL);
        NetworkProcess.Instance().Send_CG_BUY_JOY_MALL(2, productID);
    }

    /// <summary>
    /// Runs the checks in order and stops at the first failure. Expiry returns false with no
    /// message, a VIP grade below the product's shows a toast, then the wallet check runs, then the
    /// joy balance limit. _missionInfo is not null here, because the caller only gets a product
    /// when a mission exists.
    /// </summary>
    bool ProcessCanBuy(JOY_MALL_INFO joyMallInfo, int productID)
    {
        // 핫딜 만료시간 체크.
        long expiredTime = TimeManager.ToUTCTime(_missionInfo.expired);
        if (expiredTime < TimeManager.GetCurrntUTCTime())
        {
            return false;
        }

        // VIP 등급 체크
        if (joyMallInfo.vipGrade > GameGlobal.Instance().curUserVipInfo.grade)
        {
            PopupManager.ShowToastID("s_VIP_level");
            return false;
        }

        if (util.CheckWallet((Define.ITEM_TYPE)joyMallInfo.sell_ItemType, joyMallInfo.sell_value) == false)
        {
            return false;
        }

        // 구매 후 등급 강등 여부 검산
        JOY_MALL_GRADE_INFO gradeInfo = DataManager.instance._joymallGradeList[0];
        // Refuses a purchase that would leave less joy than the limit in the first grade entry.
        // With a limit of 1000, a joy value of 1500 and a price of 600, 1500 - 600 = 900 is below
        // 1000, so the purchase is refused.
        if (gradeInfo.limit_use_joy > (GameGlobal.Instance().WalletInfo.joy_value - joyMallInfo.sell_value))
        {
            PopupManager.ShowToastID("r_low_joy2");
            return false;
        }

        return true;
    }

    #region 버튼 이벤트

    void OnButton_btn_Buy(GameObject go)
    {
        // The product is looked up again at click time rather than kept from SetInfo.
        JOY_MALL_INFO joyMallInfo = GetJoyMallInfo();

        if (joyMallInfo == null)
        {
            return;
        }

        if (ProcessCanBuy(joyMallInfo, joyMallInfo.productID) == false)
        {
            return;
        }

        POPUP_lobby_popup_joymall mall = GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.JOYMALL) as POPUP_lobby_popup_joymall;
        if (mall == null)
        {
            return;
        }

        string message = null;
        // If the popup reports that paying sell_value would lower the player's grade, the message
        // is a warning naming the current channel grade. Otherwise it is the item name in quotes
        // above the generic buy prompt.
        if (mall.IsGradeDownIfBuyProduct(joyMallInfo.sell_value))
        {
            message = StringManager.Instance().GetSpecialString("joymall_buy_alert", mall.GetCurChannelGradeString());
        }
        else
        {
            string name = GetItemName();
            message = string.Format("\"{0}\"\n{1}", name, StringManager.Instance().GetString("s_buy_popup"));
        }
        
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            okAction = () =>
            {
                // The request is sent only when OK is pressed, using the product looked up at
                // click time.
                SendBuyJoyMall(joyMallInfo.productID);
            },
            message = message
        });
    }

    #endregion
}
