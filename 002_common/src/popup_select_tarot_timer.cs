/*
 * Opens a popup_base timer whose limit comes from the map's charm select time and hides the main
 * black overlay.
 */
using UnityEngine;

public class popup_select_tarot_timer : popup_base
{
	public override void Init(ingame_main main, CallBackFunc func = null)
    {
        base.Init(main, func);
        // Reads MapLogicInfo from _main, which is only available after base.Init has run.
        _limitTime = _main.MapLogicInfo.charmSelectTime;
	}

    public override void Show()
    {
        base.Show();

        // Runs after base.Show, so the overlay stays hidden even if base.Show turns it on.
        _main.UIBlackBox.SetActive(false);
    }
}
