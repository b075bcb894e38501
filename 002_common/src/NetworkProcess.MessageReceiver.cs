/*
 * Turns one incoming server packet into client state changes. Receiver takes a packet type and its
 * raw bytes and first releases any lock held for that type. It then either hands in-game types to
 * ReciveGamePacket or decodes the bytes into the matching P_GC_ struct in one large switch. Most
 * cases copy the decoded fields into the GameGlobal singleton, the Inventory, GuildManager or
 * another manager, refresh an open popup, and often send a follow-up request whose reply comes
 * back through this method, which is how the paged lists after login are chained. A decoded
 * message is then forwarded to _delegateUpdateScene and GUIManager.OnReceiveGCPacket, and any
 * early return skips that forwarding and makes Receiver return false, as an unhandled type does.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using LitJson;
using ObveVik;
//Dont Edit This File
using GodLib;

//Dont Edit This File
//각각의 Packet별로 처리하는 코드
//코드에 Edit가 필요하면 TypeSet 폴더에 내용을 수정하면 됨.

public partial class NetworkProcess
{
//리시브 시작
public bool Receiver (int packetType , byte[] packet)
{


	// Holds whatever Decoding stores through its ref argument. Cases that never call Decoding
	// (GC_LOGIN_USER_INFO on a direct reconnect, GC_CONTINUOUS_LOSE_REWARD, GC_LOCALLOGIN,
	// GC_UI_LOCK_INFO) leave it null, and then the forwarding after the switch is skipped for
	// them.
	object decodingMessage =  null;
	
	// Runs for every packet before any decoding or dispatch, so it also runs for packets whose
	// case later returns false and for types that end in the default case.
	ReleaseLockPacket(packetType);
	// A plain cast with no range check. An int that matches no handled member, and lies outside
	// the game range, reaches the default case, which logs a warning and returns false.
	Packet_GC.PACKET_GC packet_type = (Packet_GC.PACKET_GC) packetType;
	
	// Packet types strictly between GC_GAME_PACKET_TYPE_BEGIN and GC_GAME_PACKET_TYPE_END are in-game traffic and go
	// to ReciveGamePacket. The two bound values themselves fall through to the switch below.
	if(  Packet_GC.PACKET_GC.GC_GAME_PACKET_TYPE_BEGIN <  packet_type &&  packet_type <  Packet_GC.PACKET_GC.GC_GAME_PACKET_TYPE_END  )
	{
		// decodingMessage goes in by ref, so whatever the game handler decodes is forwarded after
		// the switch just like the lobby cases. Receiver returns true for every game-range packet,
		// whatever happened inside the handler.
		ReciveGamePacket(packetType, packet, ref decodingMessage);
	}
	else
	{
	
		//language specific
		switch (packet_type)
		{
				// Answers a server ping. The pong carries the ping's time field unchanged, and the
				// accumulated latency schedules the next ping through WaitNextPing. The displayed
				// latency is then refreshed.
				case Packet_GC.PACKET_GC.GC_PING:
				{
					P_GC_PING recvPacket = Decoding<P_GC_PING>(ref decodingMessage, packet);
					P_CG_PONG sendPacket = new P_CG_PONG();
					sendPacket.time = recvPacket.time;
					NetworkManager.Instance.Post_Send (sendPacket);
					GameGlobal.Instance().WaitNextPing((long)recvPacket.accumLatency);
					
					// Outside the game scene the latency goes to GUIManager. Inside it, the value
					// goes to the ingame_main component on the scene object named MainMessage,
					// when that component is present.
					if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
					{
						GUIManager.Instance.UpdateLatency(GameGlobal.Instance()._Latency);
					}
					else
					{
						ingame_main ingamemain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
						if (ingamemain != null)
						{
							ingamemain.UpdateLatency(GameGlobal.Instance()._Latency);
						}
					}
					
					break;;}
					

				// Records which game server accepted the connection and sends the login request
				// right away. Nothing else happens between the acknowledgement and the login.
				case Packet_GC.PACKET_GC.GC_CONNECT_OK:
				{
					P_GC_CONNECT_OK recvPacket = Decoding<P_GC_CONNECT_OK>(ref decodingMessage, packet);
					GameGlobal.Instance().connectedGameServerID = recvPacket.connectedGameServerID;
					
					Send_CG_LOGIN( );
					
					break;;}
					

				case Packet_GC.PACKET_GC.GC_ERROR:
				{
					// Error replies are passed whole to ProcessError. The decoded packet is still
					// forwarded after the switch like any other.
					P_GC_ERROR recvPacket = Decoding<P_GC_ERROR>(ref decodingMessage, packet);
					
					ProcessError (recvPacket);
					
					break;;}
					

				case Packet_GC.PACKET_GC.GC_LOGIN:
				{
					// Three outcomes: RC_CREATE_USER leads to user creation, RC_CONTINUE_INGAME
					// resumes a session, and any other result is logged and rejected.
					P_GC_LOGIN recvPacket = Decoding<P_GC_LOGIN>(ref decodingMessage, packet);
					
					if(recvPacket.result == (int)P_GC_LOGIN.Result.RC_CREATE_USER)
					{
						if(GameGlobal.Instance()._dbgAutoCreateUser)
						{
							// Debug path. With _dbgAutoCreateUser set, a user is created without
							// the character creation scene and named "Guest" plus the account
							// sequence, so _account_Seq 1234 gives Guest1234. The two zeros are
							// passed as they stand.
							Send_CG_CREATE_USER("Guest" + GameGlobal.Instance()._account_Seq, 0, 0);
						}
						else
						{
							// Without the debug flag, the player is sent to the character creation
							// scene to create the user there.
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHARCREATE, false, false, false);
						}
					}
					else if(recvPacket.result == (int)P_GC_LOGIN.Result.RC_CONTINUE_INGAME)
					{
						// isContinueGame is set first because GC_LOGIN_USER_INFO reads it to
						// decide whether a direct reconnect keeps the connection or drops it.
						GameGlobal.Instance().isContinueGame = true;
						// Chat and guild chat are connected only when not already connected, so
						// resuming a session does not open them a second time.
						if(!NetworkManager.Instance.IsChatServerConnected()) {
							ChatManager.Instance.ConnectServer();
						}
						if(!NetworkManager.Instance.IsGuildChatServerConnected()) {
							GuildChatManager.Instance.ConnectServer();
						}
						
						// Moves to the game scene only when not already there; the three false
						// flags are passed as they stand.
						if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GAME, false, false, false);
						}
					}
					else
					{	
						// Any result other than the two above is logged by its enum name and
						// returns false. The login reply is then not forwarded to the scene
						// delegate or GUIManager.
						MLog.LogError("recvPacket.result == "+(P_GC_LOGIN.Result)recvPacket.result);
						return false;
					}
					break;;}
					

				case Packet_GC.PACKET_GC.GC_LOGIN_USER_INFO:
				{
					// On a direct reconnect this packet is consumed before decoding and returns
					// true with nothing forwarded. If the login did not report a continued game,
					// the flag is cleared, every connection is dropped and DisconnectInLobby(true)
					// runs. Otherwise the reconnect simply keeps going.
					if(GameGlobal.Instance().useDirectReconnectGame)
					{
						if(GameGlobal.Instance().isContinueGame == false) //게임 끊김
						{
							GameGlobal.Instance().useDirectReconnectGame = false;
							NetworkManager.Instance.Disconnect_All();
							DisconnectInLobby(true);
						}
						return true;
					}
					
					// _lobbyPacketReceiveFinished stays false until GC_SKILLMIX_FEVER_INFO
					// arrives. That packet is the last reply of the inventory request chain
					// started further down with Send_CG_USER_ITEM_CHARACTER_LIST.
					GameGlobal.Instance()._lobbyPacketReceiveFinished = false;
					
					P_GC_LOGIN_USER_INFO recvPacket = Decoding<P_GC_LOGIN_USER_INFO>(ref decodingMessage, packet);
					
					// Server time is kept both in GameGlobal and as TimeManager's UTC reference.
					// Later checks in this case, such as the mercenary contract expiry, compare
					// against TimeManager's current time.
					GameGlobal.Instance().ServerTime = recvPacket.serverTime;
					GameGlobal.Instance()._missionManager.GuideMissionGroup = recvPacket.guideMissionGroup;
					TimeManager.SetUTCStandard(recvPacket.serverTime);

					// The account snapshot replaces the owner, wallet, equipment, skill deck and
					// mercenary records whole, not field by field.
					GameGlobal.Instance().OwnerInfo = recvPacket.userInfo;
					GameGlobal.Instance().WalletInfo = recvPacket.walletInfo;
					GameGlobal.Instance().EquipInfo = recvPacket.equipInfo;
					GameGlobal.Instance().SkillDeckInfo = recvPacket.skillDeckInfo;
					GameGlobal.Instance().MercenaryInfo = recvPacket.userMercenaryInfo;
					
					GameGlobal.Instance().InventoryCount = recvPacket.inventoryCount;
					
					// This copies one ticket field into the existing userBuyTicketInfo. The whole
					// object is replaced by the packet's further down, after the play-count event.
					GameGlobal.Instance().userBuyTicketInfo.buyfirstTicket_char = recvPacket.buyTicketInfo.buyfirstTicket_char;
					
					
					// ReceivePrivileage must run before the VIP lookup, which reads
					// privileageInfo.vip_exp. A null result from ExpToVipInfo leaves
					// _vipGrade_LastDisplayed as it was.
					ReceivePrivileage(recvPacket.privilegeInfo);
					
					var vipData = DataManager.instance.ExpToVipInfo(GameGlobal.Instance().privileageInfo.vip_exp);
					if (vipData != null)
					{
						GameGlobal.Instance()._vipGrade_LastDisplayed = vipData.grade;
					}
					
					// These assignments must precede the stamp list loading and the game record
					// checks below, which read monthStampInfo and gameRecordInfo.
					GameGlobal.Instance().gameRecordInfo = recvPacket.gameRecordInfo;
					GameGlobal.Instance().monthStampInfo = recvPacket.monthStampInfo;
					GameGlobal.Instance().monthlyLimitedPackageInfo = recvPacket.inAppInfo;
					GameGlobal.Instance().subscriptionInfo = recvPacket.userSubscriptionInfo;
					GameGlobal.Instance().miniGameInfo = recvPacket.userMiniGameInfo;
					GameGlobal.Instance().userAutoplayOption = recvPacket.userAutoplayOption;
					GameGlobal.Instance().Inventory._userEquipTimeBox = recvPacket.userEquipTimeBox;
					
					
					MLog.Log(String.Format("MomnthStampInfo month:{0}, count:{1}, time:{2}", recvPacket.monthStampInfo.month, recvPacket.monthStampInfo.stampCount, recvPacket.monthStampInfo.stampTime));
					
					
					// Runs after gameRecordInfo is assigned above and takes it by ref, so it works
					// on the stored field itself rather than a local copy.
					GODPluginHelper.SendEvent_TotalPlayCount(ref GameGlobal.Instance().gameRecordInfo);
					GameGlobal.Instance().userBuyTicketInfo = recvPacket.buyTicketInfo;
					
					GameGlobal.Instance().userGuildInfo = recvPacket.userGuildInfo;
					GameGlobal.Instance().customEventInfo = recvPacket.customeventInfo;
					GameGlobal.Instance().userAdvertisingInfo = recvPacket.userAdvertisingInfo;
					// Entries with league_id 0 or less are dropped, so only leagues that exist reach
					// InterleagueManager.
					GameGlobal.Instance().UserInterleagueDatas = recvPacket.userInterleagueDatas.Where((d) => d.league_id > 0).ToList();
					// UpdateUserData runs after the list is replaced, so InterleagueManager works
					// from the filtered data.
					InterleagueManager.instance.UpdateUserData();
					
					ReceiveUserChargeInfo(recvPacket.userChargeInfo);
					ReceiveUserPowderMallInfo(recvPacket.powderMallInfo);
					
					MLog.Log("account seq "+ GameGlobal.Instance().OwnerInfo.accountSeq);
					// The login event gets the server time and the level that util.GetUserLevel
					// derives from the owner's exp.
					GODPluginHelper.SendEvent_LoginTime(recvPacket.serverTime, util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp));
					
					
					// Each stamp program loads one of two list variants, keyed by the index stored
					// in monthStampInfo. The time-based list is used when IsTimeNewbeStamp or
					// IsTimeCombackStamp says so, and the regular list otherwise. The normal
					// time-stamp list is loaded in every case.
					if(GameGlobal.Instance().IsTimeNewbeStamp())
					{
						DataManager.instance.LoadNewbeTimeStampList(GameGlobal.Instance().monthStampInfo.newbeStampIndex);
					}
					else
					{
						DataManager.instance.LoadNewbeStampList(GameGlobal.Instance().monthStampInfo.newbeStampIndex);
					}
					
					if(GameGlobal.Instance().IsTimeCombackStamp())
					{
						DataManager.instance.LoadComebackTimeStampList(GameGlobal.Instance().monthStampInfo.comebackuserIndex);
					}
					else
					{
						DataManager.instance.LoadComeBackStampList(GameGlobal.Instance().monthStampInfo.comebackuserIndex);
					}
					
					DataManager.instance.LoadNormalTimeStampList(GameGlobal.Instance().monthStampInfo.normalStampIndex);
					
					
					// If the nickname input popup is still open, it is closed out as a successful
					// entry. The same call is made after GC_BUY_ITEM_CHANGE_NICKNAME.
					var nickNamePopup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.NICKNAME_INPUT) as POPUP_common_nicknameinputpopup;
					if(nickNamePopup != null)
					{
						nickNamePopup.OnFinishNickNameInput(true);
					}
					
					
					// These requests are issued back to back without waiting for any of them to
					// answer.
					DradevoController.instance.GetImageNotice();
					DradevoController.instance.GetEndingPopup();
					GameGlobal.Instance().SendPromoReward();
					DradevoBillingController.instance.GetBillingInventoryInfo();
					
					// The server time request refreshes the daily reset times.
					// Send_CG_USER_ITEM_CHARACTER_LIST starts the inventory chain that runs
					// through this switch: characters, hidden cards, titles, dice, goods, other
					// items, skill cards, story mode, then skill mix fever. Each step requests the
					// next once its own list is complete.
					Send_CG_SERVER_TIME();		
					Send_CG_USER_ITEM_CHARACTER_LIST();

					// The mall list is cleared first because GC_USER_MALL_INFO_LIST keeps
					// requesting pages until _lstUserMallInfo.Count reaches maxCount. Entries left
					// from earlier could make that count reach the limit before all pages arrive.
					GameGlobal.Instance().AllMall._lstUserMallInfo.Clear();
					Send_CG_USER_MALL_INFO_LIST();

					

					// Web-side display, hot time, item info and guide popup data are requested
					// here. GC_REFRESH_WEB_DATA can request each of them again later.
					WebDataManager.instance.SendMiscPostDisplayImageList();
					WebDataManager.instance.SendGetSkillMixHottime();
					WebDataManager.instance.SendItemGetInfo();
					WebDataManager.instance.SendUserGuidePopup();

					GameGlobal.Instance()._missionManager.WebGetMissionDatas();
					
					//웹서버 인앱 5일 패키지 정보 가져오기
					SendGetWebDataMonthlyLimitedPackage();
					SendGetWebUserBillingInfo();
					
					// Just below, Send_CG_USER_MISSION_LIST(-1, -1) starts the mission paging.
					// GC_USER_MISSION_LIST continues it until the server answers with
					// nextMissionType -1.
					GameGlobal.Instance().SendUpdateUserInfo();
					
					//미션 정보 가져오기
					Send_CG_USER_MISSION_LIST (-1, -1); //미션 정보 얻어오기 시작
					
					Send_CG_USER_MISSION_GUIDE_EXTRA_REWARD();
					
					
					// All local pushes are switched off first and the common set is switched back
					// on, so only the common pushes stay scheduled after login.
					LocalPushController.SetPushOff(LocalPushController.TYPE.ALL);
					
					LocalPushController.SetPushOnCommon();
					
					

					// The promo update gets 1 and the level derived from exp, as GC_USER_LEVEL_UP
					// does with the new level.
					GameGlobal.Instance().SendPromoUpdate(1, util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp));
					
					//오신다와일드 보상 판정
					if(GameGlobal.Instance().gameRecordInfo.lastType != (int)Define.GAME_END_TYPE.GET_NORMAL)
					{
						// When the last game did not end as GET_NORMAL, the money lost and the
						// drop-reward count are restored from the record. A nonzero count raises
						// needDropRewardPopup; a count of 0 leaves that flag untouched.
						GameGlobal.Instance().battleLoseMoney = GameGlobal.Instance().gameRecordInfo.lastJoyValue;
	
						GameGlobal.Instance().gainDropRewardCount = GameGlobal.Instance().gameRecordInfo.lastGainDropRewardCount;
						if(GameGlobal.Instance().gainDropRewardCount != 0 )
						{
							GameGlobal.Instance().needDropRewardPopup = true;
						}
					}
					
					//길드 코옵 버프 툴팁 보여질 때
					if(PlayerPrefs.HasKey("SHOW_GUILD_COOP_BUFF"))
					{
						// The preference holds an op_rankname value as a string, read with a
						// default of "0". When the guild's current value differs, the stored entry
						// is deleted; when it matches, it is kept.
						if(GameGlobal.Instance().userGuildInfo.op_rankname != Convert.ToInt64(PlayerPrefs.GetString("SHOW_GUILD_COOP_BUFF", "0")))
						{
							PlayerPrefs.DeleteKey("SHOW_GUILD_COOP_BUFF");
						}
					}
					
					//이메일 인증 메일 따로 체크 최초 1회
					WebNetworkMgr.instance.SendVerifiedEmail();
					
					//계약 종료 확인
					if(GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED
					   && GameGlobal.Instance().MercenaryInfo.expireTime <= TimeManager.GetCurrntUTCTime())
					{
						// A hired mercenary whose expireTime is at or before the current UTC time
						// is dismissed. The callback sets _isShowDismissMercenary whatever
						// isSuccess reports. The owner's account sequence is passed on both sides
						// of OwnerGuildSeq.
						GuildManager.instance.SendDismissMercenaryContract((isSuccess, result) =>
						{
							GameGlobal.Instance()._isShowDismissMercenary = true;
						}, GameGlobal.Instance().OwnerInfo.accountSeq, GameGlobal.Instance().OwnerGuildSeq, GameGlobal.Instance().OwnerInfo.accountSeq, true);
					}
					
					// MercenaryInfo.existenceOfReward 에 보상 존재 여부 플래그 추가 
					if(GameGlobal.Instance().MercenaryInfo.existenceOfReward)
					{
						// Pending mercenary rewards are claimed with an empty callback.
						// GC_UPDATE_MERCENARY_USER_INFO makes the same request when the flag is
						// set.
						GuildManager.instance.SendPacketSendMercenaryReward((isSuccess,result)=>{}, GameGlobal.Instance().OwnerInfo.accountSeq, true);
					}
					
					//오신다와일드 게임 기록 정보 가져오기
					Send_CG_UPDATE_GAME_RECORD_INFO();
					break;;
				}

				case Packet_GC.PACKET_GC.GC_SERVER_TIME:
				{
					// Refreshes the clock reference and the two daily reset times.
					// GC_USE_JOY_SHIELD and GC_USE_JOY_RECOVERY request this packet after applying
					// their charges.
					P_GC_SERVER_TIME recvPacket = Decoding<P_GC_SERVER_TIME>(ref decodingMessage, packet);
					
					TimeManager.SetUTCStandard(recvPacket.serverTime);
					GameGlobal.Instance().ServerTime = recvPacket.serverTime;
					
					//일일 3회 스태미나, 일일 쿠폰 보유량 초기화 시간
					GameGlobal.Instance().ResetTime_Gift = recvPacket.resetTime_Gift;
					GameGlobal.Instance().ResetTime_JoyShield = recvPacket.resetTime_JoyShield;
					break;;
				}

				case Packet_GC.PACKET_GC.GC_USER_INFO:	
				{
					// Updates the room copy of one player, matched by accountSeq. GC_FRIENDS_INFO
					// sends Send_CG_USER_INFO for each participant other than the owner.
					P_GC_USER_INFO recvPacket = Decoding<P_GC_USER_INFO>(ref decodingMessage, packet);
					
					MLog.Log("userinfo id : "+recvPacket.userInfo.accountSeq);
					// With no Users array the case ends at once, skipping the scene check below.
					if(GameGlobal.Instance().Users == null)
						break;
					// Empty slots are skipped, and the loop stops at the first slot whose account
					// matches; a seq found in no slot changes nothing.
					for(int i = 0; i < GameGlobal.Instance().Users.Length; ++i)
					{
						GameUser user = GameGlobal.Instance().Users[i];
						
						if(user == null) {
							continue;
						}
						
						if(user._userInfo.accountSeq != recvPacket.userInfo.accountSeq) {
							continue;
						}
						
						user._userInfo = recvPacket.userInfo;
						// Character and dice entries are taken through ShallowCopy rather than by
						// assigning the packet's objects directly.
						user._equipInfo.character = recvPacket.equipInfo.character.ShallowCopy();
						user._equipInfo.dice = recvPacket.equipInfo.dice.ShallowCopy();
						user._mercenaryInfo = recvPacket.mercenaryInfo;
						user._gameRecordInfo = recvPacket.gameRecordInfo;
						
						MLog.Log(String.Format("userinfo id : {0}, equip character seq : {1}", recvPacket.userInfo.accountSeq, recvPacket.equipInfo.character.seq));
						break;
					}
					
					// The data is already applied when this check runs. Outside the room and
					// tournament room scenes it only logs an error.
					if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_ROOM && 
					   GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM)
					{
						MLog.LogError("Packet_GC.PACKET_GC.GC_USER_INFO:Invalid current scene: " + GameGlobal.Instance().GetCurrentScene());
					}
					
					break;;
				}

				case Packet_GC.PACKET_GC.GC_MATCH_CHANNEL_STATS:	
				{
					// Lifts the waiting lock, marks the beginner match guide as RECEIVE_PACKET and
					// opens the guide popup with the decoded stats. GC_MATCHING_NOTICE is one
					// place that requests these stats, after moving the guide state to
					// WAIT_PACKET.
					PopupManager.HideWaitLockPacket();
				
					P_GC_MATCH_CHANNEL_STATS recvPacket = Decoding<P_GC_MATCH_CHANNEL_STATS>(ref decodingMessage, packet);
					GameGlobal.Instance()._BegginerMatchGuideState = GameGlobal.BEGGINER_MATCH_GUIDE_STATE.RECEIVE_PACKET;
					PopupManager.ShowPopupEx(new PopupInfo{ popupType = PopupManager.POPUPTYPE.BEGGINER_MATCH_GUIDE, arg = recvPacket});
					break;;}

				case Packet_GC.PACKET_GC.GC_MATCHING_NOTICE:	
				{
					// Handles why matchmaking ended or changed. Checks run in a fixed order:
					// ignored AI switches, toast-only causes that return false, tournament AI
					// switches that return false, and then leaving the match room and showing
					// popups.
					P_GC_MATCHING_NOTICE recvPacket = Decoding<P_GC_MATCHING_NOTICE>(ref decodingMessage, packet);
					MLog.Log((Define.MatchingNoticeCause)recvPacket.cause);
					// An AI-switch notice is dropped without closing anything while playing AI 2,
					// 3 or 4, during a single test, or in the game scene. The break still lets the
					// decoded packet be forwarded.
					if (recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_APPLY_AI			// AI 변경은 무시
						&& (GameGlobal.Instance().currentGradeType == Define.PLAY_TYPE.PLAY_TYPE_AI_2
						|| GameGlobal.Instance().currentGradeType == Define.PLAY_TYPE.PLAY_TYPE_AI_3
						|| GameGlobal.Instance().currentGradeType == Define.PLAY_TYPE.PLAY_TYPE_AI_4
						|| GameGlobal.Instance().currentGradeType == Define.PLAY_TYPE.PLAY_TYPE_SINGLE_TEST
						|| GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)) break;
					
					// Outside the game scene the waiting lock is lifted before the early returns
					// below. It is therefore cleared even when a notice only shows a toast.
					if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
					{
						PopupManager.HideWaitLockPacket();
					}
					
					// The causes from here through CAUSE_OMMIT_CHARACTER_NUM each end with return
					// false. That skips OutMatchRoom, the popup handling and the forwarding after
					// the switch.
					if (recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_NEW_DETECT)
					{
						//실제 클라이언트 종료엔 팝업시퀀스 처리가 필요함
						return false;
					}
					
					if (recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_GUEST_INVITE_CANCLE) {
						return false;
					}
					
					if (recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_GUEST_INVITE_FAIL_NO_MONEY)					
					{
						// This cause uses a fixed toast string ID. The four causes after it
						// instead show the text that NetworkExceptionString finds for the cause's
						// enum name.
						PopupManager.ShowToastID("r_MNC_GUEST_GONE");
						return false;
					}
					
					if (recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_WRONG_NICK)
					{
						String message = StringManager.Instance().NetworkExceptionString(((Define.MatchingNoticeCause)recvPacket.cause).ToString());
						PopupManager.ShowToast(message, POPUP_common_popup_resize_toast.TYPE.COMMON);
						return false;
					}
					
					if (recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_USER_BAN_TIMEOUT)
					{
						String message = StringManager.Instance().NetworkExceptionString(((Define.MatchingNoticeCause)recvPacket.cause).ToString());
						PopupManager.ShowToast(message, POPUP_common_popup_resize_toast.TYPE.COMMON);
						return false;
					}
					
					if (recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_NOSKILL_VALID) 
					{
						String message = StringManager.Instance().NetworkExceptionString(((Define.MatchingNoticeCause)recvPacket.cause).ToString());
						PopupManager.ShowToast(message, POPUP_common_popup_resize_toast.TYPE.COMMON);
						return false;
					}
					
					if (recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_OMMIT_CHARACTER_NUM)
					{
						String message = StringManager.Instance().NetworkExceptionString(((Define.MatchingNoticeCause)recvPacket.cause).ToString());
						PopupManager.ShowToast(message, POPUP_common_popup_resize_toast.TYPE.COMMON);
						return false;
					}
					
					// An AI switch while a tournament play info has a tindex of 0 or more is
					// ignored with return false. The next check does the same for the league
					// tournament.
					if(GameGlobal.Instance().tournamentInfo != null && 
					   GameGlobal.Instance().tournamentInfo.info != null && 
					   GameGlobal.Instance().tournamentInfo._tournamentPlayInfo != null && 
					   recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_APPLY_AI && 
					   0 <= GameGlobal.Instance().tournamentInfo._tournamentPlayInfo.tindex)
						return false;
					
					if(GameGlobal.Instance()._leagueTournamentInfo != null && 
							   GameGlobal.Instance()._leagueTournamentInfo.info != null && 
							   GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo != null && 
					   recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_APPLY_AI && 
					   0 <= GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.tindex)
						return false;
	
					if (recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_INGAME_PAUSE		// 인게임에서 일시정지
						|| recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_INGAME_RESTART	// 인게임에서 철회
						|| recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_APPLY_AI		// 매치메이킹 종료(AI진행), 팝업생략
						|| recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_LEAVE_USER 	// 상대방 퇴장
						|| recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_CANCEL_WAIT	// 대기 철회, 팝업생략
						|| recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_CANCEL_GUESR_INVITE		// 게스트초대 철회
						|| recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_GUEST_START 	// 게스트초대 후 완료
						|| recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_GUEST_INVITE	// 경기장잔류 중 게스트초대 완료
						|| recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_NEXT_START	// 방장초대 완료
			){
						// Both branches leave the match room. The listed causes are the accepted
						// ones, and any other cause also logs an error with its enum name.
						GameGlobal.Instance().OutMatchRoom();
					}
					else
					{
						GameGlobal.Instance().OutMatchRoom();
						MLog.LogError("Invalid MatchingNoticeCause: " + (Define.MatchingNoticeCause)recvPacket.cause);
					}
					
					
					// CloseIngameMatchPopup runs for every cause that gets this far. For other
					// causes than GUEST_START, guide state NONE shows a locked OK popup with the
					// cause's text. Guide state SEND_PACKET becomes WAIT_PACKET, requests the
					// channel stats and leaves the match. Any other guide state shows nothing.
					if (recvPacket.cause == (byte)Define.MatchingNoticeCause.CAUSE_GUEST_START)
					{
						CloseIngameMatchPopup();
					}
					else
					{
						CloseIngameMatchPopup();
						if(GameGlobal.Instance()._BegginerMatchGuideState == GameGlobal.BEGGINER_MATCH_GUIDE_STATE.NONE)
						{
							PopupManager.ShowPopupEx(new PopupInfo{ popupType = PopupManager.POPUPTYPE.OK, isLock = true, message = StringManager.Instance().NetworkExceptionString(((Define.MatchingNoticeCause)recvPacket.cause).ToString()),
								okAction = () =>
								{
								}});
						}
						else if(GameGlobal.Instance()._BegginerMatchGuideState == GameGlobal.BEGGINER_MATCH_GUIDE_STATE.SEND_PACKET)
						{
							GameGlobal.Instance()._BegginerMatchGuideState = GameGlobal.BEGGINER_MATCH_GUIDE_STATE.WAIT_PACKET;
							Send_CG_MATCH_CHANNEL_STATS();
							Send_CG_LEAVE_MATCH();
						}
					}
					
					break;;
				}

				case Packet_GC.PACKET_GC.GC_SUGGEST_GUEST:	
				{
					P_GC_SUGGEST_GUEST recvPacket = Decoding<P_GC_SUGGEST_GUEST>(ref decodingMessage, packet);
					
					// The invited slot and the host's room coordinates are stored before the popup
					// decision, so joinRoomInfo is replaced even when no popup opens.
					GameGlobal.Instance().myRoomIndex = recvPacket.slot;
					
					GameGlobal.Instance().joinRoomInfo = new JOIN_ROOM
					{
						hostId = recvPacket.hostID,
						pt = recvPacket.pt,
						hostServerId = recvPacket.hostServerID,
						mapId = recvPacket.mapID
					};
					
					// The invite popup opens only when no guest invite, guest invite ticket or
					// match popup is up. It is shown from the callback after the host's community
					// info loads, so it can appear after this case has returned.
					if(PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.GUEST_INVITE) == null &&
					   PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.GUEST_INVITE_TICKET) == null &&
					   PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMON_MATCH) == null)
					{
						util.LoadCommunityUserInfo(recvPacket.hostID, () =>
						{
							ShowGuestInvitePopup(recvPacket);
						});
					}
					
					break;;
				}

				case Packet_GC.PACKET_GC.GC_FRIENDS_INFO:	
				{	
					GodLib.MLog.Log("GC_FRIENDS_INFO");
					// Each array index is a room slot. UserAccountSetting runs for every slot,
					// including empty ones with a seq of 0 or less. Positive seqs count as
					// players, and each one that is not the owner gets a Send_CG_USER_INFO. For
					// friends {owner, 0, 55, 0} the count is 2 and only 55 is requested.
					P_GC_FRIENDS_INFO recvPacket = Decoding<P_GC_FRIENDS_INFO>(ref decodingMessage, packet);
					int playerCount = 0;
					for(int i = 0; i < recvPacket.friends.Length; i++)
					{
						long addUserSeq = recvPacket.friends[i];
						GodLib.MLog.Log(String.Format("GC_FRIENDS_INFO:Slot:{0}, Seq:{1}", i, addUserSeq));
						GameGlobal.Instance().UserAccountSetting(i, addUserSeq);
						if(addUserSeq > 0){
							
							if( addUserSeq != GameGlobal.Instance().OwnerInfo.accountSeq )
							{
								Instance().Send_CG_USER_INFO( addUserSeq ); //참가자 정보 요청
							}
							playerCount++;
						}
					}
					// The room's user count is replaced by the count of occupied slots in this
					// packet.
					GameGlobal.Instance().RoomInfo.nowUserCount = playerCount;
					break;;
					
				}
				
				case Packet_GC.PACKET_GC.GC_AUTO_MATCH:
				{
					// Auto match, game start and story mode start are delegated with
					// decodingMessage by ref. Their decoded messages are forwarded after the
					// switch like any other.
					ReciveAutoMatchPacket(packetType, packet, ref decodingMessage);
					break;;
				}
				
				case Packet_GC.PACKET_GC.GC_GAME_START:
				{
					ReciveGameStartPacket(packetType, packet, ref decodingMessage);
					break;;
				}
				
				case Packet_GC.PACKET_GC.GC_STORYMODE_GAME_START:
				{
					ReciveStoryModeGameStartPacket(packetType, packet, ref decodingMessage);
					break;;
				}
				
				case Packet_GC.PACKET_GC.GC_WAIT_MATCH_TIME:	
				{
					P_GC_WAIT_MATCH_TIME recvPacket = Decoding<P_GC_WAIT_MATCH_TIME>(ref decodingMessage, packet);
					
					// The waiting time reaches the match popup only while it is open; otherwise
					// the value is dropped.
					var matchPopup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMON_MATCH) as POPUP_common_match_popup;
					if(matchPopup != null)
					{
						matchPopup.SetWaitMatchTime(recvPacket.waitMatchTiemSec);
					}
					break;;
					
				}
				
				case Packet_GC.PACKET_GC.GC_UPDATE_MERCENARY_USER_INFO:	
				{
					P_GC_UPDATE_MERCENARY_USER_INFO recvPacket = Decoding<P_GC_UPDATE_MERCENARY_USER_INFO>(ref decodingMessage, packet);

					// The old state is read before the assignments below, and a change from
					// MER_HIRED to MER_NONE raises _isShowDismissMercenary. Checking after the
					// assignment would always see the new state.
					if( GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED && recvPacket.userMecenaryInfo.state == (int)Define.MERCENARY_STATE.MER_NONE )
					{
						GameGlobal.Instance()._isShowDismissMercenary = true;
					}
					
					GameGlobal.Instance().OwnerInfo = recvPacket.userInfo;
					GameGlobal.Instance().MercenaryInfo = recvPacket.userMecenaryInfo;
					
					// MercenaryInfo.existenceOfReward 에 보상 존재 여부 플래그 추가 
					if(GameGlobal.Instance().MercenaryInfo.existenceOfReward)
					{
						GuildManager.instance.SendPacketSendMercenaryReward((isSuccess,result)=>{
							
						}, GameGlobal.Instance().OwnerInfo.accountSeq, true);
					}
					
					break;;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_JOY_SHIELD:	
				{
					P_GC_USE_JOY_SHIELD recvPacket = Decoding<P_GC_USE_JOY_SHIELD>(ref decodingMessage, packet);
					
					// The local UTC time of use is saved as a string in PlayerPrefs. Charges and
					// wallet are applied next, and the server time is requested; its reply
					// refreshes ResetTime_Gift and ResetTime_JoyShield.
					PlayerPrefs.SetString(PlayerPrefsKey.JOY_SHIELD_USE_TIME, TimeManager.GetCurrntUTCTime().ToString());
					
					ReceiveUserChargeInfo(recvPacket.chargeInfo);
					ReceiveWallet(recvPacket.walletInfo);
					
					Send_CG_SERVER_TIME();
					break;;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_JOY_RECOVERY:	
				{
					P_GC_USE_JOY_RECOVERY recvPacket = Decoding<P_GC_USE_JOY_RECOVERY>(ref decodingMessage, packet);
					
					// Same sequence as the joy shield case, saved under the recovery key.
					PlayerPrefs.SetString(PlayerPrefsKey.JOY_RECOVERY_USE_TIME, TimeManager.GetCurrntUTCTime().ToString());
					
					ReceiveUserChargeInfo(recvPacket.chargeInfo);
					ReceiveWallet(recvPacket.walletInfo);
					
					Send_CG_SERVER_TIME();
					break;;
				}
				
				case Packet_GC.PACKET_GC.GC_UPDATE_WALLET_INFO:	
				{
					P_GC_UPDATE_WALLET_INFO recvPacket = Decoding<P_GC_UPDATE_WALLET_INFO>(ref decodingMessage, packet);
				
					ReceiveWallet(recvPacket.walletInfo);
					
					// _beginnerReward is replaced together with the wallet from the same packet.
					GameGlobal.Instance()._beginnerReward = recvPacket.beginner;
					break;;
				}
				
				case Packet_GC.PACKET_GC.GC_UPDATE_INSTANCE_ITEM:	
				{
					P_GC_UPDATE_INSTANCE_ITEM recvPacket = Decoding<P_GC_UPDATE_INSTANCE_ITEM>(ref decodingMessage, packet);

					// Entries with a seq of 0 or less are treated as empty and skipped. The same
					// filter recurs in most item and mail loops below.
					for(int i = 0; i < recvPacket.otherItemInfo.Length; ++i)
					{
						if(recvPacket.otherItemInfo[i].seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.otherItemInfo[i]);
					}
					break;;
				}
				
				case Packet_GC.PACKET_GC.GC_UPDATE_OTHER_ITEM:
				{
					P_GC_UPDATE_OTHER_ITEM recvPacket = Decoding<P_GC_UPDATE_OTHER_ITEM>(ref decodingMessage, packet);

					// A single item is added or updated only when its seq is positive.
					if(recvPacket.otherItemInfo.seq > 0)
					{
						GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.otherItemInfo);
					}
					
					break;;
				}

				case Packet_GC.PACKET_GC.GC_USE_DAILY_REWARD:
				{
					P_GC_USE_DAILY_REWARD recvPacket = Decoding<P_GC_USE_DAILY_REWARD>(ref decodingMessage, packet);

					// The daily reward changes both the charge counters and the privilege data.
					ReceiveUserChargeInfo(recvPacket.chargeInfo);
					ReceivePrivileage(recvPacket.privilegeInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_APP_REVIEW:
				{
					P_GC_USE_APP_REVIEW recvPacket = Decoding<P_GC_USE_APP_REVIEW>(ref decodingMessage, packet);
				
					// Privileges are refreshed and the mail list is requested again.
					ReceivePrivileage(recvPacket.privilegeInfo);
					
					Send_CG_USER_MAIL_LIST ();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_ADVERTISING:	
				{
					P_GC_USE_ADVERTISING recvPacket = Decoding<P_GC_USE_ADVERTISING>(ref decodingMessage, packet);
					
					// The advertising info is replaced for every advertising type. The switch then
					// applies the per-type reward, and a type not listed adds nothing else.
					GameGlobal.Instance().userAdvertisingInfo = recvPacket.userAdvertisingInfo;
					
					switch((ADVERTISING_TYPE)recvPacket.advertisingType)
					{
						case ADVERTISING_TYPE.ADVERTISING_TYPE_SKILLCARD:
						{
							// Item rewards are added only when their seq is positive; an empty
							// reward breaks out of the inner switch only.
							if(recvPacket.userItemInfo_skill.seq <= 0)
								break;
							GameGlobal.Instance().Inventory.AddSkillCard( recvPacket.userItemInfo_skill);
							break;
						}
						
						case ADVERTISING_TYPE.ADVERTISING_TYPE_CHARACTER:
						{
							if(recvPacket.userItemInfo_character.seq <= 0)
								break;
							// The new character is added with true, and both title refreshes run
							// after it so titles reflect the new character.
							GameGlobal.Instance().Inventory.AddCharacter( recvPacket.userItemInfo_character, true);
							GameGlobal.Instance().Inventory.RefreshNewCharacterTitle();
							GameGlobal.Instance().Inventory.RefreshCharacterTitle();
							break;
						}
						
						case ADVERTISING_TYPE.ADVERTISING_TYPE_GOODS:
						{
							if(recvPacket.userItemInfo_goods.seq <= 0)
								break;
							GameGlobal.Instance().Inventory.AddOrUpdateGoods(recvPacket.userItemInfo_goods , true, 0);
							break;
						}
						
						case ADVERTISING_TYPE.ADVERTISING_TYPE_DAILY:
						{
							// The daily and in-app ad types show the same toast and request the
							// mail list again.
							PopupManager.ShowToast(StringManager.Instance().GetString("Advertising_FreeDaily_Toast"), POPUP_common_popup_resize_toast.TYPE.COMMON);
							Send_CG_USER_MAIL_LIST ();
							break;
						}
						
						case ADVERTISING_TYPE.ADVERTISING_TYPE_IAP_AD:
						{
							PopupManager.ShowToast(StringManager.Instance().GetString("Advertising_FreeDaily_Toast"), POPUP_common_popup_resize_toast.TYPE.COMMON);
							Send_CG_USER_MAIL_LIST ();
							break;
						}
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_MAIL_LIST:	
				{
					P_GC_USER_MAIL_LIST recvPacket = Decoding<P_GC_USER_MAIL_LIST>(ref decodingMessage, packet);
					// The mailbox is filled page by page. Each reply's mails are added, and while
					// the inventory holds fewer than maxCount another page is requested; once it
					// reaches maxCount an open mailbox popup is refreshed. With maxCount 45 and 20
					// mails held, another request goes out.
					GameGlobal.Instance().Inventory.mailMaxCount = recvPacket.maxCount;

					recvPacket.mailList.Each(mailInfo => GameGlobal.Instance().Inventory.AddMail(mailInfo));

					if(GameGlobal.Instance().Inventory.GetMailCount() < recvPacket.maxCount)
					{
						Send_CG_USER_MAIL_LIST ();
					}
					else
					{
						//Refresh로 변경
						POPUP_common_popup_mailbox popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
						if (popup != null) {
							popup.Refresh_MailBox();
						}
					}
					
					break;
				}
		
				case Packet_GC.PACKET_GC.GC_RECEIVE_MAIL_CHARACTER:	
				{
					// Characters received from mail are added with true, one by one, skipping
					// empty entries.
					P_GC_RECEIVE_MAIL_CHARACTER recvPacket = Decoding<P_GC_RECEIVE_MAIL_CHARACTER>(ref decodingMessage, packet);
					
					for(int i = 0; i < recvPacket.userItemInfo.Length; i++)
					{
						if(recvPacket.userItemInfo[i].seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddCharacter(recvPacket.userItemInfo[i], true);
						
						// For each new character, the skill for its ID and grade is looked up.
						// When the character can use a skill and no hidden card with that skillID
						// is held, an unlock is requested; GC_UNLOCK_CHARACTER_HIDDEN_CARD adds
						// the card when it arrives.
						var hasSkill = DataManager.instance.GetCharacterSkillInfo(recvPacket.userItemInfo[i].iteminfo_char_ID, recvPacket.userItemInfo[i].grade);
						if(Character.CanUseSkill(recvPacket.userItemInfo[i].iteminfo_char_ID, recvPacket.userItemInfo[i].grade) && GameGlobal.Instance().Inventory._hiddenCardList.Find( a => a.hiddenCardID == hasSkill.skillID) == null)
						{
							Send_CG_UNLOCK_CHARACTER_HIDDEN_CARD(recvPacket.userItemInfo[i].seq, hasSkill.skillID);
						}
					}
					
					// Titles are refreshed once after all characters are in, then the mail receipt
					// is finished through ReceiveMail.
					GameGlobal.Instance().Inventory.RefreshNewCharacterTitle();
					GameGlobal.Instance().Inventory.RefreshCharacterTitle();
					
					ReceiveMail();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_RECEIVE_MAIL_SKILLCARD:	
				{
					P_GC_RECEIVE_MAIL_SKILLCARD recvPacket = Decoding<P_GC_RECEIVE_MAIL_SKILLCARD>(ref decodingMessage, packet);
					
					for(int i = 0; i < recvPacket.userItemInfo.Length; i++)
					{
						if(recvPacket.userItemInfo[i].seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddSkillCard(recvPacket.userItemInfo[i]);
					}
					
					ReceiveMail();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_RECEIVE_MAIL_RANDOMBOX:	
				{
					P_GC_RECEIVE_MAIL_RANDOMBOX recvPacket = Decoding<P_GC_RECEIVE_MAIL_RANDOMBOX>(ref decodingMessage, packet);
					// A ShallowCopy of the mail is taken before DelMail removes it, so the popup
					// is given the mail as it was before removal.
					USER_MAIL_INFO orgMail = GameGlobal.Instance().Inventory.GetMail(recvPacket.mailSeq).ShallowCopy();
				
					GameGlobal.Instance().Inventory.DelMail(recvPacket.mailSeq);
					
					POPUP_common_popup_mailbox popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
					// Without an open mailbox popup the case returns false after the mail is
					// already deleted locally. ReceiveMail and the forwarding after the switch are
					// then skipped.
					if (popup == null) {
						MLog.LogError("popupRoot == null");
						return false;
					}
					popup.OnMailItemRandomBoxReceive(recvPacket, orgMail);
					
					ReceiveMail();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_RECEIVE_MAIL_SELECTBOX:	
				{
					P_GC_RECEIVE_MAIL_SELECTBOX recvPacket = Decoding<P_GC_RECEIVE_MAIL_SELECTBOX>(ref decodingMessage, packet);
					// Same order as the random box: copy the mail, delete it, require the popup,
					// then pass both to the popup.
					USER_MAIL_INFO orgMail = GameGlobal.Instance().Inventory.GetMail(recvPacket.mailSeq).ShallowCopy();;
					
					GameGlobal.Instance().Inventory.DelMail(recvPacket.mailSeq);
					
					POPUP_common_popup_mailbox popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
					if (popup == null) {
						MLog.LogError("popupRoot == null");
						return false;
					}
					popup.OnMailItemSelectionBoxReceive(recvPacket, orgMail);
					ReceiveMail();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_RECEIVE_MAIL_GOODS:	
				{
					// Goods from mail are added with true and 0 for each entry in the array.
					P_GC_RECEIVE_MAIL_GOODS recvPacket = Decoding<P_GC_RECEIVE_MAIL_GOODS>(ref decodingMessage, packet);
					
					for(int i = 0; i < recvPacket.userItemInfo.Length; i++)
					{
						GameGlobal.Instance().Inventory.AddOrUpdateGoods(recvPacket.userItemInfo[i] , true, 0);
					}
					
					ReceiveMail();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_ITEM_CHARACTER_LIST:	
				{
					// A step of the post-login inventory chain. charMaxCount records the server's
					// total, and characters are added with false, whereas purchases and mail pass
					// true.
					P_GC_USER_ITEM_CHARACTER_LIST recvPacket = Decoding<P_GC_USER_ITEM_CHARACTER_LIST>(ref decodingMessage, packet);

					MLog.Log("receive Item Character List");
					Inventory inven = GameGlobal.Instance().Inventory;
					inven.charMaxCount = recvPacket.maxCount;
					for(int i = 0; i < recvPacket.itemlList.Length; ++i)
					{
						if(recvPacket.itemlList[i].seq <= 0)
							continue;

						inven.AddCharacter(recvPacket.itemlList[i], false);
					}
				
					// While a promotion character purchase is in progress, neither the next page
					// nor the hidden card list is requested, so the chain stops here. Otherwise
					// paging continues until _characterList.Count reaches maxCount: with 30 of 75
					// held another page is asked for, and at 75 titles are refreshed and hidden
					// cards requested.
					if(!GameGlobal.Instance().Inventory._IsPromotionCharacterBuyState)
					{
						if(inven._characterList.Count < recvPacket.maxCount)
						{
							Send_CG_USER_ITEM_CHARACTER_LIST();
						}
						else
						{
							GameGlobal.Instance().Inventory.RefreshCharacterTitle();
							Send_CG_USER_ITEM_HIDDEN_CARD_LIST();
						}
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_ITEM_HIDDEN_CARD_LIST:
				{
					// Paged like the character list by comparing _hiddenCardList.Count with
					// maxCount. Once complete, the chain moves on to titles.
					P_GC_USER_ITEM_HIDDEN_CARD_LIST recvPacket = Decoding<P_GC_USER_ITEM_HIDDEN_CARD_LIST>(ref decodingMessage, packet);
					Inventory inven = GameGlobal.Instance().Inventory;
					
					recvPacket.itemlList.Each(itemInfo => inven.AddHiddenCard(itemInfo));
					
					if(inven._hiddenCardList.Count < recvPacket.maxCount)
						Send_CG_USER_ITEM_HIDDEN_CARD_LIST();
					else
						Send_CG_USER_TITLE_LIST();
								
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_TITLE_LIST:
				{
					// Titles are paged the same way. At the end, if no titles are on record but
					// _hsCharacterTitle has entries, those are reported to the server with their
					// count. The dice list is requested next either way.
					P_GC_USER_TITLE_LIST recvPacket = Decoding<P_GC_USER_TITLE_LIST>(ref decodingMessage, packet);
					Inventory inven = GameGlobal.Instance().Inventory;
					
					recvPacket.itemList.Each(itemInfo => inven.AddTitle(itemInfo));
					
					if(inven._titleList.Count < recvPacket.maxCount)
						Send_CG_USER_TITLE_LIST();
					else
					{
						if(inven._titleList.Count == 0 && inven._hsCharacterTitle.Count > 0)
						{
							int[] arr = new int[inven._hsCharacterTitle.Count];
							arr = inven._hsCharacterTitle.ToArray();
							Send_CG_UPDATE_TITLE_INFO(inven._hsCharacterTitle.Count, arr);
						}
						Send_CG_USER_ITEM_DICE_LIST();
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_ITEM_DICE_LIST:	
				{
					// Dice pages continue until _diceList holds maxCount entries, then goods are
					// requested.
					P_GC_USER_ITEM_DICE_LIST recvPacket = Decoding<P_GC_USER_ITEM_DICE_LIST>(ref decodingMessage, packet);
					Inventory inven = GameGlobal.Instance().Inventory;

					recvPacket.itemlList.Each(itemInfo => inven.AddDice(itemInfo));
					
					if(inven._diceList.Count < recvPacket.maxCount)
						Send_CG_USER_ITEM_DICE_LIST();
					else
						Send_CG_USER_ITEM_GOODS_LIST();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_ITEM_GOODS_LIST:	
				{
					// Goods with a seq of 0 or less are skipped, and paging compares
					// _lstGoods.Count with maxCount before moving on to other items.
					P_GC_USER_ITEM_GOODS_LIST recvPacket = Decoding<P_GC_USER_ITEM_GOODS_LIST>(ref decodingMessage, packet);
					
					for(int i = 0; i < recvPacket.itemlList.Length; ++i)
					{
						if(recvPacket.itemlList[i].seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddOrUpdateGoods(recvPacket.itemlList[i] , false, 0);
					}
					
					if(GameGlobal.Instance().Inventory._lstGoods.Count < recvPacket.maxCount)
						Send_CG_USER_ITEM_GOODS_LIST();
					else
						Send_CG_USER_ITEM_OTHER_LIST();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_ITEM_OTHER_LIST:	
				{
					// otherItemMaxCount keeps the server's total. Once _otherItemList holds that
					// many entries, skill cards are requested.
					P_GC_USER_ITEM_OTHER_LIST recvPacket = Decoding<P_GC_USER_ITEM_OTHER_LIST>(ref decodingMessage, packet);
					
					Inventory inven = GameGlobal.Instance().Inventory;
					inven.otherItemMaxCount = recvPacket.maxCount;
					recvPacket.itemlList.Each(itemInfo => inven.AddOrUpdateOtherItem(itemInfo));
					MLog.Log("Receive otherItems");
					
					if(inven._otherItemList.Count < recvPacket.maxCount)
						Send_CG_USER_ITEM_OTHER_LIST();
					else
						Send_CG_USER_ITEM_SKILLCARD_LIST();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_ITEM_SKILLCARD_LIST:	
				{
					// skillCardMaxCount keeps the total, and cards with a positive seq are added.
					// Once _skillCardList reaches it, the story mode list is requested.
					P_GC_USER_ITEM_SKILLCARD_LIST recvPacket = Decoding<P_GC_USER_ITEM_SKILLCARD_LIST>(ref decodingMessage, packet);
					Inventory inven = GameGlobal.Instance().Inventory;
					inven.skillCardMaxCount = recvPacket.maxCount;
					
					for(int i = 0; i < recvPacket.itemlList.Length; ++i)
					{
						if(recvPacket.itemlList[i].seq <= 0)
							continue;
						
						inven.AddSkillCard(recvPacket.itemlList[i]);
					}
					MLog.Log("Receive SkillCard");
					if(inven._skillCardList.Count < recvPacket.maxCount)
						Send_CG_USER_ITEM_SKILLCARD_LIST();
					else
						Send_CG_STORYMODE_LIST();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_STORYMODE_LIST:	
				{
					// Story entries with a positive seq are appended to _lstUserStoryMode. When it
					// holds maxCount entries, the story phase is marked complete and the skill mix
					// fever info, the last link of the chain, is requested.
					P_GC_STORYMODE_LIST recvPacket = Decoding<P_GC_STORYMODE_LIST>(ref decodingMessage, packet);
					GameGlobal.GG_STORYMODE_INFO info = GameGlobal.Instance()._storymodeInfo;
					info._maxStoryCount = recvPacket.maxCount;
					
					for(int i = 0; i < recvPacket.substoryList.Length; ++i)
					{
						if(recvPacket.substoryList[i].seq <= 0)
							continue;
						
						info._lstUserStoryMode.Add(recvPacket.substoryList[i]);
					}

					MLog.Log("Receive StoryModeList");
					if(info._lstUserStoryMode.Count < recvPacket.maxCount)
						Send_CG_STORYMODE_LIST();
					else
					{
						info.SetCompleteStoryModePhase();
						Send_CG_SKILLMIX_FEVER_INFO();
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_TIMEBOX_INFO:	
				{
					P_GC_USER_TIMEBOX_INFO recvPacket = Decoding<P_GC_USER_TIMEBOX_INFO>(ref decodingMessage, packet);

					GameGlobal.Instance().Inventory._userEquipTimeBox = recvPacket.userEquipTimeBox;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_SKILLMIX_FEVER_INFO:	
				{
					// Last step of the post-login chain. _lobbyPacketReceiveFinished turns true
					// and the fever data is stored before any branch below returns.
					P_GC_SKILLMIX_FEVER_INFO recvPacket = Decoding<P_GC_SKILLMIX_FEVER_INFO>(ref decodingMessage, packet);
					
					GameGlobal.Instance()._lobbyPacketReceiveFinished = true;
					GameGlobal.Instance()._skillMixFeverData.SetDictionaryData(recvPacket.dicFeverData);

					// In the game scene this returns false right after storing the data, so no
					// scene change happens and the packet is not forwarded.
					if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
					{
						return false;
					}
					
					// _DirectPractice sends a single match of type PLAY_TYPE_AI_2 instead of
					// changing scenes, and is cleared so it happens once. The arguments 1, -1, 1
					// are passed as they stand.
					if(GameGlobal.Instance()._DirectPractice)
					{
						GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_AI_2);
						Send_CG_SINGLE_MATCH(Define.PLAY_TYPE.PLAY_TYPE_AI_2,1,-1,1);
						GameGlobal.Instance()._DirectPractice = false;
						break;
					}
					
					// When the current root is not the character creation GUI, the client moves to
					// ReconnectScene, or to the lobby when ReconnectScene is NONE, ROOM, LOGIN,
					// COMPLETE or COLLECT. ReconnectScene is then reset to NONE and the case
					// returns false without forwarding. On the character creation screen it breaks
					// and the packet is forwarded.
					GUIcharcreate charCreateGUI = GameGlobal.Instance().currentSceneMsg._CurrentRoot as GUIcharcreate;
					if(charCreateGUI == null)
					{
						if(GameGlobal.Instance().ReconnectScene != GameGlobal.SCENE.SCENE_NONE && GameGlobal.Instance().ReconnectScene != GameGlobal.SCENE.SCENE_ROOM
						   && GameGlobal.Instance().ReconnectScene != GameGlobal.SCENE.SCENE_LOGIN && GameGlobal.Instance().ReconnectScene != GameGlobal.SCENE.SCENE_COMPLETE
						   && GameGlobal.Instance().ReconnectScene != GameGlobal.SCENE.SCENE_COLLECT)
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.Instance().ReconnectScene, false, false, false);
						}
						else
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
						}
						GameGlobal.Instance().ReconnectScene = GameGlobal.SCENE.SCENE_NONE;
						return false;
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_MALL_INFO_LIST:	
				{
					P_GC_USER_MALL_INFO_LIST recvPacket = Decoding<P_GC_USER_MALL_INFO_LIST>(ref decodingMessage, packet);
					
					// Mall entries go through UpdateUserMallInfo. Paging stops when
					// _lstUserMallInfo reaches maxCount, which is why GC_LOGIN_USER_INFO clears it
					// first.
					recvPacket.mallInfoList.Each(itemInfo => GameGlobal.Instance().AllMall.UpdateUserMallInfo(itemInfo));
					
					if(GameGlobal.Instance().AllMall._lstUserMallInfo.Count < recvPacket.maxCount)
					{
						Send_CG_USER_MALL_INFO_LIST ();
					}
					else
					{
						// Once all user mall info is in, the mall list, product bonus data and
						// user product bonuses are requested from the web.
						GameGlobal.Instance().AllMall.SendGetAllMallList();
						GameGlobal.Instance().AllMall.SendGetWebDataProductBonus();
						GameGlobal.Instance().AllMall.SendGetUserProductBonusList();
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_INIT_START_PACKAGE_POPUP:	
				{
					P_GC_INIT_START_PACKAGE_POPUP recvPacket = Decoding<P_GC_INIT_START_PACKAGE_POPUP>(ref decodingMessage, packet);
					// Only the privilege data is taken from this packet.
					ReceivePrivileage(recvPacket.privilegeInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_INSERT_USER_MISSION:
				{
					// Missions with a mission_seq of 0 or less are ignored. The entry is stored
					// with the packet's separate optionValue.
					P_GC_INSERT_USER_MISSION recvPacket = Decoding<P_GC_INSERT_USER_MISSION>(ref decodingMessage, packet);
					var arg = recvPacket.userMissionInfo;
					
					if(arg.mission_seq > 0)
					{
						GameGlobal.Instance()._missionManager.AddOrUpdateUserMissionInfo(arg, recvPacket.optionValue);
						
						// If no mission definitions are loaded yet (DicAllMissionInfo is empty),
						// they are fetched from the web instead of refreshing and sending the
						// megaphone. Guide completion is processed in both cases.
						if(GameGlobal.Instance()._missionManager.DicAllMissionInfo.Count == 0)
						{
							GameGlobal.Instance()._missionManager.WebGetMissionDatas();
						}
						else
						{
							GameGlobal.Instance()._missionManager.RefreshUserMission();
							GameGlobal.Instance()._missionManager.SendReward_MC_MEGAPHONE(arg);
						}
						GameGlobal.Instance()._missionManager.ProcessGuideMissionComplete(arg);
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_UPDATE_USER_MISSION:
				{
					// Same flow as an inserted mission, except that the option value comes from
					// the mission info itself. The refresh and megaphone also run without checking
					// whether definitions are loaded.
					P_GC_UPDATE_USER_MISSION recvPacket = Decoding<P_GC_UPDATE_USER_MISSION>(ref decodingMessage, packet);
					var arg = recvPacket.userMissionInfo;
					
					if(arg.mission_seq > 0)
					{
						GameGlobal.Instance()._missionManager.AddOrUpdateUserMissionInfo(arg, arg.option_value);
						
						// "배틀로얄" 추가 수정
						GameGlobal.Instance()._missionManager.RefreshUserMission();
						GameGlobal.Instance()._missionManager.SendReward_MC_MEGAPHONE(arg);
						
						GameGlobal.Instance()._missionManager.ProcessGuideMissionComplete(arg);
						
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_REWARD_USER_MISSION:
				{
					// The reward stays with the mission until claimed through a popup. The entry
					// is stored without an option value, and both megaphone paths run before the
					// mission list refresh.
					P_GC_REWARD_USER_MISSION recvPacket = Decoding<P_GC_REWARD_USER_MISSION>(ref decodingMessage, packet);
					var arg = recvPacket.userMissionInfo;
					
					if(arg.mission_seq > 0)
					{
						//업적 달성 시 보상 가지고 있도록 변경, 팝업을 열면서 보상처리
						GameGlobal.Instance()._missionManager.AddOrUpdateUserMissionInfo(arg);
						GameGlobal.Instance()._missionManager.CheckMegaphone(arg);
						
						GameGlobal.Instance()._missionManager.SendMissionMegaphone_MC_SPECIAL_MEGAPHONE(arg);
						
						// "배틀로얄" 추가 수정
						GameGlobal.Instance()._missionManager.RefreshUserMission();
						
						// The key built from type and seq finds the mission definition, and the
						// mail list is requested before that lookup. Achievement missions get the
						// reward confirm popup, other types a reward toast, and a mission with no
						// definition gets neither.
						var pk = new MissionPrimaryKey((Define.USER_MISSION_TYPE)arg.mission_type, arg.mission_seq);
						//기간제아님
						Instance().Send_CG_USER_MAIL_LIST ();
						var missionInfo = GameGlobal.Instance()._missionManager.GetMission(pk);
						if (missionInfo != null) {
							//업적도전과제 획득 팝업
							if (arg.mission_type == (int)Define.USER_MISSION_TYPE.MT_ACHIEVE) {
								GameGlobal.Instance()._missionManager.ShowRewardConfirmPopup (missionInfo.reward);
							}
							else
							{
								util.ShowMissionRewardToast(missionInfo.reward);
							}
						}
					}
					break;
				}
				
				// 업적 리워드
				case Packet_GC.PACKET_GC.GC_REWARD_USER_MISSION_ACHIEVE:
				{
					P_GC_REWARD_USER_MISSION_ACHIEVE recvPacket = Decoding<P_GC_REWARD_USER_MISSION_ACHIEVE>(ref decodingMessage, packet);
					
					util.Unused(recvPacket);
					
					// The byte field is read as a string. An empty result unlocks nothing;
					// anything else goes to Achievement_Unlock.
					var google = Utility.ByteToString(recvPacket.google, -1);
					if(!string.IsNullOrEmpty(google))
					{
						GPGSController.instance.Achievement_Unlock(google);
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_LOCALLOGIN:	
				{
					// Nothing is decoded, so decodingMessage stays null and the forwarding after
					// the switch is skipped.
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_MISSION_LIST:
				{
					// Missions arrive in pages addressed by a (type, seq) cursor, and each reply
					// names the next cursor. A nextMissionType of -1 marks the end, when
					// HasAllUserMissionList is set. GC_LOGIN_USER_INFO sends the first request
					// with (-1, -1).
					P_GC_USER_MISSION_LIST recvPacket = Decoding<P_GC_USER_MISSION_LIST>(ref decodingMessage, packet);
					
					ReceiveUserMissionInfo(recvPacket.missionInfo);
					
					if (recvPacket.nextMissionType != -1) {
						//미션 정보 얻어오기
						Send_CG_USER_MISSION_LIST (recvPacket.nextMissionType, recvPacket.nextMissionSeq);
					}
					else
					{
						GameGlobal.Instance()._missionManager.HasAllUserMissionList = true;
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_MISSION_GUIDE_EXTRA_REWARD:
				{
					P_GC_USER_MISSION_GUIDE_EXTRA_REWARD recvPacket = Decoding<P_GC_USER_MISSION_GUIDE_EXTRA_REWARD>(ref decodingMessage, packet);
					
					// A null reward array is treated as empty and adds nothing.
					if(recvPacket.rewardInfo != null)
					{
						foreach (var info in recvPacket.rewardInfo) 
						{
							GameGlobal.Instance()._missionManager.AddOrUpdateUserMissionGuideExtraReward(info);
						}
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_GUILD_MISSION_LIST:
				{
					// Guild missions are stored the same way but paged by nextMissionSeq alone. At
					// -1 requests stop, and unlike the user mission list no completion flag is
					// set.
					P_GC_USER_GUILD_MISSION_LIST recvPacket = Decoding<P_GC_USER_GUILD_MISSION_LIST>(ref decodingMessage, packet);
					
					ReceiveUserMissionInfo(recvPacket.missionInfo);
					
					if (recvPacket.nextMissionSeq != -1) {
						//미션 정보 얻어오기
						Send_CG_USER_GUILD_MISSION_LIST (recvPacket.nextMissionSeq);
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_POPUPSTORE:	
				{
					P_GC_USER_POPUPSTORE recvPacket = Decoding<P_GC_USER_POPUPSTORE>(ref decodingMessage, packet);
					
					//Shows popupStore only in lobby.
					var isShowInLobby =  IapPopupStoreHelper.IsClientId(recvPacket.popupstoreID);
					
					// The popup store is shown at once only when IsClientId accepts the ID and the
					// player is not in the game scene; its index is then saved as shown. Otherwise
					// the ID is kept in _popupStoreID.
					if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
						isShowInLobby = false;
					
					if(isShowInLobby)
					{
						IapPopupStoreHelper.ShowPopupStoreGuide(recvPacket.popupstoreID);		
						IapPopupStoreHelper.SavePopupstoreShownIndex(recvPacket.popupstoreID);
					}
					else
					{
						GameGlobal.Instance()._popupStoreID = recvPacket.popupstoreID;
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_POPUPSTORE_LIST:
				{
					P_GC_USER_POPUPSTORE_LIST recvPacket = Decoding<P_GC_USER_POPUPSTORE_LIST> (ref decodingMessage, packet);
					
					// popupStoreMaxCount keeps the total. Pages are requested until
					// GetPopupStoreCount reaches it, then an open mailbox popup is refreshed.
					GameGlobal.Instance().Inventory.popupStoreMaxCount = recvPacket.count;
					
					recvPacket.popupstoreInfos.Each(popup_store_info 
					                                => GameGlobal.Instance().Inventory.AddPopupStoreInfo(popup_store_info));
					
					if(GameGlobal.Instance().Inventory.GetPopupStoreCount() < recvPacket.count)
					{
						Send_CG_USER_POPUPSTORE_LIST ();
					}
					else
					{
						POPUP_common_popup_mailbox popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
						if (popup != null) {
							popup.Refresh_MailBox();
						}
					}
					
					break;
				}

				case Packet_GC.PACKET_GC.GC_USER_LEVEL_UP:
				{
					P_GC_USER_LEVEL_UP recvPacket = Decoding<P_GC_USER_LEVEL_UP>(ref decodingMessage, packet);
	
					// The new level is stored and reported to the promo update and the level-up
					// event.
					GameGlobal.Instance().levelUp = recvPacket.level;
					GameGlobal.Instance().SendPromoUpdate(1, recvPacket.level);
					GODPluginHelper.SendEvent_LevelUp(recvPacket.level);
					break;;
				}
				
				case Packet_GC.PACKET_GC.GC_MIX_SKILLCARD:	
				{
					P_GC_MIX_SKILLCARD recvPacket = Decoding<P_GC_MIX_SKILLCARD>(ref decodingMessage, packet);

					// Every consumed card seq is removed first. A non-null userItemInfo means the
					// mix produced a card, which is appended straight to _skillCardList through
					// SkillCard.Create.
					for(int i = 0; i < recvPacket.mixUserItemSeq.Length; i++)
					{
						GameGlobal.Instance().Inventory.RemoveSkillCard(recvPacket.mixUserItemSeq[i]);
					}
					
					if(recvPacket.userItemInfo != null)
					{
						GameGlobal.Instance().Inventory._skillCardList.Add(SkillCard.Create(recvPacket.userItemInfo));	//스킬믹스 성공이면 주고, 실패면 안줌.
					}
					
					ReceiveWallet(recvPacket.walletInfo);
					
					break;
				}
					
				case Packet_GC.PACKET_GC.GC_RECEIVE_MAIL_OTHER:	
				{
					P_GC_RECEIVE_MAIL_OTHER recvPacket = Decoding<P_GC_RECEIVE_MAIL_OTHER>(ref decodingMessage, packet);
					
					// A null item returns false before the mail is deleted, so the mail stays in
					// the inventory and nothing is forwarded.
					if(recvPacket.userItemInfo == null) 
					{
						MLog.LogError("recvPacket.userItemInfo == null");
						return false;
					}
					GameGlobal.Instance().Inventory.DelMail(recvPacket.mailSeq);
					
					POPUP_common_popup_mailbox popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
					//모두받기 시 0 (처리완료)
					if (popup == null || popup._allReceiveState == POPUP_common_popup_mailbox.ALL_RECEIVE_STATE.NONE) {
						// The item goes into the inventory only when no mailbox popup is open or
						// its receive-all state is NONE. While a receive-all run is active, the
						// popup is notified but this inventory update is skipped.
						GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.userItemInfo);
					}
					//팝업결과 띄움
					if (popup != null) {
						popup.OnMailItemOtherReceive(recvPacket);
					}

					
					ReceiveMail();
					
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_RECEIVE_MAIL_WALLET:	
				{
					P_GC_RECEIVE_MAIL_WALLET recvPacket = Decoding<P_GC_RECEIVE_MAIL_WALLET>(ref decodingMessage, packet);
					
					// Wallet mail only removes the mail and applies the new balances.
					GameGlobal.Instance().Inventory.DelMail(recvPacket.mailSeq);
					ReceiveWallet(recvPacket.walletInfo);
					
					ReceiveMail();
			
					break;
				}

				case Packet_GC.PACKET_GC.GC_RECEIVE_MAIL_SPOINT:	
				{
					P_GC_RECEIVE_MAIL_SPOINT recvPacket = Decoding<P_GC_RECEIVE_MAIL_SPOINT>(ref decodingMessage, packet);
					
					// The mailbox popup is required; without it the case returns false before
					// touching the mail.
					POPUP_common_popup_mailbox popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
					if (popup == null) {
						MLog.LogError("popupRoot == null");
						return false;
					}
					// The point value is read before DelMailSpoint removes the entry, then passed
					// to the popup before the wallet is applied.
					USER_MAIL_SPOINT_INFO mailSpoint = GameGlobal.Instance().Inventory.GetMailSpoint(recvPacket.mailSeq);
					long spointValue = mailSpoint.pointValue;
					GameGlobal.Instance().Inventory.DelMailSpoint(recvPacket.mailSeq);
					popup.OnMailItemSPointReceive(spointValue);
					ReceiveWallet(recvPacket.walletInfo);
					
					ReceiveMail();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_RECEIVE_MAIL_TIMEBOX:	
				{
					P_GC_RECEIVE_MAIL_TIMEBOX recvPacket = Decoding<P_GC_RECEIVE_MAIL_TIMEBOX>(ref decodingMessage, packet);
					
					// The mail is deleted first. Items go into the inventory under the same
					// receive-all condition as other-item mail, and the popup is told about the
					// result.
					GameGlobal.Instance().Inventory.DelMail(recvPacket.mailSeq);
					
					POPUP_common_popup_mailbox popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
					//모두받기 시 0 (처리완료)
					if (popup == null || popup._allReceiveState == POPUP_common_popup_mailbox.ALL_RECEIVE_STATE.NONE) {
						for(int i = 0; i < recvPacket.userItemInfo.Length; i++)
						{
							if(recvPacket.userItemInfo[i].seq <= 0)
								continue;
							
							GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.userItemInfo[i]);
						}
					}
					
					//팝업결과 띄움
					if (popup != null) {
						popup.OnMailItemTimeBoxReceive(recvPacket);
					}
					
					
					ReceiveMail();
					
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_RECEIVE_MAIL_SKILLENCHANT_MATERIAL:	
				{
					P_GC_RECEIVE_MAIL_SKILLENCHANT_MATERIAL recvPacket = Decoding<P_GC_RECEIVE_MAIL_SKILLENCHANT_MATERIAL>(ref decodingMessage, packet);
					
					// Same pattern as time box mail: delete, add positive items unless a
					// receive-all run is active, then notify the popup.
					GameGlobal.Instance().Inventory.DelMail(recvPacket.mailSeq);
					
					POPUP_common_popup_mailbox popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
					//모두받기 시 0 (처리완료)
					if (popup == null || popup._allReceiveState == POPUP_common_popup_mailbox.ALL_RECEIVE_STATE.NONE) 
					{
						for(int i = 0; i < recvPacket.userItemInfo.Length; i++)
						{
							if(recvPacket.userItemInfo[i].seq <= 0)
								continue;
							
							GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.userItemInfo[i]);
						}
					}
					
					//팝업 결과 띄움
					if (popup != null)
					{
						popup.OnMailItemSkillEnchantMaterial(recvPacket);
					}

					ReceiveMail();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_ITEM_CHARACTER:	
				{
					P_GC_BUY_ITEM_CHARACTER recvPacket = Decoding<P_GC_BUY_ITEM_CHARACTER>(ref decodingMessage, packet);
					
					// Three ticket fields are copied into the existing userBuyTicketInfo rather
					// than replacing it. Purchased characters with a positive seq are then added,
					// and titles are refreshed once after the loop.
					GameGlobal.Instance().userBuyTicketInfo.continueBuyCharCount = recvPacket.ticketInfo.continueBuyCharCount;
					GameGlobal.Instance().userBuyTicketInfo.buylimittime_char = recvPacket.ticketInfo.buylimittime_char;
					GameGlobal.Instance().userBuyTicketInfo.buyfirstTicket_char = recvPacket.ticketInfo.buyfirstTicket_char;
					
					for(int i = 0; i < recvPacket.userItemInfo.Length; ++i)
					{
						var userItemInfo = recvPacket.userItemInfo[i];
						
						if(userItemInfo.seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddCharacter(userItemInfo, true);
					}
					
					GameGlobal.Instance().Inventory.RefreshNewCharacterTitle();
					GameGlobal.Instance().Inventory.RefreshCharacterTitle();
					
					ReceiveWallet(recvPacket.walletInfo);
					
					// ProcessMallData gets the product ID after the wallet is updated.
					ProcessMallData(recvPacket.productID);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_ITEM_DICE:	
				{
					P_GC_BUY_ITEM_DICE recvPacket = Decoding<P_GC_BUY_ITEM_DICE>(ref decodingMessage, packet);
					
					// Either the dice or the dice dust may be absent; each is applied only when
					// present.
					if(recvPacket.userItemInfo_Dice != null)
					{
						GameGlobal.Instance().Inventory.AddDice(recvPacket.userItemInfo_Dice);
					}
					
					if(recvPacket.userItemInfo_DiceDust != null)
					{
						GameGlobal.Instance().Inventory.UpdateOtherItem(recvPacket.userItemInfo_DiceDust);
					}
					
					ReceiveWallet(recvPacket.walletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_ITEM_GOODS:	
				{
					P_GC_BUY_ITEM_GOODS recvPacket = Decoding<P_GC_BUY_ITEM_GOODS>(ref decodingMessage, packet);
					
					for(int i = 0; i < recvPacket.userItemInfo.Length; ++i)
					{
						var userItemInfo = recvPacket.userItemInfo[i];
						if(userItemInfo.seq <= 0)
							continue;

						GameGlobal.Instance().Inventory.AddOrUpdateGoods(userItemInfo, true);
					}

					ReceiveWallet(recvPacket.walletInfo);
					
					ProcessMallData(recvPacket.productID);
					break;
				}

				case Packet_GC.PACKET_GC.GC_EQUIP_CHARACTER_TITLE:	
				{
					P_GC_EQUIP_CHARACTER_TITLE recvPacket = Decoding<P_GC_EQUIP_CHARACTER_TITLE>(ref decodingMessage, packet);
					
					// Only the equipped title ID changes.
					GameGlobal.Instance().EquipInfo.titleID = recvPacket.titleID;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_EQUIP_CHARACTER_HIDDEN_CARD:	
				{
					P_GC_EQUIP_CHARACTER_HIDDEN_CARD recvPacket = Decoding<P_GC_EQUIP_CHARACTER_HIDDEN_CARD>(ref decodingMessage, packet);

					ReceiveWallet(recvPacket.walletInfo);
					
					// The hidden card is written in two places. One is the equipped character,
					// when its seq matches; the other is the inventory entry, when the inventory
					// holds that seq.
					if(GameGlobal.Instance().EquipInfo.character.seq == recvPacket.userCharacterSeq)
					{
						GameGlobal.Instance().EquipInfo.character.hidden_card = recvPacket.hiddenCardID;
					}
					
					if(GameGlobal.Instance().Inventory._characterList.ContainsKey(recvPacket.userCharacterSeq))
					{
						GameGlobal.Instance().Inventory._characterList[recvPacket.userCharacterSeq].userItemCharacter.hidden_card = recvPacket.hiddenCardID;
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_UNLOCK_CHARACTER_HIDDEN_CARD:	
				{
					P_GC_UNLOCK_CHARACTER_HIDDEN_CARD recvPacket = Decoding<P_GC_UNLOCK_CHARACTER_HIDDEN_CARD>(ref decodingMessage, packet);
					GameGlobal.Instance().Inventory.AddHiddenCard(recvPacket.userhiddenCard);
					
					// The CHARACTER_HIDDEN_CARD_OPEN preference is set to 1 the first time a
					// hidden card unlocks and left alone after that.
					if(PlayerPrefs.GetInt(PlayerPrefsKey.CHARACTER_HIDDEN_CARD_OPEN, 0) == 0)
					{
						PlayerPrefs.SetInt(PlayerPrefsKey.CHARACTER_HIDDEN_CARD_OPEN, 1);
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_UNLOCK_CHARACTER_TITLE:	
				{
					P_GC_UNLOCK_CHARACTER_TITLE recvPacket = Decoding<P_GC_UNLOCK_CHARACTER_TITLE>(ref decodingMessage, packet);
					GameGlobal.Instance().Inventory.AddTitle(recvPacket.userTitle);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_EQUIP_USER_ITEM_GOODS:
				{
					// The goods, character and dice equip replies only decode. Their contents
					// reach listeners only through the forwarding after the switch.
					P_GC_EQUIP_USER_ITEM_GOODS recvPacket = Decoding<P_GC_EQUIP_USER_ITEM_GOODS>(ref decodingMessage, packet);
					break;
				}
					
				case Packet_GC.PACKET_GC.GC_EQUIP_USER_ITEM_CHARACTER:	
				{
					P_GC_EQUIP_USER_ITEM_CHARACTER recvPacket = Decoding<P_GC_EQUIP_USER_ITEM_CHARACTER>(ref decodingMessage, packet);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_EQUIP_USER_ITEM_DICE:	
				{
					P_GC_EQUIP_USER_ITEM_DICE recvPacket = Decoding<P_GC_EQUIP_USER_ITEM_DICE>(ref decodingMessage, packet);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_EQUIP_USER_ITEM_SKILLCARD:	
				{
					P_GC_EQUIP_USER_ITEM_SKILLCARD recvPacket = Decoding<P_GC_EQUIP_USER_ITEM_SKILLCARD>(ref decodingMessage, packet);
					
					// Switches the active deck to index and equips each seq of that deck, slot by
					// slot, from the local seq_list. For deck 2 holding {11, 12, 13}, slots 0, 1
					// and 2 get 11, 12 and 13; an open instance popup is told afterwards.
					GameGlobal.Instance().SkillDeckInfo.index = recvPacket.index;
					for(int i=0; i < GameGlobal.Instance().SkillDeckInfo.seq_list[recvPacket.index].Length; i++)
					{
						var userItemSeq = GameGlobal.Instance().SkillDeckInfo.seq_list[recvPacket.index][i];
						GameGlobal.Instance().Inventory.EquipSkillCard(userItemSeq, i);
					}
					
					var popup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_instance>();
					if(popup != null)
					{
						popup.OnReceive_GC_EQUIP_USER_ITEM_SKILLCARD(recvPacket);
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_EQUIP_USER_ITEM_SKILLCARD_DECK:	
				{
					P_GC_EQUIP_USER_ITEM_SKILLCARD_DECK recvPacket = Decoding<P_GC_EQUIP_USER_ITEM_SKILLCARD_DECK>(ref decodingMessage, packet);
					
					// The deck's seq list is stored locally before Send_CG_EQUIP_USER_SKILLCARD is
					// sent for the same index. GC_EQUIP_USER_ITEM_SKILLCARD later equips from this
					// stored list.
					GameGlobal.Instance().SkillDeckInfo.seq_list[recvPacket.index] = recvPacket.userItemSeq;
					
					for(int i=0; i < GameGlobal.Instance().SkillDeckInfo.seq_list[recvPacket.index].Length; i++)
					{
						GameGlobal.Instance().SkillDeckInfo.seq_list[recvPacket.index][i] = recvPacket.userItemSeq[i];
					}

					Instance().Send_CG_EQUIP_USER_SKILLCARD(recvPacket.index);
	
					break;
				}

				case Packet_GC.PACKET_GC.GC_BUY_ITEM_CHANGE_NICKNAME:	
				{
					P_GC_BUY_ITEM_CHANGE_NICKNAME recvPacket = Decoding<P_GC_BUY_ITEM_CHANGE_NICKNAME>(ref decodingMessage, packet);
					
					// The nickname is read as a string and encoded again with StringToByte before
					// it is stored in OwnerInfo. The string form is used for the log.
					var nickName = Utility.ByteToString(recvPacket.nickName, -1);
					GameGlobal.Instance().OwnerInfo.nickName = Utility.StringToByte(nickName, -1, -1);
					MLog.Log("Packet_GC.PACKET_GC.GC_BUY_ITEM_CHANGE_NICKNAME:" + nickName);
					var nickNamePopup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.NICKNAME_INPUT) as POPUP_common_nicknameinputpopup;
					if(nickNamePopup != null)
					{
						nickNamePopup.OnFinishNickNameInput(true);
					}
					
					// After the wallet and the returned other item are applied, the chat server is
					// told that the user info changed.
					ReceiveWallet(recvPacket.walletInfo);
					GameGlobal.Instance().Inventory.UpdateOtherItem(recvPacket.otherItemInfo);
					
					//채팅 서버에 유저정보 변경됐다고 정보 날려주자. 
					Instance().Send_CH_USER_INFO_CHANGED();
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_CHANGE_GUILDNAME:	
				{
					P_GC_CHANGE_GUILDNAME recvPacket = Decoding<P_GC_CHANGE_GUILDNAME>(ref decodingMessage, packet);
					
					// The new guild name arrives in the nickName field. It is stored as bytes in
					// OwnerInfo, and as a string in GuildManager's owner guild info when that
					// exists.
					var changeGuildName = Utility.ByteToString(recvPacket.nickName, -1);
					GameGlobal.Instance().OwnerInfo.guildName = Utility.StringToByte(changeGuildName, -1, -1);

					if(GuildManager.instance._ownerGuildInfo != null)
					{
						GuildManager.instance._ownerGuildInfo.guildname = changeGuildName;
					}
					
					ReceiveWallet(recvPacket.userWalletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_ITEM_OTHER:	
				{
					P_GC_BUY_ITEM_OTHER recvPacket = Decoding<P_GC_BUY_ITEM_OTHER>(ref decodingMessage, packet);
					
					// _delegatePrevUpdateScene runs before the inventory and wallet change, so its
					// listener sees the state before the purchase. _delegateUpdateScene runs after
					// the switch, once the changes are applied.
					if(_delegatePrevUpdateScene != null)
					{
						_delegatePrevUpdateScene.Invoke(packetType, decodingMessage);
					}
					
					if(recvPacket.userItemInfo != null)
					{
						GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.userItemInfo);
					}
					ReceiveWallet(recvPacket.walletInfo);
					
					
					ProcessMallData(recvPacket.productID);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_ITEM_WALLET:	
				{
					P_GC_BUY_ITEM_WALLET recvPacket = Decoding<P_GC_BUY_ITEM_WALLET>(ref decodingMessage, packet);

					ReceiveUserChargeInfo(recvPacket.userChargeInfo);
					ReceiveWallet(recvPacket.walletInfo);
					
					ProcessMallData(recvPacket.productID);
					
					// Outside the shop scene, an OK popup shows the product name over a fixed
					// string. The product type and ID are kept in fields for
					// ShowToastBuyProductWithReward, which runs on OK. In the shop scene no popup
					// is shown.
					if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_SHOP)
					{
						var productName = StringManager.Instance().GetProductName(recvPacket.productID);
						var toastString = StringManager.Instance().GetString("s1174");
						var message = string.Format("{0}\n{1}", productName, toastString);
						
						_prodcutWithRewardType = Define.PRODUCT_TYPE.PRODUCT_TYPE_SHOP_LIST;
						_productID_For_productWithReward = recvPacket.productID;
						
						PopupManager.ShowPopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.OK, message = message, okAction = ShowToastBuyProductWithReward});
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_JOY_MALL:	
				{
					P_GC_BUY_JOY_MALL recvPacket = Decoding<P_GC_BUY_JOY_MALL>(ref decodingMessage, packet);

					// The mall entry and wallet are updated, and the mail list is requested again.
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					ReceiveWallet(recvPacket.walletInfo);
					
					ProcessMallData(recvPacket.productID);
					
					//조이상품우편함에서 받음
					Send_CG_USER_MAIL_LIST ();
					break;
				}

				case Packet_GC.PACKET_GC.GC_BUY_GIFT_MALL:
				{
					P_GC_BUY_GIFT_MALL recvPacket = Decoding<P_GC_BUY_GIFT_MALL> (ref decodingMessage, packet);
					
					// The local use time is saved and ResetTime_Gift comes from the packet. The
					// reward popup, when open, is told which product was taken.
					PlayerPrefs.SetString(PlayerPrefsKey.GIFT_MALL_USE_TIME, TimeManager.GetCurrntUTCTime().ToString());

					GameGlobal.Instance().ResetTime_Gift = recvPacket.resetTime;

					ReceiveUserChargeInfo (recvPacket.userChargeInfo);
					ReceiveWallet (recvPacket.walletInfo);
					
					ProcessMallData(recvPacket.productID);
					var popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.COMMUNITY_GIFTPOINT_REWARD) as POPUP_common_popup_gift_point_reward;
					if(popup != null)
					{
						popup.ReceivedTakeReward(recvPacket.productID);
					}
					
					
					//선물상품-Game에서 얻음
					Send_CG_USER_MAIL_LIST ();
					
					break;
						
				}

				case Packet_GC.PACKET_GC.GC_BUY_MILEAGE_OLDMALL:
				{
					P_GC_BUY_MILEAGE_OLDMALL recvPacket = Decoding<P_GC_BUY_MILEAGE_OLDMALL>(ref decodingMessage, packet);
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					ReceiveWallet(recvPacket.walletInfo);
					// ProcessMallData is given -1 for both product and reward.
					ProcessMallData(-1, -1);
					
					Send_CG_USER_MAIL_LIST ();
					break;
				}

				//"마일리지샵" 아이템 구매
				case Packet_GC.PACKET_GC.GC_BUY_MILEAGE_MALL:	
				{
					P_GC_BUY_MILEAGE_MALL recvPacket = Decoding<P_GC_BUY_MILEAGE_MALL>(ref decodingMessage, packet);

					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					ReceiveWallet(recvPacket.walletInfo);
					// The mileage purchase passes both the product ID and the reward ID to
					// ProcessMallData.
					ProcessMallData(recvPacket.productID, recvPacket.rewardID);
					
					Send_CG_USER_MAIL_LIST ();
					break;
				}

				//유료상품(토파즈 구매) 아이템 구매
				case Packet_GC.PACKET_GC.GC_BUY_TOPAZ_MALL:	
				{
					P_GC_BUY_TOPAZ_MALL recvPacket = Decoding<P_GC_BUY_TOPAZ_MALL>(ref decodingMessage, packet);

					// This purchase updates the mall entry and wallet and refreshes the mail list,
					// with no ProcessMallData call.
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					ReceiveWallet(recvPacket.walletInfo);
					
					Send_CG_USER_MAIL_LIST ();
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_GACHA_MALL_CHARACTER:	
				{
					P_GC_BUY_GACHA_MALL_CHARACTER recvPacket = Decoding<P_GC_BUY_GACHA_MALL_CHARACTER>(ref decodingMessage, packet);

					// Gacha characters get the same hidden card unlock check as characters
					// received from mail.
					for(int i = 0; i < recvPacket.userItemInfo.Length; ++i)
					{
						var userItemInfo = recvPacket.userItemInfo[i];
						
						if(userItemInfo.seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddCharacter(userItemInfo, true);
						
						var hasSkill = DataManager.instance.GetCharacterSkillInfo(recvPacket.userItemInfo[i].iteminfo_char_ID, recvPacket.userItemInfo[i].grade);
						if(Character.CanUseSkill(recvPacket.userItemInfo[i].iteminfo_char_ID, recvPacket.userItemInfo[i].grade) && GameGlobal.Instance().Inventory._hiddenCardList.Find( a => a.hiddenCardID == hasSkill.skillID) == null)
						{
							Instance().Send_CG_UNLOCK_CHARACTER_HIDDEN_CARD(recvPacket.userItemInfo[i].seq, hasSkill.skillID);
						}
					}
					
					GameGlobal.Instance().Inventory.RefreshNewCharacterTitle();
					GameGlobal.Instance().Inventory.RefreshCharacterTitle();

					ReceiveWallet(recvPacket.walletInfo);
					
					ProcessMallData(recvPacket.productID);
					// The mall entry is updated last, after the items, wallet and mall data.
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_GACHA_MALL_SKILLCARD:	
				{
					P_GC_BUY_GACHA_MALL_SKILLCARD recvPacket = Decoding<P_GC_BUY_GACHA_MALL_SKILLCARD>(ref decodingMessage, packet);
					
					if(recvPacket.userItemInfo != null)
					{
						// userItemInfo is read at indices 0 through 9, skipping entries with a seq
						// of 0 or less.
						for(int i = 0; i < 10; i ++)
						{
							if(recvPacket.userItemInfo[i].seq <= 0)
								continue;
							
							GameGlobal.Instance().Inventory.AddSkillCard( recvPacket.userItemInfo[i]);
						}
					}
			
					ReceiveWallet (recvPacket.walletInfo);
					ProcessMallData (recvPacket.productID);
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					
					break;
				}

				case Packet_GC.PACKET_GC.GC_BUY_GACHA_MALL_GOODS:	
				{
					P_GC_BUY_GACHA_MALL_GOODS recvPacket = Decoding<P_GC_BUY_GACHA_MALL_GOODS>(ref decodingMessage, packet);
					
					for(int i = 0; i < recvPacket.userItemInfo.Length; ++i)
					{
						var userItemInfo = recvPacket.userItemInfo[i];
						
						if(userItemInfo.seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddOrUpdateGoods(userItemInfo, true);
					}
					
					ReceiveWallet(recvPacket.walletInfo);
					
					ProcessMallData(recvPacket.productID);
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_GACHA_MALL_OTHER:	
				{
					P_GC_BUY_GACHA_MALL_OTHER recvPacket = Decoding<P_GC_BUY_GACHA_MALL_OTHER>(ref decodingMessage, packet);
					
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					
					// Here the previous-state delegate runs after the mall entry is updated but
					// before the item and wallet change.
					if(_delegatePrevUpdateScene != null)
					{
						_delegatePrevUpdateScene.Invoke(packetType, decodingMessage);
					}

					if(recvPacket.userItemInfo != null)
					{
						GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.userItemInfo);
					}
					ReceiveWallet(recvPacket.walletInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_RECOMMEND_MALL:	
				{
					P_GC_BUY_RECOMMEND_MALL recvPacket = Decoding<P_GC_BUY_RECOMMEND_MALL>(ref decodingMessage, packet);

					// Recommend, wallet and banner mall purchases deliver their items as mail.
					// Mails with a positive seq are added to the inventory here.
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					ReceiveWallet (recvPacket.walletInfo);
					
					for(int i = 0; i < recvPacket.userMailInfo.Length; ++i)
					{
						if(recvPacket.userMailInfo[i].seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo[i]);
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_WALLET_MALL:	
				{
					P_GC_BUY_WALLET_MALL recvPacket = Decoding<P_GC_BUY_WALLET_MALL>(ref decodingMessage, packet);
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					ReceiveWallet(recvPacket.walletInfo);
					// A single mail is added here without a seq check.
					GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_BANNER_MALL:	
				{
					P_GC_BUY_BANNER_MALL recvPacket = Decoding<P_GC_BUY_BANNER_MALL>(ref decodingMessage, packet);
					GameGlobal.Instance().AllMall.UpdateUserMallInfo(recvPacket.userMallInfo);
					ReceiveWallet(recvPacket.walletInfo);
					for(int i = 0; i < recvPacket.userMailInfo.Length; ++i)
					{
						if(recvPacket.userMailInfo[i].seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo[i]);
					}
					break;
				}

				case Packet_GC.PACKET_GC.GC_BUY_ITEM_PACKAGE:	
				{
					P_GC_BUY_ITEM_PACKAGE recvPacket = Decoding<P_GC_BUY_ITEM_PACKAGE>(ref decodingMessage, packet);

					// Package purchases update the wallet and privileges and add each mail with a
					// positive seq.
					ReceiveWallet(recvPacket.walletInfo);
					ReceivePrivileage(recvPacket.privilegeInfo);
					
					for(int i = 0; i < recvPacket.userMailInfo.Length; ++i)
					{
						if(recvPacket.userMailInfo[i].seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo[i]);
					}
					
					var _shopui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIshop>();
					// The confirmation popup appears only when the current root UI has no GUIshop
					// component.
					if(_shopui == null)
					{
						// With no package info the product name is left empty.
						SHOP_PACKAGE_INFO _shopinfo;
						var productName = string.Empty;
						if(DataManager.instance._shopPackageInfoMap.TryGetValue(recvPacket.productID, out _shopinfo))
							productName = StringManager.GetDisplayString(_shopinfo.nameIndex, _shopinfo.rewardItemInfo);
						var toastString = StringManager.Instance().GetString("s1174");
						var message = string.Format("{0}\n{1}", productName, toastString);
						PopupManager.ShowPopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.OK, message = message});
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_FREE_CHARGE:	
				{
					P_GC_USE_FREE_CHARGE recvPacket = Decoding<P_GC_USE_FREE_CHARGE>(ref decodingMessage, packet);
					
					// The free charge count in an open popup is refreshed after wallet and charges
					// are applied.
					ReceiveWallet(recvPacket.walletInfo);
					ReceiveUserChargeInfo(recvPacket.chargeInfo);
					
					var popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.FREE_CHARGE) as POPUP_common_popup_free_joy;
					if(popup != null)
					{
						popup.SetFreeChargeCnt();
					}
					
					break;
				}

				case Packet_GC.PACKET_GC.GC_USE_EMERGENCY_CHARGE:	
				{
					P_GC_USE_EMERGENCY_CHARGE recvPacket = Decoding<P_GC_USE_EMERGENCY_CHARGE>(ref decodingMessage, packet);
					
					// Only the emergency joy value is stored.
					GameGlobal.Instance().emergencyJoy = recvPacket.joy;
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_CONTINUOUS_LOSE_REWARD:	
				{
					// Sets the counter to 3 without decoding. decodingMessage stays null, so this
					// packet is not forwarded after the switch.
					GameGlobal.Instance().continuosLoseCountForReward = 3;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_DROP_REWARD:	
				{
					P_GC_DROP_REWARD recvPacket = Decoding<P_GC_DROP_REWARD>(ref decodingMessage, packet);
					
					// Applied only when the accrued value differs from privileageInfo. A repeat of
					// the same value does not raise needDropRewardPopup again.
					if(GameGlobal.Instance().privileageInfo.dropreward_accrue_value != recvPacket.dropreward_accrue_value)
					{
						GameGlobal.Instance().privileageInfo.dropreward_repeat_value = recvPacket.dropreward_repeat_value;
						GameGlobal.Instance().privileageInfo.dropreward_accrue_value = recvPacket.dropreward_accrue_value;
						GameGlobal.Instance().gainDropRewardCount = recvPacket.gainDropReward;
						GameGlobal.Instance().needDropRewardPopup = true;
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_GAME_RECORD:
				{
					P_GC_USER_GAME_RECORD recvPacket = Decoding<P_GC_USER_GAME_RECORD>(ref decodingMessage, packet);	
					
					// The game record is replaced whole.
					GameGlobal.Instance().gameRecordInfo = recvPacket.usergamerecord;
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_ENCHANT_GOODS:	
				{
					P_GC_ENCHANT_GOODS recvPacket = Decoding<P_GC_ENCHANT_GOODS>(ref decodingMessage, packet);
					
					// The enchanted goods is updated and every positive material seq removed. The
					// wallet is applied, then UpdateEquipInfo receives the enchanted item.
					GameGlobal.Instance().Inventory.UpdateGoods (recvPacket.userItemInfo);
					for(int i = 0; i < recvPacket.seq_list.Length; ++i)
					{
						if(recvPacket.seq_list[i] > 0)
							GameGlobal.Instance().Inventory.RemoveGoods(recvPacket.seq_list[i]);
					}
					ReceiveWallet (recvPacket.walletInfo);
					
					UpdateEquipInfo (recvPacket.userItemInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_SMELT_GOODS:	
				{
					P_GC_SMELT_GOODS recvPacket = Decoding<P_GC_SMELT_GOODS>(ref decodingMessage, packet);
					
					ReceiveWallet (recvPacket.walletInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_GOODS_INVENTORY:	
				{
					P_GC_BUY_GOODS_INVENTORY recvPacket = Decoding<P_GC_BUY_GOODS_INVENTORY>(ref decodingMessage, packet);
					
					// The character, goods and skill card inventory expansions all replace the
					// same InventoryCount and then the wallet.
					GameGlobal.Instance().InventoryCount = recvPacket.inventoryCount;

					ReceiveWallet (recvPacket.walletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_CHARACTER_INVENTORY:	
				{
					P_GC_BUY_CHARACTER_INVENTORY recvPacket = Decoding<P_GC_BUY_CHARACTER_INVENTORY>(ref decodingMessage, packet);

					GameGlobal.Instance().InventoryCount = recvPacket.inventoryCount;
					
					ReceiveWallet (recvPacket.walletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_SKILLCARD_INVENTORY:	
				{
					P_GC_BUY_SKILLCARD_INVENTORY recvPacket = Decoding<P_GC_BUY_SKILLCARD_INVENTORY>(ref decodingMessage, packet);

					GameGlobal.Instance().InventoryCount = recvPacket.inventoryCount;
					
					ReceiveWallet (recvPacket.walletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_ENCHANT_CHARACTER:	
				{
					P_GC_ENCHANT_CHARACTER recvPacket = Decoding<P_GC_ENCHANT_CHARACTER>(ref decodingMessage, packet);
					
					// Materials are removed for indices up to seq_count, skipping non-positive
					// seqs.
					for(int i = 0; i < recvPacket.seq_count; ++i)
					{
						if(recvPacket.seq_list[i] <= 0)
							continue;
						else
							GameGlobal.Instance().Inventory.RemoveCharacter(recvPacket.seq_list[i]);
					}
					
					// When the enchanted character is in the inventory, its entry is rebuilt with
					// Character.Create from the packet, with false as the second argument, instead
					// of edited in place.
					if(GameGlobal.Instance().Inventory._characterList.ContainsKey(recvPacket.userItemInfo.seq))
					{
						GameGlobal.Instance().Inventory._characterList[recvPacket.userItemInfo.seq] = null;
						GameGlobal.Instance().Inventory._characterList[recvPacket.userItemInfo.seq] = Character.Create(recvPacket.userItemInfo, false);
					}
					
					// The equipped title is taken from the packet before both title refreshes run.
					GameGlobal.Instance().EquipInfo.titleID = recvPacket.titleID;
					GameGlobal.Instance().Inventory.RefreshNewCharacterTitle();
					GameGlobal.Instance().Inventory.RefreshCharacterTitle();
					ReceiveWallet (recvPacket.walletInfo);
					
					UpdateEquipInfo (recvPacket.userItemInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_SMELT_CHARACTER:	
				{
					P_GC_SMELT_CHARACTER recvPacket = Decoding<P_GC_SMELT_CHARACTER>(ref decodingMessage, packet);
					
					// The smelted character's entry is rebuilt the same way as an enchanted one.
					if(GameGlobal.Instance().Inventory._characterList.ContainsKey(recvPacket.userItemInfo.seq))
					{
						GameGlobal.Instance().Inventory._characterList[recvPacket.userItemInfo.seq] = null;
						GameGlobal.Instance().Inventory._characterList[recvPacket.userItemInfo.seq] = Character.Create(recvPacket.userItemInfo, false);
					}
					// The hidden card check is repeated for the character's current grade,
					// requesting an unlock when that grade's skill card is not yet held.
					var hasSkill = DataManager.instance.GetCharacterSkillInfo(recvPacket.userItemInfo.iteminfo_char_ID, recvPacket.userItemInfo.grade);
					if(Character.CanUseSkill(recvPacket.userItemInfo.iteminfo_char_ID, recvPacket.userItemInfo.grade) && GameGlobal.Instance().Inventory._hiddenCardList.Find( a => a.hiddenCardID == hasSkill.skillID) == null)
					{
						Instance().Send_CG_UNLOCK_CHARACTER_HIDDEN_CARD(recvPacket.userItemInfo.seq, hasSkill.skillID);
					}
					GameGlobal.Instance().Inventory.RefreshNewCharacterTitle();
					GameGlobal.Instance().Inventory.RefreshCharacterTitle();
					ReceiveWallet (recvPacket.walletInfo);
					
					UpdateEquipInfo (recvPacket.userItemInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_SMELT_CHARACTER_MATERIAL:	
				{
					P_GC_SMELT_CHARACTER_MATERIAL recvPacket = Decoding<P_GC_SMELT_CHARACTER_MATERIAL>(ref decodingMessage, packet);
					
					// The material character is removed only when its seq is positive. The result
					// character is rebuilt and checked for a hidden card like a smelted one.
					if(recvPacket.materialSeq > 0)
						GameGlobal.Instance().Inventory.RemoveCharacter(recvPacket.materialSeq);
					
					
					if(GameGlobal.Instance().Inventory._characterList.ContainsKey(recvPacket.userItemInfo.seq))
					{
						GameGlobal.Instance().Inventory._characterList[recvPacket.userItemInfo.seq] = null;
						GameGlobal.Instance().Inventory._characterList[recvPacket.userItemInfo.seq] = Character.Create(recvPacket.userItemInfo, false);
					}
					
					var hasSkillCLM = DataManager.instance.GetCharacterSkillInfo(recvPacket.userItemInfo.iteminfo_char_ID, recvPacket.userItemInfo.grade);
					if(Character.CanUseSkill(recvPacket.userItemInfo.iteminfo_char_ID, recvPacket.userItemInfo.grade) && GameGlobal.Instance().Inventory._hiddenCardList.Find( a => a.hiddenCardID == hasSkillCLM.skillID) == null)
					{
						Instance().Send_CG_UNLOCK_CHARACTER_HIDDEN_CARD(recvPacket.userItemInfo.seq, hasSkillCLM.skillID);
					}
					GameGlobal.Instance().Inventory.RefreshNewCharacterTitle();
					GameGlobal.Instance().Inventory.RefreshCharacterTitle();
					
					UpdateEquipInfo (recvPacket.userItemInfo);
					
					break;
				}
				case Packet_GC.PACKET_GC.GC_ENCHANT_DICE:	
				{
					P_GC_ENCHANT_DICE recvPacket = Decoding<P_GC_ENCHANT_DICE>(ref decodingMessage, packet);

					// Dice enchant updates the dice and the consumed other item, then the wallet
					// and equipped data.
					GameGlobal.Instance().Inventory.UpdateDice (recvPacket.userItemInfo);
					GameGlobal.Instance().Inventory.UpdateOtherItem(recvPacket.otherItemInfo);
					ReceiveWallet (recvPacket.walletInfo);
					
					UpdateEquipInfo (recvPacket.userItemInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_REWARD_DICE:	
				{
					P_GC_REWARD_DICE recvPacket = Decoding<P_GC_REWARD_DICE>(ref decodingMessage, packet);
					
					// The rewarded dice is updated and its reward mail added.
					GameGlobal.Instance().Inventory.UpdateDice (recvPacket.userItemDice);
					GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo);
					break;
				}
					
				case Packet_GC.PACKET_GC.GC_RESELL_DICE_DUST:	
				{
					P_GC_RESELL_DICE_DUST recvPacket = Decoding<P_GC_RESELL_DICE_DUST>(ref decodingMessage, packet);
					
					// GetItemInfo fills diceDust with the dust's table entry, whose resell type
					// picks the message below.
					ITEM_DICE_DUST diceDust = null;
					DataManager.instance.GetItemInfo(recvPacket.userItemInfo.iteminfo_ID, out diceDust);
					
					// Gains are the packet's balance minus the stored WalletInfo, so this must run
					// before ReceiveWallet below overwrites it. With 1,000 gold held and 1,500 in
					// the packet the toast shows 500, grouped for the resource culture.
					long gold = recvPacket.walletInfo.gold_value - GameGlobal.Instance().WalletInfo.gold_value;
					var message = StringManager.Instance().GetSpecialString("dice_sell", gold.ToString("N0", ResourceManager.GetCultureInfo()));
					
					// When the dust resells into mystic powder, the message is rebuilt from the
					// powder difference instead of gold.
					if(diceDust.resell_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER)
					{
						var mysticPowder = recvPacket.walletInfo.mystic_powder_value - GameGlobal.Instance().WalletInfo.mystic_powder_value;
						message = StringManager.Instance().GetSpecialString("vipdice_sell", mysticPowder.ToString("N0", ResourceManager.GetCultureInfo()));
					}
					
					PopupManager.ShowToast(message, POPUP_common_popup_resize_toast.TYPE.COMMON);
					SoundManager.instance.Play(new SoundInfo{isBGM = false, soundName = "Sound/FX_Character_Sell"});
					GameGlobal.Instance().Inventory.UpdateOtherItem(recvPacket.userItemInfo);
					ReceiveWallet (recvPacket.walletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_RESELL_CHARACTER:	
				{
					P_GC_RESELL_CHARACTER recvPacket = Decoding<P_GC_RESELL_CHARACTER>(ref decodingMessage, packet);

					// For each positive seq, AddCharacterResellValue runs while the character is
					// still in the inventory, before RemoveCharacter drops it.
					for(int i = 0; i < recvPacket.userItemSeq.Length; ++i)
					{
						if(recvPacket.userItemSeq[i] <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddCharacterResellValue(recvPacket.userItemSeq[i]);
						GameGlobal.Instance().Inventory.RemoveCharacter(recvPacket.userItemSeq[i]);
					}

					// The equipped title comes from the packet, since a resold character can
					// change it.
					GameGlobal.Instance().EquipInfo.titleID = recvPacket.titleID;
					GameGlobal.Instance().Inventory.RefreshCharacterTitle();
					
					ReceiveWallet (recvPacket.walletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_RESELL_GOODS:	
				{
					P_GC_RESELL_GOODS recvPacket = Decoding<P_GC_RESELL_GOODS>(ref decodingMessage, packet);
					
					// Goods resale follows the same order: add the resell value first, then remove
					// the goods.
					for(int i = 0; i < recvPacket.userItemSeq.Length; ++i)
					{
						if(recvPacket.userItemSeq[i] <= 0)
							continue;
						
						
						GameGlobal.Instance().Inventory.AddGoodsResellValue(recvPacket.userItemSeq[i]);
						
						GameGlobal.Instance().Inventory.RemoveGoods(recvPacket.userItemSeq[i]);
					}
					ReceiveWallet (recvPacket.walletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_TUTORIAL:	
				{
					P_GC_USE_TUTORIAL recvPacket = Decoding<P_GC_USE_TUTORIAL>(ref decodingMessage, packet);
					// tutorialIndex selects the entry in privileageInfo.tutorial that takes the
					// new state.
					GameGlobal.Instance().privileageInfo.tutorial[recvPacket.tutorialIndex] = recvPacket.state;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_MONTH_STAMP:	
				{
					P_GC_USE_MONTH_STAMP recvPacket = Decoding<P_GC_USE_MONTH_STAMP>(ref decodingMessage, packet);
					// Each of the six stamp replies replaces the whole monthStampInfo with the
					// packet's copy.
					GameGlobal.Instance().monthStampInfo = recvPacket.monthStampInfo;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_NEWBE_STAMP:	
				{
					P_GC_USE_NEWBE_STAMP recvPacket = Decoding<P_GC_USE_NEWBE_STAMP>(ref decodingMessage, packet);
					GameGlobal.Instance().monthStampInfo = recvPacket.newbeStampInfo;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_COMEBACK_STAMP:	
				{
					P_GC_USE_COMEBACK_STAMP recvPacket = Decoding<P_GC_USE_COMEBACK_STAMP>(ref decodingMessage, packet);
					GameGlobal.Instance().monthStampInfo = recvPacket.userMonthStampInfo;
					
					break; 
				}
				
				case Packet_GC.PACKET_GC.GC_USE_TIME_STAMP_NORMAL:	
				{
					P_GC_USE_TIME_STAMP_NORMAL recvPacket = Decoding<P_GC_USE_TIME_STAMP_NORMAL>(ref decodingMessage, packet);
					GameGlobal.Instance().monthStampInfo = recvPacket.userMonthStampInfo;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_TIME_STAMP_NEWBE:	
				{
					P_GC_USE_TIME_STAMP_NEWBE recvPacket = Decoding<P_GC_USE_TIME_STAMP_NEWBE>(ref decodingMessage, packet);
					GameGlobal.Instance().monthStampInfo = recvPacket.userMonthStampInfo;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_TIME_STAMP_COMEBACK:	
				{
					P_GC_USE_TIME_STAMP_COMEBACK recvPacket = Decoding<P_GC_USE_TIME_STAMP_COMEBACK>(ref decodingMessage, packet);
					GameGlobal.Instance().monthStampInfo = recvPacket.userMonthStampInfo;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_UPDATE_IAP_INFO:	
				{
					P_GC_UPDATE_IAP_INFO recvPacket = Decoding<P_GC_UPDATE_IAP_INFO>(ref decodingMessage, packet);
					
					// Monthly package info and privileges are stored before the promo reward, VIP
					// popup and start package refresh run, so those read the new values.
					GameGlobal.Instance().monthlyLimitedPackageInfo = recvPacket.inAppInfo;
					
					ReceivePrivileage(recvPacket.privilegeInfo);
					
					GameGlobal.Instance().SendPromoReward();
					GameGlobal.Instance().ShowVipPopupInfo();
					
					IapStartPackageHelper.RefreshPopup();
					
					// The popup store guide is told about the update only outside the game scene.
					// The instance popup is refreshed only in the channel scene.
					if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
					{
						var popup = GUIManager.Instance.GetPopupRoot<POPUP_popup_iap_popup_store_guide>();
						if(popup != null)
						{
							popup.OnReceive_GC_UPDATE_IAP_INFO(recvPacket);
						}
					}
					
					if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_CHANNEL)
					{
						var popup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_instance>();
						if(popup != null)
						{
							popup.Refresh();
						}
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_NOTICE_CHAT:	
				{
					P_GC_NOTICE_CHAT recvPacket = Decoding<P_GC_NOTICE_CHAT>(ref decodingMessage, packet);
					// The notice text is read from bytes and shown through the chat manager.
					var message = Utility.ByteToString(recvPacket.chatData,-1);
					ChatManager.Instance.OnNoticeChat(message);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_MISSION_GUIDE_EXTRA_REWARD_REP:	
				{
					P_GC_USER_MISSION_GUIDE_EXTRA_REWARD_REP recvPacket = Decoding<P_GC_USER_MISSION_GUIDE_EXTRA_REWARD_REP>(ref decodingMessage, packet);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_ACCOUNT_WITHDRAWAL:
				{
					P_GC_ACCOUNT_WITHDRAWAL recvPacket = Decoding<P_GC_ACCOUNT_WITHDRAWAL>(ref decodingMessage, packet);
					
					// A locked OK popup explains the withdrawal. Its OK action runs
					// DoOrderAccountLogin.
					PopupManager.ShowPopupEx(new PopupInfo{
						isLock = true,
						popupType = PopupManager.POPUPTYPE.OK,
						message = StringManager.Instance().GetString("s1976"),
						okAction = () => 
						{
							DoOrderAccountLogin();
						}
					});
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_DAY_BUFF_EVENT:	
				{
					P_GC_DAY_BUFF_EVENT recvPacket = Decoding<P_GC_DAY_BUFF_EVENT>(ref decodingMessage, packet);
					MLog.Log("GC_DAY_BUFF_EVENT - DayBuffIndex:" + recvPacket.dayBuffIndex + ", limitTime:" + recvPacket.limitTime);
					
					// The day buff index is cast to DAY_BUFF_EVENT without a range check and
					// stored with its limit time.
					GameGlobal.Instance().todayBuffEvent = (Define.DAY_BUFF_EVENT)recvPacket.dayBuffIndex;
					GameGlobal.Instance().todayBuffEventLimitTime = recvPacket.limitTime;
					
					GameGlobal.Instance().sysBuffInfo = recvPacket.sysBuffInfo;		// 인게임 스킬 조합 소진 감소 및 추가 강화 발동 확률 이벤트(버프)
					GameGlobal.Instance().sysBuff_StartTime = recvPacket.sysBuff_StartTime;
					GameGlobal.Instance().sysBuff_EndTime = recvPacket.sysBuff_EndTime;
					
					GameGlobal.Instance().todaySkillSetting = recvPacket.daySkillSetting;
					break;
				}

					
				case Packet_GC.PACKET_GC.GC_UPDATE_GAME_RECORD_INFO:
				{
					P_GC_UPDATE_GAME_RECORD_INFO recvPacket = Decoding<P_GC_UPDATE_GAME_RECORD_INFO>(ref decodingMessage, packet);
					
					// The record and the week key names for the score, asset and ladder rankings
					// are replaced together.
					GameGlobal.Instance().gameRecordInfo = recvPacket.gameRecord;
					
					GameGlobal.Instance().lastSeasonRankRecord.lastWeekKeyName = Utility.ByteToString(recvPacket.lastWeekKeyName, -1);		// 지난 주 이벤트 이름
					GameGlobal.Instance().lastSeasonRankRecord.thisWeekKeyName = Utility.ByteToString(recvPacket.thisWeekKeyName, -1);		// 이번 주 이벤트 이름
					
					GameGlobal.Instance().lastSeasonRankRecord.lastWeekKeyName_Asset = Utility.ByteToString(recvPacket.lastWeekKeyName_asset, -1);		// 지난 주 이벤트 이름
					GameGlobal.Instance().lastSeasonRankRecord.thisWeekKeyName_Asset = Utility.ByteToString(recvPacket.thisWeekKeyName_asset, -1);		// 이번 주 이벤트 이름
					
					GameGlobal.Instance().lastSeasonRankRecord.lastWeekKeyName_Ladder = Utility.ByteToString(recvPacket.lastWeekKeyName_ladder, -1);		// 지난 주 이벤트 이름
					GameGlobal.Instance().lastSeasonRankRecord.thisWeekKeyName_Ladder = Utility.ByteToString(recvPacket.thisWeekKeyName_ladder, -1);		// 이번 주 이벤트 이름
					
					GameGlobal.Instance().lastSeasonRankRecord.nextWeekRankTime = recvPacket.nextWeekRankTime;
					
					// The current week's start is derived as nextWeekRankTime minus weekCycle
					// times DAY_SEC. With a weekCycle of 7, it lies seven DAY_SEC spans before the
					// next rank time.
					GameGlobal.Instance().lastSeasonRankRecord.thisWeekRankTime = recvPacket.nextWeekRankTime - (TimeManager.DAY_SEC * DataManager.instance._rankInfo.weekCycle);
					
					// The play-count event runs after the record is replaced and takes the stored
					// field by ref.
					GODPluginHelper.SendEvent_TotalPlayCount(ref GameGlobal.Instance().gameRecordInfo);
					break;
				}
					
				case Packet_GC.PACKET_GC.GC_UPDATE_USER_MCC:	
				{
					P_GC_UPDATE_USER_MCC recvPacket = Decoding<P_GC_UPDATE_USER_MCC>(ref decodingMessage, packet);
					// Only the owner's mcc changes.
					GameGlobal.Instance().OwnerInfo.mcc = recvPacket.mcc;
				
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_SEND_FRIEND_SPOINT:
				{
					P_GC_SEND_FRIEND_SPOINT recvPacket = Decoding<P_GC_SEND_FRIEND_SPOINT>(ref decodingMessage, packet);
					
					// The open community popup, when present, handles the spoint result.
					var popup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_community>();
					if(popup !=  null)
					{
						popup.OnFinishSendFriendSpoint(recvPacket);
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_RECEIVE_FRIEND_SPOINT:
				{
					P_GC_RECEIVE_FRIEND_SPOINT recvPacket = Decoding<P_GC_RECEIVE_FRIEND_SPOINT>(ref decodingMessage, packet);
					// Received spoint updates the wallet before the community popup is told.
					ReceiveWallet(recvPacket.walletInfo);
					var popup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_community>();
					if(popup !=  null)
					{
						popup.OnFinishReceiveFriendSpoint(recvPacket);
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_SNS_REWARD:
				{
					P_GC_USE_SNS_REWARD recvPacket = Decoding<P_GC_USE_SNS_REWARD>(ref decodingMessage, packet);
					
					// The SNS reward updates charges and asks for the mail list again.
					ReceiveUserChargeInfo(recvPacket.chargeInfo);
					
					Send_CG_USER_MAIL_LIST();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_CHAT_EVENT:
				{
					P_GC_USE_CHAT_EVENT recvPacket = Decoding<P_GC_USE_CHAT_EVENT>(ref decodingMessage, packet);
					
					// The chat event packet is handed whole to the chat manager.
					ChatManager.Instance.On_GC_USE_CHAT_EVENT(recvPacket);

					break;
				}
				
				case Packet_GC.PACKET_GC.GC_CREATE_GUILD:
				{
					P_GC_CREATE_GUILD recvPacket = Decoding<P_GC_CREATE_GUILD>(ref decodingMessage, packet);
					
					// The new guild's seq, name and user guild info are stored with the wallet
					// from the same packet.
					GameGlobal.Instance().OwnerInfo.guildSeq = recvPacket.guildSeq;
					GameGlobal.Instance().OwnerInfo.guildName = recvPacket.guildName;

					GameGlobal.Instance().userGuildInfo = recvPacket.userGuildInfo;
					
					ReceiveWallet(recvPacket.walletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_JOIN_GUILD:
				{
					P_GC_JOIN_GUILD recvPacket = Decoding<P_GC_JOIN_GUILD>(ref decodingMessage, packet);
					
					// The joined guild's seq, name and info are stored first. Pending events from
					// that guild are then deleted.
					GameGlobal.Instance().OwnerInfo.guildSeq = recvPacket.guildSeq;
					GameGlobal.Instance().OwnerInfo.guildName = recvPacket.guildName;
					GameGlobal.Instance().userGuildInfo = recvPacket.userGuildInfo;
					
					// Event seqs are gathered first and removed in a second loop, so the first
					// loop walks _lstGuildEventInfo while RemoveEvent is not running against it.
					List<long> delEventSeq = new List<long>();
					for(int i=0; i<GuildManager.instance._lstGuildEventInfo.Count; ++i)
					{
						USER_GUILD_EVENT_INFO eventInfo = GuildManager.instance._lstGuildEventInfo[i];
						if(eventInfo.guildSeq == recvPacket.guildSeq)
						{
							delEventSeq.Add(eventInfo.seq);
						}
					}
					for(int i=0; i<delEventSeq.Count; ++i)
					{
						// Each event is deleted on the server and removed from GuildManager's
						// list.
						Instance().Send_CG_DELETE_USER_GUILD_EVENT(delEventSeq[i]);
						GuildManager.instance.RemoveEvent(delEventSeq[i]);
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_LEAVE_GUILD:
				{
					P_GC_LEAVE_GUILD recvPacket = Decoding<P_GC_LEAVE_GUILD>(ref decodingMessage, packet);
					
					// Leaving and deleting a guild reset the same way. The guild seq becomes 0,
					// the name an empty string encoded as bytes, and GUILD_LEVEL_OLD_DATA 0;
					// GuildManager is cleared and the user guild info requested again.
					GameGlobal.Instance().OwnerInfo.guildSeq = 0;
					GameGlobal.Instance().OwnerInfo.guildName = Utility.StringToByte(string.Empty, -1, -1);
					PlayerPrefs.SetInt(PlayerPrefsKey.GUILD_LEVEL_OLD_DATA, 0);
					GuildManager.instance.Clear();
					Send_CG_UPDATE_USER_GUILD_INFO();
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_DELETE_GUILD:
				{
					P_GC_DELETE_GUILD recvPacket = Decoding<P_GC_DELETE_GUILD>(ref decodingMessage, packet);

					GameGlobal.Instance().OwnerInfo.guildSeq = 0;
					GameGlobal.Instance().OwnerInfo.guildName = Utility.StringToByte(string.Empty, -1, -1);
					PlayerPrefs.SetInt(PlayerPrefsKey.GUILD_LEVEL_OLD_DATA, 0);
					GuildManager.instance.Clear();
					Send_CG_UPDATE_USER_GUILD_INFO();
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_RANK_REWARD_GUILD:
				{
					// The rank reward and banish replies only decode and forward.
					P_GC_USE_RANK_REWARD_GUILD recvPacket = Decoding<P_GC_USE_RANK_REWARD_GUILD>(ref decodingMessage, packet);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BANISH_GUILD:
				{
					P_GC_BANISH_GUILD recvPacket = Decoding<P_GC_BANISH_GUILD>(ref decodingMessage, packet);
					break;
				}

				case Packet_GC.PACKET_GC.GC_CHANGE_GUILD_SKIN:
				{
					P_GC_CHANGE_GUILD_SKIN recvPacket = Decoding<P_GC_CHANGE_GUILD_SKIN>(ref decodingMessage, packet);

					// The skin and its reset time change only when the owner guild info is loaded.
					if(GuildManager.instance._ownerGuildInfo != null)
					{
						GuildManager.instance._ownerGuildInfo.equip_skin_id = recvPacket.skinID;
						GuildManager.instance._ownerGuildInfo.guild_skin_reset_time = recvPacket.resetTime;
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_GUILD_EVENT_LIST:	
				{
					P_GC_USER_GUILD_EVENT_LIST recvPacket = Decoding<P_GC_USER_GUILD_EVENT_LIST>(ref decodingMessage, packet);
					
					
					// Guild events are paged by the last held event seq until GuildManager's list
					// reaches maxCount, then the full list is scanned once.
					GuildManager.instance.AddEvent(recvPacket);
					if( recvPacket.maxCount > GuildManager.instance._lstGuildEventInfo.Count)
					{
						Instance().Send_CG_USER_GUILD_EVENT_LIST (GuildManager.instance.GetLastEventSeq());
					}
					else
					{
						for(int i=0; i<GuildManager.instance._lstGuildEventInfo.Count; ++i)
						{
							USER_GUILD_EVENT_INFO info = GuildManager.instance._lstGuildEventInfo[i];
							
							// Invites are left for later handling. A banish shows a popup, clears
							// the owner's guild seq and name, and deletes the event on the server
							// and in GuildManager.
							if( info.type == (int)Define.GUILD_USER_EVENT.GUILD_USER_INVATE )
							{
								continue;
							}
							else if(info.type == (int)Define.GUILD_USER_EVENT.GUILD_USER_BANISH)
							{
								var popup =  new PopupInfo{
									popupType = PopupManager.POPUPTYPE.OK,
									message = StringManager.Instance().GetString("GUILD_EVENT_BANISH", Utility.ByteToString(info.guildName, -1))
								};
								
								// Pressing OK on the banish popup requests the guild mission list
								// from seq 0.
								popup.okAction = () => { Send_CG_USER_GUILD_MISSION_LIST(0);};
								
								PopupManager.ShowPopupEx(popup);
								GameGlobal.Instance().OwnerInfo.guildSeq = 0;
								GameGlobal.Instance().OwnerInfo.guildName = Utility.StringToByte(string.Empty, -1, -1);
								
								Instance().Send_CG_DELETE_USER_GUILD_EVENT(info.seq);
								GuildManager.instance.RemoveEvent(info.seq);
							}
							else
							{
								// Unknown event types are logged at critical level and left in the
								// list.
								MLog.LogCritical("Invalid guild_user_event : "+info.type);
							}
						}
						
						// GuildManager is told the list is complete after the scan.
						GuildManager.instance.OnFinish_GC_USER_GUILD_EVENT_LIST();
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_DETAIL_INFO:
				{
					P_GC_USER_DETAIL_INFO recvPacket = Decoding<P_GC_USER_DETAIL_INFO>(ref decodingMessage, packet);
					
					// Only the owner's own exp is refreshed from a detail reply. Other players'
					// details only reach the user info popup.
					if(recvPacket.userInfo.accountSeq ==  GameGlobal.Instance()._account_Seq)
					{
						GameGlobal.Instance().OwnerInfo.exp = recvPacket.userInfo.exp;
					}
					
					// The user info popup is updated only outside the game scene.
					if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
					{
						var popup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_user_info>();
						if(popup != null)
						{
							popup.OnReceive_GC_USER_DETAIL_INFO(recvPacket);
						}
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_VIP_PRIVILEGE:
				{
					P_GC_USE_VIP_PRIVILEGE recvPacket = Decoding<P_GC_USE_VIP_PRIVILEGE>(ref decodingMessage, packet);
					
					// Privileges are applied first. Characters, skill cards and goods with a
					// positive seq are added from their three arrays, and titles are refreshed
					// once at the end.
					ReceivePrivileage(recvPacket.privilegeInfo);
					
					for(int i = 0; i < recvPacket.userItemInfo_Character.Length; ++i)
					{
						if(recvPacket.userItemInfo_Character[i].seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddCharacter(recvPacket.userItemInfo_Character[i], true);
					}
					
					for(int i = 0; i < recvPacket.userItemInfo_Skill.Length; ++i)
					{
						if(recvPacket.userItemInfo_Skill[i].seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddSkillCard( recvPacket.userItemInfo_Skill[i]);
					}
					
					for(int i = 0; i < recvPacket.userItemInfo_goods.Length; ++i)
					{
						if(recvPacket.userItemInfo_goods[i].seq <= 0)
							continue;
						
						GameGlobal.Instance().Inventory.AddOrUpdateGoods(recvPacket.userItemInfo_goods[i], true);
					}
					GameGlobal.Instance().Inventory.RefreshNewCharacterTitle();
					GameGlobal.Instance().Inventory.RefreshCharacterTitle();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_MISSION_COMPLETE_ITEM_LIST:
				{
					// The mission complete item and make item lists only decode and forward.
					P_GC_USER_MISSION_COMPLETE_ITEM_LIST recvPacket = Decoding<P_GC_USER_MISSION_COMPLETE_ITEM_LIST>(ref decodingMessage, packet);
				
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_MAKE_ITEM_LIST:
				{
					P_GC_USER_MAKE_ITEM_LIST recvPacket = Decoding<P_GC_USER_MAKE_ITEM_LIST>(ref decodingMessage, packet);
		
					break;
				}
				
				
				case Packet_GC.PACKET_GC.GC_USE_MISSION_COMPLETE_ITEM:
				{
					P_GC_USE_MISSION_COMPLETE_ITEM recvPacket = Decoding<P_GC_USE_MISSION_COMPLETE_ITEM>(ref decodingMessage, packet);
					
					// These item uses only update the wallet.
					ReceiveWallet(recvPacket.userWalletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_SKILLCARD_EDITION_ITEM:
				{
					P_GC_USE_SKILLCARD_EDITION_ITEM recvPacket = Decoding<P_GC_USE_SKILLCARD_EDITION_ITEM>(ref decodingMessage, packet);
					
					ReceiveWallet(recvPacket.userWalletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_MAKE_ITEM:
				{
					P_GC_USE_MAKE_ITEM recvPacket = Decoding<P_GC_USE_MAKE_ITEM>(ref decodingMessage, packet);
					
					ReceiveWallet(recvPacket.userWalletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_REFRESH_POWDER_MALL:
				{
					P_GC_REFRESH_POWDER_MALL recvPacket = Decoding<P_GC_REFRESH_POWDER_MALL>(ref decodingMessage, packet);
					
					// Powder mall refresh, slot purchase and item purchase each update the wallet
					// and the powder mall state. The item purchase also requests mail again.
					ReceiveWallet(recvPacket.userWalletInfo);
					ReceiveUserPowderMallInfo(recvPacket.userPowderMallInfo);					
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_SLOT_POWDER_MALL:
				{
					P_GC_BUY_SLOT_POWDER_MALL recvPacket = Decoding<P_GC_BUY_SLOT_POWDER_MALL>(ref decodingMessage, packet);
					
					ReceiveWallet(recvPacket.userWalletInfo);
					ReceiveUserPowderMallInfo(recvPacket.userPowderMallInfo);					
					
					break;
				}
				
				
				case Packet_GC.PACKET_GC.GC_BUY_ITEM_POWDER_MALL:
				{
					P_GC_BUY_ITEM_POWDER_MALL recvPacket = Decoding<P_GC_BUY_ITEM_POWDER_MALL>(ref decodingMessage, packet);
					
					ReceiveWallet(recvPacket.userWalletInfo);
					
					
					ReceiveUserPowderMallInfo(recvPacket.userPowderMallInfo);					
					//파워 샵에서 구매함 POWDER
					Send_CG_USER_MAIL_LIST ();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_RECOMMEND_USER:
				{
					P_GC_RECOMMEND_USER recvPacket = Decoding<P_GC_RECOMMEND_USER>(ref decodingMessage, packet);
					
					//추천인 보상 우편 처리
					GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo);
					
					// An open community popup takes the result. Otherwise a toast uses
					// Recommender_nick_name, which is cleared afterwards.
					var popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY) as POPUP_common_popup_community;
					if(popup != null)
					{
						popup.OnFinishRecommendUser(recvPacket.recommendee_account_Seq);
					}
					else
					{
						PopupManager.ShowToast(string.Format(StringManager.Instance().GetString("RECOMMEND_REGISTER"), GameGlobal.Instance().Recommender_nick_name), POPUP_common_popup_resize_toast.TYPE.COMMON);
						GameGlobal.Instance().Recommender_nick_name = string.Empty;
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_RECOMMEND_INFO:
				{
					P_GC_USER_RECOMMEND_INFO recvPacket = Decoding<P_GC_USER_RECOMMEND_INFO>(ref decodingMessage, packet);
					
					// The community popup, when open, gets the raw list before the counting below.
					var popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY) as POPUP_common_popup_community;
					if(popup != null)
					{
						popup.SetUserRecommendInfo(recvPacket);
					}

					Dictionary<int, int> recommendCount = new Dictionary<int, int>();
					recommendCount.Clear();
					int count = 0;
					// Counts reached recommend achievements. For each recommended account with a
					// positive seq, every achievement whose achieve_level is at or below that
					// user's level adds 1 to count in either branch. Two users at levels 10 and 30
					// against achievements at 5 and 20 give 1 + 2 = 3.
					foreach (USER_RECOMMEND_INFO recommendInfo in recvPacket.recommendInfo) 
					{
						if(0 < recommendInfo.account_Seq)
						{
							// The local named exp holds the level returned by ExpToUserLevel, not
							// raw experience.
							int exp = DataManager.instance.ExpToUserLevel(recommendInfo.exp);
							foreach(RECOMMEND_ACHIEVE_INFO achieveInfo in DataManager.instance._recommend_achieve_info_list)
							{
								if(achieveInfo.achieve_level <= exp)
								{
									if(recommendCount.ContainsKey(achieveInfo.index) && count < recommendCount[achieveInfo.index])
									{
										recommendCount[achieveInfo.index]++;
										count++;
									}
									else
									{
										recommendCount[achieveInfo.index] = 1;
										count++;
									}
								}
							}
						}
					}
					
					// The count is stored per account. IsLobbyRecommendNew is raised only when a
					// saved count exists and is lower than the new one, so the first stored count
					// never raises it.
					string key = PlayerPrefsKey.RECOMMEND_COUNT(GameGlobal.Instance()._account_Seq);
					if(PlayerPrefs.HasKey(key))
					{
						int saveCount = PlayerPrefs.GetInt(key, 0);
						if(saveCount < count)
						{
							GameGlobal.Instance().IsLobbyRecommendNew = true;
						}
					}
					PlayerPrefs.SetInt(key, count);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TODAY_MAP_INFO:
				{
					P_GC_TODAY_MAP_INFO recvPacket = Decoding<P_GC_TODAY_MAP_INFO>(ref decodingMessage, packet);
					// Today's map index, limit time, mission limit, mission value and play count
					// are replaced together.
					GameGlobal.Instance()._dayMapIndex = recvPacket.dayMapIndex;
					GameGlobal.Instance()._dayMapLimitTime = recvPacket.limitDayMapTime;
					GameGlobal.Instance()._dayMapMissionMaxCount = recvPacket.dayMapMissionMaxCount;
					GameGlobal.Instance()._dayMapMissionValue = recvPacket.dayMapMissionValue;
					GameGlobal.Instance()._dayMapPlayCount = recvPacket.userTodayMapInfo.playcount;
					break;
				}
				case Packet_GC.PACKET_GC.GC_REWARD_RECOMMEND_ACHIEVE:
				{
					P_GC_REWARD_RECOMMEND_ACHIEVE recvPacket = Decoding<P_GC_REWARD_RECOMMEND_ACHIEVE>(ref decodingMessage, packet);
					
					var popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY) as POPUP_common_popup_community;
					if(popup != null)
					{
						// The popup is told before the reward mail is added.
						popup.OnFinishRecievedRecommendReward(recvPacket);
					}
					
					GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_RANK_SHIELD_LADDER:
				{
					P_GC_USE_RANK_SHIELD_LADDER recvPacket = Decoding<P_GC_USE_RANK_SHIELD_LADDER>(ref decodingMessage, packet);
					// Ladder shield use updates the wallet and the game record.
					ReceiveWallet(recvPacket.userWalletInfo);
					GameGlobal.Instance().gameRecordInfo = recvPacket.gameRecord;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_RANK_REWARD_SCORE:
				{
					P_GC_USE_RANK_REWARD_SCORE recvPacket = Decoding<P_GC_USE_RANK_REWARD_SCORE>(ref decodingMessage, packet);

					// The score reward is applied only on success: the record plus the reward mail
					// and the bonus mail.
					if(recvPacket.success)
					{
						GameGlobal.Instance().gameRecordInfo = recvPacket.gameRecord;
						GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo);
						GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo_Bonus);
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_RANK_REWARD_LADDER:
				{
					P_GC_USE_RANK_REWARD_LADDER recvPacket = Decoding<P_GC_USE_RANK_REWARD_LADDER>(ref decodingMessage, packet);
					
					// On success the ladder reward stores the record and every mail with a
					// positive seq.
					if(recvPacket.success)
					{
						GameGlobal.Instance().gameRecordInfo = recvPacket.gameRecord;
						
						for(int i = 0; i < recvPacket.userMailInfo.Length; ++i)
						{
							if(recvPacket.userMailInfo[i].seq <= 0)
								continue;
							
							GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo[i]);
						}
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_RANK_REWARD_ASSET:
				{
					P_GC_USE_RANK_REWARD_ASSET recvPacket = Decoding<P_GC_USE_RANK_REWARD_ASSET>(ref decodingMessage, packet);
					
					// The asset reward only changes the record, and only on success.
					if(recvPacket.success)
					{
						GameGlobal.Instance().gameRecordInfo = recvPacket.gameRecord;
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_UPDATE_USER_GUILD_INFO:
				{
					P_GC_UPDATE_USER_GUILD_INFO recvPacket = Decoding<P_GC_UPDATE_USER_GUILD_INFO>(ref decodingMessage, packet);
					// The user guild info is replaced whole.
					GameGlobal.Instance().userGuildInfo = recvPacket.guildInfo;
					break;
				}

				case Packet_GC.PACKET_GC.GC_REWARD_GUILD_COOP:
				{
					P_GC_REWARD_GUILD_COOP recvPacket = Decoding<P_GC_REWARD_GUILD_COOP>(ref decodingMessage, packet);
					// Co-op reward mails with a positive seq are added, then a fixed toast shows.
					GameGlobal.Instance().userGuildInfo = recvPacket.userGuildInfo;
					
					for(int i = 0; i < recvPacket.userMailInfo.Length; ++i)
					{
						if(recvPacket.userMailInfo[i].seq <= 0)
							continue;

						GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo[i]);
					}

					PopupManager.ShowToastID("s1907");
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_GUILD_PLAY_COUNT:
				{
					P_GC_BUY_GUILD_PLAY_COUNT recvPacket = Decoding<P_GC_BUY_GUILD_PLAY_COUNT>(ref decodingMessage, packet);
		
					// Buying guild play counts replaces the guild info and the wallet.
					GameGlobal.Instance().userGuildInfo = recvPacket.userGuildInfo;
					ReceiveWallet(recvPacket.walletInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_CUSTOM_EVENT_REWARD:
				{
					P_GC_CUSTOM_EVENT_REWARD recvPacket = Decoding<P_GC_CUSTOM_EVENT_REWARD>(ref decodingMessage, packet);
					// The custom event info is replaced and tentenRewardReceived is set.
					GameGlobal.Instance().customEventInfo = recvPacket.customEventInfo;
					GameGlobal.Instance().tentenRewardReceived = true;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_LOTTERY_EVENT_REWARD:
				{
					P_GC_LOTTERY_EVENT_REWARD recvPacket = Decoding<P_GC_LOTTERY_EVENT_REWARD>(ref decodingMessage, packet);
					USER_MAIL_INFO userMailInfo = recvPacket.userMailInfo;
					string titleString = Utility.ByteToString(recvPacket.strIndexTitle, -1);
					string contentString = Utility.ByteToString(recvPacket.strIndexContents, -1);
					
					// The megaphone carries the mail's item type, item ID and value followed by
					// the decoded title and content strings, in that order.
					ChatManager.Instance.SendMegaPhone(ChatManager.MEGAPHONE_TYPE.LOTTERY, new object[]{userMailInfo.itemType, userMailInfo.iteminfo_ID, userMailInfo.itemValue, titleString, contentString});
					
					Send_CG_USER_MAIL_LIST ();
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_REFRESH_WEB_DATA:
				{
					// Each refresh type re-issues one web request from the set sent after login. A
					// type not listed triggers nothing.
					P_GC_REFRESH_WEB_DATA recvPacket = Decoding<P_GC_REFRESH_WEB_DATA>(ref decodingMessage, packet);
					
					//GC_REFRESH_WEB_DATA recieve
					if(recvPacket.webRefreshType == (int)Define.WEB_REFRESH_TYPE.PRODUCT_BONUS)
					{
						GameGlobal.Instance().AllMall.SendGetWebDataProductBonus();
						GameGlobal.Instance().AllMall.SendGetUserProductBonusList();
					}
					else if(recvPacket.webRefreshType == (int)Define.WEB_REFRESH_TYPE.ALL_MALL_INFO)
					{
						GameGlobal.Instance().AllMall.SendGetAllMallList();
					}
					else if(recvPacket.webRefreshType == (int)Define.WEB_REFRESH_TYPE.DISPLAY_IMAGE_INFO)
					{
						WebDataManager.instance.SendMiscPostDisplayImageList();
					}
					else if(recvPacket.webRefreshType == (int)Define.WEB_REFRESH_TYPE.MISSION)
					{
						GameGlobal.Instance()._missionManager.WebGetMissionDatas();
					}
					else if(recvPacket.webRefreshType == (int)Define.WEB_REFRESH_TYPE.SKILLMIX_HOTTIME)
					{
						WebDataManager.instance.SendGetSkillMixHottime();
					}
					else if(recvPacket.webRefreshType == (int)Define.WEB_REFRESH_TYPE.ITEM_GET_INFO)
					{
						WebDataManager.instance.SendItemGetInfo();
					}
					else if(recvPacket.webRefreshType == (int)Define.WEB_REFRESH_TYPE.USER_GUIDE_POPUP)
					{
						MLog.Log("유저정보팝업 정보 갱신하그라");
						WebDataManager.instance.SendUserGuidePopup();
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_UI_LOCK_INFO:	
				{
					// Nothing is decoded, so this packet is not forwarded after the switch.
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_TIMEBOX:	
				{
					P_GC_USE_TIMEBOX recvPacket = Decoding<P_GC_USE_TIMEBOX>(ref decodingMessage, packet);
					
					// Time box use replaces the equipped time box and the consumed other item.
					GameGlobal.Instance().Inventory._userEquipTimeBox = recvPacket.userEquipTimeBox;
					GameGlobal.Instance().Inventory.UpdateOtherItem(recvPacket.userItemOther);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_REWARD_TIMEBOX:	
				{
					// The time box reward reply only decodes and forwards.
					P_GC_REWARD_TIMEBOX recvPacket = Decoding<P_GC_REWARD_TIMEBOX>(ref decodingMessage, packet);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_GIFTPOINT_TIMEBOX:	
				{
					P_GC_USE_GIFTPOINT_TIMEBOX recvPacket = Decoding<P_GC_USE_GIFTPOINT_TIMEBOX>(ref decodingMessage, packet);
					
					// The gift point time box replaces the equipped time box and the wallet.
					GameGlobal.Instance().Inventory._userEquipTimeBox = recvPacket.userEquipTimeBox;
					
					ReceiveWallet(recvPacket.userWalletInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_LOCK_USER_ITEM_CHARACTER:	
				{
					P_GC_LOCK_USER_ITEM_CHARACTER recvPacket = Decoding<P_GC_LOCK_USER_ITEM_CHARACTER>(ref decodingMessage, packet);
					
					// The lock flag is written to the character that GetCharacter returns for the
					// seq.
					var character = GameGlobal.Instance().Inventory.GetCharacter(recvPacket.userItemSeq);
					character.isLock = recvPacket.isLock;
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_LOCK_USER_ITEM_SKILL:	
				{
					P_GC_LOCK_USER_ITEM_SKILL recvPacket = Decoding<P_GC_LOCK_USER_ITEM_SKILL>(ref decodingMessage, packet);
					
					// Every skill card with the matching seq gets the lock flag; the loop does not
					// stop at the first one.
					for(int i = 0; i < GameGlobal.Instance().Inventory._skillCardList.Count; i++)
					{
						var skillCard = GameGlobal.Instance().Inventory._skillCardList[i];
						
						if(skillCard.seq == recvPacket.userItemSeq)
						{
							skillCard.isLock = recvPacket.isLock;
						}
					}

					break;
				}
				
				case Packet_GC.PACKET_GC.GC_LOCK_USER_ITEM_GOODS:	
				{
					P_GC_LOCK_USER_ITEM_GOODS recvPacket = Decoding<P_GC_LOCK_USER_ITEM_GOODS>(ref decodingMessage, packet);
					
					// The goods lock is set on the entry GetGoods returns.
					var goodsInfo = GameGlobal.Instance().Inventory.GetGoods(recvPacket.userItemSeq);
					goodsInfo._isLock = recvPacket.isLock;
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_ENCHANT_SKILL:
				{
					P_GC_ENCHANT_SKILL recvPacket = Decoding<P_GC_ENCHANT_SKILL>(ref decodingMessage, packet);
					// Skill enchant applies the wallet. The enchanted card's data is only logged
					// here.
					ReceiveWallet (recvPacket.walletInfo);
					
					MLog.Log("GC_ENCHANT_SKILL - enchantAbilityId:" + recvPacket.userItemInfo.enchantAbilityID + ", enchantCount:" + recvPacket.userItemInfo.enchantCount
						+ ", exp:" + recvPacket.userItemInfo.enchant_exp);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_ENCHANT_SKILL_ABILITY_CHANGE:
				{
					P_GC_ENCHANT_SKILL_ABILITY_CHANGE recvPacket = Decoding<P_GC_ENCHANT_SKILL_ABILITY_CHANGE>(ref decodingMessage, packet);
					
					// The ability change reply is only logged before forwarding.
					MLog.Log("GC_ENCHANT_SKILL_ABILITY_CHANGE - enchantAbilityId:" + recvPacket.userItemInfo.enchantAbilityID + ", enchantCount:" + recvPacket.userItemInfo.enchantCount
						+ ", exp:" + recvPacket.userItemInfo.enchant_exp);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_DONATE_GUILD_COIN:
				{
					P_GC_DONATE_GUILD_COIN recvPacket = Decoding<P_GC_DONATE_GUILD_COIN>(ref decodingMessage, packet);

					// Coin donation adds the returned item and the reward mail. It updates
					// donation point and count when the owner info is loaded, and guild exp when
					// the guild info is loaded.
					GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.userItemOther);
					GameGlobal.Instance().Inventory.AddMail(recvPacket.rewardMailInfo);
					
					if(GuildManager.instance._ownerInfo != null)
					{
						GuildManager.instance._ownerInfo.donate_point = recvPacket.donate_Point;
						GuildManager.instance._ownerInfo.guildCoin_donate_count = recvPacket.donate_Count;
					}
					
					if(GuildManager.instance._ownerGuildInfo != null)
					{
						GuildManager.instance._ownerGuildInfo.guild_exp = recvPacket.guildExp;
					}

					// The toast shows the exp from the common reward entry of type
					// GUILD_COIN_DONATE.
					GUILD_COMMON_REWARD rewardInfo = DataManager.instance._guildCommonRewardList.Find( a => a.type == (int)Define.GUILD_COMMON_REWARD_INFO.GUILD_COIN_DONATE);
					PopupManager.ShowToastID(StringManager.Instance().Format("s_guild_donate_toast", rewardInfo.exp));
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USER_GUILD_SHOP_INFO:
				{
					P_GC_USER_GUILD_SHOP_INFO recvPacket = Decoding<P_GC_USER_GUILD_SHOP_INFO>(ref decodingMessage, packet);
					
					GameGlobal.Instance().EquipInfo.userGuildShop = recvPacket.userGuildShop;
					GameGlobal.Instance().Inventory.UpdateOtherItem(recvPacket.guildCoinInfo);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_DONATE_GUILD_SHOP:
				{
					P_GC_DONATE_GUILD_SHOP recvPacket = Decoding<P_GC_DONATE_GUILD_SHOP>(ref decodingMessage, packet);
					
					GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.userItemOther);
					GameGlobal.Instance().Inventory.AddMail(recvPacket.rewardMailInfo);
					
					// The donated amount is the new point total minus the old one, or minus 0 when
					// no owner info is loaded. It is computed before the overwrite below: 150
					// after 120 gives 30.
					long donateCount = recvPacket.donate_Point - (GuildManager.instance._ownerInfo != null ? GuildManager.instance._ownerInfo.donate_point : 0);
					
					if(GuildManager.instance._ownerInfo != null)
					{
						GuildManager.instance._ownerInfo.donate_point = recvPacket.donate_Point;
					}
					
					if(GuildManager.instance._guildUserDonateInfo != null)
					{
						// shopCount rises by one per donation when the donate info is loaded.
						GuildManager.instance._guildUserDonateInfo.shopCount++;
					}
					
					PopupManager.ShowToastID(StringManager.Instance().Format("result_guildshop_donate", 
					                                                             donateCount,
					                                                             StringManager.Instance().GetItemCountString(
					                                                             	(Define.ITEM_TYPE)recvPacket.rewardMailInfo.itemType,
					                                                                recvPacket.rewardMailInfo.itemValue, 
					                                                                recvPacket.rewardMailInfo.iteminfo_ID))
					                             );
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_BUY_GUILD_SHOP:
				{
					P_GC_BUY_GUILD_SHOP recvPacket = Decoding<P_GC_BUY_GUILD_SHOP>(ref decodingMessage, packet);
					
					GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.userItemInfo);
					
					if(recvPacket.guildShopType == (int)Define.GUILD_SHOP_TYPE.GUILD_SHOP_BUFF)
					{
						// For a buff purchase, the buff's table entry is looked up by the product
						// ID to name it in the popup.
						var guildShopInfoBuff = DataManager.instance._guildShopInfoBuffList.Find(guildShop => guildShop.id == recvPacket.userGuildShop.productID);
								
						// The first slot that already holds this seq, or the first empty slot (seq
						// 0), whichever comes first, gets the new entry. If every slot is filled
						// with other seqs, nothing is stored.
						for(int i = 0; i < GameGlobal.Instance().EquipInfo.userGuildShop.Length; i++)
						{
							if(GameGlobal.Instance().EquipInfo.userGuildShop[i].seq == recvPacket.userGuildShop.seq)
							{
								GameGlobal.Instance().EquipInfo.userGuildShop[i] = recvPacket.userGuildShop;
								break;
							}
							else if(GameGlobal.Instance().EquipInfo.userGuildShop[i].seq == 0)
							{
								GameGlobal.Instance().EquipInfo.userGuildShop[i] = recvPacket.userGuildShop;
								break;
							}
						}

						PopupManager.ShowPopupEx(new PopupInfo{ popupType = PopupManager.POPUPTYPE.OK, 
							message = StringManager.Instance().Format("guildshop_buy_success", 
							                                          StringManager.GetDisplayString(guildShopInfoBuff.nameStringIndex)) });
					}
					else if(recvPacket.guildShopType == (int)Define.GUILD_SHOP_TYPE.GUILD_SHOP_NORMAL)
					{
						// A normal purchase arrives as a mail; the popup names the reward item
						// from the normal shop table.
						GameGlobal.Instance().Inventory.AddMail(recvPacket.userMailInfo);
						
						var guildShopInfoNormal = DataManager.instance._guildShopInfoNormalList.Find(a => a.id == recvPacket.userGuildShop.productID);
						
						PopupManager.ShowPopupEx(new PopupInfo{ popupType = PopupManager.POPUPTYPE.OK, 
							message = StringManager.Instance().Format("guildshop_buy_success", 
							                                          StringManager.Instance().GetItemCountString(guildShopInfoNormal.rewardItem )) });
					}
						
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_CHARGE_GUILD_EMBLEM:
				{
					P_GC_CHARGE_GUILD_EMBLEM recvPacket = Decoding<P_GC_CHARGE_GUILD_EMBLEM>(ref decodingMessage, packet);
					
					// Emblem charge adds the returned item and reward mail and updates the charge
					// point when the emblem info is loaded.
					GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvPacket.userItemInfo);
					GameGlobal.Instance().Inventory.AddMail(recvPacket.rewardMailInfo);
					
					if(GuildManager.instance._guildEmblemInfo != null)
					{
						GuildManager.instance._guildEmblemInfo.emblemChargePoint = recvPacket.charge_point;
					}

					GUILD_COMMON_REWARD rewardInfo = DataManager.instance._guildCommonRewardList.Find( a => a.type == (int)Define.GUILD_COMMON_REWARD_INFO.GUILD_EMBLEM_CHARGE);
					// The toast shows emblemChargePoint from the GUILD_EMBLEM_CHARGE reward entry.
					PopupManager.ShowToastID("result_emblem_charge", rewardInfo.emblemChargePoint);

					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_GUILD_EMBLEM:
				{
					P_GC_USE_GUILD_EMBLEM recvPacket = Decoding<P_GC_USE_GUILD_EMBLEM>(ref decodingMessage, packet);
					
					// Emblem IDs are 1-based for the arrays: ID 3 writes index 2 of guildEmblemID
					// and guildEmblemLimitTime. DicEmblemInfo is keyed by the ID itself.
					GameGlobal.Instance().EquipInfo.guildEmblemID[recvPacket.emblemID-1] = recvPacket.emblemID;
					GameGlobal.Instance().EquipInfo.guildEmblemLimitTime[recvPacket.emblemID-1] = recvPacket.limitTime;
					
					// The emblem level is taken from the current guild level.
					GameGlobal.Instance().EquipInfo.guildEmblemLevel = GuildManager.instance.GetGuildLevel();
					
					if(GuildManager.instance._guildEmblemInfo != null)
					{
						GuildManager.instance._guildEmblemInfo.DicEmblemInfo[recvPacket.emblemID].limitTime = recvPacket.limitTime;
						GuildManager.instance._guildEmblemInfo.emblemChargePoint= recvPacket.charge_point;
					}

					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_APPLY:	
				{
					// The tournament apply and reward replies only decode and forward.
					P_GC_TOURNAMENT_APPLY recvPacket = Decoding<P_GC_TOURNAMENT_APPLY>(ref decodingMessage, packet);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_REWARD:
				{
					P_GC_TOURNAMENT_REWARD recvPacket = Decoding<P_GC_TOURNAMENT_REWARD>(ref decodingMessage, packet);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_INFO:
				{
					P_GC_TOURNAMENT_INFO recvPacket = Decoding<P_GC_TOURNAMENT_INFO>(ref decodingMessage, packet);

					// A missing tournament record is created first, so the rest of this case
					// always has one to fill.
					if(GameGlobal.Instance().tournamentInfo == null)
						GameGlobal.Instance().tournamentInfo = new TOURNAMENT_INFO();
					
					if(GameGlobal.Instance().tournamentInfo != null)
					{
						GameGlobal.Instance().tournamentInfo.info = recvPacket;
						var rewardMap = GameGlobal.Instance().tournamentInfo.rewardList;
						// The first receipt builds the reward map as 9 entries of 5 items each
						// from the packet's rewards. Later receipts overwrite those 45 entries in
						// place, and isFirstRecieve records which path was taken.
						if(GameGlobal.Instance().tournamentInfo.isFirstRecieve == false)
						{
							for(int i=0; i<9; ++i)
							{
								rewardMap.Add(i, new List<REWARD_ITEM_INFO>());
								for(int j=0; j<5; ++j)
								{
									rewardMap[i].Add(new REWARD_ITEM_INFO{ 
										reward_ItemType = recvPacket.rewards[i][j].itemType,
										reward_iteminfoID = recvPacket.rewards[i][j].itemInfoID,
										reward_iteminfo_value = recvPacket.rewards[i][j].itemValue});

								}	
							}
							GameGlobal.Instance().tournamentInfo.isFirstRecieve = true;
						}
						else
						{
							for(int i=0; i<9; ++i)
							{
								for(int j=0; j<5; ++j)
								{
									rewardMap[i][j].reward_ItemType = recvPacket.rewards[i][j].itemType;
									rewardMap[i][j].reward_iteminfoID = recvPacket.rewards[i][j].itemInfoID;
									rewardMap[i][j].reward_iteminfo_value = recvPacket.rewards[i][j].itemValue;
								}
							}
						}
				
						var scene = GameGlobal.Instance().GetCurrentScene();
						// In tournament lobby, room or reward scenes, a locked popup sends the
						// player back to the lobby.
						if(scene == GameGlobal.SCENE.SCENE_TOURNAMENT_LOBBY || scene == GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM 
							|| scene == GameGlobal.SCENE.SCENE_TOURNAMENT_REWARD) 
						{
							var popup = new PopupInfo();
							popup.popupType = PopupManager.POPUPTYPE.OK;
							popup.message = StringManager.Instance().GetString("Tournament_42");
							popup.isLock = true;
							popup.okAction = () => { GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false); };
							PopupManager.ShowPopupEx(popup);
						}

						// CheckStageUpdate runs after the new info is stored. The match table is
						// then requested for the stage tournamentInfo reports.
						GameGlobal.Instance().CheckStageUpdate();
						
						Send_CG_TOURNAMENT_MATCHTABLE_INFO(GameGlobal.Instance().tournamentInfo.stage);
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_PLAYER_INFO:	
				{
					P_GC_TOURNAMENT_PLAYER_INFO recvPacket = Decoding<P_GC_TOURNAMENT_PLAYER_INFO>(ref decodingMessage, packet);
					// Player info, match tables and the winner are stored only while
					// tournamentInfo.info is set. Tournament cancel clears it, after which these
					// replies are forwarded but not stored.
					if(GameGlobal.Instance().tournamentInfo.info != null)
					{
						GameGlobal.Instance().tournamentInfo._tournamentPlayInfo = recvPacket;
						// Tournament pushes are switched on once the player info is stored.
						LocalPushController.SetPushOnTournament();
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_MATCHTABLE_INFO:
				{
					P_GC_TOURNAMENT_MATCHTABLE_INFO recvPacket = Decoding<P_GC_TOURNAMENT_MATCHTABLE_INFO>(ref decodingMessage, packet);
					if(GameGlobal.Instance().tournamentInfo.info != null)
					{
						GameGlobal.Instance().tournamentInfo.matchTableInfo = recvPacket;
					}

					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_MATCHTABLE_IN_GROUP:		// 토너먼트 조 리스트
				{
					P_GC_TOURNAMENT_MATCHTABLE_IN_GROUP recvPacket = Decoding<P_GC_TOURNAMENT_MATCHTABLE_IN_GROUP>(ref decodingMessage, packet);
					if(GameGlobal.Instance().tournamentInfo.info != null)
					{
						GameGlobal.Instance().tournamentInfo.matchTableInGroup = recvPacket;
						// In the match scene the match GUI is rebuilt. In observer mode the client
						// moves to that scene and leaves observer mode. In the game scene, outside
						// the tutorial, the tournament is marked finished in game and the client
						// returns to the tournament room.
						if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_TOURNAMENT_MATCH)
						{
							GUIManager.Instance._goCurrentRootUI.GetComponent<GUItournamentMatch>().Initialize();
						}
						else if(GameGlobal.Instance().isObserverMode)
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TOURNAMENT_MATCH);
							GameGlobal.Instance().isObserverMode = false;
						}
						else if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME && !GameGlobal.Instance().isObserverMode && !GameGlobal.Instance().isIngameTutorial)
						{
							GameGlobal.Instance().tournamentInfo._isIngameFinish = true;
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM);
						}
					}


					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_WINNER:
				{
					P_GC_TOURNAMENT_WINNER recvPacket = Decoding<P_GC_TOURNAMENT_WINNER>(ref decodingMessage, packet);
					if(GameGlobal.Instance().tournamentInfo.info != null)
					{
						// The winner is stored and the reward scene opened unless it is already
						// current.
						GameGlobal.Instance().tournamentInfo.winner = recvPacket;
						if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_TOURNAMENT_REWARD)
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TOURNAMENT_REWARD);
						}
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_NOTICE_DEFAULT_WIN:
				{
					P_GC_TOURNAMENT_NOTICE_DEFAULT_WIN recvPacket = Decoding<P_GC_TOURNAMENT_NOTICE_DEFAULT_WIN>(ref decodingMessage, packet);
					if(GameGlobal.Instance().tournamentInfo.info != null)
					{
						// haveDefaultWin maps to TMR_WIN and false to TMR_LOSE.
						GameGlobal.Instance().tournamentInfo._tournamentPlayInfo.matchResult = recvPacket.haveDefaultWin ? (int)Define.TOURNAMENT_MATCH_RESULT.TMR_WIN : (int)Define.TOURNAMENT_MATCH_RESULT.TMR_LOSE;
					}
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_NOTICE_WINNER:
				{
					P_GC_TOURNAMENT_NOTICE_WINNER recvPacket = Decoding<P_GC_TOURNAMENT_NOTICE_WINNER>(ref decodingMessage, packet);
					// The winner notice and opponent replies only decode and forward.
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_GET_OPPONENT:	
				{
					P_GC_TOURNAMENT_GET_OPPONENT recvPacket = Decoding<P_GC_TOURNAMENT_GET_OPPONENT>(ref decodingMessage, packet);

					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_CANCEL:	
				{
					P_GC_TOURNAMENT_CANCEL recvPacket = Decoding<P_GC_TOURNAMENT_CANCEL>(ref decodingMessage, packet);
					
					// Only the info is cleared, which stops the info-gated cases above from
					// storing. The notice popup is skipped in the game and minigame scenes.
					GameGlobal.Instance().tournamentInfo.info = null;
					
					if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME && GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_MINIGAME)
					{
						PopupManager.ShowPopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("Tournament_93")});
					}
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_MINIGAME_START:
				{
					P_GC_MINIGAME_START recvPacket = Decoding<P_GC_MINIGAME_START>(ref decodingMessage, packet);
					// Minigame start replaces miniGameInfo; the end, reward and pause replies
					// below only decode and forward.
					GameGlobal.Instance().miniGameInfo = recvPacket.userMiniGameInfo;
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_MINIGAME_END:	
				{
					P_GC_MINIGAME_END recvPacket = Decoding<P_GC_MINIGAME_END>(ref decodingMessage, packet);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_MINIGAME_REWARD:	
				{
					P_GC_MINIGAME_REWARD recvPacket = Decoding<P_GC_MINIGAME_REWARD>(ref decodingMessage, packet);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_MINIGAME_PAUSE:	
				{
					P_GC_MINIGAME_PAUSE recvPacket = Decoding<P_GC_MINIGAME_PAUSE>(ref decodingMessage, packet);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_MINIGAME_SCORE:
				{
					P_GC_MINIGAME_SCORE recvPacket = Decoding<P_GC_MINIGAME_SCORE>(ref decodingMessage, packet);

					// A score reply moves the client into the minigame scene if needed before
					// storing the score.
					if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_MINIGAME)
					{
						GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_MINIGAME);
					}
					GameGlobal.Instance().MinigameScore = recvPacket.score;
					break;
				}		
				
				case Packet_GC.PACKET_GC.GC_CHEAT_COMMAND:
				{
					// The cheat command reply only decodes and forwards.
					P_GC_CHEAT_COMMAND recvPacket = Decoding<P_GC_CHEAT_COMMAND>(ref decodingMessage, packet);
					
					break;
				}  
				
				case Packet_GC.PACKET_GC.GC_SKILLMIX_MILEAGE_REWARD:
				{
					P_GC_SKILLMIX_MILEAGE_REWARD recvPacket = Decoding<P_GC_SKILLMIX_MILEAGE_REWARD>(ref decodingMessage, packet);
					// Skill mix mileage updates the wallet and asks for mail again.
					ReceiveWallet ( recvPacket.walletInfo );
					
					Send_CG_USER_MAIL_LIST();
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_USE_MY_CARD_PACK:
				{
					P_GC_USE_MY_CARD_PACK recvPacket = Decoding<P_GC_USE_MY_CARD_PACK>(ref decodingMessage, packet);
					// The card pack's skill card is added without a seq check before the wallet is
					// applied.
					GameGlobal.Instance().Inventory.AddSkillCard( recvPacket.skillcard);
					ReceiveWallet ( recvPacket.walletInfo );
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_HALL_OF_FAME_REWARD_LIST:	
				{
					// The hall of fame list only decodes; the reward reply adds its mail.
					P_GC_HALL_OF_FAME_REWARD_LIST recvPacket = Decoding<P_GC_HALL_OF_FAME_REWARD_LIST>(ref decodingMessage, packet);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_HALL_OF_FAME_REWARD:	
				{
					P_GC_HALL_OF_FAME_REWARD recvPacket = Decoding<P_GC_HALL_OF_FAME_REWARD>(ref decodingMessage, packet);
					GameGlobal.Instance().Inventory.AddMail(recvPacket.rewardMailInfo);
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_TOURNAMENT_TOP_RECORD:	
				{
					var recvPacket = Decoding<P_GC_TOURNAMENT_TOP_RECORD>(ref decodingMessage, packet);
					
					// Replay from the start is set before the web request. The callback then
					// combines the web reply with this packet's record.
					ObserverHelper._playFromBegnning = true;
					// The replay room comes from the record and the chat server from the web reply.
					WebNetworkMgr.instance.SendGetObserverServerInfo((PacketWrapper webPacket) => 
						{
							ReceiveGetObserverServerInfo(webPacket, recvPacket);
						}, GameGlobal.Instance().OwnerInfo.accountSeq);
					
					break;
				}
				
				case Packet_GC.PACKET_GC.GC_UPDATE_TITLE_INFO:	
				{
					P_GC_UPDATE_TITLE_INFO recvPacket = Decoding<P_GC_UPDATE_TITLE_INFO>(ref decodingMessage, packet);
					// The title info reply only decodes and forwards.
					break;
				}
				
				// "리그대회"
				case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_INFO:	
				{
					// With time info already known, the player info, the match table for the
					// packet's stage and, during the tournament, the rank ladder are requested
					// before anything else is stored.
					P_GC_LEAGUE_TOURNAMENT_INFO recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_INFO>(ref decodingMessage, packet);
					
					if(GameGlobal.Instance()._leagueTournamentInfo != null && GameGlobal.Instance()._leagueTournamentInfo.timeInfo != null)
					{
						Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
						Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(recvPacket.stage);
		
						if(GameGlobal.Instance()._leagueTournamentInfo.state == Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT)
						{
							Instance().Send_CG_LEAGUE_TOURNAMENT_RANK_LADDER_INFO();
						}
					}
					
					// Picks the first time table entry that starts today and whose window covers
					// now. The window runs from 10 before registration start to 10 after result
					// guide end, each offset by NowDayTime; NowDayTime 1000 and registStartTime 50
					// skip it until now reaches 1040.
					for(int i=0; i<DataManager.instance._leagueTournamentTimeInfoList.Count; ++i)
					{
						var timeInfo = DataManager.instance._leagueTournamentTimeInfoList[i];
						
						if((Define.Week)TimeManager.NowDayOfWeek() != (Define.Week)timeInfo.startWeek)
							continue;
						
						if(timeInfo.registStartTime + TimeManager.NowDayTime() - 10 > TimeManager.GetCurrntUTCTime())
							continue;
						
						if(timeInfo.resultGuideEndTime + TimeManager.NowDayTime() + 10 < TimeManager.GetCurrntUTCTime())
							continue;
						
						LEAGUE_TOURNAMENT_TIME_INFO infoTemp = new LEAGUE_TOURNAMENT_TIME_INFO();
						
						// The chosen entry is copied with every time shifted by NowDayTime.
						// Registration end is moved 10 earlier, and the copy becomes the league's
						// time info.
						infoTemp.userCount = timeInfo.userCount;
						infoTemp.matchingWaitTime = timeInfo.matchingWaitTime;
						infoTemp.startWeek = timeInfo.startWeek;
						infoTemp.registStartTime = timeInfo.registStartTime + TimeManager.NowDayTime();
						infoTemp.registEndTime = timeInfo.registEndTime + TimeManager.NowDayTime()-10;
						infoTemp.matchStartTime = timeInfo.matchStartTime + TimeManager.NowDayTime();
						infoTemp.matchEndTime = timeInfo.matchEndTime + TimeManager.NowDayTime();
						
						for(int j=0; j<timeInfo.stageStartTime.Length; ++j)
						{
							infoTemp.stageStartTime[j] = timeInfo.stageStartTime[j] + TimeManager.NowDayTime();
							infoTemp.stageEndTime[j] = timeInfo.stageEndTime[j] + TimeManager.NowDayTime();
						}
						
						infoTemp.resultGuideStartTime = timeInfo.resultGuideStartTime + TimeManager.NowDayTime();
						infoTemp.resultGuideEndTime = timeInfo.resultGuideEndTime + TimeManager.NowDayTime();
						
						if(GameGlobal.Instance()._leagueTournamentInfo == null)
						{
							GameGlobal.Instance()._leagueTournamentInfo = new LEAGUE_TOURNAMENT_INFO();
						}
						MLog.Log("---- 리그 토너먼트 시간 세팅 완료!!!! ----");
						GameGlobal.Instance()._leagueTournamentInfo.timeInfo = infoTemp;
						break;
					}

					// In the tournament lobby, league room or league reward scenes, a locked popup
					// sends the player back to the lobby.
					var beforeScene = GameGlobal.Instance().GetCurrentScene();
					if(beforeScene == GameGlobal.SCENE.SCENE_TOURNAMENT_LOBBY || 
					   beforeScene == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM || 
						beforeScene == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_REWARD) 
					{
						var popup = new PopupInfo();
						popup.popupType = PopupManager.POPUPTYPE.OK;
						popup.message = StringManager.Instance().GetString("Tournament_42");
						popup.isLock = true;
						popup.okAction = () => { GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false); };
						PopupManager.ShowPopupEx(popup);
					}
					
					// The league record is created when missing, whether or not a time entry
					// matched above.
					if(GameGlobal.Instance()._leagueTournamentInfo == null)
					{
						GameGlobal.Instance()._leagueTournamentInfo = new LEAGUE_TOURNAMENT_INFO();
					}
					
					// The info is stored before the stage update and the match table request, so
					// those run against the received info.
					GameGlobal.Instance()._leagueTournamentInfo.info = recvPacket;
					
					// The stage update and match table request run after the info is stored. The
					// rank ladder is requested during the tournament, as in the pre-check at the
					// top.
					GameGlobal.Instance().CheckLeagueTournamentStageUpdate();
					Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(GameGlobal.Instance()._leagueTournamentInfo.stage);
					
					if(GameGlobal.Instance()._leagueTournamentInfo.state == Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT)
					{
						Instance().Send_CG_LEAGUE_TOURNAMENT_RANK_LADDER_INFO();
					}
					
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_PLAYER_INFO:	
				{
					P_GC_LEAGUE_TOURNAMENT_PLAYER_INFO recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_PLAYER_INFO>(ref decodingMessage, packet);
					// League player info, match tables and the winner are stored only while the
					// league info is set.
					if(GameGlobal.Instance()._leagueTournamentInfo.info != null)
					{
						GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo = recvPacket;
					}
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_APPLY:	
				{
					P_GC_LEAGUE_TOURNAMENT_APPLY recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_APPLY>(ref decodingMessage, packet);
					
					ReceiveWallet( recvPacket.walletInfo );
					
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO:
				{
					P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO>(ref decodingMessage, packet);
					
					if(GameGlobal.Instance()._leagueTournamentInfo.info != null)
					{
						GameGlobal.Instance()._leagueTournamentInfo.matchTableInfo = recvPacket;
					}

					break;
				}
				
			case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP:		// 토너먼트 조 리스트
				{
					P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP>(ref decodingMessage, packet);
					
					// League match tables rebuild the open match or final match GUI.
					if(GameGlobal.Instance()._leagueTournamentInfo.info != null)
					{
						GameGlobal.Instance()._leagueTournamentInfo.matchTableInGroup = recvPacket;
						
						if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_MATCH)
						{
							GUIManager.Instance._goCurrentRootUI.GetComponent<GUILeagueTournamentMatch>().Initialize();
						}
						else if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_FINAL_MATCH)
						{
							GUIManager.Instance._goCurrentRootUI.GetComponent<GUILeagueTournamentFinalMatch>().Initialize();
						}
						else if(GameGlobal.Instance().isObserverMode)
						{
							// Leaving observer mode goes to the final match scene in the final
							// stage and to the match scene otherwise.
							if(GameGlobal.Instance()._leagueTournamentInfo.IsFinalStage())
							{
								GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_FINAL_MATCH);
							}
							else
							{
								GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_MATCH);
							}
							GameGlobal.Instance().isObserverMode = false;
						}
						else if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME && !GameGlobal.Instance().isObserverMode && !GameGlobal.Instance().isIngameTutorial)
						{
							// In the game scene, outside the tutorial, the league is marked
							// finished in game and the client returns to the league room.
							GameGlobal.Instance()._leagueTournamentInfo._isIngameFinish = true;
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM);
						}
					}
					
					break;
				}

			case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_NOTICE_DEFAULT_WIN:
				{
					P_GC_LEAGUE_TOURNAMENT_NOTICE_DEFAULT_WIN recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_NOTICE_DEFAULT_WIN>(ref decodingMessage, packet);

					// The default win notice is decoded and forwarded without changing league
					// state.
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_NOTICE_WINNER:
				{
					P_GC_LEAGUE_TOURNAMENT_NOTICE_WINNER recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_NOTICE_WINNER>(ref decodingMessage, packet);
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_WINNER:
				{
					P_GC_LEAGUE_TOURNAMENT_WINNER recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_WINNER>(ref decodingMessage, packet);
					if(GameGlobal.Instance()._leagueTournamentInfo.info != null)
					{
						// The winner is stored and the league reward scene opened unless it is
						// already current.
						GameGlobal.Instance()._leagueTournamentInfo.winner = recvPacket;
						if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_REWARD)
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_REWARD);
						}
					}
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_GET_OPPONENT:	
				{
					P_GC_LEAGUE_TOURNAMENT_GET_OPPONENT recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_GET_OPPONENT>(ref decodingMessage, packet);
					
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_RANK_LADDER_INFO:	
				{
					P_GC_LEAGUE_TOURNAMENT_RANK_LADDER_INFO recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_RANK_LADDER_INFO>(ref decodingMessage, packet);
					
					if(GameGlobal.Instance()._leagueTournamentInfo != null && GameGlobal.Instance()._leagueTournamentInfo.info != null)
					{
						GameGlobal.Instance()._leagueTournamentInfo._rankLadderInfo = recvPacket;
					}
					
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_CANCEL:	
				{
					P_GC_LEAGUE_TOURNAMENT_CANCEL recvPacket = Decoding<P_GC_LEAGUE_TOURNAMENT_CANCEL>(ref decodingMessage, packet);
					
					// League cancel drops the whole league record, not just its info. The popup is
					// skipped in the game and minigame scenes.
					GameGlobal.Instance()._leagueTournamentInfo = null;
					
					if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME && GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_MINIGAME)
					{
						PopupManager.ShowPopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("Tournament_93")});
					}
					
					break;
				}
				
			// "배틀로얄" 추가
			case Packet_GC.PACKET_GC.GC_INTERLEAGUE_NATION_SELECT:	
				{
					var recvPacket = Decoding<P_GC_INTERLEAGUE_NATION_SELECT>(ref decodingMessage, packet);
					// A league ID already present keeps its existing entry; only a new league is
					// added before UpdateUserData runs.
					var internationalLeague = GameGlobal.Instance().UserInterleagueDatas.Find(a => a.league_id == recvPacket._interleague_data.league_id);
					
					if(internationalLeague == null)
					{
						GameGlobal.Instance().UserInterleagueDatas.Add(recvPacket._interleague_data);
						InterleagueManager.instance.UpdateUserData();
					}
					
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_INTERLEAGUE_RECORD_UPDATED:	
				{
					var recvPacket = Decoding<P_GC_INTERLEAGUE_RECORD_UPDATED>(ref decodingMessage, packet);
					
					// The updated record replaces the entry with the same league ID or is appended
					// when none exists.
					var index = GameGlobal.Instance().UserInterleagueDatas.FindIndex(a => a.league_id == recvPacket._interleague_data.league_id);
					
					if(index != -1)
					{
						GameGlobal.Instance().UserInterleagueDatas[index] = recvPacket._interleague_data;
					}
					else
					{
						GameGlobal.Instance().UserInterleagueDatas.Add( recvPacket._interleague_data);
					}
					
					// After the update, the display count resets to 0 so the record shows first.
					InterleagueManager.instance.UpdateUserData();
					
					// 관심국가 전적 우선 갱신
					InterleagueManager.instance._interleagueDisplayCount = 0;
					
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_INTERLEAGUE_INFO:	
				{
					var recvPacket = Decoding<P_GC_INTERLEAGUE_INFO>(ref decodingMessage, packet);
					
					// League info is upserted by ID, and AdjustInfo runs after the list changes.
					var index = InterleagueManager.instance._lstInfo.FindIndex(a => a.id == recvPacket.data.id);
					
					if(index != -1)
					{
						InterleagueManager.instance._lstInfo[index] = recvPacket.data;
					}
					else
					{
						InterleagueManager.instance._lstInfo.Add(recvPacket.data);
					}
					
					
					
					InterleagueManager.instance.AdjustInfo();
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_INTERLEAGUE_NEW_NATION_RANKING:	
				{
					var recvPacket = Decoding<P_GC_INTERLEAGUE_NEW_NATION_RANKING>(ref decodingMessage, packet);
					
					// The new ranking goes whole to the interleague manager.
					InterleagueManager.instance.OnReceive_GC_INTERLEAGUE_NEW_NATION_RANKING(recvPacket);
					
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_INTERLEAGUE_NATION_CHANGE:	
				{
					var recvPacket = Decoding<P_GC_INTERLEAGUE_NATION_CHANGE>(ref decodingMessage, packet);
					
					// A nation change upserts the league record, updates the wallet and sets the
					// owner's mcc to the new nation before UpdateUserData.
					var index = GameGlobal.Instance().UserInterleagueDatas.FindIndex(a => a.league_id == recvPacket._interleague_data.league_id);
					
					if(index != -1)
					{
						GameGlobal.Instance().UserInterleagueDatas[index] = recvPacket._interleague_data;
					}
					else
					{
						GameGlobal.Instance().UserInterleagueDatas.Add(recvPacket._interleague_data);
					}
					
					ReceiveWallet(recvPacket.walletInfo);
					GameGlobal.Instance().OwnerInfo.mcc = recvPacket._interleague_data.nation;
					
					InterleagueManager.instance.UpdateUserData();
					break;
				}
				// "배틀로얄" 추가 끝
				
			case Packet_GC.PACKET_GC.GC_TRANSCEND_GOODS:	
				{
					P_GC_TRANSCEND_GOODS recvPacket = Decoding<P_GC_TRANSCEND_GOODS>(ref decodingMessage, packet);
					// Transcend follows the enchant order: update the goods, remove positive
					// material seqs, apply the wallet, update equipped data.
					GameGlobal.Instance().Inventory.UpdateGoods (recvPacket.userItemInfo);
					for(int i = 0; i < recvPacket.seq_list.Length; ++i)
					{
						if(recvPacket.seq_list[i] > 0)
							GameGlobal.Instance().Inventory.RemoveGoods(recvPacket.seq_list[i]);
					}
					ReceiveWallet (recvPacket.walletInfo);
					
					UpdateEquipInfo (recvPacket.userItemInfo);
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_TRANSCEND_ABILITY_CHANGE_GOODS:	
				{
					P_GC_TRANSCEND_ABILITY_CHANGE_GOODS recvPacket = Decoding<P_GC_TRANSCEND_ABILITY_CHANGE_GOODS>(ref decodingMessage, packet);
					
					// The ability change updates only the goods, wallet and equipped data.
					GameGlobal.Instance().Inventory.UpdateGoods (recvPacket.userItemInfo);
					ReceiveWallet (recvPacket.walletInfo);
					
					UpdateEquipInfo (recvPacket.userItemInfo);
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_LIBERATION_GUILD_SKIN:	
				{
					P_GC_LIBERATION_GUILD_SKIN recvPacket = Decoding<P_GC_LIBERATION_GUILD_SKIN>(ref decodingMessage, packet);
					
					// The owner info is requested again with an empty callback.
					GuildManager.instance.SendOwnerInfo( (bool result) => 
					{
					});
					
					break;
				}
				
			case Packet_GC.PACKET_GC.GC_NTF_SIEGE_STATE:	
				{
					P_GC_NTF_SIEGE_STATE recvPacket = Decoding<P_GC_NTF_SIEGE_STATE>(ref decodingMessage, packet);
					
					// Siege state goes whole to SiegeManager.
					SiegeManager.instance.OnReceiveSiegeState(recvPacket);

					break;
				}
				
			default:
				{
					
					// Unhandled types are logged with their enum name and return false, which also
					// skips the forwarding below.
					GodLib.MLog.LogWarning("not handled packet:"+((Packet_GC.PACKET_GC)packetType));
					return false;
				}
		}	
	}
	
	//리시브 끝
	
	if(decodingMessage != null && _delegateUpdateScene != null)
	{
		// Only a decoded message reaches the scene delegate, and only when one is registered.
		_delegateUpdateScene.Invoke(packetType, decodingMessage);
	}
	
	if ( decodingMessage != null )
	{
		// GUIManager gets the same message only while IsValidScene reports a valid scene.
		if(GUIManager.IsValidScene())
			GUIManager.Instance.OnReceiveGCPacket(packetType, decodingMessage);
	}
	
	// Reached by every case that ends with break, including the ones that only decode.
	return true;
	
}
}
