/*
 * Decides which popup store offer to show and opens it, through two separate mechanisms. The first
 * walks store-info chains from the data manager. Each root entry is tested against the scene,
 * user, equipped character, dice and skills, wallet, billing history, language, owned items and
 * PlayerPrefs cooldowns; an entry held back only by its cooldown hands over to its
 * nextAppearStoreInfoID, and the first usable ID opens an IAP or shop-package popup. The second,
 * ShowPopup, scans popup store data that has a positive client condition type, skips IDs saved as
 * JSON in PlayerPrefs, and on the first match notifies the server and saves that ID.
 */
using System;
using System.Collections.Generic;
using GodLib;
using UnityEngine;

public static class IapPopupStoreHelper
{
	/// <summary>
	/// Returns the store ID when every condition and both cooldowns pass. Returns -2 when the
	/// conditions pass but a cooldown has not elapsed and a cooldown time was stored. Returns -1
	/// otherwise, including when an equipped skill ID is unknown.
	/// </summary>
	static int CheckTermStoreInfo(IAP_POPUP_STORE_APPEAR_CONDITION appearCondition, IAP_POPUP_STORE_INFO info)
	{
		int userVipGrade = GameGlobal.Instance().curUserVipInfo.grade;
		int userLevel = DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp);
		USER_ITEM_CHARACTER current_character = GameGlobal.Instance().EquipInfo.character;
		// The configured grade bounds are compared with the stored grade plus 2, so a stored grade
		// of 1 is checked as 3.
		int equipCharGrade = current_character.grade + 2;
		int equipCharLevel = Character.ExpToLevel(current_character.iteminfo_char_ID, (Define.CHARACTER_GRADE_TYPE)current_character.grade, current_character.exp);
		int ownCharacterCount = GameGlobal.Instance().Inventory._characterList.Count;
		USER_ITEM_DICE equipDice = GameGlobal.Instance().EquipInfo.dice;
		// The dice grade bounds are compared with enchant_value plus one, so enchant 0 is checked
		// as 1. The map index below throws if the equipped dice ID has no data entry.
		int dice_enchant = (int)equipDice.enchant_value + 1;
		ITEM_DICE dataEquipedDice = DataManager.instance._itemDiceMap[equipDice.iteminfo_dice_ID];
		bool isEquipDiceIsVip = (dataEquipedDice.isVip == 1) ? true : false;

		USER_EQUIP_ITEM_SKILL_LIST skillList = GameGlobal.Instance().EquipInfo.skillList;
		int skillGradeSum = 0;
		ITEM_SKILLCARD itemInfo;
		// Sums the level of every equipped skill slot; the number of slots is the numeric value of
		// the NONE keyword. Any slot whose ID is missing from item data ends the check with -1.
		for (int i = 0; i < (int)Define.SKILL_KEYWORD.NONE; ++i)
		{
			if (!DataManager.instance.GetItemInfo(skillList.skillList[i].iteminfo_skill_ID, out itemInfo))
			{
				MLog.LogWarning("Invalid skill ID:" + skillList.skillList[i].iteminfo_skill_ID);
				return -1;
			}
			skillGradeSum += itemInfo.level;
		}
		int ownSkillCardCount = GameGlobal.Instance().Inventory._skillCardList.Count;
		long userJoyValue = GameGlobal.Instance().WalletInfo.joy_value;
		// Both values are stored per store ID in the units of GetCurrntUTCTime, and are 0 when
		// never stored.
		int buyRemainTime = UnityEngine.PlayerPrefs.GetInt(PlayerPrefsKey.IAP_POPUP_STORE_BUY_REMAIN_TIME(info.storeInfoID), 0);
		int viewRemainTime = UnityEngine.PlayerPrefs.GetInt(PlayerPrefsKey.IAP_POPUP_STORE_VIEW_REMAIN_TIME(info.storeInfoID), 0);
		float total_billing_value = GameGlobal.Instance()._total_billing_value;
		long last_billing_date = GameGlobal.Instance()._last_billing_date;

		// 조건 체크
		bool matchScene = (GameGlobal.Instance().GetCurrentScene() == info.appearSceneType && info.appearCondition == appearCondition);
		// Every min/max range check is inclusive at both ends.
		bool matchVipLevel = info.vipLevelMin <= userVipGrade && userVipGrade <= info.vipLevelMax;
		bool matchUserLevel = info.userLevelMin <= userLevel && userLevel <= info.userLevelMax;
		bool matchEquipCharGrade = info.equipCharGradeMin <= equipCharGrade && equipCharGrade <= info.equipCharGradeMax;
		bool matchEquipCharLevel = info.equipCharLevelMin <= equipCharLevel && equipCharLevel <= info.equipCharLevelMax;
		bool matchOwnCharacterCount = info.ownCharCountMin <= ownCharacterCount && ownCharacterCount <= info.ownCharCountMax;
		bool matchEquipDiceVipLevel = info.equipDiceGradeMin <= dice_enchant && dice_enchant <= info.equipDiceGradeMax;
		bool matchEquipDiceCondition = CheckEquipDiceCondtion(info.equipDiceCondition, isEquipDiceIsVip);
		bool matchEquipSkillGradeSum = info.equipSkillGradeSumMin <= skillGradeSum && skillGradeSum <= info.equipSkillGradeSumMax;
		bool matchOwnSkillCardCount = info.ownSkillCountMin <= ownSkillCardCount && ownSkillCardCount <= info.ownSkillCountMax;
		bool matchJoyValue = info.joyMin <= userJoyValue && userJoyValue <= info.joyMax;
		// Cooldowns add hours converted to seconds. A stored time of 10000 with delayViewHour 2
		// allows the entry from 17200.
		bool matchViewRemainTime = (TimeManager.GetCurrntUTCTime() >= viewRemainTime + info.delayViewHour * 3600);
		bool matchBuyRemainTime = (TimeManager.GetCurrntUTCTime() >= buyRemainTime + info.delayBuyHour * 3600);
		// A chargingCost of 0 disables the spending check. Otherwise total billing must strictly
		// exceed the cost, so spending exactly the cost does not match.
		bool matchCurrentPayment = (total_billing_value > (float)info.chargingCost || info.chargingCost == 0) ? true : false;
		bool matchLastPersedtUtc = (TimeManager.GetCurrntUTCTime() > last_billing_date + info.chargingTime);

		// 언어 체크
		bool matchLang = false;
		// lstDisplayLangType is a semicolon-separated list of codes mapped by GetLangType. "KO;EN"
		// matches Korean or English.
		string[] strArray = info.lstDisplayLangType.Split(new char[] { ';' });
		foreach (string langType in strArray)
		{
			ResourceManager.LANGUAGE_TYPE curlang = GetLangType(langType);
			if (ResourceManager.LangType == curlang)
			{
				matchLang = true;
				break;
			}
		}

		// 보유 스킬 체크
		bool isNotOwnSkillCard = true;
		// The literal "0" means there are no prohibited skill cards. Otherwise, owning any card
		// whose ID is in the semicolon list fails the check. The break only leaves the inner loop,
		// so the remaining IDs are still scanned without changing the result.
		if (!info.lstProhibitedSkillcardID.Equals("0"))
		{
			List<SkillCard> lstOwnSkillCard = GameGlobal.Instance().Inventory._skillCardList;
			string[] idArray = info.lstProhibitedSkillcardID.Split(new char[] { ';' });
			foreach (string skillCardId in idArray)
			{
				foreach (var skillCard in lstOwnSkillCard)
				{
					if (skillCardId.Equals(skillCard.iteminfo_skill_ID.ToString()))
					{
						isNotOwnSkillCard = false;
						break;
					}
				}
			}
		}
		else
		{
			isNotOwnSkillCard = true;
		}

		// 보유 굿즈 체크
		bool isNotOwnGoods = true;
		// The same rule applies to goods, matched against each owned goods _id.
		if (!info.lstProhibitedGoodsID.Equals("0"))
		{
			List<Goods> lstOwnGoods = GameGlobal.Instance().Inventory._lstGoods;
			string[] idArray = info.lstProhibitedGoodsID.Split(new char[] { ';' });
			foreach (string goodsId in idArray)
			{
				foreach (var goods in lstOwnGoods)
				{
					if (goodsId.Equals(goods._id.ToString()))
					{
						isNotOwnGoods = false;
						break;
					}
				}
			}
		}
		else
		{
			isNotOwnGoods = true;
		}

		// 최종 결과
		if (matchScene && matchVipLevel && matchUserLevel && matchEquipCharGrade && matchEquipCharLevel &&
			matchOwnCharacterCount && matchEquipDiceVipLevel && matchEquipDiceCondition && matchEquipSkillGradeSum &&
			matchOwnSkillCardCount && matchJoyValue && matchLang & isNotOwnSkillCard & isNotOwnGoods & matchLastPersedtUtc && matchCurrentPayment)
		{
			if (matchViewRemainTime && matchBuyRemainTime)
			{
				return info.storeInfoID;
			}
			else if (buyRemainTime != 0 || viewRemainTime != 0)
			{
				return -2;
			}
		}

		return -1;
	}

	/// <summary>
	/// While the current entry returns -2, follows nextAppearStoreInfoID recursively until an entry
	/// yields its ID, yields -1, or names an ID missing from the map. ad_storeId is overwritten at
	/// each step, so it ends with the last entry's raw result.
	/// </summary>
	static int CheckBoughtIapPopup(IAP_POPUP_STORE_APPEAR_CONDITION appearCondition, Dictionary<int, IAP_POPUP_STORE_INFO> mapIapPopupStoreInfo, IAP_POPUP_STORE_INFO info, ref int ad_storeId)
	{
		int ret = CheckTermStoreInfo(appearCondition, info);
		ad_storeId = ret;
		// 상점정보(다른 상점)가 열려있는 경우
		if (ret == -2)
		{
			if (mapIapPopupStoreInfo.ContainsKey(info.nextAppearStoreInfoID))
			{
				IAP_POPUP_STORE_INFO nextStoreInfo = mapIapPopupStoreInfo[info.nextAppearStoreInfoID];
				ret = CheckBoughtIapPopup(appearCondition, mapIapPopupStoreInfo, nextStoreInfo, ref ad_storeId);
			}
			else
			{
				ret = -1;
			}
		}

		return ret;
	}

	public static int GetStoreInfoID(IAP_POPUP_STORE_APPEAR_CONDITION appearCondition, ref int ad_storeId)
	{
		List<IAP_POPUP_STORE_INFO> rootSotreInfoList = new List<IAP_POPUP_STORE_INFO>();
		rootSotreInfoList.Clear();

		Dictionary<int, IAP_POPUP_STORE_INFO> mapIapPopupStoreInfo = DataManager.instance.GetMapIapPopupStoreInfo(GameGlobal.Instance().OwnerInfo.accountSeq);
		// Only entries whose searchIndex is Root start a chain. Roots are tried in dictionary
		// enumeration order, and the first result other than -1 is returned.
		foreach (var info in mapIapPopupStoreInfo.Values)
		{
			if (info.searchIndex == (int)IAP_POPUP_STORE_SEARCH_INDEX.Root)
			{
				rootSotreInfoList.Add(info);
			}
		}

		for (int i = 0; i < rootSotreInfoList.Count; ++i)
		{
			IAP_POPUP_STORE_INFO info = rootSotreInfoList[i];
			int ret = CheckBoughtIapPopup(appearCondition, mapIapPopupStoreInfo, info, ref ad_storeId);
			if (ret != -1)
			{
				return ret;
			}
		}

		return -1;
	}

	/// <summary>
	/// 0 accepts any dice, 1 needs a non-VIP equipped dice, and 2 needs a VIP one. Any other value
	/// fails.
	/// </summary>
	static bool CheckEquipDiceCondtion(int equipDiceCondition, bool isEquipDiceIsVip)
	{
		if (equipDiceCondition == 0)
		{
			return true;
		}
		else if (equipDiceCondition == 1)
		{
			if (isEquipDiceIsVip == false)
			{
				return true;
			}
		}
		else if (equipDiceCondition == 2)
		{
			if (isEquipDiceIsVip == true)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Matching is exact and case-sensitive, and split items are not trimmed, so "ko" or " EN" map
	/// to LT_INVALID.
	/// </summary>
	static ResourceManager.LANGUAGE_TYPE GetLangType(string strLangType)
	{
		if (strLangType.Equals("KO"))
		{
			return ResourceManager.LANGUAGE_TYPE.LT_KOREAN;
		}
		if (strLangType.Equals("EN"))
		{
			return ResourceManager.LANGUAGE_TYPE.LT_ENGLISH;
		}
		if (strLangType.Equals("JP"))
		{
			return ResourceManager.LANGUAGE_TYPE.LT_JAPANESE;
		}
		if (strLangType.Equals("CH"))
		{
			return ResourceManager.LANGUAGE_TYPE.LT_CHINESE;
		}
		if (strLangType.Equals("TW"))
		{
			return ResourceManager.LANGUAGE_TYPE.LT_TAIWAN;
		}
		return ResourceManager.LANGUAGE_TYPE.LT_INVALID;
	}

	public static bool ShowPopupStore(IAP_POPUP_STORE_APPEAR_CONDITION appearCondition)
	{
		int ad_storeId = 0;
		int ret = GetStoreInfoID(appearCondition, ref ad_storeId);
		// Negative results mean there is no store to show. 0 goes to the ad branch with
		// ad_storeId, and any positive ID opens the store popup.
		if (ret < 0)
		{
			return false;
		}
		// ads
		else if (ret == 0)
		{
			if (CheckAdStatus())
			{
				var popInfo = new PopupInfo();
				var popArg = new POPUP_common_popup_target_banner.ARG();
				popArg.storeId = ad_storeId;
				popInfo.arg = popArg;
				popInfo.popupType = PopupManager.POPUPTYPE.TARGET_AD;
				PopupManager.ShowPopupEx(popInfo);
				return true;
			}
			else
			{
				return false;
			}
		}

		return ShowPopupStoreByStoreID(ret);
	}

	static bool CheckAdStatus()
	{
		return false;
	}

	public static bool ShowPopupStoreByStoreID(int storeID)
	{
		IAP_POPUP_STORE_INFO storeInfo = DataManager.instance.GetIapPopupStoreInfo(storeID);
		if (storeInfo == null)
		{
			return false;
		}

		// An IAP package ID takes priority over a shop package ID. A positive ID missing from its
		// map falls through to the next branch. With neither usable, a warning is logged and false
		// is returned.
		if (0 < storeInfo.iap_package_productID && DataManager.instance.iapPackageMap.ContainsKey(storeInfo.iap_package_productID))
		{
			// iap popup
			IAP_PACKAGE_INFO packageInfo = DataManager.instance.iapPackageMap[storeInfo.iap_package_productID];
			if (false == util.CheckSubDollarPricing(packageInfo))
				return false;
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.IAP_POPUP_STORE;
			POPUP_popup_iap_popup_store.ARG arg = new POPUP_popup_iap_popup_store.ARG();
			arg._storeInfo = storeInfo;
			arg._packageInfo = packageInfo;
			popupInfo.arg = arg;
			PopupManager.ShowPopupEx(popupInfo);
		}
		else if (0 < storeInfo.shop_package_productID && DataManager.instance._shopPackageInfoMap.ContainsKey(storeInfo.shop_package_productID))
		{
			// goods_popup
			SHOP_PACKAGE_INFO packageInfo = DataManager.instance._shopPackageInfoMap[storeInfo.shop_package_productID];

			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.IAP_POPUP_STORE;
			POPUP_popup_iap_popup_store.ARG arg = new POPUP_popup_iap_popup_store.ARG();
			arg._storeInfo = storeInfo;
			arg._shopPackageInfo = packageInfo;
			popupInfo.arg = arg;
			PopupManager.ShowPopupEx(popupInfo);
		}
		else
		{
			MLog.LogWarning("IAP_POPUP_STORE Error. invalid Package_productID:" + storeInfo.iap_package_productID + ":" + storeInfo.shop_package_productID);
			return false;
		}

		return true;
	}

	public static List<IAP_POPUP_STORE_INFO> GetAllPackageForAppleReview()
	{
		List<IAP_POPUP_STORE_INFO> lstStore = new List<IAP_POPUP_STORE_INFO>();
		Dictionary<int, IAP_POPUP_STORE_INFO> mapIapPopupStoreInfo = DataManager.instance.GetMapIapPopupStoreInfo(GameGlobal.Instance().OwnerInfo.accountSeq);
		foreach (var info in mapIapPopupStoreInfo.Values)
		{
			lstStore.Add(info);
		}
		return lstStore;
	}

	/// <summary>
	/// Saved as JSON in PlayerPrefs through JsonUtility, which needs the Serializable attribute and
	/// a public field to include _lstID.
	/// </summary>
	[Serializable]
	public class POPUP_STORE_SHOWN_ID
	{
		public List<int> _lstID;
	}

	public enum CHECK_TYPE
	{
		ENTER_SCENE = 0,
		SHOW_POPUP,
	}

	public static bool IsClientId(int id)
	{
		// A missing ID in the popup store data returns false.
		var data = DataManager.instance._popupStoreDataList.Find(x => x.id == id);
		if (data == null)
		{
			return false;
		}

		return data.clientConditionType > 0;
	}

	static POPUP_STORE_SHOWN_ID GetPopupStoreShownIndex()
	{
		// A missing or empty stored string, or JSON that fails to parse, gives an object with a
		// new empty list.
		string data = UnityEngine.PlayerPrefs.GetString(PlayerPrefsKey.POPUP_STORE_SHOWN_ID, string.Empty);
		if (string.IsNullOrEmpty(data))
		{
			var emptyShownId = new POPUP_STORE_SHOWN_ID();
			emptyShownId._lstID = new List<int>();
			return emptyShownId;
		}

		POPUP_STORE_SHOWN_ID saveId = null;
		try
		{
			saveId = UnityEngine.JsonUtility.FromJson<POPUP_STORE_SHOWN_ID>(data);
		}
		catch (Exception ex)
		{
			MLog.LogError(ex.ToString());
			saveId = new POPUP_STORE_SHOWN_ID();
			saveId._lstID = new List<int>();
		}

		return saveId;
	}

	/// <summary>
	/// Reads the stored list, adds the ID only if it is absent, and writes the whole list back.
	/// </summary>
	public static void SavePopupstoreShownIndex(int id)
	{
		POPUP_STORE_SHOWN_ID saveId = GetPopupStoreShownIndex();
		if (!saveId._lstID.Contains(id))
		{
			saveId._lstID.Add(id);
		}
		string save = UnityEngine.JsonUtility.ToJson(saveId);
		UnityEngine.PlayerPrefs.SetString(PlayerPrefsKey.POPUP_STORE_SHOWN_ID, save);
	}

	public static void ShowPopupStoreGuide(int storeID, bool isByMailBox = false)
	{
		if (!GUIManager.IsValidScene())
		{
			return;
		}

		// Returns early when the guide popup is already open, so a second one is not stacked.
		if (null != GUIManager.Instance.GetPopupRoot<POPUP_popup_iap_popup_store_guide>())
		{
			return;
		}

		// Calls from the mailbox log and enter with 300; all other calls use 301.
		const int MENU_ID_POPUP_STORE_GUIDE = 300;

		int enterSceneLogId = MENU_ID_POPUP_STORE_GUIDE;
		if (isByMailBox == true)
		{
			WebNetworkMgr.instance.SendPostDradevoTrackerGameLog((long)UIDefine.GAME_LOG_CATEGORY_TYPE.SHOW_POPUPSTORE, "none", MENU_ID_POPUP_STORE_GUIDE, -1, "none");
		}
		else
		{
			enterSceneLogId = 301;
			WebNetworkMgr.instance.SendPostDradevoTrackerGameLog((long)UIDefine.GAME_LOG_CATEGORY_TYPE.SHOW_POPUPSTORE, "none", 301, -1, "none");
		}

		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.POPUP_STORE_GUIDE;
		popupInfo.arg = storeID;
		popupInfo.gameLogEnter = enterSceneLogId;

		PopupManager.ShowPopupEx(popupInfo);
	}

	/// <summary>
	/// type enter : 씬 진입시 확인
	/// type popup : 팝업시 확인
	/// </summary>
	/// <param name="checkType"></param>
	public static bool ShowPopup(CHECK_TYPE checkType = CHECK_TYPE.ENTER_SCENE)
	{
		POPUP_STORE_SHOWN_ID shownID = GetPopupStoreShownIndex();

		// Entries are tried in list order and at most one is shown per call. checkType chooses
		// between the scene-entry rule and the item-slot rule.
		for (int i = 0; i < DataManager.instance._popupStoreDataList.Count; i++)
		{
			var data = DataManager.instance._popupStoreDataList[i];
			if (data.clientConditionType <= 0)
			{
				continue;
			}

			// 구매했다면 패스
			if (shownID._lstID.Contains(data.id))
			{
				continue;
			}

			bool showIt = false;
			if (checkType == CHECK_TYPE.ENTER_SCENE)
			{
				showIt = CheckShowEnterScene(data);
			}
			else
			{
				showIt = CheckShowPopup(data);
			}

			if (showIt)
			{
				// On a match the server is notified and the ID is saved, so later calls skip this
				// entry.
				NetworkProcess.Instance().Send_CG_USER_ENABLE_POPUPSTORE(data.id);
				SavePopupstoreShownIndex(data.id);
				return true;
			}
		}

		return false;
	}

	static bool CheckShowCommon(POPUP_STORE_INFO info)
	{
		// NewUser and ComebackUser entries need the matching stamp; other values that are not
		// AllUsers pass this step.
		if (info.userType != (int)POPUP_STORE_USER_TYPE.AllUsers)
		{
			if (info.userType == (int)POPUP_STORE_USER_TYPE.NewUser && false == util.IsNewbeStampUser())
			{
				return false;
			}

			if (info.userType == (int)POPUP_STORE_USER_TYPE.ComebackUser && false == util.IsCombackStampUser())
			{
				return false;
			}
		}

		if (info.scene != (int)GameGlobal.Instance().GetCurrentScene())
		{
			return false;
		}

		GameGlobal gg = GameGlobal.Instance();
		int userLevel = util.GetUserLevel(gg.OwnerInfo.exp);
		// Both level bounds are inclusive, and so are the VIP grade bounds below.
		if (info.minLevel > userLevel || userLevel > info.maxLevel)
		{
			return false;
		}

		var vipInfo = gg.curUserVipInfo;
		if (info.minVip > vipInfo.grade || vipInfo.grade > info.maxVip)
		{
			return false;
		}

		return true;
	}

	static bool CheckShowPopup(POPUP_STORE_INFO info)
	{
		if (!CheckShowCommon(info))
		{
			return false;
		}

		if (info.clientConditionType == (int)POPUP_STORE_CLIENT_CONDITION_TYPE.MyItem)
		{
			// The free instance item privilege disables this trigger.
			bool freeCraft = GameGlobal.Instance().privileageInfo.freeInstanceItemIAP;
			if (freeCraft)
			{
				return false;
			}

			int unSlotCount = 0;
			// Counts how many of the first four VIP instance-item slots have no owned copies.
			// Slots whose item ID is not in item data are skipped rather than counted. With
			// clientConditionValue 2, two empty slots are enough to show the popup.
			for (int i = 0; i < 4; i++)
			{
				var addItemInstance = GameGlobal.Instance().curUserVipInfo.instanceItem[i];
				int itemId = addItemInstance.iteminfoID_instance;
				ITEM_INSTANCE itemInstance;
				if (!DataManager.instance._itemInstanceMap.TryGetValue(itemId, out itemInstance))
				{
					continue;
				}

				int count = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_INSTANCE, itemInstance.itemInfoID, false);
				if (0 >= count)
				{
					unSlotCount++;
				}
			}

			if (unSlotCount >= info.clientConditionValue)
			{
				return true;
			}
		}

		return false;
	}

	static bool CheckShowEnterScene(POPUP_STORE_INFO info)
	{
		if (!CheckShowCommon(info))
		{
			return false;
		}

		// For the EnterScene type, passing the common checks is enough; other types never show on
		// scene entry.
		if (info.clientConditionType == (int)POPUP_STORE_CLIENT_CONDITION_TYPE.EnterScene)
		{
			return true;
		}

		return false;
	}
}
