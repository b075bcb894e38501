/*
 * Looks up the IAP starter-package product and decides when its popup may open. GetIapPackageInfo
 * maps a start-package type through DataManager's start-package table to an entry in
 * iapPackageMap. It logs and returns null when either lookup misses, and returns null without a
 * log when util.CheckSubDollarPricing rejects the product. ShowStartPacakagePopup opens the popup
 * directly when forced. Otherwise it needs IsConditionSatisfied and a once-a-day timestamp kept in
 * PlayerPrefs. The shop getter applies the same condition to the FIRST package.
 */
using UnityEngine;
using GodLib;

public static class IapStartPackageHelper
{
	public static IAP_PACKAGE_INFO GetIapPackageInfo(UIDefine.START_PACKAGE_TYPE startPackageType)
	{
		if ( !DataManager.instance._mapIapStartPackageInfo.ContainsKey(startPackageType) )
		{
			MLog.LogError("IapStartPackageHelper - Not Exist StartPackageType:" + startPackageType);
			return null;
		}
		
		IAP_START_PACKAGE_INFO startPackageInfo = DataManager.instance._mapIapStartPackageInfo[startPackageType];

		if ( !DataManager.instance.iapPackageMap.ContainsKey(startPackageInfo.iapPackageProductID) )
		{
			MLog.LogError("IapStartPackageHelper - Not Exist iapPackageMap:" + startPackageInfo.iapPackageProductID);
			return null;
		}

		IAP_PACKAGE_INFO iapPackageInfo = null;
		iapPackageInfo = DataManager.instance.iapPackageMap[startPackageInfo.iapPackageProductID];

		if ( !util.CheckSubDollarPricing(iapPackageInfo) )
			return null;

		return iapPackageInfo;
	}

	/// <summary>
	/// isShowForce == true 이면 조건에 상관없이 팝업 보여줌
	/// </summary>
	public static void ShowStartPacakagePopup(bool isShowForce = false)
	{
		if ( isShowForce )
		{
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.IAP_START_PACKAGE
			});
			return;
		}

		if ( !IsConditionSatisfied() )
			return;

		// 하루에 한번만 보여주기
		int nextRemainTime = PlayerPrefs.GetInt(PlayerPrefsKey.IAP_START_PACKAGE_REMAIN_TIME, 0);
		// The stored value is an absolute UTC second count, and 0 means the popup was never shown.
		// Example: a popup shown at time 1000 stores 87400, so it stays suppressed until the
		// current time passes 87400.
		if ( nextRemainTime == 0 || TimeManager.GetCurrntUTCTime() > nextRemainTime )
		{
			// The next allowed time is saved before the popup opens, and the UTC time is truncated
			// to int.
			PlayerPrefs.SetInt(PlayerPrefsKey.IAP_START_PACKAGE_REMAIN_TIME, (int)TimeManager.GetCurrntUTCTime() + 86400);
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.IAP_START_PACKAGE
			});
		}
	}

	/// <summary>
	/// 용사의 시작 스페셜 (IAP 스타터 패키지) 표시 조건 체크
	/// </summary>
	static bool IsConditionSatisfied()
	{
		int iapStartPackageShowLevel = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.START_PACKAGE_SHOW_USERLEVEL);
		int curUserlevel = util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp);

		if ( curUserlevel < iapStartPackageShowLevel )
			return false;

		// 패키지 구매 완료
		if ( GameGlobal.Instance().privileageInfo.firstBuyIAP && GameGlobal.Instance().privileageInfo.secondBuyIAP )
			return false;

		// 구매시간이 초과
		if ( GameGlobal.Instance().privileageInfo.startPackageLimitTime != 0L && GameGlobal.Instance().privileageInfo.startPackageLimitTime < TimeManager.GetCurrntUTCTime() )
			return false;


		// Reached only when the user level meets the configured threshold, at least one of the two
		// purchases is still open, and startPackageLimitTime is 0 (no deadline) or not yet past.
		return true;
	}

	public static bool CanBuy()
	{
		// Checks only the two purchase flags; level and deadline are not considered here.
		if ( GameGlobal.Instance().privileageInfo.firstBuyIAP && GameGlobal.Instance().privileageInfo.secondBuyIAP) 
			return false;
		return true;
	}

	public static void RefreshPopup()
	{
		POPUP_popup_iap_start_package popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.IAP_START_PACKAGE) as POPUP_popup_iap_start_package;
		if ( popup != null )
			popup.Refresh();
	}



	public static IAP_START_PACKAGE_INFO GetPackageForShopItem()
	{

		if ( !IsConditionSatisfied() )
			return null;

		// Indexes the table directly, so a missing FIRST entry throws KeyNotFoundException instead
		// of returning null.
		return DataManager.instance._mapIapStartPackageInfo[UIDefine.START_PACKAGE_TYPE.FIRST];
	}
	
	public static IAP_START_PACKAGE_INFO GetPackageForShopItemForAppleReview()
	{
		// Skips IsConditionSatisfied, so this returns the FIRST package regardless of level,
		// purchases or deadline.
		return DataManager.instance._mapIapStartPackageInfo[UIDefine.START_PACKAGE_TYPE.FIRST];
	}
}
