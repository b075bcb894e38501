using System.Collections.Generic;

/// <summary>
/// Reward row for one rank band, with exactly two reward slots, each allocated in the constructor
/// so slots are never null.
/// </summary>
public class RANK_REWARD_INFO{
    public int grade = 0;
    public int rank_id = -1;
    public int rank_min = -1;
	public int rank_max = -1;
    public long score_min = -1;
    public long score_max = -1;
    public int view_effect = -1;

    public REWARD_ITEM_INFO[] rewardItemInfo = new REWARD_ITEM_INFO[2];

    public string rankStringIndex = string.Empty;
    public string displayResource = string.Empty;

    public RANK_REWARD_INFO()
    {
        // The loop bound must match the array length of 2 declared above, or the constructor
        // throws or leaves null slots.
        for (int nIndex = 0; nIndex < 2; ++nIndex)
        {
            rewardItemInfo[nIndex] = new REWARD_ITEM_INFO();
        }
    }
}

public class RANK_REWARD_ASSET_INFO
{
    public int grade = 0;
    public int rank_id = -1;
    public int rank_min = -1;
    public int rank_max = -1;
    public int view_effect = -1;

    public string rankStringIndex = string.Empty;
    public string displayResource = string.Empty;
}

/// <summary>
/// Ladder variant of the rank reward, with three reward slots, all filled with empty
/// REWARD_ITEM_INFO objects.
/// </summary>
public class RANK_REWARD_LADDER_INFO{
    public int grade = 0;
    public int rank_id = -1;
    public int rank_min = -1;
    public int rank_max = -1;
    public int view_effect = -1;

    public REWARD_ITEM_INFO[] rewardItemInfo = new REWARD_ITEM_INFO[3];
    
    public string rankStringIndex = string.Empty;
    public string displayResource = string.Empty;

    public RANK_REWARD_LADDER_INFO()
    {
        // The loop bound 3 must stay in step with the array size declared above.
        for (int nIndex = 0; nIndex < 3; ++nIndex)
        {
            rewardItemInfo[nIndex] = new REWARD_ITEM_INFO();
        }
    }
}

public class RANK_LADDER_GROUP_INFO
{
    public int grade = -1;
    public int groupPeopleNumber = -1;
    public int groupCount = -1;
    public long groupRate = -1;
    public string rankStringIndex = null;
    public string rankConditionStringIndex = null;

    public RANK_LADDER_GROUP_INFO()
    {
    }
}

/// <summary>
/// Group ladder reward for a rank range; holds five reward slots, all allocated here.
/// </summary>
public class RANK_REWARD_INFO_LADDER_GROUP
{
    public int grade = -1;
    public int rankMin = -1;
    public int rankMax = -1;
    public REWARD_ITEM_INFO[] rewardItemInfo = new REWARD_ITEM_INFO[5];

    public RANK_REWARD_INFO_LADDER_GROUP()
    {
        // The loop bound 5 must stay in step with the array size declared above.
        for(int nIndex = 0; nIndex < 5; nIndex++)
        {
            rewardItemInfo[nIndex] = new REWARD_ITEM_INFO();
        }
    }
}

public class RANK_LADDER_GROUP_NEWBIE_INFO
{
    public string nick = null;
    public int charID = 1;
    public long lp = -1;

    public RANK_LADDER_GROUP_NEWBIE_INFO()
    {
    }
}

public class INTERLEAGUE_RANK_REWARD_INFO
{
    public int minRank = 0;
    public int maxRank = 0;
    public REWARD_ITEM_INFO rewardItemInfo = new REWARD_ITEM_INFO();
}

public class INTERLEAGUE_CLIENT_INFO
{
    public int interID;
    public string stringIndex;
}

public class VIP_ITEM_INSTANCE_INFO{
    public int iteminfoID_instance;
    public int sell_ItemType;
    public long sell_value;
}

public class VIP_PRIVILEGE_INFO{
    public int iteminfoID;
    public int count;
}

public class VIP_INFO{
    public int grade = -1;
    public long limitVipExp = -1;

    /// <summary>
    /// Fixed at four instance-item slots; the elements start null, as this class never allocates
    /// them.
    /// </summary>
    public VIP_ITEM_INSTANCE_INFO[] instanceItem = new VIP_ITEM_INSTANCE_INFO[4];

    public int freeChargeCount = -1;
    public int joyShieldCount = -1;
    public int joyRecoveryCount = -1;

    public string vip_Icon = string.Empty;

    /// <summary>
    /// Three privilege slots, also left null until filled elsewhere.
    /// </summary>
    public VIP_PRIVILEGE_INFO[] vipPrivilege = new VIP_PRIVILEGE_INFO[3];

    public int discountEnchant_character = 0;
    public int discountEnchant_dice = 0;
    public int discountChargeTime_dice = 0;
    public int skillcardDeckCount = 0;
    public int extraTimeboxGPCount = -1;

    public string vip_chatcolor = string.Empty;
    public string vip_chatcolor_male = string.Empty;
    public string vip_chatcolor_female = string.Empty;

    public bool use_vip_chatcolor = false;

    public string vip_uiframe = string.Empty;
    public int vip_uiframe_grade = 0;
    public string vip_uiframeicon_male = string.Empty;
    public string vip_uiframeicon_female = string.Empty;
}

public class JOY_MALL_GRADE_INFO
{
    public int channel_grade = -1;
    public long limit_grade_joy = -1;
    public long limit_use_joy = -1;
}

public class ALL_MALL_INFO
{
    public int productID = -1;
    public string nameIndex = string.Empty;
    public int vipGrade = -1;
    public int minLevel = -1;
    public int maxLevel = -1;

    public REWARD_ITEM_INFO rewardItemInfo = new REWARD_ITEM_INFO();

    public int sell_ItemType = -1;
    /// <summary>
    /// Prices are kept per item type in a fixed array of 12, indexed alongside lp_limit.
    /// </summary>
    public long[] sell_value = new long[12];			//!< 아이템(ENUM_ITEM_TYPE.) 판매금액(에너지 등)
    public int[] lp_limit = new int[12];
    /// <summary>
    /// Five probability-open ids, zero-initialized.
    /// </summary>
    public int[] probOpenID = new int[5];
    public int refresh;
}

// 마일리지몰 
public class MILEAGE_MALL_INFO
{
    public int productID = -1;
    public string nameIndex = string.Empty;
    public string displayResource = string.Empty;

    public int vipGrade = -1;

    public string mailSenderIndex;
    public string mailMessageIndex;

    public long[] mileagePrice = new long[12];
}

public class MILEAGE_MALL_CLIENT_INFO
{
    public int relatedProductID;
    public int rewardID;
    public int itemType;
    public int itemInfoID;
    public long itemValue;
}

//gacha
public class GACHA_MALL_INFO
{
    public int productID = 0;
    public int vipGrade = 0;
    public int priceItemType = 0;
    public int rewardItemType = 0;
    public long rewardItemValue = 0;
    public int group;
    public string scrollButtonIndex;
    public string scroll_index1;
    public string scroll_index2;
    public string scroll_index3;
    public int displayOrder;
    public bool isDefaultButton;
    public int purchaseButtonPosition;
    public string purchase_index;
    public bool isVipUI;
    public string scrollButtonPath;
    public string backgroundPath;
    public string characterMovie;
    public string eventScroll;
    public string season;
    /// <summary>
    /// priceItemValue, rewardItemInfoID, bonusMileage and discountPrice all have 12 entries and are
    /// read by the same index.
    /// </summary>
    public long[] priceItemValue = new long[12];
    public int[] rewardItemInfoID = new int[12];
    public long[] bonusMileage = new long[12];

    /// <summary>
    /// One entry per weekday, so the length 7 is fixed.
    /// </summary>
    public int[] discount_wday = new int[7];
    public long[] discountPrice = new long[12];
    public string[] bonus_index = new string[3];
    public int[] probOpenID = new int[5];
}

//wallet
public class WALLET_MALL_INFO
{
    public int productID = 0;
    public int vipGrade = 0;
    public int rewardItemType = 0;
    public long rewardItemValue = 0;
    public long[] cashPrice = new long[12];
    public string mailSenderIndex = null;
    public string mailMessageIndex = null;
    public string nameIndex = null;
    public string displayResource = null;
}


public class ChracterGachaInfo
{
	public int[] gachaTypeRatio = new int[5];
    public ChracterGachaInfo()
    {
        // The lambda assigns only to its own parameter, so the array is not changed by this call;
        // the new int array already holds zeros.
        gachaTypeRatio.Each(x => x = 0);
    }
}

public class CharacterEyesInfo
{
    public float closeTime;
    public float openTime;

    public CharacterEyesInfo()
    {
        closeTime = 0;
        openTime = 0;
    }
}

public class CharacterGachaSoundFirst
{
    public int grade = 0;
    public int ratio = 0;
    public string soundName = string.Empty;
    /// <summary>
    /// Three tone entries, matching the three toneSoundName entries in CharacterGachaSoundSecond.
    /// </summary>
    public int[] tone = new int[3];
    
    public CharacterGachaSoundFirst()
    {
        this.grade = 0;
        this.ratio = 0;
        this.soundName = string.Empty;
    }
}

public class CharacterGachaSoundSecond
{
    public int characterInfoId = 0;
    public string[] toneSoundName = new string[3];

    public CharacterGachaSoundSecond()
    {
        this.characterInfoId = 0;
    }
}

public class SkillGachaSoundFirst
{
    public int grade = 0;
    public int ratio = 0;
    public string soundName = string.Empty;
    /// <summary>
    /// Two tone entries, matching the two toneSoundName entries in SkillGachaSoundSecond.
    /// </summary>
    public int[] skillSoundTone = new int[2];

    public SkillGachaSoundFirst()
    {
        this.grade = 0;
        this.ratio = 0;
        this.soundName = string.Empty;
    }
}

public class SkillGachaSoundSecond
{
    public int skillType = 0;
    public string[] toneSoundName = new string[2];

    public SkillGachaSoundSecond()
    {
        this.skillType = 0;
    }
}

public class SkillResourceInfo
{
    public int level = 0;
    public string frame_small = string.Empty;
    public string frame_large = string.Empty;

    public SkillResourceInfo()
    {
        this.level = 0;
        this.frame_small = string.Empty;
        this.frame_large = string.Empty;
    }
};

public class LoadingTipInfo
{
    // targetUser: tips for even or odd account numbers only; other values show to everyone.
    public enum TARGET_USER
    {
        EVEN = 1,
        ODD = 2,
    }

    public int randomRatio;
    public LOADING_TIP_INFO_TYPE type;
    public int targetUser;
    public int limitUserLevel;
    public int limitPlayCount;
    public int interleagueDisplayCount;
    public string textureName = string.Empty;
    public string prefabPath = string.Empty;
    public string tip_stringIndex = string.Empty;
    public List<int> lstMapID = new List<int>();
}

public class MatchingTipInfo
{
    public int randomRatio = 0;
    public string tip_stringIndex = string.Empty;
    public int limitUserLevel = 0;
}

public class TitleTipInfo
{
    public int randomRatio = 0;
    public string tip_stringIndex = string.Empty;
}

public class NoticeInfo
{
    public string noticeURL = string.Empty;
    public string noticeImg = string.Empty;
}

public class VipRewardsInfo
{
    public VIP_REWARD_TYPE vip_reward_type;
    public int display_order;
    public int grade_limit;
    public string reward_desc_index;
    public string reward_desc_index_disable;
    public string display_resource;
}

//emotion
public class EMOTION_INFO
{
	public int emotionType;
	public string soundName;
	public string stringID;
}

public class CHARACTER_EMOTION_INFO
{
	public EMOTION_INFO[] emotionInfos;

	public CHARACTER_EMOTION_INFO()
	{
		// Allocates 103 slots, each starting null; the array is meant to be indexed by
		// emotionType.
		emotionInfos = new EMOTION_INFO[103];
	}
}

public class ChannelTicketDisplayInfo
{
    public int product_id = -1;
}

// book
public class CharacterBookInfo
{
    public int iteminfo_id;
    public int min_grade;
    public int max_grade;
}

public class SkillCardBookInfo
{
    public int type;
    public int min_level;
    public int max_level;
    public string desc_index;
    public string desc_link_index;
    public List<int> lst_ban_id;
    public string displaySeq;
    public string season;
    public string web_desc_param;
}

public class GoodsBookInfo
{
    public int type;
    public int displayID;
    public int min_grade;
    public int max_grade;
    public List<int> lst_ban_id;
    public string web_desc_param;
}

public class SkillCardOptionInfo
{
    public int id;
    public string icon;
    public string title;
    public string contents;
}
public class IAP_PACKAGE_CONDITION
{
    public IAP_PACKAGE_CONDITION_TYPE packageType;
    public int iapPackageProductID = 0;
    public int vipLevel = 0;
    public long vipExp = 0;
    public int minUserLevel = 0;
    public int maxUserLevel = 0;
    public string displayResource;
    public string titleString;
};

public class SINGLE_NPC
{
	public int index;
    public int character_index;
    public int character_grade;
	public int character_level;
    public int dice_index;
    public int dice_grade;
	public int[] skill_index;

	public SINGLE_NPC()
	{
		// Nine skill slots, zero-initialized.
		skill_index = new int[9];
	}
}
#region HonorReward
/// <summary>
/// 명예등급 보상 정보
/// </summary>
public class HONOR_REWARD
{
    public int rankHonorIdx;
    public string hudIconName;
    public string groundEffectName;
}

// 캐릭터 꼬리효과 정보
public class CHARACTER_TAIL_EFFECT
{
    public int gradeIdx;
    public string tailEffectName;
}

#endregion

/// <summary>
/// 주사위 이펙트 정보
/// </summary>
public class DICE_EFFECT
{
    public int itemInfoID;
    public int animationCount;

    // Animation 이름 Prefix  ex) AC_DICE_만들기-주사위_1_
    public string animationNamePrefix;

    // Shadow Animation 이름 Suffix  ex) _ground
    public string shadowAnimationNameSuffix;

    // 주사위 효과에 대한 이펙트 이름들 ex) ef_root_0
    public string[] tailEffectName = new string[6];
    public string[] bounceEffectName = new string[6];
    public string[] throwEffectName = new string[6];
}

/// <summary>
/// 오늘의 버프 정보
/// </summary>
public class TodayBuffEventInfo
{
    public Define.DAY_BUFF_EVENT dayBuffEvent;
    public string textureName;
    public string titleIndex;
    public string descIndex;
    
    // 시즌 버프 이벤트
    public int  seasonBuffEvent;
}

/// <summary>
/// 국기 정보
/// </summary>
public class NationalFlagInfo
{
    public int flagID;
    public int mcc;
    public string countryCode;
    public string stringIndex;
    public string stringDescIndex;
    public string resourcePath;
}

public class UrlInfo
{
    public int index = 0;
    public string url_android;
    public string url_ios;
    public string url_gameroom;
    public bool btn_enable; // btnHomepage enable 
}

public class MAP_SKIN_INFO{
	public string mapBGImageName;
	public string mapBGMName;
	public int rate;
	public bool useVignetting;		//!< 비네팅 효과 사용 여부
	public bool useThirdSound;		//!< 사운드 사용 여부
}

public class JOY_GRADE_DISPLAY_INFO
{
    public long min;
    public long max;
    public string dispIndex = null;
}
#region 코사드 - 코스튬 합성 아이템

/// <summary>
/// 완제품 제작에 필요한 재료 정보
/// </summary>
public class MAKE_ITEM_PARTS_INFO
{
    // 파츠 타입
    public int itemType = 0;
    // 파츠 아이템 인포 아이디
    public int itemInfoID = 0;
    // 아이템 value
    public long itemValue = 0;
    // 파츠 등급 (-1 : 등급 일치, 0~N : 해당 등급과 일치)
    public int grade = 0;
    // 강화도
    public int enchantValue = 0;
    // decideFlag - 사용자가 재료를 골랐는지  (0 : 선택 안함 / 1 : 선택 완료)
    public int decideFlag = 0;
    
	 /// <summary>
	 /// Resets every field to 0, the same values the field initializers already set.
	 /// </summary>
	 public MAKE_ITEM_PARTS_INFO()
    {
        itemType = 0;
        itemInfoID = 0;
        itemValue = 0;
        grade = 0;
        enchantValue = 0;
        decideFlag = 0;
    }

    /// <summary>
    /// 파츠 정보 바이너리에서 읽기
    /// </summary>
    /// <param name="br"></param>
    public void Decoding(System.IO.BinaryReader br)
    {
        itemType = br.ReadInt32();
        itemInfoID = br.ReadInt32();
        itemValue = br.ReadInt64();
        grade = br.ReadInt32();
        enchantValue = br.ReadInt32();
        decideFlag = br.ReadInt32();
    }
};

/// <summary>
/// 합성 아이템 완제품 정보
/// </summary>
public class COMPLETE_ITEM_INFO
{
    // idx
    public string index = string.Empty;
    // 시작 시간
    public long startTime = -1;
    // 종료 시간
    public long startEnd = -1;
    // 최대 제작 개수
    public int limitCount = -1;
    // 재료 소모 보상 - 소모됨(1) / 안됨(0)
    public int isConsumed;
    // 완제품 이름
    public string nameIndex = string.Empty;
    // 완제품 이름 2
    public string nameIndex2 = string.Empty;
    // 완제품 설명 메세지
    public string messageIndex = string.Empty;
    // 완제품 디스플레이 리소스
    public string displayResource = string.Empty;
    // 보상 아이템 정보
    public REWARD_ITEM_INFO rewardInfo = null;
    // 시즌
    public string season = string.Empty;
    // 파츠 정보
    public MAKE_ITEM_PARTS_INFO[] partsInfo = null;
    
    public COMPLETE_ITEM_INFO()
    {
        
        index = string.Empty;             // idx
        startTime = -1;                   // 시작 시간
        startEnd = -1;                    // 종료 시간
        limitCount = -1;                  // 최대 제작 개수
        nameIndex = string.Empty;         // 완제품 이름
        nameIndex2 = string.Empty;        // 완제품 이름 2
        messageIndex = string.Empty;      // 완제품 설명 메세지
        displayResource = string.Empty;   // 완제품 디스플레이 리소스
        // Unlike the field default of null, a constructed instance always has a reward object.
        rewardInfo = new REWARD_ITEM_INFO();  // 보상 아이템 정보
        season = string.Empty;           // 시즌
        // Allocates ten part slots, but each element stays null until filled by the caller.
        partsInfo = new MAKE_ITEM_PARTS_INFO[10];  // 파츠 정보
    }
};
#endregion

/// <summary>
/// 티켓 상세 정보
/// </summary>
public class TICKET_DETAIL_INFO
{
    public int index;
    public List<int> lstTicketContainsID;

    public TICKET_DETAIL_INFO()
    {
        index = -1;
        lstTicketContainsID = new List<int>();
    }
}

public class TICKET_DETAIL_CHAR_INFO : TICKET_DETAIL_INFO
{
    public List<int> lstCharGrades;

    public TICKET_DETAIL_CHAR_INFO()
    {
        // The base constructor runs first, so index is -1 and lstTicketContainsID is already
        // allocated here.
        lstCharGrades = new List<int>();
    }
}

public class TICKET_DETAIL_SKILLGACHA_INFO
{
    public int season;
    public List<int> lstSeasonBanList = new List<int>();
}

public class OBSERVER_EMOTICON_INFO
{
    public int position;
    public string title_index;
    public string contents_index;
}

public class EVENT_CHARACTER_STAT_BUFF_INFO
{
    public int index;
    public int stat_value;
    public string start_time;
    public string end_time;
    public string stat_string_key;
    public string time_string_key;
}

public class EVENT_GRADE_STAT_BUFF_INFO
{
    public int index;
    public int grade;
    public int stat_value;
    public string start_time;
    public string end_time;
    public string stat_string_key_1;
    public string stat_string_key_2;
    public string color_string_key;
}


/// <summary>
/// 추천 시스템 정보
/// </summary>
public class RECOMMEND_INFO
{
    //추천을 시작하는 레벨
    public int limit_level = 0;
    //추천인 수를 구하는 시작 레벨
    public int recommend_limit_level = 0;
    //추천인 수를 구할때 최대 추천인 숫자
    public int recommendMax = 0;
    //보상 정보
    public REWARD_ITEM_INFO rewardItemInfo = null;
};

/// <summary>
/// 다수 추천인 수 업적 보상 정보
/// </summary>
public class RECOMMEND_ACHIEVE_INFO
{
    public int index = 0;
    //추천인 수 업적 보상을 받기 위한 필요 레벨
    public int achieve_level = 0;
    //업적 보상을 주기 위해 필요한 최소한의 숫자
    public int achieve_limit_value = 0;
    //해당 업적에 대한 보상
    public REWARD_ITEM_INFO rewardItemInfo = null;
};

/// <summary>
/// 시즌 별 제목 + 시작 시간
/// </summary>
public class RankSeasonTitleInfo
{
    //시작 년월일
    public long start_day = 0;
    //제목 StringIndex
    public string name_index;
    //리그 수
    public short league_num = 0;
};

public class BOAST_DATA_INFO
{
    public int index = 0;
    public int pivot_value = 0;
    public string boast_string_key = null;
}

public class GUILD_TEAM_PLAY_BONUS_POINT
{
    public int bonus_point_percent = 0;
}

public class PingLatencyInfo
{
    public int index = 0;
    public int max_ms = 0;
}

public class COOP_REWARD_INFO_GUILD
{
    public long limitvalue = 0;
    public int abilityType = 0;
    public int abilityValue = 0;
    public string abilityDisplay = null;
    public string strMessage = null;
    public REWARD_ITEM_INFO[] reward = new REWARD_ITEM_INFO[3];
}

public class COOP_STEP_DISPLAY_INFO
{
    public int index = 0;
    public int base_precent = 0;
    public int increase_precent = 0;
}

/// <summary>
/// IAP 시작 패키지 정보
/// </summary>
public class IAP_START_PACKAGE_INFO
{
    public UIDefine.START_PACKAGE_TYPE startPackageType = 0;
    public int iapPackageProductID = 0;
}
#region IAPPopupStore

/// <summary>
/// IAP 팝업스토어 정보 
/// </summary>
public class IAP_POPUP_STORE_INFO
{
    public int storeInfoID;
    public GameGlobal.SCENE appearSceneType;
    public IAP_POPUP_STORE_APPEAR_CONDITION appearCondition;
    public int shop_package_productID;
    public int iap_package_productID;
    public string titleStringIndex;
    public int vipLevelMin;
    public int vipLevelMax;
    public int userLevelMin;
    public int userLevelMax;
    public int equipCharGradeMin;
    public int equipCharGradeMax;
    public int equipCharLevelMin;
    public int equipCharLevelMax;
    public int ownCharCountMin;
    public int ownCharCountMax;
    public int equipDiceGradeMin;
    public int equipDiceGradeMax;
    public int equipDiceCondition;
    public int equipSkillGradeSumMin;
    public int equipSkillGradeSumMax;
    public int ownSkillCountMin;
    public int ownSkillCountMax;
    public long joyMin;
    public long joyMax;
    public int delayBuyHour;
    public int delayViewHour;
    public string lstDisplayLangType;
    public string lstProhibitedGoodsID;
    public string lstProhibitedSkillcardID;
    public long chargingTime;
    public long chargingCost;
    public int searchIndex;
    public int nextAppearStoreInfoID;
    public int packageCustomID = -1;
};

#endregion
#region userGuide

/// <summary>
/// ItemGetInfo 클래스
/// Item이 어디서 획득되있는지에 대한 정보 클래스
/// </summary>
public class ITEM_GET_PLACE_INFO
{
    public int ID;
    public int type;
    public string displayResource;
    public string stringIndex;
};

/// <summary>
/// ItemGetInfo 클래스
/// Item이 어디서 획득되있는지에 대한 정보
/// </summary>
public class ITEM_GET_INFO
{
    public int itemType;
    public int itemInfoID;
    public string itemGetPlaceInfoID;   //아이템 획득  sting index
    public string itemDesc;

    public ITEM_GET_INFO()
    {
        itemType = 0;
        itemInfoID = 0;
    }

    public void ParseJson(SimpleJSON.JSONNode node)
    {
        itemType = node["ItemType"].AsInt;
        itemInfoID = node["ItemID"].AsInt;
        itemDesc = node["InfoStr"].Value;

        string strGetPlace = string.Empty;
        for (int ii = 0; ii < 5; ii++) 
        {
            // The JSON keys are numbered from 1, so ii 0..4 reads getPlace1..getPlace5; empty or
            // absent keys are skipped.
            if (string.IsNullOrEmpty(node[string.Format("getPlace{0}", ii + 1)].Value) == false)
            {
                // The first four places get a trailing comma and the fifth does not, so a list
                // ending before getPlace5 leaves one trailing comma, removed below.
                if (ii < 4)
                {
                    strGetPlace += node[string.Format("getPlace{0}", ii + 1)].Value + ",";  //파싱할 때도 마찬가지로 인덱스가 1부터 시작이다
                }
                else
                {
                    strGetPlace +=  node[string.Format("getPlace{0}", ii + 1)].Value;
                }
            }
        }
        // Strips that single trailing comma. Example: getPlace1 "3" and getPlace2 "7" build "3,7,"
        // and end as "3,7"; with no places the result stays empty.
        if (strGetPlace.Length > 0 && strGetPlace.Substring(strGetPlace.Length - 1, 1) == ",")
        {
            strGetPlace = strGetPlace.Remove(strGetPlace.Length - 1);
        }
        itemGetPlaceInfoID = strGetPlace;
    }
}


/// <summary>
/// Item 조회 방법을 위한 팝업 클래스
/// Admin에서 정보를 받아서 팝업설정을 하게된다.
/// </summary>
public class USER_GUIDE_POPUP
{
    public long id;                     //ID
    public long minLevel;               //min 레벨
    public long maxLevel;               //max 레벨
    public int vip_minLevel;            //min vip 레벨
    public int vip_maxLevel;            //max vip 레벨
    public long startDate;              //시작 시간
    public long endDate;                //끝나는 시간
    public int naviType;                //나비게이션 type
    public string topText;              //臺昀 스트링
    public string bottomText;           //底部 스트링
    public bool isUse;                  //사용유무
    public int userType;                //유저 타입 
    public int bannerID;                //배너 ID
    public int displayType;             //display타입
    public string krURL;                //한국어  URL
    public string enURL;                //영어 URL
    public string jpURL;                //일본어 URL
    public string ctURL;                //중국어(번체)
    public string csURL;                //중국어(간체)
    public int displayOrder;            //디스플레이 순서
    public string MCC;                  //mcc

    public void ParseJson(SimpleJSON.JSONNode node)
    {
        id = node["id"].AsLong;
        minLevel = node["minLevel"].AsLong;
        maxLevel = node["maxLevel"].AsLong;
        vip_minLevel = node["vip_minLevel"].AsInt;
        vip_maxLevel = node["vip_maxLevel"].AsInt;
        startDate = node["StartDate"].AsLong;
        endDate = node["EndDate"].AsLong;
        naviType = node["naviType"].AsInt;
        topText = node["topText"].Value;
        bottomText = node["bottomText"].Value;
        isUse = node["isUse"].AsBool;
        userType = node["userType"].AsInt;
        bannerID = node["bannerID"].AsInt;
        displayType = node["displayType"].AsInt;
        krURL = node["krURL"].Value;
        enURL = node["enURL"].Value;
        jpURL = node["jpURL"].Value;
        ctURL = node["ctURL"].Value;
        csURL = node["csURL"].Value;
        displayOrder = node["displayOrder"].AsInt;
        MCC = node["MCC"].Value;
    }
}
#endregion

#region HotTimeInfo

public class HOTTIME_SETTING
{
    public int id;
    public int type;
    public int value;
    public string stringIndex;
    public string imagePath;
    public int startHour;
    public int endHour;

    /// <summary>
    /// Copies each field one by one; strings are immutable, so the clone shares no mutable state.
    /// </summary>
    public HOTTIME_SETTING GetClone()
    {
        HOTTIME_SETTING newHotTimeInfo = new HOTTIME_SETTING()
        {
            id = this.id,
            type = this.type,
            value = this.value,
            stringIndex = this.stringIndex,
            imagePath = this.imagePath,
            startHour = this.startHour,
            endHour = this.endHour
        };

        return newHotTimeInfo;
    }
};

#endregion



public class RANK_INFO_GUILD
{
    public int weekCycle;
    public int startWeeak;
    public int startHour;
    public int playHour;
    public int rewardHour;
    public int limitPlayCount;
    /// <summary>
    /// Four rows of two values each.
    /// </summary>
    public int[,] matchableSeconds = new int[4, 2];

    public int coopStartWeek;
    public int coopStartHour;
    public long chargePlayCountTime;
    public int sellPlayCount;
    public int sellItemType;
    public long sellItemValue;
    public int mapDisplayStartMin;
    public int mapDisplayEndMin;
}

public class ContentLevelLimitInfo
{
	public int type;
	public int active;
	public int limitLevel;
	public string stringIndex;
	public bool tutorial;
}

public class WeeklySaleDisplayInfo
{
    public int day;
    public string imageName;
    public string stringIndex;
}

public class UrgentLockInfo
{
    public int type;        // lock 종류
    public string path;     // 상자 image 경로
    public int customX;
    public int customY;     // 커스텀 위치 설정값
}




public class TIMEBOX_REWARD
{
    public int boxID;
    public string iconResrouce;

    public int reward_ItemType;
    public int reward_iteminfoID;
    public long reward_itemValue;
    public int hasViewButton;                   // 지원꾸러미( 1: 보이기, 0: 안보이기 )
}


/// <summary>
/// 드롭 결과 UI 설정용 테이블 구조
/// 등급, 재화종류 별로 파일명이 다름, drop_item_setting.lua
/// </summary>
public class DROP_ITEM_SETTING_INFO
{
    public int itemtype;
    public int grade;
    public string effectTextureName;
    public string iconTextureName;
    public string toastString;          // 획득 시 뜨는 토스트 메세지 string index
}


public class DROP_REWARD_INFO
{
    public string item_name;            // 드랍 정보에 표시될 아이템 이름
    public string ui_display_resource;
    public string period;            // 드랍 기간
}

public class DROP_REWARD_TABLE
{
    public int id;
    public int reward_itemtype;
    public int reward_iteminfo;
    public long limit_value;
    public long reward_iteminfo_value;
    public string mail_nickname_index;
    public string mail_message_index;
}


public class GOODS_SMELT_TEXT
{
    public int level_index;
    public string smelt_string_index;		// 용광로 string index
}

#region 코사드 - 코스튬 합성 아이템

/// <summary>
/// 완제품 제작용 아이템 상세 정보
/// ITEM_MAKE_ITEM
/// </summary>
public class MAKE_ITEM_DETAIL_INFO
{
    // idx
    public int index;
    // 완제품 이름
    public string nameIndex;
    // 완제품 이름2
    public string nameIndex2;
    // 완제품 설명 메세지
    public string messageIndex;
    // 완제품 디스플레이 리소스
    public string displayResource;
    // 보상 아이템 정보
    public REWARD_ITEM_INFO rewardInfo = null;
    // 파츠 정보
    public MAKE_ITEM_PARTS_INFO[] partsInfo = new MAKE_ITEM_PARTS_INFO[10];
};


/// <summary>
/// 랜덤 보상 아이템 정보
/// ITEM_MAKE_ITEM_GROUP
/// </summary>
public class MAKE_ITEM_INFO
{
    // idx
    public string index;
    // 시작 시간
    public long startTime;
    // 종료 시간
    public long endTime;
    // 최대 제작 개수
    public int limitCount;
    // 재료 소모 보상 - 소모됨(1) / 안됨(0)
    public int isConsumed;
    // 아이템 상세 정보 인덱스
    public int detailIndex;
    // 클리어 보상 정보
    public REWARD_ITEM_INFO clearRewardInfo = null;
};
#endregion

#region 미니게임

public class MinigameGradeToHP
{
    public int hp;
};

public class MinigameStepToSpeed
{
    public int speed;
    public int step;
};

public class MinigameBlock
{
    public int id;
    public string spriteName;
};

public class MinigamePreset
{
    public int id;
    public int step_limit;
    public List<int> blockList = new List<int>();
    public int ratio;
};

public class MinigameItem
{
    public int id;
    public long count;
    public string spriteName;
    public int minStep;
    public int maxStep;
};

public class MinigameDisplayReward
{
    public string sprite;
    public int order;
    public string name;
};

public class MinigameRewardBox
{
    public int grade;
    public string path;
};

public class MinigameSetting
{
    public int refreshTime;

    // 일 미니게임 최대 도전횟수
    public int maxPlayCount;

    // 일 미니게임 도전횟수 충전 시간(분)
    public int chargePlayCountTime;
};

public class MINIGAME_FINAL_REWARD_INFO
{
    public int limitFinalStep = 0;
    public REWARD_ITEM_INFO rewardItem = new REWARD_ITEM_INFO();
};

#endregion

#region LOBBYMALL
// 로비 상점 정보
public class LOBBY_MALL_INFO
{
    //상점 타입
    //UIDefine.LOBBY_MALL_TYPE
    public int type;

    //상품 리스트에 해당되는 상품 seq
    public long mallInfoSeq;

    //Lobbymall Banner 타이틀 string index
    public string stringIndex;

    public void ParseJson(SimpleJSON.JSONNode node)
    {
        type = node["type"].AsInt;
        // Missing keys fall back to SimpleJSON's default values, so absent fields become 0 or
        // empty rather than throwing.
        mallInfoSeq = node["mallInfoSeq"].AsLong;
        stringIndex = node["stringIndex"].Value;
    }
};

public class JOY_MALL_BUY_LIMIT
{
    public int prevLimitMin;      // 시작 시간 (시간 단위로)
    public int durationMin;       // 지속 시간
};

/// <summary>
/// Dragon Mall 정보 클래스
/// __UPDATE_DATE_START__
/// __UPDATE_DATE_END__
/// </summary>
public class MALL_INFO
{
    //상품 고유 seq
    public long seq;
    //ENUM_JOY_MALL_TYPE
    public int mallType;
    //mall 스트링 인덱스
    public int mallIndex;

    public int displayOrder;
    //UI상에 표시될 상품 ID
    public int productID;
    //상품구매 제한횟수
    public int buyLimit;
    //출시일
    public long startDate;
    //종료일
    public long endDate;

    //-----------------------API----------------------//
    //mall.lua에 담긴 상점시스템의 이니셜라이징된 구매정보를 제공함
    public USER_MALL_INFO userInfo
    {
        get
        {
            // Looks up the purchase record in the shared mall list by seq on every read; nothing
            // is cached, so each access scans the list again.
            USER_MALL_INFO info = GameGlobal.Instance().AllMall._lstUserMallInfo.Find(x => { return x.mallSeq == this.seq; });

            // With no record found, a blank record is returned instead of null, so callers always
            // get an object with buyCount 0.
            if (info == null)
            {
                info = new USER_MALL_INFO();
                info.mallSeq = this.seq;
                info.buyCount = 0;
                // This overwrites the seq assigned two lines above, so the fallback record always
                // carries mallSeq 0, not this product's seq.
                info.mallSeq = 0;
            }
            return info;
        }
    }

    public List<int> mileageRewardedIds
    {
        get
        {
            List<int> rwIds = new List<int>();
            // The userInfo getter never returns null, so this branch never runs; each reference to
            // userInfo also repeats the list lookup.
            if (userInfo == null)
            {
                return rwIds;
            }
            // Walks the first 20 entries of rewardedIDs, so that array must hold at least 20
            // elements or indexing throws.
            for (int i = 0; i < 20; i++ )
            {
                // rewardedIDs comes from the record returned by userInfo; the fallback record must
                // also supply an array of at least 20 entries.
                int rwId = userInfo.rewardedIDs[i];
                // Only positive ids count as rewarded; zero and negative entries are skipped, and
                // duplicates are kept once in first-seen order.
                if (rwId > 0)
                {
                    if (!rwIds.Contains(rwId))
                    {
                        rwIds.Add(rwId);
                    }
                }
            }
            return rwIds;
        }
    }


    //------------------------------------------------//
    public void ParseJson(SimpleJSON.JSONNode node)
    {
        // Keys here are case-sensitive, for example "startDate"; USER_GUIDE_POPUP uses
        // "StartDate", so renaming a key silently zeroes the field.
        seq = node["seq"].AsLong;
        mallType = node["mallType"].AsInt;
        mallIndex = node["mallIndex"].AsInt;
        displayOrder = node["displayOrder"].AsInt;
        productID = node["productID"].AsInt;
        buyLimit = node["buyLimit"].AsInt;
        startDate = node["startDate"].AsLong;
        endDate = node["endDate"].AsLong;
    }

    /// <summary>
    /// MemberwiseClone copies fields one by one; all fields here are value types, so the copy
    /// shares no state with the original.
    /// </summary>
    public MALL_INFO ShallowCopy()
    {
        return (MALL_INFO)this.MemberwiseClone();
    }
}

public class TIMEBOX_GIFTPOINT_INFO
{
    // 사용량 초기화 시간, 1이면 매일 새벽 1시
    public int resetUtcHour;
    // 하루 통상 사용량, 4이면 하루에 4번
    public int dailyUseCount;
    // 프로브 산정 포인트
    public int giftPoint;
    // 타임박스 최대 사용량
    public int maxTimeBoxCount;
}

public class TIMEBOX_GIFTPOINT_PROB
{
    // 차감 시간, 60이면 1시간 감소시 이것의 포인트가 프로브에 추가됨
    public int reduceMin;
    // 확률값
    public int prob;
    // 등급
    public int effectGrade;
}
#endregion

#region 타임박스


// 타임박스 아이템 정보
public class ITEM_TIMEBOX
{
    // 생성된 아이템 info
    public int itemInfoID;

    // 사용가능 시간
    public int endTime;

    // UI에 표시될 이름
    public string itemName;

    // 타임박스 설명
    public string desc;

    // Parts Resource Path
    public string innerResource;
    public string frameResource;
    public string fullResource;

    // 타임박스 선택창 표시 순서
    // 높은것이 먼저 표시됨
    public int displayOrder;

    // 타임박스 획득 정보 보기버튼에 표시될 String 정보
    public string itemGetPlaceInfoID;
}

// 타임박스 등급에 따른 슬롯 가동을 위한 등급 확률id
public class TIMEBOX_GRADE
{
    // 열리는 타임박스 ID
    public int itemInfoID;

    // 등급 확률 ID
    public int gradeProbID;

    // 타임박스 열리는데 걸리는 시간
    public int openMinute;

    public string openEffect;
    public string slotEffect;

    // UI Anim
    public string equipedCapsuleAnim;
    public string completeCapsuleAnim;

    // UI Effect
    public string completeCapsuleEffect;
}
#endregion

#region 구독
// 구독 팝업 상품 정보
public class IAP_SUBSCRIPTION_INFO
{
    public int productID;
    public int vipExp;            // vipExp 부여량
    public int displayOrder;      // 아이콘 순서

    public int displayPrice;      // 구독상품 가격 표시용

    public string productID_Google;
    public string productID_Apple;
    public string productID_OneMarket;

    public string nameStringIndex;      // 타이틀 스트링 테이블 키
    public string displayResource;      // 일러스트 경로
}

public class SUBSCRIPTION_INFO
{
    public int month;                       //!< 몇 개월치
    public int abilityType;                 //!< 보상 타입(enum ENUM_ITEM_TYPE)
    public int abilityValue;                //!< 보상양
    public int itemChannelTicketID;         //!< 채널 이용권 아이템 아이디
    public string displayResource;          //!< 보여줄 리소스(아이콘)
    public string desc;                     //!< 구독 상품 정보 스트링 인덱스 키

    //!< 무료 보상 아이템 정보
    public int[] freeInstanceItemInfoID = new int[4];

    public SUBSCRIPTION_INFO()
    {
        // Sets each of the four slots to 0, which the new int array already holds.
        for (int i = 0; i < 4; ++i)
            freeInstanceItemInfoID[i] = 0;
    }
};
#endregion

#region 스킬 가챠 재련

public class SKILL_ENCHANT_INFO
{
    public int inventoryCount = 0;                              // 인벤토리 보관 갯수
    public int inventoryDayLifeTime = 0;                        // 일단위 유효기간
    /// <summary>
    /// Allocated up front, so the reset cost is never null.
    /// </summary>
    public ITEM_BASE changeAbilityCost = new ITEM_BASE();       // 재설정 비용
    public int maxExp = 0;
};

public class SKILL_ENCHANT_ABILITY
{
    public int id = 0;                                          // 아이디 (prob_id와 연결)
    public string titleStringIndex = null;                      // 타이틀 스트링 인덱스
    public string descStringIndex = null;                       // 설명 스트링 인덱스
    /// <summary>
    /// abilityType and abilityValue are parallel: entry i of each describes one stat adjustment.
    /// </summary>
    public int[] abilityType = new int[2];                      // 보정 능력치 타입(ENUM_UNIT_STAT)
    public int[] abilityValue = new int[2];                     // 보정 능력치 수치값
};

public class SKILL_ENCHANT_MATERIAL_GROUP
{
    public int group = 0;                                       // 가챠 그룹
    public string displayResource = null;                       // 표시될 이미지 리소스
};

public class ITEM_SKILL_ENCHANT_MATERIAL
{
    public int id = 0;                                          // 제련 재료 아이템 아이디
    public int group = 0;                                       // 가챠 리셋그룹
    public int exp = 0;                                         // 경험치 획득양
    public int needGoldValue = 0;                               // 재설정버튼 작동시 소비 골드
    public string displayResource = null;                       // 아이템 리소스
    public string nameStringIndex = null;                       // 나에게눈깔용
    public string mailSenderIndex = null;                       // 주사위/메일 보낸 사람 (스트링 인덱스) 메일 보낸 사람 (스트링 인덱스)
    public string mailStringIndex = null;                       // 주사위/메일 내용 (스트링 인덱스) 메일 내용 (스트링 인덱스)
};

public class SKILL_ENCHANT_ABLITIY_LIST
{
    public int probID = 0;										// 갯수별 능력치 확률 ID
    public List<int> enchantID = new List<int>();				// 재련 능력치 아이디
};

#endregion
