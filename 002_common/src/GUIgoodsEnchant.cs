/*
 * Runs a goods enhancement panel with three views: an empty selection view, an enchant view where
 * material goods are queued and sent to the server, and a smelt view for one chosen goods.
 * GUIGoodsEnchant owns both nested views and switches them through SetState. SetState also tells
 * its GUIgoods owner which goods state to enter, and the nested views call back through _owner and
 * _owner._owner. Create has to be followed by Initialize before Show or SetState, because the
 * child objects are only looked up in InitComponent. The enchant view gathers up to 20 materials,
 * previews the resulting experience on an animated bar and sends the request. When the reply
 * arrives it plays a door animation, reloads the goods from the inventory and may switch to the
 * smelt view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel root that starts in SELECT on every Initialize and Show, and whose Hide empties the
/// enchant view's material queue.
/// </summary>
public class GUIGoodsEnchant : UIRootEx
{
	/// <summary>
	/// Chooses which of the three child views SetState activates.
	/// </summary>
	public enum ENCHANT_STATE
	{
		SELECT,
		ENCHANT,
		SMELT,
	}

	/// <summary>
	/// Stored state; SetState records SELECT here whenever it is called without goods.
	/// </summary>
	ENCHANT_STATE _enchantState;

	/// <summary>
	/// GUIgoods owner set by Initialize; SetState moves it into ENCHANT_SELECT_MATERIAL or SMELT,
	/// and the nested views reach it as _owner._owner.
	/// </summary>
	GUIgoods _owner				= null;

	public GoodsEnchant_Enchant	_enchantStateObj = null;
	public GoodsEnchant_Smelt	_smeltStateObj = null;
	GameObject 					_emptyStateObj	= null;
	GameObject 					_btnGuide		= null;

	/// <summary>
	/// Loads the panel prefab, instantiates it under trParent and adds this component; every field
	/// stays null until Initialize runs InitComponent.
	/// </summary>
	public static GUIGoodsEnchant Create(Transform trParent)
	{
		GameObject goPrefab = ResourceManager.Load("Prefab/GUI/Goods/GOODS_UI_ENCHANT") as GameObject;
		GameObject goParent = ResourceManager.Instantiate(goPrefab, trParent, -1, false);
		return goParent.AddComponent<GUIGoodsEnchant>();
	}

	void InitComponent()
	{
		_enchantStateObj = util.GetOrAddComponent<GoodsEnchant_Enchant>(gameObject, "enchant");
		_smeltStateObj = util.GetOrAddComponent<GoodsEnchant_Smelt>(gameObject, "smelt");
		_emptyStateObj = util.Find(gameObject, "empty");
		_btnGuide		= util.Find(gameObject, "btn_guide");
		// The guide button opens the goods guide popup on its enchant tab.
		UIEventListener.Get(_btnGuide).onClick = OnButton_btn_guide;
	}

	public void Initialize(GUIgoods owner)
	{
		_owner = owner;
		InitComponent();
		_enchantState = ENCHANT_STATE.SELECT;
		SetState(_enchantState);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		_enchantState = ENCHANT_STATE.SELECT;
		SetState(_enchantState);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		// Only the enchant view is cleared, which empties its material queue and stops its
		// string-started experience-bar coroutine; the smelt view keeps no list.
		_enchantStateObj.Clear();
	}

	/// <summary>
	/// Only the stored _enchantState depends on goods, while the view switch below follows the
	/// state argument as passed. For example, SetState(SMELT, g) shows the smelt view for g and
	/// records SMELT.
	/// </summary>
	public void SetState(ENCHANT_STATE state, Goods goods = null)
	{
		if(null == goods)
		{
			_enchantState = ENCHANT_STATE.SELECT;	
		}
		else
		{
			_enchantState = state;
		}

		switch(state)
		{
		case ENCHANT_STATE.SELECT:
			_emptyStateObj.SetActive(true);
			_enchantStateObj.gameObject.SetActive(false);
			_smeltStateObj.gameObject.SetActive(false);
			break;
		case ENCHANT_STATE.ENCHANT:
			_emptyStateObj.SetActive(false);
			_enchantStateObj.gameObject.SetActive(true);
			_smeltStateObj.gameObject.SetActive(false);
			// ENCHANT moves the owner into material selection, then hands the target goods to the
			// enchant view, which rebuilds its labels and bar.
			_owner.SetState(GUIgoods.GOODS_STATE.ENCHANT_SELECT_MATERIAL);
			_enchantStateObj.Initialize(goods, this);
			break;
		case ENCHANT_STATE.SMELT:
			_emptyStateObj.SetActive(false);
			_enchantStateObj.gameObject.SetActive(false);
			_smeltStateObj.gameObject.SetActive(true);
			_smeltStateObj.Initialize(goods, this);
			_owner.SetState(GUIgoods.GOODS_STATE.SMELT);
			break;
			
		default:
			break;
		}
	}

	void OnButton_btn_guide(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.GOODS_POPUP_GUIDE, arg = POPUP_goods_popup_guide.TAB.ENCHANT});
	}

	/// <summary>
	/// Enchant view: shows the target goods, queues materials, previews the experience gain, sends
	/// CG_ENCHANT_GOODS and plays the result sequence when the reply arrives.
	/// </summary>
	public class GoodsEnchant_Enchant : MonoBehaviour
	{
		GUIGoodsEnchant _owner					= null;
		KeyValueData _kv						= null;
		ITEM_goods_small_list _itemSmallList	= null;
		/// <summary>
		/// Queued materials, capped at 20 by AddList, removed by DeleteList, emptied by Clear and
		/// the final sequence, and sent in order by SendEnchant.
		/// </summary>
		List<Goods>_lstMaterialList				= new List<Goods>();

		UILabel _lblName						= null;
		UILabel _lblDesc						= null;
		UILabel _lblActiveCount					= null;
		UILabel _lblMaxInfo						= null;
		GameObject _goEnchantAction				= null;
		Goods _selectGoods						= null;

		UIGridReuse _gridReuse					= null;

		GameObject _goLabelEmpty				= null;

		UILabel _lblEnchantPrice				= null;
		GameObject _goBtnEnchant				= null;

		UILabel _lblLevel						= null;
		GameObject _goCurExpForeground			= null;
		GameObject _goNextExpForeground			= null;
		UILabel _lblPrgPercent					= null;
		UISlider _prgCurExp						= null;
		UISlider _prgNextExp					= null;
		/// <summary>
		/// Spring animating the experience value; CoExpValue sets its target and reads its current
		/// value every frame to draw the bars.
		/// </summary>
		SpringVal _springVal					= null;

		UILabel _lblMaterialCount				= null;

		/// <summary>
		/// InitComponent must run only once, because Initialize runs every time the ENCHANT state
		/// is entered.
		/// </summary>
		bool _isInitialized						= false;

		/// <summary>
		/// True only during CoEnchantDirection's second CoExpValue pass; it makes the bar draw on
		/// the current slider and use the faster "_final" spring settings.
		/// </summary>
		bool _isEnchantDirectionProgressState	= false;
		/// <summary>
		/// True while CoEnchantDirectionFinal runs, so the skip button cannot restart it.
		/// </summary>
		bool _isEnchantDirectionFinalState		= false;
		GameObject _goSkipEnchantDirection		= null;
		GameObject _goEnchantFinishEffect		= null;
		GameObject _goEnchantEffect				= null;
		/// <summary>
		/// Result messages indexed by the server's enchantType, so it must be 0, 1 or 2.
		/// </summary>
		GameObject[] _goEffectEhchantResult		= new GameObject[3];

		GameObject _goBtnClose					= null;
		GameObject _goDiscountIcon				= null;
		UILabel _lblOriginalPrice				= null;
		UILabel _lblDiscountPercent				= null;
		UITable _tableSmelt						= null;

		/// <summary>
		/// Sum of the queued materials' prices before any buff discount; Refresh rebuilds it and
		/// _enchantExp from scratch.
		/// </summary>
		long _priceValue						= 0;
		long _enchantExp						= 0;
		/// <summary>
		/// Nonzero only between the tutorial reply overload and the final sequence, where it picks
		/// which inventory goods to reload.
		/// </summary>
		long _tutorialGoodsSeq					= 0;

		int _enchantType						= 0;

		/// <summary>
		/// Runs on every entry into ENCHANT: the grid is re-bound each time, while the material
		/// list is left as it is, since only Clear and the final sequence empty it.
		/// </summary>
		public void Initialize(Goods goods, GUIGoodsEnchant owner)
		{
			if(!_isInitialized)
			{
				InitComponent();
				_isInitialized = true;
			}
			_owner = owner;

			_selectGoods = goods;

			// resource load
			_gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Goods/ITEM_GOODS_SMALL") as GameObject;
			_gridReuse.Initialize(OnItemActive, false);
			_gridReuse.ResetPosition();

			SetInfo();

			for(int i=0; i < _goEffectEhchantResult.Length; i++)
			{
				// All three result messages start hidden; the final sequence shows one.
				_goEffectEhchantResult[i].gameObject.SetActive(false);
			}
		}

		void InitComponent()
		{
			_kv = util.GetComponent<KeyValueData>(this.gameObject);
			// The slot's prefab instance is initialized before its Instance is read for the
			// small-item component.
			PrefabInstance instance = util.GetComponent<PrefabInstance>(this.gameObject, "slot/equip/equip_goods", false);
			instance.Initialize();
			_itemSmallList          = util.GetOrAddComponent<ITEM_goods_small_list>(instance.Instance);
			_lblName                = util.GetComponent<UILabel>(this.gameObject, "info/lb_title", false);
			_lblDesc                = util.GetComponent<UILabel>(this.gameObject, "info/lb_desc", false);
			_lblActiveCount         = util.GetComponent<UILabel>(this.gameObject, "info/lb_times", false);
			_lblMaxInfo				= util.GetComponent<UILabel>(this.gameObject, "info/max_info", false);
			_goEnchantAction		= util.Find(this.gameObject, "select_item/enchant_action", false);
			
			_goLabelEmpty			= util.Find(this.gameObject, "select_item/lb_empty");
			_gridReuse				= util.GetOrAddComponent<UIGridReuse>(this.gameObject, "select_item/ScrollView/grid");
			
			_lblEnchantPrice		= util.GetComponent<UILabel>(this.gameObject, "btn_enchant/lblPrice");
			_goBtnEnchant			= util.Find(this.gameObject, "btn_enchant");
			
			_lblLevel				= util.GetComponent<UILabel>(this.gameObject, "gauge/lb_next_level", false);
			_goCurExpForeground		= util.Find(this.gameObject, "gauge/Progress/ProgressBarCur/Foreground");
			_goNextExpForeground	= util.Find(this.gameObject, "gauge/Progress/ProgressBarNext/Foreground");
			_lblPrgPercent			= util.GetComponent<UILabel>(this.gameObject, "gauge/Progress/ProgressBarCur/Label");
			_prgCurExp				= util.GetComponent<UISlider>(this.gameObject, "gauge/Progress/ProgressBarCur");
			_prgNextExp				= util.GetComponent<UISlider>(this.gameObject, "gauge/Progress/ProgressBarNext");
			_springVal				= util.GetOrAddComponent<SpringVal>(_prgCurExp.gameObject);
			_springVal._ImmediatelyMoveIfTargetValLessThanCurVal = false;
			_springVal._MinDiff = 0.05f;

			_goEffectEhchantResult[0]= util.Find(this.gameObject, "EnchantMessage/img_txt_good", false);
			_goEffectEhchantResult[1]= util.Find(this.gameObject, "EnchantMessage/img_txt_great", false);
			_goEffectEhchantResult[2]= util.Find(this.gameObject, "EnchantMessage/img_txt_excellent", false);
			_lblMaterialCount		= util.GetComponent<UILabel>(this.gameObject, "select_item/title/lb_count", false);
			_goSkipEnchantDirection	= util.Find(this.gameObject, "SkipEnchantDirection", false);
			_goEnchantFinishEffect	= util.Find(this.gameObject, "select_item/eff_enchant_finish", false);
			_goEnchantEffect		= util.Find(this.gameObject, "select_item/eff_enchant", false);

			// The skip button inside SkipEnchantDirection jumps straight to the final sequence.
			UIEventListener.Get(util.Find(_goSkipEnchantDirection, "btn", false)).onClick				= OnButton_btn_skip_enchant;
			UIEventListener.Get(_goBtnEnchant).onClick		= OnButton_btn_enchant;

			_goBtnClose		= util.Find(this.gameObject, "slot/equip/btn_close", false);
			UIEventListener.Get(_goBtnClose).onClick = OnButton_btn_close;
			_tableSmelt = util.GetComponent<UITable>(this.gameObject, "info", false);
			_goDiscountIcon = util.Find(this.gameObject, "btn_enchant/sale", false);
			_lblOriginalPrice = util.GetComponent<UILabel>(this.gameObject, "btn_enchant/sale/price/original_price", false);
			_lblDiscountPercent = util.GetComponent<UILabel>(this.gameObject, "btn_enchant/sale/discount/sale", false);
		}

		/// <summary>
		/// Resets the action and finish effects, fills the slot and labels, then refreshes totals.
		/// Refresh starts a non-reset bar pass, but RefreshExpBar(true) right after stops it by
		/// name, so the reset pass is the one that runs.
		/// </summary>
		void SetInfo()
		{
			// 초기
			_goEnchantAction.SetActive(false);
			_goEnchantFinishEffect.SetActive(false);

			_itemSmallList.OnInitialized(_selectGoods);
			_itemSmallList._clickCb = OnButtonSmallItem;

			if(null != _selectGoods)
			{
				_lblName.text			= _selectGoods._name;
				_lblDesc.text			= _selectGoods._desc;
				_lblActiveCount.text	= StringManager.Instance().GetGoodsActiveCount(_selectGoods._activeCount);
				_lblMaxInfo.text		= StringManager.Instance().GetGoodsMaxInfo(_selectGoods._id, _selectGoods._level, _selectGoods._transcendGrade, false);
			}
			_tableSmelt.Reposition();
			Refresh();

			RefreshExpBar(true);
		}

		/// <summary>
		/// UIGridReuse callback: binds the material at index to a reused cell, and clicking that
		/// cell removes the material.
		/// </summary>
		void OnItemActive(int index, GameObject go)
		{
			ITEM_goods_small_list item = util.GetOrAddComponent<ITEM_goods_small_list>(go);
			Goods goods = _lstMaterialList[index];
			item.OnInitialized(goods);
			item._clickCb = DeleteList;
		}

		/// <summary>
		/// Recomputes the price and experience totals from the whole list rather than adjusting
		/// them per add or remove.
		/// </summary>
		void Refresh()
		{
			_goLabelEmpty.SetActive(_lstMaterialList.Count == 0);
			_gridReuse.Refresh(_lstMaterialList.Count);
			// Scrolls to the last grid line, where AddList's appended material lands.
			_gridReuse.MoveToLine(_gridReuse._MaxLineIndex, UIGridReuse.LINE_PIVOT.BOTTOM);

			_priceValue = 0;
			_enchantExp = 0;

			for(int i=0; i < _lstMaterialList.Count; i++)
			{
				_priceValue += _lstMaterialList[i]._enchantPrice;
				_enchantExp += _lstMaterialList[i]._enchantExp;
			}

			int buffValue = GameGlobal.Instance().GetSystemBuffValue(Define.SYS_BUFF_EVENT.SYS_BUFF_GOODS_ENCHANT);
			// Applies the system buff as a percentage discount, truncated by the cast: a buff of
			// 20 on a raw 10,000 gives 10,000 × 80 × 0.01 = 8,000.
			long price = 0 < buffValue ? (long)((double)_priceValue * (100 - buffValue) * 0.01) : _priceValue;

            // ActiveSaleIcon returns its argument, so the original-price and percent labels are
            // only written while a discount applies.
            if(ActiveSaleIcon(0 < buffValue))
            {
				_lblDiscountPercent.text = string.Format("{0}%", buffValue);
				_lblOriginalPrice.text = _priceValue.ToString("N0", ResourceManager.GetCultureInfo());
            }
			_lblEnchantPrice.text = StringManager.Instance().GetStringThousandMarking(price);
			// The count is shown against the same fixed cap of 20 used by AddList and SendEnchant.
			_lblMaterialCount.text = string.Format("{0} / {1}", _lstMaterialList.Count, 20);
			RefreshExpBar(false);
		}

		/// <summary>
		/// Returns false and shows a toast when the queue is full or the target's experience plus
		/// the queued experience already reaches MaxExp. The check runs before adding, so the last
		/// accepted material may push the total past the maximum: at 900 of 1000, a 500-experience
		/// material is accepted and the next one is refused.
		/// </summary>
		public bool AddList(Goods goods)
		{
			if(_lstMaterialList.Count >= 20)
			{
				PopupManager.ShowToastID("GOODS_ENCHANT_SLOT_MAX");
				return false;
			}

			long enchantExp = _selectGoods._exp + _enchantExp;
			if(enchantExp >= Goods.MaxExp(_selectGoods._id))
			{
				PopupManager.ShowToastID("GOODS_ENCHANT_SLOT_EXP_MAX");
				return false;
			}

			_lstMaterialList.Add(goods);
			Refresh();
			return true;
		}

		/// <summary>
		/// List.Remove drops the first matching entry, and the goods is handed back to GUIgoods
		/// through AddGoods_RemovedGoods before the totals are rebuilt.
		/// </summary>
		void DeleteList(ITEM_goods_small_list item)
		{
			_lstMaterialList.Remove(item._goods);
			_owner._owner.AddGoods_RemovedGoods(item._goods);
			Refresh();
		}

		/// <summary>
		/// Stopping by name only affects CoExpValue runs that were started by name, which is how
		/// this method starts them; the runs CoEnchantDirection starts by reference are untouched.
		/// </summary>
		void RefreshExpBar(bool isReset)
		{
			StopCoroutine("CoExpValue");
			StartCoroutine("CoExpValue", isReset);
		}

		/// <summary>
		/// Shows or hides the sale icon and original price together and passes the flag through for
		/// the caller's if.
		/// </summary>
		bool ActiveSaleIcon(bool value)
		{
			_goDiscountIcon.SetActive(value);
			_lblOriginalPrice.gameObject.SetActive(value);

			return value;
		}

		/// <summary>
		/// Clicking the target slot returns both this panel and GUIgoods to selection and empties
		/// the queue without handing the materials back.
		/// </summary>
		void OnButtonSmallItem(ITEM_goods_small_list item)
		{
			_owner.SetState(ENCHANT_STATE.SELECT);
			_owner._owner.SetState(GUIgoods.GOODS_STATE.ENCHANT_SELECT);
			Clear();
		}

		void OnButton_btn_close(GameObject go)
		{
			_owner.SetState(ENCHANT_STATE.SELECT);
			_owner._owner.SetState(GUIgoods.GOODS_STATE.ENCHANT_SELECT);
			Clear();
		}

		/// <summary>
		/// Previews the level reached. With 500 current and 300 queued experience, nextExpMin is
		/// 800, capped at the top of the level 800 falls in. The upper bound adds the excellent
		/// rate, so a rate value of 50 gives 500 + 300 + 150 = 950. The label shows "min~max" when
		/// the two levels differ.
		/// </summary>
		IEnumerator CoExpValue(bool isReset)
		{
			int itemInfoID = _selectGoods._id;
			long curExp = _selectGoods._exp;
			int curLevel = _selectGoods._level;
			int maxLevel = Goods.MaxLevel(itemInfoID);

			// level			
			_lblLevel.text = curLevel.ToString();

			// 상한 경험치 설정
			long nextExpMin = curExp + _enchantExp;
			int nextLevelMin = Goods.ExpToLevel(itemInfoID, nextExpMin);
			long maxExp = Goods.LevelToExpMax(itemInfoID, nextLevelMin);
			nextExpMin = System.Math.Min(nextExpMin, maxExp);

			// reset
			if(isReset)
			{
				// A reset pass targets the stored experience, so the bar starts where the goods
				// currently is.
				nextExpMin = curExp;
			}

			int excellentValue = DataManager.instance._goodsDataInfo.enchantRate[2].value;
			double excellentRatio = excellentValue * 0.01;
			long nextExpMax = curExp + _enchantExp + (long)(_enchantExp * excellentRatio);
			int nextLevelMax = Goods.ExpToLevel(itemInfoID, nextExpMax);
			if(nextLevelMax == nextLevelMin)
			{
				_lblLevel.text = nextLevelMin.ToString();
			}
			else
			{
				_lblLevel.text = string.Format("{0}~{1}", nextLevelMin, nextLevelMax);
			}
			_springVal._TargetVal = nextExpMin;
			if(isReset)
			{
				// Snapping the current value onto the target lets the loop below break on its
				// first iteration without yielding.
				_springVal._CurVal = _springVal._TargetVal;
			}

			// Static fill within the stored level: with a level range of 400 to 600 and 500
			// experience, the bar shows 0.5.
			int curPrgbarLevel = Goods.ExpToLevel(itemInfoID, _selectGoods._exp);
			float curPrgbarMinExp = Goods.LevelToExpMin(itemInfoID, curPrgbarLevel);
			float curPrgbarMaxExp = Goods.LevelToExpMax(itemInfoID, curPrgbarLevel);
			float amount = curPrgbarMaxExp - curPrgbarMinExp;
			float curVal = _selectGoods._exp - curPrgbarMinExp;
			_prgCurExp.value = curVal / amount;

			_goCurExpForeground.SetActive(true);

			// 통과한 경험치를 보여주는 프로그래스바
			if(_isEnchantDirectionProgressState)
			{
				// The spring speed and acceleration come from KeyValueData on this object, with
				// separate "_final" keys for the enchant sequence pass.
				_springVal._MaxDiff = _kv.AsFloat("enchant_slider_max_speed_final");
				_springVal._Strength = _kv.AsFloat("enchant_slider_accel_final");
			}
			else
			{
				_springVal._MaxDiff = _kv.AsFloat("enchant_slider_max_speed");
				_springVal._Strength = _kv.AsFloat("enchant_slider_accel");
			}

			// Each frame the level is recomputed from the spring's current value; the loop ends
			// only when _CurVal equals _TargetVal exactly.
			while(true)
			{
				curPrgbarLevel = Goods.ExpToLevel(itemInfoID, (long)(_springVal._CurVal));
				curPrgbarMinExp = Goods.LevelToExpMin(itemInfoID, curPrgbarLevel);
				curPrgbarMaxExp = Goods.LevelToExpMax(itemInfoID, curPrgbarLevel);

				// During a preview the current-level fill stays visible only while the animated
				// value is still inside the original level.
				_goCurExpForeground.SetActive(_isEnchantDirectionProgressState || curLevel == curPrgbarLevel);
				_goNextExpForeground.SetActive(false == _isEnchantDirectionProgressState);

				amount = curPrgbarMaxExp - curPrgbarMinExp;
				curVal = _springVal._CurVal - curPrgbarMinExp;
				
				if(_isEnchantDirectionProgressState)
				{
					// At or above the maximum level the bar is emptied and the gauge_max text
					// replaces the percentage.
					if(maxLevel <= curPrgbarLevel)
					{
						_prgCurExp.value = 0;
						_lblPrgPercent.text = StringManager.Instance().GetString("gauge_max");
					}
					else
					{
						_prgCurExp.value = curVal / amount;
						_lblPrgPercent.text = string.Format("{0}%", (int)(_prgCurExp.value * 100));
					}

					// 레벨 변경시
					if(curPrgbarLevel != _selectGoods._level)
					{
						// When the animated level moves past the stored level, the goods data is
						// written in place with that level's minimum experience, which is why
						// SetInfo in the final sequence has to come after the reload.
						_selectGoods._userItemGoods.exp = Goods.LevelToExpMin(itemInfoID, curPrgbarLevel);
					}

					_lblLevel.text = curPrgbarLevel.ToString();
				}
				else
				{
					if(maxLevel <= curPrgbarLevel)
					{
						_prgNextExp.value = 0;
						_lblPrgPercent.text = StringManager.Instance().GetString("gauge_max");
					}
					else
					{
						_prgNextExp.value = curVal / amount;
						_lblPrgPercent.text = string.Format("{0}%", (int)(_prgNextExp.value * 100));
					}
				}
				
				if(_springVal._CurVal == _springVal._TargetVal)
				{
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Empties the queue and stops the string-started bar pass; it neither refreshes the UI nor
		/// returns materials to GUIgoods.
		/// </summary>
		public void Clear()
		{
			_lstMaterialList.Clear();
			StopCoroutine("CoExpValue");
		}

		// 강화
		void OnButton_btn_enchant(GameObject go)
		{
			// The enchant button does nothing while a tutorial is playing.
			if(GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())		return;

			int buffValue = GameGlobal.Instance().GetSystemBuffValue(Define.SYS_BUFF_EVENT.SYS_BUFF_GOODS_ENCHANT);
			// Repeats Refresh's discount so the wallet is checked against the same price that is
			// displayed.
			long price = 0 < buffValue ? (long)((double)_priceValue * (100 - buffValue) * 0.01) : _priceValue;

			if(false == util.CheckWallet(Goods._enchantPriceType, price))		return;
			if(_lstMaterialList.Count == 0)
			{
				PopupManager.ShowToastID("s_no_material_enchant");
				return;
			}

			// A material with _star of 4 or more makes the request wait for an OK/cancel
			// confirmation.
			bool bGradeEnchant = (_lstMaterialList.FindIndex(x => x._star >= 4) != -1);

			if(true == bGradeEnchant)
			{
				PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.OKCANCEL,
					message = StringManager.Instance().GetString("GOODS_ENCHANT_4STAR_CONFIRM"),
					okAction = () => 
					{
						// The confirmed request is skipped when util.Disconnected reports true for
						// this component.
						if(true == util.Disconnected(this))		return;
						SendEnchant();
					},
				});
			}
			else
			{
				SendEnchant();
			}
		}

		void SendEnchant()
		{
			// The packet always carries 20 slots: with 3 materials, slots 0 to 2 hold their _seq
			// values and the other 17 are 0.
			long[] materialSeq = new long[20];
			for(int i=0; i < materialSeq.Length; i++)
			{
				if(_lstMaterialList.Count > i)
				{
					materialSeq[i] = _lstMaterialList[i]._seq;
				}
				else
				{
					materialSeq[i] = 0;
				}
			}

			NetworkProcess.Instance().Send_CG_ENCHANT_GOODS(_selectGoods._seq, materialSeq);
		}

		/// <summary>
		/// Each reply stores its result type and restarts the sequence from the start, stopping any
		/// direction or final coroutine that is still running.
		/// </summary>
		public void OnReceive_GC_ENCHANT_GOODS(P_GC_ENCHANT_GOODS packet)
		{
			_enchantType = packet.enchantType;

			StopCoroutine("CoEnchantDirectionFinal");
			StopCoroutine("CoEnchantDirection");
			StartCoroutine("CoEnchantDirection");

		}

		/// <summary>
		/// Tutorial path without a packet: it always shows result 0 and remembers the tutorial seq
		/// so the final sequence reloads that goods.
		/// </summary>
		public void OnReceive_GC_ENCHANT_GOODS(long tutorialGoodsSeq)
		{
			_tutorialGoodsSeq = tutorialGoodsSeq;
			_enchantType = 0;

			StopCoroutine("CoEnchantDirectionFinal");
			StopCoroutine("CoEnchantDirection");
			StartCoroutine("CoEnchantDirection");
		}

		// 연출 시작
		IEnumerator CoEnchantDirection()
		{
			// Locks the right-hand goods panel for the whole sequence; only the end of
			// CoEnchantDirectionFinal unlocks it.
			_owner._owner._guiGoodsRight._isLock = true;

			// 강화 아이템은 _selectGoods 이다. _selectGoods는 강화 아이템의 정보를 가지고 있을 수도 있고 가지고 있지 않을 수도 있다.
			// 강화 성공하면 _selectGoods을 강화 아이템으로 세팅
			USER_ITEM_GOODS userItemGoods = new USER_ITEM_GOODS();
			userItemGoods.seq			= -1;
			userItemGoods.iteminfo_ID	= _selectGoods._id;
			userItemGoods.grade			= _selectGoods._grade;
			userItemGoods.exp			= _selectGoods._exp;

			// Back Button Disable
			BackButtonController.instance.Wait = true;

			_isEnchantDirectionFinalState = false;
			_goEnchantFinishEffect.SetActive(false);
			_goSkipEnchantDirection.SetActive(true);
			_goEnchantAction.SetActive(true);
			// Waits while the top door animation of the enchant action plays.
			Animation aniDoorTop = util.Find(_goEnchantAction, "top").GetComponent<Animation>();
			while(aniDoorTop.isPlaying)
			{
				yield return null;
			}
			_prgCurExp.gameObject.SetActive(true);
			// 경험치 미리보기
			_goCurExpForeground.SetActive(true);
			_goNextExpForeground.SetActive(true);
			// Cross-fades over 0.5 s, the current fill fading in and the next fill fading out,
			// then waits until the next fill's tween disables itself.
			TweenAlpha twCur = util.GetOrAddComponent<TweenAlpha>(_goCurExpForeground);
			twCur.duration = 0.5f;
			twCur.style = UITweener.Style.Once;
			twCur.from = 0;
			twCur.to = 1;
			twCur.ResetToBeginning();
			twCur.enabled = true;
			TweenAlpha twNext = util.GetOrAddComponent<TweenAlpha>(_goNextExpForeground);
			twNext.duration = 0.5f;
			twNext.style = UITweener.Style.Once;
			twNext.from = 1;
			twNext.to = 0;
			twNext.ResetToBeginning();
			twNext.enabled = true;
			yield return new WaitForSeconds(0.5f);

			while(twNext.enabled)
			{
				yield return null;
			}

			_goEnchantEffect.SetActive(true);
			// The reset pass finishes within its first iteration, placing the bar on the stored
			// experience before the animated pass starts.
			yield return StartCoroutine(CoExpValue(true));
			SoundManager.instance.PlayEffectLoopSound("FX_Goods_BuildUp");
			_isEnchantDirectionProgressState = true;
			// The animated pass runs from the stored experience to nextExpMin, the level-capped
			// gain without the excellent bonus; the real result is read back from the inventory in
			// the final sequence.
			yield return StartCoroutine(CoExpValue(false));
			SoundManager.instance.StopEffectLoopSound("FX_Goods_BuildUp");
			_isEnchantDirectionProgressState = false;

			twNext.value = 1;
			twCur.value = 1;

			_goNextExpForeground.SetActive(false);

			// The final sequence is started by name so that the reply handlers and the skip button
			// can stop it by name.
			StartCoroutine("CoEnchantDirectionFinal", false);
		}

		// 연출 끝
		IEnumerator CoEnchantDirectionFinal(bool bySkip)
		{
			// bySkip is true only from the skip button; the normal path arrives with false from
			// CoEnchantDirection.
			_isEnchantDirectionProgressState = false;
			_isEnchantDirectionFinalState = true;
			_goSkipEnchantDirection.SetActive(false);

			// UI camera input stays off until the closing door animation ends.
			GameGlobal.Instance().SetActiveUICameraInput(false);
			// SkipEnchantDirection 버튼 클릭시
			if(bySkip)
			{
				// A skipped CoEnchantDirection never reaches its own sound stop or tween reset, so
				// both are done here and the bar is snapped with a reset pass.
				SoundManager.instance.StopEffectLoopSound("FX_Goods_BuildUp");

				_goCurExpForeground.SetActive(true);
				_goNextExpForeground.SetActive(false);

				TweenAlpha tw = util.GetOrAddComponent<TweenAlpha>(_goCurExpForeground);
				tw.enabled = false;
				_prgCurExp.alpha = 1;

				TweenAlpha tw2 = util.GetOrAddComponent<TweenAlpha>(_goNextExpForeground);
				tw2.enabled = false;
				_prgNextExp.alpha = 1;

				StartCoroutine(CoExpValue(true));
			}

			_goEnchantEffect.SetActive(false);

			_lstMaterialList.Clear();
			_gridReuse.ResetPosition(0);

			// Replaces _selectGoods with the inventory copy, chosen by tutorial seq when one is
			// set, then clears that seq.
			Goods enchantedGoods = GameGlobal.Instance().Inventory.GetGoods(_tutorialGoodsSeq != 0 ? _tutorialGoodsSeq : _selectGoods._seq);
			_selectGoods = enchantedGoods;
			_tutorialGoodsSeq = 0;

			RefreshExpBar(true);

			Animation aniDoorTop = util.Find(_goEnchantAction, "top").GetComponent<Animation>();
			Animation aniDoorBottom = util.Find(_goEnchantAction, "bottom").GetComponent<Animation>();
			aniDoorTop.Play("common_height_scale_goods_end");
			aniDoorBottom.Play("common_height_scale_goods_end");
			
			while(aniDoorTop.isPlaying)
			{
				yield return null;
			}
			_goEnchantAction.SetActive(false);
			GameGlobal.Instance().SetActiveUICameraInput(true);
			// A maxed goods that is equipped sends everything back to selection, and an unequipped
			// one switches to the smelt view; in both cases the code below still runs.
			if(enchantedGoods.IsMaxExp())
			{
				if(enchantedGoods.IsEquiped())
				{
					PopupManager.ShowToastID("s_goods_enchant_equip");
					_owner.SetState(ENCHANT_STATE.SELECT);
					_owner._owner.SetState(GUIgoods.GOODS_STATE.ENCHANT_SELECT);
					Clear();						
				}
				else
				{
					PopupManager.ShowToastID("s_goods_enchant_maxLevel");
					_owner.SetState(ENCHANT_STATE.SMELT, enchantedGoods);
				}
			}

			_goEnchantFinishEffect.SetActive(true);
			// Deactivating first makes the message object become active again even when it was
			// already showing.
			_goEffectEhchantResult[_enchantType].SetActive(false);
			_goEffectEhchantResult[_enchantType].SetActive(true);
			
			// 사운드 변경 : 강화 성공
			SoundManager.instance.PlayEffect("FX_Goods_BuildEnd");

			// _selectGoods를 가공하기 때문에 꼭 리셋 이후에 처리
			SetInfo();
			Refresh();

			_isEnchantDirectionFinalState = false;
			// Unlocks the right-hand panel that CoEnchantDirection locked.
			_owner._owner._guiGoodsRight._isLock = false;

		}

		void OnButton_btn_skip_enchant(GameObject go)
		{
			GodLib.MLog.Log("OnButton_btn_skip_enchant");
			
			// Ignored once the final sequence is running, so it cannot be started twice.
			if(_isEnchantDirectionFinalState)		return;

			// CoEnchantDirection was started by name, so this name-based stop reaches it.
			StopCoroutine("CoEnchantDirection");
			StartCoroutine("CoEnchantDirectionFinal", true);
		}
	}


	/// <summary>
	/// Smelt view: shows the chosen goods with one smelt button, or random and fixed buttons, and
	/// each button opens a popup with the goods.
	/// </summary>
	public class GoodsEnchant_Smelt : MonoBehaviour 
	{
		GUIGoodsEnchant _owner					= null;
		Goods _selectGoods						= null;
		ITEM_goods_small_list _itemSmallList	= null;
		
		UILabel _lblName						= null;
		UILabel _lblDesc						= null;
		UILabel _lblActiveCount					= null;
		
		UILabel _lblSmeltInfo					= null;

		
		GameObject _go1BtnSet					= null;
		GameObject _go1BtnSetSmelt				= null;

		GameObject _go2BtnSet					= null;
		GameObject _go2BtnSetRandomSmelt		= null;
		GameObject _go2BtnSetFixSmelt			= null;

		UITable _tableSmelt						= null;

		GameObject _goBtnClose					= null;
		/// <summary>
		/// Makes InitComponent run only once, since Initialize runs on every entry into SMELT.
		/// </summary>
		bool _isInitialize						= false;

		void InitComponent()
		{
			PrefabInstance instance = util.GetComponent<PrefabInstance>(this.gameObject, "slot/equip/equip_goods", false);
			instance.Initialize();
			_itemSmallList          = util.GetOrAddComponent<ITEM_goods_small_list>(instance.Instance);
			_lblName                = util.GetComponent<UILabel>(this.gameObject, "goods_info/lb_title");
			_lblDesc                = util.GetComponent<UILabel>(this.gameObject, "goods_info/lb_desc");
			_lblActiveCount         = util.GetComponent<UILabel>(this.gameObject, "goods_info/lb_times");

			_lblSmeltInfo			= util.GetComponent<UILabel>(this.gameObject, "2btnSet/info/lb_smelt_info");

			_go1BtnSet				= util.Find(this.gameObject, "1btnSet");
			_go1BtnSetSmelt			= util.Find(_go1BtnSet, "btn_smelt");

			// The single smelt button opens the same random-smelt popup as the random button in
			// the two-button set.
			UIEventListener.Get(_go1BtnSetSmelt).onClick = OnButton_btn_random_smelt;

			_go2BtnSet				= util.Find(this.gameObject, "2btnSet");
			_go2BtnSetRandomSmelt	= util.Find(_go2BtnSet, "btn_random_smelt");
			_go2BtnSetFixSmelt		= util.Find(_go2BtnSet, "btn_fix_smelt");

			UIEventListener.Get(_go2BtnSetRandomSmelt).onClick = OnButton_btn_random_smelt;
			UIEventListener.Get(_go2BtnSetFixSmelt).onClick = OnButton_btn_fix_smelt;

			_tableSmelt = util.GetComponent<UITable>(this.gameObject, "goods_info");

			_goBtnClose = util.Find(this.gameObject, "slot/equip/btn_close", false);
			UIEventListener.Get(_goBtnClose).onClick = OnButton_btn_smallList;
		}

		public void Initialize(Goods goods, GUIGoodsEnchant owner)
		{
			if(false == _isInitialize)
			{
				InitComponent();
				_isInitialize = true;
			}

			_owner = owner;
			_selectGoods = goods;
			SetInfo();
		}

		void SetInfo()
		{
			if(null != _selectGoods)
			{
				_itemSmallList.OnInitialized(_selectGoods);
				_itemSmallList._clickCb = OnButtonSmallItem;
				_lblName.text = _selectGoods._name;
				_lblDesc.text = _selectGoods._desc;
				_lblActiveCount.text = StringManager.Instance().GetGoodsActiveCount(_selectGoods._activeCount);
				// Exactly one button set is visible: a fixedSmeltResultID of 0 or less shows the
				// single button, and a positive value, such as 5, shows the random and fixed pair.
				_go2BtnSet.SetActive(0 < _selectGoods.fixedSmeltResultID);
				_go1BtnSet.SetActive(0 >= _selectGoods.fixedSmeltResultID);
				// The fixed-smelt text is formatted with the goods' star count plus one.
				_lblSmeltInfo.text = StringManager.Instance().Format("s_goods_smelt_fixinfo", _selectGoods._star + 1);
				_tableSmelt.Reposition();
			}
		}

		/// <summary>
		/// Returns both this panel and GUIgoods to selection; this view keeps no list that would
		/// need clearing.
		/// </summary>
		void OnButtonSmallItem(ITEM_goods_small_list item)
		{
			_owner.SetState(ENCHANT_STATE.SELECT);
			_owner._owner.SetState(GUIgoods.GOODS_STATE.ENCHANT_SELECT);
		}

		void OnButton_btn_smallList(GameObject go)
		{
			_owner.SetState(ENCHANT_STATE.SELECT);
			_owner._owner.SetState(GUIgoods.GOODS_STATE.ENCHANT_SELECT);
		}
		
		void OnButton_btn_random_smelt(GameObject go)
		{
			PopupManager.ShowPopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.GOODS_SMELT_RANDOM, arg = _selectGoods});
		}

		void OnButton_btn_fix_smelt(GameObject go)
		{
			// Opens the fixed-smelt popup with the selected goods as its argument.
			PopupManager.ShowPopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.GOODS_SMELT_FIX, arg = _selectGoods});
		}
	}
}
