/*
 * Shows one goods entry with its icon and name. Clicking it opens a goods detail popup that
 * receives the goods' id and experience.
 */
using UnityEngine;

public class ITEM_GoodsSmall : MonoBehaviour
{
	Goods _goods;
	ITEM_GoodsIcon _itemIcon;
	UILabel _ui_name;

	bool _initialized = false;

	void InitComponent()
	{
		PrefabInstance prefab = util.GetComponent<PrefabInstance>(gameObject, "PI_ITEM");
		prefab.Initialize();

		_itemIcon = util.GetOrAddComponent<ITEM_GoodsIcon>(prefab.Instance);

		_ui_name = util.GetComponent<UILabel>(gameObject, "info/title_label");

		UIEventListener.Get(gameObject).onClick = ShowDetailInfo;
	}
	
	/// <summary>
	/// Widgets are looked up on the first call only; each call rebinds _goods, so the click opens
	/// details for the latest goods.
	/// </summary>
	public void Initialize(Goods goods, System.Action<Goods> cbSelect, System.Action<Goods> cbUnselect)
	{
		_goods = goods;

		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}

		_ui_name.text = goods._name;
		_itemIcon.Initialize(goods);
	}

	public void ShowDetailInfo(UnityEngine.GameObject btn_obj)
	{
		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.COMPLETE_GOODS_INFO;
		POPUP_complete_popup_goods_alert_info.GoodsArgData arg = new POPUP_complete_popup_goods_alert_info.GoodsArgData();
		arg._goods_item_info_id = _goods._id;
		arg._goods_exp = _goods._exp;
		info.arg = arg;
		PopupManager.ShowPopupEx(info);
	}
}
