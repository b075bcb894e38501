/*
 * Shows the latest chat line on the HUD, hides it after three seconds, and forwards messages to a
 * full GUIChat panel. Init caches the child objects and creates the GUIChat from a prefab if none
 * is assigned. It also wires the off button to show or hide the panel, hides the HUD area and
 * clears the line. AddChat and UpdateHudGuildChat filter and format the text, then pass it through
 * UpdateHudChat, which restarts the hide timer.
 */
using UnityEngine;

public class ingame_chat : MonoBehaviour {

    /// <summary>
    /// Cached children under the "off" node: the root, its background and the message label.
    /// </summary>
    struct Comp
    {
        public GameObject _go_off;
        public GameObject _go_off_bg;
        public UILabel _lblMsg;

        public void Initialize(GameObject go)
        {
            _go_off         = util.Find(go, "off");
            _go_off_bg      = util.Find(go, "off/bg");
            _lblMsg         = util.GetComponent<UILabel>(go, "off/txt_chat/txt");
        }
    }

    public GUIChat _guiChat;

    /// <summary>
    /// Seconds a HUD message stays visible before CloseDeactiveChat hides it.
    /// </summary>
    const float MAX_VIEW_DEACTIVE_CHAT_TIME = 3f;
    Comp _c;

    public void Init()
    {
        _c.Initialize(gameObject);
        if (_guiChat == null)
        {
            GameObject playerChatPrefab = ResourceManager.Load("Prefab/COMMON_CHAT") as GameObject;
            GameObject playerChatObj = ResourceManager.Instantiate(playerChatPrefab, transform);
            _guiChat = playerChatObj.AddComponent<GUIChat>();
        }

        _guiChat.Initialize();

        _c._go_off = util.Find(gameObject, "off");
        UIEventListener.Get(util.Find(_c._go_off, "btn_off")).onClick = OnButton_btn_off;
        _c._go_off.SetActive(false);

        // Starts with the background and label hidden.
        CloseDeactiveChat();
    }

    /// <summary>
    /// Toggles the panel with SetActive directly rather than through GUIChat's Show and Close.
    /// </summary>
    void OnButton_btn_off(GameObject btn_obj)
    {
        if (_guiChat.gameObject.activeSelf)
        {
            _guiChat.gameObject.SetActive(false);
        }
        else
        {
            _guiChat.gameObject.SetActive(true);
        }
    }

    public bool IsActiveGuiChat()
    {
        if (_guiChat == null)
            return false;

        return _guiChat.gameObject.activeSelf;
    }

    public void SetActiveGuiChat(bool flag)
    {
        if (_guiChat == null)
            return;

        if (flag)
            _guiChat.Show(false);
        else
            _guiChat.Close();
    }

    public void Active(bool active)
    {
        _c._go_off.SetActive(active);
    }

    public void UpdateHudChat(string chatStr)
    {       
        _c._lblMsg.text = chatStr;
        _c._lblMsg.gameObject.SetActive(true);
        _c._go_off_bg.SetActive(true);
        // A pending hide is cancelled so each new message gets the full three seconds. If the area
        // is not active in the hierarchy, no hide is scheduled and the line stays shown.
        CancelInvoke("CloseDeactiveChat");

        if (_c._go_off.activeInHierarchy)
        {
            Invoke("CloseDeactiveChat", MAX_VIEW_DEACTIVE_CHAT_TIME);
        }
    }

    public void UpdateHudGuildChat(P_HC_GUILD_CHAT p)
    {
        // Guild text arrives as bytes; it is converted, filtered, stripped of symbols and
        // formatted with CHAT_FORMAT_GUILD.
        string chatString = Utility.ByteToString(p.chatData);
        string nikcName = Utility.ByteToString(p.nickName);

        string filteredString = StringManager.Instance().FilterChatting(chatString);
        string message = NGUIText.StripSymbols(filteredString);

        string chatStr = StringManager.Instance().GetSpecialString("CHAT_FORMAT_GUILD", nikcName, message);

        UpdateHudChat(chatStr);
    }

    public void AddChat(GamePlayer owner, GamePlayer sender, string chatStr, P_GC_INGAME_CHAT p)
    {
        bool isVeiwer = GameGlobal.Instance().IsOwner(sender.PlayerID);
        // A sender counts as an enemy when the owner has no team or the teams differ. The viewer
        // check comes first, so the viewer's own lines are always blue, enemies red and allies
        // green.
        bool isEnermy = (owner.TeamType == Define.TEAM_TYPE.TEAM_NONE) || (sender.TeamType != owner.TeamType);
        bool isAllyPlayer = (!isVeiwer) && (!isEnermy);

        string filteredString = StringManager.Instance().FilterChatting(chatStr);
        string message = NGUIText.StripSymbols(filteredString);

        string colorString = null;

        if (isVeiwer)
        {
            colorString = "0000ff";
        }
        else if (isEnermy)
        {
            colorString = "ff0000";
        }
        else
        {
            colorString = "00ff00";
        }

        string chatString = StringManager.Instance().GetSpecialString("CHAT_FORMAT", colorString, sender.NickName(), message);

        // Team messages appear only for allies and the viewer; enemy team messages are dropped.
        // All-chat messages are always shown.
        if (p.isSameTeam)
        {
            if (isAllyPlayer || isVeiwer)
            {
                UpdateHudChat(chatString);
                _guiChat.AddIngameTeamChat(chatString);
            }
        }
        else
        {
            UpdateHudChat(chatString);
            _guiChat.AddIngameAllChat(chatString);
        }
    }

    void CloseDeactiveChat()
    {
        _c._go_off_bg.SetActive(false);
        _c._lblMsg.gameObject.SetActive(false);
    }
}
