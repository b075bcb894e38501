/*
 * Runs the character screen: one state field picks between equip, lock, enchant, title and sell
 * modes, and clicks, drops and server replies are sent on to the list, equip, sell and title
 * panels that are attached on the first bind. GUIBind must run before GUIInitialize, because the
 * count label, tabs and panels used by SetState and RefreshCharacterCount are looked up in
 * InitComponent. Each SetState call resets every tab, message and enchant effect, shows the panels
 * for the new state, then reloads the list with that state's exclusions. The gacha popup is
 * created on first use and hides the screen's three anchors while it is open.
 */
using UnityEngine;
using System.Collections.Generic;
using GodLib;

public class GUIcharacter : UIRootEx
{
	/// <summary>
	/// GetStateFamily treats the range EQUIP..EQUIP_LOCK as one family, so these two members must
	/// stay next to each other in this order.
	/// </summary>
	public enum State
	{
		NONE,
		EQUIP,
		EQUIP_LOCK,
		ENCHANT_SELECT_TARGET,
		ENCHANT_SELECT_FEED,
		ENCHANT_SELECT_FEED_CONFIRM,
		TITLE,
		SELL,
		MIX,	// GUICharacterMix takes list clicks only in this state
	}
	/// <summary>
	/// Starting at NONE means the first SetState to any real mode always runs; GUIInitialize sets
	/// it back to NONE so that SetState(EQUIP) is not skipped on re-entry.
	/// </summary>
	private State _state = State.NONE;

	public GUICharacterList _GuiCharacterList;
	public GUICharacterEquip _guiCharacterEquip;
	private GUICharacterSell _guiCharacterSell;
	private GUICharacterTitle _guiCharacterTitle;

	GameObject _goRight;
	GameObject _goLeft;
	private GameObject _goTitle;
	private GameObject _goEnchantTargetSelectMessage;
	public GameObject _goEnchantFeedSelectMessage;
	GameObject _goLockMessage;
	UILabel _lblCharacterCount;
	private SpriteRenderer _spriteRendererBG;
	public KeyValueData _kv;
	private GameObject _goAnchor;
	private GameObject _goAnchorTopLeft;
	private GameObject _goAnchorTopRight;

	BtnTab _btnTabEquip = new BtnTab();
	BtnTab _btnTabEnchant = new BtnTab();
	BtnTab _btnTabTitle = new BtnTab();
	BtnTab _btnTabSell = new BtnTab();

	public POPUP_character_ui_gacha _popupGacha;

	bool _initialized = false;
	/// <summary>
	/// Indexed by the enchant type cast to int, so the enchant enum values must fall within 0..2;
	/// each effect is created on first use and reused afterwards.
	/// </summary>
	private GameObject[] _goEffectEhchantResult = new GameObject[3];
	/// <summary>
	/// When set, the next title-gain check skips its popup once and clears the flag, but the title
	/// tab is still marked new.
	/// </summary>
	public  bool _isUnlockHidden = false;

	/// <summary>
	/// Looks up children by fixed paths under this object and adds the sub-panel components;
	/// GUIBind runs it only once, because a second run would add duplicate components.
	/// </summary>
	void InitComponent()
	{
		_kv = util.GetComponent<KeyValueData>(gameObject);
		_lblCharacterCount = util.GetComponent<UILabel>(gameObject, "AnchorTopLeft/char_count/ico_gold/lblCount", false);
		_btnTabEquip.Init(util.Find(gameObject, "Anchor/tab/btn_tab_equip", false));
		_btnTabEnchant.Init(util.Find(gameObject, "Anchor/tab/btn_tab_enchant", false));
		_btnTabTitle.Init(util.Find(gameObject, "Anchor/tab/btn_tab_title", false));
		_btnTabSell.Init(util.Find(gameObject, "Anchor/tab/btn_tab_sell", false));
		_goLeft = util.Find(gameObject, "Anchor/Left", false);
		_goRight = util.Find(gameObject, "Anchor/Right", false);
		_goTitle = util.Find(gameObject, "Anchor/title", false);
		_goEnchantTargetSelectMessage = util.Find(gameObject, "Anchor/EnchantMessage/TargetSelectMessage", false);
		_goEnchantFeedSelectMessage = util.Find(gameObject, "Anchor/EnchantMessage/FeedSelectMessage", false);
		_goLockMessage = util.Find(gameObject, "Anchor/LockMessage", false);

		// The list component is placed on the right side, the same object as _goRight; the equip
		// and sell panels go on separate children of the left side.
		GameObject goRight = util.Find(gameObject, "Anchor/Right", false);
		_GuiCharacterList = goRight.AddComponent<GUICharacterList>();

		GameObject goLeft = util.Find(gameObject, "Anchor/Left/Default_character", false);
		_guiCharacterEquip = goLeft.AddComponent<GUICharacterEquip>();

		goLeft = util.Find(gameObject, "Anchor/Left/sell_character", false);
		_guiCharacterSell = goLeft.AddComponent<GUICharacterSell>();
		// The sell panel starts hidden and is shown only by SetState(SELL).
		_guiCharacterSell.gameObject.SetActive(false);

		goLeft = util.Find(gameObject, "Anchor/title", false);
		_guiCharacterTitle = goLeft.AddComponent<GUICharacterTitle>();

		goLeft = util.Find(gameObject, "AnchorTopLeft/title_title/btn_back", false);
		UIEventListener.Get(goLeft).onClick = OnButton_btn_back;

		UIEventListener.Get(_btnTabEquip._Go).onClick = OnButton_btn_tab_equip;
		UIEventListener.Get(_btnTabEnchant._Go).onClick = OnButton_btn_tab_enchant;
		UIEventListener.Get(_btnTabTitle._Go).onClick = OnButton_btn_tab_title;
		UIEventListener.Get(_btnTabSell._Go).onClick = OnButton_btn_tab_sell;

		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/char_count/btn_extend", false)).onClick = OnButton_btn_extend;
		UIEventListener.Get(util.Find(gameObject, "AnchorTopRight/btn_capture", false)).onClick = OnButton_btn_capture;
		// All three colliders of the lock message lead back to plain EQUIP mode, which leaves lock
		// mode.
		UIEventListener.Get(util.Find(_goLockMessage, "boxcollider1", false)).onClick = OnButton_btn_lockMessage;
		UIEventListener.Get(util.Find(_goLockMessage, "boxcollider2", false)).onClick = OnButton_btn_lockMessage;
		UIEventListener.Get(util.Find(_goLockMessage, "boxcollider3", false)).onClick = OnButton_btn_lockMessage;

		goLeft = util.Find(gameObject, "Img_scene_bg", false);
		_spriteRendererBG = goLeft.GetComponent<SpriteRenderer>();
		_spriteRendererBG.material.mainTexture = ResourceManager.Load<Texture2D>("Sprite/common_bg");

		_goAnchor = util.Find(gameObject, "Anchor", false);
		_goAnchorTopLeft = util.Find(gameObject, "AnchorTopLeft", false);
		_goAnchorTopRight = util.Find(gameObject, "AnchorTopRight", false);
	}

	private void LoadPopupGacha()
	{
		// The popup is parented here and given this object's layer so the same UI camera draws it;
		// it stays inactive until ActiveGachaPopup(true).
		GameObject go = ResourceManager.Instantiate(ResourceManager.Load("Prefab/CHARACTER_UI_GACHA") as GameObject, transform);
		NGUITools.SetLayer(go, gameObject.layer);
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		go.transform.localPosition = new Vector3(0f, 0f, 0f);
		go.transform.parent = transform;
		go.SetActive(false);

		_popupGacha = go.GetComponent<POPUP_character_ui_gacha>();
		// If the prefab does not carry the popup component, the component is added here.
		if (_popupGacha == null)
		{
			_popupGacha = go.AddComponent<POPUP_character_ui_gacha>();
		}
	}

	public bool IsEnableGachaPopup()
	{
		if (_popupGacha != null)
		{
			return _popupGacha.gameObject.activeSelf;
		}
		return false;
	}

	/// <summary>
	/// The three anchors are the opposite of the popup: opening it hides the screen, and closing it
	/// shows the screen again.
	/// </summary>
	public void ActiveGachaPopup(bool value)
	{
		_goAnchor.SetActive(!value);
		_goAnchorTopLeft.SetActive(!value);
		_goAnchorTopRight.SetActive(!value);

		if (value)
		{
			if (_popupGacha == null)
			{
				LoadPopupGacha();
			}
			_popupGacha.gameObject.SetActive(true);
			_popupGacha.OnInitialized();

			// Tracker code 4000 is sent each time the popup opens; 4006 is sent on close only if
			// the popup was ever loaded.
			WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(4000, "none", -1, -1, "none");
		}
		else
		{
			if (_popupGacha != null)
			{
				_popupGacha.gameObject.SetActive(false);
				WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(4006, "none", -1, -1, "none");
			}
		}
	}

	/// <summary>
	/// The first call looks up the components and initializes the list and equip panels with this
	/// screen as owner. Every call, the first included, empties the equip panel, refreshes the
	/// hidden-card alert and registers the back-button handler.
	/// </summary>
	public void	GUIBind()
	{
		if (!_initialized)
		{
			InitComponent();
			_GuiCharacterList.Initialize(this);
			_guiCharacterEquip.Initialize(this);
			_initialized = true;
		}
		_guiCharacterEquip.SetEmpty();
		_GuiCharacterList.SetHiddenCardAlert();

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");
	}

	/// <summary>
	/// Resetting to NONE first forces SetState(EQUIP) to rebuild the panels even if the screen was
	/// left in EQUIP.
	/// </summary>
	public void GUIInitialize()
	{
		_state = State.NONE;
		RefreshCharacterCount();
		ShowCharacterTitleGainPopup();
		SetState(State.EQUIP);

		// A non-null root argument is read as a bool; if it is true, the equip panel shows its
		// stats. It is then cleared so a later entry does not show them again.
		if (GUIManager.Instance._GuiRootArg != null)
		{
			bool bSmeltSuccess = (bool)GUIManager.Instance._GuiRootArg;
			if (bSmeltSuccess)
			{
				_guiCharacterEquip.ShowStat();
			}
			GUIManager.Instance._GuiRootArg = null;
		}
	}

	/// <summary>
	/// Does nothing during a tutorial, so the new marker on the title tab keeps its old value
	/// there.
	/// </summary>
	public void ShowCharacterTitleGainPopup()
	{
		if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
		{
			return;
		}

		List<int> newCharacterTitleIDs = GameGlobal.Instance().Inventory.GetNewCharacterTitleList();
		if (newCharacterTitleIDs.Count > 0)
		{
			if (!_isUnlockHidden)
			{
				PopupInfo popUpInfo = new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.CHARACTER_TITLE_GAIN,
					arg = newCharacterTitleIDs
				};
				PopupManager.ShowPopupEx(popUpInfo);
			}
			else
			{
				_isUnlockHidden = false;
			}

			SetTitleNew(true);
		}
		else
		{
			SetTitleNew(false);
		}
	}

	/// <summary>
	/// Picks the prefab by type, excellent or great, with good for any other type. It is created
	/// under the pivot on first use, then turned off and on so it plays again even if it was
	/// already showing.
	/// </summary>
	public void SetActiveEnchantEffect(Define.CHARACTER_ENCHANT_TYPE enchantType, bool flag)
	{
		if (flag)
		{
			if (_goEffectEhchantResult[(int)enchantType] == null)
			{
				string enchantEffectPrefabName = "Prefab/GUI/Character/enchant_txt_good";
				if (enchantType == Define.CHARACTER_ENCHANT_TYPE.CHARACTER_ENCHANT_EXCELLENT)
				{
					enchantEffectPrefabName = "Prefab/GUI/Character/enchant_txt_excellent";
				}
				else if (enchantType == Define.CHARACTER_ENCHANT_TYPE.CHARACTER_ENCHANT_GREAT)
				{
					enchantEffectPrefabName = "Prefab/GUI/Character/enchant_txt_great";
				}

				GameObject pivotEffect = util.Find(this.gameObject, "Anchor/EnchantMessage/pivot_enchant_result_effect", false);
				GameObject effectPrefab = ResourceManager.Load(enchantEffectPrefabName) as GameObject;
				_goEffectEhchantResult[(int)enchantType] = ResourceManager.Instantiate(effectPrefab, pivotEffect.transform, pivotEffect.layer);
			}

			_goEffectEhchantResult[(int)enchantType].SetActive(false);
			_goEffectEhchantResult[(int)enchantType].SetActive(true);
		}
		else
		{
			// Turning off a slot that was never created does nothing.
			if (_goEffectEhchantResult[(int)enchantType] != null)
			{
				_goEffectEhchantResult[(int)enchantType].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Asking for the current state returns at once, so clicking the active tab does not reload the
	/// list.
	/// </summary>
	public void SetState(State state)
	{
		if (_state == state)
		{
			return;
		}

		MLog.Log("SetState:" + state);
		_state = state;

		_btnTabEquip.SetOn(false);
		_btnTabEnchant.SetOn(false);
		_btnTabTitle.SetOn(false);
		_btnTabSell.SetOn(false);

		// Hides every result effect, so an enchant result never stays on screen after a mode
		// change.
		for (int i = 0; i < _goEffectEhchantResult.Length; i++)
		{
			SetActiveEnchantEffect((Define.CHARACTER_ENCHANT_TYPE)i, false);
		}

		// TITLE replaces both halves with the title panel; every other state shows the left and
		// right halves.
		_goTitle.SetActive(state == State.TITLE);
		_goLeft.SetActive(state != State.TITLE);
		_goRight.SetActive(state != State.TITLE);
		_goEnchantTargetSelectMessage.SetActive(state == State.ENCHANT_SELECT_TARGET);
		_goEnchantFeedSelectMessage.SetActive(state == State.ENCHANT_SELECT_FEED);
		_goLockMessage.SetActive(state == State.EQUIP_LOCK);
		_GuiCharacterList._goBtnLockOn.SetActive(state == State.EQUIP_LOCK);
		_GuiCharacterList._goBtnLockOff.SetActive(state != State.EQUIP_LOCK);

		_guiCharacterSell.gameObject.SetActive(state == State.SELL);
		// The equip panel is visible in EQUIP, EQUIP_LOCK and the three enchant states, and hidden
		// in NONE, TITLE, SELL and MIX.
		_guiCharacterEquip.gameObject.SetActive(state == State.EQUIP || state == State.EQUIP_LOCK
			|| state == State.ENCHANT_SELECT_TARGET
			|| state == State.ENCHANT_SELECT_FEED
			|| state == State.ENCHANT_SELECT_FEED_CONFIRM);

		// Exclusions are cleared before the branches below add their own, so a sell or feed
		// exclusion never carries into the next mode.
		_GuiCharacterList.ClearExceptSeq();

		// NONE and MIX match no branch, so they get only the reset visibility above, with no tab
		// lit and no list reload.
		if (_state == State.EQUIP)
		{
			_btnTabEquip.SetOn(true);

			_GuiCharacterList.LoadCharacterList();
			_GuiCharacterList.Show();
			_GuiCharacterList.Sort();
			_guiCharacterEquip.Show();
			_guiCharacterEquip.SetCharacter(GetEquipCharacter());
			// In EQUIP the back button leaves the screen; in EQUIP_LOCK it is pointed at the
			// lock-message handler, so it only returns to EQUIP.
			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back");
		}
		else if (_state == State.EQUIP_LOCK)
		{
			_btnTabEquip.SetOn(true);
			// Lock mode shows and sorts the list already loaded, without loading it again.
			_GuiCharacterList.Show();
			_GuiCharacterList.Sort();
			_guiCharacterEquip.Show();
			_guiCharacterEquip.SetCharacter(GetEquipCharacter());
			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_lockMessage");
		}
		else if (_state == State.ENCHANT_SELECT_TARGET)
		{
			_btnTabEnchant.SetOn(true);
			_GuiCharacterList.LoadCharacterList();
			_GuiCharacterList.Show();
			_GuiCharacterList.Sort();
			// Target selection starts with an empty equip panel, so the player must choose a new
			// target.
			_guiCharacterEquip.SetCharacter(null);
			_guiCharacterEquip.Show();
		}
		else if (_state == State.ENCHANT_SELECT_FEED)
		{
			_btnTabEnchant.SetOn(true);

			// 장착중/잠긴 캐릭터 재료 제외
			_GuiCharacterList.AddExceptSeqIfLocked();
			// Needs the target picked during ENCHANT_SELECT_TARGET to be set on the equip panel.
			// Its seq is excluded before LoadCharacterList, so the target cannot be chosen as its
			// own feed.
			_GuiCharacterList.AddExceptSeq(_guiCharacterEquip._Character.seq);
			_GuiCharacterList.LoadCharacterList();
			_GuiCharacterList.Show();
			_GuiCharacterList.Sort();
		}
		else if (_state == State.ENCHANT_SELECT_FEED_CONFIRM)
		{
			// The confirm step only shows the list and does not reload it, so the feed choices
			// already made are kept.
			_btnTabEnchant.SetOn(true);
			_GuiCharacterList.Show();
		}
		else if (_state == State.TITLE)
		{
			_btnTabTitle.SetOn(true);
			_guiCharacterTitle.Show();
		}
		else if (_state == State.SELL)
		{
			_btnTabSell.SetOn(true);

			// 잠긴 캐릭터는 리스트에서 제외
			_GuiCharacterList.AddExceptSeqIfLocked();
			_GuiCharacterList.LoadCharacterList();
			_GuiCharacterList.Show();
			_GuiCharacterList.Sort();
			_guiCharacterSell.Show();
		}
	}

	public State GetState()
	{
		return _state;
	}

	/// <summary>
	/// Returns EQUIP for both EQUIP and EQUIP_LOCK and NONE for every other state; OnItemClick uses
	/// it so clicks in lock mode go to the equip panel.
	/// </summary>
	public State GetStateFamily()
	{
		if (_state >= State.EQUIP && _state <= State.EQUIP_LOCK)
			return State.EQUIP;
		return State.NONE;
	}

	public void RefreshCharacterCount()
	{
		int maxCount = GameGlobal.Instance().InventoryCount.max_character;
		int curCount = GameGlobal.Instance().Inventory._characterList.Count;

		// The max string is used once the count reaches the limit. Example: 50 of 50 gives
		// SKILL_COUNT_MAX with (50, 50), and 49 of 50 gives SKILL_COUNT.
		if (GameGlobal.Instance().Inventory._characterList.Count >= maxCount)
			_lblCharacterCount.text = StringManager.Instance().GetSpecialString("SKILL_COUNT_MAX",
				curCount, maxCount);
		else
			_lblCharacterCount.text = StringManager.Instance().GetSpecialString("SKILL_COUNT",
				curCount, maxCount);
	}

	Character GetEquipCharacter()
	{
		long seq = GameGlobal.Instance().EquipInfo.character.seq;

		// If the equipped seq is not in the inventory, an error is logged and null is returned,
		// which the equip panel then receives as its character.
		if (!GameGlobal.Instance().Inventory._characterList.ContainsKey(seq))
		{
			MLog.LogError("faild get equip character. seq: " + seq);
			return null;
		}

		return GameGlobal.Instance().Inventory._characterList[seq];
	}

	/// <summary>
	/// Cleared and refilled on each gacha result; the result popup argument holds this same list
	/// object, not a copy.
	/// </summary>
	List<Character> _lstGachaResult = new List<Character>();

	public void OnFinishGacha(USER_ITEM_CHARACTER[] gachaCharacters, int productID = -1, bool isVip = false)
	{
		_guiCharacterEquip.RefreshFreeGachaNew();
		RefreshCharacterCount();

		_lstGachaResult.Clear();

		// The list is reloaded before the results are filtered, so new characters already appear
		// in it when the result popup opens.
		_GuiCharacterList.LoadCharacterList();
		_GuiCharacterList.RefreshCharacterNoMove();

		for (int i = 0; i < gachaCharacters.Length; i++)
		{
			// Skips entries with a non-positive seq and any seq the inventory does not hold, so
			// only characters actually in the inventory are shown.
			if (gachaCharacters[i].seq <= 0)
				continue;

			if (!GameGlobal.Instance().Inventory._characterList.ContainsKey(gachaCharacters[i].seq))
				continue;

			Character result = GameGlobal.Instance().Inventory.GetCharacter(gachaCharacters[i].seq);
			if (result == null)
				continue;

			_lstGachaResult.Add(result);
		}

		POPUP_common_gacha_result.ARG arg = new POPUP_common_gacha_result.ARG();
		// No usable results shows a toast and no popup; exactly one uses the single-result layout,
		// and two or more use the several-result layout.
		if (_lstGachaResult.Count == 0)
		{
			PopupManager.ShowToastID("s1941");
			return;
		}
		else if (_lstGachaResult.Count == 1)
		{
			arg._Type = POPUP_common_gacha_result.TYPE.CHARACTER_ONE;
		}
		else
		{
			arg._Type = POPUP_common_gacha_result.TYPE.CHARACTER_SEVERAL;
		}

		// A productID of -1, the default, means a free pull: there is no mall entry, and a fixed
		// movie is used. For a VIP pull, the movie of the first mall entry flagged isVipUI is used
		// instead.
		bool isFreeGacha = productID == -1;
		if(!isFreeGacha)
		{
			// Paid pulls read the mall entry for productID from the map at key 0 and use that
			// entry's character movie.
			arg._gachaInfo = DataManager.instance._gachaMallMap[0][productID];
			arg._MovieName = arg._gachaInfo.characterMovie;
		}
		else
		{
			arg._gachaInfo = null;
			arg._MovieName = "char_gacha_1_1.mp4";

			if (isVip)
			{
				foreach (var pair in (DataManager.instance._gachaMallMap[0]))
				{
					if (pair.Value.isVipUI)
					{
						arg._MovieName = pair.Value.characterMovie;
						break;
					}
				}
			}
		}

		arg._lstCharacter = _lstGachaResult;
		arg._productID = productID;

		PopupInfo popUpInfo = new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.COMMON_GACHA_RESULT,
			arg = arg
		};
		PopupManager.ShowPopupEx(popUpInfo);
	}

	public void OnReceive_GC_EQUIP_USER_ITEM_CHARACTER(long seq)
	{
		// An unknown seq is logged and ignored, so neither the inventory nor the panels change.
		if (!GameGlobal.Instance().Inventory._characterList.ContainsKey(seq))
		{
			MLog.LogError("Invalid charater seq: " + seq);
			return;
		}

		GameGlobal.Instance().Inventory.EquipCharacter(seq);

		Character character = GameGlobal.Instance().Inventory._characterList[seq];
		_guiCharacterEquip.SetCharacter(character);

		// Re-sorted after equipping, because the equipped character may sort differently.
		_GuiCharacterList.Sort();
	}

	public void OnFinishResell(long[] seq)
	{
		RefreshCharacterCount();

		// In sell mode the sell panel handles the sold seqs itself; from any other mode, the list
		// is reloaded and sorted, and a gold toast shows the inventory's resell value.
		if (_state == State.SELL)
		{
			_guiCharacterSell.OnFinishSell(seq);
		}
		else
		{
			_GuiCharacterList.LoadCharacterList();
			_GuiCharacterList.Sort();

			PopupManager.ShowToastResellResult(GameGlobal.Instance().Inventory._recellValue, Define.ITEM_TYPE.ITEM_TYPE_GOLD);
		}
	}

	public void OnReceive_GC_ENCHANT_CHARACTER(P_GC_ENCHANT_CHARACTER packet)
	{
		RefreshCharacterCount();
		_guiCharacterEquip.OnReceive_GC_ENCHANT_CHARACTER(packet);
	}

	public void OnReceive_GC_SMELT_CHARACTER(P_GC_SMELT_CHARACTER packet)
	{
		_guiCharacterEquip.OnReceive_GC_SMELT_CHARACTER(packet);
	}

	public void OnReceive_GC_SMELT_CHARACTER_MATERIAL(P_GC_SMELT_CHARACTER_MATERIAL packet)
	{
		_guiCharacterEquip.OnReceive_GC_SMELT_CHARACTER_MATERIAL(packet);
	}

	public void OnReceive_GC_EQUIP_CHARACTER_TITLE(P_GC_EQUIP_CHARACTER_TITLE packet)
	{
		// 칭호 탭 이외의 상황에서 이 패킷을 받아도 바로 갱신가능한 정보가 없음)
		if (_goTitle.activeSelf)
		{
			_guiCharacterTitle.Refresh();
		}
	}

	public void OnReceive_GC_BUY_CHARACTER_INVENTORY(P_GC_BUY_CHARACTER_INVENTORY packet)
	{
		PopupManager.ShowToastID("GOODS_EXTEND_INVEN_COMPLETE", packet.max_inventory);
		SoundManager.instance.PlayEffect("FX_Goods_Expand");

		// The open extend popup is refreshed only while the inventory is below the max level.
		if(Character.IsMaxLevelInventory() == false)
		{
			POPUP_common_popup_extend_inventory popup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_extend_inventory>();
			if (popup != null)
			{
				popup.Refresh ();
			}
		}

		RefreshCharacterCount();
	}

	public void OnReceive_GC_LOCK_USER_ITEM_CHARACTER(P_GC_LOCK_USER_ITEM_CHARACTER packet)
	{
		_GuiCharacterList.OnReceive_GC_LOCK_USER_ITEM_CHARACTER(packet);
	}

	void OnButton_btn_back(GameObject btnobj)
	{
		// The back button is ignored during a tutorial. Otherwise the state is set to EQUIP before
		// the previous scene is restored, which also clears any enchant effects and lock mode.
		if (_sceneMsg.IsPlayingTutorial())
		{
			return;
		}

		SetState(State.EQUIP);
		GameGlobal.Instance().PrevScene();
	}

	void OnButton_btn_tab_equip(GameObject goBtn)
	{
		SetState(State.EQUIP);
	}

	void OnButton_btn_tab_enchant(GameObject goBtn)
	{
		SetState(State.ENCHANT_SELECT_TARGET);
	}

	void OnButton_btn_tab_title(GameObject goBtn)
	{
		SetState(State.TITLE);
	}

	void OnButton_btn_tab_sell(GameObject goBtn)
	{
		SetState(State.SELL);
	}

	void OnButton_btn_extend(GameObject btnobj)
	{
		// At the max inventory level a toast is shown and the extend popup is not opened.
		if (Character.IsMaxLevelInventory())
		{
			PopupManager.ShowToastID("GOODS_EXTEND_INVEN_ERROR1");
			return;
		}

		PopupInfo popUpInfo = new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.EXTEND_INVENTORY,
			arg = POPUP_common_popup_extend_inventory.TYPE.CHARACTER
		};
		PopupManager.ShowPopupEx(popUpInfo);
	}

	void OnButton_btn_capture(GameObject btnobj)
	{
		MLog.Log("Share Click");

		GameObject logo = util.Find(gameObject, "Anchor/Capture/ScrollView/Camera/Panel/Anchor - BottomRight/logo", false);
		string lang = ResourceManager.GetLanguage(ResourceManager.LangType);
		// The logo sprite name is built from the uppercased language code before the panel subtree
		// is shared with the character reward type.
		logo.GetComponent<UISprite>().spriteName = string.Format("ingame_img_title_{0}", lang.ToUpper());

		GameObject capture = util.Find(gameObject, "Anchor/Capture/ScrollView/Camera/Panel", false);
		ShareController.instance.Share(capture.transform, SNS_REWARD_TYPE.SNS_REWARD_CHARACTER, util.Find(gameObject, "AnchorTopRight/cpature_reward", false));


	}

	/// <summary>
	/// Clicks in EQUIP or EQUIP_LOCK and in the two enchant selection states go to the equip panel,
	/// and clicks in SELL go to the sell panel. Clicks in the confirm step, TITLE and MIX are
	/// ignored.
	/// </summary>
	public void OnItemClick(ITEM_character_small_list item)
	{
		if (GetStateFamily() == State.EQUIP)
		{
			_guiCharacterEquip.OnItemClick(item);
		}
		else if (_state == State.ENCHANT_SELECT_TARGET || _state == State.ENCHANT_SELECT_FEED)
		{
			_guiCharacterEquip.OnItemClick(item);
		}
		else if (_state == State.SELL)
		{
			_guiCharacterSell.OnItemClick(item);
		}
	}

	public void OnItemDrop(GUIGodDragDropItem originItem, GUIGodDragDropItem targetItem)
	{
		// Unlike clicks, drops use the exact EQUIP state, so a drop in lock mode is ignored.
		if (_state == State.EQUIP)
		{
			_guiCharacterEquip.OnItemDrop(originItem, targetItem);
		}
		else if (_state == State.ENCHANT_SELECT_TARGET || _state == State.ENCHANT_SELECT_FEED)
		{
			_guiCharacterEquip.OnItemDrop(originItem, targetItem);
		}
		else if (_state == State.SELL)
		{
			_guiCharacterSell.OnItemDrop(originItem, targetItem);
		}
	}

	public void ShowCompare(Character left, Character right)
	{

		PopupInfo popUpInfo = new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.CHARACTER_COMPARE
		};
		// The popup is shown first so that GetPopupRoot can find it before the two characters are
		// passed in.
		PopupManager.ShowPopupEx(popUpInfo);

		POPUP_character_compare popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.CHARACTER_COMPARE) as POPUP_character_compare;
		popup.SetCharacter(left, right);
	}

	public void OnButtonGacha(bool isPremeium)
	{
		ActiveGachaPopup(true);
	}

	public void SetScrollEnable(bool flag)
	{
		_GuiCharacterList.SetScrollEnable(flag);
	}

	public void SetTitleNew(bool flag)
	{
		_btnTabTitle.SetNew(flag);
	}

	void OnButton_btn_lockMessage(GameObject go)
	{
		SetState(State.EQUIP);
	}

	/// <summary>
	/// Each tab swaps its on and off children. The new marker may be missing, so SetNew checks for
	/// null first.
	/// </summary>
	class BtnTab
	{
		public GameObject _Go;
		GameObject _goOn;
		GameObject _goOff;
		GameObject _goNew;

		public void Init(GameObject go)
		{
			_Go = go;
			_goOn = util.Find(go, "on", false);
			_goOff = util.Find(go, "off", false);
			_goNew = util.Find(go, "new", true);
		}

		public void SetOn(bool flag)
		{
			_goOn.SetActive(flag);
			_goOff.SetActive(!flag);
		}

		public void SetNew(bool flag)
		{
			if (_goNew == null)
			{
				return;
			}

			_goNew.SetActive(flag);
		}
	}
}
