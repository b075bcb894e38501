/*
 * Drives the goods inventory screen: a reusable scrolling grid of owned goods beside four equip
 * slots, with sorting, equip and unequip requests, a lock mode, and buttons that hand off to the
 * owner's sell, enchant, smelt, book and gacha views. Initialize looks up the widgets once, then
 * each call resets the slots and sorts. Every sort reorders the inventory goods list in place and
 * calls Refresh, which redraws the grid by list index and fills each slot from the global equip
 * info. Equipping takes two steps: a grid item's equip callback enters RIGHT_CLICK and marks which
 * slots may take the goods, then a slot click sends all four slot seqs to the server. The reply
 * handler reads _pendingEquip and _equipOrUnequipGoods, both set when the request was sent.
 */
using System;
using UnityEngine;

public class GUIGoodsInven : UIRootEx
{
	/// <summary>
	/// _state holds one mode at a time, so entering lock mode leaves right-click mode and the
	/// reverse.
	/// </summary>
	public enum STATE
	{
		NONE = 0,
		RIGHT_CLICK,
		LOCK,
	}

	GUIgoods _owner;
	public STATE _state { get; private set; }


	/// <summary>
	/// Captured from the global instance when the component is created; the sorts reorder this
	/// list, while the grid and the lock reply read Inventory._lstGoods through GameGlobal.
	/// </summary>
	Inventory _inventory = GameGlobal.Instance().Inventory;

	UIGridReuse _gridReuse;
	/// <summary>
	/// The goods picked for equipping while in RIGHT_CLICK; OnClickEquip sets it, and it is cleared
	/// when the equip frame closes.
	/// </summary>
	Goods _rightClickGoods;
	UIDefine.SortButton _sortBtnNew = new UIDefine.SortButton();
	UIDefine.SortButton _sortBtnGrade = new UIDefine.SortButton();
	ITEM_GoodsHexa[] _arrEquipSlot = new ITEM_GoodsHexa[4];
	UnityEngine.GameObject[] _arrGoEquipSlotNum = new UnityEngine.GameObject[4];
	UnityEngine.GameObject _goFrameEquip;
	ITEM_GoodsLarge.CallbackInfo _cbItemClickInfo = null;
	UnityEngine.GameObject _goFreeGachaAlert;

	UnityEngine.GameObject _goBookNew;
	UnityEngine.GameObject _goTutorial;

	UIPanel _panel;
	GUIGoodsPopupUnequip _guiPopupUnequip;
	UnityEngine.GameObject _goBtnLockOn;
	UnityEngine.GameObject _goBtnLockOff;
	UnityEngine.GameObject _goLockMessage;

	/// <summary>
	/// The goods named by the last equip or unequip request, used by the reply for its toast text
	/// and its slot lookup.
	/// </summary>
	Goods _equipOrUnequipGoods;
	/// <summary>
	/// True when the last SendEquip carried a nonzero seq, false when it sent 0.
	/// </summary>
	bool _pendingEquip;

	/// <summary>
	/// Loads and instantiates the prefab under trParent and attaches this component; Initialize
	/// must still be called before use.
	/// </summary>
	public static GUIGoodsInven Create(UnityEngine.Transform trParent)
	{
		UnityEngine.GameObject goRes = ResourceManager.Load("Prefab/GOODS_INVEN") as UnityEngine.GameObject;
		UnityEngine.GameObject goInst = ResourceManager.Instantiate(goRes, trParent, -1, false);

		return goInst.AddComponent<GUIGoodsInven>();
	}

	void InitComponent()
	{
		_cbItemClickInfo = new ITEM_GoodsLarge.CallbackInfo();
		_cbItemClickInfo._cbClickEquip = OnClickEquip;
		_cbItemClickInfo._cbClickUnEquip = OnClickUnEquip;
		_cbItemClickInfo._cbClickSell = OnClickSell;
		_cbItemClickInfo._cbClickEnchant = OnClickEnchant;
		_cbItemClickInfo._cbClickSmelt = OnClickSmelt;

		_panel = util.GetComponent<UIPanel>(gameObject);
		_guiPopupUnequip = util.Find(gameObject, "popup_unequip").AddComponent<GUIGoodsPopupUnequip>();

		_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "Anchor/Right/ScrollView/grid"));
		_gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Goods/ITEM_GOODS_LARGE") as UnityEngine.GameObject;
		_gridReuse.Initialize(OnGridItemActive, true);

		_sortBtnNew.Init(util.Find(gameObject, "Anchor/Right/tab/btn_recent"));
		_sortBtnGrade.Init(util.Find(gameObject, "Anchor/Right/tab/btn_level"));

		// The slot paths use i + 1, so index 0 maps to PI_SLOT_1 and Label_1.
		for (int i = 0; i < _arrEquipSlot.Length; ++i)
		{
			UnityEngine.GameObject goSlot = util.Find(gameObject, string.Format("Anchor/Left/goods_equip_slot/PI_SLOT_{0}", i + 1));
			PrefabInstance prefab = util.GetComponent<PrefabInstance>(goSlot);
			prefab.Initialize();

			_arrEquipSlot[i] = util.GetOrAddComponent<ITEM_GoodsHexa>(prefab.Instance);

			_arrGoEquipSlotNum[i] = util.Find(gameObject, string.Format("Anchor/Left/goods_equip_slot/Label_{0}", i + 1));
		}

		_goFrameEquip = util.Find(gameObject, "Frame_equip");

		_goBookNew = util.Find(gameObject, "Anchor/Right/btn_book/new");

		_goTutorial = util.Find(gameObject, "Anchor/tutorial");
		_goTutorial.SetActive(false);

		_goLockMessage = util.Find(gameObject, "LockMessage");
		_goBtnLockOn = util.Find(gameObject, "Anchor/Right/btn_lock/on");
		_goBtnLockOff = util.Find(gameObject, "Anchor/Right/btn_lock/off");

		UIEventListener.Get(util.Find(_goLockMessage, "boxcollider1")).onClick = OnButton_btn_lock_message;
		UIEventListener.Get(util.Find(_goLockMessage, "boxcollider2")).onClick = OnButton_btn_lock_message;	

		UIEventListener.Get(util.Find(gameObject, "Anchor/Right/btn_lock")).onClick = OnButton_btn_lock;
		UIEventListener.Get(_sortBtnNew._Go).onClick = OnButton_btn_recent;
		UIEventListener.Get(_sortBtnGrade._Go).onClick = OnButton_btn_level;
		UIEventListener.Get(util.Find(_goFrameEquip, "Collider/Collider1")).onClick = OnButton_btn_frame_equip;
		UIEventListener.Get(util.Find(_goFrameEquip, "Collider/Collider2")).onClick = OnButton_btn_frame_equip;
		UIEventListener.Get(util.Find(_goFrameEquip, "Collider/Collider3")).onClick = OnButton_btn_frame_equip;


		UIEventListener.Get(util.Find(gameObject, "Anchor/Right/btn_book")).onClick = OnButton_btn_book;
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_start_deck_desc")).onClick = OnButton_btn_info;
		UIEventListener.Get(util.Find(gameObject, "Anchor/tutorial/TouchClose/BC")).onClick = OnButton_btn_close_tutorial;

		UnityEngine.GameObject goBtnGacha = util.Find(gameObject, "Anchor/Left/Btn_gacha");
		UIEventListener.Get(goBtnGacha).onClick = OnButton_Btn_gacha;

		_goFreeGachaAlert = util.Find(gameObject, "Anchor/Left/Btn_gacha/new");
	}

	public void SetScrollEnable(bool flag)
	{
		_gridReuse._ScrollView.enabled = flag;
	}

	bool _initialized = false;
	/// <summary>
	/// _owner is set before anything else because Sort reads its sort state.
	/// </summary>
	public void Initialize(GUIgoods owner, object arg)
	{
		_owner = owner;

		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}

		RefreshFreeGoodsGacha();

		for (int i = 0; i < _arrEquipSlot.Length; ++i)
		{
			_arrEquipSlot[i].Initialize(OnClickLeftItem);
			_arrEquipSlot[i]._slotIndex = i;

			int userLevel = Goods.GetEquipSlotOpenUserLevel(i);
			_arrEquipSlot[i].SetSlotOpenLevel(userLevel);
		}

		// The frame is hidden directly rather than through ShowFrameEquip, so slot select states
		// and _rightClickGoods are left as they were; ShowLockMessage then sets _state.
		_goFrameEquip.SetActive(false);


		// arg is either null, meaning no lock message, or a boxed bool; any other type makes the
		// cast throw.
		bool showLockMsg = false;
		if(arg != null)
			showLockMsg = (bool)arg;
		ShowLockMessage(showLockMsg);

		Sort();
	}

	/// <summary>
	/// The grid row index is used directly as a position in Inventory._lstGoods, so the order left
	/// by the last sort is the on-screen order.
	/// </summary>
	void OnGridItemActive(int index, UnityEngine.GameObject go)
	{
		Goods goods = GameGlobal.Instance().Inventory._lstGoods[index];
		ITEM_GoodsLarge item = util.GetOrAddComponent<ITEM_GoodsLarge>(go);

		ITEM_GoodsLarge.TYPE type = _state == STATE.LOCK ? ITEM_GoodsLarge.TYPE.INVENTORY_LOCK : ITEM_GoodsLarge.TYPE.INVENTORY;
		item.Initialize(type, _cbItemClickInfo, goods);

		// _rightClickGoods is non-null here because OnClickEquip sets it before entering this
		// mode. Rows are matched by _seq: the picked goods is highlighted and every other row is
		// dimmed.
		if(_state == STATE.RIGHT_CLICK)
		{
			item.SetSelect(_rightClickGoods._seq == goods._seq);
			item.SetBlind(_rightClickGoods._seq != goods._seq);
		}
		else
		{
			item.SetBlind(false);
			item.SetSelect(false);
		}
	}

	public void RefreshGoodsBookNew()
	{
		_goBookNew.SetActive(GameGlobal.Instance().Inventory.HasNoneRatedGoods());
	}

	public void Refresh()
	{
		_goBookNew.SetActive(GameGlobal.Instance().Inventory.HasNoneRatedGoods());

		_gridReuse._Panel.Refresh();
		_gridReuse.Refresh(GameGlobal.Instance().Inventory._lstGoods.Count);


		// Indexes the four slot widgets with the same i, so the equip list must not be longer than
		// four. A seq of zero or less, or one not found in inventory, shows the slot as empty with
		// its number label visible. For example, at player level 10 a slot that opens at 20 shows
		// as locked whatever it holds.
		for (int i = 0; i < GameGlobal.Instance().EquipInfo.goodsList.goodsList.Length; ++i)
		{
			if (GameGlobal.Instance().GetMyLevel() < Goods.GetEquipSlotOpenUserLevel(i) )
			{
				_arrEquipSlot[i].SetFillState(ITEM_GoodsHexa.FILL_STATE.LEVEL_LOCK);
				_arrGoEquipSlotNum[i].SetActive(true);
				continue;
			}

			USER_ITEM_GOODS userItem = GameGlobal.Instance().EquipInfo.goodsList.goodsList[i];
			if(userItem.seq > 0)
			{
				Goods goods = GameGlobal.Instance().Inventory.GetGoods(userItem.seq);
				
				if(goods != null)
				{
					_arrEquipSlot[i].SetGoods(goods);
					_arrGoEquipSlotNum[i].SetActive(false);
				}
				else
				{
					_arrEquipSlot[i].SetFillState(ITEM_GoodsHexa.FILL_STATE.EMPTY);
					_arrGoEquipSlotNum[i].SetActive(true);
				}
			}
			else
			{
				_arrEquipSlot[i].SetFillState(ITEM_GoodsHexa.FILL_STATE.EMPTY);
				_arrGoEquipSlotNum[i].SetActive(true);
			}
		}

		_panel.Refresh();
	}

	public void MoveToLine(int lineIndex)
	{
		_gridReuse.MoveToLineImmediately(lineIndex, UIGridReuse.LINE_PIVOT.CENTER);
	}

	/// <summary>
	/// Any state outside the NEW and GRADE pairs falls back to grade descending.
	/// </summary>
	public void  Sort()
	{
		if(_owner._sortState == UIDefine.SORT_STATE.NEW_ASCENDING || _owner._sortState == UIDefine.SORT_STATE.NEW_DESCENDING)
		{
			SortByNew(_owner._sortState);
		}
		else if(_owner._sortState == UIDefine.SORT_STATE.GRADE_ASCENDING || _owner._sortState == UIDefine.SORT_STATE.GRADE_DESCENDING)
		{
			SortByGrade(_owner._sortState);
		}
		else //default
		{
			SortByGrade(UIDefine.SORT_STATE.GRADE_DESCENDING);
		}
	}

	/// <summary>
	/// This rule comes before every other one in both sorts. While a tutorial plays and tutorial
	/// entry 13 is 0 or 2, goods whose _id equals the tutorial reward id go first. Otherwise, when
	/// entry 17 is 0 or 2, goods whose _seq is long.MaxValue go first. It returns 0 when neither
	/// case applies or when both sides match.
	/// </summary>
	int TutorialSortFunc(Goods lhs, Goods rhs)
	{
		if(GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial() && (GameGlobal.Instance().privileageInfo.tutorial[13] == 0 || GameGlobal.Instance().privileageInfo.tutorial[13] == 2))
		{
			//튜토 가챠 보상 아이템 표시
			TUTORIAL_INFO tutorial = DataManager.instance.GetTutorial("tutorial_goods_gacha");
			int tutorialReward = tutorial.rewardItemInfo.reward_iteminfoID;
			bool lhs_tutorialReward = lhs._id == tutorialReward ;
			bool rhs_tutorialReward = rhs._id == tutorialReward ;
			if(lhs_tutorialReward != rhs_tutorialReward)
			{
				// Returns 1 when rhs is the match, so rhs sorts first, and -1 otherwise, so lhs
				// sorts first.
				return rhs_tutorialReward ? 1 : -1;
			}
		}
		else if(GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial() && (GameGlobal.Instance().privileageInfo.tutorial[17] == 0 || GameGlobal.Instance().privileageInfo.tutorial[17] == 2))
		{	
			bool lhs_tutorialReward = lhs._seq == long.MaxValue ;
			bool rhs_tutorialReward = rhs._seq == long.MaxValue ;
			if(lhs_tutorialReward != rhs_tutorialReward)
			{
				return rhs_tutorialReward ? 1 : -1;
			}
		}

		return 0;
	}

	void SortByNew(UIDefine.SORT_STATE sortState)
	{
		// The state is stored before sorting because the comparator reads _owner._sortState to
		// pick the direction.
		_owner._sortState = sortState;
		_sortBtnGrade.SetEnable(false);
		_sortBtnNew.SetEnable(true);
		_sortBtnNew.SetArrowUp(_owner._sortState == UIDefine.SORT_STATE.NEW_ASCENDING);

		// After the tutorial rule, goods sort by higher _tutorialOrder first, then equipped before
		// unequipped, with equipped goods in ascending slot order, and last by _seq in the chosen
		// direction.
		_inventory._lstGoods.Sort((Goods lhs, Goods rhs) =>
		                          {
			int tutorialResult = TutorialSortFunc(lhs, rhs);
			if(tutorialResult != 0)
		    	return tutorialResult;

			if(rhs._tutorialOrder != lhs._tutorialOrder)
		    	return rhs._tutorialOrder.CompareTo(lhs._tutorialOrder);

			bool lhs_isEquiped = lhs.IsEquiped();
			bool rhs_isEquiped = rhs.IsEquiped();
			if(lhs_isEquiped != rhs_isEquiped)
				return rhs_isEquiped ? 1 : -1;

			// Reached only when both sides have the same equipped status, so a true rhs means both
			// are equipped.
			if(rhs_isEquiped)
			{
				long lhs_index = lhs.GetEquipSlotIndex();
				long rhs_index = rhs.GetEquipSlotIndex();
				return lhs_index.CompareTo(rhs_index);
			}

			// For example, seqs 5 and 9 under NEW_DESCENDING give CompareTo -1, which is negated
			// to 1, so 9 is listed before 5.
			int result = lhs._seq.CompareTo(rhs._seq);
			if(result != 0)
			{
				if(_owner._sortState == UIDefine.SORT_STATE.NEW_ASCENDING)
					return result;
				else
					return -result;

			}
			
			return result;
		});
		
		// Sorting moves list entries that grid rows read by index, so Refresh is needed to redraw
		// the rows.
		Refresh();
	}

	void SortByGrade(UIDefine.SORT_STATE sortState)
	{
		_owner._sortState = sortState;
		_sortBtnGrade.SetEnable(true);
		_sortBtnNew.SetEnable(false);
		_sortBtnGrade.SetArrowUp(_owner._sortState == UIDefine.SORT_STATE.GRADE_ASCENDING);

		// Uses the same leading rules as SortByNew, then _grade in the chosen direction; ties fall
		// to _type and then to _seq, both always ascending.
		_inventory._lstGoods.Sort(delegate(Goods lhs, Goods rhs) {

			int tutorialResult = TutorialSortFunc(lhs, rhs);
			if(tutorialResult != 0)
		    	return tutorialResult;

			if(rhs._tutorialOrder != lhs._tutorialOrder)
		    	return rhs._tutorialOrder.CompareTo(lhs._tutorialOrder);

			bool lhs_isEquiped = lhs.IsEquiped();
			bool rhs_isEquiped = rhs.IsEquiped();
			if(lhs_isEquiped != rhs_isEquiped)
				return rhs_isEquiped ? 1 : -1;

			if(rhs_isEquiped)
			{
				long lhs_index = lhs.GetEquipSlotIndex();
				long rhs_index = rhs.GetEquipSlotIndex();
				return lhs_index.CompareTo(rhs_index);
			}

			int result = lhs._grade.CompareTo(rhs._grade);
			if(result != 0)
			{
				if(_owner._sortState == UIDefine.SORT_STATE.GRADE_ASCENDING)
					return result;
				else
					return -result;
			}
			result = lhs._type.CompareTo(rhs._type);
			if(result != 0)
				return result;


			return lhs._seq.CompareTo(rhs._seq);
		});
		
		Refresh();
	}

	#region EquipSlot
	/// <summary>
	/// True when any filled slot holds goods with the same _group and _type; empty slots are
	/// skipped.
	/// </summary>
	bool HasSameGroupInEquipSlot(Goods goods)
	{
		for (int i = 0; i < _arrEquipSlot.Length; ++i)
		{
			if(_arrEquipSlot[i]._goods == null)
				continue;

			// 동일 그룹
			if(_arrEquipSlot[i]._goods._group == goods._group && _arrEquipSlot[i]._goods._type == goods._type)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Reads the slot widgets rather than the global equip list, and returns -1 when no slot holds
	/// the seq.
	/// </summary>
	int GetEquipSlotIndex(long seq)
	{
		for (int i = 0; i < _arrEquipSlot.Length; ++i)
		{
			if(_arrEquipSlot[i]._goods == null)
				continue;

			if(_arrEquipSlot[i]._goods._seq == seq)
				return i;
		}

		return -1;
	}

	bool ProcessCanEquip(Goods goods)
	{
		return true;
	}
	#endregion

	/// <summary>
	/// Passing true keeps the current _rightClickGoods, so callers must set it first. Passing false
	/// clears it and resets every slot's select state. Either call replaces any lock mode.
	/// </summary>
	public void ShowFrameEquip(bool flag)
	{
		_state = flag ? STATE.RIGHT_CLICK : STATE.NONE;

		_rightClickGoods = flag ? _rightClickGoods  : null;
		_goFrameEquip.SetActive(flag);

		if (!flag)
		{
			for (int i = 0; i < _arrEquipSlot.Length; ++i)
			{
				_arrEquipSlot[i].SetSelectState(ITEM_GoodsHexa.SELECT_STATE.NONE);
			}
		}
	}

	void UnEquip(int slotIndex)
	{
		ITEM_GoodsHexa left = _arrEquipSlot[slotIndex];
		if (left._goods != null)
		{
			left.SetFillState(ITEM_GoodsHexa.FILL_STATE.EMPTY);

			GameGlobal.Instance().EquipInfo.goodsList.goodsList[slotIndex] = new USER_ITEM_GOODS();
			GameGlobal.Instance().EquipInfo.goodsList.goodsList[slotIndex].seq = -1;
		}
	}

	//@param seq: 0(해제), other(장착)
	void SendEquip(int slotIndex, long seq)
	{
		// Sends the whole four-slot layout: current seqs are copied and only slotIndex is
		// replaced. For example, [11, 0, 0, 0] with slotIndex 2 and seq 42 sends [11, 0, 42, 0].
		// The global list must have at least four entries.
		long[] temp = new long[4];
		for (int i = 0; i < temp.Length; ++i)
		{
			temp[i] = GameGlobal.Instance().EquipInfo.goodsList.goodsList[i].seq;
		}

		temp[slotIndex] = seq;
		_pendingEquip = seq != 0;
		NetworkProcess.Instance().Send_CG_EQUIP_USER_GOODS(temp);
	}

	public void OnClickLeftItem(ITEM_GoodsHexa left)
	{
		if(left.IsLock())
			return;

		if (_state == STATE.RIGHT_CLICK)
		{
			// CanSelect depends on the select state set in OnClickEquip; a refused slot shows the
			// same-group toast.
			if (!left.CanSelect())
			{
				PopupManager.ShowToastID("GOODS_EQUIP_ERROR_SAME_GROUP");
				return;
			}

			_equipOrUnequipGoods = _rightClickGoods;
			SendEquip(left._slotIndex, _rightClickGoods._seq);
		}
		else
		{
			if(left._goods == null)
				return;

			_equipOrUnequipGoods = left._goods;
			// The unequip request is sent only if the popup's confirm callback runs.
			_guiPopupUnequip.Show(left._goods, () =>{
				SendEquip(left._slotIndex, 0);
			});
		}		
	}

	#region 패킷 응답
	public void OnReceive_GC_EQUIP_USER_ITEM_GOODS()
	{
		string msg = null;
		// The last request tells the reply apart: a nonzero seq sent means an equip finished,
		// otherwise an unequip.
		if (_pendingEquip)
		{
			long seq = _equipOrUnequipGoods._seq;
			msg = StringManager.Instance().GetSpecialString("CHANGE_GOODS", _equipOrUnequipGoods._star, _equipOrUnequipGoods._name);

			PopupManager.ShowToast(msg, POPUP_common_popup_resize_toast.TYPE.COMMON);
			ShowFrameEquip(false);
			Sort();

			// The slot is looked up after Sort, because its Refresh refills the slot widgets from
			// the equip info, and GetEquipSlotIndex searches those widgets.
			int slotIndex = GetEquipSlotIndex(seq);
			_arrEquipSlot[slotIndex].PlayEquipAnimation();
		}
		else
		{
			msg = StringManager.Instance().GetSpecialString("UNEQUIP_GOODS", _equipOrUnequipGoods._star, _equipOrUnequipGoods._name);

			// The slot is found before any refresh, while its widget still holds the goods;
			// leaving the frame and resorting wait for the animation's callback.
			int slotIndex = GetEquipSlotIndex(_equipOrUnequipGoods._seq);
			_arrEquipSlot[slotIndex].PlayUnEquipAnimation(()=>{
				ShowFrameEquip(false);
				Sort();
			});
			PopupManager.ShowToast(msg, POPUP_common_popup_resize_toast.TYPE.COMMON);
		}
	}

	public void OnReceive_GC_LOCK_USER_ITEM_GOODS(P_GC_LOCK_USER_ITEM_GOODS packet)
	{
		// Nothing happens when the goods is not in the list or the grid returns no row for that
		// index.
		int index = GameGlobal.Instance().Inventory._lstGoods.FindIndex((Goods x)=>{ return x._seq == packet.userItemSeq; });
		if(index == -1)
			return;

		ITEM_GoodsLarge itemGoods = _gridReuse.GetItemByIndex<ITEM_GoodsLarge>(index);
		if(itemGoods == null)
			return;

		itemGoods.PlayLockAni(packet.isLock);
	}

	#endregion

	#region ITEM_GoodsLarge 콜백함수
	void OnClickEquip(Goods right)
	{
		// Goods with _equipFlag 0 are refused with a toast, and the current mode is kept.
		if(right._equipFlag == 0)
		{
			PopupManager.ShowToastID("r_skill_set_error5");
			return;
		}

		_rightClickGoods = right;

		ShowFrameEquip(true);
		
		// Locked slots are skipped and keep their state. A slot holding the same _group and _type
		// is POSSIBLE. If such goods sits in some slot, every other open slot is IMPOSSIBLE;
		// otherwise all open slots are POSSIBLE. For example, if slot 0 holds group 3 type 1 and
		// the pick is group 3 type 1, slot 0 is POSSIBLE and slots 1 to 3 are IMPOSSIBLE.
		bool hasSameGroup = HasSameGroupInEquipSlot(right);
		for (int i = 0; i < _arrEquipSlot.Length; ++i)
		{
			ITEM_GoodsHexa item = _arrEquipSlot[i];

			if(item.IsLock())
				continue;

			if(item._goods != null && item._goods._group == right._group && item._goods._type == right._type)
				item.SetSelectState(ITEM_GoodsHexa.SELECT_STATE.POSSIBLE);
			else if (hasSameGroup)
				item.SetSelectState(ITEM_GoodsHexa.SELECT_STATE.IMPOSSIBLE);
			else
				item.SetSelectState(ITEM_GoodsHexa.SELECT_STATE.POSSIBLE);
		}

		// Sort ends in Refresh, which redraws the rows with the highlight and dimming.
		Sort();
	}

	void OnClickUnEquip(Goods right)
	{
		// Goods not found in any slot widget are ignored.
		int index = GetEquipSlotIndex(right._seq);
		if(index != -1)
		{
			_equipOrUnequipGoods = right;
			SendEquip(index, 0);
		}
	}
	#endregion

	#region 다른 서브씬으로 이동
	void OnClickSell(Goods right)
	{
		_owner.SetState(GUIgoods.GOODS_STATE.SELL);
		_owner._guiGoodsSell.AddList(right);
		_owner.RefreshSellItemType(right._sellPriceType);
	}

	void OnClickEnchant(Goods right)
	{
		_owner.SetState(GUIgoods.GOODS_STATE.ENCHANT_SELECT);
		_owner._guiGoodsEnchant.SetState(GUIGoodsEnchant.ENCHANT_STATE.ENCHANT, right);
	}

	void OnClickSmelt(Goods right)
	{
		_owner.ShowPopupSmelt(right);
	}
	#endregion

	#region UI callback
	void OnButton_btn_recent(UnityEngine.GameObject goBtn)
	{
		// Pressing while in NEW_DESCENDING flips to ascending; from any other state, a grade sort
		// included, it starts at descending.
		UIDefine.SORT_STATE newState = (_owner._sortState == UIDefine.SORT_STATE.NEW_DESCENDING ? UIDefine.SORT_STATE.NEW_ASCENDING : UIDefine.SORT_STATE.NEW_DESCENDING);
		SortByNew(newState);
	}

	void OnButton_btn_level(UnityEngine.GameObject goBtn)
	{
		UIDefine.SORT_STATE newState = (_owner._sortState == UIDefine.SORT_STATE.GRADE_DESCENDING ? UIDefine.SORT_STATE.GRADE_ASCENDING : UIDefine.SORT_STATE.GRADE_DESCENDING);
		SortByGrade(newState);
	}


	/// <summary>
	/// Leaving right-click mode and refreshing clears the row highlight and dimming.
	/// </summary>
	void OnButton_btn_frame_equip(UnityEngine.GameObject go)
	{
		ShowFrameEquip(false);
		Refresh();
	}

	void OnButton_btn_book(UnityEngine.GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo(){popupType = PopupManager.POPUPTYPE.GOODS_BOOK});
	}

	void OnButton_btn_info(UnityEngine.GameObject go)
	{
		_goTutorial.SetActive(!_goTutorial.activeSelf);
	}

	void OnButton_btn_close_tutorial(UnityEngine.GameObject go)
	{
		_goTutorial.SetActive(false);
	}

	void OnButton_Btn_gacha(UnityEngine.GameObject go)
	{
		_owner.ActiveGachaPopup(true);
	}	

	public void RefreshFreeGoodsGacha()
	{
		// The badge follows util.IsAbleVipEnhanceFree(2) and is updated on each Initialize.
		_goFreeGachaAlert.SetActive(util.IsAbleVipEnhanceFree(2));
	}

	/// <summary>
	/// Passing false returns to NONE even if right-click mode was set.
	/// </summary>
	public void ShowLockMessage(bool flag)
	{
		_state = flag ? STATE.LOCK : STATE.NONE;

		_goLockMessage.SetActive(flag);
		_goBtnLockOn.SetActive(flag);
		_goBtnLockOff.SetActive(!flag);
	}

	void OnButton_btn_lock(UnityEngine.GameObject go)
	{
		ShowLockMessage(_state != STATE.LOCK);
		// Rows are rebuilt so OnGridItemActive gives them the lock or normal item type for the new
		// mode.
		_gridReuse.Refresh(GameGlobal.Instance().Inventory._lstGoods.Count);
	}

	void OnButton_btn_lock_message(UnityEngine.GameObject go)
	{
		ShowLockMessage(false);
		_gridReuse.Refresh(GameGlobal.Instance().Inventory._lstGoods.Count);
	}

	#endregion
}
