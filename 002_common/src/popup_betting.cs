/*
 * Betting popup for a board block, built on popup_base. Awake finds the three bet buttons and the
 * confirm buttons and attaches click handlers by method name. Show sets the buttons from the
 * block's buffs and the player's money, then lifts the player's HUD above the popup. The Select
 * methods store _bettingType and recompute the preview toll and the fee. Ok, Cancel or the timer
 * reach the overridden Close, which moves the HUD back and reports the chosen type to the main
 * game object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//베팅
public class popup_betting : popup_base
{
    /// <summary>
    /// 0 means no bet, 1 the low bet and 2 the high bet; Close passes it to OnUseBetting.
    /// </summary>
    int _bettingType = 0;

    int _blockID;
    ingame_main.Block _block;
    GameObject _goBlock;
   
    GameObject _goBtnNoneBetting;
    GameObject _goBtnLowBetting;
    GameObject _goBtnHighBetting;

    GameObject _goSelectNoneBetting;
    GameObject _goSelectLowBetting;
    GameObject _goSelectHighBetting;

    GameObject _goBtnBettingOn;
    GameObject _goBtnBettingOff;
    GameObject _goBtnBettingNone;

    UILabel _nowTollLabel;
    UILabel _applyTollLabel;
    UILabel _bettingFeeLabel;

    GameObject _goToolTipRoot;
    bool _showToolTip = false;
    /// <summary>
    /// Two tooltip steps: [0] is shown when the popup opens, [1] after any bet choice.
    /// </summary>
    GameObject[] _goToolTip = new GameObject[2];

    /// <summary>
    /// Added to each betting buff value. It is 0 unless the daily buff in Awake sets it to 1.
    /// </summary>
    double _bettingTodayEffectValue;
    
    void Awake()
    {
        _goBtnNoneBetting = util.FindChildRecursive(this.gameObject.transform, "betting_button_icon_x1", false).gameObject;
        _goSelectNoneBetting = util.FindChildRecursive(_goBtnNoneBetting.transform, "img_select", false).gameObject;
        UIEventTrigger evt = _goBtnNoneBetting.AddComponent<UIEventTrigger>();
        EventDelegate del;
        del = new EventDelegate();
        // The handler is bound by method name, so renaming SelectNoneBetting, SelectLowBetting,
        // SelectHighBetting or Ok breaks the buttons without a compile error.
        del.Set(this, "SelectNoneBetting");
        evt.onClick.Add(del);

        _goBtnLowBetting = util.FindChildRecursive(this.gameObject.transform, "betting_button_icon_x2", false).gameObject;
        _goSelectLowBetting = util.FindChildRecursive(_goBtnLowBetting.transform, "img_select", false).gameObject;
        evt = _goBtnLowBetting.AddComponent<UIEventTrigger>();
        del = new EventDelegate();
        del.Set(this, "SelectLowBetting");
        evt.onClick.Add(del);

        _goBtnHighBetting = util.FindChildRecursive(this.gameObject.transform, "betting_button_icon_x4", false).gameObject;
        _goSelectHighBetting = util.FindChildRecursive(_goBtnHighBetting.transform, "img_select", false).gameObject;
        evt = _goBtnHighBetting.AddComponent<UIEventTrigger>();
        del = new EventDelegate();
        del.Set(this, "SelectHighBetting");
        evt.onClick.Add(del);

        // One Ok delegate is shared by the "on" and "none" buttons. The "off" button has no
        // handler, so it only stands as the idle state until a choice is made.
        del = new EventDelegate();
        del.Set(this, "Ok");

        _goBtnBettingOff = util.FindChildRecursive(this.gameObject.transform, "betting_button_off", false).gameObject;

        _goBtnBettingOn = util.FindChildRecursive(this.gameObject.transform, "betting_button_on", false).gameObject;
        evt = _goBtnBettingOn.AddComponent<UIEventTrigger>();
        evt.onClick.Add(del);

        _goBtnBettingNone = util.FindChildRecursive(this.gameObject.transform, "betting_button_none", false).gameObject;
        evt = _goBtnBettingNone.AddComponent<UIEventTrigger>();
        evt.onClick.Add(del);

        _nowTollLabel = util.FindChildRecursive(this.gameObject.transform, "text_now_toll", false).gameObject.GetComponent<UILabel>();
        _applyTollLabel = util.FindChildRecursive(this.gameObject.transform, "text_apply_toll", false).gameObject.GetComponent<UILabel>();
        _bettingFeeLabel = util.FindChildRecursive(_goBtnBettingOn.transform, "betting_fee", false).gameObject.GetComponent<UILabel>();
        
        
        // In free play types the fee label is swapped for a FREE image, and ShowBtnBettingOn
        // leaves the money arrow alone.
        if (PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
        {
            util.FindChildRecursive(_goBtnBettingOn.transform, "img_text_FREE", false).gameObject.SetActive(true);
            util.FindChildRecursive(_goBtnBettingOn.transform, "betting_fee", false).gameObject.SetActive(false);
        }
        else
        {
            util.FindChildRecursive(_goBtnBettingOn.transform, "img_text_FREE", false).gameObject.SetActive(false);
            util.FindChildRecursive(_goBtnBettingOn.transform, "betting_fee", false).gameObject.SetActive(true);
        }

        if(GameGlobal.Instance().RoomInfo.dayBuffIndex == 3) // 3 : 베팅X2상향
        {
            // Raises each multiplier by one, so the sprites change from x2 to x3 and from x4 to x5
            // on both the normal and the completed or disabled versions.
            _bettingTodayEffectValue = 1;
            util.Find(_goBtnLowBetting, "img_x2", false).GetComponent<UISprite>().spriteName = "ingame_img_x3"; 
            util.Find(_goBtnLowBetting, "complete_type/img_x2", false).GetComponent<UISprite>().spriteName = "ingame_img_x3";
            util.Find(_goBtnHighBetting, "img_4x", false).GetComponent<UISprite>().spriteName = "ingame_img_x5";
            util.Find(_goBtnHighBetting, "disabled_type/img_4x", false).GetComponent<UISprite>().spriteName = "ingame_img_x5";
        }

        _goToolTipRoot = util.Find(this.gameObject,"guide_tutorial",false);
        _goToolTip[0] = util.Find(this.gameObject,"guide_tutorial/01",false);
        _goToolTip[1] = util.Find(this.gameObject,"guide_tutorial/02",false);
    }

    void ShowBtnBettingOn( bool bShow )
    {
        _goBtnBettingOn.SetActive( bShow );

        // The money arrow follows the on button only in paid play types.
        if (PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == false)
        {
            util.Find(_goBtnBettingOn, "img_joy_arrow", false).SetActive(bShow);
        }
    }

    /// <summary>
    /// This overload differs from popup_base.Show. It calls the base version at the end, so Init
    /// must have set _main before it runs.
    /// </summary>
    public void Show( int blockID, long curJoyMoney,int userLevel )
    {
        if (GameGlobal.Instance().isIngameTutorial == false)
        {
            // Lets the back button cancel the popup, except during the in-game tutorial.
            BackButtonController.instance.AddComponentEvent(this, "Cancel");
        }
        
        _blockID = blockID;
        _block = _main.GetBlock( _blockID );
        _goBlock = _main.GetRegion( _blockID );
        

        // Clears all selection marks and shows only the idle "off" button, so each opening starts
        // with no choice made.
        _goSelectNoneBetting.SetActive( false );
        _goSelectLowBetting.SetActive( false );
        _goSelectHighBetting.SetActive( false );

        ShowBtnBettingOn( false );
        _goBtnBettingOff.SetActive( true );
        _goBtnBettingNone.SetActive( false );

        blockBuff_control buff = _main.GetBlockBuff(blockID);

        // If the block already carries the low-bet buff, the low option is disabled and marked as
        // done, and only a raise to high is possible.
        if( buff.GetBuffByType( BUFF_TYPE.BFT_BETTING_TYPE_1 ) != null )
        {
            _goBtnLowBetting.GetComponent<UIButton>().isEnabled = false;
            util.FindChildRecursive( _goBtnLowBetting.transform, "complete_type", false ).gameObject.SetActive( true );
        }
        else
        {
            _goBtnLowBetting.GetComponent<UIButton>().isEnabled = true;
            util.FindChildRecursive(_goBtnLowBetting.transform, "complete_type", false).gameObject.SetActive(false);
        }
        

        // The high option is disabled when the player's money is below the type-2 fee.
        if (curJoyMoney < _main.GetBettingFee(_block,2) )
        {
            _goBtnHighBetting.GetComponent<UIButton>().isEnabled = false;
            util.FindChildRecursive( _goBtnHighBetting.transform,"disabled_type",false).gameObject.SetActive(true);
        }
        else
        {
            _goBtnHighBetting.GetComponent<UIButton>().isEnabled = true;
            util.FindChildRecursive( _goBtnHighBetting.transform,"disabled_type",false).gameObject.SetActive(false);
        }
        

        GameObject goText = util.FindChildRecursive( this.gameObject.transform, "text_block_name", false ).gameObject;
        goText.GetComponent<UILabel>().text = StringManager.Instance().GetString( _goBlock.GetComponent<block_link>().blockName );

        // Both labels start at the current toll; the Select methods then overwrite the applied
        // toll with the preview.
        _nowTollLabel.text = StringManager.Instance().GetStringFromMoney( _main.GetBlockCurrentToll( _block ), true);
        _applyTollLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetBlockCurrentToll(_block), true);

        ContentLevelLimitInfo obj = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_INGAME_TOOL_TIP);
        if (userLevel < obj.limitLevel && obj.tutorial)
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
    /// Does nothing in free play types. Going up, it adds a UIPanel at depth 101 so the HUD draws
    /// over the popup. It then waits for the popup's in-animation and refreshes the money label.
    /// Last, it moves the HUD to "HUD_01_position" and starts the HUD animation without waiting for
    /// it. Going down, it removes that panel and waits for the out animation. It then moves the HUD
    /// back without waiting.
    /// </summary>
    IEnumerator MoveMyHud( bool bUp )
    {
        if (PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == false )
        {
            GamePlayer gPlayer = _main.GetPlayInfo(_main.CurrentMyPlayerID);
            if (gPlayer != null)
            {
                if (bUp)
                {
                    gPlayer.HUD.AddComponent<UIPanel>().depth = 101;
                    yield return new WaitForSeconds(this.gameObject.GetComponent<Animation>()["common_popup_in"].length);
                    UILabel joyMoneyLabel = util.FindChildRecursive(gPlayer.HUD.transform, "move_txt_joy", false).gameObject.GetComponent<UILabel>();
                    joyMoneyLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetPlayer(_main.CurrentMyPlayerID).JoyMoney, true);

                    Transform targetTrans = util.FindChildRecursive(this.gameObject.transform, "HUD_01_position", false);
                    yield return StartCoroutine(gPlayer.MovePlayerHUD(targetTrans.position, targetTrans.localScale, 0.1f));
                    StartCoroutine(util.WaitAnimation(gPlayer.HUD.GetComponent<Animation>(), "ingame_hud_bottom_move_joy_in"));
                }
                else
                {
                    gPlayer.HUD.RemoveComponent(typeof(UIPanel));
                    yield return StartCoroutine(util.WaitAnimation(gPlayer.HUD.GetComponent<Animation>(), "ingame_hud_bottom_move_joy_out"));
                    StartCoroutine(gPlayer.MovePlayerHUD(gPlayer.HUDOriginPos, new Vector3(1f, 1f, 1f), 0.1f));
                }
            }
        }
        
    }

    /// <summary>
    /// Replaces the base Close completely, so no callback runs and IsShow is not cleared here. The
    /// HUD returns first, then the base UI and the popup manager are reset. The result is reported
    /// only after the out animation.
    /// </summary>
    protected override IEnumerator Close( bool useBetting )
    {
        yield return StartCoroutine(MoveMyHud(false));
        _main.ActiveBaseUI(true);
        _main.InGamePopupManager.ResetCurPopup();
        yield return StartCoroutine( util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "common_popup_out") );
        // Cancel and the timer pass false, so a chosen bet is dropped and OnUseBetting gets 0.
        if (!useBetting) _bettingType = 0;
        _main.OnUseBetting(_bettingType, _blockID);
        this.gameObject.SetActive(false);
    }

    public void SelectNoneBetting()
    {
        _goSelectNoneBetting.SetActive( true );
        _goSelectLowBetting.SetActive( false );
        _goSelectHighBetting.SetActive( false );

        ShowBtnBettingOn( false );
        _goBtnBettingOff.SetActive( false );
        _goBtnBettingNone.SetActive( true );

        _bettingType = 0;
        // Without a bet the preview is simply the current toll.
        _applyTollLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetBlockCurrentToll(_block), true);

        SetToolTip(1);
    }
    
    public void SelectLowBetting()
    {
        _goSelectNoneBetting.SetActive( false );
        _goSelectLowBetting.SetActive( true );
        _goSelectHighBetting.SetActive( false );

        ShowBtnBettingOn( true );
        _goBtnBettingOff.SetActive( false );
        _goBtnBettingNone.SetActive( false );

        _bettingType = 1;
        BUFF_INFO buffInfo = DataManager.instance.GetBuffInfo( BUFF_TYPE.BFT_BETTING_TYPE_1 );

        double multiplyValue = _block.GetMultiplyValue();

        // For example, with toll 1000, block multiplier 1, buff value 2, no daily buff and a room
        // multiplier of 100, the result is 1000 × 2 × 100 × 0.01 = 2000. With the daily buff it is
        // 1000 × 3 × 100 × 0.01 = 3000.
        multiplyValue *= (buffInfo.value + _bettingTodayEffectValue);

        _applyTollLabel.text =
            StringManager.Instance().GetStringFromMoney(
                util.GetMoneyFromDoubleType
                (_block.GetToll(_block.Grade()) *
                multiplyValue *
                GameGlobal.Instance().RoomInfo.multiplyValue * 0.01), true); //서버에서 100으로 나누기 때문에..

        _bettingFeeLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetBettingFee(_block, 1), true);
        SetToolTip(1);
    }

    public void SelectHighBetting()
    {
        _goSelectNoneBetting.SetActive( false );
        _goSelectLowBetting.SetActive( false );
        _goSelectHighBetting.SetActive( true );

        ShowBtnBettingOn( true );
        _goBtnBettingOff.SetActive( false );
        _goBtnBettingNone.SetActive( false );

        _bettingType = 2;

        blockBuff_control buff = _main.GetBlockBuff(_blockID);
        BUFF_INFO lowBettingBuff = buff.GetBuffByType(BUFF_TYPE.BFT_BETTING_TYPE_1);

        BUFF_INFO highBettingBuff = DataManager.instance.GetBuffInfo( BUFF_TYPE.BFT_BETTING_TYPE_2 );

        double modifiedMuliplyValue = _block.GetMultiplyValue();
        // An existing low bet is already inside the block's multiplier, so its factor is divided
        // out before the high one is applied. For example, a multiplier of 2 from a low buff of 2,
        // with a high buff of 4, gives 2 / 2 × 4 = 4. The fee shown is then only the difference
        // between the type-2 and type-1 fees.
        if( lowBettingBuff != null )
        {
            modifiedMuliplyValue /= (lowBettingBuff.value + _bettingTodayEffectValue);
            modifiedMuliplyValue *= (highBettingBuff.value + _bettingTodayEffectValue);

            _bettingFeeLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetBettingFee(_block, 2) - _main.GetBettingFee(_block, 1), true);
        }
        else
        {
            modifiedMuliplyValue *= (highBettingBuff.value + _bettingTodayEffectValue);

            _bettingFeeLabel.text = StringManager.Instance().GetStringFromMoney(_main.GetBettingFee(_block, 2), true);
        }

        _applyTollLabel.text = 
            StringManager.Instance().GetStringFromMoney(
                util.GetMoneyFromDoubleType
                (_block.GetToll(_block.Grade()) * 
                modifiedMuliplyValue * 
                GameGlobal.Instance().RoomInfo.multiplyValue * 0.01 ), true); //서버에서 100으로 나누기 때문에..
        // The dummy server is told about the high-bet choice so it can advance its scripted flow.
        if (_main.UseDummyServer)
        {
            _main.DummyServer.ClickBettingSelect();
        }

        SetToolTip(1);
    }

    /// <summary>
    /// Does nothing unless Show turned tooltips on. It hides both steps, then shows the requested
    /// one; any step other than 0 or 1 leaves all of them hidden.
    /// </summary>
    void SetToolTip(int step)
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
