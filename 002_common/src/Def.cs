/*
 * Plain data records for game definition tables (items, charms, story mode, quests, tournaments,
 * guild skins, siege and store displays), made of public fields with little logic of their own. A
 * few records fill themselves: some read named keys from a SimpleJSON node, and
 * STORYMODE_QUEST_ITEM_INFO reads fixed-width values from a BinaryReader. Several records allocate
 * fixed-size arrays or empty lists when constructed, so their element slots start at default
 * values until assigned. PromotionCharacterInfo checks ResourceManager's current language against
 * its own flags, and MISC_DISPLAY_IMAGE_INFO derives an update time from its banner name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using SimpleJSON;
using Newtonsoft.Json;
using common;
using common.def;
using common.def.siege;

public class ITEM_SKILL_ENCHANT_TICKET
{
    public int itemInfoID;
    public string displayResource;
    public string mailStringIndex;
}

public class SUB_DOLLAR_PRICING_INFO
{
    public string _productID;
    /// <summary>
    /// Starts as an empty list, so a product with no pricing entries gives an empty list rather
    /// than null.
    /// </summary>
    public List<SUB_PRICING_INFO> _pricingInfoList = new List<SUB_PRICING_INFO>();
    /// <summary>
    /// Pairs one currency string with the price text shown for it; both are kept as strings and
    /// never parsed to numbers here.
    /// </summary>
    public class SUB_PRICING_INFO
    {
        public string _currency;
        public string _displayPrice;
    }
}

public class CHARM_DATA
{
    public int charmID;
    public string displayResource;
    public string stringTitleIndex;
    public string stringDescIndex;
    public int groupID;
    /// <summary>
    /// Created empty with each instance, so it can be iterated or appended to without a null check.
    /// </summary>
    public List<SKILL_SCRIPT> charmScript = new List<SKILL_SCRIPT>();
}


public class CHAR_SPECIAL_ABILITY_DATA
{
    public int charID;
    public int grade;
    public int level;
    public int goodsID;
    public long startTime;
    public long endTime;
    public string atlasPath;
    public string spriteName;
    public string soundName;
};

/// <summary>
/// Each price is an item type paired with an amount, stored once for the changed price and once for
/// the original.
/// </summary>
public class CHAR_HIDDEN_CARD_CHANGE_PRICE
{
    //skillcardEnchantInfo 참고
    public int priceItemType;   //item type string
    public long priceItemValue; //변경가격
    public int originItemType;
    public long originItemValue;    //원래가격
}

public class DICE_PREFAB_DATA
{
    public int itemID;
    public string shadowPrefabName;
    /// <summary>
    /// Three slots, each null until a name is assigned; the length is fixed here, so index 3 or
    /// above throws.
    /// </summary>
    public string[] prefabName = new string[3];
}

public class SKILLCARD_MIX_MILEAGE_DATA
{
    public int mixMileageID;    //serverid
    public int needMileagePoint;    //필요마일리지 포인트
    public int mixProbID;   //확률id
    public string mixRewardDesc;    //숫자로된 보상타입
    public REWARD_ITEM_INFO rewardInfo; //보상아이템
}

public class SKILLCARD_MIX_HOTTIME_INFO
{
    public int hottimeID;   //serverid
    public long startDate;  //주간이벤트시작날짜
    public long endDate;    //주간이벤트종료날짜
    public int bonusValue;  //이벤트적용 보너스%

    /// <summary>
    /// Reads four keys from the node; bonusValue comes from the "mileagePoint" key, so a source
    /// that only renames the field still needs this key to change.
    /// </summary>
    public void ParseJson(SimpleJSON.JSONNode node)
    {
        this.hottimeID = node["id"].AsInt;
        this.startDate = node["startDate"].AsLong;
        this.endDate = node["endDate"].AsLong;
        this.bonusValue = node["mileagePoint"].AsInt;
    }
}

public class STORYMODE_QUEST_ITEM_INFO
{
	public int id;
	public long value;

	/// <summary>
	/// Reads a 4-byte little-endian int and then an 8-byte long, 12 bytes per record, so the writer
	/// must use the same order and widths; a stream that ends early makes BinaryReader throw
	/// EndOfStreamException.
	/// </summary>
	public void Decoding( BinaryReader br )
	{
		id = br.ReadInt32();
		value = br.ReadInt64();
	}
}

/// <summary>
/// A value type, so each assignment copies both phases; it does not override Equals or GetHashCode,
/// so comparisons and dictionary lookups use the default field-by-field ValueType equality.
/// </summary>
public struct STORYMODE_KEY
{
    public int mainPhase;
    public int subPhase;
    public STORYMODE_KEY(int mainPhase, int subPhase)
    {
        this.mainPhase = mainPhase;
        this.subPhase = subPhase;
    }
    /// <summary>
    /// For mainPhase 2 and subPhase 5 this gives "mainPhase:2, subPhase:5", which is for display
    /// and logging, not for parsing back.
    /// </summary>
    public override string ToString()
    {
        return string.Format("mainPhase:{0}, subPhase:{1}", mainPhase, subPhase);
    }
};

public class STORYMODE_INFO
{
	public int id;
    public int mainPhase;
    public int subPhase;
	public int mapID;
	public long startJoy;
    public string title;
    public int playerCount;
	public int isTeam;
	public int selectFirstPlayer;
    public string image;
    public string loadingTip;
	public string loadingTipStrPrefix;
    public int ingameScriptID;
	public int mapPresetID;

    /// <summary>
    /// Four equipment ids that start at 0, so a slot that is never set reads as id 0.
    /// </summary>
    public int[] equipID = new int[4];
	/// <summary>
	/// Three slots that start null, since STORYMODE_QUEST_ITEM_INFO is a class; each entry must be
	/// created, for example before calling its Decoding, or reading a field throws.
	/// </summary>
	public STORYMODE_QUEST_ITEM_INFO[] questItemInfo = new STORYMODE_QUEST_ITEM_INFO[3];
	/// <summary>
	/// Created up front, so the reward can be read or filled without first checking for null.
	/// </summary>
	public REWARD_ITEM_INFO rewardItemInfo = new REWARD_ITEM_INFO();
}

public class STORYMODE_EQUIP_GOODS_INFO
{
	public int goodsID;
	public int goodsLevel;
}

public class STORYMODE_EQUIP_INFO
{
	public int id;
	public int aiLevel;

	public int characterID;
	public int characterGrade;
	public int characterLevel;
	public int diceID;
	public int diceGrade;
    public int isRanromSkill; //스토리모드 랜덤 스킬뽑기 on/off
	/// <summary>
	/// Nine skill ids that default to 0; the length is fixed at construction.
	/// </summary>
	public int[] skillID = new int[ 9 ];
	/// <summary>
	/// Four null slots of a class type; each one needs its own STORYMODE_EQUIP_GOODS_INFO before
	/// goodsID or goodsLevel can be set.
	/// </summary>
	public STORYMODE_EQUIP_GOODS_INFO[] goodsID = new STORYMODE_EQUIP_GOODS_INFO[ 4 ];
}

public class STORYMODE_PHASE_INFO
{
	public STORYMODE_PHASE_TYPE type;
	public string arg;
}

public class STORYMODE_LOADING_INFO
{
    public int type;
    public int id;
    public string prefabPath;
    public int charId;
    public string strIndex1;
    public string strIndex2;
    public string strIndex3;
    public string strIndex4;
};

public class STORY_MODE_SCRIPT
{
	public string speakPivot;
    public string name;         //캐릭 이름에 해당하는 이미지파일 이름 (.png는 빼야댐)
    public string nameDesc;    //대화창 상단 이름에 죙료가 될 스트링
    public string storyScript;

    /// <summary>
    /// Created empty with each instance.
    /// </summary>
    public List<STORY_SCRIPT> scriptListStory = new List<STORY_SCRIPT>();
}

public class STORY_SCRIPT
{
    public string name;
    /// <summary>
    /// Null until assigned, unlike the list and array fields elsewhere in this file that are
    /// created with the instance.
    /// </summary>
    public string[] args;
}

public class STORY_SCRIPT_CHAR_SCALE
{
    public int charID;
    public float scale;
    public int xPos;
    public int yPos;
}

public class STORY_INGAME_SCRIPT
{
    public int id;
    public int playerID;
    public string stringKey;    //스트링키일경우 스트링파일에서 검색함 아닐경우 아래 스크립트밸류값 검색
    public int conditionType;
    public string scriptValue;
    public int nextId;
    public int repeatCount;
    public int priority;
}

public class TAROT_DATA
{
    public int tarotID;//1(~)/2(~ 60)
    public string script;

    public string displayResource;
    public string titleIndex;
    public string descIndex;

    public int tarotGroup; // 타로 그룹?
    public int defaultIndex;

    /// <summary>
    /// Created empty, in the same way as the charm and quest script lists.
    /// </summary>
    public List<SKILL_SCRIPT> tarotScript = new List<SKILL_SCRIPT>();
}

public class MAP_QUEST_DATA
{
    public int _id;
    public int _group;  //퀘스트 그룹 
    public int _groupLevel; //퀘스트 그룹 안의 난이도(다음 난이도를 완료하면 같은 그룹의 id q값만 변경)
    public int _condition;//퀘스트 확인해야 하는 상황 정의 동시에 게임중 이벤트가 발생 할때마다 면밀한 체크가 필요하므로 불필요 하게 이벤트가 발생하지 않도록 세분화 해서 정의
    public int _conditionValue;
    public int _activeCondition;
    public int _activeConditionValue;
    public string scriptErrorStringKey;
    public string titileStringKey;
    public string conditionStringKey;
    public string descStringKey;

    public List<SKILL_SCRIPT> _questScript = new List<SKILL_SCRIPT>();//퀘스트 스크립트 , 주사위를 굴렸을때 나온 값을 정의
    /// <summary>
    /// Both lists start empty, so a quest with no script or restriction rows still has non-null
    /// lists.
    /// </summary>
    public List<SKILL_USE_RESTRICTION> _questUseRestriction = new List<SKILL_USE_RESTRICTION>(); //퀘스트 사용 제한
}

public class HALL_OF_FAME_DATA
{
    public int id;
    public string tournamentName;
    public long winnerSeq;
    public int replayType;
    public string link_kr;
    public string link_en;
    public string link_jp;
    public string link_cs;
    public string link_ct;
    public string link_fr;
    public string link_de;
    public string link_vt;
}

public class GUIDE_MISSION_DIALOGUE_INFO
{
    public int id;
    public int emotion;
    public string strIndex;
}

public class MISSION_GUIDE_EXTRA_REWARD
{
    public int id;
    public long missionSeq;
    public int rewardItemType;
    public int rewardItemID;
    public long rewardItemValue;
};

public class POPUP_STORE_INFO
{
    public int id;
    public int scene;
    public int clientConditionType;
    public int clientConditionValue;
    public int minVip;
    public int maxVip;
    public int seq_GuideMission;
    public int userType;
    public int playGameCount;
    public int remainTime;
    public int minLevel;
    public int maxLevel;
    public int shopPackageProductID;
    public int IAPPackageProductID;
    public string bannerPath;
};

public class MATCHING_ROOMJOY
{
    public long fromJoy;//from 유저가 가지고 있는 총 조이 이상 to 유저 조이 이하일때 해당됨
    public long startJoy;//매칭방이 시작되는 방 조이
    public int multiplyValue;//시작조이를 multiplyValue*10000을 해준다
    public long gainJoyMax;
    public long lossJoyMax_Individual_2;
    public long lossJoyMax_Individual_3;
    public long lossJoyMax_Team_4;
    public int commission_Individual;
    public int commission_Team;
};

public class MYCARD_PACK
{
    public int id;
    public int use_itemType;
    public long use_itemValue;
    public string btnStrnIndex1;
    public string btnStrnIndex2;
}

public class MYCARD_PACK_NEW_INFO
{
    public int skillcardId;
}

public class MYCARD_PACK_INFO
{
    public int skillcardId;
}

public class CUSTOM_EVENT
{
    public int index;
    public int active;
    public string startTime;
    public string endTime;
    public string popupTime;
    public int mapID;
    public string mapStr;
}

public class CUSTOM_EVENT_REWARD
{
    public int winCount;
    public int rewardType;
    public string nameStr;
    public REWARD_ITEM_INFO[] rewardItem;

    /// <summary>
    /// Allocates exactly three reward slots; the constructor creates the array but none of its
    /// entries.
    /// </summary>
    public CUSTOM_EVENT_REWARD()
    {
        rewardItem = new REWARD_ITEM_INFO[3];
    }
}

public class END_TIME_INFO
{
    public int endTimeType; //client_string_table.endTimeType
    public long endTime;
}

public class CHARACTER_EXP_LIMIT
{
    public int charGrade;
    public int materialGrade;
    public int expRate;
}

public class MAP_BUFF_SLOT_DATA
{
    public int _id;
    public int _group;
    public string _buffSlotScript;
    public string _buffSlotResourceName;
}

public class NOTCH_MARGIN
{
    public int width;
    public int height;
    public int margin_type1;
    public int margin_type2;
}

public class LEAGUE_TOURNAMENT_COMMON_INFO
{
    public int mapID;
    public long ownedJoy;
    public long ingameJoy;

    public string tournamentName;
    public string tournamentDesc;
    public string tournamentRule;
}

public class LEAGUE_TOURNAMENT_TIME_INFO
{
    public int userCount;
    public int matchingWaitTime;
    public int startWeek;

    public long registStartTime;
    public long registEndTime;
    public long matchStartTime;
    public long matchEndTime;    

    public long[] stageStartTime;
    public long[] stageEndTime;

    public long resultGuideStartTime;
    public long resultGuideEndTime;

    /// <summary>
    /// Allocates four stage start times and four stage end times, all 0 at first; index i of one
    /// array pairs with index i of the other.
    /// </summary>
    public LEAGUE_TOURNAMENT_TIME_INFO()
    {
        this.stageStartTime = new long[4];
        this.stageEndTime = new long[4];
    }
}

public class LEAGUE_TOURNAMENT_REWARD_INFO
{
    public Dictionary<int, List<REWARD_ITEM_INFO>> rewardItemInfoMap; //<ranking, reward>

    /// <summary>
    /// Starts empty; each ranking key maps to its own list of rewards, so a ranking that was never
    /// added has no key rather than an empty list.
    /// </summary>
    public LEAGUE_TOURNAMENT_REWARD_INFO()
    {
        this.rewardItemInfoMap =new Dictionary<int, List<REWARD_ITEM_INFO>>();
    }
}

public class GUILD_SKIN_INFO
{
    public int id;
    public int group;
    public int displayOrder;
    public string skinName;
    public string skinDesc;
    public string skinMap;
    public string icon;

    public List<GUILD_SKIN_ABILITY_INFO> skinAbilityInfoList = new List<GUILD_SKIN_ABILITY_INFO>(); //스킨 적용 가능 능력치

}

public class GUILD_SKIN_ABILITY_INFO
{
    public int skinID;
    public int abilityType; //MAP_ABILITY_TYPE
    public int abilityValue;
    public string abilityNameIndex;
}

public class GOODS_TRANSCEND
{
    public int grade;
    public long request_rate;
    public int increase_probability;
    public int normal_enchant_item_type;
    public int normal_enchant_item_info;
    public long normal_enchant_item_value;
    public int advance_enchant_item_type;
    public int advance_enchant_item_info;
    public long advance_enchant_item_value;
}

public class GOODS_TRANSCEND_CHANGE
{
    public int item_type;
    public int item_id;
    public int item_value;
}

public class GOODS_TRANSCEND_CONSUME
{
    public int grade;
    public long request_rate;
}

public class GOODS_TRANSCEND_FIXED_CONSUME
{
    public int item_id;
    public long request_rate;
}

public class GOODS_TRANSCEND_ABILITY
{
    public int ability_id;
    public int ability_type;
    public int ability_value1;
    public int ability_value2;
    public int ability_value3;
    public int ability_rare_grade; //enum INVENTORY_SORT_ATTRIBUTE_TRANSCEND_GRADE
    public string ability_Name;
    public string ability_Desc;
}

public class LEAGUE_TOURNAMENT_APPLY_INFO
{
    public int ladderGrade;
    public int itemType;
    public int itemInfo;
    public long itemValue;
    public string  nameIndex;
    public string  messageIndex;
}

public class MISSION_CVAL_EXCEPTION
{
    public int mltVal;
    public int arg;

}

public class CHARACTER_EVOLVE_INFO
{
    public int characterId;
    public int currentGrade;
    public int evolveItemId;
}

public class TODAY_SKILL_CARD_INFO
{
    public int dayIndex;
    public int onOff;
    /// <summary>
    /// Three skill card indexes per day entry, each 0 until set.
    /// </summary>
    public int[] skillCardIndex =  new int[3];
}

public class MISSION_MAIN_STORY_INFO
{
    public int index;
    public int completeType;
    public long completeArg1;
    public string storyName;
    public string storyDesc;
    public string thumbnailImage;
    public string storyResource;
    public string unLockDesc;
    public REWARD_ITEM_INFO rewardInfo;
}

public class SIEGE_OFFICE_INFO
{
    /// <summary>
    /// Typed with branch_office_name from common.def.siege rather than a plain int, so an office is
    /// identified by that enum.
    /// </summary>
    public branch_office_name officeID;
    public int matchingMapID;
    public string officeName;
    public string officeDesc;
    public string prefabName;
    public string thumbNailImage;
    public string winnerChatColor;
    public string winnerBorder;
    public string winnerAgitObject;
}
public class SIEGE_BID_INFO
{
    public int qualification_min_guild_member_count;
    public int qualification_min_guild_level;
    public int bid_item_type;
    public long bid_min_value;
    public long bid_max_value;
    public int bid_success_commission_rate;
    public int bid_refund_rate;
    public int bid_max_count;
}
public class SIEGE_MATCH_INFO
{
    public int matching_user_count_limit;
    public int matching_success_point;
    public int matching_win_point_per_joy;
    public int matching_win_streak_point_per_game;
    public int matching_time_limit;
    public long matching_max_bet_joy;
    public int offense_advantage_point;
    public int matching_wait_time_limit;
}

public class MAP_COLOR_FUL_PROB
{
    public int buffType;
    public int buffTurn;
    public int buffValue;
    public int buffAdditionalData;
}


public class PromotionCharacterInfo
{
    public long start_datetime;
    public long end_datetime;
    public bool ko;
    public bool en;
    public bool jp;
    public bool cn;
    public bool tw;
    public bool id;
    public bool th;
    public int display_price;
    public int re_display_price;
    public string grade_info;
    public string character_img_name;
    public string string_index1;
    public string string_index2;
    public int display_order;
    public int iteminfo_id;
    public string product_id_google;
    public string re_product_id_google;
    public string product_id_apple;
    public string re_product_id_apple;
    public string product_id_one_market;
    public string re_product_id_one_market;

    /// <summary>
    /// Copies flags, prices, display order and product ids per store from same-named keys. Three
    /// fields read keys with other names: grade_info from "popup_img_display_rsc",
    /// character_img_name from "item_img_display_rsc" and string_index2 from "item_img_name_rsc".
    /// The string fields take each node's Value text.
    /// </summary>
    public void ParseJson(JSONNode node)
    {
        this.start_datetime = node["start_datetime"].AsLong;
        this.end_datetime = node["end_datetime"].AsLong;
        this.ko = node["ko"].AsBool;
        this.en = node["en"].AsBool;
        this.jp = node["jp"].AsBool;
        this.cn = node["cn"].AsBool;
        this.tw = node["tw"].AsBool;
        this.display_price = node["display_price"].AsInt;
        this.re_display_price = node["re_display_price"].AsInt;
        this.grade_info = node["popup_img_display_rsc"].Value;
        this.character_img_name = node["item_img_display_rsc"].Value;
        this.string_index1 = node["string_index1"].Value;
        this.string_index2 = node["item_img_name_rsc"].Value;
        this.display_order = node["display_order"].AsInt;
        this.iteminfo_id = node["iteminfo_id"].AsInt;
        this.product_id_google = node["product_id_google"].Value;
        this.re_product_id_google = node["re_product_id_google"].Value;
        this.product_id_apple = node["product_id_apple"].Value;
        this.re_product_id_apple = node["re_product_id_apple"].Value;
        this.product_id_one_market = node["product_id_one_market"].Value;
        this.re_product_id_one_market = node["re_product_id_one_market"].Value;
    }

    /// <summary>
    /// Checks ResourceManager.LangType against five language types in turn and returns only the
    /// flag that belongs to the matching one. For example, with LangType set to Japanese, the
    /// result is the jp flag, whatever ko or en hold. Any other language type falls through every
    /// branch and returns false.
    /// </summary>
    public bool HasLangType()
    {
        if(ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
        {
            if(this.ko)
                return true;
        }
        else if(ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_ENGLISH)
        {
            if(this.en)
                return true;
        }
        else if(ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE)
        {
            if(this.jp)
                return true;
        }
        else if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_CHINESE)
        {
            if (this.cn)
                return true;
        }
        else if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_TAIWAN)
        {
            if (this.tw)
                return true;
        }
        

        return false;
    }
}

public class MISC_DISPLAY_IMAGE_INFO
{
    public int infoType;
    public int productId;
    public string bannerImage; 
    public long bannerUpdateTime;
    public void ParseJson(JSONNode node)
    {
        this.infoType = node["info_type"].AsInt;
        this.productId = node["product_id"].AsInt;
        // Assigned through SimpleJSON's implicit conversion of the node to a string.
        this.bannerImage = node["banner_image"];
        // The separator is passed as a string array because Split has to match the whole
        // three-character token, not single characters.
        string[] splitStr = new string[] {"___"};

        // With an empty or null banner name, bannerUpdateTime is not touched and keeps its current
        // value, which is 0 on a new instance.
        if(!string.IsNullOrEmpty(bannerImage))
        {
            // RemoveEmptyEntries drops empty pieces, so a leading separator shifts the pieces:
            // "___42" gives only {"42"}.
            var split = bannerImage.Split(splitStr, System.StringSplitOptions.RemoveEmptyEntries);
            // The time is the second piece: "pic___42" splits into {"pic","42"} and gives 42,
            // "pic" alone gives 0, and pieces after the second are ignored. A second piece that is
            // not a number makes Int64.Parse throw FormatException.
            this.bannerUpdateTime =  split.Length < 2 ? 0 : Int64.Parse(split[1]);
        }
    }
}

public class MISC_MYCARD_PACK_RANK_INFO
{
    public int id;
    public int popularity;

    /// <summary>
    /// Reads the "id" and "popularity" keys as ints; the record has no other state.
    /// </summary>
    public void ParseJson(JSONNode node)
    {
        this.id = node["id"].AsInt;
        this.popularity = node["popularity"].AsInt;
    }
}
