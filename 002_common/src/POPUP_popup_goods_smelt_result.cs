/*
 * Shows the smelt result from the Goods popup argument: its icon, its name formatted into
 * GOODS_SMELT_RESULT_DESC1 and its description. The OK button, the back button and a back-board
 * click all close it.
 */
using UnityEngine;

public class POPUP_popup_goods_smelt_result : POPUP_Base
{
	// Components.
	private ITEM_goods_small_list _item;
	private UILabel _lblName;
	private UILabel _lblDesc;



	// MARK: - 초기화

	private void InitComponent()
	{
		// Initialize must run before Instance is read, since the icon component is attached to the
		// spawned instance.
		PrefabInstance prefab = util.GetComponent<PrefabInstance>(gameObject, "PI_ITEM");
		prefab.Initialize();
		_item = util.GetOrAddComponent<ITEM_goods_small_list>(prefab.Instance);

		_lblName = util.GetComponent<UILabel>(gameObject, "info/lb_name");
		_lblDesc = util.GetComponent<UILabel>(gameObject, "info/lb_info");

		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		Goods goods = _PopupInfo.arg as Goods;

		InitComponent();

		_item.OnInitialized(goods);

		SetInfo(goods);
	}

	private void SetInfo(Goods goods)
	{
		_lblName.text = StringManager.Instance().GetSpecialString("GOODS_SMELT_RESULT_DESC1", goods._name);
		_lblDesc.text = goods._desc;
	}



	// MARK: - 버튼 이벤트

	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx( _PopupInfo, gameObject );
	}
}
