/*
 * Shows a character beside a preview of itself one grade higher and offers evolution by paying
 * from the wallet, by feeding a material character, or both. OnInitialized picks one of three
 * button layouts from two data checks, or shows a toast and closes when neither route exists. Each
 * button opens an OK/cancel confirmation whose OK sends the smelt request over the network. The
 * shared _isLock flag is set once a request goes out, and it then blocks cancel and any second
 * send. InitComponent must run first because every later step reads the references cached in _c.
 */
using UnityEngine;

public class POPUP_character_evolve_confirm : POPUP_Base
{
	Character _character;
	/// <summary>
	/// Display-only copy of the material, always built at grade 3, used for the icon, the name and
	/// the item-info popup.
	/// </summary>
	Character _evolveMaterial_view;
	/// <summary>
	/// First inventory character whose ID matches the material, or null when none is owned; its seq
	/// is what the material request sends.
	/// </summary>
	Character _evolveMaterial;
	/// <summary>
	/// Set by the first send, or by a wallet press during a tutorial; nothing here clears it, so
	/// the popup stays locked until it is closed from outside.
	/// </summary>
	bool _isLock = false;
	Comp _c;

	void InitComponent()
	{
		_c.Initialize(gameObject);

		UIEventListener.Get(util.Find(_c._go1BtnWallet, "btn_ok")).onClick = OnButton_btn_wallet_ok;
		// The wallet button of the one-button layout and the topaz button of the two-button layout
		// share one handler, so both routes pay the same way.
		UIEventListener.Get(util.Find(_c._go2Btn, "btn_topaz")).onClick = OnButton_btn_wallet_ok;

		UIEventListener.Get(util.Find(gameObject, "pivotAni/btn_close")).onClick = OnButton_btn_cancel;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel");
		_cbClickBackBoard = OnButton_btn_cancel;

		// Only the close button is hidden; the back button and the back board are still bound to
		// OnButton_btn_cancel above.
		if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
		{
			util.Find(gameObject, "pivotAni/btn_close").SetActive(false);
		}
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();

		_character = _PopupInfo.arg as Character;
		// Preview of the result has the same character ID, the next grade and zero exp; for
		// example, grade 4 gives a grade-5 preview. The max-grade test is done only in
		// ProcessCanEvolve.
		USER_ITEM_CHARACTER userCharacter = new USER_ITEM_CHARACTER()
		{
			iteminfo_char_ID = _character.iteminfo_char_ID,
			grade = (int)_character.grade + 1,
			exp = 0,
		};
		Character nextGradeCharacter = Character.Create(userCharacter, false);

		_c._leftItem.Show(_character);
		_c._rightItem.Show(nextGradeCharacter);

		bool bEvolvable = false;
		bool bEvolvableWallet = false;
		// A positive material ID for this character and grade means evolving by material is
		// offered.
		if (DataManager.instance.GetCharacterEvolveItem(_character.iteminfo_char_ID, (int)_character.grade) > 0)
		{
			bEvolvable = true;
		}
		// The enchant-info list is indexed directly by the current grade. Wallet evolution needs
		// that entry to have a positive smelt item type and active equal to 1.
		if (DataManager.instance._charEnchantInfoList[(int)_character.grade].smelt_ItemType > 0 && DataManager.instance._charEnchantInfoList[(int)_character.grade].active == 1)
		{
			bEvolvableWallet = true;
		}

		// Layouts: both routes show 2btn, wallet only shows 1btn_wallet, material only shows
		// 1btn_material, and neither shows a toast and closes.
		if (bEvolvable && bEvolvableWallet)
		{
			_c._go1BtnWallet.SetActive(false);
			_c._go1BtnMaterial.SetActive(false);
			_c._go2Btn.SetActive(true);

			// feed material
			USER_ITEM_CHARACTER feedItem = new USER_ITEM_CHARACTER();
			feedItem.iteminfo_char_ID = DataManager.instance.GetCharacterEvolveItem(_character.iteminfo_char_ID, (int)_character.grade);
			// The material preview uses grade 3 no matter what grade the evolving character has.
			feedItem.grade = 3;
			feedItem.exp = 0;
			_evolveMaterial_view = Character.Create(feedItem, false);
			// info
			_c._charEvolveFeed_2Btn.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, _evolveMaterial_view, -1);
			_c._charEvolveFeed_2Btn._ShowEffect = false;
			_c._charEvolveFeed_2Btn.SetState(ITEM_character_small_list.State.NORMAL);
			// Tapping the material icon opens the item-get info for the grade-3 preview, not for
			// the owned copy.
			_c._charEvolveFeed_2Btn.SetClickCb(CheckMaterialCharacter);
			// name
			_c._lblEvolveFeed_2Btn.text = StringManager.Instance().GetItemTypeString(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, _evolveMaterial_view.iteminfo_char_ID);
			// price
			_c._lblPrice_2Btn.text = _character._evolvePrice.ToString("N0", ResourceManager.GetCultureInfo());
			string iconName = StringManager.Instance().GetTextureNameFromItemType(_character._evolvePriceType);
			UtilForNGUI.SetTexture2(_c._texPriceIco_2Btn, iconName);
			// check material
			foreach (var pair in GameGlobal.Instance().Inventory._characterList)
			{
				if (pair.Value.iteminfo_char_ID == _evolveMaterial_view.iteminfo_char_ID)
				{
					_evolveMaterial = pair.Value;
					break;
				}
			}

			// process button
			if (_evolveMaterial != null)
			{
				_c._goMaterialDisable_2Btn.SetActive(false);
				UIEventListener.Get(util.Find(_c._go2Btn, "char/btn_char")).onClick = OnButton_btn_material_evolve;
			}
			else
			{
				_c._goMaterialDisable_2Btn.SetActive(true);
				UIEventListener.Get(util.Find(_c._go2Btn, "char/btn_char")).onClick = null;
			}
		}
		else if (bEvolvableWallet)
		{
			_c._go1BtnWallet.SetActive(true);
			_c._go1BtnMaterial.SetActive(false);
			_c._go2Btn.SetActive(false);

			// price
			_c._lblPrice_1Btn.text = _character._evolvePrice.ToString("N0", ResourceManager.GetCultureInfo());
			string iconName = StringManager.Instance().GetTextureNameFromItemType(_character._evolvePriceType);
			UtilForNGUI.SetTexture2(_c._texPriceIco_1Btn, iconName);
		}
		else if (bEvolvable)
		{
			_c._go1BtnWallet.SetActive(false);
			_c._go1BtnMaterial.SetActive(true);
			_c._go2Btn.SetActive(false);

			// feed material
			USER_ITEM_CHARACTER feedItem = new USER_ITEM_CHARACTER();
			feedItem.iteminfo_char_ID = DataManager.instance.GetCharacterEvolveItem(_character.iteminfo_char_ID, (int)_character.grade);
			feedItem.grade = 3;
			feedItem.exp = 0;
			_evolveMaterial_view = Character.Create(feedItem, false);
			// info
			_c._charEvolveFeed_1Btn.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, _evolveMaterial_view, -1);
			_c._charEvolveFeed_1Btn._ShowEffect = false;
			_c._charEvolveFeed_1Btn.SetState(ITEM_character_small_list.State.NORMAL);
			_c._charEvolveFeed_1Btn.SetClickCb(CheckMaterialCharacter);
			// name
			_c._lblEvolveFeed_1Btn.text = StringManager.Instance().GetItemTypeString(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, _evolveMaterial_view.iteminfo_char_ID);
			// check material
			foreach (var pair in GameGlobal.Instance().Inventory._characterList)
			{
				if (pair.Value.iteminfo_char_ID == _evolveMaterial_view.iteminfo_char_ID)
				{
					_evolveMaterial = pair.Value;
					break;
				}
			}

			// process button
			if (_evolveMaterial != null)
			{
				_c._goMaterialDisable_1Btn.SetActive(false);
				UIEventListener.Get(util.Find(_c._go1BtnMaterial, "char/btn_char")).onClick = OnButton_btn_material_evolve;
			}
			else
			{
				_c._goMaterialDisable_1Btn.SetActive(true);
				UIEventListener.Get(util.Find(_c._go1BtnMaterial, "char/btn_char")).onClick = null;
			}
		}
		else if (!bEvolvable && !bEvolvableWallet)
		{
			PopupManager.ShowToastID("s_character_evolve_error");
			Close();
		}

		// The start effect stays hidden until ShowDirection. Idle is switched off before it is
		// switched on, so an idle object that was already active is re-enabled rather than left as
		// it was.
		_c._goEffectStart.SetActive(false);
		_c._goEffectIdle.SetActive(false);
		_c._goEffectIdle.SetActive(true);
	}

	/// <summary>
	/// Called from outside this class: swaps the idle effect for the start effect.
	/// </summary>
	public void ShowDirection()
	{
		_c._goEffectIdle.SetActive(false);
		_c._goEffectStart.SetActive(true);
	}

	public void Close()
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	//////////////////////////////////////////////////////////////////////////
	// button
	void OnButton_btn_cancel(GameObject go)
	{
		// After a request has been sent, back and close presses are ignored.
		if (_isLock)
			return;

		Close();
	}

	void CheckMaterialCharacter(ITEM_character_small_list item)
	{
		if (_evolveMaterial_view != null)
		{
			util.ShowPopupItemGetInfo(
				(int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER,
				_evolveMaterial_view.iteminfo_char_ID,
				(int)_evolveMaterial_view.grade,
				1);
		}
	}

	/// <summary>
	/// Used only by the wallet route. The checks run in order: smelt flag 0 gives a toast, a grade
	/// at or above MaxGrade gives a toast, and a failed wallet check returns false with no toast
	/// from this method.
	/// </summary>
	bool ProcessCanEvolve()
	{
		if (_character.charaterInfo.smelt_flag == 0)
		{
			PopupManager.ShowToastID("CHARACTER_EVOLVE_FLAG_ERROR");
			return false;
		}

		if (_character.grade >= Character.MaxGrade())
		{
			PopupManager.ShowToastID("GOODS_SMELT_ERROR2");
			return false;
		}

		if (!util.CheckWallet(_character._evolvePriceType, _character._evolvePrice))
		{
			return false;
		}

		return true;
	}

	void OnButton_btn_wallet_ok(GameObject go)
	{
		// During a tutorial a wallet press only sets the lock, with no checks, no confirmation and
		// no request sent from here, and any later press is ignored.
		if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
		{
			if (_isLock)
				return;

			_isLock = true;
		}
		else
		{

			if (ProcessCanEvolve() == false)
				return;

			// The formatted price goes into the confirmation text, and OK calls
			// Send_SmeltCharacter.
			string priceCount = StringManager.Instance().GetItemCountString(_character._evolvePriceType, _character._evolvePrice);
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				message = string.Format(StringManager.Instance().GetString("s_check_char_evolve"), priceCount),
				okAction = Send_SmeltCharacter
			});
		}
	}

	void Send_SmeltCharacter()
	{
		// Guards against a second OK, for example when a confirmation is opened twice before
		// either is answered.
		if (_isLock)
			return;

		_isLock = true;

		// send
		NetworkProcess.Instance().Send_CG_SMELT_CHARACTER(_character.seq);
	}

	/// <summary>
	/// The material route skips ProcessCanEvolve and asks for confirmation only.
	/// </summary>
	void OnButton_btn_material_evolve(GameObject go)
	{
		if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
			return;

		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = StringManager.Instance().GetString("s_check_char_evolve_material"),
			okAction = Send_SmeltCharacterMaterial
		});
	}

	void Send_SmeltCharacterMaterial()
	{
		if (_isLock)
			return;

		_isLock = true;

		// send
		NetworkProcess.Instance().Send_CG_SMELT_CHARACTER_MATERIAL(_character.seq, _evolveMaterial.seq);
	}

	//////////////////////////////////////////////////////////////////////////
	public class POPUP_character_evolve_confirm_item : MonoBehaviour
	{
		ITEM_character_small_list _smallList;
		ITEM_Star _starInfo;
		bool _initialized;

		void InitComponent()
		{
			PrefabInstance charInstance = util.GetComponent<PrefabInstance>(gameObject, "char_pivot");
			charInstance.Initialize();
			_smallList = util.GetOrAddComponent<ITEM_character_small_list>(charInstance.Instance);
			_smallList.enabled = false;
			// Set up with no character and left disabled; Show fills it with a character
			// afterwards.
			_smallList.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, -1);

			PrefabInstance starInstance = util.GetComponent<PrefabInstance>(gameObject, "PI_STAR");
			starInstance.Initialize();
			_starInfo = util.GetOrAddComponent<ITEM_Star>(starInstance.Instance);
		}

		public void Show(Character character)
		{
			if (_initialized == false)
			{
				_initialized = true;
				InitComponent();
			}

			_starInfo.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (int)character.grade, character._hasSkill, character._isPlus);
			_smallList.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, character, -1);
		}
	}

	/// <summary>
	/// Cached scene references. Initialize is called through the field _c, so the struct's
	/// assignments land in that field.
	/// </summary>
	struct Comp
	{
		public POPUP_character_evolve_confirm_item _leftItem;
		public POPUP_character_evolve_confirm_item _rightItem;

		public GameObject _go1BtnWallet;
		public GameObject _go1BtnMaterial;
		public GameObject _go2Btn;

		public GameObject _goEffectIdle;
		public GameObject _goEffectStart;

		// 1btn
		public UILabel _lblPrice_1Btn;
		public UITexture _texPriceIco_1Btn;

		public ITEM_character_small_list _charEvolveFeed_1Btn;
		public UILabel _lblEvolveFeed_1Btn;

		public GameObject _goMaterialDisable_1Btn;

		// 2btn
		public UILabel _lblPrice_2Btn;
		public UITexture _texPriceIco_2Btn;

		public ITEM_character_small_list _charEvolveFeed_2Btn;
		public UILabel _lblEvolveFeed_2Btn;

		public GameObject _goMaterialDisable_2Btn;


		public void Initialize(GameObject go)
		{
			_leftItem = util.GetOrAddComponent<POPUP_character_evolve_confirm_item>(util.Find(go, "pivotAni/change/user_info_left"));
			_rightItem = util.GetOrAddComponent<POPUP_character_evolve_confirm_item>(util.Find(go, "pivotAni/change/user_info_right"));

			_go1BtnWallet = util.Find(go, "pivotAni/1btn_wallet");
			_go1BtnMaterial = util.Find(go, "pivotAni/1btn_material");
			_go2Btn = util.Find(go, "pivotAni/2btn");

			_goEffectIdle = util.Find(go, "pivotAni/eff_evol_idle");
			_goEffectStart = util.Find(go, "pivotAni/eff_evol_start");

			_lblPrice_1Btn = util.GetComponent<UILabel>(_go1BtnWallet, "btn_ok/price/lb_num");
			_texPriceIco_1Btn = util.GetComponent<UITexture>(_go1BtnWallet, "btn_ok/price/ico");

			// Each PrefabInstance is initialized before its Instance is read, so the small-list
			// component is attached to the created object.
			PrefabInstance charInstance1 = util.GetComponent<PrefabInstance>(_go1BtnMaterial, "char/char_pivot");
			charInstance1.Initialize();
			_charEvolveFeed_1Btn = util.GetOrAddComponent<ITEM_character_small_list>(charInstance1.Instance);

			_lblEvolveFeed_1Btn = util.GetComponent<UILabel>(_go1BtnMaterial, "char/btn_char/lb_name");
			_goMaterialDisable_1Btn = util.Find(_go1BtnMaterial, "char/disble");

			_lblPrice_2Btn = util.GetComponent<UILabel>(_go2Btn, "btn_topaz/price/lb_num");
			_texPriceIco_2Btn = util.GetComponent<UITexture>(_go2Btn, "btn_topaz/price/ico");

			PrefabInstance charInstance2 = util.GetComponent<PrefabInstance>(_go2Btn, "char/char_pivot");
			charInstance2.Initialize();
			_charEvolveFeed_2Btn = util.GetOrAddComponent<ITEM_character_small_list>(charInstance2.Instance);

			_lblEvolveFeed_2Btn = util.GetComponent<UILabel>(_go2Btn, "char/btn_char/lb_name");
			_goMaterialDisable_2Btn = util.Find(_go2Btn, "char/disble");
		}
	}
}
