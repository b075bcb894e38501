/*
 * Chooses which in-app package offer applies to the current user and shows its popup. The
 * monthly-limited condition is the first entry in the data manager's condition list whose type,
 * user level range, VIP grade and VIP experience all match. The lobby display also needs the
 * previous scene to be the game scene and the static flag to be set elsewhere. Display cooldowns
 * are kept in PlayerPrefs in the units of GetCurrntUTCTime, and GetAvailableIapPackage refills one
 * shared static list on every call.
 */
using System.Collections.Generic;
using GodLib;

public static class IapPackageHelper
{
	/// <summary>
	/// Public and mutable. IsAbleLimitInAppPackageLobbyDisplay refuses to show the lobby popup
	/// while this is false.
	/// </summary>
	public static bool _isPrevMatchPlayedForLimitInAppPackage = false;
	/// <summary>
	/// Each GetAvailableIapPackage call clears and returns this same instance, so a list kept from
	/// an earlier call changes under its holder.
	/// </summary>
	static List<IAP_PACKAGE_CONDITION> _lstAvailablePackage = new List<IAP_PACKAGE_CONDITION>();

	public static IAP_PACKAGE_CONDITION GetIapVipPackageCondition(out long limitTime)
	{
		limitTime = 0;

		return null;
	}

	public static IAP_PACKAGE_CONDITION GetLimitMonthlyPackageCondition()
	{
		IAP_PACKAGE_CONDITION ret = null;

		// 조건을 만족하는 지를 확인. (유저의 레벨, VIP 등급에 따라)
		int userLevel = DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp);
		bool isMatchedVipCondition = false;
		bool isMatchedExpCondition = false;
		foreach (var packageCondition in DataManager.instance._lstIapPackageCondition)
		{
			if (packageCondition.packageType == IAP_PACKAGE_CONDITION_TYPE.MonthLimitPackage)
			{
				// Both level bounds are inclusive. Within the range, a vipLevel or vipExp of -1
				// ignores that field; otherwise the grade must equal vipLevel and VIP experience
				// must be at least vipExp. For example, vipLevel -1 with vipExp 500 matches any
				// grade that has 500 or more experience.
				if (userLevel >= packageCondition.minUserLevel && userLevel <= packageCondition.maxUserLevel)
				{
					isMatchedVipCondition = (packageCondition.vipLevel == -1 || packageCondition.vipLevel == GameGlobal.Instance().curUserVipInfo.grade);
					isMatchedExpCondition = (packageCondition.vipExp == -1 || packageCondition.vipExp <= GameGlobal.Instance().privileageInfo.vip_exp);
					if (isMatchedVipCondition && isMatchedExpCondition)
					{
						ret = packageCondition;
						// Only the first matching entry in list order is returned; null means none
						// matched.
						break;
					}
				}
			}
		}

		return ret;
	}

	public static void ShowPacakagePopup(IAP_PACKAGE_CONDITION packageCondition, long limitTime = -1)
	{
		// condition이 없는 경우
		if (packageCondition == null)
		{
			return;
		}

		if (packageCondition.packageType == IAP_PACKAGE_CONDITION_TYPE.VipLevelUpPackage)
		{
			ShowPopupIapPackages(packageCondition, limitTime);
		}
		else if (packageCondition.packageType == IAP_PACKAGE_CONDITION_TYPE.MonthLimitPackage)
		{
			// The default limitTime of -1 forces the monthly popup. Any other value goes through
			// the lobby checks and the cooldown.
			if (limitTime == -1)
			{
				IapPackageHelper.ShowPacakagePopup_InAppLimitMonthly(true);
			}
			else
			{
				IapPackageHelper.ShowPacakagePopup_InAppLimitMonthly(false);
			}
		}
		else
		{
			MLog.LogError("Invalid PackageType:" + packageCondition.packageType);
		}
	}

	static void ShowPopupIapPackages(IAP_PACKAGE_CONDITION packageCondition, long limitTime)
	{
		// condition이 없는 경우
		if (packageCondition == null)
		{
			return;
		}

		// 패키지 정보가 없는 경우
		if (!DataManager.instance.iapPackageMap.ContainsKey(packageCondition.iapPackageProductID))
		{
			return;
		}

		IAP_PACKAGE_INFO packageInfo = DataManager.instance.iapPackageMap[packageCondition.iapPackageProductID];
		// Returns without showing anything when the pricing check on the package fails.
		if (false == util.CheckSubDollarPricing(packageInfo))
			return;

		// 보여줄 수 있는 시간과 경과 시간 계산
		int showRemainTime = UnityEngine.PlayerPrefs.GetInt(PlayerPrefsKey.IAP_PACKAGE_SHOW_REMAIN_TIME(packageInfo.productID), 0);
		if (0 < limitTime)
		{
			// A positive limitTime stores now + limitTime as the next allowed time, for example
			// now 1000 and limitTime 3600 store 4600. The check below still uses the value read
			// before this write, so the new window only applies from the next call.
			UnityEngine.PlayerPrefs.SetInt(PlayerPrefsKey.IAP_PACKAGE_SHOW_REMAIN_TIME(packageInfo.productID), (int)TimeManager.GetCurrntUTCTime() + (int)limitTime);
		}

		// Shows when limitTime is -1, when no time was ever stored (0), or when the stored time
		// has passed.
		if (limitTime == -1 || showRemainTime == 0 || TimeManager.GetCurrntUTCTime() > showRemainTime)
		{
			// 팝업
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.IAP_PACKAGE;
			POPUP_popup_iap_packages.ARG arg = new POPUP_popup_iap_packages.ARG();
			arg._packageCondition = packageCondition;
			arg._packageInfo = packageInfo;
			popupInfo.arg = arg;
			PopupManager.ShowPopupEx(popupInfo);
		}
	}

	public static List<IAP_PACKAGE_CONDITION> GetAvailableIapPackage()
	{
		_lstAvailablePackage.Clear();

		// VIP 레벨업 패키지
		long limitTime;
		IAP_PACKAGE_CONDITION packageCondition = IapPackageHelper.GetIapVipPackageCondition(out limitTime);
		if (packageCondition != null)
			_lstAvailablePackage.Add(packageCondition);

		// 월한정상품 패키지
		if (GameGlobal.Instance().AllMall.IsExistLimitedInAppPackage())
		{
			packageCondition = IapPackageHelper.GetLimitMonthlyPackageCondition();
			if (packageCondition != null)
				_lstAvailablePackage.Add(packageCondition);
		}
		return _lstAvailablePackage;
	}

	public static void ShowPacakagePopup_InAppLimitMonthly(bool isShowForce = false)
	{
		if (isShowForce)
		{
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.MONTHLY_LIMIT_PACKAGE });
			return;
		}

		if (GameGlobal.Instance().AllMall.IsExistLimitedInAppPackage() == false)
		{
			return;
		}

		if (IsAbleLimitInAppPackageLobbyDisplay())
		{
			// 보여줄 수 있는 시간과 경과 시간 계산
			int showRemainTime = UnityEngine.PlayerPrefs.GetInt(PlayerPrefsKey.IAP_LIMIT_PACKAGE_SHOW_REMAIN_TIME, 0);
			// The stored value is the time from which the popup may show again. With no stored key
			// it reads 0, so the popup shows.
			if (showRemainTime < TimeManager.GetCurrntUTCTime())
			{
				PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.MONTHLY_LIMIT_PACKAGE });
			}
		}
	}

	public static bool IsAbleLimitInAppPackageLobbyDisplay()
	{
		// 이전 게임플레이 씬도 게임씬이 아닌 경우, 팝업을 표시하지 않음.
		if (GameGlobal.Instance().GetPrevScene() != GameGlobal.SCENE.SCENE_GAME || !_isPrevMatchPlayedForLimitInAppPackage)
		{
			return false;
		}

		IAP_PACKAGE_CONDITION condition = GetLimitMonthlyPackageCondition();
		if (condition == null)
		{
			return false;
		}

		return true;
	}

	public static List<IAP_PACKAGE_CONDITION> GetAllPackageForAppleReview()
	{
		// Returns the data manager's own list reference, so changes made by the caller affect that
		// list.
		return DataManager.instance._lstIapPackageCondition;
	}
}
