/*
 * Shows the result of a game the player was disconnected from, using GameGlobal's last game
 * record: a win shows joy gained and an EXP or guild-point message, a loss shows joy lost and a
 * joy shield option. NormalComp extends BaseComp's node lookups with the message text and calls
 * SetLoseInfo on a loss. Initialize fills the components and starts CoTime, which updates the
 * shield reset countdown each second. Close clears the record's type and win flag; the close
 * buttons also ask the server to clear the record, while shield use sends the use request instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_common_popup_disconnect_result : POPUP_Base
{
    private Comp _c = new Comp();
    private NormalComp _nc = new NormalComp();

	/// <summary>
	/// A shield is possible only when channel grade data exists for the last game type and its
	/// joyShield value is above zero.
	/// </summary>
	bool _isJoyShieldPossibleChannel
	{
		get
		{
			CHANNEL_GRADE_INFO cgInfo = DataManager.instance.GetChannelGradeInfo(GameGlobal.Instance().gameRecordInfo.lastGameType);
			if (cgInfo == null)
				return false;
			return cgInfo.joyShield > 0;
		}
	}

    /// <summary>
    /// Because _c is a field of this struct type and Initialize is called on it directly, the
    /// lookups are stored in the field itself.
    /// </summary>
    struct Comp
    {
        public UILabel _lblRemainTime;
        public GameObject _goTimeRemain;
        public GameObject _goTimeFullCharge;

        public void Initialize(GameObject go)
        {
            _lblRemainTime = util.GetComponent<UILabel>(go, "time/item_time/time");
            _goTimeFullCharge = util.Find(go, "time/max");
            _goTimeRemain = util.Find(go, "time/item_time");
        }
    }

    /// <summary>
    /// Node lookups for the result layout; _owner lets SetLoseInfo reach the owner's channel check.
    /// </summary>
    class BaseComp
    {
        POPUP_common_popup_disconnect_result _owner;

        public GameObject _go;
        public GameObject _goWin;
        public GameObject _goLose;
        public GameObject _goUseItem;
        public GameObject _goNouseItem;
        public GameObject _goBtnClose;
        public GameObject _goBtnItem;
        public GameObject _goBtnCloseNoChannel;
        public GameObject _goBtnCloseNoItem;
        public UILabel _lblPlusJoy;
        public UILabel _lblMinusJoy;
        public UILabel _lblShieldCount;
        public UILabel _lblWinMsg;
        public UILabel _lblLoseMsg;

        public virtual void Initialize(GameObject go, POPUP_common_popup_disconnect_result owner)
        {
            _owner = owner;

            _go = go;
            _goWin = util.Find(_go, "win");
            _goLose = util.Find(_go, "lose");

            _goUseItem = util.Find(_go, "lose/use_item");
            _goNouseItem = util.Find(_go, "lose/nouse_item");
            _goBtnClose = util.Find(_go, "lose/use_item/btn_close");
            _goBtnItem = util.Find(_go, "lose/use_item/btn_item");
            _goBtnCloseNoChannel = util.Find(_go, "lose/nouse_item/btn_ok_nochannel");
            _goBtnCloseNoItem = util.Find(_go, "lose/nouse_item/btn_ok_noitem");

            _lblPlusJoy = util.GetComponent<UILabel>(_go, "win/plus_joy/label");
            _lblMinusJoy = util.GetComponent<UILabel>(_go, "lose/plus_joy/label");
            _lblShieldCount = util.GetComponent<UILabel>(_go, "lose/use_item/btn_item/Label_count");
            _lblWinMsg = util.GetComponent<UILabel>(_goWin, "Label");
            _lblLoseMsg = util.GetComponent<UILabel>(_goLose, "Label");
        }

        public virtual void Refresh()
        {
            string joy = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().gameRecordInfo.lastJoyValue, true);

            _lblPlusJoy.text = joy;
            // The same formatted amount appears on the lose side with a leading minus, e.g. a
            // formatted 500 becomes -500.
            _lblMinusJoy.text = string.Format("-{0}", joy);

            // lastWin above zero counts as a win; zero or below, including the -1 set by Close,
            // shows the lose side.
            bool win = GameGlobal.Instance().gameRecordInfo.lastWin > 0;
            _goWin.SetActive(win);
            _goLose.SetActive(!win);
        }

        protected virtual void SetLoseInfo()
        {
            // All four lose nodes are hidden first, so only the branch chosen below is visible.
            _goUseItem.SetActive(false);
            _goNouseItem.SetActive(false);
            _goBtnCloseNoChannel.SetActive(false);
            _goBtnCloseNoItem.SetActive(false);

            int maxCount = GameGlobal.Instance().curUserVipInfo.joyShieldCount;
            int count = GameGlobal.Instance().GetJoyShieldCount();

            if (!_owner._isJoyShieldPossibleChannel)
            {
                _goNouseItem.SetActive(true);
                _goBtnCloseNoChannel.SetActive(true);
            }
            else if (count <= 0)
            {
                _goNouseItem.SetActive(true);
                _goBtnCloseNoItem.SetActive(true);
            }
            else
            {
                _goUseItem.SetActive(true);

                string format = "({0} / {1})";
                // E.g. 2 shields left out of a VIP maximum of 3 reads (2 / 3).
                _lblShieldCount.text = string.Format(format, count, maxCount);
            }
        }
    }

    class NormalComp : BaseComp
    {
        public override void Initialize(GameObject go, POPUP_common_popup_disconnect_result owner)
        {
            base.Initialize(go, owner);
        }

        public override void Refresh()
        {
            base.Refresh();

            bool win = GameGlobal.Instance().gameRecordInfo.lastWin > 0;
            if (win)
            {
                // A guild match win gets guild points and EXP in its message; other wins get EXP
                // only.
                if (PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().gameRecordInfo.lastGameType))
                {
                    string format = StringManager.Instance().GetString("s2478");
                    string guildPoint = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().gameRecordInfo.lastGainGuildPoint, false);
                    _lblWinMsg.text = string.Format(format, guildPoint, GameGlobal.Instance().gameRecordInfo.lastGainEXP);
                }
                else
                {
                    string format = StringManager.Instance().GetString("s2369");
                    _lblWinMsg.text = string.Format(format, GameGlobal.Instance().gameRecordInfo.lastGainEXP);
                }
            }
            else
            {
                string format = StringManager.Instance().GetString("s2982");
                _lblLoseMsg.text = string.Format(format, GameGlobal.Instance().gameRecordInfo.lastGainEXP);

                // The shield nodes are set only on a loss; on a win they keep their current state.
                SetLoseInfo();
            }
        }
    }

    private void InitComponent()
    {
        _c.Initialize(gameObject);

        _nc.Initialize(util.Find(gameObject, "win_lose"), this);

        _cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        // Every close button shares one handler; the item button takes the shield use path.
        UIEventListener.Get(util.Find(_nc._go, "win/btn_ok")).onClick = OnButton_btn_close;
        UIEventListener.Get(_nc._goBtnClose).onClick = OnButton_btn_close;
        UIEventListener.Get(_nc._goBtnCloseNoChannel).onClick = OnButton_btn_close;
        UIEventListener.Get(_nc._goBtnCloseNoItem).onClick = OnButton_btn_close;
        UIEventListener.Get(_nc._goBtnItem).onClick = OnButton_btn_use_item;
    }

    public override void Initialize()
    {
        base.Initialize();

        InitComponent();

        _nc._go.SetActive(true);
        _nc.Refresh();

        // Stopping by name first keeps a single countdown running; RefreshTime does the same when
        // called from outside.
        StopCoroutine("CoTime");
        StartCoroutine("CoTime");
    }

    public void RefreshTime()
    {
        StopCoroutine("CoTime");
        StartCoroutine("CoTime");
    }

    bool CanUseShield()
    {
		int count = GameGlobal.Instance().GetJoyShieldCount();

		if (!_isJoyShieldPossibleChannel)
			return false;

		if (count <= 0)
			return false;

        return true;
    }

    IEnumerator CoTime()
    {
		// On a channel without shields no countdown runs.
		if (!_isJoyShieldPossibleChannel)
			yield break;

        while(true)
        {
            long curTime = TimeManager.GetCurrntUTCTime();
            // Once the shield reset time has passed, the loop asks the server for its time and
            // ends; RefreshTime can start it again.
            if (curTime > GameGlobal.Instance().ResetTime_JoyShield)
            {
                NetworkProcess.Instance().Send_CG_SERVER_TIME();
                yield break;
            }

			long remainTime = GameGlobal.Instance().GetJoyShiledRemainTime();

			// Each tick checks the shield count again, so the use group appears once a shield is
			// available; when none is usable the nodes keep their state.
			if (CanUseShield())
			{
				_nc._goUseItem.SetActive(true);
				_nc._goNouseItem.SetActive(false);

				int maxCount = GameGlobal.Instance().curUserVipInfo.joyShieldCount;
				int count = GameGlobal.Instance().GetJoyShieldCount();

				string format = "({0} / {1})";
				_nc._lblShieldCount.text = string.Format(format, count, maxCount);
			}

            _c._goTimeFullCharge.SetActive(false);
            _c._goTimeRemain.SetActive(true);
            _c._lblRemainTime.text = StringManager.Instance().TimeToStrHMS(remainTime);
            yield return new WaitForSeconds(1);
        }
    }

    void Close()
    {
        // Resets the record before closing; a lastWin of -1 reads as a loss to Refresh.
        GameGlobal.Instance().gameRecordInfo.lastType = 0;
        GameGlobal.Instance().gameRecordInfo.lastWin = -1;
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_use_item(GameObject go)
    {
        // Without channel grade data for the last game type, a toast is shown and no shield
        // request is sent.
        if (!DataManager.instance._channelGradeInfoMap.ContainsKey(GameGlobal.Instance().gameRecordInfo.lastGameType))
        {
            PopupManager.ShowToastID("s1941");
            return;
        }

        NetworkProcess.Instance().Send_CG_USE_JOY_SHIELD();

        CHANNEL_GRADE_INFO cgInfo = DataManager.instance._channelGradeInfoMap[GameGlobal.Instance().gameRecordInfo.lastGameType];
        // The toast amount is lastJoyValue times the joyShield percent, truncated: 10,000 lost
        // with joyShield 30 gives 0.3 and 3,000.
        double recoverPercentage = cgInfo.joyShield / 100.0;

        long recoverJoyValue = (long)(GameGlobal.Instance().gameRecordInfo.lastJoyValue * recoverPercentage);
        string joy = StringManager.Instance().GetStringFromMoney(recoverJoyValue, false);
        
        PopupManager.ShowToastID("joy_shield_toast", joy);
        Close();
    }

    void OnButton_btn_close(GameObject go)
    {
		// Only this path sends the clear-record request; the shield path sends the use request and
		// then closes without it.
		NetworkProcess.Instance().Send_CG_CLEAR_LAST_GAME_RECORD();
        Close();
    }

}
