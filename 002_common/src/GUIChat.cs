/*
 * Chat popup with four tabs (out-of-game channel, guild, in-game all and in-game team). It sends
 * submitted input to the sender that matches the current tab and receives incoming text through
 * the Add methods into one text list per tab. Initialize must run first: it fills the Comp struct
 * by fixed child paths, wires the handlers, hides the popup and picks the starting tab from the
 * scene and play type. Show reactivates the popup and refreshes the channel label from the stored
 * room ID. Close plays an out-animation in CoClose, with _isClosing keeping repeated requests from
 * stacking. On the channel tab the channel button opens the GUIChatMoveRoom popup, which is
 * created here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIChat : MonoBehaviour
{
	/// <summary>
	/// -1 means no channel; SetRoomID then blanks both channel labels.
	/// </summary>
	private long _roomID = -1;
    private GUIChatMoveRoom _guiChatMoveRoom;
    private TAB_TYPE _tabType;
    /// <summary>
    /// Comp is a struct held in a field, so calls made through this._c change the field itself.
    /// Copying it to a local would split the cached references.
    /// </summary>
    private Comp _c = new Comp();
    /// <summary>
    /// Time of the last tap on the channel text list, used with _clickCount to detect a run of
    /// quick taps.
    /// </summary>
    private float _lastClickContentsTime = 0;
    private int _clickCount = 0;
    /// <summary>
    /// True from the close request until CoClose has hidden the popup.
    /// </summary>
    private bool _isClosing = false;

    private enum TAB_TYPE
    {
        NONE = 0,
        OUTGAME = 1,
        GUILD = 2,
        INGAME_ALL = 3,
        INGAME_TEAM = 4,
    }

    /// <summary>
    /// Groups every cached UI reference. Its Initialize finds each one by a fixed path below the
    /// popup root.
    /// </summary>
    private struct Comp
    {
        public UILabel _lblChannelOn;
        public UILabel _lblChannelOff;
        public UITextListEx _tlNotice;
        public UITextListEx _tlOutGame;
        public UITextListEx _tlGuild;
        public UITextListEx _tlInGameAll;
        public UITextListEx _tlInGameTeam;
        public UIInput _uiInput;
        public GameObject _goOutGame;
        public GameObject _goGuild;
        public GameObject _goInGameAll;
        public GameObject _goInGameTeam;
        public UIGrid _gridBtn;
        public UIDefine.BtnTab _btnTabChannel;
        public UIDefine.BtnTab _btnTabAll;
        public UIDefine.BtnTab _btnTabTeam;
        public UIDefine.BtnTab _btnTabGuild;
        
        public void Initialize(GameObject go)
        {
            this._btnTabChannel = new UIDefine.BtnTab();
            this._btnTabAll = new UIDefine.BtnTab();
            this._btnTabTeam = new UIDefine.BtnTab();
            this._btnTabGuild = new UIDefine.BtnTab();

            this._gridBtn = util.GetComponent<UIGrid>(go, "btns", false);

            this._btnTabChannel.Init(util.Find(go, "btns/btn_channel", false), null);
            this._btnTabGuild.Init(util.Find(go, "btns/btn_guild", false), null);
            this._btnTabAll.Init(util.Find(go, "btns/btn_all", false), null);
            this._btnTabTeam.Init(util.Find(go, "btns/btn_team", false), null);

            this._lblChannelOn = util.GetComponent<UILabel>(go, "btns/btn_channel/on/label", false);
            this._lblChannelOff = util.GetComponent<UILabel>(go, "btns/btn_channel/off/label", false);

            this._goOutGame = util.Find(go, "chat_read/outgame", false);
            this._goGuild = util.Find(go, "chat_read/guild", false);
            this._goInGameAll = util.Find(go, "chat_read/all", false);
            this._goInGameTeam = util.Find(go, "chat_read/team", false);

            this._tlNotice = util.GetComponent<UITextListEx>(go, "chat_read/lblNotice", false);
            this._tlOutGame = util.GetComponent<UITextListEx>(this._goOutGame, "lblContents", false);
            this._tlGuild = util.GetComponent<UITextListEx>(this._goGuild, "lblContents", false);
            this._tlInGameAll = util.GetComponent<UITextListEx>(this._goInGameAll, "lblContents", false);
            this._tlInGameTeam = util.GetComponent<UITextListEx>(this._goInGameTeam, "lblContents", false);

            // Every chat list, the notice list included, is switched to Arial, and all of them
            // start empty.
            this._tlNotice.textLabel.UseArial = true;
            this._tlOutGame.textLabel.UseArial = true;
            this._tlGuild.textLabel.UseArial = true;
            this._tlInGameAll.textLabel.UseArial = true;
            this._tlInGameTeam.textLabel.UseArial = true;

            this._tlOutGame.textLabel.text = string.Empty;
            this._tlGuild.textLabel.text = string.Empty;
            this._tlInGameAll.textLabel.text = string.Empty;
            this._tlInGameTeam.textLabel.text = string.Empty;
            this._tlNotice.textLabel.text = string.Empty;

            this._uiInput = util.GetComponent<UIInput>(go, "Input", false);
        }
    }
	
	/// <summary>
	/// The popup starts hidden. In the game scene it opens on the team tab for team play and on the
	/// guild tab otherwise; outside the game scene it opens on the channel tab.
	/// </summary>
	public void Initialize()
    {
        this.InitComponent();
        this.gameObject.SetActive(false);

        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
            {
                this.SetTabType(TAB_TYPE.INGAME_TEAM);
            }
            else
            {
                this.SetTabType(TAB_TYPE.GUILD);
            }
        }
        else
        {
            this.SetTabType(TAB_TYPE.OUTGAME);
        }
    }
    
    private void InitComponent()
    {
        this._c.Initialize(this.gameObject);

        GameObject goChangeRoomPopup = util.Find(this.gameObject, "ChangeRoomPopup", false);
        // The move-room popup is added at runtime, so it is initialized here by hand.
        this._guiChatMoveRoom = goChangeRoomPopup.AddComponent<GUIChatMoveRoom>();
        this._guiChatMoveRoom.Initialize();

        // 입력창에서 엔터 이벤트 설정
        this._c._uiInput.onSubmit = new List<EventDelegate> { new EventDelegate(this.OnSubmit) };

        UIEventListener.Get(util.Find(this.gameObject, "btn_close", false)).onClick = this.OnButton_Close;
        // Tapping the blocking background closes the popup the same way as the close button.
        UIEventListener.Get(util.Find(this.gameObject, "BlockTouch", false)).onClick = this.OnButton_Close;

        UIEventListener.Get(this._c._btnTabChannel._Go).onClick = this.OnButton_Channel;
        UIEventListener.Get(this._c._btnTabAll._Go).onClick = this.OnButton_All;
        UIEventListener.Get(this._c._btnTabTeam._Go).onClick = this.OnButton_Team;
        UIEventListener.Get(this._c._btnTabGuild._Go).onClick = this.OnButton_Guild;
        // Only the channel tab's list listens for taps; OnButton_contents uses them to copy the
        // text.
        UIEventListener.Get(this._c._tlOutGame.gameObject).onClick = this.OnButton_contents;
    }

    /// <summary>
    /// 탭타입을 바꾼다
    /// </summary>
    /// <param name="tabType"></param>
    private void SetTabType(TAB_TYPE tabType)
    {
        // Button visibility depends on the scene: outside the game, the channel and guild buttons
        // show; in the game, guild and all show, plus team for team play only. Reposition re-lays
        // out the grid after buttons are shown or hidden.
        this._tabType = tabType;

        bool inGameScene = (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME); 
        bool playTypeTeam = PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);

        this._c._btnTabChannel._Go.SetActive(inGameScene == false);
        this._c._btnTabGuild._Go.SetActive(true);
        this._c._btnTabAll._Go.SetActive(inGameScene);
        this._c._btnTabTeam._Go.SetActive(inGameScene && playTypeTeam);

        this._c._btnTabChannel.SetOn(tabType == TAB_TYPE.OUTGAME);
        this._c._btnTabGuild.SetOn(tabType == TAB_TYPE.GUILD);
        this._c._btnTabAll.SetOn(tabType == TAB_TYPE.INGAME_ALL);
        this._c._btnTabTeam.SetOn(tabType == TAB_TYPE.INGAME_TEAM);

        this._c._goOutGame.SetActive(tabType == TAB_TYPE.OUTGAME);
        this._c._goGuild.SetActive(tabType == TAB_TYPE.GUILD);
        this._c._goInGameAll.SetActive(tabType == TAB_TYPE.INGAME_ALL);
        this._c._goInGameTeam.SetActive(tabType == TAB_TYPE.INGAME_TEAM);

        this._c._gridBtn.Reposition();
    }

    /// <summary>
    /// 메시지 전송을 한다.
    /// </summary>
    public void OnSubmit()
    {
        // The player's level comes from their experience. The channel tab needs level >= the
        // limit; otherwise a toast shows the limit.
        int chatLimitLevel = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHAT_LIMIT_LEVEL);
        int Level = util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp);

        if (this._tabType == TAB_TYPE.OUTGAME)
        {
            if (Level >= chatLimitLevel)
            {
                ChatManager.Instance.SendChat(this._c._uiInput.value);
            }
            else
            {
                PopupManager.ShowToastID("Chat_Level_Block", new object[] { chatLimitLevel });
            }
        }
        else if (this._tabType == TAB_TYPE.GUILD)
        {
            // 길드에 가입해야 전송가능
            if (GameGlobal.Instance().OwnerGuildSeq <= 0)
            {
                PopupManager.ShowToastID("s_guild_chat_message3");
            }
            else
            {
                GuildChatManager.Instance.SendGuildChat(this._c._uiInput.value);

                if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT)
                {
                    // 길드 아지트에서는 보내고 바로 창을 닫는다.
                    this.gameObject.SetActive(false);
                }
            }
        }
        else if (this._tabType == TAB_TYPE.INGAME_ALL)
        {
            // The flag chooses the audience: false sends to all players, and true sends to the
            // team only.
            NetworkProcess.Instance().Send_CG_INGAME_CHAT(this._c._uiInput.value, false);
        }
        else if (this._tabType == TAB_TYPE.INGAME_TEAM)
        {
            NetworkProcess.Instance().Send_CG_INGAME_CHAT(this._c._uiInput.value, true);
        }

        // 전송 후 Input의 Text를 초기화한다.
        this._c._uiInput.value = string.Empty;

        // 전송 후 채팅창의 위치를 맨 아래로 내린다.
        this._c._tlOutGame.scrollValue = 0;
        this._c._tlGuild.scrollValue = 0;
        this._c._tlInGameAll.scrollValue = 0;
        this._c._tlInGameTeam.scrollValue = 0;
    }
    
    public void ClearChat()
    {
        this._c._uiInput.value = string.Empty;
        this._c._tlGuild.Clear();
        this._c._tlOutGame.Clear();
        this._c._tlInGameAll.Clear();
        this._c._tlInGameTeam.Clear();
        this._c._tlNotice.Clear();
    }

    public void AddMegaPhone(string text)
    {
        // Notices go to their own list, outside the tab panels, and scroll to the newest line.
        this._c._tlNotice.Add(text);
        this._c._tlNotice.scrollValue = 0;
    }

    public void AddChat(string text)
    {        
        // The Add methods do not check the visible tab, so hidden tabs still collect messages.
        this._c._tlOutGame.Add(text);
    }
    public void AddGuildChat(string text)
    {
        this._c._tlGuild.Add(text);
    }
    public void AddIngameAllChat(string text)
    {
        this._c._tlInGameAll.Add(text);
    }
    public void AddIngameTeamChat(string text)
    {
        this._c._tlInGameTeam.Add(text);
    }

    /// <summary>
    /// Example: roomID 12 is formatted into the "s_entering_chat2" string, and the result goes to
    /// both the on and off labels of the channel button.
    /// </summary>
    public void SetRoomID(long roomID)
    {
        this._roomID = roomID;

        if (roomID == -1)
        {
            this._c._lblChannelOn.text = string.Empty;
            this._c._lblChannelOff.text = string.Empty;
        }
        else
        {
            string broadcast = StringManager.Instance().GetString("s_entering_chat2");
            this._c._lblChannelOn.text = string.Format(broadcast, roomID);
            this._c._lblChannelOff.text = string.Format(broadcast, roomID);
        }
    }

    public void Show(bool forceGuild = false)
    {        
        this._isClosing = false;
        this.gameObject.SetActive(true);

        // Re-applies the stored room ID so the channel labels match it each time the popup opens.
        this.SetRoomID(this._roomID);

        // Forces the guild tab when asked or when in the guild hideout scene; otherwise the last
        // tab is kept.
        if(forceGuild || GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT)
        {
            this.SetTabType(TAB_TYPE.GUILD);
        }

        // Outside the game scene, the device back button is routed to OnButton_Close.
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME) BackButtonController.instance.AddComponentEvent(this, "OnButton_Close");          
    }

    public void Close()
    {
        this.OnButton_Close(null);
    }

    public void HideImmediately()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Taps that arrive while the out-animation plays are ignored. The stop before the start
    /// guarantees that only one CoClose runs.
    /// </summary>
    private void OnButton_Close(GameObject go)
    {
        if (this._isClosing)
        {
            return;
        }

        this._isClosing = true;
        this.StopCoroutine("CoClose");
        this.StartCoroutine("CoClose");
    }
    
    private IEnumerator CoClose()
    {
        yield return StartCoroutine(
            util.WaitAnimation(GetComponent<Animation>(), "common_popup_out")
            );

        this.gameObject.SetActive(false);
        // Cleared only after the popup is hidden, so the next close request is accepted again.
        this._isClosing = false;
    }

    /// <summary>
    /// On the channel tab, the button opens the room-change popup. On the guild tab, it switches
    /// back to the channel tab. Other tabs do nothing.
    /// </summary>
    private void OnButton_Channel(GameObject go)
    {
        if(this._tabType == TAB_TYPE.OUTGAME)
        {
            this._guiChatMoveRoom.Show();
        }
        else if(this._tabType == TAB_TYPE.GUILD)
        {
            this.SetTabType(TAB_TYPE.OUTGAME);
        }
    }

    private void OnButton_All(GameObject go)
    {
        this.SetTabType(TAB_TYPE.INGAME_ALL);
    }

    private void OnButton_Team(GameObject go)
    {
        this.SetTabType(TAB_TYPE.INGAME_TEAM);
    }

    private void OnButton_Guild(GameObject go)
    {
        // Without a guild the tab does not change. With one, the tab switches and the guild chat
        // server is connected if it is not joined yet.
        if (GameGlobal.Instance().OwnerGuildSeq <= 0)
        {
            PopupManager.ShowToastID("s_guild_chat_message3");
        }
        else
        {
            this.SetTabType(TAB_TYPE.GUILD);

            if (GuildChatManager.Instance.IsJoined() == false)
            {
                GuildChatManager.Instance.ConnectServer();
            }
        }
    }

    /// <summary>
    /// Taps less than 0.3 s apart raise the count, and a slower tap resets it to 0. The first tap
    /// sets 0, so the ninth quick tap reaches 8 and copies the channel text, with NGUI symbol
    /// markup stripped, to the clipboard; each further quick tap copies again.
    /// </summary>
    private void OnButton_contents(GameObject go)
    {
        if (Time.realtimeSinceStartup - this._lastClickContentsTime < 0.3f)
        {
            this._clickCount++;
        }
        else
        {
            this._clickCount = 0;
        }

        if (this._clickCount >= 8)
        {
            ClipboardHelper.clipBoard = NGUIText.StripSymbols(this._c._tlOutGame.GetAllText());
        }

        this._lastClickContentsTime = Time.realtimeSinceStartup;
    }
}
