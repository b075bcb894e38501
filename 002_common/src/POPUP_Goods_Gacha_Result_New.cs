/*
 * Plays the goods gacha reveal and shows one representative goods item with its name, description
 * and sell price, offering confirm and, for a single pull, sell. OnInitialized resolves
 * components, blocks the back button, fills the display in SetInfo and starts ShowResult, which
 * lifts the block when the reveal animation ends. Confirm closes the popup and, for multiple
 * goods, opens the bulk sell popup. Sell asks for confirmation, disables UI input and sends a
 * resell request, and the reply closes the popup and restores input.
 */
using GodLib;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class POPUP_goods_gacha_result_new : POPUP_Base
{
	/// <summary>
	/// _lowestRateId marks the rarest goods and drives both the rare animation and the choice of
	/// displayed item; _minRateId is the fallback choice for display.
	/// </summary>
	public struct ARG
	{
		public bool _isRare;
		public int _minRateId;
		public int _lowestRateId;		
		public List<Goods> _goodsList;
	}
	
	private ARG _arg;
	
	private ITEM_goods_small_list _compRepresentationGoods;
	private UILabel _uiLabelRepresentationGoodsName;
	private UILabel _uiLabelRepresentationGoodsDesc;
	
	private GameObject _goSellGoodsButton;
	private UILabel _uiLabelSellPrice;
	private UITexture _uiTexSellIco;
	private Animation _aniComp;
	private Animation _aniCubeComp;

	private Goods _curShowGoods;
	
	private void InitComponent()
	{
		PrefabInstance prefabInstanceComp = util.GetComponent<PrefabInstance>(util.Find(gameObject, "Size/art_cam_3/goods_get/Anchor/goods"));
		prefabInstanceComp.Initialize();
		_compRepresentationGoods = util.GetOrAddComponent<ITEM_goods_small_list>(prefabInstanceComp.Instance); 
		
		_uiLabelRepresentationGoodsName = util.GetComponent<UILabel>(gameObject, "Size/art_cam_3/goods_get/Anchor/slot_info/back/name");
		_uiLabelRepresentationGoodsDesc = util.GetComponent<UILabel>(gameObject, "Size/art_cam_3/goods_get/Anchor/slot_info/back/desc");
		
		_goSellGoodsButton = util.Find(gameObject, "Size/art_cam_3/goods_get/Anchor_Bottom/btn/btn_sell");
		_uiLabelSellPrice = util.GetComponent<UILabel>(_goSellGoodsButton, "upgrade/lblPrice");
		_uiTexSellIco = util.GetComponent<UITexture>(_goSellGoodsButton, "upgrade/ico_flour");
        _goSellGoodsButton.SetActive(false);

		_aniComp = util.GetComponent<Animation>(gameObject, "Size");
		_aniCubeComp = util.GetComponent<Animation>(gameObject, "Size/cube_main/cube_01");
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

        InitComponent();

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_allview", 0.0f, null);
		BackButtonController.instance.Wait = true;

		// This is an unboxing cast, so the popup argument must be an ARG value.
		_arg = (ARG)_PopupInfo.arg;
		
		UIEventListener.Get(util.Find(gameObject, "Size/art_cam_3/goods_get/Anchor_Bottom/btn/btn_confirm")).onClick = OnButton_btn_confirm;
		// Selling from this popup is offered only for a single result; a multi-pull is sold
		// through the sell popup that opens on confirm.
		if (_arg._goodsList.Count == 1)
		{
			_goSellGoodsButton.SetActive(true);
			UIEventListener.Get(util.Find(gameObject, "Size/art_cam_3/goods_get/Anchor_Bottom/btn/btn_sell")).onClick = OnButton_btn_sell;
		}

		SetInfo ();

		// Suppresses chat bundle-change handling while the result is open. Close resets the flag
		// and shows any pending bundle-change popup.
		ChatManager.Instance._isIgnoreChangedBundle = true;
		StartCoroutine(ShowResult());
	}
	
	IEnumerator ShowResult()
	{
		if (_aniComp != null)
		{
			// The rare animation plays when any pulled goods has the lowest-rate ID. The cube
			// animation runs alongside it, and only the main animation is awaited before the back
			// button is released.
			if (_arg._goodsList.Find(x => x._id == _arg._lowestRateId) != null)
			{
				StartCoroutine(util.WaitAnimation(_aniCubeComp, "anim_goods_gacha_cube_rare"));
				yield return StartCoroutine(util.WaitAnimation(_aniComp, "anim_goods_gacha_rare"));
			}
			else
			{
				StartCoroutine(util.WaitAnimation(_aniCubeComp, "anim_goods_gacha_cube_normal"));
				yield return StartCoroutine(util.WaitAnimation(_aniComp, "anim_goods_gacha_normal"));
			}
		}
		BackButtonController.instance.Wait = false;
	}
	
	private void SetInfo()
	{
		if (_arg._goodsList.Count > 0)
		{
			_curShowGoods = _arg._goodsList[0];
			// With several goods, the lowest-rate item is shown if present, otherwise the min-rate
			// item. If neither is in the list, _curShowGoods stays null and nothing is displayed.
			if (_arg._goodsList.Count > 1)
			{
				_curShowGoods = _arg._goodsList.Find(x => x._id == _arg._lowestRateId);
				if (_curShowGoods == null)
				{	// default rate
					_curShowGoods = _arg._goodsList.Find(x => x._id == _arg._minRateId);
				}
			}
			if (_curShowGoods != null)
			{
				_uiLabelSellPrice.text = _curShowGoods._sellPrice.ToString("N0", ResourceManager.GetCultureInfo());
				string iconName = StringManager.Instance().GetTextureNameFromItemType(_curShowGoods._sellPriceType);
				UtilForNGUI.SetTexture2(_uiTexSellIco, iconName);
					
				_compRepresentationGoods.OnInitialized(_curShowGoods);
				
				if (_uiLabelRepresentationGoodsName != null)
					_uiLabelRepresentationGoodsName.text = _curShowGoods._name;
				if (_uiLabelRepresentationGoodsDesc != null)
					_uiLabelRepresentationGoodsDesc.text = _curShowGoods._desc;
			}
		}
		else
		{			
			MLog.LogError("[POPUP_goods_gacha_result_new] _arg._goodsList.Count == 0 ");
		}
		
	}
	
	private void Close()
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
		BackButtonController.instance.Wait = false;

		ChatManager.Instance._isIgnoreChangedBundle = false;
		ChatManager.Instance.ShowBundleChangePopup();
	}
		
	private void OnButton_btn_confirm(GameObject go)
	{	
		Close();

		// Close runs first, so the sell popup opens after this one has closed, and it receives a
		// copy of the goods list.
		if (_arg._goodsList.Count > 1)
		{
			POPUP_goods_sell_popup.PopupArg psarg = new POPUP_goods_sell_popup.PopupArg();
			psarg._lstGoods = new List<Goods>(_arg._goodsList);
			PopupManager.ShowPopupEx( new PopupInfo { popupType = PopupManager.POPUPTYPE.GOODS_SELL, arg = psarg } );
		}
	}
	
	private void OnButton_btn_sell(GameObject go)
	{	
		if (_arg._goodsList.Count > 1)
		{
			return;
		}
		
		Goods sellGoods = _arg._goodsList[0];
		if (sellGoods == null)
			return;
		if (!util.CanReceiveItem(sellGoods._sellPriceType, sellGoods._sellPrice))
			return;
		
		// Goods of four stars or more get a different confirmation message. Both paths reset the
		// inventory's recorded sell price and then sell the item by its seq.
		if (sellGoods._star >= 4)
		{
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.OKCANCEL, message = StringManager.Instance().GetString("s2623"), 
				okAction = () =>
				{
					GameGlobal.Instance().Inventory._goods_sell_price = 0;
					SingleSellGoods(sellGoods._seq);
				} }
			);
		}
		else
		{
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.OKCANCEL, message = StringManager.Instance().GetString("s_select_goods_sell"), 
				okAction = () =>
				{
					GameGlobal.Instance().Inventory._goods_sell_price = 0;
					SingleSellGoods(sellGoods._seq);
				} }
			);
		}
	}
	
	private void SingleSellGoods(long sellGoodsId)
	{
		// UI camera input stays off until the GC_RESELL_GOODS reply reaches OnReceiveGCPacket,
		// which closes the popup and turns input back on.
		GameGlobal.Instance().SetActiveUICameraInput(false);
		// The request takes a fixed array of ten IDs; only the first slot is filled and the rest
		// stay 0.
		long[] sellGoodsIds = new long[10];
		sellGoodsIds[0] = sellGoodsId;
		NetworkProcess.Instance().Send_CG_RESELL_GOODS(sellGoodsIds);
	}

	public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
	{
		base.OnReceiveGCPacket(packetType, packetObj);
		
		switch (packetType)
		{
		case Packet_GC.PACKET_GC.GC_RESELL_GOODS:
			Close();
			
			GameGlobal.Instance().SetActiveUICameraInput(true);
			break;
		}
	}
	
}
