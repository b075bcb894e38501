/*
 * Generic OK popup that shows _PopupInfo.message on a button labelled from the okBtnName string
 * key. The OK button, a back-board tap and the back key all run okAction, if it is set, and then
 * close.
 */
using UnityEngine;

using GodLib;

public class POPUP_common_popup_resize_ok : POPUP_Base
{

	private UILabel _lblMessage;
	private UILabel _lblOk;

	private void InitComponent()
	{
		_lblMessage     = util.GetComponent<UILabel>( gameObject, "Anchor/set_nick/label"                  );
		_lblOk          = util.GetComponent<UILabel>( gameObject, "Anchor/btn_ok/label"                  );

		UIEventListener.Get( util.Find(gameObject, "Anchor/btn_ok"          )).onClick = OnButton_btn_ok ;
		
		_cbClickBackBoard = OnButton_btn_ok;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		
		MLog.Log("OK popup OnInitialized: " + _PopupInfo.message);
		_lblOk.text = StringManager.Instance().GetString(_PopupInfo.okBtnName);
		_lblMessage.text = _PopupInfo.message;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok");
	}

	/// <summary>
	/// Raises the popup's panel to depth 1000, adding a UIPanel if there is none. A back_board
	/// panel goes to 999, so the board sits just under the popup and above lower-depth panels.
	/// </summary>
	public void SetDisconnectPopupMode()
	{
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if(null == panel)
		{
			panel = gameObject.AddComponent<UIPanel>();
		}
		panel.depth = 1000;
		Transform tran = transform.Find("back_board");
		if(null != tran) {
			UIPanel backGround = tran.GetComponent<UIPanel>();
			if(null != backGround) {
				backGround.depth = 999;
				backGround.Refresh();
			}
		}
	}

	#region private func
	private void OnButton_btn_ok(GameObject btnobj)
	{
		// okAction is called before the popup is closed.
		if (null != _PopupInfo.okAction) {
			_PopupInfo.okAction();
		}
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
	#endregion
}
