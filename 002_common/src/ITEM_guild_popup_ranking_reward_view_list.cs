/*
 * Shows one reward tier: a rank or score range, a grade name and icon, an MVP reward and up to
 * three guild rewards. Initialize counts the rewards first, because InitComponent picks a layout
 * and wires slots from _rewardCount. SetRankInfo and SetRewardInfo then fill those slots.
 * SetHighlight toggles "my_reward" and works only after Initialize.
 */
using UnityEngine;

public class ITEM_guild_popup_ranking_reward_view_list : MonoBehaviour
{
	UITexture	_texGuildRankGradeIco;
	UILabel _lblRankRange;
	UILabel _lblRewardGrade;
	/// <summary>
	/// Slot 0 is the MVP reward and slots 1 to 3 are guild rewards; only slots below _rewardCount
	/// are wired.
	/// </summary>
	UITexture[] _texRewardIco = new UITexture[4];
	UILabel[] _lblRewardName = new UILabel[4];
	/// <summary>
	/// One for the MVP reward plus the number of rewardItemInfo entries with a positive item type.
	/// </summary>
	int			_rewardCount;
	GameObject	_goHighlight;
	

	/// <summary>
	/// 초기화(1회)
	/// </summary>
	void InitComponent()
	{
		_texGuildRankGradeIco = util.GetComponent<UITexture>(gameObject, "title/grade/Texture");
		_lblRankRange = util.GetComponent<UILabel>(gameObject, "title/rank/label_num");
		_lblRewardGrade = util.GetComponent<UILabel>(gameObject, "title/label");
		
		_texRewardIco[0] = util.GetComponent<UITexture>(gameObject, "item");
		_lblRewardName[0] = util.GetComponent<UILabel>(gameObject, "mvp_reward/label");
		// Slot 0 is always the MVP reward. A total count of 4 uses the three-item layout, and 3
		// or 2 use the two-item layout, with its second item hidden for 2. Any other count wires
		// no guild reward slots and leaves both layout objects untouched.
		if(_rewardCount == 4)
		{
			util.Find(gameObject, "guild_reward").SetActive(true);
			util.Find(gameObject, "guild_reward_2set").SetActive(false);

			for(int itemType = 1; itemType < _rewardCount; itemType++)
			{
				_texRewardIco[itemType] = util.GetComponent<UITexture>(gameObject, string.Format("guild_reward/item_{0}/item", itemType));
				_lblRewardName[itemType] = util.GetComponent<UILabel>(gameObject, string.Format("guild_reward/item_{0}/Label", itemType));
			}
		}
		else if(_rewardCount == 3 || _rewardCount == 2)
		{
			util.Find(gameObject, "guild_reward").SetActive(false);
			util.Find(gameObject, "guild_reward_2set").SetActive(true);
			util.Find(gameObject, "guild_reward_2set/item_2").SetActive(_rewardCount == 3);

			for(int itemType = 1; itemType < _rewardCount; itemType++)
			{
				_texRewardIco[itemType] = util.GetComponent<UITexture>(gameObject, string.Format("guild_reward_2set/item_{0}/item", itemType));
				_lblRewardName[itemType] = util.GetComponent<UILabel>(gameObject, string.Format("guild_reward_2set/item_{0}/Label", itemType));
			}
		}

		_goHighlight = util.Find(gameObject, "my_reward");
	}

	/// <summary>
	/// 초기화
	/// </summary>
	/// <param name="info"></param>
	public void Initialize(RANK_REWARD_GUILD_INFO info)
	{
		// Example: item types {5, 7, 0} give 1 + 2 = 3, which selects the two-item layout with
		// item_2 shown.
		_rewardCount = 1;
		for(int i = 0; i < info.rewardItemInfo.Length; i++)
		{
			if(0 < info.rewardItemInfo[i].reward_ItemType)
				_rewardCount++;
		}

		InitComponent();
		SetRankInfo(info);
		SetRewardInfo(info);
	}
	
	public void SetHighlight(bool flag)
	{
		_goHighlight.SetActive(flag);
	}
	
	void SetRankInfo(RANK_REWARD_GUILD_INFO info)
	{
		string strMin = StringManager.GetOrdinalNumber(info.rank_min);
		string strMax = StringManager.GetOrdinalNumber(info.rank_max);
		
		// A rank_min of -1 marks a score-based tier; with scoreMin 0 the label gets scoreMax + 1
		// (for example, 999 becomes 1000), otherwise it gets scoreMin.
		if(info.rank_min == -1)
		{
			if(info.scoreMin == 0)
			{
				string upperScore = StringManager.Instance().GetStringFromMoney(info.scoreMax + 1, false);
				_lblRankRange.text = StringManager.Instance().GetSpecialString("s2148", upperScore);
			}
			else
			{
				string strScore = StringManager.Instance().GetStringFromMoney(info.scoreMin, false);
				_lblRankRange.text = StringManager.Instance().GetSpecialString("s1853", strScore);
			}
		}
		else
		{
			// A single rank uses the one-argument string, and a range uses the two-argument form.
			if(info.rank_min == info.rank_max)
				_lblRankRange.text = StringManager.Instance().GetSpecialString("r_RankStringIndex2", strMin);
			else
				_lblRankRange.text = StringManager.Instance().GetSpecialString("r_RankStringIndex", strMin, strMax);
		}
		
		_lblRewardGrade.text = StringManager.Instance().GetString(info.rankStringIndex);
		util.SetGuildRankIco(_texGuildRankGradeIco, info);
	}

	void SetRewardInfo(RANK_REWARD_GUILD_INFO info)
	{
		string itemIconName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)info.rewardItemInfoMvp.reward_ItemType, info.rewardItemInfoMvp.reward_iteminfoID);
		UtilForNGUI.SetTexture2(_texRewardIco[0], itemIconName);
		_lblRewardName[0].text = StringManager.Instance().GetItemCountString(info.rewardItemInfoMvp, true);

		// Guild slot i reads rewardItemInfo[i-1], because slot 0 comes from rewardItemInfoMvp.
		for(int i = 1; i < _rewardCount; i++)
		{
			itemIconName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)info.rewardItemInfo[i-1].reward_ItemType, info.rewardItemInfo[i-1].reward_iteminfoID);
			UtilForNGUI.SetTexture2(_texRewardIco[i], itemIconName);
			_lblRewardName[i].text = StringManager.Instance().GetItemCountString(info.rewardItemInfo[i-1], true);
		}
	}
}
