/*
 * Builds the right-hand skill card list panel and forwards its events to the owning GUIskill.
 * Create instantiates the prefab, and Initialize(owner) stores the owner and, on its first call,
 * finds the widgets, wires the buttons and sets up two reusable grids: a large card grid and a
 * compact one that starts hidden. Grid row activation, sort clicks and lock clicks are passed
 * straight to the owner, which fills the rows. The view-option button goes through GridSimpleView.
 * That method swaps which grid and icon are active, flips _isSimpleView, has the owner refresh its
 * cards, and resets both the panel and the grid scroll positions.
 */
using UnityEngine;


public class GUISkillRight : MonoBehaviour
{
	private GUIskill _owner;

	/// <summary>
	/// Later Initialize calls only replace _owner; the widgets and grids are set up once.
	/// </summary>
	private bool _initialized = false;

	/// <summary>
	/// True while the compact grid is shown. It starts false to match the large grid being visible,
	/// and only GridSimpleView flips it.
	/// </summary>
	public bool _isSimpleView = false;

	public Comp _c = new Comp();

	/// <summary>
	/// Widget references, filled in by InitComponent during the first Initialize(owner) call.
	/// </summary>
	public class Comp
	{
		public UIScrollBar			_scrollBar;
		public UIGridReuse			_gridReuse;
		public UIGridReuse _gridReuse_Simple;
		public UIDefine.SortButton	_sortBtnNew   = new UIDefine.SortButton();
		public UIDefine.SortButton	_sortBtnGrade = new UIDefine.SortButton();
		public GameObject _goDetailInfo;
		public GameObject           _goBookNew;
		public GameObject			_goBtnLockOn;
		public GameObject			_goBtnLockOff;
	}

	/// <summary>
	/// The returned component is not yet usable: Initialize(owner) must run before any button or
	/// grid callback fires, because they all go through _owner.
	/// </summary>
	public static GUISkillRight Create(Transform trParent)
	{
		var prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_RIGHT") as GameObject;
		var go = ResourceManager.Instantiate(prefab, trParent);
		return go.AddComponent<GUISkillRight>();
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	private void InitComponent()
	{
		_c._scrollBar = util .GetComponent< UIScrollBar >(gameObject, "Scrollbar");
		_c._gridReuse = util .GetOrAddComponent<UIGridReuse>(util .Find(gameObject, "ScrollView/ScrollView/Grid"));
		_c._gridReuse_Simple = util .GetOrAddComponent<UIGridReuse>(util .Find(gameObject, "ScrollView/ScrollView/Grid_small"));
		UIViewport viewport = util .GetComponent<UIViewport>(gameObject, "ScrollView/CameraClipping");
		// The clipping viewport renders through the shared UI root camera.
		viewport .sourceCamera = GUIManager .Instance ._CameraUIRoot ;
		
		_c._sortBtnGrade .Init(util .Find(gameObject, "tab/btn_Sort"));
		_c._sortBtnNew   .Init(util .Find(gameObject, "tab/btn_Latest"));
		_c._goDetailInfo = util.Find(gameObject, "DetailInfo");
		
		_c._goBookNew	= util .Find(gameObject, "btn_book/new");
		_c._goBtnLockOn	= util .Find(gameObject, "btn_lock/on");
		_c._goBtnLockOff= util .Find(gameObject, "btn_lock/off");
		
		UIEventListener .Get (_c ._sortBtnNew   ._Go).onClick = new UIEventListener.VoidDelegate(OnButton_btn_sort_new);
		UIEventListener .Get (_c ._sortBtnGrade ._Go).onClick = new UIEventListener.VoidDelegate(OnButton_btn_sort_grade);
		UIEventListener .Get ( util .Find(gameObject, "btn_book") ).onClick = new UIEventListener.VoidDelegate(OnButton_btn_book);
		UIEventListener .Get ( util .Find(gameObject, "btn_lock") ).onClick = new UIEventListener.VoidDelegate(OnButton_btn_lock_message);
		UIEventListener.Get(util.Find(gameObject, "tab/btn_view_option")).onClick = new UIEventListener.VoidDelegate(OnButton_btn_SimpleView);
	}
	
	public void Initialize()
	{
	}

	/// <summary>
	/// The owner is stored before the guard, so a second call can re-point every forwarded callback
	/// to a new GUIskill.
	/// </summary>
	public void Initialize(GUIskill onwer)
	{
		_owner = onwer;
		if(!_initialized) {
			InitComponent ();
			_c._gridReuse._Prefab = ResourceManager .Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;
			_c._gridReuse .Initialize( OnGridItemActive );
			_c._gridReuse .ResetPosition(0);

			_c._gridReuse_Simple._Prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILLCARD_SIMPLE_LIST") as GameObject;
			_c._gridReuse_Simple.Initialize(OnGridItemActive_Simple);
			_c._gridReuse_Simple.ResetPosition(0);
			// Only the large grid is active at start, which agrees with _isSimpleView being false.
			_c._gridReuse_Simple.gameObject.SetActive(false);

			_initialized = true;
		}
	}

	void OnGridItemActive(int index, GameObject go)
	{
		_owner .OnGridItemActive(index, go);
	}

	void OnGridItemActive_Simple(int index, GameObject go)
	{
		_owner.OnGridItemActive_Simple(index, go);
	}
	
	/// <summary>
	/// The "new" marker on the book button is shown exactly when the inventory reports an unrated
	/// skill card.
	/// </summary>
	public void RefreshSkillBookNew()
	{
		bool hasUnrated = GameGlobal.Instance().Inventory.HasNoneRatedSkillCard();
		_c._goBookNew.SetActive(hasUnrated);
	}

	/// <summary>
	/// Opens the large skill popup for one card and hands it the DetailInfo object. When the popup
	/// calls back, only the large grid is redrawn; the compact grid is left as it is.
	/// </summary>
	public void ShowDetailInfo(SkillCard skillCard)
	{
		var popup = PopupManager.ShowPopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.SKILL_LARGE});
		var cmp = popup .GetComponent<POPUP_common_popup_skill_large>();
		if (cmp != null)
		{
			cmp.Set(_c._goDetailInfo, skillCard, false);
			cmp.SetCb(()=>{
				_c._gridReuse.Refresh(-1);
			});
		}
	}

	void OnButton_btn_sort_new(GameObject goBtn)
	{
		_owner.OnButton_btn_sort_new(goBtn);
	}

	void OnButton_btn_sort_grade(GameObject goBtn)
	{
		_owner .OnButton_btn_sort_grade(goBtn);
	}
	
	void OnButton_btn_book(GameObject btnobj)
	{
		// The book popup opens locked, with gacha mode off and no season.
		var popup = PopupManager.ShowPopupEx(new PopupInfo
		{
			isLock = true,
			popupType = PopupManager.POPUPTYPE.SKILL_BOOK, 
			arg = new POPUP_skillcard_popup_book.ARG(){_skillGacha = false, _CurrentSeason = null}
		});
	}

	void OnButton_btn_lock_message(GameObject go)
	{
		_owner .OnButton_btn_lock_message (go);
	}

	void OnButton_btn_SimpleView(GameObject go)
	{
		GridSimpleView(true);
	}

	/// <summary>
	/// isButton true means a user click, which is refused with a toast during ENCHANT or
	/// EDITION_MIX. Code callers pass false to toggle in any state. The owner's clicked large and
	/// simple items are cleared because the visible grid is about to change.
	/// </summary>
	public void GridSimpleView(bool isButton)
	{
		var simpleViewOn = true;
		if(isButton)
		{
			if(_owner._State == GUIskill.SKILL_STATE.ENCHANT || _owner._State == GUIskill.SKILL_STATE.EDITION_MIX)
			{
				PopupManager.ShowToastID("s_skill_simple_view_error");
				return;
			}
		}
		_owner._clickLargeItem = null;
		_owner._clickSimpleItem = null;

		// simpleViewOn is always true, so these compare against the view state before it flips: leaving
		// compact view shows the large grid, and the reverse.
		_c._gridReuse.gameObject.SetActive(_isSimpleView == simpleViewOn);
		_c._gridReuse_Simple.gameObject.SetActive(_isSimpleView != simpleViewOn);

		// Each view-option icon is shown under the same condition as the matching grid above it.
		var gui = util.Find(gameObject, "tab/btn_view_option/small");
		gui.SetActive(_isSimpleView == simpleViewOn);
		gui = util.Find(gameObject, "tab/btn_view_option/original");
		gui.SetActive(_isSimpleView != simpleViewOn);

		// The flip comes after the SetActive calls, because they read the old value. It comes
		// before RefreshSkillCard, so _isSimpleView already holds the new mode when the owner
		// refreshes.
		_isSimpleView = !_isSimpleView;

		_owner.RefreshSkillCard();

		var scrollView = util.GetComponent<UIScrollView>(util.Find(gameObject, "ScrollView/ScrollView"));

		var panel = scrollView.panel;
		if (panel != null)
			panel.Refresh();

		// The panel is refreshed before the scroll view resets, and then both grids reset, so the
		// newly shown grid starts from its top.
		scrollView.ResetPosition();

		_c._gridReuse.ResetPosition(-1);
		_c._gridReuse_Simple.ResetPosition(-1);
	}
}
