/*
 * Fills one guild board row. On the first Initialize it binds the row's labels and user picture;
 * every call then either blanks the row or shows the poster's level, nickname, picture, time since
 * posting and the comment. The poster is looked up in GuildManager by the post's userKey, so a
 * post whose author isn't found there is blanked just like a null post.
 */
using UnityEngine;

public class ITEM_guild_board_list : MonoBehaviour 
{
	public bool _IsValidBoardInfo = true;
	GuildBoardInfo _boardInfo = null;
	GuildUserInfo _userInfo = null;
	
	//Components
	UILabel _lblLevel = null;
	UILabel _lblNickName = null;
	MojitoLocalize _mllLastConnectedTime = null;
	UILabel _lblComment = null;
	ITEM_UserPic _itemUserPic = null;

	bool _initialized = false;

	void InitComponent()
	{
		_lblLevel = util.GetComponent<UILabel>(gameObject, "lv_name/lv/num");
		_lblNickName = util.GetComponent<UILabel>(gameObject, "lv_name/name");

		_mllLastConnectedTime = util.GetComponent<MojitoLocalize>(gameObject, "lblConnectTime");

		_lblComment = util.GetComponent<UILabel>(gameObject, "text");

		_lblComment.UseArial = true;

		PrefabInstance piBasic = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG");
		_itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(piBasic.Instance);
		_itemUserPic.Initialize();
	}

	public void Initialize(GuildBoardInfo info)
	{
		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}

		if (info == null)
		{
			SetNullInfo();
			return;
		}

		_boardInfo = info;
		// The lookup has to succeed before any field is written, otherwise SetNullInfo blanks the
		// row.
		_userInfo = GuildManager.instance.GetGuildUserInfo(_boardInfo.userKey);
		if (_userInfo == null)
		{
			SetNullInfo();
			return;
		}

		SetUserInfo();
		SetWriteTime();
		_lblComment.text = _boardInfo.comment;
	}

	void SetNullInfo()
	{
		_lblLevel.text = string.Empty;
		_lblNickName.text = string.Empty;
		_mllLastConnectedTime.Set(string.Empty);
		_lblComment.text = string.Empty;
	}

	void SetUserInfo()
	{
		int level = DataManager.instance.ExpToUserLevel(_userInfo.exp);
		_lblLevel.text = level.ToString();
		_lblNickName.text = _userInfo.nickname;
		// UseArial is only set to true here, for nicknames of users other than the local owner;
		// the owner's own name keeps the label's current setting.
		if (_userInfo.account_seq != GameGlobal.Instance().OwnerInfo.accountSeq)
		{
			_lblNickName.UseArial = true;
		}
	
		_itemUserPic.Refresh(_userInfo.account_seq, _userInfo.mcc);
	}

	void SetWriteTime()
	{
		// Age is current UTC time minus the post's dateTime, clamped to zero, so a post stamped
		// ahead of the local clock shows zero rather than a negative span.
		long dirfMsec = TimeManager.GetCurrntUTCTime() - _boardInfo.dateTime;
		dirfMsec = System.Math.Max(0, dirfMsec);
		string writeTime = StringManager.Instance().TimeToStrDayOrHourMin(dirfMsec);
		_mllLastConnectedTime.Set(writeTime);
	}
}
