/*
 * Asks whether to start a quick match and, on confirm, leaves the current match. Close clears the
 * in-game current popup and waits for the out animation. On confirm it then passes false to the
 * continuous-win save and copies the room's play type and map into the quick-match settings.
 * _isExit picks between exiting through _main and leaving the room to load the quick-match scene,
 * and the popup is hidden on either answer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class popup_quick_start : popup_base
{
    public bool _isExit = false;

    public popup_quick_start()
    {

    }

    public override void Show()
    {
        base.Show();

        _main.ActiveBaseUI(true);
    }

    protected override IEnumerator Close(bool bOk)
    {
        _main.InGamePopupManager.ResetCurPopup();

        yield return StartCoroutine(util.WaitAnimation(
            gameObject.GetComponent<Animation>(),
            "common_popup_out"));

        if (bOk)
        {
            GameGlobal.Instance()._missionManager.SaveContinuosWinResultInfo(false, (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);

            GameGlobal.Instance()._QuickMatch._Use = true;
            GameGlobal.Instance()._QuickMatch._PlayType = (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType;
            GameGlobal.Instance()._QuickMatch._MapID = GameGlobal.Instance().RoomInfo.mapID;

            if( this._isExit )
            {
                _main.OnExit(false);
            }
            else
            {
                GameGlobal.Instance().OutMatchRoom();

                GameGlobal.SCENE	changeScene = util.GetQuickMatchScene(GameGlobal.Instance()._QuickMatch._PlayType);


                GameGlobal.Instance().ChangeScene(
                    changeScene, false, false, false);
            }
        }

        gameObject.SetActive(false);
    }
}
