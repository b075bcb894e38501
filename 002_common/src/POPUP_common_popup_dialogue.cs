/*
 * Steps through a list of string keys passed as the popup argument, showing the localized text of
 * one key at a time in a balloon. Each touch or back press advances to the next key, and the popup
 * closes after the last one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GodLib;

public class POPUP_common_popup_dialogue : POPUP_Base
{
    public class Comp
    {
        public UILabel _lblMsg;
        public GameObject _goBallon;
    }    

	private Comp _c = new Comp();
	private List<string> _lstData = new List<string>();

    GameObject _goDialogue;
    int _curIndex;


    void InitComponent()
    {
        PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "AnchorBottomLeft/PI_DIALOGUE");
        prefabInstance.Initialize();
        _goDialogue = prefabInstance.Instance;

        _c._goBallon = util.Find(_goDialogue, "balloon");
		_c._lblMsg = util.GetComponent<UILabel>(_goDialogue, "balloon/Label");

		_cbClickBackBoard = OnButton_touch;
	}

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");


        _lstData = _PopupInfo.arg as List<string>;

        _curIndex = 0;
        SetText();
    }

    void SetText()
    {
        // Switching the balloon off and on again re-runs its enable handling for every new line,
        // not only the first.
        _c._goBallon.SetActive(false);
        _c._goBallon.SetActive(true);

        _c._lblMsg.text = StringManager.Instance().GetString(_lstData[_curIndex]);
    }

    void OnButton_btn_back(GameObject go)
    {
        // A back press takes the same advance path as a touch, then registers the back-button
        // event under the back handler's name again.
        OnButton_touch(null);
        BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back");
    }

    void OnButton_touch(GameObject go)
    {
        BackButtonController.instance.SetComponentEvent(this, "OnButton_touch");

        _curIndex++;
        // With three keys, touches move the index 0→1→2; the third touch makes it 3, equal to
        // Count, so the popup closes instead of reading past the end.
        if(_curIndex >= _lstData.Count)
        {
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
            return;
        }

        SetText();
    }
    
}
