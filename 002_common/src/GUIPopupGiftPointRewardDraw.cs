/*
 * Runs the gift-point draw popup. The player picks one of two or three closed gift boxes and the
 * purchase is sent; when the server's product arrives, the chosen box reveals it and the others
 * reveal decoy rewards. Initialize must run once before Show, since it adds the Item components
 * and hooks the taps. Show picks the 2- or 3-box layout from the VIP grade's slotNum and resets
 * the boxes. A tap records _selectedIndex and calls SendBuyGiftMall, and ReceivedTakeReward starts
 * the reveal, which ends by showing the OK button.
 */
using GodLib;
using System.Collections;
using UnityEngine;

public class GUIPopupGiftPointRewardDraw : MonoBehaviour
{
	/// <summary>
	/// Widgets of one gift box, attached at runtime to each gift object and filled by its own
	/// InitComponent.
	/// </summary>
	private class Item : MonoBehaviour
	{
		public GameObject _goBox;

		public GameObject _goEffect;

		public UITexture _texIcon;

		public UITexture _texVip;

		public UILabel _lblName;

		public void InitComponent()
		{
			this._goBox = util.Find(base.gameObject, "textureBox", false);
			this._goEffect = util.Find(base.gameObject, "eff_gift_select", false);
			this._texVip = util.GetComponent<UITexture>(base.gameObject, "textureBox/vip_texture", false);
			this._texIcon = util.GetComponent<UITexture>(base.gameObject, "textureUnBox", false);
			this._lblName = util.GetComponent<UILabel>(base.gameObject, "textureUnBox/gift_label/lblRewardItem", false);
		}
	}

	/// <summary>
	/// Index of the tapped box in the active layout. It is set before the purchase is sent and read
	/// by the reveal coroutine, so it must not change in between.
	/// </summary>
	private int _selectedIndex;

	private GameObject _goSlot2;

	private GameObject _goSlot3;

	private GameObject _goClose;

	/// <summary>
	/// Box sets for the two layouts: slotNum 2 uses _itemSlot2, and any other value uses
	/// _itemSlot3.
	/// </summary>
	private GUIPopupGiftPointRewardDraw.Item[] _itemSlot2 = new GUIPopupGiftPointRewardDraw.Item[2];

	private GUIPopupGiftPointRewardDraw.Item[] _itemSlot3 = new GUIPopupGiftPointRewardDraw.Item[3];

	/// <summary>
	/// AddComponent runs on every call, so calling this twice would attach a second Item to each
	/// box.
	/// </summary>
	private void InitComponent()
	{
		this._goClose = util.Find(base.gameObject, "btn_ok", false);
		this._goSlot2 = util.Find(base.gameObject, "item2", false);
		this._goSlot3 = util.Find(base.gameObject, "item3", false);
		this._itemSlot2[0] = util.Find(base.gameObject, "item2/gift1", false).AddComponent<GUIPopupGiftPointRewardDraw.Item>();
		this._itemSlot2[1] = util.Find(base.gameObject, "item2/gift2", false).AddComponent<GUIPopupGiftPointRewardDraw.Item>();
		this._itemSlot3[0] = util.Find(base.gameObject, "item3/gift1", false).AddComponent<GUIPopupGiftPointRewardDraw.Item>();
		this._itemSlot3[1] = util.Find(base.gameObject, "item3/gift2", false).AddComponent<GUIPopupGiftPointRewardDraw.Item>();
		this._itemSlot3[2] = util.Find(base.gameObject, "item3/gift3", false).AddComponent<GUIPopupGiftPointRewardDraw.Item>();
		this._itemSlot2[0].InitComponent();
		this._itemSlot2[1].InitComponent();
		this._itemSlot3[0].InitComponent();
		this._itemSlot3[1].InitComponent();
		this._itemSlot3[2].InitComponent();
		UIEventListener.Get(this._itemSlot2[0].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_slot2_1);
		UIEventListener.Get(this._itemSlot2[1].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_slot2_2);
		UIEventListener.Get(this._itemSlot3[0].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_slot3_1);
		UIEventListener.Get(this._itemSlot3[1].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_slot3_2);
		UIEventListener.Get(this._itemSlot3[2].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_slot3_3);
		UIEventListener.Get(util.Find(base.gameObject, "btn_ok", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
	}

	public void Initialize()
	{
		this.InitComponent();
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close_BackButton", 0f, null);
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
		// The OK button stays hidden until the reveal coroutine finishes.
		this._goClose.SetActive(false);
		int grade = GameGlobal.Instance().curUserVipInfo.grade;
		this.SetSlot(grade);
	}

	public void ReceivedTakeReward(int productID)
	{
		// Stopped and started by name, so a second result stops the first reveal; Unity's string
		// StopCoroutine only stops coroutines started by string.
		base.StopCoroutine("CoReceivedTakeReward");
		base.StartCoroutine("CoReceivedTakeReward", productID);
	}

	/// <summary>
	/// Fills a box with one reward: the {0} in the localized name receives the amount, formatted as
	/// money for JOY items and with N0 grouping otherwise.
	/// </summary>
	private void SetResultItem(GUIPopupGiftPointRewardDraw.Item item, GIFT_POINT_REWARD_INFO info)
	{
		string countText = string.Empty;
		if (info.rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
		{
			countText = StringManager.Instance().GetStringFromMoney(info.rewardItemInfo.reward_iteminfo_value, false);
		}
		else
		{
			countText = info.rewardItemInfo.reward_iteminfo_value.ToString("N0", ResourceManager.GetCultureInfo());
		}
		item._lblName.text = string.Format(StringManager.Instance().GetString(info.nameIndex, null), countText);
		string fullTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.MONEY, info.displayResource);
		UtilForNGUI.SetTexture2(item._texIcon, fullTextureName);
		item._goBox.SetActive(true);
		item._texIcon.gameObject.SetActive(false);
	}

	private IEnumerator CoReceivedTakeReward(int productID)
	{
		int vipLevel = GameGlobal.Instance().curUserVipInfo.grade;
		GIFT_POINT_MALL_VIP_INFO vipInfo = DataManager.instance.GetGiftPointMallVipInfo(vipLevel);
		if (vipInfo == null)
		{
			yield break;
		}
		// Uses the same slotNum rule as SetSlot, so it matches the layout Show displayed for this
		// grade.
		GUIPopupGiftPointRewardDraw.Item[] slots = (vipInfo.slotNum != 2) ? this._itemSlot3 : this._itemSlot2;
		GIFT_POINT_REWARD_INFO rewardInfo = DataManager.instance.GetGiftPointRewardInfo(vipLevel, productID);
		if (rewardInfo == null)
		{
			MLog.LogError("rewardInfo is NULL!!");
			yield break;
		}
		int fakeProductID1 = 1;
		int fakeProductID2 = 1;
		// Asks the table for two decoy product ids for the same grade, used to fill the boxes the
		// player did not pick.
		DataManager.instance.GetGiftPointFakeRewardProductID(vipLevel, productID, out fakeProductID1, out fakeProductID2);
		GIFT_POINT_REWARD_INFO[] fakeRewards = new GIFT_POINT_REWARD_INFO[]
		{
			DataManager.instance.GetGiftPointRewardInfo(vipLevel, fakeProductID1),
			DataManager.instance.GetGiftPointRewardInfo(vipLevel, fakeProductID2)
		};
		// Colliders are turned off first so no box can be tapped again during the reveal.
		foreach (GUIPopupGiftPointRewardDraw.Item slot in slots)
		{
			slot.GetComponent<Collider>().enabled = false;
		}
		this.SetResultItem(slots[this._selectedIndex], rewardInfo);
		slots[this._selectedIndex].GetComponent<Animation>().Play("common_popup_gift_select");
		int fakeIndex = 0;
		int lastFakeSlot = 0;
		// Unpicked boxes take decoys in order. With 3 boxes and box 1 picked, box 0 gets
		// fakeRewards[0] and box 2 gets fakeRewards[1]; with 2 boxes only fakeRewards[0] is used.
		for (int i = 0; i < slots.Length; i++)
		{
			if (i == this._selectedIndex)
			{
				continue;
			}
			this.SetResultItem(slots[i], fakeRewards[fakeIndex]);
			slots[i].GetComponent<Animation>().Play("common_popup_gift_non_select");
			lastFakeSlot = i;
			fakeIndex++;
		}
		// The wait is the non-select clip's length on the last decoy box, which is box 2 in the
		// example above.
		float waitTime = slots[lastFakeSlot].GetComponent<Animation>()["common_popup_gift_non_select"].length;
		yield return new WaitForSeconds(waitTime);
		this._goClose.SetActive(true);
	}

	private void SetSlot(int vipLevel)
	{
		GIFT_POINT_MALL_VIP_INFO giftPointMallVipInfo = DataManager.instance.GetGiftPointMallVipInfo(vipLevel);
		GUIPopupGiftPointRewardDraw.Item[] array = (giftPointMallVipInfo.slotNum != 2) ? this._itemSlot3 : this._itemSlot2;
		// slotNum 2 shows item2; any other value shows item3.
		this._goSlot2.SetActive(giftPointMallVipInfo.slotNum == 2);
		this._goSlot3.SetActive(giftPointMallVipInfo.slotNum != 2);
		// Returns each box to its closed state: box image and VIP badge set, effect and icon
		// hidden, scale 1 and collider on, so a reused popup starts fresh.
		for (int i = 0; i < array.Length; i++)
		{
			string fullTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, giftPointMallVipInfo.rewardBoxImage);
			UtilForNGUI.SetTexture2(array[i]._texIcon, fullTextureName);
			array[i]._goBox.SetActive(true);
			array[i]._goBox.transform.localScale = Vector3.one;
			array[i]._goEffect.SetActive(false);
			array[i]._texIcon.gameObject.SetActive(false);
			array[i].GetComponent<Collider>().enabled = true;
			UtilForNGUI.SetTexture2(array[i]._texVip, StringManager.Instance().GetTextureNameVIP(-1));
		}
	}

	private void SendBuyGiftMall()
	{
		// Without enough social currency for the mall price, the popup closes and nothing is sent.
		if (!util.CheckWallet(Define.ITEM_TYPE.ITEM_TYPE_SOCIAL, DataManager.instance.GetGiftPointMallSellValue(), null, false))
		{
			this.Close();
			return;
		}
		// The purchase cap applies only before limitchargetime_gift: while that time is still
		// ahead and usecount_gift has reached the limit, a toast shows and nothing is sent.
		if (TimeManager.GetCurrntUTCTime() < GameGlobal.Instance().userChargeInfo.limitchargetime_gift && GameGlobal.Instance().userChargeInfo.usecount_gift >= DataManager.instance.GetGiftPointMallLimitCount())
		{
			PopupManager.ShowToast("GP_REWARD_BUY_LIMIT", POPUP_common_popup_resize_toast.TYPE.COMMON);
			this.Close();
			return;
		}
		NetworkProcess.Instance().Send_CG_BUY_GIFT_MALL();
	}

	private void OnButton_btn_slot2_1(GameObject go)
	{
		this._selectedIndex = 0;
		this.SendBuyGiftMall();
	}

	private void OnButton_btn_slot2_2(GameObject go)
	{
		this._selectedIndex = 1;
		this.SendBuyGiftMall();
	}

	private void OnButton_btn_slot3_1(GameObject go)
	{
		this._selectedIndex = 0;
		this.SendBuyGiftMall();
	}

	private void OnButton_btn_slot3_2(GameObject go)
	{
		this._selectedIndex = 1;
		this.SendBuyGiftMall();
	}

	private void OnButton_btn_slot3_3(GameObject go)
	{
		this._selectedIndex = 2;
		this.SendBuyGiftMall();
	}

	private void OnButton_btn_close_BackButton(GameObject go)
	{
		this.Close();
	}

	/// <summary>
	/// The OK button shows a toast before closing; the back key closes without it.
	/// </summary>
	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ShowToastID("s1793", new object[0]);
		this.Close();
	}

	private void Close()
	{
		// Restarted by name so repeated calls do not run two out animations at once.
		base.StopCoroutine("CoClose");
		base.StartCoroutine("CoClose");
	}

	private IEnumerator CoClose()
	{
		Animation ani = base.GetComponent<Animation>();
		yield return base.StartCoroutine(util.WaitAnimation(ani, "common_popup_out", delegate
		{
		}));
		base.gameObject.SetActive(false);
		yield break;
	}
}
