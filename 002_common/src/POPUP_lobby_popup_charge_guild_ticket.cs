/*
 * Shows a popup that sells extra guild play counts. The price icon, price and play count are read
 * from DataManager's guild rank info. The buy handler reads the same type and price again and
 * checks the wallet before sending the purchase request. A failed check closes the popup without
 * sending anything, while a passed check sends the request and leaves the popup open.
 */
using UnityEngine;
using LitJson;
using GodLib;

public class POPUP_lobby_popup_charge_guild_ticket : POPUP_Base
{
	//판매 재화
	UITexture	_texture_sell_type;
	UILabel		_label_sell_price;
	UILabel		_label_charge_play_count;

	public POPUP_lobby_popup_charge_guild_ticket()
	{
	}

	void InitComponent()
	{
		//판매 재화
		_texture_sell_type		= util.Find(gameObject, "btn_buy/buy/ico_flour", false).GetComponent<UITexture>();
		_label_sell_price		= util.Find(gameObject, "btn_buy/buy/lblPrice", false).GetComponent<UILabel>();
		_label_charge_play_count= util.Find(gameObject, "set_nick/label_ticket/label_ticket_value", false).GetComponent<UILabel>();

		UIEventListener.Get(util.Find(gameObject, "btn_buy", false)).onClick = OnButton_btn_buy;
		UIEventListener.Get(util.Find(gameObject, "btn_close", false)).onClick = OnButton_btn_close;

		// auto close addition
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;

		// The stored sell type is an integer and is cast to an item type to get the currency icon
		// name.
		string item_string = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)(DataManager.instance._rank_info_guild.sellItemType));
		UtilForNGUI.SetTexture2(_texture_sell_type, item_string);
		_label_sell_price.text = DataManager.instance._rank_info_guild.sellItemValue.ToString();
		_label_charge_play_count.text = DataManager.instance._rank_info_guild.sellPlayCount.ToString();

	}

	public override void Initialize()
	{
		base.Initialize();

		InitComponent();

	}


	public override void OnInitialized()
	{
		base.OnInitialized();

	}

	///////////////////////////////////////////////////////
	public void OnButton_btn_close(GameObject btnobj)
	{
		if (this == null)
		{
			return;
		}

		if (gameObject == null)
		{
			return;
		}

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);

	}

	public void OnButton_btn_buy(GameObject btnobj)
	{
		// The type and price are read again at click time, so the check uses the current data
		// rather than the text shown on the label.
		Define.ITEM_TYPE item_type = (Define.ITEM_TYPE)(DataManager.instance._rank_info_guild.sellItemType);
		long item_value = DataManager.instance._rank_info_guild.sellItemValue;

		// When the wallet check fails, the popup closes and no request goes out.
		if (util.CheckWallet(item_type, item_value) == false)
		{
			OnButton_btn_close(gameObject);
			return;
		}

		// The popup is not closed here after the request is sent.
		NetworkProcess.Instance().Send_CG_BUY_GUILD_PLAY_COUNT();
		MLog.Log("[POPUP_lobby_popup_charge_guild_ticket::OnButton_btn_buy]");

	}



}
