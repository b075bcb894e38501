/*
 * Guide mission popup. It pages through the guide mission list one mission at a time, with left
 * and right buttons, a progress gauge carrying extra-reward markers, and a talk bubble.
 * _progressingIndex marks the first mission whose rval is unset; missions after it are shown
 * locked, and only it can show the reward button. Refresh redraws everything from _curIndex,
 * _prevIndex and _progressingIndex, and is called after paging, after the reward animation and
 * after mission packets. Missions flagged as forced block closing and drive a tutorial flow of
 * bubble lines, an input lock overlay and a spotlight tutorial.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class POPUP_common_popup_guide_mission : POPUP_Base
{
    /// <summary>
    /// Index of the first mission with rval false, or the last index when every mission has rval
    /// set; see CalcProcessingIndex.
    /// </summary>
    private int _progressingIndex;
    private int _curIndex;
    /// <summary>
    /// Index shown before the last page change. Refresh compares it with _curIndex to choose the
    /// slide animation, then syncs it.
    /// </summary>
    private int _prevIndex;

    List<MissionInfo> _lstGuideMission;

    private class Comp
    {
        //missino
        public GameObject _goMain;
        public UILabel _lblTitle;
        public UILabel _lblDesc;
        public UILabel _lblReward;
        public ITEM_alltype_icon _itemReward;
        public GameObject _goComplete;
        public GameObject _goBtnGo;
        public GameObject _goBtnReward;
        public GameObject _goBtnRewardComplete;

        //locked
        public GameObject _goLock;
        public MojitoLocalize _mllTitleLock;
        public UILabel _lblRewardLock;
        public ITEM_alltype_icon _itemRewardLock;

        //controller
        public GameObject _goBtnLeft;
        public GameObject _goBtnRight;

        //progressbar
        public GameObject _pivotExtraReward;
        public UIProgressBar _prg;

        //bubble
        public UILabel _lblBubble;
        public Animation _aniBubble;

        public GUISpotLight _spotLight;
        public GameObject _forceLock;
    }

    private Comp _c = new Comp();
    /// <summary>
    /// Position in the current mission's dialogue lines. -1 means no line has been shown yet for
    /// this page, so the next ordinary bubble starts at the first line.
    /// </summary>
    private int _curBubbleIndex = -1;

    /// <summary>
    /// Extra-reward gauge markers keyed by mission sequence. They are created once in InitComponent
    /// and re-initialized on each Refresh.
    /// </summary>
    private Dictionary<long, ITEM_popup_guide_mission_extra_reward> _dicItemExtraReward = new Dictionary<long, ITEM_popup_guide_mission_extra_reward>();

    List<MISSION_GUIDE_EXTRA_REWARD> _lstMissionGuideExtraReward = new List<MISSION_GUIDE_EXTRA_REWARD>();

    void InitComponent()
    {
        _c._goMain = util.Find(gameObject, "mission");
        _c._lblTitle = util.GetComponent<UILabel>(_c._goMain, "mission_title");
        _c._lblDesc = util.GetComponent<UILabel>(_c._goMain, "mission_goal/lb_mission");
        _c._lblReward = util.GetComponent<UILabel>(_c._goMain, "mission_reward/lb_reward");
        var rewardPI = util.GetComponent<PrefabInstance>(_c._goMain, "mission_reward/reward/PI_ITEM");
        rewardPI.Initialize();
        _c._itemReward = util.GetOrAddComponent<ITEM_alltype_icon>(rewardPI.Instance);

        _c._goComplete = util.Find(_c._goMain, "complete");
        _c._goBtnGo = util.Find(_c._goMain, "btn_all/btn_start");
        _c._goBtnReward = util.Find(_c._goMain, "btn_all/btn_reward");
        _c._goBtnRewardComplete = util.Find(_c._goMain, "btn_all/btn_complete");

        _c._goLock = util.Find(gameObject, "mission_lock");
        _c._mllTitleLock = util.GetComponent<MojitoLocalize>(_c._goLock, "mission_title");
        _c._lblRewardLock = util.GetComponent<UILabel>(_c._goLock, "mission_reward/lb_reward");
        var rewardPILocked = util.GetComponent<PrefabInstance>(_c._goLock, "mission_reward/reward/PI_ITEM");
        rewardPILocked.Initialize();
        _c._itemRewardLock = util.GetOrAddComponent<ITEM_alltype_icon>(rewardPILocked.Instance);

        _c._goBtnLeft = util.Find(gameObject, "btn_left");
        _c._goBtnRight = util.Find(gameObject, "btn_right");

        _c._pivotExtraReward = util.Find(gameObject, "Scroll View/gauge/pivotReward");
        _c._prg = util.GetComponent<UIProgressBar>(gameObject, "Scroll View/gauge/gauge_bar");

        _c._lblBubble = util.GetComponent<UILabel>(gameObject, "tuotorial/aniPivot/lb_message");
        _c._aniBubble = util.GetComponent<Animation>(gameObject, "tuotorial/aniPivot");

        // Keeps only the extra-reward rows whose missionSeq appears in the guide list, so
        // _lstGuideMission must be loaded before InitComponent runs.
        _lstMissionGuideExtraReward = DataManager.instance._lstMissionGuideExtraReward
             .Where(x => _lstGuideMission.FindIndex(y => y.mission_seq == x.missionSeq) != -1).ToList();

        foreach (var x in _lstMissionGuideExtraReward)
        {
            var go = ResourceManager.Load("Prefab/ITEM_COMMON_POPUP_GUIDE_MISSION_EXTRA_REWARD") as GameObject;
            var itemGo = ResourceManager.Instantiate(go, _c._pivotExtraReward.transform, _c._pivotExtraReward.layer);
            var item = util.GetOrAddComponent<ITEM_popup_guide_mission_extra_reward>(itemGo);

            // Marker position is 1-based: the reward tied to the third mission in the list gets 3.
            var index = _lstGuideMission.FindIndex(y => y.mission_seq == x.missionSeq) + 1;

            item.Initialize(x.missionSeq, index);
            _dicItemExtraReward.Add(x.missionSeq, item);
        }

        UIEventListener.Get(_c._goBtnLeft).onClick = OnButton_btn_left;
        UIEventListener.Get(_c._goBtnRight).onClick = OnButton_btn_right;
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        UIEventListener.Get(_c._goBtnGo).onClick = OnButton_btn_go;
        UIEventListener.Get(_c._goBtnReward).onClick = OnButton_btn_reward;
        UIEventListener.Get(util.Find(gameObject, "tuotorial/aniPivot/bg_box")).onClick = OnButton_btn_bubble;

        _cbClickBackBoard = OnButton_btn_close;

        // The back key goes through BackButtonControl rather than straight to close, so forced
        // missions can intercept it.
        BackButtonController.instance.AddComponentEvent(this, "BackButtonControl");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        _lstGuideMission = GameGlobal.Instance()._missionManager.GetMissionList(Define.MISSION_CATEGORY.MC_GUIDE);

        // An empty list yields no extra-reward markers, so InitComponent still completes before
        // the count check below closes the popup.
        InitComponent();

        if (_lstGuideMission.Count == 0)
        {
            util.SetLastError((int)UIDefine.CLIENT_ERROR_CODE.CL_GUID_MISSION_COUNT_ZERO);
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
            PopupManager.ShowToast(StringManager.Instance().GetErrorString("network_error"));
            return;
        }

        // Starts on the mission in progress. Setting _prevIndex to match means the first Refresh
        // plays no slide animation.
        CalcProcessingIndex();
        _curIndex = _progressingIndex;
        _prevIndex = _curIndex;

        // Markers are positioned first because this moves the gauge value, which Refresh then
        // overwrites with the real progress.
        SetProgressBar();

        Refresh();

        GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_GUIDE_MISSION);
    }

    MissionInfo GetMission(int index)
    {
        // A negative index gives null, and an index past the end is clamped to the last mission;
        // for example, 7 in a 5-item list returns item 4.
        if (index < 0)
        {
            return null;
        }

        if (_lstGuideMission.Count <= index)
        {
            return _lstGuideMission[_lstGuideMission.Count - 1];
        }

        return _lstGuideMission[index];
    }

    void CalcProcessingIndex()
    {
        _progressingIndex = _lstGuideMission.Count - 1;

        // For example, rval values of [true, true, false, false] give 2, while four missions that
        // are all true leave 3.
        for (int i = 0; i < _lstGuideMission.Count; i++)
        {
            MissionInfo mi = _lstGuideMission[i];
            if (false == mi.rval)
            {
                _progressingIndex = i;
                break;
            }
        }
    }

    void Refresh()
    {
        bool complete = true;

        MissionInfo curMission = GetMission(_curIndex);
        // Missions beyond the one in progress are locked, and only the in-progress page can offer
        // the reward button.
        bool locked = (_curIndex > _progressingIndex);
        bool cur = (_curIndex == _progressingIndex);
        bool isCompleted = curMission.rval == complete;
        bool isAchieved = curMission.cval >= curMission.complete.value;

        //controller
        _c._goBtnLeft.SetActive(_curIndex != 0);
        _c._goBtnRight.SetActive(_curIndex != _lstGuideMission.Count - 1);

        //lock
        _c._goLock.SetActive(locked);
        _c._goMain.SetActive(!locked);

        //complete
        util.Find(_c._goComplete, "eff_complete").SetActive(false);
        _c._goComplete.SetActive(isCompleted);
        _c._goBtnRewardComplete.SetActive(isCompleted);
        // The reward button needs rval unset, cval at or above the goal value, and the page to be
        // the in-progress mission. The go button then shows whenever the mission is not completed
        // and the reward button is hidden.
        _c._goBtnReward.SetActive(!isCompleted && isAchieved && cur);
        _c._goBtnGo.SetActive(!isCompleted && !_c._goBtnReward.activeSelf);


        //progressbar
        MissionInfo mi = util.GetProgressingGuideMission();
        // When util.GetProgressingGuideMission returns null, the in-progress mission is counted
        // too. For example, 10 missions with _progressingIndex 9 give 10/10 = 1.0 instead of 9/10
        // = 0.9.
        int progressValue = mi == null ? _progressingIndex + 1 : _progressingIndex;

        _c._prg.value = (float)progressValue / _lstGuideMission.Count;
        // The thumb is hidden at zero progress.
        _c._prg.thumb.gameObject.SetActive(progressValue > 0);

        //desc
        if (locked)
        {
            // ##00 pads to at least two digits, so index 2 shows 03 and index 11 shows 12.
            _c._mllTitleLock.Set((_curIndex + 1).ToString("##00"));
            _c._lblRewardLock.text = StringManager.Instance().GetItemCountString(curMission.reward);

            _c._itemRewardLock.Initialize(curMission.reward);
        }
        else
        {
            // Falls back to the __T string when the mission has no title key.
            string title = string.IsNullOrEmpty(curMission.mission_title) ? StringManager.Instance().GetString("__T") : StringManager.Instance().GetString(curMission.mission_title);

            _c._lblTitle.text = string.Format("{0}. {1}", (_curIndex + 1).ToString("##00"), title);
            _c._lblDesc.text = MissionInfoHelper.Description(curMission);
            _c._lblReward.text = StringManager.Instance().GetItemCountString(curMission.reward);
            _c._itemReward.Initialize(curMission.reward);
        }

        //tutorial and talkbubble
        if (IsForcedMission() && _progressingIndex == _curIndex)
        {
            ProcessForceMission();
        }
        else
        {
            ShowBubble();
        }

        //progressbar ExtraReward
        foreach (var x in _dicItemExtraReward)
        {
            var index = _lstGuideMission.FindIndex(y => y.mission_seq == x.Key) + 1;
            x.Value.Initialize(x.Key, index);
        }

        //animation
        if (_prevIndex != _curIndex)
        {
            // Moving to a higher index slides right and a lower one slides left, using the
            // Animation of whichever panel, locked or main, is now visible.
            string animationName = _curIndex > _prevIndex ? "common_popup_guidemission_right" : "common_popup_guidemission_left";

            var ani = locked ? _c._goLock.GetComponent<Animation>() : _c._goMain.GetComponent<Animation>();
            ani.Stop();
            ani.Play(animationName);
            _prevIndex = _curIndex;
        }
    }

    void SetProgressBar()
    {
        int total = _lstGuideMission.Count;

        // For each marker, the gauge value is set to position/count and ForceUpdate moves the
        // thumb at once; the thumb's x is then copied to the marker. For example, a reward on
        // mission 3 of 10 sets 0.3, and the marker lands where the thumb sits at 30%.
        foreach (var x in _lstMissionGuideExtraReward)
        {
            var index = _lstGuideMission.FindIndex(y => y.mission_seq == x.missionSeq) + 1;

            var item = _dicItemExtraReward[x.missionSeq];
            item.Initialize(x.missionSeq, index);

            _c._prg.value = (float)index / _lstGuideMission.Count;
            _c._prg.ForceUpdate();

            var position_extraReward = item.gameObject.transform.localPosition;
            position_extraReward.x = _c._prg.thumb.transform.localPosition.x;

            item.transform.localPosition = position_extraReward;
        }

        // Refreshes the parent panel after the markers have moved.
        UIPanel parent = GetComponentInParent<UIPanel>();
        parent.Refresh();
    }

    string GetForcedBubbleString()
    {
        var mi = GetMission(_curIndex);
        List<GUIDE_MISSION_DIALOGUE_INFO> info;

        // Returns an empty string when the mission has no dialogue lines; otherwise it advances
        // _curBubbleIndex and returns that line.
        if (false == DataManager.instance._guideMissionBubbleMap.TryGetValue(mi.mission_seq, out info))
        {
            return string.Empty;
        }

        _curBubbleIndex++;

        return StringManager.Instance().GetString(info[_curBubbleIndex].strIndex);
    }

    string GetBubbleString()
    {
        // Locked pages always show the lock line.
        if (_curIndex > _progressingIndex)
        {
            return StringManager.Instance().GetString("gd_bubble_lock");
        }

        var mi = GetMission(_curIndex);
        // A common line is chosen up front, and used both when the mission has no dialogue and for
        // the random common pick below.
        int commonIndex = util.GetRandomNum(0, DataManager.instance._guideMissionCommonBubbleList.Count - 1);

        List<GUIDE_MISSION_DIALOGUE_INFO> info;
        if (false == DataManager.instance._guideMissionBubbleMap.TryGetValue(mi.mission_seq, out info))
        {
            return StringManager.Instance().GetString(DataManager.instance._guideMissionCommonBubbleList[commonIndex]);
        }

        // The first bubble after opening or a page change is always the mission's first line.
        if (_curBubbleIndex == -1)
        {
            _curBubbleIndex = 0;

            return StringManager.Instance().GetString(info[0].strIndex);
        }

        int rand = util.GetRandomNum(1, 10000);
        bool isCommonBubble = 2000 > rand;//20%
        if (isCommonBubble)
        {
            return StringManager.Instance().GetString(DataManager.instance._guideMissionCommonBubbleList[commonIndex]);
        }

        // With only one line, that line is repeated instead of picking at random.
        if (info.Count == 1)
        {
            return StringManager.Instance().GetString(info[0].strIndex);
        }

        // Picks a random line, passing the current index to GetRandomNum, and stores the pick in
        // _curBubbleIndex for the next call.
        _curBubbleIndex = util.GetRandomNum(0, info.Count - 1, _curBubbleIndex);

        return StringManager.Instance().GetString(info[_curBubbleIndex].strIndex);
    }

    void ShowBubble()
    {
        _c._lblBubble.text = GetBubbleString();
        _c._aniBubble.Stop();
        _c._aniBubble.Play();
    }

    void OnButton_btn_left(GameObject goBtn)
    {
        _prevIndex = _curIndex;
        // Resetting the bubble index makes the new page start with its first dialogue line. The
        // clamp keeps the index at 0 or above.
        _curBubbleIndex = -1;
        _curIndex--;
        _curIndex = Mathf.Max(0, _curIndex);

        Refresh();
    }

    void OnButton_btn_right(GameObject goBtn)
    {
        _prevIndex = _curIndex;
        _curBubbleIndex = -1;
        _curIndex++;
        // The clamp to the last mission means a right step from the end stays on the same page.
        _curIndex = Mathf.Min(_lstGuideMission.Count - 1, _curIndex);

        Refresh();
    }

    void OnButton_btn_go(GameObject go)
    {
        var mi = GetMission(_curIndex);

        // All popups are destroyed before the tutorial or direct move starts.
        GUIManager.Instance.DestroyAllPopup();

        // A tutorial key takes precedence over the short cut. When the current root UI is the
        // lobby, its widget menu is closed first.
        if (false == string.IsNullOrEmpty(mi.short_cut_tutorial))
        {
            GUIlobby lobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
            if (lobby != null)
            {
                lobby._c._guiWidgetMenu.CloseImmediate();
            }

            GameGlobal.Instance()._missionManager.ProcessTutorial(mi.short_cut_tutorial);
        }
        else
        {
            string title = StringManager.Instance().GetString(mi.mission_title);
            DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.GUIDE_SHORT_CUT, mi.short_cut, title);

        }

        // 일부 미션에서 숏컷으로 완료 처리 되지 않는 문제가 있어서 수정한다
        if (mi.guide_mission_use_skip != GUIDE_MISSION_USE_SKIP.NOT_USED)
        {
            NetworkProcess.Instance().Send_CG_NOTICE_USER_MISSION((Define.MISSION_LOG_TYPE)mi.mission_type, mi.mission_seq);
        }
    }

    void OnButton_btn_reward(GameObject go)
    {
        var mi = GetMission(_curIndex);

        var reward = mi.reward;

        // The reward request is sent only if the item can be received; the spotlight is hidden
        // either way.
        if (util.CanReceiveItem((Define.ITEM_TYPE)reward.reward_ItemType, reward.reward_iteminfo_value, true))
        {
            NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(mi.key);
        }

        HideSpotLight();
    }

    void OnButton_btn_bubble(GameObject go)
    {
        ShowBubble();
    }

    void BackButtonControl()
    {
        var mm = GameGlobal.Instance()._missionManager;
        // While a forced mission is the in-progress page, back never closes the popup. With the
        // spotlight active it calls ToggleTutorialQuit; otherwise it advances the forced bubble.
        if (IsForcedMission() && _progressingIndex == _curIndex)
        {
            if (_c._spotLight != null && _c._spotLight.gameObject.activeSelf)
            {
                mm.ToggleTutorialQuit();
            }
            else
            {
                ProcessForcedBubble();
            }
            
            // Registers this handler again, so later back presses keep coming here.
            BackButtonController.instance.SetComponentEvent(this, "BackButtonControl");
        }
        else
        {
            OnButton_btn_close(null);
        }
    }

    void OnButton_btn_close(GameObject go)
    {
        // While the viewed mission is forced, close requests from the button, backdrop or back key
        // return without closing.
        if (IsForcedMission())
        {
            return;
        }
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    IEnumerator PlayGuideAnimation()
    {
        // The complete mark is hidden, then after 0.5s shown and animated with a sound. After a
        // further second, progress is recomputed, the page redrawn and stepped right. UI camera
        // input, turned off in PlayRewardAnimation, is turned back on at the end.
        _c._goComplete.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        _c._goComplete.SetActive(true);
        _c._goComplete.GetComponent<Animation>().Play();

        SoundInfo soundInfo = new SoundInfo();
        soundInfo.soundName = "Sound/FX_Guide_complete";
        soundInfo.isBGM = false;
        SoundManager.instance.Play(soundInfo);

        yield return new WaitForSeconds(1f);

        CalcProcessingIndex();
        Refresh();
        // Refresh leaves _prevIndex equal to _curIndex, so the right step plays the slide
        // animation unless the page is already the last one.
        OnButton_btn_right(null);
        GameGlobal.Instance().SetActiveUICameraInput(true);
    }

    public void PlayRewardAnimation()
    {
        GameGlobal.Instance().SetActiveUICameraInput(false);
        StartCoroutine(PlayGuideAnimation());
    }

    public void PlayExtraRewardAnimation(long extraSeq)
    {
    }

    // MessageProcessor에서 패킷이 필요할때 호출된다
    public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
    {
        base.OnReceiveGCPacket(packetType, packetObj);

        switch (packetType)
        {
            // Mission inserts and updates can move the in-progress index, so it is recomputed
            // before redrawing.
            case Packet_GC.PACKET_GC.GC_INSERT_USER_MISSION:
            case Packet_GC.PACKET_GC.GC_UPDATE_USER_MISSION:
                CalcProcessingIndex();
                Refresh();
                break;
            case Packet_GC.PACKET_GC.GC_USER_MISSION_GUIDE_EXTRA_REWARD_REP:
                {
                    var pm = packetObj as P_GC_USER_MISSION_GUIDE_EXTRA_REWARD_REP;
                    // Requests the mail list and the extra-reward state. It then builds a reward
                    // from the table row whose missionSeq matches the packet and shows the confirm
                    // popup for it.
                    NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
					NetworkProcess.Instance().Send_CG_USER_MISSION_GUIDE_EXTRA_REWARD();
                    var erg = DataManager.instance._lstMissionGuideExtraReward.Find(x => x.missionSeq == pm.rewardInfo.mission_seq);
                    REWARD_ITEM_INFO ri = new REWARD_ITEM_INFO();
                    ri.reward_ItemType = erg.rewardItemType;
                    ri.reward_iteminfoID = erg.rewardItemID;
                    ri.reward_iteminfo_value = erg.rewardItemValue;

                    GameGlobal.Instance()._missionManager.ShowRewardConfirmPopup(ri, erg.missionSeq, true);
                }
                break;
            case Packet_GC.PACKET_GC.GC_USER_MISSION_GUIDE_EXTRA_REWARD:
                {
                    CalcProcessingIndex();
                    Refresh();
                }
                break;
        }
    }

    /// <summary>
    /// Missions with rval set are never forced. Completed ones use the reward forced type and
    /// others the mission forced type, with NONE meaning not forced.
    /// </summary>
    bool IsForcedMission()
    {
        var mi = GetMission(_curIndex);
        if (mi.rval)
        {
            return false;
        }

        if (mi.IsCompleted())
        {
            return GUIDE_MISSION_FORCED_TYPE.NONE != mi.guide_mission_reward_forced;
        }
        else
        {
            return GUIDE_MISSION_FORCED_TYPE.NONE != mi.guide_mission_forced;
        }
    }

    void ProcessForceMission()
    {
        if (false == IsForcedMission())
        {
            return;
        }

        MissionInfo mi = GetMission(_curIndex);

        // The overlay is shown unless the reward can already be received, and tapping its
        // background advances the forced bubble.
        _c._forceLock = util.Find(gameObject, "force_locks");
        bool locked = mi.CanReceive();
        _c._forceLock.SetActive(!locked);

        ProcessForcedBubble();

        UIEventListener.Get(util.Find(_c._forceLock, "bg")).onClick = delegate (GameObject x)
        {
            ProcessForcedBubble();
        };
    }

    void ProcessForcedBubble()
    {
        MissionInfo mi = GetMission(_curIndex);
        List<GUIDE_MISSION_DIALOGUE_INFO> info;

        if (false == DataManager.instance._guideMissionBubbleMap.TryGetValue(mi.mission_seq, out info))
        {
            return;
        }

        bool openSpotLight = _curBubbleIndex + 1 >= info.Count || mi.CanReceive();

        if (openSpotLight)
        {
            _c._forceLock.SetActive(false);
            ShowSpotLight();
        }

        _curBubbleIndex++;

        if (info.Count > _curBubbleIndex)
        {
            _c._lblBubble.text = StringManager.Instance().GetString(info[_curBubbleIndex].strIndex);
            _c._aniBubble.Stop();
            _c._aniBubble.Play();
        }
    }

    void ShowSpotLight()
    {
        MissionInfo mi = GetMission(_curIndex);

         // Chooses the reward or go tutorial by whether the reward can be received.
         if (mi.CanReceive())
         {
            GameGlobal.Instance()._missionManager.ProcessTutorial("guide_guide_mission_popup_reward");
         }
         else
         {
            GameGlobal.Instance()._missionManager.ProcessTutorial("guide_guide_mission_popup_go");
         }
    }

    void HideSpotLight()
    {
        if(_c._spotLight == null)
        {
            return;
        }

        _c._spotLight.Hide();
    }
}
