/*
 * Shows a small context menu for a player standing in the guild hall, with the AgitPlayer passed
 * as the popup argument. It displays that player's nickname. From here the user can open that
 * player's user info or put the hall map into move-ready mode, and each action closes this menu
 * first.
 */
using UnityEngine;

public class POPUP_guild_popup_user_context : POPUP_Base
{
	private AgitPlayer _agitPlayer;
	private UILabel _lblNick;

	private void InitComponent()
	{
		_lblNick = util.GetComponent<UILabel>(gameObject, "pivot/pivot_ani/name");

		_cbClickBackBoard = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "pivot/pivot_ani/btn_info")).onClick = OnButton_btn_info;
		UIEventListener.Get(util.Find(gameObject, "pivot/pivot_ani/btn_move")).onClick = OnButton_btn_move;
		UIEventListener.Get(util.Find(gameObject, "pivot/pivot_ani/background")).onClick = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		// The popup argument must be an AgitPlayer. Otherwise `as` yields null and the nickname
		// read on the next line throws.
		_agitPlayer = _PopupInfo.arg as AgitPlayer;
		_lblNick.text = _agitPlayer._guildUserInfo.nickname;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f);
    }

	//-------------------------------------------------------
	// OnButton
	//-------------------------------------------------------
	private void OnButton_btn_close(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void OnButton_btn_info(GameObject go)
	{
		// Closes this menu first and then opens the user info popup for the same player's
		// account_seq.
		OnButton_btn_close(null);

		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.USER_INFO;
		popupInfo.arg = _agitPlayer._guildUserInfo.account_seq;
		PopupManager.Instance.ShowPopup(popupInfo);
	}

	private void OnButton_btn_move(GameObject go)
	{
		OnButton_btn_close(null);

		// Moving only applies when the current root UI has a GUIAgit component. Without one, the
		// button just closes the menu.
		GUIAgit gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIAgit>();
		if(gui == null)
			return;

		gui._agitMap.SetMoveReadyState(true);
	}
}
