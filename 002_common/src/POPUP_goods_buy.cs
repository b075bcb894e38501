/*
 * Purchase popup built on POPUP_Base that wires its close, single, ten and view buttons once the
 * base signals initialization. Close removes the popup through PopupManager.
 */
using UnityEngine;

public class POPUP_goods_buy : POPUP_Base {

	protected override void Awake()
	{
		// Cleared before base.Awake so the base sees it during its own Awake.
		_BindComponent = false;
		base.Awake();
	}

	private void InitComponent()
	{
		GameObject btnobj;
		btnobj = util.Find(gameObject, "btn_close");
		UIEventListener.Get(btnobj).onClick = OnButton_btn_close;
		btnobj = util.Find(gameObject, "img/btn_gach1");
		UIEventListener.Get(btnobj).onClick = OnButton_btn_gach1;
		btnobj = util.Find(gameObject, "img/btn_gach10");
		UIEventListener.Get(btnobj).onClick = OnButton_btn_gach10;
		btnobj = util.Find(gameObject, "NEW/btn_view");
		UIEventListener.Get(btnobj).onClick = OnButton_btn_view;

		// The close handler is registered by method name, so renaming OnButton_btn_close would
		// break this link.
		BackButtonController.instance.AddComponentEvent(this , "OnButton_btn_close" , 0.0f , null);
	}	

	public override void OnInitialized()
	{
		InitComponent();
	}

	void OnButton_btn_close(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
	void OnButton_btn_gach1(GameObject btnobj)
	{

	}

	void OnButton_btn_gach10(GameObject btnobj)
	{

	}

	void OnButton_btn_view(GameObject btnobj)
	{

	}
}
