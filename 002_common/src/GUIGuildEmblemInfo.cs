/*
 * Shows one guild emblem slot in the emblem popup, including its icon, activation cost, title,
 * current buff text and either an activate button or a running countdown. Initialize looks up the
 * child widgets on its first call only, then calls SetInfo, which chooses the active look when the
 * emblem's limit time is still ahead of the current UTC time. While the emblem is active, a
 * coroutine updates the countdown label and gauge, then calls SetInfo again once the time has run
 * out. emblemInfo, _owner and _index must be set before Initialize, because InitComponent uses
 * _owner and _index to find this slot's info socket.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GUIGuildEmblemInfo : MonoBehaviour
{
    public GUILD_EMBLEM_INFO emblemInfo = null;
    public POPUP_guild_popup_emblem _owner;

    public int _index;

    // The emblem tab (GUIGuildEmblem) keeps one of these as its current emblem and passes it to
    // the charge popups: the emblem, the chosen charge preset (1-based) and its data.
    public GUIGuildEmblem owner;
    public int emblemID;
    public int chargePreset;
    public GUILD_EMBLEM_CHARGE_INFO emblemChargeInfo = null;

    /// <summary>
    /// The emblem's level, from the exp the guild has given it.
    /// </summary>
    public int level
    {
        // Each read looks up the emblem's current exp in the guild data, so the value follows exp
        // changes without being cached.
        get { return DataManager.instance.GetGuildEmblemLevel(emblemID, GuildManager.instance._guildEmblemInfo.DicEmblemInfo[emblemID].exp); }
    }

    public GUILD_EMBLEM_LEVEL_INFO emblemLevelInfo
    {
        // Also recomputed on every read, from the level property above.
        get { return DataManager.instance.GetGuildEmblemLevelInfo(emblemID, level); }
    }

    /// <summary>
    /// Guards InitComponent so that repeated Initialize calls do not look up widgets or assign
    /// click handlers again.
    /// </summary>
    private bool isInitialize = false;

    GameObject _goBtnOn;
    GameObject _goBtnInfo;
    GameObject _goActiveCount;
    UITexture _textureIcon;
    UILabel _lblActivePoint;

    UISprite _spriteGauge;
    UILabel _lblActiveTime;
    GameObject _goConnectGauge;

    // FX변수
    GameObject _goFxLoop;
    GameObject _goFxActive;

    // Emblem Info
    GameObject _goEmblemInfo;
    UILabel _lblEmblemTitle;
    UILabel _lblEmblemDesc;

    #region Default

    public void Initialize()
    {
        if (!isInitialize)
        {
            InitComponent();
            isInitialize = true;
        }
        // Empties the gauge before every refresh, so an inactive slot shows no fill; the countdown
        // coroutine sets the fill again while the emblem is active.
        _spriteGauge.fillAmount = 0f;
        SetInfo();
    }

    private void InitComponent()
    {
        _goBtnOn = util.Find(gameObject, "btn_on");
        _goBtnInfo = util.Find(gameObject, "btn_info");
        _goActiveCount = util.Find(gameObject, "count");

        _textureIcon = util.GetComponent<UITexture>(gameObject, "icon");
        _lblActivePoint = util.GetComponent<UILabel>(gameObject, "btn_on/label_num");
        _lblActiveTime = util.GetComponent<UILabel>(gameObject, "count/label");
        _spriteGauge = util.GetComponent<UISprite>(gameObject, "gauge");
        _goConnectGauge = util.Find(gameObject, "connect_gauge/gauge");

        _goFxLoop = util.Find(gameObject, "FX_On_Particle_Loop");
        _goFxActive = util.Find(gameObject, "FX_active");


        // The socket sits under the owner popup and is picked by slot number: _index 0 gives
        // "ArtCam_2/info_soket_01", and _index 2 gives "info_soket_03".
        _goEmblemInfo = util.Find(_owner.gameObject, "ArtCam_2/info_soket_0" + (_index + 1));
        _lblEmblemTitle = util.GetComponent<UILabel>(_goEmblemInfo, "title");
        _lblEmblemDesc = util.GetComponent<UILabel>(_goEmblemInfo, "label");

        UIEventListener.Get(gameObject).onClick = OnButton_btn_EmblemInfo;
        UIEventListener.Get(_goBtnInfo).onClick = OnButton_btn_info;
        UIEventListener.Get(_goBtnOn).onClick = OnButton_btn_ActiveEmblem;
    }

    private void SetInfo()
    {
        string path = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, emblemInfo.iconResource);
        UtilForNGUI.SetTexture2(_textureIcon, path);

        // Every refresh hides the info panel; clicking the slot shows it again through
        // OnButton_btn_EmblemInfo.
        _goEmblemInfo.SetActive(false);

        _lblActivePoint.text = emblemInfo.activePoint.ToString();
        // The cost turns red only when the guild's charge points are below the cost, so equal
        // points count as enough, as they do in OnButton_btn_ActiveEmblem.
        if (GuildManager.instance._guildEmblemInfo.emblemChargePoint < emblemInfo.activePoint)
            _lblActivePoint.color = new Color(1, 0, 0);
        else
            _lblActivePoint.color = new Color(184 / 255f, 131 / 255f, 1f);
        _lblEmblemTitle.text = StringManager.Instance().GetString(emblemInfo.nameStringIndex);

        // Picks the buff row whose level matches the guild's current level from this emblem's list
        // of buff rows.
        GUILD_EMBLEM_BUFF_INFO buffInfo = DataManager.instance._guildEmblemBuffMap[emblemInfo.emblemID].Find(x => x.level == GuildManager.instance.GetGuildLevel());
        // An abilityType of -1 means the text is formatted with the system buff value, and a
        // sysbuffID of -1 means it is formatted with the ability value; if neither is -1, the
        // label keeps its previous text.
        if (buffInfo.abilityType == -1)
            _lblEmblemDesc.text = string.Format(StringManager.Instance().GetString(buffInfo.buffNameIndex), buffInfo.sysbuffValue);
        else if(buffInfo.sysbuffID == -1)
            _lblEmblemDesc.text = string.Format(StringManager.Instance().GetString(buffInfo.buffNameIndex), buffInfo.abilityValue);

        
        // Stops any running countdown by name before a new one can start, so that repeated SetInfo
        // calls leave at most one countdown running.
        StopCoroutine("CoGuildEmblemActive");
        long limitTime = GuildManager.instance._guildEmblemInfo.DicEmblemInfo[emblemInfo.emblemID].limitTime;
        if (limitTime > TimeManager.GetCurrntUTCTime())
        {
            StartCoroutine("CoGuildEmblemActive", limitTime);
            _goBtnOn.SetActive(false);
            _goActiveCount.SetActive(true);
            _textureIcon.color = new Color(1, 1, 1);
            _goFxLoop.SetActive(true);
            _goConnectGauge.SetActive(true);
        }
        else
        {
            _goBtnOn.SetActive(true);
            _goActiveCount.SetActive(false);
            _textureIcon.color = new Color(56 / 255f, 56 / 255f, 56 / 255f);
            _goFxLoop.SetActive(false);
            _goConnectGauge.SetActive(false);
        }
    }

    public void SetFX_Active()
    {
        _goFxActive.SetActive(true);
    }

    IEnumerator CoGuildEmblemActive(long limitTime)
    {
        long remainTime = limitTime - TimeManager.GetCurrntUTCTime();

        while (true)
        {
            remainTime = limitTime - TimeManager.GetCurrntUTCTime();

            _lblActiveTime.text = StringManager.Instance().TimeToStr(remainTime);
            // Fill is the remaining time over the full duration, so limitTime and activeTime*60
            // share one unit; for example, activeTime 30 gives 1800, and 900 remaining gives a
            // fill of 0.5.
            _spriteGauge.fillAmount = (float)remainTime / (float)(emblemInfo.activeTime * 60);

            // Once time has passed, SetInfo switches the slot to its inactive look, and break ends
            // this loop.
            if (remainTime < 0)
            {
                SetInfo();
                break;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
    #endregion

    #region UIEventListener
    private void OnButton_btn_EmblemInfo(GameObject go)
    {
        _goEmblemInfo.SetActive(!_goEmblemInfo.activeSelf);
    }

    private void OnButton_btn_ActiveEmblem(GameObject go)
    {
        // Only the default grade value and the admin grade may activate an emblem; every other
        // grade gets a toast and no request is sent.
        if(GuildManager.instance._ownerInfo.grade != default(Define.GUILD_USER_GRADE) && GuildManager.instance._ownerInfo.grade != Define.GUILD_USER_GRADE.GUILD_USER_ADMIN)
        {
            PopupManager.ShowToastID("emblem_active_authority");
            return;
        }

        if(emblemInfo.activePoint > GuildManager.instance._guildEmblemInfo.emblemChargePoint)
        {
            PopupManager.ShowToastID("s_guild_emblem_lack");
            return;
        }

        // A per-emblem PlayerPrefs flag that is 0 or unset shows a confirmation first, and any
        // other value sends the request directly.
        if (PlayerPrefs.GetInt(PlayerPrefsKey.GUILD_EMBLEM_ACTIVE_POPUP_VIEW(emblemInfo.emblemID), 0) == 0)
        {
            // 문구 확인
            PopupInfo info = new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                message = StringManager.Instance().GetString("s_guild_emblem_active_check", StringManager.Instance().GetString(emblemInfo.nameStringIndex)),
                okAction = SendGuildEmblemUse
            };
            PopupManager.ShowPopupEx(info);
        }
        else
            SendGuildEmblemUse();
    }

    void SendGuildEmblemUse()
    {
        // Sends the emblem ID together with the guild's current level.
        NetworkProcess.Instance().Send_CG_USE_GUILD_EMBLEM(emblemInfo.emblemID, GuildManager.instance.GetGuildLevel());
    }

    private void OnButton_btn_info(GameObject go)
    {
        PopupManager.ShowPopupEx(
            new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.GUILD_POPUP_EMBLEM_INFO,
                arg = emblemInfo,
            });
    }
    #endregion
}
