/*
 * Closes the popup through OnButton_btn_close, whether the backboard is clicked or the hardware
 * back button is pressed.
 */
using UnityEngine;

public class POPUP_common_hud_topaz_info : POPUP_Base
{
	public override void OnInitialized()
	{
		base.OnInitialized();
		this._cbClickBackBoard = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
	}

	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
	}
}
