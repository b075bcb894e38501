/*
 * Binds one row of the invite popup to either a friend (UserInfo) or a guild member
 * (GuildUserInfo). Whichever of the two is non-null after Initialize decides the mode, and the
 * other stays null. Initialize fills in the name, level, guild name, picture and online frame.
 * Update then switches each frame between the invite button and a wait button showing the time
 * left, using the last invite time that the popup stores per account. Clicking invite shows a
 * toast and closes the popup; for someone not already in the room, it also sends the invite and
 * stamps the time.
 */
using UnityEngine;
using GodLib;

/// <summary>
/// 각 케릭별로 정보 표시
/// </summary>
public class ITEM_room_invite_friends_list : MonoBehaviour
{
    GUIRoomInvite _guiRoomInvite;
    UserInfo _info;
    GuildUserInfo _guildUserInfo;
    ITEM_UserPic _userPic;
    UILabel _lblName;
    UILabel _lblLevel;
    UILabel _lblGuildName;
    GameObject _goOn, _goOff;

    GameObject _goBtnInvite;
    GameObject _goBtnWait;
    UILabel _lblWaitTime;

    /// <summary>
    /// Update does nothing until an Initialize overload has set the row's data.
    /// </summary>
    bool _initiazlied;

    void InitComponent() {
        var prefabInst = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG");
        _userPic = util.GetOrAddComponent<ITEM_UserPic>(prefabInst.Instance);
        _lblName = util.GetComponent<UILabel>(gameObject, "name");
        _lblLevel = util.GetComponent<UILabel>(gameObject, "Lv/Label");
        _lblGuildName = util.GetComponent<UILabel>(gameObject, "guild_name");
        _lblGuildName.gameObject.SetActive(false);

        _goOn = util.Find(gameObject, "frame_on");
        _goOff = util.Find(gameObject, "frame_off");

        _goBtnInvite = util.Find(_goOn, "btn_invite");
        _goBtnWait = util.Find(_goOn, "btn_wait");
        _lblWaitTime = util.GetComponent<UILabel>(_goBtnWait, "label");

        // Both the online invite button and the offline frame's button route to the same handler.
        UIEventListener.Get(util.Find(gameObject, "frame_on/btn_invite")).onClick = this.OnButton_Btn_invite;
        UIEventListener.Get(util.Find(gameObject, "frame_off/btn_off")).onClick = this.OnButton_Btn_invite;
    }

    public void Initialize(GUIRoomInvite guiRoomInvite, UserInfo userInfo) {
        // InitComponent runs on every Initialize and looks the child objects up again; the click
        // handlers are assigned with =, so repeated calls replace them rather than stacking them.
        InitComponent();

        _guiRoomInvite = guiRoomInvite;
        _info = userInfo;
        _guildUserInfo = null;

        // A first-time account gets 0, so Update sees a large elapsed time and shows the invite
        // button.
        if (!_guiRoomInvite._dicLastInviteTime.ContainsKey(_info.userkey)) {
            _guiRoomInvite._dicLastInviteTime.Add(_info.userkey, 0);
        }

        SetFriendInfo();
        _initiazlied = true;
    }

    public void Initialize(GUIRoomInvite guiRoomInvite, GuildUserInfo userInfo) {
        InitComponent();

        _guiRoomInvite = guiRoomInvite;
        _guildUserInfo = userInfo;
        _info = null;

        if (!_guiRoomInvite._dicLastInviteTime.ContainsKey(_guildUserInfo.account_seq)) {
            _guiRoomInvite._dicLastInviteTime.Add(_guildUserInfo.account_seq, 0);
        }

        SetGuildInfo();
        _initiazlied = true;
    }

    void Update() {
        if (!_initiazlied) {
            return;
        }

        // Guild rows have a null _info, so the guild account_seq keys the invite time instead.
        var roomUserkey = _info != null ? _info.userkey : _guildUserInfo.account_seq;

        var cur = TimeManager.GetCurrntUTCTime();
        // For example, with INVITE_DELAY 30 and 12 elapsed, remain is 18 and the wait button shows
        // it; once elapsed reaches 30 or more, remain clamps to 0 and the invite button returns.
        var elapse = cur - _guiRoomInvite._dicLastInviteTime[roomUserkey];
        var inviteDelay = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.INVITE_DELAY);
        var remain = inviteDelay - (int)elapse;
        remain = Mathf.Max(0, remain);

        if (remain == 0) {
            _goBtnInvite.SetActive(true);
            _goBtnWait.SetActive(false);
        }
        else {
            _goBtnInvite.SetActive(false);
            _goBtnWait.SetActive(true);

            _lblWaitTime.text = StringManager.Instance().GetSpecialString("s_time_S", remain);
        }
    }

    void SetGuildInfo() {
        if (_guildUserInfo == null) {
            MLog.LogError("_guildUserInfo == null");
            return;
        }

        _lblGuildName.gameObject.SetActive(true);
        // Guild rows show the local player's guild name from GameGlobal rather than a per-member
        // value.
        _lblGuildName.text = Utility.ByteToString( GameGlobal.Instance().OwnerGuildName);
        _lblName.text = _guildUserInfo.nickname;

        // Names of accounts other than the local player switch to the Arial font.
        if (_guildUserInfo.account_seq != GameGlobal.Instance().OwnerInfo.accountSeq) {
            _lblName.UseArial = true;
        }

        _lblLevel.text = DataManager.instance.ExpToUserLevel(_guildUserInfo.exp).ToString();

        bool isOnline = _guildUserInfo.login_time > _guildUserInfo.logout_time;
        _goOn.SetActive(isOnline);
        _goOff.SetActive(!isOnline);

        _userPic.Initialize();
        _userPic.Refresh(_guildUserInfo.account_seq, _guildUserInfo.mcc);
    }

    void SetFriendInfo() {
        if (_info == null) {
            MLog.LogError("_friendInfo == null");
            return;
        }

        _lblGuildName.gameObject.SetActive(_info.guildseq > 0);
        _lblGuildName.text = _info.guildname;
        _lblName.text = _info.nickname;

        if (_info.userkey != GameGlobal.Instance().OwnerInfo.accountSeq) {
            _lblName.UseArial = true;
        }

        _lblLevel.text = DataManager.instance.ExpToUserLevel(_info.exp).ToString();

        bool isOnline = _info.login_time > _info.logout_time;
        _goOn.SetActive(isOnline);
        _goOff.SetActive(!isOnline);

        _userPic.Initialize();
        _userPic.Refresh(_info.userkey, _info.mcc);
    }

    public void OnButton_Btn_invite(GameObject btnobj) {
        // Only guild rows can stop here: a member whose participate_guild_game flag is false gets
        // a toast and no invite.
        if (_info == null && !_guildUserInfo.participate_guild_game) {
            PopupManager.ShowToastID("CHECK_GUILDMATCH_PARTICITATION");
            return;
        }

        string msg = string.Empty;
        var account_seq = _info == null ? _guildUserInfo.account_seq : _info.userkey;
        var nickname = _info == null ? _guildUserInfo.nickname : _info.nickname;

        if (GameGlobal.Instance().IsRoomUser(account_seq)) {
            msg = StringManager.Instance().GetString("ROOM_ALREADY_USER", nickname);
        }
        else {
            msg = StringManager.Instance().GetString("ROOM_INVITE", nickname);
        }

        PopupManager.ShowToast(msg, POPUP_common_popup_resize_toast.TYPE.COMMON);
        _guiRoomInvite.Hide();

        // The invite time is stamped only after the send, which starts the wait countdown in
        // Update for this account's rows.
        if (!GameGlobal.Instance().IsRoomUser(account_seq)) {
            NetworkProcess.Instance().Send_CG_INVITE_GUEST(account_seq);
            _guiRoomInvite._dicLastInviteTime[account_seq] = TimeManager.GetCurrntUTCTime();
        }
    }
}
