/*
 * Shows a single reward item and its count, and when confirmed runs the caller's OK action and
 * closes. If the guide mission popup is open, confirming also triggers one of its two reward
 * animations. `OnInitialized` must run `InitComponent` before it reads `_arg`, because it fills
 * widgets that method caches.
 */
using UnityEngine;

public class POPUP_mission_popup_reward_alert : POPUP_Base
{
	public class ARG
	{
		public REWARD_ITEM_INFO reward;
		public bool _isGuideMission;

		/// <summary>
		/// Stays at -1 unless set. Only a positive value selects the extra-reward animation.
		/// </summary>
		public long extraSeq = -1L;
	}

	private UILabel _lblCount;

	private ITEM_alltype_icon _item;

	private GameObject _goMailBoxMessage;

	private ARG _arg;

	private void InitComponent()
	{
		PrefabInstance component = util.GetComponent<PrefabInstance>(base.gameObject, "PI_ITEM");
		component.Initialize();
		_item = util.GetOrAddComponent<ITEM_alltype_icon>(component.Instance);
		_lblCount = util.GetComponent<UILabel>(base.gameObject, "Label_reward");
		_goMailBoxMessage = util.Find(base.gameObject, "Label");
		UIEventListener.Get(util.Find(base.gameObject, "btn_ok")).onClick = OnButton_btn_ok;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok");
		_cbClickBackBoard = OnButton_btn_ok;
	}

	private void OnButton_btn_ok(GameObject btn_obj)
	{
		// The action is cleared after it runs, so a second press before the popup closes does not
		// repeat it.
		if (_PopupInfo.okAction != null)
		{
			_PopupInfo.okAction();
			_PopupInfo.okAction = null;
		}
		POPUP_common_popup_guide_mission popupRoot = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_guide_mission>();
		if (popupRoot != null)
		{
			if (_arg.extraSeq > 0)
			{
				popupRoot.PlayExtraRewardAnimation(_arg.extraSeq);
			}
			else
			{
				popupRoot.PlayRewardAnimation();
			}
		}
		PopupManager.ClosePopupEx(_PopupInfo, base.gameObject);
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		_arg = (_PopupInfo.arg as ARG);
		_item.Initialize(_arg.reward);
		_lblCount.text = StringManager.Instance().GetItemCountString(_arg.reward);
		// The mailbox message is hidden for guide missions and shown otherwise.
		_goMailBoxMessage.SetActive(!_arg._isGuideMission);
	}
}
