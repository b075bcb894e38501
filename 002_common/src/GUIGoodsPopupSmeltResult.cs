/*
 * Popup that reports a resulting Goods. Show sets up the icon prefab and labels once, passes the
 * goods to the icon and fills two description lines. Either button closes it with the out
 * animation.
 */
using UnityEngine;
using System.Collections;

public class GUIGoodsPopupSmeltResult : MonoBehaviour
{
	private GUIgoods _owner;
	ITEM_GoodsIcon _itemIcon = null;
	UILabel _lblDesc1;
	UILabel _lblDesc2;

	private bool _initialized = false;

	
	private void InitComponent()
	{
		PrefabInstance2 pi = util.GetComponent<PrefabInstance2>(gameObject, "item/PI_ICON");
		pi.Initialize();
		_itemIcon = util.GetOrAddComponent<ITEM_GoodsIcon>(pi._Instance);
		
		_lblDesc1 = util.GetComponent<UILabel>(gameObject, "desc1/label");
		_lblDesc2 = util.GetComponent<UILabel>(gameObject, "desc2/label");
		
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		// Close and OK share one handler, so both behave identically.
		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_close;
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
		
		_itemIcon.Initialize(goods);
		SetInfo(goods);
	}
	
	private void SetInfo(Goods goods)
	{
		_lblDesc1.text = StringManager.Instance().GetSpecialString("축하합니다!\n\"{0}\"을 획득했어요!", goods._name);
		// The second line puts the ability name before a plus sign and the value, so a name with
		// value 3 reads "name +3".
		_lblDesc2.text = StringManager.Instance().GetSpecialString("{0} +{1}", goods._abilityName ,goods._abilityValue);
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
}
