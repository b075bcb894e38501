/*
 * A basic member display with a picture, level, nickname, grade icons and optional last-connected
 * text. Initialize binds the components once, and on every call hands the click callback to the
 * user picture. Refresh fills the fields, or blanks them for a null member.
 * ITEM_guild_member_short_list embeds it and drives it through these two calls.
 */
using UnityEngine;

public class ITEM_guild_member_basic : MonoBehaviour
{
	GuildUserInfo _userInfo = null;
	
	//Components
	UILabel _lblLevel = null;
	UILabel _lblNickName = null;
	UILabel _lblLastConnectedTime = null;
	GameObject _goIcoMaster = null;
	GameObject _goIcoAdmin = null;
	ITEM_UserPic _itemUserPic = null;

	bool _initialized = false;

	void InitComponent()
	{
		PrefabInstance piBasic = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG");
		_itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(piBasic.Instance);
		_itemUserPic.Initialize();
		
		_lblLevel = util.GetComponent<UILabel>(gameObject, "lv_name/lv/num");
		_lblNickName = util.GetComponent<UILabel>(gameObject, "lv_name/name");
		_lblNickName.UseArial = true;
		_lblLastConnectedTime = util.GetComponent<UILabel>(gameObject, "label_time");
		_goIcoMaster = util.Find(gameObject, "lv_name/ico_master");
		_goIcoAdmin = util.Find(gameObject, "lv_name/ico_admin");
	}

	public void Initialize(System.Action<long> cbClick)
	{
		if (false == _initialized)
		{
			InitComponent();
			_initialized = true;
		}

		// This is assigned on every Initialize, so a later call replaces the picture's click
		// callback.
		_itemUserPic._cbClick = cbClick;
	}

	public void Refresh(GuildUserInfo info, bool showLastConnectTime = true)
	{
		_userInfo = info;

		if (null == _userInfo)
		{
			SetNullInfo();
			return;
		}
		
		SetUserInfo();
		// With showLastConnectTime false, the time label is emptied, not hidden.
		if (showLastConnectTime == true)
		{
			LastConnectTime();
		}
		else
		{
			_lblLastConnectedTime.text = string.Empty;
		}
		_itemUserPic.Refresh(_userInfo.account_seq, _userInfo.mcc);
	}
	
	void SetNullInfo()
	{
		_lblLevel.text = string.Empty;
		_lblNickName.text = string.Empty;
		_lblLastConnectedTime.text = string.Empty;
		// -1 is passed for both the account seq and mcc when there is no member to show.
		_itemUserPic.Refresh(-1, -1);
		_goIcoMaster.SetActive(false);
		_goIcoAdmin.SetActive(false);
	}
	
	void SetUserInfo()
	{
		int level = DataManager.instance.ExpToUserLevel(_userInfo.exp);
		_lblLevel.text = level.ToString();
		_lblNickName.text = _userInfo.nickname;
		_goIcoMaster.gameObject.SetActive(_userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_MASTER);
		_goIcoAdmin.gameObject.SetActive(_userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_ADMIN);
	}

	void LastConnectTime()
	{
		// Elapsed time since login_time is clamped at zero, so a login_time slightly ahead of the
		// current UTC time gives 0 instead of a negative span. The result is formatted as
		// minutes-before text and inserted into the localized last-connected string.
		long dirfMsec = TimeManager.GetCurrntUTCTime() - _userInfo.login_time;
		dirfMsec = System.Math.Max(0, dirfMsec);
		string lastConnect = StringManager.Instance().TimeToStrMinBefore(dirfMsec);
		_lblLastConnectedTime.text = StringManager.Instance().GetSpecialString("COMMUNITY_LAST_CONNECTED_TIME", lastConnect);
	}
}
