/*
 * Sets up the lobby's game-service buttons. On the first Refresh it finds the Google and iOS
 * buttons and wires their clicks. Every Refresh then shows the Google button and hides the iOS
 * one, and also hides the Google button for China builds or the China Google market. Tapping the
 * Google button logs in if needed, otherwise it toggles an achievements and leaderboard submenu by
 * animation.
 */
using UnityEngine;

public class GUILobbyGameCenter : MonoBehaviour
{
	private bool				_initComponent = false;
	private Comp				_c = new Comp();
	class Comp
	{
		public GameObject		_goBtnGoogle;
		public GameObject		_goBtnGoogleMore;
		public GameObject		_goBtniOS;
	}

	private void InitComponent()
	{
		_c._goBtniOS			= util.Find(gameObject, "btn_ios");
		_c._goBtnGoogle			= util.Find(gameObject, "btn_google");		// 구글 플레이 
		_c._goBtnGoogleMore		= util.Find(gameObject, "btn_google/google");	// 성취도/리더보드 UI

		UIEventListener.Get(_c._goBtnGoogle).onClick	= OnButton_btn_google;
		UIEventListener.Get(util.Find(_c._goBtnGoogle, "google/btn_01")).onClick = OnButton_btn_google_01;
		UIEventListener.Get(util.Find(_c._goBtnGoogle, "google/btn_02")).onClick = OnButton_btn_google_02;
		UIEventListener.Get(_c._goBtniOS).onClick		= OnButton_btn_ios;
	}

	public void Refresh()
	{
		if(_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}
		// The Google button is turned on first and only then turned off for China, so each Refresh
		// re-applies that rule from scratch.
		NGUITools.SetActive(_c._goBtnGoogle, true);
		NGUITools.SetActive(_c._goBtniOS, false);

		if (BuildSetting._isChina || Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.GOOGLE_CHINA) { // 구글 플레이 숨기기
			_c._goBtnGoogle.SetActive (false);
		}
	}

	private void OnButton_btn_google(GameObject go)
	{
		if(GPGSController.instance.IsLogin() == false) // 로그인 시도
		{
			GPGSController.instance.Login();
		}
		else // 리더 보드 확성화
		{	
			Animation ani = _c._goBtnGoogle.GetComponent<Animation>();
			if(ani == null) 
				return;

			// The slide-out or slide-in clip is chosen by whether the submenu is currently active;
			// clips are looked up by name on the button's Animation.
			if(_c._goBtnGoogleMore.activeSelf) 
			{
				ani.GetComponent<Animation>().Play("gamecnter_and_out");
			}
			else
			{
				ani.GetComponent<Animation>().Play("gamecenter_and_in");
			}
		}
	}

	private void OnButton_btn_google_01(GameObject go)
	{
		GPGSController.instance.ShowAchivement();

	}

	private void OnButton_btn_google_02(GameObject go)
	{
		GPGSController.instance.ShowLeaderBoard();
	}

	/// <summary>
	/// Only writes a debug log; the iOS button is deactivated on every Refresh anyway.
	/// </summary>
	private void OnButton_btn_ios(GameObject go)
	{
		Debug.Log("OnButton_btn_ios");
	}
}
