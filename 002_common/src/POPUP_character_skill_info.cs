/*
 * Popup with a close action that takes one of two paths. Opened through the popup manager,
 * OnInitialized wires the close button, back button and back board, and closing goes through
 * PopupManager. Opened in game through InitByIngame, it builds its own PopupInfo and a lock
 * backing, and closing plays the out animation and then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class POPUP_character_skill_info : POPUP_Base
{
	private bool _isInGame = false;

	public POPUP_character_skill_info()
	{

	}

	private void InitComponent()
	{
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	public override void OnInitialized()
	{
		base.OnInitialized ();

		InitComponent();
		_cbClickBackBoard = OnButton_btn_close;
	}

	public void InitByIngame(int itemInfoID)
	{
		_isInGame = true;
		// InitComponent is called here directly because this path does not go through
		// OnInitialized.
		InitComponent();
		_PopupInfo = new PopupInfo();
		_PopupInfo.popupType = PopupManager.POPUPTYPE.CHARACTER_HIDDEN_CARD;

		GameObject go = util.AddLockBack(gameObject);
		UIEventListener.Get(go).onClick = OnButton_btn_close;

	}

	IEnumerator CoClose()
	{
		Animation ani = util.GetComponent<Animation>(gameObject);
		// Waits for the "common_popup_out" clip to finish; the object may already be gone by then,
		// hence the null check.
		yield return util.WaitAnimation(ani, "common_popup_out");
		if(gameObject != null)
			Destroy(gameObject);
	}

	public void OnButton_btn_close(GameObject btnobj = null)
	{
		if(_isInGame == true)
		{
			StartCoroutine(CoClose());
		}
		else
		{
			PopupManager.ClosePopupEx( _PopupInfo, gameObject);
		}
	}
}
