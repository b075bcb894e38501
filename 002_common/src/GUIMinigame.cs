/*
 * Runs a minigame in three tabs. In the select tab the player fills three character slots. The
 * load tab builds the blocks, clouds, items, decorations and character models over several frames.
 * In the game tab each button press moves the current character one block diagonally up along a
 * linked chain of blocks. The outer class owns the shared state that the nested tabs reach through
 * their _popup reference: the block dictionary, the preset value list (BlockTree), the item table,
 * the object pools, and the score and reward counters. SetTab shows one tab root and calls that
 * tab's Initialize. LoadTab finishes by switching to GAME, and the game tab returns to SELECT
 * through ExitGame after the reward popup. Sixty block objects are placed once per load and then
 * repositioned further up the chain as the character passes them, while CreateBlockTree keeps
 * appending preset values ahead of the step count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using System.Linq;

/// <summary>
/// 미니게임 UI
/// </summary>
public class GUIminigame : UIRootEx
{
	#region Member Variable

	/// <summary>
	/// Tab roots indexed by the TABS value. InitComponent fills them, and SetTab turns on only the
	/// entry whose index equals _currentTab.
	/// </summary>
	private GameObject[] _tabs = new GameObject[(int)TABS.COUNT];
	public TABS _currentTab;
	/// <summary>
	/// The three tab objects are created once with the screen and reused. SetTab calls their
	/// Initialize on every switch, so each tab keeps its own flag to run its one-time lookups and
	/// pool creation only once.
	/// </summary>
	private SelectTab _selectTab = new SelectTab();
	private LoadTab _loadTab = new LoadTab();
	private GameTab _gameTab = new GameTab();
	/// <summary>
	/// Seq values of the three chosen characters in slot order, written by SelectTab.MakeSelect.
	/// LoadTab and GameTab index it 0 to 2 without checks, so it must hold three entries before the
	/// LOAD tab opens.
	/// </summary>
	private List<long> _selectedSeq = new List<long>();
	/// <summary>
	/// Seconds one step takes to slide the blocks, the map and the camera. The turn button also
	/// uses it as its input lockout, so a new turn cannot start before the previous slide has had
	/// time to finish.
	/// </summary>
	public const float MAX_INPUT_TIME = 0.08f;
	/// <summary>
	/// Number of MinigameBlock instances placed by LoadTab.CreateBlocks under keys 0 to 59. GameTab
	/// also uses it as the tail key for LastBlock and as the look-ahead margin in MoveStep.
	/// </summary>
	private const int MAX_BLOCK = 60;
	/// <summary>
	/// Minimum number of preset values that one CreateBlockTree call appends to BlockTree. Whole
	/// presets are added, so a call can overshoot this count.
	/// </summary>
	private const int MAX_BLOCK_TREE = 500;
	/// <summary>
	/// Offset between consecutive blocks. The x sign follows the earlier block's direction. For
	/// example, a RIGHT block at (0, 0) puts the next block at (0.677, 0.46), and a LEFT block puts
	/// it at (-0.677, 0.46).
	/// </summary>
	private const float WIDTH = 0.677f;
	private const float HEIGH = 0.46f;
	/// <summary>
	/// Size of one background tile. Map places four tiles in a 2x2 grid and, when wrapping, moves a
	/// row or column by twice these sizes.
	/// </summary>
	private const float MAP_SIZE_X = 5.98f;
	private const float MAP_SIZE_Y = 11.94f;

	/// <summary>
	/// Camera whose local position CarameMove shakes on each step, and whose Animation GameTab
	/// plays for time-over and fall effects.
	/// </summary>
	public GameObject _goGameCamera;

	/// <summary>
	/// Per-slot character pivots, looked up in LoadTab.Initialize. The position pivot carries the
	/// slide-out and time-over animations. The rotation pivot is the parent that MakeCharacter
	/// fills and util.FlipMesh mirrors.
	/// </summary>
	private GameObject[] _goPivotSDPosition = new GameObject[3];
	private GameObject[] _goPivotSDRotation = new GameObject[3];
	/// <summary>
	/// Whether each slot's model came from the 3D prefab path. CreateCharacters fills it from
	/// MakeCharacter's return value, and it picks between the two sets of clip names and the place
	/// where the Animation component is found.
	/// </summary>
	private bool[] _is3DCharacter = new bool[(int)TABS.COUNT];

	/// <summary>
	/// Top and bottom HUD bars, shown only while the GAME tab is active.
	/// </summary>
	private GameObject _goTopUI;
	private GameObject _goBottomUI;

	/// <summary>
	/// Block wrappers keyed by creation index 0 to 59. Entries are never removed. A new load reuses
	/// both the wrapper and its GameObject, and RecycleBlock repositions passed entries in place.
	/// </summary>
	private Dictionary<int, MinigameBlock> _blocks = new Dictionary<int, MinigameBlock>();
	/// <summary>
	/// Cloud wrappers created once by LoadTab.CreateCloud (30 of them). RecycleCloud repositions
	/// the whole list whenever the map phase changes.
	/// </summary>
	private List<MinigameCloud> _clouds = new List<MinigameCloud>();
	/// <summary>
	/// Pool of decoration objects created once by LoadTab.CreateRandomBlocks. An object counts as
	/// free while inactive, and MinigameBlock.SetBlock deactivates its previous decoration to
	/// return it.
	/// </summary>
	private List<GameObject> _randomBlocks = new List<GameObject>();

	/// <summary>
	/// Maps a BlockTree index to the item id placed on the block laid out at that index.
	/// CreateItemTree rebuilds it on every load, and CreateBlocks and RecycleBlock look it up at
	/// LastIndex.
	/// </summary>
	private Dictionary<int, int> _itemTree = new Dictionary<int, int>();
	/// <summary>
	/// Item instances per item id, pre-created in CreateItems with as many copies as the item's
	/// count, which is also the number of steps CreateItemTree draws for it. PopItem hands out the
	/// first inactive copy.
	/// </summary>
	private Dictionary<int, List<GameObject>> _itemPool = new Dictionary<int, List<GameObject>>();

	/// <summary>
	/// Preset values in order of block placement. CreateBlocks and RecycleBlock read the value at
	/// LastIndex, and a value of 2 makes that block a turn, so its direction is the opposite of the
	/// block before it.
	/// </summary>
	private List<int> _blockTree = new List<int>();
	/// <summary>
	/// The camera rest position is captured on the first CarameMove and kept. Every later shake
	/// starts from and returns to it, so a shake that begins mid-motion does not shift the rest
	/// point.
	/// </summary>
	private bool _isSet;
	private Vector3 _cameraPosition = Vector3.zero;

	/// <summary>
	/// Rewards for the current run, read by the reward popup to choose the box prefab and fill the
	/// result grids. ClearGameData empties it.
	/// </summary>
	private List<REWARD_ITEM_INFO> _rewardList = new List<REWARD_ITEM_INFO>(); 

	/// <summary>
	/// Preset chosen by the previous GetPreset call. GetPreset rerolls until it picks a different
	/// one, unless only a single preset is eligible.
	/// </summary>
	private MinigamePreset _prevPreset;

	#endregion

	#region Public Property

	/// <summary>
	/// Exposes the selected seq list. LoadTab and GameTab read it directly through the private
	/// field.
	/// </summary>
	public List<long> SelectedSeq { get { return _selectedSeq; } }

	/// <summary>
	/// 블럭 최근 갯수
	/// </summary>
	public int LastIndex { get; set; }

	/// <summary>
	/// 블럭과 맵의 베이스
	/// </summary>
	public GameObject GoBlockPivot { get; set; }

	/// <summary>
	/// Parent for pooled item and effect instances that are not attached to a block yet.
	/// </summary>
	public GameObject GoPoolRoot { get; set; }

	/// <summary>
	/// 블럭 딕셔너리
	/// </summary>
	public Dictionary<int, MinigameBlock> Blocks { get { return _blocks; } }

	/// <summary>
	/// Same list that RecycleCloud walks to reposition every cloud.
	/// </summary>
	public List<MinigameCloud> Clouds { get { return _clouds; } }

	public List<GameObject> RandomBlocks { get { return _randomBlocks; } }

	/// <summary>
	/// ItemTree and ItemPool are filled by LoadTab.CreateItems and CreateItemTree and read when
	/// blocks receive items.
	/// </summary>
	public Dictionary<int, int> ItemTree { get { return _itemTree; } }
	public Dictionary<int, List<GameObject>> ItemPool { get { return _itemPool; } }

	/// <summary>
	/// Number of items collected in the current run. MinigameBlock.TakeItem raises it, the game tab
	/// shows it as "x N", and ItemMove uses it to choose the reward box grade animation.
	/// </summary>
	public int RewardCount { get; set; }

	/// <summary>
	/// BlockTree is read at LastIndex, the next unused index into BlockTree and ItemTree. LastIndex
	/// advances by one for each block placed by CreateBlocks or RecycleBlock, and ClearGameData
	/// resets it to 0.
	/// </summary>
	public List<int> BlockTree { get { return _blockTree; } }

	private int _blockIndex;
	/// <summary>
	/// Count of preset values appended to BlockTree so far, which is also its length.
	/// CreateBlockTree passes it to GetPreset, where presets with step_limit at or below it become
	/// eligible, and MoveStep compares it with the step count to decide when to extend the tree.
	/// </summary>
	public int BlockIndex
	{
		get
		{
			return _blockIndex;
		}
		set
		{
			_blockIndex = value;
		}
	}

	/// <summary>
	/// Appends whole presets until at least 500 new values have been added. For example, starting
	/// at BlockIndex 0 with presets of 7 values each, 71 presets give 497, which is still below
	/// 500, so a 72nd is added and BlockIndex ends at 504. The loop advances only when GetPreset
	/// returns a non-empty list.
	/// </summary>
	private void CreateBlockTree()
	{
		int prevValue = BlockIndex;
		while (BlockIndex - prevValue < MAX_BLOCK_TREE)
		{
			// Presets unlock by step_limit against the current BlockIndex, so later sections of
			// the chain can draw from more presets than the start.
			List<int> preset = GetPreset(BlockIndex);
			BlockIndex += preset.Count();

			foreach (var value in preset)
			{
				BlockTree.Add(value);
			}
		}
	}

	/// <summary>
	/// 임시 스코어.
	/// </summary>
	public int Score { get; set; }

	/// <summary>
	/// 리워드
	/// </summary>
	public List<REWARD_ITEM_INFO> RewardList { get { return _rewardList; } }

	/// <summary>
	/// 게임이 스탑 상태
	/// </summary>
	public bool IsGameStop { get; set; }

	/// <summary>
	/// 튜토리얼이 진행된 경우
	/// </summary>
	public bool IsTutorialStop { get; set; }

	/// <summary>
	/// 자판기에서 진입했다면 True
	/// </summary>
	public bool IsStarting { get; set; }

	#endregion
	#region BaseFunction

	public override void Initialize()
	{
		// Component lookups and the back-button registration happen once. Every Initialize still
		// clears the run data and returns to the SELECT tab.
		if (!_isInitialized)
		{
			base.Initialize();
			InitComponent();
		}
		ClearGameData();
		SetTab(TABS.SELECT);
	}

	#endregion

	#region SceneFunction

	void Update()
	{
		// Forwards the frame to the select tab, which refreshes the play count, and to the game
		// tab for timers, each once its own initialized flag is set. The load tab has no per-frame
		// work.
		if (null != _selectTab && _selectTab._isInitialize)
		{
			_selectTab.Update();
		}

		if (null != _gameTab && _gameTab.Initialized)
		{
			_gameTab.Update();
		}
	}

	#endregion

	#region Public Function

	/// <summary>
	/// Init Component.
	/// </summary>
	private void InitComponent()
	{
		// Each tab root sits under Anchor. The GAME root also holds the block pivot and map layers
		// used below.
		_tabs[(int)TABS.SELECT] = util.Find(gameObject, "Anchor/select", false);
		_tabs[(int)TABS.GAME] = util.Find(gameObject, "Anchor/game", false);
		_tabs[(int)TABS.LOAD] = util.Find(gameObject, "Anchor/load", false);

		_goTopUI = util.Find(gameObject, "AnchorTop/ui_top", false);
		_goBottomUI = util.Find(gameObject, "AnchorBottom/ui_bottom", false);

		GoPoolRoot = util.Find(gameObject, "pools", false);
		// Block and cloud objects are parented under this pivot. GameTab.SmoothMove scrolls it
		// opposite to each step so the character keeps its screen position.
		GoBlockPivot = util.Find(_tabs[(int)TABS.GAME], "game_layer/block_pivot/blocks", false);

		_goGameCamera = util.Find(gameObject, "game_game_camera", false);

		// Sets the layer on the whole game_layer and map_layer hierarchies, so blocks and
		// background map tiles are assigned to different named layers.
		NGUITools.SetLayer(util.Find(_tabs[(int)TABS.GAME], "game_layer", false).gameObject, LayerMask.NameToLayer("Default"));
		NGUITools.SetLayer(util.Find(_tabs[(int)TABS.GAME], "map_layer", false).gameObject, LayerMask.NameToLayer("ART_CAM_4"));

		// The on-screen back button and the BackButtonController registration below both lead to
		// OnButton_btn_back.
		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/Minigame_title/btn_back", false)).onClick = OnButton_btn_back;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");
	}

	/// <summary>
	/// Set Tab.
	/// </summary>
	/// <param name="tab"></param>
	public void SetTab(TABS tab)
	{
		_currentTab = tab;
		// Only the root whose index matches the new tab stays active. The others are switched off,
		// including their child UI.
		for (int augmenti = 0; augmenti < (int)TABS.COUNT; ++augmenti)
		{
			_tabs[augmenti].SetActive(augmenti == (int)_currentTab);
		}

		BaseTab targetTab = null;

		switch (_currentTab)
		{
			case TABS.SELECT:
				targetTab = _selectTab;
				break;
			case TABS.LOAD:
				targetTab = _loadTab;
				break;
			case TABS.GAME:
				targetTab = _gameTab;
				break;
		}

		if (null != targetTab)
		{
			// The tab root is handed to the tab as its gameObject. Initialize runs on every
			// switch, so tabs rebuild their per-run state here.
			targetTab.Initialize(this, _tabs[(int)_currentTab]);
		}

		_goTopUI.SetActive(_currentTab == TABS.GAME);
		_goBottomUI.SetActive(_currentTab == TABS.GAME);
	}

	/// <summary>
	/// 뒤로 돌아가기
	/// </summary>
	/// <param name="btnobj"></param>
	public void OnButton_btn_back(GameObject btnobj)
	{
		// Back input is ignored while a tutorial is running.
		if(false == GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
		{
			if (TABS.GAME == _currentTab)
			{
				// During play, back acts like the stop button and toggles pause. The stop handler
				// itself returns without change while IsStarting is false.
				_gameTab.OnButton_btn_stop(null);
			}
			else
			{
				// Back is ignored during LOAD, so the block and character coroutines are not
				// interrupted by leaving the scene.
				if(TABS.LOAD == _currentTab)
				{
					return;
				}

				// From SELECT, back clears the run, returns to the previous scene and turns the
				// HUD back on.
				ClearGameData();
				GameGlobal.Instance().PrevScene();
				GUIManager.Instance.SetActiveHUD(true);
			}
		}
	}

	/// <summary>
	/// 게임 진행 데이터들을 초기화 한다.
	/// </summary>
	public void ClearGameData()
	{
		// Resets per-run counters and empties BlockTree and RewardList. Blocks, pools and clouds
		// are kept. The next load rebuilds the item table, and CreateBlockTree starts again from
		// BlockIndex 0.
		LastIndex = 0;
		BlockIndex = 0;
		RewardCount = 0;
		Score = 0;
		BlockTree.Clear();
		RewardList.Clear();
		IsStarting = false;
	}

	#endregion

	#region Private Function

	/// <summary>
	/// 캐릭터 이동 애니메이션
	/// </summary>
	/// <param name="animationParameter"></param>
	/// <returns></returns>
	private IEnumerator MoveAnimation(object animationParameter_)
	{
		// Started by name from MoveStep with an AnimationParameter, which is why it takes an
		// object and casts it. Starting coroutines by name lets MoveStep and PlayAnimation stop a
		// running walk with StopCoroutine("MoveAnimation").
		AnimationParameter animationParameter = animationParameter_ as AnimationParameter;

		Animation animation = animationParameter.animation;
		bool is3d = animationParameter.is3d;
		string walkString;
		string landString;
		string idleString;
		if (is3d)
		{
			walkString = "walk_mini";
			landString = "walk_landing";
			idleString = "idle";
		}
		else
		{
			walkString = "ingame_character_walk_mini";
			landString = "ingame_character_walk_landing";
			idleString = "ingame_character_idle";
		}

		// 최소 3장 배경이 움직인다.
		for (int augmenti = 0; augmenti < 3; ++augmenti)
		{
			// The pivot walk animation is played on all three slot pivots, not just on the current
			// character.
			Animation ani = _goPivotSDPosition[augmenti].GetComponent<Animation>();
			ani.wrapMode = WrapMode.Once;
			ani.Stop();
			ani.Play("lobby_minigame_character_walk");
		}

		animation.wrapMode = WrapMode.Once;
		// Walk and land are awaited one after the other with wrapMode Once, and then idle loops. A
		// later PlayAnimation call stops this coroutine, so its clip is not replaced by the idle
		// clip at the end.
		yield return util.WaitAnimation(animation, walkString);

		yield return util.WaitAnimation(animation, landString);

		animation.wrapMode = WrapMode.Loop;
		animation.Stop();


		animation.Play(idleString);
	}

	/// <summary>
	/// Bundles the Animation and the 3D flag, because a coroutine started by name receives only one
	/// argument.
	/// </summary>
	public class AnimationParameter
	{
		public Animation animation;
		public bool is3d;
	}

	/// <summary>
	/// 화면 흔들기
	/// </summary>
	/// <param name="direction"></param>
	/// <returns></returns>
	private IEnumerator CarameMove(DIRECTION direction)
	{
		// 가로 0.677
		// 세로 0.46

		const float delta = 120f;
		// Captures the rest position on the first shake only, so later shakes do not treat an
		// offset position as the rest point.
		if(false == _isSet)
		{
			_cameraPosition = _goGameCamera.transform.localPosition;
			_isSet = true;
		}
		// Same step vector that MoveStep uses. The camera is pushed opposite to it by the factor
		// 120. For example, a RIGHT step targets rest + (-81.24, -55.2), and z is held at -500.
		Vector3 move = new Vector3(WIDTH * (direction == DIRECTION.RIGHT ? 1f : -1f), HEIGH, 0f);
		Vector3 start = _goGameCamera.transform.localPosition;
		Vector3 end = _cameraPosition + new Vector3(move.x * -delta, move.y * -delta, -500f);

		float dTime = 0f;
		while (true)
		{
			// Mathf.SmoothStep clamps its t to 0..1, so once dTime passes 0.08 s the camera stays
			// at the end point and the loop exits on the next check.
			float dx = Mathf.SmoothStep(start.x, end.x, dTime / MAX_INPUT_TIME);
			float dy = Mathf.SmoothStep(start.y, end.y, dTime / MAX_INPUT_TIME);
			_goGameCamera.transform.localPosition = new Vector3(dx, dy, -500f);
			dTime += Time.deltaTime;

			if (MAX_INPUT_TIME < dTime)
			{
				break;
			}
			yield return null;
		}

		end = _cameraPosition;
		// The return phase lasts 15 times the push, which is 1.2 s at a time scale of 1.
		const float backupTime = MAX_INPUT_TIME * 15f;
		dTime = 0f;
		while (true)
		{
			// Each frame eases from the current position rather than from a fixed start, so the
			// return slows down as the camera nears rest.
			float dx = Mathf.SmoothStep(_goGameCamera.transform.localPosition.x, end.x, dTime / backupTime);
			float dy = Mathf.SmoothStep(_goGameCamera.transform.localPosition.y, end.y, dTime / backupTime);
			_goGameCamera.transform.localPosition = new Vector3(dx, dy, -500f);
			dTime += Time.deltaTime;

			if (backupTime < dTime)
			{
				break;
			}
			yield return null;
		}

		// Snaps exactly to rest, in case the last eased frame stopped short.
		_goGameCamera.transform.localPosition = _cameraPosition;

		yield return null;
	}

	/// <summary>
	/// x is the horizontal spread (±20) for clouds. y is both the cloud height band and the pivot
	/// distance that makes one map phase in GameTab.SmoothMove.
	/// </summary>
	private static Vector2 CloudSize = new Vector2(20, 30);

	/// <summary>
	/// 주어진 높이에 지정된 환경 상태.
	/// </summary>
	/// <param name="distance"></param>
	/// <returns></returns>
	public static ENVIROMENT GetEnviroment(float distance)
	{
		// Maps a height to a phase of a 23.88-unit cycle split into four bands of 5.97 (4 × 5.97 =
		// 23.88). For example, a distance of 30 gives 30 % 23.88 = 6.12, which falls in 5.97 to
		// 11.94 and returns EVENING. C# % keeps the sign of a negative distance, so negative
		// heights fall through to NONE.
		const float DURATION = 23.88f;
		const float PART = 5.97f;
		float value = distance % DURATION;
		if (0f <= value && value < PART)
		{
			return ENVIROMENT.DAY;
		}
		else if (PART <= value && value < PART * 2)
		{
			return ENVIROMENT.EVENING;
		}
		else if (PART * 2 <= value && value < PART * 3)
		{
			return ENVIROMENT.NIGHT;
		}
		else if (PART * 3 <= value && value < PART * 4)
		{
			return ENVIROMENT.DAWN;
		}
		return ENVIROMENT.NONE;
	}

	/// <summary>
	/// 아이템 테이블을 만든다.
	/// </summary>
	private void CreateItemTree()
	{
		// Rebuilt on every load. For each item definition it draws item.count distinct steps in
		// minStep..maxStep, with maxStep included because the integer Random.Range excludes its
		// upper bound.
		_itemTree.Clear();

		List<int> stepList = new List<int>();

		foreach (var iter in DataManager.instance._minigameItemInfo)
		{
			stepList.Clear();
			MinigameItem item = iter.Value;
			// The outer loop repeats until enough distinct steps are found. The inner loop gives
			// up after 101 draws and lets the outer loop retry, so the range must hold at least
			// item.count values for the loop to end.
			while (stepList.Count < item.count)
			{
				int tryCount = 0;
				while (true)
				{
					int step = Random.Range(item.minStep, item.maxStep + 1);

					if (false == stepList.Contains(step))
					{
						stepList.Add(step);
						break;
					}

					if (100 < ++tryCount)
					{
						break;
					}
				}
			}

			foreach (var step in stepList)
			{
				// Dictionary.Add throws if two item definitions draw the same step, so the step
				// ranges of different items must not produce the same step.
				_itemTree.Add(step, iter.Key);
			}
		}
	}

	private List<int> GetPreset(int step)
	{
		// Weighted pick among presets whose step_limit is at or below the given step. totalRatio
		// is the sum of their ratios.
		int totalRatio = 0;
		List<MinigamePreset> presetList = new List<MinigamePreset>();

		presetList.Clear();

		Dictionary<int, MinigamePreset> presetMap = DataManager.instance._minigamePresetInfo;

		foreach (var iter in presetMap)
		{
			MinigamePreset preset = iter.Value;
			if (preset.step_limit <= step)
			{
				totalRatio += preset.ratio;
				presetList.Add(preset);
			}
		}

		MinigamePreset targetPreset = null;
		while (true)
		{
			// With a single eligible preset it is returned directly, even if it repeats the
			// previous pick.
			if (1 == presetList.Count)
			{
				_prevPreset = presetList[0];
				return presetList[0].blockList;
			}

			// The draw covers 0..totalRatio inclusive. Subtracting ratios in dictionary order
			// selects the first preset that brings the value to 0 or below. With ratios 10 and 30,
			// a draw of 0 to 10 picks the first and 11 to 40 picks the second.
			int random = Random.Range(0, totalRatio + 1);
			foreach (var preset in presetList)
			{
				random -= preset.ratio;
				if (random <= 0)
				{
					targetPreset = preset;
					break;
				}
			}

			// A pick equal to the previous preset is rejected and the draw repeats. This assumes
			// at least one eligible preset; with two or more, it is a preset other than the last
			// one.
			if (targetPreset != _prevPreset)
			{
				_prevPreset = targetPreset;
				return targetPreset.blockList;
			}
		}
	}

	/// <summary>
	/// 캐릭터 생성.
	/// </summary>
	/// <param name="goPivotSD"></param>
	/// <param name="itemCharacter"></param>
	/// <returns></returns>
	public bool MakeCharacter(GameObject goPivotSD, ITEM_CHARACTER itemCharacter)
	{
		// Clears the slot's rotation pivot and creates the model from Prefab/3D/ or Prefab/,
		// depending on use3D > 0. The instance is named INGAME_CHARACTER, which SetCharacterData
		// and StartCharacter look up by that name.
		TransformEx.DestroyChildren(goPivotSD.transform);

		GameObject goCharacterMain;

		bool with3d = 0 < itemCharacter.use3D;
		if (with3d)
		{
			GameObject prefabObject = ResourceManager.Load<GameObject>(string.Format("Prefab/3D/{0}", itemCharacter.prefabName));
			goCharacterMain = ResourceManager.Instantiate(prefabObject, goPivotSD.transform, LayerMask.NameToLayer("Default"), false);
			goCharacterMain.name = "INGAME_CHARACTER";
			// Includes inactive renderers. Reading Renderer.material gives each renderer its own
			// material instance, so dividing the outline values by 5 here changes only this model.
			Renderer[] meshes = goCharacterMain.GetComponentsInChildren<Renderer>(true);

			for (int augmenti = 0; augmenti < meshes.Length; ++augmenti)
			{
				float valMin = 0f, valMax = 0f;

				if (meshes[augmenti].material.HasProperty("_OutlineMin"))
				{
					valMin = meshes[augmenti].material.GetFloat("_OutlineMin");
					meshes[augmenti].material.SetFloat("_OutlineMin", valMin / 5f);
				}

				if (meshes[augmenti].material.HasProperty("_OutlineMax"))
				{
					valMax = meshes[augmenti].material.GetFloat("_OutlineMax");
					meshes[augmenti].material.SetFloat("_OutlineMax", valMax / 5f);
				}
			}
		}
		else
		{
			GameObject prefabObject = ResourceManager.Load<GameObject>(string.Format("Prefab/{0}", itemCharacter.prefabName));
			goCharacterMain = ResourceManager.Instantiate(prefabObject, goPivotSD.transform, LayerMask.NameToLayer("Default"), false);
			goCharacterMain.name = "INGAME_CHARACTER";
		}

		// Makes the pivot's x scale positive again. The mirroring is then applied by the
		// util.FlipMesh call in CreateCharacters.
		goPivotSD.transform.localScale = new Vector3(Mathf.Abs(goPivotSD.transform.localScale.x), goPivotSD.transform.localScale.y, goPivotSD.transform.localScale.z);
		util.SetSDCharacterColor(goCharacterMain, 0);

		// Returned so the caller can record in _is3DCharacter which clip names and Animation
		// location the slot uses.
		return with3d;
	}

	/// <summary>
	/// 해당 아이템을 반환
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public GameObject PopItem(int id)
	{
		// Item ids of 0 or below mean no item. ItemTree misses are passed in as -1, so those
		// blocks get null. Otherwise the first inactive pooled copy is activated and returned.
		if (0 < id)
		{
			foreach (var prefab in ItemPool[id])
			{
				if (false == prefab.activeSelf)
				{
					prefab.SetActive(true);
					return prefab;
				}
			}
			// Every copy of this id is already active, so the block is placed without an item.
			MLog.Log("lack item object");
		}
		return null;
	}

	/// <summary>
	/// 랜덤 블럭을 반환
	/// </summary>
	/// <returns></returns>
	public GameObject PopRandomBlock()
	{
		// Same first-inactive pattern for decorations. The returned object stays active until a
		// later SetBlock on its block replaces it.
		foreach (var prefab in RandomBlocks)
		{
			if (false == prefab.activeSelf)
			{
				prefab.SetActive(true);
				return prefab;
			}
		}
		MLog.Log("lack random block object");
		return null;
	}


	#endregion

	#region Class

	#region TAB

	#region [TAB] GameTab
	/// <summary>
	/// Runs one play session: three tries, one per selected character. Input buttons move the
	/// player along the block chain, Update drives the time limit, combo and fever timers, and a
	/// wrong direction or time-out ends the current try. NextTry starts the following character,
	/// and CheckGameOver ends the run on the third failure, which opens the reward popup.
	/// </summary>
	public class GameTab : GUIminigame.BaseTab
	{
		#region Public Function

		/// <summary>
		/// _tryCount starts at 1, so Index is the current slot 0 to 2. It is used for the clock,
		/// animations and flips.
		/// </summary>
		private int Index { get { return _tryCount - 1; } }

		/// <summary>
		/// Tail of the linked chain. RecycleBlock appends repositioned blocks after it, and
		/// Initialize points it at key 59.
		/// </summary>
		public MinigameBlock LastBlock { get; set; }

		public bool Initialized { get { return _initialized; } }

		#endregion
		#region Member Variable

		/// <summary>
		/// 시도한 횟수
		/// </summary>
		private int _tryCount = 0;

		/// <summary>
		/// HP bar of the active slot. StartCharacter rebinds it to the bar of the slot that is
		/// starting.
		/// </summary>
		private UIProgressBar _hpProgressBar;

		private UILabel _lblName;

		/// <summary>
		/// Seconds allowed for the current character, from the grade table keyed by star minus 2,
		/// or 10 when the key is missing.
		/// </summary>
		private int _maxTime;

		private Animation _stepAnimamtion;

		/// <summary>
		/// Per slot, whether the model is currently mirrored by FlipCharacter. StartCharacter
		/// resets the starting slot's flag.
		/// </summary>
		public bool[] IsFlip = new bool[3];

		// 만난 블럭들
		private List<MinigameBlock> _passedBlockList = new List<MinigameBlock>();

		/// <summary>
		/// Rest transforms of the slot pivots, captured from slot 0 on first init and applied to
		/// all three slots at every Initialize, which undoes the previous run's animations.
		/// </summary>
		private Vector3 _characterPivotPosition = Vector3.zero;
		private Vector3 _characterPivotScale = Vector3.zero;

		private Vector3 _scalePivotPosition = Vector3.zero;
		private Vector3 _scalePivotScale = Vector3.zero;

		private Vector3 _rotationPivotPosition = Vector3.zero;
		private Vector3 _rotationPivotScale = Vector3.zero;

		/// <summary>
		/// Map handles the background tiles and Player tracks the current block and facing. Both
		/// are reused across runs.
		/// </summary>
		private Map _map = new Map();
		private Player _player = new Player();

		private GameObject[] _goSmallList = new GameObject[3];
		private UITexture[] _itemSmallList = new UITexture[3];

		public enum ANIMATION
		{
			IDLE,
			SPEND_FINAL,
			LOSE,
			WARP_CLOSE,
		}
		/// <summary>
		/// Each slot's character Animation, found by SetCharacterData: under main_3d for 3D models,
		/// on the pivot itself otherwise.
		/// </summary>
		private Animation[] _characterAnimation = new Animation[3];


		private UILabel _lblStepCount;
		private UILabel _lblRewardCount;

		private UILabel _lblBestStepCount;

		private Animation _cameraAnimation;

		private bool _isGameOver;

		private bool _initialized;

		/// <summary>
		/// Length in seconds of the combo window. A correct step within this time of the previous
		/// one counts as a combo.
		/// </summary>
		private float _comboTime = 0.5f;

		// 피버 모드

		/// <summary>
		/// 피버 모드 상태.
		/// </summary>
		private bool _isFever;
		/// <summary>
		/// True for one second after fever ends. During that time both buttons use CorrectMoveStep,
		/// so leaving fever does not drop the player off the chain straight away.
		/// </summary>
		private bool IsHideFever { get; set; }

		private IEnumerator goCheckHideFever()
		{
			IsHideFever = true;
			yield return new WaitForSeconds(1f);
			IsHideFever = false;
		}
		/// <summary>
		/// Fever sets Time.timeScale to 1.5. This speeds every deltaTime timer and WaitForSeconds
		/// wait, while Update stops advancing _playTime.
		/// </summary>
		private bool IsFever
		{
			get { return _isFever; }
			set
			{

				const bool flag = true;

				_isFever = value;


				if (_isFever)
				{
					// The danger effect is hidden when fever starts, and RefreshProgressBar does
					// not show it again while fever lasts.
					Time.timeScale = 1.5f;
					_goDeadEffect.SetActive(false);
				}
				else
				{
					Time.timeScale = 1f;
					// Leaving fever starts the one-second IsHideFever window on the outer
					// component.
					_popup.StartCoroutine(goCheckHideFever());
				}



				// Swaps the normal button pair for the fever pair and switches the gauge from the
				// combo bar to the fever bar.
				SetButton();
				_goFeverBackground.SetActive(_isFever);
				_feverProgressBar.gameObject.SetActive(_isFever == flag);
				_comboProgressBar.gameObject.SetActive(!_isFever);
			}
		}

		/// <summary>
		/// 피버 발동 퍼센테이지
		/// </summary>
		private int _feverAddPercentage;
		/// <summary>
		/// 현재 퍼센트
		/// </summary>
		private int _currentFever;

		/// <summary>
		/// 피버가 지속될 시간
		/// </summary>
		private float _feverCurrentTime;

		/// <summary>
		/// 피버 지속 시간
		/// </summary>
		private float _feverHoldTime;

		/// <summary>
		/// 피버 게이지
		/// </summary>
		private GameObject _goFeverGuage;

		/// <summary>
		/// 피버 프로그래스
		/// </summary>
		private UIProgressBar _feverProgressBar;

		/// <summary>
		/// 피버 백그라운드
		/// </summary>
		private GameObject _goFeverBackground;

		/// <summary>
		/// 콤보 프로그래스바
		/// </summary>
		private UIProgressBar _comboProgressBar;


		// 보상창
		private GameObject _goStopPopup;
		/// <summary>
		/// The reward popup component is added to the reward_popup child on first Initialize and
		/// shown by CoShowRewardPoup.
		/// </summary>
		private GUIminigame_PopupReward _popupReward;

		// GoGo!
		private GameObject _goGo;

		// 카메라 여부
		private bool _prevFlipFlag;
		/// <summary>
		/// Steps taken in this run, which is the score. MoveStep adds one before CheckGoOut checks
		/// the landing, and a fall takes that step back.
		/// </summary>
		private int _stepCount;

		// 콤보 시스템
		/// <summary>
		/// 남은 콤보 유지 시간 값.
		/// </summary>
		private float _comboRemainTime;
		/// <summary>
		/// Consecutive steps made within the combo window. Values above 1 show a combo label.
		/// </summary>
		private int _comboCount;

		// Time over
		private float _playTime;

		// 입력 시간
		private float _inputTime;

		// 맵페이즈
		private int _mapPhase;


		// 애니메이션
		private Animation _uiPlayAnimation;
		private Animation _feverAnimation;

		// 버튼
		private GameObject _goButton1;
		private GameObject _goButton2;
		private GameObject _goButton3;
		private GameObject _goButton4;

		private GameObject _goEffectButton1;
		private GameObject _goEffectButton2;
		private GameObject _goEffectButton3;
		private GameObject _goEffectButton4;

		/// <summary>
		/// Effect pools hold 20 combo labels, 20 fever tails, 5 item trails, 5 pickup effects and
		/// 20 step effects. When one is exhausted, the Pop method logs and returns null, and
		/// callers skip the effect.
		/// </summary>
		private List<GameObject> _comboPool = new List<GameObject>();
		private List<GameObject> _feverEffectPool = new List<GameObject>();
		private List<GameObject> _itemEffectPool = new List<GameObject>();
		private List<GameObject> _takeEffectPool = new List<GameObject>();
		private List<GameObject> _stepEffectPool = new List<GameObject>();

		private GameObject _goDeadEffect;

		// 코인 흡수 위치
		private GameObject _goItemPostion;

		/// <summary>
		/// Committed block pivot position after all finished steps. SmoothMove animates from this
		/// value and then subtracts the step vector from it.
		/// </summary>
		private Vector3 _mapLocalPosition = Vector3.zero;

		/// <summary>
		/// Countdown clock per slot, attached under each slot pivot's time_count child.
		/// </summary>
		private GameObject[] _goClock = new GameObject[3];

		/// <summary>
		/// Guards the one-time lookups and pool creation. The per-run reset below it runs on every
		/// Initialize.
		/// </summary>
		private bool _isInitialized = false;

		#endregion

		public override void Initialize(GUIminigame popup, GameObject parents)
		{
			// Needs LoadTab to have placed Blocks under keys 0 and 59 and to have found the slot
			// pivots, because both are read below.
			base.Initialize(popup, parents);
			GUIManager.Instance.SetActiveHUD(false);
			if (!_isInitialized)
			{
				// 버튼
				_goButton1 = util.Find(_popup.gameObject, "AnchorBottom/ui_bottom/btn_1", false);
				_goButton2 = util.Find(_popup.gameObject, "AnchorBottom/ui_bottom/btn_2", false);
				_goButton3 = util.Find(_popup.gameObject, "AnchorBottom/ui_bottom/btn_fever/btn_3", false);
				_goButton4 = util.Find(_popup.gameObject, "AnchorBottom/ui_bottom/btn_fever/btn_4", false);

				// The fever buttons share the normal handlers. Which pair is visible decides which
				// one can be pressed, and the handlers branch on IsFever.
				UIEventListener.Get(_goButton1).onPress = OnButton_btn_1;
				UIEventListener.Get(_goButton2).onPress = OnButton_btn_2;

				UIEventListener.Get(_goButton3).onPress = OnButton_btn_1;
				UIEventListener.Get(_goButton4).onPress = OnButton_btn_2;

				_goEffectButton1 = util.Find(_goButton1, "eff_push_btn", false);
				_goEffectButton2 = util.Find(_goButton2, "eff_push_btn", false);
				_goEffectButton3 = util.Find(_goButton3, "eff_push_btn", false);
				_goEffectButton4 = util.Find(_goButton4, "eff_push_btn", false);

				// 중지 버튼
				UIEventListener.Get(util.Find(_popup.gameObject, "AnchorTop/ui_top/btn_stop", false)).onClick = OnButton_btn_stop;

				// 연출
				_stepAnimamtion = util.GetComponent<Animation>(gameObject, "ui_layer/step", false);
				_stepAnimamtion.Play();

				_lblRewardCount = util.GetComponent<UILabel>(_popup.gameObject, "AnchorTop/ui_top/reward_count/num", false);
				_lblStepCount = util.GetComponent<UILabel>(gameObject, "ui_layer/step/num", false);
				_lblBestStepCount = util.GetComponent<UILabel>(_popup.gameObject, "AnchorTop/ui_top/best_count/num", false);

				_goFeverGuage = util.Find(_popup.gameObject, "AnchorBottom/ui_bottom/fever_gauge", false);
				_comboProgressBar = util.GetComponent<UIProgressBar>(_popup.gameObject, "AnchorBottom/ui_bottom/fever_gauge/combo_progress", false);
				_feverProgressBar = util.GetComponent<UIProgressBar>(_popup.gameObject, "AnchorBottom/ui_bottom/fever_gauge/fever_progress", false);

				// 게임 스탑
				_goStopPopup = util.Find(_popup.gameObject, "AnchorTop/ui_top/stop_popup", false);
				UIEventListener.Get(util.Find(_goStopPopup, "btn_ok", false)).onClick = OnButton_btn_stop;
				UIEventListener.Get(util.Find(_goStopPopup, "btn_cancel", false)).onClick = OnButton_btn_stop_quit;

				// 리워드 팝업
				_popupReward = util.GetOrAddComponent<GUIminigame_PopupReward>(util.Find(gameObject, "ui_layer/reward_popup", false));

				for (int augmenti = 0; augmenti < 3; ++augmenti)
				{
					_goSmallList[augmenti] = util.Find(_popup.gameObject, string.Format("AnchorTop/ui_top/player/player_0{0}", augmenti + 1), false);
					_itemSmallList[augmenti] = util.GetComponent<UITexture>(util.Find(_goSmallList[augmenti], "player_texture", false));
				}

				// 고고씽
				_goGo = util.Find(gameObject, "ui_layer/start_alert/go", false);

				// 콤보
				GameObject prefabCombo = ResourceManager.Load<GameObject>("Prefab/minigame/MINIGAME_COMBO");
				GameObject goParentCombo = util.Find(gameObject, "ui_layer/combo", false);

				_comboPool.Clear();
				for (int augmenti = 0; augmenti < 20; ++augmenti)
				{
					_comboPool.Add(ResourceManager.Instantiate(prefabCombo, goParentCombo.transform));
				}

				// 피버 효과
				GameObject prefabFever = ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_minigame_ch_tail");

				_feverEffectPool.Clear();
				for (int augmenti = 0; augmenti < 20; ++augmenti)
				{
					GameObject goEffect = ResourceManager.Instantiate(prefabFever, _popup.GoPoolRoot.transform);
					// Fever tails use the same named layer that MinigameBlock.SetBlock gives
					// items.
					NGUITools.SetLayer(goEffect, LayerMask.NameToLayer("ART_CAM_3"));
					_feverEffectPool.Add(goEffect);
				}

				// 아이템 효과
				GameObject prefabItem = ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_minigame_item_tail");

				_itemEffectPool.Clear();
				for (int augmenti = 0; augmenti < 5; ++augmenti)
				{
					GameObject goEffect = ResourceManager.Instantiate(prefabItem, _popup.GoPoolRoot.transform);
					_itemEffectPool.Add(goEffect);
				}


				// 아이템 효과
				GameObject prefabTake = ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_minigame_get_item");

				_takeEffectPool.Clear();
				for (int augmenti = 0; augmenti < 5; ++augmenti)
				{
					GameObject goEffect = ResourceManager.Instantiate(prefabTake, _popup.GoPoolRoot.transform);
					_takeEffectPool.Add(goEffect);
				}


				// 스탭 효과
				GameObject prefabStep = ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_minigame_push_block");

				_stepEffectPool.Clear();
				for (int augmenti = 0; augmenti < 20; ++augmenti)
				{
					GameObject goEffect = ResourceManager.Instantiate(prefabStep, _popup.GoPoolRoot.transform);
					_stepEffectPool.Add(goEffect);
				}

				// 피버 백그라운드
				_goFeverBackground = util.Find(gameObject, "game_layer/eff_fever_bg", false);

				// 애니메이션
				_uiPlayAnimation = util.GetComponent<Animation>(_popup.gameObject, "AnchorTop/ui_top/player", false);
				_feverAnimation = util.GetComponent<Animation>(_popup.gameObject, "AnchorBottom/ui_bottom/fever_gauge/fever", false);

				// 사망 이펙트
				_goDeadEffect = util.Find(gameObject, "ui_layer/eff_before_dead", false);

				_cameraAnimation = util.GetComponent<Animation>(util.Find(_popup.gameObject, "game_game_camera", false));

				// SD
				_characterPivotPosition = _popup._goPivotSDPosition[0].transform.localPosition;
				_characterPivotScale = _popup._goPivotSDPosition[0].transform.localScale;

				GameObject goSDMain = util.Find(_popup._goPivotSDPosition[0], "ani_main", false);

				_scalePivotPosition = goSDMain.transform.localPosition;
				_scalePivotScale = goSDMain.transform.localScale;

				_rotationPivotPosition = _popup._goPivotSDRotation[0].transform.localPosition;
				_rotationPivotScale = _popup._goPivotSDRotation[0].transform.localScale;

				// 시계 아이콘
				GameObject prefabClock = ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_TIME_COUNT");
				for (int augmenti = 0; augmenti < 3; ++augmenti)
				{
					_goClock[augmenti] = ResourceManager.Instantiate(prefabClock, util.Find(_popup._goPivotSDPosition[augmenti], "ani_main/time_count", false).transform);
				}

				// 코인 흡수 위치
				_goItemPostion = util.Find(gameObject, "ui_layer/item_position", false);

				_isInitialized = true;
			}

			// 맵
			GameObject goMap = util.Find(gameObject, "map_layer/map_pivot/maps", false);

			// Map.Initialize repositions the four tiles and zeroes its offsets, undoing the last
			// run's wrapping.
			_map.Initialize(popup, goMap, util.Find(goMap, "map1", false), util.Find(goMap, "map2", false), util.Find(goMap, "map3", false), util.Find(goMap, "map4", false));

			for (int augmenti = 0; augmenti < 3; ++augmenti)
			{
				_popup._goPivotSDPosition[augmenti].transform.localPosition = _characterPivotPosition;
				_popup._goPivotSDPosition[augmenti].transform.localScale = _characterPivotScale;
				GameObject goSDMain = util.Find(_popup._goPivotSDPosition[augmenti], "ani_main", false);
				goSDMain.SetActive(true);
				goSDMain.transform.localPosition = _scalePivotPosition;
				goSDMain.transform.localScale = _scalePivotScale;

				_popup._goPivotSDRotation[augmenti].transform.localPosition = _rotationPivotPosition;
				_popup._goPivotSDRotation[augmenti].transform.localScale = _rotationPivotScale;

			}

			// 캐릭터 체력
			_hpProgressBar = util.GetComponent<UIProgressBar>(_popup.gameObject, "AnchorTop/ui_top/player/player_01/progress", false);
			_lblName = util.GetComponent<UILabel>(_popup.gameObject, "AnchorTop/ui_top/player/player_01/progress/name", false);

			_player._popup = _popup;
			// Player starts on block 0. The CurrentBlock setter also sets the z of the three slot
			// pivots from that block.
			_player.CurrentBlock = _popup._blocks[0];
			_player.Direction = _popup._blocks[0].Direction;

			LastBlock = _popup.Blocks[MAX_BLOCK - 1];

			// Starting at 1 makes Index 0 and lets CheckGameOver end the run when the third try
			// fails.
			_tryCount = 1;

			_lblStepCount.text = "0";
			_lblRewardCount.text = string.Format("x {0}", _popup.RewardCount);


			// 이펙트
			foreach (var prefab in _comboPool)
			{
				prefab.SetActive(false);
			}

			foreach (var prefab in _feverEffectPool)
			{
				prefab.SetActive(false);
			}

			foreach (var prefab in _itemEffectPool)
			{
				prefab.SetActive(false);
			}

			foreach (var prefab in _takeEffectPool)
			{
				prefab.SetActive(false);
			}

			foreach (var prefab in _stepEffectPool)
			{
				prefab.SetActive(false);
			}



			for (int augmenti = 0; augmenti < 3; ++augmenti)
			{
				// Top-bar portraits come from the inventory entry for each selected seq. An empty
				// string is passed when the lookup returns null.
				Character currentCharacter = GameGlobal.Instance().Inventory.GetCharacter(_popup._selectedSeq[augmenti]);
				
				UtilForNGUI.SetTexture2(_itemSmallList[augmenti], null != currentCharacter ? string.Format("Sprite{0}", currentCharacter.charaterInfo.portraitName) : string.Empty);
				_goSmallList[augmenti].SetActive(true);


				_goClock[augmenti].SetActive(false);
			}

			_feverAnimation.gameObject.SetActive(false);
			_feverProgressBar.gameObject.SetActive(false);
			_goDeadEffect.SetActive(false);
			_goStopPopup.SetActive(_popup.IsGameStop);

			_goFeverBackground.SetActive(false);

			// Must run before StartCharacter, because PlayAnimation indexes _characterAnimation.
			SetCharacterData();
			_popup.StartCoroutine(StartCharacter(0));
			RecycleCloud();

			// Resets time scale to 1, shows the normal buttons and starts the one-second
			// IsHideFever window.
			IsFever = false;

			// 피버 시스템
			_goFeverGuage.SetActive(true);

			_currentFever = 0;
			_feverCurrentTime = 0f;

			// Gauge points added per combo step. Fever starts at 100, so with a value of 25 the
			// fourth counted combo step triggers it.
			_feverAddPercentage = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.MINIGAME_FEVER_ADD_PERCENTAGE);
			// The define value is scaled by 0.001, so a table value of 5000 gives 5 seconds of
			// fever.
			_feverHoldTime = 0.001f * DataManager.instance.GetUiDefineValue(UIDefine.TYPE.MINIGAME_FEVER_HOLD_TIME);

			UtilForNGUI.SetSliderValue(_comboProgressBar, _currentFever, 100);

			// Seconds the current character has played, compared with _maxTime in CheckTime. Steps
			// are accepted only while the input cooldown below is negative.
			_playTime = 0f;
			_inputTime = 0f;
			_prevFlipFlag = false;
			_stepCount = 0;
			_comboTime = 0.5f;

			// Starting at 0 means the first step of a run cannot count as a combo.
			_comboRemainTime = 0f;
			_comboCount = 0;

			_isGameOver = false;

			_initialized = true;

			SoundManager.instance.Play(new SoundInfo()
			{
				soundName = "Sound/BGM_Minigame",
				isBGM = true
			});
		}

		private void SetButton()
		{
			// Normal buttons and fever buttons are shown as opposite pairs based on IsFever.
			const bool flag = true;
			_goButton1.SetActive(!IsFever);
			_goButton2.SetActive(!IsFever);
			_goButton3.SetActive(IsFever == flag);
			_goButton4.SetActive(IsFever == flag);
		}
		private void SetActiveButton(bool flag)
		{
			// Slides the normal button pair out or in. StartCharacter calls it with true, and a
			// fall or time-out calls it with false.
			if (!flag)
			{
				_goButton1.GetComponent<Animation>().Play("lobby_minigame_btn_left_out");
				_goButton2.GetComponent<Animation>().Play("lobby_minigame_btn_right_out");
			}
			else
			{
				_goButton1.GetComponent<Animation>().Play("lobby_minigame_btn_left_in");
				_goButton2.GetComponent<Animation>().Play("lobby_minigame_btn_right_in");
			}
		}

		/// <summary>
		/// 버튼 눌렀을 때 이펙트
		/// </summary>
		/// <param name="go"></param>
		/// <returns></returns>
		private IEnumerator coPlayButtonEffect(GameObject go)
		{
			// Flashes the press effect for 0.1 s of scaled time.
			go.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			go.SetActive(false);
		}

		/// <summary>
		/// 누른 버튼에 해당하는 이펙트를 실행.
		/// </summary>
		/// <param name="go"></param>
		private void PlayButtonEffect(GameObject go)
		{
			// Matches the pressed object against the four buttons to pick its own effect object.
			if (_goButton1 == go)
			{
				_popup.StartCoroutine(coPlayButtonEffect(this._goEffectButton1));
			}
			else if (_goButton2 == go)
			{
				_popup.StartCoroutine(coPlayButtonEffect(this._goEffectButton2));
			}
			else if (_goButton3 == go)
			{
				_popup.StartCoroutine(coPlayButtonEffect(this._goEffectButton3));
			}
			else if (_goButton4 == go)
			{
				_popup.StartCoroutine(coPlayButtonEffect(this._goEffectButton4));
			}
		}

		private IEnumerator FeverTouchHelper(GameObject go)
		{
			// In fever, one press gives a second auto-corrected step 0.1 s later, so each press
			// advances two blocks.
			yield return new WaitForSeconds(0.1f);
			CorrectMoveStep(Index);
			CheckGoOut();
			PlayButtonEffect(go);
		}

		/// <summary>
		/// 앞뒤로만 가는 버튼
		/// </summary>
		/// <param name="go"></param>
		/// <param name="state"></param>
		private void OnButton_btn_1(GameObject go, bool state)
		{
			// NGUI onPress reports both press and release. The release, state false, is ignored,
			// so one tap counts once.
			if (false == state)
			{
				return;
			}

			if (false == _isGameOver && false == _popup.IsGameStop)
			{
				// The cooldown must have run below zero. This button resets it to 0.008 s, the
				// turn button to 0.08 s.
				if (_inputTime < 0f)
				{
					_inputTime = 0.008f;

					if (IsFever)
					{
						CorrectMoveStep(Index);
						_popup.StartCoroutine(FeverTouchHelper(go));
					}
					else if (IsHideFever)
					{
						CorrectMoveStep(Index);
					}
					else
					{
						// Outside fever and the grace window, the move keeps the current facing.
						// CheckGoOut then decides whether the player landed on the next block.
						MoveStep(Index);
					}

					// Runs after the move, comparing the block's direction with the player's
					// direction, which the move may have changed.
					CheckGoOut();
					PlayButtonEffect(go);
				}
			}
		}
		/// <summary>
		/// 드리프트 하는 버튼
		/// </summary>
		/// <param name="go"></param>
		/// <param name="state"></param>
		private void OnButton_btn_2(GameObject go, bool state)
		{
			// Same gating as btn_1, but the normal action is a turn followed by a step, and the
			// longer 0.08 s cooldown matches the slide time.
			if (false == state)
			{
				return;
			}

			if (false == _isGameOver && false == _popup.IsGameStop)
			{
				if (_inputTime < 0f)
				{
					_inputTime = GUIminigame.MAX_INPUT_TIME;

					if (IsFever)
					{
						CorrectMoveStep(Index);
						_popup.StartCoroutine(FeverTouchHelper(go));
					}
					else if (IsHideFever)
					{
						CorrectMoveStep(Index);
					}
					else
					{
						// Flips the facing before stepping, so MoveStep uses the new direction for
						// its target vector.
						TurnAndMoveStep(Index);
					}
					
					CheckGoOut();
					PlayButtonEffect(go);
				}
			}
		}

		/// <summary>
		/// 게임 스탑 버튼
		/// </summary>
		/// <param name="gameObject"></param>
		public void OnButton_btn_stop(GameObject gameObject)
		{
			// Returns without change while IsStarting is false.
			if(false == _popup.IsStarting)
			{
				return;
			}

			if (!_isGameOver)
			{
				// Toggles pause, which freezes Update timers, shows the stop popup, and reports
				// the new pause state to the server.
				_popup.IsGameStop = !_popup.IsGameStop;
				_goStopPopup.SetActive(_popup.IsGameStop);
				NetworkProcess.Instance().Send_CG_MINIGAME_PAUSE(_popup.IsGameStop);
			}
		}

		/// <summary>
		/// 포기하고 종료하기 버튼
		/// </summary>
		/// <param name="gameObject"></param>
		private void OnButton_btn_stop_quit(GameObject gameObject)
		{
			// Giving up from the stop popup ends the run at once: LOSE animation, game over, fever
			// off, unpause, end report with the current step count, then the reward popup.
			PlayAnimation(Index, ANIMATION.LOSE);
			_isGameOver = true;
			IsFever = false;

			_popup.IsGameStop = false;
			_goStopPopup.SetActive(_popup.IsGameStop);
			NetworkProcess.Instance().Send_CG_MINIGAME_PAUSE(_popup.IsGameStop);
			NetworkProcess.Instance().Send_CG_MINIGAME_END(_stepCount);
			_popup.StartCoroutine(CoShowRewardPoup());
		}

		/// <summary>
		/// 캐릭터 초기 설정.
		/// </summary>
		private void SetCharacterData()
		{
			// Binds each slot's Animation and sets it to idle. The model object is the
			// INGAME_CHARACTER child created by MakeCharacter.
			for (int augmenti = 0; augmenti < 3; ++augmenti)
			{
				GameObject goCharacterPivot = util.Find(_popup._goPivotSDRotation[augmenti], "INGAME_CHARACTER", false);

				if (_popup._is3DCharacter[augmenti])
				{
					_characterAnimation[augmenti] = util.Find(goCharacterPivot, "main_3d", false).GetComponent<Animation>();
				}
				else
				{
					_characterAnimation[augmenti] = goCharacterPivot.GetComponent<Animation>();
				}

				PlayAnimation(augmenti, ANIMATION.IDLE);
			}
		}

		/// <summary>
		/// 최대 3마리 꺼지면
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		private IEnumerator StartCharacter(int index)
		{
			// Intro for the slot about to play. Input is blocked and IsGameStop is set, so Update
			// timers stay still until the final lines of this coroutine.
			GameGlobal.Instance().SetActiveUICameraInput(false);
			_popup.IsGameStop = true;

			Character currentCharacter = GameGlobal.Instance().Inventory.GetCharacter(_popup._selectedSeq[index]);

			// Name label and, further down, the HP bar are rebound to the top-bar UI of this slot.
			_lblName = util.GetComponent<UILabel>(_popup.gameObject, string.Format("AnchorTop/ui_top/player/player_0{0}/progress/name", index + 1), false);
			_lblName.text = StringManager.Instance().GetString(currentCharacter.charaterInfo.nameIndex);

			// 방향성 초기화
			if (DIRECTION.LEFT == _player.Direction)
			{
				util.FlipMesh(_popup._goPivotSDRotation[index], true, _popup._goPivotSDRotation[index].transform.localScale);
			}

			IsFlip[index] = false;

			for (int augmenti = 0; augmenti < 3; ++augmenti)
			{
				GameObject goCharacterPivot = util.Find(_popup._goPivotSDRotation[augmenti], "INGAME_CHARACTER", false);
				if (index != augmenti)
				{
					// Characters of other slots are moved off to one side. Dividing by the pivot
					// scale keeps the offset constant in the parent's units. For example, slot 2
					// at scale 1 sits at (1280, 290).
					goCharacterPivot.transform.localPosition = new Vector3((1100f + (90f * augmenti)) / _popup._goPivotSDRotation[augmenti].transform.localScale.x, 290f / _popup._goPivotSDRotation[augmenti].transform.localScale.y, 0f);
				}
				else
				{
					goCharacterPivot.transform.localPosition = Vector3.zero;
				}

				PlayAnimation(augmenti, ANIMATION.IDLE);
			}

			_hpProgressBar = util.GetComponent<UIProgressBar>(_popup.gameObject, string.Format("AnchorTop/ui_top/player/player_0{0}/progress", index + 1), false);

			// 게이지 초기화
			UtilForNGUI.SetSliderValue(_hpProgressBar, 0, 1f);
			GameObject goStar = util.Find(_hpProgressBar.gameObject, "PI_ICON/ITEM_STAR(Clone)", false);
			ITEM_Star itemStar = util.GetOrAddComponent<ITEM_Star>(goStar);

			itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (int)currentCharacter.grade, new object[]{currentCharacter._skillID > 0, currentCharacter._isPlus});
			itemStar.SetActiveBackground(false);

			_popup._goPivotSDPosition[index].SetActive(false);

			// Only the first slot hides blocks 0 to 14, then reveals them one by one below.
			if (0 == index)
			{
				for (int augmenti = 0; augmenti < 15; ++augmenti)
				{
					_popup.Blocks[augmenti].Transform.gameObject.SetActive(false);
				}
			}

			for (int augmenti = 0; augmenti < 3; ++augmenti)
			{
				_goSmallList[augmenti].SetActive(false);
			}

			yield return null;		// 안하면 블럭 줄이 잦혀진다.

			if (0 == index)
			{
				SoundManager.instance.Play(new SoundInfo()
				{
					soundName = "Sound/FX_MinigameStart",
					isBGM = false
				});
				for (int augmenti = 0; augmenti < 15; ++augmenti)
				{
					// Blocks appear 0.05 s apart while the best-score label counts up. With a best
					// score of 300 it shows 0, 20, 40 … 280 and then 300.
					_popup.Blocks[augmenti].Transform.gameObject.SetActive(true);
					_popup.Blocks[augmenti].PlayAnimation("lobby_minigame_block_start");

					_lblBestStepCount.text = ((int)(((float)GameGlobal.Instance().MinigameScore / 15f) * augmenti)).ToString();

					yield return new WaitForSeconds(0.05f);
				}
				_lblBestStepCount.text = GameGlobal.Instance().MinigameScore.ToString();

				for (int augmenti = 0; augmenti < 3; ++augmenti)
				{
					_goSmallList[augmenti].SetActive(true);
				}

				// Each slot plays its own player-bar animation: first, second or third.
				yield return _popup.StartCoroutine(util.WaitAnimation(_uiPlayAnimation, "lobby_minigame_player_first"));
			}
			else if (1 == index)
			{
				for (int augmenti = 0; augmenti < 3; ++augmenti)
				{
					_goSmallList[augmenti].SetActive(true);
				}

				yield return _popup.StartCoroutine(util.WaitAnimation(_uiPlayAnimation, "lobby_minigame_player_second"));
			}
			else if (2 == index)
			{
				for (int augmenti = 0; augmenti < 3; ++augmenti)
				{
					_goSmallList[augmenti].SetActive(true);
				}

				yield return _popup.StartCoroutine(util.WaitAnimation(_uiPlayAnimation, "lobby_minigame_player_third"));
			}

			_popup._goPivotSDPosition[index].SetActive(true);

			PlayAnimation(index, ANIMATION.WARP_CLOSE);

			// 스탠드에 나오는 시간
			for (int augmenti = 0; augmenti < 33; ++augmenti)
			{
				UtilForNGUI.SetSliderValue(_hpProgressBar, (1f / 33f) * augmenti, 1f);
				yield return null;
			}
			PlayAnimation(index, ANIMATION.IDLE);


			// 일단 시간은 홀드 불가
			if (false == DataManager.instance._minigameGradeToHPList.ContainsKey(currentCharacter._star - 2))
			{
				// 테이블이 없나.
				MLog.LogWarning("character hp data is none" + currentCharacter._star);
				_maxTime = 10;
			}
			else
			{
				_maxTime = DataManager.instance._minigameGradeToHPList[currentCharacter._star - 2].hp;
			}

			// 강제로 풀
			RefreshProgressBar(0f);

			if (0 == index)
			{
				// 꼭 NGUI가 그려질때까지 기다린다. Draw Call을 기대합니다.
				yield return null;
				yield return null;
				yield return null;

				// 튜토리얼	
				if(GameGlobal.Instance().currentSceneMsg.ProcessTutorial("tutorial_minigame_play"))
				{
					_popup.IsTutorialStop = true;
					while (_popup.IsTutorialStop)
					{
						yield return new WaitForSeconds(0.1f);
					}
				}

				// The start message is sent once per run, on the first slot, with all three
				// selected seqs.
				long[] selectedSeqs = new long[] { _popup._selectedSeq[0], _popup._selectedSeq[1], _popup._selectedSeq[2] };

				NetworkProcess.Instance().Send_CG_MINIGAME_START(selectedSeqs);
			}

			SetActiveButton(true);

			_goGo.SetActive(true);
			yield return new WaitForSeconds(0.8f);
			_goGo.SetActive(false);

			// The play clock restarts for this character only now, so the intro time does not
			// count against its HP.
			_playTime = 0f;

			_popup.IsGameStop = false;

			GameGlobal.Instance().SetActiveUICameraInput(true);
		}

		/// <summary>
		/// SD 캐릭터의 애니메이션을 플레이합니다.
		/// </summary>
		/// <param name="type"></param>
		private void PlayAnimation(int index, ANIMATION type)
		{
			// Stops any named MoveAnimation first, so the walk and land chain cannot overwrite the
			// clip chosen here.
			_popup.StopCoroutine("MoveAnimation");

			string animationName = string.Empty;

			switch (type)
			{
				case ANIMATION.IDLE:
					_characterAnimation[index].wrapMode = WrapMode.Loop;
					if (_popup._is3DCharacter[index]) animationName = "idle";
					else animationName = "ingame_character_idle";
					break;
				case ANIMATION.SPEND_FINAL:
					{
						// Falling off and time-out also play the slot pivot's out or time-over
						// motion once, besides the character clip.
						Animation anipivot = _popup._goPivotSDPosition[index].GetComponent<Animation>();
						anipivot.wrapMode = WrapMode.Once;
						anipivot.Play("lobby_minigame_character_out");

						_characterAnimation[index].wrapMode = WrapMode.Once;
						if (_popup._is3DCharacter[index]) animationName = "spend_final";
						else animationName = "ingame_character_spend_final";
					}
					break;
				case ANIMATION.LOSE:
					{
						Animation anipivot = _popup._goPivotSDPosition[index].GetComponent<Animation>();
						anipivot.wrapMode = WrapMode.Once;
						anipivot.Play("lobby_minigame_character_timeover");

						_characterAnimation[index].wrapMode = WrapMode.Once;
						if (_popup._is3DCharacter[index]) animationName = "lose";
						else animationName = "ingame_character_lose";
					}
					break;
				case ANIMATION.WARP_CLOSE:
					{
						_characterAnimation[index].wrapMode = WrapMode.Once;
						if (_popup._is3DCharacter[index]) animationName = "warp_close";
						else animationName = "ingame_character_warp_close";
					}
					break;
			}

			// Every case sets a name, so the check matters only for values outside the switch.
			if(false == string.IsNullOrEmpty(animationName))
			{
				_characterAnimation[index].Play(animationName);
			}
		}

		private IEnumerator PlayClockAnimation(float remainTime)
		{
			// Clock of the current slot. CheckTime shows it only when it is inactive, so a single
			// countdown runs per slot at a time.
			Animation animation = _goClock[Index].GetComponent<Animation>();
			animation.wrapMode = WrapMode.Once;

			UILabel label = util.GetComponent<UILabel>(_goClock[Index], "time_num", false);
		
			// Counts down once per scaled second from the truncated remaining time. With 5.08 s
			// left it shows 5, 4, 3, 2, 1, 0 and exits one second later.
			int count = (int)remainTime;
			while (true)
			{
				// Fever freezes _playTime, so the countdown stops and the clock hides.
				if(IsFever) break;

				animation.Play("ingame_popup_time_count_danger");

				label.text = count.ToString();
				count--;

				yield return new WaitForSeconds(1f);
				if (count < 0)
				{
					break;
				}
			}
			// Hiding the clock lets CheckTime start a new countdown if time runs low again.
			animation.gameObject.SetActive(false);
		}
		/// <summary>
		/// 체력을 재고 체력이 0가 되면 게임 오버
		/// </summary>
		/// <param name="playTime"></param>
		private void CheckTime(float playTime)
		{
			// Updates the HP bar, starts the clock below 5.1 s remaining, and handles time-out.
			// For example, with _maxTime 10 and playTime 4.95, 5.05 s remain and the clock
			// appears.
			RefreshProgressBar(playTime);
			float timeValue = _maxTime - playTime;

			if (timeValue < 5.1f && false == IsFever && false == _goClock[Index].activeSelf)
			{
				_goClock[Index].SetActive(true);
				_popup.StartCoroutine(PlayClockAnimation(timeValue));
			}

			if (_maxTime - playTime < 0)
			{
				_goDeadEffect.SetActive(false);

				_cameraAnimation.Stop();
				_cameraAnimation.Play("lobby_minigame_camera_timeover");

				// Compared before _tryCount increases. When the third try times out, the end
				// report is sent and the reward popup opens. Otherwise the next slot starts.
				if (CheckGameOver())
				{
					MLog.Log("GameOver!");
					
					NetworkProcess.Instance().Send_CG_MINIGAME_END(_stepCount);

					GUIminigame.GameTab.ANIMATION animationType = GUIminigame.GameTab.ANIMATION.LOSE;
					PlayAnimation(Index, animationType);
					_popup.StartCoroutine(CoShowRewardPoup());
				}
				else
				{
					MLog.Log("Time Out!");
					GUIminigame.GameTab.ANIMATION animationType = GUIminigame.GameTab.ANIMATION.LOSE;
					PlayAnimation(Index, animationType);
					_tryCount++;
					// false tells NextTry not to rewind the chain, because the character did not
					// move off a block.
					_popup.StartCoroutine(NextTry(false));
				}

				SetActiveButton(false);
			}
		}

		private void RefreshProgressBar(float playTime)
		{
			// 캐릭터가 없어서 발생하는 오류인데 우선은 이렇게 넘어감
			if (null == _hpProgressBar) return;

			// Remaining time is clamped to 0 so the bar never goes negative.
			float timeValue = _maxTime - playTime;
			if (timeValue < 0)
			{
				timeValue = 0;
			}
			UtilForNGUI.SetSliderValue(_hpProgressBar, timeValue, _maxTime);

			// 데드 이펙트
			if (timeValue < 5f)
			{
				// The danger effect is switched on once below 5 s outside fever. Fever start,
				// falls and time-outs switch it off.
				if (false == _goDeadEffect.activeSelf)
				{
					if(false == IsFever)
					{
						_goDeadEffect.SetActive(true);
					}
				}
			}
		}

		#region UPDATE

		// 일정 시간 이상 넘어가면 게임 오버 처리.
		public void Update()
		{
			// Nothing runs until Initialize has finished, or while paused or after game over, so
			// all timers freeze during intros, NextTry and the stop popup.
			if (false == _initialized) return;
			if (null == _popup) return;

			if (!_popup.IsGameStop && !_isGameOver)
			{
				// 타임 오버
				CheckTime(_playTime);
				float deltaTime = Time.deltaTime;

				// Fever freezes the HP clock, while the combo and input timers keep counting down.
				if(false == IsFever)
				{
					_playTime += deltaTime;
				}

				_comboRemainTime = _comboRemainTime - deltaTime;
				_inputTime = _inputTime - (Time.deltaTime);

				if (IsFever)
				{
					_feverCurrentTime -= Time.deltaTime;

					if (_feverCurrentTime < 0)
					{
						_feverCurrentTime = 0f;
					}

					// When the fever time runs out, the gauge is reset and every block returns to
					// its normal look.
					if (_feverCurrentTime <= 0)
					{
						// 피버가 종료되었다면
						IsFever = false;
						_currentFever = 0;

						_popup.StartCoroutine(StopFeverDirection());

						_feverProgressBar.gameObject.SetActive(false);
						_comboProgressBar.gameObject.SetActive(true);

						UtilForNGUI.SetSliderValue(_comboProgressBar, _currentFever, 100);

						foreach (var iter in _popup._blocks)
						{
							iter.Value.SetFever(false);
						}
					}

					UtilForNGUI.SetSliderValue(_feverProgressBar, _feverCurrentTime, _feverHoldTime);
				}
			}
		}
		#endregion

		/// <summary>
		/// 캐릭터 방향 전환.
		/// </summary>
		/// <param name="index"></param>
		private void FlipCharacter(int index)
		{
			// Toggles the slot's mirror flag, mirrors the mesh and switches the player's facing.
			// TurnAndMoveStep calls it before MoveStep so the step uses the new direction.
			IsFlip[index] = !IsFlip[index];
			util.FlipMesh(_popup._goPivotSDRotation[index], true, _popup._goPivotSDRotation[index].transform.localScale);

			_player.SwitchDirection();
		}

		/// <summary>
		/// 피버 시작 연출
		/// </summary>
		/// <returns></returns>
		private IEnumerator PlayFeverDirection()
		{


			// Waits for the gauge open animation, then loops the fever bar animation until
			// StopFeverDirection replaces it.
			_feverAnimation.gameObject.SetActive(true);
			_feverAnimation.wrapMode = WrapMode.Once;
			yield return _popup.StartCoroutine(util.WaitAnimation(_feverAnimation, "lobby_minigame_fever_open"));

			Animation animation = util.GetComponent<Animation>(_feverProgressBar.gameObject);

			animation.wrapMode = WrapMode.Loop;
			animation.Play("lobby_minigame_fever");

			yield return null;
		}

		/// <summary>
		/// Plays the fever bar's stand clip once when fever ends.
		/// </summary>
		private IEnumerator StopFeverDirection()
		{
			Animation animation = util.GetComponent<Animation>(_feverProgressBar.gameObject);
			animation.wrapMode = WrapMode.Once;

			yield return _popup.StartCoroutine(util.WaitAnimation(animation, "lobby_minigame_fever_stand"));

			yield return null;
		}

		/// <summary>
		/// 캐릭터 이동
		/// </summary>
		/// <param name="index"></param>
		private void MoveStep(int index)
		{
			// Chain upkeep before the move. Step 0 clears the passed-block list. Every 30th step
			// recycles passed blocks. Otherwise the tree is extended when fewer than 60 preset
			// values remain ahead of the step count.
			const bool flag = true;

			// 새로운 블록을 만들어낸다.
			if (0 == _stepCount)
			{
				_passedBlockList.Clear();
			}
			else if ((_stepCount % 30) == 0)
			{
				// Recycle and extension are exclusive branches, so at step 30 or 60 the tree is
				// not extended in the same call.
				RecycleBlock();
			}
			else if (_popup.BlockIndex - _stepCount < MAX_BLOCK)
			{
				_popup.CreateBlockTree();
			}

			AnimationParameter animationParameter = new AnimationParameter();
			animationParameter.animation = _characterAnimation[index];
			animationParameter.is3d = _popup._is3DCharacter[index] == flag;
			
			_popup.StopCoroutine("MoveAnimation");
			// Restarts the walk animation by name, so a new step cuts the previous walk short.
			_popup.StartCoroutine("MoveAnimation", animationParameter);

			// Step vector. Map gets it at half scale for parallax, and SmoothMove subtracts it
			// from the block pivot so blocks scroll while the character stays in place.
			Vector3 targetVector = new Vector3(WIDTH * (_player.Direction == DIRECTION.RIGHT ? 1f : -1f), HEIGH, 0f);
			_map.MoveCharacter(targetVector, flag);

			_popup.StartCoroutine(SmoothMove(targetVector, flag));

			_popup.StopCoroutine("CarameMove");
			// The camera shake is also started by name, so the next step can stop the current one.
			_popup.StartCoroutine("CarameMove", _player.Direction);

			++_stepCount;



			_stepAnimamtion.Stop();
			_stepAnimamtion.Play("lobby_minigame_step");

			_lblStepCount.text = _stepCount.ToString();

			// The best label follows the live step count once it passes the stored best.
			if (GameGlobal.Instance().MinigameScore < _stepCount)
			{
				_lblBestStepCount.text = _lblStepCount.text;
			}

			_cameraAnimation.Stop();

			// Cleared here, and set to true again by TurnAndMoveStep after this call. NextTry
			// reads it to undo a turn that ended in a fall.
			_prevFlipFlag = false;
		}

		/// <summary>
		/// Pool에서 하나의 콤보 객체를 반환합니다.
		/// </summary>
		/// <returns></returns>
		private GameObject PopCombo()
		{
			// Returns the first hidden combo label, or null when all 20 are shown. PushCombo hides
			// it again after 2 s.
			foreach (var prefab in _comboPool)
			{
				if (false == prefab.activeSelf)
				{
					prefab.SetActive(true);
					return prefab;
				}
			}
			MLog.Log("lack combo object");
			return null;
		}

		/// <summary>
		/// 콤보 puch
		/// </summary>
		/// <returns></returns>
		private IEnumerator PushCombo(GameObject go)
		{
			yield return new WaitForSeconds(2f);

			go.SetActive(false);
		}

		/// <summary>
		/// Pool에서 하나의 이펙트 객체를 반환합니다.
		/// </summary>
		/// <returns></returns>
		private GameObject PopFeverEffect()
		{
			// Fever tails return themselves to the pool after 1 s through PushFeverEffect.
			foreach (var prefab in _feverEffectPool)
			{
				if (false == prefab.activeSelf)
				{
					prefab.SetActive(true);
					_popup.StartCoroutine(PushFeverEffect(prefab));
					return prefab;
				}
			}
			MLog.Log("lack fever effect object");
			return null;
		}

		private IEnumerator PushFeverEffect(GameObject go)
		{
			yield return new WaitForSeconds(1f);
			go.SetActive(false);
		}

		/// <summary>
		/// Item trails are not timed. The instance is passed to TakeItem, whose ItemMove hides it
		/// after the flight.
		/// </summary>
		private GameObject PopItemEffect()
		{
			foreach (var prefab in _itemEffectPool)
			{
				if (false == prefab.activeSelf)
				{
					prefab.SetActive(true);
					return prefab;
				}
			}
			MLog.Log("lack fever effect object");
			return null;
		}

		private GameObject PopTakeEffect()
		{
			// Pickup effects hide themselves after 1 s.
			foreach (var prefab in _takeEffectPool)
				{
					if (false == prefab.activeSelf)
					{
						prefab.SetActive(true);
						_popup.StartCoroutine(PushTakeEffect(prefab));
						return prefab;
					}
				}
			MLog.Log("lack fever effect object");
			return null;
		}

		private IEnumerator PushTakeEffect(GameObject go)
		{
			yield return new WaitForSeconds(1f);
			go.SetActive(false);
		}

			/// <summary>
		/// Pool에서 하나의 이펙트 객체를 반환합니다.
		/// </summary>
		/// <returns></returns>
		private GameObject PopStepEffect()
		{
			// Step effects hide themselves after 1 s.
			foreach (var prefab in _stepEffectPool)
			{
				if (false == prefab.activeSelf)
				{
					prefab.SetActive(true);
					_popup.StartCoroutine(PushStepEffect(prefab));
					return prefab;
				}
			}
			MLog.Log("lack fever effect object");
			return null;
		}

		private IEnumerator PushStepEffect(GameObject go)
		{
			yield return new WaitForSeconds(1f);
			go.SetActive(false);
		}

		/// <summary>
		/// 스무스 무브
		/// </summary>
		/// <param name="v"></param>
		/// <returns></returns>
		private IEnumerator SmoothMove(Vector3 v, bool isSmooth)
		{
			// Eases the block pivot from the committed position by the step vector over 0.08 s,
			// then commits the new position.
			Vector3 originLocalPosition = _mapLocalPosition;

			if (isSmooth)
			{
				float dTime = 0f;
				while (true)
				{
					float dx = Mathf.SmoothStep(0, v.x, dTime / MAX_INPUT_TIME);
					float dy = Mathf.SmoothStep(0, v.y, dTime / MAX_INPUT_TIME);

					Vector3 move = new Vector3(dx, dy, 0f);
					_popup.GoBlockPivot.transform.localPosition = originLocalPosition - move;
					dTime = dTime + Time.deltaTime;
					if (MAX_INPUT_TIME < dTime)
					{
						break;
					}

					yield return null;
				}
			}

			// 회복시도
			_mapLocalPosition = _mapLocalPosition - v;

			// Recycles clouds when the pivot height crosses into a new band of 20 units, about
			// every 44 steps at 0.46 per step. For example, y -20.24 truncates to phase -1.
			if (_mapPhase != (int)(_mapLocalPosition.y / GUIminigame.CloudSize.y))
			{
				_mapPhase = (int)(_mapLocalPosition.y / GUIminigame.CloudSize.y);
				RecycleCloud();
			}

			_popup.GoBlockPivot.transform.localPosition = _mapLocalPosition;
		}

		private void ResetBlockPosition()
		{
			// Zeroes the block pivot and phase for the next run.
			_mapPhase = 0;
			_mapLocalPosition = Vector3.zero;
			_popup.GoBlockPivot.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// 이동하면서 턴
		/// </summary>
		/// <param name="index"></param>
		private void TurnAndMoveStep(int index)
		{
			// Turn first and then step, so MoveStep reads the new direction. The flag records that
			// the step was a turn.
			FlipCharacter(index);
			MoveStep(index);
			_prevFlipFlag = true;
		}

		/// <summary>
		/// 올바른 방향이면 MOVE
		/// </summary>
		/// <param name="index"></param>
		private void CorrectMoveStep(int index)
		{
			// Steps straight when the current block points the player's way and turns otherwise.
			// The CheckGoOut that follows therefore finds a match, so the player cannot fall in
			// fever or in the grace window.
			if (_player.CurrentBlock.Direction == _player.Direction)
			{
				MoveStep(index);
			}
			else
			{
				TurnAndMoveStep(index);
			}
		}

		/// <summary>
		/// 스탭 이펙트
		/// </summary>
		/// <returns></returns>
		private IEnumerator PlayStepEffect()
		{
			// 충돌 중심점으로 놈
			Transform parent = _player.CurrentBlock.Next.Transform;
			// The target block is captured before the wait, because CheckGoOut advances
			// CurrentBlock right after starting this coroutine, and a coroutine runs synchronously
			// until its first yield.
			yield return new WaitForSeconds(0.05f);
			GameObject go = PopStepEffect();
			if (null != go)
			{
				go.transform.parent = parent;
				go.transform.localPosition = new Vector3(0, 0, -1);
			}
		}

		/// <summary>
		/// 낙하 확인
		/// </summary>
		private void CheckGoOut()
		{
			// A block's Direction points to where the next block lies, so a player facing another
			// way has stepped off the chain.
			bool isOutProcess = false;

			if (_player.CurrentBlock.Direction != _player.Direction)
			{
				isOutProcess = true;
			}

			if (isOutProcess)
			{
				// Removes the step MoveStep added, so a fall does not raise the score.
				_stepCount--;
				_lblStepCount.text = _stepCount.ToString();

				if (GameGlobal.Instance().MinigameScore < _stepCount)
				{
					_lblBestStepCount.text = _lblStepCount.text;
				}

				_goDeadEffect.SetActive(false);
				_cameraAnimation.Stop();
				_cameraAnimation.Play("lobby_minigame_camera_out");

				// Ends the run when the third try falls. Otherwise _tryCount advances and
				// NextTry(true) rewinds the step before the next slot starts.
				if (CheckGameOver())
				{
					MLog.Log("GameOver!");

					NetworkProcess.Instance().Send_CG_MINIGAME_END(_stepCount);

					_popup.StartCoroutine(CoShowRewardPoup());
					PlayAnimation(Index, ANIMATION.SPEND_FINAL);
				}
				else
				{
					MLog.Log("Went Out!");
					PlayAnimation(Index, ANIMATION.SPEND_FINAL);
					_tryCount++;
					_popup.StartCoroutine(NextTry(true));
				}

				SetActiveButton(false);
			}
			else
			{
				// 방향이 겹치면 dps가 오른다.
				_passedBlockList.Add(_player.CurrentBlock);

				// A combo continues only if the previous correct step was within _comboTime. With
				// steps at 0 s, 0.3 s and 0.6 s, the count goes 0, 1, 2, and the label first shows
				// on the third step.
				if (0 < _comboRemainTime)
				{
					_comboCount++;

					if(false == IsFever)
					{
						// Fever builds only outside fever. Reaching 100 clamps the gauge, starts
						// fever for _feverHoldTime, and switches every block to its fever look.
						_currentFever = _currentFever + _feverAddPercentage;
						if (100 <= _currentFever)
						{
							_currentFever = 100;
							IsFever = true;
							_feverCurrentTime = _feverHoldTime;
							_popup.StartCoroutine(PlayFeverDirection());

							foreach (var iter in _popup._blocks)
							{
								iter.Value.SetFever(true);
							}
						}

						UtilForNGUI.SetSliderValue(_comboProgressBar, _currentFever, 100);
					}
				}
				else
				{
					_comboCount = 0;
				}

				// 콤보 연출
				if (1 < _comboCount)
				{
					GameObject goCombo = PopCombo();
					if (null != goCombo)
					{
						util.GetComponent<UILabel>(goCombo, "main/com_num", false).text = _comboCount.ToString();
						_popup.StartCoroutine(PushCombo(goCombo));
					}
				}

				// The combo window restarts after every correct step, whether or not it continued
				// a combo.
				_comboRemainTime = _comboTime;

				// 피버라면 피버 이펙트를 실행
				if (IsFever)
				{
					GameObject go = PopFeverEffect();

					if (null != go)
					{
						// Tails attach to the block being left, scaled down to its local space.
						go.transform.parent = _player.CurrentBlock.Transform;
						go.transform.localScale = new Vector3(0.007f, 0.007f, 1);
						go.transform.localPosition = new Vector3(0, 0, -1);
					}
				}
				else
				{
					_popup.StartCoroutine(PlayStepEffect());
				}

				// Advances to the landed block. The setter also updates the slot pivots' z.
				_player.CurrentBlock = _player.CurrentBlock.Next;

				_player.CurrentBlock.PlayAnimation("lobby_minigame_block_bound");

				// If the landed block carries an item, a trail is placed at the item anchor and a
				// pickup effect at the block, and TakeItem starts the trail's flight, counts the
				// item and reports the step.
				if(null != _player.CurrentBlock.GoItem)
				{
					// 외부 이펙트
					GameObject go = PopItemEffect();
					if (null != go)
					{
						go.transform.parent = _goItemPostion.transform;
						go.transform.localPosition = Vector3.zero;
					}

					GameObject goEffect = PopTakeEffect();
					if (null != goEffect)
					{
						goEffect.transform.parent = _player.CurrentBlock.Transform;
						goEffect.transform.localPosition = new Vector3(0, 0, -1);
					}

					// 숨겨진 아이템을 체크
					_player.CurrentBlock.TakeItem(_stepCount, _lblRewardCount.transform.parent.gameObject.GetComponent<Animation>(), go);

					PopTakeEffect();
				}

				// Refreshed on every correct step, whether or not an item was taken.
				_lblRewardCount.text = string.Format("x {0}", _popup.RewardCount);
			}
		}

		private bool CheckGameOver()
		{
			// TABS.COUNT is 3, the number of slots. After the third try fails, the game is over.
			_isGameOver = _tryCount == (int)TABS.COUNT;
			return _isGameOver;
		}

		/// <summary>
		/// 탈락 후 다음.
		/// </summary>
		/// <returns></returns>
		private IEnumerator NextTry(bool back)
		{
			// Pauses the game and blocks input for 1.5 s of scaled time. The StartCharacter at the
			// end unpauses and re-enables input.
			_popup.IsGameStop = true;
			GameGlobal.Instance().SetActiveUICameraInput(false);
			yield return new WaitForSeconds(1.5f);

			if (back)
			{
				// After a fall the chain and map are moved back one step at once, undoing
				// MoveStep's scroll so the next character starts on the block the player fell
				// from.
				Vector3 targetVector = new Vector3(WIDTH * (_player.Direction == DIRECTION.RIGHT ? 1f : -1f), HEIGH, 0f);

				_map.MoveCharacter(targetVector * -1f, false);
				_popup.StartCoroutine(SmoothMove(targetVector * -1f, false));

				// If the failed step was a turn, the facing is switched back to match the block
				// the player stands on.
				if (_prevFlipFlag)
				{
					_player.SwitchDirection();
				}
			}

			// Index has already moved to the next slot because _tryCount was raised before this
			// coroutine started.
			_popup.StartCoroutine(StartCharacter(Index));
		}

		private IEnumerator CoShowRewardPoup()
		{
			// Score keeps the best step count reached in this run, which the reward popup and
			// ExitGame compare with the stored best.
			if (_popup.Score < _stepCount)
			{
				_popup.Score = _stepCount;
			}

			GameGlobal.Instance().SetActiveUICameraInput(false);

			// Waits 2 s of scaled time for the lose or fall animation, then hides the gauge and
			// opens the popup.
			yield return new WaitForSeconds(2f);
			_goFeverGuage.SetActive(false);
			_popupReward.Show(this);
		}

		/// <summary>
		/// 게임을 종료하고 돌아간다.
		/// </summary>
		public void ExitGame()
		{
			// Called from the reward popup's final state. Resets map and block positions, switches
			// back to the lobby music, stores a new best locally, clears the run and returns to
			// SELECT.
			_map.Reset();
			ResetBlockPosition();
			
			SoundManager.instance.StopBGM();

			SoundManager.instance.Play(new SoundInfo()
			{
				soundName = "Sound/BGM_Lobby",
				isBGM = true
			});

			bool isNewRecord = GameGlobal.Instance().MinigameScore < _popup.Score;
			if(isNewRecord)
			{
				GameGlobal.Instance().MinigameScore = _popup.Score;
			}


			_popup.ClearGameData();
			_popup.SetTab(TABS.SELECT);
		}

		/// <summary>
		/// 구름 회수 및 재생
		/// </summary>
		private void RecycleCloud()
		{
			// Places every cloud again relative to the current pivot height and the current
			// block's x.
			foreach (var cloud in _popup.Clouds)
			{
				cloud.SetCloud(_popup.GoBlockPivot.transform.localPosition.y, _player.CurrentBlock);
			}
		}

		/// <summary>
		/// 블럭 리사이클링
		/// </summary>
		private void RecycleBlock()
		{
			// Reuses passed blocks except the 9 most recent. With 30 passed blocks, indices 0 to
			// 20 are placed again after LastBlock and 21 to 29 are kept, so the character never
			// stands on a moved block.
			int rollingBlock = 0;
			int count = _passedBlockList.Count;
			for (int augmenti = 0; augmenti < count; ++augmenti)
			{
				if(count - 10 < augmenti)
				{
					continue;
				}

				var passedBlock = _passedBlockList[augmenti];

				// The turn value and the item come from BlockTree and ItemTree at LastIndex, as in
				// CreateBlocks, so repositioned blocks continue the same sequence.
				bool isTurn = _popup.BlockTree[_popup.LastIndex] == 2;

				Vector2 pos = Vector2.zero;
				DIRECTION direction = DIRECTION.RIGHT;

				var lastBlock = LastBlock;

				if (isTurn)
				{
					direction = lastBlock.Direction == DIRECTION.LEFT ? DIRECTION.RIGHT : DIRECTION.LEFT;
				}
				else
				{
					direction = lastBlock.Direction;
				}

				int itemID = _popup.ItemTree.ContainsKey(_popup.LastIndex) ? _popup.ItemTree[_popup.LastIndex] : -1;
				// The new position is one step from the old tail in the tail's direction.
				pos.x = lastBlock.Transform.localPosition.x + WIDTH * (lastBlock.Direction == DIRECTION.RIGHT ? 1f : -1f);
				pos.y = lastBlock.Transform.localPosition.y + HEIGH;

				// 안개
				if (0 != rollingBlock)
				{
					rollingBlock = 0;
				}
				else
				{
					rollingBlock = Random.Range(0, 11) < 3 ? 1 : 0;

					if (0 == rollingBlock)
					{
						rollingBlock = Random.Range(0, 11) < 3 ? 2 : 0;
					}
				}

				GameObject go = null;

				// Each moved block has a 4 in 10 chance of a decoration, when the pool has one
				// free.
				int random = Random.Range(0, 10);
				if(random < 4)
				{
					go = _popup.PopRandomBlock();
				}

				passedBlock.SetBlock(_popup, passedBlock.Transform, _popup.LastIndex, direction, pos, isTurn, rollingBlock, _popup.PopItem(itemID), go);

				// Blocks added while fever is on get the fever look at once.
				if (IsFever)
				{
					passedBlock.SetFever(true);
				}


				// Links the moved block after the tail and makes it the new tail.
				lastBlock.Next = passedBlock;
				LastBlock = passedBlock;

				_popup.LastIndex++;
			}

			// Removes the moved entries from the end backwards, leaving the 9 kept blocks at the
			// front of the list.
			for (int augmenti = count - 1;  0 <= augmenti; --augmenti)
			{
				if (count - 10 < augmenti)
				{
					continue;
				}

				_passedBlockList.Remove(_passedBlockList[augmenti]);
			}
		}

		#region Class

		/// <summary>
		/// Scrolls four background tiles in a 2x2 grid by half of each step. When the accumulated
		/// offset passes a tile size, the trailing row or column is moved ahead so the grid keeps
		/// covering the view.
		/// </summary>
		public class Map
		{
			private GUIminigame _popup;

			private GameObject gameObject;
			private GameObject _goLeftUp;
			private GameObject _goRightUp;
			private GameObject _goLeftDown;
			private GameObject _goRightDown;

			private Vector3 _basePosition;

			private Vector3 _mapLocalPosition;

			public void Initialize(GUIminigame popup, GameObject gameObject, GameObject goLeftUp, GameObject goRightUp, GameObject goLeftDown, GameObject goRightDown)
			{
				_popup = popup;
				this.gameObject = gameObject;
				_goLeftUp = goLeftUp;
				_goRightUp = goRightUp;
				_goLeftDown = goLeftDown;
				_goRightDown = goRightDown;

				// 2.99 is half of MAP_SIZE_X, so the two columns sit 5.98 apart. Rows start at y 0
				// and 11.94, and all four tiles take LeftUp's z.
				const float linearEquationScale = 2.99f;
				_goLeftUp.transform.localPosition = new Vector3(-linearEquationScale, 0, _goLeftUp.transform.localPosition.z);
				_goRightUp.transform.localPosition = new Vector3(linearEquationScale, 0, _goLeftUp.transform.localPosition.z);

				_goLeftDown.transform.localPosition = new Vector3(-linearEquationScale, MAP_SIZE_Y, _goLeftUp.transform.localPosition.z);
				_goRightDown.transform.localPosition = new Vector3(linearEquationScale, MAP_SIZE_Y, _goLeftUp.transform.localPosition.z);

				_basePosition = Vector3.zero;
				_mapLocalPosition = Vector3.zero;
			}

			private void swap(ref GameObject a, ref GameObject b)
			{
				GameObject temp = a;
				a = b;
				b = temp;
			}

			/// <summary>
			/// Swaps the references, then moves the row that was at the lower y up by 23.88. After
			/// this, the Down references again name the higher row. For example, tiles at y 0 move
			/// to 23.88, above the row at 11.94.
			/// </summary>
			private void UP()
			{
				swap(ref _goLeftDown, ref _goLeftUp);
				swap(ref _goRightDown, ref _goRightUp);

				_goLeftDown.transform.localPosition = _goLeftDown.transform.localPosition + Vector3.up * MAP_SIZE_Y * 2f;
				_goRightDown.transform.localPosition = _goRightDown.transform.localPosition + Vector3.up * MAP_SIZE_Y * 2f;
			}

			/// <summary>
			/// After the swap, the Left references hold the former right column, which moves left
			/// by 11.96. For example, +2.99 becomes -8.97, one tile left of the column at -2.99.
			/// </summary>
			private void Left()
			{
				// _goLeftUp == 기준
				swap(ref _goLeftDown, ref _goRightDown);
				swap(ref _goLeftUp, ref _goRightUp);

				_goLeftUp.transform.localPosition = _goLeftUp.transform.localPosition + Vector3.left * MAP_SIZE_X * 2f;
				_goLeftDown.transform.localPosition = _goLeftDown.transform.localPosition + Vector3.left * MAP_SIZE_X * 2f;
			}

			/// <summary>
			/// Mirror of Left: the former left column moves right by 11.96 and becomes the Right
			/// column.
			/// </summary>
			private void Right()
			{
				swap(ref _goLeftDown, ref _goRightDown);
				swap(ref _goLeftUp, ref _goRightUp);

				_goRightUp.transform.localPosition = _goRightUp.transform.localPosition + Vector3.right * MAP_SIZE_X * 2f;
				_goRightDown.transform.localPosition = _goRightDown.transform.localPosition + Vector3.right * MAP_SIZE_X * 2f;
			}

			private IEnumerator SmoothMove(Vector3 v, bool isSmooth)
			{
				Vector3 originLocalPosition = _mapLocalPosition;

				// Halved for parallax. _basePosition is updated before the first yield, so
				// MoveCharacter's checks, which run right after StartCoroutine, already see it.
				v = v / 2f;

				_basePosition = _basePosition + v;

				if (isSmooth)
				{
					float dTime = 0f;
					while (true)
					{
						float dx = Mathf.SmoothStep(0, v.x, dTime / MAX_INPUT_TIME);
						float dy = Mathf.SmoothStep(0, v.y, dTime / MAX_INPUT_TIME);

						Vector3 move = new Vector3(dx, dy, 0f);
						gameObject.transform.localPosition = originLocalPosition - move;
						dTime = dTime + Time.deltaTime;
						if (MAX_INPUT_TIME < dTime)
						{
							break;
						}

						yield return null;
					}
				}

				_mapLocalPosition = _mapLocalPosition - v;
				gameObject.transform.localPosition = _mapLocalPosition;
			}

			public void MoveCharacter(Vector3 v, bool isSmooth)
			{
				_popup.StartCoroutine(SmoothMove(v, isSmooth));

				// 처리
				if (MAP_SIZE_Y < _basePosition.y)
				{
					UP();
					_basePosition.y = _basePosition.y - MAP_SIZE_Y;
				}

				// Going past half a tile sideways wraps one column. For example, 9 right steps
				// reach about 3.05, which is above 2.99, and the offset becomes about -2.93.
				if (MAP_SIZE_X / 2f < _basePosition.x)
				{
					Right();
					_basePosition.x = _basePosition.x - MAP_SIZE_X;
				}

				if (_basePosition.x < -MAP_SIZE_X / 2f)
				{
					Left();
					_basePosition.x = _basePosition.x + MAP_SIZE_X;
				}
			}

			public void Reset()
			{
				// Only the root position is reset here. Tile positions and offsets are reset by
				// Initialize at the next run.
				gameObject.transform.localPosition = Vector3.zero;
			}
		}

		/// <summary>
		/// Holds the block the current character stands on and the facing used to pick step
		/// direction and check landings.
		/// </summary>
		public class Player
		{
			public GUIminigame _popup;
			private MinigameBlock _currentBlock;

			public MinigameBlock CurrentBlock
			{
				get { return _currentBlock; }
				set
				{
					// Sets all three slot pivots' z to the block's z minus 3. SetBlock makes a
					// block's z equal to its y, so the offset from the current block stays the
					// same as the character climbs.
					_currentBlock = value;

					for (int augmenti = 0; augmenti < 3; ++augmenti)
					{
						Vector3 localPosition = _popup._goPivotSDPosition[augmenti].transform.localPosition;

						_popup._goPivotSDPosition[augmenti].transform.localPosition = new Vector3(
							localPosition.x,
							localPosition.y,
							_currentBlock.Transform.localPosition.z - 3f
						);
					}
				}
			}


			/// <summary>
			/// 방향전환
			/// </summary>
			public DIRECTION Direction { get; set; }

			/// <summary>
			/// 방향 전환
			/// </summary>
			public void SwitchDirection()
			{
				// Any value other than RIGHT becomes RIGHT.
				if (DIRECTION.RIGHT == Direction)
				{
					Direction = DIRECTION.LEFT;
				}
				else
				{
					Direction = DIRECTION.RIGHT;
				}
			}
		}
		#endregion
	}
	#endregion

	#region [TAB] MinigameCloud
	/// <summary>
	/// Wraps one pooled cloud with day and night variants under a move child that the cloud
	/// animation drives.
	/// </summary>
	public class MinigameCloud
	{
		private GameObject _gameObject;
		private Transform _transform;

		private Transform _moveTransform;
		private Animation _animation;

		private GameObject _goDay;
		private GameObject _goNight;

		public MinigameCloud(GameObject gameObject)
		{
			_gameObject = gameObject;

			_transform = gameObject.transform;
			_moveTransform = util.GetComponent<Transform>(util.Find(_gameObject, "move", false));
			_animation = _gameObject.GetComponent<Animation>();

			_goDay = util.Find(_gameObject, "move/cloud_day", false);
			_goNight = util.Find(_gameObject, "move/cloud_night", false);
		}

		public void SetCloud(float distance, MinigameBlock currentBlock = null)
		{
			// Clouds live under the block pivot, so negating the pivot's y finds the height now at
			// the view origin. The cloud is then raised by 5 to 20. For example, pivot y -46
			// places the cloud between 51 and 66.
			distance = -distance + Random.Range(CloudSize.y / 4f, CloudSize.y);
			float x = Random.Range(-CloudSize.x, CloudSize.x);
			if (null != currentBlock)
			{
				x = x + currentBlock.Transform.localPosition.x;
			}

			const bool flag = true;

			// DAY and DAWN show the day cloud. EVENING, NIGHT and NONE show the night cloud.
			var type = GetEnviroment(distance);
			bool check = flag;
			if(ENVIROMENT.DAY == type || ENVIROMENT.DAWN == type)
			{
				check = false;
			}

			_goDay.SetActive(!check);
			_goNight.SetActive(check == flag);

			_transform.localPosition = new Vector3(x, distance, -1);
			_moveTransform.localPosition = Vector3.zero;
			_animation.Stop();
			// Picks cloud clip 1, 2 or 3, since the integer Random.Range excludes 4.
			_animation.Play(string.Format("lobby_minigame_cloud{0}", Random.Range(1, 4)));
		}
	}
	#endregion

	#region [TAB] MinigameBlock
	/// <summary>
	/// Wraps one block GameObject. SetBlock runs on first placement and on every reposition, so it
	/// resets position, variant, fog, item and decoration each time.
	/// </summary>
	public class MinigameBlock
	{
		private GUIminigame _popup;

		private Transform _transform;
		private MinigameBlock _next;

		private Animation _animation;

		private GameObject _goItem;
		private GameObject _goRandomBlock;

		private bool _isTurn;
		private float _distance;

		private Dictionary<int, BlockDetail> _blockDetailList = new Dictionary<int, BlockDetail>();

		private BlockDetail _currentBlockDetail;
		private GameObject _feverBlock;

		private MinigameFeverColor _minigameFeverColor;

		private int Index { get; set; }

		public void SetBlock(GUIminigame popup, Transform transform, int index, DIRECTION direction, Vector2 pos, bool isTurn, int fog, GameObject goItem, GameObject goRandom)
		{
			_popup = popup;
			Index = index;
			Direction = direction;
			_transform = transform;
			_isTurn = isTurn;
			// The block's y is the distance used for its day/night phase, and the same value
			// becomes its z.
			_distance = pos.y;
			_goItem = goItem;

			// The old decoration is deactivated, which returns it to the RandomBlocks pool before
			// the new one is taken.
			if(null != _goRandomBlock)
			{
				_goRandomBlock.SetActive(false);
			}

			_goRandomBlock = goRandom;

			_transform.localPosition = new Vector3(pos.x, pos.y, pos.y);

			GameObject goTransform = _transform.gameObject;

			_animation = goTransform.GetComponent<Animation>();

			// Details for block_1 to block_4 are created on first use and kept. Index 3 (TRUN)
			// marks the turn variant.
			for (int augmenti = 0; augmenti < (int)BLOCK_TYPE.COUNT; ++augmenti)
			{
				if(false == _blockDetailList.ContainsKey(augmenti))
				{
					_blockDetailList.Add(augmenti, new BlockDetail(util.Find(goTransform, string.Format("block_ani/block_{0}", augmenti + 1), false), augmenti == (int)BLOCK_TYPE.TRUN));
				}
			}

			// The fever overlay starts hidden and is shown only by SetFever(true).
			_feverBlock = util.Find(goTransform, "block_ani/block_6", false);
			_feverBlock.gameObject.SetActive(false);

			_minigameFeverColor = util.GetComponent<MinigameFeverColor>(goTransform, "block_ani/block_6/block_fever", false);

			SetCover();

			// 위치
			if (null != _goItem)
			{
				// The item is parented to the block and placed slightly in front of it in z.
				_goItem.transform.parent = _transform;
				_goItem.transform.localPosition = new Vector3(0, 0, -0.1f);
				_goItem.transform.localScale = new Vector3(1f, 1f, 1f);
				NGUITools.SetLayer(_goItem, LayerMask.NameToLayer("ART_CAM_3"));
			}

			var type = GetEnviroment(_distance);
			// 안개를 뿌린다.
			GameObject goFog01 = util.Find(goTransform, "random_fog_1", false);
			GameObject goFog02 = util.Find(goTransform, "random_fog_2", false);

			// Fog value 1 or 2 chooses which fog object shows. Each has a day look for DAY and
			// EVENING and a night look for NIGHT and DAWN.
			goFog01.SetActive(1 == fog);
			util.Find(goFog01, "fog_day", false).SetActive(ENVIROMENT.DAY == type || ENVIROMENT.EVENING == type);
			util.Find(goFog01, "fog_night", false).SetActive(ENVIROMENT.NIGHT == type || ENVIROMENT.DAWN == type);

			goFog02.SetActive(2 == fog);
			util.Find(goFog02, "fog_day", false).SetActive(ENVIROMENT.DAY == type || ENVIROMENT.EVENING == type);
			util.Find(goFog02, "fog_night", false).SetActive(ENVIROMENT.NIGHT == type || ENVIROMENT.DAWN == type);

			if(null != _goRandomBlock)
			{
				// The decoration attaches to one of six pivots chosen at random, with a day,
				// middle or night look from the environment.
				_goRandomBlock.transform.parent = util.Find(goTransform, string.Format("random_block/pivot_{0}", UnityEngine.Random.Range(1, 7)), false).transform;
				_goRandomBlock.transform.localPosition = Vector3.zero;

				util.Find(_goRandomBlock, "day", false).SetActive(ENVIROMENT.DAY == type);
				util.Find(_goRandomBlock, "middle", false).SetActive(ENVIROMENT.EVENING == type || ENVIROMENT.DAWN == type);
				util.Find(_goRandomBlock, "night", false).SetActive(ENVIROMENT.NIGHT == type);
			}
		}

		public DIRECTION Direction { get; set; }

		public Transform Transform { get { return _transform; } }

		public MinigameBlock Next { get { return _next; } set { _next = value; } }

		public GameObject GoItem { get { return _goItem; } }

		/// <summary>
		/// Hides every detail, then shows the turn detail for turn blocks, or one of the three
		/// normal variants chosen at random. Calling it again when fever ends can therefore change
		/// a normal block's look.
		/// </summary>
		private void SetCover()
		{
			for (int augmenti = 0; augmenti < (int)BLOCK_TYPE.COUNT; ++augmenti)
			{
				_blockDetailList[augmenti].SetActive(Direction, false, _distance);
			}

			if (_isTurn)
			{
				_currentBlockDetail = _blockDetailList[(int)BLOCK_TYPE.TRUN];
			}
			else
			{
				int random = UnityEngine.Random.Range(0, 3);
				_currentBlockDetail = _blockDetailList[random];
			}

			_currentBlockDetail.SetActive(Direction, true, _distance);
		}


		/// <summary>
		/// 피버 설정
		/// </summary>
		/// <param name="flag"></param>
		public void SetFever(bool flag)
		{
			// Fever hides every normal detail behind the fever overlay. Leaving fever goes back
			// through SetCover. Both paths play the change animation.
			_feverBlock.SetActive(flag);
			_minigameFeverColor.SetFever(flag);
			if (flag)
			{
				for (int augmenti = 0; augmenti < (int)BLOCK_TYPE.COUNT; ++augmenti)
				{
					_blockDetailList[augmenti].SetActive(Direction, false, _distance);
				}
			}
			else
			{
				SetCover();
			}

			PlayAnimation("lobby_minigame_block_change");
		}


		/// <summary>
		/// Used for the start cascade, the landing bounce and the fever switch.
		/// </summary>
		public void PlayAnimation(string name)
		{
			_animation.Play(name);
		}

		/// <summary>
		/// COUNT is the loop bound for details. The values map to child names block_1 to block_4,
		/// and TRUN is the turn variant.
		/// </summary>
		public enum BLOCK_TYPE
		{
			NORMAL1,
			NORMAL2,
			NORMAL3,
			TRUN,
			COUNT
		}
		/// <summary>
		/// 블록 세부사항
		/// </summary>
		private class BlockDetail
		{
			/// <summary>
			/// One visual variant of a block: its root, a night shadow with a light part, and, for
			/// non-turn variants, left and right arrow pictures with night overlays.
			/// </summary>
			private GameObject _gameObject;
			private SpriteRenderer _rendShadow;

			// 그림자
			private GameObject _goShadow;

			// 그림자에 가려진 부분
			private GameObject _goLight;

			private GameObject _goPictoLeft;
			private GameObject _goPictoRight;

			private GameObject _goPictoNightLeft;
			private GameObject _goPictoNightRight;

			private SpriteRenderer _rendPictoLeftShadow;
			private SpriteRenderer _rendPictoRightShadow;

			private bool _isTurn;

			public BlockDetail(GameObject gameObject, bool isTurn)
			{
				_gameObject = gameObject;
				_isTurn = isTurn;

				_rendShadow = util.GetComponent<SpriteRenderer>(gameObject, "night_block", false);
				_goShadow = _rendShadow.gameObject;
				_goLight = util.Find(gameObject, "night_block/night_block_light", false);

				// Turn variants have no arrow pictures, so those fields stay null and SetActive
				// skips them.
				if(false == _isTurn)
				{
					_goPictoLeft = util.Find(gameObject, "picto/day_left", false);
					_goPictoRight = util.Find(gameObject, "picto/day_right", false);

					_rendPictoLeftShadow = util.GetComponent<SpriteRenderer>(_goPictoLeft, "night", false);
					_rendPictoRightShadow = util.GetComponent<SpriteRenderer>(_goPictoRight, "night", false);

					_goPictoNightLeft = _rendPictoLeftShadow.gameObject;
					_goPictoNightRight = _rendPictoRightShadow.gameObject;
				}
			}

			public void SetActive(DIRECTION direction, bool flag, float distance)
			{
				// Turning a variant off also hides its shadow and light. Turning it on sets arrows
				// and shading for the block's height.
				_gameObject.SetActive(flag);

				if (false == flag)
				{
					_goShadow.SetActive(flag);
					_goLight.SetActive(flag);
				}
				else
				{
					float time = distance % 23.88f;
					float fileScene = 5.97f;

					ENVIROMENT enviroment = GetEnviroment(distance);

					if (false == _isTurn)
					{
						// Only the arrow for the block's direction shows. Its night overlay shows
						// in every phase except DAY and NONE.
						_goPictoLeft.SetActive(direction == DIRECTION.LEFT);
						_goPictoRight.SetActive(direction == DIRECTION.RIGHT);

						_goPictoNightLeft.SetActive(ENVIROMENT.NONE != enviroment && ENVIROMENT.DAY != enviroment && direction == DIRECTION.LEFT);
						_goPictoNightRight.SetActive(ENVIROMENT.NONE != enviroment && ENVIROMENT.DAY != enviroment && direction == DIRECTION.RIGHT);

					}

					switch (enviroment)
					{
						case ENVIROMENT.DAY:
							_goShadow.SetActive(false);
							_goLight.SetActive(false);
							break;
						case ENVIROMENT.EVENING:
							_goShadow.SetActive(true);
							_goLight.SetActive(false);
							// Evening shadow alpha grows with time in the cycle. For example, at
							// 8.955 it is (8.955 - 2.985) / 5.97 = 1.
							_rendShadow.color = new Color(_rendShadow.color.r, _rendShadow.color.g, _rendShadow.color.b, (time - 2.985f)  / fileScene);
							if(false == _isTurn)
							{
								_rendPictoLeftShadow.color = new Color(_rendShadow.color.r, _rendShadow.color.g, _rendShadow.color.b, (time - 2.985f) / fileScene);
								_rendPictoRightShadow.color = new Color(_rendShadow.color.r, _rendShadow.color.g, _rendShadow.color.b, (time - 2.985f) / fileScene);
							}

							break;
						case ENVIROMENT.NIGHT:
							_goShadow.SetActive(true);
							_goLight.SetActive(true);
							// The three-argument Color constructor sets alpha to 1, so night
							// shadows are fully opaque with the blue channel at 1.
							_rendShadow.color = new Color(_rendShadow.color.r, _rendShadow.color.g, 1f);
							if(false == _isTurn)
							{
								_rendPictoLeftShadow.color = new Color(_rendShadow.color.r, _rendShadow.color.g, 1f);
								_rendPictoRightShadow.color = new Color(_rendShadow.color.r, _rendShadow.color.g, 1f);
							}
							break;
						case ENVIROMENT.DAWN:
							_goShadow.SetActive(true);
							_goLight.SetActive(false);

							// Dawn alpha is derived with an offset of 8.955 instead of 2.985.
							_rendShadow.color = new Color(_rendShadow.color.r, _rendShadow.color.g, _rendShadow.color.b, 1f - ((time - 8.955f) / fileScene));
							if(false == _isTurn)
							{
								_rendPictoLeftShadow.color = new Color(_rendShadow.color.r, _rendShadow.color.g, _rendShadow.color.b, 1f - ((time - 8.955f) / fileScene));
								_rendPictoRightShadow.color = new Color(_rendShadow.color.r, _rendShadow.color.g, _rendShadow.color.b, 1f - ((time - 8.955f) / fileScene));
							}

							break;

						case ENVIROMENT.NONE:
							MLog.Log("time : " + time);
							break;
					}
				}
			}
		}

		/// <summary>
		/// 아이템을 획득합니다.
		/// </summary>
		public void TakeItem(int step, Animation animation, GameObject goMoveEffect)
		{
			// Acts only while the item is still attached, because _goItem is cleared here, so one
			// block yields at most one reward.
			if (null != _goItem)
			{
				_popup.RewardCount++;

				_popup.StartCoroutine(ItemMove(goMoveEffect, animation));

				_goItem.SetActive(false);
				_goItem = null;

				// Reports the step count at the moment of pickup to the server.
				NetworkProcess.Instance().Send_CG_MINIGAME_REWARD(step);
			}
		}

		/// <summary>
		/// 아이템 무브.
		/// </summary>
		/// <param name="gameObject"></param>
		/// <param name="animation"></param>
		/// <returns></returns>
		private IEnumerator ItemMove(GameObject gameObject, Animation animation)
		{
			// Eases the trail toward the reward counter over 1 s of scaled time, re-reading its
			// current position each frame, then hides it.
			const float moveTime = 1f;
			Vector3 movingPosition = Vector3.zero;

			// 이펙트
			util.GetComponent<Animation>(gameObject, "ani_tr", false).Play("anim_minigame_item_trail");

			float dTime = 0f;
			while (true)
			{
				dTime += Time.deltaTime;
				movingPosition.x = Mathf.SmoothStep(gameObject.transform.position.x, animation.transform.position.x, dTime / moveTime);
				movingPosition.y = Mathf.SmoothStep(gameObject.transform.position.y, animation.transform.position.y, dTime / moveTime);
				
				gameObject.transform.position = movingPosition;

				if (moveTime < dTime)
				{
					break;
				}
				yield return null;
			}

			gameObject.SetActive(false);
			// Chooses the counter's grade animation by RewardCount, using the last box entry once
			// the count reaches the list length. With 5 entries and a count of 7, entry 4's grade
			// is used.
			if (0 < _popup.RewardCount)
			{
				// 색상 체크
				int grade = 0;
				int temp = DataManager.instance._minigameRewardBoxList.Count;
				if (temp <= _popup.RewardCount)
				{
					grade = DataManager.instance._minigameRewardBoxList[temp - 1].grade;
				}
				else
				{
					grade = DataManager.instance._minigameRewardBoxList[_popup.RewardCount].grade;
				}

				animation.Stop();
				animation.Play(string.Format("lobby_minigame_get_item{0}", grade));
				MLog.Log("count: " + grade);
			}

			yield return null;
		}
	}


	#endregion

	#region [TAB] LoadTab
	/// <summary>
	/// Builds the playing field before the game tab opens. Per-run objects and tables are refreshed
	/// on every load, while prefabs and pools are created only on the first load.
	/// </summary>
	public class LoadTab : BaseTab
	{
		private bool _isInitialized;

		private GameObject _prefab;

		public override void Initialize(GUIminigame popup, GameObject parents)
		{
			base.Initialize(popup, parents);
			GUIManager.Instance.SetActiveHUD(false);
			if (!_isInitialized)
			{
				// 배경 설정

				UtilForNGUI.SetTexture2(util.GetComponent<UITexture>(gameObject, "loading", false), StringManager.Instance().SpriteLocal + "/loading_tip/loading_tip_minigame");

				_prefab = ResourceManager.Load("Prefab/minigame/MINIGAME_BLOCK") as GameObject;

				// Slot pivots are found here, so LoadTab must run before GameTab reads them.
				for (int augmenti = 0; augmenti < 3; ++augmenti)
				{
					_popup._goPivotSDPosition[augmenti] = util.Find(_popup.gameObject, "Anchor/game/game_layer/character_pivot" + (augmenti + 1), false);
					_popup._goPivotSDRotation[augmenti] = util.Find(_popup._goPivotSDPosition[augmenti], "ani_main/reverse_scail", false);
				}
			}

			// Starts the block chain and the character models side by side. CreateBlocks ends by
			// switching to GAME.
			_popup.Score = 0;
			_popup.StartCoroutine(CreateBlocks());
			_popup.StartCoroutine(CreateCharacters());
		}


		private IEnumerator CreateCharacters()
		{
			// One slot per frame: look up the selected character's item entry, build its model,
			// record 3D or 2D, and mirror the mesh.
			for (int augmenti = 0; augmenti < (int)TABS.COUNT; ++augmenti)
			{
				Character character = GameGlobal.Instance().Inventory.GetCharacter(_popup._selectedSeq[augmenti]);
				ITEM_CHARACTER itemCharacter = DataManager.instance._itemCharacterMap[character.iteminfo_char_ID];
				_popup._is3DCharacter[augmenti] = _popup.MakeCharacter(_popup._goPivotSDRotation[augmenti], itemCharacter);
				util.FlipMesh(_popup._goPivotSDRotation[augmenti], true, _popup._goPivotSDRotation[augmenti].transform.localScale);
				yield return null;
			}
		}

		private IEnumerator CreateCloud()
		{
			if (!_isInitialized)
			{
				GameObject prefab = ResourceManager.Load("Prefab/minigame/MINIGAME_CLOUD") as GameObject;

				// Creates 30 clouds once, yielding at indices 0, 5, … 25 to spread the cost over
				// six frames.
				for (int augmenti = 0; augmenti < 30; ++augmenti)
				{
					GameObject goItem = ResourceManager.Instantiate(prefab, _popup.GoBlockPivot.transform);
					NGUITools.SetLayer(goItem, LayerMask.NameToLayer("ART_CAM_3"));

					_popup.Clouds.Add(new MinigameCloud(goItem));

					if ((augmenti % 5) == 0)
					{
						yield return null;
					}
				}
			}
		}

		private IEnumerator CreateItems()
		{
			// The item table is redrawn on every load, so items sit on new steps each run.
			_popup.CreateItemTree();
			yield return null;
			if (!_isInitialized)
			{
				GameObject prefab = ResourceManager.Load("Prefab/minigame/MINIGAME_ITEM_INGAME") as GameObject;
				foreach (var iter in DataManager.instance._minigameItemInfo)
				{
					var item = iter.Value;
					// One instance per drawn step of each item id, so PopItem runs out only if the
					// same id is requested more times than it was drawn.
					for (int augmenti = 0; augmenti < item.count; ++augmenti)
					{
						GameObject goItem = ResourceManager.Instantiate(prefab, _popup.GoPoolRoot.transform);
						NGUITools.SetLayer(goItem, LayerMask.NameToLayer("Default"));
						goItem.SetActive(false);

						if (false == _popup.ItemPool.ContainsKey(item.id))
						{
							_popup.ItemPool.Add(item.id, new List<GameObject>());
						}

						_popup.ItemPool[item.id].Add(goItem);
					}

					yield return null;
				}
			}
			else
			{
				// On later loads every pooled item is deactivated, which returns items left over
				// from the previous run.
				foreach(var iter in _popup.ItemPool)
				{
					foreach(var item in iter.Value)
					{
						item.SetActive(false);
					}
				}
			}

			// Fills BlockTree with at least 500 values before CreateBlocks reads it at LastIndex.
			_popup.CreateBlockTree();
		}

		private IEnumerator CreateRandomBlocks()
		{
			if(!_isInitialized)
			{
				GameObject prefab = ResourceManager.Load("Prefab/minigame/MINIGAME_RANDOM_BLOCK") as GameObject;
				int count = 30;
				// Creates 30 decoration objects once, inactive, under the block pivot.
				for (int augmenti = 0; augmenti < count; ++augmenti)
				{
					GameObject goItem = ResourceManager.Instantiate(prefab, _popup.GoBlockPivot.transform);
					goItem.SetActive(false);
					NGUITools.SetLayer(goItem, LayerMask.NameToLayer("ART_CAM_3"));

					_popup.RandomBlocks.Add(goItem);

					if ((augmenti % 5) == 0)
					{
						yield return null;
					}
				}
			}

		}

		private IEnumerator CreateBlocks()
		{
			const bool x = true;
			// Clouds, then items with the block tree, then decorations must finish before the
			// loop, which indexes ItemTree and BlockTree and pulls from the pools.
			yield return _popup.StartCoroutine(CreateCloud());
			yield return _popup.StartCoroutine(CreateItems());	// 아이템
			yield return _popup.StartCoroutine(CreateRandomBlocks());	// 랜덤 블럭
			int fog = 0;
			for (int augmenti = 0; augmenti < MAX_BLOCK; ++augmenti)
			{
				GameObject goBlock = null;

				// Block objects from an earlier load are reused under the same key.
				bool isExist = _popup.Blocks.ContainsKey(augmenti) == x;

				if (false == isExist)
				{
					goBlock = ResourceManager.Instantiate(_prefab, _popup.GoBlockPivot.transform);
				}
				else
				{
					goBlock = _popup.Blocks[augmenti].Transform.gameObject;
				}



				bool isTurn = false;
				Vector2 pos = Vector2.zero;
				DIRECTION direction = DIRECTION.RIGHT;
				int itemID = _popup.ItemTree.ContainsKey(_popup.LastIndex) ? _popup.ItemTree[_popup.LastIndex] : -1;
				// Block 0 stays at the origin facing RIGHT and never turns. Each later block takes
				// its position from the block before it. For example, block 1 lands at (0.677,
				// 0.46).
				if (0 < augmenti)
				{
					MinigameBlock lastBlock = _popup.Blocks[augmenti - 1];

					isTurn = _popup.BlockTree[_popup.LastIndex] == 2;
					if (isTurn)
					{
						direction = lastBlock.Direction == DIRECTION.LEFT ? DIRECTION.RIGHT : DIRECTION.LEFT;
					}
					else
					{
						direction = lastBlock.Direction;
					}
					pos.x = lastBlock.Transform.localPosition.x + WIDTH * (lastBlock.Direction == DIRECTION.RIGHT ? 1f : -1f);
					pos.y = lastBlock.Transform.localPosition.y + HEIGH;
				}

				if (false == isExist) 
				{
					_popup.Blocks.Add(augmenti, new MinigameBlock());
				}

				// 안개
				if (0 != fog)
				{
					fog = 0;
				}
				else
				{
					// Same no-two-in-a-row fog rule as RecycleBlock, but with 30/101 odds per
					// roll.
					fog = Random.Range(0, 101) < 30 ? 1 : 0;

					if(0 == fog)
					{
						fog = Random.Range(0, 101) < 30 ? 2 : 0;
					}
				}

				GameObject go = null;

				int random = Random.Range(0, 10);
				if(random < 4)
				{
					go = _popup.PopRandomBlock();
				}

				_popup.Blocks[augmenti].SetBlock(_popup, goBlock.transform, _popup.LastIndex, direction, pos, isTurn, fog, _popup.PopItem(itemID), go);

				_popup.LastIndex++;

				// Yields at indices 0, 5, 10 …, so 60 blocks are spread over 12 frames.
				if (augmenti % 5 == 0)
				{
					yield return null;
				}
			}

			for (int augmenti = 0; augmenti < MAX_BLOCK; ++augmenti)
			{
				// Links keys 0 to 58 to their successors. Key 59 is the tail that GameTab stores
				// as LastBlock.
				if (augmenti != MAX_BLOCK - 1)
				{
					_popup.Blocks[augmenti].Next = _popup.Blocks[augmenti + 1];
				}
			}

			_popup.SetTab(GUIminigame.TABS.GAME);
			_isInitialized = true;
		}
	}
	#endregion
	#region [TAB] SelectTab

	public class SelectTab : BaseTab
	{
		/// <summary>
		/// 캐릭터 종류
		/// </summary>
		public class SelectList
		{
			/// <summary>
			/// One row of the character grid. Init binds it to whichever grid cell the reusable
			/// grid is showing it in, and Select fills the current slot.
			/// </summary>
			public SelectTab _parent;
			private GameObject gameObject;

			public Character _character;
			public bool _isSelected;

			private UILabel _lblPlayerNumber;
			private UILabel _lblRemainTime;

			private GameObject _goPlayerNumber;
			private GameObject _goRemainTime;
			private GameObject _goDontHave;

			/// <summary>
			/// OnGridItemActive clears IsInitialized before calling this, so lookups run again for
			/// the cell object.
			/// </summary>
			public void Init(GameObject gameObject)
			{
				this.gameObject = gameObject;
				InitComponent();
				SetData();
			}

			private ITEM_character_small_list _smallList;

			public SelectList(SelectTab parent, Character character)
			{
				_parent = parent;
				_character = character;
				_isSelected = false;
			}

			public bool IsInitialized;
			
			public void InitComponent()
			{
				if (!IsInitialized)
				{
					_lblPlayerNumber = util.GetComponent<UILabel>(gameObject, "player_num/num", false);
					_lblRemainTime = util.GetComponent<UILabel>(gameObject, "remain_time/remain_time", false);

					_goPlayerNumber = util.Find(gameObject, "player_num", false);
					_goRemainTime = util.Find(gameObject, "remain_time", false);
					_goDontHave = util.Find(gameObject, "dont_have", false);

					PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "PI_Character", false);
					
					prefabInstance.Initialize();

					_smallList = util.GetOrAddComponent<ITEM_character_small_list>(prefabInstance.Instance);
				}

				IsInitialized = true;
			}


			/// <summary>
			/// Marks unowned placeholders (seq of 0 or below), sets the card, and shows which slot
			/// already holds a character of the same type, found by iteminfo_char_ID.
			/// </summary>
			public void SetData()
			{
				_goDontHave.SetActive(_character.seq <= 0);

				_smallList.SetActiveLevel(false);
				_smallList.SetActiveLock(false);
				_smallList.SetActiveStarInfo(0 < _character.seq);
				_smallList.interactable = false;
				_smallList.SetClickCb(Select);
				_smallList.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, _character, -1);
				_smallList.SetActiveHighGradeFrame(false);
				_smallList.StartCheckMinigameTime(_goRemainTime, _lblRemainTime);


				int index = -1;
				for(int augmenti = 0; augmenti < 3; ++augmenti)
				{
					if(null != _parent._selectedCharacter[augmenti]._character)
					{
						if(_character.iteminfo_char_ID == _parent._selectedCharacter[augmenti]._character.iteminfo_char_ID)
						{
							index = augmenti;
							break;
						}
					}
				}

				// Indices 0 to 2 choose the slot label. -1 hides the number.
				if (0 == index)
				{
					_lblPlayerNumber.text = StringManager.Instance().GetString("minigame_Select01");
				}
				else if (1 == index)
				{
					_lblPlayerNumber.text = StringManager.Instance().GetString("minigame_Select02");
				}
				else if (2 == index)
				{
					_lblPlayerNumber.text = StringManager.Instance().GetString("minigame_Select03");
				}

				_goPlayerNumber.SetActive(-1 < index);
			}

			/// <summary>
			/// 셀렉트 버튼을 누르면
			/// </summary>
			public void Select(ITEM_character_small_list listItem)
			{
				// Rejects rows already selected, placeholders, characters still on minigame
				// cooldown, and a seq already sitting in a slot.
				if (_isSelected)
				{
					return;
				}

				if (_character.seq <= 0)
				{
					return;
				}

				if(TimeManager.GetCurrntUTCTime() < _character.userItemCharacter.minigame_limittime)
				{
					return;
				}

				// 세개의 중복 체크.
				for (int augmenti = 0; augmenti < 3; ++augmenti)
				{
					if(null != _parent._selectedCharacter[augmenti]._character)
					{
						if(_parent._selectedCharacter[augmenti]._character.seq == _character.seq)
						{
							return;
						}
					}
				}



				// 현재 선택한 캐릭터가 있다면 캔슬.			
				if (null != _parent._currentSelect._character)
				{
					// 캐릭터중 같은 번호면 캔슬
					foreach (SelectList item in _parent._itemList)
					{
						if (item._character.iteminfo_char_ID == _parent._currentSelect._character.iteminfo_char_ID)
						{
							item.SelectCancel();
						}
					}
				}

				// 선택 표시
				_parent._currentSelect.SetData(_character);
				_parent._currentSelect.PlayChangeAnimation();


				// 이미지 출력
				int index = -1;



				// Finds which slot is being filled, to show its number on this row.
				for (int augmenti = 0; augmenti < (int)TABS.COUNT; ++augmenti)
				{
					if(null != _parent._selectedCharacter[augmenti])
					{
						if (_parent._currentSelect == _parent._selectedCharacter[augmenti])
						{
							index = augmenti;
							break;
						}
					}
				}

				if (null != _lblPlayerNumber)
				{
					if (0 == index)
					{
						_lblPlayerNumber.text = StringManager.Instance().GetString("minigame_Select01");
					}
					else if (1 == index)
					{
						_lblPlayerNumber.text = StringManager.Instance().GetString("minigame_Select02");
					}
					else if (2 == index)
					{
						_lblPlayerNumber.text = StringManager.Instance().GetString("minigame_Select03");
					}
				}

				_isSelected = true;


				// 캐릭터 선택창 꺼짐
				_parent.SetActiveSelectBox(false);

				if (_goPlayerNumber)			// 최초 플레이어 번호창 띄워줌.
					_goPlayerNumber.SetActive(true);

				_parent.UpdateIcon();
			}

			// 셀렉트 캔슬
			public void SelectCancel()
			{
				// Clears the selected flag and hides the slot number. The slot itself is cleared
				// by the caller.
				_isSelected = false;
				if (_goPlayerNumber != null)
					_goPlayerNumber.SetActive(false);
			}
		}

		/// <summary>
		/// One of the three slot widgets at the top of the select tab. It holds the chosen
		/// Character, or null when the slot is empty.
		/// </summary>
		public class Selected
		{
			private SelectTab _parent;
			private GameObject gameObject;
			public Character _character;

			private UILabel _lblHp;
			private GameObject _goNoneCharacter;

			private ITEM_character_small_list _smallList;

			private Animation _animation;

			public GameObject _goSelectingEffect;

			public Selected(SelectTab parent, GameObject gameObject)
			{
				_parent = parent;
				this.gameObject = gameObject;
				InitComponent();
				_goSelectingEffect.SetActive(false);
			}

			public GameObject GameObject { get { return gameObject; } }

			public void InitComponent()
			{
				_lblHp = util.GetComponent<UILabel>(gameObject, "start_item/cell/label_01", false);
				_goNoneCharacter = util.Find(gameObject, "none_character", false);

				PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "PI_Character", false);
				prefabInstance.Initialize();
				_smallList = util.GetOrAddComponent<ITEM_character_small_list>(prefabInstance.Instance);
				_animation = _smallList.gameObject.GetComponent<Animation>();
				_goSelectingEffect = util.Find(gameObject.transform.parent.gameObject, "eff_select_character", false);
			}

			/// <summary>
			/// Passing null empties the slot. HP text comes from the grade table by star minus 2,
			/// and stays blank when that key is missing.
			/// </summary>
			public void SetData(Character character)
			{
				_character = character;

				_lblHp.text = string.Empty;

				var isExist = null != _character;
				_goNoneCharacter.SetActive(!isExist);
				if (isExist)
				{
					if (DataManager.instance._minigameGradeToHPList.ContainsKey(_character._star - 2))
					{
						_lblHp.text = DataManager.instance._minigameGradeToHPList[_character._star - 2].hp.ToString();
					}
				}

				_smallList.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, _character, -1);
				// The high-grade frame shows only for characters above 5 stars.
				_smallList.SetActiveHighGradeFrame(null != _character && 5 < _character._star);
				_smallList.SetActiveLevel(false);
				_smallList.SetActiveLock(false);
				_smallList.interactable = false;
				_smallList.SetClickCb(OnTouchSelect);
			}

			/// <summary>
			/// Tapping a filled slot empties it and deselects its grid rows. Tapping an empty slot
			/// opens the picker aimed at this slot.
			/// </summary>
			public void OnTouchSelect(ITEM_character_small_list listItem)
			{
				// character가 있다면 해제한다.
				if (null != _character)
				{
					foreach (var item in _parent._itemList)
					{
						if (item._character.iteminfo_char_ID == _character.iteminfo_char_ID)
						{
							item.SelectCancel();
						}
					}

					_character = null;
					SetData(null);

					_parent.UpdateIcon();
				}
				// 그렇지 않다면 선택창이 뜬다.
				else
				{
					_parent.SetActiveSelectBox(true, this);
				}
			}

			/// <summary>
			/// Play when Change animation.
			/// </summary>
			public void PlayChangeAnimation()
			{
				_animation.Stop();
				_animation.Play("common_stamp_in");
			}

		}

		private GameObject _goSelectBox;
		private GameObject _goSelectBoxBackground;
		private Animation _selectBoxAnimation;
		private UIGridReuse _gridReuse;
		private UIGrid _rewardGrid;
		private GameObject _goInfo;
		private GameObject _goRemainTime;
		private UILabel _lblRemainTime;
		private UILabel _lblPlayCount;
		private GameObject _goButtonEffect;
		private UILabel _lblBest;
		private GameObject _goNoneScore;
		private GameObject _goLeadIcon;

		/// <summary>
		/// 시작 할 수 있는가?
		/// </summary>
		private bool _isStartable;

		public bool _isInitialize;

		public List<SelectList> _itemList = new List<SelectList>();

		private GameObject _goSortTogle;
		private GameObject _goChecker;

		/// <summary>
		/// 선택 큐
		/// </summary>
		private Selected[] _selectedCharacter = new Selected[(int)TABS.COUNT];


		// 현재 설정중인 엘리먼트
		/// <summary>
		/// 현재 선택중인 번호
		/// </summary>
		public Selected _currentSelect;

		/// <summary>
		/// 선택창이 나와있다면
		/// </summary>
		private bool _isOnPopup;

		private Vector3 _selectBoxPosition = Vector3.zero;

		// 번복 체크
		private bool _isFirstShow;

		/// <summary>
		/// Stored in PlayerPrefs as 0 or 1. true lists owned characters only, false lists every
		/// equippable type, with placeholders for unowned ones. The setter also updates the
		/// checkmark.
		/// </summary>
		private bool SortTogle
		{
			get { return 1 == PlayerPrefs.GetInt(PlayerPrefsKey.MINIGAME_OPTION, 0); }
			set
			{
				bool check = true;
				_goChecker.SetActive(value == check);
				PlayerPrefs.SetInt(PlayerPrefsKey.MINIGAME_OPTION, value ? 1 : 0);
			}
		}

		/// <summary>
		/// Lookups and slot widgets are set up once. Every entry clears the three slots, rebuilds
		/// the grid and refreshes the best score and lead icon.
		/// </summary>
		public override void Initialize(GUIminigame popup, GameObject parents)
		{
			base.Initialize(popup, parents);

			if (!_isInitialize)
			{
				// 팝업
				_goSelectBox = util.Find(gameObject, "character_popup", false);
				_selectBoxPosition = _goSelectBox.transform.localPosition;
				_selectBoxAnimation = _goSelectBox.GetComponent<Animation>();
				_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(_goSelectBox, "ScrollView/Grid", false));
				_gridReuse._Prefab = ResourceManager.Load("Prefab/minigame/MINIGAME_CHARACTER_SMALL_LIST") as GameObject;
				_gridReuse.Initialize(OnGridItemActive, true);

				_goSortTogle = util.Find(_goSelectBox, "check", false);
				_goChecker = util.Find(_goSortTogle, "check", false);
		
				_goSelectBoxBackground = util.Find(_goSelectBox, "background", false);
				_goInfo = util.Find(_goSelectBox, "info", false);
				_rewardGrid = util.GetComponent<UIGrid>(gameObject, "item_list/box_reward/RewardScrollView/Grid", false);
				UIEventListener.Get(util.Find(gameObject, "btn_start", false)).onClick = OnButton_btn_start;
				UIEventListener.Get(util.Find(gameObject, "btn_inven", false)).onClick = OnButton_btn_inven;
				UIEventListener.Get(util.Find(gameObject, "character/all_select", false)).onClick = OnButton_btn_all_select;
				UIEventListener.Get(_goSortTogle).onClick = OnButton_btn_sort_togle;
				UIEventListener.Get(_goSelectBoxBackground).onClick = OnButton_btn_background;

				UIEventListener.Get(util.Find(gameObject, "item_list/score_reward/btn_info", false)).onClick = OnButton_btn_score_reward;

				// 선택 캐릭터
				_selectedCharacter[0] = new Selected(this, util.Find(gameObject, "character/character_select/1st/PI_ITEM", false));
				_selectedCharacter[1] = new Selected(this, util.Find(gameObject, "character/character_select/2nd/PI_ITEM", false));
				_selectedCharacter[2] = new Selected(this, util.Find(gameObject, "character/character_select/3rd/PI_ITEM", false));

				_goRemainTime = util.Find(gameObject, "btn_start/remain_time", false);
				_lblRemainTime = util.GetComponent<UILabel>(_goRemainTime, "label", false);
				_lblPlayCount = util.GetComponent<UILabel>(gameObject, "btn_start/play_count/cell/label", false);

				_goButtonEffect = util.Find(gameObject, "btn_start/eff_start", false);
				_lblBest = util.GetComponent<UILabel>(gameObject, "best/num", false);
				_goNoneScore = util.Find(gameObject, "best/none_score", false);
				_goLeadIcon = util.Find(gameObject, "character/character_select/lead_icon", false);
			}

			GUIManager.Instance.SetActiveHUD(true);
			_lblBest.text = GameGlobal.Instance().MinigameScore.ToString();
			// A stored best of 0 is treated as never played and shows the no-score label instead.
			bool isPlay = GameGlobal.Instance().MinigameScore == 0;
			_lblBest.gameObject.SetActive(!isPlay);
			_goNoneScore.SetActive(isPlay == true);

			// After this loop _currentSelect is slot 2, until a slot is tapped.
			for (int augmenti = 0; augmenti < 3; ++augmenti)
			{
				_currentSelect = _selectedCharacter[augmenti];
				_currentSelect.SetData(null);
			}

			SortTogle = 1 == PlayerPrefs.GetInt(PlayerPrefsKey.MINIGAME_OPTION, 0);
			MakeGrid(SortTogle);

			MakeRewardGrid();

			_goSelectBox.transform.localPosition = _selectBoxPosition;

			UpdateIcon();

			_goInfo.SetActive(false);

			_isInitialize = true;
		}

		/// <summary>
		/// 아이콘 업데이트
		/// </summary>
		public void UpdateIcon()
		{
			// 선택된 후보 찾기, 없다면 안 하기
			Selected select = null;

			// The lead icon moves to the first empty slot. When all three are filled it hides and
			// the start button effect shows.
			for (int augmenti = 0; augmenti < 3; ++augmenti)
			{
				if (null == _selectedCharacter[augmenti]._character)
				{
					select = _selectedCharacter[augmenti];
					break;
				}
			}

			_goButtonEffect.SetActive(null == select);
			_goLeadIcon.SetActive(null != select);

			if (null != select)
			{
				_goLeadIcon.transform.position = select.GameObject.transform.position;
			}
		}


		private void OnGridItemActive(int index, GameObject go)
		{
			// The reusable grid gives a data index and a cell object. The row's cached lookups are
			// cleared so they bind to this cell.
			var item = _itemList[index];
			item.IsInitialized = false;
			item.Init(go);
		}

		public void Update()
		{
			// Play count and recharge time are recalculated every frame while the select tab is
			// initialized.
			CheckPlayCount();
		}

		#region Private Function

		/// <summary>
		/// 선택 박스 표시
		/// </summary>
		/// <param name="flag"></param>
		///	<param name="select"></param>
		public void SetActiveSelectBox(bool flag, Selected select = null)
		{
			// Opening records the target slot and slides the picker in if it is not already shown.
			// Closing slides it out only when it is shown.
			if (flag)
			{
				_currentSelect = select;
				if (false == _isOnPopup)
				{
					_popup.StartCoroutine(ShowSelectPopup());
				}
			}
			else
			{
				if (_isOnPopup)
				{
					_popup.StartCoroutine(HideSelectPopup());
				}
			}
		}

		/// <summary>
		/// 선택창 보임
		/// </summary>
		/// <returns></returns>
		private IEnumerator ShowSelectPopup()
		{
			// A large trigger collider is added to the background so taps outside the picker reach
			// OnButton_btn_background. Input is blocked during the slide-in.
			_goLeadIcon.SetActive(false);
			_currentSelect._goSelectingEffect.SetActive(true);
			_isOnPopup = true;
			GameGlobal.Instance().SetActiveUICameraInput(false);

			// 팝업창이 나오는 백 그라운드
			BoxCollider boxCollider = _goSelectBoxBackground.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 0f, 0f);
			boxCollider.size = new Vector3(10000, 10000, 0f);
			boxCollider.isTrigger = true;

			yield return util.WaitAnimation(_selectBoxAnimation, "lobby_minigame_character_popup_slide_in");

			GameGlobal.Instance().SetActiveUICameraInput(true);

			// The info panel shows the first time the picker opens, and the PlayerPrefs flag stops
			// it from showing again.
			_isFirstShow = 0 == PlayerPrefs.GetInt(PlayerPrefsKey.MINIGAME_NOTICE, 0);
			if(_isFirstShow)
			{
				_goInfo.SetActive(true);
				_goInfo.GetComponent<Animation>().Play("common_popup_in");
				PlayerPrefs.SetInt(PlayerPrefsKey.MINIGAME_NOTICE, 1);
			}
		}


		private IEnumerator HideSelectPopup()
		{
			// Removes the outside-tap collider and the slot highlight effects, and blocks input
			// until the slide-out finishes.
			if(_isFirstShow)
			{
				_goInfo.GetComponent<Animation>().Play("common_popup_out");
			}

			UpdateIcon();

			for (int augmenti = 0; augmenti < 3; ++augmenti)
			{
				_selectedCharacter[augmenti]._goSelectingEffect.SetActive(false);
			}
			_isOnPopup = false;
			GameGlobal.Instance().SetActiveUICameraInput(false);


			// 팝업창이 나오는 백 그라운드
			BoxCollider boxCollider = _goSelectBoxBackground.GetComponent<BoxCollider>();
			GameObject.Destroy(boxCollider);

			yield return util.WaitAnimation(_selectBoxAnimation, "lobby_minigame_character_popup_slide_out");

			GameGlobal.Instance().SetActiveUICameraInput(true);
		}
		#endregion

		/// <summary>
		/// 체크가 끝나면 묶는다.
		/// </summary>
		private void MakeSelect()
		{
			// Reads all three slots' seq in slot order, so the start handler must have confirmed
			// that each slot is filled.
			_popup._selectedSeq.Clear();
			for (int augmenti = 0; augmenti < (int)TABS.COUNT; ++augmenti)
			{
				_popup._selectedSeq.Add(_selectedCharacter[augmenti]._character.seq);
			}
		}

		private void OnButton_btn_start(GameObject go)
		{
			// A play count of zero blocks the start.
			if(!_isStartable)
			{
				PopupManager.ShowToastID("minigame_NoShoes");
				return;
			}
			

			long Cur_Time = TimeManager.GetCurrntUTCTime();
			int count = 0;
			

			for (int i = 0; i < (int)TABS.COUNT; i++)
			{
				// A slot counts only if it holds a character whose minigame cooldown has passed,
				// and all three must count.
				if (_selectedCharacter[i]._character != null && Cur_Time > _selectedCharacter[i]._character.userItemCharacter.minigame_limittime)
					count++;
			}
		
			

			if (count != 3)
			{
				PopupManager.ShowToastID("minigame_NoCharacterSelect");
				return;
			}
			

			MakeSelect();
			_popup.SetTab(TABS.LOAD);
		}

		/// <summary>
		/// Leaves the minigame through DirectMoveManager to the skill-card enchant screen.
		/// </summary>
		private void OnButton_btn_inven(GameObject go)
		{
			DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.GUIDE_SHORT_CUT, UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_ENCHANT);
		}

		/// <summary>
		/// Fills empty slots from the grid in its sort order. It skips placeholders, characters on
		/// cooldown and types already in a slot. When too few are available it warns, but still
		/// fills what it can.
		/// </summary>
		private void OnButton_btn_all_select(GameObject go)
		{
			// 필요한 선택 갯수
			int nowselectCount = 0;
			for (int augmenti = 0; augmenti < (int)TABS.COUNT; ++augmenti)
			{
				if (null == _selectedCharacter[augmenti]._character)
				{
					nowselectCount++;
				}
			}


			int availCount = 0;
			foreach (SelectList iter in _itemList)
			{
				if (iter._character.seq <= 0)
				{
					continue;
				}

				if (TimeManager.GetCurrntUTCTime() > iter._character.userItemCharacter.minigame_limittime && iter._isSelected == false)
				{
					availCount++;
				}
			}

			
			// 부족 체크
			if(availCount < nowselectCount)
			{
				PopupManager.ShowToastID("minigame_AutoSelectAlert");
			}
			

			for (int augmenti = 0; augmenti < (int)TABS.COUNT; ++augmenti)
			{
				if (null == _selectedCharacter[augmenti]._character)
				{
					foreach (SelectList iter in _itemList)
					{
						if (iter._character.seq <= 0)
						{
							continue;
						}

						if (TimeManager.GetCurrntUTCTime() > iter._character.userItemCharacter.minigame_limittime)
						{
							bool doBreak = false;
							// 중복 찾기
							for (int augmentj = 0; augmentj < (int)TABS.COUNT; ++augmentj)
							{
								if (null != _selectedCharacter[augmentj]._character)
								{
									if (_selectedCharacter[augmentj]._character.iteminfo_char_ID == iter._character.iteminfo_char_ID)
									{
										doBreak = true;
										break;
									}
								}
							}

							if (true == doBreak)
							{
								continue;
							}

							// Targets the empty slot, fills it, and runs the row's Select to mark
							// the row and refresh the UI.
							_currentSelect = _selectedCharacter[augmenti];
							_currentSelect.SetData(iter._character);
							iter.Select(null);
							break;
						}
					}
				}

			}

			// 없는 애들은 비우기.
			for (int augmenti = 0; augmenti < (int)TABS.COUNT; ++augmenti)
			{
				// Slots still empty are reset explicitly, so their widgets show the empty state.
				if (null == _selectedCharacter[augmenti]._character)
				{
					_currentSelect = _selectedCharacter[augmenti];
					_currentSelect.SetData(null);
				}
			}

			UpdateIcon();

		}

		private void OnButton_btn_sort_togle(GameObject go)
		{
			// Flipping the toggle rebuilds the list and scrolls the grid back to its start.
			SortTogle = !SortTogle;
			MakeGrid(SortTogle);
			_gridReuse.ResetPosition(-1);
		}

		private void OnButton_btn_background(GameObject go)
		{
			_popup.StartCoroutine(HideSelectPopup());
		}

		private void OnButton_btn_score_reward(GameObject go)
		{
			PopupManager.ShowPopupEx(new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.MINIGAME_SCORE_REWARD
				});
		}
		
		/// <summary>
		/// Sorts by star, highest first, then by item id, lowest first. For example, a 5-star with
		/// id 10 comes before a 4-star with id 3, and two 4-stars come in id order.
		/// </summary>
		private static System.Comparison<Character> bmg = (Character first, Character next) => {
			if( first._star != next._star )
			{
				return next._star - first._star;
			}

			return first.iteminfo_char_ID - next.iteminfo_char_ID;
		};

		/// <summary>
		/// Builds one row per character type. Owned copies are narrowed to the highest-star copy
		/// that has an entry in the grade table.
		/// </summary>
		private void MakeGrid( bool showAll = false )
		{
			Dictionary<int, Character> dic = new Dictionary<int, Character>();

			if ( false == showAll )
			{
				// 캐릭터 중 가장 높은 성을 대표 캐릭터로 보이게 한다.
				// 캐릭터 종류별 대표 캐릭터
				Dictionary<int, Character> tempDic = new Dictionary<int, Character>();
				foreach( var iter in GameGlobal.Instance().Inventory._characterList )
				{
					Character character = iter.Value;

					if(false == DataManager.instance._minigameGradeToHPList.ContainsKey(character._star - 2))
					{
						continue;
					}

					if ( tempDic.ContainsKey( character.iteminfo_char_ID ) )
					{
						if ( tempDic[ character.iteminfo_char_ID ]._star - 2 < character._star - 2 )
						{
							tempDic[ character.iteminfo_char_ID ] = character;
						}
					}
					else
					{
						tempDic.Add( character.iteminfo_char_ID, character );
					}
				}
				// 그중 장착 가능한 것만 도출
				foreach( var iter in DataManager.instance._itemCharacterMap )
				{
					// Without showAll the list covers every equippable type in the item table.
					// Unowned types get a placeholder with seq -1 and grade -1, which SetData and
					// Select treat as not owned.
					if ( iter.Value.equip_flag != (int)Define.Character.EQUIP_FLAG.ON )
						continue;
					
					// 보유
					USER_ITEM_CHARACTER userItemCharacter = null;
					foreach( var char_iter in tempDic )
					{
						if ( char_iter.Value.iteminfo_char_ID == iter.Key )
						{
							userItemCharacter = char_iter.Value.userItemCharacter;
							break;
						}
					}
					// 보유 아이템이 없는 경우
					if ( userItemCharacter == null )
					{
						userItemCharacter = new USER_ITEM_CHARACTER();

						userItemCharacter.seq = -1;
						userItemCharacter.iteminfo_char_ID = iter.Key;
						userItemCharacter.grade = -1;
						userItemCharacter.exp = 0;
						userItemCharacter.limittime = 0;
					}


					dic.Add( iter.Key, Character.Create( userItemCharacter, false ) );
				}
			}
			else
			{
				foreach (var iter in GameGlobal.Instance().Inventory._characterList)
				{
					Character character = iter.Value;


					if(false == DataManager.instance._minigameGradeToHPList.ContainsKey(character._star - 2))
					{
						continue;
					}


					// With showAll only owned, equippable characters appear.
					if (character.charaterInfo.equip_flag != (int)Define.Character.EQUIP_FLAG.ON)
						continue;

					if (dic.ContainsKey(character.iteminfo_char_ID))
					{
						if (dic[character.iteminfo_char_ID]._star - 2 < character._star - 2)
						{
							dic[character.iteminfo_char_ID] = character;
						}
					}
					else
					{
						dic.Add(character.iteminfo_char_ID, character);
					}
				}
			}

			List< Character > sortedCharacters = new List< Character >();
			sortedCharacters.Clear();

			foreach( var iter in dic )
			{
				sortedCharacters.Add( iter.Value );
			}

			sortedCharacters.Sort( bmg );


			// 다시 만든다.
			_itemList.Clear();

			foreach( Character character in sortedCharacters )
			{
				_itemList.Add( new SelectList(this, character) );
			}


			// The grid shows as many cells as rows and fills them through OnGridItemActive.
			_gridReuse.Refresh( _itemList.Count );
		}

		/// <summary>
		/// Static display of one reward entry: its sprite and name from the display reward table.
		/// </summary>
		public class RewardItem
		{
			private GameObject gameObject;
			private MinigameDisplayReward _minigameDisplayReward;

			private UITexture _texSprite;
			private UILabel _lblName;

			public RewardItem(GameObject gameObject, MinigameDisplayReward minigameDisplayReward)
			{
				this.gameObject = gameObject;
				_minigameDisplayReward = minigameDisplayReward;
			}

			public void Initialize()
			{
				_texSprite = util.GetComponent<UITexture>(gameObject, "PI_ITEM/MINIGAME_ITEM(Clone)/main/size/inmoney_01", false);
				_lblName = util.GetComponent<UILabel>(gameObject, "text_complete_name", false);

				if (false == string.IsNullOrEmpty(_minigameDisplayReward.sprite))
				{
					UtilForNGUI.SetTexture2(_texSprite, "Sprite" + _minigameDisplayReward.sprite);
				}

				_lblName.text = StringManager.Instance().GetString(_minigameDisplayReward.name);
			}
		}

		/// <summary>
		/// 보상 목록 생성
		/// </summary>
		private void MakeRewardGrid()
		{
			// Built once, since the display reward table is not re-read on later entries.
			if (!_isInitialize)
			{
				GameObject prefab = ResourceManager.Load("Prefab/minigame/ITEM_MINIGAME_NAME_LIST") as GameObject;
				NGUITools.SetLayer(prefab, _rewardGrid.gameObject.layer);

				foreach(var desplay in DataManager.instance._minigameDisplayReward)
				{
					RewardItem item = new RewardItem(ResourceManager.Instantiate(prefab, _rewardGrid.transform), desplay);
					item.Initialize();
				}

				_rewardGrid.Reposition();
			}
		}

		public void CheckPlayCount()
		{
			long Cur_Time = TimeManager.GetCurrntUTCTime();
			// chargePlayTime is when plays are fully recharged. Each missing play takes
			// chargePlayCountTime.
			long future_Time = GameGlobal.Instance().miniGameInfo.chargePlayTime;
			long remainTime = future_Time - Cur_Time;
			int count = 0;
			if (remainTime <= 0)
			{
				// 기본 플레이 카운트만 있음
				count = DataManager.instance._minigameSetting.maxPlayCount;
				if (_goRemainTime.activeSelf)
					_goRemainTime.SetActive(false);
			}
			else
			{
				// Missing plays are the remaining time divided by the recharge time, rounded up.
				// With 5 plays, 600 per charge and 1300 remaining, that is 2 with remainder 100,
				// so 3 missing and 2 available. The label shows the remainder until the next
				// charge.
				long remainder = remainTime % DataManager.instance._minigameSetting.chargePlayCountTime;
				if (remainder > 0)
					count += 1;

				int realTime = (int)(remainTime / DataManager.instance._minigameSetting.chargePlayCountTime);
				count += realTime;
				count = DataManager.instance._minigameSetting.maxPlayCount - count;
				
				if (count <= 0)
					count = 0;

				if (_goRemainTime.activeSelf == false)
				{
					_goRemainTime.SetActive(true);
				}

				_lblRemainTime.text = string.Format("{0}", StringManager.Instance().TimeToStrHMS(remainder ));
			}

			_lblPlayCount.text = string.Format("{0}/{1}", count, DataManager.instance._minigameSetting.maxPlayCount);
			// Start is refused in OnButton_btn_start while this count is zero.
			_isStartable = 0 < count;
		}
	}

	#endregion

	#endregion

	#region Popup

	#region [POPUP] REWARD

	/// <summary>
	/// End-of-run popup driven by taps on a full-screen lock. It shows the score bonus when one
	/// applies, then either an empty box or a closed box that opens to list rewards, and the last
	/// tap leaves through ExitGame.
	/// </summary>
	private class GUIminigame_PopupReward : MonoBehaviour
	{
		private enum STATE
		{
			NONE,
			SCORE_REWARD,	// 스코어 보상화면		-- 박스 연출.
			EMPTY,          // 빈상자 연출.
			CLOSE,          // 닫힌 상자 연출
			OPEN,           // 열린상자 연출.
			OUT,            // 게임 끝으로 돌아감
		}

		/// <summary>
		/// NONE ignores taps until Show chooses the first state.
		/// </summary>
		private STATE _state = STATE.NONE;

		// Group indices of the desc_label ComponentGroup.
		private static class Index
		{
			/// <summary>
			/// Indices of the desc_label ComponentGroup entries used for the empty and closed box
			/// texts.
			/// </summary>
			public const int Empty = 0;
			public const int Close = 1;
		}

		private GameObject _goPivotBox;
		private GameObject _goBox;
		private const string ANI_OPEN = "lobby_minigame_box_open";
		

		// 보상
		private GameObject _goScoreReward;

		private GameTab _gameTab;
		private UIGrid _grid1;
		private UIGrid _grid2;
		private GameObject _goRewardItem;
		private ComponentGroup _cgDescReward;
		private GameObject _goNewRecord;
		private UILabel _lblScore;
		private GameObject _goLockBack;
		private GameObject _goCloud;

		bool _initialized = false;
		int _dayWeek;

		private void InitComponent()
		{
			_goPivotBox = util.Find(gameObject, "pivot_box", false);

			_goRewardItem = util.Find(gameObject, "MINIGAME_ITEM", false);
			_goRewardItem.SetActive(false);

			_grid1 = util.GetComponent<UIGrid>(gameObject, "reward/grid_reward_1", false);
			_grid2 = util.GetComponent<UIGrid>(gameObject, "reward/grid_reward_2", false);

			_cgDescReward = util.GetComponent<ComponentGroup>(gameObject, "desc_label", false);

			_goNewRecord = util.Find(gameObject, "score/new_score", false);
			_lblScore = util.GetComponent<UILabel>(gameObject, "score/score_num", false);

			_goLockBack = util.AddLockInput(gameObject);
			_goCloud = util.Find(gameObject, "frame", false);

			UIEventListener.Get(_goLockBack).onClick = OnClick_Back;

			PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "PI_MINIGAME_ALERT", false);
			prefabInstance.Initialize();
			_goScoreReward = prefabInstance.Instance;
		}

		private void CreateBox()
		{
			// The box prefab is chosen by the number of collected rewards, so the box list needs
			// more entries than rewards.
			string path = DataManager.instance._minigameRewardBoxList[_gameTab._popup.RewardList.Count].path;

			GameObject prefab = ResourceManager.Load(path) as GameObject;
			TransformEx.DestroyChildren(_goPivotBox.transform);
			_goBox = ResourceManager.Instantiate(prefab, _goPivotBox.transform);
		}

		// 빈 상자
		private IEnumerator CoEmptyDirection()
		{
			// Coming from the score bonus, its out animation is awaited first. Then the score and
			// new-record mark show, and after 2 s the empty-box text.
			if(null != DataManager.instance.GetMinigameFinalReward(_dayWeek, _gameTab._popup.Score))
			{
				yield return StartCoroutine(util.WaitAnimation(_goScoreReward.GetComponent<Animation>(), "anim_minigame_reward_item_bonus_out"));
			}


			GameGlobal.Instance().SetActiveUICameraInput(false);

			bool isNewRecord = GameGlobal.Instance().MinigameScore < _gameTab._popup.Score;
			_goNewRecord.SetActive(isNewRecord);

			_lblScore.text = _gameTab._popup.Score.ToString();

			_cgDescReward.gameObject.SetActive(false);
			yield return new WaitForSeconds(2f);

			_cgDescReward.gameObject.SetActive(true);
			_cgDescReward.SetActiveOnly(Index.Empty);

			GameGlobal.Instance().SetActiveUICameraInput(true);
		}

		// 상자 닫힘 연출
		private IEnumerator CoCloseDirection()
		{
			// Same lead-in as the empty box, but it ends with the closed-box text and the cloud
			// frame shown.
			if (null != DataManager.instance.GetMinigameFinalReward(_dayWeek, _gameTab._popup.Score))
			{
				yield return StartCoroutine(util.WaitAnimation(_goScoreReward.GetComponent<Animation>(), "anim_minigame_reward_item_bonus_out"));
			}

			GameGlobal.Instance().SetActiveUICameraInput(false);

			_cgDescReward.gameObject.SetActive(false);

			bool isNewRecord = GameGlobal.Instance().MinigameScore < _gameTab._popup.Score;
			_goNewRecord.SetActive(isNewRecord);

			_lblScore.text = _gameTab._popup.Score.ToString();

			yield return new WaitForSeconds(2f);
			_goCloud.SetActive(true);
			_cgDescReward.gameObject.SetActive(true);
			_cgDescReward.SetActiveOnly(Index.Close);

			GameGlobal.Instance().SetActiveUICameraInput(true);
		}


		// 상자 오픈 연출 및 결과 보여주기.
		private IEnumerator CoOpenDirection()
		{
			// After the open animation, rewards fill grid 1 up to maxPerLine and the rest go to
			// grid 2. With maxPerLine 5 and 7 rewards that gives 5 and 2, and the items appear 0.1
			// s apart.
			GameGlobal.Instance().SetActiveUICameraInput(false);
			Animation animation = _goBox.GetComponent<Animation>();
			_goCloud.SetActive(false);
			yield return StartCoroutine(util.WaitAnimation(animation, ANI_OPEN));

			int count = _gameTab._popup.RewardList.Count;
			_grid1.gameObject.SetActive(0 < count);
			_grid2.gameObject.SetActive(_grid1.maxPerLine < count);

			TransformEx.DestroyChildren(_grid1.transform);
			TransformEx.DestroyChildren(_grid2.transform);

			List<GameObject> _lstGoReward = new List<GameObject>();
			for (int augmenti = 0; augmenti < count; ++augmenti)
			{
				REWARD_ITEM_INFO reward = _gameTab._popup.RewardList[augmenti];

				Transform parentGrid = augmenti < _grid1.maxPerLine ? _grid1.transform : _grid2.transform;

				GameObject goReward = ResourceManager.Instantiate(_goRewardItem, parentGrid, parentGrid.gameObject.layer);
				util.GetComponent<Transform>(goReward, "main", false).gameObject.SetActive(false);
				goReward.SetActive(true);

				UITexture texMoney = util.GetComponent<UITexture>(goReward, "main/size/inmoney_01", false);

				string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)reward.reward_ItemType, reward.reward_iteminfoID);
				UtilForNGUI.SetTexture2(texMoney, textureName);

				_lstGoReward.Add(goReward);
			}

			_grid1.repositionNow = true;
			_grid2.repositionNow = true;

			for (int augmenti = 0; augmenti < _lstGoReward.Count; ++augmenti)
			{
				yield return new WaitForSeconds(0.1f);
				util.GetComponent<Transform>(_lstGoReward[augmenti], "main", false).gameObject.SetActive(true);
			}

			GameGlobal.Instance().SetActiveUICameraInput(true);
		}

		// 스코어보상
		private IEnumerator CoScoreReward()
		{
			// Clears any box, then shows the score bonus panel with the reward for this weekday
			// and score, and blocks input until its animation and a further second pass.
			GameGlobal.Instance().SetActiveUICameraInput(false);

			bool isNewRecord = GameGlobal.Instance().MinigameScore < _gameTab._popup.Score;
			_goNewRecord.SetActive(isNewRecord);

			_lblScore.text = _gameTab._popup.Score.ToString();

			_cgDescReward.gameObject.SetActive(false);

			TransformEx.DestroyChildren(_goPivotBox.transform);
			yield return new WaitForSeconds(0.5f);

			_goScoreReward.SetActive(true);


			SetScoreReward(DataManager.instance.GetMinigameFinalReward(_dayWeek, _gameTab._popup.Score));

			yield return StartCoroutine(util.WaitAnimation(_goScoreReward.GetComponent<Animation>(), "anim_minigame_reward_item_bonus"));

			yield return new WaitForSeconds(1f);
			GameGlobal.Instance().SetActiveUICameraInput(true);
		}

		/// <summary>
		/// Each state starts its animation coroutine. EMPTY and CLOSE first create the box, and OUT
		/// hides the popup and ends the game.
		/// </summary>
		private void SetState(STATE state)
		{
			_state = state;

			if (STATE.SCORE_REWARD == state)
			{
				StartCoroutine(CoScoreReward());
			}
			else if (STATE.EMPTY == state)
			{
				CreateBox();
				StartCoroutine(CoEmptyDirection());
			}
			else if (STATE.CLOSE == state)
			{
				CreateBox();
				StartCoroutine(CoCloseDirection());
			}
			else if (STATE.OPEN == state)
			{
				StartCoroutine(CoOpenDirection());
			}
			else if (STATE.OUT == state)
			{
				Hide();
				_gameTab.ExitGame();
			}
		}

		/// <summary>
		/// 캔슬 버튼
		/// </summary>
		private void OnClick_Back(GameObject go)
		{
			// Taps move the state on: score bonus to empty or closed box depending on rewards,
			// empty to out, closed to open, open to out.
			if(STATE.NONE == _state)
			{
				return;
			}

			if (STATE.SCORE_REWARD == _state)
			{
				if (0 == _gameTab._popup.RewardList.Count)
				{
					SetState(STATE.EMPTY);
				}
				else
				{
					SetState(STATE.CLOSE);
				}	
			}
			else if (STATE.EMPTY == _state)
			{
				SetState(STATE.OUT);
			}
			else if (STATE.CLOSE == _state)
			{
				SetState(STATE.OPEN);
			}
			else if (STATE.OPEN == _state)
			{
				SetState(STATE.OUT);
			}
		}

		/// <summary>
		/// Resets the popup and picks the first state. A final reward for this weekday and score
		/// goes first, otherwise no rewards means the empty box and any rewards mean the closed
		/// box.
		/// </summary>
		public void Show(GameTab gameTab)
		{
			gameObject.SetActive(true);

			if (!_initialized)
			{
				InitComponent();
				_initialized = true;
			}

			// The weekday is read once per show and reused by every lookup of the final reward.
			_dayWeek = (int)TimeManager.NowDayOfWeek();

			_goScoreReward.SetActive(false);
			_goCloud.SetActive(false);

			_state = STATE.NONE;

			_gameTab = gameTab;

			_goNewRecord.SetActive(false);
			_grid1.gameObject.SetActive(false);
			_grid2.gameObject.SetActive(false);

			
			if (null != DataManager.instance.GetMinigameFinalReward(_dayWeek, _gameTab._popup.Score))
			{
				SetState(STATE.SCORE_REWARD);
			}
			else if (0 == _gameTab._popup.RewardList.Count)
			{
				SetState(STATE.EMPTY);
			}
			else
			{
				SetState(STATE.CLOSE);
			}
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		private void SetScoreReward(MINIGAME_FINAL_REWARD_INFO info)
		{
			// Fills the bonus panel with the step threshold, the reward name and count, and the
			// reward item's texture.
			util.GetComponent<UILabel>(util.Find(_goScoreReward, "score", false)).text = string.Format(StringManager.Instance().GetString("Minigame_Out22"), info.limitFinalStep);
			util.GetComponent<UILabel>(util.Find(_goScoreReward, "name", false)).text = StringManager.Instance().GetItemCountString(info.rewardItem);
			UITexture texSprite = util.GetComponent<UITexture>(util.Find(_goScoreReward, "PI_ICON/MINIGAME_ITEM(Clone)/main/size/inmoney_01", false));
			string spriteName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)info.rewardItem.reward_ItemType, info.rewardItem.reward_iteminfoID);
			UtilForNGUI.SetTexture2(texSprite, spriteName);
		}
	}

	#endregion

	#endregion

	#region BaseClass

	/// <summary>
	/// Shared base for the tabs: the owning screen and the tab root, set on every Initialize.
	/// </summary>
	public class BaseTab
	{
		public GUIminigame _popup;
		public GameObject gameObject;

		public virtual void Initialize(GUIminigame popup, GameObject gameObject)
		{
			_popup = popup;
			this.gameObject = gameObject;
		}
	}
	#endregion

	#endregion

	#region Enum

	public enum DIRECTION
	{
		RIGHT = 1,
		LEFT = 2,
	}

	/// <summary>
	/// NONE is what GetEnviroment returns for negative heights.
	/// </summary>
	public enum ENVIROMENT
	{
		NONE = 0,
		DAY = 1,
		EVENING = 2,
		NIGHT = 3,
		DAWN = 4,
	}

	/// <summary>
	/// COUNT (3) also serves as the number of character slots and tries, and it sizes the per-slot
	/// arrays.
	/// </summary>
	public enum TABS
	{
		SELECT = 0,
		LOAD = 1,
		GAME = 2,
		COUNT = 3,
	}

	#endregion
}
