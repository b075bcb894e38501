using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using GodLib;
using common.def;

using System.Diagnostics;

using Debug = UnityEngine.Debug;

public partial class DataManager : MonoBehaviour
{

    //	SHOP CATEGORY MAP
    // <소분류명,대분류명|중분류명|소분류명|> List<SHOP_CATEGORY>
    public List <SHOP_CATEGORY>	_shopCategoryMap = new List<SHOP_CATEGORY>();

    //	 Price Tier *아이템 가격
    // <ID, Price Tier> Dictionary<int, PRICE_TIER>
    public Dictionary <int,PRICE_TIER>	_priceTierMap = new Dictionary<int, PRICE_TIER>();
	
    // url map
    public Dictionary<int, UrlInfo>          _urlList = new Dictionary<int, UrlInfo>();

	//Misc서버정보 Map
	public Dictionary<string, string>	    _mapMiscServerData = new Dictionary<string, string>();
	

    //* 전역변수 데이터 리스트 *// 
    // 테이블 에서 데이터를 받아옴
	// <이름|값|간략한소개|에디터상설명|> List<GLOBAL_DATA_INFO>
    public List<GLOBAL_DATA_INFO>		_globalDataList	= new List<GLOBAL_DATA_INFO>();

	//상점 데이터 Map
    // Shop InfoData Map
    // Key( key ) Value(SHOP_INFO)
    public Dictionary<int, SHOP_INFO>		_shopInfoMap	= new Dictionary<int, SHOP_INFO>();

	//  패키지 리스트
    // Shop Package InfoData Map
    // Key( packageId ) Value(SHOP_PACKAGE_INFO)
    public Dictionary<int, SHOP_PACKAGE_INFO> _shopPackageInfoMap = new Dictionary<int, SHOP_PACKAGE_INFO>();

    // (구버전) 조이백 구매 아이템 List
    public Dictionary<int, IAP_INFO> _iapInfoMap = new Dictionary<int, IAP_INFO>();


	/// // IAP 상품 리스트 // ///

	//인앱 상품 Map

    // Iap Package InfoData Map
    // Key(key) Value(IAP_PACKAGE_INFO)
    public Dictionary<int, IAP_PACKAGE_INFO> iapPackageMap = new Dictionary<int, IAP_PACKAGE_INFO>();

    // Review Package InfoData
    // Key(key) Value(IAP_PACKAGE_INFO)
    public Dictionary<int, IAP_PACKAGE_INFO> _reviewPackageMap = new Dictionary<int, IAP_PACKAGE_INFO>();

    // iap 결제 조이백 리소스 리스트
    public Dictionary<int, IAP_SUBSCRIPTION_INFO> _iapSubscriptionInfoMap = new Dictionary<int, IAP_SUBSCRIPTION_INFO>();
	

	//정액재 조이백 리소스 리스트
    // Subscription Info Map
    public Dictionary<int,Dictionary<int, SUBSCRIPTION_INFO>> _subscriptionInfoMap = new Dictionary<int, Dictionary<int, SUBSCRIPTION_INFO>>();   // Key : Subscription Type / Value( Grade, Info )

	//	유저 레벨 관련 리스트
	// List<USER_LEVEL_INFO>
    public List<USER_LEVEL_INFO>						_userLevelInfoList	= new List<USER_LEVEL_INFO>();


	// 캐릭터 성장 관련 리스트
	
	// 레벨 별 캐릭터 경험치 참조 Map
	// key=레벨, value = 캐릭터 정보 리스트
    public Dictionary<int, List<CHARACTER_LEVEL_INFO>> _characterLevelMap = new Dictionary<int, List<CHARACTER_LEVEL_INFO>>();


    //아이템 정보


	// 캐릭터 카드 정보 Map
	// <ID, Chracter Item 정보>  Dictionary<int, ITEM_CHARACTER>
    public Dictionary<int,ITEM_CHARACTER>		_itemCharacterMap	= new Dictionary<int,ITEM_CHARACTER>();
	
	// 주사위 정보 Map
	// <ID, Dice Item 정보> Dictionary<int, ITEM_DICE> 
	public Dictionary<int,ITEM_DICE>			_itemDiceMap = new Dictionary<int,ITEM_DICE>();
	
  	// 스킬 카드  Map
	// <ID, SkillCard Item 정보> Dictionary<int, ITEM_SKILLCARD>
    public Dictionary<int,ITEM_SKILLCARD>		_itemSkillCardMap	= new Dictionary<int,ITEM_SKILLCARD>();

  	// 캐릭터 뽑기권 정보 Map
	// <ID, Chracter tiket Item 정보> Dictionary<int, ITEM_CHARACTER_TICKET>
    public Dictionary<int,ITEM_CHARACTER_TICKET>	_itemCharacterTicketMap		= new Dictionary<int,ITEM_CHARACTER_TICKET>();
	
	
  	// 스킬 카드 뽑기권 정보 Map
	// <ID, Skillcard tiket Item 정보>  Dictionary<int, ITEM_SKILLCARD_TICKET>
	public Dictionary<int,ITEM_SKILLCARD_TICKET>	_itemSkillcardTicketMap	= new Dictionary<int,ITEM_SKILLCARD_TICKET>();

  	// 인스턴스 아이템 정보 Map
  	// <아이디, 인스턴스 아이템 정보>  Dictionary<int, ITEM_INSTANCE>
	public Dictionary<int,ITEM_INSTANCE>			_itemInstanceMap = new Dictionary<int,ITEM_INSTANCE>();
	
  	// 주사위 가루 상자  Map
  	// <아이디, 주사위 가루 아이템 정보>  Dictionary<int, ITEM_DICE_DUST>
	public Dictionary<int, ITEM_DICE_DUST>			_itemDiceDustMap = new Dictionary<int,ITEM_DICE_DUST>();

  	// 주사위 뽑기권 Map
  	// <아이디, 주사위 가루 뽑기권 아이템 정보>  Dictionary<int, ITEM_DICE_DUST_TICKET>
	public Dictionary<int, ITEM_DICE_DUST_TICKET>	_itemDiceDustTicketMap = new Dictionary<int,ITEM_DICE_DUST_TICKET>();

    // 주사위 가루 등급별 값 확률 Map
    // <등급, 주사위 가루 값 확률 리스트>  Dictionary<int, List<DICE_DUST_VALUE_PROBABILITY>>
    public Dictionary<int,List<DICE_DUST_VALUE_PROBABILITY>> _diceDustValueProbabilityMap = new Dictionary<int, List<DICE_DUST_VALUE_PROBABILITY>>();

  	// 스킬카드 확률 박스 Map
  	// <아이디, 스킬 카드  가루 아이템 정보>  Dictionary<int, ITEM_SKILLCARD_MIX>
  	public Dictionary<int,ITEM_SKILLCARD_MIX>			_itemskillcardMixMap = new Dictionary<int,ITEM_SKILLCARD_MIX>();
	
	// 스킬 인벤 정보 List
	// <스킬 인벤 정보> List<SKILLCARD_INVENTORY_INFO>
	public List<SKILLCARD_INVENTORY_INFO> 	_skillCardInventoryInfoList 	= new List<SKILLCARD_INVENTORY_INFO>();
	
  	// 타입무한권 Map
  	// <아이디, 타입 무한권 아이템 정보>  Dictionary<int, ITEM_DAYPASS>
	public Dictionary<int, ITEM_DAYPASS>		_itemDayPassMap = new Dictionary<int, ITEM_DAYPASS>();

	// 타입무한권 추가항목
	public ITEM_DAYPASS_EXTEND		_itemDayPassExtend = new ITEM_DAYPASS_EXTEND();
	
  	// 꾸러미 아이템 정보 Map
  	// <아이디, 꾸러미 아이템 정보>  Dictionary<int, ITEM_PACKAGE>
	public Dictionary<int, ITEM_PACKAGE>		_itemPackageMap = new Dictionary<int, ITEM_PACKAGE>();
	
  	// 이름 변경권 아이템 정보 Map
  	// <아이디, 이름 변경권 아이템 정보>  Dictionary<int, ITEM_CHANGE_NICKNAME>
	public Dictionary<int, ITEM_CHANGE_NICKNAME>_itemChangeNickNameMap = new Dictionary<int, ITEM_CHANGE_NICKNAME>();
	
  	// 채널 티켓 아이템 정보 Map
  	// <아이디, 채널 티켓 아이템 정보>  Dictionary<int, ITEM_CHANNEL_TICKET>
	public Dictionary<int, ITEM_CHANNEL_TICKET> _itemChannelTicketMap = new Dictionary<int, ITEM_CHANNEL_TICKET>();
	
	// random box 
	// Random Box Info Map
    // Key(Random Box Index) Value(Random Box Info)
	public Dictionary<int, ITEM_RANDOM_BOX>		_itemRandomBoxtMap = new Dictionary<int, ITEM_RANDOM_BOX>();
	
  	// 선택보상받기 Map
	// Select Box Info Map
    // Key(Selection Box Index) Value(Select Box Info)
	public Dictionary<int, ITEM_SELECTION_BOX>	_itemSelectionBoxMap = new Dictionary<int, ITEM_SELECTION_BOX>();

	// 선택보상받기 확률 Map
	public Dictionary<int, Dictionary<int, SELECTION_BOX_PROB>>	_selectionBoxProbMap = new Dictionary<int, Dictionary<int, SELECTION_BOX_PROB>>();
	

	// 버프 계산

	// 캐릭터 등급별 상승 비율
	public Dictionary<int, CHARACTER_GRADE_ABILITY> _characterAbilityMap = new Dictionary<int, CHARACTER_GRADE_ABILITY>();

	// 주사위 별 능력치 정보
	public Dictionary<int, DICE_ABILITY_INFO> _diceAbilityMap = new Dictionary<int, DICE_ABILITY_INFO>();

	// 주사위 인덱스 별 리워드 정보 리스트
	public Dictionary<int, List<DICE_REWARD_INFO>> _diceRewardInfoIndexMap = new Dictionary<int, List<DICE_REWARD_INFO>>();

	// 주사위 강화 정보 map
	// <주사위 id,  주사위 강화 정보>
	public Dictionary<int, DICE_ENCHANT_INFO> _diceEnchantInfoMap = new Dictionary<int, DICE_ENCHANT_INFO>();

	// 주사위 강화 앨리스 Map
	public Dictionary<int, DICE_ENCHANT_GOLD> _diceEnchantGoldMap = new Dictionary<int, DICE_ENCHANT_GOLD>();

    // 주사위 강화 가루 Map
    public Dictionary<int, DICE_ENCHANT_DICE_DUST> _diceEnchantDiceDustMap = new Dictionary<int, DICE_ENCHANT_DICE_DUST>();

	// 아이템 잡동사니 관련 Map
	// 잡동사니 Item 정보 Map
	// <ID, 잡동사니 Item정보>
	public Dictionary<int, ITEM_GOODS> _itemGoodsMap = new Dictionary<int, ITEM_GOODS>();

	// 잡동사니 가방 Map
	// <id, 잡동사니 가방정보>
	public Dictionary<int, ITEM_GOODS_TICKET> _itemGoodsTicketMap = new Dictionary<int,ITEM_GOODS_TICKET>();

	// 잡동사니 레벨 정보
	// < itemid, 잡동사니 레벨 정보>
	public Dictionary<int, List<GOODS_LEVEL_INFO>>	_goodsLevelInfo = new Dictionary<int, List<GOODS_LEVEL_INFO>>();

  	// 잡동상 장착 정보
	public EQUIP_GOODS_INFO _equipGoodsInfo = new EQUIP_GOODS_INFO();
	
  	// 잡동사니 인벤 정보 List
	// <잡동사니 인벤 정보 리스트>
	public List<GOODS_INVENTORY_INFO> _goodsInventoryInfoList 		= new List<GOODS_INVENTORY_INFO>();
	
  	// 잡동사니 데이터 정보 
	public GOODS_DATA_INFO	_goodsDataInfo		= new GOODS_DATA_INFO();
	
	//		이미템 타임 박스 관련
	//		타임 박스
	//			타임 박스는 무한권처럼 기간이 있는 아이템으로 구매를 하면 구매일부터 14일간 열어볼 수 있는 아이템이며, 
	//			이 14일 동안은 아이콘 위에 시간이 표시된다. (아이템 상세에도 표기)
	//			타임 박스가 1개라도 있으면 ENTER 아이콘이 젤리 타임 박스로 바뀌게 된다. 



	public Dictionary<int,ITEM_TIMEBOX>	_itemTimeBoxMap = new Dictionary<int,ITEM_TIMEBOX>();
	
  	// 선물 지급 등급
  	// <등급, 아이템 {등급,선물지급 포인트,확률}> 

	public List<TIMEBOX_GRADE> 	_timeBoxGradeList	= new List<TIMEBOX_GRADE>();
	
	// 선물포인트별 확률 - 제트에서만 사용        
	// 선물 지급 등급 (지역변수) {NPC, C, B, A, S}
	public List<TIMEBOX_GIFTPOINT_PROB>	_timeBoxGifPointProbList  = new List<TIMEBOX_GIFTPOINT_PROB>();
	
	// 선물 포인트별 선물 정보
	public TIMEBOX_GIFTPOINT_INFO		_timeBoxGifPointInfo = new TIMEBOX_GIFTPOINT_INFO();
	
	// 스킬카드 확률 정보
	public List<SKILLCARD_MIX_PROB_INFO> _skillCardMix_ProbInfoList = new List<SKILLCARD_MIX_PROB_INFO>();
	
	// 	캐릭터 강화 확률
	public List<CHARACTER_ENCHANT_INFO> _charEnchantInfoList = new List<CHARACTER_ENCHANT_INFO>();

	// Character mix price per grade, in file order (row n is grade n)
	public List<CHARACTER_MIX_INFO> _charMixInfo = new List<CHARACTER_MIX_INFO>();


	//		캐릭터 관련 자료구조
  	// 캐릭터 인벤 정보
	public CHARACTER_DATA_INFO _characterdataInfo	= new CHARACTER_DATA_INFO();
	
  	// 캐릭터 데이터 정보
	public List<CHARACTER_INVENTORY_INFO>	_characterInventoryInfoList	= new List<CHARACTER_INVENTORY_INFO>();

	
	//		채널 정보 관련
  	// 채널 등급 정보
	// <채널 등급> <채널 정보>
	public Dictionary<int, CHANNEL_GRADE_INFO>_channelGradeInfoMap = new Dictionary<int, CHANNEL_GRADE_INFO>();
	
  	// 채널 오픈 정보
	public CHANNEL_OPEN_INFO		_channelOpenInfo	= new CHANNEL_OPEN_INFO();

  	// 채널 티켓 구매 정보
	public List<BUY_TICKET_INFO>	_buyTicketInfoList		= new List<BUY_TICKET_INFO>();
	
	// 컨티이뉴 패배 보상
	public CONTINUOUS_LOSE_REWARD	_continuousLoseReward	= new CONTINUOUS_LOSE_REWARD();

	// Black pearl gauge and its rewards, in file order
	public BLACK_PEARL_INFO					_blackPearlInfo				= new BLACK_PEARL_INFO();
	public List<BLACK_PEARL_REWARD_INFO>	_blackPearlRewardInfoList	= new List<BLACK_PEARL_REWARD_INFO>();

	// Winning-streak channel: <day of week> <map, buffs>, <retry count> <cost>, <winning count> <reward>, <winning count> <reward list>
	public Dictionary<int, WINNING_STREAK_DAY_INFO>				_winningStreakDayInfoMap			= new Dictionary<int, WINNING_STREAK_DAY_INFO>();
	public Dictionary<int, WINNING_STREAK_DAY_TRY_COST_INFO>	_winningStreakTryCostMap			= new Dictionary<int, WINNING_STREAK_DAY_TRY_COST_INFO>();
	public Dictionary<int, WINNING_STREAK_DAY_REWARD_INFO>		_winningStreakRewardMap				= new Dictionary<int, WINNING_STREAK_DAY_REWARD_INFO>();
	public Dictionary<int, WINNING_STREAK_REWARD_DISPLAY_INFO>	_winningStreakRewardDisplayInfoMap	= new Dictionary<int, WINNING_STREAK_REWARD_DISPLAY_INFO>();
	
	// 무료 충전 주기
	public FREE_CHARGE_INFO			_freeChargeInfo	= new FREE_CHARGE_INFO();
	
  	// 일일 보상 정보
  	public List<DAILY_REWARD_INFO>	_dailyRewardInfoList =  new List<DAILY_REWARD_INFO>();
	
  	// 앱 리뷰 보상 정보
	public APP_REVIEW_REWARD_INFO	_appReviewRewardInfo = new APP_REVIEW_REWARD_INFO();
	
  	// 보급소 정보
	public BEGINNER_CHARGE_INFO		_beginnerChargeInfo	= new BEGINNER_CHARGE_INFO();
	
  	// 조이쉴드 정보
	public JOYSHIELD_INFO		_joyshieldInfo	= new JOYSHIELD_INFO();
	
  	// 페이스북 공유 보상 정보
	public List<SNS_REWARD_INFO> _snsRewardInfoList = new List<SNS_REWARD_INFO>();
    
	
    // 채팅 독려시스템
	public Dictionary<int, CHAT_EVENT_INFO>	_chateventList 	= new Dictionary<int, CHAT_EVENT_INFO>();
	
	
	//캐릭터 씬 선택 시 보여지는 캐릭터 정보 캐릭터 줌 관련
	public List<CREATE_SCENE_CHRACTER_INFO> _createSceneCharacterList = new List<CREATE_SCENE_CHRACTER_INFO>();


	//버프정보
	// 버프 정보 Map
	public Dictionary<int, BUFF_INFO> _buffInfoMap = new Dictionary<int, BUFF_INFO>(); //BUFF INFO LIST



	//		맵관련 정보
  	// 맵 기본정보
  	// <맵 기본 정보 리스트>
	public List<MAP_BASE_INFO> 		_mapBaseInfoList		= new List<MAP_BASE_INFO>();
	

  	// 맵 로직 정보
	// 맵 로직 정보 Map
	public Dictionary<int, MAP_LOGIC_INFO> 	 _mapLogicInfoMap	 = new Dictionary<int, MAP_LOGIC_INFO>();//MAP LOGIC MAP
	
  	// 통행료
	//  // 블록 통행료 정보 Map
	public Dictionary<int, BLOCK_TOLL_INFO> _blockTollInfoMap = new Dictionary<int, BLOCK_TOLL_INFO>();
	
  	// 미니게임 세팅 정보
	public Dictionary<int, MINI_BATTLE_SETTING_INFO> _miniBattleSettingInfoMap= new Dictionary<int, MINI_BATTLE_SETTING_INFO>();

    // 맵 표기 정보 Map
    // <맵 인덱스, 맵 표기 정보>
    public Dictionary<int, MAP_DISPLAY_INFO> _mapDisplayInfoMap = new Dictionary<int, MAP_DISPLAY_INFO>();
	
	//			맵 로직 세팅 ? Map? 관련정보
	// 맵 로직 세팅 Map
	// < map ID, Event 확률 정보 > 
	public Dictionary<int,Dictionary<int, EVENT_GET_SKILL_CARD_INFO>> _eventGetSkillCardInfoMapMap = new Dictionary<int, Dictionary<int, EVENT_GET_SKILL_CARD_INFO>>();
	

	// 맵 이벤트 세팅 정보 map
    // <Map Id>
    public HashSet<int> _loadedEventDropSettingInfoID = new HashSet<int>();	

	// 맵 이벤트 아이템 드랍 리스트 Map
	// <map ID, 맵 이벤트 아이템 드랍리스트> 
    // Event Drop Item Probability Map
    // <Map id , Event Drop Item Info>
    public Dictionary<int, List< EVENT_DROP_ITEM_PROB_INFO >> _eventDropItemProbInfoListMap = new Dictionary<int, List<EVENT_DROP_ITEM_PROB_INFO>>(); 
	

	//스피드전 처치점, 시간기록  관련
	// 쳐치점 항목 정보	
	public RANK_INFO _rankInfo = new RANK_INFO();
	
	// 시간 기록 정보
	public RANK_INFO_LADDER _rankInfoLadder = new RANK_INFO_LADDER();
	
	// 순시간별 보상 정보
	public Dictionary<int, RANK_REWARD_INFO> _rankRewardInfoMap = new Dictionary<int, RANK_REWARD_INFO>();
	
	// 순위별 보상 정보
	public Dictionary<int, RANK_REWARD_ASSET_INFO> _rankRewardAssetInfoMap = new Dictionary<int, RANK_REWARD_ASSET_INFO>();

	// Ladder rank rewards: <ladder grade> <rank_id, reward>
	public Dictionary<int, Dictionary<int, RANK_REWARD_LADDER_INFO>> _rankRewardLadderInfoMap = new Dictionary<int, Dictionary<int, RANK_REWARD_LADDER_INFO>>();
	
	// 단결 순위 정보
	public Dictionary<int, RANK_LADDER_GROUP_INFO> _groupRankInfoMap = new Dictionary<int, RANK_LADDER_GROUP_INFO>();
	
	// 단결 신입 정보
	public List<RANK_LADDER_GROUP_NEWBIE_INFO> _groupRankNewbieInfoList = new List<RANK_LADDER_GROUP_NEWBIE_INFO>();

	// 단결 레벨별 보상 정보
	public Dictionary<int, List<RANK_REWARD_INFO_LADDER_GROUP>> _groupRankRewardInfoMap = new Dictionary<int, List<RANK_REWARD_INFO_LADDER_GROUP>>();

	

	//XP 상점 (조이몰), 마일리지상점, 토파즈상점	
	// XP 상점 (조이몰) 관련
	// <XP 상점 등급별 lv개수 비율> List<JOY_MALL_GRADE_INFO>
	public List<JOY_MALL_GRADE_INFO> _joymallGradeList	= new List<JOY_MALL_GRADE_INFO>();
	
	// 리프레시 제한수
	public JOY_MALL_BUY_LIMIT _joymallBuyLimit= new JOY_MALL_BUY_LIMIT();
	
	// XP상점 정보 Map
	// <매장 인덱스, <n번째 리프레시,n번째 리프레시 전체 아이템 정보>> 
	public Dictionary<int,Dictionary<int, ALL_MALL_INFO>> 	_joymallMap 				= new Dictionary<int, Dictionary<int, ALL_MALL_INFO>>();

	// Joy mall hot deals: <ticket item id> <what the ticket gives>
	public Dictionary<int, HotDealCharacterInfo>	_hotDealCharacterInfoMap	= new Dictionary<int, HotDealCharacterInfo>();
	public Dictionary<int, HotDealSkillCardInfo>	_hotDealSkillCardInfoMap	= new Dictionary<int, HotDealSkillCardInfo>();
	
	
	//		마일리지 상점 관련 Map
	// <매장 인덱스, <n번째 리프레시,n번째 리프레시 전체 아이템 정보>> 
	public Dictionary<int,Dictionary<int, ALL_MALL_INFO>> 	_mileageOldMallMap			= new Dictionary<int, Dictionary<int, ALL_MALL_INFO>>();
	
	// 상점 index, 상점 정보
	public Dictionary<int, MILEAGE_MALL_INFO> _mileageMallMap = new Dictionary<int, MILEAGE_MALL_INFO>();


	// 토파즈상점 정보 Map
	// < 매장 인덱스, <n번째 리프레시,n번째 리프레시 전체 아이템 정보>> 
	// 토파즈 상점 등급별 진열 설정
	public Dictionary<int,Dictionary<int, ALL_MALL_INFO>> 	_topazMallMap			= new Dictionary<int, Dictionary<int, ALL_MALL_INFO>>();
	
  	// 가챠 상품 정보 Map
  	// < 뽑기권 타입, <등급, 가챠 상품 정보>>
	public Dictionary<int,Dictionary<int, GACHA_MALL_INFO>>	_gachaMallMap			= new Dictionary<int, Dictionary<int, GACHA_MALL_INFO>>();
	
	// 조이몰/마일리지몰/토파즈몰 지급품 정보
	// <등급, 조이몰/마일리지몰/토파즈몰 지급품 정보>
	public Dictionary<int,Dictionary<int, WALLET_MALL_INFO>>  _walletMallMap = new Dictionary<int, Dictionary<int, WALLET_MALL_INFO>>();

	// 추천 상점 정보
	public Dictionary<int,Dictionary<int, ALL_MALL_INFO>>	_recommendMallMap		= new Dictionary<int, Dictionary<int, ALL_MALL_INFO>>();
	

  	// VIP 레벨별 정보
	public List<VIP_INFO> _vipInfoList 						= new List<VIP_INFO>();
	
	// 로딩 프리로딩 uiName string list List<string>
    public List<string>[] _preloadDataList                 = new List<string>[1];

	//내쌓은 적립금 보상리스트
  	// 내가 쌓은 적립금 보상 리스트
	public List<GIFT_POINT_MALL_INFO> _giftPointMallInfo	= new List<GIFT_POINT_MALL_INFO>();
	
	// 내가 쌓은 적립금 보상 리스트 - vip별 보상 상품 정보
	public Dictionary<int, GIFT_POINT_MALL_VIP_INFO> _giftPointMallVipInfo = new Dictionary<int, GIFT_POINT_MALL_VIP_INFO>();
	
	// eventId + eventKey 조합으로된 딕셔너리
	public Dictionary<int, Dictionary<int, GIFT_POINT_REWARD_INFO>> 	_giftPointRewardMap	= new Dictionary<int, Dictionary<int, GIFT_POINT_REWARD_INFO>>();
  	//내쌓은 적립금 보상리스트
	//   튜토리얼 맵 정보
    // tutorial info list
    // key: mapid, val:	TUTORIAL_INFO
    private Dictionary<int, TUTORIAL_INFO>				_tutorialList 		= new Dictionary<int, TUTORIAL_INFO>();

	//출석스템프 Map
  	// 출석 스템프 월정보
	public Dictionary<int,List<MONTH_STAMP_INFO>>	_monthstampMap			    = new Dictionary<int, List<MONTH_STAMP_INFO>>();
	
  	// 출석 스템프 지급품 정보
	public List<NEWBE_STAMP_INFO>				_newbeStampList		        = new List<NEWBE_STAMP_INFO>();
	
  	// 부활 출석 스템프 지급품 정보
	public List<COMEBACK_STAMP_INFO>			_comebackStampList		    = new List<COMEBACK_STAMP_INFO>();
	
  	// 부활 출석 스템프 유저 정보
	public COMEBACK_STAMP_USER_INFO 			_comebackUserInfo		    = new COMEBACK_STAMP_USER_INFO();

  	// 기간형 출석 스템프 유저 정보
	public NORMAL_STAMP_USER_INFO 			_normalTimeUserInfo		    = new NORMAL_STAMP_USER_INFO();

    //기간형 출석 스템프 - 상시 이벤트 정보
    public List<TIME_STAMP_COMMON_INFO> _normalTimeStampList     = new List<TIME_STAMP_COMMON_INFO>();

    //기간형 출석 스템프 - 신입용 이벤트 정보
    public List<TIME_STAMP_COMMON_INFO> _newbeTimeStampList      = new List<TIME_STAMP_COMMON_INFO>();

    //기간형 출석 스템프 - 부활용 이벤트 정보
    public List<TIME_STAMP_COMMON_INFO> _comebackTimeStampList   = new List<TIME_STAMP_COMMON_INFO>();

	//NPC생성 정보 Map
	public Dictionary<int,SINGLE_NPC>			_singleNpcMap	        = new Dictionary<int,SINGLE_NPC>();
	

	//길드시스템 관련
  	// 길드 생성 정보
	public GUILD_CREATE_INFO _guildCreateInfo				= new GUILD_CREATE_INFO();
	
  	// 길드 출석 리워드 정보 리스트
	public List<GUILD_STAMP_INFO>				_guildStampInfoList			= new List<GUILD_STAMP_INFO>();

  	// 길드 출석 리워드 정보 리스트
	public List<GUILD_STAMP_LEVEL_INFO>			_guildStampLevelInfoList			= new List<GUILD_STAMP_LEVEL_INFO>();
	
  	// 길드 순위별 보상 정보
	public List<RANK_REWARD_GUILD_INFO> 			_rankRewardGuildInfoList	= new List<RANK_REWARD_GUILD_INFO>();
	
  	// 길드 엠블렘 정보
	public List<GUILD_EMBLEM_INFO>						_guildEmblemList	= new List<GUILD_EMBLEM_INFO>();
	
  	// 길드 버프 정보
	public Dictionary<int, List<GUILD_EMBLEM_BUFF_INFO>> _guildEmblemBuffMap	= new Dictionary<int, List<GUILD_EMBLEM_BUFF_INFO>>();

	// Guild emblem levels, charge presets and donation, by emblemID (levels and presets in file order)
	public Dictionary<int, List<GUILD_EMBLEM_LEVEL_INFO>>	_guildEmblemLevelMap	= new Dictionary<int, List<GUILD_EMBLEM_LEVEL_INFO>>();
	public Dictionary<int, List<GUILD_EMBLEM_CHARGE_INFO>>	_guildEmblemChargeMap	= new Dictionary<int, List<GUILD_EMBLEM_CHARGE_INFO>>();
	public Dictionary<int, GUILD_EMBLEM_DONATE_INFO>		_guildEmblemDonateMap	= new Dictionary<int, GUILD_EMBLEM_DONATE_INFO>();
	
  	// 길드 레벨업 아이템 보상 정보
	public List<GUILD_COMMON_REWARD> 				_guildCommonRewardList	= new List<GUILD_COMMON_REWARD>();
	
  	// 길드 상점 - 버프 정보
	public List<GUILD_SHOP_INFO_BUFF> _guildShopInfoBuffList = new List<GUILD_SHOP_INFO_BUFF>();
	
  	// 길드 상점 - 잡화
	public List<GUILD_SHOP_INFO_NORMAL> _guildShopInfoNormalList = new List<GUILD_SHOP_INFO_NORMAL>();

	// Guild shop levels (level 1 at index 0), the shop donation, and the products by shop level
	public List<GUILD_SHOP_LEVEL_INFO>					_guildShopLevel		= new List<GUILD_SHOP_LEVEL_INFO>();
	public GUILD_SHOP_DONATE_INFO						_guildShopDonate	= new GUILD_SHOP_DONATE_INFO();
	public Dictionary<int, List<GUILD_SHOP_INFO>>		_guildShopInfoMap	= new Dictionary<int, List<GUILD_SHOP_INFO>>();
	
	// <그룹 인덱스, <[min], [max]>
	public Dictionary<int,List<GUILD_SHOP_BUFF_INDEX>>	_guildShopBuffIndexMap	= new Dictionary<int, List<GUILD_SHOP_BUFF_INDEX>>();
	
	// 진행 레벨 정보
	public List<GUILD_LEVEL_SETTING_INFO>				_guildLevelSettingList		= new List<GUILD_LEVEL_SETTING_INFO>();

  	// 제한수량 완섭상자 정보 [LIMIT]
	public List<COMPLETE_ITEM_INFO> _completeItemLimitInfoList = new List<COMPLETE_ITEM_INFO>();
	
  	// 제한수량 완섭상자 정보 [NO_LIMIT]
	public List<COMPLETE_ITEM_INFO> _completeItemNoLimitInfoList = new List<COMPLETE_ITEM_INFO>();
	
  	// 제한수량 완섭상자 정보 [VIP_LIMIT]
	public List<COMPLETE_ITEM_INFO> _completeItemLimitVipInfoList = new List<COMPLETE_ITEM_INFO>();

	// 제한수량 완섭상자 캐릭터 버전 정보 [CHARACTER_LIMIT]
	public List<COMPLETE_ITEM_INFO> _completeItemLimitCharacterInfoList = new List<COMPLETE_ITEM_INFO>();
	
	// 제한수량 완섭상자 스킬카드 정보 [SKILLCARD_LIMIT]
	public List<COMPLETE_ITEM_INFO> _completeItemLimitSkillCardInfoList = new List<COMPLETE_ITEM_INFO>();
	
	// 제한수량 SeasonId 에 종속되는 정보 [SEASONID_LIMIT]
	public List<COMPLETE_ITEM_INFO> _completeItemLimitSeasonInfoList = new List<COMPLETE_ITEM_INFO>();
	
	// 수집 정보 [COLLECT]
	public List<COMPLETE_ITEM_INFO> _collectItemInfoList = new List<COMPLETE_ITEM_INFO>();

	// 스킬 카드 에디션별 수집 정보
	public List<COMPLETE_ITEM_INFO> _completeSkillCardEdition = new List<COMPLETE_ITEM_INFO>();

	// 맵에 등장하는 블럭 기능능력
	public Dictionary<int, List<MAP_ABILITY_INFO> > 	_mapAbilityInfoMap = new Dictionary<int, List<MAP_ABILITY_INFO>>();	

	// 맵 이벤트별 캐릭터 능력치 변화
	public Dictionary<int, EVENT_CHARACTER_STAT_BUFF_INFO> _mapCharacterStatBuffInfoMap = new Dictionary<int, EVENT_CHARACTER_STAT_BUFF_INFO>();

	// 맵 이벤트별 다이스 등급별 능력치 변화
	public Dictionary<int, EVENT_GRADE_STAT_BUFF_INFO> _mapDiceStatBuffInfoMap = new Dictionary<int, EVENT_GRADE_STAT_BUFF_INFO>();

	// 맵 이벤트별 잡동사니 등급별 능력치 변화
	public Dictionary<int, EVENT_GRADE_STAT_BUFF_INFO> _mapGoodsStatBuffInfoMap = new Dictionary<int, EVENT_GRADE_STAT_BUFF_INFO>();

	// 가루 상점 슬롯 확률 Base Map( 갱신 횟수에 따른 슬롯 갯수 확률 )
	public List<POWDER_MALL_REFRESH_INFO> _powderMallRefreshInfoList = new List<POWDER_MALL_REFRESH_INFO>();

	// 가루 상점 슬롯 정보
	public List<POWDER_MALL_SLOT_INFO> _powderMallSlotInfoList = new List<POWDER_MALL_SLOT_INFO>();

	// 등급 가루 상점 아이템 확률 Map
	public Dictionary<int, List<POWDER_MALL_ITEM_INFO>> _powderMallItemProbMap = new Dictionary<int, List<POWDER_MALL_ITEM_INFO>>();

	// 추천 멤버 리스트
    private RECOMMEND_INFO _recommend_info = new RECOMMEND_INFO();

	/// <summary>
	/// Public list, unlike the private _recommend_info object above it. Callers outside this class
	/// can change it directly.
	/// </summary>
	public List<RECOMMEND_ACHIEVE_INFO> _recommend_achieve_info_list = new List<RECOMMEND_ACHIEVE_INFO>();

	// 내 캐릭터 자랑 정보 map
	public Dictionary<int, BOAST_DATA_INFO> _boastDataInfoMap = new Dictionary<int, BOAST_DATA_INFO>();

	// 얼라이언스 보상 정보 항목
	public List<COOP_REWARD_INFO_GUILD> _guild_coop_reward_info_list = new List<COOP_REWARD_INFO_GUILD>();

	//아이템 조각
	// 아이템 조각 MAP
	public Dictionary<int, ITEM_CRAFT> _item_craft_map = new Dictionary<int, ITEM_CRAFT>();

	/// <summary>
	/// List of settings. Empty means no entries were loaded or set.
	/// </summary>
	public List<HOTTIME_SETTING> _hottime_Setting_list = new List<HOTTIME_SETTING>();

	//타이틀
	public Dictionary<int, CHARACTER_TITLE_DETAIL_INFO> _characterTitleInfoMap = new Dictionary<int, CHARACTER_TITLE_DETAIL_INFO>();

	//스킬 정보
	public List<CHARACTER_SKILL_INFO> _characterSkillInfoList = new List<CHARACTER_SKILL_INFO>();

	// 조이몰 레벨제한
	public Dictionary<int, ContentLevelLimitInfo> _contentLevelLimitInfoMap = new Dictionary<int, ContentLevelLimitInfo>();

	// 광고 정보
	public ADVERTISING_INFO _advertisingInfo = new ADVERTISING_INFO();

	// 드랍리워드 정보
	public DROP_REWARD_INFO _drop_reward_ui_info = new DROP_REWARD_INFO();

	// 드랍리워드 정보 항목
	public List<DROP_REWARD_TABLE> _repeat_drop_reward = new List<DROP_REWARD_TABLE>();

	// 드랍리워드 정보 항목
	public List<DROP_REWARD_TABLE> _accrue_drop_reward = new List<DROP_REWARD_TABLE>();


	//제작
	public List<MAKE_ITEM_INFO> _makeItemInfoNoLimitList = new List<MAKE_ITEM_INFO>();
	/// <summary>
	/// Same element type as the no-limit list above. Which list an entry sits in is the only thing
	/// that tells the two kinds apart.
	/// </summary>
	public List<MAKE_ITEM_INFO> _makeItemInfoLimitList = new List<MAKE_ITEM_INFO>();
	/// <summary>
	/// Inner maps are SortedDictionary, so iterating one visits its detail entries in ascending int
	/// key order; the other Dictionary fields here make no order promise.
	/// </summary>
	public Dictionary<int, SortedDictionary< int, MAKE_ITEM_DETAIL_INFO> >	_makeItemDetailInfoMap	= new Dictionary<int, SortedDictionary<int, MAKE_ITEM_DETAIL_INFO>>();

	// 스킬카드 강화
	// 스킬 강화정보 Map 
	public Dictionary<int, SKILL_ENCHANT_ABILITY> _skillEnchantAbilityMap = new Dictionary<int, SKILL_ENCHANT_ABILITY>();

	// 스킬카드 강화 갯수 정보
	public SKILL_ENCHANT_INFO _skillEnchantInfo = new SKILL_ENCHANT_INFO();

	// 강화 가능한 재료 그룹 Size
	public Dictionary<int, SKILL_ENCHANT_MATERIAL_GROUP> _skillEnchantMaterialGroup = new Dictionary<int, SKILL_ENCHANT_MATERIAL_GROUP>();

	// 강화 전용 스킬카드 Map
	public Dictionary<int, ITEM_SKILL_ENCHANT_MATERIAL> _skillEnchantMaterial = new Dictionary<int, ITEM_SKILL_ENCHANT_MATERIAL>();

	// 강화가능 상태 이상 List
	public Dictionary<int, SKILL_ENCHANT_ABLITIY_LIST> _skillEnchantAbilityList = new Dictionary<int, SKILL_ENCHANT_ABLITIY_LIST>();

	// 스킬 강화 티켓
	public Dictionary<int, ITEM_SKILL_ENCHANT_TICKET> _itemSkillEnchantTicket = new Dictionary<int, ITEM_SKILL_ENCHANT_TICKET>();

	//미니게임
	// 등급별 MinigameGradeToHP
	public Dictionary<int, MinigameGradeToHP> _minigameGradeToHPList = new Dictionary<int, MinigameGradeToHP>();

	// 보급품 타입별 MinigameBlock
	public Dictionary<int, MinigameBlock>		_minigameBlockInfo = new Dictionary<int, MinigameBlock>();

	// 맵 프리셋별 MinigamePreset
	public Dictionary<int, MinigamePreset>		_minigamePresetInfo = new Dictionary<int, MinigamePreset>();

	// MinigameItem  
	public Dictionary<int, MinigameItem>		_minigameItemInfo = new Dictionary<int, MinigameItem>();

	// DISPLAY_REWARD
	public List<MinigameDisplayReward>	_minigameDisplayReward = new List<MinigameDisplayReward>();

	// MGED REWARD BOX
	public List<MinigameRewardBox>		_minigameRewardBoxList = new List<MinigameRewardBox>();

	// MINIGAME_SETTING 
	public MinigameSetting		_minigameSetting = new MinigameSetting();

	// 미니게임 최종 보상 정보
	public Dictionary<int, List<MINIGAME_FINAL_REWARD_INFO>>	_minigameFinalRewardMap	= new Dictionary<int, List<MINIGAME_FINAL_REWARD_INFO>>();

	/// <summary>
	/// Keyed by int. Reading a missing key through the indexer throws, so use TryGetValue for
	/// optional ids.
	/// </summary>
	public Dictionary<int, CHARM_DATA>	_charmDataMap = new Dictionary<int, CHARM_DATA>();

	/// <summary>
	/// List rather than map, so finding an entry means a linear scan, and duplicate entries are
	/// allowed.
	/// </summary>
	public List<CHAR_SPECIAL_ABILITY_DATA> _charSpecialAbilityDataList = new List<CHAR_SPECIAL_ABILITY_DATA>();

	/// <summary>
	/// Single instance created at construction, not a collection. Callers can read its fields
	/// without a null check unless it is reassigned.
	/// </summary>
	public CHAR_HIDDEN_CARD_CHANGE_PRICE	_charHiddenCardChangePrice = new CHAR_HIDDEN_CARD_CHANGE_PRICE();

	/// <summary>
	/// Ordered list. Index positions stay stable only while nothing inserts or removes entries.
	/// </summary>
	public List<SKILLCARD_MIX_MILEAGE_DATA>	_skillcardMixMileageList	= new List<SKILLCARD_MIX_MILEAGE_DATA>();

	/// <summary>
	/// Values are bare int lists, so each number's meaning comes only from its position; the list
	/// order must stay as loaded.
	/// </summary>
	public Dictionary<int, List<int>>	_skillcardMixMIleageProbMap = new Dictionary<int, List<int>>();

	/// <summary>
	/// List of hot-time entries. An empty list is valid and simply means there are none.
	/// </summary>
	public List<SKILLCARD_MIX_HOTTIME_INFO>	_skillcardMixHottimeList	= new List<SKILLCARD_MIX_HOTTIME_INFO>();

	/// <summary>
	/// Keyed by int id; a duplicate key given to Add throws ArgumentException.
	/// </summary>
	public Dictionary<int, TAROT_DATA>		_tarotDataMap = new Dictionary<int, TAROT_DATA>();

	//스토리 모드 메인
	public Dictionary<STORYMODE_KEY, STORYMODE_INFO>				_storymodeInfoMap = new Dictionary<STORYMODE_KEY, STORYMODE_INFO>();

	/// <summary>
	/// Keyed by int, unlike the story mode maps around it, which use STORYMODE_KEY. Lookups against
	/// this map need a plain int id.
	/// </summary>
	public Dictionary<int, STORYMODE_EQUIP_INFO>					_storymodeEquipInfoMap = new Dictionary<int, STORYMODE_EQUIP_INFO>();

	// 스토리모드 페이즈 정보
	public Dictionary<STORYMODE_KEY, List<STORYMODE_PHASE_INFO>>	_storymodePhaseMap = new Dictionary<STORYMODE_KEY, List<STORYMODE_PHASE_INFO>>();

	//다이스로그 스토리 관련
	public List<MISSION_MAIN_STORY_INFO> _mainStoryList = new List<MISSION_MAIN_STORY_INFO>();

	//다이스로그 상점 관련
	public List<POPUP_STORE_INFO> _popupStoreDataList = new List<POPUP_STORE_INFO>();

	//조이 매치
	public List<MATCHING_ROOMJOY> _matchingJoyList = new List<MATCHING_ROOMJOY>();


	//오리지널 카드팩
	public List<MYCARD_PACK> _mycardPackList = new List<MYCARD_PACK>();
	/// <summary>
	/// Element type differs from _mycardPackList above. The two lists are separate collections and
	/// are not kept in step by anything here.
	/// </summary>
	public List<MYCARD_PACK_NEW_INFO> _mycardPackInfoNewList = new List<MYCARD_PACK_NEW_INFO>();
	/// <summary>
	/// Two-level map. Adding an inner key that already exists throws ArgumentException, while
	/// assigning through the indexer replaces the entry silently.
	/// </summary>
	public Dictionary<int, Dictionary<int, MYCARD_PACK_INFO>> _mycardPackInfoMap = new Dictionary<int, Dictionary<int, MYCARD_PACK_INFO>>();
	/// <summary>
	/// Created at construction, so the field is non-null until something reassigns it.
	/// </summary>
	public CUSTOM_EVENT _customEventInfo = new CUSTOM_EVENT();
	/// <summary>
	/// List of rewards held apart from the _customEventInfo object above. Neither one holds a
	/// reference to the other.
	/// </summary>
	public List<CUSTOM_EVENT_REWARD> _lstCustomEventReward = new List<CUSTOM_EVENT_REWARD>();

	//설정탭(종료 알림 시간)
	private List<END_TIME_INFO> _endTimeInfoList = new List<END_TIME_INFO>();

	//명예의 전당
	public REWARD_ITEM_INFO _hallofFameReward = new REWARD_ITEM_INFO();

	/// <summary>
	/// Public list, while the fields just below it are private and reachable only inside this
	/// partial class.
	/// </summary>
	public List<HALL_OF_FAME_DATA> _hallofFameList = new List<HALL_OF_FAME_DATA>();

	/// <summary>
	/// Private. Code in other partial files of DataManager can still reach it, but outside classes
	/// cannot.
	/// </summary>
	private List<CHARACTER_EXP_LIMIT> _charExpLimitList = new List<CHARACTER_EXP_LIMIT>();

	/// <summary>
	/// Private list, reachable only inside DataManager.
	/// </summary>
	private List<MAP_BUFF_SLOT_DATA> _mapBuffSlotDataList = new List<MAP_BUFF_SLOT_DATA>();
	/// <summary>
	/// Private map keyed by int. Missing keys throw through the indexer, so use TryGetValue.
	/// </summary>
	private Dictionary<int, MAP_QUEST_DATA> _questDataMap = new Dictionary<int, MAP_QUEST_DATA>();

	//대만 의견 하단 아이콘들
	public List<MISSION_GUIDE_EXTRA_REWARD>	_lstMissionGuideExtraReward = new List<MISSION_GUIDE_EXTRA_REWARD>();

	//길드전
	public LEAGUE_TOURNAMENT_COMMON_INFO _leagueTournamentCommonInfo = new LEAGUE_TOURNAMENT_COMMON_INFO();
	/// <summary>
	/// Ordered list of time entries. Nothing here sorts it, so its order is the insertion order.
	/// </summary>
	public List<LEAGUE_TOURNAMENT_TIME_INFO> _leagueTournamentTimeInfoList = new List<LEAGUE_TOURNAMENT_TIME_INFO>();
	/// <summary>
	/// Keyed by int; one reward entry per key.
	/// </summary>
	public Dictionary<int, LEAGUE_TOURNAMENT_REWARD_INFO> _leagueTournamentRewardMap = new Dictionary<int, LEAGUE_TOURNAMENT_REWARD_INFO>();
	/// <summary>
	/// Keyed by int; one apply entry per key.
	/// </summary>
	public Dictionary<int, LEAGUE_TOURNAMENT_APPLY_INFO> _leagueTournamentApplyMap = new Dictionary<int, LEAGUE_TOURNAMENT_APPLY_INFO>();


	/// <summary>
	/// Same element type as the list two fields below. Only the field name separates world-rank
	/// rewards from the other set.
	/// </summary>
	public List<INTERLEAGUE_RANK_REWARD_INFO> _lstInterleagueWorldRankRewardInfo = new List<INTERLEAGUE_RANK_REWARD_INFO>();

	/// <summary>
	/// Same element type as _lstInterleagueWorldRankRewardInfo. Adding to the wrong list raises no
	/// type error.
	/// </summary>
	public List<INTERLEAGUE_RANK_REWARD_INFO> _lstInterleaguePerosonRewardInfo = new List<INTERLEAGUE_RANK_REWARD_INFO>();


	/// <summary>
	/// List. An empty list after construction is the default state.
	/// </summary>
	public List<INTERLEAGUE_CLIENT_INFO> _lstInterleagueClientInfo = new List<INTERLEAGUE_CLIENT_INFO>();

	// 길드스킨
	public Dictionary<int, GUILD_SKIN_INFO> _dicGuildSkinInfo = new Dictionary<int, GUILD_SKIN_INFO>();

	//잡동사니 초월
	public Dictionary<int, GOODS_TRANSCEND>			_goodsTranscendMap = new Dictionary<int, GOODS_TRANSCEND>();
	/// <summary>
	/// Single object, non-null from construction.
	/// </summary>
	public GOODS_TRANSCEND_CHANGE					_goodsTranscendChange = new GOODS_TRANSCEND_CHANGE();
	/// <summary>
	/// Keyed by int; holds one consume entry per key.
	/// </summary>
	public Dictionary<int, GOODS_TRANSCEND_CONSUME>	_goodsTranscendConsumeMap = new Dictionary<int, GOODS_TRANSCEND_CONSUME>();
	/// <summary>
	/// Kept apart from _goodsTranscendConsumeMap and uses a different value type, so the two never
	/// collide even when they share keys.
	/// </summary>
	public Dictionary<int, GOODS_TRANSCEND_FIXED_CONSUME>	_goodsTranscendFixConsumeMap = new Dictionary<int, GOODS_TRANSCEND_FIXED_CONSUME>();
	/// <summary>
	/// Keyed by int; holds one ability entry per key.
	/// </summary>
	public Dictionary<int, GOODS_TRANSCEND_ABILITY>	_goodsTranscendAbilityMap = new Dictionary<int, GOODS_TRANSCEND_ABILITY>();

	//캐릭터 진화
	public Dictionary<int, List<int>>	_goodsTranscendAbiltyProbMap = new Dictionary<int, List<int>>();
	/// <summary>
	/// List; duplicates are allowed and lookup needs a scan.
	/// </summary>
	public List<CHARACTER_EVOLVE_INFO> _lstCharacterEvolveItem = new List<CHARACTER_EVOLVE_INFO>();

	//데스일 스킬모드
	public Dictionary<int, TODAY_SKILL_CARD_INFO> _mapTodaySkillCardInfo = new Dictionary<int, TODAY_SKILL_CARD_INFO>();

	//공성전
	public Dictionary<common.def.siege.branch_office_name, SIEGE_OFFICE_INFO> _dicSiegeOfficeInfo = new Dictionary<common.def.siege.branch_office_name, SIEGE_OFFICE_INFO>();

	/// <summary>
	/// Single object, non-null from construction.
	/// </summary>
	public SIEGE_BID_INFO _siegeBidInfo = new SIEGE_BID_INFO();

    /// <summary>
    /// Single object, non-null from construction.
    /// </summary>
    public SIEGE_MATCH_INFO _siegeMatchInfo = new SIEGE_MATCH_INFO();

    //맵 색감 (super ugly light dark bright) 관련
    public List<MAP_COLOR_FUL_PROB> _mapColorfulProbList = new List<MAP_COLOR_FUL_PROB>();

    //반응형 UI 정리작업
    public List<int> _lstUiDefine = new List<int>();



    //로딩관련(tip정보)
    public List<LoadingTipInfo> _loadingTipInfoList = new List<LoadingTipInfo>();



	//조이매치
	public List<MatchingTipInfo> _matchingTipInfoList = new List<MatchingTipInfo>();



	//타이틀 정보
	public List<TitleTipInfo> _titleTipInfoList = new List<TitleTipInfo>();

    /// <summary>
    /// Gacha lists from here down are each created empty and never share instances with one
    /// another.
    /// </summary>
    public List<ChracterGachaInfo> _characterGachaList = new List<ChracterGachaInfo>();
    /// <summary>
    /// Split into first and second lists, each its own collection; their entries are not linked by
    /// index anywhere in this file.
    /// </summary>
    public List<CharacterGachaSoundFirst> _characterGachaSoundFirst = new List<CharacterGachaSoundFirst>();
    /// <summary>
    /// Second half of the character gacha sound pair above.
    /// </summary>
    public List<CharacterGachaSoundSecond> _characterGachaSoundSecond = new List<CharacterGachaSoundSecond>();
    /// <summary>
    /// Skill gacha counterpart of the character sound lists.
    /// </summary>
    public List<SkillGachaSoundFirst> _skillGachaSoundFirst = new List<SkillGachaSoundFirst>();
    /// <summary>
    /// Second half of the skill gacha sound pair above.
    /// </summary>
    public List<SkillGachaSoundSecond> _skillGachaSoundSecond = new List<SkillGachaSoundSecond>();
    /// <summary>
    /// Rows of the draw popups, in file order; POPUP_character_buy and POPUP_skillcard_buy index them
    /// by their display enums.
    /// </summary>
    public List<CharacterGachaDisplayInfo> _characterGachaDisplayInfoList = new List<CharacterGachaDisplayInfo>();
    public List<SkillCardGachaDisplayInfo> _skillcardGachaDisplayInfoList = new List<SkillCardGachaDisplayInfo>();
    /// <summary>
    /// List; empty means no VIP reward entries.
    /// </summary>
    public List<VipRewardsInfo> _vipRewardsList = new List<VipRewardsInfo>();


    /// <summary>
    /// List of eye entries; order is insertion order.
    /// </summary>
    public List<CharacterEyesInfo> _charEyesList = new List<CharacterEyesInfo>();

	/// <summary>
	/// Keyed by int; duplicate Add throws ArgumentException.
	/// </summary>
	public Dictionary<int, CHARACTER_EMOTION_INFO> _characterEmotionMap = new Dictionary<int, CHARACTER_EMOTION_INFO>();

    /// <summary>
    /// List; lookup needs a scan.
    /// </summary>
    public List<ChannelTicketDisplayInfo> _channelTicketDisplayInfoList = new List<ChannelTicketDisplayInfo>();

    /// <summary>
    /// List of book entries; duplicates are allowed.
    /// </summary>
    public List<CharacterBookInfo> _characterBookInfoList = new List<CharacterBookInfo>();

    /// <summary>
    /// List of skill card book entries; duplicates are allowed.
    /// </summary>
    public List<SkillCardBookInfo> _skillCardBookInfoList = new List<SkillCardBookInfo>();

    /// <summary>
    /// Keyed by int. This is a map while the book data around it are lists, so use TryGetValue
    /// here.
    /// </summary>
    public Dictionary<int, SkillCardOptionInfo> _skillCardOptionInfoMap = new Dictionary<int, SkillCardOptionInfo>();

    /// <summary>
    /// List of goods book entries.
    /// </summary>
    public List<GoodsBookInfo> _goodsBookInfoList = new List<GoodsBookInfo>();

    /// <summary>
    /// List of conditions; an empty list means none apply.
    /// </summary>
    public List<IAP_PACKAGE_CONDITION> _lstIapPackageCondition = new List<IAP_PACKAGE_CONDITION>();

    /// <summary>
    /// Keyed by int; missing keys throw through the indexer.
    /// </summary>
    public Dictionary<int, HONOR_REWARD> _honorRewardMap = new Dictionary<int, HONOR_REWARD>();

    /// <summary>
    /// Keyed by int.
    /// </summary>
    public Dictionary<int, CHARACTER_TAIL_EFFECT> _characterTailEffectMap = new Dictionary<int, CHARACTER_TAIL_EFFECT>();

    /// <summary>
    /// Keyed by int.
    /// </summary>
    public Dictionary<int, DICE_EFFECT> _diceEffectMap = new Dictionary<int, DICE_EFFECT>();

    /// <summary>
    /// Keyed by the Define.DAY_BUFF_EVENT enum. As with any enum key, an undefined numeric value
    /// still hashes and stores.
    /// </summary>
    public Dictionary<Define.DAY_BUFF_EVENT, TodayBuffEventInfo> _dicDayBuffEvent = new Dictionary<Define.DAY_BUFF_EVENT, TodayBuffEventInfo>();

    /// <summary>
    /// Keyed by int.
    /// </summary>
    public Dictionary<int, NationalFlagInfo> _dicNationalFlag = new Dictionary<int, NationalFlagInfo>();

	// 테마별 맵 스킨 정보
	public Dictionary<int, List<MAP_SKIN_INFO>> _mapSkinBGMInfoListMap = new Dictionary<int, List<MAP_SKIN_INFO>>();

    //스킬카드 상세보기 버튼 바로가기
    public Dictionary<int, TICKET_DETAIL_INFO> _mapTicketDetail_SkillCard = new Dictionary<int, TICKET_DETAIL_INFO>();

    /// <summary>
    /// List; order is insertion order.
    /// </summary>
    public List<JOY_GRADE_DISPLAY_INFO> _joyGradeDisplayInfoList = new List<JOY_GRADE_DISPLAY_INFO>();

    /// <summary>
    /// Keyed by the UIDefine.START_PACKAGE_TYPE enum. Any int cast to that enum can be used as a
    /// key, including values that name no member.
    /// </summary>
    public Dictionary<UIDefine.START_PACKAGE_TYPE, IAP_START_PACKAGE_INFO> _mapIapStartPackageInfo = new Dictionary<UIDefine.START_PACKAGE_TYPE, IAP_START_PACKAGE_INFO>();
    /// <summary>
    /// Two-level map keyed first by string, using the default comparer, so lookups are
    /// case-sensitive and ordinal. A key that differs only in case counts as a different entry.
    /// </summary>
    public Dictionary<string, Dictionary<int,IAP_POPUP_STORE_INFO> > _mapIapPopupStoreInfo = new Dictionary<string, Dictionary<int, IAP_POPUP_STORE_INFO>>();

    /// <summary>
    /// Plain int-to-int map. Both sides are bare ints, so nothing in the type stops a caller from
    /// swapping key and value.
    /// </summary>
    public Dictionary<int, int> _characterPortraitReverseMap = new Dictionary<int, int>();

    //캐릭터 뽑기권 상세보기
    public Dictionary<int, TICKET_DETAIL_CHAR_INFO> _mapTicketDetail_Character = new Dictionary<int, TICKET_DETAIL_CHAR_INFO>();

    //잡동사니 뽑기권 보기버튼
    public Dictionary<int, TICKET_DETAIL_INFO> _mapTicketDetail_Goods = new Dictionary<int, TICKET_DETAIL_INFO>();

    //주사위 재료 뽑기권 상세버튼
    public Dictionary<int, TICKET_DETAIL_INFO> _mapTicketDetail_DiceDust = new Dictionary<int, TICKET_DETAIL_INFO>();

    /// <summary>
    /// List; order is insertion order.
    /// </summary>
    public List<RankSeasonTitleInfo> _rankSeasonTitleInfoList = new List<RankSeasonTitleInfo>();

    /// <summary>
    /// List; empty means no latency entries.
    /// </summary>
    public List<PingLatencyInfo> _pingLatencyInfoList = new List<PingLatencyInfo>();

    // 길드전 보상 정보
	public List<COOP_STEP_DISPLAY_INFO> _guildCoopStepDisplayInfoList = new List<COOP_STEP_DISPLAY_INFO>();

	// 아이템별 습득방법 정보
	public Dictionary<int, ITEM_GET_PLACE_INFO> _itemGetPlaceInfoMap = new Dictionary<int, ITEM_GET_PLACE_INFO>();

	// 아이템별 습득방법 정보(상세)
	public Dictionary<int, Dictionary<int, ITEM_GET_INFO> > _itemGetInfoMap = new Dictionary<int, Dictionary<int, ITEM_GET_INFO>>();

	// 원더 세일 Display Data Map
	// key: discount_id, val: WeeklySaleDisplayInfo
	public Dictionary<int, WeeklySaleDisplayInfo> _weeklySaleDisplayInfoMap = new Dictionary<int, WeeklySaleDisplayInfo>();
    /// <summary>
    /// Nested map: the outer int picks an inner map, and the inner int picks one
    /// MILEAGE_MALL_CLIENT_INFO. Check both levels with TryGetValue, because the indexer throws
    /// KeyNotFoundException at whichever level is missing.
    /// </summary>
    public Dictionary<int, Dictionary<int, MILEAGE_MALL_CLIENT_INFO>> _mileageMallProbList = new Dictionary<int, Dictionary<int, MILEAGE_MALL_CLIENT_INFO>>();

	// 긴급점검
	public List<UrgentLockInfo>			_urgentLockInfoList = new List<UrgentLockInfo>();

	/// <summary>
	/// List, separate from _timeBoxGradeList and the other time box fields above; nothing here
	/// keeps them in step.
	/// </summary>
	public List<TIMEBOX_REWARD>			_timeBoxRewardList = new List<TIMEBOX_REWARD>();

	
	// 배너 순서
	public List<int> _bannerMallDisplayOrderList = new List<int>();

    //가챠 상세보기 버튼(캐릭터)
    public Dictionary<int, TICKET_DETAIL_CHAR_INFO> _mapGachaDetail_Character = new Dictionary<int, TICKET_DETAIL_CHAR_INFO>();
    //가챠 상세보기 버튼(스킬카드)
    public Dictionary<int, TICKET_DETAIL_INFO> _mapGachaDetail_SkillCard = new Dictionary<int, TICKET_DETAIL_INFO>();
    //가챠 상세보기 버튼(잡동사니)
    public Dictionary<int, TICKET_DETAIL_INFO> _mapGachaDetail_Goods = new Dictionary<int, TICKET_DETAIL_INFO>();

	// 몹 보상 아이템 정보 리스트
	public List<DROP_ITEM_SETTING_INFO> _dropItemSettingInfoList = new List<DROP_ITEM_SETTING_INFO>();

	// 상점 잡동사니 등급 텍스트
	public Dictionary<int, GOODS_SMELT_TEXT> _mapGoodsSmeltText = new Dictionary<int, GOODS_SMELT_TEXT>();

    // 스킬카드 라이너 상세보기
    public Dictionary<int, TICKET_DETAIL_SKILLGACHA_INFO> _ticketDetailSkillGachaList = new Dictionary<int, TICKET_DETAIL_SKILLGACHA_INFO>();

	// 옵저버 전용 이모티콘
	public List<OBSERVER_EMOTICON_INFO> _observerEmoticonInfoList = new List<OBSERVER_EMOTICON_INFO>();

	// MMS 달러가격 정보
	public Dictionary<string, SUB_DOLLAR_PRICING_INFO>	_mapSubDollarPricingInfo = new Dictionary<string, SUB_DOLLAR_PRICING_INFO>();

	// key: itemId, val: DICE_PREFAB_DATA
	public Dictionary<int, DICE_PREFAB_DATA> _mapDicePrefabData = new Dictionary<int, DICE_PREFAB_DATA>();

	// 테스트 모드 사용/허용 스킬카드 itemId
	// key: itemId
	public List<int> _testModeSkillCardList = new List<int>();

	// 테스트 모드 금지 캐릭터 프리팹 ID
	// key: prefabId
	public List<int> _testModeCharacterBanList = new List<int>();

	// 테스트 모드 금지 주사위 프리팹 ID
	public List<int> _testModeDiceBanList = new List<int>();

	// 테스트 모드 금지 잡동사니 타입
	public List<int> _testModeGoodsBanTypeList = new List<int>() ;

	// 스토리 모드 대사
	public Dictionary<string, List<STORY_MODE_SCRIPT>> _storyModeScriptMap = new Dictionary<string, List<STORY_MODE_SCRIPT>>();

	// 스토리 모드 시나리오 리스트
	public List<string> _storyScriptList = new List<string>();

	// 스토리 모드 시나리오 캐릭터 스케일 리스트
	public List<STORY_SCRIPT_CHAR_SCALE> _storyScriptCharScaleList = new List<STORY_SCRIPT_CHAR_SCALE>();
	// 인게임 컷씬 스토리 
	// key: targetRound, val: STORY_INGAME_SCRIPT
	public Dictionary<int, List<STORY_INGAME_SCRIPT>> _mapStoryIngameScript = new Dictionary<int, List<STORY_INGAME_SCRIPT>>();

	// 가이드 미션 말풍선 대사
	// key: fuctionType + contentId, val: GUIDE_MISSION_DIALOGUE_INFO
	public Dictionary<long, List<GUIDE_MISSION_DIALOGUE_INFO>> _guideMissionDialogueMap = new Dictionary<long, List<GUIDE_MISSION_DIALOGUE_INFO>>();

	// 가이드 미션 UI 말풍선 대사
	public Dictionary<long, List<GUIDE_MISSION_DIALOGUE_INFO>> _guideMissionBubbleMap = new Dictionary<long, List<GUIDE_MISSION_DIALOGUE_INFO>>();

	// 가이드 미션 대화 기본 멘트
	public List<string> _guideMissionCommonBubbleList = new List<string>();

	// 프리미엄 예비군 기여도 리스트
	public List<int> _mercenaryContributeList = new List<int>();

	// 노치사이즈
	public List<NOTCH_MARGIN> _notchMarginList = new List<NOTCH_MARGIN>();

	//[해상도개편]미션별 가로형 fix 예외 사례
	public Dictionary<int, MISSION_CVAL_EXCEPTION> _dicMissionCvalException = new Dictionary<int, MISSION_CVAL_EXCEPTION>();

    //잡동사니 인게임 이펙트
    public Dictionary<int, int> _dicGoodsIngameEffect = new Dictionary<int, int>();
}
