/*
 * Main guild screen with four tabs. Each tab's panel is created lazily under its own pivot the
 * first time its property is read. ChangeTab hides the current panel, updates the tab buttons,
 * re-initializes the chosen panel and updates the community new-post icon. Initialize resets to
 * the lobby and sends a chain of guild requests: master delegation, then owner guild info, then
 * owner info, then the rank-reward check and a lobby refresh, with each step stopping if
 * util.Disconnected(this). Member list, emblem and donation requests are sent alongside that
 * chain.
 */
using System;
using UnityEngine;

public class GUIguild : UIRootEx
{
    /// <summary>
    /// NONE is the default value of _curTab before the first ChangeTab, and _curGUI returns null
    /// for it.
    /// </summary>
    public enum TAB
    {
        NONE,
        LOBBY,
        COMMUNITY,
        EMBLEM,
        SHOP
    }

    /// <summary>
    /// Holds the four tab buttons and the community tab's new-post marker, filled once by
    /// InitComponent.
    /// </summary>
    public class Comp
    {
        public UIDefine.BtnTab _btnLobby = new UIDefine.BtnTab();

        public UIDefine.BtnTab _btnCommunity = new UIDefine.BtnTab();

        public UIDefine.BtnTab _btnEmblem = new UIDefine.BtnTab();

        public UIDefine.BtnTab _btnShop = new UIDefine.BtnTab();

        public GameObject _goCommunityNew;
    }

    private GUIguild.Comp _c = new GUIguild.Comp();

    /// <summary>
    /// Backing fields stay null until the matching property is first read; _curGUI reads these
    /// fields directly, so asking for the current panel never creates one.
    /// </summary>
    private GUIGuildLobby guiGuildLobby__;
    private GUIGuildCommunity guiGuildCommunity__;
    private GUIGuildEmblem guiGuildEmblem__;
    private GUIGuildShop guiGuildShop__;

    public GUIguild_popup_write _guiPopupWrite;

    private GUIguild.TAB _curTab;

    private bool _initialized;

    /// <summary>
    /// Returns the panel for _curTab, or null for NONE or for a tab whose panel has not been
    /// created yet.
    /// </summary>
    private MonoBehaviour _curGUI
    {
        get
        {
            if (this._curTab == GUIguild.TAB.LOBBY)
            {
                return this.guiGuildLobby__;
            }
            if (this._curTab == GUIguild.TAB.COMMUNITY)
            {
                return this.guiGuildCommunity__;
            }
            if (this._curTab == GUIguild.TAB.EMBLEM)
            {
                return this.guiGuildEmblem__;
            }
            if (this._curTab == GUIguild.TAB.SHOP)
            {
                return this.guiGuildShop__;
            }
            return null;
        }
    }

    /// <summary>
    /// Creates the lobby panel under Anchor/pivot_lobby on first access; the other three panel
    /// properties follow the same pattern with their own pivots.
    /// </summary>
    public GUIGuildLobby _guiGuildLobby
    {
        get
        {
            if (this.guiGuildLobby__ == null)
            {
                this.guiGuildLobby__ = GUIGuildLobby.Create(util.Find(base.gameObject, "Anchor/pivot_lobby", false).transform);
            }
            return this.guiGuildLobby__;
        }
    }

    private GUIGuildCommunity _guiGuildCommunity
    {
        get
        {
            if (this.guiGuildCommunity__ == null)
            {
                this.guiGuildCommunity__ = GUIGuildCommunity.Create(util.Find(base.gameObject, "Anchor/pivot_community", false).transform);
            }
            return this.guiGuildCommunity__;
        }
    }

    public GUIGuildEmblem _guiGuildEmblem
    {
        get
        {
            if (this.guiGuildEmblem__ == null)
            {
                this.guiGuildEmblem__ = GUIGuildEmblem.Create(util.Find(base.gameObject, "Anchor/pivot_emblem", false).transform);
            }
            return this.guiGuildEmblem__;
        }
    }

    public GUIGuildShop _guiGuildShop
    {
        get
        {
            if (this.guiGuildShop__ == null)
            {
                this.guiGuildShop__ = GUIGuildShop.Create(util.Find(base.gameObject, "Anchor/pivot_shop", false).transform);
            }
            return this.guiGuildShop__;
        }
    }

    /// <summary>
    /// Runs once per instance. The write popup component is added to an existing child object here,
    /// so running this again would add a second component and re-register the listeners.
    /// </summary>
    private void InitComponent()
    {
        this._c._btnLobby.Init(util.Find(base.gameObject, "Anchor/tab/btn_tab_lobby", false));
        this._c._btnCommunity.Init(util.Find(base.gameObject, "Anchor/tab/btn_tab_community", false));
        this._c._btnEmblem.Init(util.Find(base.gameObject, "Anchor/tab/btn_tab_emblem", false));
        this._c._btnShop.Init(util.Find(base.gameObject, "Anchor/tab/btn_tab_shop", false));
        this._guiPopupWrite = util.Find(base.gameObject, "Anchor/pop_wirte", false).AddComponent<GUIguild_popup_write>();
        this._c._goCommunityNew = util.Find(this._c._btnCommunity._Go, "ico_new", false);
        UIEventListener lobbyListener = UIEventListener.Get(this._c._btnLobby._Go);
        lobbyListener.onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_lobby);
        UIEventListener communityListener = UIEventListener.Get(this._c._btnCommunity._Go);
        communityListener.onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_community);
        UIEventListener emblemListener = UIEventListener.Get(this._c._btnEmblem._Go);
        emblemListener.onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_emblem);
        UIEventListener shopListener = UIEventListener.Get(this._c._btnShop._Go);
        shopListener.onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_shop);
        UIEventListener backListener = UIEventListener.Get(util.Find(base.gameObject, "AnchorTop/title_title/btn_back", false));
        backListener.onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_back);
    }

    public override void Initialize()
    {
        // Base initialization runs before any of this screen's setup.
        base.Initialize();
        if (!this._initialized)
        {
            this.InitComponent();
            this._initialized = true;
        }
        // The back-button handler is registered on every Initialize, not only the first.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0f, null);
        this._guiPopupWrite.gameObject.SetActive(false);
        // The lobby panel is created here if needed, so the donation callback below can refer to
        // it safely.
        this.ChangeTab(GUIguild.TAB.LOBBY);
        // The chain is ordered because SendGuidRankReward returns early unless the guild schedule,
        // owner guild info and owner info are all present, and the last two are fetched here. Each
        // callback checks util.Disconnected(this) first, so a reply arriving after the screen is
        // gone does nothing.
        GuildManager.instance.SendGuildMasterDelegation(delegate (bool s)
        {
            if (util.Disconnected(this))
            {
                return;
            }
            GuildManager.instance.SendOwnerGuildInfo(delegate
            {
                if (util.Disconnected(this))
                {
                    return;
                }
                GuildManager.instance.SendOwnerInfo(delegate (bool ss)
                {
                    if (util.Disconnected(this))
                    {
                        return;
                    }
                    this.SendGuidRankReward();
                    this.OnReceive_OwnerInfo();
                }, true);
            }, true);
        }, true);
        // These requests do not depend on the chain above and are sent right away.
        GuildManager.instance.SendGuildUserInfoList(null, false);
        GuildManager.instance.SendGuildEmblem(null, false);
        GuildManager.instance.SendGuildUserDonate(new Action(this._guiGuildLobby.Refresh), false);
    }

    public void ChangeTab(GUIguild.TAB tab)
    {
        GodLib.MLog.Log("-----------------ChangeTab:" + tab.ToString());
        // Hides the outgoing panel first. On the first call _curTab is NONE, so there is nothing
        // to hide.
        if (this._curGUI != null)
        {
            this._curGUI.gameObject.SetActive(false);
        }
        this._curTab = tab;
        this._c._btnLobby.SetOn(this._curTab == GUIguild.TAB.LOBBY);
        this._c._btnCommunity.SetOn(this._curTab == GUIguild.TAB.COMMUNITY);
        this._c._btnEmblem.SetOn(this._curTab == GUIguild.TAB.EMBLEM);
        this._c._btnShop.SetOn(this._curTab == GUIguild.TAB.SHOP);
        // The chosen panel's Initialize runs on every switch, even when the same tab is chosen
        // again, so each tab reloads its contents.
        if (tab == GUIguild.TAB.LOBBY)
        {
            this._guiGuildLobby.Initialize(this);
        }
        else if (tab == GUIguild.TAB.COMMUNITY)
        {
            this._guiGuildCommunity.Initialize(this);
        }
        else if (tab == GUIguild.TAB.EMBLEM)
        {
            this._guiGuildEmblem.Initialize(this);
        }
        else if (tab == GUIguild.TAB.SHOP)
        {
            this._guiGuildShop.Initialize(this);
        }
        this.RefreshNewIcon();
    }

    private void RefreshNewIcon()
    {
        this._c._goCommunityNew.SetActive(GuildManager.instance.HasNewBoard());
    }

    /// <summary>
    /// Sends the guild rank-reward claim only when it is reward time and the schedule, guild and
    /// player rank names are non-empty and all equal, and the player's rewarded rank name differs
    /// from them. For example, with schedule "W1", guild "W1", player "W1" and rewarded "W0", the
    /// claim is sent; with rewarded "W1", it is not. reward_rankname is not checked for null or
    /// empty, so a missing value just compares unequal and allows the send.
    /// </summary>
    private void SendGuidRankReward()
    {
        if (GuildManager.instance._guildSchedule == null)
        {
            return;
        }
        if (GuildManager.instance._ownerGuildInfo == null)
        {
            return;
        }
        if (GuildManager.instance._ownerInfo == null)
        {
            return;
        }
        string curRankName = GuildManager.instance._guildSchedule.curRankName;
        string week_rankname = GuildManager.instance._ownerGuildInfo.week_rankname;
        string week_rankname2 = GuildManager.instance._ownerInfo.week_rankname;
        string reward_rankname = GuildManager.instance._ownerInfo.reward_rankname;
        if (!GuildManager.instance.IsGuildRewardTime())
        {
            return;
        }
        if (string.IsNullOrEmpty(curRankName))
        {
            return;
        }
        if (string.IsNullOrEmpty(week_rankname))
        {
            return;
        }
        if (string.IsNullOrEmpty(week_rankname2))
        {
            return;
        }
        if (week_rankname != curRankName)
        {
            return;
        }
        if (week_rankname != week_rankname2)
        {
            return;
        }
        if (week_rankname == reward_rankname)
        {
            return;
        }
        NetworkProcess.Instance().Send_CG_USE_RANK_REWARD_GUILD(week_rankname);
    }

    public void OnReceive_SendGuildUserInfoList()
    {
    }

    /// <summary>
    /// Called at the end of the request chain, so the lobby shows the freshly loaded owner data.
    /// </summary>
    public void OnReceive_OwnerInfo()
    {
        this._guiGuildLobby.Refresh();
    }

    private void OnButton_btn_back(GameObject goBtn)
    {
        // When the previous scene is guild creation, that record is cleared before going back.
        if (GameGlobal.Instance().GetPrevScene() == GameGlobal.SCENE.SCENE_GUILD_CREATE)
        {
            GameGlobal.Instance().ClearPrevScene();
        }
        GameGlobal.Instance().PrevScene();
    }

    private void OnButton_btn_lobby(GameObject go)
    {
        this.ChangeTab(GUIguild.TAB.LOBBY);
    }

    private void OnButton_btn_community(GameObject go)
    {
        this.ChangeTab(GUIguild.TAB.COMMUNITY);
    }

    private void OnButton_btn_emblem(GameObject go)
    {
        this.ChangeTab(GUIguild.TAB.EMBLEM);
    }

    private void OnButton_btn_shop(GameObject go)
    {
        this.ChangeTab(GUIguild.TAB.SHOP);
    }
}
