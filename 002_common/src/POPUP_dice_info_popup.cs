/*
 * A static dice-info popup whose only behavior is closing, by back key, backboard or close button,
 * which runs okAction first.
 */
using UnityEngine;

public class POPUP_dice_info_popup : POPUP_Base
{
	#region OVERRIDE

	public override void Initialize()
	{
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		_cbClickBackBoard						= OnButton_btn_close;
	}
	#endregion OVERRIDE

	#region EVENTS
	public void OnButton_btn_close(GameObject btnobj)
	{
		if(_PopupInfo.okAction != null)
			_PopupInfo.okAction();

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
	#endregion EVENTS
}
