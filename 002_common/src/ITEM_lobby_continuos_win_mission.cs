/*
 * Shows one row of a win-target mission: the target count, the reward icon and amount, and one of
 * three button states. Awake looks up the widgets, and Initialize stores the mission and redraws
 * the row. OnRewarded marks the mission claimed, redraws the row into its completed state and
 * shows the reward popup.
 */
using UnityEngine;
using GodLib;

public class ITEM_lobby_continuos_win_mission : MonoBehaviour 
{
	UILabel							_lblWinCount;

	GameObject						_goBtnNot;
	GameObject						_goBtnReward;
	GameObject						_goBtnComplete;

	UITexture						_txtrRewardItem;
	UILabel							_lblRewardItemValue;

	private	MissionInfo				_missionInfo;

	void Awake()
	{
		InitComponent();
	}
	
	private void	InitComponent()
	{
		_lblWinCount				= util.GetComponent<UILabel>(gameObject, "Sprite/lblWinCount");

		_goBtnNot					= util.Find(gameObject, "btn_not");
		_goBtnReward				= util.Find(gameObject, "btn_reward");
		_goBtnComplete				= util.Find(gameObject, "btn_complete");
		
		_txtrRewardItem				= util.GetComponent<UITexture>(gameObject, "RewardItem/txtrItem");
		_lblRewardItemValue			= util.GetComponent<UILabel>(gameObject, "RewardItem/Label");

		// Binds the child named btn_reward to OnClaim, using the child's name.
		UtilForNGUI.ButtonEventSet(this, "btn_reward", OnClaim);

	}
	
	public void		Initialize(MissionInfo info)
	{
		_missionInfo				= info;
		
		Refresh();
	}
	
	
	void	Refresh()
	{
		// All three buttons are hidden first so exactly one is shown below.
		_goBtnNot.SetActive(false);
		_goBtnReward.SetActive(false);
		_goBtnComplete.SetActive(false);

		// The label shows the target value, not the current progress cval.
		_lblWinCount.text			= _missionInfo.complete.value.ToString();

		// A missing reward only skips the icon and amount. The button state below is still set.
		if(_missionInfo.reward == null)
		{
			MLog.LogError("continuos_win_mission missionInfo.reward is NULL!. iid:" + _missionInfo.iid);
		}
		else
		{
			string TexturePathName		= StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_missionInfo.reward.reward_ItemType, _missionInfo.reward.reward_iteminfoID);
			UtilForNGUI.SetTexture2(_txtrRewardItem, TexturePathName);
			_lblRewardItemValue.text	= _missionInfo.reward.reward_iteminfo_value.ToString();
		}
		
		// Progress at or past the target with rval set means already claimed; rval unset
		// means claimable.
		if(_missionInfo.cval >= _missionInfo.complete.value)
		{
			if(_missionInfo.rval)
			{
				_goBtnComplete.SetActive(true);
			}
			else
			{
				_goBtnReward.SetActive(true);
			}
		}
		else
		{
			_goBtnNot.SetActive(true);
		}
	}

	private void	OnClaim(GameObject btnObj)
	{
	}

	void			OnRewarded()
	{
		// rval is set before Refresh so the row switches from the reward button to the complete
		// button.
		_missionInfo.rval = true;

		Refresh();
		
		// 미션 보상 획득 팝업.
		POPUP_common_popup_mission_achievements_rewarded.Arg arg = new POPUP_common_popup_mission_achievements_rewarded.Arg();
		arg.reward = _missionInfo.reward;
		arg.spriteName		= "mission_title_mission";
		// The popup description is the mission text formatted with the target value.
		arg.desc			= StringManager.Instance().GetSpecialString(_missionInfo.desc, _missionInfo.complete.value, null, null, null);
		
		PopupManager.ShowPopupEx( new PopupInfo() { popupType = PopupManager.POPUPTYPE.MISSION_REWARD, isLock = true, arg = arg });
	}

}
