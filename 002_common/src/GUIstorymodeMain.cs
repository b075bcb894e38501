/*
 * Drives the main story screen: once the mission manager reports the full user mission list, it
 * picks the story to focus on, builds the story list, and fills a large detail view plus a
 * reusable scrolling grid of rows. The detail view is one of three StorySet views. At rest only
 * the current one shows; a row click animates the up and down views through each intermediate
 * story, then shows the target in the current view again. _lstInfo and _selectedIndex are shared
 * by every fill step, so MakeList must run before Refresh, and lock state is recomputed from the
 * mission list on each fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GUIstorymodeMain : UIRootEx
{
	/// <summary>
	/// Position in _lstInfo of the story shown in the current detail view and highlighted in the
	/// grid; every fill method indexes _lstInfo with it.
	/// </summary>
	private int _selectedIndex;
	/// <summary>
	/// Guards InitComponent so component lookups and button listeners are set up only on the first
	/// Initialize.
	/// </summary>
	private bool _initComponent;

	private List<MISSION_MAIN_STORY_INFO> _lstInfo = new List<MISSION_MAIN_STORY_INFO>();


	#region component
	/// <summary>
	/// Handles to the widgets of one story detail view, resolved by child path from a
	/// PrefabInstance.
	/// </summary>
	private class StorySet
	{
		public GameObject _go;
		public PrefabInstance _pi;

		public UITexture _texImg;		//image
		public UILabel _lblNumber;      //number
		public UILabel _lblTitle;       //title
		public UILabel _lblMapName;     //mapName
		public UILabel _uiLabelUnDesc;		//unlock desc
		public UILabel[] _lblQuest = new UILabel[3]; //quest desc[0][1][2]
		public GameObject _goRewardComplete;
		public UILabel _lblRewardCount;
		public ITEM_alltype_icon _itemReward;	//reward icon
	    public GameObject _goBtnStart;    //btn_start
        public GameObject _goBtnReplay;   //replay
		public GameObject _goLock;			//locked

        public GameObject[] _subPhaseBtn; //subphase btns

		public GameObject _goLevelLimit;
		public UILabel _lblLevelLimit;

		/// <summary>
		/// Initializes the prefab before reading Instance, and keeps the instance's parent as _go,
		/// which is the object shown and hidden to switch views.
		/// </summary>
		public void Init(PrefabInstance pi)
		{
			_pi = pi;
			pi.Initialize();
			_go = pi.Instance.transform.parent.gameObject;

			GameObject go = util.Find(pi.Instance, "story");
			
			_texImg			= util.GetComponent<UITexture>(go, "tex_stoy");
			_lblNumber		= util.GetComponent<UILabel>(go, "number/lb_number");  
			_lblTitle		= util.GetComponent<UILabel>(go, "lb_title");        
			// Binds the three quest labels at paths lb_mission_01 to lb_mission_03.
			for (int j = 0; j < 3; j++)
			{
				_lblQuest[j] = util.GetComponent<UILabel>(go, string.Format("mission/lb_mission_0{0}", j +1)); 
			}
			_uiLabelUnDesc	= util.GetComponent<UILabel>(go, "lock/lb_lock");
			_goRewardComplete = util.Find(go, "reward/complete");
			PrefabInstance pi_reward = util.GetComponent<PrefabInstance>(go, "reward/PI_item");
			// The reward slot is a nested prefab, so it is initialized before its Instance gets
			// the icon component.
			pi_reward.Initialize();
			_itemReward = util.GetOrAddComponent<ITEM_alltype_icon>(pi_reward.Instance);
			_lblRewardCount = util.GetComponent<UILabel>(go, "reward/lb_reward");
			_goBtnReplay	= util.Find(go, "btn_replay");
			_goBtnStart		= util.Find(go, "btn_start");
			_goLock			= util.Find(go, "lock");
		}
	}

	/// <summary>
	/// _storySetCur is the view shown at rest; _storySetUp and _storySetDown are shown only while a
	/// selection change animates between stories.
	/// </summary>
	private class Comp
	{
		public StorySet _storySetCur;
		public StorySet _storySetUp;
		public StorySet _storySetDown;

		public UIGridReuse _gridReuse;
		public MojitoLocalize _mllListCount;
	}
	#endregion
	#region private
	private Comp _c = new Comp();

	/// <summary>
	/// Both story indices stay -1 until SetData computes them from the user mission list.
	/// </summary>
	private long _curMainStoryIndex = -1;
	private long _lastMainStoryIndex = -1;
	#endregion

	#region method
	private void InitComponent()
	{

		_c._storySetCur = new StorySet();
		_c._storySetUp = new StorySet();
		_c._storySetDown = new StorySet();   
		
		_c._storySetCur.Init(util.GetComponent<PrefabInstance>(gameObject, "Anchor/story_contents/PI_CUR"));
		_c._storySetUp.Init(util.GetComponent<PrefabInstance>(gameObject, "Anchor/story_contents/PI_UP"));
		_c._storySetDown.Init(util.GetComponent<PrefabInstance>(gameObject, "Anchor/story_contents/PI_DOWN"));  

		_c._mllListCount = util.GetComponent<MojitoLocalize>(gameObject, "AnchorRight/story_list/lb_num");
		// The count label and the icon and box beside it are hidden here; Refresh still sets the
		// label's values.
		_c._mllListCount.gameObject.SetActive(false);

		{
			GameObject go = util.Find(gameObject, "AnchorRight/story_list/sprite_icon");
			if (go != null)
				go.SetActive(false);
		}
		{
			GameObject go = util.Find(gameObject, "AnchorRight/story_list/sprite_box");
			if (go != null)
				go.SetActive(false);
		}

		_c._gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "AnchorRight/story_list/ScrollView/grid");
		_c._gridReuse._Prefab = ResourceManager.Load("Prefab/STORY_LIST") as GameObject;
		// The grid instantiates STORY_LIST rows and calls OnGridItemActive_Main to fill each row
		// it activates.
		_c._gridReuse.Initialize(OnGridItemActive_Main);

		// Only the current view gets button listeners; the up and down views take part only in the
		// transition animation.
		UIEventListener.Get(_c._storySetCur._goBtnReplay).onClick = OnButton_btn_replay;
		UIEventListener.Get(_c._storySetCur._goBtnStart).onClick = OnButton_btn_start;
		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_back;
	}
	#endregion

	public override void Initialize()
	{
        base.Initialize();
        if (_initComponent == false)
        {
            InitComponent();
            _initComponent = true;
        }
        // Registered on every Initialize, unlike the one-time component setup above.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0f);

		// Only the current view is visible at rest; Co_DirectionSelect_Main swaps these states
		// while it runs.
		_c._storySetCur._go.SetActive(true);
		_c._storySetUp._go.SetActive(false);
		_c._storySetDown._go.SetActive(false);
		

		// Filling depends on the mission list arriving, so it runs in a coroutine that can wait
		// for it.
		StartCoroutine(SetData());
	}

	IEnumerator SetData()
	{
        // Shows the packet wait lock and polls each frame until the mission manager has the whole
        // user mission list.
        PopupManager.ShowWaitLockPacket();

        while (GameGlobal.Instance()._missionManager.HasAllUserMissionList == false)
            yield return null;

	    PopupManager.HideWaitLockPacket();

	    MissionManager missionManager = GameGlobal.Instance()._missionManager;
        List<USER_MISSION_INFO> userMissionInfoList = new List<USER_MISSION_INFO>();
	    missionManager.GetMissionList(Define.USER_MISSION_TYPE.MT_MAIN_STORY, ref userMissionInfoList);
        List<MISSION_MAIN_STORY_INFO> mainStoryInfoList = new List<MISSION_MAIN_STORY_INFO>();
        DataManager.instance.GetMissionMainStoryInfoList(ref mainStoryInfoList);

	    // Finds the lowest mission_seq that is complete (cval at least completeArg1) but not yet
	    // rewarded, skipping missions with no story info; long.MaxValue means none. For example,
	    // completed unrewarded seqs 4 then 2 give 4 and then 2, since the <= test keeps the
	    // smaller one.
	    _curMainStoryIndex = long.MaxValue;
	    int userMissionInfoCount = userMissionInfoList.Count;
        for (int i = 0; i < userMissionInfoCount; i++)
        {
            MISSION_MAIN_STORY_INFO mainStoryInfo = mainStoryInfoList.Find(x => x.index == userMissionInfoList[i].mission_seq);
            if (mainStoryInfo == null)
                continue;

	        if (userMissionInfoList[i].mission_seq <= _curMainStoryIndex)
	        {
	            if (userMissionInfoList[i].rval == false && userMissionInfoList[i].cval >= mainStoryInfo.completeArg1)
	            {
	                _curMainStoryIndex = userMissionInfoList[i].mission_seq;
                }
	        }
        }

	    // _lastMainStoryIndex is one past the highest completed story, and 1 when there are no
	    // user missions or none is completed: completed seqs 1, 2 and 3 give 4.
	    if(userMissionInfoCount <= 0)
	        _lastMainStoryIndex = 1;
	    else
	    {
            long lastMissionSeq = 0;
            for (int i = 0; i < userMissionInfoCount; i++)
            {
                MISSION_MAIN_STORY_INFO mainStoryInfo = mainStoryInfoList.Find(x => x.index == userMissionInfoList[i].mission_seq);
                if (mainStoryInfo == null)
                    continue;

                if (userMissionInfoList[i].cval >= mainStoryInfo.completeArg1)
                {
                    if (lastMissionSeq <= mainStoryInfo.index)
                    {
                        lastMissionSeq = mainStoryInfo.index;
                    }
                }
            }
            _lastMainStoryIndex = lastMissionSeq + 1;
        }

        // MakeList must run before the lookup below, which searches the rebuilt _lstInfo.
        MakeList();

        // Focuses the completed unrewarded story if one was found, otherwise the first entry.
        if (_curMainStoryIndex != long.MaxValue)
            _selectedIndex = _lstInfo.FindIndex(x => x.index == _curMainStoryIndex);
        else
            _selectedIndex = 0;

        Refresh();
	    // Centers the grid on the focused row without a scrolling animation.
	    _c._gridReuse.MoveToLineImmediately(_selectedIndex, UIGridReuse.LINE_PIVOT.CENTER);
    }

    void OnButton_btn_back(GameObject goBtn)
    {
        // Back always leads to the channel scene, with the previous scene record cleared first.
        GameGlobal.Instance().ClearPrevScene();
        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHANNEL, false);
    }

    void MakeList()
    {
        _lstInfo.Clear();
	    // The list contents come from DataManager using the _lastMainStoryIndex computed in
	    // SetData.
	    DataManager.instance.GetMissionMainStoryInfoList(_lastMainStoryIndex, ref _lstInfo);
    }

    public void Refresh()
    {
		SetStorySet(_c._storySetCur, _selectedIndex);

		int mainPhase = GameGlobal.Instance()._storymodeInfo._selectedMainPhase;
		int completedPhase = GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(mainPhase);
		// Counter text: a completed phase of -1 shows 0, otherwise phase + 1 (phase 2 shows 3),
		// paired with the number of listed stories.
		int nListCount = completedPhase == -1 ? 0 : completedPhase + 1;
		string strListCount = nListCount.ToString();
		_c._mllListCount.Set(new object[]
		{
			strListCount,
			_lstInfo.Count
		});

		var widget = _c._gridReuse._ScrollView;
		// Stops leftover scroll momentum and any spring motion so the scroll view does not keep
		// moving while the grid is rebuilt.
		widget.currentMomentum = Vector3.zero;
		var sp = widget.transform.GetComponent<SpringPanel>();
		if (sp != null)
			sp.enabled = false;

		UIPanel panel = _c._gridReuse._ScrollView.panel;
		if (panel != null)
			panel.Refresh();

		_c._gridReuse.Refresh(_lstInfo.Count);
    }

	void SetStorySet(StorySet storySet, int index)
	{
		// Returns early on an empty list; otherwise index must be a valid _lstInfo position.
		if (_lstInfo.Count <= 0)
			return;
		MISSION_MAIN_STORY_INFO info = _lstInfo[index];
		
		//image
		UtilForNGUI.SetTexture2(storySet._texImg, info.thumbnailImage);      
		// Shows the one-based position with at least two digits: index 0 shows 01, index 11 shows
		// 12.
		storySet._lblNumber.text = (index+1).ToString("##00");        
		storySet._lblTitle.text = StringManager.Instance().GetString(info.storyName);       
		
		//clear
		for (int i = 0; i < _c._storySetCur._lblQuest.Length; i++)
		{   
			// Clears all quest labels first, so only the first one, set below, carries text.
			storySet._lblQuest[i].text = string.Empty;
		}

		MissionPrimaryKey key = new MissionPrimaryKey(Define.USER_MISSION_TYPE.MT_MAIN_STORY, info.index);

		//storyDesc
		storySet._lblQuest[0].text = StringManager.Instance().GetString(info.storyDesc); 


		MissionManager missionManager = GameGlobal.Instance()._missionManager;
        List<USER_MISSION_INFO> userMissionInfoList = new List<USER_MISSION_INFO>();
	    missionManager.GetMissionList(Define.USER_MISSION_TYPE.MT_MAIN_STORY, ref userMissionInfoList);

		bool bReward = false;
		USER_MISSION_INFO userMissionInfo = userMissionInfoList.Find(x => x.mission_seq == info.index);
		// A story is unlocked once its reward was taken or cval reached completeArg1, and the
		// unlock text shows what remains: completeArg1 10 and cval 7 give 3. Without a user
		// mission the story stays locked with the full completeArg1 shown.
		if (userMissionInfo != null)
		{
			bReward = userMissionInfo.rval;
			storySet._uiLabelUnDesc.text = StringManager.Instance().GetSpecialString(info.unLockDesc, info.completeArg1 - userMissionInfo.cval);

			if (userMissionInfo.rval == true)
			{
				storySet._goLock.SetActive(false);
			}
			else
			{
				if (info.completeArg1 <= userMissionInfo.cval)
					storySet._goLock.SetActive(false);
				else
					storySet._goLock.SetActive(true);
			}
		}
		else
		{
			storySet._uiLabelUnDesc.text = StringManager.Instance().GetSpecialString(info.unLockDesc, info.completeArg1);
			storySet._goLock.SetActive(true);
		}

		// The complete mark follows the reward flag; the replay button is hidden for every story.
		storySet._goRewardComplete.SetActive(bReward == true);
		storySet._goBtnReplay.SetActive(false);
		

		storySet._lblRewardCount.text = StringManager.Instance().GetItemCountString(info.rewardInfo, false);
		storySet._itemReward.Initialize(info.rewardInfo);

	}

	
	IEnumerator Co_DirectionUnlock()
	{ 
		Refresh();

		_c._gridReuse.MoveToLineImmediately(_selectedIndex, UIGridReuse.LINE_PIVOT.CENTER);
		GameGlobal.Instance().SetActiveUICameraInput(false);
		yield return new WaitForSeconds(1.0f);

		++_selectedIndex;
		GameGlobal.Instance()._storymodeInfo._unlockDirectionStorymodeKey = new STORYMODE_KEY(-1, 0);
		Refresh();

		_c._gridReuse.MoveToLine(_selectedIndex, UIGridReuse.LINE_PIVOT.CENTER);
		_c._storySetCur._goRewardComplete.SetActive(false);
		_c._storySetCur._goBtnReplay.SetActive(false);
		_c._storySetCur._goLock.SetActive(true);

		Animation ani = util.GetComponent<Animation>(_c._storySetCur._pi.Instance);
		yield return StartCoroutine(util.WaitAnimation(ani, "story_set_unlock", null));

		Refresh();

		GameGlobal.Instance().SetActiveUICameraInput(true);
	}

	IEnumerator Co_DirectionSelect_Main(int from, int to)
	{
		// Nothing animates when the target equals the current story.
		if (from == to)
			yield break;

		Animation ani = util.GetComponent<Animation>(gameObject, "Anchor/story_contents");
		// Moving to a lower index plays the down animations with the down view as the source; a
		// higher index plays the up set.
		bool isDown = from > to;

		string aniIn = isDown ? "story_contens_down_in" : "story_contens_up_in";
		string aniLoop = isDown ? "story_contens_down" : "story_contens_up";
		string aniOut = isDown ? "story_contens_down_out" : "story_contens_up_out";

        // UI input is off for the whole transition and only turned back on after the out
        // animation.
        GameGlobal.Instance().SetActiveUICameraInput(false);

		//set
		_c._storySetCur._go.SetActive(false);
		_c._storySetUp._go.SetActive(true);
		_c._storySetDown._go.SetActive(true);
		
		StorySet fromStorySet = isDown ? _c._storySetDown : _c._storySetUp;
		StorySet toStorySet = isDown ? _c._storySetUp : _c._storySetDown;
		fromStorySet._go.GetComponent<UIPanel>().Refresh();
		toStorySet._go.GetComponent<UIPanel>().Refresh();

		int step = 1;
		int fromIndex = from;
		// Jumps of more than one story play the loop at 2.2 times speed, since it repeats once per
		// story passed.
		if(Mathf.Abs(to - from) > 1)
		{
			ani[aniLoop].speed = 2.2f;
		}
		else
		{
			ani[aniLoop].speed = 1.0f;
		}
		// Walks one story per pass: going from 2 to 5 fills the pairs 2-3, then 3-4, then 4-5. The
		// intro plays only on the first pass, the loop on each, and the walk stops when the
		// destination is reached.
		while (true)
		{
			int toIndex = isDown ? (fromIndex - 1) : (fromIndex + 1);

            SetStorySet(fromStorySet, fromIndex);
			SetStorySet(toStorySet, toIndex);
            
			if (step == 1)
				yield return StartCoroutine(util.WaitAnimation(ani, aniIn));

			yield return StartCoroutine(util.WaitAnimation(ani, aniLoop));

			if (toIndex == to)
				break;

			fromIndex = toIndex;
			++step;
		}

		yield return StartCoroutine(util.WaitAnimation(ani, aniOut));

        GameGlobal.Instance().SetActiveUICameraInput(true);

		//set
		_c._storySetCur._go.SetActive(true);
		_c._storySetUp._go.SetActive(false);
		_c._storySetDown._go.SetActive(false);
		// Restores the resting layout with the destination story in the current view.
		SetStorySet(_c._storySetCur, to);
	}

	/// <summary>
	/// Grid callback for each activated row: uses the same lock rule as SetStorySet and highlights
	/// the row matching _selectedIndex.
	/// </summary>
	void OnGridItemActive_Main(int index, GameObject go)
	{
		MISSION_MAIN_STORY_INFO info = _lstInfo[index];

		MissionManager missionManager = GameGlobal.Instance()._missionManager;
        List<USER_MISSION_INFO> userMissionInfoList = new List<USER_MISSION_INFO>();
	    missionManager.GetMissionList(Define.USER_MISSION_TYPE.MT_MAIN_STORY, ref userMissionInfoList);

	    bool isLock = true;
		USER_MISSION_INFO userMissionInfo = userMissionInfoList.Find(x => x.mission_seq == info.index);
	    if (userMissionInfo != null)
	    {
			if(userMissionInfo.rval == true || userMissionInfo.cval >= info.completeArg1)
	        {
				isLock = false;
			}
		}
	   
	    ITEM_story_list item = util.GetOrAddComponent<ITEM_story_list>(go);
		item.Initialize(info, index, _selectedIndex == index, isLock);
		item._cbClick = OnClickItem_Main;
    }

	void OnClickItem_Main(int index)
	{
		// The old index is captured before _selectedIndex changes, so the animation knows its
		// start; Refresh then updates the grid highlight and the hidden current view at once.
		int fromIndex = _selectedIndex;

		_selectedIndex = index;
		StartCoroutine(Co_DirectionSelect_Main(fromIndex, index));

		Refresh();
    }

	void OnButton_btn_replay(GameObject go)
	{
		MISSION_MAIN_STORY_INFO info = _lstInfo[_selectedIndex];
    }

    void OnButton_btn_start(GameObject go)
    {
        // Acts only when the selected main phase is 1.
        if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase == 1)
        {
            MISSION_MAIN_STORY_INFO info = _lstInfo[_selectedIndex];
            MissionManager missionManager = GameGlobal.Instance()._missionManager;
            List<USER_MISSION_INFO> userMissionInfoList = new List<USER_MISSION_INFO>();
            missionManager.GetMissionList(Define.USER_MISSION_TYPE.MT_MAIN_STORY, ref userMissionInfoList);

            // Nothing happens without user mission data, for a story with no user mission, or for
            // one not yet complete. A complete story whose reward was not taken sends the reward
            // request, and the story popup opens for every complete story.
            if (userMissionInfoList.Count == 0)
            {
                return;
            }

            USER_MISSION_INFO userMissionInfo = userMissionInfoList.Find(x => x.mission_seq == info.index);
            if (userMissionInfo != null)
            {
                if (userMissionInfo.cval < info.completeArg1)
                {
                    return;
                }
                else
                {
                    if(userMissionInfo.rval == false)
                    {
                        MissionPrimaryKey missionKey = new MissionPrimaryKey((Define.USER_MISSION_TYPE)userMissionInfo.mission_type, userMissionInfo.mission_seq);
                        NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(missionKey);

                    }
                }
            }
            else
            {
                return;
            }

			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.MAIN_STORY_MODE,
				isLock = true,
				arg = info.storyResource
			});
        }
    }
}
