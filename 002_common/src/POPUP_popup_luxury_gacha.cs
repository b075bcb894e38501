/*
 * Runs a mileage-mall gacha popup: it lists every possible reward as a card (already won ones
 * blinded), plays an opening reveal, and on purchase spins the cards over six rotating pivots
 * until the won reward lands, then shows it in its own dismissable overlay. OnInitialized caches
 * scene references, builds the grid from the passed ARG, and starts the opening. Pressing the
 * button confirms and sends the buy request. Refresh with positive ids starts ShowPurchase, which
 * rolls cards through RollingPhase and ends in MakeRewardPopup. Dismissing that overlay
 * (PopupClose) rebuilds the grid or shows the completion alert. _isPurchasing spans from roll
 * start to that dismissal.
 */
using GodLib;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_popup_luxury_gacha : POPUP_Base
{ 
	private POPUP_popup_luxury_gacha.ARG _arg;

	// Constant
	public const int    PIVOT_COUNT = 6;
	public const float  BOX_SIZE = 233.2f;
	public const float  MOVE_SPEED = 1000.0f;
	/// <summary>
	/// Size of the rolling cycle: ShowPurchase pads _itemList to exactly this many entries, and
	/// RollingPhase wraps each viewing index back to 0 on reaching it.
	/// </summary>
	public const int    CARD_MAX_COUNT = 20;

	// 기믹 애니메이션
	private const string ANIMATION_LEVER = "popup_luxury_gacha_lever";
	private const string ANIMATION_LIGHT_START_LOOP = "popup_luxury_gacha_start_light_loop";
	private const string ANIMATION_LIGHT_START_END  = "popup_luxury_gacha_start_light_end";
	private const string ANIMATION_LIGHT_IDLE_LOOP  = "popup_luxury_gacha_light_idle_loop";
	private const string ANIMATION_LIGHT_SPIN_END   = "popup_luxury_gacha_spin_end";
	private const string ANIMATION_LIGHT_SPIN_LOOP  = "popup_luxury_gacha_spin_loop";

	#region GameObject
	/// <summary>
	/// Completion alert; InitComponent binds it to "main/alert_end", and its close button ends the
	/// whole popup.
	/// </summary>
	public GameObject _goComplete = null;
	private GameObject _prefabSkillCardLarge = null;
	private GameObject _prefabGoodsLarge = null;
	#endregion GameObject 

	/// <summary>
	/// Set in ProcessBuyMileageMall when this purchase takes the last unclaimed reward; PopupClose
	/// then shows the completion alert instead of rebuilding the grid, and further button presses
	/// are ignored.
	/// </summary>
	private bool _isComplete  = false;
	/// <summary>
	/// True from the start of ShowPurchase until PopupClose, so it covers the roll and the time the
	/// reward overlay stays open.
	/// </summary>
	private bool _isPurchasing = false;

	private Component _c = new Component();

	/// <summary>
	/// Cards shown in the grid; during a purchase the same objects are reparented onto the pivots
	/// and padded with copies.
	/// </summary>
	private List<ITEM_large_list> _itemList = new List<ITEM_large_list>();

	/// <summary>
	/// Cleared whenever a non-ending light animation starts, which makes a pending
	/// PlayLightIdleAnimation exit without switching to the idle loop.
	/// </summary>
	private bool    _isWaitIdle = true;
	private string  _animationName = String.Empty; 

	/// <summary>
	/// Separate throwaway card set used only by the opening reveal and destroyed at its end, so
	/// _itemList stays in the grid untouched.
	/// </summary>
	private List<ITEM_large_list> _openingItemList = new List<ITEM_large_list>();
	/// <summary>
	/// Index into _itemList of the card placed on each pivot for the next RollingPhase.
	/// </summary>
	private int[] _veiwingIndexList = new int[PIVOT_COUNT];

	private WaitForSeconds waitForSecend01 = new WaitForSeconds(0.1f);

	#region Miscellaneous
	/// <summary>
	/// Popup argument: the product being sold, the mall state (rewarded ids, seq, product id), its
	/// VIP requirement and name, and the reward table keyed by reward id.
	/// </summary>
	public class ARG
	{
		public ITEM_skillcard_popup_luxury					_item = null;
		public MALL_INFO									_mallInfo = null;
		public MILEAGE_MALL_INFO							_mileageMallInfo = null;
		public Dictionary<int, MILEAGE_MALL_CLIENT_INFO>	_mileageProbList = null;
	};
	#endregion Miscellaneous

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Order matters: InitComponent must run before the grid and labels are touched, and _arg must
	/// be read before MakeSkillCardItemList, which reads both.
	/// </summary>
	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		_arg = _PopupInfo.arg as POPUP_popup_luxury_gacha.ARG;
		MakeSkillCardItemList(_itemList);
		Refresh(0, 0);

		int itemListCount = _itemList.Count;

		// With six or more cards, the clip region is widened and the scroll view shifted left by
		// the same amount; e.g. 8 cards gives 233.2 × 3 × 0.94 ≈ 657.6 units.
		if (0 < itemListCount - PIVOT_COUNT + 1) {
			_c._scrollView.panel.baseClipRegion += new Vector4(BOX_SIZE * (itemListCount - 5) * 0.94f, 0.0f, 0.0f, 0.0f);
			_c._scrollView.transform.localPosition += new Vector3(BOX_SIZE * (itemListCount - 5) * -1.0f * 0.94f, 0.0f, 0.0f);		
		}

		SetLevering(false);

		// Shows the VIP limit marker when the user's grade is below the product's required grade;
		// OnButton_btn_button rejects presses under the same test.
		_c._goVIPLimit.SetActive(GameGlobal.Instance().curUserVipInfo.grade < _arg._mileageMallInfo.vipGrade);

		Opening();

	}

	/// <summary>
	/// Caches every scene object and label the popup uses into _c, loads the two card prefabs, and
	/// wires the close, alert, and buy buttons.
	/// </summary>
	private void InitComponent()
	{
		_goComplete = util.Find(gameObject, "main/alert_end");

		_prefabSkillCardLarge = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;
		_prefabGoodsLarge     = ResourceManager.Load("Prefab/ITEM_GOODS_POPUP_LUXURY") as GameObject;
		
		_c._grid        = util.GetComponent<UIGrid>(gameObject, "main/skill_table/ScrollView/Grid");
		_c._lblMileage  = util.GetComponent<UILabel>(gameObject, "main/mileage/lblMileage");
		_c._lblPrice    = util.GetComponent<UILabel>(gameObject, "main/btn_panel/button/mileage/lblMileage");
		_c._lblPriceText= util.GetComponent<UILabel>(gameObject, "main/btn_panel/button/mileage/lblTitle");
		_c._scrollView  = util.GetComponent<UIScrollView>(gameObject, "main/skill_table/ScrollView"); 
		_c._lightAnimation = util.GetComponent<Animation>(gameObject, "main/light_deco");
		_c._lightLever = util.GetComponent<Animation>(gameObject, "main/btn_panel/button/lever");  
		_c._goLeverText = util.Find(gameObject, "main/btn_panel/lever");
		_c._goLeverBlack = util.Find(gameObject, "main/skill_table/black");
		_c._goPivotRoot = util.Find(gameObject, "main/skill_table/pivots");

		// Scene names are 1-based, so index 0 maps to "pivot1" and index 5 to "pivot6"; each
		// pivot's "position" child is where a card gets parented.
		for (int i = 0; i < PIVOT_COUNT; i++) {
			_c._goPivot[i] = util.Find(_c._goPivotRoot, string.Format("pivot{0}", i + 1)).GetComponent<Animation>();
			_c._goAnimationTransform[i] = util.Find(_c._goPivotRoot, string.Format("pivot{0}/position", i + 1)).transform;
		}

		_c._goRewardedSkill = util.Find(gameObject, "main/skill_table/rewarded_skill").transform;
		_c._goVIPLimit = util.Find(gameObject, "main/btn_panel/limit_vip");

		UIEventListener.Get(_goComplete).onClick = OnButton_btn_close_from_alert;
		UIEventListener.Get(util.Find(gameObject, "main/btn_panel/btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "main/btn_panel/button")).onClick = OnButton_btn_button;

		// The string names OnButton_btn_close; keep them in step if the method is renamed.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;

	}

	/// <summary>
	/// Dismisses the reward overlay: shows a message naming the reward, destroys the overlay card
	/// and every grid card, then either starts the completion alert or rebuilds the grid from the
	/// mall state. _isPurchasing is cleared only here.
	/// </summary>
	private void PopupClose(GameObject goPopupItem)
	{
		var skillCardLarge = goPopupItem.GetComponent<ITEM_large_list>();

		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.OK;
		popupInfo.message = string.Format(StringManager.Instance().GetString("Luxury_Renewal7"), skillCardLarge.GetName());
		PopupManager.Instance.ShowPopup(popupInfo);

		util.Find(goPopupItem, "eff_luxury_result").SetActive(false);

		GameObject.Destroy(goPopupItem);

		int itemListCount = _itemList.Count;

		for (int i = 0; i < itemListCount; i++) {
			GameObject.Destroy(_itemList[i].gameObject);
		}

		_itemList.Clear();

		if (_isComplete) {
			Complete();
		}
		else {
			MakeSkillCardItemList(_itemList);
			RefreshGrid();
		}

		_c._grid.gameObject.SetActive(true);
		_isPurchasing = false;
	}


	private void OnButton_popup_item(GameObject btn_obj)
	{
		PopupClose(btn_obj.gameObject);
	}
	private void OnButton_popup_item_background(GameObject btn_obj)
	{
		// The background collider sits on a sprite whose parent is back_board, whose parent is
		// black_Bg; the object one level above that is passed as the reward card.
		PopupClose(btn_obj.transform.parent.parent.parent.gameObject);
	}

	private void OnButton_btn_close_from_alert(GameObject btn_obj)
	{
		StartCoroutine(HideCompletePopup());
	}

	private void OnButton_btn_close(GameObject btn_obj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
	
	/// <summary>
	/// Started by name so PlayLightAnimation can stop an earlier instance. Each frame it reads the
	/// current light clip and leaves once the clip has reached its end or is disabled, then
	/// switches to the idle loop. If another animation was started meanwhile, it exits without
	/// doing so.
	/// </summary>
	private IEnumerator PlayLightIdleAnimation()
	{
		bool isBreak = false;
		AnimationState state;

		do {
			yield return null;
			state = _c._lightAnimation[_animationName];

			if (_isWaitIdle == false) {
				isBreak = true;
				break;
			} 
		} while (state.normalizedTime < 1.0f && state.enabled);

		if (isBreak == false) {
			PlayLightAnimation(ANIMATION_LIGHT_IDLE_LOOP);
		}
	}

	/// <summary>
	/// Only the two "end" clips schedule the idle loop afterwards; any other clip is treated as a
	/// loop and cancels a pending switch.
	/// </summary>
	private void PlayLightAnimation(string animationName)
	{
		_animationName = animationName;
		_c._lightAnimation.Play(animationName);

		if (animationName.Equals(ANIMATION_LIGHT_START_END) || animationName.Equals(ANIMATION_LIGHT_SPIN_END)) {
			_isWaitIdle = true;
			StopCoroutine("PlayLightIdleAnimation");
			StartCoroutine("PlayLightIdleAnimation");
		}
		else {
			_isWaitIdle = false;
		}
	}

	/// <summary>
	/// Ignored once complete, while a roll or its reward overlay is active, or when the VIP grade
	/// is too low; otherwise asks for confirmation and buys on OK.
	/// </summary>
	private void OnButton_btn_button(GameObject btn_obj)
	{
		if (_isComplete) {
			return;
		}

		if (_isPurchasing) {
			return;
		}

		if (GameGlobal.Instance().curUserVipInfo.grade < _arg._mileageMallInfo.vipGrade) {
			return;
		}

		string goodsName = StringManager.GetDisplayString(_arg._mileageMallInfo.nameIndex);
		string message = StringManager.Instance().GetSpecialString("BuyMileageItem", goodsName);
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = message,
			okAction = ProcessBuyMileageMall
		}
		);
	}

	/// <summary>
	/// Checks the sale window and the mileage wallet before anything visible happens, so a failed
	/// check leaves no lever animation or pending request.
	/// </summary>
	private void ProcessBuyMileageMall()
	{
		if (_arg._item.IsTimeOver) {
			PopupManager.ShowToastID("TIME_OVER_SELLING_ITEM");
			return;
		}

		if (util.CheckWallet(Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT, _arg._item.GetPrice()) == false) {
			return;
		}

		_c._lightLever.Play(ANIMATION_LEVER);
		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_lever", isBGM = false });

		// Rewarded ids one short of the reward table size means this purchase takes the last
		// remaining reward; e.g. 5 of 6 rewarded marks this buy as completing the set.
		if (_arg._mallInfo.mileageRewardedIds.Count == _arg._mileageProbList.Count - 1) {
			_isComplete = true;
		}
		else {
			_isComplete = false;
		}

		NetworkProcess.Instance().Send_CG_BUY_MILEAGE_MALL(_arg._mallInfo.seq, _arg._mallInfo.productID);
	}

	/// <summary>
	/// Re-lays out the grid after its children change, such as after MakeSkillCardItemList rebuilds
	/// it.
	/// </summary>
	public void RefreshGrid()
	{
		var itemIter = _itemList.GetEnumerator();

		while (itemIter.MoveNext()) {
			var iter = _arg._mallInfo.mileageRewardedIds.GetEnumerator();
			while (iter.MoveNext()) {
				if (_arg._mileageProbList.ContainsKey(iter.Current) && _arg._mileageProbList[iter.Current].itemInfoID == itemIter.Current.GetInfoID()) {
					break;
				}
			}
		}

		_c._grid.Reposition();
	}

	/// <summary>
	/// Updates the price, button caption, and mileage labels. It starts the purchase roll only when
	/// both ids are positive; with either at zero, as from OnInitialized, it just re-lays out the
	/// grid.
	/// </summary>
	public void Refresh(int productID, int rewardID)
	{
		_c._lblPrice.text = _arg._item.GetPrice().ToString();
		// The caption switches to Luxury_Renewal6 as soon as at least one reward has been claimed.
		_c._lblPriceText.text = 0 < _arg._mallInfo.mileageRewardedIds.Count ? StringManager.Instance().GetString("Luxury_Renewal6") : StringManager.Instance().GetString("Luxury_Renewal5");
		// NGUI colour markup highlights the current mileage, followed by the cap from global data.
		_c._lblMileage.text = string.Format("[ec416d]{0}[-] / {1}", GameGlobal.Instance().WalletInfo.mileage_value, DataManager.instance._globalDataList[(int)GLOBAL_DATA_TYPE.GACHA_MILEAGE_MAX_VALUE].value);

		if ((0 < productID) && (0 < rewardID)) {	
			Purchase(rewardID);
		}
		else {
			RefreshGrid();
		}
		
	}

	/// <summary>
	/// Builds a non-interactive goods card under the parent, on the grid's layer; isSoldOut both
	/// blinds and marks it clear. ShowPurchase later skips blinded cards when padding.
	/// </summary>
	private ITEM_goods_popup_luxury MakeGoodsItem(int goodsId, Transform parent, bool isSoldOut = false)
	{
		ITEM_GOODS itemGoods = DataManager.instance._itemGoodsMap[goodsId];
		GameObject goItem = ResourceManager.Instantiate(_prefabGoodsLarge, parent, -1, false);
		goItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		goItem.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		NGUITools.SetLayer(goItem, _c._grid.gameObject.layer);

		ITEM_goods_popup_luxury item = goItem.AddComponent<ITEM_goods_popup_luxury>();
		Goods goods = Goods.Create(new USER_ITEM_GOODS() { seq = -1, iteminfo_ID = goodsId, grade = itemGoods.grade, exp = 0 }, false);
		item.Initialize(goods);
		item.SetBlind(isSoldOut);
		item.SetClear(isSoldOut);
		item.interactable = false;
		return item;
	}

	/// <summary>
	/// Builds a non-interactive skill card under the parent, taking the parent's layer; isSoldOut
	/// both blinds and marks it clear.
	/// </summary>
	private ITEM_skillcard_large_list MakeSkillCardItem(int skillCardId, Transform parent, bool isSoldOut = false)
	{
		GameObject goItem = ResourceManager.Instantiate(_prefabSkillCardLarge, parent, -1, false);
		goItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		goItem.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		NGUITools.SetLayer(goItem, parent.gameObject.layer);

		ITEM_skillcard_large_list item = goItem.AddComponent<ITEM_skillcard_large_list>();
		SkillCard skillCard = SkillCard.Create(new USER_ITEM_SKILL() { seq = -1, iteminfo_skill_ID = skillCardId, limittime = -1 });
		item.Initialize(skillCard, 0);
		item.SetBlind(isSoldOut);
		item.SetClear(isSoldOut);
		item.interactable = false;
		return item;
	}

	/// <summary>
	/// Clears the list and adds one card per reward-table entry of skill-card or goods type, in the
	/// dictionary's enumeration order. An entry counts as received when its rewardID appears in
	/// mileageRewardedIds. Entries whose item id is missing from the matching data map are skipped
	/// with a warning, so the list can be shorter than the table.
	/// </summary>
	private void MakeSkillCardItemList(List<ITEM_large_list> itemList)
	{  
		itemList.Clear();
		var probIter = _arg._mileageProbList.GetEnumerator();

		while (probIter.MoveNext()) {
			if (probIter.Current.Value.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD) {
				bool isReceived = false;
				var mileageRewardIter = _arg._mallInfo.mileageRewardedIds.GetEnumerator();

				while (mileageRewardIter.MoveNext()) {
					if (probIter.Current.Value.rewardID == mileageRewardIter.Current) {
						isReceived = true;
						break;
					}
				}

				int skillId = probIter.Current.Value.itemInfoID;
				if (DataManager.instance._itemSkillCardMap.ContainsKey(skillId) == false) {
					MLog.LogWarning("Invalid skillCardId:" + skillId);
					continue;
				} 
				itemList.Add(MakeSkillCardItem(skillId, _c._grid.transform, isReceived));
			}
			else if (probIter.Current.Value.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS) {
				bool isReceived = false;
				var mileageRewardIter = _arg._mallInfo.mileageRewardedIds.GetEnumerator();

				while (mileageRewardIter.MoveNext()) {
					if (probIter.Current.Value.rewardID == mileageRewardIter.Current) {
						isReceived = true;
						break;
					}
				}

				int skillId = probIter.Current.Value.itemInfoID;
				if (DataManager.instance._itemGoodsMap.ContainsKey(skillId) == false) {
					MLog.LogWarning("Invalid skillCardId:" + skillId);
					continue;
				} 
				itemList.Add(MakeGoodsItem(skillId, _c._grid.transform, isReceived));
			}
		}
	}  

	/// <summary>
	/// Blocks UI input while the alert's intro animation plays, then restores it.
	/// </summary>
	private IEnumerator ShowCompletePopup()
	{
		_goComplete.SetActive(true);
		GameGlobal.Instance().SetActiveUICameraInput(false);
		Animation animation = _goComplete.GetComponent<Animation>();
		yield return StartCoroutine(util.WaitAnimation(animation, "common_popup_in"));
		GameGlobal.Instance().SetActiveUICameraInput(true);
		yield return null;
	}

	/// <summary>
	/// Plays the outro before closing the popup, so the popup is closed only after the animation
	/// ends.
	/// </summary>
	private IEnumerator HideCompletePopup()
	{
		Animation animation = _goComplete.GetComponent<Animation>();
		yield return StartCoroutine(util.WaitAnimation(animation, "common_popup_out"));
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
		_goComplete.SetActive(false);
	}

	private void Complete()
	{ 
		StartCoroutine(ShowCompletePopup());
	}

	private void Opening()
	{
		StartCoroutine(ShowOpening(_itemList.Count));
	}

	/// <summary>
	/// true hides the lever prompt and grid, shows the black cover, and blocks UI input; false
	/// reverses all four.
	/// </summary>
	private void SetLevering(bool value)
	{
		GameGlobal.Instance().SetActiveUICameraInput(!value);
		_c._goLeverText.SetActive(!value);
		_c._goLeverBlack.SetActive(value);
		_c._grid.gameObject.SetActive(!value);
	}

	// 오프닝 모션의 삼각뿔돌리기 - 아이템배열처음부터4개
	private IEnumerator OpeningPhase(int position1, int position2, int position3, int position4, int position5, int position6)
	{
		//오픈
		{
			var itemIter = _openingItemList.GetEnumerator();

			while (itemIter.MoveNext()) { 
				itemIter.Current.gameObject.SetActive(false);
			}

			if (position1 != -1) {
				_openingItemList[position1].gameObject.SetActive(true);
			}
			if (position2 != -1) {
				_openingItemList[position2].gameObject.SetActive(true);
			}
			if (position3 != -1) {
				_openingItemList[position3].gameObject.SetActive(true);
			}
			if (position4 != -1) {
				_openingItemList[position4].gameObject.SetActive(true);
			}

			//연출
			if (position1 != -1) {
				_openingItemList[position1].transform.parent = _c._goAnimationTransform[0];
				_openingItemList[position1].transform.localPosition = Vector3.zero;
			}
			if (position2 != -1) {
				_openingItemList[position2].transform.parent = _c._goAnimationTransform[1];
				_openingItemList[position2].transform.localPosition = Vector3.zero;
			}
			if (position3 != -1) {
				_openingItemList[position3].transform.parent = _c._goAnimationTransform[2];
				_openingItemList[position3].transform.localPosition = Vector3.zero;
			}
			if (position4 != -1) {
				_openingItemList[position4].transform.parent = _c._goAnimationTransform[3];
				_openingItemList[position4].transform.localPosition = Vector3.zero;

				if (0 != position4) {
					_openingItemList[position4].Animation.Stop();
					_openingItemList[position4].Animation.Play("popup_luxury_gacha_list_in");
				}
			}
		}

		//삼각뿔 돌리기
		for (int i = 0; i < PIVOT_COUNT; i++) {
			_c._goPivot[i].Stop("popup_luxury_gacha_start_move");
			_c._goPivot[i].Play("popup_luxury_gacha_start_move");
		}

		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_start_7", isBGM = false });
		yield return new WaitForSeconds(_openingItemList[0].Animation["popup_luxury_gacha_list_in"].length);

		{
			var iter = _openingItemList.GetEnumerator();

			while (iter.MoveNext()) {
				iter.Current.Animation.Stop("popup_luxury_gacha_list_in");
			}
		}
	}	

	/// <summary>
	/// Blocks input and plays the start light loop, then walks cards across the pivots in stages
	/// sized by max, the grid card count. With max 0 no stage runs. Afterwards it restores the
	/// lever state, plays the light end clip (which leads to idle), and destroys the throwaway
	/// cards.
	/// </summary>
	private IEnumerator ShowOpening(int max)
	{
		GameGlobal.Instance().SetActiveUICameraInput(false);
		PlayLightAnimation(ANIMATION_LIGHT_START_LOOP);
		yield return null;
		_c._goLeverText.SetActive(false);
		_c._goLeverBlack.SetActive(false);
		_c._grid.gameObject.SetActive(false);
		yield return null;

		// start

		MakeSkillCardItemList(_openingItemList);

		// skillcardsList의 index로오픈
		if (max == 1) {
			yield return StartCoroutine(OpeningPhase(-1, -1, -1, 0, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, -1, 0, -1, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, 0, -1, -1, -1, -1));
		}
		else if (max == 2) {
			yield return StartCoroutine(OpeningPhase(-1, -1, -1, 0, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, -1, 0, 1, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, 0, 1, -1, -1, -1));
		}
		else if (max == 3) {
			yield return StartCoroutine(OpeningPhase(-1, -1, -1, 0, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, -1, 0, 1, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, 0, 1, 2, -1, -1));
		}
		else if (max == 4) {
			yield return StartCoroutine(OpeningPhase(-1, -1, -1, 0, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, -1, 0, 1, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, 0, 1, 2, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, 0, 1, 2, 3, -1));
		}
		else if (max == 5) {
			yield return StartCoroutine(OpeningPhase(-1, -1, -1, 0, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, -1, 0, 1, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, 0, 1, 2, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, 0, 1, 2, 3, -1));
			yield return StartCoroutine(OpeningPhase(-1, 0, 1, 2, 3, 4));
		}
		else if (5 < max) { 
			yield return StartCoroutine(OpeningPhase(-1, -1, -1, 0, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, -1, 0, 1, -1, -1));
			yield return StartCoroutine(OpeningPhase(-1, 0, 1, 2, -1, -1));

			int i = 0;
			// The loop leaves i = max − 5, so i + 3 and i + 4 are the last two cards; e.g. max 7
			// runs stages (0,1,2,3) and (1,2,3,4), then puts cards 5 and 6 on pivots 5 and 6.
			for (i = 0; i < max - PIVOT_COUNT + 1; i++) {			
				yield return StartCoroutine(OpeningPhase(i, i + 1, i + 2, i + 3, -1, -1));
			}

			_openingItemList[i + 3].gameObject.SetActive(true);
			_openingItemList[i + 3].transform.parent = _c._goAnimationTransform[4];
			_openingItemList[i + 3].transform.localPosition = Vector3.zero;	
			_openingItemList[i + 3].Animation.Stop();
			_openingItemList[i + 3].Animation.Play("popup_luxury_gacha_list_in");
			SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_start_7", isBGM = false });
			yield return new WaitForSeconds(_itemList[0].Animation["popup_luxury_gacha_list_in"].length);
 
			_openingItemList[i + 4].gameObject.SetActive(true);
			_openingItemList[i + 4].transform.parent = _c._goAnimationTransform[5];
			_openingItemList[i + 4].transform.localPosition = Vector3.zero;
			_openingItemList[i + 4].Animation.Stop();
			_openingItemList[i + 4].Animation.Play("popup_luxury_gacha_list_in");
			SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_start_7", isBGM = false });
			yield return new WaitForSeconds(_itemList[0].Animation["popup_luxury_gacha_list_in"].length);
		}

		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_start_finish", isBGM = false });

		SetLevering(false);
		yield return null;
		PlayLightAnimation(ANIMATION_LIGHT_START_END);

		for (int i = 0; i < _openingItemList.Count; i++) {
			GameObject.Destroy(_openingItemList[i].gameObject);
		}
		yield return null;

		_openingItemList.Clear();


		yield return null;
	}

	/// <summary>
	/// One roll step. It shows only the six cards in _veiwingIndexList, parents each to its pivot's
	/// position transform, and plays the clip on all pivots. It waits pivot 0's clip length, then
	/// advances every index by one with wrap, e.g. 19 becomes 0. Indexing _itemList this way relies
	/// on ShowPurchase having padded it to CARD_MAX_COUNT.
	/// </summary>
	private IEnumerator RollingPhase(string animaitionName)
	{
		//오픈
		{
			var itemIter = _itemList.GetEnumerator();

			while (itemIter.MoveNext()) { 
				itemIter.Current.gameObject.SetActive(false);
			}

			var iter = _veiwingIndexList.GetEnumerator();

			while (iter.MoveNext()) {
				_itemList[(int)iter.Current].gameObject.SetActive(true);			
			}
		}

		//연출
		for (int i = 0; i < PIVOT_COUNT; i++) {
			_itemList[_veiwingIndexList[i]].transform.parent = _c._goAnimationTransform[i];
			_itemList[_veiwingIndexList[i]].transform.localPosition = Vector3.zero;
		}

		//삼각뿔 돌리기

		for (int i = 0; i < PIVOT_COUNT; i++) {
			_c._goPivot[i].Stop();
			_c._goPivot[i].Play(animaitionName);
		}

		yield return new WaitForSeconds(_c._goPivot[0][animaitionName].length);

		for (int i = 0; i < PIVOT_COUNT; i++) {
			_veiwingIndexList[i]++;

			if (_veiwingIndexList[i] == CARD_MAX_COUNT) {
				_veiwingIndexList[i] = 0;
			}
		}
	}

	/// <summary>
	/// Returns the first card in list order whose info id matches the reward's item, or null; a
	/// card that appears earlier in the list is found ahead of any padded copy.
	/// </summary>
	private GameObject FindRewardGameObject(int rewardID)
	{
		var itemIter = _itemList.GetEnumerator();

		while (itemIter.MoveNext()) {
			if (_arg._mileageProbList[rewardID].itemInfoID == itemIter.Current.GetInfoID()) {
				return itemIter.Current.gameObject;
			}
		}

		return null;
	}

	/// <summary>
	/// Builds a fresh copy of the won card under the rewarded-skill node and gives it its own panel
	/// at depth 100. Behind it goes a screen-sized black sprite on a panel one depth lower, with a
	/// trigger collider. Clicking either the card or the background then calls PopupClose.
	/// </summary>
	private void MakeRewardPopup(GameObject target)
	{
		ITEM_large_list item = null;
		ITEM_skillcard_large_list itemSkillCard = target.GetComponent<ITEM_skillcard_large_list>();

		if (itemSkillCard != null) {
			int skillId = target.GetComponent<ITEM_skillcard_large_list>()._skillCard.iteminfo_skill_ID;
			item = MakeSkillCardItem(skillId, _c._goRewardedSkill, false);
		}
		else {
			ITEM_goods_popup_luxury itemGoods = target.GetComponent<ITEM_goods_popup_luxury>();
			if (itemGoods != null) {
				int goodsID = target.GetComponent<ITEM_goods_popup_luxury>()._goods._id;
				item = MakeGoodsItem(goodsID, _c._goRewardedSkill, false);
			}
			else {
				MLog.LogError("없어그딴거");
				return;
			}
		}

		GameObject.Destroy(item.gameObject.GetComponent<UIWidget>());

		UIPanel uiPanel = item.gameObject.AddComponent<UIPanel>();
		uiPanel.depth = 100;

		GameObject goBackBoard = new GameObject("back_board");
		goBackBoard.layer = item.gameObject.gameObject.layer;
		goBackBoard.transform.parent = util.Find(item.gameObject, "black_Bg").transform;
		util.Find(item.gameObject, "eff_luxury_result").SetActive(true);
		item.Animation.Play("popup_luxury_gacha_list_fix");

		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_reward", isBGM = false });

		UIPanel uiBoardPanel = goBackBoard.AddComponent<UIPanel>();		
		uiBoardPanel.depth = uiPanel.depth - 1;

		UIAtlas atlas = ResourceManager.Load("Atlas/outgame_lobby", typeof(UIAtlas)) as UIAtlas;
		UISprite uiSprite = NGUITools.AddSprite(goBackBoard, atlas, "popup_black_bg", int.MaxValue);
		uiSprite.width = 10000;
		uiSprite.height = 10000;
		uiSprite.depth = -1;
		BoxCollider collider = uiSprite.gameObject.AddComponent<BoxCollider>();			
		collider.center = new Vector3(0.0f, 0.0f, 0.0f);
		collider.size = new Vector3(10000.0f, 10000.0f, 0.0f);
		collider.isTrigger = true;
		NGUITools.SetLayer(goBackBoard, item.gameObject.layer);

		UIEventListener.Get(item.gameObject).onClick = OnButton_popup_item;
		UIEventListener.Get(collider.gameObject).onClick = OnButton_popup_item_background;
	}

	/// <summary>
	/// Plays the whole purchase roll for rewardID, then leaves the reward overlay open; input
	/// returns via SetLevering(false) at the end, but _isPurchasing stays set until PopupClose.
	/// </summary>
	private IEnumerator ShowPurchase(int rewardID)
	{
		_isPurchasing = true;
		//open
		GameGlobal.Instance().SetActiveUICameraInput(false);
		PlayLightAnimation(ANIMATION_LIGHT_SPIN_LOOP);
		SetLevering(true);

		for (int i = 0; i < PIVOT_COUNT; i++) {
			_veiwingIndexList[i] = i;
		}

		int count = _itemList.Count;

		// Pads the list to CARD_MAX_COUNT by appending copies of the unblinded cards among the
		// first count entries, in order; e.g. 7 cards with 2 blinded yields 13 copies cycling over
		// the other 5.
		while (_itemList.Count < CARD_MAX_COUNT) {
			for (int i = 0; i < count; i++) {
				if ((_itemList[i].GetBlind()))
					continue;

				if (_itemList[i]._Type == GUIGodDragDropItem.Type.SKILL_LARGE)
					_itemList.Add(MakeSkillCardItem(_itemList[i].GetInfoID(), _c._grid.transform, false));
				else if (_itemList[i]._Type == GUIGodDragDropItem.Type.GOOD_LARGE)
					_itemList.Add(MakeGoodsItem(_itemList[i].GetInfoID(), _c._grid.transform, false));

				if (_itemList.Count == CARD_MAX_COUNT) {
					break;
				}
			}
		} 

		GameObject target = FindRewardGameObject(rewardID);

		yield return new WaitForSeconds(0.2f);

		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_set_9", isBGM = false });
		yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_set1"));

		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_set_2", isBGM = false });
		yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_set2"));

		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_set_1", isBGM = false });
		yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_set3"));

		int roofCount = 0;

		// Keeps rolling until the target's grandparent is the fifth pivot, meaning the last step
		// parented it to animation transform 4; it stops after 100 extra steps with a warning.
		while (target.transform.parent.parent != _c._goPivot[4].gameObject.transform) {			
			if (roofCount ++== 100) {
				Debug.LogWarning("!!!!!!!!!!!!!!");
				break;
			}

			SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_roof_1", isBGM = false });
			yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_roop"));
		}

		int stopRoop1 = UnityEngine.Random.Range(1, 5);
		int stopRoop2 = UnityEngine.Random.Range(1, 5);
		int stopRoop3 = UnityEngine.Random.Range(1, 5);
		// Each stopRoop value is 1–4, so roop ranges from 6 to 15. The total number of steps after
		// the target loop is fixed at roop + 2 + sum + 1 = 21. For example, 2, 3 and 1 give roop
		// 12, and 12 + 2 + 6 + 1 = 21, so the random values only change the pacing.
		int roop = CARD_MAX_COUNT - (stopRoop1 + stopRoop2 + stopRoop3) - 2;

		for (int i = 0; i < roop; i++) {
			SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_roof_1", isBGM = false });
			yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_roop"));
		}

		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_stop_2", isBGM = false });
		yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_stop1"));

		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_stop_4", isBGM = false });
		yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_stop2"));

		for (int i = 0; i < stopRoop1; i++) {
			//감속돌리기
			SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_stop_roof_6", isBGM = false });
			yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_stop_roop1"));
		}

		for (int i = 0; i < stopRoop2; i++) {
			//감속돌리기
			SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_stop_roof_8", isBGM = false });
			yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_stop_roop2"));
		}

		for (int i = 0; i < stopRoop3; i++) {
			//감속돌리기
			SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_stop_roof_12", isBGM = false });
			yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_stop_roop3"));
		}

		// Picks one of the two finishing clips with equal odds; both take one step, keeping the
		// total step count unchanged.
		if (UnityEngine.Random.Range(0, 2) == 0) {
			SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_finish_17", isBGM = false });
			yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_finish_a"));
		}
		else {
			SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/luxury_rol_finish_31", isBGM = false });
			yield return StartCoroutine(RollingPhase("popup_luxury_gacha_roll_finish_b"));
		}

		yield return new WaitForSeconds(0.3f);
		PlayLightAnimation(ANIMATION_LIGHT_SPIN_END);
		yield return null;
	
		MakeRewardPopup(target);

		SetLevering(false);
	}

	private void Purchase(int rewardID)
	{
		StartCoroutine(ShowPurchase(rewardID));
	}

	/// <summary>
	/// Polls every 0.1 s until PopupClose clears _isPurchasing, then clears all popups and shows
	/// the s2839 message.
	/// </summary>
	private IEnumerator WaitPurchase()
	{
		while (_isPurchasing) {
			yield return waitForSecend01;
		}
		
		GUIManager.Instance.DestroyAllPopup();
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.OK,
			message = StringManager.Instance().GetString("s2839"),
			okAction = null
		}
		);
	}

	/// <summary>
	/// Lets outside code close this popup without cutting off an active roll or reward overlay; if
	/// none is active, it closes at once.
	/// </summary>
	public void ClosePopupWaitForPurchase()
	{
		if (_isPurchasing == false) {
			GUIManager.Instance.DestroyAllPopup();
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OK,
				message = StringManager.Instance().GetString("s2839"),
				okAction = null
			}
			);
		} else {
			StartCoroutine(WaitPurchase());
		}
	}
	/// <summary>
	/// Holds the scene references InitComponent caches; the two pivot arrays are indexed 0 to
	/// PIVOT_COUNT − 1 in step with _veiwingIndexList.
	/// </summary>
	private class Component
	{
		public UIGrid           _grid = null;
		public UILabel			_lblMileage = null;
		public UILabel          _lblPrice = null;
		public UILabel          _lblPriceText = null;
		public UIScrollView     _scrollView = null;
		public Animation		_lightAnimation = null;
		public Animation		_lightLever = null;
		public GameObject		_goLeverText = null;
		public GameObject		_goLeverBlack = null;
		public GameObject		_goPivotRoot = null;
		public Animation[]		_goPivot = new Animation[PIVOT_COUNT];
		public Transform[]		_goAnimationTransform = new Transform[PIVOT_COUNT];
		public Transform		_goRewardedSkill = null;
		public GameObject		_goVIPLimit = null;
	};
}
