/*
 * Shows the guild cooperation popup: a countdown to the next operation rank, the top three
 * contributors, a scrolling list of every member and five reward steps. Initialize builds the
 * widgets and instantiates the five reward rows. It then sorts the members so that those ranked in
 * the current operation come first, highest points first, and LoadData fills the MVP slots, the
 * member list and the reward rows from that sorted list. Update refreshes the countdown every
 * frame. Each reward row has three icon slots, and a row's rewards fill them from the right
 * according to how many rewards it has.
 */
using System.Collections.Generic;
using GodLib;
using UnityEngine;

public class POPUP_guild_popup_cooperation_ranking_reward : POPUP_Base
{
	private class CoopMVPInfo
	{
		public UILabel _ui_label_name;

		public ITEM_UserPic _item_user_pic;
	}

	private class CoopRewardInfo
	{
		public GameObject _go_root;

		public GameObject _go_clear;

		public UILabel _ui_label_target_joy;

		public UILabel _ui_label_seq;

		public UILabel _ui_label_text;

		public GameObject[] _go_reward_root;

		public UITexture[] _ui_texture_reward_ico;

		public UILabel[] _ui_label_reward_count;
	}

	private UILabel _ui_label_coop_remain_time;

	private UIScrollView _ui_scroll_view;

	private UIGrid _ui_grid;

	private UILabel _ui_label_last_target_joy;

	private GameObject _go_last_clear;

	private GameObject _reward_Grid;

	/// <summary>
	/// Three MVP slots, matched to the child objects "mvp/1" to "mvp/3".
	/// </summary>
	private CoopMVPInfo[] _coop_mvp_info = new CoopMVPInfo[3];

	private List<CoopRewardInfo> _coop_reward_info_list = new List<CoopRewardInfo>();

	/// <summary>
	/// Maps a reward count to the icon slots it uses, filled from the right: 1 reward uses slot 2,
	/// 2 rewards use slots 1 and 2, and 3 rewards use all three slots.
	/// </summary>
	private Dictionary<int, int[]> _coop_reward_info_index_map = new Dictionary<int, int[]>();

	/// <summary>
	/// Built by SortGuildUserInfoList and read by SetCoopMVP and SetCoopContributeList, so sorting
	/// must happen before LoadData.
	/// </summary>
	private List<GuildUserInfo> _sorted_guild_user_info_list = new List<GuildUserInfo>();

	public override void Initialize()
	{
		base.Initialize();
		InitComponent();
		SortGuildUserInfoList();
		LoadData();
	}

	private void LoadData()
	{
		SetCoopMVP();
		SetCoopContributeList();
		SetCoopRewardInfo();
	}

	private void InitComponent()
	{
		_ui_label_coop_remain_time = util.GetComponent<UILabel>(gameObject, "time/time_label");
		_reward_Grid = util.Find(gameObject, "reward_grid");
		for (int i = 0; i < _coop_mvp_info.Length; i++)
		{
			_coop_mvp_info[i] = new CoopMVPInfo();
			GameObject goMvp = util.Find(gameObject, string.Format("mvp/{0}", i + 1));
			_coop_mvp_info[i]._ui_label_name = util.GetComponent<UILabel>(goMvp, "label_username");
			PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(goMvp, "PI_IMG");
			// The PrefabInstance is initialized before its Instance is read to attach the picture
			// component.
			prefabInstance.Initialize();
			_coop_mvp_info[i]._item_user_pic = util.GetOrAddComponent<ITEM_UserPic>(prefabInstance.Instance);
			_coop_mvp_info[i]._item_user_pic.Initialize();
		}
		// Instantiates five rows named reward_1 to reward_5 under reward_grid; the lookups of the
		// last row further down depend on these names.
		int rewardStepCount = 5;
		for (int j = 0; j < rewardStepCount; j++)
		{
			int seq = j + 1;
			CoopRewardInfo coopRewardInfo = new CoopRewardInfo();
			GameObject prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_COOPERATION_REWARD_LIST") as GameObject;
			coopRewardInfo._go_root = ResourceManager.Instantiate(prefab, _reward_Grid.transform);
			coopRewardInfo._go_root.name = string.Format("reward_{0}", seq);
			coopRewardInfo._go_clear = util.Find(coopRewardInfo._go_root, "clear");
			coopRewardInfo._ui_label_target_joy = util.GetComponent<UILabel>(coopRewardInfo._go_root, "list/winnig_text");
			coopRewardInfo._ui_label_seq = util.GetComponent<UILabel>(coopRewardInfo._go_root, "list/seq_text");
			coopRewardInfo._ui_label_seq.text = seq.ToString();
			coopRewardInfo._ui_label_text = util.GetComponent<UILabel>(coopRewardInfo._go_root, "list/text");
			int itemSlotCount = 3;
			coopRewardInfo._go_reward_root = new GameObject[itemSlotCount];
			coopRewardInfo._ui_label_reward_count = new UILabel[itemSlotCount];
			coopRewardInfo._ui_texture_reward_ico = new UITexture[itemSlotCount];
			for (int k = 0; k < itemSlotCount; k++)
			{
				// Slot children are named item/00, item/01 and item/02, and they start hidden
				// until SetCoopRewardInfo shows the ones in use.
				coopRewardInfo._go_reward_root[k] = util.Find(coopRewardInfo._go_root, string.Format("item/0{0}", k));
				coopRewardInfo._ui_label_reward_count[k] = util.GetComponent<UILabel>(coopRewardInfo._go_reward_root[k], "label_count");
				coopRewardInfo._go_reward_root[k].SetActive(false);
			}
			_coop_reward_info_list.Add(coopRewardInfo);
		}
		_coop_reward_info_index_map[1] = new int[1] { 2 };
		_coop_reward_info_index_map[2] = new int[2] { 1, 2 };
		_coop_reward_info_index_map[3] = new int[3] { 0, 1, 2 };
		_ui_label_last_target_joy = util.GetComponent<UILabel>(gameObject, string.Format("reward_grid/reward_{0}/list/winnig_text", 5));
		util.Unused(_ui_label_last_target_joy);
		_go_last_clear = util.Find(gameObject, string.Format("reward_grid/reward_{0}/clear", 5));
		// Hidden until SetCoopRewardInfo finds that the current points reach the step 5 target.
		_go_last_clear.SetActive(false);
		_ui_scroll_view = util.GetComponent<UIScrollView>(gameObject, "contribution_list");
		_ui_grid = util.GetComponent<UIGrid>(gameObject, "contribution_list/Grid");
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f);
		_cbClickBackBoard = OnButton_btn_close;
	}

	/// <summary>
	/// Runs every frame, so the countdown label follows the clock without a coroutine.
	/// </summary>
	private void Update()
	{
		SetRemainTime();
	}

	private void SetRemainTime()
	{
		long nextOpRankName = GuildManager.instance._guildSchedule.nextOpRankName;
		long remainTime = nextOpRankName - TimeManager.GetCurrntUTCTime();
		// Clamped so that the countdown shows zero instead of a negative time after the deadline.
		if (remainTime <= 0)
		{
			remainTime = 0L;
		}
		// More than a day (86400 seconds) uses the day formatter, so 90000 is shown in days; 3600
		// goes through the H:M:S formatter inside the hour string.
		if (remainTime > 86400)
		{
			// The time text is wrapped in an NGUI colour tag.
			_ui_label_coop_remain_time.text = string.Format("[ffd75f]{0}[-]", StringManager.Instance().TimeToStrDay(remainTime, "SKILL_EVENT_TIME"));
			return;
		}
		string hms = StringManager.Instance().TimeToStrHMS(remainTime);
		string remainText = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), hms);
		_ui_label_coop_remain_time.text = string.Format("[ffd75f]{0}[-]", remainText);
	}

	private void SetCoopRewardInfo()
	{
		long currentCoopPoint = GuildManager.instance.GetCurrentCoopPoint();
		long guildCoopStep = DataManager.instance.GetGuildCoopStep(currentCoopPoint);
		int stepCount = 5;
		// Only the first step row whose reward carries an ability shows it; abilities on later
		// steps are neither counted nor displayed.
		bool abilityShown = false;
		for (int i = 0; i < _coop_reward_info_list.Count; i++)
		{
			string rewardText = string.Empty;
			if (stepCount <= i)
			{
				_coop_reward_info_list[i]._go_root.SetActive(false);
			}
			else
			{
				_coop_reward_info_list[i]._go_root.SetActive(true);
				int step = i + 1;
				// The op_reward flags are indexed by the zero-based row, so step 1 reads
				// op_reward[0].
				bool rewarded = GameGlobal.Instance().userGuildInfo.op_reward[i];
				// Steps below the guild's current step always show as cleared, and the current and
				// later steps show as cleared only if the user's reward flag is set; with step 3,
				// steps 1 and 2 are cleared and steps 3 to 5 follow op_reward.
				if (guildCoopStep > step)
				{
					_coop_reward_info_list[i]._go_clear.SetActive(true);
				}
				else
				{
					_coop_reward_info_list[i]._go_clear.SetActive(rewarded);
				}
				long guildCoopPoint = DataManager.instance.GetGuildCoopPoint(step);
				// The label's own prefab text is the format template, with {0} replaced by the
				// step's target points; after this call the template is gone, so a second pass
				// would not reformat it.
				_coop_reward_info_list[i]._ui_label_target_joy.text = string.Format(_coop_reward_info_list[i]._ui_label_target_joy.text, guildCoopPoint);
				COOP_REWARD_INFO_GUILD guildCoopReward = DataManager.instance.GetGuildCoopReward(step);
				if (guildCoopReward != null)
				{
					int rewardCount = 0;
					// Counts the item rewards with a type above zero and hides every slot, so that
					// only the slots chosen below become visible.
					for (int j = 0; j < guildCoopReward.reward.Length; j++)
					{
						if (guildCoopReward.reward[j].reward_ItemType > 0)
						{
							rewardCount++;
						}
						_coop_reward_info_list[i]._go_reward_root[j].SetActive(false);
					}
					// An ability that will be shown takes one slot of its own, so it adds one to
					// the count.
					if (guildCoopReward.abilityType != -1 && !abilityShown)
					{
						rewardCount++;
					}
					// A count with no entry in the map, such as 0, leaves the row with no icons
					// and empty text.
					if (_coop_reward_info_index_map.ContainsKey(rewardCount))
					{
						int[] slotIndices = _coop_reward_info_index_map[rewardCount];
						int itemIndex = 0;
						string itemText = string.Empty;
						if (guildCoopReward.abilityType != -1 && !abilityShown)
						{
							abilityShown = true;
							// The ability takes the first slot in the list; with one ability and
							// one item, the ability goes in slot 1 and the item in slot 2.
							int abilitySlot = slotIndices[itemIndex];
							_coop_reward_info_list[i]._go_reward_root[abilitySlot].SetActive(true);
							ITEM_alltype_icon abilityIcon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(_coop_reward_info_list[i]._go_reward_root[abilitySlot], "PI_ALLTYPE").Instance);
							// The ability icon is a sprite named from abilityDisplay, and its
							// count label is left blank.
							string spriteintDisplayName = string.Format("Sprite{0}", guildCoopReward.abilityDisplay);
							abilityIcon.Initialize(-1, -1, -1);
							abilityIcon.SetCustomItemTexture(spriteintDisplayName);
							_coop_reward_info_list[i]._ui_label_reward_count[abilitySlot].text = string.Empty;
							itemText = string.Format("{0} +{1}", StringManager.Instance().GetAbilityName((Define.ABILITY_TYPE)guildCoopReward.abilityType), guildCoopReward.abilityValue);
							// Entries are joined with ", ", leaving out the separator after the
							// entry that fills the last slot; an ability and one item give text
							// like "name +10, 1,000".
							if (itemIndex + 1 == slotIndices.Length)
							{
								rewardText += itemText;
							}
							else
							{
								rewardText = rewardText + itemText + ", ";
							}
							itemIndex++;
						}
						// Item rewards take the remaining slot indices in array order, after any
						// ability.
						for (int k = 0; k < 3; k++)
						{
							REWARD_ITEM_INFO rewardItem = guildCoopReward.reward[k];
							if (rewardItem.reward_ItemType <= 0)
							{
								continue;
							}
							if (itemIndex >= slotIndices.Length)
							{
								MLog.LogError("[SetCoopRewardInfo] item_index >= reward_info_index_list.Length: " + itemIndex);
							}
							// JOY amounts use the money formatter, the listed currencies get
							// thousands marking, and every other type uses the item count string
							// with its item ID.
							if (rewardItem.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
							{
								itemText = StringManager.Instance().GetStringFromMoney(rewardItem.reward_iteminfo_value);
							}
							else
							{
								switch ((Define.ITEM_TYPE)rewardItem.reward_ItemType)
								{
								case Define.ITEM_TYPE.ITEM_TYPE_CASH:
								case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:
								case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
								case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER:
									itemText = StringManager.Instance().GetStringThousandMarking(rewardItem.reward_iteminfo_value);
									break;
								default:
									itemText = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)rewardItem.reward_ItemType, rewardItem.reward_iteminfo_value, rewardItem.reward_iteminfoID);
									break;
								}
							}
							if (itemIndex + 1 == slotIndices.Length)
							{
								rewardText += itemText;
							}
							else
							{
								rewardText = rewardText + itemText + ", ";
							}
							int itemSlot = slotIndices[itemIndex];
							_coop_reward_info_list[i]._go_reward_root[itemSlot].SetActive(true);
							ITEM_alltype_icon itemIcon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(_coop_reward_info_list[i]._go_reward_root[itemSlot], "PI_ALLTYPE").Instance);
							itemIcon.Initialize(rewardItem);
							// Each slot also shows a short count label for its item type.
							_coop_reward_info_list[i]._ui_label_reward_count[itemSlot].text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)rewardItem.reward_ItemType, rewardItem.reward_iteminfo_value);
							itemIndex++;
						}
					}
				}
			}
			// Written for every row; rows without reward data end up with empty text.
			_coop_reward_info_list[i]._ui_label_text.text = rewardText;
		}
		// The final-step marker depends only on the guild's current points against the step 5
		// target, and nothing here hides it again.
		long lastCoopPoint = DataManager.instance.GetGuildCoopPoint(5L);
		if (lastCoopPoint <= currentCoopPoint)
		{
			_go_last_clear.SetActive(true);
		}
	}

	private void SetCoopMVP()
	{
		// Resets every slot to "-" with an empty picture, so that unfilled MVP places show
		// placeholders.
		for (int i = 0; i < _coop_mvp_info.Length; i++)
		{
			_coop_mvp_info[i]._ui_label_name.text = "-";
			_coop_mvp_info[i]._item_user_pic.SetEmpty();
		}
		int mvpIndex = 0;
		// Only the first three sorted members are considered, and those who qualify fill the slots
		// in order, so mvpIndex never passes j.
		for (int j = 0; j < _sorted_guild_user_info_list.Count; j++)
		{
			if (j >= _coop_mvp_info.Length)
			{
				break;
			}
			GuildUserInfo guildUserInfo = _sorted_guild_user_info_list[j];
			// A member needs the current operation rank and positive points; members with zero
			// points leave their place as "-".
			if (GuildManager.instance._guildSchedule.curOpRankName == guildUserInfo.op_rankname && guildUserInfo.op_rankpoint > 0)
			{
				_coop_mvp_info[mvpIndex]._ui_label_name.text = guildUserInfo.nickname;
				_coop_mvp_info[mvpIndex]._item_user_pic.Refresh(guildUserInfo.account_seq, guildUserInfo.mcc);
				mvpIndex++;
			}
		}
	}

	private void SortGuildUserInfoList()
	{
		_sorted_guild_user_info_list.Capacity = GuildManager.instance._lstGuildUserInfo.Count;
		_sorted_guild_user_info_list.Clear();
		int otherCount = 0;
		GuildUserInfo[] others = new GuildUserInfo[GuildManager.instance._lstGuildUserInfo.Count];
		for (int i = 0; i < GuildManager.instance._lstGuildUserInfo.Count; i++)
		{
			GuildUserInfo guildUserInfo = GuildManager.instance._lstGuildUserInfo[i];
			// Insertion sort, highest points first; because the comparison is strict, ties keep
			// their original order, so points 50, 80 and 50 come out as 80, 50, 50.
			if (guildUserInfo.op_rankname > 0 && GuildManager.instance._guildSchedule.curOpRankName == guildUserInfo.op_rankname)
			{
				bool inserted = false;
				for (int j = 0; j < _sorted_guild_user_info_list.Count; j++)
				{
					if (_sorted_guild_user_info_list[j].op_rankpoint < guildUserInfo.op_rankpoint)
					{
						_sorted_guild_user_info_list.Insert(j, guildUserInfo);
						inserted = true;
						break;
					}
				}
				if (!inserted)
				{
					_sorted_guild_user_info_list.Add(guildUserInfo);
				}
			}
			else
			{
				// Members outside the current operation keep their original order and are appended
				// after the ranked ones; the null check skips the unused end of the array.
				others[otherCount] = guildUserInfo;
				otherCount++;
			}
		}
		for (int k = 0; k < others.Length; k++)
		{
			GuildUserInfo other = others[k];
			if (other != null)
			{
				_sorted_guild_user_info_list.Add(other);
			}
		}
	}

	private void SetCoopContributeList()
	{
		// Removes the rows from any earlier build before adding one row for each sorted member.
		_ui_grid.transform.DestroyChildren();
		string path = "Prefab/GUI/Guild/GUILD_POPUP_COOPERATION_RANKING_REWARD_LIST";
		GameObject prefab = ResourceManager.Load(path) as GameObject;
		for (int i = 0; i < _sorted_guild_user_info_list.Count; i++)
		{
			GuildUserInfo guildUserInfo = _sorted_guild_user_info_list[i];
			GameObject goItem = ResourceManager.Instantiate(prefab, _ui_grid.transform);
			ITEM_guild_popup_cooperation_info_list listItem = util.GetOrAddComponent<ITEM_guild_popup_cooperation_info_list>(goItem);
			listItem.Initialize(guildUserInfo);
		}
		// Lays out the grid before resetting the scroll view, so that the reset uses the new
		// content size.
		_ui_grid.Reposition();
		_ui_scroll_view.ResetPosition();
	}

	private void OnButton_btn_close(GameObject goBtn)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void OnButton_btn_img(GameObject go)
	{
		// Clicks on objects without an ITEM_UserPic are ignored; otherwise the user info popup
		// opens for that picture's user.
		ITEM_UserPic userPic = go.GetComponent<ITEM_UserPic>();
		if (userPic == null)
		{
			return;
		}
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.USER_INFO;
		popupInfo.arg = userPic._userSeq;
		PopupManager.Instance.ShowPopup(popupInfo);
	}
}
