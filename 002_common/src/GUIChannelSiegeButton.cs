/*
 * Shows the current siege office name and the remaining siege time on a channel button, refreshed
 * every second once the server's siege info arrives, and switches to the siege scene on click.
 */
using System.Collections;
using System.Collections.Generic;
using common;
using UnityEngine;

public class GUIChannelSiegeButton : MonoBehaviour 
{
	private class Comp 
	{
		public UILabel _lblRemainedMatchTime;
	}

	private Comp					_c = new Comp();
	private bool					_initialized = false;

	private void InitComponent()
	{
		_c._lblRemainedMatchTime = util.GetComponent<UILabel>(gameObject, "time/Label");

		UIEventListener.Get(gameObject).onClick = OnButton_btn_siege;
	}

	public void Initialize()
	{
		if (false == _initialized)
		{
			InitComponent();

			_initialized = true;
		}

		util.SetEmpty(_c);

		SiegeManager.instance.SendSiegeInfo(()=>
		{
			Refresh();
		});
	}

	private void Refresh()
	{
		util.StartSingleCoroutine(this, Co_RemainTime());
	}

	private IEnumerator Co_RemainTime()
	{
		var siegeData = SiegeManager.instance._curOfficeData;
		// Without current office data the loop never starts and the label keeps whatever text it
		// had.
		if (null == siegeData)
			yield break;

		var officeInfo = DataManager.instance._dicSiegeOfficeInfo.Get(siegeData._siegeOffice.office_id);
		string officeInfoName = StringManager.Instance().GetString(officeInfo.officeName);

		// The office name is resolved once; only the time string is rebuilt each second.
		while (true)
		{
			string remainTime = StringManager.Instance().GetSiegeRemainTime();

			// An empty remaining time clears the label rather than showing the office name alone.
			if( string.IsNullOrEmpty(remainTime) )
				_c._lblRemainedMatchTime.text = string.Empty;
			else
			{
				string strText = string.Format("{0}\n{1}", officeInfoName, remainTime);
				_c._lblRemainedMatchTime.text = strText;
			}
			yield return new WaitForSeconds (1.0f);
		}
	}

	void OnButton_btn_siege(GameObject go)
	{
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SIEGE);
	}
}
