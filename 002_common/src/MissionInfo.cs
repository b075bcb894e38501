using System;
using System.Collections.Generic;
using SimpleJSON;
using GodLib;

/// <summary>
/// One mission definition from the mission server. The player's progress (cval, rval) is not held
/// here: it is read from MissionManager._dicUserMissionInfo under the same key.
/// </summary>
public class MissionInfo
{
	public class Achieve
	{
		public string msg;
	}

	public Define.USER_MISSION_TYPE mission_type;
	public long mission_seq;
	public Define.MISSION_CATEGORY mission_category;
	public int mission_group;
	public int mission_groupseq;
	public int display_order;
	public string mission_title;
	public string mission_desc;
	public string mission_megaphone;
	public MissionKeyValue complete;
	public int completeExt;
	public REWARD_ITEM_INFO reward;
	public Achieve achieve;
	public long start_time;
	public long end_time;
	public string expired;
	public int week_day;
	public int purchase_group;
	public int limitlevel;
	public int requirement_type;
	public int reward_skin_seq;
	public UIDefine.DIRECT_MOVE_TYPE short_cut;
	public string short_cut_tutorial;
	public string tutorial_filename;
	public GUIDE_MISSION_FORCED_TYPE guide_mission_forced;
	public GUIDE_MISSION_FORCED_TYPE guide_mission_reward_forced;
	public GUIDE_MISSION_USE_SKIP guide_mission_use_skip;
	public int skip_complete_popup;
	public int optionValue_sender_megaphone;

	public List<MissionInfo> lstMissionInfoPeriod = new List<MissionInfo>();
	public List<MissionInfo> lstMissionInfoPurchase = new List<MissionInfo>();

	public MissionPrimaryKey key
	{
		get { return new MissionPrimaryKey(mission_type, mission_seq); }
	}

	// The names the mission board, the achievements popup and their items use for the fields above.

	/// <summary>
	/// The mission's id as text, "type_seq", unique over all missions (e.g. "2_15").
	/// </summary>
	public string iid
	{
		get { return string.Format("{0}_{1}", (int)mission_type, mission_seq); }
	}

	public Define.USER_MISSION_TYPE missionType
	{
		get { return mission_type; }
	}

	public Define.MISSION_CATEGORY missionCategory
	{
		get { return mission_category; }
	}

	public int missionGroup
	{
		get { return mission_group; }
	}

	public string desc
	{
		get { return mission_desc; }
	}

	public long start
	{
		get { return start_time; }
	}

	/// <summary>
	/// The player's record for this mission, or null before the server has sent one.
	/// </summary>
	public USER_MISSION_INFO userInfo
	{
		get { return GameGlobal.Instance()._missionManager._dicUserMissionInfo.Get(key); }
	}

	public long cval
	{
		get
		{
			USER_MISSION_INFO user = userInfo;
			return user == null ? 0 : user.cval;
		}
	}

	/// <summary>
	/// Rewarded flag. Setting it marks the player's record, when there is one.
	/// </summary>
	public bool rval
	{
		get
		{
			USER_MISSION_INFO user = userInfo;
			return user != null && user.rval;
		}
		set
		{
			USER_MISSION_INFO user = userInfo;
			if (user != null)
				user.rval = value;
		}
	}

	public int optionValue
	{
		get
		{
			USER_MISSION_INFO user = userInfo;
			return user == null ? -1 : user.option_value;
		}
	}

	/// <summary>
	/// The progress has reached the completion value.
	/// </summary>
	public bool IsCompleted()
	{
		if (complete == null)
			return false;

		return cval >= complete.value;
	}

	/// <summary>
	/// Completed and not yet rewarded.
	/// </summary>
	public bool CanReceive()
	{
		return IsCompleted() && rval == false;
	}

	public MissionInfo ShallowCopy()
	{
		return this.MemberwiseClone() as MissionInfo;
	}

	/// <summary>
	/// The completion condition uses the keys of mission mail (complete_type, complete_arg1,
	/// complete_arg2, desc); sub-missions of a period or purchase mission come as arrays.
	/// </summary>
	public void ParseJson(JSONNode node)
	{
		mission_type = (Define.USER_MISSION_TYPE)node["mission_type"].AsInt;
		mission_seq = node["mission_seq"].AsLong;
		mission_category = (Define.MISSION_CATEGORY)node["mission_category"].AsInt;
		mission_group = node["mission_group"].AsInt;
		mission_groupseq = node["mission_groupseq"].AsInt;
		display_order = node["display_order"].AsInt;
		mission_title = node["mission_title"].Value;
		mission_desc = node["desc"].Value;
		mission_megaphone = node["mission_megaphone"].Value;

		complete = new MissionKeyValue();
		complete.key = (Define.MISSION_LOG_TYPE)node["complete_type"].AsInt;
		complete.value = node["complete_arg1"].AsLong;
		complete.iValue = node["complete_arg1"].AsInt;
		complete.sValue = node["complete_arg1"].Value;
		completeExt = node["complete_arg2"].AsInt;

		JSONNode rewardNode = node["reward"];
		reward = new REWARD_ITEM_INFO();
		reward.reward_ItemType = rewardNode["reward_ItemType"].AsInt;
		reward.reward_iteminfoID = rewardNode["reward_iteminfoID"].AsInt;
		reward.reward_iteminfo_value = rewardNode["reward_iteminfo_value"].AsLong;

		JSONNode achieveNode = node["achieve"];
		if (achieveNode != null && string.IsNullOrEmpty(achieveNode["msg"].Value) == false)
		{
			achieve = new Achieve();
			achieve.msg = achieveNode["msg"].Value;
		}

		start_time = node["start_time"].AsLong;
		end_time = node["end_time"].AsLong;
		expired = node["expired"].Value;
		week_day = node["week_day"].AsInt;
		purchase_group = node["purchase_group"].AsInt;
		limitlevel = node["limitlevel"].AsInt;
		requirement_type = node["requirement_type"].AsInt;
		reward_skin_seq = node["reward_skin_seq"].AsInt;
		short_cut = (UIDefine.DIRECT_MOVE_TYPE)node["short_cut"].AsInt;
		short_cut_tutorial = node["short_cut_tutorial"].Value;
		tutorial_filename = node["tutorial_filename"].Value;
		guide_mission_forced = (GUIDE_MISSION_FORCED_TYPE)node["guide_mission_forced"].AsInt;
		guide_mission_reward_forced = (GUIDE_MISSION_FORCED_TYPE)node["guide_mission_reward_forced"].AsInt;
		guide_mission_use_skip = (GUIDE_MISSION_USE_SKIP)node["guide_mission_use_skip"].AsInt;
		skip_complete_popup = node["skip_complete_popup"].AsInt;

		lstMissionInfoPeriod.Clear();
		ParseList(lstMissionInfoPeriod, node["lstMissionInfoPeriod"]);
		lstMissionInfoPurchase.Clear();
		ParseList(lstMissionInfoPurchase, node["lstMissionInfoPurchase"]);
	}

	private static void ParseList(List<MissionInfo> lst, JSONNode arrNode)
	{
		JSONArray arr = arrNode.AsArray;
		if (arr == null)
			return;

		for (int i = 0; i < arr.Count; i++)
		{
			MissionInfo info = new MissionInfo();
			info.ParseJson(arr[i]);
			lst.Add(info);
		}
	}
}
