/*
 * Confirmation popup that shows the recommendation reward and, on OK, sends the recommendation.
 * The ARG with the chosen user's nickname and account number comes from the recommender input
 * popup through _PopupInfo.arg. Confirming closes this popup and also closes the input popup if it
 * is still open. Cancel and the back key close only this one.
 */
using UnityEngine;

public class POPUP_common_popup_recommender_reward : POPUP_Base {
	public class ARG {
		public string _nick_name;
		public long _account_seq;
	}

	public override void OnInitialized() {
		base.OnInitialized();
		InitComponent();

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	#region private func

	private void InitComponent() {
		UITexture ico = util.GetComponent<UITexture>(gameObject, "Anchor/icon_frame/ico_ticket");
		RECOMMEND_INFO recommend_info = DataManager.instance.GetRecommendInfo();
		// The icon texture and count both come from the recommend info's rewardItemInfo, not from
		// ARG.
		string textrue_name = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)recommend_info.rewardItemInfo.reward_ItemType, recommend_info.rewardItemInfo.reward_iteminfoID);
		UtilForNGUI.SetTexture2(ico, textrue_name);

		UILabel count = util.GetComponent<UILabel>(gameObject, "Anchor/icon_frame/count/Label");
		count.text = StringManager.Instance().GetItemCountString(recommend_info.rewardItemInfo, false);

		UILabel label = util.GetComponent<UILabel>(gameObject, "Anchor/set_nick/label");
		label.text = string.Format(StringManager.Instance().GetString("RECOMMEND_GUIDE_2"), recommend_info.limit_level);

		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_ok")).onClick = OnButton_btn_register;
		UIEventListener.Get(util.Find(gameObject, "Anchor/btn_cancel" )).onClick = OnButton_btn_close;
	}

	private void OnButton_btn_close(GameObject btn_obj) {
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	/// <summary>
	/// The nickname is stored on GameGlobal when the request is sent. This popup closes first; the
	/// input popup is then looked up by type and closed through its public handler.
	/// </summary>
	private void OnButton_btn_register(GameObject btn_obj) {
		NetworkProcess.Instance().Send_CG_RECOMMEND_USER(((ARG)_PopupInfo.arg)._account_seq);
		GameGlobal.Instance().Recommender_nick_name = ((ARG)_PopupInfo.arg)._nick_name;

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);

		POPUP_common_popup_recommender recommend_popup_input = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.RECOMMENDER_INPUT) as POPUP_common_popup_recommender;
		if(null != recommend_popup_input) {
			recommend_popup_input.OnButton_btn_close(null);
		}
	}
	#endregion
}
