/*
 * Handles the buttons of the mode selection screen. Free mode opens the settings popup with an
 * argument whose _IsFree is true, event mode and back switch scenes through GameGlobal, adventure
 * mode only shows a toast, and the image button only logs.
 */
using GodLib;
using UnityEngine;

using static Define;

public class GUImode : UIRootEx
{
	public GUImode() {}

	public void OnButton_btn_freeMode(GameObject btnobj)
	{
		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.SETTINGS;
		POPUP_common_popup_setting.ARG arg = new POPUP_common_popup_setting.ARG();
		arg._IsFree = true;

		info.arg = arg;
		PopupManager.ShowPopupEx(info);
	}

	public void OnButton_btn_adventurMode(GameObject btnobj)
	{
		PopupManager.ShowToast("Temp:Hold Adventure Mode");
	}

	public void OnButton_btn_eventMode(GameObject btnobj)
	{
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_MODE_EVENT, false);
	}
	
	public void OnButton_btn_back(GameObject btnobj)
	{
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false);
	}

	public void OnButton_Image_Button(GameObject btnobj)
	{
		MLog.Log("OnButton_Image_Button");
	}
}
