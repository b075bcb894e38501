/*
 * Shows the reward from a dice treasure: the reward item's icon, name and amount next to the
 * dice's image and name. It closes itself after closeTime seconds. OnInitialized casts
 * _PopupInfo.arg to ARG, so the caller must pass one with rewardInfo, diceID and closeTime.
 * Closing runs okAction, closes a POPUP_dice_treasure_popup if one is found, then closes this
 * popup.
 */
using System.Collections;
using UnityEngine;

public class POPUP_dice_treasure_reward : POPUP_Base
{
    public class ARG
    {
        public REWARD_ITEM_INFO rewardInfo;

        /// <summary>
        /// Key into DataManager's _itemDiceMap, used for the dice image and name.
        /// </summary>
        public int diceID;

        /// <summary>
        /// Seconds AutoClose waits before closing.
        /// </summary>
        public float closeTime;
    }

    UILabel _lblItemName;
    ITEM_alltype_icon _icon;
    UILabel _lblItemCount;
    UITexture _texDiceImg;
    UILabel _lblDiceName;

    REWARD_ITEM_INFO _rewardItemInfo;

    ARG _arg = new ARG();

    void InitComponent()
    {
        _lblItemName = util.GetComponent<UILabel>(gameObject, "lblItemName");
        GameObject goInstanceIcon = util.GetComponent<PrefabInstance>(gameObject, "ItemInfo/PI_ITEM").Instance;
        _icon = util.GetOrAddComponent<ITEM_alltype_icon>(goInstanceIcon);
        _lblItemCount = util.GetComponent<UILabel>(gameObject, "ItemInfo/ItemCount/lblItemCount");
        _texDiceImg = util.GetComponent<UITexture>(gameObject, "dice/item_texture");
        _lblDiceName = util.GetComponent<UILabel>(gameObject, "dice/dice_name");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        _arg = _PopupInfo.arg as ARG;

        _rewardItemInfo = _arg.rewardInfo;

        Refresh();
    }

    void Refresh()
    {
        _icon.Initialize(_rewardItemInfo.reward_ItemType, _rewardItemInfo.reward_iteminfoID);

        // The dice entry supplies the SHOP texture name and the name string index.
        ITEM_DICE diceInfo = DataManager.instance._itemDiceMap[_arg.diceID];

        string path = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, diceInfo.prefabName);
        UtilForNGUI.SetTexture2(_texDiceImg, path);
        _lblDiceName.text = StringManager.Instance().GetString(diceInfo.nameIndex);

        _lblItemName.text = StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)_rewardItemInfo.reward_ItemType, _rewardItemInfo.reward_iteminfoID);

        // @ Refactor - Item일 경우는 장비도 포함인데... 어떻게 판단하는지는.
        if (_rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
            _lblItemCount.text = StringManager.Instance().GetStringFromMoney(_rewardItemInfo.reward_iteminfo_value);
        else
            _lblItemCount.text = _rewardItemInfo.reward_iteminfo_value.ToString();

        // Each Refresh starts a new auto-close timer.
        StartCoroutine(AutoClose());
    }

    IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(_arg.closeTime);
        ClosePopup();
    }

    public void ClosePopup()
    {
        // ClosePopup is public and AutoClose also calls it; okAction runs on each call, before any
        // popup closes.
        if(_PopupInfo.okAction != null)
            _PopupInfo.okAction();

        // POPUP_dice_treasure_popup.
        var popup = GUIManager.Instance.GetPopupRoot<POPUP_dice_treasure_popup>();
        if (popup != null)
            popup.OnButton_btnClose(null);

        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
    }
}
