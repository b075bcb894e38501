/*
 * Shows one user as a row in the community popup, with level, nickname, guild, photo and a set of
 * action buttons that depends on the row's state. InitItem must run first: it looks up the owner
 * popup, binds the child widgets and fills the labels from a UserInfo. SetState then picks the
 * visible buttons. In the FRIEND state it also starts a once-per-second coroutine that works out
 * the gift send and receive buttons from lastSendGPTime, the SOCIAL_GIFT_CHARGE_TIME global value
 * and the received flag. Button handlers send web or network requests. The gift completion
 * handlers reload _info from FriendManager and restart that coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using GodLib;
using ObveVik;
using ObveVik.Packet;

public class ITEM_common_popup_community_list : MonoBehaviour
{
	/// <summary>
	/// Found through GUIManager in InitItem. SetState reads user_recommend_info from it, and the
	/// gift buttons write _gpState on it before each request.
	/// </summary>
	private POPUP_common_popup_community _owner;

	//데이터 리프레시를 위해 같이 넘겨주자
	public UserInfo _info;

	//상태에 따라 버튼 바꾸기
	private State _state;

	private UILabel _lblLevel;
	private UILabel _lblNickName;
	private UIGrid _gridBtn;
	private GameObject _goBtnAdd;
	private GameObject _goBtnDelete;
	private GameObject _goBtnSendGp;
	private GameObject _goBtnSendCanReceiveGp;
	private GameObject _goBtnReceiveGp;
	private UILabel _lblGpTime;
	private GameObject _goSendGpRemainedTime;
	private GameObject _goEff_use_gift;
	private GameObject _goLastConnectedTime;
	private UILabel _lblLastConnectedTime;
	private UILabel _lblGuildName;

	private GameObject _goBtnRecommendeeAdd;
	private GameObject _goBtnRecommendeeAddInactive;
	/// <summary>
	/// Photo widget inside the PI_IMG prefab instance, refreshed from the user key and mcc in
	/// RefreshUI.
	/// </summary>
	ITEM_UserPic _itemUserPic;

	/// <summary>
	/// The state decides which buttons SetState shows. OnButton_btn_add, OnSendRequestFriendFinish
	/// and OnButton_btn_delete also branch on it to choose the request they send.
	/// </summary>
	public enum State
	{
		FRIEND = 0,
		RECOMMEND = 1,
		WAIT_FOR_ACCEPT_ME = 2,
		SEARCH_RESULT = 3,
	}

	/// <summary>
	/// Binds child widgets by path under this row's GameObject. SetState, RefreshUI and the
	/// coroutines use these fields, so this must run before any of them.
	/// </summary>
	void InitComponent()
	{
		PrefabInstance prefab = util.GetComponent<PrefabInstance>(gameObject, "PI_IMG");
		_itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(prefab.Instance);
		_itemUserPic.Initialize();

		_lblLevel = util.GetComponent<UILabel>(gameObject, "lv_name/lv/num");
		_lblNickName = util.GetComponent<UILabel>(gameObject, "lv_name/name");
		_gridBtn = util.GetComponent<UIGrid>(gameObject, "btns");
		_goBtnAdd = util.Find(gameObject, "btns/btn_add");
		_goBtnDelete = util.Find(gameObject, "btns/btn_del");
		_goBtnSendGp = util.Find(gameObject, "btns/btn_send_gp");
		_goBtnSendCanReceiveGp = util.Find(gameObject, "btns/btn_send_receive_gp");
		_goBtnReceiveGp = util.Find(gameObject, "btns/btn_receive_gp");
		_goSendGpRemainedTime = util.Find(gameObject, "btns/btn_send_gp/time");
		_lblGpTime = util.GetComponent<UILabel>(gameObject, "btns/btn_send_gp/time/time");
		_goEff_use_gift = util.Find(gameObject, "btns/btn_send_gp/eff_use_gift");
		_goLastConnectedTime = util.Find(gameObject, "connect_time");
		_lblLastConnectedTime = util.GetComponent<UILabel>(gameObject, "connect_time/Label");
		_lblGuildName = util.GetComponent<UILabel>(gameObject, "guild_name");

		_goBtnRecommendeeAdd = util.Find(gameObject, "btns/btn_add_recommend");
		_goBtnRecommendeeAddInactive = util.Find(gameObject, "btns/btn_add_recommend_inactive");

		UIEventListener.Get(_goBtnAdd).onClick = OnButton_btn_add;
		UIEventListener.Get(_goBtnDelete).onClick = OnButton_btn_delete;
		UIEventListener.Get(_goBtnSendGp).onClick = OnButton_btn_send_gp;
		// The combined send/receive button shows when both actions are possible, and its click
		// goes to the send handler.
		UIEventListener.Get(_goBtnSendCanReceiveGp).onClick = OnButton_btn_send_gp;
		UIEventListener.Get(_goBtnReceiveGp).onClick = OnButton_btn_receive_gp;
		UIEventListener.Get(_goBtnRecommendeeAdd).onClick = OnButton_btn_recommend_add;
		UIEventListener.Get(_goBtnRecommendeeAddInactive).onClick = OnButton_btn_recommend_add_inactive;
	}

	/// <summary>
	/// Inits the item.
	/// </summary>
	/// <param name="friendInfo">Friend info.</param>
	public void InitItem(UserInfo friendInfo)
	{
		// The owner and components are bound before the null check, so a null friendInfo still
		// leaves the widgets bound while _info stays unset.
		_owner = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_community>();
		InitComponent();

		if (friendInfo == null)
		{
			MLog.LogError("friend info is null");
			return;
		}

		RefreshUI(friendInfo);
	}

	void RefreshUI(UserInfo friendInfo)
	{
		// A null input leaves the previous _info and labels untouched.
		if(friendInfo == null)
			return;
		
		_info = friendInfo;

		_itemUserPic.Refresh(_info.userkey, _info.mcc);
		SetName();
	}

	void SetName()
	{
		// The level is derived from exp each time, not stored on UserInfo.
		int _level = DataManager.instance.ExpToUserLevel(_info.exp);
		_lblLevel.text = _level.ToString();
		_lblNickName.text = _info.nickname;

		// UseArial is switched on only for rows that are not the local account.
		if (_info.userkey != GameGlobal.Instance().OwnerInfo.accountSeq)
			_lblNickName.UseArial = true;

		// The guild label is hidden when guildseq is zero or negative, but its text is assigned
		// either way.
		_lblGuildName.gameObject.SetActive(_info.guildseq > 0);
		_lblGuildName.text = _info.guildname;
	}

	/// <summary>
	/// 버튼 상태 제어한다.
	/// </summary>
	/// <param name="state">State.</param>
	public void SetState(State state)
	{
		_state = state;

		// Every button is switched off first, so each case below turns on only its own set and a
		// reused row keeps nothing from its previous state.
		_goBtnDelete.SetActive(false);
		_goBtnAdd.SetActive(false);
		_goBtnSendGp.SetActive(false);
		_goBtnReceiveGp.SetActive(false);
		_goBtnSendCanReceiveGp.SetActive(false);
		_goLastConnectedTime.SetActive(false);
		_goEff_use_gift.SetActive(false);
		_goBtnRecommendeeAddInactive.SetActive(false);
		_goBtnRecommendeeAdd.SetActive(false);


		switch (state)
		{
			case State.FRIEND:
				_goBtnDelete.SetActive(true);
				_goLastConnectedTime.SetActive(true);
				SetLastConnectedTime();

				// The coroutines are stopped and started by name, because Unity's string
				// StopCoroutine only stops coroutines that were started by name. Restarting this
				// way keeps a second SetState(FRIEND) from stacking timers.
				StopCoroutine("CoLastConnectTime");
				StartCoroutine("CoLastConnectTime");
				StopCoroutine("CoGiftTime");
				StartCoroutine("CoGiftTime");
				break;
			case State.RECOMMEND:
				// Stopping the gift timer in the non-friend states keeps it from turning back on
				// the send and receive buttons that were hidden above.
				StopCoroutine("CoGiftTime");
				_goBtnAdd.SetActive(true);
				break;
			case State.SEARCH_RESULT:
				StopCoroutine("CoGiftTime");
				_goBtnAdd.SetActive(true);

				int userLevel = GameGlobal.Instance().GetMyLevel();
				int recommendeeLevel = DataManager.instance.ExpToUserLevel(_info.exp);

				RECOMMEND_INFO recommendInfo = DataManager.instance.GetRecommendInfo();

				// Example: with limit_level 30 and recommend_limit_level 50, a local user at level
				// 25 and a listed user at level 60 pass this check. The active button shows only
				// if no recommendee is registered yet. If the owner's user_recommend_info is null,
				// neither recommend button shows.
				if (userLevel <= recommendInfo.limit_level && recommendeeLevel >= recommendInfo.recommend_limit_level)
				{
					if (_owner.user_recommend_info != null)
					{
						if (_owner.user_recommend_info.recommendee_account_Seq <= 0)
							_goBtnRecommendeeAdd.SetActive(true);
						else
							_goBtnRecommendeeAddInactive.SetActive(true);
					}
				}
				else
				{
					_goBtnRecommendeeAddInactive.SetActive(true);
				}

				break;

			case State.WAIT_FOR_ACCEPT_ME:
				StopCoroutine("CoGiftTime");
				_goBtnAdd.SetActive(true);
				_goBtnDelete.SetActive(true);
				break;
				
			default:
				MLog.LogError("Invalid state: " + state);
				break;
		}

		

		//그리드 위치 잡기
		if(gameObject.activeSelf && state != State.SEARCH_RESULT)
			StartCoroutine(CoReposition());
	}

	/// <summary>
	/// Elapsed seconds since lastConnectTime, clamped to 0 so a timestamp ahead of the current UTC
	/// time never gives a negative value to the formatter.
	/// </summary>
	void SetLastConnectedTime()
	{
		long _elapsedTime = TimeManager.GetCurrntUTCTime() - _info.lastConnectTime;
		_elapsedTime = Math.Max(0, _elapsedTime);

		string subTime = StringManager.Instance().TimeToStrHourBefore(_elapsedTime);
		_lblLastConnectedTime.text = StringManager.Instance().GetSpecialString("COMMUNITY_LAST_CONNECTED_TIME", subTime);
	}

	/// <summary>
	/// Waits until the end of the frame so that buttons switched on this frame are included when
	/// the grid lays out.
	/// </summary>
	private IEnumerator CoReposition()
	{
		yield return new WaitForEndOfFrame();
		_gridBtn.Reposition();
	}

	private IEnumerator CoLastConnectTime()
	{
		//접속중이면 구지 계산할필요 없다.
		if (_info.login_time > _info.logout_time)
		{
			MLog.Log("connected user");
			yield break;
		}
		
		long _elapsedTime = TimeManager.GetCurrntUTCTime() - _info.logout_time;

		while (true)
		{
			_elapsedTime++;

			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// 선물보내기 쿨타임을 계산한다.
	/// 쿨타임이 돌면 버튼들을 켠다.
	/// </summary>
	/// <returns>The time.</returns>
	private IEnumerator CoGiftTime()
	{
		// The gift buttons are shown unless the server type is REVIEW and patch_review_hide is
		// true.
		bool bShow = false;
		if (GameGlobal.Instance()._versionServerType != GameGlobal.VersionServerType.REVIEW)
			bShow = true;
		if (GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && GameGlobal.Instance().patch_review_hide == false)
			bShow = true;

		// The buttons are hidden before the bShow check, so in the hidden case they stay off for
		// good.
		_goBtnSendGp.SetActive(false);
		_goBtnReceiveGp.SetActive(false);
		_goBtnSendCanReceiveGp.SetActive(false);
		if (!bShow)
			yield break;

		// Elapsed time is read from the clock once, then increased by one each loop tick. Example:
		// with a limit of 3600 and a last send 3000 seconds ago, the label starts at 600 seconds
		// remaining and sending becomes possible after about 600 ticks.
		long _elapsedTime = TimeManager.GetCurrntUTCTime() - _info.lastSendGPTime;
		long limitTime = DataManager.instance._globalDataList[(int)Define.GLOBALDATA.SOCIAL_GIFT_CHARGE_TIME].value;

		while (true)
		{
			// The four cases: send and receive both possible shows the combined button. Only
			// receive possible shows the receive button. Only send possible shows the send button.
			// Neither possible shows the send button with its countdown.
			bool bCanSend = _elapsedTime >= limitTime;
			bool bCanReceive = _info.received;

			_lblGpTime.text = StringManager.Instance().TimeToStrHMS(limitTime - _elapsedTime);
			_goSendGpRemainedTime.SetActive(!bCanSend && !bCanReceive);
			_goBtnSendCanReceiveGp.SetActive(bCanSend && bCanReceive);
			_goBtnReceiveGp.SetActive(!bCanSend && bCanReceive);

			if (_goSendGpRemainedTime.activeSelf)
				_goBtnSendGp.SetActive(true);
			else
				_goBtnSendGp.SetActive(bCanSend && !bCanReceive);

			// The grid is repositioned both now and at the end of the frame, after the button
			// visibility changes above.
			StartCoroutine(CoReposition());
			_elapsedTime++;
			_gridBtn.Reposition();
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// The answer comes from the receive button's visibility, which CoGiftTime sets, so it is false
	/// until that coroutine has run its first tick. The user must also still be in FriendManager's
	/// friend list.
	/// </summary>
	public bool CanReceiveGp()
	{
		if (_info == null)
			return false;

		//상대가 친구가 아니면 안된다.
		UserInfo findUser = FriendManager.instance.GetFriend(_info._userkey32);
		if (findUser == null)
			return false;

		return _goBtnReceiveGp.activeSelf;
	}

	/// <summary>
	/// Checks the cooldown again from the current clock instead of relying on the timer, and also
	/// requires one of the two send buttons to be visible.
	/// </summary>
	public bool CanSendGp()
	{
		if (_info == null)
			return false;

		//상대가 친구가 아니면 안된다.
		UserInfo findUser = FriendManager.instance.GetFriend(_info._userkey32);
		if (findUser == null)
			return false;

		//timer가 끝나도록 보내지 않으면 보낼수 없다.
		long _elapsedTime = TimeManager.GetCurrntUTCTime() - _info.lastSendGPTime;
		long limitTime = DataManager.instance._globalDataList[(int)Define.GLOBALDATA.SOCIAL_GIFT_CHARGE_TIME].value;

		if (limitTime > _elapsedTime)
			return false;

		if (!_goBtnSendGp.activeSelf && !_goBtnSendCanReceiveGp.activeSelf)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Does nothing while the cooldown is running. When refreshReceived is true, it first asks the
	/// server for this user's received flag and then sends the gift point whether or not that query
	/// succeeded. When false, it sends at once.
	/// </summary>
	public void SendGp(bool refreshReceived)
	{
		//timer가 끝나도록 보내지 않으면 보낼수 없다.
		long _elapsedTime = TimeManager.GetCurrntUTCTime() - _info.lastSendGPTime;
		long limitTime = DataManager.instance._globalDataList[(int)Define.GLOBALDATA.SOCIAL_GIFT_CHARGE_TIME].value;

		if (limitTime > _elapsedTime)
			return;

		if (refreshReceived)
		{
			// SP를 받을수 있는지 서버로부터 체크후 보낸다
			WebNetworkMgr.instance.SendGetUsersInfo((packetWrapper) => {
				if(util.Disconnected(this))
					return;
				
				if (packetWrapper._Success)
				{
					ReceiveGetUsersInfoPacket receivePacket = (ReceiveGetUsersInfoPacket)packetWrapper._ReceivePacket;
					// Only the first entry is used, since the query names a single userkey.
					if (receivePacket.lstUserInfo.Count > 0)
						_info.received = receivePacket.lstUserInfo[0].received;
				}
				
				NetworkProcess.Instance().Send_CG_SEND_FRIEND_SPOINT(_info.userkey);
				
			}, _info.userkey.ToString(), true);

			return;
		}
		
		NetworkProcess.Instance().Send_CG_SEND_FRIEND_SPOINT(_info.userkey);
	}

	/// <summary>
	/// Stores the server's new send time on FriendManager's friend object and takes that object as
	/// _info. Restarting CoGiftTime makes the cooldown count again from the new lastSendGPTime.
	/// Nothing changes if the user is no longer a friend.
	/// </summary>
	public void OnFinishSendGiftPoint(long lastSendGpTime)
	{
		UserInfo findFriend = FriendManager.instance.GetFriend(_info.userkey);
		if (findFriend == null)
			return;

		findFriend.lastSendGPTime = lastSendGpTime;
		_info = findFriend;

		StopCoroutine("ShowEff_use_giftpoint");
		StartCoroutine("ShowEff_use_giftpoint");
		StopCoroutine("CoGiftTime");
		StartCoroutine("CoGiftTime");
	}

	public void ReceiveGp()
	{
		//가능한지 체크
		long globalMaxSaveCount = DataManager.instance._globalDataList[(int)Define.GLOBALDATA.SOCIAL_GIFT_CHARGE_MAX_COUNT].value;
		if (false == util.CanReceiveItem(Define.ITEM_TYPE.ITEM_TYPE_SOCIAL, globalMaxSaveCount, true))
			return;

		NetworkProcess.Instance().Send_CG_RECEIVE_FRIEND_SPOINT(_info.userkey);
	}

	public void OnFinishReceiveGiftPoint()
	{
		UserInfo findFriend = FriendManager.instance.GetFriend(_info.userkey);
		if (findFriend == null)
			return;

		// Clears the received flag on the stored friend so the restarted CoGiftTime no longer
		// offers receiving.
		findFriend.received = false;
		_info = findFriend;

		StopCoroutine("ShowEff_use_giftpoint");
		StartCoroutine("ShowEff_use_giftpoint");
		StopCoroutine("CoGiftTime");
		StartCoroutine("CoGiftTime");
	}

	/// <summary>
	/// Reloads this user from FriendManager and forces the FRIEND layout. If the friend is gone,
	/// RefreshUI ignores the null and the old _info is shown again.
	/// </summary>
	private void OnFailGiftPoint_FinishLoadFriend()
	{
		if (_info == null)
			return;
		
		UserInfo findFriend = FriendManager.instance.GetFriend(_info.userkey);
		RefreshUI(findFriend);
		SetState(State.FRIEND);
	}

	void OnButton_btn_send_gp(GameObject btnobj)
	{
		// _gpState is set on the owner before the request so the owner can tell which gift action
		// a later result belongs to.
		_owner._gpState = POPUP_common_popup_community.GP_STATE.SEND;
		SendGp(true);
	}

	void OnButton_btn_receive_gp(GameObject go)
	{
		_owner._gpState = POPUP_common_popup_community.GP_STATE.RECEIVE;
		ReceiveGp();
	}

	void OnButton_btn_recommend_add(GameObject btn_obj)
	{
		POPUP_common_popup_recommender_reward.ARG arg = new POPUP_common_popup_recommender_reward.ARG();

		arg._nick_name = _info.nickname;
		arg._account_seq = _info.userkey;

		PopupManager.ShowPopupEx(new PopupInfo() { arg = arg, popupType = PopupManager.POPUPTYPE.RECOMMENDER_REWARD_CONFIRM });

	}

	void OnButton_btn_recommend_add_inactive(GameObject btn_obj)
	{
		PopupManager.ShowToastID("s2601");
	}

	/// <summary>
	/// Rejects a user who is already a friend, and rejects any add once the friend count reaches
	/// SOCIAL_FIREND_MAX_COUNT. Example: with a maximum of 50 and 50 friends, the toast shows and
	/// no request is sent.
	/// </summary>
	bool ProcessCanAddFriend()
	{
		if (FriendManager.instance.GetFriend(_info.userkey) != null)
		{
			PopupManager.ShowToastID("r_account_error_3");
			return false;
		}

		long maxFriendCount = DataManager.instance._globalDataList[(int)Define.GLOBALDATA.SOCIAL_FIREND_MAX_COUNT].value;
		if (FriendManager.instance.GetFriendCount() >= maxFriendCount)
		{
			PopupManager.ShowToastID("r_account_error_4");
			return false;
		}

		return true;
	}

	void OnButton_btn_add(GameObject btnobj)
	{
		if(!ProcessCanAddFriend())
			return;
		
		// RECOMMEND and SEARCH_RESULT rows send a friend request, while WAIT_FOR_ACCEPT_ME rows
		// accept one. A FRIEND row sends nothing.
		if (_state == State.RECOMMEND || _state == State.SEARCH_RESULT)
		{
			if (FriendManager.instance.GetFriend(_info.userkey) != null)
			{
				PopupManager.ShowToastID("r_account_error_3");
				return;
			}
			
			WebNetworkMgr.instance.SendRequestFriend(OnSendRequestFriendFinish, _info.userkey);
		}
		else if (_state == State.WAIT_FOR_ACCEPT_ME)
		{
			WebNetworkMgr.instance.SendAcceptFriend(OnSendAcceptFriendFinish, _info.userkey);
		}
	}

	void OnSendAcceptFriendFinish(PacketWrapper packetWrapper)
	{
		// Unity's overloaded == makes this true once the row has been destroyed, so late network
		// callbacks do nothing.
		if (this == null || gameObject == null)
			return;
		
		if (packetWrapper._Success == false)
			return;
		
		SendAcceptFriendPacket sendPacket = (SendAcceptFriendPacket)packetWrapper._SendPacket;
		
		UserInfo userInfo = FriendManager.instance.GetFriend(sendPacket.acceptUserKey);
		if (userInfo != null)
			PopupManager.ShowToastID("COMMUNITY_ACCEPT_FRIEND", userInfo.nickname);
	}

	void OnSendRequestFriendFinish(PacketWrapper packetWrapper)
	{
		if (this == null || gameObject == null)
			return;

		if (packetWrapper._Success == false)
			return;

		// The community popup may already be closed, in which case the list refreshes below are
		// skipped.
		POPUP_common_popup_community _npopup = (POPUP_common_popup_community)PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY);

		if (_state == State.RECOMMEND)
		{
			SendRequestFriendPacket sendPacket = (SendRequestFriendPacket)packetWrapper._SendPacket;
			UserInfo userInfo = FriendManager.instance.GetRecommendedFriend(sendPacket.recverUserKey);

			if (userInfo != null)
				PopupManager.ShowToastID("COMMUNITY_REQUEST_FRIEND", userInfo.nickname);

			// The recommended entry is removed locally after a successful request, so the
			// refreshed list no longer shows this user.
			FriendManager.instance.DeleteRecommendedFriend(sendPacket.recverUserKey);
			if (_npopup != null)
				_npopup.RefreshRecommendedList();

			//친구신청한 후 미션 알림
			GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_REQ_FRIEND);

		}
		else if (_state == State.SEARCH_RESULT)
		{
			if (FriendManager.instance._searchResultItemInfo != null)
				PopupManager.ShowToastID("COMMUNITY_REQUEST_FRIEND", FriendManager.instance._searchResultItemInfo.nickname);

			// The stored search result is cleared and the search view refreshed after the request
			// goes out.
			FriendManager.instance._searchResultItemInfo = null;
			if (_npopup != null)
				_npopup.RefreshSearch();
		}
		else
		{
			MLog.LogError("Invalid item state: " + _state);
		}
	}

	/// <summary>
	/// 친구발견시 삭제하고, 친구가 아닐경우 친구신청을 차단한다
	/// </summary>
	/// <param name="btnobj">Btnobj.</param>
	public void OnButton_btn_delete(GameObject btnobj)
	{
		// A pending request is denied at once with no callback. A friend is deleted only after the
		// OK/Cancel confirmation.
		if (_state == State.WAIT_FOR_ACCEPT_ME)
		{
			WebNetworkMgr.instance.SendDenyFriend(null, _info.userkey);
		}
		else if (_state == State.FRIEND)
		{
			PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OKCANCEL, message = StringManager.Instance().GetSpecialString("COMMUNITY_DELETE_FRIEND_CONFIRM", _info.nickname)
	, 													okAction = () => {
	                                                                         WebNetworkMgr.instance.SendDeleteFriend(null, _info.userkey);
				}
			});
		}
		else
		{
			MLog.LogError("invalid button state: " + _state);
		}
	}

	/// <summary>
	/// Shows the gift effect for 1.1 seconds. Callers restart it by name, so a second completion
	/// restarts the full duration.
	/// </summary>
	private IEnumerator ShowEff_use_giftpoint()
	{
		_goEff_use_gift.SetActive(true);
		yield return new WaitForSeconds(1.1f);

		_goEff_use_gift.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Acts only on a SEARCH_RESULT row whose account matches the rewarded recommendee, swapping
	/// the recommend buttons so the active one is no longer offered.
	/// </summary>
	public void RecieveRecommendReward(long recommendee_account_seq)
	{
		if (_state == State.SEARCH_RESULT && _info.userkey == recommendee_account_seq)
		{
			PopupManager.ShowToast(string.Format(StringManager.Instance().GetString("RECOMMEND_REGISTER"), _info.nickname), POPUP_common_popup_resize_toast.TYPE.COMMON);
			_goBtnRecommendeeAdd.SetActive(false);
			_goBtnRecommendeeAddInactive.SetActive(true);
		}
	}
}
