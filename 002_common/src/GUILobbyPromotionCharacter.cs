/*
 * Shows a promotion character badge while a promotion is running. CheckAndShow picks the first
 * promotion for the current language whose window contains the current time, and shows the pivot
 * if one is found. CoCheckTime polls once a second and reruns the check when there is no promotion
 * or the chosen one has ended. A click opens the promotion shop only while the pivot is visible.
 */
using UnityEngine;
using System.Collections;

public class GUILobbyPromotionCharacter : MonoBehaviour
{
	private GameObject	_goPivot;
	private PromotionCharacterInfo	_curInfo;

	void InitComponent()
	{
		_goPivot = util.Find(gameObject, "pivot");

		UIEventListener.Get(gameObject).onClick = OnButton_btn_click;
	}
	public void Initialize()
	{
		InitComponent();

		_goPivot.SetActive(false);
		gameObject.SetActive(true);
	}

	public void CheckAndShow()
	{
		_curInfo = null;

		long curTime = TimeManager.GetCurrntUTCTime();
		for(int i=0; i<WebDataManager.instance._lstPromotionCharacterInfo.Count; ++i)
		{
			PromotionCharacterInfo temp = WebDataManager.instance._lstPromotionCharacterInfo[i];
			if(temp.HasLangType () == false) // 현재 langType이 없다면 continue
			{
				continue;
			}
			
			// The window includes the start time and excludes the end time.
			if(temp.start_datetime <= curTime && curTime < temp.end_datetime)
			{
				_curInfo = temp;
				break;
			}
		}

		_goPivot.SetActive(_curInfo != null);

		// Restarting by name keeps a single poll running per check.
		StopCoroutine("CoCheckTime");
		StartCoroutine("CoCheckTime");
	}

	IEnumerator CoCheckTime()
	{
		while(true)
		{
			yield return new WaitForSeconds(1);

			// With no promotion found, this rechecks every second, since CheckAndShow starts a new
			// poll.
			if(_curInfo == null)
			{
				CheckAndShow();
				yield break;
			}
			long curTime = TimeManager.GetCurrntUTCTime();
			if((curTime >= _curInfo.end_datetime))
			{
				CheckAndShow();
				yield break;
			}
		}
	}

	void OnButton_btn_click(GameObject go)
	{
		if(_goPivot.activeSelf == false)
		{
			return;
		}
		GameGlobal.Instance ().ChangeScene (GameGlobal.SCENE.SCENE_PROMOTION_CHARACTER_SHOP);
	}
}
