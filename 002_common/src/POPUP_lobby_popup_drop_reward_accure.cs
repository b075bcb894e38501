/*
 * Lists every accrue milestone in a recycling grid that reuses the same row prefab. Grid items are
 * filled on demand by OnGridItemActive, which wraps them in RewardUnit rows and marks those the
 * current total has reached. The view then opens centered on the last milestone reached.
 */
using System;
using UnityEngine;

public class POPUP_lobby_popup_drop_reward_accure : POPUP_Base
{
    UIGridReuse _gridReuse = null;

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();
    }

    void InitComponent()
    {
        GameObject gridObj = util.Find(gameObject, "ScrollList/ScrollView/Grid");
        _gridReuse = util.GetOrAddComponent<UIGridReuse>(gridObj);
        _gridReuse._Prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_BLACK_MARKET_LIST") as GameObject;
        _gridReuse.Initialize(OnGridItemActive);
        _gridReuse.ResetPosition(DataManager.instance._accrue_drop_reward.Count);

        int lastIndex = GetLastCompletedIndex();
        _gridReuse.MoveToLineImmediately(lastIndex, UIGridReuse.LINE_PIVOT.CENTER);

        UIEventListener.Get(util.Find(gameObject, "x_button")).onClick = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);
        _cbClickBackBoard = OnButton_btn_close;
    }

    void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    /// <summary>
    /// Returns the index of the last row whose limit is at or below the total, or 0 if none. For
    /// example, with limits 100, 200 and 300, a total of 250 gives 1.
    /// </summary>
    int GetLastCompletedIndex()
    {
        int idx = 0;
        int dropRewardCount = GameGlobal.Instance().privileageInfo.dropreward_accrue_value;
        for (int i = 0; i < DataManager.instance._accrue_drop_reward.Count; i++)
        {
            var dropTable = DataManager.instance._accrue_drop_reward[i];
            
            if (dropRewardCount >= dropTable.limit_value)
            {
                idx = i;
            }
        }
        return idx;
    }

    /// <summary>
    /// Runs each time the grid activates an item. A fresh RewardUnit is built over the reused
    /// object every time, so its completion icon follows the current total.
    /// </summary>
    void OnGridItemActive(int index, GameObject go)
    {
        DROP_REWARD_TABLE table = DataManager.instance._accrue_drop_reward[index];
        POPUP_lobby_popup_drop_reward.RewardUnit unit = new POPUP_lobby_popup_drop_reward.RewardUnit(index, go, table);

        bool isComplete = GameGlobal.Instance().privileageInfo.dropreward_accrue_value >= unit.rewardInfo.limit_value;
        unit.IsComplete = isComplete;
        unit.VisibleCompleteIcon(isComplete);
    }
}
