/*
 * Exit confirmation popup. Show adds a rank shield button for eligible ranked matches, and that
 * button opens the rank shield popup. On confirm, Close records the battle loss money and a streak
 * result, then calls OnExit.
 */
using System.Collections;
using UnityEngine;

public class popup_exit : popup_base
{
    UIEventTrigger _lptrigger;

    public override void Show()
    {
        base.Show();

        // The button appears only when all of these hold: not observing, not in story mode, a
        // positive ladder rank point, not a guild match, and not free play. If they fail, btn_lp
        // is left as it was.
        if (!GameGlobal.Instance().isObserverMode &&
            !StorymodeManager.Instance._isPlaying &&
            0 < _main.PreRankpointLadder &&
            !PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) &&
            !PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
        {
            Transform btn_lp = util.FindChildRecursive(gameObject.transform, "btn_lp");
            if (btn_lp != null)
            {
                btn_lp.gameObject.SetActive(true);
                // The trigger and its click handler are added only the first time the popup opens.
                if (_lptrigger == null)
                {
                    _lptrigger = btn_lp.gameObject.AddComponent<UIEventTrigger>();
                    EventDelegate lpeventDel = new EventDelegate();
                    lpeventDel.Set(this, "RankShield");
                    _lptrigger.onClick.Add(lpeventDel);
                }
            }
        }
    }

    public void RankShield()
    {
        // Opens the rank shield popup through the popup manager.
        _main.InGamePopupManager.Show(INGAME_POPUP_TYPE.RANK_SHIELD);
    }

    /// <summary>
    /// bOk is true when the player confirmed the exit.
    /// </summary>
    protected override IEnumerator Close(bool bOk)
    {
        _main.ActiveBaseUI(true);
        _main.InGamePopupManager.ResetCurPopup();

        // Exit handling waits until the outro has finished.
        yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "common_popup_out", null));

        if (bOk)
        {
            if (!GameGlobal.Instance().isObserverMode)
            {
                // Loss money is recorded only outside free play.
                if (!PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                {
                    GameGlobal.Instance().battleLoseMoney = _main.GetCurMyBattleLoseMoney();
                }

				//최대 연승에 영향 있어 추가함.
				GameGlobal.Instance()._missionManager.SaveContinuosWinResultInfo(false, (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
			}


            // OnExit runs on every confirm, for observers as well.
            _main.OnExit(false);
        }

        gameObject.SetActive(false);
    }
}
