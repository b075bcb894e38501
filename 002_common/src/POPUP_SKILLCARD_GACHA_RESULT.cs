/*
 * Shows the result of a skill card draw of one to five cards. It places each card face down in a
 * fixed slot, then plays a box-opening animation whose effect, box material and sound follow the
 * draw's grade and card count. The player can then flip cards one at a time or all at once.
 * OnInitialized reads the ARG from _PopupInfo, builds the cards in SetInfo and starts the CoPlay
 * coroutine. Every flip goes through ProcessCardClick, which records the turned slot in
 * _overturnCard; once every used slot is turned, it shows bonus toasts, the confirm button and,
 * optionally, a priced draw-again button. TimeSetting drives a countdown for a continuous-purchase
 * event that rewrites the draw-again labels on each tick, and Close clears the chat flag set when
 * the popup opened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_skillcard_gacha_result : POPUP_Base
{
    /// <summary>
    /// Input handed in through _PopupInfo.arg. _LstSkillCard must hold one to five cards, because
    /// that count is the key into _dicSlotNums. When _OneMore is true, _gachaInfo must be non-null,
    /// because the draw-again price and icon are read from it.
    /// </summary>
    public struct ARG
    {
        /// <summary>
        /// When true, the draw-again button is shown once every card has been turned.
        /// </summary>
        public bool _OneMore;
        public GACHA_MALL_INFO _gachaInfo;
        /// <summary>
        /// Material name under Effect/Material/ that CoPlay applies to all four box mesh renderers.
        /// </summary>
        public string _GachaDisplayResource;
        /// <summary>
        /// 0 picks the blue box effect, 1 the gold one and any other value the purple one. It also
        /// chooses the multi-card opening sound.
        /// </summary>
        public int _Grade;
        public List<SkillCard> _LstSkillCard;
        // 번들팩 클릭에서 온 경우에만 넣어줘야 한다.
        public int _productID;
    }

    private ARG _arg;

    private GameObject _goBtnConfirm;
    private GameObject _goBtnAllView;
    private GameObject _goBtnOneMore;

    private GameObject _goEffectPack5;
    private GameObject _goEffectPack1;
    private GameObject _goEffectBlue;
    private GameObject _goEffectGold;
    private GameObject _goEffectPupple;
    private GameObject _goEvent1;
    private GameObject _goEvent1More;
    private GameObject _goEventBallon;
    private UILabel _lblContinue;
    private UILabel _lblTimeLimit;

    private GameObject _goBtnShowEventBallon;
    private GameObject _goOneMoreDesc;
    private UILabel _lblOneMorePrice;
    private UITexture _texOneMoreIco;

    /// <summary>
    /// One animated card pivot per slot; slot i is found under pivot_{i+1}.
    /// </summary>
    private GameObject[] _pivotAnis = new GameObject[5];
    /// <summary>
    /// Per slot, the draw effect objects keyed by clamped card level 4, 5 and 6. Lower levels have
    /// no entry and show no effect.
    /// </summary>
    private List<Dictionary<int, GameObject>> _lstGoEffectDraw = new List<Dictionary<int, GameObject>>();

    /// <summary>
    /// Indexed by slot number, not by card order; a slot becomes true once its card has been
    /// flipped.
    /// </summary>
    private bool[] _overturnCard = new bool[5];
    /// <summary>
    /// Maps card count to the slots used, in card order: 1 -&gt; {2}, 2 -&gt; {1,2}, 3 -&gt;
    /// {1,2,3}, 4 -&gt; {0..3}, 5 -&gt; {0..4}. A single card therefore sits in slot 2.
    /// </summary>
    private Dictionary<int, List<int>> _dicSlotNums = new Dictionary<int, List<int>>();
    /// <summary>
    /// Card items in the same order as _LstSkillCard, so this list is indexed by card index, not by
    /// slot.
    /// </summary>
    private List<ITEM_skillcard_large_list> _lstSkillCardLarge = new List<ITEM_skillcard_large_list>();

    private MeshRenderer[] _meshRenderer = new MeshRenderer[4];    // 0 5개 뽑기 윗쪽 상자,1 5개 뽑기 아래쪽 상자,2 1개 뽑기 윗쪽 상자,3 1개 뽑기 아래쪽 상자

    /// <summary>
    /// Resolves scene objects by fixed hierarchy paths, builds the slot table and wires every
    /// button. SetInfo and CoPlay use these references, so this must run before them.
    /// </summary>
    private void InitComponent()
    {
        for (int i = 0; i < _pivotAnis.Length; i++)
        {
            _pivotAnis[i] = util.Find(gameObject, string.Format("art_cam_3/Anchor/card/pivot_{0}/card_ani", i + 1));

            Dictionary<int, GameObject> dicEffectDraw = new Dictionary<int, GameObject>();
            dicEffectDraw.Add(4, util.Find(_pivotAnis[i], "eff_skillcard_gacha_4sung"));
            dicEffectDraw.Add(5, util.Find(_pivotAnis[i], "eff_skillcard_gacha_5sung"));
            dicEffectDraw.Add(6, util.Find(_pivotAnis[i], "eff_skillcard_gacha_6sung"));
            _lstGoEffectDraw.Add(dicEffectDraw);
        }

        _goBtnConfirm = util.Find(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_confirm");
        _goBtnAllView = util.Find(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_all_view");
        _goBtnOneMore = util.Find(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more");

        _lblOneMorePrice = util.GetComponent<UILabel>(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/upgrade/lblPrice");
        _texOneMoreIco = util.GetComponent<UITexture>(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/upgrade/ico_flour");
        _goEvent1 = util.Find(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/event/event_1");
        _goEvent1More = util.Find(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/event/event_continue");
        _goEventBallon = util.Find(gameObject, "art_cam_3/Anchor_Bottom/event/event_balloon");
        _goOneMoreDesc = util.Find(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/event");
        _lblContinue = util.GetComponent<UILabel>(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/event/event_continue/Label");
        _lblTimeLimit = util.GetComponent<UILabel>(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/event/event_continue/time");
        _goBtnShowEventBallon = util.Find(gameObject, "art_cam_3/Anchor_Bottom/event/btn_bonus");

        _meshRenderer[0] = util.GetComponent<MeshRenderer>(gameObject, "art_cam_2/skillcard_five_box1/skill_card_ani/skill_card_top");
        _meshRenderer[1] = util.GetComponent<MeshRenderer>(gameObject, "art_cam_2/skillcard_five_box1/skill_card_ani/skill_card_bot");
        _meshRenderer[2] = util.GetComponent<MeshRenderer>(gameObject, "art_cam_2/skillcard_one_box1/skill_card_ani/skill_card_top");
        _meshRenderer[3] = util.GetComponent<MeshRenderer>(gameObject, "art_cam_2/skillcard_one_box1/skill_card_ani/skill_card_bot");

        _goEffectPack1 = util.Find(gameObject, "art_cam_2/skillcard_one_box1");
        _goEffectPack5 = util.Find(gameObject, "art_cam_2/skillcard_five_box1");
        _goEffectBlue = util.Find(gameObject, "art_cam_4/skillcard_box_blue_eff");
        _goEffectGold = util.Find(gameObject, "art_cam_4/skillcard_box_gold_eff");
        _goEffectPupple = util.Find(gameObject, "art_cam_4/skillcard_box_purple_eff");

        List<int> four = new List<int>();
        four.Add(2);
        List<int> three = new List<int>();
        three.Add(1);
        three.Add(2);
        List<int> two = new List<int>();
        two.Add(1);
        two.Add(2);
        two.Add(3);
        List<int> one = new List<int>();
        one.Add(0);
        one.Add(1);
        one.Add(2);
        one.Add(3);
        List<int> zero = new List<int>();
        zero.Add(0);
        zero.Add(1);
        zero.Add(2);
        zero.Add(3);
        zero.Add(4);

        _dicSlotNums.Add(1, four);
        _dicSlotNums.Add(2, three);
        _dicSlotNums.Add(3, two);
        _dicSlotNums.Add(4, one);
        _dicSlotNums.Add(5, zero);

        // Each card back reports its own slot number to ProcessCardClick.
        UIEventListener.Get(util.Find(_pivotAnis[0], "img_skillcard_back")).onClick = OnButton_btn_card_0;
        UIEventListener.Get(util.Find(_pivotAnis[1], "img_skillcard_back")).onClick = OnButton_btn_card_1;
        UIEventListener.Get(util.Find(_pivotAnis[2], "img_skillcard_back")).onClick = OnButton_btn_card_2;
        UIEventListener.Get(util.Find(_pivotAnis[3], "img_skillcard_back")).onClick = OnButton_btn_card_3;
        UIEventListener.Get(util.Find(_pivotAnis[4], "img_skillcard_back")).onClick = OnButton_btn_card_4;
        UIEventListener.Get(_goBtnConfirm).onClick = OnButton_btn_confirm;
        UIEventListener.Get(_goBtnAllView).onClick = OnButton_btn_allview;
        UIEventListener.Get(_goBtnOneMore).onClick = OnButton_btn_onemore;
        UIEventListener.Get(_goBtnShowEventBallon).onClick = OnButton_btn_ballon;

    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // Buttons stay hidden until CoPlay finishes or all cards are turned.
        _goBtnConfirm.SetActive(false);
        _goBtnAllView.SetActive(false);
        _goBtnOneMore.SetActive(false);

        // The back key first acts as all-view. Wait holds it off until the opening animation ends
        // and the all-view button is shown; ProcessCardClick later repoints it to confirm.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_allview");
        BackButtonController.instance.Wait = true;

        // Read before SetInfo and TimeSetting, which both depend on it.
        _arg = (ARG)_PopupInfo.arg;

        SetInfo();

        TimeSetting();

        // Stays set while the popup is open; Close clears it and then calls ShowBundleChangePopup.
        ChatManager.Instance._isIgnoreChangedBundle = true;
    }

    /// <summary>
    /// 외부로 부터 전달 받은 정보 셋팅
    /// </summary>
    private void SetInfo()
    {
        var prefab = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;

        // Card i goes into slot _dicSlotNums[count][i]; for example, with three cards, cards 0, 1
        // and 2 land in slots 1, 2 and 3. A count outside 1..5 throws here because the dictionary
        // has no such key.
        for (var i = 0; i < _arg._LstSkillCard.Count; i++)
        {
            var slotnum = _dicSlotNums[_arg._LstSkillCard.Count][i];

            var goCard = ResourceManager.Instantiate(prefab, _pivotAnis[slotnum].transform, _pivotAnis[slotnum].gameObject.layer, false);
            var item = goCard.AddComponent<ITEM_skillcard_large_list>();
            item.Initialize(_arg._LstSkillCard[i], slotnum);
            // The card starts without icons and with its collider off. Icons are turned on only
            // after its flip animation ends, in Co_FlipAndShowBlackButton.
            item.SetActiveIcon(false);
            item.gameObject.GetComponent<Collider>().enabled = false;
            _lstSkillCardLarge.Add(item);
        }

        _lblOneMorePrice = util.GetComponent<UILabel>(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/upgrade/lblPrice");
        _texOneMoreIco = util.GetComponent<UITexture>(gameObject, "art_cam_3/Anchor_Bottom/btn/btn_one_more/upgrade/ico_flour");

        // The bonus button appears only while the skill card ticket purchase count for _productID
        // is running.
        _goBtnShowEventBallon.SetActive(GachaPopupBase.IsCounting((int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET, _arg._productID));
        // The draw-again event description is shown only when gacha info was passed in.
        _goOneMoreDesc.SetActive(_arg._gachaInfo != null);
        // Stopping by name first keeps a second SetInfo call from running two CoPlay coroutines at
        // once.
        StopCoroutine("CoPlay");
        StartCoroutine("CoPlay");
    }

    /// <summary>
    /// Opening sequence: grade effect and box, box material, reduced volume and sound, then the
    /// show animation. Only after the animation ends are the all-view button, per-card idle
    /// animations and level effects turned on.
    /// </summary>
    private IEnumerator CoPlay()
    {
        var materialName = GetMaterialName();
        var goEffect = GetEffectGameObject();
        goEffect.SetActive(true);
        // Any draw of more than one card uses the five-card box, even with two to four cards.
        if(_arg._LstSkillCard.Count > 1)
            _goEffectPack5.SetActive(true);
        else
            _goEffectPack1.SetActive(true);

        var m = ResourceManager.Load(materialName, typeof(Material)) as Material;
        for (var i = 0; i < _meshRenderer.Length; i++)
        {
            _meshRenderer[i].material = m;
        }

        // Volume drops to 0.2 while the opening sound plays and goes back to 0.6 after the
        // animation.
        SoundManager.instance.SetVolume(0.2f, true);
        var sound = GetSoundName();

        SoundManager.instance.Play(new SoundInfo()
        {
            soundName = sound,
            isBGM = false
        });

        var anim = GetAniName();
        // CoPlay waits here until the show animation on this object has ended.
        yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), anim));    // 카드 Show 애니메이션

        SoundManager.instance.SetVolume(0.6f, true);
        _goBtnAllView.SetActive(_arg._LstSkillCard.Count > 1);
        // The back key is released here only when there is more than one card, since with one card
        // the all-view button stays hidden.
        if (_goBtnAllView.activeInHierarchy)
            BackButtonController.instance.Wait = false;

        for(var i=0; i<_arg._LstSkillCard.Count; i++)
        {
            var slotnum = _dicSlotNums[_arg._LstSkillCard.Count][i];
            _pivotAnis[slotnum].GetComponent<Animation>().Play("skillcard_gacha_skillcard_large_list_idle");

            // Levels above 6 are clamped, so level 8 shows the 6-star effect. Levels below 4 find
            // no key and show no draw effect.
            var lv = _arg._LstSkillCard[i].skillCardInfo.level;
            if (lv > 6)
                lv = 6;
            if(_lstGoEffectDraw[slotnum].ContainsKey(lv))
            {
                _lstGoEffectDraw[slotnum][lv].SetActive(true);
            }

            // The special idle effect turns on only for slots whose pivot has a child with this
            // name.
            var hadex = _pivotAnis[slotnum].transform.Find("eff_skillcard_gacha_special_idle");
            if (hadex != null)
            {
                hadex.gameObject.SetActive(true);
            }
        }
    }

    private string GetMaterialName()
    {
        return string.Format("Effect/Material/{0}", _arg._GachaDisplayResource);
    }

    private GameObject GetEffectGameObject()
    {
        if (_arg._Grade == 0)
            return _goEffectBlue;
        else if (_arg._Grade == 1)
            return _goEffectGold;
        else
            return _goEffectPupple;
    }

    /// <summary>
    /// Single-card draws always use Buy1; multi-card draws use Buy2 for grade 0 and Buy3 otherwise.
    /// </summary>
    private string GetSoundName()
    {
        if(_arg._Grade == 0)
        {
            if(_arg._LstSkillCard.Count == 1)
            {
                return "Sound/FX_Skillcard_Buy1";
            }
            else
            {
                return "Sound/FX_Skillcard_Buy2";
            }
        }
        else
        {
            if (_arg._LstSkillCard.Count == 1)
            {
                return "Sound/FX_Skillcard_Buy1";
            }
            else
            {
                return "Sound/FX_Skillcard_Buy3";
            }
        }
    }
    /// <summary>
    /// Builds skillcard_gacha_card_{one..five} from the card count; any count outside 2..5 falls
    /// back to one.
    /// </summary>
    private string GetAniName()
    {
        string min = "one";
        


        if (_arg._LstSkillCard.Count == 2)
        {
            min = "two";
        }
        else if (_arg._LstSkillCard.Count == 3)
        {
            min = "three";
        }
        else if (_arg._LstSkillCard.Count == 4)
        {
            min = "four";
        }
        else if (_arg._LstSkillCard.Count == 5)
        {
            min = "five";
        }

        int maxLevel = 0;

        for(int i=0; i<_arg._LstSkillCard.Count; i++)
        {
            int level = _arg._LstSkillCard[i].skillCardInfo.level;
            if (level > 6)
                level = 6;

            if (level > maxLevel)
                maxLevel = level;
        }

        string ani = string.Format("skillcard_gacha_card_{0}", min);
        return ani;
    }

    /// <summary>
    /// Closes as the common gacha result popup type. The flag set in OnInitialized is cleared
    /// before ShowBundleChangePopup is called.
    /// </summary>
    private void Close()
    {
        PopupManager.ClosePopupEx( new PopupInfo(){ popupType = PopupManager.POPUPTYPE.COMMON_GACHA_RESULT },gameObject);
        ChatManager.Instance._isIgnoreChangedBundle = false;
        ChatManager.Instance.ShowBundleChangePopup();
    }

    /// <summary>
    /// Checks only the slots used by the current card count, so unused slots never block
    /// completion; with two cards, only slots 1 and 2 are checked.
    /// </summary>
    private bool IsOverturnAll()
    {
        for(var i=0; i<_arg._LstSkillCard.Count; i++)
        {
            var slotNum = _dicSlotNums[_arg._LstSkillCard.Count][i];
            if (_overturnCard[slotNum] == false)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Waits for the flip animation on the clicked slot, then shows icons on the item at the card
    /// index. Slot and card index differ when fewer than four cards were drawn, for example slot 2
    /// holds card 0 in a single draw.
    /// </summary>
    private IEnumerator Co_FlipAndShowBlackButton(int clickIndex, int skillCardIndex, string aniName)
    {
        yield return StartCoroutine(util.WaitAnimation(_pivotAnis[clickIndex].GetComponent<Animation>(), aniName));
        ITEM_skillcard_large_list item = _lstSkillCardLarge[skillCardIndex];
        item.SetIcons();
    }

    /// <summary>
    /// Flips the card in slot clickIndex. It finds the card index by searching the slot list, plays
    /// the open animation for the card's clamped level and marks the slot turned. When that was the
    /// last slot, it shows the result controls.
    /// </summary>
    private void ProcessCardClick(int clickIndex, bool playSound)
    {
        // Repeated clicks, and any all-view pass over a turned slot, do nothing.
        if (_overturnCard[clickIndex])
            return;

        int level = 0;

        var dicSlotList = _dicSlotNums[_arg._LstSkillCard.Count];
        int skillCardIndex = -1;

        for (int i = 0; i < dicSlotList.Count; i++)
        {
            if (dicSlotList[i] == clickIndex)
            {
                skillCardIndex = i;
                break;
            }
        }

        level = _arg._LstSkillCard[skillCardIndex].skillCardInfo.level;
        if (level > 6)
            level = 6;

        // For example, level 5 plays skillcard_gacha_skillcard_large_list_5star_open.
        string aniName = string.Format("skillcard_gacha_skillcard_large_list_{0}star_open",level);

        // The flip runs as a coroutine, so the slot is marked turned right away, before its
        // animation ends.
        StartCoroutine(Co_FlipAndShowBlackButton(clickIndex, skillCardIndex, aniName));
        if(playSound)
            SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/FX_Skillcard_Get1", isBGM = false });
        _overturnCard[clickIndex] = true;

        // Each click re-runs this check; the result actions fire when the last card is turned.
        // A card that is already turned is ignored, so the check does not fire again.
        if (IsOverturnAll())
        {
            ShowToastBuyProductWithReward(_arg._gachaInfo);

            _goBtnConfirm.SetActive(true);

            // From here on, the back key confirms instead of revealing all cards.
            BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_confirm");
            if (_arg._OneMore)
            {
                _goBtnOneMore.SetActive(true);
                var resource = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_arg._gachaInfo.priceItemType);
                var m = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, 1, _arg._gachaInfo.productID);
                // A discount applies when today's weekday entry in discount_wday is 1. The chosen
                // price array is then indexed by the current buy count, so a buy count of 2 reads
                // discountPrice[2] or priceItemValue[2].
                var discounted = _arg._gachaInfo.discount_wday[(int)TimeManager.NowDayOfWeek()] == 1;
                var buyCount = GachaPopupBase.GetBuyCount(GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD, m);
                var price = discounted ? _arg._gachaInfo.discountPrice[buyCount] : _arg._gachaInfo.priceItemValue[buyCount];
                _lblOneMorePrice.text = price.ToString();
                // The price icon follows the gacha's price item type.
                UtilForNGUI.SetTexture2(_texOneMoreIco, resource);
            }
            else
            {
                _goBtnOneMore.SetActive(false);
            }
            _goBtnAllView.SetActive(false);
            PopupManager.PlayToastLuxury();
        }
    }


    /// <summary>
    /// Refreshes the skill screen's card list when that screen is the current root UI, then closes.
    /// </summary>
    private void OnButton_btn_confirm(GameObject go)
    {
        GUIskill gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();

        if (gui != null)
        {
            gui.RefreshSkillCard();
        }
        Close();
    }

    /// <summary>
    /// Turns every remaining slot through ProcessCardClick with the per-card sound off, playing one
    /// group sound instead. The last flip brings up the result controls as usual.
    /// </summary>
    private void OnButton_btn_allview(GameObject go)
    {
        SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/FX_Skillcard_Get2", isBGM = false });
        for (var i = 0; i < _arg._LstSkillCard.Count; i++)
        {
            var slotNum = _dicSlotNums[_arg._LstSkillCard.Count][i];
            if (_overturnCard[slotNum])
                continue;

            ProcessCardClick(slotNum, false);
        }
    }

    /// <summary>
    /// Asks the skill screen's gacha popup to draw again with the same gacha info, or shows an OK
    /// message when that popup is not enabled. The result popup closes in every case, including
    /// when the skill screen is not the root UI.
    /// </summary>
    private void OnButton_btn_onemore(GameObject go)
    {
        GUIskill gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
        if (gui != null)
        {
            if (gui.IsEnableGachaPopup())
                gui._popupGacha.RedrawByPopupResult(_arg._gachaInfo);
           else
            {
                PopupManager.ShowPopupEx(new PopupInfo()
                {
                    popupType = PopupManager.POPUPTYPE.OK,
                    message = StringManager.Instance().GetString("shop_0980")
                });
            }
        }

        Close();
    }

    private void OnButton_btn_card_0(GameObject go)
    {
        ProcessCardClick(0, true);
    }

    private void OnButton_btn_card_1(GameObject go)
    {
        ProcessCardClick(1, true);
    }

    private void OnButton_btn_card_2(GameObject go)
    {
        ProcessCardClick(2, true);
    }

    private void OnButton_btn_card_3(GameObject go)
    {
        ProcessCardClick(3, true);
    }

    private void OnButton_btn_card_4(GameObject go)
    {
        ProcessCardClick(4, true);
    }

    //****************************************
    //말풍선
    //****************************************
    private void OnButton_btn_ballon(GameObject go)
    {
        // Each press toggles the event balloon.
        _goEventBallon.SetActive(!_goEventBallon.activeSelf);
    }

    #region 부가 정보

    /// <summary>
    /// Queues one toast per bonus reward for this purchase. The bonus is looked up under buy class
    /// 1 and the product ID, and it must be the one whose buyCount equals the current buy count.
    /// </summary>
    private void ShowToastBuyProductWithReward(GACHA_MALL_INFO gachaInfo)
    {
        if (gachaInfo == null || gachaInfo.productID <= 0)
            return;

        // gacha mall
        int productId = gachaInfo.productID;
        if (productId <= 0)
            return;

        int buyClass = 1;
        // Bonus tables are keyed by buy class, then product ID; a missing key at either level
        // means no toast.
        Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> infos = GameGlobal.Instance().AllMall.GetBonusInfoList(Define.PRODUCT_TYPE.PRODUCT_TYPE_GACHA_MALL);

        if (!infos.ContainsKey(buyClass) || !infos[buyClass].ContainsKey(productId))
            return;

        PRODUCT_BONUS_INFO reward = null;

        MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, buyClass, productId);

        int buyCount = GachaPopupBase.GetBuyCount(GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD, mallInfo);
        // A buy count of 0 while the purchase count is running is treated as 3 when matching the
        // bonus.
        if (buyCount == 0 && GachaPopupBase.IsCounting((int)GachaPopupBase.GetRewardType(GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD), productId))
            buyCount = 3;

        List<PRODUCT_BONUS_INFO> bonuses = infos[buyClass][productId];
        foreach (PRODUCT_BONUS_INFO bonus in bonuses)
        {
            if (buyCount == bonus.buyCount)
            {
                reward = bonus;
                break;
            }
        }

        if (reward == null)
            return;

        // At most three rewards are shown, and an entry with item type 0 ends the list early.
        for (int i = 0; i < 3; ++i)
        {
            REWARD_ITEM_INFO item = reward.bonusReward[i];
            if (item.reward_ItemType == 0)
                break;

            string rewardStr = StringManager.Instance().GetItemCountString(item, true);
            string msg = string.Format(StringManager.Instance().GetString("MISSION_BUY_PRODUCT_WITH_REWARD_TOAST_MSG"), rewardStr);

            PopupManager.ShowToastQueue(msg);
        }
    }

    #endregion

    /// <summary>
    /// Resets the event labels to the no-timer state. A countdown starts only when gacha info is
    /// present, the ticket purchase count is running and a last bought ticket index exists.
    /// </summary>
    private void TimeSetting()
    {
        _lblTimeLimit.text = "00:00:00";
        _goEvent1More.SetActive(false);
        _goEvent1.SetActive(true);

        if (_arg._gachaInfo == null)
            return;

        if (!GachaPopupBase.IsCounting((int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET, _arg._productID))
        {
            return;
        }
        // An existing Timer on this object is reused rather than a second one being added.
        Timer t =  gameObject.GetComponent<Timer>();
        if (t == null)
            t = gameObject.AddComponent<Timer>();
        int sc_i = GameGlobal.Instance().GetLastBuyTicketSkillCardIndex();
        // With no last bought ticket index, no timer is set, though the Timer component has
        // already been added.
        if (sc_i == -1)
        {
            return;
        }
        long endTime = GameGlobal.Instance().userBuyTicketInfo.buylimittime_skill;
        long nowTime = TimeManager.GetCurrntUTCTime();
        // Remaining time is the purchase limit time minus the current UTC time, passed straight to
        // the timer.
        long spanTime = endTime - nowTime;

        t.SetTimer(spanTime, BonusTimeCb);
    }

    /// <summary>
    /// Called with the formatted remaining time. 00:00:00 restores the default event label; any
    /// other value shows the continue label with the timer text and the buy count.
    /// </summary>
    private void BonusTimeCb(string text)
    {
        if (text == "00:00:00")
        {
            _goEvent1More.SetActive(false);
            _goEvent1.SetActive(true);
            return;
        }
        _goEvent1More.SetActive(true);
        _goEvent1.SetActive(false);
        var m = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, 1, _arg._gachaInfo.productID);
        var buyCount = GachaPopupBase.GetBuyCount(GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD, m);
        // Writes priceItemValue at the current buy count with digit grouping for the resource
        // culture, and does so again on every callback.
        _lblOneMorePrice.text = _arg._gachaInfo.priceItemValue[buyCount].ToString("N0", ResourceManager.GetCultureInfo());
        _lblTimeLimit.text = text;
        _lblContinue.text = StringManager.Instance().GetSpecialString("CHARACTER_GACHA_CONTINUOUS", buyCount);

    }

}
