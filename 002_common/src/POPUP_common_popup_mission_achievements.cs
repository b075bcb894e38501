/*
 * Shows missions in four tabs: special, daily, event and link. It also lets a caller lock the tab
 * and close buttons for a short time. MakeListAll rebuilds every tab's list from the mission
 * manager. Each list keeps only missions whose rval is false and that are inside their time
 * period, and link missions are reduced to one per missionGroup. Picking a tab sets _curTabIndex
 * and calls Refresh. Refresh rebuilds the lists, resizes the reusable grid (which fills rows
 * through OnGridItemActive), and updates the reward markers, the daily countdown and the empty-tab
 * markers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_common_popup_mission_achievements : POPUP_Base
{
    /// <summary>
    /// This count must match the four TAB_INDEX values and the child nodes tab1 to tab4.
    /// </summary>
    private const int MAX_TAB_COUNT = 4;

    private enum TAB_INDEX
    {
        IDX_SPECIAL,
        IDX_DAILY,
        IDX_EVENT,
        IDX_LINK
    }

    private GameObject[] _goTabBtnOn = new GameObject[MAX_TAB_COUNT];
    private GameObject[] _goTabBtnOff = new GameObject[MAX_TAB_COUNT];

    private GameObject[] _goTabRewardAbleIcon = new GameObject[MAX_TAB_COUNT];
    private GameObject[] _goNoneMission = new GameObject[MAX_TAB_COUNT];

    private UILabel _lblTimeCount;

    private UIGridReuse _gridReuse;

    private List<MissionInfo>[] _listMisionInfo = new List<MissionInfo>[MAX_TAB_COUNT];

    /// <summary>
    /// The daily expiry is the end_time of the first daily mission after SortDaily, or 0 when the
    /// daily list is empty. With 0, the countdown is already at or below zero on its first tick.
    /// </summary>
    private long _expiredDailyMission
    {
        get
        {
            if (_listMisionInfo[(int)TAB_INDEX.IDX_DAILY].Count == 0)
            {
                return 0L;
            }
            return _listMisionInfo[(int)TAB_INDEX.IDX_DAILY][0].end_time;
        }
    }

    private TAB_INDEX _curTabIndex;

    private bool _isUILock = false;

    /// <summary>
    /// Holds a 2-second wait and is reused by WaitRewardReceviedEffect.
    /// </summary>
    private WaitForSeconds WaitForSeconds20f = new WaitForSeconds(2.0f);
    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // The lists must exist before MakeListAll, because it clears them in place.
        for (int i = 0; i < _listMisionInfo.Length; ++i)
        {
            _listMisionInfo[i] = new List<MissionInfo>();
        }
        MakeListAll();

        // Opens on the special tab, or on the daily tab when the special tab is empty.
        var initIndex = _listMisionInfo[(int)TAB_INDEX.IDX_SPECIAL].Count == 0 ? TAB_INDEX.IDX_DAILY : TAB_INDEX.IDX_SPECIAL;
        SetTabButton(initIndex);
    }

    private void InitComponent()
    {
        var goGrid = util.Find(gameObject, "Anchor/ScrollView/grid");
        _gridReuse = util.GetOrAddComponent<UIGridReuse>(goGrid);
        // The row prefab must be set before Initialize. OnGridItemActive becomes the grid's fill
        // callback.
        _gridReuse._Prefab = ResourceManager.Load("Prefab/COMMON_POPUP_MISSION_ACHIEVEMENTS_ITEM") as GameObject;
        _gridReuse.Initialize(OnGridItemActive, true);

        for (int i = 0; i < MAX_TAB_COUNT; ++i)
        {
            // The tab nodes are named from 1, so index i uses tab{i+1}.
            _goTabRewardAbleIcon[i] = util.Find(gameObject, string.Format("Anchor/tab/tab{0}/ico_reward", i + 1));
            _goNoneMission[i] = util.Find(gameObject, string.Format("Anchor/tab/tab{0}/on/None", i + 1));
            _goTabBtnOn[i] = util.Find(gameObject, string.Format("Anchor/tab/tab{0}/on", i + 1));
            _goTabBtnOff[i] = util.Find(gameObject, string.Format("Anchor/tab/tab{0}/off", i + 1));

            // All four off buttons share one handler, which tells them apart by their parent
            // node's name.
            UtilForNGUI.ButtonEventSet(this, string.Format("Anchor/tab/tab{0}/off", i + 1), OnButton_btn_off);
            _goTabBtnOn[i].SetActive(false);
            _goTabBtnOff[i].SetActive(true);
            if (i == 0)
            {
                _goTabBtnOn[0].SetActive(true);
                _goTabBtnOff[0].SetActive(false);
            }
        }

        // Clipping for the scroll view follows the popup camera named DEPTH1.
        var viewPort = util.GetComponent<UIViewport>(gameObject, "Anchor/ForClipping/Camera2", false);
        viewPort.sourceCamera = GUIManager.Instance.GetPopupCamera("DEPTH1");
        viewPort.enabled = true;

        // The countdown label sits under tab2's "on" node, so it shows only while the daily tab is
        // selected.
        _lblTimeCount = util.GetComponent<UILabel>(gameObject, "Anchor/tab/tab2/on/Timer/Label", false);
        _lblTimeCount.text = "Waiting Mission";

        UtilForNGUI.ButtonEventSet(this, "Anchor/btn_close", OnButton_btn_close);
        // The back button and back-board clicks both route to the close handler, so they obey the
        // UI lock too.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
    }

    private void OnGridItemActive(int index, GameObject go)
    {
        // The index is valid because Refresh resets the grid to the current tab's list count.
        var missionInfo = _listMisionInfo[((int)_curTabIndex)][index];
        var item = util.GetOrAddComponent<ITEM_mission>(go);
        item.Initialize(missionInfo);
    }

    /// <summary>
    /// Keeps a mission only when rval is false and start &lt;= now &lt; end_time. For example, with
    /// start 100 and end 200, times 100 to 199 pass and 200 does not. For link lists, only the
    /// first mission of each missionGroup is kept, in input order.
    /// </summary>
    private List<MissionInfo> MakeList(List<MissionInfo> lst, bool isLinkMission = false)
    {
        var listMissionInfo = new List<MissionInfo>();
        long curUTCTime = TimeManager.GetCurrntUTCTime();
        for (int i = 0; i < lst.Count; ++i)
        {
            var info = lst[i];
            if (info.rval != false)
            {
                continue;
            }
            bool bPeriod = (info.start <= curUTCTime) && (curUTCTime < info.end_time);
            if (bPeriod == false)
            {
                continue;
            }
            if (isLinkMission == true && (listMissionInfo.FindIndex((x) => { return x.missionGroup == info.missionGroup; }) != -1))
            {
                continue;
            }
            listMissionInfo.Add(info);
        }
        return listMissionInfo;
    }

    private void MakeListAll()
    {
        for (int i = 0; i < _listMisionInfo.Length; ++i)
        {
            // Clearing matters for the special tab: it is filled with AddRange, so it would pile
            // up duplicates on each Refresh. The other three tabs get new lists below.
            _listMisionInfo[i].Clear();
        }

        var manager = GameGlobal.Instance()._missionManager;
        var specialMegaphoneMissionList = MakeList(manager.GetMissionList(Define.MISSION_CATEGORY.MC_SPECIAL_MEGAPHONE));
        var specialLinkMissionList = MakeList(manager.GetMissionList(Define.MISSION_CATEGORY.MC_SPECIAL_LINK), true);
        var specialEventMissionList = MakeList(manager.GetMissionList(Define.MISSION_CATEGORY.MC_SPECIAL_EVENT));

        // The special link list is not sorted and keeps the order from the manager.
        specialMegaphoneMissionList.Sort(SortEvent);
        specialEventMissionList.Sort(SortEvent);

        _listMisionInfo[(int)TAB_INDEX.IDX_SPECIAL].AddRange(specialMegaphoneMissionList);
        _listMisionInfo[(int)TAB_INDEX.IDX_SPECIAL].AddRange(specialLinkMissionList);
        _listMisionInfo[(int)TAB_INDEX.IDX_SPECIAL].AddRange(specialEventMissionList);

        _listMisionInfo[(int)TAB_INDEX.IDX_DAILY] = MakeList(manager.GetMissionList(Define.MISSION_CATEGORY.MC_DAILY));
        _listMisionInfo[(int)TAB_INDEX.IDX_EVENT] = MakeList(manager.GetMissionList(Define.MISSION_CATEGORY.MC_EVENT));
        _listMisionInfo[(int)TAB_INDEX.IDX_LINK] = MakeList(manager.GetMissionList(Define.MISSION_CATEGORY.MC_LINK), true);

        _listMisionInfo[(int)TAB_INDEX.IDX_DAILY].Sort(SortDaily);
        _listMisionInfo[(int)TAB_INDEX.IDX_EVENT].Sort(SortEvent);
    }


    /// <summary>
    /// Also called from outside, for example after a reward is confirmed. It rebuilds every tab,
    /// not only the current one.
    /// </summary>
    public void Refresh()
    {
        MakeListAll();
        _gridReuse.ResetPosition(_listMisionInfo[((int)_curTabIndex)].Count);

        RefreshTabRewardAbleIcon();
        DoDailyEventTimeCount();
        SetActiveNoneMission();
    }

    /// <summary>
    /// Returns true when any unrewarded mission in the tab has cval at or above its complete.value.
    /// </summary>
    private bool HasRewardPossibleItem(TAB_INDEX tabIndex)
    {
        var listMission = _listMisionInfo[(int)tabIndex];
        for (int i = 0; i < listMission.Count; ++i)
        {
            MissionInfo info = listMission[i];
            if (info.rval != false)
            {
                continue;
            }
            if (info.cval >= info.complete.value)
            {
                return true;
            }
        }
        return false;
    }

    private void RefreshTabRewardAbleIcon()
    {
        for (int i = 0; i < MAX_TAB_COUNT; ++i)
        {
            bool isRewardAble = HasRewardPossibleItem((TAB_INDEX)i);
            _goTabRewardAbleIcon[i].SetActive(isRewardAble);
        }
    }

    /// <summary>
    /// Moves missions whose cval exactly equals complete.value ahead of the others and treats every
    /// other pair as equal. List.Sort is not stable, so the order among equal missions may change.
    /// </summary>
    private int SortDaily(MissionInfo lhs, MissionInfo rhs)
    {
        if (lhs == null)
        {
            return 0;
        }
        if (rhs == null)
        {
            return 0;
        }
        bool leftComplete = false;
        if (lhs.complete != null && lhs.cval == lhs.complete.value)
        {
            leftComplete = true;
        }
        bool rightComplete = false;
        if (rhs.complete != null && rhs.cval == rhs.complete.value)
        {
            rightComplete = true;
        }

        if (leftComplete == true && rightComplete == true)
        {
            return 0;
        }
        else if (leftComplete == true)
        {
            return -1;
        }
        else if (rightComplete == true)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Completed missions come first, with completion meaning cval equals complete.value. After
    /// that, the earlier end_time comes first. For example, two incomplete missions ending at 300
    /// and 500 sort as 300, then 500.
    /// </summary>
    private int SortEvent(MissionInfo lhs, MissionInfo rhs)
    {
        if (lhs == null)
        {
            return 0;
        }
        if (rhs == null)
        {
            return 0;
        }
        long leftExpired = lhs.end_time;
        long rightExpired = rhs.end_time;
        bool bLeftComplete = false;
        if (lhs.complete != null && lhs.cval == lhs.complete.value)
        {
            bLeftComplete = true;
        }
        bool bRightComplete = false;
        if (rhs.complete != null && rhs.cval == rhs.complete.value)
        {
            bRightComplete = true;
        }

        if (bLeftComplete == true && bRightComplete == false)
        {
            return -1;
        }
        else if (bLeftComplete == false && bRightComplete == true)
        {
            return 1;
        }

        if (leftExpired < rightExpired)
        {
            return -1;
        }
        else if (leftExpired > rightExpired)
        {
            return 1;
        }
        return 0;
    }

    private void DoDailyEventTimeCount()
    {
        // Restarting by name keeps a single countdown running across repeated Refresh calls.
        StopCoroutine("CoTimer_DailyEvent");
        StartCoroutine("CoTimer_DailyEvent");
    }

    /// <summary>
    /// Updates the label once a second. When the remaining time reaches zero or less, it asks the
    /// mission manager to refresh user missions and stops.
    /// </summary>
    private IEnumerator CoTimer_DailyEvent()
    {

        while (true)
        {
            long remainTime = _expiredDailyMission - TimeManager.GetCurrntUTCTime();
            _lblTimeCount.text = StringManager.Instance().TimeToStr(remainTime);
            if (remainTime <= 0L)
            {
                GameGlobal.Instance()._missionManager.RefreshUserMission();
                yield break;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    private void SetActiveNoneMission()
    {
        for (int i = 0; i < MAX_TAB_COUNT; ++i)
        {
            // A tab shows its "None" marker when it has no mission with rval false.
            var foundIndex = _listMisionInfo[i].FindIndex(x => x.rval == false);
            bool existMission = foundIndex != -1;
            _goNoneMission[i].SetActive(existMission == false);
        }
    }


    /// <summary>
    /// Ignored while the UI is locked. Otherwise it refreshes user missions before closing.
    /// </summary>
    public void OnButton_btn_close(GameObject go)
    {
        if (IsUILock == true)
        {
            return;
        }
        GameGlobal.Instance()._missionManager.RefreshUserMission();
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    public void OnButton_btn_off(GameObject go)
    {
        if (IsUILock == true)
        {
            return;
        }

        // Maps the clicked node's parent name to a tab. Any other name is ignored.
        switch (go.transform.parent.name)
        {
            case "tab1":
                SetTabButton(TAB_INDEX.IDX_SPECIAL);
                break;
            case "tab2":
                SetTabButton(TAB_INDEX.IDX_DAILY);
                break;
            case "tab3":
                SetTabButton(TAB_INDEX.IDX_EVENT);
                break;
            case "tab4":
                SetTabButton(TAB_INDEX.IDX_LINK);
                break;
        }
    }

    /// <summary>
    /// Swaps the on and off nodes for every tab, then calls Refresh, which rebuilds all lists and
    /// resizes the grid to the new tab.
    /// </summary>
    private void SetTabButton(TAB_INDEX tabIndex)
    {
        _curTabIndex = tabIndex;
        for (int i = 0; i < MAX_TAB_COUNT; ++i)
        {
            _goTabBtnOn[i].SetActive(i == (int)tabIndex);
            _goTabBtnOff[i].SetActive(i != (int)tabIndex);
        }
        Refresh();
    }

    public bool IsUILock
    {
        set
        {
            _isUILock = value;
        }
        get
        {
            return _isUILock;
        }
    }

    /// <summary>
    /// Locks the tab and close buttons for 2 seconds, then unlocks them.
    /// </summary>
    private IEnumerator WaitRewardReceviedEffect()
    {
        IsUILock = true;

        yield return WaitForSeconds20f;

        IsUILock = false;
    }

    /// <summary>
    /// Restarting means repeated calls extend the lock to 2 seconds after the latest call.
    /// </summary>
    public void StartCoroutineWaitRewardReceviedEffect()
    {
        StopCoroutine("WaitRewardReceviedEffect");
        StartCoroutine("WaitRewardReceviedEffect");
    }
}
