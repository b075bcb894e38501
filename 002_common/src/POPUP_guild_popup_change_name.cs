/*
 * Renames the guild through a popup that shows the rename price, which is taken from the
 * guild-create reward item type and amount. OnInitialized wires the close, OK and back handlers
 * and the input's submit handler, then starts a coroutine that moves the panel to the top pivot
 * while the input has focus. Pressing OK and submitting the input both go through Send, which
 * checks the name and the wallet and then asks for confirmation before sending the rename request.
 * A success packet shows a toast and closes the popup, and two specific error codes show a failure
 * toast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_guild_popup_change_name : POPUP_Base
{
	/// <summary>
	/// Holds the input focus state seen last by Co_Sticker, which compares it with the live state.
	/// </summary>
	private bool _isInputSelected;

	private Comp _c = default(Comp);

	private struct Comp
	{
		public UITexture _texPrice;

		public UILabel _lblPrice;

		public UIInput _input;

		public UILabel _lblName;

		public SpringPosition _springPos;

		public Transform _pivotTop;

		public Transform _pivotCenter;
	}

	private void InitComponent()
	{
		_c._texPrice = util.GetComponent<UITexture>(gameObject, "moveObj/btn_ok_price/price/ico");
		_c._lblPrice = util.GetComponent<UILabel>(gameObject, "moveObj/btn_ok_price/price/label");
		_c._input = util.GetComponent<UIInput>(gameObject, "moveObj/insert_nick/Input");
		_c._lblName = util.GetComponent<UILabel>(gameObject, "moveObj/insert_nick/Input/Label");
		_c._springPos = util.GetComponent<SpringPosition>(gameObject, "moveObj");
		_c._pivotTop = util.Find(gameObject, "AnchorTop/pivotTop").transform;
		_c._pivotCenter = util.Find(gameObject, "pivotCenter").transform;
		// A click on the back board closes the popup in the same way as the close button.
		_cbClickBackBoard = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "moveObj/btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "moveObj/btn_ok_price")).onClick = OnButton_btn_ok;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f);
		List<EventDelegate> list = new List<EventDelegate>();
		list.Add(new EventDelegate(OnSubmit));
		// Replaces the input's submit handlers with OnSubmit alone, so pressing enter runs the
		// same checks as the OK button.
		_c._input.onSubmit = list;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		Define.ITEM_TYPE itemType = (Define.ITEM_TYPE)DataManager.instance._guildCreateInfo.rewardItemInfo.reward_ItemType;
		string textureNameFromItemType = StringManager.Instance().GetTextureNameFromItemType(itemType);
		UtilForNGUI.SetTexture2(_c._texPrice, textureNameFromItemType);
		long reward_iteminfo_value = DataManager.instance._guildCreateInfo.rewardItemInfo.reward_iteminfo_value;
		_c._lblPrice.text = reward_iteminfo_value.ToString();
		// Stops any running loop by name first, so that repeated initialization leaves only one
		// loop running.
		StopCoroutine("Co_Sticker");
		StartCoroutine("Co_Sticker");
	}

	private IEnumerator Co_Sticker()
	{
		while (true)
		{
			if (_c._input.isSelected == _isInputSelected)
			{
				yield return null;
			}
			_isInputSelected = _c._input.isSelected;
			if (_isInputSelected)
			{
				// A focused input aims the spring at the top pivot and an unfocused one aims it
				// back at the centre; enabling the SpringPosition starts the movement toward the
				// new target.
				_c._springPos.target = _c._pivotTop.position;
			}
			else
			{
				_c._springPos.target = _c._pivotCenter.position;
			}
			_c._springPos.enabled = true;
			yield return null;
		}
	}

	private bool ProcessCanSend()
	{
		string value = _c._input.value;
		// Input still showing the placeholder counts as empty, so it goes through the name check
		// as an empty name.
		if (value == _c._input.defaultText)
		{
			value = string.Empty;
		}
		if (!util.IsPossibleGuildName(value))
		{
			return false;
		}
		Define.ITEM_TYPE itemType = (Define.ITEM_TYPE)DataManager.instance._guildCreateInfo.rewardItemInfo.reward_ItemType;
		long reward_iteminfo_value = DataManager.instance._guildCreateInfo.rewardItemInfo.reward_iteminfo_value;
		// The wallet must cover the same item type and amount that the price label shows.
		if (!util.CheckWallet(itemType, reward_iteminfo_value))
		{
			return false;
		}
		return true;
	}

	private void OnSubmit()
	{
		// Copies the typed value into the label, because the confirm action sends the label's text
		// rather than the input value.
		_c._lblName.text = _c._input.value;
		Send();
	}

	private void Send()
	{
		if (ProcessCanSend())
		{
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				message = StringManager.Instance().GetString("confirm_change_guild_name"),
				okAction = delegate
				{
					// The name is read when the player confirms, not when the confirmation popup
					// opens.
					NetworkProcess.Instance().Send_CG_CHANGE_GUILDNAME(_c._lblName.text);
				}
			});
		}
	}

	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void OnButton_btn_ok(GameObject go)
	{
		Send();
	}

	public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
	{
		base.OnReceiveGCPacket(packetType, packetObj);
		if (packetType == Packet_GC.PACKET_GC.GC_CHANGE_GUILDNAME)
		{
			PopupManager.ShowToastID("success_change_guild_name");
			OnButton_btn_close(null);
		}
		else if (packetType == Packet_GC.PACKET_GC.GC_ERROR)
		{
			P_GC_ERROR errorPacket = packetObj as P_GC_ERROR;
			PACKET_ERROR_CODE errorCode = (PACKET_ERROR_CODE)errorPacket.errorCode;
			// Only these two error codes get the failure toast; the base class still receives
			// every packet first.
			if (errorCode == PACKET_ERROR_CODE.ERROR_BUY_CHANGE_NICKNAME || errorCode == PACKET_ERROR_CODE.ERROR_CHECK_NICKNAME_FILTER)
			{
				PopupManager.ShowToastID("fail_change_guild_name");
			}
		}
	}
}
