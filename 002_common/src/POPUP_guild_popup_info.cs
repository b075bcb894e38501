/*
 * Shows a guild's public profile: flag, name, master, member count, description and weekly rank.
 * Unlike popups that fill themselves in OnInitialized, it is filled by Initialize(GuildInfo).
 * Initialize runs InitComponent itself and then writes every field from the given info. The master
 * view button opens the guild user info popup with the same GuildInfo.
 */
using UnityEngine;

public class POPUP_guild_popup_info : POPUP_Base
{
    private UITexture _texGuildFlag;

    private UILabel _lblGuildName;

    private UILabel _lblGuildMasterNick;

    private UILabel _lblGuildMemberCount;

    private UILabel _lblGuildAbout;

    private UITexture _texGuildRankGradeIco;

    private UILabel _lblGuildRank;

    private UILabel _lblGuildRankPoint;

    private GuildInfo _guildInfo;

    private void InitComponent()
    {
        this._texGuildFlag = util.GetComponent<UITexture>(this.gameObject, "guild_title/national_flag/flag", false);
        this._lblGuildName = util.GetComponent<UILabel>(this.gameObject, "guild_title/Label", false);
        // UseArial is set only on the three labels that show guild-supplied text: the name, the
        // master nickname and the description.
        this._lblGuildName.UseArial = true;
        this._lblGuildMasterNick = util.GetComponent<UILabel>(this.gameObject, "guild_master/master/name", false);
        this._lblGuildMasterNick.UseArial = true;
        this._lblGuildMemberCount = util.GetComponent<UILabel>(this.gameObject, "guild_master/member/name", false);
        this._lblGuildAbout = util.GetComponent<UILabel>(this.gameObject, "guild_info/Label", false);
        this._lblGuildAbout.UseArial = true;
        this._texGuildRankGradeIco = util.GetComponent<UITexture>(this.gameObject, "rank/medal/Texture", false);
        this._lblGuildRank = util.GetComponent<UILabel>(this.gameObject, "rank/label_rank", false);
        this._lblGuildRankPoint = util.GetComponent<UILabel>(this.gameObject, "rank/label_point", false);
        UIEventListener.Get(util.Find(this.gameObject, "guild_master/btn_view", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_user_info);
        UIEventListener.Get(util.Find(this.gameObject, "btn_close", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
        // Tapping the back board closes the popup like the close button does.
        this._cbClickBackBoard = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
    }

    public void Initialize(GuildInfo info)
    {
        this.InitComponent();
        // The info is kept so the master view button can pass it on.
        this._guildInfo = info;
        util.SetNationalFlag(this._texGuildFlag, info.mcc, false);
        this._lblGuildName.text = info.guildname;
        this._lblGuildMasterNick.text = info.nickname;
        // NGUI color tags give the current count and the "/ max" part different colors. For
        // example, 12 of 30 becomes "[ffde47]12[-] [f3edcb]/ 30[-]".
        this._lblGuildMemberCount.text = string.Format("[ffde47]{0}[-] [f3edcb]/ {1}[-]", info.user_count_cur, info.user_count_max);
        this._lblGuildAbout.text = info.about;
        // The rank and points are shown only when the guild takes part in this week's ranking;
        // otherwise both show "-". The rank icon is set in either case.
        if (info.IsJoinThisWeekRank())
        {
            // The rank is turned into an ordinal string and placed into the "r_RankStringIndex2"
            // template.
            string ordinal = StringManager.GetOrdinalNumber(info.rank);
            this._lblGuildRank.text = StringManager.Instance().GetSpecialString("r_RankStringIndex2", ordinal, null, null, null);
            this._lblGuildRankPoint.text = StringManager.Instance().GetStringFromMoney(info.week_rankpoint, true);
        }
        else
        {
            this._lblGuildRank.text = "-";
            this._lblGuildRankPoint.text = "-";
        }
        util.SetGuildRankIco(this._texGuildRankGradeIco, info.GetRankRewardGuildInfo());
    }

    private void OnButton_btn_close(GameObject goBtn)
    {
        PopupManager.ClosePopupEx(this._PopupInfo, this.gameObject);
    }

    private void OnButton_btn_user_info(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.GUILD_USER_INFO,
            arg = this._guildInfo
        });
    }
}
