/*
 * Message component for the promotion character shop. On enable it registers ReceiverObj,
 * initializes, caches and initializes the GUI root, and then runs a pending DirectMoveManager job
 * or shows the entry store popup.
 */
using UnityEngine;

public class PromotionCharacterShopMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType {
		get {
			return GameGlobal.SCENE.SCENE_PROMOTION_CHARACTER_SHOP;
		}
	}

	public override string _ComponentName {
		get {
			return "GUIpromotion_character_shop";
		}
	}
	
	public override string _PrefabName {
		get {
			return "Prefab/COMMON_PROMOTION_CHARACTER";
		}
	}

	private GUIpromotion_character_shop _guiRoot;

	void OnEnable()
	{
		NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
		Initialize();

		if(_CurrentRoot == null) return;

		_guiRoot = _CurrentRoot as GUIpromotion_character_shop;
		_guiRoot.Initialize();
		if(DirectMoveManager.Instance.HasWork()){
			DirectMoveManager.Instance.DoWork();
		}else{
			IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
		}
	}

	//Network Delegate
	
	//Receive From Server
	public void ReceiverObj(int packetType, System.Object packetObj)
	{
		// Packets are ignored unless this shop is the current scene. A character list that arrives
		// while the inventory's promotion buy flag is set switches the unit to REBUY, refreshes
		// the button and clears the flag, so later lists change nothing.
		if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_PROMOTION_CHARACTER_SHOP) return;

		switch ((Packet_GC.PACKET_GC)packetType)
		{
		case Packet_GC.PACKET_GC.GC_USER_ITEM_CHARACTER_LIST :
			if (GameGlobal.Instance().Inventory._IsPromotionCharacterBuyState == true)
			{
				if (_guiRoot != null)
				{
					_guiRoot.SetBuyItemState(ITEM_promotion_character_unit.STATE.REBUY);
					_guiRoot.RefreshBuyButton();
				}
				
				GameGlobal.Instance().Inventory._IsPromotionCharacterBuyState = false;
			}
			break;
		}
	}

	public override void Release()
	{
		base.Release();
	}
}
