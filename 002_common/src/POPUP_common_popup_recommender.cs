/*
 * Two-step popup for naming the user who recommended this account. Step 1 shows a guide with the
 * limit level, and its OK button switches to step 2. In step 2 the user types a nickname or
 * account number, picks which one with two toggles, and registers. Registering looks the user up
 * through WebNetworkMgr. The reply callbacks either show an error popup or pass the found user to
 * ShowRewardConfirmPopup, which checks that user's level. CoSticker runs for the popup's life and
 * moves the panel while the input field has focus.
 */
using UnityEngine;
using System.Collections;

public class POPUP_common_popup_recommender : POPUP_Base {
	enum RecommenderType {
		NICK_NAME,
		ACCOUNT_NUMBER,
	}

	/// <summary>
	/// Selects which lookup OnButton_btn_register sends; each toggle handler keeps it in step with
	/// the two check marks.
	/// </summary>
	RecommenderType _recommender_type;

	GameObject _go_step_1;
	UILabel _ui_label_recommend_desc;

	GameObject _go_step_2;

	GameObject _go_nick_name_mark;
	GameObject _go_account_number_mark;

	UIInput _ui_input_recommender;
	bool _isInputSelected;

	Transform _pivotTop;
	Transform _pivotCenter;

	SpringPosition _springPos;

	public override void OnInitialized() {
		base.OnInitialized();
		InitComponent();

		_go_step_1.SetActive(true);

		RECOMMEND_INFO recommend_info = DataManager.instance.GetRecommendInfo();
		_ui_label_recommend_desc.text = string.Format(StringManager.Instance().GetString("RECOMMEND_GUIDE_1"), recommend_info.limit_level);

		_go_step_2.SetActive(false);

		_recommender_type = RecommenderType.ACCOUNT_NUMBER;
		_go_nick_name_mark.SetActive(false);
		_go_account_number_mark.SetActive(true);

		_ui_input_recommender.value = string.Empty;
		_go_nick_name_mark.SetActive(true);
		_go_account_number_mark.SetActive(false);

		// Started and stopped by name, since Unity can only stop a string-started coroutine by
		// that name; stopping first prevents a second copy from running.
		StopCoroutine("CoSticker");
		StartCoroutine("CoSticker");

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	#region private func

	/// <summary>
	/// Each pass copies the input's selected state and aims the SpringPosition at the top pivot
	/// while the field is selected, or at the centre pivot otherwise. It then re-enables the spring
	/// so the panel moves there. When the state is unchanged, the loop yields once before doing
	/// this.
	/// </summary>
	IEnumerator CoSticker() {
		while(true) {
			if(_ui_input_recommender.isSelected == _isInputSelected) {
				yield return null;
			}

			_isInputSelected = _ui_input_recommender.isSelected;

			if(_isInputSelected) {
				_springPos.target = _pivotTop.position;
			} else {
				_springPos.target = _pivotCenter.position;
			}

			_springPos.enabled = true;
			yield return null;
		}
	}

	private void InitComponent() {
		_go_step_1 = util.Find(gameObject, "Anchor/moveObj/step_1");
		_ui_label_recommend_desc = util.GetComponent<UILabel>(gameObject, "Anchor/moveObj/step_1/set_nick/label_desc");


		_go_step_2 = util.Find(gameObject, "Anchor/moveObj/step_2");
		_go_nick_name_mark = util.Find(gameObject, "Anchor/moveObj/step_2/ToggleNickName/Checkmark");
		_go_account_number_mark = util.Find(gameObject, "Anchor/moveObj/step_2/ToggleNumber/Checkmark");

		_ui_input_recommender = util.GetComponent<UIInput>(gameObject, "Anchor/moveObj/step_2/Input");

		_pivotTop = util.Find(gameObject, "AnchorTop/PivotTop").transform;
		_pivotCenter = util.Find(gameObject, "Anchor/PivotCenter").transform;
		_springPos = util.GetComponent<SpringPosition>(gameObject, "Anchor/moveObj");

		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/step_1/btn_cancel")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/step_2/btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/step_1/btn_ok")).onClick = OnButton_btn_ok;
		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/step_2/btn_ok")).onClick = OnButton_btn_register;
		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/step_2/ToggleNickName")).onClick = OnButton_select_recommender_nickname_type;
		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/step_2/ToggleNumber")).onClick = OnButton_select_recommender_account_number_type;
	}

	/// <summary>
	/// Also stops CoSticker. The public OnButton_btn_close routes here, which lets the reward
	/// confirmation popup close this one.
	/// </summary>
	void Close() {
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
		StopCoroutine("CoSticker");
	}

	void OnButton_select_recommender_nickname_type(GameObject btn_obj) {
		_recommender_type = RecommenderType.NICK_NAME;
		_go_nick_name_mark.SetActive(true);
		_go_account_number_mark.SetActive(false);
	}
	void OnButton_select_recommender_account_number_type(GameObject btn_obj) {
		_recommender_type = RecommenderType.ACCOUNT_NUMBER;
		_go_nick_name_mark.SetActive(false);
		_go_account_number_mark.SetActive(true);
	}

	/// <summary>
	/// Entering step 2 always resets the type to nickname and clears the input.
	/// </summary>
	void OnButton_btn_ok(GameObject btn_obj) {
		_go_step_1.SetActive(false);
		_go_step_2.SetActive(true);

		_recommender_type = RecommenderType.NICK_NAME;
		_go_nick_name_mark.SetActive(true);
		_go_account_number_mark.SetActive(false);

		_ui_input_recommender.value = string.Empty;
	}

	public void OnButton_btn_close(GameObject btn_obj) {
		Close();
	}

	void OnButton_btn_register(GameObject btn_obj) {
		// Empty input shows the r_account_error_1 message and sends nothing.
		if(_ui_input_recommender.value.Length <= 0) {
			string tip_msg = StringManager.Instance().GetString("r_account_error_1");
			PopupManager.ShowPopupEx(new PopupInfo(){message = tip_msg, popupType = PopupManager.POPUPTYPE.OK});
			return;
		}

		if(_recommender_type == RecommenderType.NICK_NAME) {
			WebNetworkMgr.instance.SendGetUsersInfoByNickName(OnFinishSendGetUsersInfoByNickName, _ui_input_recommender.value);
		}
		else {
			WebNetworkMgr.instance.SendGetUsersInfo(OnFinishSendGetUsersInfo, _ui_input_recommender.value, true);
		}
	}
	/// <summary>
	/// Ignores the reply if this popup is disconnected or the request failed. Only the first
	/// returned user is used: if it is the current player, r_account_error_2 is shown. An empty
	/// list gives r_account_error_1; otherwise the confirmation step follows.
	/// </summary>
	void OnFinishSendGetUsersInfoByNickName(ObveVik.PacketWrapper packetWrapper) {
		if(this.Disconnected()) {
			return;
		}

		if(packetWrapper._Success == false) {
			return;
		}

		ObveVik.Packet.ReceiveGetUsersInfoByNickNamePacket receivePacket = (ObveVik.Packet.ReceiveGetUsersInfoByNickNamePacket)packetWrapper._ReceivePacket;

		if(receivePacket.lstUserInfo.Count > 0) {
			if(GameGlobal.Instance().IsOwner(receivePacket.lstUserInfo[0].userkey)) {
				string tip_msg = StringManager.Instance().GetString("r_account_error_2");
				PopupManager.ShowPopupEx(new PopupInfo(){message = tip_msg, popupType = PopupManager.POPUPTYPE.OK});
			} else {
				ShowRewardConfirmPopup(receivePacket.lstUserInfo[0]);
			}
		} else {
			string tip_msg = StringManager.Instance().GetString("r_account_error_1");
			PopupManager.ShowPopupEx(new PopupInfo(){message = tip_msg, popupType = PopupManager.POPUPTYPE.OK});
		}
	}

	/// <summary>
	/// Same handling as the nickname reply, for a lookup by account number.
	/// </summary>
	void OnFinishSendGetUsersInfo(ObveVik.PacketWrapper packetWrapper) {
		if(this.Disconnected()) {
			return;
		}

		if(packetWrapper._Success == false) {
			return;
		}
		
		ObveVik.Packet.ReceiveGetUsersInfoPacket receivePacket = (ObveVik.Packet.ReceiveGetUsersInfoPacket)packetWrapper._ReceivePacket;
		
		if(receivePacket.lstUserInfo.Count > 0) {
			if(GameGlobal.Instance().IsOwner(receivePacket.lstUserInfo[0].userkey)) {
				string tip_msg = StringManager.Instance().GetString("r_account_error_2");
				PopupManager.ShowPopupEx(new PopupInfo(){message = tip_msg, popupType = PopupManager.POPUPTYPE.OK});
			} else {
				ShowRewardConfirmPopup(receivePacket.lstUserInfo[0]);
			}
		} else {
			string tip_msg = StringManager.Instance().GetString("r_account_error_1");
			PopupManager.ShowPopupEx(new PopupInfo(){message = tip_msg, popupType = PopupManager.POPUPTYPE.OK});
		}
	}

	/// <summary>
	/// Converts the found user's exp to a level before comparing it with recommend_limit_level.
	/// With a limit of 10, a user at level 12 opens the confirmation popup with their nickname and
	/// userkey. A user at level 5 gets RECOMMEND_GUIDE_3 with the limit filled in.
	/// </summary>
	void ShowRewardConfirmPopup(UserInfo recommendee_info) {
		RECOMMEND_INFO recommend_info = DataManager.instance.GetRecommendInfo();

		int user_lv = DataManager.instance.ExpToUserLevel(recommendee_info.exp);

		if(recommend_info.recommend_limit_level <= user_lv) {
			POPUP_common_popup_recommender_reward.ARG arg = new POPUP_common_popup_recommender_reward.ARG();
			arg._nick_name = recommendee_info.nickname;
			arg._account_seq = recommendee_info.userkey;

			PopupManager.ShowPopupEx(new PopupInfo(){arg = arg, popupType = PopupManager.POPUPTYPE.RECOMMENDER_REWARD_CONFIRM});
		} else {
			PopupManager.ShowPopupEx(new PopupInfo(){message = string.Format(StringManager.Instance().GetString("RECOMMEND_GUIDE_3"), recommend_info.recommend_limit_level), popupType = PopupManager.POPUPTYPE.OK});
		}
	}
	#endregion

}
