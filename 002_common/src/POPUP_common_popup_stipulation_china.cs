/*
 * Message popup that shows _PopupInfo.message in a scroll-view label drawn with Arial; the OK
 * button and a click on the back board both close it.
 */
using UnityEngine;
using GodLib;

public class POPUP_common_popup_stipulation_china : POPUP_Base
{
	UILabel				_lblMessage;

	public POPUP_common_popup_stipulation_china()
	{

	}

	void InitComponent()
	{
		_lblMessage = util.GetComponent<UILabel>(gameObject, "Anchor/ScrollView/label");
		_lblMessage.UseArial = true;
		GameObject go = util.Find(gameObject, "Anchor/btn_ok");
		UIEventListener.Get(go).onClick = OnButton_btn_ok;

		_cbClickBackBoard = OnButton_btn_ok;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		_lblMessage.text = _PopupInfo.message;
	}

	private void OnButton_btn_ok(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
}
