/*
 * Runs the purchase screen for the gacha mall at index 2, whose rewards go to the goods inventory.
 * A purchase passes from a button through CheckCondition and ShowConfirmGoodsBuy to SendBuyGoods,
 * which sends either a VIP privilege request or a gacha purchase request; repeat draws from the
 * result screen come in through RetryGacha and ShowRetryConfirmGoodsBuy instead. _retryCount is
 * shared by both paths: the first confirmation resets it and the first accepted retry raises it.
 * Refresh redraws the capacity label and the ad button, and starts a coroutine that counts down
 * the ad cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;

public class POPUP_goods_ui_gacha : GachaPopupBase
{
	#region protected methods
	public override void InitComponent()
	{
		base.InitComponent();

		UIEventListener.Get(_purchaseButton[0].goButton).onClick = OnButton_btn_buy_pack;
		UIEventListener.Get(_purchaseButton[1].goButton).onClick = OnButton_btn_buy_once;
		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/item_count/btn_extend")).onClick = OnButton_btn_extend;
	}
	public override void OnInitialized()
	{
		//! Enum변환후 int 2는 영웅몰이다.
		_iMallIndex = 2;
		_mallIndex = (GACHA_MALL_INDEX)_iMallIndex;

		base.OnInitialized();

		// Variable을 초기화한다. (컴포넌트를 초기화한다.)
		InitComponent();

		MakeScrollButtons("Prefab/ITEM_BUTTON_GACHA");
		StartCoroutine(BindADButton());

		_retryCount = 0;
		//영웅상점 들어왔을때 로그 
		WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(7000, "none");
	}
	/// <summary>
	/// Checks _isCreatedAd once per frame and binds the ad button's click only once the flag is
	/// true.
	/// </summary>
	IEnumerator BindADButton()
	{
		while (!_isCreatedAd)
		{
			yield return null;
		}
		UIEventListener.Get(_goButtonAd).onClick = OnButton_btn_show_ad;// 광고보기 버튼
	}
	/// <summary>
	/// Checks are ordered: inventory capacity first, then the VIP free case, which skips the
	/// wallet, VIP grade, buy limit and mileage checks below. buyCount chooses the entry in
	/// bonusMileage and rewardItemInfoID.
	/// </summary>
	void CheckCondition(int position)
	{	
		GACHA_MALL_INFO gachaInfo = _currentScrollButton._gachaInfo[position];
		var mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, gachaInfo.productID);
		//판매정보가 있는 상점에 구매횟수를 알아왔다
		int buyCount = GetBuyCount(_mallIndex, mallInfo);

		//구입정보의 보상에 대한 획득가능확인
		if (false == util.CanReceiveItem(Define.ITEM_TYPE.ITEM_TYPE_GOODS, gachaInfo.rewardItemValue))
		{
			return;
		}

		// VIP 무료권인 경우
		if (IsVipFree(mallInfo))
		{
			ShowConfirmGoodsBuy(mallInfo);
			return;
		}

		//구매하는 정보의 확률에 대한 돈 확인
		if (!util.CheckWallet((Define.ITEM_TYPE)gachaInfo.priceItemType, GetPrice(gachaInfo, buyCount)))
		{
			return;
		}
		//구매 vip등급 확인
		if(GameGlobal.Instance().curUserVipInfo.grade < gachaInfo.vipGrade )
		{
			PopupManager.ShowToastID("s2653");
			return;
		}
		//구매 제한
		if (0 < mallInfo.buyLimit && mallInfo.buyLimit <= mallInfo.userInfo.buyCount)
		{
			PopupManager.ShowToastID("s2841");
			return;
		}
		//보너스 마일리지 확인하는작업
		if (GameGlobal.Instance().WalletInfo.mileage_value + gachaInfo.bonusMileage[buyCount] > DataManager.instance._globalDataList[10].value)
		{
			//이부분은 구매팝업의 진행상황(메세지)
			string message = StringManager.Instance().GetString("OVER_MILEAGE_POINT_WARN");
			PopupManager.ShowPopupEx(new PopupInfo
			{
				okAction = () =>
				{
					WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(7003, gachaInfo.purchase_index);
					ShowConfirmGoodsBuy(mallInfo);
				},
				cancelAction = () =>
				{
					WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(7004, gachaInfo.purchase_index);
				},
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
				{
					_probOpenID = gachaInfo.probOpenID,
					_type = 23,
					_id = gachaInfo.rewardItemInfoID[buyCount],
					_count = gachaInfo.rewardItemValue,
				},
				message = message,
			});

			//예외 조건에 걸리지 않았다.
			return;
		}

		//구입물품확인
		ShowConfirmGoodsBuy(mallInfo);
	}
	void ShowConfirmGoodsBuy(MALL_INFO mallInfo)
	{
		//gachamall 에서 mall/gachamall/mallserver data/gachatable에서 상품에 대한 정보를 가지고옴		
		GACHA_MALL_INFO gachaInfo = DataManager.instance._gachaMallMap[_iMallIndex][mallInfo.productID];

		//구매명
		string productName = StringManager.Instance().GetString(gachaInfo.purchase_index);
		string prob_open = StringManager.Instance().GetString("s_buy_popup");
		//구매 횟수
		int buyCount = GetBuyCount(_mallIndex, mallInfo);

		//바우처이면바우처 텍스트로 확률 텍스트변경
		if (IsVipFree(mallInfo))
		{
			prob_open = StringManager.Instance().GetString("vip_free_gacha");
		}

		//구입팝업 띄워줌 
		string message = productName + "\n"  + prob_open;

		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = message,
			arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
			{
				_probOpenID = gachaInfo.probOpenID,
				_type = 23,
				_id = gachaInfo.rewardItemInfoID[buyCount],
				_count = gachaInfo.rewardItemValue,
			},
			okAction = () =>
			{
				// Resetting here means the next retry from the result screen asks for confirmation
				// again.
				_retryCount = 0;
				SendBuyGoods(mallInfo);
			},
		});
	}
	void SendBuyGoods(MALL_INFO mallInfo)
	{
		long NowTime = TimeManager.GetCurrntUTCTime();
		//구매의 city가 있으며 구매할시점이 구입제한날짜보다 빠를때
		if (0 < mallInfo.endDate && mallInfo.endDate < (NowTime + 3))
		{
			//tip: 상품이 판매 종료되었습니다.
			PopupManager.ShowToastID("shop_0980");
			return;
		}
		//vip가 설정이 되었으면 바우처 사용
		if(IsVipFree(mallInfo))
			//바우처 nerwork 보냄
			//gachamall에있는 바우처메소드를 요청 receiving
			NetworkProcess.Instance().Send_CG_USE_VIP_PRIVILEGE(Define.VIP_PRIVILEGE_TYPE.VIP_PRIVILEGE_GOODS_TICKET);
		else
			NetworkProcess.Instance().Send_CG_BUY_GACHA_MALL(mallInfo.seq, mallInfo.productID);
	}
	#endregion

	#region event handler
	void OnButton_btn_buy_pack(GameObject go)
	{
		CheckCondition(0);
	}
	void OnButton_btn_buy_once(GameObject go)
	{
		//튜토리얼 도중에는 구매 할 수 없다.
		if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
		{
			return;
		}

		CheckCondition(1);
	}

	#endregion

	#region public methods
	/// <summary>
	/// 화면을 현재 상태로 갱신한다
	/// </summary>
	public override void Refresh()
	{
		base.Refresh();

		//상점에서 가지고있는 영웅 상한
		_lblSkillCount.text = string.Format("{0} / {1}", GameGlobal.Instance().Inventory._lstGoods.Count, GameGlobal.Instance().InventoryCount.max_goods);
		//버튼의 가격및 정비가 타이밍상 늦게 출력이됨
		SelectScrollButton(_currentScrollButton);

		//각 상품에 대한 광고가 보이는지 갱신
		bool bShow = CheckAdvertisingStatus();
		_goButtonAd.SetActive(bShow);

		// Each call to Refresh starts a new instance of this coroutine.
		StartCoroutine(Co_RemainTime());
	}
	/// <summary>
	/// Hides the time label and ends when a free draw is available. Otherwise it shows the
	/// remaining time, updated once a second, until limitTime has passed, and then hides the label.
	/// </summary>
	IEnumerator Co_RemainTime()
	{
		while (!_isCreatedAd)
		{
			yield return null;
		}
		UILabel lbl = util.GetComponent<UILabel>(_goButtonAd, "btn_4/on/time");
		bool canDraw = AdManager.Instance.CanFreeDraw(AdManager.ADTYPE.GOODS);
		lbl.gameObject.SetActive(!canDraw);
		if (canDraw)
			yield break;

		while (true)
		{
			long remainTime = GameGlobal.Instance().userAdvertisingInfo.limitTime - TimeManager.GetCurrntUTCTime();
			if (remainTime < 0)
			{
				lbl.gameObject.SetActive(false);
				yield break;
			}
			lbl.text = StringManager.Instance().TimeToStrHMS(remainTime);
			yield return new WaitForSeconds(1);
		}
	}
	// 광고 전시상대를 갱신한다.
	bool CheckAdvertisingStatus()
	{
		// Returns false, so Refresh hides the ad button and OnButton_btn_show_ad only reaches the
		// logging branch.
		return false;
	}

	//! 가챠 결과 창에서 재시도 할 때
	public void RetryGacha(GACHA_MALL_INFO gachaInfo, int pre_gacha_count)
	{
		//스킬의 구입정보 갱신
		MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, gachaInfo.productID);
		int buyCount = GetBuyCount(_mallIndex, mallInfo);

		//물건이 있는지 비교
		if (false == util.CheckWallet((Define.ITEM_TYPE)gachaInfo.priceItemType, GetPrice(gachaInfo, buyCount)))
		{
			return;
		}

		//보상을 받을 수 있는지
		if (false == util.CanReceiveItem(Define.ITEM_TYPE.ITEM_TYPE_GOODS, gachaInfo.rewardItemValue))
		{
			return;
		}

		if (GameGlobal.Instance().WalletInfo.mileage_value + gachaInfo.bonusMileage[buyCount] > DataManager.instance._globalDataList[10].value)
		{
			//이부분은 구매팝업의 진행상황(메세지)
			string message = StringManager.Instance().GetString("OVER_MILEAGE_POINT_WARN");
			PopupManager.ShowPopupEx(new PopupInfo
			{
				okAction = () => ShowRetryConfirmGoodsBuy(gachaInfo),
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
				{
					_probOpenID = gachaInfo.probOpenID,
					_type = 23,
					_id = gachaInfo.rewardItemInfoID[buyCount],
					_count = gachaInfo.rewardItemValue,
				},
				message = message,
			});

			// 예외 조건에 걸리지 않았다.
			return;
		}

		ShowRetryConfirmGoodsBuy(gachaInfo);
	}

	///<summary>
	///구매하려는 아이템에 다시 구매버튼을 클릭한 경우 구매실행(결과 팝업창에서 다시 구매하기에서 활용)
	///</summary>
	void ShowRetryConfirmGoodsBuy(GACHA_MALL_INFO gachaInfo)
	{
		MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, gachaInfo.productID);
		int buyCount = GetBuyCount(_mallIndex, mallInfo);

		// The first retry after a normal confirmation asks again. Accepting raises _retryCount, so
		// later retries skip the popup and send the purchase at once.
		if (_retryCount <= 0)
		{
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				message = StringManager.Instance().GetString(string.Format(StringManager.Instance().GetString("MISSION_NAME_GRADE"), StringManager.Instance().GetString(gachaInfo.purchase_index), StringManager.Instance().GetString("s_buy_popup")), null),
				arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
				{
					_probOpenID = gachaInfo.probOpenID,
					_type = 23,
					_id = gachaInfo.rewardItemInfoID[buyCount],
					_count = gachaInfo.rewardItemValue,
				},
				okAction = () =>
				{
					_retryCount++;
					SendBuyGoods(mallInfo);
				},
			});
			return;
		}

		SendBuyGoods(mallInfo);
	}

	///<summary>
	///인벤토리 확장 버튼.
	///</summary>	
	void OnButton_btn_extend(GameObject btnobj)
	{
		// 재료 인벤토리 증설 최대치 확인
		if (Goods.IsMaxLevelInventory() == true)
		{
			PopupManager.ShowToastID("GOODS_EXTEND_INVEN_ERROR1");
			return;
		}

		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.EXTEND_INVENTORY, arg = POPUP_common_popup_extend_inventory.TYPE.GOODS });
		return;
	}

	
	void OnButton_btn_show_ad(GameObject btnobj)
	{
		// Inventory capacity is checked before the ad cooldown, so a full inventory shows its own
		// error even while the cooldown is running.
		int nowCount = GameGlobal.Instance().Inventory._lstGoods.Count;
		int maxCount = GameGlobal.Instance().InventoryCount.max_goods;
		//상점에 구입할 상품이 인벤토리 맥스인데 광고를 보냈을때
		if (nowCount >= maxCount)
		{
			string strTextContent = StringManager.Instance().GetString("ERROR_Advertising");
			PopupManager.ShowToast(strTextContent, POPUP_common_popup_resize_toast.TYPE.COMMON);
			return;
		}
		if (false == AdManager.Instance.CanFreeDraw(AdManager.ADTYPE.GOODS))
		{
			PopupManager.ShowToastID("ERROR_Advertising2");
			return;
		}
		//광고창이 정상적으로 활성화 됬을때
		if (CheckAdvertisingStatus())
		{
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				alwaysOnTop = true,
				message = StringManager.Instance().GetString("Advertising_FreeGoods"),
				okAction = () => AdManager.Instance.ShowAd(AdManager.ADTYPE.GOODS),
			});
		}
		//광고창이 비활성화 되어있을때
		else
		{
			MLog.Log("[GUIGachaSkill::OnButton_btn_show_ad] advertising status false");
		}
	}
	protected override void OnButton_btn_back(GameObject go)
	{
		//상점 로그 뒤로가기
		WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(7006, "none");

		base.OnButton_btn_back(go);
	}
	#endregion
	/// <summary>
	/// Counts accepted retry confirmations. It is reset to 0 on initialization and by each normal
	/// confirmation.
	/// </summary>
	int _retryCount;
}
