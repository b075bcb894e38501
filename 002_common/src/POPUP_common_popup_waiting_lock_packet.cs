/*
 * A popup whose only handler, for an invisible button, does nothing.
 */
using UnityEngine;

public class POPUP_common_popup_waiting_lock_packet : POPUP_Base
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public void OnButton_InvisibleButton(GameObject goBtn)
    {
        // no action
    }
}
