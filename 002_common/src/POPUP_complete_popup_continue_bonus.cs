/*
 * Shows a single bonus reward passed as the popup argument. OnInitialized finds the UI parts, then
 * fills the icon and the count label from the REWARD_ITEM_INFO. It offers a view button only for
 * packages, and the close button hands the popup back to PopupManager.
 */
using UnityEngine;

public class POPUP_complete_popup_continue_bonus : POPUP_Base
{
	private REWARD_ITEM_INFO _bonusRewardItemInfo;
	private UILabel _uiLabelBonusRewardName;
	private ITEM_alltype_icon _icon;
	private GameObject _btnView;

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();

		_bonusRewardItemInfo = (REWARD_ITEM_INFO)_PopupInfo.arg;
		_icon.Initialize(_bonusRewardItemInfo);

		// The view button stays hidden unless util.IsPackage reports a type other than NONE, so
		// OnButton_btn_view is only reachable for packages.
		_btnView.SetActive(util.IsPackage(_bonusRewardItemInfo) != util.PACKAGE_TYPE.NONE);
		_uiLabelBonusRewardName.text = StringManager.Instance().GetItemCountString(_bonusRewardItemInfo, false);
	}

	private void InitComponent()
	{
		_uiLabelBonusRewardName = util.GetComponent<UILabel>(gameObject, "background/item/info_name/Label");
		// The icon component lives on the instance held by the PI_ALLTYPE PrefabInstance, and is
		// added there if missing.
		_icon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "background/item/PI_ALLTYPE").Instance);
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		_btnView = util.Find(gameObject, "background/item/btn_view");
		UIEventListener.Get(_btnView).onClick = OnButton_btn_view;

	}

	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void OnButton_btn_view(GameObject go)
	{
		util.OnPackageOrItemGetInfo(_bonusRewardItemInfo);
	}
}
