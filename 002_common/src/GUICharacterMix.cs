/*
 * Runs a two-slot character combining panel inside the character screen. Show initializes on first
 * use, empties both slots and rebuilds the shared character list, passing to AddExceptSeq every
 * character below its enchant limit plus any slotted character. Characters move between the list
 * and the slots by click (ProcesItemClick) or by drag (OnItemDrop); each move calls Refresh, which
 * dims list items whose grade differs from the first filled slot and shows that grade's mix price.
 * The pay button opens a confirm popup whose OK sends both slotted seqs; OnFinishMix then empties
 * the slots, plays the effect and opens the result popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using UnityEngine;

public class GUICharacterMix : MonoBehaviour
{
	/// <summary>
	/// Owning screen, taken from the current root UI; its _GuiCharacterList is the list that slot
	/// characters are moved to and from.
	/// </summary>
	private GUIcharacter _guiCharacter;
	/// <summary>
	/// Placeholders for empty slots; SetMixSlot keeps each one active exactly when its slot item is
	/// hidden.
	/// </summary>
	private GameObject _goLeftEmpty;
	private GameObject _goRightEmpty;
	/// <summary>
	/// The slot items' active state is the only record of whether a slot is filled; GetSlotItem,
	/// ReloadCharacterList and ProcessCanMix all read GetActive.
	/// </summary>
	private ITEM_character_small_list _leftItem;
	private ITEM_character_small_list _rightItem;
	private GameObject _goBtnMix;
	private GameObject _goBtnMixPrice;
	private UITexture _texMixIco;
	private UILabel _lblMixPrice;
	/// <summary>
	/// Makes Show run Initialize once; a second run would instantiate another pair of slot items
	/// under the pivots.
	/// </summary>
	private bool _initialized;

	public Character _Character
	{
		get;
		private set;
	}

	/// <summary>
	/// Each pivot gets one instance of the small-list prefab on the current root UI's layer; this
	/// must finish before InitSlotItem and SetMixSlot touch _leftItem or _rightItem.
	/// </summary>
	private void InitComponent()
	{
		_goLeftEmpty = util.Find(gameObject, "item_pivot1/empty");
		_goRightEmpty = util.Find(gameObject, "item_pivot2/empty");

		var itemPrefab = ResourceManager.Load("Prefab/CHARACTER_SMALL_LIST") as GameObject;

		var layer = GUIManager.Instance._goCurrentRootUI.layer;
		var goLeftDrag = util.Find(gameObject, "item_pivot1");
		var goLeftItem = ResourceManager.Instantiate(itemPrefab, goLeftDrag.transform, layer);
		_leftItem = goLeftItem.AddComponent<ITEM_character_small_list>();

		var goRightDrag = util.Find(gameObject, "item_pivot2");
		var goRightItem = ResourceManager.Instantiate(itemPrefab, goRightDrag.transform, layer);
		goRightItem.transform.parent = goRightDrag.transform;
		goRightItem.transform.localPosition = Vector3.zero;
		_rightItem = goRightItem.AddComponent<ITEM_character_small_list>();

		_goBtnMix = util.Find(gameObject, "btn_mix");
		_goBtnMixPrice = util.Find(gameObject, "btn_mix_price");
		_texMixIco = gameObject.GetComponent<UITexture>("btn_mix_price/price/ico");
		_lblMixPrice = gameObject.GetComponent<UILabel>("btn_mix_price/price/label");

		UIEventListener.Get(_goBtnMix).onClick = OnButton_btn_mix;
		UIEventListener.Get(_goBtnMixPrice).onClick = OnButton_btn_mix_pay;
	}

	/// <summary>
	/// The slot number becomes the item's _SlotIndex, which OnItemDrop and ProcesItemClick use to
	/// tell left (0) from right (1). Each slot accepts drops of CHARACTER_SMALL_MIX items.
	/// </summary>
	private void InitSlotItem(ITEM_character_small_list item, int slotNum)
	{
		item.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_MIX, null, slotNum);
		item._UsePressToDrag = true;
		item.SetClickCb(OnItemClick);
		item.SetActive(false);
		item.RegisterDropPossibleType(GUIGodDragDropItem.Type.CHARACTER_SMALL_MIX);
	}

	/// <summary>
	/// Slot 0 is the left slot and any other number the right. A null character empties the slot;
	/// otherwise the item is re-initialized with that character and put in MIX state.
	/// </summary>
	private void SetMixSlot(int slotNum, Character charcter)
	{
		if (slotNum == 0)
		{
			if (charcter == null)
			{
				_goLeftEmpty.SetActive(true);

				_leftItem.SetActive(false);
			}
			else
			{
				_goLeftEmpty.SetActive(false);

				_leftItem.SetActive(true);
				_leftItem.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_MIX, charcter, 0);
				_leftItem.SetState(ITEM_character_small_list.State.MIX);
			}
		}
		else
		{
			if (charcter == null)
			{
				_goRightEmpty.SetActive(true);

				_rightItem.SetActive(false);
			}
			else
			{
				_goRightEmpty.SetActive(false);

				_rightItem.SetActive(true);
				_rightItem.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_MIX, charcter, 1);
				_rightItem.SetState(ITEM_character_small_list.State.MIX);
			}
		}
	}

	/// <summary>
	/// _guiCharacter must be set before ReloadCharacterList or Refresh run, and InitComponent must
	/// create the items before InitSlotItem configures them.
	/// </summary>
	public void Initialize()
	{
		_guiCharacter = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcharacter>();
		InitComponent();

		InitSlotItem(_leftItem, 0);
		InitSlotItem(_rightItem, 1);

		_initialized = true;
	}

	public void Show()
	{
		if (!_initialized)
		{
			Initialize();
		}

		gameObject.SetActive(true);

		SetMixSlot(0, null);
		SetMixSlot(1, null);

		_goBtnMix.SetActive(true);
		_goBtnMixPrice.SetActive(false);

		ReloadCharacterList(true);
	}

	private void ReloadCharacterList(bool move)
	{
		_guiCharacter._GuiCharacterList.ClearExceptSeq();

		foreach (var info in GameGlobal.Instance().Inventory._characterList)
		{
			if (!IsMaxLevel(info.Value))
			{
				_guiCharacter._GuiCharacterList.AddExceptSeq(info.Value.seq);
			}
		}

		if (_leftItem.GetActive())
		{
			_guiCharacter._GuiCharacterList.AddExceptSeq(_leftItem._Character.seq);
		}
		if (_rightItem.GetActive())
		{
			_guiCharacter._GuiCharacterList.AddExceptSeq(_rightItem._Character.seq);
		}

		_guiCharacter._GuiCharacterList.LoadCharacterList();
		_guiCharacter._GuiCharacterList.Sort(move);
	}

	/// <summary>
	/// Reads the enchant row indexed by grade; example: limitLevel 5 and enchant_value 5 returns
	/// true, enchant_value 4 goes on to the grade check.
	/// </summary>
	private bool IsMaxLevel(Character character)
	{
		CHARACTER_ENCHANT_INFO info = DataManager.instance._charEnchantInfoList[(int)character.grade];
		if (info.limitLevel <= character.enchant_value)
		{
			return true;
		}

		if ((int)character.grade > DataManager.instance._charEnchantInfoList.Count)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Left wins when both are filled; this main slot sets the grade used for dimming and pricing.
	/// Returns null when both slots are empty.
	/// </summary>
	public ITEM_character_small_list GetSlotItem()
	{
		ITEM_character_small_list item = null;

		if (_leftItem.GetActive())
		{
			item = _leftItem;
		}
		else if (_rightItem.GetActive())
		{
			item = _rightItem;
		}

		return item;
	}

	/// <summary>
	/// Ignored unless the screen is in MIX state. A slot item goes back to the list; a list item
	/// fills the left slot, else the right, and does nothing when both are full. The equipped
	/// character is refused with a toast.
	/// </summary>
	private void ProcesItemClick(ITEM_character_small_list item)
	{
		if (_guiCharacter.GetState() != GUIcharacter.State.MIX)
		{
			return;
		}

		if (item._Type == GUIGodDragDropItem.Type.CHARACTER_SMALL_MIX)
		{
			_guiCharacter._GuiCharacterList.AddCharacter(item._Character);
			SetMixSlot(item._SlotIndex, null);
			Refresh();
		}
		else if (item._Type == GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL)
		{
			if (item._Character.seq == GameGlobal.Instance().EquipInfo.character.seq)
			{
				PopupManager.ShowToastID("s_char_mix1");
				return;
			}

			if (!_leftItem.GetActive())
			{
				SetMixSlot(0, item._Character);
				_guiCharacter._GuiCharacterList.RemoveCharacter(item._SlotIndex);
				Refresh();
			}
			else if (!_rightItem.GetActive())
			{
				SetMixSlot(1, item._Character);
				_guiCharacter._GuiCharacterList.RemoveCharacter(item._SlotIndex);
				Refresh();
			}
		}
	}

	/// <summary>
	/// Walks only the item objects the reuse grid currently holds; OnItemGridClipingSet applies the
	/// same grade rule to one item at a time.
	/// </summary>
	private void Refresh()
	{
		var mainSlotItem = GetSlotItem();

		for (int i = 0; i < _guiCharacter._GuiCharacterList._GridReuse._LstItem.Count; i++)
		{
			var item = _guiCharacter._GuiCharacterList._GridReuse._LstItem[i].GetComponent<ITEM_character_small_list>();
			if (item == null)
			{
				continue;
			}

			if (mainSlotItem == null)
			{
				item.SetBlind(false);
			}
			else
			{
				// Example: main slot grade 3 dims every listed item whose grade is not 3.
				bool isBlind = item._Character.grade != mainSlotItem._Character.grade;
				item.SetBlind(isBlind);
			}
		}

		if (mainSlotItem == null)
		{
			_goBtnMix.SetActive(true);
			_goBtnMixPrice.SetActive(false);
		}
		else
		{
			_goBtnMix.SetActive(false);
			_goBtnMixPrice.SetActive(true);

			var mixInfo = DataManager.instance._charMixInfo[(int)mainSlotItem._Character.grade];

			if (mixInfo == null)
			{
				MLog.LogError("mixInfo == null");
				return;
			}

			// An inactive mix row shows fixed text instead of a price; ProcessCanMix refuses to
			// mix in that case.
			if (mixInfo.active == 0)
			{
				_lblMixPrice.text = StringManager.Instance().GetString("s1657");
			}
			else
			{
				_lblMixPrice.text = mixInfo.price_itemValue.ToString("N0");
			}

			string texName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)mixInfo.price_itemType);
			UtilForNGUI.SetTexture2(_texMixIco, texName);
		}
	}

	/// <summary>
	/// Unlike Refresh, this returns without touching the item when no slot is filled, so it never
	/// clears a dim.
	/// </summary>
	public void OnItemGridClipingSet(ITEM_character_small_list item)
	{
		var mainSlotItem = GetSlotItem();
		if (mainSlotItem == null)
		{
			return;
		}

		bool isBlind = item._Character.grade != mainSlotItem._Character.grade;
		item.SetBlind(isBlind);
	}

	public void OnItemClick(ITEM_character_small_list item)
	{
		ProcesItemClick(item);
	}

	public void OnItemDrop(GUIGodDragDropItem originItem, GUIGodDragDropItem targetItem)
	{
		if (originItem._Type == GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL)
		{
			var originItemTyped = originItem as ITEM_character_small_list;
			if (targetItem != null)
			{
				if (targetItem._Type == GUIGodDragDropItem.Type.CHARACTER_SMALL_MIX)
				{
					if (originItemTyped._Character.seq == GameGlobal.Instance().EquipInfo.character.seq)
					{
						PopupManager.ShowToastID("s_char_mix1");
						return;
					}

					var mixItem = originItem as ITEM_character_small_list;
					// Swap: a character already in the target slot is returned to the list after
					// the dragged one takes its place.
					var prevSlotItem = targetItem._SlotIndex == 0 ? _leftItem : _rightItem;
					var prevCharacter = prevSlotItem.GetActive() ? prevSlotItem._Character : null;
					SetMixSlot(targetItem._SlotIndex, mixItem._Character);
					_guiCharacter._GuiCharacterList.RemoveCharacter(originItem._SlotIndex);
					if (prevCharacter != null)
					{
						_guiCharacter._GuiCharacterList.AddCharacter(prevCharacter);
					}
					Refresh();
				}
			}
		}
		else if (originItem._Type == GUIGodDragDropItem.Type.CHARACTER_SMALL_MIX)
		{
			var originItemTyped = originItem as ITEM_character_small_list;
			if (targetItem == null)
			{
				SetMixSlot(originItem._SlotIndex, null);
				_guiCharacter._GuiCharacterList.AddCharacter(originItemTyped._Character);
				Refresh();
			}
			else
			{
				if (targetItem._Type == GUIGodDragDropItem.Type.CHARACTER_SMALL_MIX)
				{
					// Dropping one slot onto the other empties the origin slot and returns its
					// character to the list; dropping onto the same slot does nothing.
					if (originItem._SlotIndex != targetItem._SlotIndex)
					{
						SetMixSlot(originItem._SlotIndex, null);
						_guiCharacter._GuiCharacterList.AddCharacter(originItemTyped._Character);
						Refresh();
					}
				}
				else
				{
					SetMixSlot(originItem._SlotIndex, null);
					_guiCharacter._GuiCharacterList.AddCharacter(originItemTyped._Character);
					Refresh();
				}
			}
		}
	}

	/// <summary>
	/// Both slots must be filled; the price row is picked by the left slot's grade. A failed wallet
	/// check returns false without a toast from this method.
	/// </summary>
	private bool ProcessCanMix()
	{
		if (!_leftItem.GetActive() || !_rightItem.GetActive())
		{
			PopupManager.ShowToastID("s_char_mix3");
			return false;
		}

		var mainSlotItem = GetSlotItem();
		var mixInfo = DataManager.instance._charMixInfo[(int)mainSlotItem._Character.grade];

		if (mixInfo == null)
		{
			PopupManager.ShowToastID("s1941");
			return false;
		}

		if (mixInfo.active == 0)
		{
			PopupManager.ShowToastID("CHARACTER_MIX_ERROR_MAX_GRADE");
			return false;
		}

		if (!util.CheckWallet((Define.ITEM_TYPE)mixInfo.price_itemType, mixInfo.price_itemValue))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// An unknown seq returns before any slot changes. Slots are hidden directly rather than
	/// through SetMixSlot.
	/// </summary>
	public void OnFinishMix(long seq)
	{
		var mixCharacter = GameGlobal.Instance().Inventory.GetCharacter(seq);

		if (mixCharacter == null)
		{
			return;
		}

		_leftItem.SetActive(false);
		_rightItem.SetActive(false);

		_goLeftEmpty.SetActive(true);
		_goRightEmpty.SetActive(true);

		// Stopping by name only affects coroutines started by name, as the next line does, so a
		// repeat finish restarts the effect.
		StopCoroutine("CoPlayMixEffect");
		StartCoroutine("CoPlayMixEffect", mixCharacter);
	}

	/// <summary>
	/// UI camera input is off while the animation plays. The closing Refresh finds both slots empty
	/// and restores the plain mix button. Movie choice: grade 3 or lower, grade 4, otherwise the
	/// third movie.
	/// </summary>
	private IEnumerator CoPlayMixEffect(Character character)
	{
		GameGlobal.Instance().SetActiveUICameraInput(false);

		yield return StartCoroutine(util.WaitAnimation(animation, "character_mix_effect"));

		GameGlobal.Instance().SetActiveUICameraInput(true);


		Refresh();

		POPUP_common_gacha_result.ARG arg = new POPUP_common_gacha_result.ARG();
		arg._Type = POPUP_common_gacha_result.TYPE.CHARACTER_ONE;

		if (character.grade <= Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_3)
		{
			arg._MovieName = "char_gacha_2_1.ogv";
		}
		else if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_4)
		{
			arg._MovieName = "char_gacha_2_2.ogv";
		}
		else
		{
			arg._MovieName = "char_gacha_2_3.ogv";
		}

		var lstCharacter = new List<Character>();
		lstCharacter.Add(character);
		arg._lstCharacter = lstCharacter;

		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.COMMON_GACHA_RESULT,
			hasCamera = true,
			arg = arg
		});
	}

	/// <summary>
	/// This button is visible only while both slots are empty, so it only shows an error toast.
	/// </summary>
	private void OnButton_btn_mix(GameObject goBtn)
	{
		PopupManager.ShowToastID("r_char_mix_error1");
	}

	private void OnButton_btn_mix_pay(GameObject goBtn)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = StringManager.Instance().GetString("s2361"),
			okAction = SendMixCharacter
		});
	}

	private void SendMixCharacter()
	{
		bool canMix = ProcessCanMix();
		if (!canMix)
		{
			return;
		}

		// Left seq first, then right.
		long[] seqs = new long[2];
		seqs[0] = _leftItem._Character.seq;
		seqs[1] = _rightItem._Character.seq;
		NetworkProcess.Instance().Send_CG_MIX_CHARACTER(seqs);
	}
}
