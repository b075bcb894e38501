/*
 * Shows a single reward, with its name, count, item texture, description and title sprite, taken
 * from the Arg in the popup info. Confirming requests the mail list, refreshes the mission popup
 * if it is open, refreshes the lobby reward marker and closes. Start fills the labels that
 * InitComponent looks up during OnInitialized.
 */
using UnityEngine;

public class POPUP_common_popup_mission_achievements_rewarded : POPUP_Base
{
    public class Arg
    {
        public REWARD_ITEM_INFO reward;
        public string desc;
        public string spriteName;
    }

    /// <summary>
    /// These sprite names can be passed as Arg.spriteName to choose the title graphic.
    /// </summary>
    public const string SpriteName_MISSION_ACHIEVEMENT = "mission_title_achievement";
    public const string SpriteName_MISSION_COMPLETE = "mission_title_mission";

    private UILabel _lblRewardName;
    private UILabel _lblItemCount;
    private UILabel _lblDesc;
    private UITexture _txtrItem;
    private UISprite _sprtTitle;

    private void Start()
    {
        var arg = (Arg)_PopupInfo.arg;
        _lblRewardName.text = StringManager.Instance().GetItemCountString(arg.reward);

        // The count is the raw value, except that the JOY item type is shown in money format.
        string countString = arg.reward.reward_iteminfo_value.ToString();
        if (arg.reward.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
        {
            countString = StringManager.Instance().GetStringFromMoney(arg.reward.reward_iteminfo_value);
        }
        _lblItemCount.text = countString;
        _lblDesc.text = arg.desc;
        _sprtTitle.spriteName = arg.spriteName;

        string texFileName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)arg.reward.reward_ItemType, arg.reward.reward_iteminfoID);
        UtilForNGUI.SetTexture2(_txtrItem, texFileName);
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // The back button and back-board clicks both act as confirm, so they follow the same
        // refresh-and-close path.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_confirm");
        _cbClickBackBoard = OnButton_btn_confirm;
    }

    private void InitComponent()
    {
        _lblRewardName = util.GetComponent<UILabel>(gameObject, "ItemInfo/lblItemName");
        _lblItemCount = util.GetComponent<UILabel>(gameObject, "ItemInfo/ItemCount/lblItemCount");
        _lblDesc = util.GetComponent<UILabel>(gameObject, "lblDesc");
        _txtrItem = util.GetComponent<UITexture>(gameObject, "ItemInfo/Item/item_texture");
        _sprtTitle = util.GetComponent<UISprite>(gameObject, "Title/sprite");
    }

    public void OnButton_btn_confirm(GameObject btnobj)
    {
        NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();

        // The as-cast gives null when no mission popup of that type is registered, and the refresh
        // is then skipped.
        var popupRoot = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MISSION) as POPUP_common_popup_mission_achievements;
        if (popupRoot != null)
        {
            popupRoot.Refresh();
        }

        GameGlobal.Instance()._missionManager.RefreshLobbyMissionRewardAbleIcon();

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
