/*
 * Guide popup that hides its "ios" and "aos" children and then shows only "aos". The close button
 * and the back key close it.
 */
using UnityEngine;

public class POPUP_common_popup_record_guide : POPUP_Base {
	public override void OnInitialized() {
		base.OnInitialized();
		GameObject ios_obj = util.Find(gameObject, "ios");
		// Each child is null-checked, so a prefab missing either one still opens.
		if(null != ios_obj) {
			ios_obj.SetActive(false);
		}
		GameObject aos_obj = util.Find(gameObject, "aos");
		if(null != aos_obj) {
			aos_obj.SetActive(false);
		}
		if(null != aos_obj) {
			aos_obj.SetActive(true);
		}

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
	}
	private void OnButton_btn_close(GameObject btnobj) {
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
