/*
 * Drives the shop scene's network reactions. OnEnable registers ReceiverObj as the packet handler,
 * caches the GUIshop root, and then either runs a pending direct move or shows the store popup.
 * Purchase packets show a completion popup. For IAP and wallet purchases, the product type and ID
 * are also stored in two fields, which ShowToastBuyProductWithReward reads to queue bonus-reward
 * toasts. After any packet except ping, the cached GUIshop refreshes its day pass.
 */
using UnityEngine;
using static Packet_GC;
using GodLib;

public class ShopSceneMessage : SceneMessageEx
{
	private UIWrapContent _wrapContent;
	/// <summary>
	/// Public so another component can record the IAP product in progress. GC_UPDATE_IAP_INFO reads
	/// its productID and then clears it, so each value set here is used by at most one update
	/// packet.
	/// </summary>
	public IAP_INFO _curIapInfo;

	private GUIshop _guiShop;

	/// <summary>
	/// ShowToastBuyProductWithReward reads these only when it runs. For a wallet purchase that is
	/// when the popup's OK is pressed, so a purchase packet arriving before then would replace
	/// them.
	/// </summary>
	private Define.PRODUCT_TYPE _prodcutWithRewardType;
	private int _productID_For_productWithReward;

	public override GameGlobal.SCENE _SceneType
	{
		get
		{
			return GameGlobal.SCENE.SCENE_SHOP;
		}
	}

	public override string _ComponentName
	{
		get
		{
			return "GUIshop";
		}
	}

	public override string _PrefabName
	{
		get
		{
			return "Prefab/SHOP_UI_ROOT";
		}
	}

	void OnEnable()
	{
		util.Unused(_wrapContent);

		NetworkProcess.Instance().SetDelegateUpdateScene(new DelegateUpdateScene(ReceiverObj));

		Initialize();

		// A pending direct-move request takes priority, and the store popup is shown only when
		// there is none.
		if (DirectMoveManager.Instance.HasWork())
		{
			DirectMoveManager.Instance.DoWork();
		}
		else
		{
			IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
		}

		// GUI 정리
		_guiShop = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIshop>();
		// ReceiverObj reuses this cached reference for its day-pass refresh.
		_guiShop.RefreshDayPass();
	}

	public void ReceiverObj(int packetType, object packetObj)
	{
		// Packets are dropped unless the shop is the current scene.
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_SHOP)
		{
			return;
		}
		// 패킷 받고
		PACKET_GC packet = (PACKET_GC)packetType;
		switch (packet)
		{
			case PACKET_GC.GC_UPDATE_IAP_INFO:
			{
				// Only a pending IAP record produces a toast. The toast is built before
				// AddOrUpdateUserBonusInfo is called, so it uses the bonus data as it stood before
				// that call.
				if (_curIapInfo != null)
				{					
					// shop list이니가 product type도 iap list로
					_prodcutWithRewardType = Define.PRODUCT_TYPE.PRODUCT_TYPE_IAP_LIST;
					_productID_For_productWithReward = _curIapInfo.productID;
					ShowToastBuyProductWithReward();
					GameGlobal.Instance().AllMall.AddOrUpdateUserBonusInfo(Define.PRODUCT_TYPE.PRODUCT_TYPE_IAP_LIST, _curIapInfo.productID);
				}
				_curIapInfo = null;
			}
			break;

			case PACKET_GC.GC_BUY_ITEM_WALLET:
			{
				P_GC_BUY_ITEM_WALLET info = packetObj as P_GC_BUY_ITEM_WALLET;

				string productName = StringManager.Instance().GetProductName(info.productID);
				string msg = StringManager.Instance().GetString("s1174"); // 구매가 완료되었습니다.
				string finalMsg = string.Format("{0}\n{1}", productName, msg);

				_prodcutWithRewardType = Define.PRODUCT_TYPE.PRODUCT_TYPE_SHOP_LIST;
				_productID_For_productWithReward = info.productID;

				// The reward toasts wait for the player: ShowToastBuyProductWithReward is this
				// popup's okAction.
				PopupManager.ShowPopupEx(new PopupInfo(){popupType = PopupManager.POPUPTYPE.OK, message = finalMsg, okAction = ShowToastBuyProductWithReward});
				
			}
			break;

			case PACKET_GC.GC_BUY_ITEM_PACKAGE:
			{
				P_GC_BUY_ITEM_PACKAGE info = packetObj as P_GC_BUY_ITEM_PACKAGE;

				// 패키지 정보
				SHOP_PACKAGE_INFO packageInfo = null;
				// Looked up by productID. A miss leaves packageInfo null, and the steps below fall
				// back to empty strings.
				if (DataManager.instance._shopPackageInfoMap.ContainsKey(info.productID))
				{
					packageInfo = DataManager.instance._shopPackageInfoMap[info.productID];
				}

				// 패키지 정보 있으면
				string nameIndex = string.Empty;
				if (packageInfo != null)
				{
					nameIndex = packageInfo.nameIndex;
				}

				// With no package info the product name is left empty.
				string productName = string.Empty;
				if (packageInfo != null)
				{
					productName = StringManager.GetDisplayString(nameIndex, packageInfo.rewardItemInfo);
				}
				string msg = StringManager.Instance().GetString("s1174"); // 구매가 완료되었습니다.
				string finalMsg = string.Format("{0}\n{1}", productName, msg);

				// Packages get no reward toast: the fields are reset and the popup has no
				// okAction.
				_prodcutWithRewardType = Define.PRODUCT_TYPE.PRODUCT_TYPE_NONE;
				_productID_For_productWithReward = 0;

				PopupManager.ShowPopupEx(new PopupInfo(){popupType = PopupManager.POPUPTYPE.OK, message = finalMsg});


			}
			break;

			case PACKET_GC.GC_USE_TUTORIAL:
			{
				P_GC_USE_TUTORIAL info = packetObj as P_GC_USE_TUTORIAL;

				if (_directionTutorial != null)
				{
					_directionTutorial.OnRecvPacket(info);
				}
			}
			break;

			case PACKET_GC.GC_USER_MAIL_LIST:
			{
			}
			break;

			case PACKET_GC.GC_BUY_TOPAZ_MALL:
			{
				// A local lookup on the current root, refreshed before the completion popup. The
				// recommend and wallet mall cases repeat this pattern.
				GUIshop _guiShop = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIshop>();
				if (_guiShop != null)
				{
					_guiShop.Refresh();
				}
				P_GC_BUY_TOPAZ_MALL info = packetObj as P_GC_BUY_TOPAZ_MALL;

				string productName = StringManager.Instance().GetTopazName(info.productID);
				string msg = StringManager.Instance().GetString("s1174"); // 구매가 완료되었습니다.
				string finalMsg = string.Format("{0}\n{1}", productName, msg);

				PopupManager.ShowPopupEx(new PopupInfo(){popupType = PopupManager.POPUPTYPE.OK, message = finalMsg, okAction = null});
			}
			break;

			// These packets need no handling here but still reach the day-pass refresh at the end
			// of the method, as does the empty mail-list case.
			case PACKET_GC.GC_INSERT_USER_MISSION:
			case PACKET_GC.GC_UPDATE_USER_MISSION:
			case PACKET_GC.GC_REWARD_USER_MISSION_ACHIEVE:
			case PACKET_GC.GC_USER_MALL_INFO_LIST:
			case PACKET_GC.GC_REWARD_USER_MISSION:
			break;

			case PACKET_GC.GC_BUY_RECOMMEND_MALL:
			{
				GUIshop _guiShop = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIshop>();
				if (_guiShop != null)
				{
					_guiShop.Refresh();
				}
				P_GC_BUY_RECOMMEND_MALL info = packetObj as P_GC_BUY_RECOMMEND_MALL;

				string productName = StringManager.Instance().GetRecommendName(info.productID);
				string msg = StringManager.Instance().GetString("s1174"); // 구매가 완료되었습니다.
				string finalMsg = string.Format("{0}\n{1}", productName, msg);

				PopupManager.ShowPopupEx(new PopupInfo(){popupType = PopupManager.POPUPTYPE.OK, message = finalMsg, okAction = null});
			}
			break;

			case PACKET_GC.GC_BUY_WALLET_MALL:
			{
				GUIshop _guiShop = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIshop>();
				if (_guiShop != null)
				{
					_guiShop.Refresh();
				}
				P_GC_BUY_WALLET_MALL info = packetObj as P_GC_BUY_WALLET_MALL;
				

				string productName = StringManager.Instance().GetWalletName(info.productID);
				string msg = StringManager.Instance().GetString("s1174"); // 구매가 완료되었습니다.
				string finalMsg = string.Format("{0}\n{1}", productName, msg);

				PopupManager.ShowPopupEx(new PopupInfo(){popupType = PopupManager.POPUPTYPE.OK, message = finalMsg, okAction = null});
			}
			break;
			case PACKET_GC.GC_REFRESH_WEB_DATA:
			{
				// 강제로 로비로 이동(로비가 아니더라도) 토스트 메세지 띄우기
				P_GC_REFRESH_WEB_DATA info = packetObj as P_GC_REFRESH_WEB_DATA;
				// Only product-bonus and all-mall refreshes move the player; other refresh types
				// fall through with no action.
				if( info.webRefreshType == (int)Define.WEB_REFRESH_TYPE.PRODUCT_BONUS || info.webRefreshType == (int)Define.WEB_REFRESH_TYPE.ALL_MALL_INFO )
				{
					// The move is skipped when the lobby is level-locked for the user or is
					// already current.
					if( util.ProcessIsUserLevelLocked( GameGlobal.SCENE.SCENE_LOBBY ) )  return;
					if( GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)  return;

					// Popups are destroyed before the scene change and the notice is created after
					// it, so the notice is not removed along with them.
					GUIManager.Instance.DestroyAllPopup(); // 팝업 제거
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false); // 로비로 보낸다.
					PopupManager.ShowPopupEx(new PopupInfo(){popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("s2839"), okAction = null}); // 전투 이력 초기화 완료 되었습니다.

				}
			}
			break;
		}


		// 데이패스는 별도처리 주기적으로 해주어야 됨
		// ping 패킷은 주기적으로 반복되므로~
		if (packet != PACKET_GC.GC_PING && _guiShop != null)
		{
			// Runs after the switch for every non-ping packet, including those the switch ignores,
			// but only once OnEnable has cached _guiShop.
			_guiShop.RefreshDayPass();
		}
		
	}


	private void ShowToastBuyProductWithReward()
	{
		// MissionManager 섞어놔서 좀 애매한데.
		// 미션에 연관된게 아니라 보상이 있는 경우이다.
		bool foundProduct = false;
		PRODUCT_BONUS_INFO product = null;
		// GetBonusInfo fills product through the ref parameter. A null result means no bonus for
		// this type and ID, and nothing is shown.
		GameGlobal.Instance().AllMall.GetBonusInfo(_prodcutWithRewardType, _productID_For_productWithReward, ref product, ref foundProduct);
		if (product == null)
		{
			return;
		}

		// Toasts at most three bonus rewards and stops at the first reward_ItemType of 0; for
		// types 5, 7, 0 two toasts are queued. Indexes up to 2 are read, so bonusReward must hold
		// three entries unless a zero type ends the loop sooner.
		for (int i = 0; i < 3; ++i)
		{
			REWARD_ITEM_INFO reward = product.bonusReward[i];
			if (reward.reward_ItemType == 0) break;
			string reward_ItemCountString = StringManager.Instance().GetItemCountString(reward, true);
			string strMsg = string.Format(StringManager.Instance().GetString("MISSION_BUY_PRODUCT_WITH_REWARD_TOAST_MSG")
				, reward_ItemCountString // 5000골드
				, string.Empty // is achieve
				, string.Empty); // condition desc

			PopupManager.ShowToastQueue(strMsg, 2f);
		}
	}

	public override void Release()
	{
		base.Release();
	}
}
