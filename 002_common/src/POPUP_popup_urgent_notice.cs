/*
 * Shows an urgent notice whose message is a JSON string of per-language texts plus user keys
 * allowed past it. OnInitialized parses it into UrgentNoticeInfo and, on success, shows the text
 * for the current language. Pressing OK either opens the notice URL and quits, or, for a listed
 * user, runs the optional okAction and closes the popup.
 */
using Newtonsoft.Json;
using SimpleJSON;
using Welmeza;
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;
using GodLib;

public class UrgentNoticeInfo
{
    public string en;
    public string ko;
    public string jp;
    public string cn;
    public string tw;
    public string th;
    public string id;
    public string fr;
    public string de;
    public string vn;
    public List<int> lstPassUserKey = new List<int>();
    /// <summary>
    /// True when the local user's key is in lstPassUserKey or, failing that, in the current urgent
    /// notice's bypassUserList. It is false with no local user, and a key of 0 is checked only
    /// against the first list.
    /// </summary>
    public bool IsPassUser
    {
        get
        {
            int myUserKey = 0;
            if (DradevoUser.Instance.LocalUser == null)
            {
                return false;
            }
            myUserKey = DradevoUser.Instance.LocalUser.userKey;
            bool IsPassUser = false;
            foreach (int iUserkey in lstPassUserKey)
            {
                if (iUserkey == myUserKey)
                {
                    IsPassUser = true;
                    break;
                }
            }
            if (!IsPassUser && myUserKey != 0 && DradevoNotice.Instance.urgentNotice != null)
            {
                IsPassUser = DradevoNotice.Instance.urgentNotice.bypassUserList.Exists(
                    (int x) => { return x == myUserKey; });
            }
            return IsPassUser;
        }
    }
    /// <summary>
    /// Returns false after logging the message and the raw JSON if reading a field throws. Keys are
    /// appended to lstPassUserKey, so a second parse into one instance keeps both sets.
    /// </summary>
    public bool ParseJson(JSONNode root)
    {
        try
        {
            en = root["EN"].Value;
            ko = root["KO"].Value;
            jp = root["JP"].Value;
            cn = root["CN"].Value;
            tw = root["TW"].Value;
            fr = root["FR"].Value;
            de = root["DE"].Value;
            vn = root["VN"].Value;

            JSONArray arr = root["lstPassUserKey"].AsArray;
            StringBuilder sb = new StringBuilder();
            foreach (JSONNode val in arr)
            {
                lstPassUserKey.Add(val.AsInt);
                sb.Append(val.AsLong + " ");
            }
        }
        catch(Exception ex)
        {
            MLog.LogError("Exception: " + ex.Message + ", Invalid JsonFormat:" + (string)root);
            return false;
        }
        return true;
    }
}

/// <summary>
/// POPUP_ARG INFO : okAction
/// </summary>
public class POPUP_popup_urgent_notice : POPUP_Base
{
    UILabel _lblMessage = null;
    UrgentNoticeInfo _urgentNoticeInfo = new UrgentNoticeInfo();

    private void InitComponent()
    {
        _lblMessage = util.GetComponent<UILabel>(gameObject, "Anchor/lblMessage");
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_ok")).onClick = OnButton_btn_ok;
    }
    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
        MLog.Log("UrgentNoticePopup - JSON Contents:" + _PopupInfo.message);
        if(ParsingMessage(_PopupInfo.message) == true)
        {
            SetUI_Message();
        }
    }

    private bool ParsingMessage(string jsonString)
    {
        JSONNode root = JSON.Parse(jsonString);
        // An unparseable message shows a fixed shutdown text and skips SetUI_Message.
        if (root == null)
        {
            _lblMessage.text = "Server shutdown.";
            return false;
        }
        return _urgentNoticeInfo.ParseJson(root);
    }
    private void SetUI_Message()
    {
        string message = string.Empty;
        // Only Korean, Japanese, Chinese and Taiwan use their own fields; every other language
        // shows the English text.
        switch (ResourceManager.LangType)
        {
            case ResourceManager.LANGUAGE_TYPE.LT_KOREAN:     message = _urgentNoticeInfo.ko; break;
            case ResourceManager.LANGUAGE_TYPE.LT_JAPANESE:   message = _urgentNoticeInfo.jp; break;
            case ResourceManager.LANGUAGE_TYPE.LT_CHINESE:    message = _urgentNoticeInfo.cn; break;
            case ResourceManager.LANGUAGE_TYPE.LT_TAIWAN:     message = _urgentNoticeInfo.tw; break;
            default:                                          message = _urgentNoticeInfo.en; break;
        }

        _lblMessage.text = message;
    }

    private void OnButton_btn_ok(GameObject btnobj)
    {
        // A user on neither pass list cannot dismiss the notice: the notice URL opens and the
        // application quits.
        if(_urgentNoticeInfo.IsPassUser == false)
        {
            Application.OpenURL(DataManager.instance.GetUrl(Define.eURL_TYPE.NOTICE));
            Application.Quit();
            return;
        }

        if (_PopupInfo.okAction != null)
        {
            _PopupInfo.okAction();
        }
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
