/*
 * Plays the result of a goods transcend attempt, or of an ability change, with six star slots,
 * rate labels and an ability roulette. OnInitialized reads a PopupArg, blocks the background tap
 * and starts SetInfo. SetInfo sets each star's state from the packet's transcend grade and chains
 * the animations, waiting for each one to finish. When an item reaches Define.MAX_TRANSCEND_GRADE,
 * or when only the option changed, RillGoodsOption fills the roulette and spins it to the received
 * ability. The background tap either starts that roulette or refreshes the owning
 * GUIGoodsTranscend and closes.
 */
using UnityEngine;
using System.Collections;

public class POPUP_goods_popup_transcend : POPUP_Base
{
    /// <summary>
    /// SetInfo reads _packet for a transcend result, or _changePacket when _isOnlyOptionChange is
    /// set. _owner is refreshed when the popup closes.
    /// </summary>
    public class PopupArg
    {
        public P_GC_TRANSCEND_GOODS _packet = null;
        public P_GC_TRANSCEND_ABILITY_CHANGE_GOODS _changePacket = null;
        public GUIGoodsTranscend _owner = null;
        public bool _isOnlyOptionChange = false;
    }
    POPUP_goods_popup_transcend.PopupArg _popupArg = null;

    #region Component
    GameObject _goBtnBackGround = null;
    UITexture _textureGoods;
    Animation _animation;
    UILabel _lblPrevActiveRate;
    UILabel _lblCurrentActiveRate;
    Animation _rillAnimation;
    UILabel[] _roulette_labels;
    UILabel _lblChangeOption;
    UILabel _lblItemDesc;

    /// <summary>
    /// Slot i maps to the child "star/grid/star_0" + (i + 1), so index 0 is star_01 and index 5 is
    /// star_06.
    /// </summary>
    Item_star_transcend[] _itemStar = new Item_star_transcend[6];

    void InitComponent()
    {
        _goBtnBackGround = util.Find(gameObject, "Background");
        _textureGoods = util.GetComponent<UITexture>(gameObject, "item_goods");

        for (int i = 0; i < 6; ++i)
        {
            _itemStar[i] = util.GetOrAddComponent<Item_star_transcend>(gameObject, "star/grid/star_0" + (i + 1));
            _itemStar[i].Initialize();
        }

        _animation = util.GetComponent<Animation>(gameObject);
        _lblPrevActiveRate = util.GetComponent<UILabel>(gameObject, "goods_info/info/lb_current");
        _lblCurrentActiveRate = util.GetComponent<UILabel>(gameObject, "goods_info/info/lb_naxt");
        UIEventListener.Get(_goBtnBackGround).onClick = OnButton_btn_close;
        _lblItemDesc = util.GetComponent<UILabel>(gameObject, "goods_info/lb_desc");

        // Passing true includes inactive children, so labels that are hidden in the prefab still
        // get roulette text.
        _roulette_labels = util.Find(gameObject, "transcend_option/option_info/option_rill/rill/rill_move").GetComponentsInChildren<UILabel>(true);
        _rillAnimation = util.GetComponent<Animation>(gameObject, "transcend_option/option_info");
        _lblChangeOption = util.GetComponent<UILabel>(gameObject, "transcend_option/option_info/lb_info");

    }
    #endregion
    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        _popupArg = (PopupArg)_PopupInfo.arg;

        // Keeps the background tap off until SetInfo or RillGoodsOption has finished its
        // animations; those methods turn it back on.
        util.GetComponent<BoxCollider>(_goBtnBackGround).enabled = false;
        _isRill = false;
        PlayerPrefs.SetInt("GOODS_TRANSCEND_TOOL_TIP", 1);

        // Started by name; RillGoodsOption is started the same way, with its single argument.
        StartCoroutine("SetInfo");
    }
    IEnumerator SetInfo()
    {
        Goods goods = null;
        // _packet wins when both packets are set. The option-only path below still reads
        // _changePacket.
        if (_popupArg._packet != null)
            goods = Goods.Create(_popupArg._packet.userItemInfo);
        else if (_popupArg._changePacket != null)
            goods = Goods.Create(_popupArg._changePacket.userItemInfo);

        //Set Sprite
        UtilForNGUI.SetTexture2(_textureGoods, goods._icoPath);
        _lblItemDesc.text = goods._desc_noTranscend;

        // The roulette coroutine takes over and turns the background tap back on when it ends; the
        // star animations are skipped.
        if (_popupArg._isOnlyOptionChange)
        {
            StartCoroutine("RillGoodsOption", _popupArg._changePacket.userItemInfo);
            yield break;
        }
        //Start Animation

        //start
        int changeIndex = 0;
        if (_popupArg._packet.success)
        {
            for (int i = 0; i < 6; ++i)
            {
                // Example: transcend_grade 3 marks stars 0 and 1 as transcended, star 2 as current
                // (changeIndex 2) and stars 3 to 5 as empty.
                if (_popupArg._packet.userItemInfo.transcend_grade > i + 1)
                    _itemStar[i].SetStar(Item_star_transcend.STAR_STATE.STAR_TRANSCEND);
                else if (_popupArg._packet.userItemInfo.transcend_grade == i + 1)
                {
                    int prevPora = 0;
                    // At grade 1 no lower grade is read from _goodsTranscendMap, so the previous
                    // increase stays 0.
                    if (_popupArg._packet.userItemInfo.transcend_grade > 1)
                        prevPora = DataManager.instance._goodsTranscendMap[_popupArg._packet.userItemInfo.transcend_grade -1].increase_probability;
                    int currentPora = DataManager.instance._goodsTranscendMap[_popupArg._packet.userItemInfo.transcend_grade].increase_probability;
                    // Both labels start from the goods' first rate entry. They add the
                    // increase_probability of the previous grade and of the reached grade from
                    // _goodsTranscendMap.
                    _lblPrevActiveRate.text = goods._lstRate[0] + prevPora + "%";
                    _lblCurrentActiveRate.text = goods._lstRate[0] + currentPora + "%";
                    _itemStar[i].SetStar(Item_star_transcend.STAR_STATE.STAR_CURRENT);
                    changeIndex = i;
                }
                else
                    _itemStar[i].SetStar(Item_star_transcend.STAR_STATE.STAR_6);
            }

            // Each WaitAnimation is yielded in turn, so the popup entry, the shake, the success
            // flash and the result panel play one after another.
            yield return StartCoroutine(util.WaitAnimation(_animation, "transcend_in", null));
            yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex]._animation, "transcend_star_shake", null));
            yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex]._animation, "transcend_star_success", null));
            yield return StartCoroutine(util.WaitAnimation(_animation, "transcend_success_result", null));
            // At the top grade, the next background tap runs the ability roulette instead of
            // closing.
            if (goods._transcendGrade == Define.MAX_TRANSCEND_GRADE)
                _isRill = true;
            
        }
        else
        {
            //실패했는데 이전 grade가 0일 때
            if (_popupArg._packet.beforeGrade == 0)
            {
                // The star whose index equals transcend_grade becomes current; with grade 0 that
                // is star 0. Every other star is reset to empty.
                for (int i = 0; i < 6; ++i)
                {
                    if (_popupArg._packet.userItemInfo.transcend_grade == i)
                    {
                        _itemStar[i].SetStar(Item_star_transcend.STAR_STATE.STAR_CURRENT);
                        changeIndex = i;
                    }
                    else
                        _itemStar[i].SetStar(Item_star_transcend.STAR_STATE.STAR_6);
                }

                yield return StartCoroutine(util.WaitAnimation(_animation, "transcend_in", null));
                yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex]._animation, "transcend_star_shake", null));
                yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex]._animation, "transcend_star_fail", null));
                yield return StartCoroutine(util.WaitAnimation(_animation, "transcend_fail_result", null));
            }
            //실패했고 파괴 옵션이 없을 때!
            else if (!_popupArg._packet.advanceEnchant)
            {
                // For grade g of 1 or more, stars 0 to g-1 are transcended, stars g and g+1 are
                // current, and changeIndex is g-1. Example: g 2 gives stars 0 and 1 transcended,
                // stars 2 and 3 current, and changeIndex 1.
                for (int i = 0; i < 6; ++i)
                {
                    if (_popupArg._packet.userItemInfo.transcend_grade > i + 1)
                        _itemStar[i].SetStar(Item_star_transcend.STAR_STATE.STAR_TRANSCEND);
                    else if (_popupArg._packet.userItemInfo.transcend_grade == i + 1)
                    {
                        _itemStar[i + 2].SetStar(Item_star_transcend.STAR_STATE.STAR_CURRENT);
                        _itemStar[i + 1].SetStar(Item_star_transcend.STAR_STATE.STAR_CURRENT);
                        _itemStar[i].SetStar(Item_star_transcend.STAR_STATE.STAR_TRANSCEND);
                        changeIndex = i;
                    }
                    else if (_popupArg._packet.userItemInfo.transcend_grade == 0 && i == 0)
                    {
                        _itemStar[i + 1].SetStar(Item_star_transcend.STAR_STATE.STAR_CURRENT);
                        _itemStar[i].SetStar(Item_star_transcend.STAR_STATE.STAR_CURRENT);
                        changeIndex = i;
                    }
                }

                yield return StartCoroutine(util.WaitAnimation(_animation, "transcend_in", null));
                // Re-tests which case the loop took. Star changeIndex + 2 shakes and fails, then
                // star changeIndex + 1 plays the down clip; with g 2 that is star 3, then star 2.
                // The grade 0 case uses stars 1 and 0.
                if (_popupArg._packet.userItemInfo.transcend_grade == changeIndex + 1)
                {
                    yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex + 2]._animation, "transcend_star_shake", null));
                    yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex + 2]._animation, "transcend_star_fail", null));
                    yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex + 1]._animation, "transcend_star_down", null));
                    yield return StartCoroutine(util.WaitAnimation(_animation, "transcend_fail_result", null));
                }
                else if (_popupArg._packet.userItemInfo.transcend_grade == 0 && changeIndex == 0)
                {
                    yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex + 1]._animation, "transcend_star_shake", null));
                    yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex + 1]._animation, "transcend_star_fail", null));
                    yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex]._animation, "transcend_star_down", null));
                    yield return StartCoroutine(util.WaitAnimation(_animation, "transcend_fail_result", null));
                }
            }
            //실패했는데 파괴옵션이 있을 때
            else
            {
                // For grade g, stars 0 to g-1 are transcended and star g is current, with
                // changeIndex g-1. Only star g then shakes and fails; no down clip plays. Example:
                // g 3 marks stars 0 to 2 transcended and star 3 current.
                for (int i = 0; i < 6; ++i)
                {
                    if (_popupArg._packet.userItemInfo.transcend_grade > i + 1)
                        _itemStar[i].SetStar(Item_star_transcend.STAR_STATE.STAR_TRANSCEND);
                    else if (_popupArg._packet.userItemInfo.transcend_grade == i + 1)
                    {
                        changeIndex = i;
                        _itemStar[i + 1].SetStar(Item_star_transcend.STAR_STATE.STAR_CURRENT);
                        _itemStar[i].SetStar(Item_star_transcend.STAR_STATE.STAR_TRANSCEND);
                    }
                }

                yield return StartCoroutine(util.WaitAnimation(_animation, "transcend_in", null));
                yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex + 1]._animation, "transcend_star_shake", null));
                yield return StartCoroutine(util.WaitAnimation(_itemStar[changeIndex + 1]._animation, "transcend_star_fail", null));
                yield return StartCoroutine(util.WaitAnimation(_animation, "transcend_fail_result", null));
            }
        }

        util.GetComponent<BoxCollider>(_goBtnBackGround).enabled = true;
    }

    /// <summary>
    /// Set only after a successful transcend reaches the top grade. It is cleared once the roulette
    /// starts, so the following tap closes the popup.
    /// </summary>
    bool _isRill = false;
    void OnButton_btn_close(GameObject goBtn)
    {
        if (_isRill)
        {
            // Reads _packet, so this path serves the transcend result and not the option-change
            // case.
            StartCoroutine("RillGoodsOption", _popupArg._packet.userItemInfo);
            _isRill = false;
        }
        else
        {
            // Refreshes whichever sub-view of the owner matches its current state before the popup
            // goes away; any other state refreshes nothing.
            if (_popupArg._owner._transcendState == GUIGoodsTranscend.TRANSCEND_STATE.TRANSCEND)
                _popupArg._owner._transcendProcess.Refresh();
            else if (_popupArg._owner._transcendState == GUIGoodsTranscend.TRANSCEND_STATE.TRANSCEND_FULL)
                _popupArg._owner._transcendFinish.Refresh();

            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
        }
    }

    /// <summary>
    /// Hides the star, info and title panels and plays the roulette so that it lands on
    /// userItemInfo.transcend_ability. That ability is looked up first because its description is
    /// shown whether or not the candidate table exists.
    /// </summary>
    IEnumerator RillGoodsOption(USER_ITEM_GOODS userItemInfo)
    {
        util.GetComponent<BoxCollider>(_goBtnBackGround).enabled = false;

        util.Find(gameObject, "star").SetActive(false);
        util.Find(gameObject, "goods_info").SetActive(false);
        util.Find(gameObject, "title").SetActive(false);

        Goods goods = Goods.Create(userItemInfo);

        GOODS_TRANSCEND_ABILITY transcendAbility = DataManager.instance._goodsTranscendAbilityMap[userItemInfo.transcend_ability];

        //setLabel
        if (DataManager.instance._goodsTranscendAbiltyProbMap.ContainsKey(goods._transcendAbilityProb))
        {

            // Labels cycle through the candidate list and wrap to the start when it runs out.
            // Example: candidates A, B and C fill the labels A, B, C, A, B, C and so on.
            System.Collections.Generic.List<int> lstAbility = DataManager.instance._goodsTranscendAbiltyProbMap[goods._transcendAbilityProb];
            int index = 0;
            for (int i = 0; i < _roulette_labels.Length; ++i)
            {
                if (index >= lstAbility.Count)
                    index = 0;
                GOODS_TRANSCEND_ABILITY ability = DataManager.instance._goodsTranscendAbilityMap[lstAbility[index]];
                if (ability != null)
                    _roulette_labels[i].text = StringManager.Instance().GetString(ability.ability_Name);
                ++index;
            }
            // After the fill, the label at index 17 is overwritten with the received ability's
            // name.
            _roulette_labels[17].text = StringManager.Instance().GetString(transcendAbility.ability_Name);
        }
        yield return StartCoroutine(util.WaitAnimation(_animation, "transcend_option", null));

        _lblChangeOption.text = StringManager.Instance().GetGoodsTranscendAbilityDesc(transcendAbility.ability_id);

        // ability_rare_grade 1 picks the "transcend_option_rotation" clip, and any other value
        // picks the normal one. Both branches turn the background tap back on afterwards.
        if (transcendAbility.ability_rare_grade == 1)    //rare Goods
        {
            yield return StartCoroutine(util.WaitAnimation(_rillAnimation, "transcend_option_rotation", null));
            util.GetComponent<BoxCollider>(_goBtnBackGround).enabled = true;
        }
        else
        {
            yield return StartCoroutine(util.WaitAnimation(_rillAnimation, "transcend_option_rotation_normal", null));
            util.GetComponent<BoxCollider>(_goBtnBackGround).enabled = true;
        }
    }

    /// <summary>
    /// One star slot with three child images, of which SetStar shows exactly one. Initialize must
    /// run before SetStar or _animation is used, because it finds the references both of them rely
    /// on.
    /// </summary>
    class Item_star_transcend : MonoBehaviour
    {
        public enum STAR_STATE
        {
            STAR_6,
            STAR_TRANSCEND,
            STAR_CURRENT
        }

        GameObject _goStar6;
        GameObject _goStarTranscend;
        GameObject _goStarCurrent;
        public Animation _animation;


        STAR_STATE _state = STAR_STATE.STAR_6;
        public void Initialize()
        {
            InitComponent();
        }

        void InitComponent()
        {
            _goStar6 = util.Find(gameObject, "star_6");
            _goStarTranscend = util.Find(gameObject, "star_transcend");
            _goStarCurrent = util.Find(gameObject, "star_current");
            _animation = util.GetComponent<Animation>(gameObject);
        }

        public void SetStar(STAR_STATE state)
        {
            if (state == STAR_STATE.STAR_6)
            {
                _goStar6.SetActive(true);
                _goStarTranscend.SetActive(false);
                _goStarCurrent.SetActive(false);
            }
            else if (state == STAR_STATE.STAR_TRANSCEND)
            {
                _goStar6.SetActive(false);
                _goStarTranscend.SetActive(true);
                _goStarCurrent.SetActive(false);
            }
            else if (state == STAR_STATE.STAR_CURRENT)
            {
                _goStar6.SetActive(false);
                _goStarTranscend.SetActive(false);
                _goStarCurrent.SetActive(true);
            }
        }
    }
}
