/*
 * Shows up to four guild match time windows of the week, plus the reward time, taken from
 * GuildManager's schedule. Refresh turns each window's offsets from the week start into local
 * seconds by adding the UTC difference. It then fills the day-of-week and hour:minute labels.
 * Rounds whose start offset is -1 are hidden.
 */
using UnityEngine;

public class POPUP_guild_popup_hottime : POPUP_Base
{
    private class Item
    {
        public GameObject _go;

        public MojitoLocalize _mllRound;

        public MojitoLocalize _mllTime;
    }

    private MojitoLocalize _mllRewardTime;

    /// <summary>
    /// There is one slot per round, matched to the children "turn1" to "turn4".
    /// </summary>
    private POPUP_guild_popup_hottime.Item[] _items = new POPUP_guild_popup_hottime.Item[4];

    private void InitComponent()
    {
        UIEventListener.Get(util.Find(this.gameObject, "btn_close", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
        for (int i = 0; i < this._items.Length; i++)
        {
            this._items[i] = new POPUP_guild_popup_hottime.Item();
            this._items[i]._go = util.Find(this.gameObject, string.Format("TurnBox/grid/turn{0}", i + 1), false);
            this._items[i]._mllRound = util.GetComponent<MojitoLocalize>(this._items[i]._go, "TurnLabel", false);
            this._items[i]._mllTime = util.GetComponent<MojitoLocalize>(this._items[i]._go, "TimeLabel", false);
        }
        this._mllRewardTime = util.GetComponent<MojitoLocalize>(this.gameObject, "ReWardTime/TimeLabel", false);
        this._cbClickBackBoard = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        this.InitComponent();
        this.Refresh();
    }

    private void Refresh()
    {
        // This is the local difference from UTC in minutes, scaled to seconds by
        // TimeManager.MIN_SEC, and added to every shown time.
        long utcOffsetSecs = TimeManager.MIN_SEC * (long)TimeManager.GetLocalDateDiffMinutesUTC();
        GuildWeekRankInfo guildSchedule = GuildManager.instance._guildSchedule;
        for (long round = 0L; round < 4L; round += 1L)
        {
            // A start offset of -1 marks an unused round, whose row is hidden.
            if (guildSchedule.matchableSeconds[round, 0] == -1)
            {
                this._items[round]._go.SetActive(false);
            }
            else
            {
                // Each window time is the UTC offset plus the week start plus the round's offset:
                // column 0 holds the start and column 1 the end.
                long startSecs = utcOffsetSecs + guildSchedule.thisWeekStartTime + guildSchedule.matchableSeconds[round, 0];
                long endSecs = utcOffsetSecs + guildSchedule.thisWeekStartTime + guildSchedule.matchableSeconds[round, 1];
                string dayOfWeekString = StringManager.Instance().GetDayOfWeekString(TimeManager.ToDayOfWeek(startSecs));
                // The day of week comes from the full start value. The remainder modulo DAY_SEC
                // gives the time of day shown as hours and minutes.
                string startTime = StringManager.Instance().TimeToStrHM(startSecs % TimeManager.DAY_SEC);
                string endTime = StringManager.Instance().TimeToStrHM(endSecs % TimeManager.DAY_SEC);
                this._items[round]._go.SetActive(true);
                // Round numbers are shown from 1, although the array index starts at 0.
                this._items[round]._mllRound.Set(new object[]
                {
                    round + 1L
                });
                this._items[round]._mllTime.Set(new object[]
                {
                    dayOfWeekString,
                    startTime,
                    endTime
                });
            }
        }
        // The reward time counts rewardHour hours from the week end rather than the week start,
        // and is then split into a day and a time of day like the rounds.
        long rewardSecs = utcOffsetSecs + guildSchedule.thisWeekEndTime + guildSchedule.rewardHour * TimeManager.HOUR_SEC;
        long timeOfDay = rewardSecs % TimeManager.DAY_SEC;
        string dayOfWeekString2 = StringManager.Instance().GetDayOfWeekString(TimeManager.ToDayOfWeek(rewardSecs));
        string time = StringManager.Instance().TimeToStrHM(timeOfDay);
        this._mllRewardTime.Set(new object[]
        {
            dayOfWeekString2,
            time
        });
    }

    private void OnButton_btn_close(GameObject goBtn)
    {
        PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
    }
}
