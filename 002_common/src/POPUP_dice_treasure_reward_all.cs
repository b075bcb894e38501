/*
 * Shows one dice-treasure reward: the dice image and name, the reward icon, item name and count,
 * then plays the open animation. Refresh is called per reward after OnInitialized has bound the
 * components, and on the last reward it starts a one-second auto-close. ClosePopup runs okAction,
 * closes any open dice treasure popup through that popup's close handler, then closes itself.
 */
using UnityEngine;
using System.Collections;

public class POPUP_dice_treasure_reward_all : POPUP_Base
{
	private UILabel							_lblItemName			= null;
	private ITEM_alltype_icon				_icon					= null;
	private UILabel							_lblItemCount			= null;
	private UITexture						_texDiceImg				= null;
	private UILabel							_lblDiceName			= null;

	private void InitComponent()
	{
		_lblItemName						= util.GetComponent<UILabel>(gameObject, "lblItemName");
		// The PrefabInstance is initialized before its Instance is read, so the icon component is
		// attached to the spawned object.
		util.GetComponent<PrefabInstance>(gameObject, "ItemInfo/PI_ITEM").Initialize();
		_icon								= util.GetOrAddComponent <ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "ItemInfo/PI_ITEM").Instance);
		_lblItemCount						= util.GetComponent<UILabel>(gameObject, "ItemInfo/ItemCount/lblItemCount");

		_texDiceImg							= util.GetComponent<UITexture>(gameObject, "dice/item_texture");
		_lblDiceName						= util.GetComponent<UILabel>(gameObject, "dice/dice_name");
	}
	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
	}

	public void Refresh(int diceId, REWARD_ITEM_INFO rewardItemInfo, bool isLast)
	{
		_icon.Initialize(rewardItemInfo);

		// 기존UI에서 가져옴.
		ITEM_DICE rewardItemDice							= DataManager.instance._itemDiceMap[diceId];
		string diceImgTexName								= StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, rewardItemDice.prefabName);
		UtilForNGUI.SetTexture2(_texDiceImg					,	diceImgTexName															);
		_lblDiceName.text									= StringManager.Instance().GetString(rewardItemDice.nameIndex);
		_lblItemName.text									= StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)rewardItemInfo.reward_ItemType, rewardItemInfo.reward_iteminfoID);
		// JOY amounts use money formatting; other types print the raw value.
		if (rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
			_lblItemCount.text								= StringManager.Instance().GetStringFromMoney(rewardItemInfo.reward_iteminfo_value);
		else
			_lblItemCount.text								= rewardItemInfo.reward_iteminfo_value.ToString();

		GetComponent<Animation>().Play("common_popup_in");

		// Only the last reward closes itself; calls with isLast false leave the popup open.
		if(isLast)
			StartCoroutine(AutoClose());
	}

	private  IEnumerator AutoClose()
	{
		yield return new WaitForSeconds(1f);
		ClosePopup();
	}

	public void ClosePopup()
	{
		if(_PopupInfo.okAction != null)
			_PopupInfo.okAction();

		POPUP_dice_treasure_popup diceTreasureRoot = GUIManager.Instance.GetPopupRoot<POPUP_dice_treasure_popup>();
		if(diceTreasureRoot != null)
		{
			// Goes through the treasure popup's own close handler, which also runs that popup's
			// okAction.
			diceTreasureRoot.OnButton_btnClose(null);
		}

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
