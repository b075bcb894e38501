/*
 * Sends game requests to web servers over HTTP and routes each reply back to the caller through a
 * PacketWrapper. Each request method in the first region fills a request packet, stores the
 * caller's finish callback and a receive callback in a new wrapper, and passes it to one of three
 * transports. SendPostWeb posts the packet's public fields as a form, SendGetWeb appends them to a
 * query string, and SendPostMiddleWare posts one request object as JSON. Each transport starts a
 * coroutine that polls every frame, gives up after 15 seconds without progress, and then calls
 * OnResponseWeb or OnErrorWeb; these clear the busy state set by SetWorking and invoke the receive
 * callback, which parses the reply with Util.ExtractPacket and then calls the finish callback.
 * Separate paths send platform requests whose replies are dispatched by category, and post tracker
 * game logs as JSON.
 */
#define _DEBUG
using UnityEngine;
using UnityEngine.Networking;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ObveVik;
using ObveVik.Packet;

using SimpleJSON;

using Newtonsoft.Json;

using GodLib;

using Welmeza;


/// <summary>
/// A MonoBehaviour so that it can run the request coroutines. The request methods call the
/// transports through the static instance property, so the component that property returns owns
/// every coroutine they start.
/// </summary>
public class WebNetworkMgr : MonoBehaviour
{
	/// <summary>
	/// Shared by every polling loop. A request times out only when 15 seconds have passed since it
	/// started and its reported progress is still zero, so a transfer that has begun is not cut off
	/// by this limit.
	/// </summary>
	private const float _timeOutSeconds = 15.0f;

	#region Packet Requests

	/// <summary>
	/// Asks for the signed-in account's full friend list. isLock is passed straight to SendPostWeb
	/// and decides whether the wait popup shows and UI camera input is blocked while the request is
	/// open.
	/// </summary>
	public void SendGetAllFriendList(Action<PacketWrapper> finishCb, bool isLock)
	{
		SendGetAllFriendListPacket sendPacket = new SendGetAllFriendListPacket();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		// Sent as an empty string. SendPostWeb posts every public field, and it calls ToString on
		// each value, so this field must not be left null.
		sendPacket.strListPhoneBookUserKey = string.Empty;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		// A named handler, used the same way as the inline lambdas in most methods below.
		packetWrapper._ReceiveJsonCb = ReceiveGetAllFriendList;

		// Goes through the singleton rather than this component, so the coroutine runs on the
		// instance that the property returns.
		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Parses the reply into ReceiveGetAllFriendListPacket inside the wrapper and then hands the
	/// wrapper to the caller whether or not the parse set _Success, so callers must check _Success
	/// themselves.
	/// </summary>
	private void ReceiveGetAllFriendList(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<ReceiveGetAllFriendListPacket>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Fetches ladder group rank details for any account key, not only the signed-in one, and can
	/// rewrite the returned rank before the caller sees it.
	/// </summary>
	public void SendGetUserLadderGroupRankInfo(Action<PacketWrapper> finishCb, long accountSeq, bool isLock = true)
	{
		SendGetUserLadderGroupRankInfoPacket sendPacket = new SendGetUserLadderGroupRankInfoPacket();
		sendPacket.userKey = accountSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ReceiveGetUserLadderGroupRankInfoPacket>(rpw);
			ReceiveGetUserLadderGroupRankInfoPacket receivePacket = rpw._ReceivePacket as ReceiveGetUserLadderGroupRankInfoPacket;
			// The _Success test comes first, so the packet's fields are read only after a
			// successful parse; the rank is recomputed on the client only when the grade is 8.
			if (rpw._Success && receivePacket.ladderRankInfo.curWeekLadderGrade == 8)
			{
				// The rank restarts at 1 and rises by one for each entry in the newbie list whose
				// lp is strictly above this player's points. Example: 500 points against lp values
				// 900, 600, 500 and 300 gives rank 3, because the tie at 500 does not count.
				receivePacket.ladderRankInfo.curWeekLadderRank = 1;
				foreach (RANK_LADDER_GROUP_NEWBIE_INFO newbieInfo in DataManager.instance._groupRankNewbieInfoList)
				{
					if (newbieInfo.lp > receivePacket.ladderRankInfo.curWeekLadderPoint)
					{
						receivePacket.ladderRankInfo.curWeekLadderRank++;
					}
				}
			}
			// Runs after any rewrite, so the callback sees the recomputed rank.
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks for the rank list of one ladder grade and group; both values go into the form
	/// unchanged.
	/// </summary>
	public void SendGetLadderGroupRankList(Action<PacketWrapper> finishCb, int grade, int group, bool isLock = true)
	{
		SendGetLadderGroupRankListPacket sendPacket = new SendGetLadderGroupRankListPacket();
		sendPacket.ladderGrade = grade;
		sendPacket.ladderGroup = group;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		// Like most handlers in this file, the lambda only parses the reply and forwards the
		// wrapper; success or failure is left to the caller.
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ReceiveGetGroupLadderRankListPacket>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// The key comes from the caller, so this can look up another user's asset rank as well as the
	/// player's own.
	/// </summary>
	public void SendGetMyAssetRankInfo(Action<PacketWrapper> finishCb, long seq, bool isLock = true)
	{
		SendGetMyAssetRankInfoPacket sendPacket = new SendGetMyAssetRankInfoPacket();
		sendPacket.userKey = seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ReceiveGetMyAssetRankInfoPacket>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks for a fixed window of the asset ranking, from rank 1 to rank 1000; to show more or
	/// fewer rows, change these two fields.
	/// </summary>
	public void GetAssetRankList(Action<PacketWrapper> finishCb, bool isLock = true)
	{
		SendGetAssetRankListPacket sendPacket = new SendGetAssetRankListPacket();
		sendPacket.minRank = 1;
		sendPacket.maxRank = 1000;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ReceiveGetAssetRankListPacket>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// No fields are set on this packet. If its type has no public fields other than the five that
	/// SendPostWeb skips, that method adds a placeholder field so the form is not empty.
	/// </summary>
	public void SendGetLastWeekRanker(Action<PacketWrapper> finishCb, bool isLock)
	{
		SendGetLastWeekRankerPacket sendPacket = new SendGetLastWeekRankerPacket();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ReceiveGetLastWeekRankerPacket>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Sends only the current resource language, cast to its integer value.
	/// </summary>
	public void SendGetFriendRecommendList(Action<PacketWrapper> finishCb, long userExp, bool isLock)
	{
		SendGetFriendRecommendListPacket sendPacket = new SendGetFriendRecommendListPacket();
		sendPacket.langType = (int)ResourceManager.LangType;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveGetFriendRecommendList;

		instance.SendPostWeb(packetWrapper, isLock);
	}

	private void ReceiveGetFriendRecommendList(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<ReceiveGetFriendRecommendListPacket>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// The sender is the signed-in account and the receiver is the given key. The request always
	/// uses the wait lock.
	/// </summary>
	public void SendRequestFriend(Action<PacketWrapper> finishCb, long receiverUserKey)
	{
		SendRequestFriendPacket sendPacket = new SendRequestFriendPacket();
		sendPacket.senderUserKey = GameGlobal.Instance()._account_Seq;
		sendPacket.recverUserKey = receiverUserKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveRequestFriend;

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// The caller's callback runs only on success; on a failed parse this handler returns without
	/// calling it.
	/// </summary>
	private void ReceiveRequestFriend(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<ReceiveRequestFriendPacket>(packetWrapper);
		if (!packetWrapper._Success)
		{
			return;
		}
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	public void SendGetFriendRequestList(Action<PacketWrapper> finishCb, bool isLock)
	{
		SendGetFriendRequestListPacket sendPacket = new SendGetFriendRequestListPacket();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveGetFriendRequestList;

		instance.SendPostWeb(packetWrapper, isLock);
	}

	private void ReceiveGetFriendRequestList(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<ReceiveGetFriendRequestListPacket>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Accepts a pending friend request from the given key for the signed-in account. The reply
	/// handler also updates the local friend lists.
	/// </summary>
	public void SendAcceptFriend(Action<PacketWrapper> finishCb, long acceptUserKey)
	{
		SendAcceptFriendPacket sendPacket = new SendAcceptFriendPacket();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.acceptUserKey = acceptUserKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveAcceptFriend;

		instance.SendPostWeb(packetWrapper, true);
	}

	private void ReceiveAcceptFriend(PacketWrapper packetWrapper)
	{
		// While the disconnect popup is up, the reply is dropped before it is parsed, and the
		// caller's callback is not invoked.
		if (NetworkProcess.Instance()._showDisconnectPopup)
		{
			return;
		}

		Util.ExtractPacket<ReceiveAcceptFriendPacket>(packetWrapper);
		// A failed parse also returns without calling back.
		if (!packetWrapper._Success)
		{
			return;
		}

		ReceiveAcceptFriendPacket receivePacket = packetWrapper._ReceivePacket as ReceiveAcceptFriendPacket;
		// The user must still be in the local requested list. If it is missing, the error is
		// logged and the caller is told, but the local lists and the popup are left as they are.
		UserInfo userInfo = FriendManager.instance.GetRequestedFriend(receivePacket.acceptUserKey);
		if (null == userInfo)
		{
			MLog.LogError("get userinfo failed. : " + receivePacket.acceptUserKey);
			if (null != packetWrapper._FinishCb)
			{
				packetWrapper._FinishCb(packetWrapper);
			}
			return;
		}

		// The entry is added to friends before it is removed from requests. userInfo was fetched
		// before the delete, so it stays valid for both calls.
		FriendManager.instance.AddFriend(userInfo);
		FriendManager.instance.DeleteRequestedFriend(userInfo.userkey);

		// Refreshes the community popup only if it is open; a null result just means that popup is
		// not showing.
		POPUP_common_popup_community popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY) as POPUP_common_popup_community;
		if (popup != null)
		{
			popup.RefreshRequested();
		}

		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Declines a pending friend request from the given key. On success, the local requested list
	/// is updated and the user sees a toast.
	/// </summary>
	public void SendDenyFriend(Action<PacketWrapper> finishCb, long denyUserKey)
	{
		SendDenyFriendPacket sendPacket = new SendDenyFriendPacket();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.denyUserKey = denyUserKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveDenyFriend;

		instance.SendPostWeb(packetWrapper, true);
	}

	private void ReceiveDenyFriend(PacketWrapper packetWrapper)
	{
		if (NetworkProcess.Instance()._showDisconnectPopup)
		{
			return;
		}

		Util.ExtractPacket<ReceiveDenyFriendPacket>(packetWrapper);
		// Unlike the accept handler, a failed parse still invokes the caller's callback.
		if (!packetWrapper._Success)
		{
			if (null != packetWrapper._FinishCb)
			{
				packetWrapper._FinishCb(packetWrapper);
			}
			return;
		}

		ReceiveDenyFriendPacket receivePacket = packetWrapper._ReceivePacket as ReceiveDenyFriendPacket;
		UserInfo userInfo = FriendManager.instance.GetRequestedFriend(receivePacket.denyUserKey);
		if (null == userInfo)
		{
			MLog.LogError("get userinfo failed. : " + receivePacket.denyUserKey);
			if (null != packetWrapper._FinishCb)
			{
				packetWrapper._FinishCb(packetWrapper);
			}
			return;
		}

		// The nickname is read from the local entry before that entry is deleted, and it fills the
		// toast's format argument.
		PopupManager.ShowToastID("COMMUNITY_DENY_FRIEND", new object[] { userInfo.nickname });
		FriendManager.instance.DeleteRequestedFriend(userInfo.userkey);

		POPUP_common_popup_community popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY) as POPUP_common_popup_community;
		if (popup != null)
		{
			popup.RefreshRequested();
		}

		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Removes an existing friend. The reply handler looks the user up in the friend list, not in
	/// the requested list.
	/// </summary>
	public void SendDeleteFriend(Action<PacketWrapper> finishCb, long deleteUserKey)
	{
		SendDeleteFriendPacket sendPacket = new SendDeleteFriendPacket();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.deleteUserKey = deleteUserKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveDeleteFriend;

		instance.SendPostWeb(packetWrapper, true);
	}

	private void ReceiveDeleteFriend(PacketWrapper packetWrapper)
	{
		if (NetworkProcess.Instance()._showDisconnectPopup)
		{
			return;
		}

		Util.ExtractPacket<ReceiveDeleteFriendPacket>(packetWrapper);
		if (!packetWrapper._Success)
		{
			if (null != packetWrapper._FinishCb)
			{
				packetWrapper._FinishCb(packetWrapper);
			}
			return;
		}

		ReceiveDeleteFriendPacket receivePacket = packetWrapper._ReceivePacket as ReceiveDeleteFriendPacket;
		// Looked up among current friends; if the key is not there, the local state is left
		// unchanged and the caller is still called back.
		UserInfo userInfo = FriendManager.instance.GetFriend(receivePacket.deleteUserKey);
		if (null == userInfo)
		{
			MLog.LogError("get userinfo failed. : " + receivePacket.deleteUserKey);
			if (null != packetWrapper._FinishCb)
			{
				packetWrapper._FinishCb(packetWrapper);
			}
			return;
		}

		FriendManager.instance.DeleteFriend(userInfo.userkey);

		POPUP_common_popup_community popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY) as POPUP_common_popup_community;
		if (popup != null)
		{
			// Hands the deleted key to the open community popup instead of asking it for a full
			// refresh.
			popup.OnFinishDeleteFriend(userInfo.userkey);
		}

		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// The namespace is written out because the send and receive packet types share their names
	/// with methods of this class.
	/// </summary>
	public void SendGetUserLeagueTournamentInfo(Action<PacketWrapper> finishCb, long userKey)
	{
		ObveVik.Packet.SendGetUserLeagueTournamentInfo sendPacket = new ObveVik.Packet.SendGetUserLeagueTournamentInfo();
		sendPacket.userKey = userKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveGetUserLeagueTournamentInfo;

		instance.SendPostWeb(packetWrapper, true);
	}

	private void ReceiveGetUserLeagueTournamentInfo(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<ObveVik.Packet.ReceiveGetUserLeagueTournamentInfo>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Sends the signed-in account, the owner guild sequence from GameGlobal, and the chosen skin
	/// ID.
	/// </summary>
	public void SendInsertSkinDirect(Action<PacketWrapper> finishCb, int skinID, bool isLock = true)
	{
		SendInsertSkinDirectPacket sendPacket = new SendInsertSkinDirectPacket();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;
		sendPacket.skinID = skinID;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ReceiveInsertSkinDirectPacket>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Unlike most requests, this defaults to no wait lock.
	/// </summary>
	public void SendGetSkinDirectList(Action<PacketWrapper> finishCb, bool isLock = false)
	{
		SendGetSkinDirectListPacket sendPacket = new SendGetSkinDirectListPacket();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ReceiveGetSkinDirectListPacket>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// The key list is passed through as one preformatted string; this method does not build or
	/// check its format.
	/// </summary>
	public void SendGetUsersInfo(Action<PacketWrapper> finishCb, string strUserKeys, bool isLock = true)
	{
		SendGetUsersInfoPacket sendPacket = new SendGetUsersInfoPacket();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.strListUserKey = strUserKeys;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveGetUsersInfo;

		instance.SendPostWeb(packetWrapper, isLock);
	}

	private void ReceiveGetUsersInfo(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<ReceiveGetUsersInfoPacket>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	public void SendGetUserInfoForFacebook(Action<PacketWrapper> finishCb, string find_user_key)
	{
		long userKey;
		// If the text is not a valid long, TryParse leaves userKey at 0 and the request is still
		// sent with key 0.
		long.TryParse(find_user_key, out userKey);

		ObveVik.Packet.SendGetUserInfoForFacebook sendPacket = new ObveVik.Packet.SendGetUserInfoForFacebook();
		sendPacket.userKey = userKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveGetUserInfoForFacebook;

		instance.SendPostWeb(packetWrapper, true);
	}

	private void ReceiveGetUserInfoForFacebook(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<ObveVik.Packet.ReceiveGetUserInfoForFacebook>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Searches by nickname on behalf of the signed-in account; the name is sent as given.
	/// </summary>
	public void SendGetUsersInfoByNickName(Action<PacketWrapper> finishCb, string strUserNickName)
	{
		SendGetUsersInfoByNickNamePacket sendPacket = new SendGetUsersInfoByNickNamePacket();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.recverUserNickName = strUserNickName;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveGetUsersInfoByNickName;

		instance.SendPostWeb(packetWrapper, true);
	}

	private void ReceiveGetUsersInfoByNickName(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<ReceiveGetUsersInfoByNickNamePacket>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Asks for the chat server address for the signed-in account. The wait lock is always used.
	/// </summary>
	public void SendGetChatServerInfo(Action<PacketWrapper> finishCb)
	{
		ObveVik.Packet.SendGetChatServerInfo sendPacket = new ObveVik.Packet.SendGetChatServerInfo();
		sendPacket.senderUserKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveGetChatServerInfo;

		instance.SendPostWeb(packetWrapper, true);
	}

	private void ReceiveGetChatServerInfo(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<ObveVik.Packet.ReceiveGetChatServerInfo>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Uses its own send packet, but the reply is parsed as ReceiveGetChatServerInfo, the same type
	/// that SendGetChatServerInfo uses, so both can be read the same way.
	/// </summary>
	public void SendGetGuildChatServerInfo(Action<PacketWrapper> finishCb)
	{
		ObveVik.Packet.SendGetGuildChatServerInfo sendPacket = new ObveVik.Packet.SendGetGuildChatServerInfo();
		sendPacket.senderUserKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ObveVik.Packet.ReceiveGetChatServerInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// The sender key comes from the caller rather than from GameGlobal.
	/// </summary>
	public void SendGetObserverServerInfo(Action<PacketWrapper> finishCb, long seq)
	{
		ObveVik.Packet.SendGetObserverServerInfo sendPacket = new ObveVik.Packet.SendGetObserverServerInfo();
		sendPacket.senderUserKey = seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ObveVik.Packet.ReceiveGetObserverServerInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Identifies a game room by server ID, room ID and room start time; all three are posted
	/// together.
	/// </summary>
	public void SendObserverRoomJoinCount(Action<PacketWrapper> finishCb, int gameServerId, long gameRoomId, long gameRoomStartTime)
	{
		ObveVik.Packet.SendObserverRoomJoinCount sendPacket = new ObveVik.Packet.SendObserverRoomJoinCount();
		sendPacket.gameServerId = gameServerId;
		sendPacket.gameRoomStartTime = gameRoomStartTime;
		sendPacket.gameRoomId = gameRoomId;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ObveVik.Packet.ReceiveObserverRoomJoinCount>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Requests promotion character data for the signed-in account, with the lock decided by the
	/// caller.
	/// </summary>
	public void SendGetPromotionCharacerData(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGetWebDataPromotionCharacter sendPacket = new PacketSendGetWebDataPromotionCharacter();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGetWebDataPromotionCharacter>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Sends only the signed-in account key, with the wait lock on.
	/// </summary>
	public void SendRollbackWithdraw(Action<PacketWrapper> finishCb)
	{
		ObveVik.Packet.SendRollbackWithdraw sendPacket = new ObveVik.Packet.SendRollbackWithdraw();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveRollbackWithdraw;

		instance.SendPostWeb(packetWrapper, true);
	}

	private void ReceiveRollbackWithdraw(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<ObveVik.Packet.ReceiveRollbackWithdraw>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Builds a purchase-delivery request that bundles the payment key with account, version and
	/// device details from GameGlobal, the build settings and the device tracker helpers.
	/// </summary>
	public void SendGiveMeInAppItem(Action<PacketWrapper> finishCb, string url, string paymentKey)
	{
		PacketSendGiveMeInAppItem sendPacket = new PacketSendGiveMeInAppItem();
		sendPacket.url = url;
		sendPacket.clientSecret = Welmeza.DradevoInfoSettings.ClientSecretKey;
		sendPacket.paymentKey = paymentKey;
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		// Converts the owner's stored nickname bytes to a string; -1 is passed through to
		// Utility.ByteToString unchanged.
		sendPacket.userName = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName, -1);
		sendPacket.trackerURL = WebDefineURL.DradevoTracker_URL;
		sendPacket.gcode = Welmeza.DradevoInfoSettings.GameCode;
		// Joins the major and minor build numbers with a dot; for example, 3 and 12 give "3.12".
		sendPacket.gameVersion = string.Format("{0}.{1}", BuildSetting.MajorVersion, BuildSetting.MinorVersion);
		sendPacket.marketID = (int)Welmeza.DradevoInfoSettings.DradevoTrackerMarket;
		// Fixed values posted as they are for os and, below, authType.
		sendPacket.os = 1;
		sendPacket.osVersion = DradevoTracker.GetDeviceOsVersion();
		sendPacket.authType = 1;
		sendPacket.deviceUDID = DradevoTracker.GetDeviceUDID();
		sendPacket.deviceModel = DradevoTracker.GetDeviceModel();
		// SendPostWeb calls ToString on every field value, so a null here would throw; the literal
		// text "null" is sent instead. The ID getter is called twice, once for the test and once
		// for the value.
		sendPacket.trakcerID = AppsFlyer.getAppsFlyerId() == null ? "null" : AppsFlyer.getAppsFlyerId();
		sendPacket.userLevel = DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp);
		// Uses the same null guard as the tracker ID above.
		sendPacket.deviceADID = DradevoTracker.GetDeviceADID() == null ? "null" : DradevoTracker.GetDeviceADID();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveGiveMeInAppItem;

		instance.SendPostWeb(packetWrapper, true);
	}

	private void ReceiveGiveMeInAppItem(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<PacketReceiveGiveMeInAppItem>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Asks for monthly limited package data; the wait lock is always on.
	/// </summary>
	public void SendGetWebDataMonthlyLimitedPackage(Action<PacketWrapper> finishCb)
	{
		PackerSendGetWebDataMonthlyLimitedPackage sendPacket = new PackerSendGetWebDataMonthlyLimitedPackage();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGetWebDataMonthlyLimitedPackage>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Requests the signed-in account's billing info, with the wait lock.
	/// </summary>
	public void SendGetUserBillingInfo(Action<PacketWrapper> finishCb)
	{
		PacketSendGetUserBillingInfo sendPacket = new PacketSendGetUserBillingInfo();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGetUserBillingInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Checks one mall product, identified by mallSeq, for the signed-in account.
	/// </summary>
	public void SendCheckAvailableInAppItem(Action<PacketWrapper> finishCb, long mallSeq)
	{
		PacketSendCheckAvailableInAppItem sendPacket = new PacketSendCheckAvailableInAppItem();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.mallSeq = mallSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveCheckAvailableInAppItem>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// A GET request. Its fields become query parameters, and the platform settings supply the sys
	/// value and the mcc.
	/// </summary>
	public void SendPromoReward(Action<PacketWrapper> finishCb)
	{
		string sysUrl = Welmeza.DradevoInfoSettings.Instance.Server.sys;
		string mcc = Welmeza.DradevoInfoSettings.Instance.Account.mcc;

		PacketSendPromoReward sendPacket = new PacketSendPromoReward();
		sendPacket.sys = sysUrl;
		sendPacket.clientSecret = Welmeza.DradevoInfoSettings.ClientSecretKey;
		sendPacket.account = GameGlobal.Instance()._account_Seq;
		// The account number is encrypted as text before it is sent, while the plain account
		// number goes in its own field above.
		sendPacket.uid = DradevoCrypto.AESEncrypt(GameGlobal.Instance()._account_Seq.ToString());
		sendPacket.mcc = mcc;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceivePromoReward;
		// SendGetWeb refuses any wrapper without this flag, so every GET request in this file sets
		// it before sending.
		packetWrapper._isGetMethod = true;

		// There is no isLock argument; DoGetWeb does not set the busy state when the request
		// starts.
		instance.SendGetWeb(packetWrapper);
	}

	private void ReceivePromoReward(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<PacketReceivePromoReward>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Sends a typed promo update with two integer values; how they are read is left to the server.
	/// </summary>
	public void SendPromoUpdate(Action<PacketWrapper> finishCb, int type, int value, int value2)
	{
		string sysUrl = Welmeza.DradevoInfoSettings.Instance.Server.sys;

		PacketSendPromoUpdate sendPacket = new PacketSendPromoUpdate();
		sendPacket.sys = sysUrl;
		// The same encrypted account text that SendPromoReward sends.
		sendPacket.uid = DradevoCrypto.AESEncrypt(GameGlobal.Instance()._account_Seq.ToString());
		sendPacket.clientSecret = Welmeza.DradevoInfoSettings.ClientSecretKey;
		sendPacket.type = type;
		sendPacket.value = value;
		sendPacket.value2 = value2;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceivePromoUpdate;
		packetWrapper._isGetMethod = true;

		instance.SendGetWeb(packetWrapper);
	}

	private void ReceivePromoUpdate(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<PacketReceivePromoUpdate>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Builds a GET query with the player's level from experience, the VIP grade and the encrypted
	/// account; mcc and lan are fixed values.
	/// </summary>
	public void SendImageNotice(Action<PacketWrapper> finishCb)
	{
		PacketSendImageNotice sendPacket = new PacketSendImageNotice();
		sendPacket.gcode = Welmeza.DradevoInfoSettings.GameCode;
		sendPacket.mcc = 99;
		sendPacket.lan = "KO";
		// The level is derived from the owner's stored experience through DataManager on every
		// call, not cached.
		sendPacket.lv = DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp);
		sendPacket.vip = GameGlobal.Instance().curUserVipInfo.grade;
		sendPacket.uid = DradevoCrypto.AESEncrypt(GameGlobal.Instance()._account_Seq.ToString());

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveImageNotice;
		packetWrapper._isGetMethod = true;

		instance.SendGetWeb(packetWrapper);
	}

	private void ReceiveImageNotice(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<PacketReceiveImageNotice>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Uses the same fixed game code, mcc and language fields as the image notice, without any user
	/// data.
	/// </summary>
	public void SendBanner(Action<PacketWrapper> finishCb)
	{
		PacketSendBanner sendPacket = new PacketSendBanner();
		sendPacket.gcode = Welmeza.DradevoInfoSettings.GameCode;
		sendPacket.mcc = 99;
		sendPacket.lan = "KO";

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = ReceiveBanner;
		packetWrapper._isGetMethod = true;

		instance.SendGetWeb(packetWrapper);
	}

	private void ReceiveBanner(PacketWrapper packetWrapper)
	{
		Util.ExtractPacket<PacketReceiveBanner>(packetWrapper);
		if (null != packetWrapper._FinishCb)
		{
			packetWrapper._FinishCb(packetWrapper);
		}
	}

	/// <summary>
	/// Looks up any guild by sequence on behalf of the signed-in account.
	/// </summary>
	public void SendGuildInfo(Action<PacketWrapper> finishCb, long guildSeq, bool isLock)
	{
		PacketSendGuildInfo sendPacket = new PacketSendGuildInfo();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks for recommended guilds for the signed-in account.
	/// </summary>
	public void SendGuildRecommendList(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGuildRecommendList sendPacket = new PacketSendGuildRecommendList();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildRecommendList>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Searches guilds by the master's nickname.
	/// </summary>
	public void SendGuildSearchByMasterName(Action<PacketWrapper> finishCb, string nick, bool isLock)
	{
		PacketSendGuildSearchByMasterName sendPacket = new PacketSendGuildSearchByMasterName();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.masterName = nick;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildSearchByMasterName>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Searches guilds by guild name.
	/// </summary>
	public void SendGuildSearchByGuildName(Action<PacketWrapper> finishCb, string name, bool isLock)
	{
		PacketSendGuildSearchByGuildName sendPacket = new PacketSendGuildSearchByGuildName();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildName = name;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildSearchByGuildName>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Claims the guild skin mission reward for the owner's current guild.
	/// </summary>
	public void SendGetGuildSkinMissionReward(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGetGuildSkinMissionReward sendPacket = new PacketSendGetGuildSkinMissionReward();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGetGuildSkinMissionReward>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// This overload uses the signed-in account and owner guild from GameGlobal; the next one takes
	/// both from the caller.
	/// </summary>
	public void SendGuildUserInfo(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGuildUserInfo sendPacket = new PacketSendGuildUserInfo();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildUserInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// The same packet and reply type as above, for looking up any member of any guild.
	/// </summary>
	public void SendGuildUserInfo(Action<PacketWrapper> finishCb, long userKey, long guildSeq, bool isLock)
	{
		PacketSendGuildUserInfo sendPacket = new PacketSendGuildUserInfo();
		sendPacket.userKey = userKey;
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildUserInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Lists the members of the given guild; the requester is the signed-in account.
	/// </summary>
	public void SendGuildUserInfoList(Action<PacketWrapper> finishCb, long guildSeq, bool isLock)
	{
		PacketSendGuildUserInfoList sendPacket = new PacketSendGuildUserInfoList();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildUserInfoList>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Ranks the members of the given guild.
	/// </summary>
	public void SendGuildUserRankList(Action<PacketWrapper> finishCb, long guildSeq, bool isLock)
	{
		PacketSendGuildUserRankList sendPacket = new PacketSendGuildUserRankList();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildUserRankList>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Reads the owner guild's board.
	/// </summary>
	public void SendGuildBoardList(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGuildBoardList sendPacket = new PacketSendGuildBoardList();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildBoardList>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Posts a board comment to the owner guild as written, with no length or content check here.
	/// </summary>
	public void SendGuildBoardWrite(Action<PacketWrapper> finishCb, string msg, bool isLock)
	{
		PacketSendGuildBoardWrite sendPacket = new PacketSendGuildBoardWrite();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;
		sendPacket.comment = msg;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildBoardWrite>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks for the owner guild's history.
	/// </summary>
	public void SendGuildHistory(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGuildHistory sendPacket = new PacketSendGuildHistory();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildHistory>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Writes the guild notice text.
	/// </summary>
	public void SendGuildNoticeWrite(Action<PacketWrapper> finishCb, string msg, bool isLock)
	{
		PacketSendGuildNoticeWrite sendPacket = new PacketSendGuildNoticeWrite();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;
		sendPacket.notice = msg;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			// The reply is parsed as PacketReceiveGuildAboutWrite, so the caller must cast
			// _ReceivePacket to that type.
			Util.ExtractPacket<PacketReceiveGuildAboutWrite>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Writes the guild's about text.
	/// </summary>
	public void SendGuildAboutWrite(Action<PacketWrapper> finishCb, string msg, bool isLock)
	{
		PacketSendGuildAboutWrite sendPacket = new PacketSendGuildAboutWrite();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;
		sendPacket.about = msg;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			// The reply type here is PacketReceiveGuildIntroduceWrite.
			Util.ExtractPacket<PacketReceiveGuildIntroduceWrite>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Converts the bool to 1 or 0, because the form posts the field's text.
	/// </summary>
	public void SendGuildUpdateJoinFlag(Action<PacketWrapper> finishCb, bool flag, bool isLock)
	{
		PacketSendGuildUpdateJoinFlag sendPacket = new PacketSendGuildUpdateJoinFlag();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;
		sendPacket.join_flag = flag ? 1 : 0;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildUpdateJoinFlag>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// The guild sequence comes from GuildManager's owner guild info, not from GameGlobal, so that
	/// info must be loaded before this is called.
	/// </summary>
	public void SendGuildInvite(Action<PacketWrapper> finishCb, long seq, bool isLock)
	{
		PacketSendGuildInvite sendPacket = new PacketSendGuildInvite();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.invitedUserKey = seq;
		sendPacket.guildSeq = GuildManager.instance._ownerGuildInfo.guild_seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildInvite>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Reads the guild sequence from the same GuildManager source as the invite.
	/// </summary>
	public void SendGuildBanish(Action<PacketWrapper> finishCb, long seq, bool isLock)
	{
		PacketSendGuildBanish sendPacket = new PacketSendGuildBanish();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.banUserKey = seq;
		sendPacket.guildSeq = GuildManager.instance._ownerGuildInfo.guild_seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildBanish>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// The target is taken from the member record, and the grade enum is posted as its integer
	/// value.
	/// </summary>
	public void SendGuildUpdateUserGrade(Action<PacketWrapper> finishCb, GuildUserInfo targetInfo, Define.GUILD_USER_GRADE targetGrade, bool isLock)
	{
		PacketSendGuildUpdateUserGrade sendPacket = new PacketSendGuildUpdateUserGrade();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;
		sendPacket.targetUserKey = targetInfo.account_seq;
		sendPacket.targetGrade = (int)targetGrade;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<ReceiveSendGuildUpdateUserGrade>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Hands the master role to the given member of the owner guild.
	/// </summary>
	public void SendGuildChangeMaster(Action<PacketWrapper> finishCb, GuildUserInfo targetInfo, bool isLock)
	{
		PacketSendGuildChangeMaster sendPacket = new PacketSendGuildChangeMaster();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;
		sendPacket.targetUserKey = targetInfo.account_seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildChangeMaster>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Sets the guild's country code to the given mcc.
	/// </summary>
	public void SendGuildChangeFlag(Action<PacketWrapper> finishCb, int mcc, bool isLock)
	{
		PacketSendGuildChangeFlag sendPacket = new PacketSendGuildChangeFlag();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;
		sendPacket.mcc = mcc;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildChangeFlag>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks for the owner guild's stamp info.
	/// </summary>
	public void SendGuildStampInfo(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGuildStampInfo sendPacket = new PacketSendGuildStampInfo();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildStampInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Stamps for the signed-in account in the owner guild.
	/// </summary>
	public void SendGuildStamp(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGuildStamp sendPacket = new PacketSendGuildStamp();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildStamp>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Claims the owner guild's stamp reward.
	/// </summary>
	public void SendGuildStampReward(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGuildStampReward sendPacket = new PacketSendGuildStampReward();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildStampReward>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks for the owner guild's rank info.
	/// </summary>
	public void SendGuidRankInfo(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGuildRankInfo sendPacket = new PacketSendGuildRankInfo();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildRankInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Sends no fields and needs no account or guild data.
	/// </summary>
	public void SendGuildLastWeekRanker(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGuildLastWeekRanker sendPacket = new PacketSendGuildLastWeekRanker();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildLastWeekRanker>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Only the guild sequence is sent; no account key is included.
	/// </summary>
	public void SendGuildCoopInfo(Action<PacketWrapper> finishCb, long guildSeq, bool isLock)
	{
		PacketSendGuildCoopInfo sendPacket = new PacketSendGuildCoopInfo();
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildCoopInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Only the account key is sent.
	/// </summary>
	public void SendGuildSchedule(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendGuildSchedule sendPacket = new PacketSendGuildSchedule();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildSchedule>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Fetches the emblem for any guild by sequence.
	/// </summary>
	public void SendGuildEmblem(Action<PacketWrapper> finishCb, long guildSeq, bool isLock)
	{
		PacketSendGuildEmblem sendPacket = new PacketSendGuildEmblem();
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildEmblem>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Reads donation data for the given user and guild; both keys come from the caller.
	/// </summary>
	public void SendGuildUserDonate(Action<PacketWrapper> finishCb, long userKey, long guildSeq, bool isLock)
	{
		PacketSendGuildUserDonate sendPacket = new PacketSendGuildUserDonate();
		sendPacket.userKey = userKey;
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildUserDonate>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// The wait lock is always on for this request.
	/// </summary>
	public void SendGuildMasterDelegation(Action<PacketWrapper> finishCb, long userKey, long guildSeq)
	{
		PacketSendGuildMasterDelegation sendPacket = new PacketSendGuildMasterDelegation();
		sendPacket.userKey = userKey;
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildMasterDelegation>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Lists mercenaries of the given guild, with the wait lock always on.
	/// </summary>
	public void SendGuildMercenaryList(Action<PacketWrapper> finishCb, long guildSeq)
	{
		PacketSendGuildMercenaryInfoList sendPacket = new PacketSendGuildMercenaryInfoList();
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildMercenaryInfoList>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Fetches one mercenary's info within a guild.
	/// </summary>
	public void SendGuildMercenaryInfo(Action<PacketWrapper> finishCb, long userKey, long guildSeq)
	{
		PacketSendGuildMercenaryInfo sendPacket = new PacketSendGuildMercenaryInfo();
		sendPacket.userKey = userKey;
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildMercenaryInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Pages through the mercenary market; the page number is sent as given.
	/// </summary>
	public void SendMercenaryMerket(Action<PacketWrapper> finishCb, int pageIndex, bool isLock)
	{
		PacketSendMercenaryMerket sendPacket = new PacketSendMercenaryMerket();
		sendPacket.page = pageIndex;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMercenaryMarket>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Lists the user in the mercenary market with a comment and a desired guild rank, posted as
	/// given.
	/// </summary>
	public void SendAddToMercenaryMarket(Action<PacketWrapper> finishCb, long userKey, string comment, int desiredGuildRank)
	{
		PacketSendAddToMercenaryMarket sendPacket = new PacketSendAddToMercenaryMarket();
		sendPacket.userKey = userKey;
		sendPacket.comment = comment;
		sendPacket.desiredGuildRank = desiredGuildRank;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveAddToMercenaryMarket>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Takes the user out of the market.
	/// </summary>
	public void SendRemoveFromMercenaryMarket(Action<PacketWrapper> finishCb, long userKey)
	{
		PacketSendRemoveFromMercenaryMarket sendPacket = new PacketSendRemoveFromMercenaryMarket();
		sendPacket.userKey = userKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveRemoveFromMercenaryMarket>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Lists the mercenary requests for the given user.
	/// </summary>
	public void SendMercenaryRequestList(Action<PacketWrapper> finishCb, long userKey, bool isLock)
	{
		PacketSendMercenaryRequest sendPacket = new PacketSendMercenaryRequest();
		sendPacket.userKey = userKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMercenaryRequest>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Lists the requests a guild has sent to the given user.
	/// </summary>
	public void SendMercenaryRequestFromGuild(Action<PacketWrapper> finishCb, long userKey, long guildSeq, bool isLock)
	{
		PacketSendMercenaryRequestFromGuild sendPacket = new PacketSendMercenaryRequestFromGuild();
		sendPacket.userKey = userKey;
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMercenaryRequestFromGuild>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Accepts a guild's request on behalf of the user.
	/// </summary>
	public void SendAcceptMercenaryRequest(Action<PacketWrapper> finishCb, long userKey, long guildSeq, bool isLock)
	{
		PacketSendAcceptMercenaryRequest sendPacket = new PacketSendAcceptMercenaryRequest();
		sendPacket.userKey = userKey;
		sendPacket.guildSeq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveAcceptMercenaryRequest>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Sends a request from a guild to the mercenary named by mercenaryUserKey.
	/// </summary>
	public void SendMercenaryRequest(Action<PacketWrapper> finishCb, long userKey, long guildSeq, long mercenaryUserKey, bool isLock)
	{
		PacketSendToMercenaryRequest sendPacket = new PacketSendToMercenaryRequest();
		sendPacket.userKey = userKey;
		sendPacket.guildSeq = guildSeq;
		sendPacket.mercenaryUserKey = mercenaryUserKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSendToMercenaryRequest>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Withdraws a pending request; the keys match SendMercenaryRequest.
	/// </summary>
	public void SendCancelMercenaryRequest(Action<PacketWrapper> finishCb, long userKey, long guildSeq, long mercenaryUserKey, bool isLock)
	{
		PacketSendCancelMercenaryRequest sendPacket = new PacketSendCancelMercenaryRequest();
		sendPacket.userKey = userKey;
		sendPacket.guildSeq = guildSeq;
		sendPacket.mercenaryUserKey = mercenaryUserKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveCancelMercenaryRequest>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Ends a mercenary's contract with the guild.
	/// </summary>
	public void SendDismissMercenaryContract(Action<PacketWrapper> finishCb, long userKey, long guildSeq, long mercenaryUserKey, bool isLock)
	{
		PacketSendDismissMercenaryContract sendPacket = new PacketSendDismissMercenaryContract();
		sendPacket.userKey = userKey;
		sendPacket.guildSeq = guildSeq;
		sendPacket.mercenaryUserKey = mercenaryUserKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveDismissMercenaryContract>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Converts the participation flag to 1 or 0 for the form.
	/// </summary>
	public void SendChangeToParticipateGuildGame(Action<PacketWrapper> finishCb, long userKey, long guildSeq, long targetUserKey, bool participation, bool isLock)
	{
		PacketSendChangeToParticipateGuildGame sendPacket = new PacketSendChangeToParticipateGuildGame();
		sendPacket.userKey = userKey;
		sendPacket.guildSeq = guildSeq;
		sendPacket.targetUserKey = targetUserKey;
		sendPacket.participation = participation ? 1 : 0;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveChangeToParticipateGuildGame>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks for a slice of the previous round's ranking, from startRank to endRank.
	/// </summary>
	public void SendMercenaryPreviousRoundRanking(Action<PacketWrapper> finishCb, int startRank, int endRank, bool isLock)
	{
		PacketSendMercenaryPreviousRoundRanking sendPacket = new PacketSendMercenaryPreviousRoundRanking();
		sendPacket.beginRank = startRank;
		sendPacket.endRank = endRank;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMercenaryPreviousRoundRanking>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks for the given user's mercenary reward.
	/// </summary>
	public void SendPacketSendMercenaryReward(Action<PacketWrapper> finishCb, long userKey, bool isLock)
	{
		PacketSendMercenaryReward sendPacket = new PacketSendMercenaryReward();
		sendPacket.userKey = userKey;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMercenaryReward>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Sends an empty request for the display image list, with the wait lock on.
	/// </summary>
	public void SendMiscPostDisplayImageList(Action<PacketWrapper> finishCb)
	{
		PacketSendMiscDisplayImageList sendPacket = new PacketSendMiscDisplayImageList();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscDisplayImageList>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// A GET request; the flag is set before SendGetWeb, which rejects wrappers that lack it.
	/// </summary>
	public void SendMiscGetAllMallList(Action<PacketWrapper> finishCb)
	{
		PacketSendMiscAllMallList sendPacket = new PacketSendMiscAllMallList();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._isGetMethod = true;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscAllMallList>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendGetWeb(packetWrapper);
	}

	/// <summary>
	/// A GET request for product bonus data; the packet type is spelled as declared.
	/// </summary>
	public void SendGetWebDataProductBonus(Action<PacketWrapper> finishCb)
	{
		PackerSendGetWebDataProductBonus sendPacket = new PackerSendGetWebDataProductBonus();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._isGetMethod = true;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGetWebDataProductBonus>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendGetWeb(packetWrapper);
	}

	/// <summary>
	/// Unlike the product bonus data above, this user bonus list goes out as a POST.
	/// </summary>
	public void SendGetUserProductBonusList(Action<PacketWrapper> finishCb)
	{
		PacketSendGetUserProductBonusList sendPacket = new PacketSendGetUserProductBonusList();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGetUserProductBonusList>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Asks for the signed-in account's skill card rating points.
	/// </summary>
	public void SendMiscSkillCardRatingUserPointList(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendMiscSkillCardRatingUserPointList sendPacket = new PacketSendMiscSkillCardRatingUserPointList();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscSkillCardRatingUserPointList>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks for average ratings for one season key, passed through as text.
	/// </summary>
	public void SendMiscSkillCardRatingAveragePoint(Action<PacketWrapper> finishCb, string typeSeason, bool isLock)
	{
		PacketSendMiscSkillCardRatingAveragePoint sendPacket = new PacketSendMiscSkillCardRatingAveragePoint();
		sendPacket.typeSeason = typeSeason;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscSkillCardRatingAveragePoint>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Submits a rating for a season and claims a reward; the handler also sends a socket message
	/// once the reply arrives.
	/// </summary>
	public void SendMiscSkillCardRatingAndReward(Action<PacketWrapper> finishCb, string typeSeason, float rating, bool isLock)
	{
		PacketSendMiscSkillCardRatingAndReward sendPacket = new PacketSendMiscSkillCardRatingAndReward();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.typeSeason = typeSeason;
		sendPacket.userRating = rating;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscSkillCardRatingAndReward>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
			// Runs after the caller's callback and whether or not the parse succeeded.
			NetworkProcess.Instance().Send_CG_SCORING_SKILL_CARD();
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Updates an existing rating; unlike the submit above, it sends no follow-up message.
	/// </summary>
	public void SendMiscSkillCardRatingUpdate(Action<PacketWrapper> finishCb, string typeSeason, float rating, bool isLock)
	{
		PacketSendMiscSkillCardRatingUpdate sendPacket = new PacketSendMiscSkillCardRatingUpdate();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.typeSeason = typeSeason;
		sendPacket.userRating = rating;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscSkillCardRatingUpdate>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Defaults to locking, unlike the skill card version.
	/// </summary>
	public void SendMiscGoodsRatingUserPointList(Action<PacketWrapper> finishCb, bool isLock = true)
	{
		PacketSendMiscGoodsRatingUserPointList sendPacket = new PacketSendMiscGoodsRatingUserPointList();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscGoodsRatingUserPointList>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks for average ratings for one goods type.
	/// </summary>
	public void SendMiscGoodsRatingAveragePoint(Action<PacketWrapper> finishCb, int goodsType, bool isLock)
	{
		PacketSendMiscGoodsRatingAveragePoint sendPacket = new PacketSendMiscGoodsRatingAveragePoint();
		sendPacket.goodsType = goodsType;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscGoodsRatingAveragePoint>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Submits a goods rating and claims the reward.
	/// </summary>
	public void SendMiscGoodsRatingAndReward(Action<PacketWrapper> finishCb, int goodsType, float rating, bool isLock)
	{
		PacketSendMiscGoodsRatingAndReward sendPacket = new PacketSendMiscGoodsRatingAndReward();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.goodsType = goodsType;
		sendPacket.userRating = rating;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscGoodsRatingAndReward>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Updates an existing goods rating.
	/// </summary>
	public void SendMiscGoodsRatingUpdate(Action<PacketWrapper> finishCb, int goodsType, float rating, bool isLock)
	{
		PacketSendMiscGoodsRatingUpdate sendPacket = new PacketSendMiscGoodsRatingUpdate();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;
		sendPacket.goodsType = goodsType;
		sendPacket.userRating = rating;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscGoodsRatingUpdate>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// The packet type name is spelled as declared; this asks for skill mix hot-time entries.
	/// </summary>
	public void SendMiscSkillCardMixHottimeList(Action<PacketWrapper> finishCb, bool isLock)
	{
		PakcetSendSkillMixHottime sendPacket = new PakcetSendSkillMixHottime();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSkillMixHottime>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Asks how popular skill cards are within one card pack type.
	/// </summary>
	public void SendMiscMyCardPackRank(Action<PacketWrapper> finishCb, int typeID, bool isLock)
	{
		PakcetSendSkillcardPopularityInMyCardPack sendPacket = new PakcetSendSkillcardPopularityInMyCardPack();
		sendPacket.typeID = typeID;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PakcetReceiveSkillcardPopularityInMyCardPack>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Checks targeted advertising for the signed-in account.
	/// </summary>
	public void SendMiscCheckTargetAdvertising(Action<PacketWrapper> finishCb, bool isLock)
	{
		PacketSendMiscCheckTargetAdvertising sendPacket = new PacketSendMiscCheckTargetAdvertising();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscCheckTargetAdvertising>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Both arguments are optional, so it can be fired without a callback and without the wait
	/// lock.
	/// </summary>
	public void SendVerifiedEmail(Action<PacketWrapper> finishCb = null, bool isLock = false)
	{
		PacketSendVerifiedEmail sendPacket = new PacketSendVerifiedEmail();
		sendPacket.userKey = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveVerifiedEmail>(rpw);
			PacketReceiveVerifiedEmail receivePacket = rpw._ReceivePacket as PacketReceiveVerifiedEmail;
			// The flag in GameGlobal is updated only on success, and before the callback runs, so
			// the callback reads the new value.
			if (rpw._Success)
			{
				GameGlobal.Instance()._verifyEmail = receivePacket.item;
			}
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Fetches the item acquisition info list, with the wait lock on.
	/// </summary>
	public void SendMiscPostItemGetInfoList(Action<PacketWrapper> finishCb)
	{
		PakcetSendMiscItemGetInfo sendPacket = new PakcetSendMiscItemGetInfo();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscItemGetInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// itemCount defaults to 10 when the caller leaves it out.
	/// </summary>
	public void SendMiscGetItemProbabilityInfo(Action<PacketWrapper> finishCb, int itemType, int itemTypeID, long itemCount = 10, bool isLock = true)
	{
		PacketSendMiscGetItemProbabilityInfo sendPacket = new PacketSendMiscGetItemProbabilityInfo();
		sendPacket.itemType = itemType;
		sendPacket.itemTypeID = itemTypeID;
		sendPacket.itemCount = itemCount;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscGetItemProbabilityInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, isLock);
	}

	/// <summary>
	/// Fetches the user guide popup list, with the wait lock on.
	/// </summary>
	public void SendMiscPostUserGuidePopupList(Action<PacketWrapper> finishCb)
	{
		PakcetSendMiscUserGuidePopup sendPacket = new PakcetSendMiscUserGuidePopup();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMiscUserGuidePopup>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, true);
	}

	/// <summary>
	/// Mission lists are fetched without the wait lock.
	/// </summary>
	public void SendMissions(Action<PacketWrapper> finishCb)
	{
		PacketSendMissions sendPacket = new PacketSendMissions();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveMissions>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, false);
	}

	/// <summary>
	/// Purchase missions are fetched without the wait lock.
	/// </summary>
	public void SendPurchaseMissions(Action<PacketWrapper> finishCb)
	{
		PacketSendPurchaseMissions sendPacket = new PacketSendPurchaseMissions();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceivePurchaseMissions>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, false);
	}

	/// <summary>
	/// Guild skin missions are fetched without the wait lock.
	/// </summary>
	public void SendGuildSkinMissions(Action<PacketWrapper> finishCb)
	{
		PacketSendGuildSkinMissions sendPacket = new PacketSendGuildSkinMissions();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveGuildSkinMissions>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostWeb(packetWrapper, false);
	}

	/// <summary>
	/// Sends over the middleware transport, which posts only the packet's request object as JSON.
	/// </summary>
	public void SendInterleagueInfo(Action<PacketWrapper> finishCb)
	{
		PacketSendInterleagueInfo sendPacket = new PacketSendInterleagueInfo();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveInterleagueInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, false);
	}

	public void SendInterleagueUsersRanking(Action<PacketWrapper> finishCb, int league_id, long account_seq, int nationCode)
	{
		PacketSendInterleagueUsersRanking sendPacket = new PacketSendInterleagueUsersRanking();
		// The integer is cast to the nation code enum without a range check.
		sendPacket.req.nation_code = (common.def.nation_code)nationCode;
		sendPacket.req.league_id = league_id;
		sendPacket.req.account_seq = account_seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveInterleagueUsersRanking>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, false);
	}

	/// <summary>
	/// Only the league ID is set in the request object.
	/// </summary>
	public void SendInterleagueNationRanking(Action<PacketWrapper> finishCb, int league_id)
	{
		PacketSendInterleagueNationRanking sendPacket = new PacketSendInterleagueNationRanking();
		sendPacket.req.league_id = league_id;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveInterleagueNationRanking>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, false);
	}

	/// <summary>
	/// Asks for the siege time table with an empty request object and no lock.
	/// </summary>
	public void SendSiegeTimeTable(Action<PacketWrapper> finishCb)
	{
		PacketSendSiegeTimeTable sendPacket = new PacketSendSiegeTimeTable();

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeTimeTable>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, false);
	}

	/// <summary>
	/// The account and guild keys go into the JSON request object, not into form fields.
	/// </summary>
	public void SendSiegeGetSiegeInfo(Action<PacketWrapper> finishCb, long accountSeq, long guildSeq)
	{
		PacketSendSiegeGetSiegeInfo sendPacket = new PacketSendSiegeGetSiegeInfo();
		sendPacket.req.user_seq = accountSeq;
		sendPacket.req.guild_seq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeGetSiegeInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, false);
	}

	/// <summary>
	/// Identifies the office, the season, the bidder and the guild for a bid lookup.
	/// </summary>
	public void SendSiegeGetOfficeBidInfo(Action<PacketWrapper> finishCb, common.def.siege.branch_office_name officeID, int seasonID, long accountSeq, long guildSeq)
	{
		PacketSendSiegeGetOfficeBidInfo sendPacket = new PacketSendSiegeGetOfficeBidInfo();
		sendPacket.req.office_id = officeID;
		sendPacket.req.season_id = seasonID;
		sendPacket.req.user_seq = accountSeq;
		sendPacket.req.guild_seq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeGetOfficeBidInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, false);
	}

	/// <summary>
	/// The bid amount goes out as a long, and the request uses the wait lock.
	/// </summary>
	public void SendSiegeAuctionBidding(Action<PacketWrapper> finishCb, common.def.siege.branch_office_name officeID, long accountSeq, long guildSeq, long point)
	{
		PacketSendSiegeOfficeBidding sendPacket = new PacketSendSiegeOfficeBidding();
		sendPacket.req.office_id = officeID;
		sendPacket.req.user_seq = accountSeq;
		sendPacket.req.guild_seq = guildSeq;
		sendPacket.req.point = point;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeOfficeBidding>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, true);
	}

	/// <summary>
	/// Asks for the auction result of one office and season, with the wait lock.
	/// </summary>
	public void SendSiegeAuctionResult(Action<PacketWrapper> finishCb, common.def.siege.branch_office_name officeID, int seasonID)
	{
		PacketSendSiegeAuctionResult sendPacket = new PacketSendSiegeAuctionResult();
		sendPacket.req.office_id = officeID;
		sendPacket.req.season_id = seasonID;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeAuctionResult>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, true);
	}

	/// <summary>
	/// Fetches match entries for an office and season, without the lock.
	/// </summary>
	public void SendSiegeMatchEntry(Action<PacketWrapper> finishCb, common.def.siege.branch_office_name officeID, int seasonID)
	{
		PacketSendSiegeMatchEntry sendPacket = new PacketSendSiegeMatchEntry();
		sendPacket.req.office_id = officeID;
		sendPacket.req.season_id = seasonID;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeMatchEntry>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, false);
	}

	/// <summary>
	/// Fetches the siege result, with the wait lock.
	/// </summary>
	public void SendSiegeResult(Action<PacketWrapper> finishCb, common.def.siege.branch_office_name officeID, int seasonID)
	{
		PacketSendSiegeResult sendPacket = new PacketSendSiegeResult();
		sendPacket.req.office_id = officeID;
		sendPacket.req.season_id = seasonID;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeResult>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, true);
	}

	/// <summary>
	/// The guild comes from OwnerInfo.guildSeq rather than from OwnerGuildSeq, which most form
	/// requests use.
	/// </summary>
	public void SendSiegeCheckDailyReward(Action<PacketWrapper> finishCb, common.def.siege.branch_office_name officeID, int seasonID)
	{
		PacketSendSiegeCheckDailyReward sendPacket = new PacketSendSiegeCheckDailyReward();
		sendPacket.req.office_id = officeID;
		sendPacket.req.season_id = seasonID;
		sendPacket.req.guild_seq = GameGlobal.Instance().OwnerInfo.guildSeq;
		sendPacket.req.user_seq = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeCheckDailyReward>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, true);
	}

	/// <summary>
	/// Uses the same fields as the daily reward check but claims the reward.
	/// </summary>
	public void SendSiegeGetDailyReward(Action<PacketWrapper> finishCb, common.def.siege.branch_office_name officeID, int seasonID)
	{
		PacketSendSiegeGetDailyReward sendPacket = new PacketSendSiegeGetDailyReward();
		sendPacket.req.office_id = officeID;
		sendPacket.req.season_id = seasonID;
		sendPacket.req.guild_seq = GameGlobal.Instance().OwnerInfo.guildSeq;
		sendPacket.req.user_seq = GameGlobal.Instance()._account_Seq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeGetDailyReward>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, true);
	}

	/// <summary>
	/// Only the office ID is sent.
	/// </summary>
	public void SendSiegeGetRewardInfo(Action<PacketWrapper> finishCb, common.def.siege.branch_office_name officeID)
	{
		PacketSendSiegeGetRewardInfo sendPacket = new PacketSendSiegeGetRewardInfo();
		sendPacket.req.office_id = officeID;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeGetRewardInfo>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, false);
	}

	/// <summary>
	/// Asks for one guild's siege history.
	/// </summary>
	public void SendSiegeGetGuildHistory(Action<PacketWrapper> finishCb, long guildSeq)
	{
		PacketSendSiegeGetGuildHistory sendPacket = new PacketSendSiegeGetGuildHistory();
		sendPacket.req.guild_seq = guildSeq;

		PacketWrapper packetWrapper = new PacketWrapper();
		packetWrapper._SendPacket = sendPacket;
		packetWrapper._FinishCb = finishCb;
		packetWrapper._ReceiveJsonCb = (rpw) =>
		{
			Util.ExtractPacket<PacketReceiveSiegeGetGuildHistory>(rpw);
			if (null != rpw._FinishCb)
			{
				rpw._FinishCb(rpw);
			}
		};

		instance.SendPostMiddleWare(packetWrapper, false);
	}

	#endregion

	/// <summary>
	/// Lazily finds or creates the single component. Unity's bool conversion treats a destroyed
	/// object as false, so a destroyed instance is also replaced.
	/// </summary>
	public static WebNetworkMgr instance
	{
		get
		{
			if (!s_Instance)
			{
				// An existing component in a loaded scene is reused before a new one is made.
				s_Instance = FindObjectOfType(typeof(WebNetworkMgr)) as WebNetworkMgr;
				if (!s_Instance)
				{
					GameObject gobj = new GameObject();
					gobj.name = "WebNetworkMgr";
					s_Instance = gobj.AddComponent(typeof(WebNetworkMgr)) as WebNetworkMgr;
					// Keeps the new object alive across scene loads, so running coroutines are not
					// cut off by a scene change.
					DontDestroyOnLoad(s_Instance);
				}
			}
			return s_Instance;
		}
	}
	
	private static WebNetworkMgr s_Instance = null;
	
	private void OnDestroy()
	{
		// Clears the cached reference, so the next access finds or creates a fresh component.
		s_Instance = null;
	}

	/// <summary>
	/// Set true by SetWorking when a request starts and false when its reply, error or timeout is
	/// handled; with requests that overlap, it shows the latest change, not how many are open.
	/// </summary>
	public bool _IsWorking { get; private set; }
	#region Send

	/// <summary>
	/// Posts the packet's public fields as a form. A missing receive callback, a fake-server packet
	/// or a blocked restricted packet is handled before any network work starts.
	/// </summary>
	public void SendPostWeb(PacketWrapper packetWrapper, bool isLock = true)
	{
		if(null == packetWrapper._ReceiveJsonCb)
		{
			MLog.LogError("_ReceiveJsonCb is null.");
			if (null != packetWrapper._FinishCb)
			{
				packetWrapper._FinishCb(packetWrapper);
				return;
			}
		}

		// Fake-server packets are handed to the fake server with the same lock flag, and no HTTP
		// request is made.
		if(packetWrapper._SendPacket._UseFakeServer)
		{
			ObveVikFakeServer._Instance.Process(packetWrapper, isLock);
			return;
		}

		if (packetWrapper._SendPacket._DevServerRestricted)
		{
			// isReal becomes true, and the packet is blocked with a toast, on any platform other
			// than iPhone or Android, and on those two when WebConnectType is not RELEASE; only a
			// mobile RELEASE build sends it.
			bool isReal = false;
			if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
			{
				isReal = true;
			}
			else
			{
				if (BuildSetting.WebConnectType != WebDefineURL.ConnectType.RELEASE)
				{
					isReal = true;
				}
			}

			if (isReal)
			{
				PopupManager.ShowToast("Not available packet: " + packetWrapper._SendPacket._SendType, POPUP_common_popup_resize_toast.TYPE.COMMON);
				if (null != packetWrapper._FinishCb)
				{
					// The caller is still called back, with a wrapper that holds no reply, so it
					// can close any waiting UI.
					packetWrapper._FinishCb.Invoke(packetWrapper);
				}
				return;
			}
		}

		ObveVik.Packet.BaseSendPacket packet = packetWrapper._SendPacket;

		StringBuilder sb = new StringBuilder();

		string strURL = Util.GetSendURL(packet);
		// The URL only has to contain "http" somewhere; if it does not, the request is logged and
		// dropped, and neither callback is invoked.
		if (-1 == strURL.IndexOf("http"))
		{
			MLog.LogError("PostWeb. URL is Invalid!! url:" + strURL);
			return;
			
		}
		
		sb.AppendFormat("[WebPacketSend::{0}]", strURL);
		sb.Append("\n");
		
		Type type = packet.GetType();
		// Reads the public instance fields of the packet's runtime type, inherited ones included,
		// so each field a packet declares is sent without per-packet code.
		System.Reflection.FieldInfo[] info = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
		
		WWWForm form = new WWWForm();
		bool hasParam = false;
		
		foreach ( System.Reflection.FieldInfo i in info)
		{
			// These five names are bookkeeping fields and are never posted; a new field of that
			// kind must be added to this list, or it will be sent.
			if (i.Name == "_ServerType")
				continue;
			
			if (i.Name == "_SendType")
				continue;

			if (i.Name == "_ForceUrl")
				continue;
			
			if (i.Name == "_UseFakeServer")
				continue;

			if (i.Name == "_DevServerRestricted")
				continue;

			// Each value is sent as its ToString text. For example, userKey 42 and guildSeq 7 post
			// "42" and "7", and a null field throws here.
			form.AddField(i.Name, i.GetValue(packet).ToString());
			
			// The secret is masked only in the log; the form still carries the real value.
			string logValue = (i.Name == "clientSecret") ? "****" : i.GetValue(packet).ToString();
			sb.AppendFormat("{0} : {1}\n", i.Name, logValue);
			
			hasParam = true;
		}
		
		if (!hasParam)
		{
			// Only reached when every field was skipped, so the form is never empty.
			form.AddField("temp", 0);
		}
		
		if (sb.Length > 0)
		{
			// The header line was always appended, so this log always runs.
			MLog.Log(sb.ToString());
		}
		
		StartCoroutine(DoPostWeb(strURL, form, packetWrapper, isLock));
	}

	/// <summary>
	/// The coroutine that sends a POST form. isLock true blocks UI camera input and shows the wait
	/// popup; false changes neither, and only sets _IsWorking.
	/// </summary>
	IEnumerator DoPostWeb(string url, WWWForm form, PacketWrapper packetWrapper, bool isLock)
	{
		SetWorking(true, isLock ? false : true, isLock);

		using (WWW www = new WWW(url, form))
		{
			float sendedTime = Time.time;
			bool isTimeOut = false;
			while (!www.isDone)
			{
				// Example: a request started at Time.time 10.0 times out at 25.0 if progress is
				// still 0, and waits on at 24.9. Once progress is above zero, the loop waits for
				// isDone with no limit.
				if ((sendedTime + _timeOutSeconds) <= Time.time && www.progress <= float.Epsilon)
				{
					MLog.LogWarning("TimeOut url:" + url);
					// The error goes first, so the receive callback sees a wrapper with a TIME_OUT
					// code and no JSON, and then the timeout is logged.
					this.OnErrorWeb("TimeOut", packetWrapper, WWW_ERROR_CODE.TIME_OUT);
					this.OnTimeOut("PostWeb:" + packetWrapper._SendPacket._SendType.ToString());

					isTimeOut = true;
					break;
				}
				yield return null;
			}

			if (isTimeOut)
			{
				MLog.Log("Time Out Break;");
				// Ends the coroutine so the success and error branches below cannot run a second
				// time for the same request.
				yield break;
			}

			StringBuilder sbLogWeb = new StringBuilder();

			sbLogWeb.Length = 0;
			sbLogWeb.Append("[WebPacketReceive::");

			// A null error counts as success even when the body is empty; the middleware path
			// treats an empty body as an error.
			if (www.error == null)
			{
				sbLogWeb.AppendFormat("{0}", packetWrapper._SendPacket._SendType);
				sbLogWeb.AppendFormat("\n{0}", www.text);
				
				OnResponseWeb(www.text, packetWrapper);
			}
			else
			{
				sbLogWeb.AppendFormat("Error::{0}:{1}]", packetWrapper._SendPacket._SendType, url);
				sbLogWeb.AppendFormat("\n{0}", www.error);

				OnErrorWeb(www.error, packetWrapper, WWW_ERROR_CODE.UNKNOWN);
			}

			if (sbLogWeb.Length > 0)
			{
				MLog.Log(sbLogWeb.ToString());
			}
		}
	}

	/// <summary>
	/// Builds a GET URL from the packet's public fields. It has no lock option and no
	/// restricted-packet check, and it needs _isGetMethod to be set.
	/// </summary>
	public void SendGetWeb(PacketWrapper packetWrapper)
	{
		if(null == packetWrapper._ReceiveJsonCb)
		{
			MLog.LogError("_ReceiveJsonCb is null.");
			if (null != packetWrapper._FinishCb)
			{
				packetWrapper._FinishCb(packetWrapper);
				return;
			}
		}
		
		if(packetWrapper._isGetMethod == false)
		{
			MLog.Log("Error!! SendGetWeb - isGetMethod is false. But try sending SendGetWeb");
			return;
		}

		if(packetWrapper._SendPacket._UseFakeServer)
		{
			// Fake-server GET requests are always processed as locked.
			ObveVikFakeServer._Instance.Process(packetWrapper, true);
			return;
		}

		ObveVik.Packet.BaseSendPacket packet = packetWrapper._SendPacket;
		
		StringBuilder sb = new StringBuilder();
		sb.Length = 0;
		
		string strURL = Util.GetSendURL(packet);
		if (-1 == strURL.IndexOf("http"))
		{
			MLog.LogError("LoginServer - GetWeb. URL is Invalid!! url:" + strURL);
			
			return;
		}

		// The query starts right after the URL, so the URL must not already contain a question
		// mark.
		sb.AppendFormat("{0}?", strURL);
		
		Type type = packet.GetType();
		System.Reflection.FieldInfo[] info = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
		
		string secretValue = null;
		foreach (System.Reflection.FieldInfo i in info)
		{
			if (i.Name == "_ServerType")
				continue;
			
			if (i.Name == "_SendType")
				continue;

			if (i.Name == "_ForceUrl")
				continue;

			if (i.Name == "_UseFakeServer")
				continue;

			// Only the secret's value is remembered, for masking the log; the field is still added
			// to the query below.
			if (i.Name == "clientSecret")
				secretValue = i.GetValue(packet).ToString();

			// Values are inserted as their ToString text with no URL escaping, and each pair ends
			// with &. For example, userKey 42 gives "...?userKey=42&".
			sb.AppendFormat("{0}={1}&", i.Name, i.GetValue(packet).ToString());

		}

		string strGetUrl = sb.ToString();

		if (sb.Length > 0)
		{
			// Every copy of the secret text in the logged URL is replaced, while the URL actually
			// requested keeps it.
			string logUrl = string.IsNullOrEmpty(secretValue) ? strGetUrl : strGetUrl.Replace(secretValue, "****");
			MLog.Log("URL: " + logUrl);
		}

		StartCoroutine(DoGetWeb(strGetUrl, packetWrapper));
	}

	/// <summary>
	/// The GET coroutine polls with the same 15-second no-progress rule. It does not call
	/// SetWorking at the start, but OnResponseWeb and OnErrorWeb still clear the busy state.
	/// </summary>
	IEnumerator DoGetWeb(string url, PacketWrapper packetWrapper)
	{
		using (WWW wwwGet = new WWW(url))
		{
			float sendedTime = Time.time;
			bool isTimeOut = false;
			while (!wwwGet.isDone)
			{
				if ((sendedTime + _timeOutSeconds) <= Time.time && wwwGet.progress <= float.Epsilon)
				{
					MLog.LogWarning("TimeOut url:" + url);
					this.OnErrorWeb("TimeOut", packetWrapper, WWW_ERROR_CODE.TIME_OUT);
					this.OnTimeOut("GetWeb:" + packetWrapper._SendPacket._SendType.ToString());

					isTimeOut = true;
					break;
				}
				yield return null;
			}

			if (isTimeOut)
			{
				MLog.Log("Time Out Break;");
				yield break;
			}

			StringBuilder sbLogWeb = new StringBuilder();

			sbLogWeb.Append("[WebPacketReceive::");

			// The same success test as the POST form path: a null error counts as success, even
			// with an empty body.
			if (wwwGet.error == null)
			{
				sbLogWeb.AppendFormat("{0}", packetWrapper._SendPacket._SendType);
				sbLogWeb.AppendFormat("\n{0}", wwwGet.text);

				OnResponseWeb(wwwGet.text, packetWrapper);
			}
			else
			{
				sbLogWeb.AppendFormat("Error::{0}:{1}]", packetWrapper._SendPacket._SendType, url);
				sbLogWeb.AppendFormat("\n{0}", wwwGet.error);

				OnErrorWeb(wwwGet.error, packetWrapper, WWW_ERROR_CODE.UNKNOWN);
			}

			if (sbLogWeb.Length > 0)
			{
				MLog.Log(sbLogWeb.ToString());
			}
		}
	}

	/// <summary>
	/// Posts one JSON object built from the packet. There are no fake-server or restricted-packet
	/// checks on this path.
	/// </summary>
	public void SendPostMiddleWare(PacketWrapper packetWrapper, bool isLock = true)
	{
		if (null == packetWrapper._ReceiveJsonCb)
		{
			MLog.LogError("_ReceiveJsonCb is null.");
			if (null != packetWrapper._FinishCb)
			{
				packetWrapper._FinishCb(packetWrapper);
				return;
			}
		}

		ObveVik.Packet.BaseSendPacket packet = packetWrapper._SendPacket;

		StringBuilder sb = new StringBuilder();

		string strURL = Util.GetSendURL(packet);
		if (-1 == strURL.IndexOf("http"))
		{
			MLog.LogError("PostWeb. URL is Invalid!! url:" + strURL);
			return;

		}

		sb.AppendFormat("[WebPacketSend::{0}]", strURL);
		sb.Append("\n");

		Type type = packet.GetType();
		System.Reflection.FieldInfo[] info = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

		// The packet must have a public field whose type carries MWRequstAttribute; the first one
		// found is serialized, and if there is none, the GetValue call below throws.
		System.Reflection.FieldInfo reqJsonFieldInfo = info.Where(x => x.FieldType.IsDefined(typeof(common.msg.MWRequstAttribute), false)).FirstOrDefault();
		object reqJsonValue = reqJsonFieldInfo.GetValue(packet);

		// Only that request object is serialized with Newtonsoft, so the packet's other fields are
		// not sent.
		string json = JsonConvert.SerializeObject(reqJsonValue);
		sb.AppendLine(json);

		MLog.Log(sb.ToString());

		StartCoroutine(DoPostMiddleWare(strURL, json, packetWrapper, isLock));
	}

	/// <summary>
	/// Posts the JSON as a UTF-8 body with a JSON content type. The lock handling and the timeout
	/// match DoPostWeb.
	/// </summary>
	private IEnumerator DoPostMiddleWare(string url, string json, PacketWrapper packetWrapper, bool isLock)
	{
		SetWorking(true, isLock ? false : true, isLock);

		Dictionary<string, string> postHeader = new Dictionary<string, string>();
		postHeader.Add("Content-Type", "application/json");

		// convert json string to byte
		byte[] formData = System.Text.Encoding.UTF8.GetBytes(json);

		using (WWW www = new WWW(url, formData, postHeader))
		{
			float sendedTime = Time.time;
			bool isTimeOut = false;
			while (!www.isDone)
			{
				if ((sendedTime + _timeOutSeconds) <= Time.time && www.progress <= float.Epsilon)
				{
					MLog.LogWarning("TimeOut url:" + url);
					this.OnErrorWeb("TimeOut", packetWrapper, WWW_ERROR_CODE.TIME_OUT);
					this.OnTimeOut("PostWeb:" + packetWrapper._SendPacket._SendType.ToString());

					isTimeOut = true;
					break;
				}
				yield return null;
			}

			if (isTimeOut)
			{
				MLog.Log("Time Out Break;");
				yield break;
			}

			StringBuilder sbLogWeb = new StringBuilder();

			sbLogWeb.Length = 0;
			sbLogWeb.Append("[WebPacketReceive::");

			// Success needs both a null error and a non-empty body.
			if (www.error == null && !string.IsNullOrEmpty(www.text))
			{
				sbLogWeb.AppendFormat("{0}", packetWrapper._SendPacket._SendType);
				sbLogWeb.AppendFormat("\n{0}", www.text);

				OnResponseWeb(www.text, packetWrapper);
			}
			else
			{
				sbLogWeb.AppendFormat("Error::{0}:{1}]", packetWrapper._SendPacket._SendType, url);
				// message가 null일 수 있다.
				if (string.IsNullOrEmpty(www.text))
				{
					// An empty body is reported as "empty response" even when the WWW error text
					// is set.
					sbLogWeb.AppendFormat("\n{0}", "empty response");
					OnErrorWeb("empty response", packetWrapper, WWW_ERROR_CODE.UNKNOWN);
				}
				else
				{
					sbLogWeb.AppendFormat("\n{0}", www.error);
					OnErrorWeb(www.error, packetWrapper, WWW_ERROR_CODE.UNKNOWN);
				}
			}

			if (sbLogWeb.Length > 0)
			{
				MLog.Log(sbLogWeb.ToString());
			}
		}
	}



	#region Middle.Ware : Welmeza Tracker ADD GameLOG
	/// <summary>
	/// Builds one tracker game log entry from the owner's account, level, VIP experience and
	/// equipped items, then posts it without waiting for a reply. Optional arguments that are left
	/// out are sent as "none" or -1.
	/// </summary>
	public void SendPostDradevoTrackerGameLog(long category, string p1 = "none", int p2 = -1, int p3 = -1, string p4 = "none")
	{
		Dictionary<string, object> _webTrackerSendData = new Dictionary<string, object>();
		List<object> gameLogList = new List<object>();

		Dictionary<string, object> gameLogInfoMap = new Dictionary<string, object>();

		gameLogInfoMap.Add("logid", 67);
		gameLogInfoMap.Add("subid", 10000);
		// partition_time uses local time as text, while nTimestamp below is taken from UTC.
		gameLogInfoMap.Add("partition_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

		long nAccount = GameGlobal.Instance().OwnerInfo.accountSeq;
		int nLevel = DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp);
		long vipExp = GameGlobal.Instance().privileageInfo.vip_exp;

		// logid, subid and ec1 are fixed values that are sent as they are.
		Dictionary<string, object> data = new Dictionary<string, object>() {
			{ "nTimestamp", TimeManager.ToUTCTime(DateTime.UtcNow)},
			{ "nAccount", nAccount },
			{ "nLevel", nLevel },
			{ "vipExp", vipExp },
			{ "ec1", 20180724},
		};

		string key = string.Empty;

		var skillList = GameGlobal.Instance().EquipInfo.skillList.skillList;
		// Adds one key per equipped skill slot, es1 through esN, holding the skill ID or -1 for an
		// empty slot. Example: three slots with the middle one empty give es1=ID, es2=-1, es3=ID.
		for (int i = 0; i < skillList.Length; i++)
		{
			key = string.Format("es{0}", i + 1);
			if (skillList[i] != null)
			{
				data.Add(key, skillList[i].iteminfo_skill_ID);
			}
			else
			{
				data.Add(key, -1);
			}
		}

		var goodsList = GameGlobal.Instance().EquipInfo.goodsList.goodsList;
		// Goods slots follow the same pattern under eg1 through egN.
		for (int i = 0; i < goodsList.Length; i++)
		{
			key = string.Format("eg{0}", i + 1);
			if (goodsList[i] != null)
			{
				data.Add(key, goodsList[i].iteminfo_ID);
			}
			else
			{
				data.Add(key, -1);
			}
		}

		data.Add("category", category);
		data.Add("p1", p1);
		data.Add("p2", p2);
		data.Add("p3", p3);
		data.Add("p4", p4);

		gameLogInfoMap.Add("data", data);

		gameLogList.Add(gameLogInfoMap);
		// The final shape is {"logs":[{logid, subid, partition_time, data}]}, with one entry per
		// call.
		_webTrackerSendData.Add("logs", gameLogList);

		string json = LitJson.JsonMapper.ToJson(_webTrackerSendData);
		StartCoroutine(DoPostDradevoTrackerGameLog(json));
	}

	/// <summary>
	/// Posts the log with UnityWebRequest. It has no busy state and no timeout, and it only prints
	/// the response text.
	/// </summary>
	private IEnumerator DoPostDradevoTrackerGameLog(string json)
	{
		string dradevoTrackerGameLogURL = WebDefineURL.DradevoTracker_GameLogURL;
		UnityWebRequest request = new UnityWebRequest(dradevoTrackerGameLogURL, UnityWebRequest.kHttpVerbPOST);
		byte[] httpBody = System.Text.Encoding.UTF8.GetBytes(json);
		request.uploadHandler = new UploadHandlerRaw(httpBody);
		request.downloadHandler = new DownloadHandlerBuffer();
		request.SetRequestHeader("Content-Type", "application/json");

		yield return request.Send();

		UnityEngine.Debug.Log("Response: " + request.downloadHandler.text);
	}
	#endregion
	#endregion

	#region Response / Error Handling

	/// <summary>
	/// Handles a successful HTTP reply. SetWorking(false) is called with its defaults, so it hides
	/// the wait popup and re-enables UI camera input however the request started.
	/// </summary>
	private void OnResponseWeb(string received, PacketWrapper packetWrapper)
	{
		SetWorking(false);

		//json
		JSONNode jsonRoot = JSON.Parse(received);
		// A terminate result shows a popup that quits the app, and returns before the receive
		// callback, so the caller never gets this reply.
		if (jsonRoot["result"].AsInt == (int)ResultType.NEED_TO_CLIENT_TERMINATE)
		{
			PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.OK,
					message = StringManager.Instance().GetString("App_ReStart"),
					okAction = () => { Application.Quit(); }
				});
			return;
		}

		// Both the raw text and the parsed root are stored before the callback, because
		// ExtractPacket reads them from the wrapper.
		packetWrapper._Text = received;
		packetWrapper._JsonRoot = jsonRoot;
		
		packetWrapper._ReceiveJsonCb(packetWrapper);
	}

	/// <summary>
	/// Turns a transport failure into a callback, so callers learn of it through the same path as a
	/// reply.
	/// </summary>
	private void OnErrorWeb(string errorMsg, PacketWrapper pw, WWW_ERROR_CODE wwwErrorCode = WWW_ERROR_CODE.UNKNOWN)
	{
		SetWorking(false);
		
		string strErrMsg = "";
		// Example log text: a guild server packet that fails with "TimeOut" gives "GuildServer is
		// Dead(type)" followed by the message on its own line.
		strErrMsg += string.Format("{0} is Dead({1})\n{2}", pw._SendPacket._ServerType, pw._SendPacket._SendType, errorMsg);
		
		DoErrorMessage(strErrMsg);
		
		//Make WWW_ERROR_CODE
		if(wwwErrorCode == WWW_ERROR_CODE.UNKNOWN)
		{
			// Only an UNKNOWN code is refined from the message text; a TIME_OUT passed in is kept.
			wwwErrorCode = Util.GetWWWErrorCode(errorMsg);
		}
		pw._wwwErrorCode = wwwErrorCode;
		
		// Cleared so the receive callback cannot read JSON left over from an earlier use of this
		// wrapper.
		pw._JsonRoot = null;
		pw._ReceiveJsonCb(pw);

		GameGlobal.SCENE scene = GameGlobal.Instance().GetCurrentScene();
		// In the guild agit and guild create scenes, failures from the guild or friend servers
		// also show the guild error popup, which is passed TIME_OUT whatever the actual code was.
		if (scene == GameGlobal.SCENE.SCENE_GUILD_AGIT || scene == GameGlobal.SCENE.SCENE_GUILD_CREATE)
		{
			if (pw._SendPacket._ServerType == ServerType.GuildServer
				|| pw._SendPacket._ServerType == ServerType.FriendServer)
			{
				Util.ShowWWWErrorPopupForGuild(WWW_ERROR_CODE.TIME_OUT);
			}
		}
	}

	/// <summary>
	/// Turns the busy state on or off. The two flags choose whether UI camera input is toggled and
	/// whether the wait popup is shown or hidden; the off branch undoes them in reverse order.
	/// </summary>
	private void SetWorking(bool val, bool isDoNotUseCameraInput = false, bool isWaitingLockUI = true)
	{        
		if (val)
		{
			_IsWorking = true;
			if (!isDoNotUseCameraInput)
			{
				// Input is blocked only when the caller did not opt out; DoPostWeb opts out for
				// unlocked requests.
				GameGlobal.Instance().SetActiveUICameraInput(false);
			}
			if (isWaitingLockUI)
			{
				PopupManager.ShowWaitLockPacket();
			}
		}
		else if (val == false)
		{
			if (isWaitingLockUI)
			{
				// With the default arguments, turning off hides the popup and re-enables input
				// even if this request never showed or disabled them.
				PopupManager.HideWaitLockPacket();
			}            
			if (!isDoNotUseCameraInput)
			{
				GameGlobal.Instance().SetActiveUICameraInput(true);
			}
			_IsWorking = false;
		}
	}

	/// <summary>
	/// Logs the timeout and clears the busy state; the transports call it after OnErrorWeb, so it
	/// does not touch the wrapper.
	/// </summary>
	private void OnTimeOut(string message)
	{
		string strErrMsg = "";
		strErrMsg = "WebPacket TimeOuted...\n" + message;

		DoErrorMessage(strErrMsg);

		SetWorking(false);
	}
	#endregion
	#region Platform Requests
	/// <summary>
	/// The string is sent as UTF-8 bytes. It is logged in full, together with the URL.
	/// </summary>
	public void SendPostDradevo(Welmeza.REQUEST_DESC requestDesc, string url, string sData)
	{
		MLog.Log("SendPostDradevo:" + url + sData);

		StartCoroutine(DoPostDradevo(requestDesc, url, Encoding.UTF8.GetBytes(sData)));
	}
	
	/// <summary>
	/// Starts a platform GET; the reply goes to the category handler named by requestDesc.
	/// </summary>
	public void SendGetDradevo(Welmeza.REQUEST_DESC requestDesc, string url)
	{
		MLog.Log("SendGetDradevo:" + url);

		StartCoroutine(DoGetDradevo(requestDesc, url));
	}
	
	/// <summary>
	/// Shows the wait popup but leaves UI camera input alone, and posts with a form-urlencoded
	/// content type. On success it clears the busy state itself after dispatching the reply.
	/// </summary>
	IEnumerator DoPostDradevo(Welmeza.REQUEST_DESC requestDesc, string url, byte[] post)
	{
		SetWorking(true, true, true);
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/x-www-form-urlencoded");
		
		using (WWW www = new WWW(url, post, headers))
		{
			float sendedTime = Time.time;
			bool isTimeOut = false;
			while (!www.isDone)
			{
				if ((sendedTime + _timeOutSeconds) <= Time.time && www.progress <= float.Epsilon)
				{
					MLog.LogWarning("TimeOut url:" + url);
					// After a timeout, OnErrorDradevo runs as well, so the category handler gets
					// a synthetic failure and the lock is released twice.
					this.OnTimeOut("PostDradevo category:" + requestDesc.category + ", subCategory:" + requestDesc.subCategory);

					isTimeOut = true;
					break;
				}
				yield return null;
			}
			
			if (isTimeOut)
			{
				MLog.Log("Time Out Break;");
				this.OnErrorDradevo(requestDesc, "www timeout");
				yield break;
			}
			
			if (www.error == null)
			{
				MLog.Log("POST Received " + requestDesc.category + " =  " + www.text);
				this.OnResponseDradevo(requestDesc, www.text);
			}
			else
			{
				MLog.Log("WWW Error: " + www.error);
				this.OnErrorDradevo(requestDesc, www.error);
				// The error path already releases the lock in OnErrorDradevo, so it skips the
				// SetWorking below.
				yield break;
			}
			
			SetWorking(false, true, true);
		}
	}
	
	/// <summary>
	/// Follows the same flow as the platform POST but with a GET, and logs transport errors at
	/// error level.
	/// </summary>
	IEnumerator DoGetDradevo(Welmeza.REQUEST_DESC requestDesc, string url)
	{
		SetWorking(true, true, true);
		
		using (WWW www = new WWW(url))
		{
			float sendedTime = Time.time;
			bool isTimeOut = false;
			
			while (!www.isDone)
			{
				if ((sendedTime + _timeOutSeconds) <= Time.time && www.progress <= float.Epsilon)
				{
					MLog.LogWarning("TimeOut url:" + url);
					OnTimeOut("GetDradevo category:" + requestDesc.category + ", subCategory:" + requestDesc.subCategory);

					isTimeOut = true;
					break;
				}
				yield return null;
			}
			
			if (isTimeOut)
			{
				MLog.Log("Time Out Break;");
				OnErrorDradevo(requestDesc, "www timeout");
				yield break;
			}
			
			if (www.error == null)
			{
				MLog.Log("GET Received " + requestDesc.category + " =  " + www.text);
				OnResponseDradevo(requestDesc, www.text);
			}
			else
			{
				MLog.LogError("WWW Error: " + www.error);
				OnErrorDradevo(requestDesc, www.error);
				yield break;
			}
			
			SetWorking(false, true, true);
		}
	}

	/// <summary>
	/// Builds a failure reply with status 0, a client error code and the message as errorType, so
	/// the category handlers parse failures the same way as real replies; it then clears the busy
	/// state.
	/// </summary>
	private void OnErrorDradevo(Welmeza.REQUEST_DESC requestDesc, string errorMsg)
	{
		string recv = "{\"status\":0, \"error\":{\"errorCode\":" + CLIENT_DEVELOPER_ERROR_CODE.WebNetworkManager_Error_OnErrorDradevo + ", \"errorType\":\""+ errorMsg +"\"}}";
		OnResponseDradevo(requestDesc, recv);
		
		SetWorking(false, true, true);
	}
	
	private void OnResponseDradevo(Welmeza.REQUEST_DESC requestDesc, string i_szRecv)
	{
		// Parses the reply once and passes the root on, so each handler receives parsed JSON
		// rather than raw text.
		JSONNode jsonRoot = JSON.Parse(i_szRecv);
		
		switch (requestDesc.category)
		{
		// Notice and ending popup replies both go to the notice handler, through different
		// methods.
		case Welmeza.DRADEVO_CATEGORY.NOTICE :
			Welmeza.DradevoNotice.Instance.ResponseNotice(requestDesc, jsonRoot);
			break;
		case Welmeza.DRADEVO_CATEGORY.PUSH :
			Welmeza.DradevoPush.Instance.Response(requestDesc, jsonRoot);
			break;
		case Welmeza.DRADEVO_CATEGORY.ENDING_POPUP :
			Welmeza.DradevoNotice.Instance.ResponseEndingPopup(requestDesc, jsonRoot);
			break;
		case Welmeza.DRADEVO_CATEGORY.PROMOCODE :
			DradevoBillingController.instance.ResponsePromoCode(requestDesc, jsonRoot);
			break;
		default:
			// An unknown category is only logged; no handler runs and no callback is made.
			MLog.LogError("OnResponse Failed dradevoCategory : ");
			break;
		}
	}
	
	#endregion
	#region Utility
	/// <summary>
	/// Only writes a warning to the log; no popup is shown here.
	/// </summary>
	private void DoErrorMessage(string errMessage)
	{
		StringBuilder sbMessage = new StringBuilder();

		sbMessage.Append(errMessage);

		MLog.LogWarning(sbMessage.ToString());
	}
	#endregion
}
