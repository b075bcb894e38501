/*
 * Shows one guild shop row in one of two modes: a buff product or a normal product that grants a
 * reward item. Each Initialize overload stores its info, hides the row when that info is null,
 * looks up the child widgets once, and then calls the matching refresh. Buff rows show the price
 * and description for the current guild level, then switch from the purchase button to the apply
 * button when the user still holds uses of the product. Normal rows show the reward icon, and
 * timed products run a countdown that removes the row when it expires. The shared purchase handler
 * checks guild coins and, for buffs, a cap on held buffs, then asks for confirmation before
 * sending the buy request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;				// Predicate<T>, NonSerialized

public class ITEM_guild_shop_list : MonoBehaviour
{
	/// <summary>
	/// Guards InitComponent so a reused row does not search for its children again or register its
	/// click handlers again.
	/// </summary>
	bool _initialized;
	GUILD_SHOP_INFO_BUFF _guildShopInfoBuff;
	GUILD_SHOP_BUFF_INDEX _guildShopBuffIndex;
	GUILD_SHOP_INFO_NORMAL _guildShopInfoNormal;

	GameObject _goBtnApply;
	GameObject _goBtnPurchase_Buff;
	GameObject _goBtnPurchase_Normal;
	GameObject _goBtnNoPurchase;

	UILabel _lblDesc;
	UILabel _lblItemName;

	MojitoLocalize _mlUseCount_purchase_Buff;
	UILabel _lblItemPrice_Buff;
	MojitoLocalize _mlUseCount_apply;

	GameObject _goLimit;
	UILabel _lblRemainTime;

	UILabel _lblItemPrice_Normal;

	UITexture _ItemTextrue;
	UITexture _guildCoinTexture_Buff;
	UITexture _guildCoinTexture_Normal;
	PrefabInstance _PI_AlltypeIcon;

	POPUP_guild_popup_shop _owner;

	void InitComponent()
	{
		// Anchor
		_goBtnApply = util.Find(gameObject, "Anchor/ItemInfo/btn_apply");
		_goBtnPurchase_Buff = util.Find(gameObject, "Anchor/ItemInfo/btn_purchase");
		_goBtnPurchase_Normal = util.Find(gameObject, "Anchor/ItemInfo/btn_normal_purchase");
		_goBtnNoPurchase = util.Find(gameObject, "Anchor/ItemInfo/btn_no_purchase");
		// LV
		_lblDesc = util.GetComponent<UILabel>(util.Find(gameObject, "Anchor/ItemInfo/LV/label"));
		// Anchor - Item
		_lblItemName = util.GetComponent<UILabel>(util.Find(gameObject, "Anchor/ItemInfo/Item/lblItemName"));
		// Anchor - Item - Label
		_lblItemPrice_Buff = util.GetComponent<UILabel>(util.Find(_goBtnPurchase_Buff, "lblPrice"));
		_mlUseCount_apply = util.GetComponent<MojitoLocalize>(util.Find(_goBtnApply, "lblUseCount"));
		_mlUseCount_purchase_Buff = util.GetComponent<MojitoLocalize>(util.Find(_goBtnPurchase_Buff, "lblUseCount"));

		_goLimit = util.Find(_goBtnPurchase_Normal, "limit");
		_lblRemainTime = util.GetComponent<UILabel>(_goBtnPurchase_Normal, "limit/label_1");

		_lblItemPrice_Normal = util.GetComponent<UILabel>(_goBtnPurchase_Normal, "lblPrice");
		// Anchor - Item - Texture
		_ItemTextrue = util.GetComponent<UITexture>(util.Find(gameObject, "Anchor/ItemInfo/Item/item_texture"));
		_guildCoinTexture_Buff = util.GetComponent<UITexture>(util.Find(gameObject, "Anchor/ItemInfo/btn_purchase/item_texture"));
		_guildCoinTexture_Normal = util.GetComponent<UITexture>(_goBtnPurchase_Normal, "item_texture");
		// Anchor - Item - PrefabInstance
		_PI_AlltypeIcon = util.GetComponent<PrefabInstance>(util.Find(gameObject, "Anchor/ItemInfo/Item/PI_ICON"));

		// Both purchase buttons share one handler, which chooses its path by checking which info
		// field is set, buff first.
		UIEventListener.Get(_goBtnPurchase_Buff).onClick = OnButton_btn_purchase;
		UIEventListener.Get(_goBtnPurchase_Normal).onClick = OnButton_btn_purchase;
	}

	public void Initialize(GUILD_SHOP_INFO_BUFF info, POPUP_guild_popup_shop owner)
	{
		_guildShopInfoBuff = info;

		if (_guildShopInfoBuff == null)
		{
			gameObject.SetActive(false);
			return;
		}

		// The null check comes first, so a hidden row never searches for its children.
		if (_initialized == false) { InitComponent(); _initialized = true; }
		_owner = owner;
		// Chooses the entry of this product's buff group whose level equals the guild's current
		// level, so price and description follow guild level.
		_guildShopBuffIndex = DataManager.instance._guildShopBuffIndexMap[_guildShopInfoBuff.buffIndex].Find(delegate(GUILD_SHOP_BUFF_INDEX x)
		{
			return x.level == GuildManager.instance.GetGuildLevel();
		});

		Refresh_Buff();
	}

	public void Initialize(GUILD_SHOP_INFO_NORMAL info, POPUP_guild_popup_shop owner)
	{
		_guildShopInfoNormal = info;

		if (_guildShopInfoNormal == null)
		{
			gameObject.SetActive(false);
			return;
		}

		if (_initialized == false) { InitComponent(); _initialized = true; }
		_owner = owner;

		Refresh_Normal();
	}

	/// <summary>
	/// A row of the guild tab's shop (GUIGuildShop): its productID is the id of a buff product,
	/// the id USER_GUILD_SHOP.productID holds once bought. An unknown id hides the row.
	/// </summary>
	public void Initialize(GUILD_SHOP_INFO info)
	{
		// Passes no owner. Only the normal-row countdown reads _owner, and this path always builds
		// a buff row.
		Initialize(DataManager.instance._guildShopInfoBuffList.Find(x => x.id == info.productID), null);
	}

	public void Refresh()
	{
		// Only buff rows are redrawn here. Normal rows change only through Refresh_Normal or their
		// countdown.
		if (_guildShopInfoBuff != null)
			Refresh_Buff();
	}

	public void Refresh_Buff() { SetUI_Buff(); SetApplyItem(); }
	public void Refresh_Normal() { SetUI_Normal(); }

	void SetUI_Buff()
	{
		_goBtnPurchase_Normal.SetActive(false);

		_lblItemPrice_Buff.text = GuildManager.instance.GetGuildShopPrice(_guildShopInfoBuff).ToString();

		_lblItemName.text = StringManager.GetDisplayString(_guildShopInfoBuff.nameStringIndex);

		// A sys_Buff_ID of -1 builds the description from ability_Type and ability_Value. For
		// example, type 0 with value 20 shows "10%", type 3 with value 50 shows "10%", and type 5
		// with value 30 shows "3%". Any other sys_Buff_ID formats sys_Value into the description
		// instead.
		if (_guildShopBuffIndex.sys_Buff_ID == -1)
		{
			string strValue = string.Empty;
			
			if (_guildShopBuffIndex.ability_Type == 0)
			{
				//골 획득 %   => data 0.5 배로 
				strValue = ((float)_guildShopBuffIndex.ability_Value * 0.5f).ToString() + "%";
			}
			else if (_guildShopBuffIndex.ability_Type == 3)
			{
				//장비파괴 확률 감소 => data 0.2 배로
				strValue = ((float)_guildShopBuffIndex.ability_Value * 0.2f).ToString() + "%";
			}
			else if (_guildShopBuffIndex.ability_Type == 5)
			{
				//용병 획득 골드 => data 0.1 배로
				strValue = ((float)_guildShopBuffIndex.ability_Value * 0.1f).ToString() + "%";
			}
			else
			{
				// Other ability types show the raw value with no scaling and no percent sign.
				strValue = _guildShopBuffIndex.ability_Value.ToString();
			}
			
			_lblDesc.text = StringManager.Instance().Format(_guildShopInfoBuff.descStringIndex, strValue);
		}
		else
		{
			_lblDesc.text = StringManager.Instance().Format(_guildShopInfoBuff.descStringIndex, _guildShopBuffIndex.sys_Value);
		}

		_mlUseCount_apply.gameObject.SetActive(true);

		_ItemTextrue.gameObject.SetActive(true);
		_PI_AlltypeIcon.gameObject.SetActive(false);
		string iconPath = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, _guildShopInfoBuff.displayResource);
		UtilForNGUI.SetTexture2(_ItemTextrue, iconPath);

		UtilForNGUI.SetTexture2(_guildCoinTexture_Buff, StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_CRAFT, 11000));

		// Sets the default purchase state. SetApplyItem runs after this in Refresh_Buff and may
		// replace it with the apply button, so the two must run in that order.
		_goBtnApply.SetActive(false);
		_goBtnPurchase_Buff.SetActive(true);
		_goBtnNoPurchase.SetActive(false);
	}

	/// <summary>
	/// Finds the first non-null owned entry with this product's id and a count above zero. If there
	/// is none, the purchase button shows the product's useCount. If there is one, the apply button
	/// shows the uses left.
	/// </summary>
	void SetApplyItem()
	{
		USER_GUILD_SHOP user_GuildShopInfo = null;

		for (int i = 0; i < GameGlobal.Instance().EquipInfo.userGuildShop.Length; ++i)
		{
			if (GameGlobal.Instance().EquipInfo.userGuildShop[i] == null)
				continue;

			if (GameGlobal.Instance().EquipInfo.userGuildShop[i].productID != _guildShopInfoBuff.id)
				continue;

			if (GameGlobal.Instance().EquipInfo.userGuildShop[i].count <= 0)
				continue;

			user_GuildShopInfo = GameGlobal.Instance().EquipInfo.userGuildShop[i];
			break;
		}

		if (user_GuildShopInfo == null)
		{
			_goBtnApply.SetActive(false);
			_mlUseCount_purchase_Buff.Set(_guildShopInfoBuff.useCount);
			_goBtnPurchase_Buff.SetActive(true);
			_goBtnNoPurchase.SetActive(false);
			return;
		}
		else
		{
			if (user_GuildShopInfo.count > 0)
			{
				_goBtnApply.SetActive(true);
				_mlUseCount_apply.Set(user_GuildShopInfo.count);
				_goBtnPurchase_Buff.SetActive(false);
				_goBtnNoPurchase.SetActive(false);
				return;
			}
		}
	}

	/// <summary>
	/// Hides the buff-only description and use-count label, because normal rows show the reward
	/// through the item icon and its count string.
	/// </summary>
	void SetUI_Normal()
	{
		_lblItemPrice_Normal.text = _guildShopInfoNormal.useItemValue.ToString();

		//영웅 - 범용전직서 10개
		//지역 - 홍염의 복숭아 15개
		//골드 - 골드 미니백 (연습용) 24500개
		_lblItemName.text = StringManager.Instance().GetItemCountString(_guildShopInfoNormal.rewardItem);

		_lblDesc.gameObject.SetActive(false);
		_mlUseCount_purchase_Buff.gameObject.SetActive(false);

		_ItemTextrue.gameObject.SetActive(false);
		_PI_AlltypeIcon.gameObject.SetActive(true);
		// Initialize runs before Instance is read, and the icon component is then fetched or added
		// on that instance.
		_PI_AlltypeIcon.Initialize();
		var icon = util.GetOrAddComponent<ITEM_alltype_icon>(_PI_AlltypeIcon.Instance);
		icon.Initialize(_guildShopInfoNormal.rewardItem);

		UtilForNGUI.SetTexture2(_guildCoinTexture_Normal, StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_CRAFT, 11000));

		_goBtnApply.SetActive(false);
		_goBtnPurchase_Normal.SetActive(true);
		_goBtnNoPurchase.SetActive(false);

		long time = 0;

		// An end_time of "-1" means the product has no time limit. Any other value is parsed as a
		// UTC time and compared with the current UTC time.
		if (_guildShopInfoNormal.end_time == "-1")
		{
			time = -1;
		}
		else
		{
			time = TimeManager.ToUTCTime(_guildShopInfoNormal.end_time);
		}

		if (time == -1)
		{
			_goLimit.SetActive(false);
		}
		else if (time < TimeManager.GetCurrntUTCTime())
		{
			// Stops any running countdown before the row is destroyed. The return keeps the rest
			// of the method from running on a destroyed row.
			StopCoroutine("CoRemainTime");
			Destroy(gameObject);	// 시한부는 시간 지난 것들 제거한다.
			return;
		}
		else
		{
			_goLimit.SetActive(true);
			// Stopping before starting leaves only one countdown running when the row is refreshed
			// more than once.
			StopCoroutine("CoRemainTime");
			StartCoroutine("CoRemainTime");
		}
	}

	/// <summary>
	/// Parses end_time again and updates the remaining-time label every 0.5 seconds of scaled time.
	/// When the remaining time reaches zero or less, it refreshes the owner popup and destroys this
	/// row.
	/// </summary>
	IEnumerator CoRemainTime()
	{
		long time = TimeManager.ToUTCTime(_guildShopInfoNormal.end_time);

		while (true)
		{
			long currentTime = TimeManager.GetCurrntUTCTime();

			_lblRemainTime.text = StringManager.Instance().TimeToStr(time - currentTime, true);

			if ((time - currentTime) <= 0)
			{
                //구매 가능 시간이 끝났다. 목록을 새로고침 해라
                _owner.Refresh();
				Destroy(gameObject);
				break;
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	public void OnButton_btn_purchase(GameObject go)
	{
		if (_guildShopInfoBuff != null)
		{
			if (GuildManager.instance.GetGuildShopPrice(_guildShopInfoBuff) > GameGlobal.Instance().Inventory.GetGuildCoinCount())
			{
				PopupManager.ShowToastID("toast_non_guildshopcoin");
				return;
			}

			int count = 0;

			// Counts owned entries with a count above zero across all products, not just this one.
			// With 5 or more, the purchase is blocked.
			for (int i = 0; i < GameGlobal.Instance().EquipInfo.userGuildShop.Length; ++i)
			{
				if (GameGlobal.Instance().EquipInfo.userGuildShop[i] != null)
				{
					if (GameGlobal.Instance().EquipInfo.userGuildShop[i].count > 0)
					{
						count++;
					}
				}
			}

			if (count >= 5)
			{
				PopupManager.ShowToastID("guildshop_buff_max");
				return;
			}

			string MessageData = StringManager.Instance().Format("guildshop_buy_answer", StringManager.GetDisplayString(_guildShopInfoBuff.nameStringIndex));

			// The buy request is sent only from the OK action, so choosing Cancel sends nothing.
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				okAction = () => SendBuyGuildShop_Buff(),
				message = MessageData,
			});
		}
		else if (_guildShopInfoNormal != null)
		{
			if (_guildShopInfoNormal.useItemValue > GameGlobal.Instance().Inventory.GetGuildCoinCount())
			{
				PopupManager.ShowToastID("toast_non_guildshopcoin");
				return;
			}

			string message = StringManager.Instance().Format("guildshop_buy_answer", StringManager.Instance().GetItemCountString(_guildShopInfoNormal.rewardItem));

			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				okAction = () => SendBuyGuildShop_Normal(),
				message = message,
			});
		}
		else
		{
			return;
		}
	}

	void SendBuyGuildShop_Buff()
	{
		long gguilcoin_seq = GameGlobal.Instance().Inventory.GetGuildCoinSeq();
		// The last argument is 1 for buff products and 0 for normal products. Both paths send the
		// guild coin seq and the current guild level.
		NetworkProcess.Instance().Send_CG_BUY_GUILD_SHOP(gguilcoin_seq, _guildShopInfoBuff.id, GuildManager.instance.GetGuildLevel(), 1);
	}

	void SendBuyGuildShop_Normal()
	{
		long gguilcoin_seq = GameGlobal.Instance().Inventory.GetGuildCoinSeq();
		NetworkProcess.Instance().Send_CG_BUY_GUILD_SHOP(gguilcoin_seq, _guildShopInfoNormal.id, GuildManager.instance.GetGuildLevel(), 0);
	}
}
