/*
 * Runs a two-step nickname entry: INPUT checks the typed name locally, and CONFIRM either just
 * closes during character creation or sends a change-nickname purchase. Outside character
 * creation, an owned change-nickname ticket is spent if there is one; otherwise the shop price is
 * checked against the player's combined cash. The server result comes back through
 * OnFinishNickNameInput. While OnInitialized's CoSticker runs, it moves the panel toward a top
 * pivot whenever the text field is focused.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class POPUP_common_nicknameinputpopup : POPUP_Base
{
	private enum STATE
	{
		INPUT,
		CONFIRM
	}

	public struct ARG
	{
		public GameGlobal.SCENE _SceneType;
	}

	/// <summary>
	/// Copied from the popup info in OnInitialized; its scene type selects character-creation
	/// behaviour throughout the class.
	/// </summary>
	private POPUP_common_nicknameinputpopup.ARG _arg;

	private GameObject _goBtnOK;

	private GameObject _goBtnOKPrice;

	private GameObject _goBtnOKTicket;

	private GameObject _goInsertNick;

	private GameObject _goConfirmNick;

	private UIInput _input;

	private UILabel _lblNick;

	private UILabel _lblPrice;

	private UILabel _lblTicket;

	private POPUP_common_nicknameinputpopup.STATE _state;

	/// <summary>
	/// Last focus state seen by CoSticker, compared each frame with the field's current state.
	/// </summary>
	private bool _isInputSelected;

	private Transform _pivotTop;

	private Transform _pivotCenter;

	private SpringPosition _springPos;

	private GameObject _goClose;

	private void InitComponent()
	{
		_goBtnOK = util.Find(gameObject, "Anchor/moveObj/btn_ok", false);
		_goBtnOKPrice = util.Find(gameObject, "Anchor/moveObj/btn_ok_price", false);
		_goBtnOKTicket = util.Find(gameObject, "Anchor/moveObj/btn_ok_ticket", false);
		_lblPrice = util.GetComponent<UILabel>(gameObject, "Anchor/moveObj/btn_ok_price/price/label", false);
		_lblTicket = util.GetComponent<UILabel>(gameObject, "Anchor/moveObj/btn_ok_ticket/price/label", false);
		_goInsertNick = util.Find(gameObject, "Anchor/moveObj/insert_nick", false);
		_goConfirmNick = util.Find(gameObject, "Anchor/moveObj/check_nick", false);
		_input = util.GetComponent<UIInput>(gameObject, "Anchor/moveObj/insert_nick/Input", false);
		_lblNick = util.GetComponent<UILabel>(gameObject, "Anchor/moveObj/check_nick/title_label", false);
		_pivotTop = util.Find(gameObject, "AnchorTop/PivotTop", false).transform;
		_pivotCenter = util.Find(gameObject, "Anchor/PivotCenter", false).transform;
		_springPos = util.GetComponent<SpringPosition>(gameObject, "Anchor/moveObj", false);
		UIEventListener.Get(_goBtnOK).onClick = OnButton_btn_ok;
		UIEventListener.Get(_goBtnOKPrice).onClick = OnButton_btn_ok;
		UIEventListener.Get(_goBtnOKTicket).onClick = OnButton_btn_ok;
		_goClose = util.Find(gameObject, "Anchor/moveObj/btn_close", false);
		// Back-board clicks close the popup; OnInitialized clears this during character creation.
		_cbClickBackBoard = OnButton_btn_close;
		UIEventListener.Get(_goClose).onClick = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		StopCoroutine("CoSticker");
		StartCoroutine("CoSticker");
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
		_arg = (POPUP_common_nicknameinputpopup.ARG)_PopupInfo.arg;
		// During character creation the close button is hidden, the back-board callback is removed
		// and OnButton_btn_close returns early, so none of these paths can close the popup.
		_goClose.SetActive(_arg._SceneType != GameGlobal.SCENE.SCENE_CHARCREATE);
		if (_arg._SceneType == GameGlobal.SCENE.SCENE_CHARCREATE)
		{
			_cbClickBackBoard = null;
		}
		SetState(POPUP_common_nicknameinputpopup.STATE.INPUT);
	}

	/// <summary>
	/// Retargets the spring to the top pivot while the field is selected and to the centre
	/// otherwise, then re-enables the spring so it moves toward the new target.
	/// </summary>
	private IEnumerator CoSticker()
	{
		for (;;)
		{
			if (_input.isSelected == _isInputSelected)
			{
				yield return null;
			}
			_isInputSelected = _input.isSelected;
			if (_isInputSelected)
			{
				_springPos.target = _pivotTop.position;
			}
			else
			{
				_springPos.target = _pivotCenter.position;
			}
			_springPos.enabled = true;
			yield return null;
		}
	}

	private void SetState(POPUP_common_nicknameinputpopup.STATE state)
	{
		// Everything is hidden first so each state turns on only its own parts; the popup-in
		// animation replays on each state change.
		_goBtnOK.SetActive(false);
		_goBtnOKPrice.SetActive(false);
		_goBtnOKTicket.SetActive(false);
		_goInsertNick.SetActive(false);
		_goConfirmNick.SetActive(false);
		_state = state;
		base.GetComponent<Animation>().Play("common_popup_in");
		if (_state == POPUP_common_nicknameinputpopup.STATE.INPUT)
		{
			// The field is cleared whenever INPUT is entered, including after a failed server
			// reply.
			_input.value = string.Empty;
			_goInsertNick.SetActive(true);
			if (_arg._SceneType == GameGlobal.SCENE.SCENE_CHARCREATE)
			{
				_goBtnOK.SetActive(true);
			}
			else
			{
				int otherItemCount = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME, -1, false);
				// With no ticket the price button shows; with at least one the ticket button
				// shows. For example, 3 tickets show as x3, formatted with the current culture.
				_goBtnOKPrice.SetActive(otherItemCount <= 0);
				_goBtnOKTicket.SetActive(otherItemCount > 0);
				_lblPrice.text = GetPriceNickNameChange().ToString();
				_lblTicket.text = string.Format("x{0}", otherItemCount.ToString("N0", ResourceManager.GetCultureInfo()));
			}
		}
		else if (_state == POPUP_common_nicknameinputpopup.STATE.CONFIRM)
		{
			_goBtnOK.SetActive(true);
			_goConfirmNick.SetActive(true);
			_lblNick.text = _input.value;
		}
	}

	private bool ProcessCheckNick()
	{
		string nickname = _input.value;
		// A value equal to the placeholder text counts as empty and fails the length check.
		if (nickname == _input.defaultText)
		{
			nickname = string.Empty;
		}
		// The accepted length is 2 to 12 characters: a 1-character name fails, and a 12-character
		// name passes on to the character checks.
		if (nickname.Length < 2 || nickname.Length > 12)
		{
			PopupManager.ShowToastID("s1947");
			return false;
		}
		char[] forbiddenChars = "[]\u001f/`~|()#@+-^_\"'\\\n%!*@&= \u3000:<>\t".ToCharArray();
		// The toast names the first listed character found in the field, in array order.
		for (int i = 0; i < forbiddenChars.Length; i++)
		{
			if (_input.value.Contains(forbiddenChars[i]))
			{
				PopupManager.ShowToastID("ERROR_FILTER_STRING", new object[]
				{
					forbiddenChars[i].ToString()
				});
				return false;
			}
		}
		string filteredWord = StringManager.Instance().FilterNickName(nickname);
		// A non-empty filter result means a blocked word was found, and that word is shown in the
		// toast.
		if (!filteredWord.Equals(string.Empty))
		{
			PopupManager.ShowToastID("ERROR_FILTER_STRING", new object[]
			{
				filteredWord
			});
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the first change-nickname shop entry, or null when there is none or its saleType is
	/// 0; its productID is used only when no ticket is owned.
	/// </summary>
	private SHOP_INFO GetShopInfo()
	{
		System.Collections.Generic.List<SHOP_INFO> list = DataManager.instance.GetShopList(Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME);
		if (list.Count == 0)
		{
			return null;
		}
		SHOP_INFO shopInfo = list[0];
		if (shopInfo.saleType == 0)
		{
			return null;
		}
		return shopInfo;
	}

	private long GetPriceNickNameChange()
	{
		System.Collections.Generic.List<SHOP_INFO> list = DataManager.instance.GetShopList(Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME);
		if (list.Count == 0)
		{
			PopupManager.ShowToastID("s1941");
			// long.MaxValue makes the price exceed any cash total, so ProcessCanSendBuyNick fails
			// after the toast.
			return 9223372036854775807L;
		}
		SHOP_INFO shopInfo = list[0];
		if (shopInfo.saleType == 0)
		{
			PopupManager.ShowToastID("s1941");
			return 9223372036854775807L;
		}
		return shopInfo.sell_value;
	}

	private bool ProcessCanSendBuyNick()
	{
		// Ticket holders skip the cash check. Otherwise both cash balances are summed: for
		// example, 30 + 80 = 110 covers a price of 100.
		int otherItemCount = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME, -1, false);
		if (otherItemCount <= 0)
		{
			long priceNickNameChange = GetPriceNickNameChange();
			long totalCash = GameGlobal.Instance().WalletInfo.cash_p_value + GameGlobal.Instance().WalletInfo.cash_value;
			if (priceNickNameChange > totalCash)
			{
				PopupManager.ShowToastID("r_low_cash");
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Server reply hook: success closes the popup, and failure shows a toast and returns to INPUT
	/// with an empty field.
	/// </summary>
	public void OnFinishNickNameInput(bool isSuccess)
	{
		if (isSuccess)
		{
			Close();
		}
		else
		{
			PopupManager.ShowToastID("s1948");
			SetState(POPUP_common_nicknameinputpopup.STATE.INPUT);
		}
	}

	private void OnButton_btn_ok(GameObject go)
	{
		if (_state == POPUP_common_nicknameinputpopup.STATE.INPUT)
		{
			if (ProcessCheckNick())
			{
				SetState(POPUP_common_nicknameinputpopup.STATE.CONFIRM);
			}
		}
		else if (_state == POPUP_common_nicknameinputpopup.STATE.CONFIRM)
		{
			if (_arg._SceneType == GameGlobal.SCENE.SCENE_CHARCREATE)
			{
				Close();
			}
			else
			{
				if (!ProcessCanSendBuyNick())
				{
					return;
				}
				// If a ticket is owned, its seq is sent with product -1; otherwise the shop
				// productID is sent with seq -1.
				USER_ITEM_OTHER otherItem = GameGlobal.Instance().Inventory.GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME, 1);
				if (otherItem == null)
				{
					NetworkProcess.Instance().Send_CG_BUY_ITEM_CHANGE_NICKNAME(GetShopInfo().productID, -1L, _input.value);
				}
				else
				{
					NetworkProcess.Instance().Send_CG_BUY_ITEM_CHANGE_NICKNAME(-1, otherItem.seq, _input.value);
				}
			}
		}
	}

	/// <summary>
	/// The mission notice is sent on every path through Close.
	/// </summary>
	private void Close()
	{
		StopCoroutine("CoSticker");
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
		GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_CHANGE_NICKNAME_COUNT);
	}

	private void OnButton_btn_close(GameObject go)
	{
		if (_arg._SceneType == GameGlobal.SCENE.SCENE_CHARCREATE)
		{
			return;
		}
		Close();
	}
}
