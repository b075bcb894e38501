/*
 * A small info popup that shows the description passed in ARG and places itself at the given x and
 * y, keeping its own z. A click or a drag on the popup's own object closes it, and so does the
 * back button.
 */
using UnityEngine;


public class POPUP_item_goods_popup_luxury_info : POPUP_Base
{
	public class ARG
	{
		public Vector2 delta;
		public string description;
	}

	ARG _arg;

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
	}

	void InitComponent()
	{
		_arg = _PopupInfo.arg as ARG;

		util.GetComponent<UILabel>(gameObject, "lblTitle").text = _arg.description;

		// delta is used as an absolute world position, not as an offset.
		transform.position = new Vector3(_arg.delta.x, _arg.delta.y, transform.position.z);

		UIEventListener.Get(gameObject).onClick	= OnButton_btn_close;
		UIEventListener.Get(gameObject).onDrag	= OnDrag_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	void OnButton_btn_close(GameObject btn_obj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	void OnDrag_btn_close(GameObject btn_obj, Vector2 delta)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
