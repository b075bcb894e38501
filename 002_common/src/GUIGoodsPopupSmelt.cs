/*
 * Popup that shows one goods item with a smelt price. When the elevate button passes the wallet
 * check, it closes and hands a newly built Goods back to the owner through OnFinishElevate. The
 * item display comes from a prefab instance created once in InitComponent, and Show sets _owner
 * before any button can use it.
 */
using UnityEngine;
using System.Collections;

public class GUIGoodsPopupSmelt : MonoBehaviour
{
	private GUIgoods _owner;
	private ITEM_GoodsBasic _itemBasic = null;
	UITexture _texIco;
	UILabel _lblPrice;
	private bool _initialized = false;
	

	private void InitComponent()
	{
		PrefabInstance2 pi = util.GetComponent<PrefabInstance2>(gameObject, "item/PI_ITEM");
		pi.Initialize();
		// GetOrAdd reuses an ITEM_GoodsBasic already on the instance instead of adding a second
		// one.
		_itemBasic = util.GetOrAddComponent<ITEM_GoodsBasic>(pi._Instance);

		_texIco = util.GetComponent<UITexture>(gameObject, "btn_elevate/sell/Texture");
		_lblPrice = util.GetComponent<UILabel>(gameObject, "btn_elevate/sell/Label");

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "btn_elevate")).onClick = OnButton_btn_elevate;
	}
	
	public void Show(GUIgoods owner, Goods goods)
	{
		_owner = owner;
		gameObject.SetActive(true);

		if (!_initialized) {
			InitComponent();
			util.AddLockBack(gameObject);
			_initialized = true;
		}

		util.PlayPopupInSound();

		// _itemBasic exists only after InitComponent, so this must follow the first-time setup
		// above.
		_itemBasic.Initialize(goods);
		SetInfo(goods);
	}
	
	private void SetInfo(Goods goods)
	{
		long itemSmeltCost = 10;
		_lblPrice.text = itemSmeltCost.ToString("N0");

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
	
	private void OnButton_btn_close(GameObject go)
	{
		Close();
	}
	
	private void OnButton_btn_elevate(GameObject go)
	{
		long itemSmeltCash = 10;
		if (!util.CheckWallet( Define.ITEM_TYPE.ITEM_TYPE_CASH, itemSmeltCash ) ) {
			return;
		}

		// Close only starts a coroutine, so the popup is still visible while the owner receives
		// the result below.
		Close();

		USER_ITEM_GOODS userGoods = new USER_ITEM_GOODS();
		// util.GetRandomNum draws seq between 10000 and 999999999 and iteminfo_ID between 1 and
		// 100.
		userGoods.seq = util.GetRandomNum(10000, 999999999);
		userGoods.iteminfo_ID = util.GetRandomNum(1, 100);
		userGoods.exp = 0;
		Goods goods = Goods.Create(userGoods);
		_owner.OnFinishElevate(goods);
	}
}
