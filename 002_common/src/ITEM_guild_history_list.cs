/*
 * Shows one guild history entry as an elapsed time and a message. Initialize binds the two labels
 * once and must run before Refresh, which blanks both for a null entry or otherwise writes the
 * entry's age and its GetMessage text.
 */
using UnityEngine;

public class ITEM_guild_history_list : MonoBehaviour
{
	GuildHistoryInfo _info = null;

	//Components
	MojitoLocalize _mllTime = null;
	UILabel _lblMsg = null;

	bool initialized = false;

	void InitComponent()
	{
		_mllTime = util.GetComponent<MojitoLocalize>(gameObject, "time_01");
		_lblMsg = util.GetComponent<UILabel>(gameObject, "label_01");

		_lblMsg.UseArial = true;
	}
	
	public void Initialize()
	{
		if(true == initialized)
			return;

		InitComponent();

		initialized = true;
	}


	public void Refresh(GuildHistoryInfo info)
	{
		_info = info;

		if(null == info)
		{
			SetNullInfo();
			return;
		}
		
		SetWriteTime();
		_lblMsg.text = info.GetMessage();
	}

	void SetNullInfo()
	{
		_mllTime.label.text = string.Empty;
		_lblMsg.text = string.Empty;
	}

	void SetWriteTime()
	{
		// The age is clamped at zero, so an entry stamped later than the current UTC time shows
		// zero rather than a negative value.
		long dirfMsec = TimeManager.GetCurrntUTCTime() - _info.dateTime;
		dirfMsec = System.Math.Max(0, dirfMsec);
		string writeTime = StringManager.Instance().TimeToStrDayOrHourMin(dirfMsec);
		_mllTime.Set(writeTime);
	}
}
