/*
 * Fills one mercenary candidate row with picture, level, name, last week's guild game points, and
 * comment. For guild masters and admins it shows either a request button or a cancel-request
 * button. Both send a server request, and the caller's action runs after a success and after some
 * failures, so the list can be reloaded.
 */
using UnityEngine;
using GodLib;

public class ITEM_mercenary_popup_mercenary_list : MonoBehaviour
{
	ITEM_UserPic _itemUserPic;
	GuildMercenaryUserInfo _mercenaryUserInfo;
	bool _isRequestUser;
	System.Action _requestAction;

	public void Initialize(GuildMercenaryUserInfo mercenaryInfo, bool isSearchResult, System.Action requestAction)
	{
		_mercenaryUserInfo = mercenaryInfo;
		_isRequestUser = mercenaryInfo.isRequestUser;
		_requestAction = requestAction;

		// 용병 계정 Pic
		PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG");
        _itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(pi.Instance);
		_itemUserPic.Initialize();
		_itemUserPic.Refresh(mercenaryInfo.userInfo.userkey, mercenaryInfo.userInfo.mcc);

		// 용병 레벨
		UILabel lv = util.GetComponent<UILabel>(gameObject, "lv_name/lv/num");
		lv.text = DataManager.instance.ExpToUserLevel(mercenaryInfo.userInfo.exp).ToString(); ;

		// 용병 길드원명
		UILabel name = util.GetComponent<UILabel>(gameObject, "lv_name/name");
		name.text = mercenaryInfo.userInfo.nickname;

		// 용병 기여도
		UILabel guildGamePoint = util.GetComponent<UILabel>(gameObject, "point/label");
		guildGamePoint.text = mercenaryInfo.prevweek_guildgame_point.ToString();

		// 한 줄 소개
		UILabel comment = util.GetComponent<UILabel>(gameObject, "lbl_comment");
		comment.text = mercenaryInfo.comment;

		// 용병 신청 버튼
		GameObject reqQuestBtn = util.Find(gameObject, "btn_request");
		reqQuestBtn.SetActive(false);

		// 용병 신청 취소 버튼
		GameObject cancleReqBtn = util.Find(gameObject, "btn_cancel");
		cancleReqBtn.SetActive(false);

		// Players who are not master or admin, or have no owner info, see neither button. For
		// master and admin, isRequestUser chooses cancel over request.
		if (GuildManager.instance._ownerInfo != null) 
		{
			if ((int)GuildManager.instance._ownerInfo.grade == (int)Define.GUILD_USER_GRADE.GUILD_USER_MASTER ||
				(int)GuildManager.instance._ownerInfo.grade == (int)Define.GUILD_USER_GRADE.GUILD_USER_ADMIN)  // 길마 or 길부면
			{
				if (_isRequestUser)  // 요청한 유저
				{
					cancleReqBtn.SetActive(true);  // 버튼 표시
					UIEventListener.Get(cancleReqBtn).onClick = OnButton_btn_cancel_request;
				}
				else
				{
					reqQuestBtn.SetActive(true);  // 버튼 표시
					UIEventListener.Get(reqQuestBtn).onClick = OnButton_btn_request;
				}
			}
		}

		GameObject list_select = util.Find(gameObject, "list_select");
		if (list_select != null)
		{
			list_select.SetActive(isSearchResult);
		}
	}

	void OnButton_btn_request(GameObject go)
	{
		MLog.Log("OnButton_btn_request");

		GuildManager.instance.SendMercenaryRequest(
			(bool success, int result) =>
			{
				// Returns early when util.Disconnected reports true for this row, before any field
				// or toast is used.
				if (util.Disconnected(this))
					return;

				// Success runs the caller's action first, then shows a toast with the mercenary's
				// nickname.
				if (success == true)
				{
					if (_requestAction != null) _requestAction.Invoke();

					var msgData = StringManager.Instance().GetString("SUCCESS_REQ_MERCENARY", _mercenaryUserInfo.userInfo.nickname);
					PopupManager.ShowToast(msgData, POPUP_common_popup_resize_toast.TYPE.COMMON);
				}
				else
				{
					// 권한 없음
					if(result == (int)JsonErrorCode.NO_AUTHORITY)
					{
						PopupManager.ShowToastID("DO_NOT_HAVE_AUTHORITY");
					}
					// 용병 정보가 없는 상태
					else if (result == (int)JsonErrorCode.GUILD_USER_NOT_EXIST)
					{
						PopupManager.ShowToastID("NO_MERCENARY");

						if (_requestAction != null) _requestAction.Invoke();
					}
					else
					{
						PopupManager.ShowToastID("FAIL_REQ_MERCENARY");

						if (_requestAction != null) _requestAction.Invoke();
					}
				}
			}, GameGlobal.Instance().OwnerInfo.accountSeq, GameGlobal.Instance().OwnerGuildSeq, _mercenaryUserInfo.userInfo.userkey, true);
	}

	void OnButton_btn_cancel_request(GameObject go)
	{
		MLog.Log("OnButton_btn_request");

		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = StringManager.Instance().GetString("MERCENARY_REQ_CANCEL_DESC"),
			okAction = () =>
			{
				// The cancel request is sent only after OK. A failed cancel shows a toast and does
				// not run the caller's action.
				GuildManager.instance.SendCancelMercenaryRequest(
					(bool success) =>
					{
						if (util.Disconnected(this))
							return;

						if (success == true)
						{
							if (_requestAction != null) _requestAction.Invoke();
						}
						else
						{
							PopupManager.ShowToastID("FAIL_CANCEL_REQ_MERCENARY");
						}
					}, GameGlobal.Instance().OwnerInfo.accountSeq, GameGlobal.Instance().OwnerGuildSeq, _mercenaryUserInfo.userInfo.userkey, true);
			}
		});
	}
}
