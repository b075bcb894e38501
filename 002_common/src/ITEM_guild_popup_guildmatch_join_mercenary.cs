/*
 * Renders one mercenary's row in the guild match entry popup, showing picture, level and name,
 * with an optional dismiss button. InitComponent decides whether the cancel button is shown, and a
 * click asks for confirmation before sending the dismiss request. On success, a mercenary who
 * dismisses their own contract has their local mercenary state reset and returns to the lobby. For
 * any other mercenary, the dismiss callback passes the user key to the owner.
 */
using System;
using UnityEngine;

public class ITEM_guild_popup_guildmatch_join_mercenary : MonoBehaviour
{
	/// <summary>
	/// 용병 이미지
	/// </summary>
	ITEM_UserPic _userPic;
	/// <summary>
	/// 정보
	/// </summary>
	GuildMercenaryUserInfo _guildMercenaryUserInfo;
	/// <summary>
	/// 용병해고 콜백
	/// </summary>
	Action<long> _mercenaryDismiss;

	/// <summary>
	/// mercenaryDismiss may be null, in which case dismissing another mercenary notifies nobody
	/// outside this row.
	/// </summary>
	public void Init(GuildMercenaryUserInfo guildMercenaryUserInfo, Action<long> mercenaryDismiss)
	{
		_guildMercenaryUserInfo = guildMercenaryUserInfo;
		_mercenaryDismiss = mercenaryDismiss;

		InitComponent();
	}

	/// <summary>
	/// 초기화 (1회)
	/// </summary>
	void InitComponent()
	{
		// Mercenary rows are matched to the viewer by userInfo.userkey rather than by account_seq.
		bool isMyInfo = (_guildMercenaryUserInfo.userInfo.userkey == GameGlobal.Instance().OwnerInfo.accountSeq);

		// 초기화
		var itemPicPrefab = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG", false);
		_userPic = util.GetOrAddComponent<ITEM_UserPic>(itemPicPrefab.Instance);
		_userPic.Initialize();
		_userPic.Refresh(_guildMercenaryUserInfo.userInfo.userkey, _guildMercenaryUserInfo.userInfo.mcc);

		var lblLvText = util.GetComponent<UILabel>(gameObject, "lv_name/lv/num", false);
		lblLvText.text = DataManager.instance.ExpToUserLevel(_guildMercenaryUserInfo.userInfo.exp).ToString();

		var lblNameText = util.GetComponent<UILabel>(gameObject, "lv_name/name", false);
		lblNameText.text = _guildMercenaryUserInfo.userInfo.nickname;

		// 버튼처리
		GameObject btnCacell = util.Find(gameObject, "btn_cancel", false);
		// The cancel button is shown on the viewer's own row, or when the viewer's grade is
		// master or admin. Everyone else gets no button.
		if (isMyInfo == true)
		{
			btnCacell.SetActive(true);
			UIEventListener.Get(btnCacell).onClick = OnButton_btn_cancel;
		}
		else if (GuildManager.instance._ownerInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_MASTER ||
			GuildManager.instance._ownerInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_ADMIN)
		{
			btnCacell.SetActive(true);
			UIEventListener.Get(btnCacell).onClick = OnButton_btn_cancel;
		}
		else
		{
			btnCacell.SetActive(false);
		}
	}

	void OnButton_btn_cancel(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = StringManager.Instance().GetString("MERCENARY_DISMISS_CONTRACT_DESC"),
			okAction = () =>
			{ 
				// The request is sent only after OK; Cancel sends nothing.
				GuildManager.instance.SendDismissMercenaryContract(
					(success, result) =>
					 {
						if (success)
						{
							// Self-dismissal resets the local state to MER_NONE with guild and
							// expiry zeroed before the scene change, and the dismiss callback is
							// not invoked.
							if (GameGlobal.Instance().OwnerInfo.accountSeq == _guildMercenaryUserInfo.userInfo.userkey)
							{
								GameGlobal.Instance().MercenaryInfo.state = (int)Define.MERCENARY_STATE.MER_NONE;
								GameGlobal.Instance().MercenaryInfo.guildSeq = 0;
								GameGlobal.Instance().MercenaryInfo.expireTime = 0;
								GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
							}
							else if (_mercenaryDismiss != null)
							{
								_mercenaryDismiss.Invoke(_guildMercenaryUserInfo.userInfo.userkey);
							}
						}
						else
						{
							if (result == (int)JsonErrorCode.NO_AUTHORITY)
							{
								PopupManager.ShowToastID("DO_NOT_HAVE_AUTHORITY");
							}
							else if (result == (int)JsonErrorCode.GUILD_USER_NOT_EXIST)
							{
								// GUILD_USER_NOT_EXIST shows the same authority toast as
								// NO_AUTHORITY.
								PopupManager.ShowToastID("DO_NOT_HAVE_AUTHORITY");
							}
							else if (result == (int)JsonErrorCode.NOT_MERCENARY)
							{
								PopupManager.ShowToastID("NOT_MERCENARY");
							}
							else
							{
								PopupManager.ShowToastID("FAIL_DISMISS_CONTRACT");
							}
						}
					}, 
					GameGlobal.Instance().OwnerInfo.accountSeq, 
					GameGlobal.Instance().OwnerGuildSeq, 
					_guildMercenaryUserInfo.userInfo.userkey);
			} 
		});
	}
}
