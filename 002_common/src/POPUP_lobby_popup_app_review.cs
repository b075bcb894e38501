/*
 * An app-review prompt. OK sends the review packet, then on the next frame opens the market review
 * URL, waits one second and shows an OK message whose action closes this popup. The close button,
 * the back button and the backboard close it directly.
 */
using UnityEngine;
using System.Collections;


public class POPUP_lobby_popup_app_review : POPUP_Base
{
	bool _isPressed = false;

	public override void Initialize()
	{
		base.Initialize();

		InitComponent();

		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick		= OnButton_btn_ok;
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick		= OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	void InitComponent()
	{
	}

	public void OnButton_btn_close(GameObject btnobj)
	{
		if (this == null)
			return;
		if (gameObject == null)
			return;

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	public void OnButton_btn_ok(GameObject btnobj)
	{
		// _isPressed is never reset, so only the first OK tap has any effect while the popup
		// exists.
		if (_isPressed)
			return;
		_isPressed = true;

		NetworkProcess.Instance().Send_CG_USE_APP_REVIEW();
		StartCoroutine(CoShowPopupResult());
	}

	IEnumerator CoShowPopupResult()
	{
		// Waits one frame after the packet is sent before leaving for the store page.
		yield return null;

		Application.OpenURL(DataManager.instance.GetUrl(Define.eURL_TYPE.MARKET_REVIEW));
		yield return new WaitForSeconds(1.0f);
		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OK,
					message = StringManager.Instance().GetString("s2327"),
					okAction = ClosePopup });
	}

	/// <summary>
	/// Passes null because the close handler does not use its button argument.
	/// </summary>
	void ClosePopup() { OnButton_btn_close(null); }
}
