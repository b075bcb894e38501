/*
 * Right-hand goods panel: a reusable scroll grid of large goods items, two sort buttons, a book
 * button and a lock button. Grid item setup and the sort and lock clicks are passed to the owning
 * GUIgoods, which holds the goods data. Initialize must run before Refresh or the setters, since
 * it fills the component references in _c.
 */
using System;
using UnityEngine;

public class GUIGoodsRight : MonoBehaviour
{
	/// <summary>
	/// Public so other panels can reach its parts; GUIGoodsSell resets this grid after moving goods
	/// into its sell list.
	/// </summary>
	public class Comp
	{
		public UIScrollBar _scrollBar;

		public UIGridReuse _gridReuse;

		public UIDefine.SortButton _sortBtnNew = new UIDefine.SortButton();

		public UIDefine.SortButton _sortBtnGrade = new UIDefine.SortButton();

		public GameObject _goBookNew;

		public GameObject _goBtnLock;

		public GameObject _goBtnLockOn;

		public GameObject _goBtnLockOff;

		public GameObject _goEmpty;
	}

	private GUIgoods _owner;

	public GUIGoodsRight.Comp _c = new GUIGoodsRight.Comp();

	public bool _isLock;

	private bool _initialized;

	public static GUIGoodsRight Create(Transform trParent)
	{
		GameObject goPrefab = ResourceManager.Load("Prefab/GUI/Goods/GOODS_UI_RIGHT") as GameObject;
		GameObject goGoodsRight = ResourceManager.Instantiate(goPrefab, trParent, -1, false);
		return goGoodsRight.AddComponent<GUIGoodsRight>();
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	private void InitComponent()
	{
		this._c._scrollBar = util.GetComponent<UIScrollBar>(base.gameObject, "Scrollbar", false);
		this._c._gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(base.gameObject, "inventory/ScrollView/Grid", false));
		this._c._sortBtnGrade.Init(util.Find(base.gameObject, "tab/btn_Sort", false));
		this._c._sortBtnNew.Init(util.Find(base.gameObject, "tab/btn_Latest", false));
		this._c._goBookNew = util.Find(base.gameObject, "tab/btn_book/new", false);
		this._c._goBtnLock = util.Find(base.gameObject, "tab/btn_lock", false);
		this._c._goBtnLockOn = util.Find(base.gameObject, "tab/btn_lock/on", false);
		this._c._goBtnLockOff = util.Find(base.gameObject, "tab/btn_lock/off", false);
		this._c._goEmpty = util.Find(base.gameObject, "empty", false);
		UIEventListener.Get(this._c._sortBtnNew._Go).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_sort_new);
		UIEventListener.Get(this._c._sortBtnGrade._Go).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_sort_grade);
		UIEventListener.Get(util.Find(base.gameObject, "tab/btn_book", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_book);
		UIEventListener.Get(util.Find(base.gameObject, "tab/btn_lock", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_lock_message);
	}

	/// <summary>
	/// The grid prefab, its item callback and its start position are set only on the first call.
	/// The viewport camera and the book marker are set on every call.
	/// </summary>
	public void Initialize(GUIgoods onwer)
	{
		this._owner = onwer;
		if (!this._initialized)
		{
			this.InitComponent();
			this._c._gridReuse._Prefab = (ResourceManager.Load("Prefab/GUI/Goods/ITEM_GOODS_LARGE") as GameObject);
			this._c._gridReuse.Initialize(new Action<int, GameObject>(this.OnGridItemActive), true);
			this._c._gridReuse.ResetPosition(0);
			this._initialized = true;
		}
		// Points the clipping viewport at the UI root camera each time, not only on first setup.
		UIViewport viewport = util.GetComponent<UIViewport>(base.gameObject, "inventory/CameraClipping", false);
		viewport.sourceCamera = GUIManager.Instance._CameraUIRoot;
		this.Refresh();
	}

	/// <summary>
	/// The grid passes the item index and its GameObject, and the owner binds that index of its
	/// goods list to the item.
	/// </summary>
	private void OnGridItemActive(int index, GameObject go)
	{
		this._owner.OnGridItemActive(index, go);
	}

	public void Refresh()
	{
		this.RefreshGoodsBookNew();
	}

	public void RefreshGoodsBookNew()
	{
		// The "new" marker on the book tab shows while the inventory reports goods that are not
		// yet rated.
		this._c._goBookNew.SetActive(GameGlobal.Instance().Inventory.HasNoneRatedGoods());
	}

	/// <summary>
	/// Turns off the grid's scroll view, so the list cannot be dragged while the flag is false.
	/// </summary>
	public void SetScrollEnable(bool flag)
	{
		this._c._gridReuse._ScrollView.enabled = flag;
	}

	public void SetLockButton(bool isOn)
	{
		this._c._goBtnLock.SetActive(isOn);
	}

	public void SetEmpty(bool isOn)
	{
		this._c._goEmpty.SetActive(isOn);
	}

	private void OnButton_btn_sort_new(GameObject goBtn)
	{
		this._owner.OnButton_btn_sort_new(goBtn);
	}

	private void OnButton_btn_sort_grade(GameObject goBtn)
	{
		this._owner.OnButton_btn_sort_grade(goBtn);
	}

	private void OnButton_btn_book(GameObject btnobj)
	{
		// isLock is set on this popup request, unlike the guide popups in the equip and sell
		// panels.
		PopupInfo popupInfo = new PopupInfo
		{
			isLock = true,
			popupType = PopupManager.POPUPTYPE.GOODS_BOOK
		};
		PopupManager.ShowPopupEx(popupInfo);
	}

	private void OnButton_btn_lock_message(GameObject go)
	{
		this._owner.OnButton_btn_lock_message(go);
	}
}
