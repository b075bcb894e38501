/*
 * Shows an event popup in one of two layouts. When the global event info reports success it shows
 * a final-reward panel with the player's nickname; otherwise it shows a progress panel with the
 * wins still needed out of ten, five reward slots stamped from the event's odd-indexed values, and
 * a win or lose effect for the last game. OnInitialized binds the UI through Comp, picks the
 * layout, refreshes it and then clears the global reward-received flag, so a true value affects
 * only one open. Closing clears that flag too, and the final-reward label opens a URL built from
 * the encrypted account number.
 */
using UnityEngine;
using System;

public class POPUP_lobby_popup_promotion_tenten : POPUP_Base
{

    /// <summary>
    /// Comp is a struct held in a field, so calling _c.Initiazlie changes this field in place;
    /// calling it on a local copy would leave the field unbound.
    /// </summary>
    Comp _c = new Comp();

    /// <summary>
    /// One reward slot: its root, the stamp that marks the slot as earned, the effect under that
    /// stamp, and its name label.
    /// </summary>
    private class RewardBtn
    {
        public GameObject _go;
        public GameObject _goStamp;
        public GameObject _goEffect;
        public MojitoLocalize _mlName;

        /// <summary>
        /// Paths are relative to the slot root; the effect is a child of the stamp, so a hidden
        /// stamp also hides its effect in the hierarchy.
        /// </summary>
        public void Initiazlie(GameObject go)
        {
            _go = go;
            _goStamp = util.Find(_go, "stamp");
            _goEffect = util.Find(_go, "stamp/eff_tenten_get");
            _mlName = util.GetComponent<MojitoLocalize>(go, "label_info");
        }
    }

    private struct Comp
    {
        public RewardBtn[] _rewardBtn;

        public GameObject _goNormal;

        public GameObject _goFinalReward;
        public GameObject _goFinalRewardEffect;
        public UILabel _lblFinalRewardUserNick;
        
        public UILabel _lblRemainedWinCount;

        public GameObject _goWinEffect;
        public GameObject _goLoseEffect;
        public MojitoLocalize _mlMapInfo;
        public MojitoLocalize _mlTitle;

        public void Initiazlie(GameObject go)
        {
            _goNormal = util.Find(go, "Anchor/info");
            _goFinalReward = util.Find(go, "Anchor/reward");
            _goFinalRewardEffect = util.Find(_goFinalReward, "eff_tenten_reward");

            // Slot i is bound to a child named 02, 04, 06, 08 or 10, and RefreshNormal reads event
            // values and reward names at index 1 + 2i for it, so slot 0 uses index 1 and slot 4
            // uses index 9.
            _rewardBtn = new RewardBtn[5];
            for(int i=0; i<5; ++i)
            {
                _rewardBtn[i] = new RewardBtn();
            }
            _rewardBtn[0].Initiazlie(util.Find(_goNormal, "02"));
            _rewardBtn[1].Initiazlie(util.Find(_goNormal, "04"));
            _rewardBtn[2].Initiazlie(util.Find(_goNormal, "06"));
            _rewardBtn[3].Initiazlie(util.Find(_goNormal, "08"));
            _rewardBtn[4].Initiazlie(util.Find(_goNormal, "10"));
            
            _lblFinalRewardUserNick = util.GetComponent<UILabel>(_goFinalReward, "lblNick");
            _lblRemainedWinCount = util.GetComponent<UILabel>(_goNormal, "num");
            

            _goWinEffect = util.Find(_goNormal, "eff_win");
            _goLoseEffect = util.Find(_goNormal, "eff_lose");
            _mlMapInfo = util.GetComponent<MojitoLocalize>(go, "Anchor/info/sub/label");
            _mlTitle = util.GetComponent<MojitoLocalize>(go, "Anchor/info/num/Label");
        }
    }

    /// <summary>
    /// Matches the five slots allocated in Comp.Initiazlie.
    /// </summary>
    private const int _maxRewardBtn = 5;

    void InitComponent()
    {
        _c.Initiazlie(gameObject);
        // The reward label inside the final panel acts as the link button.
        UIEventListener.Get(util.Find(gameObject, "Anchor/reward/lblReward")).onClick = OnButton_btn_openUrl;
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;
        // The close handler is registered by method name, so renaming OnButton_btn_close breaks
        // the back-button binding.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        bool success = true;
        base.OnInitialized();

        InitComponent();
        
        // isFinal is true only when the event info's success value equals true.
        bool isFinal = GameGlobal.Instance().customEventInfo.success == success;
        bool playFinalRewardAnime = false;
        if ((isFinal))
        {
            // The PlayerPrefs key marks the device once: the first time the final panel shows, the
            // key is written and the effect plays; on later opens the key exists and the effect
            // stays hidden.
            if(false == PlayerPrefs.HasKey("SHOW_TENTEN_FINAL_REWARD") )
            {
                PlayerPrefs.SetInt("SHOW_TENTEN_FINAL_REWARD", 1);
                playFinalRewardAnime = true;
            }
        }
        // Both panels are toggled before the refresh, so exactly one of them is active.
        _c._goFinalRewardEffect.SetActive(playFinalRewardAnime);
        _c._goFinalReward.SetActive(isFinal);
        _c._goNormal.SetActive(false == isFinal);
        if (isFinal)
        {
            RefreshFinal();
        }
        else
        {
            RefreshNormal();
        }

        // Cleared after the refresh so RefreshNormal can still read the flag for its highlight.
        GameGlobal.Instance().tentenRewardReceived = false;
    }

    private void RefreshFinal()
    {
        string user_nick = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName);
        // The nickname is stored as bytes and is converted to text before being put into the
        // TENTEN_REWARD_USER_NAME format string.
        _c._lblFinalRewardUserNick.text = StringManager.Instance().GetSpecialString("TENTEN_REWARD_USER_NAME", user_nick);
    }

    void RefreshNormal()
    {
        int win_count = (int)(GameGlobal.Instance().gameRecordInfo.continuous_master_win);
        // For example, 7 consecutive wins display 3.
        int remain_win_count = 10 - win_count;
        _c._lblRemainedWinCount.text = remain_win_count.ToString();
        _c._mlMapInfo.Set((StringManager.Instance().GetString(DataManager.instance._customEventInfo.mapStr)));
        // The title uses the last entry of the event reward list, so that list must not be empty.
        _c._mlTitle.Set(StringManager.Instance().GetString(DataManager.instance._lstCustomEventReward[DataManager.instance._lstCustomEventReward.Count-1].nameStr));

        _c._goWinEffect.SetActive(GameGlobal.Instance().gameRecordInfo.lastWin == 1);
        _c._goLoseEffect.SetActive(false == (GameGlobal.Instance().gameRecordInfo.lastWin == 1));

        for(int i=0; i< _c._rewardBtn.Length; ++i)
        {
            // Slot i takes its name from reward entry 1 + 2i, so the list needs at least ten
            // entries for slot 4 to read index 9.
            _c._rewardBtn[i]._mlName.SetText(StringManager.Instance().GetString(DataManager.instance._lstCustomEventReward[1 + (i * 2)].nameStr));
        }

        // All effects are cleared first, so at most one is turned on below.
        _c._rewardBtn[4]._goEffect.SetActive(false);
        _c._rewardBtn[3]._goEffect.SetActive(false);
        _c._rewardBtn[2]._goEffect.SetActive(false);
        _c._rewardBtn[1]._goEffect.SetActive(false);
        _c._rewardBtn[0]._goEffect.SetActive(false);
        
        _c._rewardBtn[0]._goStamp.SetActive(GameGlobal.Instance().customEventInfo.value[1] != 0);
        _c._rewardBtn[1]._goStamp.SetActive(GameGlobal.Instance().customEventInfo.value[3] != 0);
        _c._rewardBtn[2]._goStamp.SetActive(GameGlobal.Instance().customEventInfo.value[5] != 0);
        _c._rewardBtn[3]._goStamp.SetActive(GameGlobal.Instance().customEventInfo.value[7] != 0);
        _c._rewardBtn[4]._goStamp.SetActive(GameGlobal.Instance().customEventInfo.value[9] != 0);
        // While the flag is set, only the highest earned slot gets the effect: the chain checks
        // index 9 down to index 1 and stops at the first nonzero value; for example, nonzero
        // values at 1, 3 and 5 light slot 2 only.
        if (GameGlobal.Instance().tentenRewardReceived)
        {
            if (GameGlobal.Instance().customEventInfo.value[9] != 0)
            {
                _c._rewardBtn[4]._goEffect.SetActive(true);
            }
            else if (GameGlobal.Instance().customEventInfo.value[7] != 0)
            {
                _c._rewardBtn[3]._goEffect.SetActive(true);
            }
            else if (GameGlobal.Instance().customEventInfo.value[5] != 0)
            {
                _c._rewardBtn[2]._goEffect.SetActive(true);
            }
            else if (GameGlobal.Instance().customEventInfo.value[3] != 0)
            {
                _c._rewardBtn[1]._goEffect.SetActive(true);
            }
            else if (GameGlobal.Instance().customEventInfo.value[1] != 0)
            {
                _c._rewardBtn[0]._goEffect.SetActive(true);
            }
        }

        // Each earned odd index writes a PlayerPrefs flag keyed by the event end time and the
        // index, so each event period keeps its own set; even indices are skipped.
        for (int i = 0; i < GameGlobal.Instance().customEventInfo.value.Length; ++i)
        {
            if (i % 2 == 0)
                continue;
            
            if(GameGlobal.Instance().customEventInfo.value[i] != 0)
            {
                PlayerPrefs.SetInt(String.Format("TENTENN_ALERT_{0}_{1}", GameGlobal.Instance().customEventInfo.eventEndTime, i), 1);
            }
        }

        // When the current root UI is a lobby, its side menu is refreshed after the flags above
        // are written.
        GUIlobby gl = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
        if (gl != null)
        {
            gl._c._guiSideMenu.Refresh();
        }
    }
    

    void OnButton_btn_close(GameObject btnobj)
    {
        // Clearing here as well means the flag is false after any close.
        GameGlobal.Instance().tentenRewardReceived = false;
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
    void OnButton_btn_openUrl(GameObject btnobj)
    {
        // The account number is AES-encrypted and put into the promotion URL template; the popup
        // closes once the URL is opened.
        string cryptoString = DradevoCrypto.AESEncrypt(GameGlobal.Instance()._account_Seq.ToString());
        string url = StringManager.Instance().GetSpecialString(DataManager.instance.GetUrl(Define.eURL_TYPE.TEN_TEN_PROMOTION),cryptoString);
        Application.OpenURL(url);
        OnButton_btn_close(null);
    }

}
