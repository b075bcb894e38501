/*
 * Shows a purchasable package popup that lists every reward inside the package, along with
 * before/sale prices. `OnInitialized` fills the title, item slots and prices from the
 * `IAP_PACKAGE_INFO` in the arg and from the item package it points to. Purchasing opens an
 * OK/Cancel popup that carries the package's `probOpenID`, and closes this popup. The purchase
 * request itself runs only from that popup's OK action.
 */
using Welmeza;
using UnityEngine;

public class POPUP_popup_iap_packages_apple_review : POPUP_Base
{
	public class ARG
	{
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
		PopupManager.ClosePopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.IAP_PACKAGE
		}, base.gameObject);
	}

	public void OnButton_btn_purchase(GameObject btnobj)
	{
		// The item package is looked up by the reward's `reward_iteminfoID`. Both the purchase
		// handler and `SetUI_TitleAndItem` depend on this key being present in `_itemPackageMap`.
		ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[_arg._packageInfo.rewardItemInfo.reward_iteminfoID];
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			okAction = delegate
			{
				RequestPackageBuy();
			},
			arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
			{
				_probOpenID = itemPackage.probOpenID,
				_type = 0
			},
			message = StringManager.Instance().GetPopupMessage("p_popup3", StringManager.GetDisplayString(_arg._packageInfo.packageTitle, _arg._packageInfo.rewardItemInfo))
		});
		// Closes by popup type with a new info object rather than by passing `_PopupInfo`.
		PopupManager.ClosePopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.IAP_PACKAGE
		}, base.gameObject);
	}

	private void SetUI_TitleAndItem()
	{
		// The title label shows the localized `packageTitle` string.
		util.GetComponent<UILabel>(base.gameObject, "Start_Package/title_start/img_txt1").text = StringManager.Instance().GetString(_arg._packageInfo.packageTitle);
		ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[_arg._packageInfo.rewardItemInfo.reward_iteminfoID];
		// Slots are matched to rewards by position: reward i goes to `item{i+1}`. A reward with
		// `reward_ItemType` of zero or less hides its slot instead of drawing an icon and count.
		for (int i = 0; i < itemPackage.rewardItemInfo.Length; i++)
		{
			GameObject goSlot = util.Find(base.gameObject, $"Start_Package/item_start_package/item{i + 1}");
			if (itemPackage.rewardItemInfo[i].reward_ItemType > 0)
			{
				ITEM_alltype_icon icon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(goSlot, "PI").Instance);
				icon.Initialize(itemPackage.rewardItemInfo[i]);
				util.GetComponent<UILabel>(goSlot, "text/Label").text = StringManager.Instance().GetItemCountString(itemPackage.rewardItemInfo[i]);
			}
			else
			{
				goSlot.SetActive(false);
			}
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
	/// controller together with the mall sequence, point price tier and the display name built from
	/// `nameIndex`.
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
