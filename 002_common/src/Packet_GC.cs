/*
 * Defines the numeric ids for packets sent to the client, and classes that read several of those
 * packets out of a byte buffer. Each packet class overrides Decoding the same way. PACKET_BASE
 * first consumes the shared header. The class then reads its own fields at a running offset with
 * BitConverter and returns the offset just past its last byte, so nested structures and callers
 * can carry on from there. The order of reads in each Decoding is the byte layout, so reordering
 * lines changes what every later field receives. P_GC_ERROR also encodes, and it patches its
 * header once the body length is known.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the protocol version constant and the enum of packet type ids. It has no instance state,
/// so the empty constructor only allows instances to be made.
/// </summary>
public class Packet_GC
{
	public Packet_GC() {}

	public const int PACKET_VERSION_GC = 43;
	
	/// <summary>
	/// Values are assigned implicitly from 20000 upward, so each member's id is its position after
	/// the last explicit value: GC_CONNECT_OK is 20001 and GC_USER_ITEM_GOODS_LIST is 20020.
	/// Inserting, removing or reordering a member changes the id of every member after it, up to
	/// the next explicit value.
	/// </summary>
	public enum PACKET_GC {
		GC_PING = 20000,
        GC_CONNECT_OK					,
        GC_ERROR						,
        GC_LOGIN						,
        GC_LOGIN_USER_INFO 				,
        GC_USER_INFO             		,
        GC_USER_DETAIL_INFO				,
        GC_MATCHING_NOTICE				,
        GC_SUGGEST_GUEST				,
        GC_FRIENDS_INFO					,
        GC_AUTO_MATCH					,
        GC_GAME_START					,
        GC_USER_MALL_INFO_LIST		,
        GC_USER_MAIL_LIST				,
        GC_USER_SPOINT_LIST				,
        GC_USER_ITEM_CHARACTER_LIST		,
        GC_USER_ITEM_HIDDEN_CARD_LIST	,
        GC_USER_ITEM_DICE_LIST			,
        GC_USER_ITEM_SKILLCARD_LIST		,
        GC_USER_ITEM_OTHER_LIST			,		
        GC_USER_ITEM_GOODS_LIST			,		// 20020
        GC_USER_TITLE_LIST				,
        GC_USER_LEVEL_UP				,
        GC_UPDATE_INSTANCE_ITEM			,
        GC_UPDATE_OTHER_ITEM			,
        GC_UPDATE_WALLET_INFO			,
        GC_SERVER_TIME					,
        GC_DAY_BUFF_EVENT				,
        GC_CHEAT_COMMAND				,
        GC_NOTICE_CHAT					,
        GC_USER_GUILD_EVENT_LIST		,
        GC_USER_MISSION_COMPLETE_ITEM_LIST,
        GC_USER_MAKE_ITEM_LIST			,
        GC_USE_EMERGENCY_CHARGE			,
        GC_CONTINUOUS_LOSE_REWARD		,
        GC_DROP_REWARD					,
        GC_USER_GAME_RECORD				,
        GC_SKILLMIX_FEVER_INFO			,
        GC_INIT_START_PACKAGE_POPUP		,
        GC_MATCH_CHANNEL_STATS			,
        GC_UPDATE_RANK_LADDER_GRADE		,

        /// <summary>
        /// Blank lines do not break the count: GC_INSERT_USER_MISSION follows
        /// GC_UPDATE_RANK_LADDER_GRADE (20040) and so is 20041.
        /// </summary>
        GC_INSERT_USER_MISSION			,
        GC_UPDATE_USER_MISSION			,
        GC_REWARD_USER_MISSION_ACHIEVE	,

        GC_USER_MISSION_LIST			,

        GC_LOCALLOGIN					,
        GC_USER_MISSION_GUIDE_EXTRA_REWARD	,
        GC_UPDATE_USER_GUILD_INFO		,
        GC_CUSTOM_EVENT_REWARD			,
        GC_LOTTERY_EVENT_REWARD			,
        GC_USER_CHAT_BLOCK_LIST			,
        GC_REFRESH_WEB_DATA				,
        GC_UI_LOCK_INFO                 ,

        GC_USER_TIMEBOX_INFO            , 
        GC_USER_GUILD_SHOP_INFO			,
        GC_TOURNAMENT_INFO              ,
        GC_TOURNAMENT_PLAYER_INFO       ,
        GC_TOURNAMENT_MATCHTABLE_INFO   ,
        GC_TOURNAMENT_NOTICE_DEFAULT_WIN,
        GC_TOURNAMENT_NOTICE_WINNER     ,
        GC_TOURNAMENT_APPLY             ,
        GC_TOURNAMENT_MATCHTABLE_IN_GROUP ,
        GC_TOURNAMENT_WINNER            ,
        GC_TOURNAMENT_GET_OPPONENT      ,
        GC_TOURNAMENT_CANCEL            ,
        GC_TOURNAMENT_TOP_RECORD        ,

        GC_MINIGAME_REWARD              ,
        GC_MINIGAME_PAUSE               ,
        GC_MINIGAME_END                 ,
        GC_MINIGAME_SCORE               ,
        GC_USER_RECOMMEND_INFO          ,
        GC_TODAY_MAP_INFO               , // 월드지도

        GC_USER_GUILD_MISSION_LIST      ,
        GC_USER_POPUPSTORE				,
        GC_USER_POPUPSTORE_LIST			,
        GC_STORYMODE_GAME_START			,
        GC_STORYMODE_LIST				,
        
        GC_WAIT_MATCH_TIME              ,
        GC_UPDATE_MERCENARY_USER_INFO   ,
        GC_UPDATE_TITLE_INFO            ,
        GC_LEAGUE_TOURNAMENT_INFO,
        GC_LEAGUE_TOURNAMENT_PLAYER_INFO,
        GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO,
        GC_LEAGUE_TOURNAMENT_NOTICE_DEFAULT_WIN,
        GC_LEAGUE_TOURNAMENT_NOTICE_WINNER,
        GC_LEAGUE_TOURNAMENT_APPLY,
        GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP,
        GC_LEAGUE_TOURNAMENT_WINNER,
        GC_LEAGUE_TOURNAMENT_GET_OPPONENT,
        GC_LEAGUE_TOURNAMENT_RANK_LADDER_INFO,
        GC_LEAGUE_TOURNAMENT_CANCEL,
        GC_INTERLEAGUE_RECORD_UPDATED,
        GC_INTERLEAGUE_INFO,
        GC_INTERLEAGUE_NEW_NATION_RANKING,
        GC_NTF_SIEGE_STATE,

        /// <summary>
        /// The explicit 20095 is exactly the value the count reaches here, since GC_NTF_SIEGE_STATE
        /// is 20094, so the block has no gap. A member added above this line would also take 20095
        /// and share it with GC_PACKET_TYPE_END, because C# accepts duplicate enum values without
        /// error.
        /// </summary>
        GC_PACKET_TYPE_END				= 20095,



		/// <summary>
		/// Starts a second range at 20096, and the members below count on from here, so
		/// GC_USER_MISSION_GUIDE_EXTRA_REWARD_REP is 20097. Nothing after this line has an explicit
		/// value, so any change in this block shifts every later id, the whole game range included.
		/// </summary>
		GC_PACKET_LOCK_TYPE_BEGIN       = 20096,	// 락 타입 시작

		GC_USER_MISSION_GUIDE_EXTRA_REWARD_REP	,


        GC_ACCOUNT_WITHDRAWAL			,
		GC_CHECK_NICKNAME				, 	

		GC_RECEIVE_MAIL_CHARACTER		,
		GC_RECEIVE_MAIL_SKILLCARD		,
		GC_RECEIVE_MAIL_RANDOMBOX		,
		GC_RECEIVE_MAIL_SELECTBOX		,
		GC_RECEIVE_MAIL_OTHER			,
		GC_RECEIVE_MAIL_WALLET			,
		GC_RECEIVE_MAIL_SPOINT			,
		GC_RECEIVE_MAIL_GOODS			,
        GC_RECEIVE_MAIL_TIMEBOX			,
        GC_RECEIVE_MAIL_SKILLENCHANT_MATERIAL,

		GC_BUY_ITEM_CHARACTER			,
		GC_BUY_ITEM_SKILLCARD			,
		GC_BUY_ITEM_OTHER				,
		GC_BUY_ITEM_WALLET				,
		GC_BUY_ITEM_CHANGE_NICKNAME		,
		GC_BUY_ITEM_DICE				,
		GC_BUY_ITEM_GOODS				,
		GC_BUY_JOY_MALL					,
		GC_BUY_GIFT_MALL				,
		GC_BUY_MILEAGE_OLDMALL			,
		GC_BUY_MILEAGE_MALL				,
		GC_BUY_TOPAZ_MALL				,
		GC_BUY_GACHA_MALL_CHARACTER		,
		GC_BUY_GACHA_MALL_SKILLCARD		,
		GC_BUY_GACHA_MALL_GOODS			,
		GC_BUY_GACHA_MALL_OTHER			,
		GC_BUY_WALLET_MALL				,
		GC_BUY_BANNER_MALL				,
		GC_BUY_RECOMMEND_MALL			,
		GC_BUY_ITEM_PACKAGE				,

		GC_EQUIP_USER_ITEM_CHARACTER	,
		GC_EQUIP_USER_ITEM_DICE			,
		GC_EQUIP_USER_ITEM_SKILLCARD	,
		GC_EQUIP_USER_ITEM_SKILLCARD_DECK ,
		GC_EQUIP_USER_ITEM_GOODS		,
		GC_EQUIP_CHARACTER_TITLE		,
		GC_EQUIP_CHARACTER_HIDDEN_CARD	,
		GC_UNLOCK_CHARACTER_HIDDEN_CARD	,
		GC_UNLOCK_CHARACTER_TITLE		,
		GC_ENCHANT_CHARACTER			,

		GC_ENCHANT_DICE					,
		GC_ENCHANT_GOODS				,
		GC_SMELT_GOODS					,
		GC_BUY_GOODS_INVENTORY			,
		GC_BUY_CHARACTER_INVENTORY		,
		GC_BUY_SKILLCARD_INVENTORY		,
		GC_REWARD_DICE					,
		GC_RESELL_DICE_DUST				,
		GC_RESELL_CHARACTER				,
		GC_RESELL_GOODS					,
		GC_SMELT_CHARACTER				,
		GC_SMELT_CHARACTER_MATERIAL		,
		GC_MIX_SKILLCARD				,
        GC_USE_FREE_CHARGE              ,
		GC_USE_JOY_SHIELD				,
		GC_USE_JOY_RECOVERY				,
		GC_USE_DAILY_REWARD				,
		GC_USE_APP_REVIEW				,
		GC_USE_ADVERTISING				,
		GC_USE_TUTORIAL					,
        GC_USE_MONTH_STAMP              ,
		GC_UPDATE_IAP_INFO				,
		GC_UPDATE_GAME_RECORD_INFO		,
		GC_UPDATE_USER_MCC				,
		GC_RECEIVE_FRIEND_SPOINT		,
		GC_SEND_FRIEND_SPOINT			,
		GC_USE_SNS_REWARD				,
        GC_USE_CHAT_EVENT				,
        GC_USE_NEWBE_STAMP              ,
        GC_USE_COMEBACK_STAMP           ,
        GC_USE_VIP_PRIVILEGE            ,
        GC_USE_MISSION_COMPLETE_ITEM    ,
        GC_USE_SKILLCARD_EDITION_ITEM   ,
		GC_USE_MAKE_ITEM				,
		GC_CREATE_GUILD                 ,
		GC_JOIN_GUILD					,
		GC_LEAVE_GUILD					,
		GC_DELETE_GUILD					,
		GC_BANISH_GUILD					,
		GC_USE_RANK_REWARD_GUILD		,
		GC_CHANGE_GUILDNAME				,
		GC_CHANGE_GUILD_SKIN			,
        GC_REFRESH_POWDER_MALL          ,
        GC_BUY_SLOT_POWDER_MALL         ,
        GC_BUY_ITEM_POWDER_MALL         ,
        GC_RECOMMEND_USER              ,
        GC_REWARD_RECOMMEND_ACHIEVE     ,
        GC_USE_RANK_REWARD_SCORE        ,
        GC_USE_RANK_REWARD_ASSET        ,
        GC_USE_RANK_REWARD_LADDER,
        GC_USE_RANK_SHIELD_LADDER,
		GC_REWARD_USER_MISSION			,
		GC_REWARD_GUILD_COOP			,
		GC_BUY_GUILD_PLAY_COUNT			,
        GC_USE_TIMEBOX                  ,
        GC_REWARD_TIMEBOX				,
        GC_USE_GIFTPOINT_TIMEBOX        ,
		GC_LOCK_USER_ITEM_SKILL			,			// lock
		GC_LOCK_USER_ITEM_CHARACTER		,			// lock
		GC_LOCK_USER_ITEM_GOODS			,
		GC_DONATE_GUILD_SHOP			,
		GC_BUY_GUILD_SHOP				,
		GC_DONATE_GUILD_EMBLEM			,
		GC_CHARGE_GUILD_EMBLEM			,
		GC_USE_GUILD_EMBLEM				,
		GC_DONATE_GUILD_COIN			,
		GC_ENCHANT_SKILL				,
		GC_ENCHANT_SKILL_ABILITY_CHANGE	,
        GC_TOURNAMENT_REWARD			,
        GC_LEAGUE_TOURNAMENT_REWARD		,
        GC_MINIGAME_START				,
		GC_USE_TIME_STAMP_NORMAL		,
		GC_USE_TIME_STAMP_NEWBE			,
		GC_USE_TIME_STAMP_COMEBACK		,
		GC_SKILLMIX_MILEAGE_REWARD		,
		GC_USE_MY_CARD_PACK				,
		GC_HALL_OF_FAME_REWARD_LIST		,
		GC_HALL_OF_FAME_REWARD			,
        GC_INTERLEAGUE_NATION_SELECT	,
		GC_INTERLEAGUE_NATION_CHANGE	,
		GC_TRANSCEND_GOODS,
		GC_TRANSCEND_ABILITY_CHANGE_GOODS,
        GC_LIBERATION_GUILD_SKIN ,
        /// <summary>
        /// Closes the lock range with the value one past GC_LIBERATION_GUILD_SKIN.
        /// GC_GAME_PACKET_TYPE_BEGIN takes the next value, so the game range starts wherever this
        /// block ends.
        /// </summary>
        GC_PACKET_LOCK_TYPE_END,

        // 게임 통신 패킷 ----------------------------------------------------------------
		GC_GAME_PACKET_TYPE_BEGIN ,
		/// <summary>
		/// This is the first id inside the game range. Like every member down to
		/// GC_GAME_PACKET_TYPE_END it has no explicit value, so these ids depend on how many
		/// members both earlier implicit blocks hold.
		/// </summary>
		GC_APPLY_START_ITEM				,		// 아이템을 적용
		GC_GIVE_TURN					,		// 턴을 준다
		GC_PAUSE_TURN					,		// 한 턴 끝냄
		GC_SKILL_STATE					,		// 스킬을 쓸지 안쓸지
		GC_THROW_DICE					,		// 주사위 던짐
		GC_MOVE_FORWARD					,		// 앞으로
		GC_MOVE_BACKWARD				,		// 뒤로
		GC_MOVE_TO_BLOCK				,		// 블랙에 직접 이동
		GC_GET_BLOCK					,		// 블록을 가짐
		GC_CHANGE_BLOCK_OWNER			,		// 블록의 주인이 바뀜
		GC_CHANGE_BLOCK_GRADE			,		// 블록이 업그레이드 됨
		GC_MOVE_MONEY					,		// 이동
		GC_MOVE_MONEY_SIMULTANEOUSLY	,		// 이동
		GC_PAY_TOLL						,		// 통행료 지불
		GC_TAKE_SKILLCARD				,		// 스킬 카드 구입
		GC_REMOVE_SKILLCARD				,		// 스킬 버림 
		GC_USE_SKILLCARD				,		// 스킬 사용 
        GC_LOTTO                        ,       // 복권 결과
        GC_CHANGE_BUYOUT_COUNT          ,       // 파산신청 제거
        GC_PASS_START                   ,       // 출발 지점 통과

        // 각종 상황
        GC_ON_PRISON                    ,       // 감옥
        GC_SELECT_PRISON_BREAK_WAY      ,       // 탈옥 방법 선택
        GC_ON_MINI_BATTLE               ,       // 미니 전투
        GC_MINI_BATTLE_SELECT           ,       // 미니전투 선택시 이벤트
        GC_MINI_BATTLE_RESULT           ,       // 미니 전투 시 상태 변화 이벤트
        GC_ON_GOLD_COW                  ,       // 황금 소
        GC_ON_CROSS_BLOCK               ,       // 선택한 교차지점 정보
        
        // 특별 시간
        GC_PAY_TAX                      ,       // 세금
        GC_PAY_PRISON_BREAK_CHARGE      ,       // 보석금
        GC_GET_REWARD                   ,       // 보상
        GC_BANKRUPT                     ,       // 파산시 결과 정보
        GC_BUYOUT                       ,       // 파산신청함
        GC_USE_BUYOUT                   ,       // 면제권 사용함
        GC_BETTING                      ,       // 베팅 상황
        GC_LOAN                         ,       // 대출 상황
        GC_LOAN_RESULT                  ,       // 대출 결과
        GC_DELAY_TIME                   ,       // 연출 동안 대기시간
        GC_SHARED_STATUS                ,       // 공유 되어야 할 상태
        GC_EMOTICON                     ,       // 이모티콘
        GC_INGAME_CHAT                  ,       // 인게임 채팅
        GC_AUTO_PLAY                    ,       // 오토 플레이

        // 버프 갱신 시간
        GC_ADD_BUFF_TO_BLOCK            ,       // 블럭버프 교체
        GC_MODIFY_BUFF_FROM_BLOCK       ,       // 블럭버프 변경
        GC_REMOVE_BUFF_FROM_BLOCK       ,       // 블럭 버프 종료
        GC_ADD_BUFF_TO_CHAR             ,       // 캐릭터 스킬 버프 
        GC_REMOVE_BUFF_FROM_CHAR        ,       // 캐릭터 스킬 버프 
        GC_ADD_ABILITY_BUFF_TO_CHAR     ,       // 캐릭터 노드 버프 
        GC_REMOVE_ABILITY_BUFF_FROM_CHAR,       // 캐릭터 노드 버프 
        GC_SET_MAP_ABILITY_GRADE        ,       // 맵 노드 효과 초기화

        GC_SHOW_POPUP                   ,       // 버프 깜빡거리기 패킷
        GC_MOON_INFO                    ,       // 달 정보
        GC_INVOKE_ABILITY               ,       // ability 
        
        GC_RUN_GOODS                    ,
        GC_TURN_END                     ,       // 턴 끝남
        
        GC_EXIT_PLAY                    ,       // 나갔다
        GC_TURN_OVER                    ,       // 황혼 경보
        GC_DRAW                         ,       // 드로우에서 소지카드 선택

        GC_DRAW_SELECT_CARD             ,       // 드로우 으이 소지카드 선택
        GC_DRAW_RESULT                  ,       // 드로우 선택 결과
        GC_GAME_END                     ,       // 훈트 탈출시 결과 정보
        GC_CONTINUE_DATA_INFO           ,       // 연속 턴 결과 적립

        GC_GHOST_CITY_INFO              ,       // 유령마을 세팅
        GC_DROP_ITEM                    ,       // 아이템으로 말 이동, 보상
		GG_MISSING_ORIGIN				,		// 0칸 밟을 시 제자리에 놓기
        
        GC_SELECT_REGION                ,       // 선택한 구역 체크
        GC_SELECT_TELEPORT_CITY         ,
		GC_CHANGE_BLOCK_TYPE			,		// 지도 타입 변경
		GC_CHANGE_RECENTLY_LOSE_MONEY	,		// 최근 손실 금액
		GC_ARRIVE_RANDOM_BLOCK_BUFF		,//도착한 지역 버프 랜덤

		GC_SELECT_CHARM_BLOCK			,		//부적 사용한 블록
		GC_ATTACH_CHARM_TO_BLOCK		,		//블록에 부적 붙임
		GC_SHOW_STRINGKEY_POPUP			,		//string key popup

		GC_ACTIVE_CHARM					,		//부적 사용
		GC_ATTACHED_CHARM_BLOCK_LIST	,		//부적 붙인 블록 리스트 : 로그인 시
		GC_CHARM_ACTIVE_COUNT			,		//부적 사용 횟수
		GC_DETACH_CHARM					,		//부적 때기 : 3v3 버프 효과(ability) 해제 될 때 떼어짐
		GC_REFRESH_SELECT_CHARM			,		//선택 가능한 부적 리스트
        GC_REMOVE_CHAR_BUFF_BY_PASS_BLOCK,      //특정 블록 통과시 버프 제거
		GC_ATTACHED_CHARM_STATE			,		//붙어있는 부적의 상태 충전 : 3v3 버프 효과(ability) 활성화 될 때
		GC_INCRESE_TOLL_BY_CHARM_BLOCK_COUNT, //부적 붙은 블록의 통행료 증가

		GC_ACTIVE_CHAR_SPECIAL_ABILITY	,		//개인전 캐릭 타로스킬 쓰기
		GC_SELECT_TAROT					,		//개인전 타로카드 고르기
		GC_ACTIVE_TAROT					,		//개인전 타로스킬 쓰기

		// 스토리 모드
		GC_STORYMODE_QUEST				,			// 스토리 모드 퀘스트
		GC_STORYMODE_END				,			// 스토리 모드 엔딩

        GC_SELECT_BLOCK                 ,           // 선택한 블럭 체크

        GC_ON_BUFF_SLOT                 ,           // 버프 슬롯 이벤트
        
        GC_ON_CONCERT                   ,           // 콘서트 효과
        GC_SELECT_CONCERT_BLOCK         ,           // 콘서트 블럭 효과

        GC_SELECT_QUEST                 ,           // 선택한 퀘스트
        GC_SELECT_QUEST_FIN             ,           // 선택한 퀘스트
        GC_SELECT_QUEST_NOTICE          ,           // 퀘스트 선택 확인

        GC_UPDATE_GOODS_COUNT           ,           // 아이템 사용 횟수 갱신

        GC_SELECT_COLORFUL_BLOCK_ONOFF  ,           // 컬러풀 블록 온오프 체크
        GC_SELECT_COLORFUL_BLOCK        ,           // 선택한 컬러풀 블럭 
        GC_CHANGE_DICE                  ,           // 주사위를 바꿨다
        GC_REFRESH_MULTIPLE_VALUE       ,           // 배수능력 갱신

        /// <summary>
        /// Closes the game range. Ids added above this line fall between GC_GAME_PACKET_TYPE_BEGIN
        /// and this marker; ids added after it fall outside all three BEGIN/END pairs.
        /// </summary>
        GC_GAME_PACKET_TYPE_END,
		// -------------------------------------------------------------------
	}
}

public class P_GC_PING : PACKET_BASE {
	public long		time;
	public double 	accumLatency;

	public P_GC_PING() {}

	/// <summary>
	/// Reads 16 bytes after the header. If base.Decoding returns offset h, time comes from bytes h
	/// to h+7 and accumLatency from h+8 to h+15, and the method returns h+16. BitConverter reads in
	/// the machine's byte order and throws if fewer than eight bytes remain at the offset.
	/// </summary>
	override public int Decoding(byte[] buffer, int startOffset) {

		int p = startOffset;
		// The header must be consumed first: the offset it returns is where this packet's own
		// fields begin.
		p = base.Decoding(buffer, p);
		time = System.BitConverter.ToInt64(buffer, p); p += 8;
		accumLatency = System.BitConverter.ToDouble(buffer, p); p += 8;

		return (p);
	}
}

public class P_GC_CONNECT_OK: PACKET_BASE
{
	public int		connectedGameServerID;
	public P_GC_CONNECT_OK() {}
	/// <summary>
	/// Only one four-byte field follows the header, so the returned offset is the header end plus
	/// 4.
	/// </summary>
	override public int Decoding(byte[] buffer, int startOffset) {

		int p = startOffset;
		p = base.Decoding(buffer, p);
		connectedGameServerID = System.BitConverter.ToInt32(buffer, p);
		p += 4;
		return (p);
	}
}

/// <summary>
/// An error packet the client can both build and read. The constructor presets type to GC_ERROR, so
/// an encoded instance carries that id without the caller setting it.
/// </summary>
public class P_GC_ERROR:PACKET_BASE
{
	public int errorCode;  // Packet_Common.ERROR_CODE
	public int errorValue;
	public P_GC_ERROR() {type = (int)Packet_GC.PACKET_GC.GC_ERROR;}
	/// <summary>
	/// Builds the bytes in two passes. The header and then errorCode and errorValue, four bytes
	/// each, go into the stream. Next, size is set to the stream length and the header is encoded
	/// again over the start. With an H-byte header, size becomes H + 8. The overwrite lines up only
	/// because base.Encoding yields the same length both times.
	/// </summary>
	override public byte[] Encoding() {
		MemoryStream mem = new MemoryStream();
		byte[] data  = base.Encoding();
		mem.Write(data, 0, data.Length);
		mem.Write(BitConverter.GetBytes(errorCode), 0, 4);
		mem.Write(BitConverter.GetBytes(errorValue), 0, 4);
		// size must be set before the second base.Encoding, because the first header was written
		// while size still held its earlier value.
		size = (int)mem.Length;
		data = base.Encoding();
		// Rewinding to position 0 makes the second header replace the first instead of being
		// appended; ToArray returns the whole stream whatever the position.
		mem.Seek(0, SeekOrigin.Begin);
		mem.Write(data, 0, data.Length);
		return(mem.ToArray());
	}
	/// <summary>
	/// Mirrors Encoding: errorCode then errorValue, four bytes each, so it returns the header end
	/// plus 8.
	/// </summary>
	override public int Decoding(byte[] buffer, int startOffset) {

		int p = startOffset;
		p = base.Decoding(buffer, p);
		errorCode = System.BitConverter.ToInt32(buffer, p);
		p += 4;
		errorValue = System.BitConverter.ToInt32(buffer, p);
		p += 4;
		return (p);
	}
}

public class P_GC_LOGIN:PACKET_BASE
{
	/// <summary>
	/// The int result is compared against these members: RC_CREATE_USER is 0 and RC_CONTINUE_INGAME
	/// is 1. Since result is a plain int, any other number still decodes without error.
	/// </summary>
	public enum Result {
		RC_CREATE_USER,
		RC_CONTINUE_INGAME,
    }
	public int result;
	public int reconnectGameServerID;
	public P_GC_LOGIN() {}
	/// <summary>
	/// Reads result and then reconnectGameServerID, four bytes each, and returns the header end
	/// plus 8.
	/// </summary>
	override public int Decoding(byte[] buffer, int startOffset) {

		int p = startOffset;
		p = base.Decoding(buffer, p);
		result = System.BitConverter.ToInt32(buffer, p);
		p += 4;
		reconnectGameServerID = System.BitConverter.ToInt32(buffer, p);
		p += 4;
		return (p);
	}
}


/// <summary>
/// The field initializers create the nested structures, so Decoding fills existing objects in
/// place. The league array starts as five null slots that only Decoding fills.
/// </summary>
public class P_GC_LOGIN_USER_INFO:PACKET_BASE
{
	public bool				createChar;
	public long				serverTime;
	public int              guideMissionGroup;
	public USER_INFO		userInfo = new USER_INFO();
	public USER_CHARGE_INFO userChargeInfo = new USER_CHARGE_INFO();
	public WALLET_INFO		walletInfo = new WALLET_INFO();
	public USER_EQUIP_INFO  equipInfo = new USER_EQUIP_INFO();
	public USER_BUY_TICKET_INFO buyTicketInfo = new USER_BUY_TICKET_INFO();
	public USER_PRIVILEGE_INFO privilegeInfo = new USER_PRIVILEGE_INFO();
	public USER_INAPP_INFO	inAppInfo = new USER_INAPP_INFO();
	public USER_GAME_RECORD gameRecordInfo = new USER_GAME_RECORD();
    public USER_MONTH_STAMP_INFO monthStampInfo = new USER_MONTH_STAMP_INFO();
	public USER_EQUIP_ITEM_SKILL_LIST_DECK skillDeckInfo = new USER_EQUIP_ITEM_SKILL_LIST_DECK();
	public USER_INVENTORY_COUNT inventoryCount = new USER_INVENTORY_COUNT();
	public USER_POWDER_MALL_INFO powderMallInfo = new USER_POWDER_MALL_INFO();
	public USER_GUILD_INFO userGuildInfo = new USER_GUILD_INFO();
	public USER_CUSTOM_EVENT_INFO customeventInfo = new USER_CUSTOM_EVENT_INFO();
	public USER_ADVERTISING_INFO userAdvertisingInfo = new USER_ADVERTISING_INFO();
    public USER_EQUIP_TIMEBOX userEquipTimeBox = new USER_EQUIP_TIMEBOX();
    public USER_SUBSCRIPTION_INFO userSubscriptionInfo = new USER_SUBSCRIPTION_INFO();
    public USER_MINIGAME_INFO userMiniGameInfo = new USER_MINIGAME_INFO();
    public USER_AUTOPLAY_OPTION userAutoplayOption = new USER_AUTOPLAY_OPTION();
    public USER_MERCENARY_INFO userMercenaryInfo = new USER_MERCENARY_INFO();
	public USER_INTER_LEAGUE_DATA[] userInterleagueDatas = new USER_INTER_LEAGUE_DATA[5];

	public P_GC_LOGIN_USER_INFO() {}
	/// <summary>
	/// The order of the nested Decoding calls is the byte layout. Each call returns the offset
	/// after its own bytes, so a size change in one structure moves every later read. createChar
	/// takes one byte, and BitConverter.ToBoolean treats any nonzero byte as true; hence p++ rather
	/// than a wider step.
	/// </summary>
	override public int Decoding(byte[] buffer, int startOffset) {
		int p = startOffset;
		p = base.Decoding(buffer, p);
		createChar = BitConverter.ToBoolean(buffer, p); p++;
		serverTime = System.BitConverter.ToInt64(buffer, p); p += 8;
		guideMissionGroup = System.BitConverter.ToInt32(buffer, p); p += 4;
		p = userInfo.Decoding(buffer, p);
		p = userChargeInfo.Decoding(buffer, p);
        p = walletInfo.Decoding(buffer, p);
		p = equipInfo.Decoding(buffer, p);
		p = buyTicketInfo.Decoding(buffer, p);
		p = privilegeInfo.Decoding(buffer, p);
		p = inAppInfo.Decoding(buffer, p);
		p = gameRecordInfo.Decoding(buffer, p);
        p = monthStampInfo.Decoding(buffer, p);
		p = skillDeckInfo.Decoding(buffer, p);
		p = inventoryCount.Decoding(buffer, p);
		p = powderMallInfo.Decoding(buffer, p);
		p = userGuildInfo.Decoding(buffer, p);
		p = customeventInfo.Decoding(buffer, p);
		p = userAdvertisingInfo.Decoding(buffer, p);
        p = userEquipTimeBox.Decoding(buffer, p);
        p = userSubscriptionInfo.Decoding(buffer, p);
        p = userMiniGameInfo.Decoding(buffer, p);
        p = userAutoplayOption.Decoding(buffer, p);
        p = userMercenaryInfo.Decoding(buffer, p);

		// Reads exactly five entries to match the array length. A new object is made for each slot
		// on every call, so references kept from an earlier decode still hold the old data.
		for (int i = 0; i < 5; ++i)
		{
			userInterleagueDatas[i] = new USER_INTER_LEAGUE_DATA();
			p = userInterleagueDatas[i].Decoding(buffer, p);
		}
	
		return (p);
	}
}

public class P_GC_USER_INFO : PACKET_BASE
{
    public USER_INFO userInfo = new USER_INFO();
    public USER_EQUIP_INFO equipInfo = new USER_EQUIP_INFO();
    public USER_MERCENARY_INFO mercenaryInfo = new USER_MERCENARY_INFO();
    public USER_GAME_RECORD gameRecordInfo = new USER_GAME_RECORD();
	public USER_INTER_LEAGUE_DATA[] interleageuDatas = new USER_INTER_LEAGUE_DATA[5];

    public P_GC_USER_INFO() { }
    /// <summary>
    /// Nested reads follow this order: userInfo, equipInfo, mercenaryInfo, gameRecordInfo, then
    /// five league entries. Unlike the login packet, nothing precedes userInfo after the header.
    /// </summary>
    override public int Decoding(byte[] buffer, int startOffset)
    {

        int p = startOffset;
        p = base.Decoding(buffer, p);
        p = userInfo.Decoding(buffer, p);
        p = equipInfo.Decoding(buffer, p);
        p = mercenaryInfo.Decoding(buffer, p);
        p = gameRecordInfo.Decoding(buffer, p);
		// As in the login packet, five fresh USER_INTER_LEAGUE_DATA objects replace whatever the
		// slots held, in one fixed-length pass.
		for (int i = 0; i < 5; ++i)
		{
			interleageuDatas[i] = new USER_INTER_LEAGUE_DATA();
			p = interleageuDatas[i].Decoding(buffer, p);
		}

        return (p);
    }
}

public class P_GC_USER_DETAIL_INFO : PACKET_BASE
{
    public USER_INFO        userInfo = new USER_INFO();
    public USER_EQUIP_INFO  equipInfo = new USER_EQUIP_INFO();
    public USER_MERCENARY_INFO mersenaryInfo = new USER_MERCENARY_INFO();
    public USER_GAME_RECORD gameRecordInfo = new USER_GAME_RECORD();
	public USER_INTER_LEAGUE_DATA_RANK leagueDataWithRank = new USER_INTER_LEAGUE_DATA_RANK();

    public P_GC_USER_DETAIL_INFO() { }
    /// <summary>
    /// Same first four nested reads as P_GC_USER_INFO, but the packet ends with a single
    /// USER_INTER_LEAGUE_DATA_RANK instead of a five-entry array.
    /// </summary>
    override public int Decoding(byte[] buffer, int startOffset)
    {
        int p = startOffset;
        p = base.Decoding(buffer, p);
        p = userInfo.Decoding(buffer, p);
        p = equipInfo.Decoding(buffer, p);
        p = mersenaryInfo.Decoding(buffer, p);
        p = gameRecordInfo.Decoding(buffer, p);
		p = leagueDataWithRank.Decoding(buffer, p);

        return (p);
    }
}

public class P_GC_MATCHING_NOTICE:PACKET_BASE {
	public int cause;   // GC_MATCHING_NOTICE.Cause
	public P_GC_MATCHING_NOTICE() { }
	override public int Decoding(byte[] buffer, int startOffset) {

		int p = startOffset;
		p = base.Decoding(buffer, p);
		// The cause is one four-byte int, so the method returns the header end plus 4.
		cause = System.BitConverter.ToInt32(buffer, p); p += 4;
		return (p);
	}
}


public class P_GC_SUGGEST_GUEST : PACKET_BASE {
	public int pt;
	public int mapID;
	public int hostServerID;
	public long hostID;
	public int slot;

	public P_GC_SUGGEST_GUEST() {}
	/// <summary>
	/// Layout after the header: pt, mapID and hostServerID at four bytes each, hostID at eight,
	/// then slot at four. That is 24 bytes, so a header ending at h returns h+24.
	/// </summary>
	override public int Decoding(byte[] buffer, int startOffset) {

		int p = startOffset;
		p = base.Decoding(buffer, p);
		pt = System.BitConverter.ToInt32(buffer, p); p += 4;
		mapID = System.BitConverter.ToInt32(buffer, p); p += 4;
        hostServerID = System.BitConverter.ToInt32(buffer, p); p += 4;
        hostID = System.BitConverter.ToInt64(buffer, p); p += 8;
        slot = System.BitConverter.ToInt32(buffer, p); p += 4;
		
		return (p);
	}
}

public class P_GC_FRIENDS_INFO : PACKET_BASE {
    /// <summary>
    /// Four slots are allocated once and overwritten in place on each decode.
    /// </summary>
    public long[] friends = new long[4];
    public P_GC_FRIENDS_INFO() { }
    override public int Decoding(byte[] buffer, int startOffset) {
        int p = startOffset;
        p = base.Decoding(buffer, p);
        // No count is read first, so the buffer always carries all four eight-byte values, 32
        // bytes in total.
        for (int i = 0; i < 4; i++) {
            friends[i] = BitConverter.ToInt64(buffer, p); p += 8;
        }
        return (p);
    }
}

public class P_GC_AUTO_MATCH:PACKET_BASE {
	public long		  userId;	
	public ROOM_INFO  roomInfo = new ROOM_INFO();

	public P_GC_AUTO_MATCH() {}
	override public int Decoding(byte[] buffer, int startOffset) {

		int p = startOffset;
		p = base.Decoding(buffer, p);
		userId = System.BitConverter.ToInt64(buffer, p); p += 8;
		// The eight-byte userId comes before the room structure. The return value is wherever
		// ROOM_INFO.Decoding stops, since its length is set by that structure.
		p = roomInfo.Decoding(buffer, p);
		return (p);
	}
}

public class P_GC_GAME_START:PACKET_BASE {
	public enum Result {
		RC_SUCCESS,
		RC_ERROR,
    }
	/// <summary>
	/// Compare result against Result, where RC_SUCCESS is 0 and RC_ERROR is 1. Decoding reads every
	/// later block whatever its value.
	/// </summary>
	public int				result;
	/// <summary>
	/// Each of these four-slot arrays stays null until Decoding creates its entries.
	/// </summary>
	public USER_INFO[]		userInfo = new USER_INFO[4];
	public USER_EQUIP_INFO[] equipInfo = new USER_EQUIP_INFO[4];
	public USER_PLAY_INFO[] playInfo = new USER_PLAY_INFO[4];
	public USER_GAME_RECORD[] gameRecordInfo = new USER_GAME_RECORD[4];
    public USER_GUILD_INFO[] guildInfo = new USER_GUILD_INFO[4];
	public long				startMoney;
	public long				gameMoney;
	public int				multiplyValue;


	public P_GC_GAME_START() {}
	/// <summary>
	/// Data is grouped by kind, not by player: first all four USER_INFO, then all four
	/// USER_EQUIP_INFO, and so on through guild info. Swapping two loops therefore changes which
	/// bytes each structure reads.
	/// </summary>
	override public int Decoding(byte[] buffer, int startOffset) {

		int p = startOffset;
		p = base.Decoding(buffer, p);
		result = System.BitConverter.ToInt32(buffer, p); p += 4;
		for (int i = 0; i < 4; i++) {
			userInfo[i] = new USER_INFO();
			p = userInfo[i].Decoding(buffer, p);
		}
		for (int i = 0; i < 4; i++) {
			equipInfo[i] = new USER_EQUIP_INFO();
			p = equipInfo[i].Decoding(buffer, p);
		}
		for (int i = 0; i < 4; i++) {
			playInfo[i] = new USER_PLAY_INFO();
			p = playInfo[i].Decoding(buffer, p);
		}
		for (int i = 0; i < 4; i++) {
			gameRecordInfo[i] = new USER_GAME_RECORD();
			p = gameRecordInfo[i].Decoding(buffer, p);
		}
        for (int i = 0; i < 4; i++) {
            guildInfo[i] = new USER_GUILD_INFO();
            p = guildInfo[i].Decoding(buffer, p);
        }

		// The last 20 bytes follow the fourth guild entry: startMoney and gameMoney take eight
		// bytes each, and multiplyValue takes four.
		startMoney = System.BitConverter.ToInt64(buffer, p); p += 8;
		gameMoney = System.BitConverter.ToInt64(buffer, p); p += 8;
		multiplyValue = System.BitConverter.ToInt32(buffer, p); p += 4;

		return (p);
	}
}
