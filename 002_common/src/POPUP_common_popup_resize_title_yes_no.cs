/*
 * Yes/no popup with a title: taskName sets the title and message the body. okBtnName and
 * cancelBtnName are string keys for the two button labels. Yes runs okAction and No runs
 * cancelAction, each only if set, and both then close the popup.
 */
using UnityEngine;

public class POPUP_common_popup_resize_title_yes_no : POPUP_Base
{
	
	private UILabel _lblTitle;
	private UILabel _lblMessage;
	private UILabel _lblYes;
	private UILabel _lblNo;
	private void InitComponent()
	{
		_lblTitle        = util.GetComponent<UILabel>( gameObject, "Anchor/title_Bg/label"                 );
		_lblMessage     = util.GetComponent<UILabel>( gameObject, "Anchor/set_nick/label"                  );
		_lblYes          = util.GetComponent<UILabel>( gameObject, "Anchor/btn_ok/label"                  );
		_lblNo          = util.GetComponent<UILabel>( gameObject, "Anchor/btn_cancel/label"                  );
		
		UIEventListener.Get( util.Find(gameObject, "Anchor/btn_ok"          )).onClick = OnButton_btn_yes ;
		UIEventListener.Get( util.Find(gameObject, "Anchor/btn_cancel"      )).onClick = OnButton_btn_no  ;
		
		// A back-board tap and the back key both count as No, so cancelAction also runs for them.
		_cbClickBackBoard = OnButton_btn_no;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_no");
	}
	
	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		
		_lblTitle.text = _PopupInfo.taskName;
		_lblYes.text = StringManager.Instance().GetString(_PopupInfo.okBtnName);
		_lblNo.text = StringManager.Instance().GetString(_PopupInfo.cancelBtnName);
		
		_lblMessage.text = _PopupInfo.message;
	}
	
	#region private func
	private void OnButton_btn_yes(GameObject btnobj)
	{
		if (null != _PopupInfo.okAction) {
			_PopupInfo.okAction();
		}
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	/// <summary>
	/// cancelAction is called before the popup is closed.
	/// </summary>
	private void OnButton_btn_no(GameObject btnobj)
	{
		if (null != _PopupInfo.cancelAction) {
			_PopupInfo.cancelAction();
		}
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
	#endregion
}
