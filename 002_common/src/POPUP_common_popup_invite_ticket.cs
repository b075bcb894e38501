/*
 * Confirms spending a channel ticket to enter the room the player was invited to. It reads the
 * play type from GameGlobal's current RoomInfo rather than from the invite. From that it shows one
 * grade label, the ticket's icon and how many of that ticket the player holds. OK opens the
 * buy-instance-item popup for that play type and then closes this popup. Cancel, the back key and
 * the back board only close it.
 */
using UnityEngine;

public class POPUP_common_popup_invite_ticket : POPUP_Base
{
	/// <summary>
	/// One label per grade; at most one is active, and all stay hidden when the grade matches none
	/// of the five.
	/// </summary>
	private GameObject _goRookie;
	private GameObject _goPro;
	private GameObject _goMaster;
	private GameObject _goGrand;
	private GameObject _goUniverse;

	private UILabel _lblRemainedTicket;
	private UITexture _texTicket;

	private void InitComponent()
	{
		_goRookie = util.Find(gameObject, "POPUP_ticket/label_rookie");
		_goPro = util.Find(gameObject, "POPUP_ticket/label_pro");
		_goMaster = util.Find(gameObject, "POPUP_ticket/label_master");
		_goGrand = util.Find(gameObject, "POPUP_ticket/label_grandslam");
		_goUniverse = util.Find(gameObject, "POPUP_ticket/label_universe");

		_lblRemainedTicket = util.GetComponent<UILabel>(gameObject, "POPUP_ticket/btn_use_ticket/label_count");
		_texTicket = util.GetComponent<UITexture>(gameObject, "POPUP_ticket/icon_frame/ico_ticket");

		{
			UIEventListener.Get(util.Find(gameObject, "POPUP_ticket/btn_use_ticket")).onClick = OnButton_btn_ok;
			UIEventListener.Get(util.Find(gameObject, "POPUP_ticket/btn_cancel")).onClick = OnButton_btn_cancel;
		}
		// The back-key handler is named by a string that has to match OnButton_btn_cancel.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel", 0);

		_cbClickBackBoard = OnButton_btn_cancel;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();

		// The grade comes from RoomInfo.playType, so the room settings must already be in place
		// when this popup opens.
		Define.PLAY_TYPE_GRADE playTypeGrade = util.GetPlayTypeGrade((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
		_goRookie.SetActive(playTypeGrade == Define.PLAY_TYPE_GRADE.ROOKIE);
		_goPro.SetActive(playTypeGrade == Define.PLAY_TYPE_GRADE.PRO);
		_goMaster.SetActive(playTypeGrade == Define.PLAY_TYPE_GRADE.MASTER);
		_goGrand.SetActive(playTypeGrade == Define.PLAY_TYPE_GRADE.GRAND);
		_goUniverse.SetActive(playTypeGrade == Define.PLAY_TYPE_GRADE.UNIVERSE);

		// 이동하려는 게임 타입에 따라서 티켓 갯수 출력.
		CHANNEL_GRADE_INFO channelGradeInfo = DataManager.instance.GetChannelGradeInfo(GameGlobal.Instance().RoomInfo.playType);
		// The ticket item ID is looked up from the channel grade's limitJoyMin. The same lookup is
		// repeated below to count that item in the inventory.
		int itemID = DataManager.instance.GetChannelTicketItemID(channelGradeInfo.limitJoyMin);
		string icon_tex = StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET, itemID);
		UtilForNGUI.SetTexture2(_texTicket, icon_tex);

		int currCount = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET,
			DataManager.instance.GetChannelTicketItemID(channelGradeInfo.limitJoyMin));
		// The count is shown as is, including zero.
		_lblRemainedTicket.text = StringManager.Instance().GetSpecialString("INVITE_POPUP_REMAIN_TICKET", currCount);

		NetworkProcess.Instance().Send_CG_UPDATE_USER_GUILD_INFO();
	}

	#region DIRECT UI CALLBACK FUNCTION
	/// <summary>
	/// Uses the one-argument Initialize overload, unlike the invite popup's BuyInstanceItem, which
	/// also passes true. This popup closes itself afterwards.
	/// </summary>
	public void OnButton_btn_ok(GameObject btnobj)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM;
		PopupManager.ShowWaitPopupEx(popupInfo);

		POPUP_common_popup_instance popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM) as POPUP_common_popup_instance;
		if (popup != null)
			popup.Initialize((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	public void OnButton_btn_cancel(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
	#endregion
}
