/*
 * Shows one selectable national-flag pin. Initialize stores a NationalFlagInfo and a click
 * callback, shows either the normal or the selected pin, and loads the flag texture and the
 * recommended marker into whichever pin is visible. Child lookups run only on the first Initialize
 * call. A click on the container passes the stored info to the callback and plays the select
 * animation.
 */
using UnityEngine;


public class ITEM_interleage_select_flag : MonoBehaviour
{
	public NationalFlagInfo _info { get; private set; }
	/// <summary>
	/// Holds the lookups for one pin variant; because it is a struct, the copy taken from Comp
	/// still points at the same GameObject and components, so changes made through the copy show on
	/// screen.
	/// </summary>
	private struct Item
	{
		public GameObject _go;
		public UITexture _tex;
		public GameObject _goRecommended;

		public void Init(GameObject go)
		{
			_go = go;

			_goRecommended = util.Find(go, "recommend");

			_tex = util.GetComponent<UITexture>(go, "flag");
		}
	}

	private class Comp
	{
		public Item _itemNormal;
		public Item _itemSelected;
	}

	private Comp _c = new Comp();

	private System.Action<NationalFlagInfo> _cb;
	private bool _initComponent = false;

	private void InitComponent()
	{
		_c._itemNormal.Init(util.Find(gameObject, "Container/pin_normal"));
		_c._itemSelected.Init(util.Find(gameObject, "Container/pin_select"));

		UIEventListener.Get(util.Find(gameObject, "Container")).onClick = OnButton_btn_click;
	}

	public void Initialize(NationalFlagInfo info, System.Action<NationalFlagInfo> cb, bool isSelected = false, bool isRecommended = false)
	{
		if (!_initComponent)
		{
			InitComponent();
			_initComponent = true;
		}

		GetComponent<Animation>().Stop();

		_cb = cb;

		_info = info;
		// With null info the callback is still replaced and the animation stopped, but both pins
		// keep their previous visibility, texture and marker.
		if (_info == null)
			return;

		string path = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, _info.resourcePath);

		_c._itemNormal._go.SetActive(!isSelected);
		_c._itemSelected._go.SetActive(isSelected);

		Item item = isSelected ? _c._itemSelected : _c._itemNormal;
		UtilForNGUI.SetTexture2(item._tex, path);
		item._goRecommended.SetActive(isRecommended);
	}

	private void OnButton_btn_click(GameObject go)
	{
		if (_cb != null)
			_cb(_info);

		GetComponent<Animation>().Play("interleague_flag_select");
	}
}
