/*
 * Guide overlay for agit editing that closes on a background tap or the back button, with its
 * background moved to follow the AgitMap camera passed as the popup argument.
 */
using UnityEngine;

public class POPUP_guild_agit_edit_guide : POPUP_Base
{
	public override void OnInitialized()
	{
		base.OnInitialized();

		GameObject goBackBoard = util.Find(gameObject, "bg");
		UIEventListener.Get(goBackBoard).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		AgitMap agitMap = _PopupInfo.arg as AgitMap;

		Vector3 vCamPos = agitMap._cam.transform.localPosition;
		goBackBoard.transform.localPosition = new Vector3(vCamPos.x, -vCamPos.y, 0);
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
}
