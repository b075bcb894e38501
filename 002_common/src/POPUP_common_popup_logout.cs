/*
 * Shows a confirmation popup with three choices: open the account screen, log out, or cancel back
 * to the options popup. Awake binds the buttons, and also routes the back button and back board to
 * cancel. Every choice closes this popup.
 */
using UnityEngine;
using System.Collections;

public class POPUP_common_popup_logout : POPUP_Base
{
	UIButton _uiButtonAccount;

	UIButton _uiButtonLogout;

	UIButton _uiButtonCancel;

	protected override void Awake() {
		base.Awake ();

		_uiButtonAccount = util.GetComponent<UIButton>(this.gameObject, "btn_account");

		_uiButtonLogout = util.GetComponent<UIButton>(gameObject, "btn_logout");

		_uiButtonCancel = util.GetComponent<UIButton>(gameObject, "btn_cancel");

		UIEventListener.Get(_uiButtonAccount.gameObject).onClick = OnButton_btn_Account;

		UIEventListener.Get(_uiButtonLogout.gameObject).onClick = OnButton_btn_Logout;

		UIEventListener.Get(_uiButtonCancel.gameObject).onClick = OnButton_btn_Cancel;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_Cancel");
		_cbClickBackBoard = OnButton_btn_Cancel;
	}
	
	/// <summary>
	/// Waits one frame, then hides btn_close.
	/// </summary>
	IEnumerator Start () {
		yield return null;
		NGUITools.SetActive(transform.Find("btn_close").gameObject, false);
	}

	public override void Initialize()
	{
		base.Initialize ();
	}


	public void OnButton_btn_Account( GameObject obj )
	{
		// Pings the server before the account screen opens.
		NetworkProcess.Instance().Send_CG_DELAYED_PINGPONG();
		DradevoController.instance.OpenDradevoMain();
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	public void OnButton_btn_Logout( GameObject obj )
	{
        // The popup closes first. The handler then sets ORDER_ACCOUNT to 1 and turns off UI camera
        // input before logging out.
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);

        PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
        GameGlobal.Instance().SetActiveUICameraInput(false);
		DradevoController.instance.Logout ();
	}

	public void OnButton_btn_Cancel(GameObject obj)
	{
		// The options popup is shown before this one closes, so cancel returns there.
		PopupManager.ShowPopupEx(new PopupInfo{ popupType = PopupManager.POPUPTYPE.OPTION });
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
