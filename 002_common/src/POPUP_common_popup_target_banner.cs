/*
 * IAP ad banner popup: it shows the reward item from DataManager's advertising info, preloads the
 * IAP ad and mirrors a not-today checkbox into GameGlobal. OK, cancel, back key and back board all
 * pass through OnButton_btn_close, which records the show time for the store id; only OK then
 * shows the ad.
 */
using UnityEngine;
using GodLib;

public class POPUP_common_popup_target_banner : POPUP_Base
{

	public class ARG
	{
		public int storeId;
	}

	public POPUP_common_popup_target_banner()
	{

	}


	public override void Initialize()
	{
		base.Initialize();
	}

	private ARG _arg;

	private UIToggle _toggle;
	private UITexture _reward_icon;
	private UILabel _reward_count;
	
	public override void OnInitialized()
	{
		base.OnInitialized();
		// A missing or wrong-typed arg falls back to store id 0, so the close path always has an
		// id to record.
		_arg = _PopupInfo.arg as ARG;
		if (_arg == null)
		{
			_arg = new ARG();
			_arg.storeId = 0;
		}

		_toggle = util.Find(gameObject, "Anchor/checkbox").GetComponent<UIToggle>();
		// The checkbox is stored as 1 or 0 now and again on every click, so GameGlobal matches the
		// toggle even if it is never clicked.
		int isCheck = (_toggle.value == true) ? 1 : 0;
		
		_reward_icon = util.Find(gameObject, "Anchor/item/ico").GetComponent<UITexture>();

		int rewardType = 0;
		int rewardID = 0;
		rewardType = DataManager.instance._advertisingInfo.iapAd_RewardItem.reward_ItemType;
		rewardID = DataManager.instance._advertisingInfo.iapAd_RewardItem.reward_iteminfoID;
		
		GameGlobal.Instance().NOT_TODAY_SHOW_IAP_TARGET_AD = isCheck;

		string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)rewardType, rewardID);
		UtilForNGUI.SetTexture2(_reward_icon, textureName);
		
		_reward_count = util.Find(gameObject, "Anchor/item/Background/label_count").GetComponent<UILabel>();

		long rewardValue = DataManager.instance._advertisingInfo.iapAd_RewardItem.reward_iteminfo_value;
		
		_reward_count.text = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)rewardType, rewardValue, rewardID);
		
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_ok")).onClick = OnButton_Ok;
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_cancel")).onClick = OnButton_Cancel;
		UIEventListener.Get(_toggle.gameObject).onClick = OnButton_Check_Day;
		

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;

		AdManager.Instance.LoadAd(AdManager.ADTYPE.IAP);

	}

	private void OnButton_Check_Day(GameObject btn)
	{
		int isCheck = (_toggle.value == true) ? 1 : 0;
		
		GameGlobal.Instance().NOT_TODAY_SHOW_IAP_TARGET_AD = isCheck;
	}

	private void OnButton_Ok(GameObject btn)
	{
		// The popup is closed and its show time recorded before the ad is shown.
		this.OnButton_btn_close(btn);
		
		AdManager.Instance.ShowAd(AdManager.ADTYPE.IAP);
	}

	private void OnButton_Cancel(GameObject btn)
	{
		OnButton_btn_close(this.gameObject);
	}

	private void OnButton_btn_close(GameObject btn)
	{
		GameGlobal.Instance().DAY_SHOW_IAP_AD_TIME(_arg.storeId, TimeManager.GetCurrntUTCTime());
		
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

}
