/*
 * Shows one siege office's name, description and icon from static data, and the holding guild's
 * name, master and flag from SiegeManager's cached data. The office ID comes from the popup arg.
 * The buttons open the time-table, reward and auction-result popups, each passed the same office
 * ID. The guild-info popup instead receives the holding guild's info after it opens.
 */
using UnityEngine;

public class POPUP_siege_popup_office_info : POPUP_Base
{
    private class Comp
    {
        public UITexture _texIcon;
        public UILabel _lblOfficeName;
        public UILabel _lblOfficeDesc;

        public UITexture _texFlag;
        public UILabel _lblGuildName;
        public UILabel _lblGuildMasterName;
    }


    common.def.siege.branch_office_name _curOfficeID;
    Comp _c = new Comp();

    void InitComponent()
    {
        _c._texIcon = util.GetComponent<UITexture>(gameObject, "Anchor/chapter_info/icon_city");
        _c._lblOfficeName = util.GetComponent<UILabel>(gameObject, "Anchor/chapter_info/name");
        _c._lblOfficeDesc = util.GetComponent<UILabel>(gameObject, "Anchor/chapter_info/label_dicrip");

        _c._texFlag = util.GetComponent<UITexture>(gameObject, "Anchor/guild/guild/national_flag/flag");
        _c._lblGuildName = util.GetComponent<UILabel>(gameObject, "Anchor/guild/guild/name/label_guildname");
        _c._lblGuildMasterName = util.GetComponent<UILabel>(gameObject, "Anchor/guild/guild/name/label_name");

        UIEventListener.Get(util.Find(gameObject, "Anchor/chapter_info/left/btn_reward_view")).onClick = OnButton_btn_reward_view;
        UIEventListener.Get(util.Find(gameObject, "Anchor/chapter_info/left/btn_timeguide")).onClick = OnButton_btn_time_table;
        UIEventListener.Get(util.Find(gameObject, "Anchor/chapter_info/left/btn_biding_info")).onClick = OnButton_btn_biding_info;
        UIEventListener.Get(util.Find(gameObject, "Anchor/guild/btn_reward_view")).onClick = OnButton_btn_guild_info;

        _cbClickBackBoard = OnButton_btn_close;
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        // The arg must be a boxed branch_office_name, or the cast throws.
        _curOfficeID = (common.def.siege.branch_office_name)_PopupInfo.arg;

        SIEGE_OFFICE_INFO info = DataManager.instance._dicSiegeOfficeInfo.Get(_curOfficeID);
        _c._lblOfficeName.text = StringManager.Instance().GetString(info.officeName);
        _c._lblOfficeDesc.text = StringManager.Instance().GetString(info.officeDesc);

        string iconPath = SiegeManager.GetOfficeIconPath(_curOfficeID, true);
        UtilForNGUI.SetTexture2(_c._texIcon, iconPath);

        SiegeManager.DATA office = SiegeManager.instance._dicData.Get(_curOfficeID);
        // Unlike the bidding-info handler, this path does no null check, so the office's cached
        // data and guild info must already exist when the popup opens.
        _c._lblGuildName.text = office._guildInfo.guildname;
        _c._lblGuildMasterName.text = office._guildInfo.nickname;
        util.SetNationalFlag(_c._texFlag, office._guildInfo.mcc);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_time_table(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.SIEGE_TIME_TABLE,
            arg = _curOfficeID
        });
    }

    void OnButton_btn_reward_view(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.SIEGE_REWARD,
            arg = _curOfficeID
        });
    }

    /// <summary>
    /// Checks run in order: a real office is selected (not na), its cached data exists, its state
    /// is at or past auction_ingress in enum order, and it has at least one auction result. Only
    /// then does the result popup open. Every failed check except missing data shows a toast;
    /// missing data returns silently.
    /// </summary>
    void OnButton_btn_biding_info(GameObject go)
    {
        if (_curOfficeID == common.def.siege.branch_office_name.na)
        {
            PopupManager.ShowToastID("siege_error_select_office");
            return;
        }

        SiegeManager sm = SiegeManager.instance;
        SiegeManager.DATA office = sm._dicData.Get(_curOfficeID);
        if (office == null)
            return;

        if (office._siegeOffice.state < common.def.siege.siege_state.auction_ingress)
        {
            PopupManager.ShowToastID("siege_error_invalid_auction_time");
            return;
        }

        if (office._lstAuctionResult.Count == 0)
        {
            PopupManager.ShowToastID("siege_error_nothing_auction");
            return;
        }
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.SIEGE_AUCTION_RESULT,
            arg = _curOfficeID
        });
        return;
    }

    void OnButton_btn_guild_info(GameObject go)
    {
        // The guild popup gets no arg. It is filled after creation through Initialize with the
        // holding guild's info, and it stays unfilled if the created object lacks
        // POPUP_guild_popup_info.
        GameObject guildGo = PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.GUILD_INFO });
        POPUP_guild_popup_info guildPopup = guildGo.GetComponent<POPUP_guild_popup_info>();
        if (guildPopup != null)
        {
            SiegeManager.DATA office = SiegeManager.instance._dicData.Get(_curOfficeID);
            guildPopup.Initialize(office._guildInfo);
        }
    }
}
