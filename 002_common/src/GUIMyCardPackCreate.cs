/*
 * Builds the screen where the player picks eight skill cards from one card pack into slots and
 * then opens the pack. Initialize resolves the UI once, empties the slots and fills a right-hand
 * reusable grid from DataManager's pack info. A click on a grid item or a slot adds or removes a
 * card, and each change rebuilds and re-sorts the list so the grid's check marks follow the slots.
 * The open button checks the sale end time, full slots, wallet and inventory space, then asks for
 * confirmation before sending the eight card IDs. The server reply drives the opening animation
 * and result card, and the confirm button resets the slots.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class GUIMyCardPackCreate : MonoBehaviour
{
	/// <summary>
	/// Number of selection slots; it is also the number of IDs sent when opening and the
	/// denominator of the "n/8" label.
	/// </summary>
	private	const	int		SLOT_NUM	= 8;

	private	class	Comp
	{
		public GameObject					_goSlotRoot;
		public UIGridReuse					_gridReuse_Large;
		public UIGridReuse					_gridReuse_Simple;
		public UIScrollBar					_scrollBar;
		public GameObject					_goBtnSimple;
		public UILabel						_lblPrice;
		public UITexture					_texPrice;
		public UILabel						_lblSlotNum;
		public GameObject					_goMyPack;
		public GameObject					_goResultCard;
		public Animation					_aniBox;
		/// <summary>
		/// Indices 0-3 hold the left column and 4-7 the right column, as filled by InitSlot.
		/// </summary>
		public Animation[]					_arrAniSlot		= new Animation[SLOT_NUM];
		public ITEM_skillcard_small_list[]	_slot			= new ITEM_skillcard_small_list[SLOT_NUM];
		public UIDefine.SortButton			_sortBtnName	= new UIDefine.SortButton();
	}

	private	Comp	_c = new Comp();
	
	//----------------------------------------------------------
	private	bool									_initComponent;
	private	UIDefine.SORT_STATE						_sortState;
	/// <summary>
	/// Chooses between the large and simple grids and is flipped by the view-option button.
	/// </summary>
	private	bool									_isSimple;
	private	GUImycardPack							_owner;
	private	int										_mycardPackID;
	
	public class DATA
	{
		public SkillCard	_skillCard;
		public string		_strName;
		public	bool		_isNew;
	}
	/// <summary>
	/// Rebuilt from scratch by MakeList on every sort, so its entries are new objects each time.
	/// </summary>
	private	List<DATA>		_lstData = new List<DATA>();
	
	private UIGridReuse _gridReuse { get { return _isSimple ? _c._gridReuse_Simple : _c._gridReuse_Large; } }
	
	/// <summary>
	/// Looked up by ID on every access rather than cached, so it follows the current DataManager
	/// list; it is null if no pack has that ID.
	/// </summary>
	private	MYCARD_PACK			_mycardPack				{ get { return DataManager.instance._mycardPackList.Find(x => x.id == _mycardPackID); } }

	//----------------------------------------------------------
	private	void	InitSlot(bool isLeft)
	{
		string stateName = isLeft ? "left" : "right";
		int startIndex = isLeft ? 0 : 4;
		for (int i = 0; i < 4; ++i)
		{
			string path = string.Format("left/mypack/slot/{0}/SkillSlot_0{1}_pivot/", stateName, (i + 1).ToString());
			_c._arrAniSlot[startIndex + i] = util.GetComponent<Animation>(gameObject, path);
			PrefabInstance pi = util.GetComponent<PrefabInstance>(_c._arrAniSlot[startIndex + i].gameObject, string.Format("SkillSlot_0{0}", (i + 1).ToString()));
			pi.Initialize();
			_c._slot[startIndex + i] = util.GetOrAddComponent<ITEM_skillcard_small_list>(pi.Instance);
		}
	}
	
	/// <summary>
	/// Guarded by _initComponent in Initialize, so the right-hand panel prefab is instantiated and
	/// the click handlers are attached only once per component.
	/// </summary>
	private	void	InitComponent()
	{
		InitSlot(true);
		InitSlot(false);
		
		_c._goMyPack	= util.Find(gameObject, "left/mypack");
		_c._lblSlotNum	= util.GetComponent<UILabel>(_c._goMyPack, "lb_num");
		_c._lblPrice	= util.GetComponent<UILabel>(_c._goMyPack, "btn_open/price/lb_price");
		_c._texPrice	= util.GetComponent<UITexture>(_c._goMyPack, "btn_open/price/ico");
		
		GameObject goRootRight	= util.Find(gameObject, "pivot_right");
		GameObject prefabRight	= ResourceManager.Load("Prefab/GUI/SkillMyPack/SKILL_UI_RIGHT_MYPACK") as GameObject;
		GameObject goRight		= ResourceManager.Instantiate(prefabRight, goRootRight.transform, -1, false);
		
		_c._gridReuse_Large		= util.GetOrAddComponent<UIGridReuse>(goRight, "ScrollView/ScrollView/Grid");
		_c._gridReuse_Large._Prefab = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;
		_c._gridReuse_Large.Initialize(OnGridItemActive);

		_c._gridReuse_Simple	= util.GetOrAddComponent<UIGridReuse>(goRight, "ScrollView/ScrollView/Grid_small");
		_c._gridReuse_Simple._Prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILLCARD_SIMPLE_LIST") as GameObject;
		_c._gridReuse_Simple.Initialize(OnGridItemActive_Simple);
		
		_c._scrollBar			= util.GetComponent<UIScrollBar>(goRight, "Scrollbar");
		
		_c._goBtnSimple			= util.Find(goRight, "tab/btn_view_option");
		
		_c._sortBtnName.Init(util.Find(goRight, "tab/btn_name"));
		
		_c._goSlotRoot			= util.Find(_c._goMyPack, "slot");
		
		_c._aniBox				= util.GetComponent<Animation>(_c._goMyPack, "box_pivot/mypack_box");
		_c._goResultCard		= util.Find(_c._aniBox.gameObject, "Skillcard");

		// The grid's clipping viewport renders through the UI root camera.
		UIViewport vpRight		= util.GetComponent<UIViewport>(goRight, "ScrollView/CameraClipping");
		vpRight.sourceCamera = GUIManager.Instance._CameraUIRoot;
		
		UIEventListener.Get(_c._goBtnSimple).onClick			= OnButton_btn_SimpleView;
		UIEventListener.Get(_c._sortBtnName._Go).onClick		= OnButton_btn_sort_name;
		UIEventListener.Get(util.Find(_c._goMyPack, "btn_open")).onClick	= OnButton_btn_open;
	}
	
	/// <summary>
	/// Empties all eight slots (null card, no click callback) and hides the open button's ready
	/// effect. It is used on entry, before the opening animation and after confirm.
	/// </summary>
	private	void	InitLeft()
	{
		for(int i = 0; i < _c._slot.Length; ++i)
		{
			_c._slot[i].Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, null, i);
			_c._slot[i].SetClickCb(null);
		}
		util.Find(_c._goMyPack, "btn_open/eff_active").SetActive(false);
	}

	//----------------------------------------------------------
	public	void	Initialize(GUImycardPack owner, int mycardPackID)
	{
		_owner = owner;
		util.Unused<GUImycardPack>(_owner);
		
		_mycardPackID = mycardPackID;
		
		if (_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}
		// The slot root stays hidden until Co_ShowLeft finishes the intro animation. The closing
		// sort then builds the list and refreshes the grid.
		_c._goSlotRoot.SetActive(false);
		_c._goResultCard.SetActive(false);
		InitLeft();
		
		StartCoroutine(Co_ShowLeft());
		SortByName(UIDefine.SORT_STATE.NEW_ASCENDING);
	}
	
	/// <summary>
	/// Both cash types return the combined balance, e.g. cash 100 plus cash_p 50 gives 150; any
	/// other type returns 0.
	/// </summary>
	private	long	GetMyWalletValue(Define.ITEM_TYPE itemType)
	{
		WALLET_INFO		walletInfo	= GameGlobal.Instance().WalletInfo;
		switch (itemType)
		{
		case Define.ITEM_TYPE.ITEM_TYPE_CASH:
		case Define.ITEM_TYPE.ITEM_TYPE_CASH_P:
			return walletInfo.cash_value	+ walletInfo.cash_p_value;
			
		case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
			return walletInfo.gold_value;
			
		case Define.ITEM_TYPE.ITEM_TYPE_JOY:
			return walletInfo.joy_value;
		}
		return 0;
	}
	
	//----------------------------------------------------------
	private	IEnumerator	Co_ShowLeft()
	{
		// Turning the slot root off before on forces a full disable/enable cycle even if it was
		// already active, so its children's enable logic runs again.
		yield return StartCoroutine(util.WaitAnimation(_c._aniBox, "mypack_in"));
		_c._aniBox.Play("mypack_idle");
		_c._goSlotRoot.SetActive(false);
		_c._goSlotRoot.SetActive(true);
	}
	
	/// <summary>
	/// Updates the view toggle icons and the price icon and label from the pack's use type and
	/// value. It sets the filled-slot label (5 filled gives "5/8"), shows only the active grid and
	/// redraws it for _lstData.Count items.
	/// </summary>
	private	void	Refresh()
	{
		util.Find(_c._goBtnSimple, "small").SetActive(!_isSimple);
		util.Find(_c._goBtnSimple, "original").SetActive(_isSimple);
		
		int useItemType	= _mycardPack.use_itemType;
		
		string	texName		= StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)useItemType, 0);
		
		UtilForNGUI.SetTexture2(_c._texPrice, texName);
		
		long	myWalletValue	= GetMyWalletValue((Define.ITEM_TYPE)useItemType);
		
		myWalletValue	= Math.Max(0, myWalletValue);

		long	usePrice		= _mycardPack.use_itemValue;
		_c._lblPrice.text		= StringManager.Instance().GetStringThousandMarking(usePrice);
		
		int		filledSlotCount		= 0;
		for(int i = 0; i < _c._slot.Length; ++i)
		{
			if (_c._slot[i]._SkillCard != null)
				++filledSlotCount;
		}
		_c._lblSlotNum.text		= string.Format("{0}/{1}", filledSlotCount, SLOT_NUM);
		
		_c._gridReuse_Large.gameObject.SetActive(_isSimple == false);
		_c._gridReuse_Simple.gameObject.SetActive(_isSimple == true);
		
		_gridReuse.Refresh(_lstData.Count);
	}
	
	/// <summary>
	/// Builds a display-only card from an info ID alone, with seq and limittime set to -1 instead
	/// of inventory values.
	/// </summary>
	private	SkillCard	MakeDummySkillCard(int skillcardID)
	{
		USER_ITEM_SKILL item	= new USER_ITEM_SKILL();
		item.iteminfo_skill_ID	= skillcardID;
		item.seq				= -1;
		item.limittime			= -1;
		return SkillCard.Create(item);
	}
	
	/// <summary>
	/// Creates one entry per MYCARD_PACK_INFO of this pack. _isNew is true when that card ID
	/// appears in DataManager's new list.
	/// </summary>
	private	void	MakeList()
	{
		Inventory		inventory	= GameGlobal.Instance().Inventory;
		_lstData.Clear();
		foreach(MYCARD_PACK_INFO info in DataManager.instance._mycardPackInfoMap[_mycardPackID].Values)
		{
			DATA data		= new DATA();
			data._skillCard	= MakeDummySkillCard(info.skillcardId);
			data._strName	= StringManager.Instance().GetString(data._skillCard.skillCardInfo.nameStrID);
			data._isNew		= (DataManager.instance._mycardPackInfoNewList.FindIndex(y => y.skillcardId == info.skillcardId) != -1);
			_lstData.Add(data);
		}
	}

	/// <summary>
	/// Matches by iteminfo_skill_ID rather than by reference, because MakeList creates new card
	/// objects on every sort. Returns the first matching slot, or -1 for null or absent cards.
	/// </summary>
	private	int		GetSlotIndex(SkillCard skillCard)
	{
		if (skillCard == null)
			return -1;
		
		return _c._slot.FindIndex(x => x._SkillCard != null && x._SkillCard.iteminfo_skill_ID == skillCard.iteminfo_skill_ID);
	}
	
	private	int		GetSelectedSlotCount()
	{
		int n = 0;
		for (int i = 0; i < _c._slot.Length; ++i)
		{
			if (_c._slot[i]._SkillCard != null)
				++n;
		}
		return n;
	}
	
	private	bool	IsFullSlot()
	{
		for (int i = 0; i < _c._slot.Length; ++i)
		{
			if (_c._slot[i]._SkillCard == null)
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Fills the lowest empty slot and does nothing when all eight are taken. Sort then rebuilds
	/// the grid so the item's check mark appears.
	/// </summary>
	private	void	AddSlot(SkillCard skillCard)
	{
		int index	= _c._slot.FindIndex(x => x._SkillCard == null);
		if (index == -1)
			return;
		
		_c._slot[index].Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, skillCard, index);
		_c._slot[index].SetDraggable(false);
		_c._slot[index].SetClickCb(OnButton_btn_left_item);
		Sort();
		util.StartSingleCoroutine(this, Co_DirectionAddSlot(index));
	}
		
	/// <summary>
	/// The count is read after the slot is filled, so adding a third card plays "mypack_select_3".
	/// When the count reaches 8, every slot plays its completion animation, and the ready effect is
	/// switched off and on to restart it.
	/// </summary>
	private	IEnumerator	Co_DirectionAddSlot(int index)
	{
		int		count	= GetSelectedSlotCount();
		
		_c._arrAniSlot[index].Play("skillslot_select");
		while (_c._arrAniSlot[index].isPlaying == true)
			yield return null;
		
		_c._aniBox.Play(string.Format("mypack_select_{0}", count));
		
		if (count == SLOT_NUM)
		{
			for (int i = 0; i < SLOT_NUM; ++i)
				_c._arrAniSlot[i].Play("skillslot_completion_on");
			
			while (_c._aniBox.isPlaying == true)
				yield return null;
			
			_c._aniBox.Play("mypack_completion_idle");
			util.Find(_c._goMyPack, "btn_open/eff_active").SetActive(false);
			util.Find(_c._goMyPack, "btn_open/eff_active").SetActive(true);
		}
		else
		{
			while (_c._aniBox.isPlaying == true)
				yield return null;
			
			_c._aniBox.Play("mypack_idle");
		}
	}
	
	/// <summary>
	/// Clears only that slot, leaving a gap that AddSlot reuses next because it always takes the
	/// lowest empty index.
	/// </summary>
	private	void	RemoveSlot(SkillCard skillCard)
	{
		int index	= GetSlotIndex(skillCard);
		if (index == -1)
			return;
		
		_c._slot[index].Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, null, index);
		_c._slot[index].SetClickCb(null);
		Sort();
		util.StartSingleCoroutine(this, Co_DirectionRemoveSlot(index));
	}
	/// <summary>
	/// The count is read after removal, so a count of 7 means the pack was just full and the
	/// completion state is undone. Going from 5 cards to 4 plays "mypack_unselect_5".
	/// </summary>
	private	IEnumerator	Co_DirectionRemoveSlot(int index)
	{
		util.Find(_c._goMyPack, "btn_open/eff_active").SetActive(false);
		int		count	= GetSelectedSlotCount();
		if (count == SLOT_NUM - 1)
		{
			for (int i = 0; i < SLOT_NUM; ++i)
				_c._arrAniSlot[i].Play("skillslot_completion_off");
		}

		_c._aniBox.Play(string.Format("mypack_unselect_{0}", count + 1));
		while (_c._aniBox.isPlaying == true)
			yield return null;
		
		_c._aniBox.Play("mypack_idle");
	}
	
	//----------------------------------------------------------
	private	void	OnRightItemClick(SkillCard skillCard)
	{
		bool	isSelected	= (GetSlotIndex(skillCard) != -1);
		if (isSelected == true)
			RemoveSlot(skillCard);
		else
			AddSlot(skillCard);
	}

	/// <summary>
	/// Fills a large grid row from _lstData[index]. Its check mark reflects slot membership, and
	/// drag-on-press is turned off.
	/// </summary>
	private	void	OnGridItemActive(int index, GameObject go)
	{
		ITEM_skillcard_large_list item	= util.GetOrAddComponent<ITEM_skillcard_large_list>(go);
		item.enabled = false;
		SkillCard				skillCard	= _lstData[index]._skillCard;
		item.Initialize(skillCard, index);
		item._UsePressToDrag					= false;
		item._clickCb							= (x) => OnRightItemClick(x._skillCard);
		
		bool	isSelected	= (GetSlotIndex(skillCard) != -1);
		util.Find(go, "select_check").SetActive(isSelected);
		item.SetNew(_lstData[index]._isNew);
		
		item.ShowEnchantGuage(false);
	}
	
	private	void	OnGridItemActive_Simple(int index, GameObject go)
	{
		ITEM_skillcard_simple_list item	= util.GetOrAddComponent<ITEM_skillcard_simple_list>(go);
		item.enabled = false;
		// Dragging a simple row scrolls the list, and press-to-drag stays on for this layout.
		UIDragScrollView	uids	= util.GetOrAddComponent<UIDragScrollView>(go);
		SkillCard				skillCard	= _lstData[index]._skillCard;
		item.SetInfo(skillCard, index);
		item._UsePressToDrag					= true;
		item._clickCb							= (x) => OnRightItemClick(x._skillCard);
		
		bool	isSelected	= (GetSlotIndex(skillCard) != -1);
		util.Find(go, "select_check").SetActive(isSelected);
		item.SetNew(_lstData[index]._isNew);
		item._icon.GetComponent<BoxCollider>().enabled = false;
	}

	/// <summary>
	/// Reapplies the stored sort state after a slot change or a view switch.
	/// </summary>
	private	void	Sort()
	{
		SortByName(_sortState);
	}

	/// <summary>
	/// The state is stored before sorting because the comparison lambda reads _sortState. Entries
	/// are ordered first by the _isNew flag through util.BoolCompare. Only within the same flag
	/// does name order apply, and it is reversed for NEW_DESCENDING.
	/// </summary>
	private	void	SortByName(UIDefine.SORT_STATE sortState)
	{
		MakeList();
		_sortState			= sortState;
		_c._sortBtnName.SetEnable(true);
		_c._sortBtnName.SetArrowUp(sortState == UIDefine.SORT_STATE.NEW_ASCENDING);
		_lstData.Sort((lhs, rhs) =>
			{
				int result	= util.BoolCompare(lhs, rhs, x => x._isNew);
				if (result != 0)
					return result;
				
				result = lhs._strName.CompareTo(rhs._strName);
				if (result != 0)
				{
					if (_sortState == UIDefine.SORT_STATE.NEW_ASCENDING)
						return result;
					else
						return -result;
				}
				return 0;
			});
		Refresh();
	}

	//----------------------------------------------------------
	public	void	OnReceive_GC_USE_MY_CARD_PACK(P_GC_USE_MY_CARD_PACK p)
	{
		StartCoroutine(Co_Direction_GC_USE_MY_CARD_PACK(p));
	}
	
	/// <summary>
	/// Disables UI camera input for the whole sequence and clears the slots while each slot plays
	/// its open animation. It builds the result card from the received ID and shows only the effect
	/// child named "star" plus the grade (grade 4 gives "star4"), if it exists. After "mypack_open"
	/// ends, input returns and the confirm button is shown.
	/// </summary>
	private	IEnumerator	Co_Direction_GC_USE_MY_CARD_PACK(P_GC_USE_MY_CARD_PACK p)
	{
		GameGlobal.Instance().SetActiveUICameraInput(false);

		InitLeft();
		Refresh();
		
		for(int i = 0; i < _c._arrAniSlot.Length; ++i)
		{
			_c._arrAniSlot[i].Play("skillslot_open");
		}
		
		_c._goResultCard.SetActive(false);
		
		GameObject goBtn	= util.Find(_c._goResultCard, "btn_confirm");
		goBtn.SetActive(false);
		
		SkillCard	skillCard	= MakeDummySkillCard(p.skillcard.iteminfo_skill_ID);
		
		PrefabInstance pi		= util.GetComponent<PrefabInstance>(util.Find(_c._goResultCard, "skillcard_pivot"));
		pi.Initialize();
		
		GameObject	goEffectPivot	= util.Find(_c._goResultCard, "effect");
		for (int i = 0; i < goEffectPivot.transform.childCount; ++i)
		{
			Transform	tr = goEffectPivot.transform.GetChild(i);
			tr.gameObject.SetActive(false);
		}
		
		string	effectName	= "star" + p.skillcard.grade.ToString();
		GameObject goEffect		= util.Find(goEffectPivot, effectName);
		if (goEffect			!= null)
			goEffect.SetActive(true);
		
		ITEM_skillcard_large_list item		= util.GetOrAddComponent<ITEM_skillcard_large_list>(pi.Instance);
		item.enabled = false;
		item.Initialize(skillCard, 0);
		item._UsePressToDrag				= false;
		item.ShowEnchantGuage(false);

		_c._aniBox.Play("mypack_open");
		while (_c._aniBox.isPlaying == true)
			yield return null;
		
		GameGlobal.Instance().SetActiveUICameraInput(true);
		
		goBtn.SetActive(true);
		UIEventListener.Get(goBtn).onClick		= OnButton_btn_confirm;
	}

	//----------------------------------------------------------
	private	void	OnButton_btn_confirm(GameObject go)
	{
		// Resets to an empty selection; the off/on toggles restart the slot root and pack box from
		// their enable state.
		InitLeft();
		Refresh();
		_c._goSlotRoot.SetActive(false);
		_c._goSlotRoot.SetActive(true);
		
		_c._goMyPack.SetActive(false);
		_c._goMyPack.SetActive(true);
		
		_c._goResultCard.SetActive(false);
	}
	//----------------------------------------------------------
	private	void	OnButton_btn_left_item(ITEM_skillcard_small_list item)
	{
		RemoveSlot(item._SkillCard);
	}
	private	void	OnButton_btn_sort_name(GameObject goBtn)
	{
		if (_sortState == UIDefine.SORT_STATE.NEW_ASCENDING)
			SortByName(UIDefine.SORT_STATE.NEW_DESCENDING);
		else
			SortByName(UIDefine.SORT_STATE.NEW_ASCENDING);
	}
	private	void	OnButton_btn_SimpleView(GameObject go)
	{
		// Setting -1 before the saved value makes the second assignment a change, so the bar
		// reapplies the old position after the grid switch.
		float	curValue	= _c._scrollBar.value;
		_isSimple			= !_isSimple;
		Sort();
		_c._scrollBar.value	= -1;
		_c._scrollBar.value	= curValue;
		Refresh();
	}
	private	void	OnButton_btn_open(GameObject go)
	{
		// Checks run in order: sale period, full slots, wallet, and inventory space for one skill
		// card; any failure returns before the confirm popup.
		long	endTime		= DataManager.instance.GetEndTime(Define.ENDTIME_TYPE.MYCARD_PACK);
		long	curTime		= TimeManager.GetCurrntUTCTime();
		
		if (curTime > endTime)
		{
			PopupManager.ShowToastID("TIME_OVER_SELLING_ITEM");
			return;
		}
		
		if (IsFullSlot() == false)
		{
			PopupManager.ShowToastID("mycard_pack_not_enough_slot");
			return;
		}
		
		int	itemType		= _mycardPack.use_itemType;
		long usePrice		= _mycardPack.use_itemValue;
		
		if (util.CheckWallet((Define.ITEM_TYPE)itemType, _mycardPack.use_itemValue, null, false) == false)
			return;
		
		if (util.CanReceiveItem(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, 1, true) == false)
			return;
		
		PopupManager.ShowPopupEx(new PopupInfo()
			{ popupType = PopupManager.POPUPTYPE.OKCANCEL,
				message = StringManager.Instance().GetString("mycard_pack_open_confirm"),
				okAction = () =>
			{
				// Card IDs are read from the slots when OK is pressed and sent in slot index order
				// 0-7.
				int[]	arrSkillCardID	= new int[SLOT_NUM];
				for(int i = 0; i < arrSkillCardID.Length; ++i)
					arrSkillCardID[i]	= _c._slot[i]._SkillCard.iteminfo_skill_ID;

				NetworkProcess.Instance().Send_CG_USE_MY_CARD_PACK(_mycardPackID, arrSkillCardID, itemType, -1, usePrice);
				return;
				}
			});
	}
	
	private	void	OnButton_btn_info_start(GameObject go)
	{
		
	}
	
}
