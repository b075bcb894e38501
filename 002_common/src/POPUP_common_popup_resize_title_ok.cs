/*
 * OK popup with a title: taskName becomes the title, message the body, and okBtnName the button's
 * string key. The OK button and a back-board tap both run okAction, if it is set, and then close.
 */
using UnityEngine;

public class POPUP_common_popup_resize_title_ok : POPUP_Base
{

	private UILabel _lblTitle;
	private UILabel _lblMessage;
	private UILabel _lblOk;

	private void InitComponent()
	{
		_lblTitle        = util.GetComponent<UILabel>( gameObject, "Anchor/title_Bg/label"                  );
		_lblMessage     = util.GetComponent<UILabel>( gameObject, "Anchor/set_nick/label"                  );
		_lblOk          = util.GetComponent<UILabel>( gameObject, "Anchor/btn_ok/label"                  );

		UIEventListener.Get( util.Find(gameObject, "Anchor/btn_ok"          )).onClick = OnButton_btn_ok ;
		
		_cbClickBackBoard = OnButton_btn_ok;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();

		_lblTitle.text = _PopupInfo.taskName;
		_lblOk.text = StringManager.Instance().GetString(_PopupInfo.okBtnName);

		_lblMessage.text = _PopupInfo.message;
	}

	#region private func
	/// <summary>
	/// okAction is called before the popup is closed.
	/// </summary>
	private void OnButton_btn_ok(GameObject btnobj)
	{
		if (null != _PopupInfo.okAction) {
			_PopupInfo.okAction();
		}
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
	#endregion
}
