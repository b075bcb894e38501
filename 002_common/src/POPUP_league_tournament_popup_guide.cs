/*
 * Steps through a tutorial on taps: each tap plays the next text animation, and the tap that
 * reaches the number of text children enters the league tournament scene and closes the popup.
 * Opening the popup stores a PlayerPrefs flag marking the guide as seen.
 */
using System.Collections;
using UnityEngine;

public class POPUP_league_tournament_popup_guide : POPUP_Base
{
	private GameObject _goTouchArea;
	private Animation _animation;
	private int _clickCount;
	private int _textCount;

	public override void OnInitialized()
	{
		base.OnInitialized();

		_clickCount = 0;

		InitComponent();

		PlayerPrefs.SetInt("LEAGUE_TOURNAMENT_GUIDE_POPUP", 1);
	}

	private void InitComponent()
	{
		_goTouchArea = util.Find(gameObject, "TouchArea");
		_animation = util.GetComponent<Animation>(gameObject);
		// One tap is counted per child under "text/text"; with N children, taps 1 to N-1 play
		// clips _1 to _N-1.
		_textCount = util.Find(gameObject, "text/text").transform.childCount;

		UIEventListener.Get(_goTouchArea).onClick = OnButton_btn_Next;
	}

	private IEnumerator DelayClick()
	{
		_goTouchArea.GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForSeconds(1f);
		_goTouchArea.GetComponent<BoxCollider>().enabled = true;
	}

	private void OnButton_btn_Next(GameObject go)
	{
		_clickCount++;

		if (_clickCount != _textCount)
		{
			// Stopping first makes the queued clip start at once instead of after the current one.
			_animation.Stop();
			_animation.PlayQueued("league_tournament_guide_text_" + _clickCount);
		}
		else
		{
			GameGlobal.Instance().ChangeSceneLeagueTournament();
            PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
        }
	}
}
