/*
 * A popup for choosing how to bet on one board block: Show records the block, resets the low/high
 * choice, fills the toll labels and raises the local player's HUD into the popup. SelectLowBetting
 * and SelectHighBetting set _bettingType and recompute the projected toll and the fee from the
 * block's toll, its current multiplier, buff data and the room multiplier. Close lowers the HUD,
 * restores the base UI and reports the chosen type, or 0 when not betting, to _main.OnUseBetting.
 * Show must run before either select method, because both read _block and _blockID, which only
 * Show sets.
 */
using UnityEngine;

public class popup_betting_stack : popup_base
{
    int _blockID;
    ingame_main.Block _block;
    GameObject _goBlock;
    /// <summary>
    /// Betting level passed to OnUseBetting: 1 for low, 2 for high, set to 0 in Close when betting
    /// is declined; Show does not change it.
    /// </summary>
    int _bettingType = 1;

    GameObject _goBtnLowBetting;
    GameObject _goBtnHighBetting;
    GameObject _goSelectLowBetting;
    GameObject _goSelectHighBetting;

    GameObject _goBtnBettingOn;
    GameObject _goBtnBettingOff;
    GameObject _goBtnBettingNone;

    UILabel _nowTollLabel;
    UILabel _applyTollLabel;
    UILabel _bettingFeeLabel;

    /// <summary>
    /// Index 0 is the tooltip shown when the popup opens and index 1 the one shown after a choice,
    /// both under _goToolTipRoot.
    /// </summary>
    GameObject[] _goToolTip = new GameObject[2];
    GameObject _goToolTipRoot;
    bool _showToolTip = false;

    /// <summary>
    /// Added to each betting buff value; it is 1 only when the room's dayBuffIndex is 3, and 0
    /// otherwise.
    /// </summary>
    double _bettingTodayEffectValue = 0;

    // Use this for initialization
    void Awake()
    {
        _goBtnLowBetting = util.FindChildRecursive(base.gameObject.transform, "betting_button_icon_x2").gameObject;
        _goSelectLowBetting = util.FindChildRecursive(_goBtnLowBetting.transform, "img_select").gameObject;

        // The click handlers are bound by method name through EventDelegate, so renaming
        // SelectLowBetting, SelectHighBetting or Ok breaks these bindings without a compile error.
        UIEventTrigger trigger = _goBtnLowBetting.AddComponent<UIEventTrigger>();
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "SelectLowBetting");
        trigger.onClick.Add(eventDelegate);

        _goBtnHighBetting = util.FindChildRecursive(base.gameObject.transform, "betting_button_icon_x4").gameObject;
        _goSelectHighBetting = util.FindChildRecursive(_goBtnHighBetting.transform, "img_select").gameObject;

        trigger = _goBtnHighBetting.AddComponent<UIEventTrigger>();
        eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "SelectHighBetting");
        trigger.onClick.Add(eventDelegate);

        // A single "Ok" delegate is shared by the on and none buttons; the off button gets no
        // trigger here.
        eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "Ok");

        _goBtnBettingOff = util.FindChildRecursive(base.gameObject.transform, "betting_button_off").gameObject;
        _goBtnBettingOn = util.FindChildRecursive(base.gameObject.transform, "betting_button_on").gameObject;
        trigger = _goBtnBettingOn.AddComponent<UIEventTrigger>();
        trigger.onClick.Add(eventDelegate);
        _goBtnBettingNone = util.FindChildRecursive(base.gameObject.transform, "betting_button_none").gameObject;
        trigger = _goBtnBettingNone.AddComponent<UIEventTrigger>();
        trigger.onClick.Add(eventDelegate);

        _nowTollLabel = util.FindChildRecursive(base.gameObject.transform, "text_now_toll").gameObject.GetComponent<UILabel>();
        _applyTollLabel = util.FindChildRecursive(base.gameObject.transform, "text_apply_toll").gameObject.GetComponent<UILabel>();
        _bettingFeeLabel = util.FindChildRecursive(_goBtnBettingOn.transform, "betting_fee").gameObject.GetComponent<UILabel>();

        // In free play the fee label on the confirm button is hidden and a FREE image shows in its
        // place.
        if (PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
        {
            util.FindChildRecursive(_goBtnBettingOn.transform, "img_text_FREE").gameObject.SetActive(true);
            util.FindChildRecursive(_goBtnBettingOn.transform, "betting_fee").gameObject.SetActive(false);
        }
        else
        {
            util.FindChildRecursive(_goBtnBettingOn.transform, "img_text_FREE").gameObject.SetActive(false);
            util.FindChildRecursive(_goBtnBettingOn.transform, "betting_fee").gameObject.SetActive(true);
        }

        // Raising _bettingTodayEffectValue to 1 adds one to each buff multiplier, and the x2/x4
        // button sprites are swapped to match.
        if (GameGlobal.Instance().RoomInfo.dayBuffIndex == 3)
        {
            _bettingTodayEffectValue = 1;

            util.Find(_goBtnLowBetting, "img_x2").GetComponent<UISprite>().spriteName = "ingame_img_x3";
            util.Find(_goBtnLowBetting, "complete_type/img_x2").GetComponent<UISprite>().spriteName = "ingame_img_x3";
            util.Find(_goBtnHighBetting, "img_4x").GetComponent<UISprite>().spriteName = "ingame_img_x5";
            util.Find(_goBtnHighBetting, "disabled_type/img_4x").GetComponent<UISprite>().spriteName = "ingame_img_x5";
        }

        _goToolTipRoot = util.Find(base.gameObject, "guide_tutorial");
        _goToolTip[0] = util.Find(base.gameObject, "guide_tutorial/01");
        _goToolTip[1] = util.Find(base.gameObject, "guide_tutorial/02");
    }

    /// <summary>
    /// Outside free play the arrow image follows the confirm button's visibility; in free play it
    /// is left as it is.
    /// </summary>
    void ShowBtnBettingOn(bool bShow)
    {
        _goBtnBettingOn.SetActive(bShow);

        if(!PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
            util.Find(_goBtnBettingOn, "img_joy_arrow", false).SetActive(bShow);
    }

    public void Show(int blockID, int curStackCount, bool isEnableBetting2, int userLevel)
    {
        // During the in-game tutorial the back button is not hooked to Cancel.
        if(GameGlobal.Instance().isIngameTutorial == false)
        {
            BackButtonController.instance.AddComponentEvent(this, "Cancel");
        }

        _blockID = blockID;
        _block = _main.GetBlock(blockID);
        _goBlock = _main.GetRegion(blockID);

        // Resets the popup to the unselected state: no highlight and only the off button visible,
        // until a select method runs.
        _goSelectLowBetting.SetActive(false);
        _goSelectHighBetting.SetActive(false);
        ShowBtnBettingOn(false);
        _goBtnBettingOff.SetActive(true);
        _goBtnBettingNone.SetActive(false);

        if (isEnableBetting2)
        {
            _goBtnHighBetting.GetComponent<UIButton>().isEnabled = true;
            util.FindChildRecursive(_goBtnHighBetting.transform, "disabled_type").gameObject.SetActive(false);
        }
        else
        {
            _goBtnHighBetting.GetComponent<UIButton>().isEnabled = false;
            util.FindChildRecursive(_goBtnHighBetting.transform, "disabled_type").gameObject.SetActive(true);
        }

        var textBlockName = util.FindChildRecursive(this.gameObject.transform, "text_block_name").gameObject;
        textBlockName.GetComponent<UILabel>().text = StringManager.Instance().GetString(_goBlock.GetComponent<block_link>().blockName);

        // Both labels start at the current toll; the applied toll changes only when a betting
        // level is chosen.
        _nowTollLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetBlockCurrentToll(_block), true);
        _applyTollLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetBlockCurrentToll(_block), true);

        // The tooltip appears only when the user is below the configured level limit and that
        // limit entry has its tutorial flag set.
        if (userLevel < DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_INGAME_TOOL_TIP).limitLevel && DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_INGAME_TOOL_TIP).tutorial)
        {
            _showToolTip = true;
            SetToolTip(0);
        }
        else
        {
            _showToolTip = false;
            _goToolTipRoot.SetActive(false);
        }

        base.Show();
        StartCoroutine(MoveMyHud(true));
    }

    /// <summary>
    /// Runs only outside free play. Going up, it gives the HUD its own UIPanel at depth 101, waits
    /// the length of the popup's open animation, refreshes the joy money text, moves the HUD to the
    /// popup's marker over 0.1 seconds and then starts the slide-in animation without waiting.
    /// Going down, it removes that panel, waits for the slide-out animation, then starts moving the
    /// HUD back to its origin at scale 1 without waiting.
    /// </summary>
    System.Collections.IEnumerator MoveMyHud(bool bUp)
    {
        if (!PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
        {
            GamePlayer gPlayer = _main.GetPlayInfo(_main.CurrentMyPlayerID);
            if (gPlayer != null)
            {
                if (bUp)
                {
                    gPlayer.HUD.AddComponent<UIPanel>().depth = 101;

                    yield return new WaitForSeconds(this.gameObject.GetComponent<Animation>()["common_popup_in"].length);

                    UILabel joyMoneyLabel = util.FindChildRecursive(gPlayer.HUD.transform, "move_txt_joy").gameObject.GetComponent<UILabel>();
                    joyMoneyLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetPlayer(_main.CurrentMyPlayerID).JoyMoney, true);

                    Transform targetTrans = util.FindChildRecursive(this.gameObject.transform, "HUD_01_position");

                    yield return StartCoroutine(gPlayer.MovePlayerHUD(targetTrans.position, targetTrans.localScale, 0.1f));
                    StartCoroutine(util.WaitAnimation(gPlayer.HUD.GetComponent<Animation>(), "ingame_hud_bottom_move_joy_in"));
                }
                else
                {
                    GameObjectEx.RemoveComponent(gPlayer.HUD, typeof(UIPanel));

                    yield return StartCoroutine(util.WaitAnimation(gPlayer.HUD.GetComponent<Animation>(), "ingame_hud_bottom_move_joy_out"));

                    StartCoroutine(gPlayer.MovePlayerHUD(gPlayer.HUDOriginPos, new Vector3(1, 1, 1), 0.1f));
                }
            }
        }
    }

    protected override System.Collections.IEnumerator Close(bool useBetting)
    {
        // The HUD is lowered and the popup's close animation finishes before OnUseBetting is
        // called, so the game reacts only after the popup is visually gone.
        yield return StartCoroutine(MoveMyHud(false));

        _main.ActiveBaseUI(true);
        _main.InGamePopupManager.ResetCurPopup();

        yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "common_popup_out"));

        if(useBetting == false)
        {
            // 배팅 취소
            _bettingType = 0;
        }

        // _blockID still holds the block given to Show.
        _main.OnUseBetting(_bettingType, _blockID);

        this.gameObject.SetActive(false);
    }
    
    public void SelectLowBetting()
    {
        _goSelectLowBetting.SetActive(true);
        _goSelectHighBetting.SetActive(false);
        ShowBtnBettingOn(true);
        _goBtnBettingOff.SetActive(false);
        _goBtnBettingNone.SetActive(false);

        _bettingType = 1;

        BUFF_INFO bettingType_1Info = DataManager.instance.GetBuffInfo(BUFF_TYPE.BFT_BETTING_TYPE_1);

        // The projected toll is block toll × multiplier × (buff value + day effect) × room
        // multiplyValue × 0.01; for example a toll of 1000, block multiplier 1, buff value 2 and
        // room value 100 give 1000 × 2 × 100 × 0.01 = 2000, and with the day effect the buff
        // becomes 3 and the result 3000.
        double betMultiplyValue = _block.GetMultiplyValue();
        double bettingType_1BuffValue = bettingType_1Info.value + _bettingTodayEffectValue;
        betMultiplyValue *= bettingType_1BuffValue;
        _applyTollLabel.text = StringManager.Instance().GetStringFromMoney(util.GetMoneyFromDoubleType(_block.GetToll(_block.Grade()) * betMultiplyValue * GameGlobal.Instance().RoomInfo.multiplyValue * 0.01), true);

        // The fee shown is for a full type 1 bet.
        _bettingFeeLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetBettingFee(_block, _bettingType), true);

        SetToolTip(1);
    }
    
    public void SelectHighBetting()
    {
        _goSelectLowBetting.SetActive(false);
        _goSelectHighBetting.SetActive(true);
        ShowBtnBettingOn(true);
        _goBtnBettingOff.SetActive(false);
        _goBtnBettingNone.SetActive(false);

        _bettingType = 2;

        // The low-bet buff already on the block, if any, decides whether the multiplier and fee
        // are computed as an upgrade.
        blockBuff_control blockBuff = _main.GetBlockBuff(_blockID);
        BUFF_INFO bettingType_1BuffInfo = blockBuff.GetBuffByType(BUFF_TYPE.BFT_BETTING_TYPE_1);
        BUFF_INFO bettingType_2Info = DataManager.instance.GetBuffInfo(BUFF_TYPE.BFT_BETTING_TYPE_2);

        double betMultiplyValue = _block.GetMultiplyValue();

        if (bettingType_1BuffInfo != null)
        {
            // 선택 배팅이 있다면
            double bettingType_1BuffValue = bettingType_1BuffInfo.value + _bettingTodayEffectValue;
            // The block's multiplier already contains the low-bet factor, so it is divided out
            // before the high-bet factor is applied; for example, with multiplier 2, low value 2
            // and high value 4, the result is 2 / 2 × 4 = 4.
            betMultiplyValue /= bettingType_1BuffValue;
            double bettingType_2BuffValue = bettingType_2Info.value + _bettingTodayEffectValue;
            betMultiplyValue *= bettingType_2BuffValue;

            // For an upgrade only the difference between the type 2 and type 1 fees is shown.
            _bettingFeeLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetBettingFee(_block, _bettingType) - _main.GetBettingFee(_block, 1), true);
        }
        else
        {
            // 배팅이 없다면
            double bettingType_2BuffValue = bettingType_2Info.value + _bettingTodayEffectValue;
            betMultiplyValue *= bettingType_2BuffValue;

            _bettingFeeLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetBettingFee(_block, 2), true);
        }

        _applyTollLabel.text = StringManager.Instance().GetStringFromMoney(util.GetMoneyFromDoubleType(_block.GetToll(_block.Grade()) * betMultiplyValue * GameGlobal.Instance().RoomInfo.multiplyValue * 0.01), true);

        // With the dummy server in use, the high-bet choice is also reported to it.
        if (_main.UseDummyServer)
            _main.DummyServer.ClickBettingSelect();

        SetToolTip(1);
    }

    

    /// <summary>
    /// Does nothing unless Show enabled tooltips. Otherwise it hides everything first, so a step
    /// other than 0 or 1 leaves the whole tooltip root hidden.
    /// </summary>
    private void SetToolTip(int step)
    {
        if (_showToolTip == false)
            return;

        _goToolTipRoot.SetActive(false);
        _goToolTip[0].SetActive(false);
        _goToolTip[1].SetActive(false);

        if (step == 0)
        {
            _goToolTipRoot.SetActive(true);
            _goToolTip[0].SetActive(true);
        }
        else if (step == 1)
        {
            _goToolTipRoot.SetActive(true);
            _goToolTip[1].SetActive(true);
        }
    }
}
