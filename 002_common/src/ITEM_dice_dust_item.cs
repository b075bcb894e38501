/*
 * Shows one dice dust entry with its texture, name and owned count, and opens either a sell popup
 * or an item info popup when clicked. Initialize stores the dust data and a mode flag; the flag
 * decides what Refresh shows and what a click does.
 */
using UnityEngine;

public class ITEM_dice_dust_item : MonoBehaviour
{
	private ITEM_DICE_DUST _itemDiceDust;

	private UILabel _lblDiceDustName = null;
	private UILabel _lblDiceDustName_powder = null;
	private UITexture _txtrDiceDust = null;
	private GameObject _goDiceDustCount = null;
	private UILabel _lblDiceDustCount = null;

	/// <summary>
	/// In info mode the count and the powder label are hidden, and a click shows item info instead
	/// of the sell popup.
	/// </summary>
	bool _view_dice_info = false;

	private void Awake()
	{
		InitComponent();
	}

	private void InitComponent()
	{
		// Registers OnClick_SellDiceDust as this entry's button callback.
		UtilForNGUI.ButtonEventSet(this, string.Empty, new UtilForNGUI.BUTTON_CALLBACK(OnClick_SellDiceDust));

		_lblDiceDustName = util.GetComponent<UILabel>(this.gameObject, "Title/label");
		_lblDiceDustName_powder = util.GetComponent<UILabel>(this.gameObject, "Title/label_powder");
		_txtrDiceDust = util.GetComponent<UITexture>(this.gameObject, "txtrDiceDust");
		_goDiceDustCount = util.Find(this.gameObject, "DiceDustCount");

		_lblDiceDustCount = util.GetComponent<UILabel>(this.gameObject, "DiceDustCount/label");
	}

	public void Initialize(ITEM_DICE_DUST diceDustInfo, bool view_dice_info = false)
	{
		_itemDiceDust = diceDustInfo;
		_view_dice_info = view_dice_info;
		Refresh(view_dice_info);
	}

	/// <summary>
	/// Refresh takes its own mode flag, which can differ from the one stored for clicks. Both name
	/// labels get the same text; which one is shown depends on the mode and on whether the dust
	/// resells as mystic powder.
	/// </summary>
	public void Refresh(bool view_dice_info)
	{
		string texturePath = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.DICE_DUST, _itemDiceDust.prefabName);
		UtilForNGUI.SetTexture2(_txtrDiceDust, texturePath);

		_lblDiceDustName.text = StringManager.Instance().GetString(_itemDiceDust.nameIndex);
		_lblDiceDustName_powder.text = StringManager.Instance().GetString(_itemDiceDust.nameIndex);

		if (view_dice_info == true)
		{
			_lblDiceDustName.gameObject.SetActive(true);
			_lblDiceDustName_powder.gameObject.SetActive(false);
			_goDiceDustCount.SetActive(false);
		}
		else
		{
			if (_itemDiceDust.resell_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER)
			{
				_lblDiceDustName.gameObject.SetActive(false);
				_lblDiceDustName_powder.gameObject.SetActive(true);
			}
			else
			{
				_lblDiceDustName.gameObject.SetActive(true);
				_lblDiceDustName_powder.gameObject.SetActive(false);
			}

			// A missing inventory entry is shown as a count of 0.
			USER_ITEM_OTHER diceDust = GameGlobal.Instance().Inventory.GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, _itemDiceDust.itemInfoID);
			if (diceDust == null)
			{
				_lblDiceDustCount.text = "0";
			}
			else
			{
				_lblDiceDustCount.text = diceDust.value.ToString();
			}
		}
	}

	public void OnClick_SellDiceDust(GameObject btnObj)
	{
		if (_view_dice_info == false)
		{
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.DICE_DUST_SELL_POPUP, arg = _itemDiceDust.itemInfoID });
		}
		else
		{
			DICE_ENCHANT_INFO diceEnchantInfo = DataManager.instance.GetDiceEnchantInfo(_itemDiceDust.itemInfoID);
			// Passes enchantValueMax minus one to the info popup; for example, a max of 5 passes
			// 4.
			util.ShowPopupItemGetInfo((int)Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, _itemDiceDust.itemInfoID, diceEnchantInfo.enchantValueMax - 1, 1);
		}
	}
}
