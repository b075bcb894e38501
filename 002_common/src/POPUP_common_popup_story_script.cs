/*
 * Hosts a story script: OnInitialized attaches a StoryScriptManager, feeds it the script text and
 * flags from the popup arg, and calls Show with this popup as parent, which can later call
 * ClosePopup. The back key skips the script only when skipping is allowed.
 */
using UnityEngine;
using GodLib;

public class POPUP_common_popup_story_script : POPUP_Base
{
	StoryScriptManager _storyScriptManager;

	public POPUP_common_popup_story_script()
	{

	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		_storyScriptManager = util.GetOrAddComponent<StoryScriptManager>(gameObject);
		_storyScriptManager._isTestMode = false;

		// The arg must be an object[] with item 0 convertible to a string and bools at 1 and 2;
		// anything else throws here.
		object[] objs = _PopupInfo.arg as object[];
		// 0 = story string
		// 1 = is skip
		// 2 = is replay
		_storyScriptManager._storyStr = objs[0].ToString();
		_storyScriptManager._isSkip = (bool)objs[1];
		_storyScriptManager._isReplay = (bool)objs[2];
		_storyScriptManager._parent = this;
		_storyScriptManager.Show();


		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_Close");
	}

	void InitComponent()
	{

	}

	private void OnButton_btn_Close(GameObject go)
	{
		if (_storyScriptManager == null)
		{
			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_Close");
			return;
		}

		if (_storyScriptManager._isSkip)
			_storyScriptManager.OnButton_Skip(null);
		else
		{
			// When skipping is not allowed, the back key is re-armed instead of closing anything.
			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_Close");
			return;
		}


	}

	public void ClosePopup()
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

}
