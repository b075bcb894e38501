/*
 * Shows one TimeBox handed in through ARG, with its icon and name. OK passes that box to the ARG
 * callback and then closes. The close button, the back board and the back key only close.
 * OnInitialized expects _PopupInfo.arg to already hold an ARG.
 */
using UnityEngine;

public class POPUP_popup_timebox_equip : POPUP_Base
{
	public class ARG
	{
		public TimeBox	_timeBox;
		public System.Action<TimeBox> _cb;
	}
	private ARG _arg;
	struct Comp
	{
		public ITEM_TimeBoxIcon		_itemIcon;
		public MojitoLocalize		_mllTitle;
	}
	Comp _c = new Comp ();

	void InitComponent()
	{
		_c._itemIcon = util.GetOrAddComponent<ITEM_TimeBoxIcon> (util.GetComponent<PrefabInstance> (util.Find
			(gameObject, "icon/PI_ICON")).Instance);
		_c._mllTitle = util.GetComponent<MojitoLocalize> (gameObject, "name");
		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		_cbClickBackBoard = OnButton_btn_close;
	}
	public override void OnInitialized ()
	{
		base.OnInitialized();
		InitComponent ();

		_arg = _PopupInfo.arg as ARG;

		_c._itemIcon.Initialize (_arg._timeBox, true);

		_c._mllTitle.Set (_arg._timeBox._name);
		
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	void OnButton_btn_ok(GameObject go)
	{
		// The callback is optional, and the popup closes whether or not it is set.
		if (_arg._cb != null)
		{
			_arg._cb (_arg._timeBox);
		}
		PopupManager.ClosePopupEx (_PopupInfo, gameObject);
	}
	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx (_PopupInfo, gameObject);
	}

}
