/*
 * A timed block-selection popup whose limit comes from the map's charm block selection time, and
 * which hides the shared black backdrop when shown.
 */
using UnityEngine;

public class popup_select_block_timer : popup_base
{
    public popup_select_block_timer()
    {

    }

    public override void Init(ingame_main main, CallBackFunc func = null)
    {
        base.Init(main, func);
        // 맵 컬러풀 블럭 선택 시간 설정
        _limitTime = _main.MapLogicInfo.charmBlockSelectTime;
    }

    public override void Show()
    {
        base.Show();
        _main.UIBlackBox.SetActive(false);
    }
}
