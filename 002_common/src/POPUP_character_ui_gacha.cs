using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;

//! 캐릭터 군단 획득 팝업 - 클라이언트에서 엑셀 정보를 보고 계산하여 보여주기
//! 획득시에는 클라 구동체크만 하고 서버에 획득 패킷 요청만 함
// ui_site\PC_ui_site_winter\development_ui\popup\character_ui_gacha.jpg
public class POPUP_character_ui_gacha : GachaPopupBase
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
		//! Enum변환후 int 0이 가차몰이다.
		_iMallIndex = 0;
		// The mall index must be set before base.OnInitialized runs, since GetMallInfo and
		// GetBuyCount key on _iMallIndex and _mallIndex.
		_mallIndex = (GACHA_MALL_INDEX)_iMallIndex;

		base.OnInitialized();

		// Variable을 초기화한다. (컴포넌트를 초기화한다.)
		InitComponent();
		// 스킬 및 캐릭터 뽑기에서 쓰이는 UI버튼이 서로 다름
		MakeScrollButtons("Prefab/ITEM_BUTTON_GACHA");
		StartCoroutine(BindADButton());
	}
	IEnumerator BindADButton()
	{
		// The ad button exists only once _isCreatedAd turns true, so the click handler is bound
		// after waiting one frame at a time rather than in InitComponent.
		while (!_isCreatedAd)
		{
			yield return null;
		}
		UIEventListener.Get(_goButtonAd).onClick = OnButton_btn_show_ad;// 광고보기 버튼
	}
	bool CheckCondition(int position)
	{
		// Position 0 is the pack button and 1 the single draw, matching the order bound in
		// InitComponent.
		GACHA_MALL_INFO gachaInfo = _currentScrollButton._gachaInfo[position];
		if (gachaInfo != null)
		{
			//상품의 정보. 어디에있는지 찾아가는 과정을 정서있다
			MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, gachaInfo.productID);

			//구입 횟수 정보
			int buyCount = GetBuyCount(_mallIndex, mallInfo);
			//! 보상을 받을 수 있는지 확인한다.
			if (false == util.CanReceiveItem((Define.ITEM_TYPE)gachaInfo.rewardItemType, gachaInfo.rewardItemValue))
			{
				return false;
			}

			// VIP 무료권인 경우
			if (IsVipFree(mallInfo))
			{
				ShowBuyOKPopup(_currentScrollButton._gachaInfo[position]);
				return true;
			}

			// 돈을 검사한다.
			//돈받아오고,구입횟수,확률... 가차몰프로덕트 해쉬맵에 해슈의 키는 프로덕트 아이디로 되어있다
			if (!util.CheckWallet((Define.ITEM_TYPE)gachaInfo.priceItemType, GetPrice(gachaInfo, buyCount)))
			{
				//논리형으로 return 해준다 그러면 false가 출력이되면은 여기서 밑에 코드를 진행안해준다 fase 면은
				return false;
			}

			// VIP 조건 확인
			if(GameGlobal.Instance().curUserVipInfo.grade < gachaInfo.vipGrade )
			{
				PopupManager.ShowToastID("s2653");
				return false;
			}
			// 카드팩 상품쪽에 제한수량에 걸렸으면
			if (0 < mallInfo.buyLimit && mallInfo.buyLimit <= mallInfo.userInfo.buyCount)
			{
				PopupManager.ShowToastID("s2841");
				return false;
			}

			// 한번 가챠를 하면 가챠 보상의 마일리지 번호를 불러온다
			if (GameGlobal.Instance().WalletInfo.mileage_value + gachaInfo.bonusMileage[buyCount] > DataManager.instance._globalDataList[10].value)
			{
				//이부분은 구매팝업의 진행상황(메세지)
				string message = StringManager.Instance().GetString("OVER_MILEAGE_POINT_WARN");
				// When the player confirms the warning, the regular buy confirmation follows, so
				// the purchase still needs a second OK.
				PopupManager.ShowPopupEx(new PopupInfo
				{
					okAction = () => ShowBuyOKPopup(_currentScrollButton._gachaInfo[position]),
					popupType = PopupManager.POPUPTYPE.OKCANCEL,
					arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
					{
						_probOpenID = gachaInfo.probOpenID,
						_type = 10,
						_id = gachaInfo.rewardItemInfoID[buyCount],
						_count = gachaInfo.rewardItemValue,
					},
					message = message,
				});

				//예외 조건에 걸리지 않았다.
				return true;
			}
			ShowBuyOKPopup(_currentScrollButton._gachaInfo[position]);

			//예외 조건에 걸리지 않았다.
			return true;
		}

		//가챠 정보를 갖고오지 못했다.
		return false;
	}

	#endregion

	#region event handler

	void OnButton_btn_buy_pack(GameObject go)
	{
		CheckCondition(0);	// 보너스카드팩 비팅
	}
	void OnButton_btn_buy_once(GameObject go)
	{
		//튜토리얼 도중에는 구매 할 수 없다.
		if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
		{
			return;
		}

		// Only the single draw is blocked during the tutorial; the pack button is not.
		CheckCondition(1);		//일반 비팅버튼	
	}

	#endregion

	#region public methods

	//! 화면을 현재 상태로 갱신한다.
	public override void Refresh()
	{
		base.Refresh();

		//여기서 캐릭터 카운팅하는 부분
		int maxCount = GameGlobal.Instance().InventoryCount.max_character;
		int nowCount = GameGlobal.Instance().Inventory._characterList.Count;
		// At or above the cap the label switches to the max-style string, so the count can read
		// above max after overflow.
		if(GameGlobal.Instance().Inventory._characterList.Count >= maxCount)
			_lblSkillCount.text = StringManager.Instance().GetSpecialString("SKILL_COUNT_MAX", nowCount, maxCount);
		else
			_lblSkillCount.text = StringManager.Instance().GetSpecialString("SKILL_COUNT", nowCount, maxCount);

		//가챠 가격에대한 이벤트? 갱신
		SelectScrollButton(_currentScrollButton);

		//각 상품에 대한 광고가 보이는지 갱신
		bool bShow = CheckAdvertisingStatus();
		_goButtonAd.SetActive(bShow);

		// Each Refresh starts another countdown coroutine without stopping earlier ones, so
		// several can update the same label.
		StartCoroutine(Co_RemainTime());
	}
	IEnumerator Co_RemainTime()
	{
		while (!_isCreatedAd)
		{
			yield return null;
		}
		UILabel lbl = util.GetComponent<UILabel>(_goButtonAd, "btn_4/on/time");
		bool canDraw = AdManager.Instance.CanFreeDraw(AdManager.ADTYPE.CHARACTER);
		lbl.gameObject.SetActive(!canDraw);
		// If a free draw is available, the timer label stays hidden and no countdown runs.
		if (canDraw)
			yield break;

		while (true)
		{
			long remainTime = GameGlobal.Instance().userAdvertisingInfo.limitTime - TimeManager.GetCurrntUTCTime();
			// The countdown ends by hiding the label once limitTime has passed. It does not
			// refresh the ad state.
			if (remainTime < 0)
			{
				lbl.gameObject.SetActive(false);
				yield break;
			}
			lbl.text = StringManager.Instance().TimeToStrHMS(remainTime);
			yield return new WaitForSeconds(1);
		}
	}
	//! 광고 전시상태를 갱신한다.
	bool CheckAdvertisingStatus()
	{
		return false;
	}
	//! 구매 확인 팝업을 보인다.
	void ShowBuyOKPopup(GACHA_MALL_INFO gachaInfo)
	{
		//구입하려는 정보의 정보들을 정리한 그곳의 클래스의 함수를 사용하였다.
		var mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, gachaInfo.productID);

		//구매명
		string productName = StringManager.Instance().GetString(gachaInfo.purchase_index);
		//확률공개
		string prob_open = StringManager.Instance().GetString("s_buy_popup");
		//바우처,티켓 사용시
		if (IsVipFree(mallInfo))
		{
			prob_open = StringManager.Instance().GetString("vip_free_gacha");
		}
		//구매 정보가 뭔지 알아왔고
		int buyCount = GetBuyCount(_mallIndex, mallInfo);

		//구입 팝업 메세지 판별
		string message = productName + "\n" + prob_open;

		//구입 팝업 띄우기
		PopupManager.ShowPopupEx(new PopupInfo
		{
			okAction = () =>
			{
				WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(4003, gachaInfo.purchase_index );
				SendBuyCharacter(mallInfo);
			},
			cancelAction = () =>
			{
				WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(4004, gachaInfo.purchase_index );
			},
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
			{
				_probOpenID = gachaInfo.probOpenID,
				_type = 10,
				_id = gachaInfo.rewardItemInfoID[buyCount],
				_count = gachaInfo.rewardItemValue,
			},
			message = message,
		});
	}
	void SendBuyCharacter(MALL_INFO mallInfo)
	{
		long NowTime = TimeManager.GetCurrntUTCTime();
		//구매의 city가 있으며 구매할시점이 구입제한날짜보다 빠를때
		if ( 0 < mallInfo.endDate &&  mallInfo.endDate < (NowTime + 3))
		{
			//tip: 상품이 판매 종료되었습니다.
			PopupManager.ShowToastID("shop_0980");
			return;
		}

		//프로덕트가 바우처일때
		if (IsVipFree(mallInfo))
		{	
			// A VIP free draw uses the VIP privilege request instead of a mall purchase, so no seq
			// or productID is sent.
			NetworkProcess.Instance().Send_CG_USE_VIP_PRIVILEGE(Define.VIP_PRIVILEGE_TYPE.VIP_PRIVILEGE_BEGIN);
		}	
		else
		{
			// 보내준 구입정보를 받는 과장
			NetworkProcess.Instance().Send_CG_BUY_GACHA_MALL(mallInfo.seq, mallInfo.productID);
		}


		//판매 상품 데이터
		GACHA_MALL_INFO gachaInfo = DataManager.instance._gachaMallMap[_iMallIndex][mallInfo.productID];

		//지금 영웅상점은 비캐와 골드만 사용하기 때문에 이런식으로 하드코딩 하였다 이후 추가시 변동에 따라서 넣어줘야 할것이다

		if (gachaInfo.priceItemType == 1)
		{
			// 캐쉬 아이템은 구입 후 바로 카운트 갱신을 하지 않고 서버 응답이 왔을 시 갱신.
		}
		else if (gachaInfo.priceItemType == 3)
		{
			// 구입 후 바로 카운트 갱신을 하지 않고 서버 응답이 왔을 시 갱신.
		}
	}
	void OnButton_btn_extend(GameObject btnobj)
	{
		// 캐릭 인벤토리 증설 최대치 확인
		if (Character.IsMaxLevelInventory() == true)
		{
			PopupManager.ShowToastID("GOODS_EXTEND_INVEN_ERROR1");
			return;
		}

		//증실 팝업이 떠있게하고 갱신
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.EXTEND_INVENTORY, arg = POPUP_common_popup_extend_inventory.TYPE.CHARACTER });

		return;
	}
	protected override void OnButton_btn_back(GameObject go)
	{
		WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(4006, "none");

		base.OnButton_btn_back(go);
		// This assumes the current root UI holds a GUIcharacter. On return, the title gain popup
		// is shown and the list is refreshed.
		GUIcharacter guichara = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcharacter>();
		guichara.ShowCharacterTitleGainPopup();
		guichara._GuiCharacterList.RefreshCharacterNoMove();
	}
	//! 광고보기 버튼 이벤트
	void OnButton_btn_show_ad(GameObject btnobj)
	{
		int nowCount = GameGlobal.Instance().Inventory._characterList.Count;
		int maxCount = GameGlobal.Instance().InventoryCount.max_character;
		// 캐릭이 인벤가득한데 광고가 나간다?
		if (nowCount >= maxCount)
		{
			string strTextContent = StringManager.Instance().GetString("ERROR_Advertising");
			PopupManager.ShowToast(strTextContent, POPUP_common_popup_resize_toast.TYPE.COMMON);
			return;
		}
		if (false == AdManager.Instance.CanFreeDraw(AdManager.ADTYPE.CHARACTER))
		{
			PopupManager.ShowToastID("ERROR_Advertising2");
			return;
		}

		//광고가 보이도록 할때
		if (CheckAdvertisingStatus())
		{
			//광고 팝업
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				alwaysOnTop = true,
				message = StringManager.Instance().GetString("Advertising_FreeChar"),
				okAction = () => AdManager.Instance.ShowAd(AdManager.ADTYPE.CHARACTER),
			});
		}

		//광고 안보이도록 할때
		else
		{
			MLog.Log("[GUIGachaSkill::OnButton_btn_show_ad] advertising status false");
		}
	}
	#endregion
}
