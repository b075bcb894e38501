/*
 * Presents a purchasable package popup showing its title or items and before/sale prices, and
 * forwards a purchase to the billing controller. `OnInitialized` reads the arg, then fills the
 * title/item section and the price labels. Purchasing opens a separate confirmation popup and
 * closes this one at once. `RequestPackageBuy` runs later from that confirmation's OK action. It
 * reads only `_arg` and global settings, so it does not depend on this popup's widgets still
 * existing.
 */
using Welmeza;
using GodLib;
using UnityEngine;

public class POPUP_popup_iap_packages : POPUP_Base
{
	public class ARG
	{
		public IAP_PACKAGE_CONDITION _packageCondition;

		public IAP_PACKAGE_INFO _packageInfo;
	}

	private ARG _arg;

	private GameObject _goIconMyCard;

	public override void OnInitialized()
	{
		base.OnInitialized();
		_arg = (_PopupInfo.arg as ARG);
		UIEventListener.Get(util.Find(base.gameObject, "btn_purchase")).onClick = OnButton_btn_purchase;
		UIEventListener.Get(util.Find(base.gameObject, "btn_close")).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
		_goIconMyCard = util.Find(base.gameObject, "btn_purchase/ico_mycard");
		util.MyCardOnOff(_goIconMyCard);
		SetUI_TitleAndItem();
		SetUI_Price();
	}

	public void OnButton_btn_close(GameObject btnobj)
	{
		// Closes by popup type with a new info object rather than by passing `_PopupInfo`.
		PopupManager.ClosePopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.IAP_PACKAGE
		}, base.gameObject);
	}

	public void OnButton_btn_purchase(GameObject btnobj)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.SHOP_BUY,
			okAction = delegate
			{
				RequestPackageBuy();
			},
			message = StringManager.Instance().GetPopupMessage("p_popup3", StringManager.GetDisplayString(_arg._packageInfo.nameIndex, _arg._packageInfo.rewardItemInfo))
		});
		PopupManager.ClosePopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.IAP_PACKAGE
		}, base.gameObject);
	}

	private void SetUI_TitleAndItem()
	{
		// Only the VIP level-up package type is handled; any other type leaves both sections as
		// they are and logs an error.
		if (_arg._packageCondition.packageType == IAP_PACKAGE_CONDITION_TYPE.VipLevelUpPackage)
		{
			util.Find(base.gameObject, "Start_Package").SetActive(false);
			util.Find(base.gameObject, "VIP_Package").SetActive(true);
			// The offered package is for the next VIP level. For example, `vipLevel` 3 gives
			// `setVIP` 4, so only `item_vip4_package` stays active.
			int setVIP = _arg._packageCondition.vipLevel + 1;
			util.GetComponent<UILabel>(base.gameObject, "VIP_Package/title_vip/lblDesc").text = StringManager.Instance().GetSpecialString("IAP_PACKAGE_POPUP_VIP_TITLE", setVIP);
			string itemPathFormat = "VIP_Package/item_vip{0}_package";
			// Every slot from 3 to 6 is hidden first, so a `setVIP` outside that range leaves all
			// of them hidden.
			for (int i = 3; i <= 6; i++)
			{
				GameObject goItem = util.Find(base.gameObject, string.Format(itemPathFormat, i));
				goItem.SetActive(false);
				if (i == setVIP)
				{
					goItem.SetActive(true);
				}
			}
		}
		else
		{
			MLog.LogError("Error - Not Handle Here!!" + _arg._packageCondition.packageType);
		}
	}

	private void SetUI_Price()
	{
		// The struck-through price comes from `beforePrice` alone; the sale price is derived from
		// the whole package info.
		string priceTierString = DataManager.instance.GetPriceTierString(_arg._packageInfo.beforePrice);
		string priceTierString2 = DataManager.instance.GetPriceTierString(_arg._packageInfo);
		util.GetComponent<UILabel>(base.gameObject, "btn_purchase/money/before_price").text = priceTierString;
		util.GetComponent<UILabel>(base.gameObject, "btn_purchase/money/sale_price").text = priceTierString2;
	}

	/// <summary>
	/// Chooses the product ID field that matches the configured market and passes it to the billing
	/// controller together with the mall sequence, the point price tier and the display name.
	/// </summary>
	private void RequestPackageBuy()
	{
		string productId = string.Empty;
		int priceTier_MyCardPoint = DataManager.instance.GetPriceTier_MyCardPoint(_arg._packageInfo.displayPrice);
		string displayString = StringManager.GetDisplayString(_arg._packageInfo.nameIndex, _arg._packageInfo.rewardItemInfo);
		if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.Google)
		{
			productId = _arg._packageInfo.productID_Google;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GooglePlayStore_OneStore)
		{
			productId = _arg._packageInfo.productID_Google;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GooglePlayStore_Phone)
		{
			productId = _arg._packageInfo.productID_Google;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GooglePlayStore_Global)
		{
			productId = _arg._packageInfo.productID_Google;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.OneStore)
		{
			productId = _arg._packageInfo.productID_OneMarket;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.Apple)
		{
			productId = _arg._packageInfo.productID_Apple;
		}
		else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GooglePlayStore_TestFlight)
		{
			productId = _arg._packageInfo.productID_Google;
		}
		// A market that matches no branch leaves `productId` as the empty string.
		DradevoBillingController.instance.BuyPackageItem(_arg._packageInfo.mallSeq, productId, priceTier_MyCardPoint, displayString);
	}
}
