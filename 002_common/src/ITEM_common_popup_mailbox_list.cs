/*
 * Shows one mail in the mailbox popup: sender, message, count, item icon and a live expiry
 * countdown. Initialize binds the widgets and the owner and keeps the raw mail, while the display
 * uses a copy. The receive button either opens a selection-box popup or asks the owner to receive
 * the mail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObveVik.Packet;

public class ITEM_common_popup_mailbox_list : MonoBehaviour
{
	private POPUP_common_popup_mailbox _owner;

	/// <summary>
	/// Initialize only ever sets MAIL; _sPointInfo is set to null there.
	/// </summary>
	public enum MailType
	{
		SPOINT,
		MAIL
	}
	public MailType _mailType;

	public USER_MAIL_INFO _mailInfo;
	public USER_MAIL_SPOINT_INFO _sPointInfo;
	public int _seq;

	private UILabel _lblFrom;
	private UILabel _lblMessage;
	private UILabel _lblCount;
	private UILabel _lblLimitTime;
	private ITEM_alltype_icon _icon;

	void InitComponent()
	{
		_lblFrom = util.GetComponent<UILabel>(gameObject, "nickname");
		_lblMessage = util.GetComponent<UILabel>(gameObject, "des");
		_lblCount = util.GetComponent<UILabel>(gameObject, "count");

		_icon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "img/list_box/PI_ICON").Instance);
		_lblLimitTime = util.GetComponent<UILabel>(gameObject, "time_count");

		UIEventListener.Get(util.Find(gameObject, "btn_reward")).onClick = OnButton_btn_receive;
	}

	public void Initialize(POPUP_common_popup_mailbox owner, USER_MAIL_INFO userMailInfo)
	{
		InitComponent();
		_owner = owner;
		_mailType = MailType.MAIL;
		_mailInfo = userMailInfo;
		_sPointInfo = null;

		// The copy exists so the display can show a trial ID in place of the item ID, while
		// _mailInfo keeps the original ID for receiving.
		USER_MAIL_INFO mailInfo = new USER_MAIL_INFO();
		mailInfo.seq = userMailInfo.seq;
		mailInfo.nickName = userMailInfo.nickName;
		mailInfo.message = userMailInfo.message;
		mailInfo.stringType = userMailInfo.stringType;
		mailInfo.sendTime = userMailInfo.sendTime;
		mailInfo.limitTime = userMailInfo.limitTime;
		mailInfo.iteminfo_ID = userMailInfo.iteminfo_ID;
		mailInfo.itemType = userMailInfo.itemType;
		mailInfo.itemValue = userMailInfo.itemValue;

		//체험이면 trialID로
		if (_mailInfo.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS && DataManager.instance._itemGoodsMap[_mailInfo.iteminfo_ID].trialID > 0)
		{
			ITEM_GOODS goods = DataManager.instance._itemGoodsMap[_mailInfo.iteminfo_ID];
			mailInfo.iteminfo_ID = goods.trialID;
		}
		
		_seq = (int)_mailInfo.seq;

		MailItemSetting(mailInfo);
	}

	private void MailItemSetting(USER_MAIL_INFO mailInfo)
	{
		USER_MAIL_DISP_INFO info = StringManager.Instance().GetMailDispInfo(mailInfo);

		_lblFrom.text = info.from;
		_lblCount.text = info.count;
		_lblMessage.text = info.title;

		// A craft item whose data has an endTime other than -1 that is already past gets
		// replacement text in place of the mail title.
		if (mailInfo.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CRAFT)
		{
			ITEM_CRAFT craftData = DataManager.instance.GetItemCraftInfo(mailInfo.iteminfo_ID);

			if (craftData != null && craftData.endTime != -1L)
			{
				if (craftData.endTime > TimeManager.GetCurrntUTCTime())
					_lblMessage.text = info.title;
				else
					_lblMessage.text = StringManager.Instance().GetString("shop_0960");
			}
		}
		
		_icon.Initialize(mailInfo);

		// Stopping all coroutines keeps a reinitialized row from running two countdowns.
		StopAllCoroutines();
		StartCoroutine(CoSetRemainTime());
	}

	/// <summary>
	/// 남은시간을 갱신시킨다
	/// 통신상 초단위는 없으니 1초마다 체크해 리프레시 시킨다.
	/// </summary>
	/// <returns>The set remain time.</returns>
	private IEnumerator CoSetRemainTime()
	{
		while (true)
		{
			long limitTime = 0;
			limitTime = _mailInfo.limitTime;

			// A limitTime of -1 hides the countdown and ends the coroutine.
			if (limitTime == -1)
			{
				_lblLimitTime.gameObject.SetActive(false);
				yield break;
			}

			long remainTime = limitTime - TimeManager.GetCurrntUTCTime();

			_lblLimitTime.gameObject.SetActive(true);

			//사라진대 5일이면 붉게 표시하자.
			if (remainTime < 432000)    //(1*24*3600* 5일)
            {
                _lblLimitTime.text = string.Format("[FF3232]{0}[-]", StringManager.Instance().TimeToStr(remainTime));
                // Turns any 78c8ff color code inside the TimeToStr output red as well, so the
                // whole label renders red. A negative remainTime also lands in this red branch.
                _lblLimitTime.text = _lblLimitTime.text.Replace("78c8ff", "FF3232");
			}
			else
			{
				_lblLimitTime.text = StringManager.Instance().TimeToStr(remainTime);
			}

			yield return new WaitForSeconds(1);
		}
	}

	public void OnButton_btn_receive(GameObject btnobj)
	{
		// Selection boxes open a popup with the mail attached rather than being received directly,
		// and all other mail goes to the owner's SendReceive.
		if (_mailInfo.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX)
		{
            POPUP_lobby_popup_selection_box.ARG arg = new POPUP_lobby_popup_selection_box.ARG();
            arg.mailInfo = _mailInfo;
			arg.iteminfo_ID = _mailInfo.iteminfo_ID;
			arg.isView = false;

            PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SELECTION_BOX, arg = arg });
      
        }
        else
            _owner.SendReceive(_mailInfo, null);
    }
}
