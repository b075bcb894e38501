/*
 * Shows a popup that closes itself through the popup manager 2.5 seconds after it initializes.
 */
using UnityEngine;
using System.Collections;
using GodLib;

public class POPUP_common_popup_mission_reset : POPUP_Base
{
	public override void Initialize()
	{
		base.Initialize();
        StartCoroutine(CoWaitAndClose(2.5f));
    }

    IEnumerator CoWaitAndClose(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
