/*
 * Shows the period (weekly) mission popup: the sub-missions of a chosen day tab in a reusable
 * grid, plus the main mission's reward, progress bar and remaining time. OnInitialized wires the
 * widgets, loads the whole period's sub-mission list and today's day number, refreshes, and then
 * asks the server for the main reward if every sub-mission is done. Refresh rebuilds the tabs, the
 * filtered and sorted list for _dayNum, and the reward panel. Tab clicks change _dayNum and
 * refresh again. When a GC_REWARD_USER_MISSION packet arrives, the popup refreshes and may request
 * the main reward. For a main-mission reward it also plays the final-reward sequence and opens the
 * reward popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class POPUP_common_popup_weekly_mission : POPUP_Base
{
    /// <summary>
    /// Widget references, filled once in InitComponent.
    /// </summary>
    private class Comp
    {
        public UIGridReuse _gridReuse;
        public UITexture _texBanner;
        public GameObject _goEmpty;
        public MojitoLocalize _mllEmpty;
        public GameObject _goPivotEffect;

        /// <summary>
        /// Keyed by 1-based tab number, which is compared with MissionInfo.week_day and _dayNum.
        /// </summary>
        public Dictionary<int, Tab> _dicTab = new Dictionary<int, Tab>();

        public GameObject _goRewardComplete;
        public ITEM_alltype_icon _iconReward;
        public MojitoLocalize _mllRewardDate;
        public MojitoLocalize _mllRewardDesc;
        public MojitoLocalize _mllRewardPercent;
        public UIProgressBar _sldPercent;
        public GameObject _goEffectAllReceive;
        public GameObject _goEffectFinalReward;
        public GameObject _goEffectProgressBar;
    }

    /// <summary>
    /// Each tab has three states. "on" marks the selected tab, "off" marks another opened day, and
    /// "off-02" marks a closed tab. Within a closed tab, its Label child means the day has missions
    /// and its Sprite child means it has none.
    /// </summary>
    private class Tab
    {
        public GameObject _go;
        public GameObject _goOn;
        public GameObject _goOff;
        public GameObject _goClosed;
        public GameObject _goClosedYet;
        public GameObject _goClosedForever;
        public GameObject _goNew;

        public void Initialize(GameObject go)
        {
            _go = go;
            _goOn = util.Find(go, "on");
            _goOff = util.Find(go, "off");
            _goClosed = util.Find(go, "off-02");
            _goClosedYet = util.Find(go, "off-02/Label");
            _goClosedForever = util.Find(go, "off-02/Sprite");
            _goNew = util.Find(go, "new");
        }
    }

    Comp _c = new Comp();

    /// <summary>
    /// _lstSelectedSubInfo is what the grid shows for _dayNum. _lstAllSubInfo covers the whole
    /// period and drives tab validity and the progress percentage.
    /// </summary>
    List<MissionInfo> _lstSelectedSubInfo = new List<MissionInfo>();
    List<MissionInfo> _lstAllSubInfo = new List<MissionInfo>();

    /// <summary>
    /// Selected day, 1-based; OnInitialized sets it to today's day number.
    /// </summary>
    int _dayNum = 1;

    void InitComponent()
    {
        _c._gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "list_box/ScrollView/Grid"));
        _c._gridReuse._Prefab = ResourceManager.Load("Prefab/COMMON_POPUP_MISSION_LIST") as GameObject;
        // The grid calls OnGridItemActive with an index into _lstSelectedSubInfo.
        _c._gridReuse.Initialize(OnGridItemActive, true);
        _c._texBanner = util.GetComponent<UITexture>(gameObject, "banner");
        _c._goEmpty = util.Find(gameObject, "list_box/empty");
        _c._mllEmpty = util.GetComponent<MojitoLocalize>(gameObject, "list_box/empty/lbl");
        _c._goPivotEffect = util.Find(gameObject, "list_box/pivotEff");

        GameObject goTab = util.Find(gameObject, "tab");
        // Tab number = child index + 1, so the child order under "tab" decides which day each tab
        // stands for.
        for (int i = 0; i < goTab.transform.childCount; ++i)
        {
            GameObject go = goTab.transform.GetChild(i).gameObject;
            Tab t = new Tab();
            t.Initialize(go);
            int tabNum = i + 1;
            _c._dicTab.Add(tabNum, t);
            // The tab number is stored as the listener parameter and read back in
            // OnButton_btn_tab.
            UIEventListener.Get(go).parameter = tabNum;
            UIEventListener.Get(go).onClick = OnButton_btn_tab;
        }

        _c._goRewardComplete = util.Find(gameObject, "reward/complete");
        _c._iconReward = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "reward/item/PI_ICON").Instance);
        _c._mllRewardDate = util.GetComponent<MojitoLocalize>(gameObject, "reward/lbl_date");
        _c._mllRewardDesc = util.GetComponent<MojitoLocalize>(gameObject, "reward/lbl_desc");
        _c._mllRewardPercent = util.GetComponent<MojitoLocalize>(gameObject, "reward/graph/label");
        _c._sldPercent = util.GetComponent<UIProgressBar>(gameObject, "reward/graph");
        _c._goEffectAllReceive = util.Find(gameObject, "reward/item/Sprite/eff_reward_get");
        _c._goEffectFinalReward = util.Find(gameObject, "reward/item/Sprite/eff_reward_icon");
        _c._goEffectProgressBar = util.Find(gameObject, "reward/graph/eff_reward_graph");

        UIEventListener.Get(util.Find(gameObject, "reward/item/PI_ICON")).onClick = OnButton_btn_icon;

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        // The back button and the back-board click both route to the same close handler.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // The all-receive effect starts hidden; Co_DirectionFinalReward waits on it later.
        _c._goEffectAllReceive.SetActive(false);

        // Both values must be loaded before Refresh, because RefreshTab, RefreshReward and
        // MakeList read them.
        _lstAllSubInfo = GameGlobal.Instance()._missionManager.GetPeriodMissionList();
        _dayNum = GameGlobal.Instance()._missionManager.GetTodaysDayNumOfPeriod();

        Refresh();

        // 만약 모든 서브 미션을 완료했다면 메인 미션 보상을 받지 않았어도 보상을 주게끔 보내준다.
        SendReceiveMainRewardIfPossible();
    }

    public override void OnReceiveGCPacket(Packet_GC.PACKET_GC type, object packetObj)
    {
        switch (type)
        {
            case Packet_GC.PACKET_GC.GC_REWARD_USER_MISSION:
                {
                    P_GC_REWARD_USER_MISSION p = packetObj as P_GC_REWARD_USER_MISSION;
                    // Every mission reward triggers a refresh. Only an MT_PERIOD_MAIN reward
                    // starts the final-reward sequence below.
                    DirectionReceive(p);

                    MissionInfo periodMissionInfo = GameGlobal.Instance()._missionManager.GetPeriodMainMission();

                    if (p.userMissionInfo.mission_type == (int)Define.USER_MISSION_TYPE.MT_PERIOD_MAIN)
                    {
                        StartCoroutine(Co_DirectionFinalReward());
                    }
                }
                break;
        }
    }

    void OnGridItemActive(int index, GameObject go)
    {
        // The index stays within 0..Count-1 because Refresh hands the grid
        // _lstSelectedSubInfo.Count.
        var o = _lstSelectedSubInfo[index];
        ITEM_common_popup_mission_list item = util.GetOrAddComponent<ITEM_common_popup_mission_list>(go);
        item.Initialize(o, true);
    }

    void Refresh()
    {
        MISC_DISPLAY_IMAGE_INFO banner = WebDataManager.instance.GetDisplayImageInfo(WebDataManager.ImageType.PeriodMissionBanner);
        if (banner != null)
        {
            string bannerPath = TextureManager.instance.GetImageUrl(banner.bannerImage);
            UtilForNGUI.SetTextureFromURL(_c._texBanner, bannerPath);
        }

        // MakeList must run before the grid refresh below, since the grid's item count comes from
        // the list it builds.
        RefreshTab();

        MakeList();
        RefreshReward();

        _c._gridReuse.Refresh(_lstSelectedSubInfo.Count);
        _c._goEmpty.SetActive(_lstSelectedSubInfo.Count == 0);
        // The empty-list text is formatted with the selected day number.
        _c._mllEmpty.Set(_dayNum);
    }

    void RefreshReward()
    {
        MissionInfo info = GameGlobal.Instance()._missionManager.GetPeriodMainMission();
        if (info == null)
        {
            _c._goRewardComplete.SetActive(false);
            // With no main mission, the banner texture is cleared as well, even if Refresh just
            // set it from the web data.
            _c._texBanner.mainTexture = null;
            _c._mllRewardDate.label.text = string.Empty;
            _c._mllRewardDesc.label.text = string.Empty;
            _c._mllRewardPercent.label.text = string.Empty;
            _c._sldPercent.value = 0;
            return;
        }

        StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)info.reward.reward_ItemType, info.reward.reward_iteminfoID);
        string rewardDesc = StringManager.Instance().GetItemCountString(info.reward);
        _c._mllRewardDesc.Set(rewardDesc);

        int allCount = _lstAllSubInfo.Count;
        int completeCount = GetCompletedSubMissionCount();
        // The percentage is completed sub-missions over all sub-missions. For example, 3 of 7
        // gives 0.428 on the bar and 42 on the label, since the int cast truncates. An empty list
        // gives 0.
        float percent = allCount > 0 ? ((float)completeCount / (float)allCount) : 0f;
        int roundedPercent = (int)(percent * 100f);
        _c._sldPercent.value = percent;
        _c._mllRewardPercent.Set(roundedPercent);

        // A main mission with rval true shows the complete marker and hides both effects. The
        // progress-bar effect also needs some progress above zero.
        _c._goRewardComplete.SetActive(info.rval);
        _c._goEffectProgressBar.SetActive(!info.rval && percent > 0);
        _c._goEffectFinalReward.SetActive(!info.rval);

        _c._iconReward.Initialize(info.reward.reward_ItemType, info.reward.reward_iteminfoID);

        // The timer is stopped by name before it is restarted, so repeated refreshes keep a single
        // timer running. Stopping by name only works because the coroutine is started by name.
        StopCoroutine("Co_RemainTime");
        StartCoroutine("Co_RemainTime");
    }

    int GetCompletedSubMissionCount()
    {
        int completeCount = 0;

        // Sub-missions are counted as done by rval, not by the cval/complete test that SortMission
        // uses.
        for (int i = 0; i < _lstAllSubInfo.Count; ++i)
        {
            if (_lstAllSubInfo[i].rval == true)
                completeCount += 1;
        }

        return completeCount;
    }

    IEnumerator Co_RemainTime()
    {
        MissionInfo info = GameGlobal.Instance()._missionManager.GetPeriodMainMission();
        if (info == null)
            yield break;

        string strStartTime = TimeManager.ToCSharpTime(info.start_time).ToString("yyyy-MM-dd");
        string strEndTime = TimeManager.ToCSharpTime(info.end_time).ToString("yyyy-MM-dd");
        // Updates the date label every second until the popup's coroutines stop. remainTime is
        // end_time minus the current UTC time, in the same unit as both.
        while (true)
        {
            long remainTime = info.end_time - TimeManager.GetCurrntUTCTime();
            string strRemainTime = StringManager.Instance().TimeToStr(remainTime, true);
            _c._mllRewardDate.Set(strStartTime, strEndTime, strRemainTime);
            yield return new WaitForSeconds(1f);
        }
    }

    private void RefreshTab()
    {
        int todaysDayNumOfPeriod = GameGlobal.Instance()._missionManager.GetTodaysDayNumOfPeriod();

        foreach (var kv in _c._dicTab)
        {
            int tabNum = kv.Key;
            Tab tab = kv.Value;

            // A tab is valid if any sub-mission in the whole period has a week_day equal to its
            // number.
            bool isValid = _lstAllSubInfo.FindIndex(x => x.week_day == tabNum) != -1 ? true : false; // 미션 유효
            bool isToday = tabNum == _dayNum; // 오늘
            bool isPeriod = todaysDayNumOfPeriod >= tabNum; // 오픈됨
            int rewardPossibleCount = GameGlobal.Instance()._missionManager.GetRewardPossiblePeriodMissionCount(tabNum);

            tab._goOn.SetActive(isToday);
            tab._goOff.SetActive(!isToday && isPeriod && isValid);
            // Closed means neither on nor off. For example, with day 3 selected and reached, tab 5
            // is closed and shows Label if it has missions. Tab 2 with no missions is closed and
            // shows Sprite.
            tab._goClosed.SetActive(!tab._goOn.activeSelf && !tab._goOff.activeSelf);
            tab._goClosedYet.SetActive(isValid);
            tab._goClosedForever.SetActive(!isValid);
            // The "new" badge needs the day to be reached and at least one reward ready to collect
            // on it.
            tab._goNew.SetActive(isPeriod && rewardPossibleCount > 0);
        }
    }

    /// <summary>
    /// Refreshes everything, then re-checks the main reward, since this reward may have completed
    /// the last sub-mission.
    /// </summary>
    void DirectionReceive(P_GC_REWARD_USER_MISSION p)
    {
        Refresh();
        SendReceiveMainRewardIfPossible();
    }

    IEnumerator Co_DirectionFinalReward()
    {
        // 꼭 실행해 줘야함~. (카메라 연출 캔슬했을때).
        GameGlobal.Instance().SetActiveUICameraInput(false);

        _c._goRewardComplete.SetActive(false);

        // Waits for the all-receive effect to finish before showing the complete marker and
        // opening the reward popup.
        yield return StartCoroutine(util.DelayDeactiveByEffectAlive(_c._goEffectAllReceive, false));

        _c._goRewardComplete.SetActive(true);
        GameGlobal.Instance().SetActiveUICameraInput(true);

        MissionInfo periodMissionInfo = GameGlobal.Instance()._missionManager.GetPeriodMainMission();
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.MISSION_PERIOD_REWARD, arg = periodMissionInfo });
    }

    void SendReceiveMainRewardIfPossible()
    {
        // An empty sub-mission list passes this check (0 == 0), leaving the main-mission checks to
        // decide.
        if (GetCompletedSubMissionCount() != _lstAllSubInfo.Count)
            return;

        MissionInfo periodMissionInfo = GameGlobal.Instance()._missionManager.GetPeriodMainMission();
        if (periodMissionInfo == null)
            return;

        if (periodMissionInfo.rval == true)
            return;

        // The server's answer arrives as GC_REWARD_USER_MISSION and is handled in
        // OnReceiveGCPacket.
        NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(periodMissionInfo.key);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
    }

    void OnButton_btn_icon(GameObject go)
    {
        MissionInfo p = GameGlobal.Instance()._missionManager.GetPeriodMainMission();
        if (p == null)
            return;

        var reward = p.reward;
        util.OnPackage(reward);
    }

    void AddList(List<MissionInfo> lst)
    {
        long curTime = TimeManager.GetCurrntUTCTime();

        for (int i = 0; i < lst.Count; ++i)
        {
            var o = lst[i];
            // MissionManager decides validity; invalid missions never reach the grid.
            if (GameGlobal.Instance()._missionManager.IsValidMission(o) == false)
                continue;

            // 고래도감 미션처럼 그룹이 같은 정말 연달아진 미션인데.
            // 목록에 추가될 목록에 같은 그룹이 존재할 경우 리스트에 집어넣지 않고 통과.
            if ((o.mission_category == Define.MISSION_CATEGORY.MC_LINK || o.mission_category == Define.MISSION_CATEGORY.MC_SPECIAL_LINK)
               && _lstSelectedSubInfo.FindIndex(x => x.mission_group == o.mission_group) != -1)
                continue;

            // Within a link group, only the first mission in source order is kept, because sorting
            // happens after this filter.
            _lstSelectedSubInfo.Add(o);
        }
    }

    void MakeList()
    {
        _lstSelectedSubInfo.Clear();

        MissionManager mm = GameGlobal.Instance()._missionManager;

        AddList(mm.GetPeriodMissionList(_dayNum));
        // Sorting runs after filtering, so dropped link-group members never take part.
        _lstSelectedSubInfo.Sort(SortMission);
    }

    int SortMission(MissionInfo lhs, MissionInfo rhs)
    {
        // A null on either side compares as equal.
        if (lhs == null || rhs == null)
            return 0;

        int compare = 0;

        //완료가 뒤로.
        compare = util.BoolCompare(lhs, rhs, x => { return x.complete != null && x.cval == x.complete.value; });
        if (compare != 0) return compare;

        //우선순위 높은건 앞쪽으로.
        compare = lhs.display_order.CompareTo(rhs.display_order);
        // The result is negated so a higher display_order sorts first; for example, orders 5 and 2
        // give 5 first. Ties fall to the earlier end_time, then the lower key.
        if (compare != 0) return -compare;

        //오픈~종료시간.
        compare = lhs.end_time.CompareTo(rhs.end_time);
        if (compare != 0) return compare;

        //고유번호
        compare = lhs.key.CompareTo(rhs.key);
        if (compare != 0) return compare;

        return 0;
    }

    #region Effect

    public void PlayRewardEffect(Transform tr)
    {
        StartCoroutine(Co_PlayRewardEffect(tr));
    }

    IEnumerator Co_PlayRewardEffect(Transform tr)
    {
        GameObject goPrefab = ResourceManager.Load("Effect/Prefab/ui_effect/eff_mission_click") as GameObject;
        // The effect is parented under the pivot with its layer, then moved to tr's world
        // position. It is destroyed once its particles finish.
        GameObject go = ResourceManager.Instantiate(goPrefab, _c._goPivotEffect.transform, _c._goPivotEffect.layer);
        go.transform.position = tr.position;
        yield return StartCoroutine(util.WaitParticleEffectAlive(go));
        UnityEngine.Object.Destroy(go);
    }

    #endregion Effect

    void OnButton_btn_tab(GameObject go)
    {
        int tabNum = (int)UIEventListener.Get(go).parameter;

        // Clicks on closed tabs are ignored. The stored parameter is always a key in _dicTab,
        // because both come from the same loop.
        if (_c._dicTab[tabNum]._goClosed.activeSelf == true)
            return;

        _dayNum = tabNum;
        Refresh();
    }
}
