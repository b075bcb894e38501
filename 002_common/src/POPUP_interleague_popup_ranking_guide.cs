/*
 * Shows a ranking guide that closes through its close button, a back-board tap or the back key;
 * all three are routed to one handler that closes the popup.
 */
using UnityEngine;


using common.dto;

public class POPUP_interleague_popup_ranking_guide : POPUP_Base
{
	#region Initialize
	#endregion Initialize

	#region Override
	public override void OnInitialized() {
		base.OnInitialized();
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
		_cbClickBackBoard = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}
    #endregion Override

	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}	
}
