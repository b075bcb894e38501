/*
 * Shows details for one goods item described by a GoodsArgData argument. OnInitialized wires the
 * buttons, builds a Goods from the argument's item info ID and experience, shows it in an
 * ITEM_GoodsBasic display and writes its max info text. The move button appears only when the
 * argument asks for it; it destroys every popup and switches to the goods scene. The close button,
 * the back board and the back key all close just this popup.
 */
using GodLib;
using UnityEngine;

public class POPUP_complete_popup_goods_alert_info : POPUP_Base
{
	public class GoodsArgData
	{
		public int _goods_item_info_id;
		public long _goods_exp;
		public bool _show_change_scene_btn;
	}

	private POPUP_complete_popup_goods_alert_info.GoodsArgData _arg = null;

	ITEM_GoodsBasic _item_goods_basic = null;

	GameObject _go_btn_move = null;
	private UILabel _lblMaxInfo;

	private void InitComponent()
	{
		PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "item/PI_ITEM");
		pi.Initialize();
		_item_goods_basic = util.GetOrAddComponent<ITEM_GoodsBasic>(pi.Instance);

		_lblMaxInfo = util.GetComponent<UILabel>(gameObject, "label_max_info");

		_go_btn_move = util.Find(gameObject, "btn_move");
		// Hidden here by default; OnInitialized turns it on only when _show_change_scene_btn is
		// true.
		_go_btn_move.SetActive(false);
		UIEventListener.Get(_go_btn_move).onClick = OnButton_btn_move;

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

		// back button event 
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		_arg = _PopupInfo.arg as POPUP_complete_popup_goods_alert_info.GoodsArgData;

		_go_btn_move.SetActive(_arg._show_change_scene_btn);

		Goods goodsInfo = Goods.Create(
			new USER_ITEM_GOODS
			{
				seq = -1,
				iteminfo_ID = _arg._goods_item_info_id,
				exp = _arg._goods_exp
			});
		_item_goods_basic.Initialize(goodsInfo);
		_item_goods_basic.enabled = false;

		_lblMaxInfo.text = StringManager.Instance().GetGoodsMaxInfo(goodsInfo._id, goodsInfo._level, goodsInfo._transcendGrade);

		UIEventListener.Get(util.Find(gameObject, "back_board/Sprite")).onClick = OnButton_btn_close;
	}

	void OnButton_btn_close(GameObject btn_obj)
	{
		MLog.Log("[POPUP_complete_popup_goods_alert_info] OnButton_btn_close");

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	void OnButton_btn_move(GameObject btn_obj)
	{
		GUIManager.Instance.DestroyAllPopup();
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GOODS);
	}
}
