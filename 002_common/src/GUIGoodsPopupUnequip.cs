/*
 * Shows one goods in a popup with close and unequip buttons. Each Show stores a new unequip
 * callback and registers the back button. Closing plays the out animation before the popup is
 * hidden.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIGoodsPopupUnequip : MonoBehaviour
{
	private ITEM_GoodsBasic _item;

	private Action _cbUnequip;

	private bool _initialized;

	private void InitComponent()
	{
		PrefabInstance component = util.GetComponent<PrefabInstance>(base.gameObject, "item/PI_ITEM", false);
		component.Initialize();
		this._item = util.GetOrAddComponent<ITEM_GoodsBasic>(component.Instance);
		UIEventListener.Get(util.Find(base.gameObject, "btn_close", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
		UIEventListener.Get(util.Find(base.gameObject, "btn_unequip", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_unequip);
	}

	public void Show(Goods goods, Action cbUnequip)
	{
		this._cbUnequip = cbUnequip;
		base.gameObject.SetActive(true);
		// The child lookups and the lock-back, which closes the popup when clicked, are set up
		// only on the first Show.
		if (!this._initialized)
		{
			this.InitComponent();
			GameObject goLockBack = util.AddLockBack(base.gameObject);
			UIEventListener.Get(goLockBack).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
			this._initialized = true;
		}
		// Registered on every Show, so the back button routes to the same close handler.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
		util.PlayPopupInSound();
		this._item.Initialize(goods, false);
	}

	private void Close()
	{
		util.PlayPopupOutSound();
		base.StartCoroutine(this.CoClose());
	}

	private IEnumerator CoClose()
	{
		yield return base.StartCoroutine(util.WaitAnimation(base.GetComponent<Animation>(), "common_popup_out", null));
		base.gameObject.SetActive(false);
		yield break;
	}

	private void OnButton_btn_close(GameObject go)
	{
		this.Close();
	}

	private void OnButton_btn_unequip(GameObject go)
	{
		// Close only starts the fade coroutine, so the callback runs at once, while the popup is
		// still animating out.
		this.Close();
		if (this._cbUnequip != null)
		{
			this._cbUnequip();
		}
	}
}
