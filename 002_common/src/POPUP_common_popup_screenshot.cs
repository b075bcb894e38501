/*
 * Previews a captured screenshot texture and lets the player share it or close the popup; sharing
 * closes the popup afterwards. SetScreenShot needs Initialize to have run, since it writes to the
 * texture widget that Initialize finds.
 */
using UnityEngine;
using System.Collections;

public class POPUP_common_popup_screenshot : POPUP_Base
{
	#region Init

	public Texture2D texture2D { get; set; }

	UITexture _uiTexture;
	public UILabel uiLabelTitle;

	void InitComponent()
	{
		uiLabelTitle = util.GetComponent<UILabel>(this.gameObject, "Anchor/title_Bg/label");
		_uiTexture = util.GetComponent<UITexture>(this.gameObject, "Anchor/Texture");
	}

	public override void Initialize()
	{
		base.Initialize();
		InitComponent();

		UIEventListener.Get( util.Find( this.gameObject, "Anchor/btn_ok")).onClick = OnButton_btn_ok;
		UIEventListener.Get( util.Find( this.gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	#endregion Init

	#region Button

	void OnButton_btn_close(UnityEngine.GameObject btnobj)
	{
		GodLib.MLog.Log("OnButton_btn_close");
		// Closes with a new PopupInfo of the SCREENSHOT type rather than the one the popup was
		// opened with.
		PopupManager.ClosePopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.SCREENSHOT}, this.gameObject);
	}

	void OnButton_btn_ok(UnityEngine.GameObject obj)
	{
		ShareController.instance.SendShare(texture2D);
		OnButton_btn_close(null);
	}

	#endregion Button

	public void SetScreenShot(Texture2D tx2D)
	{
		texture2D = tx2D;
		_uiTexture.mainTexture = tx2D;

		StartCoroutine("ShowScreenShot");
	}

	IEnumerator ShowScreenShot()
	{
		// Waits one frame before sizing, then sets the native size and fixes the height at 310,
		// with the width following the image's aspect ratio.
		yield return null;

		_uiTexture.MakePixelPerfect();
		_uiTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		_uiTexture.height = 310;
	}
};
