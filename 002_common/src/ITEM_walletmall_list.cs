/*
 * Shows one wallet-mall product row. Initialize accepts only a MALL_INFO with mallType 5 whose
 * productID exists in DataManager's wallet-mall table for its mallIndex. It then looks up
 * components and fills in the name, image, price tier, VIP icon, purchase count and bonus. The
 * purchase button checks VIP grade and opens a confirm popup whose OK action is CheckWallet.
 * CheckWallet rechecks cash, the buy limit and VIP grade before sending the buy request.
 */
using UnityEngine;
using System.Linq;
using GodLib;

public class ITEM_walletmall_list : UIRootEx
{
	private WALLET_MALL_INFO _walletMallInfo;
	private MALL_INFO _mall_info;

	private UILabel _uiLabelItemName;
	private UITexture _uiTextureItem;
	private GameObject _goSoldOut;
	private UILabel _uiLabelPrice;
	private UILabel _uiLabelCount;
	private UITexture _uiTextureVipLimit;

	private GameObject _goBonus = null;
	private UITexture _uiTextureBonusIco = null;
	private UILabel _uiLabelBonusValue = null;

	void InitComponent()
	{
		_uiLabelItemName = util.GetComponent<UILabel>(gameObject, "Anchor/ItemInfo/ItemName/lblItemName");
		_uiTextureItem = util.GetComponent<UITexture>(gameObject, "Anchor/ItemInfo/item/item_texture");
		_goSoldOut = util.Find(gameObject, "Anchor/complete");
		_goSoldOut.SetActive(false);
		_uiLabelPrice = util.GetComponent<UILabel>(gameObject, "Anchor/btn_purchase/lblPrice");
		_uiLabelCount = util.GetComponent<UILabel>(gameObject, "Anchor/count/Label");
		_uiTextureVipLimit = util.GetComponent<UITexture>(gameObject, "Anchor/vip_limit/icon");

		_goBonus = util.Find(gameObject, "Anchor/bonus_same");
		_uiTextureBonusIco = util.GetComponent<UITexture>(gameObject, "Anchor/bonus_same/icon");
		_uiLabelBonusValue = util.GetComponent<UILabel>(gameObject, "Anchor/bonus_same/Label");

		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_purchase")).onClick = OnButton_SHOP_LIST;
	}


	public void Initialize(MALL_INFO mall_info)
	{
		// Both early returns leave the components unlooked-up and _walletMallInfo null.
		if (mall_info.mallType != 5)
			return;

		// mallIndex must already be a key in _walletMallMap; only productID is tested.
		if (!DataManager.instance._walletMallMap[mall_info.mallIndex].ContainsKey(mall_info.productID))
			return;

		InitComponent();
		_mall_info = mall_info;
		_walletMallInfo = DataManager.instance._walletMallMap[mall_info.mallIndex][mall_info.productID];

		_uiLabelItemName.text = StringManager.GetDisplayString(_walletMallInfo.nameIndex, _walletMallInfo.rewardItemType, -1, _walletMallInfo.rewardItemValue);

		var textureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, _walletMallInfo.displayResource);
		UtilForNGUI.SetTexture2(_uiTextureItem, textureName);

		// The price tier follows purchases so far, capped at index 11: a buyCount of 3 reads
		// cashPrice[3], and 15 reads cashPrice[11].
		int buyIndex = mall_info.userInfo.buyCount;
		if (buyIndex >= 12)
			buyIndex = 11;
		var buyPrice = _walletMallInfo.cashPrice[buyIndex];
		// N0 formats with group separators and no decimals, in the game's culture.
		_uiLabelPrice.text = buyPrice.ToString("N0", ResourceManager.GetCultureInfo());

		UtilForNGUI.SetTexture2(_uiTextureVipLimit, StringManager.Instance().GetTextureNameVIP(_walletMallInfo.vipGrade));

		int buyLimit = mall_info.buyLimit;
		// A buyLimit of 0 or less means unlimited, so the count label is hidden. Otherwise it
		// reads, for example, 2 of 5, and the sold-out overlay appears once the count reaches the
		// limit.
		if (buyLimit > 0) {
			int buyCount = mall_info.userInfo.buyCount;
			_uiLabelCount.text = string.Format(StringManager.Instance().GetString("Craft_MinMax_Count"), buyCount, buyLimit);
			if (buyCount >= buyLimit)
				_goSoldOut.SetActive(true);
		} else
			_uiLabelCount.gameObject.SetActive(false);

		// The bonus stays hidden unless a bonus entry exists. The loop covers at most three
		// rewards and stops at the first one with item type 0. Every pass writes the same icon and
		// label, so the last non-empty reward is the one shown.
		_goBonus.SetActive(false);
		var bonus_info_list = GameGlobal.Instance().AllMall.GetBonusInfoList(Define.PRODUCT_TYPE.PRODUCT_TYPE_WALLET_MALL);
		if (bonus_info_list != null && bonus_info_list.ContainsKey(_mall_info.mallIndex) && bonus_info_list[_mall_info.mallIndex].ContainsKey(_mall_info.productID) && bonus_info_list[_mall_info.mallIndex].ContainsKey(_mall_info.productID))
		{
			PRODUCT_BONUS_INFO productBonus = bonus_info_list[_mall_info.mallIndex][_mall_info.productID].FirstOrDefault();
			for (int i = 0; i < 3; ++i)
			{
				REWARD_ITEM_INFO bonus_reward = productBonus.bonusReward[i];
				if (bonus_reward.reward_ItemType == 0)
					break;

				string icon_ingame_name = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)bonus_reward.reward_ItemType, bonus_reward.reward_iteminfoID);
				UtilForNGUI.SetTexture2(_uiTextureBonusIco, icon_ingame_name);

				string itemCountString = StringManager.Instance().GetItemCountString(bonus_reward, true);
				_uiLabelBonusValue.text = itemCountString;
				_goBonus.SetActive(true);
			}
		}
	}
	public void OnButton_SHOP_LIST(GameObject btnobj)
	{
		// The VIP grade is checked before the confirm popup opens. CheckWallet checks it again on
		// OK.
		if (GameGlobal.Instance().curUserVipInfo.grade < _walletMallInfo.vipGrade)
		{
			PopupManager.ShowToastID("s2653");
			return;
		}
		string nameID = string.Empty;
		if (_walletMallInfo != null)
			nameID = _walletMallInfo.nameIndex;
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.SHOP_BUY_FOOL;
		popupInfo.message = StringManager.Instance().GetPopupMessage("p_popup3", StringManager.GetDisplayString(nameID, _walletMallInfo.rewardItemType, -1, _walletMallInfo.rewardItemValue));
		popupInfo.okAction = CheckWallet;
		PopupManager.ShowPopupEx(popupInfo);
		if (popupInfo.popupType == PopupManager.POPUPTYPE.SHOP_BUY_FOOL)
		{
			// The popup is looked up after showing it, so it can be set to the wallet slot type.
			POPUP_shop_buy_fool_popup popup = GUIManager.Instance.GetPopupRoot<POPUP_shop_buy_fool_popup>();
			if (popup != null)
				popup.SetType(GameGlobal.SHOP_SLOT_TYPES.WALLET);
		}
	}
	public void CheckWallet()
	{
		if (_walletMallInfo != null && _mall_info != null)
		{
			// The price is recomputed with the same cap as Initialize. Cash, buy limit and VIP are
			// checked in that order, and the first failure returns without sending.
			int buyIndex = _mall_info.userInfo.buyCount;
			if (buyIndex >= 12)
				buyIndex = 11;
			var buyPrice = _walletMallInfo.cashPrice[buyIndex];
			if (!util.CheckWallet(Define.ITEM_TYPE.ITEM_TYPE_CASH, buyPrice))
				return;

			if (_mall_info.buyLimit > 0 && _mall_info.buyLimit <= _mall_info.userInfo.buyCount)
			{
				PopupManager.ShowToastID("TIME_OVER_SELLING_ITEM");
				return;
			}

			if (_walletMallInfo.vipGrade > GameGlobal.Instance().curUserVipInfo.grade)
			{
				PopupManager.ShowToastID("s_VIP_level");
				return;
			}

			NetworkProcess.Instance().Send_CG_BUY_WALLET_MALL(_mall_info.seq, _mall_info.productID);
			return;
		}
		// Reached only when either field is null, for example after Initialize returned early.
		MLog.LogError("ITEM_shop_list - logic Error - Do Not ComeHere!!!");
	}
	public MALL_INFO GetMallInfo()
	{
		return _mall_info;
	}
}
