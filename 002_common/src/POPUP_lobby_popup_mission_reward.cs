/*
 * Shows a one-shot reward notice. Play writes the reward's count text and icon, restarts the
 * object, and closes the popup once its Animation component stops playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class POPUP_lobby_popup_mission_reward : POPUP_Base
{
    private MojitoLocalize _mllMessage;
    private ITEM_alltype_icon _icon;

    // Use this for initialization
    public override void Initialize()
    {
        base.Initialize();
        InitComponent();
    }

    private void InitComponent()
    {
        PrefabInstance _PI_ICON = util.GetComponent<PrefabInstance>(gameObject, "AnchorTop/pivot/PI_ICON");
        _icon = util.GetOrAddComponent<ITEM_alltype_icon>(_PI_ICON.Instance);
        _mllMessage = util.GetComponent<MojitoLocalize>(this.gameObject, "AnchorTop/pivot/label_desc");
    }

    public void Play(REWARD_ITEM_INFO rewardInfo)
    {      
        _mllMessage.Set(StringManager.Instance().GetItemCountString(rewardInfo, true));
        _icon.Initialize(rewardInfo);
       
        // Turning the object off and on again re-runs its enable-time behaviour, so each Play
        // starts the display afresh.
        gameObject.SetActive(false);

        gameObject.SetActive(true);
      
        // The name-based stop ends any earlier watcher started by name, so only one close watcher
        // runs.
        StopCoroutine("CoAniFinishProcess");
        StartCoroutine("CoAniFinishProcess");
    }

    IEnumerator CoAniFinishProcess()
    {
        // Polls once per frame; the object needs an Animation component or this lookup fails.
        while (gameObject.GetComponent<Animation>().isPlaying)
        {
            yield return null;
        }

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
