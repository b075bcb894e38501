/*
 * Drives the story-mode screen, which runs in one of two layouts picked by the globally selected
 * main phase: main phase 1 lists its own sub-phase entries, and any higher phase lists the main
 * phases above 1 with numbered sub-phase buttons. Initialize binds the components once, rebuilds
 * the lists from DataManager, then either refreshes the view or plays an unlock sequence. Three
 * StorySet panels share the work: the current one is shown at rest, and the up and down panels are
 * filled step by step while a slide coroutine runs. Selection state lives both in _selectedIndex
 * and in GameGlobal's story-mode info, which the start and replay buttons read back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIstorymode : UIRootEx
{
	/// <summary>
	/// Holds the widgets of one story panel. Widgets that the active layout lacks stay null, so the
	/// main layout has no map name, level limit or sub-phase buttons, and the sub layout has no
	/// texture, number or lock.
	/// </summary>
	private class StorySet
	{
		public GameObject _go;

		public PrefabInstance _pi;

		public UITexture _texImg;

		public UILabel _lblNumber;

		public UILabel _lblTitle;

		public UILabel _lblMapName;

		public GameObject _goRewardComplete;

		public UILabel _lblRewardCount;

		public ITEM_alltype_icon _itemReward;

		public GameObject _goBtnStart;

		public GameObject _goBtnReplay;

		public GameObject _goLock;

		public GameObject[] _subPhaseBtn;

		public GameObject _goLevelLimit;

		public UILabel _lblLevelLimit;

		public UILabel[] _lblQuest = new UILabel[3];

		/// <summary>
		/// Picks the layout by the selected main phase; for a phase below 1 nothing is bound. _go
		/// is the parent of the prefab instance, and the screen toggles that parent to show or hide
		/// the panel.
		/// </summary>
		public void Init(PrefabInstance pi)
		{
			if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase == 1)
			{
				_pi = pi;
				pi.Initialize();
				_go = pi.Instance.transform.parent.gameObject;
				GameObject storyGo = util.Find(pi.Instance, "story");
				_texImg = util.GetComponent<UITexture>(storyGo, "tex_stoy");
				_lblNumber = util.GetComponent<UILabel>(storyGo, "number/lb_number");
				_lblTitle = util.GetComponent<UILabel>(storyGo, "lb_title");
				for (int i = 0; i < 3; i++)
				{
					_lblQuest[i] = util.GetComponent<UILabel>(storyGo, $"mission/lb_mission_0{i + 1}");
				}
				_goRewardComplete = util.Find(storyGo, "reward/complete");
				PrefabInstance itemPi = util.GetComponent<PrefabInstance>(storyGo, "reward/PI_item");
				itemPi.Initialize();
				_itemReward = util.GetOrAddComponent<ITEM_alltype_icon>(itemPi.Instance);
				_lblRewardCount = util.GetComponent<UILabel>(storyGo, "reward/lb_reward");
				_goBtnReplay = util.Find(storyGo, "btn_replay");
				_goBtnStart = util.Find(storyGo, "btn_start");
				_goLock = util.Find(storyGo, "lock");
			}
			else if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase > 1)
			{
				_pi = pi;
				pi.Initialize();
				_go = pi.Instance.transform.parent.gameObject;
				GameObject subStoryGo = util.Find(pi.Instance, "story");
				_lblMapName = util.GetComponent<UILabel>(subStoryGo, "lb_mapname");
				_lblTitle = util.GetComponent<UILabel>(subStoryGo, "lb_title");
				for (int j = 0; j < 3; j++)
				{
					_lblQuest[j] = util.GetComponent<UILabel>(subStoryGo, $"mission/lb_mission_0{j + 1}");
				}
				_goRewardComplete = util.Find(subStoryGo, "reward/complete");
				PrefabInstance subItemPi = util.GetComponent<PrefabInstance>(subStoryGo, "reward/PI_item");
				subItemPi.Initialize();
				_itemReward = util.GetOrAddComponent<ITEM_alltype_icon>(subItemPi.Instance);
				_lblRewardCount = util.GetComponent<UILabel>(subStoryGo, "reward/lb_reward");
				_goBtnReplay = util.Find(subStoryGo, "btn_replay");
				_goBtnStart = util.Find(subStoryGo, "btn_start");
				_goLevelLimit = util.Find(subStoryGo, "btn_start/lock");
				_lblLevelLimit = util.GetComponent<UILabel>(subStoryGo, "btn_start/lock/lb_level");
				// Building the sub-phase buttons here fills _subPhaseBtn, which InitComponent
				// later reads to attach click handlers.
				SetSubStoryBtn(GameGlobal.Instance()._storymodeInfo._selectedMainPhase, GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(GameGlobal.Instance()._storymodeInfo._selectedMainPhase));
			}
		}

		/// <summary>
		/// Hides all five buttons, then shows one for each entry of the main phase, so the phase is
		/// expected to have at most five entries. The entry matching subPhase is drawn as selected.
		/// An entry is locked when completed &lt; its subPhase - 1; with 2 completed, sub-phase 3
		/// is open and sub-phase 4 is locked.
		/// </summary>
		public void SetSubStoryBtn(int mainPhase, int subPhase)
		{
			GameObject go = util.Find(_pi.Instance, "list_number");
			_subPhaseBtn = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				_subPhaseBtn[i] = util.Find(go, "btn_" + (i + 1));
				_subPhaseBtn[i].SetActive(value: false);
			}
			int completedStoryModePhase = GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(mainPhase);
			for (int j = 0; j < DataManager.instance.GetStoryModeInfoList(mainPhase).Count; j++)
			{
				STORYMODE_INFO info = DataManager.instance.GetStoryModeInfoList(mainPhase)[j];
				util.Find(_subPhaseBtn[j], "select").SetActive(info.subPhase == subPhase);
				util.Find(_subPhaseBtn[j], "normal").SetActive(info.subPhase != subPhase);
				util.Find(_subPhaseBtn[j], "lock").SetActive(value: false);
				if (completedStoryModePhase < info.subPhase - 1)
				{
					util.Find(_subPhaseBtn[j], "select").SetActive(value: false);
					util.Find(_subPhaseBtn[j], "normal").SetActive(value: false);
					util.Find(_subPhaseBtn[j], "lock").SetActive(value: true);
				}
				_subPhaseBtn[j].SetActive(value: true);
			}
			// Repositioning lays out only the buttons left active, closing the gaps left by hidden
			// ones.
			util.GetComponent<UIGrid>(go).Reposition();
		}
	}

	/// <summary>
	/// The current set is the resting panel, while the up and down sets carry the outgoing and
	/// incoming content during a slide.
	/// </summary>
	private class Comp
	{
		public StorySet _storySetCur;

		public StorySet _storySetUp;

		public StorySet _storySetDown;

		public UIGridReuse _gridReuse;

		public MojitoLocalize _mllListCount;
	}

	/// <summary>
	/// Index into _lstInfo in main-phase mode and into _lstSubStory_MainPhase in sub mode.
	/// </summary>
	private int _selectedIndex;

	private bool _initComponent;

	private List<STORYMODE_INFO> _lstInfo = new List<STORYMODE_INFO>();

	/// <summary>
	/// Main phases above 1, filled in reverse of the order they were found.
	/// </summary>
	private List<int> _lstSubStory_MainPhase = new List<int>();

	private Comp _c = new Comp();

	/// <summary>
	/// Runs only once per instance, so the grid prefab and the item callback stay fixed by the main
	/// phase selected at the first Initialize.
	/// </summary>
	private void InitComponent()
	{
		_c._storySetCur = new StorySet();
		_c._storySetUp = new StorySet();
		_c._storySetDown = new StorySet();
		_c._storySetCur.Init(util.GetComponent<PrefabInstance>(base.gameObject, "Anchor/story_contents/PI_CUR"));
		_c._storySetUp.Init(util.GetComponent<PrefabInstance>(base.gameObject, "Anchor/story_contents/PI_UP"));
		_c._storySetDown.Init(util.GetComponent<PrefabInstance>(base.gameObject, "Anchor/story_contents/PI_DOWN"));
		if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase == 1)
		{
			_c._mllListCount = util.GetComponent<MojitoLocalize>(base.gameObject, "AnchorRight/story_list/lb_num");
			_c._gridReuse = util.GetOrAddComponent<UIGridReuse>(base.gameObject, "AnchorRight/story_list/ScrollView/grid");
			_c._gridReuse._Prefab = ResourceManager.Load("Prefab/STORY_LIST") as GameObject;
			_c._gridReuse.Initialize(OnGridItemActive_Main);
		}
		else if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase > 1)
		{
			_c._gridReuse = util.GetOrAddComponent<UIGridReuse>(base.gameObject, "AnchorRight/story_list/ScrollView/grid");
			_c._gridReuse._Prefab = ResourceManager.Load("Prefab/STORY_SUB_LIST") as GameObject;
			_c._gridReuse.Initialize(OnGridItemActive_Sub);
			// Relies on StorySet.Init having already run SetSubStoryBtn on the current set;
			// otherwise _subPhaseBtn is still null.
			for (int i = 0; i < 5; i++)
			{
				UIEventListener.Get(_c._storySetCur._subPhaseBtn[i]).onClick = OnButton_btn_SubPhaseBtn;
			}
		}
		UIEventListener.Get(_c._storySetCur._goBtnReplay).onClick = OnButton_btn_replay;
		UIEventListener.Get(_c._storySetCur._goBtnStart).onClick = OnButton_btn_start;
		UIEventListener.Get(util.Find(base.gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_back;
	}

	/// <summary>
	/// The list is rebuilt on every call, while component binding is guarded by _initComponent.
	/// Only the current panel starts visible.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
		if (!_initComponent)
		{
			InitComponent();
			_initComponent = true;
		}
		MakeList();
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0f);
		_c._storySetCur._go.SetActive(value: true);
		_c._storySetUp._go.SetActive(value: false);
		_c._storySetDown._go.SetActive(value: false);
		// A main phase of 1 in the unlock key marks a pending unlock animation. The coroutine is
		// started after the index below is set, and it runs up to its first yield at once.
		if (GameGlobal.Instance()._storymodeInfo._unlockDirectionStorymodeKey.mainPhase == 1)
		{
			int selectedMainPhase = GameGlobal.Instance()._storymodeInfo._selectedMainPhase;
			int completedStoryModePhase = GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(selectedMainPhase);
			// With nothing completed the first entry is chosen. Otherwise the completed entry's
			// index is used, plus one unless it is the last sub-phase; with 3 completed and more
			// to come, the entry after sub-phase 3 is selected.
			if (completedStoryModePhase == 0)
			{
				_selectedIndex = 0;
			}
			else
			{
				_selectedIndex = GetListIndexBySubPhase(completedStoryModePhase);
				if (!StorymodeManager.Instance.IsLastSubPhase(selectedMainPhase, completedStoryModePhase))
				{
					_selectedIndex++;
				}
			}
			if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase == 1)
			{
				_c._gridReuse.MoveToLineImmediately(_selectedIndex, UIGridReuse.LINE_PIVOT.CENTER);
			}
			StartCoroutine(Co_DirectionUnlock());
		}
		else
		{
			Refresh();
		}
	}

	/// <summary>
	/// Clears the previous scene before moving to the channel scene.
	/// </summary>
	private void OnButton_btn_back(GameObject goBtn)
	{
		GameGlobal.Instance().ClearPrevScene();
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHANNEL);
	}

	/// <summary>
	/// Collects entries of the selected main phase in the map's enumeration order and skips main
	/// phase 0. For a higher phase it also gathers each distinct main phase above 1.
	/// </summary>
	private void MakeList()
	{
		int selectedMainPhase = GameGlobal.Instance()._storymodeInfo._selectedMainPhase;
		_lstInfo.Clear();
		Dictionary<STORYMODE_KEY, STORYMODE_INFO>.Enumerator storyEnumerator = DataManager.instance._storymodeInfoMap.GetEnumerator();
		while (storyEnumerator.MoveNext())
		{
			STORYMODE_INFO value = storyEnumerator.Current.Value;
			if (value.mainPhase == 0 || value.mainPhase != selectedMainPhase)
			{
				continue;
			}
			_lstInfo.Add(storyEnumerator.Current.Value);
		}
		List<int> mainPhases = new List<int>();
		if (selectedMainPhase > 1)
		{
			_lstSubStory_MainPhase.Clear();
			storyEnumerator = DataManager.instance._storymodeInfoMap.GetEnumerator();
			while (storyEnumerator.MoveNext())
			{
				if (storyEnumerator.Current.Value.mainPhase <= 1)
				{
					continue;
				}
				if (!mainPhases.Contains(storyEnumerator.Current.Value.mainPhase))
				{
					mainPhases.Add(storyEnumerator.Current.Value.mainPhase);
				}
			}
		}
		// Runs in both modes, but in main-phase mode mainPhases is empty, so nothing is added.
		// Phases found as 2, 3, 4 end up stored as 4, 3, 2.
		for (int i = mainPhases.Count - 1; i >= 0; i--)
		{
			_lstSubStory_MainPhase.Add(mainPhases[i]);
		}
	}

	/// <summary>
	/// A sub-phase not found in _lstInfo maps to index 0 rather than -1, so callers can index the
	/// list directly.
	/// </summary>
	private int GetListIndexBySubPhase(int subPhase)
	{
		int index = _lstInfo.FindIndex((STORYMODE_INFO x) => x.subPhase == subPhase);
		if (index == -1)
		{
			return 0;
		}
		return index;
	}

	private void Refresh()
	{
		if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase == 1)
		{
			SetStorySet(_c._storySetCur, _selectedIndex);
			int selectedMainPhase = GameGlobal.Instance()._storymodeInfo._selectedMainPhase;
			// The counter shows one past the completed sub-phase, or 0 when the completed value is
			// -1; with 3 completed it reads "4".
			string chapterText = ((GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(selectedMainPhase) != -1) ? (GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(selectedMainPhase) + 1) : 0).ToString();
			_c._mllListCount.Set(chapterText, _lstInfo.Count);
			UIScrollView scrollView = _c._gridReuse._ScrollView;
			// Clearing momentum and turning off the SpringPanel stops the scroll view from moving
			// before the rows are rebuilt for the new selection.
			scrollView.currentMomentum = Vector3.zero;
			SpringPanel springPanel = scrollView.transform.GetComponent<SpringPanel>();
			if ((bool)springPanel)
			{
				springPanel.enabled = false;
			}
			UIPanel panel = _c._gridReuse._ScrollView.panel;
			if ((bool)panel)
			{
				panel.Refresh();
			}
			_c._gridReuse.Refresh(_lstInfo.Count);
		}
		else if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase > 1)
		{
			int subMainPhase = GameGlobal.Instance()._storymodeInfo._selectedMainPhase;
			// Passes the completed sub-phase, and SetSubStorySet moves it on to the next playable
			// one.
			SetSubStorySet(_c._storySetCur, subMainPhase, GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(subMainPhase));
			UIScrollView subScrollView = _c._gridReuse._ScrollView;
			subScrollView.currentMomentum = Vector3.zero;
			SpringPanel subSpringPanel = subScrollView.transform.GetComponent<SpringPanel>();
			if ((bool)subSpringPanel)
			{
				subSpringPanel.enabled = false;
			}
			_c._gridReuse.Refresh(_lstSubStory_MainPhase.Count);
			UIPanel subPanel = _c._gridReuse._ScrollView.panel;
			if ((bool)subPanel)
			{
				subPanel.Refresh();
			}
			_c._gridReuse.Refresh(_lstSubStory_MainPhase.Count);
		}
	}

	/// <summary>
	/// Fills a panel from _lstInfo[index]. Coroutines call it for the up and down panels too, not
	/// only the current one.
	/// </summary>
	private void SetStorySet(StorySet storySet, int index)
	{
		STORYMODE_INFO info = _lstInfo[index];
		UtilForNGUI.SetTexture2(storySet._texImg, info.image);
		// The "##00" format pads to two digits: 7 becomes "07" and 12 stays "12".
		storySet._lblNumber.text = info.subPhase.ToString("##00");
		storySet._lblTitle.text = StringManager.Instance().GetString(info.title);
		// The loop bound comes from the current set's quest array, which is three long in every
		// StorySet.
		for (int i = 0; i < _c._storySetCur._lblQuest.Length; i++)
		{
			STORYMODE_QUEST_ITEM_INFO questInfo = info.questItemInfo[i];
			if (info.id == 0)
			{
				storySet._lblQuest[i].text = string.Empty;
			}
			else
			{
				storySet._lblQuest[i].text = StorymodeManager.Instance.GetQuestString(questInfo.id, questInfo.value);
			}
		}
		// For the first entry, the first quest label is always replaced with the quest string for
		// id 1 and value 1.
		if (index == 0)
		{
			storySet._lblQuest[0].text = StorymodeManager.Instance.GetQuestString(1, 1L);
		}
		// Completion shows both the reward-complete mark and the replay button.
		storySet._goRewardComplete.SetActive(StorymodeManager.Instance.IsCompleted(info.mainPhase, info.subPhase));
		storySet._goBtnReplay.SetActive(StorymodeManager.Instance.IsCompleted(info.mainPhase, info.subPhase));
		storySet._goLock.SetActive(StorymodeManager.Instance.IsLocked(info.mainPhase, info.subPhase));
		storySet._lblRewardCount.text = StringManager.Instance().GetItemCountString(info.rewardItemInfo);
		storySet._itemReward.Initialize(info.rewardItemInfo);
	}

	/// <summary>
	/// Blocks UI input for the whole sequence. It first shows the entry of the just-unlocked
	/// sub-phase, which replaces the index Initialize chose, then after one second moves to the
	/// next entry.
	/// </summary>
	private IEnumerator Co_DirectionUnlock()
	{
		_selectedIndex = GetListIndexBySubPhase(GameGlobal.Instance()._storymodeInfo._unlockDirectionStorymodeKey.subPhase);
		Refresh();
		_c._gridReuse.MoveToLineImmediately(_selectedIndex, UIGridReuse.LINE_PIVOT.CENTER);
		GameGlobal.Instance().SetActiveUICameraInput(false);
		yield return new WaitForSeconds(1f);
		_selectedIndex++;
		// Resetting the key to (-1, 0) stops OnGridItemActive_Main from forcing later rows locked,
		// and stops Initialize from replaying this sequence.
		GameGlobal.Instance()._storymodeInfo._unlockDirectionStorymodeKey = new STORYMODE_KEY(-1, 0);
		Refresh();
		_c._gridReuse.MoveToLine(_selectedIndex, UIGridReuse.LINE_PIVOT.CENTER);
		// Forces the panel back to its locked look so the unlock animation starts from that state.
		// The Refresh after the animation restores the real state.
		_c._storySetCur._goRewardComplete.SetActive(value: false);
		_c._storySetCur._goBtnReplay.SetActive(value: false);
		_c._storySetCur._goLock.SetActive(value: true);
		Animation ani = util.GetComponent<Animation>(_c._storySetCur._pi.Instance);
		yield return StartCoroutine(util.WaitAnimation(ani, "story_set_unlock"));
		Refresh();
		GameGlobal.Instance().SetActiveUICameraInput(true);
	}

	/// <summary>
	/// Walks one index at a time from from to to, playing the intro once, a loop clip per step and
	/// the outro at the end. For 2 to 5 it fills entries 3, 4, 5 and plays the loop three times at
	/// speed 2.2, since the distance is over 1. Input stays off until the current panel shows to
	/// again.
	/// </summary>
	private IEnumerator Co_DirectionSelect_Main(int from, int to)
	{
		if (from == to)
		{
			yield break;
		}
		bool isDown = from > to;
		Animation ani = util.GetComponent<Animation>(base.gameObject, "Anchor/story_contents");
		string aniIn = (isDown ? "story_contens_down_in" : "story_contens_up_in");
		string aniLoop = (isDown ? "story_contens_down" : "story_contens_up");
		string aniOut = (isDown ? "story_contens_down_out" : "story_contens_up_out");
		_c._storySetCur._go.SetActive(value: false);
		_c._storySetUp._go.SetActive(value: true);
		_c._storySetDown._go.SetActive(value: true);
		GameGlobal.Instance().SetActiveUICameraInput(false);
		// Moving up uses the up panel as the outgoing one and the down panel as the incoming one;
		// moving down swaps them.
		StorySet fromStorySet = ((!isDown) ? _c._storySetUp : _c._storySetDown);
		StorySet toStorySet = (isDown ? _c._storySetUp : _c._storySetDown);
		fromStorySet._go.GetComponent<UIPanel>().Refresh();
		toStorySet._go.GetComponent<UIPanel>().Refresh();
		int step = 1;
		int fromIndex = from;
		if (Mathf.Abs(to - from) > 1)
		{
			ani[aniLoop].speed = 2.2f;
		}
		else
		{
			ani[aniLoop].speed = 1f;
		}
		int toIndex;
		while (true)
		{
			toIndex = (isDown ? (fromIndex - 1) : (fromIndex + 1));
			SetStorySet(fromStorySet, fromIndex);
			SetStorySet(toStorySet, toIndex);
			if (step == 1)
			{
				yield return StartCoroutine(util.WaitAnimation(ani, aniIn));
			}
			yield return StartCoroutine(util.WaitAnimation(ani, aniLoop));
			if (toIndex == to)
			{
				break;
			}
			fromIndex = toIndex;
			step++;
		}
		yield return StartCoroutine(util.WaitAnimation(ani, aniOut));
		GameGlobal.Instance().SetActiveUICameraInput(true);
		_c._storySetCur._go.SetActive(value: true);
		_c._storySetUp._go.SetActive(value: false);
		_c._storySetDown._go.SetActive(value: false);
		SetStorySet(_c._storySetCur, to);
	}

	/// <summary>
	/// While an unlock key with subPhase &gt; 0 is pending, rows after that sub-phase's entry are
	/// drawn locked. With the key's entry at index 3, rows 4 and up look locked until the unlock
	/// sequence clears the key.
	/// </summary>
	private void OnGridItemActive_Main(int index, GameObject go)
	{
		STORYMODE_INFO info = _lstInfo[index];
		bool isLocked = StorymodeManager.Instance.IsLocked(info.mainPhase, info.subPhase);
		if (GameGlobal.Instance()._storymodeInfo._unlockDirectionStorymodeKey.subPhase > 0)
		{
			int listIndexBySubPhase = GetListIndexBySubPhase(GameGlobal.Instance()._storymodeInfo._unlockDirectionStorymodeKey.subPhase);
			if (index > listIndexBySubPhase)
			{
				isLocked = true;
			}
		}
		ITEM_story_list item = util.GetOrAddComponent<ITEM_story_list>(go);
		item.Initialize(info, _selectedIndex == index, isLocked);
		item._cbClick = OnClickItem_Main;
	}

	/// <summary>
	/// The coroutine runs until its first wait before Refresh. Refresh then draws the current panel
	/// and the grid for the new index, so the row highlight follows the selection.
	/// </summary>
	private void OnClickItem_Main(int index)
	{
		int from = _selectedIndex;
		_selectedIndex = index;
		StartCoroutine(Co_DirectionSelect_Main(from, index));
		Refresh();
	}

	/// <summary>
	/// In sub mode it replays the sub-phase stored globally by SetSubStorySet. In main-phase mode
	/// it uses the selected list entry. Nothing starts unless the phase is completed.
	/// </summary>
	private void OnButton_btn_replay(GameObject go)
	{
		int mainPhase = GameGlobal.Instance()._storymodeInfo._selectedMainPhase;
		if (mainPhase > 1)
		{
			int subPhase = GameGlobal.Instance()._storymodeInfo._selectedSubPhase;
			if (StorymodeManager.Instance.IsCompleted(mainPhase, subPhase))
			{
				StorymodeManager.Instance.Start(mainPhase, subPhase, isReplay: true);
			}
			return;
		}
		STORYMODE_INFO info = _lstInfo[_selectedIndex];
		if (StorymodeManager.Instance.IsCompleted(info.mainPhase, info.subPhase))
		{
			StorymodeManager.Instance.Start(info.mainPhase, info.subPhase, isReplay: true);
		}
	}

	/// <summary>
	/// Sub mode starts the globally stored sub-phase. For the entry whose id equals the level-limit
	/// id, a player below the limit level gets a toast naming that level instead of a start.
	/// </summary>
	private void OnButton_btn_start(GameObject go)
	{
		if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase == 1)
		{
			STORYMODE_INFO info = _lstInfo[_selectedIndex];
			if (!StorymodeManager.Instance.IsLocked(info.mainPhase, info.subPhase))
			{
				StorymodeManager.Instance.Start(info.mainPhase, info.subPhase);
			}
		}
		else
		{
			if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase <= 1)
			{
				return;
			}
			if (!StorymodeManager.Instance.IsLocked(GameGlobal.Instance()._storymodeInfo._selectedMainPhase, GameGlobal.Instance()._storymodeInfo._selectedSubPhase))
			{
				STORYMODE_INFO storyModeInfo = DataManager.instance.GetStoryModeInfo(GameGlobal.Instance()._storymodeInfo._selectedMainPhase, GameGlobal.Instance()._storymodeInfo._selectedSubPhase);
				if (storyModeInfo.id == DataManager.instance.GetUiDefineValue(UIDefine.TYPE.STORYMODE_LEVEL_LIMIT_ID) && (float)GameGlobal.Instance().GetMyLevel() < DataManager.instance.GetUiDefineValue(UIDefine.TYPE.STORYMODE_LEVEL_LIMIT))
				{
					PopupManager.ShowToastID("s_storyMode_level", DataManager.instance.GetUiDefineValue(UIDefine.TYPE.STORYMODE_LEVEL_LIMIT));
				}
				else
				{
					StorymodeManager.Instance.Start(GameGlobal.Instance()._storymodeInfo._selectedMainPhase, GameGlobal.Instance()._storymodeInfo._selectedSubPhase);
				}
			}
		}
	}

	/// <summary>
	/// If subPhase is below the subPhase of the list's last entry, it advances by one, so the next
	/// playable sub-phase is shown. With sub-phases 1 to 5, a completed value of 2 shows 3, 0 shows
	/// 1 and 5 stays 5.
	/// </summary>
	private void SetSubStorySet(StorySet storySet, int mainPhase, int subPhase)
	{
		if (DataManager.instance.GetStoryModeInfoList(mainPhase)[DataManager.instance.GetStoryModeInfoList(mainPhase).Count - 1].subPhase > subPhase)
		{
			subPhase++;
		}
		STORYMODE_KEY key = new STORYMODE_KEY(mainPhase, subPhase);
		STORYMODE_INFO info = DataManager.instance._storymodeInfoMap[key];
		storySet._lblTitle.text = StringManager.Instance().GetString(info.title);
		storySet._lblMapName.text = StringManager.Instance().GetStringMap(info.mapID);
		if (info.id == DataManager.instance.GetUiDefineValue(UIDefine.TYPE.STORYMODE_LEVEL_LIMIT_ID))
		{
			storySet._goLevelLimit.SetActive((float)GameGlobal.Instance().GetMyLevel() < DataManager.instance.GetUiDefineValue(UIDefine.TYPE.STORYMODE_LEVEL_LIMIT));
			storySet._lblLevelLimit.text = StringManager.Instance().GetString("s_storyMode_level_label", DataManager.instance.GetUiDefineValue(UIDefine.TYPE.STORYMODE_LEVEL_LIMIT));
		}
		else
		{
			storySet._goLevelLimit.SetActive(value: false);
		}
		for (int i = 0; i < _c._storySetCur._lblQuest.Length; i++)
		{
			STORYMODE_QUEST_ITEM_INFO questInfo = info.questItemInfo[i];
			if (info.id == 0)
			{
				storySet._lblQuest[i].text = string.Empty;
				continue;
			}
			storySet._lblQuest[i].text = StorymodeManager.Instance.GetQuestString(questInfo.id, questInfo.value);
		}
		storySet._goRewardComplete.SetActive(StorymodeManager.Instance.IsCompleted(info.mainPhase, info.subPhase));
		storySet._goBtnReplay.SetActive(StorymodeManager.Instance.IsCompleted(info.mainPhase, info.subPhase));
		storySet._lblRewardCount.text = StringManager.Instance().GetItemCountString(info.rewardItemInfo);
		storySet._itemReward.Initialize(info.rewardItemInfo);
		// Stores the shown sub-phase globally, and the start and replay handlers read it from
		// there.
		GameGlobal.Instance()._storymodeInfo._selectedSubPhase = subPhase;
		storySet.SetSubStoryBtn(mainPhase, subPhase);
	}

	/// <summary>
	/// Each row stands for a main phase and is filled from that phase's sub-phase 1 entry.
	/// </summary>
	private void OnGridItemActive_Sub(int index, GameObject go)
	{
		STORYMODE_INFO value = DataManager.instance._storymodeInfoMap[new STORYMODE_KEY(_lstSubStory_MainPhase[index], 1)];
		if (value == null)
		{
			return;
		}
		ITEM_story_sub_list item = util.GetOrAddComponent<ITEM_story_sub_list>(go);
		item.Initialize(value, _selectedIndex == index);
		item._cbClick = OnClickItem_Sub;
	}

	/// <summary>
	/// Switches the global main phase to the clicked row and sets its sub-phase to the completed
	/// value. Refresh then uses the new phase, and SetSubStorySet advances that sub-phase.
	/// </summary>
	private void OnClickItem_Sub(int index)
	{
		int from = _selectedIndex;
		_selectedIndex = index;
		GameGlobal.Instance()._storymodeInfo._selectedMainPhase = _lstSubStory_MainPhase[index];
		GameGlobal.Instance()._storymodeInfo._selectedSubPhase = GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(_lstSubStory_MainPhase[index]);
		StartCoroutine(Co_DirectionSelect_Sub(from, index));
		Refresh();
	}

	/// <summary>
	/// Same stepped slide as Co_DirectionSelect_Main, but each step fills the panels from the main
	/// phases in _lstSubStory_MainPhase.
	/// </summary>
	private IEnumerator Co_DirectionSelect_Sub(int from, int to)
	{
		if (from == to)
		{
			yield break;
		}
		bool isDown = from > to;
		Animation ani = util.GetComponent<Animation>(base.gameObject, "Anchor/story_contents");
		string aniIn = (isDown ? "story_contens_down_in" : "story_contens_up_in");
		string aniLoop = (isDown ? "story_contens_down" : "story_contens_up");
		string aniOut = (isDown ? "story_contens_down_out" : "story_contens_up_out");
		_c._storySetCur._go.SetActive(value: false);
		_c._storySetUp._go.SetActive(value: true);
		_c._storySetDown._go.SetActive(value: true);
		GameGlobal.Instance().SetActiveUICameraInput(false);
		StorySet fromStorySet = ((!isDown) ? _c._storySetUp : _c._storySetDown);
		StorySet toStorySet = (isDown ? _c._storySetUp : _c._storySetDown);
		fromStorySet._go.GetComponent<UIPanel>().Refresh();
		toStorySet._go.GetComponent<UIPanel>().Refresh();
		int step = 1;
		int fromIndex = from;
		if (Mathf.Abs(to - from) > 1)
		{
			ani[aniLoop].speed = 2.2f;
		}
		else
		{
			ani[aniLoop].speed = 1f;
		}
		int toIndex;
		while (true)
		{
			toIndex = (isDown ? (fromIndex - 1) : (fromIndex + 1));
			// Each step also writes the global selected sub-phase. The final call on the current
			// panel leaves it on the phase at to.
			SetSubStorySet(fromStorySet, _lstSubStory_MainPhase[fromIndex], GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(_lstSubStory_MainPhase[fromIndex]));
			SetSubStorySet(toStorySet, _lstSubStory_MainPhase[toIndex], GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(_lstSubStory_MainPhase[toIndex]));
			if (step == 1)
			{
				yield return StartCoroutine(util.WaitAnimation(ani, aniIn));
			}
			yield return StartCoroutine(util.WaitAnimation(ani, aniLoop));
			if (toIndex == to)
			{
				break;
			}
			fromIndex = toIndex;
			step++;
		}
		yield return StartCoroutine(util.WaitAnimation(ani, aniOut));
		GameGlobal.Instance().SetActiveUICameraInput(true);
		_c._storySetCur._go.SetActive(value: true);
		_c._storySetUp._go.SetActive(value: false);
		_c._storySetDown._go.SetActive(value: false);
		SetSubStorySet(_c._storySetCur, _lstSubStory_MainPhase[to], GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(_lstSubStory_MainPhase[to]));
	}

	/// <summary>
	/// Buttons are named btn_1 to btn_5, so the last character gives the number. Clicking btn_3
	/// yields 2, and if at least 2 sub-phases are completed, SetSubStorySet advances that to show
	/// sub-phase 3.
	/// </summary>
	private void OnButton_btn_SubPhaseBtn(GameObject go)
	{
		int result = 0;
		if (!int.TryParse(go.name[go.name.Length - 1].ToString(), out result))
		{
			return;
		}
		result--;
		int selectedMainPhase = GameGlobal.Instance()._storymodeInfo._selectedMainPhase;
		if (GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(selectedMainPhase) >= result)
		{
			SetSubStorySet(_c._storySetCur, selectedMainPhase, result);
		}
	}
}
