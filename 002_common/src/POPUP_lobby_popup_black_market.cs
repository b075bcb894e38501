/*
 * Animates a black-pearl gauge after a battle loss. The lost money is converted to pearls, and the
 * gauge runs from a start point derived from the player's current value and the gain. It stamps
 * each of four reward thresholds it reaches and starts over from zero whenever it fills. Awake
 * derives the start point, the lap count and the speed, and lays out the reward icons.
 * OnInitialized starts CoProgressBlackPearlGuage only when there was a loss. The close handler
 * resets the shared loss state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class POPUP_lobby_popup_black_market : POPUP_Base
{
    /// <summary>
    /// Fixed number of reward slots. The reward data list is indexed up to this count, so it must
    /// hold at least four entries in ascending threshold order.
    /// </summary>
    private const int               _rewardCount = 4;

    private GameObject              _goMoneyChange;
    private GameObject              _goProgressEffect;
    private GameObject              _goProgressScaleEffect;
    private UILabel                 _lblCurBlackPearlValue;
    private UIProgressBar           _barBlackPearl;
    private long                    _maxBlackPearlValue;
    /// <summary>
    /// How many more times the gauge must reach the maximum before it may stop at
    /// _endBlackPearlValue.
    /// </summary>
    private long                    _progressRotateCount;
    /// <summary>
    /// The current gauge position. It is set in Awake and advanced by the coroutine, which also
    /// clamps it onto thresholds and resets it to zero when the gauge fills.
    /// </summary>
    private double                  _startBlackPearlValue;
    private double                  _endBlackPearlValue;
    /// <summary>
    /// Gauge growth per second, because the coroutine multiplies it by Time.deltaTime.
    /// </summary>
    private double                  _gauageSpeed;
    private GameObject[]            _goRewardItem = new GameObject[_rewardCount];
    /// <summary>
    /// Rewards already stamped in the current lap, so each threshold stamps once until the gauge
    /// resets.
    /// </summary>
    private bool[]                  _bRewardOn = new bool[_rewardCount];

    protected override void Awake()
    {
        _BindComponent = false;
        base.Awake();

        _maxBlackPearlValue    = DataManager.instance._blackPearlInfo.maxBlackPearlValue;

        _lblCurBlackPearlValue = util.Find( gameObject, "progress/art_cam_1/panel/label", false ).GetComponent<UILabel>();
        _barBlackPearl         = util.Find( gameObject, "progress", false ).GetComponent<UIProgressBar>();
        _goMoneyChange         = util.Find( gameObject, "money_change", false );
        _goProgressEffect      = util.Find( gameObject, "progress/art_cam_1/panel/eff_black_market_progress", false );
        _goProgressScaleEffect = util.Find( gameObject, "progress/art_cam_1/panel/eff_black_market_progress/scale", false );

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);

        if ( 0 < GameGlobal.Instance().battleLoseMoney )
        {
            SoundManager.instance.Play( new SoundInfo { soundName = "Sound/FX_Blackperl_Start" } );
            _goMoneyChange.SetActive( true );
            _endBlackPearlValue       = GameGlobal.Instance().privileageInfo.blackpearl_value;
            // The gain is the lost money times the conversion rate, truncated toward zero by the
            // cast to long.
            long myBlackPearlValue    = (long)( GameGlobal.Instance().battleLoseMoney * DataManager.instance._blackPearlInfo.joyToPearlRateValue );
            // The gauge fills 70% of the gain per second, but no faster than 20% of the maximum
            // per second. For example, a gain of 1000 with a maximum of 2000 gives 700, capped to
            // 400.
            _gauageSpeed              = myBlackPearlValue * 0.7f;

            if ( _maxBlackPearlValue * 0.2f < _gauageSpeed )
            {
                _gauageSpeed = _maxBlackPearlValue * 0.2f;
            }

            util.Find( _goMoneyChange, "joy/joy_label", false ).GetComponent<UILabel>().text     = StringManager.Instance().GetStringFromMoney( GameGlobal.Instance().battleLoseMoney, true );
            util.Find( _goMoneyChange, "pearl/pearl_label", false ).GetComponent<UILabel>().text = myBlackPearlValue.ToString();

            // Works backwards from the current value. Whole laps come from the quotient, and the
            // remainder is taken off the end value; if it is larger than the end value, the start
            // wraps below zero into one more lap. For example, with max 1000, end 300 and gain
            // 2500: there are 2 laps, and the remainder 500 exceeds 300. So the start is 1000 -
            // 200 = 800 with 3 fills to make. With a gain of 200 instead, the start is 100 with no
            // laps.
            _progressRotateCount = myBlackPearlValue / _maxBlackPearlValue;
            long modValue        = myBlackPearlValue % _maxBlackPearlValue;
            if ( modValue <= _endBlackPearlValue )
            {
                _startBlackPearlValue = _endBlackPearlValue - modValue;
            }
            else
            {
                _startBlackPearlValue = _maxBlackPearlValue - ( modValue - _endBlackPearlValue );
                ++_progressRotateCount;
            }

            // Picks the alternative description text when some threshold lies strictly between the
            // start point and the start plus the gain.
            bool onOpenEffect     = false;
            for ( int i = 0; i < _rewardCount; ++i )
            {
                BLACK_PEARL_REWARD_INFO rewardInfo = DataManager.instance._blackPearlRewardInfoList[i];
                if ( _startBlackPearlValue < rewardInfo.limitBlackPearlValue && rewardInfo.limitBlackPearlValue < _startBlackPearlValue + myBlackPearlValue )
                {
                    onOpenEffect = true;
                }
            }

            if ( onOpenEffect )
            {
                util.Find( gameObject, "description/text_01", false ).GetComponent<UILabel>().text = StringManager.Instance().GetString("s2411");
            }
            else
            {
                util.Find( gameObject, "description/text_01", false ).GetComponent<UILabel>().text = StringManager.Instance().GetString("s2404");
            }
        }
        else
        {
            util.Find( gameObject, "description/text_01", false ).GetComponent<UILabel>().text = StringManager.Instance().GetString("s2404");
            _goProgressEffect.SetActive( false );
            _goMoneyChange.SetActive( false );
            // Without a loss, the gauge is drawn at the current value and stays still.
            _startBlackPearlValue = GameGlobal.Instance().privileageInfo.blackpearl_value;
        }

        // Ends as the highest index whose threshold the start point has already reached, or -1 if
        // none has.
        int maxRewardIndex = -1;
        for ( int count = 0; count < _rewardCount; ++count )
        {
            _goRewardItem[count]    = util.Find( gameObject, string.Format("reward_icon/secret_reward_{0}", count), false );
            
            BLACK_PEARL_REWARD_INFO rewardInfo = DataManager.instance._blackPearlRewardInfoList[count];
            string texName = StringManager.Instance().GetTextureNameFromItemType( (Define.ITEM_TYPE)rewardInfo.rewardItemInfo.reward_ItemType, rewardInfo.rewardItemInfo.reward_iteminfoID );
            UtilForNGUI.SetTexture2( util.GetComponent<UITexture>( _goRewardItem[count], "item_icon" ), texName );
            util.Find( _goRewardItem[count], "Count", false ).GetComponent<UILabel>().text = StringManager.Instance().GetCountStringFromItemType( (Define.ITEM_TYPE)rewardInfo.rewardItemInfo.reward_ItemType, rewardInfo.rewardItemInfo.reward_iteminfo_value );

            // The first label shows its threshold, and later labels show the step from the
            // previous threshold. For example, thresholds 100, 250, 500 and 1000 display 100, 150,
            // 250 and 500.
            if ( count == 0 )
            {
                util.Find( _goRewardItem[count], "Label", false ).GetComponent<UILabel>().text = rewardInfo.limitBlackPearlValue.ToString();
            }
            else
            {
                long subtractionValue = rewardInfo.limitBlackPearlValue - DataManager.instance._blackPearlRewardInfoList[count-1].limitBlackPearlValue;
                util.Find( _goRewardItem[count], "Label", false ).GetComponent<UILabel>().text = subtractionValue.ToString();
            }

            if ( rewardInfo.limitBlackPearlValue <= _startBlackPearlValue )
            {
                util.Find( _goRewardItem[count], "complete", false ).SetActive(true);
                _bRewardOn[count] = true;
                maxRewardIndex = count;
            }
            else
            {
                util.Find( _goRewardItem[count], "complete", false ).SetActive(false);
                _bRewardOn[count] = false;
            }
        }

        // Highlights the next unreached reward, which is index 0 when none is reached. When all
        // four are reached, nothing is highlighted.
        if ( maxRewardIndex + 1 < _rewardCount )
            util.Find( _goRewardItem[maxRewardIndex+1], "on", false ).SetActive( true );

        SetProgressBarValue();
        UIEventListener.Get( util.Find( gameObject, "x_button", false ) ).onClick = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        if ( 0 < GameGlobal.Instance().battleLoseMoney )
        {
            StartCoroutine( CoProgressBlackPearlGuage() );
        }
    }
    
    /// <summary>
    /// Finds the first threshold at or above the truncated gauge value and shows progress within
    /// that segment only. For example, thresholds 100 and 250 with the gauge at 180 give 80 / 150
    /// on the label, the bar and the effect's x scale.
    /// </summary>
    private void SetProgressBarValue()
    {
        long curValue = 0;
        long maxValue = 0;

        for ( int count = 0; count < _rewardCount; ++count )
        {
            BLACK_PEARL_REWARD_INFO rewardInfo = DataManager.instance._blackPearlRewardInfoList[count];
            if ( (long)_startBlackPearlValue <= rewardInfo.limitBlackPearlValue )
            {
                if (count == 0 )
                {
                    curValue = (long)_startBlackPearlValue;
                    maxValue = rewardInfo.limitBlackPearlValue;
                }
                else
                {
                    curValue = (long)_startBlackPearlValue - DataManager.instance._blackPearlRewardInfoList[count-1].limitBlackPearlValue;
                    maxValue = rewardInfo.limitBlackPearlValue - DataManager.instance._blackPearlRewardInfoList[count-1].limitBlackPearlValue;
                }

                break;
            }
        }

        _lblCurBlackPearlValue.text = string.Format( "{0} / {1}", curValue, maxValue );
        UtilForNGUI.SetSliderValue( _barBlackPearl, curValue, maxValue );
        _goProgressScaleEffect.transform.localScale = new Vector3((float)curValue/(float)maxValue, 1.0f, 1.0f);
    }

    IEnumerator CoProgressBlackPearlGuage()
    {
        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine( util.WaitAnimation( _goMoneyChange.animation, "lobby_popup_black_market_start" ) );

        _goProgressEffect.SetActive( true );
        
        while ( true )
        {
            _startBlackPearlValue += Time.deltaTime * _gauageSpeed;

            // The stop test runs before the fill test, so on the last lap the gauge halts at the
            // end value instead of filling. It then shows the completion effect for two seconds
            // and closes the popup itself.
            if ( 0 == _progressRotateCount && _endBlackPearlValue <= _startBlackPearlValue )
            {
                _startBlackPearlValue = _endBlackPearlValue;
                SetProgressBarValue();
                _goProgressEffect.SetActive( false );

                SoundManager.instance.Play( new SoundInfo { soundName = "Sound/FX_Blackperl_End" } );

                util.Find( gameObject, "progress/art_cam_1/panel/eff_black_market_progress_complete", false ).SetActive( true );
                yield return new WaitForSeconds(2.0f);
                OnButton_btn_close( null );
                yield break;
            }

            // Reaching the maximum uses up one lap and clamps the gauge, so the reset branch below
            // sees an exact match.
            if ( _maxBlackPearlValue <= _startBlackPearlValue )
            {
                --_progressRotateCount;
                _startBlackPearlValue = _maxBlackPearlValue;
            }

            int onRewardIdx = -1;
            // Only the first unstamped threshold that has been reached is handled per pass. The
            // gauge is pulled back onto that threshold, so the bar shows its segment as full while
            // the stamp animation plays.
            for ( int count = 0; count < _rewardCount; ++count )
            {
                BLACK_PEARL_REWARD_INFO rewardInfo = DataManager.instance._blackPearlRewardInfoList[count];
                if ( rewardInfo.limitBlackPearlValue <= _startBlackPearlValue && _bRewardOn[count] == false )
                {
                    _startBlackPearlValue = rewardInfo.limitBlackPearlValue;
                    onRewardIdx = count;
                    break;
                }
            }

            SetProgressBarValue();
            if ( onRewardIdx != -1 )
            {
                _bRewardOn[onRewardIdx] = true;
                yield return StartCoroutine( util.WaitAnimation( _goRewardItem[onRewardIdx].animation, "lobby_popup_black_market_stamp" ) );
                util.Find( _goRewardItem[onRewardIdx], "on", false ).SetActive( false );

                // Index 3 is the last slot, which has no next reward to highlight.
                if ( onRewardIdx != 3 )
                    util.Find( _goRewardItem[onRewardIdx+1], "on", false ).SetActive( true );
            }

            // A full gauge pauses, plays the reset animation on every reward and clears their
            // stamps. It waits for the length of the first item's reset clip, then restarts from
            // zero with reward 0 highlighted.
            if ( (long)_startBlackPearlValue == _maxBlackPearlValue )
            {
                yield return new WaitForSeconds(0.5f);
                for ( int count = 0; count < _rewardCount; ++count )
                {
                    _bRewardOn[count] = false;
                    _goRewardItem[count].animation.Play( "lobby_popup_black_market_reset" );
                }

                yield return new WaitForSeconds( _goRewardItem[0].animation["lobby_popup_black_market_reset"].length );

                util.Find( _goRewardItem[0], "on", false ).SetActive( true );
                
                _startBlackPearlValue = 0;
                SetProgressBarValue();
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Hooked to the x button and registered by name with the back button controller. The coroutine
    /// also calls it with null when the gauge finishes.
    /// </summary>
    void OnButton_btn_close( GameObject btnobj )
    {
        // Clears the shared popup flag and the loss amount, which Awake and OnInitialized read to
        // decide whether to animate, then sends the mail list request and closes.
        GameGlobal.Instance().needBlackPearlPopup = false;
        GameGlobal.Instance().battleLoseMoney  = 0;
        NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();

        PopupManager.ClosePopupEx( _PopupInfo, this.gameObject );
    }
}
