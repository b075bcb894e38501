using UnityEngine;

/// <summary>
/// Notice shown in the lobby when the guide mission in progress is completed: the mission's title
/// and its reward, which is taken in the guide-mission pop-up. OK closes it.
/// </summary>
public class POPUP_common_popup_guide_mission_complete_alert : POPUP_Base
{
	class Comp
	{
		public UILabel _lblTitle;
		public UILabel _lblReward;
		public ITEM_alltype_icon _itemReward;
	}

	Comp _c = new Comp();

	private void InitComponent()
	{
		_c._lblTitle = util.GetComponent<UILabel>(gameObject, "mission_title");
		_c._lblReward = util.GetComponent<UILabel>(gameObject, "mission_reward/lb_reward");
		PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "mission_reward/reward/PI_ITEM");
		pi.Initialize();
		_c._itemReward = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);

		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok");
		_cbClickBackBoard = OnButton_btn_ok;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		// arg is the completed guide mission (MissionManager.ProcessGuideMissionComplete).
		MissionInfo mission = _PopupInfo.arg as MissionInfo;

		_c._lblTitle.text = StringManager.Instance().GetString(mission.mission_title);
		_c._lblReward.text = StringManager.Instance().GetItemCountString(mission.reward);
		_c._itemReward.Initialize(mission.reward);
	}

	private void OnButton_btn_ok(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
