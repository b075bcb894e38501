/*
 * Shows the matchmaking wait popup. OnInitialized sets the title and option icons from the current
 * grade type, plays the matching sound and starts four named coroutines: a looping text-flip
 * animation, rotating tips, an elapsed-time counter and a wait for GameGlobal.isInGameReady that
 * switches to the game scene. Cancelling goes through CoCancle, which sends a leave-match request
 * only while matching has not succeeded, the cancel button is visible and the game is not ready.
 * Hiding the cancel button through SetActiveBtnCancel(false) also arms CoWaitAndDisconnect, which
 * drops every connection if the popup still exists after the configured wait.
 */
using GodLib;
using System.Collections;
using UnityEngine;

public class POPUP_common_match_popup : POPUP_Base
{
	private const string _FLIP_IN_START = "match_popup_text_flip_in_start";

	private const string _FLIP_IN = "match_popup_text_flip_in";

	private const string _FLIP_OUT = "match_popup_text_flip_out";

	private const string _NONE_FLIP = "match_popup_none_flip";

	private const string _NONE_FLIP_START = "match_popup_none_flip_start";

	private GameObject _goBtnCancel;

	/// <summary>
	/// Set only by SetWaitForMatch; once true, CoCancle ignores every later cancel request.
	/// </summary>
	private bool _matchingSuccess;

	private GameObject _goFlip1;

	private GameObject _goFlip2;

	private GameObject _goFlipNone;

	private GameObject _goMatch2Sec;

	private GameObject _goOptionTeam;

	private GameObject _goOptionSolo;

	private UILabel _lblTip;

	private UILabel _lblTitle;

	private UILabel _lblServerMatchTime;

	private UILabel _lblElapsedMatchTime;

	private GameObject _goMatchInfo;

	/// <summary>
	/// Looks up child objects by path; the flip labels come from the KOR set for Korean and the ENG
	/// set for every other language, and both are activated because CoWaitForReady animates them in
	/// turn.
	/// </summary>
	private void InitComponent()
	{
		_lblTitle = util.GetComponent<UILabel>(gameObject, "title/Label", false);
		_lblTip = util.GetComponent<UILabel>(gameObject, "tip/Label", false);
		_goOptionSolo = util.Find(gameObject, "title/option/info_solo", false);
		_goOptionTeam = util.Find(gameObject, "title/option/info_team", false);
		_goBtnCancel = util.Find(gameObject, "btn_cancel", false);
		_goFlipNone = util.Find(gameObject, "flip/none", false);
		_goMatch2Sec = util.Find(gameObject, "eff_end_match_2sec", false);
		_lblServerMatchTime = util.GetComponent<UILabel>(gameObject, "match_time/Estimatedtime/time", false);
		_lblElapsedMatchTime = util.GetComponent<UILabel>(gameObject, "match_time/Matchingtime/time", false);
		_goMatchInfo = util.Find(gameObject, "match_time/match_info", false);
		if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
		{
			_goFlip1 = util.Find(gameObject, "flip/KOR_01", false);
			_goFlip2 = util.Find(gameObject, "flip/KOR_02", false);
		}
		else
		{
			_goFlip1 = util.Find(gameObject, "flip/ENG_01", false);
			_goFlip2 = util.Find(gameObject, "flip/ENG_02", false);
		}
		_goFlip1.SetActive(true);
		_goFlip2.SetActive(true);
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		// Stops any coroutines still running on this instance, so a repeated OnInitialized does
		// not leave older loops running beside the new ones.
		StopAllCoroutines();
		GameGlobal.Instance()._BegginerMatchGuideState = GameGlobal.BEGGINER_MATCH_GUIDE_STATE.NONE;
		GUIManager.Instance.GetChat().HideImmediately();
		bool isSiege = PlayTypeHelper.Instance().IsPlaySiege(GameGlobal.Instance().currentGradeType);
		// Title precedence is guild match, then free play, then siege, then the default, so a
		// grade type matching several checks gets the first one.
		if (PlayTypeHelper.Instance().IsGuildMatch(GameGlobal.Instance().currentGradeType))
		{
			_lblTitle.text = StringManager.Instance().GetString("b1263");
		}
		else if (PlayTypeHelper.Instance().IsPlayTypeFree(GameGlobal.Instance().currentGradeType))
		{
			_lblTitle.text = StringManager.Instance().GetString("s2306");
		}
		else if (isSiege)
		{
			_lblTitle.text = StringManager.Instance().GetString("siege_title");
		}
		else
		{
			_lblTitle.text = StringManager.Instance().GetString("s1762");
		}
		bool isTeam = PlayTypeHelper.Instance().IsPlayTypeTeam(GameGlobal.Instance().currentGradeType);
		_goOptionTeam.SetActive(isTeam);
		_goOptionSolo.SetActive(!isTeam);
		// The match-info block is shown only for siege matches.
		_goMatchInfo.SetActive(isSiege);
		_lblElapsedMatchTime.text = StringManager.Instance().TimeToStrHMS(0L);
		// The estimated time starts at 60 seconds and stays there until SetWaitMatchTime
		// overwrites it.
		_lblServerMatchTime.text = StringManager.Instance().TimeToStrHMS(60L);
		// The coroutines are started by name so the StopCoroutine(string) calls elsewhere can stop
		// them; Unity stops by name only coroutines started that way.
		StartCoroutine("CoWaitForReady");
		StartCoroutine("CoWaitForStart");
		StartCoroutine("CoUpdateTip");
		StartCoroutine("CoMatchTime");
		if (GameGlobal.Instance().isHost && PlayTypeHelper.Instance().IsPlayTypeFree(GameGlobal.Instance().currentGradeType))
		{
			int uiDefineValue = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.BEGGINER_MATCH_GUIDE_LEVEL_LIMIT);
			if (GameGlobal.Instance().GetMyLevel() <= uiDefineValue)
			{
			}
		}
		SoundInfo soundInfo = new SoundInfo();
		soundInfo.isBGM = true;
		// Korean uses the Sound_local folder; other languages build the folder from the language
		// name, as in Sound_{language}/SFX_Matching.
		if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
		{
			soundInfo.soundName = "Sound_local/SFX_Matching";
		}
		else
		{
			string language = ResourceManager.GetLanguage(ResourceManager.LangType, true);
			soundInfo.soundName = string.Format("Sound_{0}/SFX_Matching", language);
		}
		soundInfo.isFadeOut = true;
		SoundManager.instance.Play(soundInfo);
		UIEventListener.Get(util.Find(gameObject, "btn_cancel", false)).onClick = OnButton_btn_cancel;
		// The back button reaches the same cancel handler as the on-screen button.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel", 0f, null);
	}

	/// <summary>
	/// Called from outside when the match is found; it blocks cancelling and hides the button,
	/// which also starts the disconnect timer.
	/// </summary>
	public void SetWaitForMatch()
	{
		_matchingSuccess = true;
		SetActiveBtnCancel(false);
	}

	/// <summary>
	/// Every call stops the pending disconnect timer; hiding the button restarts it from zero, and
	/// showing it leaves it stopped.
	/// </summary>
	private void SetActiveBtnCancel(bool flag)
	{
		MLog.Log("SetActiveBtnCancel():" + flag);
		_goBtnCancel.SetActive(flag);
		StopCoroutine("CoWaitAndDisconnect");
		if (!flag)
		{
			StartCoroutine("CoWaitAndDisconnect");
		}
	}

	/// <summary>
	/// After the configured guide time it marks the guide state as SEND_PACKET and runs the normal
	/// cancel path, so the leave request still depends on the checks in CoCancle.
	/// </summary>
	private IEnumerator CoWaitMatchingGuide()
	{
		float waitTime = (float)DataManager.instance.GetUiDefineValue(UIDefine.TYPE.BEGGINER_MATCH_GUIDE_TIME_LIMIT);
		yield return new WaitForSeconds(waitTime);
		GameGlobal.Instance()._BegginerMatchGuideState = GameGlobal.BEGGINER_MATCH_GUIDE_STATE.SEND_PACKET;
		StopCoroutine("CoCancle");
		StartCoroutine("CoCancle");
	}

	private IEnumerator CoWaitAndDisconnect()
	{
		// Unity's overloaded null check detects a destroyed popup; it is repeated after the wait
		// because the popup may have been closed meanwhile.
		if (this == null || gameObject == null)
		{
			yield break;
		}
		int waitSec = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.MATCH_DISCONNECT_WAIT_TIME);
		yield return new WaitForSeconds((float)waitSec);
		if (this == null || gameObject == null)
		{
			yield break;
		}
		MLog.LogCritical("Dopopup_common_match CoWaitAndDisconnect");
		// An error code is recorded before all connections are dropped and the disconnect popup is
		// shown.
		util.SetLastError(25);
		NetworkManager.Instance.Disconnect_All();
		NetworkProcess.Instance().ShowDisconnectPopup(-1, true, null);
	}

	private IEnumerator CoUpdateTip()
	{
		int max = DataManager.instance._matchingTipInfoList.Count;
		int prevIndex = -1;
		while (true)
		{
			// The previous index is passed to GetRandomNum along with the 0..max-1 range, and a
			// new tip is shown every 10 seconds.
			int randNum = util.GetRandomNum(0, max - 1, prevIndex);
			MatchingTipInfo info = DataManager.instance._matchingTipInfoList[randNum];
			prevIndex = randNum;
			_lblTip.text = StringManager.Instance().GetString(info.tip_stringIndex);
			yield return new WaitForSeconds(10f);
		}
	}

	private IEnumerator CoWaitForReady()
	{
		// The intro clip plays on the first label while the none object's start clip is used only
		// to time the wait.
		_goFlip1.GetComponent<Animation>().Play("match_popup_text_flip_in_start");
		yield return StartCoroutine(util.WaitAnimation(_goFlipNone.GetComponent<Animation>(), "match_popup_none_flip_start", null));
		// Loops forever: each half-cycle flips one label out and the other in, timed by the none
		// object's flip clip.
		for (;;)
		{
			_goFlip1.GetComponent<Animation>().Play("match_popup_text_flip_out");
			_goFlip2.GetComponent<Animation>().Play("match_popup_text_flip_in");
			yield return StartCoroutine(util.WaitAnimation(_goFlipNone.GetComponent<Animation>(), "match_popup_none_flip", null));
			_goFlip1.GetComponent<Animation>().Play("match_popup_text_flip_in");
			_goFlip2.GetComponent<Animation>().Play("match_popup_text_flip_out");
			yield return StartCoroutine(util.WaitAnimation(_goFlipNone.GetComponent<Animation>(), "match_popup_none_flip", null));
		}
	}

	private IEnumerator CoWaitForStart()
	{
		// Polls once per frame; after the game is ready it shows the end-of-match effect and waits
		// 2 seconds before StartGame.
		while (!GameGlobal.Instance().isInGameReady)
		{
			yield return null;
		}
		_goMatch2Sec.SetActive(true);
		yield return new WaitForSeconds(2f);
		StartGame();
		yield break;
	}

	private IEnumerator CoMatchTime()
	{
		int elapsedTime = 0;
		for (;;)
		{
			// Pre-increment makes the first tick show 1 second, replacing the 0 set in
			// OnInitialized; after 60 ticks it shows 60 seconds.
			_lblElapsedMatchTime.text = StringManager.Instance().TimeToStrHMS((long)(++elapsedTime));
			yield return new WaitForSeconds(1f);
		}
	}

	private void StartGame()
	{
		// Hiding the cancel button arms the disconnect timer; if a disconnect popup is already up,
		// the method stops here and leaves that timer running.
		SetActiveBtnCancel(false);
		if (NetworkProcess.Instance()._showDisconnectPopup)
		{
			return;
		}
		// The ready flag is cleared before the scene change so the next matchmaking waits again,
		// and Close(true) skips the lobby music.
		GameGlobal.Instance().isInGameReady = false;
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GAME, false, false, false);
		Close(true);
	}

	public void Close(bool byGameStart = false)
	{
		if (!byGameStart)
		{
			// The lobby music plays only on a close that is not a game start, replacing the
			// matching sound.
			SoundManager.instance.Play(new SoundInfo
			{
				isBGM = true,
				soundName = "Sound/BGM_Lobby"
			});
		}
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	public void OnButton_btn_cancel(GameObject btnobj)
	{
		// Restarting rather than stacking keeps a single pending cancel check when the button is
		// tapped repeatedly.
		StopCoroutine("CoCancle");
		StartCoroutine("CoCancle");
	}

	private IEnumerator CoCancle()
	{
		// The checks run at the end of the frame, so state set later in the same frame, such as
		// SetWaitForMatch or isInGameReady, is seen.
		yield return new WaitForEndOfFrame();
		if (_matchingSuccess)
		{
			yield break;
		}
		if (!_goBtnCancel.activeSelf)
		{
			yield break;
		}
		if (GameGlobal.Instance().isInGameReady)
		{
			yield break;
		}
		// Only the elapsed-time counter stops here; the popup itself stays open after the leave
		// request is sent.
		StopCoroutine("CoMatchTime");
		NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
		yield break;
	}

	public void SetWaitMatchTime(int waitMatchTiemSec)
	{
		// Replaces the 60-second placeholder set in OnInitialized with the wait time given in
		// seconds.
		_lblServerMatchTime.text = StringManager.Instance().TimeToStrHMS((long)waitMatchTiemSec);
	}
}
