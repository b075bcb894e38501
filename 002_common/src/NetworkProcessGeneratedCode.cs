/*
 * Builds client-to-server request packets for guilds, missions, shops, items, map choices, story
 * and test matches, login reporting and chat keep-alive, and hands each one to NetworkManager.
 * Each method follows the same path: it creates a fresh packet, fills its fields from the
 * arguments or from shared singletons (GameGlobal, ChatManager, TimeManager), then posts it
 * through NetworkManager.Instance. String fields are encoded with Utility.StringToByte and copied
 * into the packet's fixed byte arrays with Buffer.BlockCopy. The result only reports whether the
 * packet was posted. It is false only when a length check or the test-mode skill check rejects the
 * input, and nothing is sent in that case.
 */
using System;
using System.Linq;

public partial class NetworkProcess
{
    // 전차단체 - GuildCreate
    public bool Send_CG_CREATE_GUILD(string guildName, int mcc) {
	    P_CG_CREATE_GUILD packet = new P_CG_CREATE_GUILD();

		// The limit applies to the encoded byte length, not the character count. A name that
		// encodes to 61 bytes is logged and returns false before anything is posted, while exactly
		// 60 bytes passes.
		byte[] guildName_byte = Utility.StringToByte(guildName); 
		if(guildName_byte.Length > 60)
		{
			GodLib.MLog.LogCritical("guildName length is too long:"+ guildName_byte.Length);
			return false;
		}
		// The caller supplies mcc here, whereas the banish request below reads it from the owner's
		// info in GameGlobal.
		packet.mcc = mcc;
		// Only guildName_byte.Length bytes are written, so any trailing bytes of packet.guildName
		// keep whatever the new packet was constructed with.
		Buffer.BlockCopy(guildName_byte, 0, packet.guildName, 0, guildName_byte.Length);
		
        // Returning true means the packet was handed to Post_Send; no server reply is awaited
        // here.
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildJoin
    public bool Send_CG_JOIN_GUILD(long seq, bool bypass, long guildeventSeq=0) {
	    P_CG_JOIN_GUILD packet = new P_CG_JOIN_GUILD();

		packet.guildSeq = seq;
		packet.bypass = bypass;
		// Callers that omit guildeventSeq send 0.
		packet.guildeventSeq = guildeventSeq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildLeave
    public bool Send_CG_LEAVE_GUILD() {
	    P_CG_LEAVE_GUILD packet = new P_CG_LEAVE_GUILD();

		// The guild sequence is read from GameGlobal at call time rather than passed in, so
		// OwnerGuildSeq must already hold the player's current guild.
		packet.guildSeq = GameGlobal.Instance().OwnerGuildSeq ;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildDelete
    public bool Send_CG_DELETE_GUILD() {
	    P_CG_DELETE_GUILD packet = new P_CG_DELETE_GUILD();

		// Like the leave request, the target guild is always the one in GameGlobal.OwnerGuildSeq.
		packet.guildSeq = GameGlobal.Instance().OwnerGuildSeq ;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildUserEventList
    public bool Send_CG_USER_GUILD_EVENT_LIST(long lastSeq) {
	    P_CG_USER_GUILD_EVENT_LIST packet = new P_CG_USER_GUILD_EVENT_LIST();

		// lastSeq is forwarded unchanged; there is no default, so each caller chooses where the
		// list continues from.
		packet.lastSeq  = lastSeq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildUserEventDelete
    public bool Send_CG_DELETE_USER_GUILD_EVENT(long seq) {
	    P_CG_DELETE_USER_GUILD_EVENT packet = new P_CG_DELETE_USER_GUILD_EVENT();

		packet.seq = seq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildUsePacketRankReward
    public bool Send_CG_USE_RANK_REWARD_GUILD(string rankName) {
	    P_CG_USE_RANK_REWARD_GUILD packet = new P_CG_USE_RANK_REWARD_GUILD();

		// The whole encoded rank name is copied into week_rankname starting at offset 0.
		byte[] rankName_byte = Utility.StringToByte(rankName);
		
		Buffer.BlockCopy(rankName_byte, 0, packet.week_rankname, 0, rankName_byte.Length);
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GUILDBANISH
    public bool Send_CG_BANISH_GUILD(long targetSeq, string targetName) {
	    P_CG_BANISH_GUILD packet = new P_CG_BANISH_GUILD();

		// Guild sequence and mcc both come from GameGlobal, so the caller only identifies the
		// member being removed.
		packet.guildSeq = GameGlobal.Instance().OwnerGuildSeq;
		packet.mcc = GameGlobal.Instance().OwnerInfo.mcc;
		packet.targetSeq = targetSeq;
		
		byte[] targetName_byte = Utility.StringToByte(targetName);
		// The encoded target name is copied at its full length into packet.targetName.
		Buffer.BlockCopy(targetName_byte, 0, packet.targetName, 0, targetName_byte.Length);
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildChangeSkin
    public bool Send_CG_CHANGE_GUILD_SKIN(int skinID) {
	    P_CG_CHANGE_GUILD_SKIN packet = new P_CG_CHANGE_GUILD_SKIN();

		packet.skinID = skinID;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 파우더몰 - Refresh
    public bool Send_CG_REFRESH_POWDER_MALL(bool isDayPassed = false) {
	    P_CG_REFRESH_POWDER_MALL packet = new P_CG_REFRESH_POWDER_MALL();

		// The parameter isDayPassed maps to the packet's isDayChanged field and defaults to false
		// for an ordinary refresh.
		packet.isDayChanged = isDayPassed;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 파우더몰 - BuySlot
    public bool Send_CG_BUY_SLOT_POWDER_MALL(int slotIndex) {
	    P_CG_BUY_SLOT_POWDER_MALL packet = new P_CG_BUY_SLOT_POWDER_MALL();

		packet.slotIndex = slotIndex;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 파우더몰 - BuyItem
    public bool Send_CG_BUY_ITEM_POWDER_MALL(int slotIndex,int probIndex,int itemIndex) {
	    P_CG_BUY_ITEM_POWDER_MALL packet = new P_CG_BUY_ITEM_POWDER_MALL();

		// All three indices are forwarded as given; this method does no range check on them.
		packet.slotIndex = slotIndex;
		packet.probIndex = probIndex;
		packet.itemIndex = itemIndex;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 스킬믹스 - 열기버프적용
    public bool Send_CG_SKILLMIX_FEVER_INFO() {
	    // The packet carries no fields; sending it is the whole request.
	    P_CG_SKILLMIX_FEVER_INFO packet = new P_CG_SKILLMIX_FEVER_INFO();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // UserDetailInfo
    public bool Send_CG_USER_DETAIL_INFO(long seq) {
	    P_CG_USER_DETAIL_INFO packet = new P_CG_USER_DETAIL_INFO();

		// The seq argument is written into the guestAccID field.
		packet.guestAccID = seq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // UseVipPrivilege
    public bool Send_CG_USE_VIP_PRIVILEGE(Define.VIP_PRIVILEGE_TYPE useVipPrivilegeType) {
	    P_CG_USE_VIP_PRIVILEGE packet = new P_CG_USE_VIP_PRIVILEGE();

		// The enum is cast to its int value because the packet field is an int.
		packet.vipPrivilegeType = (int)useVipPrivilegeType;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 유저 미션 보상 타입 - RewardMission
    public bool Send_CG_REWARD_USER_MISSION(MissionPrimaryKey key) {
	    P_CG_REWARD_USER_MISSION packet = new P_CG_REWARD_USER_MISSION();

		// The key's type is cast to int and sent alongside its seq.
		packet.mission_type = (int)key.type;
		packet.mission_seq = key.seq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }

    // LOCALLOGIN (서버 변경_소켓 연결 후 처음 보내는 패킷)
    public bool Send_CG_LOCALLOGIN() {
	    P_CG_LOCALLOGIN packet = new P_CG_LOCALLOGIN();

		// Fills timezone with the offset in minutes that TimeManager.GetLocalDateDiffMinutesUTC
		// returns.
		packet.timezone  = TimeManager.GetLocalDateDiffMinutesUTC();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 유저 미션 리스트 요청
    public bool Send_CG_USER_MISSION_LIST(int type = -1, long seq = -1) {
		// Marks the mission list as incomplete before the request goes out, so code that checks
		// HasAllUserMissionList sees false until something sets it again.
		GameGlobal.Instance()._missionManager.HasAllUserMissionList = false;
	    P_CG_USER_MISSION_LIST packet = new P_CG_USER_MISSION_LIST();
		packet.lastMissionType = type;
		packet.lastMissionSeq = seq;
		// type -1, the default, requests the list from the start. Stored mission infos are cleared
		// first so the incoming pages don't mix with stale entries, while a call that passes the
		// last type and seq keeps what is already stored.
		if(type == -1)
		{
			GameGlobal.Instance()._missionManager.ClearUserMissionInfos();
		}
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 초심자 미션 보상 받기 - RewardUserMissionGuide
    public bool Send_CG_USER_MISSION_GUIDE_EXTRA_REWARD() {
	    P_CG_USER_MISSION_GUIDE_EXTRA_REWARD packet = new P_CG_USER_MISSION_GUIDE_EXTRA_REWARD();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 초심자 미션을 제외한 모든 보상 받기 - RewardUserMissionAll
    public bool Send_CG_USER_MISSION_GUIDE_EXTRA_REWARD_REQ(int missionType,long missionSeq) {
	    P_CG_USER_MISSION_GUIDE_EXTRA_REWARD_REQ packet = new P_CG_USER_MISSION_GUIDE_EXTRA_REWARD_REQ();
		
		// Both the mission type and its sequence are forwarded unchanged.
		packet.missionType = missionType;
		
		packet.missionSeq = missionSeq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 길드 미션 리스트 요청
    public bool Send_CG_USER_GUILD_MISSION_LIST(long seq = -1) {
	    P_CG_USER_GUILD_MISSION_LIST packet = new P_CG_USER_GUILD_MISSION_LIST();
		// The default -1 is sent when the caller gives no last sequence.
		packet.lastMissionSeq = seq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 유저 친구 수 확인 CheckFriendsCountPacket
    public bool Send_CG_CHECK_FRIENDS_COUNT() {
	    P_CG_CHECK_FRIENDS_COUNT packet = new P_CG_CHECK_FRIENDS_COUNT();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 저장된 스킬 카드 정보 리프레쉬 - ScoringSkillCardPacket
    public bool Send_CG_SCORING_SKILL_CARD() {
	    P_CG_SCORING_SKILL_CARD packet = new P_CG_SCORING_SKILL_CARD();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 미션 완료 보상 아이템 사용 - UserMissionCompleteItemListPacket
	public bool Send_CG_USER_MISSION_COMPLETE_ITEM_LIST(long lastSeq = -1) {
	    P_CG_USER_MISSION_COMPLETE_ITEM_LIST packet = new P_CG_USER_MISSION_COMPLETE_ITEM_LIST();

			// lastSeq defaults to -1 when omitted.
			packet.lastSeq  = lastSeq;
			
			NetworkManager.Instance.Post_Send(packet);
			return true;
		}
    // USE_MISSION_COMPLETE_ITEM
	public bool Send_USE_MISSION_COMPLETE_ITEM(string complete_index, ref USE_MAKE_ITEM_PARTS[,] use_mission_complete_item_info) {
	    // The array is taken by ref but is only read here; it is never reassigned.
	    P_CG_USE_MISSION_COMPLETE_ITEM packet = new P_CG_USE_MISSION_COMPLETE_ITEM();

			byte[] index_byte = Utility.StringToByte(complete_index);
			// Indices that encode to more than 32 bytes are logged and rejected with false, and no
			// packet is posted.
			if(index_byte.Length > 32)
			{
				GodLib.MLog.LogError("authData length is too long:"+ index_byte.Length);
				return false;
			}
			
			Buffer.BlockCopy(index_byte, 0, packet.index, 0, index_byte.Length);
			// The bounds are fixed at 10 by 30, so the caller's array must be at least that size
			// or an IndexOutOfRangeException is thrown. Null cells are skipped, which leaves the
			// packet's own entry at that position as constructed.
			for(int i=0;i<10;i++)
			{
				for(int j=0;j<30;j++)
				{
					if(use_mission_complete_item_info[i,j] == null)
						continue;
					packet.info[i,j] = use_mission_complete_item_info[i,j];
				}
			}
			
			NetworkManager.Instance.Post_Send(packet);
			return true;
		}
    // USE_SKILLCARD_EDITION_ITEM
	public bool Send_USE_SKILLCARD_EDITION_ITEM(string skill_edition_index, ref USE_MAKE_ITEM_PARTS[,] use_make_item_parts_info) {
	    P_CG_USE_SKILLCARD_EDITION_ITEM packet = new P_CG_USE_SKILLCARD_EDITION_ITEM();

			// Same 32-byte limit and rejection path as the mission-complete request above.
			byte[] index_byte = Utility.StringToByte(skill_edition_index);
			if(index_byte.Length > 32)
			{
				GodLib.MLog.LogError("authData length is too long:"+ index_byte.Length);
				return false;
			}
			
			Buffer.BlockCopy(index_byte, 0, packet.index, 0, index_byte.Length);
			// Copies non-null cells over the same fixed 10 by 30 range; null cells keep the
			// packet's default entry.
			for(int i=0;i<10;i++)
			{
				for(int j=0;j<30;j++)
				{
					if(use_make_item_parts_info[i,j] == null)
						continue;
					packet.info[i,j] = use_make_item_parts_info[i,j];
				}
			}
			
			NetworkManager.Instance.Post_Send(packet);
			return true;
		}
    // 초반패키지 팝업 노출정보 요청
    public bool Send_CG_INIT_START_PACKAGE_POPUP() {
	    P_CG_INIT_START_PACKAGE_POPUP packet = new P_CG_INIT_START_PACKAGE_POPUP();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }

    // 유저 미션 상태 변경 되었음을 알림
    public bool Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE mltType, long mlSeq = -1)
    {
        P_CG_NOTICE_USER_MISSION packet = new P_CG_NOTICE_USER_MISSION();
        // The enum is sent as an int, and mlSeq is -1 when the caller omits it.
        packet.mltType = (int)mltType;
        packet.mlSeq = mlSeq;
        
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // RecommendUser
    public bool Send_CG_RECOMMEND_USER(long recommend_account_Seq) {
	    P_CG_RECOMMEND_USER packet = new P_CG_RECOMMEND_USER();

		// The account sequence is forwarded as given.
		packet.recommend_account_Seq = recommend_account_Seq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // USER_RECOMMEND_INFO
    public bool Send_CG_USER_RECOMMEND_INFO() {
	    P_CG_USER_RECOMMEND_INFO packet = new P_CG_USER_RECOMMEND_INFO();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // REWARD_RECOMMEND_ACHIEVE
    public bool Send_CG_REWARD_RECOMMEND_ACHIEVE(int reward_index) {
	    P_CG_REWARD_RECOMMEND_ACHIEVE packet = new P_CG_REWARD_RECOMMEND_ACHIEVE();

		// reward_index is forwarded without checks.
		packet.reward_index = reward_index;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // USE_RANK_REWARD_SCORE
    public bool Send_CG_USE_RANK_REWARD_SCORE() {
	    // The three rank-reward requests (score, asset, ladder) differ only in the packet type;
	    // none carries data.
	    P_CG_USE_RANK_REWARD_SCORE packet = new P_CG_USE_RANK_REWARD_SCORE();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    
    // USE_RANK_REWARD_ASSET
    public bool Send_CG_USE_RANK_REWARD_ASSET() {
	    P_CG_USE_RANK_REWARD_ASSET packet = new P_CG_USE_RANK_REWARD_ASSET();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    
    // USE_RANK_REWARD_LADDER
    public bool Send_CG_USE_RANK_REWARD_LADDER() {
	    P_CG_USE_RANK_REWARD_LADDER packet = new P_CG_USE_RANK_REWARD_LADDER();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    
    // USER_GUILD_INFO_REFRESH
    public bool Send_CG_UPDATE_USER_GUILD_INFO() {
	    P_CG_UPDATE_USER_GUILD_INFO packet = new P_CG_UPDATE_USER_GUILD_INFO();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 길드협력 보상지급
    public bool Send_CG_REWARD_GUILD_COOP(long guildSeq,int rewardCoopGrade) {
	    P_CG_REWARD_GUILD_COOP packet = new P_CG_REWARD_GUILD_COOP();

		// The guild sequence comes from the caller here, not from GameGlobal, so any guild
		// sequence can be given.
		packet.guildSeq = guildSeq;
		packet.rewardCoopGrade = rewardCoopGrade;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // BUY_GUILD_PLAY_COUNT
    public bool Send_CG_BUY_GUILD_PLAY_COUNT() {
	    P_CG_BUY_GUILD_PLAY_COUNT packet = new P_CG_BUY_GUILD_PLAY_COUNT();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 블록 선택
    public bool Send_CG_SELECT_REGION(int block_group) {
	    P_CG_SELECT_REGION packet = new P_CG_SELECT_REGION();

		// block_group is written to the packet's _block_group field.
		packet._block_group = block_group;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 블록 선택 - 대도시 선택
    public bool Send_CG_SELECT_TELEPORT_CITY(int blockID) {
	    P_CG_SELECT_TELEPORT_CITY packet = new P_CG_SELECT_TELEPORT_CITY();

		// The block ID is written to _blockID.
		packet._blockID = blockID;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // UseTimeBox
    public bool Send_CG_USE_TIMEBOX(long userItemOther_Seq) {
	    P_CG_USE_TIMEBOX packet = new P_CG_USE_TIMEBOX();

		// The item sequence is written to userItemOther_seq.
		packet.userItemOther_seq = userItemOther_Seq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // TB_CMD_USE_TIMEBOX_REWARD:군주 상자 슬롯 보상 요청
    public bool Send_CG_REWARD_TIMEBOX(int slotNo) {
	    P_CG_REWARD_TIMEBOX packet = new P_CG_REWARD_TIMEBOX();

		// slotNo identifies which slot's reward is requested.
		packet.slotNo = slotNo;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 선물포인트로 타임박스 슬롯 채우기 - TB_CMD_USE_GIFTPOINT_TIMEBOX:군주 상자 슬롯 채우기 (선물포인트)
    public bool Send_CG_USE_GIFTPOINT_TIMEBOX() {
	    // The request carries no fields.
	    P_CG_USE_GIFTPOINT_TIMEBOX packet = new P_CG_USE_GIFTPOINT_TIMEBOX();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    
    // LOCK_USER_ITEM_CHARACTER
    public bool Send_CG_LOCK_USER_ITEM_CHARACTER(long userItemSeq, bool isLock) {
	    P_CG_LOCK_USER_ITEM_CHARACTER packet = new P_CG_LOCK_USER_ITEM_CHARACTER();

		// The three lock requests for character, goods and skill items share this shape and differ
		// only in packet type; isLock true locks and false unlocks.
		packet.userItemSeq = userItemSeq;
		packet.isLock = isLock;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // LOCK_USER_ITEM_GOODS
    public bool Send_CG_LOCK_USER_ITEM_GOODS(long userItemSeq, bool isLock) {
	    P_CG_LOCK_USER_ITEM_GOODS packet = new P_CG_LOCK_USER_ITEM_GOODS();

		packet.userItemSeq = userItemSeq;
		packet.isLock = isLock;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // LOCK_USER_ITEM_SKILL
    public bool Send_CG_LOCK_USER_ITEM_SKILL(long userItemSeq, bool isLock) {
	    P_CG_LOCK_USER_ITEM_SKILL packet = new P_CG_LOCK_USER_ITEM_SKILL();

		packet.userItemSeq = userItemSeq;
		packet.isLock = isLock;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // SKILL_ENCHANT
    public bool Send_CG_ENCHANT_SKILL(long userItemSeq, long[] seq_list) {
	    P_CG_ENCHANT_SKILL packet = new P_CG_ENCHANT_SKILL();

		packet.userItemSeq  = userItemSeq ;
		// Exactly six entries are copied. A shorter seq_list throws IndexOutOfRangeException, and
		// entries past index 5 are ignored.
		for(int i = 0 ; i < 6 ; ++i)
		{
			packet.seq_list[i] = seq_list[i];
		}
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // USER_ITEM_SKILL_ENCHANT_ABILITY_CHANGE
    public bool Send_CG_ENCHANT_SKILL_ABILITY_CHANGE(long userItemSeq, long userItemOtherSeq) {
	    P_CG_ENCHANT_SKILL_ABILITY_CHANGE packet = new P_CG_ENCHANT_SKILL_ABILITY_CHANGE();
		
		// Both sequences are forwarded unchanged.
		packet.userItemSeq = userItemSeq;
		packet.userItemOtherSeq = userItemOtherSeq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // USER_MAKE_ITEM_LIST
    public bool Send_CG_USER_MAKE_ITEM_LIST(long lastSeq = -1) {
	    P_CG_USER_MAKE_ITEM_LIST packet = new P_CG_USER_MAKE_ITEM_LIST();

		packet.lastSeq  = lastSeq ;
		// Logs the page cursor before sending; the default -1 appears in the log when no cursor is
		// given.
		GodLib.MLog.Log("Send_CG_USER_MAKE_ITEM_LIST: " + lastSeq);
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // USER_MAKE_ITEM_ENABLE
    public bool Send_CG_USE_MAKE_ITEM(string groupIndex, int detailOrder, USE_MAKE_ITEM_PARTS[,] useMakeItemPartsList) {
        P_CG_USE_MAKE_ITEM packet = new P_CG_USE_MAKE_ITEM();

        // Same encode-then-check rule as the other index requests: more than 32 bytes returns
        // false with nothing sent.
        byte[] index_byte = Utility.StringToByte(groupIndex);
        if(index_byte.Length > 32)
        {
            GodLib.MLog.LogError("authData length is too long:" + index_byte.Length);
            return false;
        }

        Buffer.BlockCopy(index_byte, 0, packet.index, 0, index_byte.Length);

        // detailOrder goes into orderIndex; unlike the two requests above, the parts array is
        // passed without ref.
        packet.orderIndex = detailOrder;
        
        // Only non-null cells within the fixed 10 by 30 range are copied into packet.info.
        for(int i=0; i<10; i++)
        {
            for(int j=0; j<30; j++)
            {
                if(useMakeItemPartsList[i,j] == null)
                    continue;
                packet.info[i,j] = useMakeItemPartsList[i,j];
            }
        }
        
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildDonateCoin
    public bool Send_CG_DONATE_GUILD_COIN(long userItemSeq) {
	    P_CG_DONATE_GUILD_COIN packet = new P_CG_DONATE_GUILD_COIN();

		// Coin and shop donations send only the item sequence.
		packet.userItemSeq  = userItemSeq ;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildDonateShop
    public bool Send_CG_DONATE_GUILD_SHOP(long userItemSeq) {
	    P_CG_DONATE_GUILD_SHOP packet = new P_CG_DONATE_GUILD_SHOP();

		packet.userItemSeq  = userItemSeq ;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildShopBuy
    public bool Send_CG_BUY_GUILD_SHOP(long userItemSeq, int productID, int shopLevel, int shopType) {
	    P_CG_BUY_GUILD_SHOP packet = new P_CG_BUY_GUILD_SHOP();

		// All four purchase values are forwarded unchanged.
		packet.userItemSeq  = userItemSeq ;
		packet.productID = productID;
		packet.shopLevel = shopLevel;
		packet.shopType = shopType;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 전차단체 - GuildDonateEmblem
    public bool Send_CG_DONATE_GUILD_EMBLEM(int emblemID, long userItemSeq) {
	    P_CG_DONATE_GUILD_EMBLEM packet = new P_CG_DONATE_GUILD_EMBLEM();

		// The emblem ID and the item sequence are sent together.
		packet.emblemID = emblemID;
		packet.userItemSeq = userItemSeq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // GuildEmblemCharge
    public bool Send_CG_CHARGE_GUILD_EMBLEM(long itemSeq) {
	    P_CG_CHARGE_GUILD_EMBLEM packet = new P_CG_CHARGE_GUILD_EMBLEM();

		// The itemSeq argument is written into userItemSeq.
		packet.userItemSeq = itemSeq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // GuildEmblemUse
    public bool Send_CG_USE_GUILD_EMBLEM(int emblemID, int level) {
	    P_CG_USE_GUILD_EMBLEM packet = new P_CG_USE_GUILD_EMBLEM();

		// The emblem ID and the level are forwarded as given.
		packet.emblemID = emblemID;
		packet.level = level;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 자동플레이 옵션 설정 - AutoplayOption
    public bool Send_CG_AUTOPLAY_OPTION() {
	    P_CG_AUTOPLAY_OPTION packet = new P_CG_AUTOPLAY_OPTION();

		// Copies the five auto-play flags from GameGlobal.userAutoplayOption, so that object must
		// already be updated before this is called.
		packet.option.autoBetting = GameGlobal.Instance().userAutoplayOption.autoBetting;
		packet.option.autoBuyout = GameGlobal.Instance().userAutoplayOption.autoBuyout;
		packet.option.autoLoan = GameGlobal.Instance().userAutoplayOption.autoLoan;
		packet.option.autoPrison = GameGlobal.Instance().userAutoplayOption.autoPrison;
		packet.option.autoSkill = GameGlobal.Instance().userAutoplayOption.autoSkill;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 야생구역 선택
    public bool Send_CG_SELECT_CHARM_BLOCK(int blockID) {
	    P_CG_SELECT_CHARM_BLOCK packet = new P_CG_SELECT_CHARM_BLOCK();

		// The block ID is written to _blockID.
		packet._blockID = blockID;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 야생구역 새로고침
    public bool Send_CG_SELECT_REFRESH_CHARM() {
	    // The method name says SELECT_REFRESH_CHARM, but the packet type it builds is
	    // P_CG_REFRESH_SELECT_CHARM.
	    P_CG_REFRESH_SELECT_CHARM packet = new P_CG_REFRESH_SELECT_CHARM();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // TODAY_MAP_INFO_REQ
    public bool Send_CG_TODAY_MAP_INFO() {
	    P_CG_TODAY_MAP_INFO packet = new P_CG_TODAY_MAP_INFO();
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // TestMode매칭시작
    public bool Send_CG_TESTMODE_MATCH(int mapID, USER_TEST_EQUIP_INFO testEquipInfo) {
		// The chat flag is set before validation, so it is already true even when the method
		// returns false below.
		ChatManager.Instance._isIgnoreChangedBundle = true;

		// Any skill slot holding 0 or less blocks matching. For skillList [5, 0, 9], FindIndex
		// returns 1, so a toast is shown and false is returned without posting.
		var index = testEquipInfo.skillList.FindIndex(x => x <= 0);
		if(index != -1)
		{ 
			PopupManager.ShowToastID("r_skill_set_error");
			return false;
		}
		P_CG_TESTMODE_MATCH packet = new P_CG_TESTMODE_MATCH();
		packet.mapID = mapID;
		// The whole equip info object is assigned to the packet as given.
		packet.testEquipInfo = testEquipInfo;
		GodLib.MLog.Log("Send_CG_TESTMODE_MATCH");
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 타로 사용
    public bool Send_CG_SELECT_TAROT(int tarotID, int targetBlockID, long targetPlayerID) {
	    P_CG_SELECT_TAROT packet = new P_CG_SELECT_TAROT();

		// Tarot ID, target block and target player are forwarded unchanged.
		packet.tarotID = tarotID;
		packet.targetBlockID = targetBlockID;
		packet.targetPlayerID = targetPlayerID;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 스토리모드 매칭시작
    public bool Send_CG_STORYMODE_MATCH(int storyID) {
		// The same chat flag as the test-mode match is set before the story match request.
		ChatManager.Instance._isIgnoreChangedBundle = true;

	    P_CG_STORYMODE_MATCH packet = new P_CG_STORYMODE_MATCH();

		packet.storyID = storyID;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 스토리모드 리스트
    public bool Send_CG_STORYMODE_LIST() {
	    P_CG_STORYMODE_LIST packet = new P_CG_STORYMODE_LIST();

		// Uses the seq of the last stored story entry as the cursor. For stored seqs 3, 7, 12 it
		// sends 12; an empty list yields LastOrDefault's 0.
		long lastSeq = GameGlobal.Instance()._storymodeInfo._lstUserStoryMode.Select(x => x.seq).LastOrDefault();
		packet.lastSeq = lastSeq;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 팝업 스토어 더 이상 표시 안함
    public bool Send_CG_USER_DISABLE_POPUPSTORE(int popupstoreID) {
	    P_CG_USER_DISABLE_POPUPSTORE packet = new P_CG_USER_DISABLE_POPUPSTORE();

		// The disable and enable requests differ only in packet type.
		packet.popupstoreID = popupstoreID;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 팝업 스토어 다시 표시
    public bool Send_CG_USER_ENABLE_POPUPSTORE(int popupstoreID) {
	    P_CG_USER_ENABLE_POPUPSTORE packet = new P_CG_USER_ENABLE_POPUPSTORE();

		packet.popupstoreID = popupstoreID;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 용병 업데이트 - 실데이터
    public bool Send_CG_UPDATE_MERCENARY_USER_INFO(long userKey) {
	    P_CG_UPDATE_MERCENARY_USER_INFO packet = new P_CG_UPDATE_MERCENARY_USER_INFO();

		// The userKey argument is written into userItemSeq.
		packet.userItemSeq = userKey;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 칭호 정보 업데이트
    public bool Send_CG_UPDATE_TITLE_INFO(int titleCount,int [] titleList) {
	    P_CG_UPDATE_TITLE_INFO packet = new P_CG_UPDATE_TITLE_INFO();

		packet.titleCount = titleCount;
		// The ID array is sized from titleList.Length and filled element by element. titleCount is
		// sent exactly as passed and is not derived from that length.
		packet.titleIDList = new int[titleList.Length];
		for(int i=0;i<packet.titleIDList.Length;i++)
		{
			packet.titleIDList[i] = titleList[i];
		}
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 종합 순위 변경내역 얻어오기
    public bool Send_CG_TOURNAMENT_TOP_RECORD(int tournamentID) {
	    P_CG_TOURNAMENT_TOP_RECORD packet = new P_CG_TOURNAMENT_TOP_RECORD();

		// tournamentID is written to lastTournamentID.
		packet.lastTournamentID = tournamentID;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 블록선택
    public bool Send_CG_SELECT_BLOCK(int blockID) {
	    P_CG_SELECT_BLOCK packet = new P_CG_SELECT_BLOCK();

		// The block ID is forwarded unchanged.
		packet.blockID = blockID;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 히든블록 선택
    public bool Send_CG_SELECT_HIDDEN(int hiddenIndex) {
	    P_CG_SELECT_HIDDEN packet = new P_CG_SELECT_HIDDEN();

		// hiddenIndex becomes the packet's selectIndex.
		packet.selectIndex = hiddenIndex ;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 블록퀘스트 선택
    public bool Send_CG_SELECT_QUEST(int hiddenIndex) {
	    P_CG_SELECT_QUEST packet = new P_CG_SELECT_QUEST();

		// The quest request reuses the parameter name hiddenIndex, and the value is again sent as
		// selectIndex.
		packet.selectIndex = hiddenIndex ;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 블록퀘스트 사용
    public bool Send_CG_USE_QUEST(int questId, int targetBlockId, long targetPlayerId) {
	    P_CG_USE_QUEST packet = new P_CG_USE_QUEST();
		
		// Quest ID, target block and target player are forwarded unchanged.
		packet.questId = questId;
		packet.targetBlockID = targetBlockId;
		packet.targetPlayerID = targetPlayerId;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 컬러풀맵 토글
    public bool Send_CG_SELECT_COLORFUL_BLOCK_ONOFF(int selectOption) {
	    P_CG_SELECT_COLORFUL_BLOCK_ONOFF packet = new P_CG_SELECT_COLORFUL_BLOCK_ONOFF();

		// selectOption is forwarded as given.
		packet.selectOption = selectOption ;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 컬러풀 블럭 선택
    public bool Send_CG_SELECT_COLORFUL_BLOCK(int blockId) {
	    P_CG_SELECT_COLORFUL_BLOCK packet = new P_CG_SELECT_COLORFUL_BLOCK();

		// blockId is written to the packet's blockID.
		packet.blockID = blockId ;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // PACKET_CHANGE_DICE_USE
    public bool Send_CG_CHANGE_DICE(int equipSlot = 0) {
	    P_CG_CHANGE_DICE packet = new P_CG_CHANGE_DICE();

		// The slot defaults to 0 when the caller gives none.
		packet.slotId = equipSlot;
		
        NetworkManager.Instance.Post_Send(packet);
        return true;
    }
    // 타 로그인 표기용 정보 전송
	public bool Send_CG_LOG_OTHER_LOGIN() {
		P_CG_LOG_OTHER_LOGIN packet = new P_CG_LOG_OTHER_LOGIN();

		// The account sequence comes from GameGlobal rather than from a parameter.
		packet.accountSeq = GameGlobal.Instance()._account_Seq;

		// The mcc string from DradevoController is encoded and copied at its full length.
		var mcc_byte = Utility.StringToByte(DradevoController.instance.GetMCC());
		Buffer.BlockCopy(mcc_byte, 0, packet.env.mcc, 0, mcc_byte.Length);
		// platform, os and deviceName are fixed values of 1 here.
		packet.env.platform = 1;
		packet.env.os = 1;
		packet.env.deviceName = 1;
		// The version string is formed as Major.Minor; for versions 3 and 14 it is "3.14".
		var ver = Utility.StringToByte($"{BuildSetting.MajorVersion}.{BuildSetting.MinorVersion}");
		// The copy length is the smaller of the two lengths. For example, a 10-byte version into
		// an 8-byte field copies only the first 8 bytes, so an overlong string can't overrun the
		// field.
		Buffer.BlockCopy(ver, 0, packet.env.build_version, 0, ver.Length > packet.env.build_version.Length ? packet.env.build_version.Length : ver.Length);
		// The market setting is cast to int for the packet.
		packet.env.marketID = (int)Welmeza.DradevoInfoSettings.DradevoTrackerMarket;
		var OSVer = Utility.StringToByte(DradevoTracker.GetDeviceOsVersion());
		// Clamped the same way as the build version: at most os_version.Length bytes are copied.
		Buffer.BlockCopy(OSVer, 0, packet.env.os_version, 0, OSVer.Length > packet.env.os_version.Length ? packet.env.os_version.Length : OSVer.Length);
		var UDID = Utility.StringToByte(DradevoTracker.GetDeviceUDID());
		// The UDID copy is also clamped to the destination's length.
		Buffer.BlockCopy(UDID, 0, packet.env.udid, 0, UDID.Length > packet.env.udid.Length ? packet.env.udid.Length : UDID.Length);
		// The current language type is sent as an int.
		packet.env.langType = (int)ResourceManager.LangType;
		
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}
    // 인터리그전 국가 선택
	public bool Send_CG_INTERLEAGUE_NATION_SELECT(common.def.nation_code nation) {
		P_CG_INTERLEAGUE_NATION_SELECT packet = new P_CG_INTERLEAGUE_NATION_SELECT();

		// The nation code is cast to int and paired with the account sequence from GameGlobal.
		packet.nation = (int)nation;
		packet.accountSeq = GameGlobal.Instance()._account_Seq;

		NetworkManager.Instance.Post_Send(packet);
		return true;
	}
    // 인터리그 후 국가 변경
	public bool Send_CG_INTERLEAGUE_NATION_CHANGE(common.def.nation_code nation) {
		P_CG_INTERLEAGUE_NATION_CHANGE packet = new P_CG_INTERLEAGUE_NATION_CHANGE();

		// The change request is built exactly like the selection request, with only the packet
		// type different.
		packet.nation = (int)nation;
		packet.accountSeq = GameGlobal.Instance()._account_Seq;
		
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}
	
    // 스킬 초월 시도
	public bool Send_CG_TRANSCEND_GOODS(int seq, bool advance, long[] seq_list) {
		P_CG_TRANSCEND_GOODS packet = new P_CG_TRANSCEND_GOODS();

		// The int seq is stored in userItemSeq, and advance is sent as advanceEnchant.
		packet.userItemSeq = seq;
		packet.advanceEnchant = advance;
		// The array is assigned, not copied element by element, so the packet holds the caller's
		// own array object.
		packet.seq_list = seq_list;
		
		NetworkManager.Instance.Post_Send(packet);
		return true;
	}
    // PACKET_TRANSCEND_GOODS_ABILITY_CHANGE_REQ
	public bool Send_CG_TRANSCEND_ABILITY_CHANGE_GOODS(long seq) {
		P_CG_TRANSCEND_ABILITY_CHANGE_GOODS packet = new P_CG_TRANSCEND_ABILITY_CHANGE_GOODS();

		// Only the item sequence is sent.
		packet.userItemSeq = seq;

		NetworkManager.Instance.Post_Send(packet);
		return true;
	}
	
	// 음모론 업적 해금
	public bool Send_CG_LIBERATION_GUILD_SKIN(long missionSeq)
	{
		P_CG_LIBERATION_GUILD_SKIN packet = new P_CG_LIBERATION_GUILD_SKIN();

		// missionSeq is forwarded unchanged.
		packet.missionSeq = missionSeq;

		NetworkManager.Instance.Post_Send(packet);
		return true;
	}

	// 서버 끊김 방지를 위해 주기적으로 보내는 패킷
	public bool Send_CH_PONG(bool isGuild){
		P_CH_PONG packet = new P_CH_PONG();

		// The packet has no fields. isGuild picks the connection: the guild chat sender when true,
		// the regular chat sender otherwise.
		if(isGuild){
			NetworkManager.Instance.Post_GuildChat_Send(packet);
		}else{
			NetworkManager.Instance.Post_Chat_Send(packet);
		}

		// The method has no failure path, so it always returns true.
		return true;
	}


}
