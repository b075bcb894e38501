/*
 * Shows one goods item with either an OK button or a smelt button, and its matching label. Show
 * must come first: it sets the owner and goods, and it builds the widgets on its first call. Every
 * button and the backdrop go through Close, which waits for the out animation before returning the
 * owner to its equip state. Close opens the smelt popup only when smelt was chosen.
 */
using System.Collections;
using UnityEngine;

public class GUIGoodsPopupMaxEnchant : MonoBehaviour
{
	struct Comp
	{
		public GameObject _goBtnSmelt;
		public GameObject _goBtnOK;
		
		public GameObject _goCanSmeltLabel;
		public GameObject _goCannotSmeltLabel;

		public void Initialize(GameObject go)
		{
			_goBtnSmelt = util.Find(go, "btn_smelt");
			_goBtnOK = util.Find(go, "btn_ok");

			_goCanSmeltLabel = util.Find(go, "label_can_smelt");
			_goCannotSmeltLabel = util.Find(go, "label_cant_smelt");
		}
	}

	GUIgoods _owner;
	bool _smeltFlag = false;
	Goods _goods;
	ITEM_GoodsHexa _item;
	Comp _c = new Comp();
	
	bool _initialized = false;
	
	void InitComponent()
	{
		_c.Initialize(this.gameObject);

		PrefabInstance prefab = util.GetComponent<PrefabInstance>(this.gameObject, "item/PI_HEXA");
		prefab.Initialize();
		
		_item = util.GetOrAddComponent<ITEM_GoodsHexa>(prefab.Instance);
		_item.Initialize(null);

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(_c._goBtnSmelt).onClick = OnButton_btn_smelt;
		UIEventListener.Get(_c._goBtnOK).onClick = OnButton_btn_ok;
	}


	public void Show(GUIgoods owner, Goods goods)
	{
		_owner = owner;
		_goods = goods;
		_smeltFlag = false;

		gameObject.SetActive(true);
		
		if(!_initialized)
		{
			InitComponent();
			
			UnityEngine.GameObject goLockBack = util.AddLockBack(gameObject);
			UIEventListener.Get(goLockBack).onClick = OnButton_btn_close;

			_initialized = true;
		}

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		util.PlayPopupInSound();

		_item.SetGoods(goods);

		// The local holds the negation of IsMaxGrade(). When IsMaxGrade() is false, the smelt
		// button and can-smelt label show; when it is true, the OK button and cannot-smelt label
		// show.
		bool isMaxGrade = !goods.IsMaxGrade();
		_c._goBtnOK.SetActive(!isMaxGrade);
		_c._goBtnSmelt.SetActive(isMaxGrade);

		_c._goCannotSmeltLabel.SetActive(!isMaxGrade);
		_c._goCanSmeltLabel.SetActive(isMaxGrade);
	
	}
	
	void Close()
	{
		util.PlayPopupOutSound();
		StartCoroutine(CoClose());
	}

	IEnumerator CoClose()
	{
		yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "common_popup_out", null));

		gameObject.SetActive(false);
	
		_owner.SetState(GUIgoods.GOODS_STATE.EQUIP);
		// The flag is read only after the popup is hidden, and it is cleared so that a later close
		// does not reopen the smelt popup.
		if(_smeltFlag)
		{
			_owner.ShowPopupSmelt(_goods);
			_smeltFlag = false;
		}

	}

	void OnButton_btn_close(UnityEngine.GameObject go)
	{
		Close();
	}

	void OnButton_btn_smelt(UnityEngine.GameObject go)
	{
		_smeltFlag = true;
		Close();
	}

	void OnButton_btn_ok(UnityEngine.GameObject go)
	{
		_smeltFlag = false;
		Close();
	}
}
