/*
 * Shows the right-hand detail panel for one guild agit skin from the group picked in
 * GUIAgitGuildSkinMenu, and sends the equip, mission-reward and unlock requests for that skin. The
 * panel keeps only an index into the owner's selected group; _data and _info are looked up through
 * the owner on every access, so Initialize must run before Refresh or any button handler. Refresh
 * chooses a default index when it is -1, then sets the mission, reward, equip and bonus widgets
 * from the MT_GUILD_SKIN mission list and the owner guild's skin state. The arrow buttons step the
 * index and ask the owner to change the agit map.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using static Define;

/// <summary>
/// 길드 스킨 우측
/// </summary>
public class GUIAgitGuildSkinInfo : MonoBehaviour {
	/// <summary>
	/// Owner screen; set by Initialize and needed by _data, so it must be assigned before any
	/// property here is read.
	/// </summary>
	private GUIAgit _owner = null;

	/// <summary>
	/// Widget references, filled once by InitComponent from fixed paths under the popup.
	/// </summary>
	[System.Serializable]
	public class Comp
	{
		public UILabel _lblBuff = null;
		public GameObject _goEmptyBuff = null;
		public ITEM_alltype_icon _alltype = null;
		public UILabel _lblMission = null;
		public UILabel _lblMissionReward = null;
		public MojitoLocalize _mllMissionCount = null;
		public UILabel _lblSkinName = null;
		public UILabel _lblSkinDesc = null;

		public GameObject _goSkinDesc = null;

		public GameObject _goMission = null; // 계약
		public GameObject _goMissionEmpty = null; // 계약 비어있음
		public GameObject _goRewardOn = null; // 계약 완료후 리워드 버튼
		public GameObject _goRewardProgress = null; // 계약 진행중 버튼
		public GameObject _goRewardOpen = null; // 계약 완료후 개방 버튼
		public GameObject _goRewardComplete = null; // 계약 완료후 완료 버튼
		public GameObject _goRewardCompleteStamp = null; // 보상 획득 완료 스템프

		public GameObject _goBtnEquip = null; // 장착버튼
		public GameObject _goBtnEquiped = null; // 장착중 버튼
		public GameObject _goBtnLock = null; // 미개방 버튼
		public GameObject _goBtnLeft = null; // 앞으로 버튼
		public GameObject _goBtnLeftDisable = null;
		public GameObject _goBtnRight = null; // 뒤로 버튼
		public GameObject _goBtnRightDisable = null;
	}
	public Comp _c = new Comp();

	private bool _initComponent = false;
	/// <summary>
	/// Position of the shown skin inside _data._lst; -1 means "not chosen yet" and makes Refresh
	/// pick one.
	/// </summary>
	private int _guildSkinInfoIndex = 0;

	/// <summary>
	/// Skin currently shown, read fresh from the owner's selected group each time, so it follows
	/// both group and index changes.
	/// </summary>
	public GUILD_SKIN_INFO _info { get { return _data._lst.Get(_guildSkinInfoIndex); } }
	/// <summary>
	/// The group currently selected in the left-hand menu of the owner.
	/// </summary>
	private GUIAgitGuildSkinMenu.DATA _data { get { return _owner._c._guiAgitGuildSkinMenu._selectedData; } }

	private bool _isEquip { get { return GuildManager.instance._ownerGuildInfo.equip_skin_id == _info.id; } } // 장착중인 맵인가?
	/// <summary>
	/// Skin id 0 is always treated as owned; any other id must be in the guild's skin_id_list.
	/// </summary>
	private bool _hasSkin { get { return _info.id == 0 ? true : GuildManager.instance._ownerGuildInfo.skin_id_list.Contains(_info.id); } } // 소지하고 있는 맵인가?

	#region Initialize
	/// <summary>
	/// Runs once per component; looks up widgets by path and wires the click handlers.
	/// </summary>
	private void InitComponent()
	{
		_c._lblBuff = util.GetComponent<UILabel>(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/skin_eff/Table/skin_eff_txt");
		_c._goEmptyBuff = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/skin_eff/Table/skin_eff_txt_empty");

		// The icon prefab is created through PrefabInstance first so the item icon component can
		// be attached to the instance.
		var pi = util.GetComponent<PrefabInstance>(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission/mission_icon_bg/PI_ICON");
		pi.Initialize();
		_c._alltype = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
		_c._lblMission = util.GetComponent<UILabel>(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission/mission_txt");
		_c._lblMissionReward = util.GetComponent<UILabel>(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission/reward");
		_c._mllMissionCount = util.GetComponent<MojitoLocalize>(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission/btn_off/count");
		_c._lblSkinName = util.GetComponent<UILabel>(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/bg_top/skin_title");
		_c._lblSkinDesc = util.GetComponent<UILabel>(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/bg_top/info_popup/Label");

		_c._goSkinDesc = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/bg_top/info_popup");

		_c._goMission = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission");
		_c._goMissionEmpty = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission_empty");
		_c._goRewardOn = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission/btn_on");
		_c._goRewardProgress = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission/btn_off");
		_c._goRewardOpen = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission/btn_open");
		_c._goRewardComplete = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission/btn_complete");
		_c._goRewardCompleteStamp = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/mission/mission_icon_bg/complete");

		_c._goBtnEquip = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/btn_install");
		_c._goBtnEquiped = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/btn_ok");
		_c._goBtnLock = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/btn_lock");
		_c._goBtnLeft = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/btn_left");
		_c._goBtnLeftDisable = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/btn_left_dis");
		_c._goBtnRight = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/btn_right");
		_c._goBtnRightDisable = util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/btn_right_dis");

		// The handlers hang on the "background" child of each button, not on the button root.
		UIEventListener.Get(util.Find(_c._goBtnEquip, "background")).onClick = OnButton_btn_equip;
		UIEventListener.Get(util.Find(_c._goRewardOn, "background")).onClick = OnButton_btn_reward;
		UIEventListener.Get(util.Find(_c._goRewardOpen, "background")).onClick = OnButton_btn_skin_open;
		UIEventListener.Get(util.Find(gameObject, "GUILD_AGIT_EDIT_POPUP/popup/bg_top/btn_info")).onClick = OnButton_btn_skin_desc;
		UIEventListener.Get(_c._goBtnLeft).onClick = OnButton_btn_left;
		UIEventListener.Get(_c._goBtnRight).onClick = OnButton_btn_right;
	}

	/// <summary>
	/// Each call keeps the widgets but resets the index to -1, so the next Refresh chooses a
	/// default skin again.
	/// </summary>
	public void Initialize(GUIAgit owner)
	{
		if (_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}

		_owner = owner;
		_guildSkinInfoIndex = -1;
	}

	/// <summary>
	/// Chooses which skin of the selected group to show first.
	/// </summary>
	public void SetDefaultDataIndex()
	{
		// When the group starts with the id 0 skin, that first entry is shown.
		if (_data._lst.Get(0).id == 0)
		{
			_guildSkinInfoIndex = 0;
		}
		else
		{
			List<MissionInfo> lstMissionInfo = GameGlobal.Instance()._missionManager.GetMissionList(USER_MISSION_TYPE.MT_GUILD_SKIN);
			// Otherwise the equipped skin is preferred when it is in this group.
			_guildSkinInfoIndex = _data._lst.FindIndex(x => x.id == GuildManager.instance._ownerGuildInfo.equip_skin_id);
			if (_guildSkinInfoIndex == -1)
			{
				// Without an equipped skin in the group, the scan goes from the last entry to the
				// first and stops at the first skin that is equipped, has a claimable mission
				// reward, or is owned. Example: three skins where index 2 has no mission and is
				// not owned and index 1 is owned gives index 1.
				for (int i = _data._lst.Count - 1; i >= 0; i--)
				{
					GUILD_SKIN_INFO info = _data._lst[i];
					if (info.id == GuildManager.instance._ownerGuildInfo.equip_skin_id) {
						_guildSkinInfoIndex = i;
						break;
					}

					MissionInfo missionInfo = lstMissionInfo.Find(x => x.reward_skin_seq == info.id);
					if (missionInfo != null) {
						bool isset = GameGlobal.Instance()._missionManager.IsRewardPossilbeMission(missionInfo);
						if (isset) {
							_guildSkinInfoIndex = i;
							break;
						}
					}

					if (GuildManager.instance._ownerGuildInfo.skin_id_list.Contains(info.id)) {
						_guildSkinInfoIndex = i;
						break;
					}
				}
			}
			// Nothing matched, so the first skin is shown.
			if (_guildSkinInfoIndex == -1) {
				_guildSkinInfoIndex = 0;
			}
		}
	}
	#endregion

	/// <summary>
	/// Rebuilds every widget for the shown skin; SetDefaultDataIndex runs first when Initialize has
	/// reset the index.
	/// </summary>
	public void Refresh()
	{
		if (_guildSkinInfoIndex == -1)
		{
			SetDefaultDataIndex();
		}

		List<MissionInfo> lstMission = GameGlobal.Instance()._missionManager.GetMissionList(USER_MISSION_TYPE.MT_GUILD_SKIN);
		// A skin is tied to at most the first mission whose reward_skin_seq equals its id; no
		// match means the skin has no mission.
		MissionInfo missionInfo = lstMission.Find(x => x.reward_skin_seq == _info.id);

		// complete is the mission state, rewardComplete means the guild has already recorded the
		// reward for this mission_seq.
		bool complete = missionInfo != null ? missionInfo.IsCompleted() : false;
		bool rewardComplete = missionInfo != null ? GuildManager.instance._lstGuildSkinMissionReward.Contains(missionInfo.mission_seq) : false;
		// Exactly one of the reward buttons is shown: claim when done but not rewarded, unlock
		// when rewarded but not owned, complete when rewarded and owned, progress while not done.
		_c._goRewardOn.SetActive(!rewardComplete && complete);
		_c._goRewardOpen.SetActive(rewardComplete && complete && !_hasSkin);
		_c._goRewardComplete.SetActive(complete && rewardComplete && _hasSkin);
		_c._goRewardProgress.SetActive(!complete);
		// The stamp depends only on the recorded reward, not on ownership.
		_c._goRewardCompleteStamp.SetActive(rewardComplete);

		// Equip shows for an owned skin that is not equipped, lock for any skin not owned.
		_c._goBtnEquip.SetActive(!_isEquip && _hasSkin);
		_c._goBtnEquiped.SetActive(_isEquip);
		_c._goBtnLock.SetActive(!_hasSkin);

		_c._lblSkinName.text = StringManager.Instance().GetString(_info.skinName);
		_c._lblSkinDesc.text = StringManager.Instance().GetString(_info.skinDesc);

		_c._goMission.SetActive(missionInfo != null);
		_c._goMissionEmpty.SetActive(missionInfo == null);
		// The empty-bonus marker needs both no mission and no abilities.
		_c._goEmptyBuff.SetActive(missionInfo == null && _info.skinAbilityInfoList.Count == 0);

		// A look without a mission shows the empty panels and skips the mission details; the
		// bonus text and arrows are still built below.
		if (missionInfo == null)
		{
			_c._goBtnLeft.SetActive(false);
			_c._goBtnRight.SetActive(false);
			_c._goBtnLeftDisable.SetActive(false);
			_c._goBtnRightDisable.SetActive(false);
			_c._lblBuff.text = string.Empty;
		}

		// Ability lines are joined with a newline between them and none at the end; two abilities
		// give "A\nB".
		string strBuff = string.Empty;
		for (int i = 0; i < _info.skinAbilityInfoList.Count; ++i)
		{
			GUILD_SKIN_ABILITY_INFO abilityInfo = _info.skinAbilityInfoList[i];
			strBuff += StringManager.Instance().GetSpecialString2(abilityInfo.abilityNameIndex, new object[] { abilityInfo.abilityValue });
			if (i + 1 < _info.skinAbilityInfoList.Count)
			{
				strBuff += "\n";
			}
		}
		_c._lblBuff.text = strBuff;

		// Mission details are filled only when the skin has a mission.
		if (missionInfo != null)
		{
			_c._alltype.Initialize(missionInfo.reward);
			_c._lblMission.text = MissionInfoHelper.Description(missionInfo);
			_c._lblMissionReward.text = StringManager.Instance().GetItemCountString(missionInfo.reward, true);

			long current, complete2;
			// Current and target counts come back through out parameters and are shown as a pair.
			MissionInfoHelper.GetCompleteValue(missionInfo, out current, out complete2);
			_c._mllMissionCount.Set(current, complete2);
		}

		// Arrows are always set last, after the early hide above.
		SetArrow();
	}

	/// <summary>
	/// Sets the left and right arrows by the shown skin's place in the group, then marks them
	/// through util.SetActiveNew.
	/// </summary>
	private void SetArrow() {
		// First and last are found by comparing ids with the ends of the list, not by the index.
		bool isFirst = _data._lst.Get(0).id == _info.id;
		bool isLast = _data._lst.LastOrDefault().id == _info.id;

		_c._goBtnLeft.SetActive(!isFirst);
		_c._goBtnLeftDisable.SetActive(isFirst);
		_c._goBtnRight.SetActive(!isLast);
		_c._goBtnRightDisable.SetActive(isLast);

		// The left arrow mark is turned on only if some earlier skin has a claimable mission
		// reward not yet recorded in the guild's reward list.
		util.SetActiveNew(_c._goBtnLeft, false);
		List<MissionInfo> lstMission = GameGlobal.Instance()._missionManager.GetMissionList(USER_MISSION_TYPE.MT_GUILD_SKIN);
		for (int i = 0; i < _guildSkinInfoIndex; ++i) {
			MissionInfo missionInfo = lstMission.Find(x => x.reward_skin_seq == _data._lst[i].id);
			if (missionInfo == null) continue;
			bool rewardPossible = GameGlobal.Instance()._missionManager.IsRewardPossilbeMission(missionInfo) && GuildManager.instance._lstGuildSkinMissionReward.Contains(missionInfo.mission_seq) == false;
			if (rewardPossible) {
				util.SetActiveNew(_c._goBtnLeft, true);
				break;
			}
		}

		util.SetActiveNew(_c._goBtnRight, false);
		// Same check for the skins after the shown one, for the right arrow.
		for (int i = _guildSkinInfoIndex + 1; i < _data._lst.Count; ++i) {
			MissionInfo missionInfo = lstMission.Find(x => x.reward_skin_seq == _data._lst[i].id);
			if (missionInfo == null) continue;
			bool rewardPossible = GameGlobal.Instance()._missionManager.IsRewardPossilbeMission(missionInfo) && GuildManager.instance._lstGuildSkinMissionReward.Contains(missionInfo.mission_seq) == false;
			if (rewardPossible) {
				util.SetActiveNew(_c._goBtnRight, true);
				break;
			}
		}
	}

	#region UI 이벤트
	/// <summary>
	/// Checks run in order: member grade, already equipped, not owned, then the guild skin reset
	/// time; each failure shows a toast and stops.
	/// </summary>
	private void OnButton_btn_equip(GameObject go)
	{
		if (GuildManager.instance.GetOwnerGrade() == Define.GUILD_USER_GRADE.GUILD_USER_USER) {
			PopupManager.ShowToastID("error_skin_change_admin");
			return;
		}
		if (_isEquip) {
			PopupManager.ShowToastID("error_skin_change_equip");
			return;
		}
		if (_hasSkin == false) {
			PopupManager.ShowToastID("error_skin_change_has_not");
			return;
		}
		// A positive remainder means the change cooldown is still running; the remaining time is
		// formatted into the toast.
		long leftTime = GuildManager.instance._ownerGuildInfo.guild_skin_reset_time - TimeManager.GetCurrntUTCTime();
		if (leftTime > 0) {
			string strLeftTime = StringManager.Instance().TimeToStr(leftTime, true);
			PopupManager.ShowToastID("error_skin_change_time_limit", new object[]{ strLeftTime });
			return;
		}

		PopupManager.ShowPopupEx(new PopupInfo() {
			popupType = PopupManager.POPUPTYPE.TITLE_OKCANCEL,
			taskName = StringManager.Instance().GetString(_info.skinName),
			message = StringManager.Instance().GetString("agit_skin_confirm"),
			okAction = () => {
				// The skin id is read when OK is pressed, from the index current at that moment.
				NetworkProcess.Instance().Send_CG_CHANGE_GUILD_SKIN(_info.id);
			}
		});
	}

	/// <summary>
	/// Claims the mission reward for the shown skin after the guild activity check passes.
	/// </summary>
	private void OnButton_btn_reward(GameObject go)
	{
		if (GuildManager.instance.ProcessIsGuildActivityPossible(true) == false)
		{
			return;
		}

		List<MissionInfo> lstMission = GameGlobal.Instance()._missionManager.GetMissionList(USER_MISSION_TYPE.MT_GUILD_SKIN);
		MissionInfo missionInfo = lstMission.Find(x => x.reward_skin_seq == _info.id);
		if (missionInfo == null)
		{
			return;
		}

		// Nothing is sent when the mission's rval flag is set.
		if (missionInfo.rval)
		{
			return;
		}

		NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(missionInfo.key);
	}

	/// <summary>
	/// Sends the unlock request keyed by the mission_seq of the skin's mission.
	/// </summary>
	private void OnButton_btn_skin_open(GameObject go)
	{
		if (GuildManager.instance.ProcessIsGuildActivityPossible(true) == false)
		{
			return;
		}
		List<MissionInfo> lstMission = GameGlobal.Instance()._missionManager.GetMissionList(USER_MISSION_TYPE.MT_GUILD_SKIN);
		MissionInfo missionInfo = lstMission.Find(x => x.reward_skin_seq == _info.id);
		if (missionInfo == null)
		{
			return;
		}
		NetworkProcess.Instance().Send_CG_LIBERATION_GUILD_SKIN(missionInfo.mission_seq);
	}

	/// <summary>
	/// Toggles the description popup on each press.
	/// </summary>
	private void OnButton_btn_skin_desc(GameObject go)
	{
		bool visible = _c._goSkinDesc.activeSelf;
		_c._goSkinDesc.SetActive(!visible);
	}

	/// <summary>
	/// Stops at index 0; otherwise moves one skin back and the owner switches the agit map to it.
	/// </summary>
	private void OnButton_btn_left(GameObject go)
	{
		if (_guildSkinInfoIndex == 0)
		{
			return;
		}
		--_guildSkinInfoIndex;
		_owner.ChangeAgitMap(_info.id);
	}

	/// <summary>
	/// Stops at the last index; otherwise moves one skin forward and switches the map.
	/// </summary>
	private void OnButton_btn_right(GameObject go)
	{
		if (_guildSkinInfoIndex >= _data._lst.Count - 1)
		{
			return;
		}
		++_guildSkinInfoIndex;
		_owner.ChangeAgitMap(_info.id);
	}
	#endregion
}
