/*
 * Shows a popup after a lost or disconnected game that offers to buy back part of the lost joy
 * with cash while a recovery window is open. OnInitialized binds the controls and reads a bool
 * from the popup argument. When that bool is false it stores the open time in PlayerPrefs. It then
 * draws once and starts a coroutine that redraws every second. The nested Comp holds the shared
 * buttons and labels, and NormalComp (through BaseComp) decides which of them show by reading this
 * popup's channel and disconnect properties. Both close paths reset the game record to a normal
 * end before closing the popup.
 */
using System.Collections;
using UnityEngine;

public class POPUP_common_popup_joy_recovery : POPUP_Base
{
    /// <summary>
    /// Unboxed from the popup argument; false shows the disconnect panel and stamps the open time,
    /// true shows the lose panel.
    /// </summary>
    private bool _isOpenedByUserClick;

    private Comp _c = new Comp();
    private NormalComp _nc = new NormalComp();

    /// <summary>
    /// True only when the last game's end type is GET_DISCONNECTED; Close sets it back to
    /// GET_NORMAL, so this reads false afterward.
    /// </summary>
    private bool _isDisconnect
    {
        get
        {
            return GameGlobal.Instance().gameRecordInfo.lastType == (int)Define.GAME_END_TYPE.GET_DISCONNECTED;
        }
    }

    /// <summary>
    /// A missing channel grade entry counts as not possible, so the use buttons hide instead of
    /// throwing.
    /// </summary>
    private bool _isJoyRecoveryPossibleChannel
    {
        get
        {
            var chInfo = DataManager.instance.GetChannelGradeInfo(GameGlobal.Instance().gameRecordInfo.lastGameType);
            if (chInfo == null)
                return false;

            return chInfo.joyRecovery > 0;
        }
    }

	private void InitComponent()
	{
        _c.Initialize(gameObject);
        // This panel gets the popup as its owner so that its Refresh can reach _c and this popup's
        // private properties.
        _nc.Initialize(util.Find(gameObject, "lose_disconect", false), this);

        // The back board, the back button and all three close buttons share one handler, so each
        // of them clears the last game record.
        _cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        UIEventListener.Get(_c._goBtnClose).onClick = OnButton_btn_close;
        UIEventListener.Get(_c._goBtnCloseIco).onClick = OnButton_btn_close;
        UIEventListener.Get(_c._goBtnCloseNoChannel).onClick = OnButton_btn_close;

        UIEventListener.Get(_c._goBtnItem).onClick = OnButton_btn_use_item;
	}

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // arg must hold a boxed bool; the cast throws on anything else.
        _isOpenedByUserClick = (bool)_PopupInfo.arg;
        if(_isOpenedByUserClick == false)
        {
            // Stored as decimal text of the UTC time value, which GetJoyRecoveryPossibleMin parses
            // back with long.Parse.
            var possibleMinStr = TimeManager.GetCurrntUTCTime().ToString();
            PlayerPrefs.SetString(PlayerPrefsKey.LAST_JOY_RECOVERY_POPUP_OPEN_TIME, possibleMinStr);
        }

        // Refresh runs first because CoTime exits at once on channels without recovery, leaving
        // this as the only draw.
        Refresh();
        RefreshTime();
    }

    private void Refresh()
    {
        _nc._go.SetActive(true);
        _nc.Refresh();

        _nc._goDisconnect.SetActive(!_isOpenedByUserClick);
        _nc._goLose.SetActive(_isOpenedByUserClick);

        var joyStr = StringManager.Instance().GetStringFromMoney(util.GetRecoverableJoy(), true);
        _c._lblMinusJoy.text = string.Format("-{0}", joyStr);

        int joyRecoveryCount = GameGlobal.Instance().GetJoyRecoveryCount();
        _c._lblRemainedRecoveryCount.text = StringManager.Instance().GetSpecialString("Joy_Protect_03", joyRecoveryCount);

        var chInfo = DataManager.instance.GetChannelGradeInfo(GameGlobal.Instance().gameRecordInfo.lastGameType);
        // Missing channel info shows a zero ratio rather than failing.
        var joyRecovery = chInfo != null ? chInfo.joyRecovery : 0;
        _c._lblJoyRecoverRatio.text = StringManager.Instance().GetSpecialString("Joy_Protect_02", joyRecovery, GetJoyRecoveryPossibleMin());
        
        // The price is written only if _nc.Refresh above just made the use button visible;
        // otherwise the label keeps its old text.
        if (_c._goBtnItem.activeSelf && chInfo != null)
        {
            var price = GetRecoveryPrice();
            _c._lblJoyRecoveryPrice.text = price.ToString("N0", ResourceManager.GetCultureInfo());
        }
    }

    private int GetRecoveryPrice()
    {
        var chInfo = DataManager.instance.GetChannelGradeInfo(GameGlobal.Instance().gameRecordInfo.lastGameType);
        if (chInfo == null)
            return 0;

        var recoveryRate = chInfo.joyRecovery / 100.0;
        // Example: joyRecovery 30 gives a rate of 0.3; with 1,000,000 recoverable joy and
        // joyRecoveryPerCash 1,000, the price is 1,000,000 × 0.3 / 1,000 = 300, and the cast
        // truncates any fraction.
        var price = (int)(util.GetRecoverableJoy() * recoveryRate / chInfo.joyRecoveryPerCash);

        return price;
    }

    public int GetJoyRecoveryPossibleMin()
    {
        // With no stored time, "0" makes the elapsed time the whole current time value, so the
        // result falls to the floor of 1.
        var openTimeString = PlayerPrefs.GetString(PlayerPrefsKey.LAST_JOY_RECOVERY_POPUP_OPEN_TIME, "0");
        var openTimeInt = long.Parse(openTimeString);
        var nowTimeInt = TimeManager.GetCurrntUTCTime();
        var diffTime = nowTimeInt - openTimeInt;
        diffTime = System.Math.Max(1, diffTime);

        long joyRecoveryTimeShortSecond = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.JOY_RECOVERY_TIME) * 60;
        // Example: JOY_RECOVERY_TIME 30 gives 1,800 s; 600 s after opening, (1800 − 600) / 60 = 20
        // minutes. Integer division rounds down, and once the window has passed the clamp below
        // keeps showing 1.
        var possibleMin = (joyRecoveryTimeShortSecond - diffTime) / 60;
        possibleMin = System.Math.Max(1, possibleMin);

        return (int)possibleMin;
    }

    public void RefreshTime()
    {
        // Stopped by name, so a loop started earlier ends before the new one starts.
        StopCoroutine("CoTime");
        StartCoroutine("CoTime");
    }

    /// <summary>
    /// True only when the channel allows recovery and at least one recovery remains, the same test
    /// BaseComp uses to show the use button.
    /// </summary>
    private bool CanUseRecovery()
    {
        if (!_isJoyRecoveryPossibleChannel)
            return false;

        var joyRecoveryCount = GameGlobal.Instance().GetJoyRecoveryCount();
        if (joyRecoveryCount <= 0)
            return false;

        return true;
    }

    /// <summary>
    /// Each tick calls the full Refresh, so the button set follows recovery counts that change
    /// elsewhere while the popup is open.
    /// </summary>
    private IEnumerator CoTime()
    {
        if (!_isJoyRecoveryPossibleChannel)
            yield break;

        while (true)
        {
            var curTime = TimeManager.GetCurrntUTCTime();
            // After the shield reset time passes, the loop asks the server for its time and stops;
            // only a later RefreshTime call restarts it.
            if (curTime > GameGlobal.Instance().ResetTime_JoyShield)
            {
                NetworkProcess.Instance().Send_CG_SERVER_TIME();
                yield break;
            }

            var remainTime = GameGlobal.Instance().GetJoyShiledRemainTime();

            Refresh();

            int remainRecoveryCnt = GameGlobal.Instance().GetJoyRecoveryCount();
            _c._lblRemainedRecoveryCount.text = StringManager.Instance().GetSpecialString("Joy_Protect_03", remainRecoveryCnt);
            _c._lblRemainTime.text = StringManager.Instance().TimeToStrHMS(remainTime);

            yield return new WaitForSeconds(1.0f);
        }
    }

    private void Close()
    {
        // lastWin is set to -1 together with the normal end type, so the record no longer reads as
        // a finished loss or disconnect.
        GameGlobal.Instance().gameRecordInfo.lastType = (int)Define.GAME_END_TYPE.GET_NORMAL;
        GameGlobal.Instance().gameRecordInfo.lastWin = -1;

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    private void OnButton_btn_use_item(GameObject go)
    {
        // If the wallet check fails, the popup stays open.
        if (!util.CheckWallet(Define.ITEM_TYPE.ITEM_TYPE_CASH, GetRecoveryPrice(), this))
            return;

        // A missing channel entry shows toast s1941, sends nothing and keeps the popup open.
        if (!DataManager.instance._channelGradeInfoMap.ContainsKey(GameGlobal.Instance().gameRecordInfo.lastGameType))
        {
            PopupManager.ShowToastID("s1941");
            return;
        }

        NetworkProcess.Instance().Send_CG_USE_JOY_RECOVERY();

        var chInfo = DataManager.instance._channelGradeInfoMap[GameGlobal.Instance().gameRecordInfo.lastGameType];
        double recoveryRate = chInfo.joyRecovery / 100.0;
        // The toast amount is worked out locally rather than taken from a server reply: for
        // example, 500,000 recovery_able_joy at joyRecovery 30 gives 150,000.
        long restoreJoy = (long)(GameGlobal.Instance().gameRecordInfo.recovery_able_joy * recoveryRate);
        string restoreJoyStr = StringManager.Instance().GetStringFromMoney(restoreJoy, false);

        PopupManager.ShowToastID("joy_shield_toast", restoreJoyStr);

        Close();
    }

    private void OnButton_btn_close(GameObject go)
    {
        // Tells the server to clear the last game record; Close then resets the local copy.
        NetworkProcess.Instance().Send_CG_CLEAR_LAST_GAME_RECORD();

        Close();
    }

    /// <summary>
    /// A mutable struct held in a field: Initialize fills the field in place, so a copy of _c would
    /// not get the references.
    /// </summary>
    struct Comp
    {
        public GameObject _goBtnCloseIco;

        public UIGrid _gridBtns;

        public GameObject _goBtnClose;
        public GameObject _goBtnItem;
        public GameObject _goBtnItemWait;
        public GameObject _goBtnCloseNoChannel;

        public UILabel _lblMinusJoy;
        public UILabel _lblRemainedRecoveryCount;
        public UILabel _lblRemainTime;
        public UILabel _lblJoyRecoveryPrice;
        public UILabel _lblJoyRecoverRatio;

        public void Initialize(GameObject go)
        {
            _goBtnCloseIco = util.Find(go, "btns/btn_close", false);

            _gridBtns = util.GetComponent<UIGrid>(go, "btns/grid");

            // These buttons share btns/grid, which BaseComp repositions after toggling them.
            _goBtnClose = util.Find(go, "btns/grid/btn_close", false);
            _goBtnItem = util.Find(go, "btns/grid/btn_use", false);
            _goBtnItemWait = util.Find(go, "btns/grid/btn_use_wait", false);
            _goBtnCloseNoChannel = util.Find(go, "btns/grid/btn_ok_nochannel", false);

            _lblMinusJoy = util.GetComponent<UILabel>(go, "common/lose/minus_joy/label");
            _lblRemainedRecoveryCount = util.GetComponent<UILabel>(go, "common/background/label_recovery_count");
            _lblJoyRecoverRatio = util.GetComponent<UILabel>(go, "common/lose/lbl_shield_return_joy");
            _lblRemainTime = util.GetComponent<UILabel>(go, "btns/grid/btn_use_wait/label/time");
            _lblJoyRecoveryPrice = util.GetComponent<UILabel>(go, "btns/grid/btn_use/upgrade/lblPrice");
        }
    }

    class BaseComp
    {
        private POPUP_common_popup_joy_recovery _owner;

        public GameObject _go;
        public GameObject _goDisconnect;
        public GameObject _goLose;

        public virtual void Initialize(GameObject go, POPUP_common_popup_joy_recovery owner)
        {
            _owner = owner;

            _go = go;

            _goDisconnect = util.Find(_go, "disconnect", false);
            _goLose = util.Find(_go, "lose", false);
        }

        public virtual void Refresh()
        {
            int joyRecoveryCount = GameGlobal.Instance().GetJoyRecoveryCount();

            // Exactly one close button shows: the icon for a normal end, the grid button for a
            // disconnect.
            _owner._c._goBtnCloseIco.SetActive(!_owner._isDisconnect);
            _owner._c._goBtnClose.SetActive(_owner._isDisconnect);

            // No recovery channel shows only the no-channel OK button. A recovery channel shows
            // the use button when count > 0, or the wait button with its timer when count ≤ 0.
            _owner._c._goBtnCloseNoChannel.SetActive(!_owner._isJoyRecoveryPossibleChannel);
            _owner._c._goBtnItem.SetActive(_owner._isJoyRecoveryPossibleChannel && joyRecoveryCount > 0);
            _owner._c._goBtnItemWait.SetActive(_owner._isJoyRecoveryPossibleChannel && joyRecoveryCount <= 0);

            // Repositions the grid so that hidden buttons leave no gaps.
            _owner._c._gridBtns.Reposition();
        }
    }

    class NormalComp : BaseComp
    {
        public UILabel _lblLoseMsg;

        public override void Initialize(GameObject go, POPUP_common_popup_joy_recovery owner)
        {
            base.Initialize(go, owner);

            _lblLoseMsg = util.GetComponent<UILabel>(_goLose, "lose_label");
        }

        public override void Refresh()
        {
            base.Refresh();

            var msgFormat = StringManager.Instance().GetString("s2982");
            // The s2982 format string gets the last game's gained EXP as {0}.
            _lblLoseMsg.text = string.Format(msgFormat, GameGlobal.Instance().gameRecordInfo.lastGainEXP);
        }
    }
}
