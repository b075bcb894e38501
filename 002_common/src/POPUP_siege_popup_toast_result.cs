/*
 * Plays result toasts one at a time. Each message holds an office name and a guild name joined by
 * "^^^", and is shown through an Animation on the pivot object. QueueMsg starts a message at once
 * if nothing is animating, otherwise leaves it queued. CoAniFinishProcess waits for the clip to
 * end, then plays the next queued message or closes the popup when the queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_siege_popup_toast_result : POPUP_Base
{
    /// <summary>
    /// The in-game clip is used when the current scene is SCENE_GAME; this clip is used everywhere
    /// else.
    /// </summary>
    const string _aniName = "common_popup_toast_lottery";
    const string _aniNameIngame = "common_popup_toast_lottery_ingame";
    MojitoLocalize _mllOfficeName;
    MojitoLocalize _lblGuildName;
    GameObject _goAniPivot;
    Queue<string> _queueMsg = new Queue<string>();

    void InitComponent()
    {
        _goAniPivot = util.Find(gameObject, "AnchorTop/pivot");
        // Both label paths are searched under the pivot, not under the popup root.
        _mllOfficeName = util.GetComponent<MojitoLocalize>(_goAniPivot, "AnchorTop/bg/lb_officeName");
        _lblGuildName = util.GetComponent<MojitoLocalize>(_goAniPivot, "AnchorTop/bg/lb_guildName");
    }

    public override void Initialize()
    {
        base.Initialize();
        // Components are looked up in Initialize, so they must be set before the first QueueMsg
        // call.
        InitComponent();
    }

    public void QueueMsg(string message)
    {
        _queueMsg.Enqueue(message);

        if (_goAniPivot.GetComponent<Animation>().isPlaying == false)
        {
            string msg = _queueMsg.Dequeue();
            Play(msg);
        }
    }

    void Play(string msg)
    {
        // For example, "OfficeA^^^GuildB" splits into "OfficeA" and "GuildB"; empty pieces are
        // dropped.
        string[] phrases = msg.Split(new string[] { "^^^" }, System.StringSplitOptions.RemoveEmptyEntries);
        string officeName = phrases[0];
        string guildName = phrases[1];

        _mllOfficeName.Set(officeName);
        _lblGuildName.Set(guildName);

        gameObject.SetActive(true);

        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            // Stopping before playing restarts the clip from its start.
            _goAniPivot.GetComponent<Animation>().Stop(_aniNameIngame);
            _goAniPivot.GetComponent<Animation>().Play(_aniNameIngame);
        }
        else
        {
            _goAniPivot.GetComponent<Animation>().Stop(_aniName);
            _goAniPivot.GetComponent<Animation>().Play(_aniName);
        }

        // Restarting by name keeps a single watcher waiting on the current clip.
        StopCoroutine("CoAniFinishProcess");
        StartCoroutine("CoAniFinishProcess");
    }

    IEnumerator CoAniFinishProcess()
    {
        while (_goAniPivot.GetComponent<Animation>().isPlaying)
        {
            yield return null;
        }

        if (_queueMsg.Count <= 0)
        {
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
        }
        else
        {
            string msg = _queueMsg.Dequeue();
            // Deactivated before Play, which activates it again, so each queued message starts
            // from an inactive object.
            gameObject.SetActive(false);
            Play(msg);
        }
    }
}
