/*
 * Drives the goods transcendence screen, which switches among three panels: an empty prompt, a
 * processing panel where up to five material goods are picked for one selected goods, and a finish
 * panel for goods already at the top grade. SetState chooses the panel and passes the selected
 * goods to that panel's Initialize. The nested panels call back into the owner's SetState and into
 * the parent GUIgoods through _owner._owner, so both screens change state together. The processing
 * panel keeps the material list that the slots and Clear also change, shows a success rate from
 * table data, and sends the request after a confirm popup; server replies come back through the
 * panels' OnReceive methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIGoodsTranscend : UIRootEx
{
    public enum  TRANSCEND_STATE
    {
        SELECT = 0,
        TRANSCEND,
        TRANSCEND_FULL,
    }
    /// <summary>
    /// Current panel; public because the processing panel reads it in Refresh to decide whether to
    /// hand over to the finish panel.
    /// </summary>
    public TRANSCEND_STATE _transcendState;
    /// <summary>
    /// Parent goods screen; nested panels reach it as _owner._owner to change its state or to
    /// return removed materials.
    /// </summary>
    GUIgoods _owner = null;

    GameObject _goEmpty = null;
    GameObject _goBtnGuide = null;
    public  GoodsTranscend_Finish _transcendFinish = null;
    public GoodsTranscend_Processing _transcendProcess = null;
    /// <summary>
    /// Guards InitComponent so child lookups and the guide button handler are set up once, even
    /// when Initialize is called again with a new owner.
    /// </summary>
    bool _isInitiialize = false;

    public static GUIGoodsTranscend Create(Transform trParent)
	{
		// Loads the prefab, instantiates it under trParent and attaches this component; the caller
		// must still call Initialize before Show or SetState, since the panel fields are only
		// filled during Initialize.
		GameObject prefab = ResourceManager.Load( "Prefab/GUI/Goods/GOODS_UI_TRANSCEND") as GameObject;
		GameObject go = ResourceManager.Instantiate(prefab, trParent);

		return go.AddComponent<GUIGoodsTranscend>();
	}

    void InitComponent()
    {
        _transcendProcess = util.GetOrAddComponent< GoodsTranscend_Processing >(util.Find(gameObject, "transcend_processing"));
        _transcendFinish = util.GetOrAddComponent<GoodsTranscend_Finish>(util.Find(gameObject, "transcend_finish"));
        _goEmpty = util.Find(gameObject, "empty");
        _goBtnGuide = util.Find(gameObject, "btn_guide");

        UIEventListener.Get(_goBtnGuide).onClick = OnButton_btn_guide;
    }

    #region interface
    public void Initialize(GUIgoods owner)
    {
		_owner = owner;
        if (!_isInitiialize)
        {
            InitComponent();
            _isInitiialize = true;
        }

        // Every Initialize resets to the empty prompt; SetState with no goods would force SELECT
        // anyway.
        _transcendState = TRANSCEND_STATE.SELECT;
        SetState(_transcendState);
    }

    public void Show()
	{
		gameObject.SetActive(true);
        // Reopening always starts on the empty prompt rather than on the last panel shown.
        _transcendState = TRANSCEND_STATE.SELECT;
        SetState(_transcendState);
    }

    public void Hide()
	{
		gameObject.SetActive( false );
        // Hiding also empties the material list and slots, so a reopened screen starts with no
        // materials picked.
        Clear();
    }
    public void Clear()
    {
        // Slot 0 is null until the processing panel has run its first Initialize, so this skips
        // clearing before then; once slot 0 exists all five slots are treated as filled.
        if (_transcendProcess != null && _transcendProcess._materialList != null
           && _transcendProcess._materialSlot[0] != null)
        {
            _transcendProcess._materialList.Clear();

            for (int i = 0; i < 5; ++i)
            {
                _transcendProcess._materialSlot[i].SetState(GUIGoodsTranscend.material_slot.MATERIAL_STATE.EMPTY);
            }
        }
    }
    /// <summary>
    /// Without goods the requested state is ignored and SELECT is used, so callers must pass the
    /// selected goods to reach TRANSCEND or TRANSCEND_FULL; for example SetState(TRANSCEND) with
    /// null goods shows the empty prompt.
    /// </summary>
    public void SetState(TRANSCEND_STATE state, Goods goods = null)
    {
        if (goods == null)
        {
            _transcendState = TRANSCEND_STATE.SELECT;
        }
        else
        {
            _transcendState = state;
        }

        switch (_transcendState)
        {
            case TRANSCEND_STATE.SELECT:
                {
                    _transcendFinish.gameObject.SetActive(false);
                    _transcendProcess.gameObject.SetActive(false);
                    _goEmpty.SetActive(true);
                }break;

            case TRANSCEND_STATE.TRANSCEND:
                {
                    _transcendFinish.gameObject.SetActive(false);
                    _transcendProcess.gameObject.SetActive(true);
                    // Initialize runs Refresh, which may call SetState(TRANSCEND_FULL) from inside
                    // this case when the goods is already at the top grade, because
                    // _transcendState is already TRANSCEND at this point; that nested call hides
                    // this panel and shows the finish panel.
                    _transcendProcess.Initialize(this, goods);
                    _goEmpty.SetActive(false);
                }break;

            case TRANSCEND_STATE.TRANSCEND_FULL:
                {
                    _transcendFinish.gameObject.SetActive(true);
                    // The finish panel reads the goods' ability and the change cost here; the
                    // hidden processing panel keeps its material list.
                    _transcendFinish.Initialize(this, goods);
                    _transcendProcess.gameObject.SetActive(false);
                    _goEmpty.SetActive(false);
                }break;
        }
    }
    #endregion

    #region button
    void OnButton_btn_guide(GameObject go)
    {
        // Opens the shared guide popup on its transcend tab.
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.GOODS_POPUP_GUIDE,
            arg = POPUP_goods_popup_guide.TAB.TRANSCEND
        });
    }
	#endregion

	#region sub Class
	/// <summary>
	/// Star icon with three child objects; each SetStar call leaves exactly one of them visible.
	/// The processing panel uses six of these to show the grade.
	/// </summary>
	private class Item_star_transcend : MonoBehaviour
	{
		public enum STAR_STATE
		{
			STAR_6,
			STAR_TRANSCEND,
			STAR_CURRENT,
		}

		GameObject _goStar6 = null;
		GameObject _goStarTranscend = null;
		GameObject _goStarCurrent = null;

		STAR_STATE _state;

		public void Initialize()
		{
			InitComponent();
		}

		void InitComponent()
		{
			_goStar6 = util.Find(gameObject, "star_6");
			_goStarTranscend = util.Find(gameObject, "star_transcend");
			_goStarCurrent = util.Find(gameObject, "star_current");
		}

		public void SetStar(STAR_STATE state)
		{
			switch (state)
			{
				case STAR_STATE.STAR_6:
					{
						_goStar6.SetActive(true);
						_goStarTranscend.SetActive(false);
						_goStarCurrent.SetActive(false);
					}break;
				case STAR_STATE.STAR_TRANSCEND:
					{
						_goStar6.SetActive(false);
						_goStarTranscend.SetActive(true);
						_goStarCurrent.SetActive(false);
					}break;

				case STAR_STATE.STAR_CURRENT:
					{
						_goStar6.SetActive(false);
						_goStarTranscend.SetActive(false);
						_goStarCurrent.SetActive(true);
					}break;
			}
		}
	}
    /// <summary>
    /// One of the five material slots; it shows either an empty frame or the small goods item, and
    /// clicking a filled item takes that material back out.
    /// </summary>
    public class material_slot : MonoBehaviour
    {
        public enum MATERIAL_STATE
        {
            EMPTY,
            FILL,
        }

        MATERIAL_STATE _state;
        GUIGoodsTranscend _owner = null;
        GameObject _goEmpty = null;
        GameObject _goFill = null;
        ITEM_goods_small_list _itemSmallList = null;

        Goods _goods = null;

        /// <summary>
        /// InitComponent runs on every call here; the processing panel calls this only once per
        /// slot, from its own one-time setup.
        /// </summary>
        public void Initialize(GUIGoodsTranscend owner)
        {
            InitComponent();
            _owner = owner;
        }

        void InitComponent()
        {
            _goEmpty = util.Find(gameObject, "empty");
            _goFill = util.Find(gameObject, "equip");
            // The filled view holds a prefab instance that must be initialized before its
            // ITEM_goods_small_list component can be fetched or added.
            PrefabInstance prefab = util.GetComponent<PrefabInstance>(_goFill, "equip_goods");
            prefab.Initialize();
            _itemSmallList = util.GetOrAddComponent<ITEM_goods_small_list>(prefab.Instance);
        }
        public void SetState(MATERIAL_STATE state, Goods goods = null)
        {
            switch (state)
            {
                case MATERIAL_STATE.EMPTY:
                    {
                        _goEmpty.SetActive(true);
                        _goFill.SetActive(false);
                    }break;
                case MATERIAL_STATE.FILL:
                    {
                        _goEmpty.SetActive(false);
                        _goFill.SetActive(true);
                        // A FILL with null goods shows the filled frame but keeps whatever item
                        // was shown before.
                        if (goods != null)
                        {
                            _itemSmallList.OnInitialized(goods);
                            _itemSmallList._clickCb = OnButtonSmallItem;
                        }
                    }break;
            }
        }

        /// <summary>
        /// Returns the material to the parent screen's list, drops it from the shared material list
        /// and refreshes; Refresh re-lays the remaining materials from the first slot, so removing
        /// the second of three moves the third into slot 2.
        /// </summary>
        void OnButtonSmallItem(ITEM_goods_small_list item)
        {
            _owner._owner.AddGoods_RemovedGoods(item._goods);
            _owner._transcendProcess._materialList.Remove(item._goods);
            _owner._transcendProcess.Refresh();
        }
    }

    /// <summary>
    /// Panel for picking materials for one selected goods and sending the transcend request; owns
    /// the material list that the slots, the owner's Clear and AddList all change.
    /// </summary>
    public class GoodsTranscend_Processing : MonoBehaviour
    {
        GUIGoodsTranscend _owner = null;
        Goods _selectedGoods = null;

        GameObject _goStar = null;
        GameObject _goBtnTranscend = null;
        UITexture _textureTranscendBtn = null;
        UILabel _lblTranscendPrice = null;
        GameObject _goBtnTranscend_disable = null;

        GameObject _goBtnTranscendSafe = null;
        UITexture _textureTranscendSafeBtn = null;
        UILabel _lblTranscendSafePrice = null;
        GameObject _goBtnTranscendSafe_disable = null;

        GameObject _goBtnClose = null;

        /// <summary>
        /// Table row for the next grade, set in Refresh; the buttons and SetSuccessRate read it, so
        /// Refresh must have run before them.
        /// </summary>
        GOODS_TRANSCEND _goodsTranscendData = null;

        UILabel _lblProbability = null;      // 성공 확률
        UILabel _lblProbability_Bottom = null;      // 성공 확률

        GameObject _goSlotInfo = null;

        GameObject _goTooltipOption = null;

        GameObject _goBtnOption = null;

        ITEM_goods_small_list _itemSmallList = new ITEM_goods_small_list();

        /// <summary>
        /// Six stars, one per grade step; index i is compared with _transcendGrade in Refresh.
        /// </summary>
        Item_star_transcend[] _starTranscend = new Item_star_transcend[6];
        /// <summary>
        /// Public so the owner's Clear can reach the slots; filled in Initcomponent.
        /// </summary>
        public material_slot[] _materialSlot = new material_slot[5];
        /// <summary>
        /// Materials in pick order, at most five because AddList enforces it; slot i shows entry i.
        /// </summary>
        public List<Goods> _materialList = new List<Goods>();

        UITable _uiTable = null;
        UITable _uiBottomTable = null;

        bool _isInitialized = false;

        /// <summary>
        /// Set by whichever button opened the confirm popup and read later in SendGoodsTranscend to
        /// choose normal or safe mode.
        /// </summary>
        bool _isSafe = false;

        /// <summary>
        /// _owner is set before Initcomponent because the slots receive _owner there. Slots are
        /// emptied on every call, but the material list is not cleared here, so Refresh fills them
        /// again from any materials still listed.
        /// </summary>
        public void Initialize(GUIGoodsTranscend owner, Goods goods)
        {
            _owner = owner;
            _selectedGoods = goods;
            if (!_isInitialized)
            {
                Initcomponent();
                _isInitialized = true;
            }

            for (int i = 0; i < 5; ++i)
            {
                _materialSlot[i].SetState(GUIGoodsTranscend.material_slot.MATERIAL_STATE.EMPTY);
            }

            Refresh();
        }

        void Initcomponent()
        {
            _goStar = util.Find(gameObject, "star");

            _goBtnTranscend = util.Find(gameObject, "btn_transcend");
            _goBtnTranscendSafe = util.Find(gameObject, "btn_transcend_safe");
            for (int i = 0; i < 6; ++i)
            {
                // Children are named star_01 to star_06.
                _starTranscend[i] = util.GetOrAddComponent<Item_star_transcend>(_goStar, "star_0" + (i + 1));
                _starTranscend[i].Initialize();
            }
            PrefabInstance prefab = util.GetComponent<PrefabInstance>(gameObject, "slot/equip/equip_goods");
            prefab.Initialize();
            _itemSmallList = util.GetOrAddComponent<ITEM_goods_small_list>(prefab.Instance);
            _itemSmallList._clickCb = OnButtonSmallList;

            for (int i = 0; i < 5; ++i)
            {
                // Slots are found as select_item/slot_01 to select_item/slot_05.
                _materialSlot[i] = util.GetOrAddComponent<material_slot>(gameObject, "select_item/slot_0" + (i + 1));
                _materialSlot[i].Initialize(_owner);
            }

            _textureTranscendBtn = util.GetComponent<UITexture>(_goBtnTranscend, "price/ico");
            _lblTranscendPrice = util.GetComponent<UILabel>(_goBtnTranscend, "price/label");
            _goBtnTranscend_disable = util.Find(_goBtnTranscend, "disable");

            _textureTranscendSafeBtn = util.GetComponent<UITexture>(_goBtnTranscendSafe, "price/ico");
            _lblTranscendSafePrice = util.GetComponent<UILabel>(_goBtnTranscendSafe, "price/label");
            _goBtnTranscendSafe_disable = util.Find(_goBtnTranscendSafe, "disable");

            _lblProbability = util.GetComponent<UILabel>(gameObject, "success_probability/table/lb_probability ");
            _lblProbability_Bottom = util.GetComponent<UILabel>(gameObject, "success_probability/table_bottom/lb_probability ");

            _goSlotInfo = util.Find(gameObject, "select_item/info");

            _goTooltipOption = util.Find(gameObject, "tooltip_option");

            _uiTable = util.GetComponent<UITable>(gameObject, "success_probability/table");
            _uiBottomTable = util.GetComponent<UITable>(gameObject, "success_probability/table_bottom");

            UIEventListener.Get(_goBtnTranscend).onClick = OnButton_btn_transcend;
            UIEventListener.Get(_goBtnTranscendSafe).onClick = OnButton_btn_safetranscend;

            _goBtnClose = util.Find(gameObject, "slot/equip/btn_close");

            UIEventListener.Get(_goBtnClose).onClick = OnButton_btn_closeTranscend;

            _goBtnOption = util.Find(gameObject, "transcend_option/btn_option");
            UIEventListener.Get(_goBtnOption).onClick = OnButton_btn_option;
        }

        /// <summary>
        /// Rebuilds the whole panel from _selectedGoods and _materialList; called after every
        /// change to either.
        /// </summary>
        public void Refresh()
        {
            if (_selectedGoods == null)
                return;

            // At the top grade the panel hands over to the finish panel and the parent's full
            // state instead of drawing; the state check keeps this from firing unless the
            // processing panel is the current one.
            if (_selectedGoods._transcendGrade == Define.MAX_TRANSCEND_GRADE
                && _owner._transcendState == TRANSCEND_STATE.TRANSCEND)
            {
                _owner.SetState(TRANSCEND_STATE.TRANSCEND_FULL, _selectedGoods);
                _owner._owner.SetState(GUIgoods.GOODS_STATE.TRANCEND_FULL);
                return;
            }

            _itemSmallList.OnInitialized(_selectedGoods);

            // Stars below the grade show as reached, the star at the grade as current and the rest
            // as plain; with grade 2, stars 0 and 1 are reached, star 2 is current and stars 3 to
            // 5 are plain.
            for (int i = 0; i < 6; ++i)
            {
                if (i == _selectedGoods._transcendGrade)
                {
                    _starTranscend[i].SetStar(Item_star_transcend.STAR_STATE.STAR_CURRENT);
                }
                else if (i < _selectedGoods._transcendGrade)
                {
                    _starTranscend[i].SetStar(Item_star_transcend.STAR_STATE.STAR_TRANSCEND);
                }
                else
                    _starTranscend[i].SetStar(Item_star_transcend.STAR_STATE.STAR_6);
            }
            
            // The option tooltip shows only while no materials are picked and the
            // GOODS_TRANSCEND_TOOL_TIP pref is 0, which is also the value returned when it was
            // never set.
            if (0 == PlayerPrefs.GetInt("GOODS_TRANSCEND_TOOL_TIP", 0)
                && _materialList.Count == 0)
            {
                _goTooltipOption.SetActive(true);
            }
            else
                _goTooltipOption.SetActive(false);

            for (int i = 0; i < 5; ++i)
            {
                if (_materialList.Count > i)
                {
                    _materialSlot[i].SetState(GUIGoodsTranscend.material_slot.MATERIAL_STATE.FILL, _materialList[i]);
                }
                else
                    _materialSlot[i].SetState(GUIGoodsTranscend.material_slot.MATERIAL_STATE.EMPTY);
            }

            // The hint and both disable overlays follow whether the material list is empty.
            _goSlotInfo.SetActive(_materialList.Count == 0);

            _goBtnTranscend_disable.SetActive(_materialList.Count==0);
            _goBtnTranscendSafe_disable.SetActive(_materialList.Count==0);

            // Costs and the rate come from the row for the next grade, _transcendGrade + 1; a
            // goods at grade 0 uses row 1.
            _goodsTranscendData = DataManager.instance._goodsTranscendMap[_selectedGoods._transcendGrade + 1];
            // 노말 초절정
            string strTexture = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_goodsTranscendData.normal_enchant_item_type,
                                                                                _goodsTranscendData.normal_enchant_item_info);
            UtilForNGUI.SetTexture2(_textureTranscendBtn, strTexture);

            string strPrice = StringManager.Instance().GetStringThousandMarking(_goodsTranscendData.normal_enchant_item_value);
            _lblTranscendPrice.text = strPrice;

            // 안전 초절정
            string safestrTexture = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_goodsTranscendData.advance_enchant_item_type,
                                                                                _goodsTranscendData.advance_enchant_item_info);
            // The safe button uses the advance_enchant columns of the same row, just as the normal
            // button uses the normal_enchant columns.
            UtilForNGUI.SetTexture2(_textureTranscendSafeBtn, safestrTexture);

            string safestrPrice = StringManager.Instance().GetStringThousandMarking(_goodsTranscendData.advance_enchant_item_value);
            _lblTranscendSafePrice.text = safestrPrice;

            SetSuccessRate();
        }

        /// <summary>
        /// Returns to the empty prompt, moves the parent to its select state and empties the
        /// materials and slots.
        /// </summary>
        void OnButton_btn_closeTranscend(GameObject go)
        {

            _owner.SetState(TRANSCEND_STATE.SELECT);
            _owner._owner.SetState(GUIgoods.GOODS_STATE.TRANCEND_SELECT);

            _materialList.Clear();

            for (int i = 0; i < 5; ++i)
            {
                _materialSlot[i].SetState(GUIGoodsTranscend.material_slot.MATERIAL_STATE.EMPTY);
            }
        }

        void OnButton_btn_option(GameObject go)
        {
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.GOODS_POPUP_TRANSCEND_OPTION,
                arg = _selectedGoods
            });
        }

        /// <summary>
        /// Clicking the selected goods item does the same as the close button.
        /// </summary>
        void OnButtonSmallList(ITEM_goods_small_list item)
        {
            _owner.SetState(TRANSCEND_STATE.SELECT);
            _owner._owner.SetState(GUIgoods.GOODS_STATE.TRANCEND_SELECT);
            _materialList.Clear();

            for (int i = 0; i < 5; ++i)
            {
                _materialSlot[i].SetState(GUIGoodsTranscend.material_slot.MATERIAL_STATE.EMPTY);
            }
        }

        /// <summary>
        /// Shows the materials' total rate divided by the row's request_rate, rounded up and capped
        /// at 90%. With request_rate 1000 and a total of 450, 45000 / 1000 gives 45%; a total of
        /// 950 is over 900 and shows 90%, and exactly 900 also gives 90% through the second branch.
        /// </summary>
        public void SetSuccessRate()
        {
            if ((GetMaterialRate() > (_goodsTranscendData.request_rate * 0.9f)))
            {
                _lblProbability.text = "90%";
                _lblProbability_Bottom.text = "90%";
            }
            else
            {
                _lblProbability.text = (System.Math.Ceiling(((float)(GetMaterialRate() * 100) / (float)_goodsTranscendData.request_rate))) + "%";
                _lblProbability_Bottom.text = (System.Math.Ceiling(((float)(GetMaterialRate() * 100) / (float)_goodsTranscendData.request_rate))) + "%";
            }
            // Both tables are repositioned after the label text changes so their layout follows
            // the new label sizes.
            _uiTable.Reposition();
            _uiBottomTable.Reposition();
        }

        /// <summary>
        /// Adds one material and redraws; when five are already listed, a toast is shown, false is
        /// returned and the list stays unchanged.
        /// </summary>
        public bool AddList(Goods goods)
        {
            if (_materialList.Count >= 5)
            {
                PopupManager.ShowToastID("GOODS_TRANSCEND_SLOT_MAX");
                return false;
            }

            _materialList.Add(goods);

            Refresh();

            return true;
        }

        /// <summary>
        /// Sums each material's rate: a per-item row matched by _id wins over a per-grade row
        /// matched by _grade, and a material in neither map adds nothing. Two materials worth 300
        /// by id and 200 by grade give 500.
        /// </summary>
        long GetMaterialRate()
        {
            long rate = 0;
            for (int i = 0; i < _materialList.Count; ++i)
            {
                if (DataManager.instance._goodsTranscendFixConsumeMap.ContainsKey(_materialList[i]._id))
                {
                    rate += DataManager.instance._goodsTranscendFixConsumeMap[_materialList[i]._id].request_rate;
                }
                else if (DataManager.instance._goodsTranscendConsumeMap.ContainsKey(_materialList[i]._grade))
                {
                    rate += DataManager.instance._goodsTranscendConsumeMap[_materialList[i]._grade].request_rate;
                }
            }

            return rate;
        }

        #region button
        /// <summary>
        /// Checks in order that at least one material is picked and that the wallet covers the
        /// normal cost; only then is the confirm popup shown, and sending waits for OK.
        /// </summary>
        void OnButton_btn_transcend(GameObject goBtn)
        {
            if (_materialList.Count == 0)
            {
                PopupManager.ShowToastID("s_no_material_transcend");
                return;
            }

            if (!util.CheckWallet((Define.ITEM_TYPE)_goodsTranscendData.normal_enchant_item_type, _goodsTranscendData.normal_enchant_item_value))
            {
                return;
            }

            _isSafe = false;
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                message = StringManager.Instance().GetString("s_check_transcend"),
                okAction = SendGoodsTranscend
            });
        }

        /// <summary>
        /// Same flow as the normal button but with the advance_enchant cost, the safe confirm text
        /// and _isSafe set to true.
        /// </summary>
        void OnButton_btn_safetranscend(GameObject goBtn)
        {
            if (_materialList.Count == 0)
            {
                PopupManager.ShowToastID("s_no_material_transcend");
                return;
            }

            if (!util.CheckWallet((Define.ITEM_TYPE)_goodsTranscendData.advance_enchant_item_type, _goodsTranscendData.advance_enchant_item_value))
            {
                return;
            }

            _isSafe = true;
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                message = StringManager.Instance().GetString("s_check_transcend_fix"),
                okAction = SendGoodsTranscend
            });
        }

        void SendGoodsTranscend()
        {
            // The request always carries 20 sequence entries; the picked materials fill the front
            // in list order and the rest stay 0.
            long[] material = new long[20];
            for (int i = 0; i < _materialList.Count; ++i)
            {
                material[i] = _materialList[i]._seq;
            }

            NetworkProcess.Instance().Send_CG_TRANSCEND_GOODS((int)_selectedGoods._seq,_isSafe, material);
        }

        /// <summary>
        /// Reads the updated goods back from the inventory by the seq in the reply, empties the
        /// materials and slots, and shows the result popup with the packet and the owning screen;
        /// this panel is not redrawn here.
        /// </summary>
        public void OnReceive_GC_TRANSCEND_GOODS(P_GC_TRANSCEND_GOODS packet)
        {
            _selectedGoods = GameGlobal.Instance().Inventory.GetGoods(packet.userItemInfo.seq);

            _materialList.Clear();
            for (int i = 0; i < 5; ++i)
            {
                _materialSlot[i].SetState(GUIGoodsTranscend.material_slot.MATERIAL_STATE.EMPTY);
            }

            POPUP_goods_popup_transcend.PopupArg arg = new POPUP_goods_popup_transcend.PopupArg();
            arg._packet = packet;
            arg._owner = _owner;

            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.GOODS_POPUP_TRANSCEND,
                arg = arg
            });

        }
        #endregion

    }

    /// <summary>
    /// Panel for goods at the top grade: shows the goods, its current transcend ability and the
    /// cost to change that ability, and sends the change request after confirmation.
    /// </summary>
    public class GoodsTranscend_Finish : MonoBehaviour
    {
        GUIGoodsTranscend _owner = null;
        Goods _selectedGoods = null;

        ITEM_goods_small_list _itemGoodsSmall = null;

        GameObject _goBtnClose = null;

        UILabel _lblAbilityTitle = null;
        UILabel _lblAbilityDesc = null;

        GameObject _goBtnOption = null;

        GameObject _goBtnChange = null;
        UITexture _textureChangeItemType = null;
        UILabel _lblChangePrice = null;

        bool _isInitialized = false;

        /// <summary>
        /// Same one-time setup as the processing panel; every call redraws from the given goods.
        /// </summary>
        public void Initialize(GUIGoodsTranscend owner, Goods goods)
        {
            _owner = owner;
            _selectedGoods = goods;
            if (!_isInitialized)
            {
                Initcomponent();
                _isInitialized = true;
            }
            Refresh();
        }

        void Initcomponent()
        {
            PrefabInstance prefab = util.GetComponent<PrefabInstance>(gameObject, "slot/equip/equip_goods");
            prefab.Initialize();
            _itemGoodsSmall = util.GetOrAddComponent<ITEM_goods_small_list>(prefab.Instance);

            _goBtnClose = util.Find(gameObject, "slot/equip/btn_close");

            _lblAbilityTitle = util.GetComponent<UILabel>(gameObject, "transcend_option/lb_title");
            _lblAbilityDesc = util.GetComponent<UILabel>(gameObject, "transcend_option/lb_option");

            _goBtnOption = util.Find(gameObject, "transcend_option/btn_option");

            _goBtnChange = util.Find(gameObject, "btn_change_option");
            _textureChangeItemType = util.GetComponent<UITexture>(_goBtnChange, "ico_flour");
            _lblChangePrice = util.GetComponent<UILabel>(_goBtnChange, "lblPrice");

            UIEventListener.Get(_goBtnClose).onClick = OnButton_btn_closeTranscend;
            UIEventListener.Get(_goBtnChange).onClick = OnButton_btn_change;
            UIEventListener.Get(_goBtnOption).onClick = OnButton_btn_option;
        }

        public void Refresh()
        {
            if (_selectedGoods == null)
                return;

            _itemGoodsSmall.OnInitialized(_selectedGoods);
            _itemGoodsSmall._clickCb = OnButtonSmallList;

            // The ability is looked up by the goods' _transcendAbility; its title is a string key
            // resolved through StringManager and its description is built from ability_id.
            GOODS_TRANSCEND_ABILITY goodsAbility = DataManager.instance._goodsTranscendAbilityMap[_selectedGoods._transcendAbility];
            _lblAbilityTitle.text = StringManager.Instance().GetString(goodsAbility.ability_Name);
            _lblAbilityDesc.text = StringManager.Instance().GetGoodsTranscendAbilityDesc(goodsAbility.ability_id);

            
            // The change cost comes from the single _goodsTranscendChange entry, the same for
            // every goods.
            string srtTextureChangePrice = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)DataManager.instance._goodsTranscendChange.item_type,
                                                    DataManager.instance._goodsTranscendChange.item_id);
            UtilForNGUI.SetTexture2(_textureChangeItemType, srtTextureChangePrice);

            _lblChangePrice.text = StringManager.Instance().GetStringThousandMarking(DataManager.instance._goodsTranscendChange.item_value);
        }

        /// <summary>
        /// Close and the item click both return to the empty prompt and the parent's select state.
        /// </summary>
        void OnButton_btn_closeTranscend(GameObject go)
        {
            _owner.SetState(TRANSCEND_STATE.SELECT);
            _owner._owner.SetState(GUIgoods.GOODS_STATE.TRANCEND_SELECT);
        }

        void OnButtonSmallList(ITEM_goods_small_list item)
        {
            _owner.SetState(TRANSCEND_STATE.SELECT);
            _owner._owner.SetState(GUIgoods.GOODS_STATE.TRANCEND_SELECT);
        }

        #region button
        /// <summary>
        /// The wallet is checked before the confirm popup, and ChangeAbility sends only after OK.
        /// </summary>
        void OnButton_btn_change(GameObject goBtn)
        {
            if (!util.CheckWallet((Define.ITEM_TYPE)DataManager.instance._goodsTranscendChange.item_type, DataManager.instance._goodsTranscendChange.item_value))
                return;

            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                message = StringManager.Instance().GetString("s_check_transcend_change"),
                okAction = ChangeAbility
            });
        }

        void OnButton_btn_option(GameObject goBtn)
        {
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.GOODS_POPUP_TRANSCEND_OPTION,
                arg = _selectedGoods
            });
        }

        void ChangeAbility()
        {
            NetworkProcess.Instance().Send_CG_TRANSCEND_ABILITY_CHANGE_GOODS(_selectedGoods._seq);
        }

        /// <summary>
        /// Redraws with the goods read back from the inventory, then shows the result popup with
        /// the change packet and _isOnlyOptionChange set, rather than a transcend packet.
        /// </summary>
        public void OnReceive_GC_TRANSCEND_ABILITY_CHANGE_GOODS(P_GC_TRANSCEND_ABILITY_CHANGE_GOODS packet)
        {
            _selectedGoods = GameGlobal.Instance().Inventory.GetGoods(packet.userItemInfo.seq);

            Refresh();

            POPUP_goods_popup_transcend.PopupArg arg = new POPUP_goods_popup_transcend.PopupArg();
            arg._changePacket = packet;
            arg._owner = _owner;
            arg._isOnlyOptionChange = true;

            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.GOODS_POPUP_TRANSCEND,
                arg = arg
            });
        }
        #endregion
    }
	#endregion
}
