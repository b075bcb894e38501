/**
 * @file UI/GUI/GUIdice.cs
 */

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

/**
 * @brief 주사위 UI 클래스
 *        현재 장착 중인 주사위, 주사위 파편 조합/장착, 왼쪽의 주사위 목록 관리
 */
public class GUIdice : UIRootEx {
	/** @brief 현재 보유한 주사위 개수 */
	UILabel _lblDiceCount;

    /** @brief 왼쪽의 주사위 목록 가상화용 클래스 */
  	UIGridReuse _gridReuse;

	/** @brief 보유한 주사위 목록 (스크롤에 사용) */
	List<ITEM_DICE> _lstItemDice = new List<ITEM_DICE>();

	/// <summary>
	/// Treasure button states; SetEveryThingButton keeps exactly one of them active, and
	/// OnButton_btn_time_reward reads which one is active to decide what a tap does.
	/// </summary>
	UnityEngine.GameObject _timeRewardOn, _timeRewardOff;

	/** @brief 파우더샵 자동 갱신 남은 시간 레이블 */
	UILabel _ui_label_powder_mall_refresh_remain_time;

	/**< @brief 초기화 했는지 여부 */
	bool _initiazlied;

	/// <summary>
	/// View wrappers for the two equip slots. Main is bound to dice_box_01 and second to
	/// dice_box_02 in InitComponent.
	/// </summary>
	EquipDice _equipMain = new EquipDice();
	EquipDice _equipSecond = new EquipDice();

	/** @brief 현재 선택한 장착 칸 */
	public int EquipSelectState;

	/// <summary>
	/// One cached wait object, reused by every poll step in StartGetEverything.
	/// </summary>
	private WaitForSeconds waitForSecondsOnPop = new WaitForSeconds(0.5f);

	/** @brief 보상 응답 대기 최대 시간(초) */
	private const float REWARD_REPLY_WAIT_LIMIT = 10.0f;

	/** @brief 리스트 스크롤 사용 여부 설정 */
	public void SetScrollEnable(bool flag)
	{
		// _gridReuse is only assigned in InitComponent, so this may be called only after
		// CoInitialize has run at least once.
		_gridReuse._ScrollView.enabled = flag;
	}

	/// <summary>
	/// OnEnable runs each time the screen is shown, so setup and list refresh repeat on every show.
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable();
		StartCoroutine(CoInitialize());
	}

	/// <summary>
	/// Runs every frame, so the countdown label changes once a second without any timer.
	/// </summary>
	private void LateUpdate()
	{
		UpdatePowderMallRefreshRemainTime();
	}

	private void UpdatePowderMallRefreshRemainTime()
	{
		// Remaining seconds until the powder mall refresh, clamped so a past limit shows 0 rather
		// than a negative time.
		long delta = GameGlobal.Instance().userPowderMallInfo.limit_time - TimeManager.GetCurrntUTCTime();
		if (delta <= 0)
		{
			delta = 0;
		}
		if (_ui_label_powder_mall_refresh_remain_time != null)
		{
			if (delta <= 0)
			{
				// Uses NGUI colour tags ([FF0000] ... [-]) to show an expired countdown in red.
				_ui_label_powder_mall_refresh_remain_time.text = string.Format("[FF0000]{0}[-]", StringManager.Instance().TimeToStrHMS(delta));
			}
			else
			{
				_ui_label_powder_mall_refresh_remain_time.text = StringManager.Instance().TimeToStrHMS(delta);
			}
		}
	}

	System.Collections.IEnumerator CoInitialize()
	{
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");

		// Waits one frame before touching the UI.
		yield return null;
		// The flag keeps component lookup and the click handler wiring to the first show only;
		// later shows just reset the selection and refresh.
		if (_initiazlied == false) {
			InitComponent();
			_initiazlied = true;
		}
		EquipSelectState = 0;

		// RefreshItemDice builds the list for slot 0 and updates the count, treasure button and
		// slots. OnButton_btn_select_main then rebuilds the same list and marks the main slot as
		// selected.
		RefreshItemDice();
		OnButton_btn_select_main(null);
		ProcessHiddenDiceTutorial();
	}

	/** @brief 컴포넌트 초기화 함수 */
	void InitComponent()
	{
		_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "Anchor/DiceItemPanel/Grid"));

		_gridReuse._Prefab = ResourceManager.Load("Prefab/DICE_ITEM") as GameObject;
        // UIGridReuse calls OnGridItemActive with a list index for each visible cell, so
        // _lstItemDice must be rebuilt before each _gridReuse.Refresh.
        _gridReuse.Initialize(OnGridItemActive, true);

		_lblDiceCount = util.GetComponent<UILabel>(gameObject, "AnchorTopLeft/ticket/ico_gold/label");

		_ui_label_powder_mall_refresh_remain_time = util.GetComponent<UILabel>(gameObject, "Anchor/btn_powdermall/on/time_count/label");

		UIViewport viewPort = util.GetComponent<UIViewport>(gameObject, "Anchor/ForClipping/Camera2");
		viewPort.sourceCamera = GUIManager.Instance._CameraUIRoot;
		viewPort.enabled = true;

		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_piece_gacha")).onClick = OnButton_btn_piece_gacha;
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_piece_inven")).onClick = OnButton_btn_piece_inven;
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_powdermall")).onClick = OnButton_btn_powder_mall;
		_timeRewardOn = util.Find(gameObject, "Anchor/btn_treasure/on");
		_timeRewardOff = util.Find(gameObject, "Anchor/btn_treasure/off");
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_treasure")).onClick = OnButton_btn_time_reward;

		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/Character_title/btn_back")).onClick = OnButton_btn_back;

		_equipMain.Init(util.Find(gameObject, "Anchor/btn_piece_dice/dice_box_01"));
		_equipSecond.Init(util.Find(gameObject, "Anchor/btn_piece_dice/dice_box_02"));
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_piece_dice/dice_box_01")).onClick = OnButton_btn_select_main;
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_piece_dice/dice_box_02")).onClick = OnButton_btn_select_second;
	}

	void MakeEquipDice()
	{
		// The main slot always gets isLock false, so it shows either its dice or the empty guide
		// and effect.
		_equipMain.SetDice(GameGlobal.Instance().EquipInfo.dice.iteminfo_dice_ID);
		
		// The second slot receives !isLock, so it is shown unlocked only when
		// util.IsEnableHiddenDiceEquip accepts the main dice's enchant grade; otherwise the lock
		// overlay is shown.
		bool isLock = false;

		int diceEnchantGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(GameGlobal.Instance().EquipInfo.dice.iteminfo_dice_ID);
		if (util.IsEnableHiddenDiceEquip(diceEnchantGrade))
		{
			isLock = true;
		}
		if (isLock)
        {
            foreach (ITEM_DICE item in _lstItemDice)
			{
				if(item.itemInfoID == GameGlobal.Instance().EquipInfo.dice.iteminfo_dice_ID)
				{
					continue;
				}
				int enchantGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(item.itemInfoID);
				if (enchantGrade >= 5)
				{
					isLock = true;
					break;
				}
			}
		}
		_equipSecond.SetDice(GameGlobal.Instance().EquipInfo.secondDice.iteminfo_dice_ID, !isLock);
	}

	void MakeItemDiceList()
    {
		// List for the main slot. It holds every dice in the data table except the one in the
		// second slot and hidden VIP dice, sorted by displayOrder.
		_lstItemDice.Clear();

		foreach (ITEM_DICE itemDice in DataManager.instance._itemDiceMap.Values)
		{
			bool showed = true; 
			// A VIP dice the player neither owns nor has dust for stays hidden until its
			// PlayerPrefs shown flag is set. Owned or non-VIP dice always pass this check.
			if( GameGlobal.Instance().Inventory.IsOwnDice(itemDice.itemInfoID) == false && itemDice.isVip == 1 )
			{
				int diceDustCount = GameGlobal.Instance().Inventory.GetOwnDiceDustCount(itemDice.itemInfoID);
				if( diceDustCount == 0 && PlayerPrefs.GetInt(PlayerPrefsKey.VIP_DICE_SHOWNED(itemDice.itemInfoID), 0) == 0 )
				{
					showed = false;
				}
			}

			// The dice in the second slot is left out, so one dice cannot be equipped in both
			// slots.
			if(itemDice.itemInfoID == GameGlobal.Instance().EquipInfo.secondDice.iteminfo_dice_ID)
			{
				continue;
			}

			if( showed )
			{
				_lstItemDice.Add(itemDice);
			}
		}

		// Sorts by displayOrder only. List.Sort is not stable, so dice with equal displayOrder may
		// come out in any order.
		_lstItemDice.Sort((lhs, rhs) =>
		{
			int result = lhs.displayOrder.CompareTo(rhs.displayOrder);
			if (result != 0)
			{
				return result;
			}
			return 0;
		});
	}

	/// <summary>
	/// List for the second slot. It uses the same VIP filter but excludes the main-slot dice and
	/// any dice not in the inventory. Only dice at the top enchant level are kept.
	/// </summary>
	void MakeItemSecondDiceList()
    {
		_lstItemDice.Clear();

		foreach (ITEM_DICE itemDice in DataManager.instance._itemDiceMap.Values)
		{
			bool showed = true;
			if (GameGlobal.Instance().Inventory.IsOwnDice(itemDice.itemInfoID) == false && itemDice.isVip == 1)
			{
				int diceDustCount = GameGlobal.Instance().Inventory.GetOwnDiceDustCount(itemDice.itemInfoID);
				if (diceDustCount == 0 && PlayerPrefs.GetInt(PlayerPrefsKey.VIP_DICE_SHOWNED(itemDice.itemInfoID), 0) == 0)
				{
					showed = false;
				}
			}
			if (itemDice.itemInfoID == GameGlobal.Instance().EquipInfo.dice.iteminfo_dice_ID)
			{
				continue;
			}

			USER_ITEM_DICE userDice = GameGlobal.Instance().Inventory.GetDice(itemDice.itemInfoID);
			if (userDice == null)
            {
				continue;
            }
			// Keeps only enchant_value of 5 or more. For example, 4 gives 4 + 1 = 5 < 6 and is
			// skipped, while 5 gives 6 and is kept.
			if(userDice.enchant_value + 1 < 6)
            {
				continue;
            }

			if (showed)
			{
				_lstItemDice.Add(itemDice);
			}
		}

		_lstItemDice.Sort((lhs, rhs) =>
		{
			int result = lhs.displayOrder.CompareTo(rhs.displayOrder);
			if (result != 0)
			{
				return result;
			}
			return 0;
		});
	}

	/** @brief 왼쪽 주사위 목록 가상화 Active 함수 */
	void OnGridItemActive(int index, GameObject go)
    {
        // The index comes from the grid and must be within the list count passed to the last
        // _gridReuse.Refresh.
        ITEM_DICE itemDice = _lstItemDice[index];

        ITEM_dice_item item = util.GetOrAddComponent<ITEM_dice_item>(go);
        item.Initialize(this, itemDice);
    }
	
	/// <summary>
	/// Checks run in order. A dice missing from or not owned in the inventory is DISABLE. A dice
	/// whose enchant_value + 1 is below rewardUnlockGrade is CAUTION. With no cooldown stamp the
	/// reward is ON; otherwise the cooldown decides.
	/// </summary>
	ITEM_dice_item.TIME_REWARD_UI_TYPE GetTimeRewardType(ITEM_DICE item) {
		USER_ITEM_DICE userItemDice = GameGlobal.Instance().Inventory.GetDice(item.itemInfoID);
		if(userItemDice == null)
			return ITEM_dice_item.TIME_REWARD_UI_TYPE.DISABLE; 
		
		if( !GameGlobal.Instance().Inventory.IsOwnDice(item.itemInfoID) )
			return ITEM_dice_item.TIME_REWARD_UI_TYPE.DISABLE;
		
		if(userItemDice.enchant_value + 1 < item.rewardUnlockGrade)
			return ITEM_dice_item.TIME_REWARD_UI_TYPE.CAUTION;
		
		if(userItemDice.reward_limittime <= 0) // 쿨타임 없음
			return ITEM_dice_item.TIME_REWARD_UI_TYPE.ON;
		
		// The cooldown ends at reward_limittime plus rewardChargeTime minus the VIP discount. For
		// example, a stamp of 1000, charge 3600 and discount 600 end it at 4000: at time 3000 the
		// result is COUNT, and at 4100 it is ON.
		if(userItemDice.reward_limittime + (item.rewardChargeTime - GameGlobal.Instance().curUserVipInfo.discountChargeTime_dice) - TimeManager.GetCurrntUTCTime() > 0) // 쿨타임 중
			return ITEM_dice_item.TIME_REWARD_UI_TYPE.COUNT;
		
		// 쿨타임 다참
		return ITEM_dice_item.TIME_REWARD_UI_TYPE.ON;
	}
	
	/// <summary>
	/// Lights the treasure button if any dice in the current list has a claimable reward. The
	/// result therefore depends on which slot's list is loaded.
	/// </summary>
	public void SetEveryThingButton()
	{
		for (int i = 0; i < _lstItemDice.Count; ++i)
		{
			ITEM_dice_item.TIME_REWARD_UI_TYPE type = GetTimeRewardType(_lstItemDice[i]);
			if (type == ITEM_dice_item.TIME_REWARD_UI_TYPE.ON)
			{
				_timeRewardOn.SetActive(true);
				_timeRewardOff.SetActive(false);
				return;
			}
		}
		_timeRewardOn.SetActive(false);
		_timeRewardOff.SetActive(true);
	}

	/** @brief 클라에서 주사위 파편을 사용하여 주사위 조합 결과 수신 처리 함수 */
	public void OnResultComposeDiceDust(USER_ITEM_DICE userItemDice, POPUP_dice_dust_compose.COMPOSE_RESULT_TOAST eComposeResultToast)
	{
		POPUP_dice_dust_compose popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.DICE_DUST_COMPOSE) as POPUP_dice_dust_compose;
		if (popup != null) {
			// Refreshes the compose popup first when it is open, then rebuilds this screen. After
			// that, the hidden dice tutorial is checked, since a compose can raise enchant grades.
			popup.Refresh(true, eComposeResultToast);
		}
		RefreshItemDice();
		ProcessHiddenDiceTutorial();
	}

	/** @brief 클라에서 주사위 보상 사용하여 받은 아이템 수신 처리 함수 */
	public void OnRewardDice(USER_ITEM_DICE userItemDice)
	{
		POPUP_dice_treasure_popup popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.DICE_TREASURE) as POPUP_dice_treasure_popup;
		if (popup != null) {
			popup.Refresh();
		}
		RefreshItemDice();
	}
	
	/** @brief 클라에서 주사위 장착 요청 */
	public void SuccesssEquipDice(long seqId, long secondSeqId = 0)
	{
		// Updates the local inventory from the server's result before the screen is rebuilt. A
		// secondSeqId of 0 is passed as is.
		GameGlobal.Instance().Inventory.EquipDice(seqId);
		GameGlobal.Instance().Inventory.EquipSecondDice(secondSeqId);
		RefreshItemDice();
		// The hidden dice tutorial is only checked when no second dice was given.
		if (secondSeqId == 0)
		{
			ProcessHiddenDiceTutorial();
		}
		PopupManager.ShowToastID("s_dice_change");
	}

	/** @brief 클라에서 주사위 파편 판매하여 재화 받기 결과 수신 처리 함수 */
	public void OnResultSellDiceDust(USER_ITEM_OTHER userItemOther)
	{
		POPUP_dice_dust_inven popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.DICE_DUST_INVEN) as POPUP_dice_dust_inven;
		if (popup != null) {
			popup.Refresh();
		}
		POPUP_dice_dust_sell_popup sell_popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.DICE_DUST_SELL_POPUP) as POPUP_dice_dust_sell_popup;
		if(sell_popup != null) {
			sell_popup.Refresh();
		}
		RefreshItemDice();
	}

	//클라에서 주사위 조각 얻기 기록 요청 결과 수신 처리
	public void OnResultDiceDustGacha_SaveDiceDustCount(USER_ITEM_OTHER userItemOther_DiceDust)
	{
		POPUP_dice_dust_gacha popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.DICE_DUST_GACHA) as POPUP_dice_dust_gacha;
		if( popup != null )
		{
            // Only hands the dust item's seq to the gacha popup; this screen is not refreshed
            // here.
            popup.SaveDiceDustCount(userItemOther_DiceDust.seq);
		}
	}

	/** @brief 클라에서 주사위 파편 뽑기 결과 수신 처리 함수 */
	public void OnResultDiceDustGacha(USER_ITEM_OTHER userItemOther_DiceDust)
	{
		POPUP_dice_dust_gacha popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.DICE_DUST_GACHA) as POPUP_dice_dust_gacha;
		if (popup != null) {
			// Starts the popup's result animation with the item id and amount, then refreshes the
			// screen for the new dust counts.
			popup.Play(userItemOther_DiceDust.iteminfo_ID, userItemOther_DiceDust.value);
		}
		RefreshItemDice();
	}

	/** @brief Dice 개수 표시 갱신 함수 */
	public void RefreshDiceCount() {
		_lblDiceCount.text = GameGlobal.Instance().Inventory.GetOwnDiceCount().ToString();
	}

	/** @brief UI 새로고침 함수 */
	void RefreshItemDice() {
		// EquipSelectState 0 builds the main slot list, and any other value builds the second slot
		// list. The list must exist before the grid refresh and SetEveryThingButton read it.
		if (EquipSelectState == 0)
		{
			MakeItemDiceList();
		}
		else
		{
			MakeItemSecondDiceList();
		}
		_gridReuse.Refresh(_lstItemDice.Count);
		RefreshDiceCount();
		SetEveryThingButton();
		MakeEquipDice();
	}

	/** @brief 별 개수 세팅 함수 */
	public void SetUIFormat_StarCount( int grade, TextureGuider textureGuider, UITexture[] txtrStar, UIGrid gridStar)
	{
		// For example, grade 2 gives 3 stars: the first three textures in txtrStar are shown and
		// the rest are hidden.
		int starCount = grade + 1; //강화 단계 + 1 = 별 개수
		// The colour is chosen by casting grade to DICE_GRADE_TYPE. A grade matching no case keeps
		// the Bronze default.
		Define.DICE_GRADE_TYPE dice_grade_type = (Define.DICE_GRADE_TYPE) grade;

	    Texture texImage  = null;
	    string textureName = "Bronze";

	    switch (dice_grade_type)
	    {
	        case Define.DICE_GRADE_TYPE.DICE_GRADE_TYPE_BEGIN: textureName = "Bronze"; break;
	        case Define.DICE_GRADE_TYPE.DICE_GRADE_TYPE_2: textureName = "Bronze"; break;
	        case Define.DICE_GRADE_TYPE.DICE_GRADE_TYPE_3: textureName = "Blue"; break;
	        case Define.DICE_GRADE_TYPE.DICE_GRADE_TYPE_4: textureName = "Purple"; break;
	        case Define.DICE_GRADE_TYPE.DICE_GRADE_TYPE_5: textureName = "Gold"; break;
	        case Define.DICE_GRADE_TYPE.DICE_GRADE_TYPE_6: textureName = "Star_6"; break;
	    }

	    texImage = textureGuider.GetTexture(textureName);

	    // Every star gets the same texture, whether shown or hidden.
	    for (int i = 0; i < txtrStar.Length; i++)
	    {
	        txtrStar[i].mainTexture = texImage;
	        if (i < starCount)
	        {
	            txtrStar[i].gameObject.SetActive(true);
	        }
	        else
	        {
	            txtrStar[i].gameObject.SetActive(false);
	        }
	    }

	    // Asks the UIGrid to lay out the children again, so the visible stars close up after some
	    // were hidden.
	    gridStar.repositionNow = true;
	}

	public void OnButton_btn_back(GameObject btnobj)
	{
		// Back is ignored while a tutorial is playing, both from the button and from the
		// BackButtonController event.
		if (_sceneMsg.IsPlayingTutorial() == true) {
			return;
		}
		GameGlobal.Instance().PrevScene();
	}

	/** @brief 주사위 뽑기 버튼 터치 이벤트 */
	public void OnButton_btn_piece_gacha(GameObject go)
	{
		// If the gacha mall query with argument 3 returns no products, a toast is shown and the
		// popup does not open.
		if(GameGlobal.Instance().AllMall.GetMallInfoList(Define.MALL_TYPE.MALL_TYPE_GACHA, 3).Count == 0)
		{ // 현재 DICE_DUST가 구매 가능한 상품이 없음.
			PopupManager.ShowToastID("s2345");
			return;
		}

		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.DICE_DUST_GACHA;
		PopupManager.ShowPopupEx(info);
	}

	/** @brief 주사위 파편 개수 버튼 터치 이벤트 */
	public void OnButton_btn_piece_inven(GameObject go)
	{
		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.DICE_DUST_INVEN;
		PopupManager.ShowPopupEx(info);
	}

	/** @brief 파우더 샵 상점 버튼 터치 이벤트 */
	public void OnButton_btn_powder_mall(GameObject go)
	{
		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.POWDER_MALL;
		PopupManager.ShowPopupEx(info);
	}
	
	IEnumerator StartGetEverything()
	{
		// Turns off UI camera input while rewards are claimed one by one; it is turned back on
		// after the loop.
		GameGlobal.Instance().SetActiveUICameraInput(false);
		List<ITEM_DICE> rewardList = new List<ITEM_DICE>();	
		rewardList.Clear();
		List<ITEM_DICE> ownDiceList = new List<ITEM_DICE>();	
		ownDiceList.Clear();
		// Unlike the list builders, this scan does not skip equipped dice. Every dice that passes
		// the VIP filter is checked for a claimable reward.
		Dictionary<int, ITEM_DICE>.ValueCollection.Enumerator iter = DataManager.instance._itemDiceMap.Values.GetEnumerator();

		while(iter.MoveNext())
		{
			ITEM_DICE itemDice = iter.Current;
			bool showed = true;

			if( GameGlobal.Instance().Inventory.IsOwnDice(itemDice.itemInfoID) == false && itemDice.isVip == 1 )
			{
				int diceDustCount = GameGlobal.Instance().Inventory.GetOwnDiceDustCount(itemDice.itemInfoID);
				if( diceDustCount == 0 && PlayerPrefs.GetInt(PlayerPrefsKey.VIP_DICE_SHOWNED(itemDice.itemInfoID), 0) == 0 )
				{
					showed = false;
				}
			}

			if( showed )
			{
				ownDiceList.Add(itemDice);
			}

		}
		
		List<ITEM_DICE>.Enumerator ownIter = ownDiceList.GetEnumerator();
		while(ownIter.MoveNext())
		{
			ITEM_dice_item.TIME_REWARD_UI_TYPE type = GetTimeRewardType(ownIter.Current);
			if (type == ITEM_dice_item.TIME_REWARD_UI_TYPE.ON)
			{
				rewardList.Add(ownIter.Current);
			}
		}

		// Stores the seq of the last dice in rewardList in GameGlobal before any request is sent.
		USER_ITEM_DICE userItemDice = GameGlobal.Instance().Inventory.GetDice(rewardList[rewardList.Count - 1].itemInfoID);
		GameGlobal.Instance()._lasgTreasureSeq = userItemDice.seq;
		List<ITEM_DICE>.Enumerator iterReward = rewardList.GetEnumerator();
		while (iterReward.MoveNext())
		{
			ITEM_DICE itemDice = iterReward.Current;
			userItemDice = GameGlobal.Instance().Inventory.GetDice(itemDice.itemInfoID);

			// One request per dice, sent only after the previous dice has left the ON state or its
			// wait has run out.
			NetworkProcess.Instance().Send_CG_REWARD_DICE(userItemDice.seq);

			// Polls every 0.5 s until the server reply changes this dice's reward state away from
			// ON, then sends the next request. If the state does not change within the wait limit,
			// the loop moves on to the next dice.
			float waitEndTime = Time.realtimeSinceStartup + REWARD_REPLY_WAIT_LIMIT;
			while(GetTimeRewardType(itemDice) == ITEM_dice_item.TIME_REWARD_UI_TYPE.ON && Time.realtimeSinceStartup < waitEndTime)
			{
				yield return waitForSecondsOnPop;
			}
		}
		rewardList.Clear();
		GameGlobal.Instance().SetActiveUICameraInput(true);
		// The completion toast appears one second after input is turned back on.
		yield return new WaitForSeconds(1.0f);
		PopupManager.ShowToastID("Complete_TreasureCube");
	}

	public void ProcessHiddenDiceTutorial()
	{
		bool isTutorial = _sceneMsg.IsPlayingTutorial();
		if (isTutorial == false)
		{
			int numMaxEnchantDice = 0;

            // Counts dice at enchant grade 5 or more in the currently loaded list. The main slot
            // list excludes the second-slot dice, so that dice is not counted there.
            for (int i = 0; i < _lstItemDice.Count; ++i)
			{
				int enchantGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(_lstItemDice[i].itemInfoID);
				if (enchantGrade >= 5)
				{
					++numMaxEnchantDice;
				}
			}

			int mainEnchantGrade = GameGlobal.Instance().Inventory.GetDiceEnchantGrade(GameGlobal.Instance().EquipInfo.dice.iteminfo_dice_ID);
			// The hidden dice tutorial is tried only when at least two listed dice and the main
			// dice are all at grade 5 or more.
			if ( numMaxEnchantDice >= 2 && mainEnchantGrade >= 5)
			{
				bool isSuccess = GameGlobal.Instance().currentSceneMsg.ProcessTutorial("tutorial_hidden_dice_equip");
				if (!isSuccess)
				{
					// If the tutorial does not start, any queued DirectMoveManager work runs
					// instead.
					if (DirectMoveManager.Instance.HasWork())
				    {
					    DirectMoveManager.Instance.DoWork();
				    }
				}
				else
				{
					// When the tutorial starts, an open compose popup is closed.
					POPUP_dice_dust_compose popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.DICE_DUST_COMPOSE) as POPUP_dice_dust_compose;
					if (popup != null)
					{
						popup.OnButton_btnClose(null);
					}
				}
			}
		}
	}

	public void OnButton_btn_time_reward_on(GameObject btnobj)
	{
		StartCoroutine(StartGetEverything());
	}

	public void OnButton_btn_time_reward_off(GameObject btnobj)
	{
		PopupManager.ShowToastID("Anymore_TreasureCube");
	}

	public void OnButton_btn_time_reward(GameObject btnobj)
	{
		// The treasure button's behaviour follows the state SetEveryThingButton last set. If
		// neither child is active, the tap does nothing.
		if (_timeRewardOn.activeSelf == true)
		{
			StartCoroutine(StartGetEverything());
		}
		else if (_timeRewardOff.activeSelf == true)
		{
			PopupManager.ShowToastID("Anymore_TreasureCube");
		}
	}

	void OnButton_btn_select_main(GameObject go)
	{
		// Rebuilds only the list and grid. The count label and treasure button keep their last
		// values until the next RefreshItemDice.
		EquipSelectState = 0;
		MakeItemDiceList();
		_gridReuse.Refresh(_lstItemDice.Count);
		_equipMain.SetSelect(true);
		_equipSecond.SetSelect(false);
	}

	void OnButton_btn_select_second(GameObject go)
	{
		// The second slot can be selected only when util.IsEnableHiddenDiceEquip accepts the main
		// dice's enchant_value; otherwise a toast is shown and the state stays unchanged.
		if( util.IsEnableHiddenDiceEquip(GameGlobal.Instance().EquipInfo.dice.enchant_value) == false )
		{
			PopupManager.ShowToastID("locked_hidden_dice_alert");
			return;
		}

		EquipSelectState = 1;
		MakeItemSecondDiceList();
		_gridReuse.Refresh(_lstItemDice.Count);
		_equipSecond.SetSelect(true);
		_equipMain.SetSelect(false);
	}

	/// <summary>
	/// View for one equip slot. "select" and "img_dice" must exist under the root, while "lock",
	/// "hidden_guide" and "empty" are optional and null-checked before each use.
	/// </summary>
	class EquipDice
	{
		GameObject _goSelect;
		UITexture _uiTexDice;
		GameObject _goLock;
		GameObject _goHiddenGuide;
		GameObject _goEmptyEff;

		public void Init(GameObject goRoot)
		{
			// Every child starts hidden, so each slot shows nothing until SetDice is called.
			_goSelect = util.Find(goRoot, "select");
			_goSelect.SetActive(false);
			_uiTexDice = util.GetComponent<UITexture>(goRoot, "img_dice");
			_uiTexDice.gameObject.SetActive(false);

			_goLock = util.Find(goRoot, "lock");
			if (_goLock != null)
			{
				_goLock.SetActive(false);
			}

			_goHiddenGuide = util.Find(goRoot, "hidden_guide");
			if (_goHiddenGuide != null)
			{
				_goHiddenGuide.SetActive(false);
			}

			_goEmptyEff = util.Find(goRoot, "empty");
			if (_goEmptyEff != null)
			{
				_goEmptyEff.SetActive(false);
			}
		}

		public void SetDice(int diceId, bool isLock = false)
		{
			// A positive id shows the dice texture. Zero or a negative id means an empty slot,
			// which shows the hidden guide and, unless the slot is locked, the empty effect.
			if (diceId > 0)
			{
				_uiTexDice.gameObject.SetActive(true);
				// The dictionary indexer throws KeyNotFoundException if diceId is not in the data
				// table.
				ITEM_DICE itemDice = DataManager.instance._itemDiceMap[diceId];
				string textureFileName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, itemDice.prefabName);
				UtilForNGUI.SetTexture2(_uiTexDice, textureFileName);
				if (_goHiddenGuide != null)
				{
					_goHiddenGuide.SetActive(false);
				}
				if (_goEmptyEff != null)
				{
					_goEmptyEff.SetActive(false);
				}
			}
			else
			{
				_uiTexDice.gameObject.SetActive(false);
				if (_goHiddenGuide != null)
				{
					_goHiddenGuide.SetActive(true);
				}
				if (_goEmptyEff != null && !isLock)
				{
					_goEmptyEff.SetActive(true);
				}
			}
			// The lock state is applied last and overrides the branch above. For example, an empty
			// locked slot ends up with only the lock overlay: guide and empty effect are hidden
			// and the dice texture is off.
			if (isLock)
			{
				if (_goLock != null)
				{
					_goLock.SetActive(true);
				}
				if (_goEmptyEff != null)
				{
					_goEmptyEff.SetActive(false);
				}
				if (_goHiddenGuide != null)
				{
					_goHiddenGuide.SetActive(false);
				}
			}
			else
			{
				if (_goLock != null)
				{
					_goLock.SetActive(false);
				}
			}
		}

		public void SetSelect(bool isSelect)
		{
			if (_goSelect != null)
			{
				_goSelect.SetActive(isSelect);
			}
		}
	}
};
