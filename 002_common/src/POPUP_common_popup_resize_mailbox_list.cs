/*
 * Popup whose receive handler only writes a log line.
 */
using UnityEngine;

using GodLib;

public class POPUP_common_popup_resize_mailbox_list : POPUP_Base {
	public void OnButton_btn_receive(GameObject btnobj) {
		MLog.Log("OnButton_btn_receive");
	}
}
