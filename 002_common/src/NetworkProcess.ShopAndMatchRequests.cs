/*
 * Builds client-to-server request packets for matchmaking, shop and mall purchases, item and
 * character management, in-game turn actions, tutorials, stamps, rewards and user settings. Most
 * methods create a new packet object, copy their arguments into its fields and pass it to
 * NetworkManager.Instance.Post_Send. They return true once the packet is posted.
 * Send_CG_JOIN_HOST, Send_CG_INGAME_CHAT and Send_CG_USE_SNS_REWARD run client-side checks first
 * and return false without sending when a check fails, and Send_CG_BUY_IAP_ITEM never sends. A few
 * methods read shared GameGlobal state instead of taking arguments: the join-room info, the chosen
 * instance and guild shop items, the owner's profile flags and the SNS charge cooldowns. Strings
 * are encoded with Utility.StringToByte and block-copied into the packet's byte arrays.
 */
using System;
using System.Collections.Generic;
using static Define;
using GodLib;
using UnityEngine;

public partial class NetworkProcess
{
	/// <summary>
	/// Requests to join the host room described by GameGlobal's joinRoomInfo. The packet carries
	/// the player's room slot, the channel ticket, up to four instance items and, when the player
	/// is in a guild, up to five guild shop items.
	/// </summary>
	public bool Send_CG_JOIN_HOST()
	{
		// The equipped skill card check runs before anything else, so an invalid deck only shows a
		// toast and nothing is built or sent.
		if (!util.IsValidEquipSkillCard())
		{
			PopupManager.ShowToastID("r_skill_set_error", new object[0]);
			return false;
		}
		P_CG_JOIN_HOST p_CG_JOIN_HOST = new P_CG_JOIN_HOST();
		// joinRoomInfo must be set before this is called. If it is null, the method logs an error,
		// shows the leave-match toast and returns false.
		if (GameGlobal.Instance().joinRoomInfo == null)
		{
			MLog.LogError("GameGlobal.Instance().joinRoomInfo == null");
			PopupManager.ShowToastID("r_MNC_LEAVE_MATCH_SCENE", new object[0]);
			return false;
		}
		p_CG_JOIN_HOST.hostGS = GameGlobal.Instance().joinRoomInfo.hostServerId;
		p_CG_JOIN_HOST.hostID = GameGlobal.Instance().joinRoomInfo.hostId;
		p_CG_JOIN_HOST.pt = GameGlobal.Instance().joinRoomInfo.pt;
		p_CG_JOIN_HOST.mapID = GameGlobal.Instance().joinRoomInfo.mapId;
		// The slot comes from GameGlobal.myRoomIndex rather than from joinRoomInfo, so the room
		// index must already be set when this runs.
		p_CG_JOIN_HOST.slot = GameGlobal.Instance().myRoomIndex;
		// The ticket sequence is looked up by play type, with the packet's pt field cast back to
		// PLAY_TYPE.
		p_CG_JOIN_HOST.userItemSeq_ticket = util.GetUserItemChannelTicketSeq((PLAY_TYPE)p_CG_JOIN_HOST.pt);
		// When this privilege flag is set, slots 0 to 2 send their value as an item info ID even
		// if the entry is marked as an owned item. Slot 3 ignores the flag.
		bool flag = GameGlobal.Instance().privileageInfo.freeInstanceItemIAP;
		// Both arrays start at -1 for each of the four slots. A slot missing from _curInstanceDic
		// is therefore sent as empty, and a filled slot sets at most one of the two arrays.
		for (int i = 0; i < 4; i++)
		{
			p_CG_JOIN_HOST.userItemSeq_instance[i] = -1L;
			p_CG_JOIN_HOST.itemInfoID[i] = -1;
			if (GameGlobal.Instance()._curInstanceDic.ContainsKey(i))
			{
				KeyValuePair<bool, long> keyValuePair = GameGlobal.Instance()._curInstanceDic[i];
				// Slot 3 follows only the pair's Key: true sends the value as a user item
				// sequence, false sends it as an item info ID. For example, slot 3 holding (true,
				// 5001) gives userItemSeq_instance[3] = 5001 and itemInfoID[3] = -1.
				int num = 3;
				if (num == i)
				{
					if (keyValuePair.Key)
					{
						p_CG_JOIN_HOST.userItemSeq_instance[i] = keyValuePair.Value;
					}
					else
					{
						p_CG_JOIN_HOST.itemInfoID[i] = (int)keyValuePair.Value;
					}
				}
				else if (!flag && keyValuePair.Key)
				{
					// For slots 0 to 2, the value goes out as a user item sequence only when the
					// Key is true and the privilege flag is false. Otherwise it is cast to int and
					// stored as an item info ID. For example, slot 1 holding (true, 7) with the
					// flag set gives itemInfoID[1] = 7.
					p_CG_JOIN_HOST.userItemSeq_instance[i] = keyValuePair.Value;
				}
				else
				{
					p_CG_JOIN_HOST.itemInfoID[i] = (int)keyValuePair.Value;
				}
			}
		}
		// Guild data is added only when the owner has a nonzero guild sequence and GuildManager
		// has loaded both guild and owner info. Otherwise the guild fields keep whatever the new
		// packet object holds.
		if (GameGlobal.Instance().OwnerGuildSeq != 0L && GuildManager.instance._ownerGuildInfo != null && GuildManager.instance._ownerInfo != null)
		{
			p_CG_JOIN_HOST.guildCoinSeq = GameGlobal.Instance().Inventory.GetGuildCoinSeq();
			p_CG_JOIN_HOST.guildLevel = GuildManager.instance.GetGuildLevel();
			// The five guild shop slots also default to -1. In _curGuildShopItemDic, Key 1 means
			// the value is a product ID to buy and Key 2 means it is a user item sequence to use.
			// Any other Key leaves the slot at -1 in both arrays.
			for (int j = 0; j < 5; j++)
			{
				p_CG_JOIN_HOST.guildItemBuyID[j] = -1;
				p_CG_JOIN_HOST.guildItemUseSeq[j] = -1L;
				if (GameGlobal.Instance()._curGuildShopItemDic.ContainsKey(j))
				{
					KeyValuePair<int, long> keyValuePair2 = GameGlobal.Instance()._curGuildShopItemDic[j];
					if (keyValuePair2.Key == 1)
					{
						p_CG_JOIN_HOST.guildItemBuyID[j] = (int)keyValuePair2.Value;
					}
					else if (keyValuePair2.Key == 2)
					{
						p_CG_JOIN_HOST.guildItemUseSeq[j] = keyValuePair2.Value;
					}
				}
			}
		}
		// pt is cast to PLAY_TYPE so the log shows the enum name rather than a raw number.
		MLog.Log(string.Format("Send_CG_JOIN_HOST:{0}:{1}", (PLAY_TYPE)p_CG_JOIN_HOST.pt, p_CG_JOIN_HOST.mapID));
		NetworkManager.Instance.Post_Send(p_CG_JOIN_HOST);
		return true;
	}

	/// <summary>
	/// Unlike most senders here, this one calls PopupManager.ShowWaitLockPacket before posting.
	/// </summary>
	public bool Send_CG_LEAVE_MATCH()
	{
		P_CG_LEAVE_MATCH packet = new P_CG_LEAVE_MATCH();
		PopupManager.ShowWaitLockPacket();
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Also calls ShowWaitLockPacket before posting, like Send_CG_LEAVE_MATCH.
	/// </summary>
	public bool Send_CG_MATCH_CHANNEL_STATS()
	{
		P_CG_MATCH_CHANNEL_STATS packet = new P_CG_MATCH_CHANNEL_STATS();
		PopupManager.ShowWaitLockPacket();
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends only the product ID and logs it before posting.
	/// </summary>
	public bool Send_CG_BUY_ITEM(int productID)
	{
		P_CG_BUY_ITEM p_CG_BUY_ITEM = new P_CG_BUY_ITEM();
		p_CG_BUY_ITEM.productID = productID;
		MLog.Log("sendBuyPacket : " + productID);
		NetworkManager.Instance.Post_Send(p_CG_BUY_ITEM);
		return true;
	}

	public bool Send_CG_BUY_ITEM_PACKAGE(int productID)
	{
		P_CG_BUY_ITEM_PACKAGE p_CG_BUY_ITEM_PACKAGE = new P_CG_BUY_ITEM_PACKAGE();
		p_CG_BUY_ITEM_PACKAGE.productID = productID;
		MLog.Log("sendBuyItemPacakgePacket : " + productID);
		NetworkManager.Instance.Post_Send(p_CG_BUY_ITEM_PACKAGE);
		return true;
	}

	/// <summary>
	/// The mall purchase senders from here down to Send_CG_BUY_MILEAGE_OLDMALL share one shape:
	/// they set mallSeq and productID, log both, then post.
	/// </summary>
	public bool Send_CG_BUY_JOY_MALL(long mallSeq, int productID)
	{
		P_CG_BUY_JOY_MALL p_CG_BUY_JOY_MALL = new P_CG_BUY_JOY_MALL();
		p_CG_BUY_JOY_MALL.mallSeq = mallSeq;
		p_CG_BUY_JOY_MALL.productID = productID;
		MLog.Log(string.Format("Send_CG_BUY_JOY_MALL : {0} : {1} ", mallSeq, productID));
		NetworkManager.Instance.Post_Send(p_CG_BUY_JOY_MALL);
		return true;
	}

	public bool Send_CG_BUY_TOPAZ_MALL(long mallSeq, int productID)
	{
		P_CG_BUY_TOPAZ_MALL p_CG_BUY_TOPAZ_MALL = new P_CG_BUY_TOPAZ_MALL();
		p_CG_BUY_TOPAZ_MALL.mallSeq = mallSeq;
		p_CG_BUY_TOPAZ_MALL.productID = productID;
		MLog.Log(string.Format("Send_CG_BUY_TOPAZ_MALL : {0} : {1} ", mallSeq, productID));
		NetworkManager.Instance.Post_Send(p_CG_BUY_TOPAZ_MALL);
		return true;
	}

	/// <summary>
	/// Posts an empty packet. Any gift target or product must already be known to the receiving
	/// side.
	/// </summary>
	public bool Send_CG_BUY_GIFT_MALL()
	{
		P_CG_BUY_GIFT_MALL pkt = new P_CG_BUY_GIFT_MALL();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_BUY_MILEAGE_MALL(long mallSeq, int productID)
	{
		P_CG_BUY_MILEAGE_MALL p_CG_BUY_MILEAGE_MALL = new P_CG_BUY_MILEAGE_MALL();
		p_CG_BUY_MILEAGE_MALL.mallSeq = mallSeq;
		p_CG_BUY_MILEAGE_MALL.productID = productID;
		MLog.Log(string.Format("Send_CG_BUY_MILEAGE_MALL : {0} : {1} ", mallSeq, productID));
		NetworkManager.Instance.Post_Send(p_CG_BUY_MILEAGE_MALL);
		return true;
	}

	public bool Send_CG_BUY_GACHA_MALL(long mallSeq, int productID)
	{
		P_CG_BUY_GACHA_MALL p_CG_BUY_GACHA_MALL = new P_CG_BUY_GACHA_MALL();
		p_CG_BUY_GACHA_MALL.mallSeq = mallSeq;
		p_CG_BUY_GACHA_MALL.productID = productID;
		MLog.Log(string.Format("Send_CG_BUY_GACHA_MALL : {0} : {1} ", mallSeq, productID));
		NetworkManager.Instance.Post_Send(p_CG_BUY_GACHA_MALL);
		return true;
	}

	public bool Send_CG_BUY_WALLET_MALL(long mallSeq, int productID)
	{
		P_CG_BUY_WALLET_MALL p_CG_BUY_WALLET_MALL = new P_CG_BUY_WALLET_MALL();
		p_CG_BUY_WALLET_MALL.mallSeq = mallSeq;
		p_CG_BUY_WALLET_MALL.productID = productID;
		MLog.Log(string.Format("Send_CG_BUY_WALLET_MALL : {0} : {1} ", mallSeq, productID));
		NetworkManager.Instance.Post_Send(p_CG_BUY_WALLET_MALL);
		return true;
	}

	public bool Send_CG_BUY_BANNER_MALL(long mallSeq, int productID)
	{
		P_CG_BUY_BANNER_MALL p_CG_BUY_BANNER_MALL = new P_CG_BUY_BANNER_MALL();
		p_CG_BUY_BANNER_MALL.mallSeq = mallSeq;
		p_CG_BUY_BANNER_MALL.productID = productID;
		MLog.Log(string.Format("Send_CG_BUY_BANNER_MALL : {0} : {1} ", mallSeq, productID));
		NetworkManager.Instance.Post_Send(p_CG_BUY_BANNER_MALL);
		return true;
	}

	public bool Send_CG_BUY_RECOMMEND_MALL(long mallSeq, int productID)
	{
		P_CG_BUY_RECOMMEND_MALL p_CG_BUY_RECOMMEND_MALL = new P_CG_BUY_RECOMMEND_MALL();
		p_CG_BUY_RECOMMEND_MALL.mallSeq = mallSeq;
		p_CG_BUY_RECOMMEND_MALL.productID = productID;
		MLog.Log(string.Format("Send_CG_BUY_RECOMMEND_MALL : {0} : {1} ", mallSeq, productID));
		NetworkManager.Instance.Post_Send(p_CG_BUY_RECOMMEND_MALL);
		return true;
	}

	public bool Send_CG_BUY_MILEAGE_OLDMALL(long mallSeq, int productID)
	{
		P_CG_BUY_MILEAGE_OLDMALL p_CG_BUY_MILEAGE_OLDMALL = new P_CG_BUY_MILEAGE_OLDMALL();
		p_CG_BUY_MILEAGE_OLDMALL.mallSeq = mallSeq;
		p_CG_BUY_MILEAGE_OLDMALL.productID = productID;
		MLog.Log(string.Format("Send_CG_BUY_MILEAGE_OLDMALL : {0} : {1} ", mallSeq, productID));
		NetworkManager.Instance.Post_Send(p_CG_BUY_MILEAGE_OLDMALL);
		return true;
	}

	/// <summary>
	/// The nickname is encoded and block-copied into the packet's nickName array. Buffer.BlockCopy
	/// throws ArgumentException when the encoded bytes are longer than that array, so the length
	/// must be limited before this call.
	/// </summary>
	public bool Send_CG_BUY_ITEM_CHANGE_NICKNAME(int productID, long userItemSeq, string nickName)
	{
		P_CG_BUY_ITEM_CHANGE_NICKNAME p_CG_BUY_ITEM_CHANGE_NICKNAME = new P_CG_BUY_ITEM_CHANGE_NICKNAME();
		p_CG_BUY_ITEM_CHANGE_NICKNAME.productID = productID;
		p_CG_BUY_ITEM_CHANGE_NICKNAME.userItemSeq = userItemSeq;
		byte[] array = Utility.StringToByte(nickName, -1, -1);
		Buffer.BlockCopy(array, 0, p_CG_BUY_ITEM_CHANGE_NICKNAME.nickName, 0, array.Length);
		NetworkManager.Instance.Post_Send(p_CG_BUY_ITEM_CHANGE_NICKNAME);
		return true;
	}

	/// <summary>
	/// Same encoding and copy as the nickname request. A guild name whose bytes exceed the
	/// guildName array makes BlockCopy throw.
	/// </summary>
	public bool Send_CG_CHANGE_GUILDNAME(string guildName)
	{
		P_CG_CHANGE_GUILDNAME p_CG_CHANGE_GUILDNAME = new P_CG_CHANGE_GUILDNAME();
		byte[] guildNameBytes = Utility.StringToByte(guildName, -1, -1);
		Buffer.BlockCopy(guildNameBytes, 0, p_CG_CHANGE_GUILDNAME.guildName, 0, guildNameBytes.Length);
		NetworkManager.Instance.Post_Send(p_CG_CHANGE_GUILDNAME);
		return true;
	}

	/// <summary>
	/// Identifies the dice by item info ID but the dust by user item sequence.
	/// </summary>
	public bool Send_CG_BUY_ITEM_DICE(int itemInfoID_Dice, long userItemSeq_DiceDust)
	{
		P_CG_BUY_ITEM_DICE p_CG_BUY_ITEM_DICE = new P_CG_BUY_ITEM_DICE();
		p_CG_BUY_ITEM_DICE.iteminfoID_Dice = itemInfoID_Dice;
		p_CG_BUY_ITEM_DICE.userItemSeq_DiceDust = userItemSeq_DiceDust;
		NetworkManager.Instance.Post_Send(p_CG_BUY_ITEM_DICE);
		return true;
	}

	/// <summary>
	/// The method name and the packet type differ: this posts P_CG_USE_FREE_CHARGE.
	/// </summary>
	public bool Send_CG_FREE_CHARGE()
	{
		P_CG_USE_FREE_CHARGE pkt = new P_CG_USE_FREE_CHARGE();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_USE_JOY_SHIELD()
	{
		P_CG_USE_JOY_SHIELD pkt = new P_CG_USE_JOY_SHIELD();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_USE_JOY_RECOVERY()
	{
		P_CG_USE_JOY_RECOVERY pkt = new P_CG_USE_JOY_RECOVERY();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_USE_DAILY_REWARD()
	{
		P_CG_USE_DAILY_REWARD pkt = new P_CG_USE_DAILY_REWARD();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_USE_APP_REVIEW()
	{
		P_CG_USE_APP_REVIEW pkt = new P_CG_USE_APP_REVIEW();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	/// <summary>
	/// The enum is sent as its underlying int value.
	/// </summary>
	public bool Send_CG_USE_ADVERTISING(ADVERTISING_TYPE advertisingType)
	{
		P_CG_USE_ADVERTISING packet = new P_CG_USE_ADVERTISING();
		packet.advertisingType = (int)advertisingType;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_CLEAR_LAST_GAME_RECORD()
	{
		P_CG_CLEAR_LAST_GAME_RECORD pkt = new P_CG_CLEAR_LAST_GAME_RECORD();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	/// <summary>
	/// Never builds or posts a packet. It shows a common toast and returns false, so callers treat
	/// it as not sent.
	/// </summary>
	public bool Send_CG_BUY_IAP_ITEM(int productID)
	{
		PopupManager.ShowToast("Deprecated. Do Not Call. Send_CG_BUY_IAP_ITEM", POPUP_common_popup_resize_toast.TYPE.COMMON);
		return false;
	}

	public bool Send_CG_EQUIP_CHARACTER_TITLE(long titleID)
	{
		P_CG_EQUIP_CHARACTER_TITLE packet = new P_CG_EQUIP_CHARACTER_TITLE();
		packet.titleID = titleID;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_EQUIP_CHARACTER_HIDDEN_CARD(long charSeq, int hiddenCardID)
	{
		P_CG_EQUIP_CHARACTER_HIDDEN_CARD packet = new P_CG_EQUIP_CHARACTER_HIDDEN_CARD();
		packet.userCharacterSeq = charSeq;
		packet.hiddenCardID = hiddenCardID;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_UNLOCK_CHARACTER_HIDDEN_CARD(long charSeq, int hiddenCardID)
	{
		P_CG_UNLOCK_CHARACTER_HIDDEN_CARD packet = new P_CG_UNLOCK_CHARACTER_HIDDEN_CARD();
		packet.userCharacterSeq = charSeq;
		packet.hiddenCardID = hiddenCardID;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_UNLOCK_CHARACTER_TITLE(int titleID)
	{
		P_CG_UNLOCK_CHARACTER_TITLE packet = new P_CG_UNLOCK_CHARACTER_TITLE();
		packet.titleID = titleID;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// equipSlot defaults to 0 when the caller omits it.
	/// </summary>
	public bool Send_CG_EQUIP_USER_DICE(long userItemSeq, int equipSlot = 0)
	{
		P_CG_EQUIP_USER_DICE packet = new P_CG_EQUIP_USER_DICE();
		packet.userItemSeq = userItemSeq;
		packet.equipSlot = equipSlot;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_EQUIP_USER_CHARACTER(long userItemSeq)
	{
		P_CG_EQUIP_USER_CHARACTER packet = new P_CG_EQUIP_USER_CHARACTER();
		packet.userItemSeq = userItemSeq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_EQUIP_USER_SKILLCARD(int index)
	{
		P_CG_EQUIP_USER_SKILLCARD packet = new P_CG_EQUIP_USER_SKILLCARD();
		packet.index = index;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends a whole deck at once: the deck index plus the array of skill card user item sequences.
	/// </summary>
	public bool Send_CG_EQUIP_USER_SKILLCARD_DECK(int deckIndex, long[] seqs)
	{
		P_CG_EQUIP_USER_SKILLCARD_DECK packet = new P_CG_EQUIP_USER_SKILLCARD_DECK();
		packet.index = deckIndex;
		packet.userItemSeq = seqs;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// The feed list is copied element by element into a new array, and seq_count is set to its
	/// length. An empty list sends a count of 0 with an empty array. A null list throws at
	/// feedSeqList.Length before anything is posted.
	/// </summary>
	public bool Send_CG_ENCHANT_CHARACTER(long userItemSeq, long[] feedSeqList)
	{
		P_CG_ENCHANT_CHARACTER packet = new P_CG_ENCHANT_CHARACTER();
		packet.userItemSeq = userItemSeq;
		packet.seq_count = feedSeqList.Length;
		packet.seq_list = new long[feedSeqList.Length];
		for (int i = 0; i < packet.seq_list.Length; i++)
		{
			packet.seq_list[i] = feedSeqList[i];
		}
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_SMELT_CHARACTER(long userItemSeq)
	{
		P_CG_SMELT_CHARACTER packet = new P_CG_SMELT_CHARACTER();
		packet.userItemSeq = userItemSeq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends the character and the material as two separate user item sequences.
	/// </summary>
	public bool Send_CG_SMELT_CHARACTER_MATERIAL(long userItemSeq, long materialSeq)
	{
		P_CG_SEMLT_CHARACTER_MATERIAL packet = new P_CG_SEMLT_CHARACTER_MATERIAL();
		packet.userItemSeq = userItemSeq;
		packet.materialSeq = materialSeq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_MIX_CHARACTER(long[] userItemSeq)
	{
		P_CG_MIX_CHARACTER packet = new P_CG_MIX_CHARACTER();
		packet.userItemSeq = userItemSeq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_UNNEW_WINNING_STERAK_INFO()
	{
		P_CG_UNNEW_WINNING_STERAK_INFO packet = new P_CG_UNNEW_WINNING_STERAK_INFO();
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_ENCHANT_DICE(long userItemSeq_Dice, long userItemSeq_DiceDust)
	{
		P_CG_ENCHANT_DICE packet = new P_CG_ENCHANT_DICE();
		packet.userItemSeq_Dice = userItemSeq_Dice;
		packet.userItemSeq_DiceDust = userItemSeq_DiceDust;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_REWARD_DICE(long userItemSeq)
	{
		P_CG_REWARD_DICE packet = new P_CG_REWARD_DICE();
		packet.userItemSeq = userItemSeq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// The sellCount argument is placed in the packet's resellValue field.
	/// </summary>
	public bool Send_CG_RESELL_DICE_DUST(long seq, long sellCount)
	{
		P_CG_RESELL_DICE_DUST packet = new P_CG_RESELL_DICE_DUST();
		packet.userItemSeq = seq;
		packet.resellValue = sellCount;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_RESELL_CHARACTER(long[] seq)
	{
		P_CG_RESELL_CHARACTER packet = new P_CG_RESELL_CHARACTER();
		packet.userItemSeq = seq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_RESELL_GOODS(long[] seq)
	{
		P_CG_RESELL_GOODS packet = new P_CG_RESELL_GOODS();
		packet.userItemSeq = seq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Posts an empty packet that reports loading success.
	/// </summary>
	public bool Send_CG_LOADING_SUCCESS()
	{
		P_CG_LOADING_SUCCESS pkt = new P_CG_LOADING_SUCCESS();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	/// <summary>
	/// Posts an empty ready packet.
	/// </summary>
	public bool Send_CG_READY_OK()
	{
		P_CG_READY_OK pkt = new P_CG_READY_OK();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	/// <summary>
	/// Sends the throw gauge value together with the isForce flag.
	/// </summary>
	public bool Send_CG_THROW_DICE(float gaugeValue, bool isForce)
	{
		P_CG_THROW_DICE packet = new P_CG_THROW_DICE();
		packet.gaugeValue = gaugeValue;
		packet.isForce = isForce;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_FINISH_TURN()
	{
		P_CG_FINISH_TURN pkt = new P_CG_FINISH_TURN();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_REMOVE_SKILLCARD(int skillIdx)
	{
		P_CG_REMOVE_SKILLCARD packet = new P_CG_REMOVE_SKILLCARD();
		packet.skillIdx = skillIdx;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// The isCahrSkill parameter is copied into the packet's isCharSkill field.
	/// </summary>
	public bool Send_CG_USE_SKILLCARD(int skillIndex, int skillID, int targetBlockID, long targetPlayerID, bool isCahrSkill)
	{
		P_CG_USE_SKILLCARD packet = new P_CG_USE_SKILLCARD();
		packet.skillIndex = skillIndex;
		packet.skillID = skillID;
		packet.targetBlockID = targetBlockID;
		packet.targetPlayerID = targetPlayerID;
		packet.isCharSkill = isCahrSkill;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends the buyout decision together with the block it applies to.
	/// </summary>
	public bool Send_CG_BUYOUT(bool need, int blockID)
	{
		P_CG_BUYOUT p_CG_BUYOUT = new P_CG_BUYOUT();
		p_CG_BUYOUT._needBuyout = need;
		p_CG_BUYOUT._blockID = blockID;
		NetworkManager.Instance.Post_Send(p_CG_BUYOUT);
		return true;
	}

	public bool Send_CG_BETTING(int bettingType, int blockID)
	{
		P_CG_BETTING packet = new P_CG_BETTING();
		packet._bettingType = bettingType;
		packet._blockID = blockID;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// A single flag tells whether the prison break is paid with money.
	/// </summary>
	public bool Send_CG_SELECT_PRISON_BREAK_WAY(bool byMoney)
	{
		P_CG_SELECT_PRISON_BREAK_WAY packet = new P_CG_SELECT_PRISON_BREAK_WAY();
		packet._byMoney = byMoney;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_LOAN(bool useLoan)
	{
		P_CG_LOAN packet = new P_CG_LOAN();
		packet._useLoan = useLoan;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_MINI_BATTLE_SELECT(int select)
	{
		P_CG_MINI_BATTLE_SELECT packet = new P_CG_MINI_BATTLE_SELECT();
		packet._select = select;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_DRAW_SELECT_CARD(int select)
	{
		P_CG_DRAW_SELECT_CARD packet = new P_CG_DRAW_SELECT_CARD();
		packet._select = select;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_EMOTICON(int emotionType)
	{
		P_CG_EMOTICON packet = new P_CG_EMOTICON();
		packet._emotionType = emotionType;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// The 128 limit applies to the encoded byte length, not the character count. A message that
	/// encodes to 130 bytes is rejected and one of exactly 128 bytes is sent. A rejected message is
	/// never posted.
	/// </summary>
	public bool Send_CG_INGAME_CHAT(string chat, bool isSameTeam)
	{
		P_CG_INGAME_CHAT p_CG_INGAME_CHAT = new P_CG_INGAME_CHAT();
		byte[] b = Utility.StringToByte(chat, -1, -1);
		if (b.Length > 128)
		{
			// To report the rejection, the code finds the ingame_chat component under the
			// MainMessage object's UI root. If any step of that lookup returns null, the method
			// returns false without showing anything.
			ingame_main ingameMain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
			if (ingameMain == null)
			{
				return false;
			}
			GameObject goUIRoot = ingameMain.GetUIRoot();
			if (goUIRoot == null)
			{
				return false;
			}
			Transform trChat = goUIRoot.transform.Find("AnchorRight/ingame_chat");
			if (trChat == null)
			{
				return false;
			}
			ingame_chat ingameChat = trChat.gameObject.GetComponent<ingame_chat>();
			if (ingameChat == null)
			{
				return false;
			}
			// The r_chat_error7 string is added as a local chat line only. This branch always
			// returns false.
			string @string = StringManager.Instance().GetString("r_chat_error7", null);
			ingameChat._guiChat.AddChat(@string);
			return false;
		}
		// isSameTeam is set before the bytes are copied; field order has no effect on what is
		// posted.
		p_CG_INGAME_CHAT.isSameTeam = isSameTeam;
		Buffer.BlockCopy(b, 0, p_CG_INGAME_CHAT.chat, 0, b.Length);
		NetworkManager.Instance.Post_Send(p_CG_INGAME_CHAT);
		return true;
	}

	/// <summary>
	/// Sends the game cycle together with the on/off state of auto play.
	/// </summary>
	public bool Send_CG_AUTO_PLAY(int gameCycle, bool on)
	{
		P_CG_AUTO_PLAY packet = new P_CG_AUTO_PLAY();
		packet._gameCycle = gameCycle;
		packet._on = on;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends whether the application is being paused or resumed.
	/// </summary>
	public bool Send_CG_APPLICATION_PAUSE(bool isPause)
	{
		P_CG_APPLICATION_PAUSE packet = new P_CG_APPLICATION_PAUSE();
		packet._isPause = isPause;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends whether a rank shield should be used when leaving the game.
	/// </summary>
	public bool Send_CG_EXIT_PLAY(bool useRankShield)
	{
		P_CG_EXIT_PLAY packet = new P_CG_EXIT_PLAY();
		packet.useRankShield = useRankShield;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_USE_RANK_SHIELD_LADDER()
	{
		P_CG_USE_RANK_SHIELD_LADDER pkt = new P_CG_USE_RANK_SHIELD_LADDER();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	/// <summary>
	/// Sends the skill card user item sequences to be mixed together with the mix ID.
	/// </summary>
	public bool Send_CG_MIX_SKILLCARD(long[] useSkills, int mixID)
	{
		P_CG_MIX_SKILLCARD packet = new P_CG_MIX_SKILLCARD();
		packet.userItemSeq = useSkills;
		packet.mixID = mixID;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// The command text is lowercased before encoding, so the receiver sees only lowercase text. A
	/// null string throws at ToLower.
	/// </summary>
	public bool Send_CG_CHEAT_COMMAND(string parameters)
	{
		P_CG_CHEAT_COMMAND packet = new P_CG_CHEAT_COMMAND();
		byte[] b = Utility.StringToByte(parameters.ToLower(), -1, -1);
		Buffer.BlockCopy(b, 0, packet.command, 0, b.Length);
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends the tutorial index and state along with the item references tied to that tutorial
	/// step: dust and character sequences, a dice info ID and a goods sequence.
	/// </summary>
	public bool Send_CG_USE_TUTORIAL(int tutorialIndex, int tutorialState, long userItemSeq_DiceDust, int iteminfoID_Dice, long userItemSeq_Character, long userItemSeq_Goods)
	{
		P_CG_USE_TUTORIAL packet = new P_CG_USE_TUTORIAL();
		packet.tutorialIndex = tutorialIndex;
		packet.state = tutorialState;
		packet.userItemSeq_DiceDust = userItemSeq_DiceDust;
		packet.iteminfoID_Dice = iteminfoID_Dice;
		packet.userItemSeq_character = userItemSeq_Character;
		packet.userItemSeq_Goods = userItemSeq_Goods;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends only the index of the tutorial to skip.
	/// </summary>
	public bool Send_CG_SKIP_TUTORIAL(int tutorialIndex)
	{
		P_CG_SKIP_TUTORIAL packet = new P_CG_SKIP_TUTORIAL();
		packet.tutorialIndex = tutorialIndex;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// The stamp senders that follow each post an empty packet of their own type.
	/// </summary>
	public bool Send_CG_USE_MONTH_STAMP()
	{
		P_CG_USE_MONTH_STAMP pkt = new P_CG_USE_MONTH_STAMP();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_USE_COMEBACK_STAMP()
	{
		P_CG_USE_COMEBACK_STAMP pkt = new P_CG_USE_COMEBACK_STAMP();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_USE_NEWBE_STAMP()
	{
		P_CG_USE_NEWBE_STAMP pkt = new P_CG_USE_NEWBE_STAMP();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_USE_TIME_STAMP_NORMAL()
	{
		P_CG_USE_TIME_STAMP_NORMAL pkt = new P_CG_USE_TIME_STAMP_NORMAL();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_USE_TIME_STAMP_NEWBE()
	{
		P_CG_USE_TIME_STAMP_NEWBE pkt = new P_CG_USE_TIME_STAMP_NEWBE();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_USE_TIME_STAMP_COMEBACK()
	{
		P_CG_USE_TIME_STAMP_COMEBACK pkt = new P_CG_USE_TIME_STAMP_COMEBACK();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	/// <summary>
	/// Sends only the mileage reward ID.
	/// </summary>
	public bool Send_CG_SKILLMIX_MILEAGE_REWARD(int mixMileageID)
	{
		P_CG_SKILLMIX_MILEAGE_REWARD packet = new P_CG_SKILLMIX_MILEAGE_REWARD();
		packet.mixMileageID = mixMileageID;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends the card pack type ID and the chosen skill card IDs.
	/// </summary>
	public bool Send_CG_USE_MY_CARD_PACK(int typeID, int[] skillcardIDs, int useItemType, int useItemInfoID, long useItemValue)
	{
		P_CG_USE_MY_CARD_PACK packet = new P_CG_USE_MY_CARD_PACK();
		packet.typeID = typeID;
		packet.skillcardIDs = skillcardIDs;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends only the account sequence to request the hall of fame reward list.
	/// </summary>
	public bool Send_CG_HALL_OF_FAME_REWARD_LIST(long accountSeq)
	{
		P_CG_HALL_OF_FAME_REWARD_LIST packet = new P_CG_HALL_OF_FAME_REWARD_LIST();
		packet.accountSeq = accountSeq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Sends the account sequence together with the tournament ID.
	/// </summary>
	public bool Send_CG_HALL_OF_FAME_REWARD(long accountSeq, int tournamentID)
	{
		P_CG_HALL_OF_FAME_REWARD packet = new P_CG_HALL_OF_FAME_REWARD();
		packet.accountSeq = accountSeq;
		packet.tournamentID = tournamentID;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_UPDATE_IAP_INFO()
	{
		P_CG_UPDATE_IAP_INFO pkt = new P_CG_UPDATE_IAP_INFO();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	/// <summary>
	/// Most flags are copied from GameGlobal's OwnerInfo, but the picture reject flag comes from
	/// PlayerPrefs instead.
	/// </summary>
	public bool Send_CG_UPDATE_USER_INFO()
	{
		P_CG_UPDATE_USER_INFO packet = new P_CG_UPDATE_USER_INFO();
		USER_INFO ownerInfo = GameGlobal.Instance().OwnerInfo;
		packet.boast_reject_flag = ownerInfo.boast_reject_flag;
		packet.spoint_reject_flag = ownerInfo.spoint_reject_flag;
		// ShowProfilePhoto defaults to 1 when unset. A stored 0 sends picture_reject_flag = true.
		// A missing key or any other value sends false.
		packet.picture_reject_flag = (PlayerPrefs.GetInt("ShowProfilePhoto", 1) == 0);
		packet.sex = GameGlobal.Instance().OwnerInfo.sex;
		packet.detail_info_type = ownerInfo.detail_info_type;
		packet.friend_search_flag = ownerInfo.friend_search_flag;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	public bool Send_CG_DAY_BUFF_EVENT()
	{
		P_CG_DAY_BUFF_EVENT pkt = new P_CG_DAY_BUFF_EVENT();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	public bool Send_CG_UPDATE_GAME_RECORD_INFO()
	{
		P_CG_UPDATE_GAME_RECORD_INFO pkt = new P_CG_UPDATE_GAME_RECORD_INFO();
		NetworkManager.Instance.Post_Send(pkt);
		return true;
	}

	/// <summary>
	/// Sends the given mcc value as is.
	/// </summary>
	public bool Send_CG_UPDATE_USER_MCC(int mcc)
	{
		P_CG_UPDATE_USER_MCC packet = new P_CG_UPDATE_USER_MCC();
		packet.mcc = mcc;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Logs the friend's account sequence, then posts it.
	/// </summary>
	public bool Send_CG_SEND_FRIEND_SPOINT(long friendSeq)
	{
		MLog.Log("Send_CG_SEND_FRIEND_SPOINT:" + friendSeq);
		P_CG_SEND_FRIEND_SPOINT packet = new P_CG_SEND_FRIEND_SPOINT();
		packet.friend_accountSeq = friendSeq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Logs the friend's account sequence, then posts it, mirroring Send_CG_SEND_FRIEND_SPOINT.
	/// </summary>
	public bool Send_CG_RECEIVE_FRIEND_SPOINT(long friendSeq)
	{
		MLog.Log("Send_CG_RECEIVE_FRIEND_SPOINT:" + friendSeq);
		P_CG_RECEIVE_FRIEND_SPOINT packet = new P_CG_RECEIVE_FRIEND_SPOINT();
		packet.friend_accountSeq = friendSeq;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	/// <summary>
	/// Each SNS reward type has its own cooldown in userChargeInfo, so one type's cooldown does not
	/// block another type.
	/// </summary>
	public bool Send_CG_USE_SNS_REWARD(SNS_REWARD_TYPE type)
	{
		long limitTime = 0L;
		// A type with no case leaves limitTime at 0, which means "no cooldown", and the request is
		// always sent.
		switch (type)
		{
		case SNS_REWARD_TYPE.SNS_REWARD_SKILL:
			limitTime = GameGlobal.Instance().userChargeInfo.limitchargetime_sns_skill;
			break;
		case SNS_REWARD_TYPE.SNS_REWARD_BATTLE_RESULT:
			limitTime = GameGlobal.Instance().userChargeInfo.limitchargetime_sns_result;
			break;
		case SNS_REWARD_TYPE.SNS_REWARD_RANK:
			limitTime = GameGlobal.Instance().userChargeInfo.limitchargetime_sns_rank;
			break;
		case SNS_REWARD_TYPE.SNS_REWARD_GOODS:
			limitTime = GameGlobal.Instance().userChargeInfo.limitchargetime_sns_goods;
			break;
		}
		// The request is blocked only while the current UTC time is before the limit. With a limit
		// of 1000, a time of 999 returns false without sending, and a time of 1000 or later sends.
		if (limitTime != 0L && TimeManager.GetCurrntUTCTime() < limitTime)
		{
			return false;
		}
		P_CG_USE_SNS_REWARD p_CG_USE_SNS_REWARD = new P_CG_USE_SNS_REWARD();
		// The reward type goes out as its underlying int value.
		p_CG_USE_SNS_REWARD.snsRewardType = (int)type;
		NetworkManager.Instance.Post_Send(p_CG_USE_SNS_REWARD);
		return true;
	}

	/// <summary>
	/// Sends only the chat event index.
	/// </summary>
	public bool Send_CG_USE_CHAT_EVENT(int chateventIndex)
	{
		P_CG_USE_CHAT_EVENT packet = new P_CG_USE_CHAT_EVENT();
		packet.chateventIndex = chateventIndex;
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}
}
