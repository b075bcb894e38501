/*
 * Popup offering a ticket purchase for the current grade. Show hides every grade label, fills the
 * price, currency icon and ticket icon when a shop entry is found, plays the open animation and
 * registers the back button. Confirming closes the popup, checks the wallet against the price and
 * sends a buy request for the product. Closing plays the out animation behind an input lock and
 * then deactivates the object. Initialize must be called before Show, because the component
 * references are found there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIChannelBuyTicket : MonoBehaviour 
{
	private enum ChannelDisplay
	{
		ROOKIE = 0,
		PRO,
		MASTER,
		GRAND,
		UNIVERSE,
	}
	
	
	// component
	// normal
	private GameObject _goLockInput;
	private GameObject _goRookie;
	private GameObject _goPro;
	private GameObject _goMaster;
	private GameObject _goGrand;
	private GameObject _goUniverse;
	
	private UITexture _texPriceIco;
	private UILabel _lblPrice;
	private UILabel _lblConfirm;
	private UITexture _texTicket;
	
	private void InitComponent()
	{
		_goRookie = util.Find(this.gameObject, "label_rookie");
		_goPro = util.Find(this.gameObject, "label_pro");
		_goMaster = util.Find(this.gameObject, "label_master");
		_goGrand = util.Find(this.gameObject, "label_grandslam");
		_goUniverse = util.Find(this.gameObject, "label_universe");
		
		_texPriceIco = util.GetComponent<UITexture>(this.gameObject, "btn_ok/buy/ico_flour");
		_lblPrice = util.GetComponent<UILabel>(this.gameObject, "btn_ok/buy/lblPrice");
		_lblConfirm = util.GetComponent<UILabel>(this.gameObject, "label");
		_texTicket = util.GetComponent<UITexture>(this.gameObject, "icon_frame/ico_ticket");
		
		// Clicks on the object returned by AddLockBack close the popup the same way btn_close
		// does.
		GameObject goClose = util.AddLockBack(this.gameObject);
		_goLockInput = util.AddLockInput(this.gameObject);
		// The input lock starts hidden and is shown only while the close animation plays.
		_goLockInput.SetActive(false);
		
		UIEventListener.Get(goClose).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(this.gameObject, "btn_ok")).onClick = OnButton_btn_ok;
	}
	
	// init
	public void Initialize()
	{
		InitComponent();
	}
	
	// show
	public void Show()
	{
		this.gameObject.SetActive(true);
		
		// 모든 그레이드 정보 끄기
		_goRookie.SetActive(false);
		_goPro.SetActive(false);
		_goMaster.SetActive(false);
		_goGrand.SetActive(false);
		_goUniverse.SetActive(false);

		SHOP_INFO shopInfo = GetShopInfo(GameGlobal.Instance().currentGradeType);
		
		if (null != shopInfo)
		{
			_lblConfirm.text = StringManager.Instance().GetSpecialString("shop_0135");
			// N0 formats with group separators and no decimals in the resource culture, e.g. 12000
			// becomes 12,000 in an English culture.
			_lblPrice.text = shopInfo.sell_value.ToString("N0", ResourceManager.GetCultureInfo());

			// 재화 타입.
			string strTextureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)shopInfo.sell_ItemType);

			UtilForNGUI.SetTexture2(_texPriceIco, strTextureName);

			strTextureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)shopInfo.rewardItemInfo.reward_ItemType, shopInfo.rewardItemInfo.reward_iteminfoID);

			UtilForNGUI.SetTexture2(_texTicket, strTextureName);
		}
		
		PlayTypeHelper.PlayTypeCategory playCategory = PlayTypeHelper.Instance().GetPlayTypeCategory(GameGlobal.Instance().currentGradeType);
		
		this.GetComponent<Animation>().Play("common_popup_in");
		// Registers OnButton_btn_close by name so the back button closes this popup.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0, null);
	}
	
	private SHOP_INFO GetShopInfo(Define.PLAY_TYPE playType)
	{
		int productID = -1;	
		
		PlayTypeHelper.PlayTypeCategory playCategory = PlayTypeHelper.Instance().GetPlayTypeCategory(GameGlobal.Instance().currentGradeType);
		if( null != playCategory)
			return null;
		
		if( productID == -1 )
			return null;
		
		return DataManager.instance.GetShopInfo(productID);
	}
	
	// 확인
	private void OnButton_btn_ok(GameObject go)
	{
		// popup close
		Close();
		
		// network
		SHOP_INFO shopInfo = GetShopInfo(GameGlobal.Instance().currentGradeType);
		// Close has already started, so the popup animates out even when the purchase is refused
		// below.
		if (null == shopInfo)
		{
			PopupManager.ShowToast("s1941", POPUP_common_popup_resize_toast.TYPE.COMMON);
			return;
		}
		
		// A failed wallet check ends the purchase before any request is sent.
		if (false == util.CheckWallet((Define.ITEM_TYPE)shopInfo.sell_ItemType, shopInfo.sell_value))
		{
			return;
		}
		
		NetworkProcess.Instance().Send_CG_BUY_ITEM(shopInfo.productID);
	}
	
	// close
	private void Close()
	{
		StartCoroutine(CoClose());
	}
	
	private void OnButton_btn_close(GameObject go)
	{
		Close();
	}
	
	private IEnumerator CoClose()
	{
		_goLockInput.SetActive(true);
		// Deactivation waits for the out animation to finish, and the lock keeps clicks from
		// reaching the popup meanwhile.
		yield return StartCoroutine(util.WaitAnimation(this.GetComponent<Animation>(), "common_popup_out"));
		_goLockInput.SetActive(false);
		this.gameObject.SetActive(false);
	}
}
