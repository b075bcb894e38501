using UnityEngine;
using GodLib;
using System;
using System.IO;

public class Packet_CG
{
    /// <summary>
    /// Values are sent on the wire and must match the server; the LOCK_TYPE BEGIN..END range
    /// decides which requests NetworkManager holds back.
    /// </summary>
    public enum PACKET_CG
    {
        CG_PONG = 10000,                            // [패킷 처리] 서버에서 핑 패킷을 보냅니다.
        CG_DELAYED_PINGPONG = 10001,                // [패킷 처리] 서버에 접속했지만 로그인 요청을 안하면 보냅니다.

        CG_LOGIN = 10002,                           // [패킷 처리] 로그인 요청
        CG_CREATE_USER = 10003,                     // [패킷 처리] 유저 생성 요청
        CG_USER_INFO = 10004,                       // [패킷 처리] 유저 정보 요청
        CG_USER_DETAIL_INFO = 10005,                // [패킷 처리] 유저 상세 정보 요청
        CG_INVITE_GUEST = 10006,                    // [패킷 처리] 게스트 초대 ( Not Use )
        CG_JOIN_HOST = 10007,                       // [패킷 처리] 호스트 입장 ( Not Use )
        CG_LEAVE_MATCH = 10008,                     // [패킷 처리] 매칭 취소
        CG_AUTO_MATCH = 10009,                      // [패킷 처리] 자동 매칭
        CG_SINGLE_MATCH = 10010,                    // [패킷 처리] 싱글 매칭
        CG_EXIT_PLAY = 10011,                       // [패킷 처리] 플레이를 중단하고 로비로 이동
        CG_USER_MALL_INFO_LIST = 10012,             // [패킷 처리] 유저 상점 정보 요청
        CG_USER_MAIL_LIST = 10013,                  // [패킷 처리] 메일 정보 요청
        CG_USER_SPOINT_LIST = 10014,                // [패킷 처리] 내가 소유한 전체 joypoint 정보 요청
        CG_USER_ITEM_CHARACTER_LIST = 10015,        // [패킷 처리] 캐릭터 정보 요청
        CG_USER_ITEM_HIDDEN_CARD_LIST = 10016,      // [패킷 처리] 히든 카드 정보 요청
        CG_USER_ITEM_DICE_LIST = 10017,             // [패킷 처리] 주사위 정보 요청
        CG_USER_ITEM_SKILLCARD_LIST = 10018,        // [패킷 처리] 스킬 카드 정보 요청
        CG_USER_ITEM_OTHER_LIST = 10019,            // [패킷 처리] 기타 아이템 정보 요청
        CG_USER_ITEM_GOODS_LIST = 10020,            // [패킷 처리] 굿즈 정보 요청
        CG_USER_TITLE_LIST = 10021,                 // [패킷 처리] 유저 타이틀(칭호) 정보 요청
        CG_CLEAR_LAST_GAME_RECORD = 10022,          // [패킷 처리] 마지막 게임 기록 정보 초기화
        CG_UPDATE_USER_INFO = 10023,                // [패킷 처리] 유저 정보를 갱신한다. 이름 변경조차 한번만 하도록... ! ( Not Use )
        CG_SERVER_TIME = 10024,                     // [패킷 처리] 서버 타임 요청 ( Not Use )
        CG_DAY_BUFF_EVENT = 10025,                  // [패킷 처리] 일일 버프 이벤트 요청
        CG_CHEAT_COMMAND = 10026,                   // [패킷 처리] 치트
        CG_USER_GUILD_EVENT_LIST = 10027,           // [패킷 처리] 진행중인 길드 이벤트 리스트 요청
        CG_USER_MISSION_COMPLETE_ITEM_LIST = 10028, // [패킷 처리] 유저 미션 콤플리트 보유 횟수 정보
        CG_USER_MAKE_ITEM_LIST = 10029,             // [패킷 처리] 유저 보유중인 만들기 아이템 정보 요청
        CG_DELETE_USER_GUILD_EVENT = 10030,         // [패킷 처리] 완료된 길드 이벤트 삭제 요청
        CG_SKILLMIX_FEVER_INFO = 10031,             // [패킷 처리] 스킬 카드 합성 피버 정보 요청
        CG_INIT_START_PACKAGE_POPUP = 10032,        // [패킷 처리] 시작 패키지 팝업 초기화 ( Not Use )
        CG_MATCH_CHANNEL_STATS = 10033,             // [패킷 처리] 매치 화면에서 채널 선택 시 각 채널의 정보 요청
        CG_UPDATE_RANK_LADDER_GRADE = 10034,        // [패킷 처리] 유저의 랭크 래더의 등급 정보 요청
        CG_USER_MISSION_LIST = 10035,               // [패킷 처리] 유저가 보유중인 미션 리스트 요청
        CG_LOCALLOGIN = 10036,                      // [패킷 처리] LocalServer Login 요청 ( Not Use )
        CG_USER_MISSION_GUIDE_EXTRA_REWARD = 10037, // [패킷 처리] 가이드 미션 보상 요청
        CG_CHECK_FRIENDS_COUNT = 10038,             // [패킷 처리] 유저의 친구 수 체크 ( Not Use )
        CG_SCORING_SKILL_CARD = 10039,              // [패킷 처리] 클라가 게임중 쓰거나 얻은 스킬카드 랭킹측정 ( Not Use )
        CG_UPDATE_USER_GUILD_INFO = 10040,          // [패킷 처리] 유저의 길드 정보 요청 ( Not Use )
        CG_USER_CHAT_BLOCK_LIST = 10041,            // [패킷 처리] 유저의 채팅 블락 리스트 요청 ( Not Use )
        CG_USER_CHAT_BLOCK_INSERT = 10042,          // [패킷 처리] 유저의 채팅을 블락합니다. ( Not Use )
        CG_USER_CHAT_BLOCK_DELETE = 10043,          // [패킷 처리] 유저의 채팅 블락을 해제합니다. ( Not Use )
        CG_TOURNAMENT_INFO = 10044,                 // [패킷 처리] 토너먼트 기본 정보 ( Not Use )
        CG_TOURNAMENT_PLAYER_INFO = 10045,          // [패킷 처리] 토너먼트 신청자의 기본 정보 ( Not Use )
        CG_TOURNAMENT_MATCHTABLE_INFO = 10046,      // [패킷 처리] 토너먼트 대진표의 정보 ( Not Use )
        CG_TOURNAMENT_APPLY = 10047,                // [패킷 처리] 토너먼트 참가 신청 ( Not Use )
        CG_TOURNAMENT_MATCHTABLE_IN_GROUP = 10048,  // [패킷 처리] 토너먼트 조 정보 ( Not Use )
        CG_TOURNAMENT_WINNER = 10049,               // [패킷 처리] 토너먼트 승자 ( Not Use )
        CG_TOURNAMENT_GET_OPPONENT = 10050,         // [패킷 처리] 토너먼트에서의 내 매칭 상대 정보 ( Not Use )
        CG_TOURNAMENT_TOP_RECORD = 10051,           // [패킷 처리] 토너먼트 상위 1%랭크 정보 ( Not Use )
        CG_MINIGAME_REWARD = 10052,                 // [패킷 처리] 미니게임 리워드 ( Not Use )
        CG_MINIGAME_PAUSE = 10053,                  // [패킷 처리] 미니게임 일시정지 ( Not Use )
        CG_MINIGAME_END = 10054,                    // [패킷 처리] 미니게임 종료 ( Not Use )
        CG_MINIGAME_SCORE = 10055,                  // [패킷 처리] 미니게임 점수 ( Not Use )
        CG_AUTOPLAY_OPTION = 10056,                 // [패킷 처리] 자동 플레이 옵션 설정 ( Not Use )
        CG_USER_RECOMMEND_INFO = 10057,             // [패킷 처리] 유저 추천 정보 요청 ( Not Use )
        CG_NOTICE_USER_MISSION = 10058,             // [패킷 처리] 클라가 따로 저장하고 관리하는 유저 돌파 미션 정보 갱신 요청 ( Not Use )
        CG_TODAY_MAP_INFO = 10059,                  // [패킷 처리] 오늘의 길드 지도 정보 요청 ( Not Use )
        CG_TESTMODE_MATCH = 10060,                  // [패킷 처리] 테스트 모드 매칭 신청 ( Not Use )
        CG_USER_GUILD_MISSION_LIST = 10061,         // [패킷 처리] 유저가 보유중인 길드 미션 리스트 요청 ( Not Use )
        CG_STORYMODE_MATCH = 10062,                 // [패킷 처리] 스토리 모드 매칭 신청 ( Not Use )
        CG_STORYMODE_LIST = 10063,                  // [패킷 처리] 개방된 스토리 모드 리스트
        CG_USER_POPUPSTORE_LIST = 10064,            // [패킷 처리] 유저 인게임 팝업스토어 정보 요청 ( Not Use )
        CG_USER_ENABLE_POPUPSTORE = 10065,          // [패킷 처리] 유저 인게임 팝업스토어 활성화 ( Not Use )
        CG_USER_DISABLE_POPUPSTORE = 10066,         // [패킷 처리] 유저 인게임 팝업스토어 비활성화 ( Not Use )
        CG_UPDATE_MERCENARY_USER_INFO = 10067,      // [패킷 처리] 유저의 용병 정보 ( Not Use )
        CG_UPDATE_TITLE_INFO = 10068,               // [패킷 처리] 유저의 칭호 정보 요청
        CG_LEAGUE_TOURNAMENT_INFO = 10069,          // [패킷 처리] 국가 대항전 토너먼트 기본 정보 ( Not Use )
        CG_LEAGUE_TOURNAMENT_PLAYER_INFO = 10070,   // [패킷 처리] 국가 대항전 토너먼트 신청자의 기본 정보 ( Not Use )
        CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO = 10071,   // [패킷 처리] 국가 대항전 토너먼트 대진표의 정보 ( Not Use )
        CG_LEAGUE_TOURNAMENT_APPLY = 10072,         // [패킷 처리] 국가 대항전 토너먼트 참가 신청 ( Not Use )
        CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP = 10073,   // [패킷 처리] 국가 대항전 토너먼트 조 정보 ( Not Use )
        CG_LEAGUE_TOURNAMENT_WINNER = 10074,        // [패킷 처리] 국가 대항전 토너먼트 승자 ( Not Use )
        CG_LEAGUE_TOURNAMENT_GET_OPPONENT = 10075,  // [패킷 처리] 국가 대항전 토너먼트에서의 내 매칭 상대 정보 ( Not Use )
        CG_LEAGUE_TOURNAMENT_RANK_LADDER_INFO = 10076,  // [패킷 처리] 국가 대항전 토너먼트의 사다리 랭크 정보 ( Not Use )
        CG_SKIP_TUTORIAL = 10077,                     // [패킷 처리] 튜토리얼 스킵 여부
        CG_PACKET_TYPE_END = 10078,
        /// <summary>
        /// Everything from here to CG_PACKET_LOCK_TYPE_END is sent one at a time through the lock
        /// queue.
        /// </summary>
        CG_PACKET_LOCK_TYPE_BEGIN = 10079,
        CG_USER_MISSION_GUIDE_EXTRA_REWARD_REQ = 10080,   // [패킷 처리] 가이드 미션 보상 요청 (중복 방지를 위해 추가)
        // 회원 탈퇴
        CG_ACCOUNT_WITHDRAWAL = 10081,              // [패킷 처리] 회원탈퇴
        CG_CHECK_NICKNAME = 10082,                  // [패킷 처리] 중복 닉네임 체크
        // <<<<<<<<<Shop>>>>>>>>>
        CG_RECEIVE_MAIL = 10083,                    // [패킷 처리] 유저의 메일에 첨부된 아이템들을 획득한다.
        CG_RECEIVE_MAIL_SPOINT = 10084,             // [패킷 처리] 유저의 메일에 첨부된 스약 아이템들을 획득한다.
        CG_BUY_ITEM = 10085,                        // [패킷 처리] 유저의 현금으로 아이템 사기.
        CG_BUY_ITEM_CHANGE_NICKNAME = 10086,        // [패킷 처리] 유저의 주사위로 아이템 사기.
        CG_BUY_ITEM_DICE = 10087,                   // [패킷 처리] 유저의 주사위로 아이템 사기.
        CG_BUY_ITEM_GOODS = 10088,                  // [패킷 처리] 유저의 주사위 물품 사기!
        CG_BUY_JOY_MALL = 10089,                    // [패킷 처리] 유저의 조이머니로 아이템 사기.
        CG_BUY_GIFT_MALL = 10090,                   // [패킷 처리] 유저의 친구 스약으로 선물 조이머니 결제.
        CG_BUY_MILEAGE_OLDMALL = 10091,             // [패킷 처리] 유저의 마일리지로 기존 아이템 사기.
        CG_BUY_MILEAGE_MALL = 10092,                // [패킷 처리] 유저의 마일리지로 아이템 사기
        CG_BUY_TOPAZ_MALL = 10093,                  // [패킷 처리] 유저의 보석으로 아이템 사기
        CG_BUY_GACHA_MALL = 10094,                  // [패킷 처리] 유저의 보석으로 아이템모드 가챠
        CG_BUY_WALLET_MALL = 10095,                 // [패킷 처리] 지갑 샵 아이템 사기
        CG_BUY_BANNER_MALL = 10096,                 // [패킷 처리] 배너 샵 아이템 사기
        CG_BUY_RECOMMEND_MALL = 10097,              // [패킷 처리] 추천 아이템 사기
        CG_BUY_ITEM_PACKAGE = 10098,                // [패킷 처리] 시작 패키지 아이템 사기
        CG_EQUIP_USER_CHARACTER = 10099,            // [패킷 처리] 캐릭터 장착
        CG_EQUIP_USER_DICE = 10100,                 // [패킷 처리] 주사위 장착
        CG_EQUIP_USER_SKILLCARD = 10101,            // [패킷 처리] 스킬 카드 장착 (구버전)
        CG_EQUIP_USER_SKILLCARD_DECK = 10102,       // [패킷 처리] 스킬 카드 장착 (신버전)
        CG_EQUIP_USER_GOODS = 10103,                // [패킷 처리] 굿즈 장착
        CG_EQUIP_CHARACTER_TITLE = 10104,           // [패킷 처리] 캐릭터 칭호 장착
        CG_EQUIP_CHARACTER_HIDDEN_CARD = 10105,     // [패킷 처리] 캐릭터 히든 카드 장착
        CG_UNLOCK_CHARACTER_HIDDEN_CARD = 10106,    // [패킷 처리] 캐릭터 히든 카드 슬롯 활성화
        CG_UNLOCK_CHARACTER_TITLE = 10107,          // [패킷 처리] 캐릭터 칭호 슬롯 활성화
        CG_ENCHANT_CHARACTER = 10108,               // [패킷 처리] 캐릭터 인챈트
        CG_ENCHANT_DICE = 10109,                    // [패킷 처리] 주사위 인챈트
        CG_ENCHANT_GOODS = 10110,                   // [패킷 처리] 굿즈 인챈트
        CG_SMELT_GOODS = 10111,                     // [패킷 처리] 굿즈 용해
        CG_BUY_GOODS_INVENTORY = 10112,             // [패킷 처리] 굿즈 인벤토리 구매
        CG_BUY_CHARACTER_INVENTORY = 10113,         // [패킷 처리] 캐릭터 인벤토리 구매
        CG_BUY_SKILLCARD_INVENTORY = 10114,         // [패킷 처리] 스킬 카드 인벤토리 구매
        CG_REWARD_DICE = 10115,                     // [패킷 처리] 주사위 레벨 업 보상
        CG_RESELL_DICE_DUST = 10116,                // [패킷 처리] 주사위 재판매
        CG_RESELL_CHARACTER = 10117,                // [패킷 처리] 캐릭터 재판매
        CG_RESELL_GOODS = 10118,                    // [패킷 처리] 굿즈 재판매
        CG_SMELT_CHARACTER = 10119,                 // [패킷 처리] 캐릭터 용해
        CG_SEMLT_CHARACTER_MATERIAL = 10120,        // [패킷 처리] 캐릭터 용해 소재 레벨 업
        CG_MIX_SKILLCARD = 10121,                   // [패킷 처리] 스킬 카드 믹스
        CG_USE_FREE_CHARGE = 10122,                 // [패킷 처리] 충전소 - 무료
        CG_USE_JOY_SHIELD = 10123,                  // [패킷 처리] 충전소 - 방어막
        CG_USE_JOY_RECOVERY = 10124,                // [패킷 처리] 충전소 - 회복
        CG_USE_DAILY_REWARD = 10125,                // [패킷 처리] 일일 보상
        CG_USE_APP_REVIEW = 10126,                  // [패킷 처리] 앱 평가
        CG_USE_ADVERTISING = 10127,                 // [패킷 처리] 광고 보상
        CG_USE_TUTORIAL = 10128,                    // [패킷 처리] 튜토리얼
        CG_USE_MONTH_STAMP = 10129,                 // [패킷 처리] 월 출석부
        CG_UPDATE_IAP_INFO = 10130,                 // [패킷 처리] 유저의 결제 정보 갱신
        CG_UPDATE_GAME_RECORD_INFO = 10131,         // [패킷 처리] 유저의 기록 정보 요청
        CG_UPDATE_USER_MCC = 10132,                 // [패킷 처리] 유저의 MCC 정보 요청
        CG_RECEIVE_FRIEND_SPOINT = 10133,           // [패킷 처리] 친구에게 스약받기
        CG_SEND_FRIEND_SPOINT = 10134,              // [패킷 처리] 친구에게 스약보내기
        CG_USE_SNS_REWARD = 10135,                  // [패킷 처리] SNS 보상받기
        CG_USE_CHAT_EVENT = 10136,                  // [패킷 처리] 채팅 일일 보상
        CG_USE_NEWBE_STAMP = 10137,                 // [패킷 처리] 뉴비 출석부 (
        CG_USE_COMEBACK_STAMP = 10138,              // [패킷 처리] 복귀 출석부 (
        CG_USE_VIP_PRIVILEGE = 10139,               // [패킷 처리] 유료회원 특전 받기
        CG_USE_MISSION_COMPLETE_ITEM = 10140,       // [패킷 처리] 돌파 미션 보충권 사용
        CG_USE_SKILLCARD_EDITION_ITEM = 10141,      // [패킷 처리] 스킬 카드 판 수정 아이템 사용
        CG_USE_MAKE_ITEM = 10142,                   // [패킷 처리] 주사위 or 굿즈 제작 아이템 사용
        //GUILD
        CG_CREATE_GUILD = 10143,                    // [패킷 처리] 길드 생성 요청
        CG_JOIN_GUILD = 10144,                      // [패킷 처리] 길드 참여 요청
        CG_LEAVE_GUILD = 10145,                     // [패킷 처리] 길드 탈주 요청
        CG_DELETE_GUILD = 10146,                    // [패킷 처리] 길드 해산 요청
        CG_BANISH_GUILD = 10147,                    // [패킷 처리] 길드원 내보내기 요청
        CG_USE_RANK_REWARD_GUILD = 10148,           // [패킷 처리] 주간 길드 랭크 보상 받기
        CG_CHANGE_GUILDNAME = 10149,                // [패킷 처리] 길드 이름변경
        CG_CHANGE_GUILD_SKIN = 10150,               // [패킷 처리] 길드 마크색 변화
        //PowderMall
        CG_REFRESH_POWDER_MALL = 10151,             // [패킷 처리] 파우더 샵 3일 리롤 신청
        CG_BUY_SLOT_POWDER_MALL = 10152,            // [패킷 처리] 파우더 샵 슬롯 구매 신청
        CG_BUY_ITEM_POWDER_MALL = 10153,            // [패킷 처리] 파우더 샵 아이템 구매 신청
        CG_RECOMMEND_USER = 10154,                  // [패킷 처리] 클라에서 감지한 추천유저 리스트
        CG_REWARD_RECOMMEND_ACHIEVE = 10155,        // [패킷 처리] 추천 업적 보상    
        // 미니게임 추가_20170628
        CG_USE_RANK_REWARD_SCORE = 10156,           // [패킷 처리] 매일 0시마다 주는 점수 랭크 보상 수령
        CG_USE_RANK_REWARD_ASSET = 10157,           // [패킷 처리] 매일 0시마다 주는 자산 랭크 보상 수령
        CG_USE_RANK_REWARD_LADDER = 10158,          // [패킷 처리] 매일 0시마다 주는 사다리 랭크 보상 수령
        CG_USE_RANK_SHIELD_LADDER = 10159,          // [패킷 처리] 방어 스킬을 사용한다.
        CG_REWARD_USER_MISSION = 10160,             // [패킷 처리] 돌파 미션 보상
        CG_REWARD_GUILD_COOP = 10161,               // [패킷 처리] 길드 협동 미션 보상
        CG_BUY_GUILD_PLAY_COUNT = 10162,            // [패킷 처리] 길드 주제 모드 티켓 개수 구매
        CG_USE_TIMEBOX = 10163,                     // [패킷 처리] 타임박스 사용 ( 선물 )
        CG_REWARD_TIMEBOX = 10164,                  // [패킷 처리] 타임박스 보상 받기
        CG_USE_GIFTPOINT_TIMEBOX = 10165,           // [패킷 처리] 타임박스 활성화
        // 아이템 잠금
        CG_LOCK_USER_ITEM_SKILL = 10166,            // [패킷 처리] 스킬 카드 잠금
        CG_LOCK_USER_ITEM_CHARACTER = 10167,        // [패킷 처리] 캐릭터 잠금
        CG_LOCK_USER_ITEM_GOODS = 10168,            // [패킷 처리] 굿즈 잠금
        // 길드샵
        CG_DONATE_GUILD_SHOP = 10169,               // [패킷 처리] 길드 기부 돈
        CG_BUY_GUILD_SHOP = 10170,                  // [패킷 처리] 길드 샵 구매
        CG_DONATE_GUILD_EMBLEM = 10171,             // [패킷 처리] 기부한 엠블럼 갯수
        CG_CHARGE_GUILD_EMBLEM = 10172,             // [패킷 처리] 길드 엠블럼 충전
        CG_USE_GUILD_EMBLEM = 10173,                // [패킷 처리] 길드 엠블럼 사용(주사위, 굿즈 등등..)
        // 길드 회의실(10174~)
        CG_DONATE_GUILD_COIN = 10174,               // [패킷 처리] 유저 15만 코인 길드에 기부
        // 스킬 강화
        CG_ENCHANT_SKILL = 10175,                   // [패킷 처리] 스킬 인챈트
        CG_ENCHANT_SKILL_ABILITY_CHANGE = 10176,    // [패킷 처리] 스킬 인챈트시 능력치 전환
        // 미니게임
        CG_MINIGAME_START = 10177,                  // [패킷 처리] 미니게임 시작
        // 타임 출석부
        CG_USE_TIME_STAMP_NORMAL = 10178,           // [패킷 처리] 타임 출석부
        CG_USE_TIME_STAMP_NEWBE = 10179,            // [패킷 처리] 타임 출석부 [뉴비]
        CG_USE_TIME_STAMP_COMEBACK = 10180,         // [패킷 처리] 타임 출석부 [컴백]
        // 스킬 믹스 - 복구할 마일리지 보상
        CG_SKILLMIX_MILEAGE_REWARD = 10181,         // [패킷 처리] 스킬 믹스 - 복구할 마일리지 보상
        // 마이카드 패키지
        CG_USE_MY_CARD_PACK = 10182,                // [패킷 처리] 마이 카드 패키지 사용
        // 명예의 전당
        CG_HALL_OF_FAME_REWARD_LIST = 10183,        // [패킷 처리] 명예의 전당 리스트
        CG_HALL_OF_FAME_REWARD = 10184,             // [패킷 처리] 명예의 전당 보상 받기
        // 국가 대항전 국가 선택
        CG_INTERLEAGUE_NATION_SELECT = 10185,       // [패킷 처리] 국가 대항전 국가 선택 '최초 1회'
        CG_INTERLEAGUE_NATION_CHANGE = 10186,       // [패킷 처리] 국가 대항전 국가 다시 선택( 250원 구매 )
        // 굿즈 초월
        CG_TRANSCEND_GOODS = 10187,                 // [패킷 처리] 굿즈 초월 
        CG_TRANSCEND_ABILITY_CHANGE_GOODS = 10188,  // [패킷 처리] 초월 시 인챈트값 재설정
        // 길드 스킨 해방
        CG_LIBERATION_GUILD_SKIN = 10189,           // [패킷 처리] 길드 스킨 해방 (굿즈 초월 => 길드 스킨 해방으로 변경 )
        // 지갑 업데이트
        CG_UPDATE_WALLET_INFO = 10190,              // [패킷 처리] 지갑 개수 정보 업데이트
        /// <summary>
        /// Moving an entry across this marker changes whether it is queued behind the previous
        /// reply.
        /// </summary>
        CG_PACKET_LOCK_TYPE_END = 10191,
        CG_GAME_PACKET_TYPE_BEGIN = 10192,          // [패킷 처리] CG 영역의 게임 시작, 이 Type을 사용하려면, 별도의 찾기가 필요합니다. 
        #region CG_GAME_PACKET_TYPE
        CG_LOADING_SUCCESS = 10193,                 // [패킷 처리] 로딩 성공!
        CG_READY_OK = 10194,                        // [패킷 처리] 준비 완료 
        CG_THROW_DICE = 10195,                      // [패킷 처리] 주사위 던지기 승인 요청, 차단 필요
        CG_FINISH_TURN = 10196,                     // [패킷 처리] 플레이어의 턴 종료
        CG_REMOVE_SKILLCARD = 10197,                // [패킷 처리] 플레이어의 스킬 카드 제거
        CG_USE_SKILLCARD = 10198,                   // [패킷 처리] 플레이어의 스킬 카드 사용
        CG_SHARED_STATUS = 10199,                   // [패킷 처리] 턴 종료를 하지 않아도 상대 플레이어와 공유 가능.
        CG_EMOTICON = 10200,                        // [패킷 처리] 이모티콘
        CG_INGAME_CHAT = 10201,                     // [패킷 처리] 인게임 채팅
        CG_AUTO_PLAY = 10202,                       // [패킷 처리] 자동 플레이 on / off
        CG_APPLICATION_PAUSE = 10203,               // [패킷 처리] APP 일시 정지
        CG_BUYOUT = 10204,                          // [패킷 처리] 매입
        CG_BETTING = 10205,                         // [패킷 처리] 베팅
        CG_SELECT_PRISON_BREAK_WAY = 10206,         // [패킷 처리] 탈옥 방법 선택
        CG_LOAN = 10207,                            // [패킷 처리] 대출
        CG_CONTINUE_INGAME = 10208,                 // [패킷 처리] INGAME 이어하기
        CG_MINI_BATTLE_SELECT = 10209,              // [패킷 처리] 미니배틀 상대 선택
        CG_DRAW_SELECT_CARD = 10210,                // [패킷 처리] 도전카드 그리기
        CG_SELECT_REGION = 10211,                   // [패킷 처리] 축제의 나라 선택
        CG_SELECT_TELEPORT_CITY = 10212,            // [패킷 처리] 텔레포트 건너편 도착 지점 선택
        CG_SELECT_CHARM_BLOCK = 10213,              // [패킷 처리] 참 블럭 선택
        CG_ACTIVE_CHARM = 10214,                    // [패킷 처리] 참 선언
        CG_REFRESH_SELECT_CHARM = 10215,            // [패킷 처리] 참 변경(새로고침)
        CG_SELECT_TAROT = 10216,                    // [패킷 처리] 타로 점 선택
        CG_SELECT_BLOCK = 10217,                    // [패킷 처리] 블럭 선택
        CG_SELECT_HIDDEN = 10218,                   // [패킷 처리] 매입/매각시 자신의 히든 사용 or 이벤트카드
        CG_SELECT_QUEST = 10219,                    // [패킷 처리] 퀘스트 선택
        CG_USE_QUEST = 10220,                       // [패킷 처리] 퀘스트 발동
        CG_SELECT_COLORFUL_BLOCK_ONOFF = 10221,     // [패킷 처리] 축제의 나라 인식 on / off
        CG_SELECT_COLORFUL_BLOCK = 10222,           // [패킷 처리] 축제의 나라 변경
        CG_CHANGE_DICE = 10223,                     // [패킷 처리] 주사위 변경
        #endregion
        GG_USER_DISCONNECTED = 10224,
        CG_GAME_PACKET_TYPE_END = 10225,            // [패킷 처리] CG GAME 영역의 끝, 여기는 크게 신경을 쓰지 않아도 될 것으로 보입니다.
        CG_LOG_OTHER_LOGIN = 10226,                 // [패킷 처리] 다른 사람이 중복 로그인 했다.
        CG_MIX_CHARACTER = 10227,                   // character mix (GUICharacterMix); outside the lock range, no GC handler releases it

    };

    /// <summary>
    /// Sent as version_CG and version_GC in P_CG_LOGIN; it has to match what the server expects.
    /// </summary>
    public const int PACKET_VERSION_CG = 43;        // CG 버젼 정보: 이건 뭔가 조치가 필요합니다.
}


//=====================================================================
//=====================================================================
// RESERVERD
public class P_CG_PONG : PACKET_BASE
{
    public long time;

    public P_CG_PONG()
    {
        type = (int)Packet_CG.PACKET_CG.CG_PONG;
    }

    /// <summary>
    /// Pattern used by every packet: write header, write body, set size to the full length, then
    /// overwrite the header at offset 0.
    /// </summary>
    public override byte[] Encoding()
    {
        MemoryStream m = new MemoryStream();

        byte[] bin = base.Encoding();
        m.Write(bin, 0, bin.Length);

        // Body is one 8-byte value, so the whole packet is 8 + 8 = 16 bytes.
        m.Write(BitConverter.GetBytes(time), 0, sizeof(Int64));     // 8

        // size counts the header too, so it is the full packet length.
        size = (int)m.Length;

        bin = base.Encoding();
        m.Seek(0, SeekOrigin.Begin);
        m.Write(bin, 0, bin.Length);

        return m.ToArray();
    }
}

//=====================================================================
//=====================================================================
// RESERVERD
public class P_CG_DELAYED_PINGPONG : PACKET_BASE
{
    public P_CG_DELAYED_PINGPONG()
    {
        type = (int)Packet_CG.PACKET_CG.CG_DELAYED_PINGPONG;
    }

    /// <summary>
    /// Header only, so size ends up 8.
    /// </summary>
    public override byte[] Encoding()
    {
        MemoryStream m = new MemoryStream();

        byte[] bin = base.Encoding();
        m.Write(bin, 0, bin.Length);

        size = (int)m.Length;

        bin = base.Encoding();
        m.Seek(0, SeekOrigin.Begin);
        m.Write(bin, 0, bin.Length);

        return m.ToArray();
    }
}

//=====================================================================
//=====================================================================
//#.
public class P_CG_LOGIN : PACKET_BASE
{
    // VERSION CG의 버젼은 실제로 체크하고, GC의 버젼정보는 틀어줄 수 있는 인터페이스를 요구함(버그 핸들링)
    public int version_CG = Packet_CG.PACKET_VERSION_CG;        // 굳이 여기에 쓸 필요한 없을 등히 보이지만.. 일단 유지하겠음. (차후에 활용하여 제거할 수 있음.)
    public int version_GC;                                      // 버젼 정보 추가##
    public Int64 accountSeq;                                    // 로그인 하고자 하는 AccountSeq
    public int checkSum;
    public int IAPType;                                          // 결재 서버 정보
    /// <summary>
    /// Fixed 513 bytes on the wire whatever the text length; shorter text must be zero-padded, for
    /// example by Utility.StringToByte with fixedLength 513.
    /// </summary>
    public byte[] picURL = new byte[513];                       // 로그인 하고자 하는 계정의 사진(링크). 정보
    public DEVICE_ENVIRONMENT env;                              // 사용자의 기기정보
    
    public P_CG_LOGIN()
    {
        type = (int)Packet_CG.PACKET_CG.CG_LOGIN;
        version_CG = Packet_CG.PACKET_VERSION_CG;
        version_GC = Packet_CG.PACKET_VERSION_CG;  // 일단 이렇게 둠. (21.12.18)
        env = new DEVICE_ENVIRONMENT();
    }

    public override byte[] Encoding()
    {
        MemoryStream m = new MemoryStream();

        byte[] bin = base.Encoding();
        m.Write(bin, 0, bin.Length);

        m.Write(BitConverter.GetBytes(version_CG), 0, sizeof(int));                // 4
        m.Write(BitConverter.GetBytes(version_GC), 0, sizeof(int));                // 4
        m.Write(BitConverter.GetBytes(accountSeq), 0, sizeof(Int64));              // 8
        m.Write(BitConverter.GetBytes(checkSum), 0, sizeof(int));                  // 4
        m.Write(BitConverter.GetBytes(IAPType), 0, sizeof(int));                   // 4
        // Always writes the full array, so assigning an array of another length shifts every later
        // field.
        m.Write(picURL, 0, picURL.Length);                                         // 513
        
        // Device info goes last and its length comes from DEVICE_ENVIRONMENT.Encoding, so size is
        // computed only after it.
        byte[] b_env = env.Encoding();
        m.Write(b_env, 0, b_env.Length);

        // Fixed part is 8 + 4 + 4 + 8 + 4 + 4 + 513 = 545 bytes, plus the env bytes.
        size = (int)m.Length;

        bin = base.Encoding();
        m.Seek(0, SeekOrigin.Begin);
        m.Write(bin, 0, bin.Length);

        return m.ToArray();
    }
}

//=====================================================================
//=====================================================================
//#.
public class P_CG_CREATE_USER : PACKET_BASE
{
    /// <summary>
    /// Fixed 61-byte field; a replaced array must keep that length or the following ints move.
    /// </summary>
    public byte[] nickName = new byte[61];  // nickname이 NULL로 끝나야 한다. <- 서버에서 recvBuf는 0으로 만들어 주는데... 굳이 넣을필요는 없다고 보인다.
    public int sex;
    public int itemInfoID_Char;     // 캐릭터 ID
    public int checkSum;            // 체크섬...을 위해 추가

    public P_CG_CREATE_USER()
    {
        type = (int)Packet_CG.PACKET_CG.CG_CREATE_USER;
    }

    public override byte[] Encoding()
    {
        MemoryStream m = new MemoryStream();

        byte[] bin = base.Encoding();
        m.Write(bin, 0, bin.Length);

        // 페이로드의 시작. ///////////////////////////////
        m.Write(nickName, 0, nickName.Length);             // 61
        m.Write(BitConverter.GetBytes(sex), 0, sizeof(int));    // 4
        m.Write(BitConverter.GetBytes(itemInfoID_Char), 0, sizeof(int));    // 4
        m.Write(BitConverter.GetBytes(checkSum), 0, sizeof(int));           // 4

        // 8 + 61 + 4 + 4 + 4 = 81 bytes.
        size = (int)m.Length;

        bin = base.Encoding();
        m.Seek(0, SeekOrigin.Begin);
        m.Write(bin, 0, bin.Length);

        return m.ToArray();
    }
}
