/*
 * Shows the emergencyJoy amount when it is above 0. The buy button, back key and back board all
 * share one close path, which clears emergencyJoy, sends a mail-list request and closes the popup.
 */
using UnityEngine;
using GodLib;

public class POPUP_common_popup_support : POPUP_Base
{
	public POPUP_common_popup_support()
	{

	}

	protected override void Awake()
	{
		base.Awake();

		if (0 < GameGlobal.Instance().emergencyJoy)
		{
			UILabel uiLabel = util.GetComponent<UILabel>(gameObject, "icon_frame/Label");
			uiLabel.text = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().emergencyJoy);
		}

		GameObject goBuy = util.Find(this.gameObject, "btn_buy_joy");
		UIEventListener.Get(goBuy).onClick = this.OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		_cbClickBackBoard = OnButton_btn_close;
	}

	private void OnButton_btn_close(GameObject btnobj)
	{
		GameGlobal.Instance().emergencyJoy = 0;
		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();

		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
}
