/*
 * Shows the buff table of one guild emblem passed in PopupInfo.arg: its name, its active duration,
 * and one row per change in buff value. OnInitialized caches the emblem and looks up the buff
 * entry for the guild's current level. SetGuildEmblemInfoList then rebuilds the grid, creating
 * each row from a prefab in InitializeEmblemInfoList. A row is highlighted when its value equals
 * the current level's value.
 */
using System.Collections.Generic;
using GodLib;
using UnityEngine;

public class POPUP_guild_popup_emblem_info : POPUP_Base
{
    /// <summary>
    /// Guards InitComponent, so repeated OnInitialized calls look up the components only once.
    /// </summary>
    private bool _initialized;

    private UILabel _lblSubTitle;

    private UILabel _lblActiveTime;

    private UIGrid _grid;

    private GUILD_EMBLEM_INFO info;

    private GUILD_EMBLEM_BUFF_INFO _currentLevelBuffInfo;

    public override void OnInitialized()
    {
        base.OnInitialized();
        this.info = (this._PopupInfo.arg as GUILD_EMBLEM_INFO);
        if (!this._initialized)
        {
            this.InitComponent();
            this._initialized = true;
        }
        MLog.Log("POPUP_guild_popup_emblem_info popup OnInitialized: " + this._PopupInfo.message);
        // This is the buff entry whose level equals the guild's level. InitializeEmblemInfoList
        // compares every row against it to pick the highlighted ones.
        this._currentLevelBuffInfo = DataManager.instance._guildEmblemBuffMap[this.info.emblemID].Find((GUILD_EMBLEM_BUFF_INFO x) => x.level == GuildManager.instance.GetGuildLevel());
        this.SetGuildEmblemInfoList();
        this._cbClickBackBoard = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
    }

    private void InitComponent()
    {
        this._lblSubTitle = util.GetComponent<UILabel>(util.Find(this.gameObject, "sub_title/Label", false));
        this._lblActiveTime = util.GetComponent<UILabel>(util.Find(this.gameObject, "sub_title/Label_time", false));
        this._grid = util.GetComponent<UIGrid>(util.Find(this.gameObject, "ScrollView/List", false));
        UIEventListener.Get(util.Find(this.gameObject, "btn_close", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
    }

    private void SetGuildEmblemInfoList()
    {
        this._lblSubTitle.text = StringManager.GetDisplayString(this.info.nameStringIndex, -1, -1, -1L);
        long activeTime = DataManager.instance._guildEmblemList.Find((GUILD_EMBLEM_INFO x) => x.emblemID == this.info.emblemID).activeTime;
        // activeTime is split as minutes into hours and minutes, each padded to two digits, and
        // seconds are always 00. For example, 125 gives hours 2 and minutes 5, shown as
        // "02:05:00".
        long hours = activeTime / 60L;
        string hoursText = string.Empty;
        if (hours < 10L)
        {
            hoursText = "0" + hours;
        }
        else
        {
            hoursText = hours.ToString();
        }
        long minutes = activeTime - hours * 60L;
        string minutesText = string.Empty;
        if (minutes < 10L)
        {
            minutesText = "0" + minutes;
        }
        else
        {
            minutesText = minutes.ToString();
        }
        string timeText = string.Format("{0}:{1}:00", hoursText, minutesText);
        this._lblActiveTime.text = StringManager.Instance().Format("emblem_active_time", new object[]
        {
            timeText
        });
        // Rows from an earlier initialization are destroyed before the list is rebuilt.
        for (int j = this._grid.transform.childCount - 1; j >= 0; j--)
        {
            UnityEngine.Object.Destroy(this._grid.transform.GetChild(j).gameObject);
        }
        // A row is added only when the value differs from the last row added, and both buff kinds
        // share this tracker. For example, ability values 5, 5, 8 produce rows for list positions
        // 0 and 2. Entries with neither an ability type nor a system buff ID are skipped.
        int lastValue = 0;
        for (int i = 0; i < DataManager.instance._guildEmblemBuffMap[this.info.emblemID].Count; i++)
        {
            GUILD_EMBLEM_BUFF_INFO buffInfo = DataManager.instance._guildEmblemBuffMap[this.info.emblemID][i];
            if (buffInfo.abilityType > 0)
            {
                if (lastValue != buffInfo.abilityValue)
                {
                    lastValue = buffInfo.abilityValue;
                    this.InitializeEmblemInfoList(i, buffInfo);
                }
            }
            else if (buffInfo.sysbuffID > 0 && lastValue != buffInfo.sysbuffValue)
            {
                lastValue = buffInfo.sysbuffValue;
                this.InitializeEmblemInfoList(i, buffInfo);
            }
        }
    }

    private void InitializeEmblemInfoList(int index, GUILD_EMBLEM_BUFF_INFO buffInfo)
    {
        GameObject prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_EMBLEM_INFO_LIST") as GameObject;
        GameObject go = ResourceManager.Instantiate(prefab, this._grid.transform, this._grid.gameObject.layer, false);
        ITEM_guild_emblem_info_list item = util.GetOrAddComponent<ITEM_guild_emblem_info_list>(go);
        // The displayed level is the entry's position in the buff list plus one.
        item._level = index + 1;
        item._buffInfo = buffInfo;
        item.Initialize();
        // SetBlackOff marks the row whose value equals the current level entry's value. Both
        // checks can run on the same row.
        if (buffInfo.sysbuffID > 0 && this._currentLevelBuffInfo.sysbuffValue == buffInfo.sysbuffValue)
        {
            item.SetBlackOff();
        }
        if (buffInfo.abilityType > 0 && this._currentLevelBuffInfo.abilityValue == buffInfo.abilityValue)
        {
            item.SetBlackOff();
        }
    }

    private void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
    }
}
