/*
 * Shows a story title and number passed in as a two-string array, title first. After two seconds
 * it advances the story, then closes itself unless the new phase is a game phase.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class POPUP_story_popup_title : POPUP_Base {
    public override void OnInitialized()
    {
        base.OnInitialized();
        
        UILabel lbTitle = util.GetComponent<UILabel>(gameObject, "panel/ani/title");
        UILabel lbNumber = util.GetComponent<UILabel>(gameObject, "panel/ani/number");

        string[] a = _PopupInfo.arg as string[];
        lbTitle.text = a[0];
        lbNumber.text = a[1];

        StartCoroutine(Co_WaitAndClose());
    }

    IEnumerator Co_WaitAndClose()
    {
        // Back-button handling is held during the two-second wait and released before MoveNext
        // runs.
        BackButtonController.instance.Wait = true;
        yield return new WaitForSeconds(2f);
        BackButtonController.instance.Wait = false;


        StorymodeManager.Instance.MoveNext(true);

        STORYMODE_PHASE_INFO phaseInfo = StorymodeManager.Instance._curPhaseInfo;
        // Stays open when the next phase is a game phase; in every other case, including a null
        // phase, it closes.
        if(phaseInfo == null || phaseInfo.type != STORYMODE_PHASE_TYPE.GAME) {
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
        }
        
    }
}
