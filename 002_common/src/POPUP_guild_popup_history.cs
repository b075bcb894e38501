/*
 * Shows the guild history log in a reusable grid. OnInitialized sets up the grid, then asks
 * GuildManager to fetch the history with Refresh as the completion callback. Refresh sizes the
 * grid to GuildManager's history list, and each visible row is filled from that list by index.
 */
using System;
using UnityEngine;

public class POPUP_guild_popup_history : POPUP_Base
{
    private UIGridReuse _gridReuse;

    public override void OnInitialized()
    {
        base.OnInitialized();
        this.InitComponent();
        GuildManager.instance.SendGuildHistory(new Action(this.Refresh), false);
    }

    private void InitComponent()
    {
        this._gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(this.gameObject, "ScrollView/grid", false));
        this._gridReuse._Prefab = (ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_HISTORY_LIST") as GameObject);
        // The row prefab and callback are set before any rows are requested, since Refresh only
        // passes a count.
        this._gridReuse.Initialize(new Action<int, GameObject>(this.OnGridItemActive), true);
        this._cbClickBackBoard = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
        UIEventListener.Get(util.Find(this.gameObject, "btn_close", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
    }

    private void Refresh()
    {
        // Nothing is redrawn when util.Disconnected returns true for this popup.
        if (util.Disconnected(this))
        {
            return;
        }
        this._gridReuse.ResetPosition(GuildManager.instance._lstGuildHistoryInfo.Count);
    }

    private void OnGridItemActive(int index, GameObject go)
    {
        ITEM_guild_history_list historyItem = util.GetOrAddComponent<ITEM_guild_history_list>(go);
        GuildHistoryInfo guildHistoryInfo = GuildManager.instance._lstGuildHistoryInfo[index];
        // Rows are reused by the grid, so each one is initialized again before the new entry is
        // applied.
        historyItem.Initialize();
        historyItem.Refresh(guildHistoryInfo);
    }

    private void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
    }
}
