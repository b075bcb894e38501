/*
 * Popup that offers to extend the inventory. Show activates it, wires its buttons once, plays the
 * open sound and fills the text, price and cash icon. Cancel closes it, and Extend closes it only
 * after the wallet check passes. Closing plays the out sound and deactivates the object once the
 * out animation ends.
 */
using UnityEngine;
using System.Collections;

public class GUIGoodsPopupExtendInven : MonoBehaviour
{
	private GUIgoods _owner;
	private bool _initialized = false;

	UITexture _texIco;
	UILabel _lblPrice;
	UILabel _lblContent;

	private void InitComponent()
	{
		_texIco = util.GetComponent<UITexture>(gameObject, "btn_extend/sell/Texture");
		_lblPrice = util.GetComponent<UILabel>(gameObject, "btn_extend/sell/Label");
		_lblContent = util.GetComponent<UILabel>(gameObject, "set_nick/label");

		UIEventListener.Get(util.Find(gameObject, "btn_cancel")).onClick = OnButton_btn_cancel;
		UIEventListener.Get(util.Find(gameObject, "btn_extend")).onClick = OnButton_btn_extend;
	}

	public void Show(GUIgoods owner)
	{
		_owner = owner;
		gameObject.SetActive(true);

		// Lookup, click wiring and the back lock run only on the first Show, so reopening does not
		// stack handlers.
		if (!_initialized) {
			InitComponent();
			util.AddLockBack(gameObject);
			_initialized = true;
		}

		util.PlayPopupInSound();

		SetInfo();
	}
	
	private void SetInfo()
	{
		int itemNum = 5;
		// The {0} placeholder takes itemNum, so the text shows 5.
		_lblContent.text =  StringManager.Instance().GetSpecialString("보석을 소비하여 인벤토리 {0}칸을\n확장하시겠습니까?", itemNum );
		long extendCost = 10;
		_lblPrice.text =extendCost.ToString("N0");

		string texPath = StringManager.Instance().GetTextureNameFromItemType( Define.ITEM_TYPE.ITEM_TYPE_CASH_P , 0);
		UtilForNGUI.SetTexture2(_texIco, texPath);
	}
	
	private void Close()
	{
		util.PlayPopupOutSound();
		StartCoroutine(CoClose());
	}
	
	private IEnumerator CoClose()
	{
		yield return StartCoroutine(util.WaitAnimation(animation, "common_popup_out"));
		gameObject.SetActive(false);
	}
	
	private void OnButton_btn_cancel(GameObject go)
	{
		Close();
	}
	
	private void OnButton_btn_extend(GameObject go)
	{
		long extendCost = 10;
		// When CheckWallet returns false the handler returns and the popup stays open.
		if (!util.CheckWallet( Define.ITEM_TYPE.ITEM_TYPE_CASH, extendCost ) ) {
			return;
		}
		
		Close();
	}
}
