/*
 * Shows one time box in the collection list as an icon and a name. It binds its child components
 * on the first Initiazlie and reports clicks on its background through _cbClick, passing the
 * stored TimeBox.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using LitJson;
using static Define;

public class ITEM_TimeBoxBook : MonoBehaviour
{
	private struct Comp
	{
		public UILabel _lblName;
		public ITEM_TimeBoxIcon _itemIcon;
	}

	private Comp _c = new Comp();

	public TimeBox _timeBox {get; private set;}
	public System.Action<TimeBox> _cbClick;

	private bool _initialized;

	private void InitComponent()
	{
		_c._itemIcon = util.GetOrAddComponent<ITEM_TimeBoxIcon>(util.GetComponent<PrefabInstance>(util.Find(gameObject, "PI_ICON")).Instance);
		_c._lblName = util.GetComponent<UILabel>(gameObject, "name");
		UIEventListener.Get(util.Find(gameObject, "bg")).onClick = OnButton_btn_click;
	}

	public void Initiazlie(TimeBox timeBox)
	{
		_timeBox = timeBox;
		if(_initialized == false)
		{
			InitComponent();
			_initialized = true;
		}

		_c._itemIcon.Initialize(timeBox, true);
		_c._lblName.text = timeBox._name;
	}

	void OnButton_btn_click(GameObject go)
	{
		// Clicks are ignored when no callback is assigned.
		if(_cbClick != null)
			_cbClick(_timeBox);
	}
}
