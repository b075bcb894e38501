/*
 * Shows three reward lists for the siege office given as the popup arg: win rewards, daily MVP
 * rewards and daily rewards. Each is filtered by reward_type out of the office's cached reward
 * info and fed to its own list item. Co_Refresh requests reward info when the cache is empty and
 * polls every frame until entries appear, then fills the three lists.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class POPUP_siege_popup_reward : POPUP_Base
{
    private class Comp
    {
        public ITEM_siege_popup_reward_list _itemRewardAll;
        public ITEM_siege_popup_reward_list _itemRewardDailyMVP;
        public ITEM_siege_popup_reward_list _itemRewardDaily;
    }

    Comp _c = new Comp();

    void InitComponent()
    {
        PrefabInstance itemRewardAll = util.GetComponent<PrefabInstance>(gameObject, "reward_1/rewards");
        // The PrefabInstance is initialized before Instance is read, so the list component is
        // attached to the spawned object.
        itemRewardAll.Initialize();
        _c._itemRewardAll = util.GetOrAddComponent<ITEM_siege_popup_reward_list>(itemRewardAll.Instance);

        PrefabInstance itemRewardDailyMVP = util.GetComponent<PrefabInstance>(gameObject, "reward_2/rewards");
        itemRewardDailyMVP.Initialize();
        _c._itemRewardDailyMVP = util.GetOrAddComponent<ITEM_siege_popup_reward_list>(itemRewardDailyMVP.Instance);

        PrefabInstance itemRewardDaily = util.GetComponent<PrefabInstance>(gameObject, "reward_3/rewards");
        itemRewardDaily.Initialize();
        _c._itemRewardDaily = util.GetOrAddComponent<ITEM_siege_popup_reward_list>(itemRewardDaily.Instance);

        _cbClickBackBoard = OnButton_btn_close;
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        common.def.siege.branch_office_name officeID = (common.def.siege.branch_office_name)_PopupInfo.arg;
        util.StartSingleCoroutine(this, Co_Refresh(officeID));
    }

    IEnumerator Co_Refresh(common.def.siege.branch_office_name officeID)
    {
        SiegeManager sm = SiegeManager.instance;
        SiegeManager.DATA officeData = sm._dicData.Get(officeID);
        // For an office with no cached data the coroutine ends and the lists stay unfilled.
        if (officeData == null)
            yield break;

        if (officeData._lstRewardInfo.Count == 0)
            sm.SendRewardInfo(null, officeID);

        // Waits one frame at a time and continues only after at least one reward entry is present.
        while (officeData._lstRewardInfo.Count == 0)
            yield return null;

        // Entries whose reward_type matches none of the three types appear in no list.
        var lstAll = officeData._lstRewardInfo
            .Where(x => x.reward_type == common.def.siege.siege_reward_type.reward_win).ToList();

        var lstDailyMVP = officeData._lstRewardInfo
            .Where(x => x.reward_type == common.def.siege.siege_reward_type.reward_win_mvp).ToList();

        var lstDaily = officeData._lstRewardInfo
            .Where(x => x.reward_type == common.def.siege.siege_reward_type.reward_dialy).ToList();

        _c._itemRewardAll.Initialize(lstAll);
        _c._itemRewardDailyMVP.Initialize(lstDailyMVP);
        _c._itemRewardDaily.Initialize(lstDaily);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
