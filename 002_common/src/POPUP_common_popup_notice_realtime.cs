/*
 * Shows a real-time notice text at the top or center pivot, plays an in animation, waits three
 * seconds, plays an out animation and then closes. OnInitialized hides both pivots, writes the
 * text to both labels and restarts the close coroutine by name.
 */
using UnityEngine;
using System.Collections;

public class POPUP_common_popup_notice_realtime : POPUP_Base
{
	public struct ARG
	{
		public string _Notice;
        public string _Type;
	}

	private ARG _arg;

    GameObject _pivotCenter;
    GameObject _pivotTop;

	UILabel _lblNoticeCenter;
    UILabel _lblNoticeTop;

	public override void OnInitialized()
	{
		base.OnInitialized();

        _pivotCenter = util.Find(gameObject, "Anchor/pivotCenterType");
        _pivotTop = util.Find(gameObject, "AnchorTop/pivotTopType");

        _pivotCenter.gameObject.SetActive(false);
        _pivotTop.gameObject.SetActive(false);

        _lblNoticeCenter = util.GetComponent<UILabel>(_pivotCenter, "lblMessage");
        _lblNoticeTop = util.GetComponent<UILabel>(_pivotTop, "lblMessage");

		// 데이터 셋팅
		_arg = (ARG)_PopupInfo.arg;
		_lblNoticeCenter.text = _arg._Notice;
        _lblNoticeTop.text = _arg._Notice;

		// 카운트 3초 -> out 
		StopCoroutine("CoWaitAndClose");
		StartCoroutine("CoWaitAndClose");
	}

	IEnumerator CoWaitAndClose()
	{

        // Only the type string "top" selects the top pivot; any other value, including null,
        // selects the center pivot.
        var pivot = _arg._Type == "top" ? _pivotTop : _pivotCenter;
        pivot.gameObject.SetActive(true);
        pivot.GetComponent<Animation>().Play("common_popup_in_notice");

		yield return new WaitForSeconds(3f);

        pivot.GetComponent<Animation>().Play("common_popup_out");

		// Polls every frame until the out animation ends, so the popup closes only after the
		// animation has finished.
		while (pivot.GetComponent<Animation>().IsPlaying("common_popup_out"))
			yield return null;

        pivot.gameObject.SetActive(false);
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
