/*
 * Shows the guild stamp rewards: a list of stamp thresholds, a summary of how many stamps the
 * guild holds and how many thresholds that reaches, and the reward for the current stamp level
 * alongside the next different reward. OnInitialized builds or reuses the threshold rows and asks
 * GuildManager for fresh stamp info. It calls SetInfo straight away with the cached data, then
 * again when the request finishes. Component lookup is guarded by _initialized because the popup
 * can be initialized again on the same object, and the existing grid children are reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class POPUP_guild_popup_stamp_reward : POPUP_Base
{
    /// <summary>
    /// Comp is a struct, and its members are assigned directly through the _c field. Copying _c
    /// into a local and assigning to that copy would leave the field unchanged.
    /// </summary>
    public struct Comp
    {
        public UILabel _lblReward;
        public UIGrid _grid;
        public UIScrollView _scrollView;
        public UILabel _lblCurLevel, _lblCurReward;
        public UILabel _lblNextReward, _lblNextRewardDesc;
        public GameObject _goMaxLevel, _goNextLevel;
        public ITEM_alltype_icon _iconCurReward, _iconNextReward;
    }
	Comp _c = new Comp();

	/// <summary>
	/// Keeps InitComponent from running twice. A second run would look up the components again and
	/// call Initialize on the prefab instances again.
	/// </summary>
	bool _initialized;

	private void InitComponent()
	{
		_c._scrollView = util.GetComponent<UIScrollView>(gameObject, "ScrollView");
		_c._grid = util.GetComponent<UIGrid>(gameObject, "ScrollView/grid");
		_c._lblReward = util.GetComponent<UILabel>(gameObject, "Label");

		_c._lblCurLevel = util.GetComponent<UILabel>(gameObject, "reward/reward/level");
		_c._lblCurReward = util.GetComponent<UILabel>(gameObject, "reward/reward/rewardLabel");

		_c._lblNextReward = util.GetComponent<UILabel>(gameObject, "reward/next_reward/des_01");
		_c._lblNextRewardDesc = util.GetComponent<UILabel>(gameObject, "reward/next_reward/des_02");

		_c._goMaxLevel = util.Find(gameObject, "reward/max");
		_c._goNextLevel = util.Find(gameObject, "reward/next_reward");

		// The PrefabInstance is initialized before its Instance is read, so that the icon
		// component can be added to that object.
		var pi = util.GetComponent<PrefabInstance>(gameObject, "reward/reward/list_box/PI_ICON");
		pi.Initialize();
		_c._iconCurReward = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);

		pi = util.GetComponent<PrefabInstance>(gameObject, "reward/next_reward/PI_ICON");
		pi.Initialize();
		_c._iconNextReward = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		_cbClickBackBoard = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		if(!_initialized)
		{
			InitComponent();
			_initialized = true;
		}

		// The object is activated before SetGrid because SetGrid starts a coroutine, and Unity
		// cannot start a coroutine on an inactive object.
		gameObject.SetActive(true);

		SetGrid();
		// The callback ignores its success flag and simply re-runs SetInfo. On a failed request,
		// the display is redrawn from whatever stamp info is already cached.
		GuildManager.instance.SendGuildStampInfo(OnFinishSendGuildStampInfo);
		SetInfo();
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f);
    }

	private void OnFinishSendGuildStampInfo(bool success)
	{
		SetInfo();
	}

	void SetInfo()
	{
		// 길드 스탬프 정보
		GuildStampInfo guildStampInfo = GuildManager.instance._guildStampInfo;

		// When there is no stamp info yet, or the guild has zero stamps, a fixed description is
		// shown instead of the count summary.
		if(guildStampInfo == null || guildStampInfo.count == 0)
		{
			_c._lblReward.text = StringManager.Instance().GetString("GUILD_STAMP_REWARD_DESC2");
		}
		else
		{
			int curOpenLevel = 0;
			// Counts how many leading thresholds the stamp count meets and stops at the first one
			// it misses. For example, thresholds 5, 10 and 20 with 12 stamps give curOpenLevel 2.
			for(int i=0; i<DataManager.instance._guildStampInfoList.Count; i++)
			{
				GUILD_STAMP_INFO guildStampInfoItem = DataManager.instance._guildStampInfoList[i];

				if(guildStampInfo.count >= guildStampInfoItem.memberCount)
				{
					curOpenLevel++;
				}
				else
				{
					break;
				}
			}

			_c._lblReward.text = StringManager.Instance().GetSpecialString("GUILD_STAMP_REWARD_DESC", guildStampInfo.count, curOpenLevel);
		}

		// 길드 스탬프 레벨 정보 세팅
		List<GUILD_STAMP_LEVEL_INFO> guildStampLevelInfo = DataManager.instance._guildStampLevelInfoList;
		int level = GuildManager.instance.GetGuildLevel();
		GUILD_STAMP_LEVEL_INFO curGuildStampLevelInfo = GuildManager.instance.GetGuildStampLevelInfo(level);
		// The last entry in the level list is treated as the top level, so the list must not be
		// empty. The popup shows the max panel instead of the next-reward panel only when the
		// current level equals that last level.
		GUILD_STAMP_LEVEL_INFO lastGuildStampLevelInfo = guildStampLevelInfo[guildStampLevelInfo.Count - 1];
		bool isMaxlevel = curGuildStampLevelInfo.level == lastGuildStampLevelInfo.level;

		_c._lblCurLevel.text = StringManager.Instance().GetString("s_guild_stamp_cur_reward", curGuildStampLevelInfo.level);
		_c._lblCurReward.text = StringManager.Instance().GetItemCountString(curGuildStampLevelInfo.rewardItem, false);
		_c._iconCurReward.Initialize(curGuildStampLevelInfo.rewardItem);

		_c._goMaxLevel.SetActive(isMaxlevel);
		_c._goNextLevel.SetActive(!isMaxlevel);

		// Looks for the first level above the current one whose reward differs in type, id or
		// value. For example, at level 3 with the same reward at level 4 and a different one at
		// level 5, level 5 is shown. If no such level exists, the next-reward labels keep their
		// previous text.
		for(int i = 0; i < guildStampLevelInfo.Count; i++)
		{
			if(guildStampLevelInfo[i].level <= level)
                continue;

            var nextInfo = guildStampLevelInfo[i];

			if (nextInfo.rewardItem.reward_ItemType == curGuildStampLevelInfo.rewardItem.reward_ItemType &&
				nextInfo.rewardItem.reward_iteminfoID == curGuildStampLevelInfo.rewardItem.reward_iteminfoID &&
				nextInfo.rewardItem.reward_iteminfo_value == curGuildStampLevelInfo.rewardItem.reward_iteminfo_value)
				continue;

			_c._lblNextReward.text = StringManager.Instance().GetItemCountString(nextInfo.rewardItem, false);
			_c._lblNextRewardDesc.text = StringManager.Instance().GetString("s_guild_stamp_next_reward", nextInfo.level);
			_c._iconNextReward.Initialize(nextInfo.rewardItem);

			break;
		}
	}

	private void SetGrid()
	{
		GameObject gridItem = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_STAMP_REWARD_LIST") as GameObject;

		for(int i = 0; i < DataManager.instance._guildStampInfoList.Count; i++)
		{
			GUILD_STAMP_INFO guildStampInfo = DataManager.instance._guildStampInfoList[i];
			ITEM_guild_stamp_reward_list itemScript = null;

			// Existing grid children are reused by index, and rows are instantiated only for
			// indices past the current child count. Initialize is called only on newly created
			// rows.
			if(_c._grid.transform.childCount > i)
			{
				Transform child = _c._grid.transform.GetChild(i);
				itemScript = child.GetComponent<ITEM_guild_stamp_reward_list>();
			}
			else
			{
				var item = ResourceManager.Instantiate(gridItem, _c._grid.transform, _c._grid.gameObject.layer);
				itemScript = item.AddComponent<ITEM_guild_stamp_reward_list>();
				itemScript.Initialize(guildStampInfo);
			}
		}

		// Children beyond the data count are hidden rather than destroyed, so they can be reused
		// on a later initialization.
		for(int i = 0; i < _c._grid.transform.childCount; i++)
		{
			Transform tr = _c._grid.transform.GetChild(i);
			if(tr == null)
				continue;

			tr.gameObject.SetActive(DataManager.instance._guildStampInfoList.Count > i);
		}

		StartCoroutine(CoRefreshGrid());
	}

	System.Collections.IEnumerator CoRefreshGrid()
	{
		// Waits until the end of the frame so that the rows activated above are in place before
		// the grid repositions them and the scroll view resets.
		yield return new WaitForEndOfFrame();
		_c._grid.Reposition();
		_c._scrollView.ResetPosition();
	}

	private void OnButton_btn_close(GameObject goBtn)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
