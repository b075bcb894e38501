/*
 * A guild member row in the management popup, in MANAGE mode for members or INVITE mode for
 * candidates. Initialize binds children and click handlers and stores the owner popup and mode.
 * Refresh then shows level, nickname, grade icons, online state or last login, the picture, and
 * the action buttons the local user may use. Each action button opens a confirm popup whose OK
 * calls the matching owner method (InviteUser, BanishUser, AddAdmin, DeleteAdmin or ChangeMaster),
 * and the owner performs the action.
 */
using UnityEngine;

public class ITEM_guild_manage_list : MonoBehaviour
{
	public enum TYPE
	{
		MANAGE,
		INVITE,
	}

	POPUP_guild_popup_manage _owner			= null;

	//Components
	UILabel 	_lblLevel 					= null;
	UILabel 	_lblNickName 				= null;
	UILabel 	_lblLastConnectedTime 		= null;
	GameObject	_goConnectOn				= null;
	ITEM_UserPic _userPic					= null;
	GameObject 	_goIcoMaster 				= null;
	GameObject	_goIcoAdmin 				= null;
	GameObject	_goBtnAdd					= null;
	GameObject	_goBtnDelete				= null;
	GameObject	_goBtnDeleteDisable			= null;
	GameObject	_goBtnDeleteAdmin			= null;
	GameObject	_goBtnAddAdmin				= null;
	GameObject	_goBtnChangeMaster			= null;
	UIGrid		_gridBtns = null;

	TYPE _type = TYPE.MANAGE;
	GuildUserInfo _userInfo = null;

	void InitComponent()
	{
		//Components
		PrefabInstance piBasic = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG");
		_userPic = util.GetOrAddComponent<ITEM_UserPic>(piBasic.Instance);
		_userPic.Initialize();

		_lblLevel = util.GetComponent<UILabel>(gameObject, "lv_name/lv/num");
		_lblNickName = util.GetComponent<UILabel>(gameObject, "lv_name/name"); 

		_lblNickName.UseArial = true;

		_lblLastConnectedTime = util.GetComponent<UILabel>(gameObject, "label_time");
		_goConnectOn = util.Find(gameObject, "label_time_on");

		_goIcoMaster = util.Find(gameObject, "lv_name/ico_master");
		_goIcoAdmin = util.Find(gameObject, "lv_name/ico_admin");
		_goBtnAdd = util.Find(gameObject, "btns/btn_add");
		_goBtnDelete = util.Find(gameObject, "btns/btn_del");
		_goBtnAddAdmin = util.Find(gameObject, "btns/btn_admin");
		_goBtnDeleteDisable = util.Find(gameObject, "btns/btn_del_disable");
		_goBtnDeleteAdmin = util.Find(gameObject, "btns/btn_admin_out");
		_goBtnChangeMaster = util.Find(gameObject, "btns/btn_master");
		_gridBtns = util.GetComponent<UIGrid>(gameObject, "btns");

		UIEventListener.Get(_goBtnAdd).onClick = OnButton_btn_add;
		UIEventListener.Get(_goBtnDelete).onClick = OnButton_btn_delete;
		UIEventListener.Get(_goBtnAddAdmin).onClick = OnButton_btn_add_admin;
		UIEventListener.Get(_goBtnDeleteDisable).onClick = OnButton_btn_delete_disable;
		UIEventListener.Get(_goBtnDeleteAdmin).onClick = OnButton_btn_delete_admin;
		UIEventListener.Get(_goBtnChangeMaster).onClick = OnButton_btn_change_master;
	}

	/// <summary>
	/// InitComponent runs on every call, so each onClick is reassigned and _userPic.Initialize runs
	/// again.
	/// </summary>
	public void Initialize(POPUP_guild_popup_manage owner, TYPE type)
	{
		InitComponent();

		_owner = owner;
		_type = type;

	}

	public void Refresh(GuildUserInfo info)
	{
		_userInfo = info;

		if (null == _userInfo)
		{
			SetNullInfo();
			return;
		}
		SetOnBtns();
		SetUserInfo();
		SetWriteTime();
		_userPic.Refresh(_userInfo.account_seq, _userInfo.mcc);
	}

	/// <summary>
	/// The buttons depend on the local user's own grade; if that user isn't found or is a plain
	/// user, the method returns and every button keeps its previous state. Examples in MANAGE mode:
	/// a master viewing an admin row gets change-master, admin-out and delete-disable; a master
	/// viewing a user row gets add-admin and delete; an admin viewing a user row gets only delete.
	/// INVITE rows show only add.
	/// </summary>
	void SetOnBtns()
	{
		GuildUserInfo userInfo = GuildManager.instance.GetGuildUserInfo(GameGlobal.Instance()._account_Seq);
		if (null == userInfo)
			return;
		if (userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_USER)
			return;

		bool isPossiableChangeMaster = (userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_MASTER);
		_goBtnAdd.SetActive(_type == TYPE.INVITE);
		_goBtnChangeMaster.SetActive(_type == TYPE.MANAGE && isPossiableChangeMaster && _userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_ADMIN);
		_goBtnDeleteAdmin.SetActive(_type == TYPE.MANAGE && isPossiableChangeMaster && _userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_ADMIN);
		_goBtnAddAdmin.SetActive(_type == TYPE.MANAGE && isPossiableChangeMaster && _userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_USER);
		_goBtnDelete.SetActive(_type == TYPE.MANAGE && _userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_USER);
		_goBtnDeleteDisable.SetActive(_type == TYPE.MANAGE && isPossiableChangeMaster && _userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_ADMIN);
		// Reposition lays the grid out again after the visibility changes, so the visible buttons
		// sit together.
		_gridBtns.Reposition();
	}

	void SetNullInfo()
	{
		_lblLevel.text = string.Empty;
		_lblNickName.text = string.Empty;
		_lblLastConnectedTime.text = string.Empty;
		_userPic.Refresh(-1, -1);
		_goIcoMaster.SetActive(false);
		_goIcoAdmin.SetActive(false);
		_goBtnAdd.SetActive(false);
		_goBtnDelete.SetActive(false);
		_goBtnAddAdmin.SetActive(false);
		_goBtnChangeMaster.SetActive(false);
		_goBtnDeleteDisable.SetActive(false);
		_goBtnDeleteAdmin.SetActive(false);
	}

	void SetUserInfo()
	{
		int level = DataManager.instance.ExpToUserLevel(_userInfo.exp);
		_lblLevel.text = level.ToString();
		_lblNickName.text = _userInfo.nickname;
		_goIcoMaster.gameObject.SetActive(_userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_MASTER);
		_goIcoAdmin.gameObject.SetActive(_userInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_ADMIN);
	}

	void SetWriteTime()
	{
		// Online users show the on marker and hide the time label. Otherwise the time since
		// login_time, clamped at zero, is formatted as minutes-before text and put into the
		// localized last-connected string.
		if(_userInfo.IsOn())
		{
			_goConnectOn.SetActive(true);
			_lblLastConnectedTime.gameObject.SetActive(false);
		}
		else
		{
			_goConnectOn.SetActive(false);
			_lblLastConnectedTime.gameObject.SetActive(true);

			long dirfMsec = TimeManager.GetCurrntUTCTime() - _userInfo.login_time;
			dirfMsec = System.Math.Max(0, dirfMsec);
			string lastConnect = StringManager.Instance().TimeToStrMinBefore(dirfMsec);
			_lblLastConnectedTime.text = StringManager.Instance().GetSpecialString("COMMUNITY_LAST_CONNECTED_TIME", lastConnect);
		}
	}
	
	void OnButton_btn_add(GameObject go)
	{
		// A candidate whose guild_seq is above zero gets only an OK message, and no invite
		// confirmation is shown.
		if (_userInfo.guild_seq > 0)
		{
			PopupInfo info = new PopupInfo();
			info.popupType = PopupManager.POPUPTYPE.OK;
			info.message = StringManager.Instance().GetString("GUILD_MANAGE_INVITE_FAIL_ALREADY_HAS_GUILD");
			PopupManager.ShowPopupEx(info);
			return;
		}

		PopupInfo info2 = new PopupInfo();
		info2.popupType = PopupManager.POPUPTYPE.OKCANCEL;
		info2.message = StringManager.Instance().GetSpecialString("GUILD_MANAGE_INVITE_MSG", _userInfo.nickname);
		// The lambda reads the field _userInfo when OK is pressed, so it acts on whichever user
		// the row holds at that moment.
		info2.okAction = () =>
		{
			_owner.InviteUser(_userInfo);
		};
		PopupManager.ShowPopupEx(info2);
	}

	void OnButton_btn_delete(GameObject go)
	{
		// Banishing goes ahead only if SiegeManager.ProcessCanLeaveGuild returns true; otherwise
		// no popup is shown.
		if (false == SiegeManager.ProcessCanLeaveGuild())
			return;

		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.OKCANCEL;
		info.message = StringManager.Instance().GetSpecialString("GUILD_MANAGE_DELETE", _userInfo.nickname);
		info.okAction = () =>
		{
			_owner.BanishUser(_userInfo);
		};
		PopupManager.ShowPopupEx(info);
	}

	void OnButton_btn_add_admin(GameObject go)
	{
		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.OKCANCEL;
		info.message = StringManager.Instance().GetSpecialString("GUILD_MANAGE_GRADE_ADMIN", _userInfo.nickname);
		info.okAction = () => 
		{
			_owner.AddAdmin(_userInfo);
		};
		PopupManager.ShowPopupEx(info);
	}

	void OnButton_btn_delete_disable(GameObject go)
	{
		// This button replaces delete on admin rows for a master, and a click on it only shows a
		// toast.
		PopupManager.ShowToastID("GUILD_MANAGE_ADMIN_DELETE");
	}

	void OnButton_btn_delete_admin(GameObject go)
	{
		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.OKCANCEL;
		info.message = StringManager.Instance().GetSpecialString("GUILD_MANAGE_GRADE_NORMAL", _userInfo.nickname);
		info.okAction = () => 
		{
			_owner.DeleteAdmin(_userInfo);
		};
		PopupManager.ShowPopupEx(info);
	}

	void OnButton_btn_change_master(GameObject go)
	{
		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.OKCANCEL;
		info.message = StringManager.Instance().GetSpecialString("GUILD_MANAGE_GRADE_MASTER", _userInfo.nickname);
		info.okAction = () => 
		{
			_owner.ChangeMaster(_userInfo);
		};
		PopupManager.ShowPopupEx(info);
	}
}
