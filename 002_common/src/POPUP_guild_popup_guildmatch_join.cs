/*
 * Lists guild members and mercenaries for guild match participation in two tabs that share one
 * reusable grid. SetData builds local lists with the player's own entry first, taken from the
 * member list, or from the mercenary list when the player is hired as a mercenary. SetGuildInfo
 * fills the summary counts, and SetTab swaps the grid's prefab and row count. Each row calls back
 * into OnRefreshParticipation or OnRefreshMercenaryDismiss. These update both GuildManager's list
 * and the local copy, then redraw the counts and the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_guild_popup_guildmatch_join : POPUP_Base
{
    /// <summary>
    /// NONE is the field's initial value, so the first SetTab(GUILD) call is not skipped by the
    /// same-tab check.
    /// </summary>
    private enum TabType
    {
        NONE,
        GUILD,
        MERCENARY
    }

    private POPUP_guild_popup_guildmatch_join.TabType _currentTabType;

    private UIDefine.BtnTab _btnTabGuild = new UIDefine.BtnTab();

    private UIDefine.BtnTab _btnTabMercenary = new UIDefine.BtnTab();

    private UIGridReuse _uiGridReuse;

    private GameObject _goGuildList;

    private GameObject _goMercenaryList;

    private GameObject _goMercenaryEmpty;

    /// <summary>
    /// These are local copies used as the grid's data source. They are ordered with the player
    /// first, then the others in GuildManager's order.
    /// </summary>
    private List<GuildUserInfo> _guildUserInfoList = new List<GuildUserInfo>();

    private List<GuildMercenaryUserInfo> _guildMercenaryUserInfoList = new List<GuildMercenaryUserInfo>();

    public override void OnInitialized()
    {
        base.OnInitialized();
        this.InitComponent();
        this.SetData();
        this.SetGuildInfo();
        this.SetTab(POPUP_guild_popup_guildmatch_join.TabType.GUILD);
    }

    private void SetData()
    {
        this._guildUserInfoList.Clear();
        this._guildMercenaryUserInfoList.Clear();
        // The player's own entry comes from the mercenary list only when the mercenary state is
        // MER_HIRED; otherwise it comes from the member list.
        bool isMercenary = GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED;
        if (!isMercenary)
        {
            this._guildUserInfoList.Add(GuildManager.instance._lstGuildUserInfo.Find((GuildUserInfo x) => x.account_seq == GameGlobal.Instance().OwnerInfo.accountSeq));
        }
        else
        {
            this._guildMercenaryUserInfoList.Add(GuildManager.instance._lstGuildMercenaryUserInfo.Find((GuildMercenaryUserInfo x) => x.userInfo.userkey == GameGlobal.Instance().OwnerInfo.accountSeq));
        }
        int count = GuildManager.instance._lstGuildUserInfo.Count;
        for (int i = 0; i < count; i++)
        {
            // The player's own entry was already added above. Members with the mercenary grade are
            // left out of the member tab.
            if (GuildManager.instance._lstGuildUserInfo[i].account_seq != GameGlobal.Instance().OwnerInfo.accountSeq && GuildManager.instance._lstGuildUserInfo[i].grade != Define.GUILD_USER_GRADE.GUILD_USER_MERCENARY)
            {
                this._guildUserInfoList.Add(GuildManager.instance._lstGuildUserInfo[i]);
            }
        }
        count = GuildManager.instance._lstGuildMercenaryUserInfo.Count;
        for (int j = 0; j < count; j++)
        {
            // The mercenary tab takes every mercenary except the player, who may already be at the
            // front.
            if (GuildManager.instance._lstGuildMercenaryUserInfo[j].userInfo.userkey != GameGlobal.Instance().OwnerInfo.accountSeq)
            {
                this._guildMercenaryUserInfoList.Add(GuildManager.instance._lstGuildMercenaryUserInfo[j]);
            }
        }
    }

    private void InitComponent()
    {
        this._btnTabGuild.Init(util.Find(this.gameObject, "tab/tab_guild_member", false), null, null);
        this._btnTabMercenary.Init(util.Find(this.gameObject, "tab/tab_mercenary", false), null, null);
        GameObject go = util.Find(this.gameObject, "list/ScrollView/Grid", false);
        this._uiGridReuse = util.GetOrAddComponent<UIGridReuse>(go);
        this._uiGridReuse.Clear();
        // Both row prefabs are only loaded here. SetTab assigns one of them to the grid each time
        // the tab changes.
        this._goGuildList = (ResourceManager.Load("Prefab/GUI/Guild/GUILD_POPUP_GUILDMATCH_JOIN_MEMBER") as GameObject);
        this._goMercenaryList = (ResourceManager.Load("Prefab/GUI/Guild/GUILD_POPUP_GUILDMATCH_JOIN_MERCENARY") as GameObject);
        this._goMercenaryEmpty = util.Find(this.gameObject, "list/empty", false);
        this._goMercenaryEmpty.SetActive(false);
        UIEventListener.Get(this._btnTabGuild._Go).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_tab_guild_member);
        UIEventListener.Get(this._btnTabMercenary._Go).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_tab_mercenary);
        UIEventListener.Get(util.Find(this.gameObject, "btn_guide", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_guide);
        UIEventListener.Get(util.Find(this.gameObject, "btn_close", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
    }

    private void OnButton_btn_tab_guild_member(GameObject go)
    {
        this.SetTab(POPUP_guild_popup_guildmatch_join.TabType.GUILD);
    }

    private void OnButton_btn_tab_mercenary(GameObject go)
    {
        this.SetTab(POPUP_guild_popup_guildmatch_join.TabType.MERCENARY);
    }

    private void OnButton_btn_guide(GameObject go)
    {
        POPUP_map_popup_guide.ARG arg = new POPUP_map_popup_guide.ARG();
        arg._guideType = POPUP_map_popup_guide.GUIDE_TYPE.MERCENARY;
        arg._mapID = -1;
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.MAP_POPUP_GUIDE,
            arg = arg
        });
    }

    private void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
    }

    private void SetGuildInfo()
    {
        int user_count_cur = GuildManager.instance._ownerGuildInfo.user_count_cur;
        UILabel lblMemberTotal = util.GetComponent<UILabel>(this.gameObject, "tab/info/label_member_total/lb_num", false);
        // The "00" format pads to two digits, so 7 shows as "07".
        lblMemberTotal.text = user_count_cur.ToString("00");
        // The off count comes from the member list's participation flags, while the total comes
        // from the guild info. The "on" number is the difference between the two.
        int offCount = 0;
        int count = GuildManager.instance._lstGuildUserInfo.Count;
        for (int i = 0; i < count; i++)
        {
            if (!GuildManager.instance._lstGuildUserInfo[i].participate_guild_game)
            {
                offCount++;
            }
        }
        UILabel lblMatchOff = util.GetComponent<UILabel>(this.gameObject, "tab/info/label_match_off/lb_num", false);
        lblMatchOff.text = offCount.ToString("00");
        UILabel lblMatchOn = util.GetComponent<UILabel>(this.gameObject, "tab/info/label_match_on/lb_num", false);
        lblMatchOn.text = (user_count_cur - offCount).ToString("00");
        UILabel lblMercenaryMax = util.GetComponent<UILabel>(this.gameObject, "tab/info/label_mercenary_max/lb_num", false);
        // The mercenary maximum is fixed at 10 here and also caps the usable count below.
        lblMercenaryMax.text = 10.ToString("00");
        int mercenaryCount = GuildManager.instance._lstGuildMercenaryUserInfo.Count;
        UILabel lblMercenaryCurrent = util.GetComponent<UILabel>(this.gameObject, "tab/info/label_mercenary_current/lb_num", false);
        lblMercenaryCurrent.text = mercenaryCount.ToString("00");
        // The usable count is the smaller of 10 and the free member slots, minus the current
        // mercenaries. For example, max 30, current 25 and 5 off gives 20 participating and 10
        // free, so min(10, 10) = 10; with 3 mercenaries that leaves 7, shown as "07".
        int freeSlots = GuildManager.instance._ownerGuildInfo.user_count_max - (user_count_cur - offCount);
        int usable = Math.Min(10, freeSlots) - mercenaryCount;
        UILabel lblUsable = util.GetComponent<UILabel>(this.gameObject, "tab/info/label_usable/lb_num", false);
        lblUsable.text = usable.ToString("00");
    }

    private void SetTab(POPUP_guild_popup_guildmatch_join.TabType tabType)
    {
        // Selecting the tab that is already active returns early, so the grid is not rebuilt.
        if (this._currentTabType != tabType)
        {
            this._currentTabType = tabType;
        }
        else
        {
            return;
        }
        // The grid is cleared before its prefab is swapped, so rows of the other tab's type are
        // not reused.
        this._uiGridReuse.Clear();
        this._goMercenaryEmpty.SetActive(false);
        if (this._currentTabType == POPUP_guild_popup_guildmatch_join.TabType.GUILD)
        {
            this._btnTabGuild.SetOn(true);
            this._btnTabMercenary.SetOn(false);
            this._uiGridReuse._Prefab = this._goGuildList;
            // The grid is given the row callback first, then sized to the current tab's list.
            this._uiGridReuse.Initialize(new Action<int, GameObject>(this.OnGridItemActive), false);
            this._uiGridReuse.ResetPosition(this._guildUserInfoList.Count);
        }
        else if (this._currentTabType == POPUP_guild_popup_guildmatch_join.TabType.MERCENARY)
        {
            this._btnTabGuild.SetOn(false);
            this._btnTabMercenary.SetOn(true);
            this._uiGridReuse._Prefab = this._goMercenaryList;
            this._uiGridReuse.Initialize(new Action<int, GameObject>(this.OnGridItemActive), false);
            this._uiGridReuse.ResetPosition(this._guildMercenaryUserInfoList.Count);
            if (this._goMercenaryEmpty != null)
            {
                // The empty notice appears only on the mercenary tab when that list has no
                // entries.
                this._goMercenaryEmpty.SetActive(this._guildMercenaryUserInfoList.Count <= 0);
            }
        }
    }

    private void OnGridItemActive(int index, GameObject go)
    {
        // The current tab decides which list the grid index points into and which row component is
        // attached.
        if (this._currentTabType == POPUP_guild_popup_guildmatch_join.TabType.GUILD)
        {
            ITEM_guild_popup_guildmatch_join_member memberItem = util.GetOrAddComponent<ITEM_guild_popup_guildmatch_join_member>(go);
            memberItem.Init(this._guildUserInfoList[index], new Action<long, bool>(this.OnRefreshParticipation));
        }
        else if (this._currentTabType == POPUP_guild_popup_guildmatch_join.TabType.MERCENARY)
        {
            ITEM_guild_popup_guildmatch_join_mercenary mercenaryItem = util.GetOrAddComponent<ITEM_guild_popup_guildmatch_join_mercenary>(go);
            mercenaryItem.Init(this._guildMercenaryUserInfoList[index], new Action<long>(this.OnRefreshMercenaryDismiss));
        }
    }

    private void OnRefreshParticipation(long guildUserSeq, bool participation)
    {
        if (this._currentTabType == POPUP_guild_popup_guildmatch_join.TabType.GUILD)
        {
            // Both the manager's entry and the local entry are updated. SetGuildInfo counts from
            // the manager's list, while the grid rows read the local list.
            GuildUserInfo guildUserInfo = GuildManager.instance._lstGuildUserInfo.Find((GuildUserInfo x) => x.account_seq == guildUserSeq);
            guildUserInfo.participate_guild_game = participation;
            guildUserInfo = this._guildUserInfoList.Find((GuildUserInfo x) => x.account_seq == guildUserSeq);
            guildUserInfo.participate_guild_game = participation;
            this._uiGridReuse.Refresh(this._guildUserInfoList.Count);
            this.SetGuildInfo();
        }
    }

    private void OnRefreshMercenaryDismiss(long userKey)
    {
        // The local list and the counts change only when the entry was removed from GuildManager's
        // list. If no entry matches, Find yields null, Remove returns false and nothing is
        // redrawn.
        bool removed = GuildManager.instance._lstGuildMercenaryUserInfo.Remove(GuildManager.instance._lstGuildMercenaryUserInfo.Find((GuildMercenaryUserInfo x) => x.userInfo.userkey == userKey));
        if (removed)
        {
            this._guildMercenaryUserInfoList.Remove(this._guildMercenaryUserInfoList.Find((GuildMercenaryUserInfo x) => x.userInfo.userkey == userKey));
            this.SetGuildInfo();
            // The grid is resized to the shortened mercenary list.
            this._uiGridReuse.ResetPosition(this._guildMercenaryUserInfoList.Count);
        }
    }
}
