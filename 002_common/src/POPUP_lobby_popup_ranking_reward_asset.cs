/*
 * Shows the ranking reward tiers for assets: the player's own tier row, a reusable scrolling list
 * of every tier and a countdown to the next week. OnInitialized fills the player's row, builds the
 * grid from DataManager's tier map and starts the countdown coroutine. Grid rows are filled lazily
 * through OnGridItemActive, which uses IsMyInfo to mark the player's tier. Closing is guarded so
 * it runs only once, and it stops the countdown before the popup goes away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class POPUP_lobby_popup_ranking_reward_asset : POPUP_Base
{
    private UIGridReuse _gridReuse;
    private List<RANK_REWARD_ASSET_INFO> _rewardAssetList = new List<RANK_REWARD_ASSET_INFO>();
    private ITEM_lobby_popup_ranking_reward_asset_list _myInfo;

    private UILabel _lblGrandPlayCount;

    /// <summary>
    /// Set on the first close, so the close button, the back button and the backboard cannot close
    /// the popup twice.
    /// </summary>
    private bool _isClosing = false;

    public override void OnInitialized()
    {
        base.OnInitialized();

        _lblGrandPlayCount = util.GetComponent<UILabel>(gameObject, "Panel/my_reward/lblGrandPlayCount");
        PrefabInstance instance = util.GetComponent<PrefabInstance>(gameObject, "Panel/my_reward/PI_LIST");
        instance.Initialize();          
        // The player's own row reuses the list item component on the prefab instance, separately
        // from the grid rows.
        _myInfo = instance.Instance.AddComponent<ITEM_lobby_popup_ranking_reward_asset_list>();

        MyInfoSetting();

        GridInit();
        // The list must be filled after GridInit and before ItemLoad, because Refresh sizes the
        // grid from its Count.
        _rewardAssetList = DataManager.instance._rankRewardAssetInfoMap.Values.ToList();
        ItemLoad();

        StartCoroutine("FlowSeasonTime");

        UIEventListener.Get(util.Find(gameObject, "Panel/reward_list/btn_reward_info")).onClick = OnButton_btn_reward_info;
        UIEventListener.Get(util.Find(gameObject, "Panel/btn_close")).onClick = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);
        _cbClickBackBoard = OnButton_btn_close;        
    }

    private void MyInfoSetting()
    {
        _lblGrandPlayCount.gameObject.SetActive(true);
        _lblGrandPlayCount.text = StringManager.Instance().GetSpecialString("RANKING_CAPITAL_GRANDSLAM_PLAY_COUNT2", GameGlobal.Instance().gameRecordInfo.playCount);

        RANK_REWARD_ASSET_INFO info = null;
        // Without loaded rank info, the tier for rank 0 is shown.
        if (FriendManager.instance._RankInfoAsset == null)
        {
            // With no rank info loaded, the tier for rank 0 is shown.
            info = DataManager.instance.GetRankRewardAssetInfo(0);
        }
        else
        {
            long rankPoint = FriendManager.instance._RankInfoAsset.curWeekMyInfo.rankpoint;
            int rank = FriendManager.instance._RankInfoAsset.curWeekMyInfo.rank;

            info = DataManager.instance.GetRankRewardAssetInfo(rank);
        }

        // Passing true marks this row as the player's own, in the same way IsMyInfo marks matching
        // grid rows.
        _myInfo.Initialize(info, true);
    }

    private void GridInit()
    {
        GameObject goGrid = util.Find(gameObject, "grid_list/Scroll View/Grid");
        _gridReuse = util.GetOrAddComponent<UIGridReuse>(goGrid);
        _gridReuse._Prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_RANKING_REWARD_ASSET_LIST") as GameObject;
        _gridReuse.Initialize(OnGridItemActive);
    }

    void ItemLoad()
    {
        _gridReuse._Panel.Refresh();
        _gridReuse.Refresh(_rewardAssetList.Count);
    }

    // season 남은 시간 갱신.
    private IEnumerator FlowSeasonTime()
    {
        string strTime = string.Empty;
        // With no rank info, or when it was not received, a fixed label is shown and the coroutine
        // ends without counting down.
        if (FriendManager.instance._RankInfoAsset == null || FriendManager.instance._RankInfoAsset._received == false)
        {
            strTime = StringManager.Instance().GetString("s2289");
            util.GetComponent<UILabel>(gameObject, "Panel/des/Label_time").text = strTime;            
            yield break; // 수령하지 않았다면 정보가 없으니 패스
        }

        while (true)
        {
            long remainTime = FriendManager.instance._RankInfoAsset.nextWeekTime - TimeManager.GetCurrntUTCTime();
            // Negative remaining time is clamped to 0, which switches the label to the expired
            // text.
            remainTime = Math.Max(0, remainTime);

            if (remainTime == 0)
            {
                strTime = StringManager.Instance().GetString("s2288");
            }
            else
            {
                strTime = StringManager.Instance().TimeToStr(remainTime);
            }

            util.GetComponent<UILabel>(gameObject, "Panel/des/Label_time").text = strTime;

            // Refreshes once per second until the close handler stops all coroutines.
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Runs for each grid row as it becomes active, and looks up the player's tier from the current
    /// week's rank each time.
    /// </summary>
    private bool IsMyInfo(RANK_REWARD_ASSET_INFO info)
    {
        RankInfo rankInfo = FriendManager.instance._RankInfoAsset;

        if (rankInfo == null)
            return false;

        long rankPoint = rankInfo.curWeekMyInfo.rankpoint;
        int rank = rankInfo.curWeekMyInfo.rank;

        RANK_REWARD_ASSET_INFO foundInfo = DataManager.instance.GetRankRewardAssetInfo(rank);

        if (foundInfo == null)
            return false;

        // Rows are matched by rank_id, so any row with the same tier ID as the player's is marked.
        return foundInfo.rank_id == info.rank_id;
    }

    private void OnGridItemActive(int index, GameObject go)
    {
        // The grid reuses row objects, so each activation initializes the row again for the given
        // index.
        ITEM_lobby_popup_ranking_reward_asset_list itemInfo = util.GetOrAddComponent<ITEM_lobby_popup_ranking_reward_asset_list>(go);
        itemInfo.Initialize(_rewardAssetList[index], IsMyInfo(_rewardAssetList[index]));
    }

    public void OnButton_btn_close(GameObject btnobj)
    {
        if (_isClosing)
        {
            return;
        }
        _isClosing = true;

        // Stops the endless FlowSeasonTime loop before the popup closes.
        CoroutineEx.StopAllCoroutineEx(this);
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    public void OnButton_btn_reward_info(GameObject btnobj)
    {
        // Does nothing if a reward info popup is already open, so a second one is never stacked.
        if (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.RANK_REWARD_INFO) != null)
            return;

        PopupManager.ShowPopupEx(new PopupInfo() { isLock = true, popupType = PopupManager.POPUPTYPE.RANK_REWARD_INFO });
    }
}
