/*
 * Runs the guild creation and joining screen, with a left tab bar for recommended, invite and
 * search lists, a right detail panel and a create popup. On each enable a coroutine wires the
 * components once, hides the popup, clears the right panel, registers the back handler, and after
 * two frames opens the recommend tab. SetState switches the tab look and initializes only the
 * chosen list panel, which receives this screen as its root.
 */
using UnityEngine;
using System.Collections;

public class GUIguild_create : UIRootEx {
	public GUIguild_create_popup_create _popupCreate;
	public GUIguild_createRight _guiRight;
	private GUIguild_createRecommend _guiRecommend;
	private GUIguild_createInvite _guiInvite;
	private GUIguild_createSearch _guiSearch;
	private GameObject _goInviteAlert;
	private UIPanel _panel;

	private UIDefine.BtnTab _btnRecommend = new UIDefine.BtnTab();
	private UIDefine.BtnTab _btnInvite = new UIDefine.BtnTab();
	private UIDefine.BtnTab _btnSearch = new UIDefine.BtnTab();

	public enum State
	{
		NONE,
		RECOMMEND,
		INVITE,
		SEARCH,
	}
	/// <summary>
	/// NONE is only used as a reset value so that the first SetState call is never skipped.
	/// </summary>
	public State _state { get; private set; }

	private bool _initialized = false;
	private void InitComponent()
	{
		_panel = util.GetComponent<UIPanel>(gameObject, "Anchor/Left");

		_btnRecommend.Init(util.Find(gameObject, "Anchor/Left/tab/btn_tab_recommend"));
		_btnInvite.Init(util.Find(gameObject, "Anchor/Left/tab/btn_tab_invite"));
		_btnSearch.Init(util.Find(gameObject, "Anchor/Left/tab/btn_tab_search"));

		_popupCreate = util.Find(gameObject, "Anchor/pop_create").AddComponent<GUIguild_create_popup_create>();
		_guiRight = util.Find(gameObject, "Anchor/right").AddComponent<GUIguild_createRight>();
		_guiRecommend = util.Find(_btnRecommend._Go, "on/recommend").AddComponent<GUIguild_createRecommend>();
		_guiInvite = util.Find(_btnInvite._Go, "on/invite").AddComponent<GUIguild_createInvite>();
		_guiSearch = util.Find(_btnSearch._Go, "on/search").AddComponent<GUIguild_createSearch>();
		_goInviteAlert = util.Find(gameObject, "Anchor/Left/tab/btn_tab_invite/ico_new");

		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_back;
		UIEventListener.Get(_btnRecommend._Go).onClick = OnButton_btn_tab_recommend;
		UIEventListener.Get(_btnInvite._Go).onClick = OnButton_btn_tab_invite;
		UIEventListener.Get(_btnSearch._Go).onClick = OnButton_btn_tab_search;
	}

	/// <summary>
	/// Setup runs as a coroutine so it can wait frames between steps.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		StartCoroutine(CoInitialize());
	}

	/// <summary>
	/// Components and the right panel are set up only on the first enable; later enables reuse
	/// them.
	/// </summary>
	private IEnumerator CoInitialize()
	{
		if (_initialized == false)
		{
			InitComponent();
			_guiRight.Initialize(this);

			_initialized = true;
		}

		_popupCreate.gameObject.SetActive(false);
		yield return null;

		// The state is reset so SetState(RECOMMEND) below still runs when the tab was already
		// RECOMMEND at the last disable.
		_state = State.NONE;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0, null);
		_guiRight.Refresh(null);
		yield return null;
		// After yielding, the screen may have been destroyed, so the coroutine stops instead of
		// touching it.
		if (this == null || gameObject == null)
		{
			yield break;
		}

		SetState(State.RECOMMEND);

		util.ShowGuildSkinAlert();
	}

	/// <summary>
	/// Shows the invite tab marker while at least one guild invite event is pending.
	/// </summary>
	public void RefreshInviteAlert()
	{
		int eventCount = GuildManager.instance.GetEventCount(Define.GUILD_USER_EVENT.GUILD_USER_INVATE);
		_goInviteAlert.SetActive(eventCount > 0);
	}

	public void CloseCreatePopup()
	{
		if (_popupCreate.gameObject.activeSelf)
		{
			_popupCreate.Close();
		}
	}
	/// <summary>
	/// Repeated selection of the current tab is ignored, so the sub-panel is not rebuilt.
	/// </summary>
	private void SetState(State state)
	{
		if (_state == state)
		{
			return;
		}

		_state = state;
		_panel.Refresh();

		_btnRecommend.SetOn(state == State.RECOMMEND);
		_btnInvite.SetOn(state == State.INVITE);
		_btnSearch.SetOn(state == State.SEARCH);

		if (_state == State.RECOMMEND)
		{
			_guiRecommend.Initialize(this);
		}
		else if (_state == State.INVITE)
		{
			_guiInvite.Initialize(this);
		}
		else if (_state == State.SEARCH)
		{
			_guiSearch.Initialize(this);
		}
	}

	#region Tab버튼
	private void OnButton_btn_tab_recommend(GameObject goBtn)
	{
		SetState(State.RECOMMEND);
	}

	private void OnButton_btn_tab_invite(GameObject goBtn)
	{
		SetState(State.INVITE);
	}

	private void OnButton_btn_tab_search(GameObject goBtn)
	{
		SetState(State.SEARCH);
	}
	#endregion

	/// <summary>
	/// Bound to the back button and registered by name with BackButtonController.
	/// </summary>
	private void OnButton_btn_back(GameObject goBtn)
	{
		GameGlobal.Instance().PrevScene();
	}
}
