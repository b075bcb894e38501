/*
 * Declares plain record classes whose members are all public fields plus constructors, with no
 * methods and no logic beyond construction. No class here reads or calls another. Values are put
 * into the fields from outside after construction. Constructors and field initializers pre-create
 * nested REWARD_ITEM_INFO objects and fill some fixed-size arrays, so those can be indexed without
 * a null check. Other arrays of reference types are left with null slots, and strings start as
 * string.Empty in some classes and as null in others, so a reader must know which class it holds.
 */
using System.Collections.Generic;

#region BaseEvent
/// <summary>
/// There is no constructor, so the int fields start at 0 and every string field starts as null, not
/// string.Empty; code comparing these strings to empty must also handle null.
/// </summary>
public class ITEM_GOODS_TICKET
{
    public int      iteminfoID;
    public int      grade;
    public int      useType;
    /// <summary>
    /// Allocated with ten zeroed slots, so valid indexes are 0 to 9; an index outside that range
    /// throws IndexOutOfRangeException rather than growing the array.
    /// </summary>
    public int[]    probIndex = new int[10];
    public string   mail_DisplayResource;
    public string   mail_NameStringIndex;
    public string   nameStringIndex;
    public string   gachabox_DisplayResource;

    public string   itemGetPlaceInfoID;
    public string   itemGetPlaceInfoDesc;
}
#endregion

#region GoodsEvent
/// <summary>
/// Experience and sell amounts are long, so values beyond int range fit; with no constructor, all
/// four fields read 0 until assigned.
/// </summary>
public class GOODS_LEVEL_INFO
{
        public long limitExp;
        public long enchantExp;

        public int sellItemType;
        public long sellValue;
}

public class GOODS_ENCHANT_RATE
{
    public int rate;
    public int value;
}

public class GOODS_DATA_INFO
{
        public int enchant_pricetype;
        public long enchant_pricevalue;

        /// <summary>
        /// Only the array is created here, and its three slots start null. Each GOODS_ENCHANT_RATE
        /// must be assigned before its rate or value is read, or a NullReferenceException follows.
        /// </summary>
        public GOODS_ENCHANT_RATE[] enchantRate = new GOODS_ENCHANT_RATE[3];
}

/// <summary>
/// Has the same field layout as CHARACTER_INVENTORY_INFO, but the two are separate types, so a
/// value of one cannot be passed where the other is expected.
/// </summary>
public class GOODS_INVENTORY_INFO
{
    public int max_inventory;

    public int sell_ItemType;
    public int sell_ItemInfoID;
    public long sell_ItemValue;
}

/// <summary>
/// There is no constructor, so both int fields and endTime read 0, and all six string fields stay
/// null until assigned.
/// </summary>
public class ITEM_CRAFT
{
    public int itemInfoID;
    public long endTime;

    public string displayResource;
    public int displayOrder;

    public string mail_DisplayResource;
    public string nameIndex;
    public string mail_NameStringIndex;
    public string nameStringIndex;

    public string itemGetPlaceInfoID;
    public string itemGetPlaceInfoDesc;
}

public class EQUIP_GOODS_INFO
{
    /// <summary>
    /// Four zeroed level slots, indexes 0 to 3.
    /// </summary>
    public int[] limitLevel = new int[4];
}

public class GLOBAL_DATA_INFO
{
    public long value;
}
#endregion

#region GuildEvent
public class GUILD_CREATE_INFO
{
    public int limituserlevel;
    public int usercountMax;
    public int itemType;
    public long iteminfo_value;
    /// <summary>
    /// The field initializer runs before any constructor body, so a new instance never holds a null
    /// reward while the numeric fields still read 0.
    /// </summary>
    public REWARD_ITEM_INFO rewardItemInfo          = new REWARD_ITEM_INFO();
}

public class GUILD_STAMP_INFO
{     
    public int memberCount;

    //Normal, Emblem 보상 동일
    public REWARD_ITEM_INFO rewardItemInfo;

    /// <summary>
    /// Writes the 0 that memberCount already has by default and creates the reward object, so
    /// rewardItemInfo is non-null right after construction.
    /// </summary>
    public GUILD_STAMP_INFO()
    {      
        memberCount                 = 0;
        rewardItemInfo              = new REWARD_ITEM_INFO();
    }
}

public class GUILD_STAMP_LEVEL_INFO
{
    public int level;
    public REWARD_ITEM_INFO rewardItem;

    public GUILD_STAMP_LEVEL_INFO()
    {
        level = 0;
        rewardItem = new REWARD_ITEM_INFO();
    }
}

public class RANK_REWARD_GUILD_INFO
{
    public int id;
    public int rank_min;
    public int rank_max;
    public long scoreMin;
    public long scoreMax;

    public REWARD_ITEM_INFO[] rewardItemInfo;
    public REWARD_ITEM_INFO rewardItemInfoMvp;

    public string rankStringIndex;
    public string displayResource;
    public int grade;

    /// <summary>
    /// id and both rank bounds start at -1 rather than 0, while scoreMin, scoreMax and grade stay
    /// at 0; code reading an unassigned entry therefore sees -1 for the ranks.
    /// </summary>
    public RANK_REWARD_GUILD_INFO()
    {
        id              = -1;
        rank_min        = -1;
        rank_max        = -1;
        // Creates three reward slots, and the loop below fills each, so indexes 0 to 2 all hold a
        // REWARD_ITEM_INFO; the MVP reward is a separate single object.
        rewardItemInfo  = new REWARD_ITEM_INFO[3];

        for (int a = 0; a < 3; a++)
            rewardItemInfo[a] = new REWARD_ITEM_INFO();

        rewardItemInfoMvp   = new REWARD_ITEM_INFO();
        // Both strings start as string.Empty, so length or equality checks work on a fresh
        // instance without a null test.
        rankStringIndex     = string.Empty;
        displayResource     = string.Empty;
        grade = 0;
    }
}

public class GUILD_COMMON_REWARD
{
    public int type;          //Donate, Stamp 보상 동일            
    public long exp;
    public long guildPoint;
    public long emblemChargePoint;

    public int donate_ItemType;
    public int donate_ItemID;
    public long donate_ItemValue;

    public REWARD_ITEM_INFO  rewardItem;

    /// <summary>
    /// Resets every numeric field to 0, matching its default, and creates rewardItem, the only
    /// reference field, so nothing is null after construction.
    /// </summary>
    public GUILD_COMMON_REWARD()
    {
        type                        = 0;       
        exp                         = 0;
        guildPoint                  = 0;
        emblemChargePoint           = 0;
        donate_ItemType             = 0;
        donate_ItemID               = 0;
        donate_ItemValue            = 0;
        rewardItem                  = new REWARD_ITEM_INFO();
    }
}

/// <summary>
/// There is no constructor, so the three string fields start null and every int, including
/// buffIndex, starts at 0.
/// </summary>
public class GUILD_SHOP_INFO_BUFF
{
    public int id;
    public int useItemType;
    public int useItemID;
    public long useItemValue;
    public int useCount;

    public int buffIndex;

    public int displayOrder;
    public string nameStringIndex;
    public string descStringIndex;
    public string displayResource;
}

public class GUILD_SHOP_INFO_NORMAL
{
    public int id;
    public int useItemType;
    public int useItemID;
    public long useItemValue;
    public int openLevel;

    public int displayOrder;

    public REWARD_ITEM_INFO rewardItem;
    
    public string start_time;
    public string end_time;

    /// <summary>
    /// Zeroes the ids and creates rewardItem. displayOrder keeps its default 0, and start_time and
    /// end_time stay null until assigned, so parsing them on a fresh instance gets null.
    /// </summary>
    public GUILD_SHOP_INFO_NORMAL()
    {
        id = 0;
        useItemType = 0;
        useItemID = 0;
        useItemValue = 0;
        openLevel = 0;

        rewardItem = new REWARD_ITEM_INFO();
    }
}

public class GUILD_SHOP_BUFF_INDEX
{
    public int level;
    public int sys_Buff_ID;
    public int sys_Value;
    public int ability_Type;
    public int ability_Value;
    public int ability_Condition;
}

public class GUILD_LEVEL_ICON
{
    public string icon_Resource;
    public string level_String;
}

public class GUILD_LEVEL_SETTING_INFO
{
    public int level;
    public long exp;
    /// <summary>
    /// Ten icon slots; the constructor below fills every one.
    /// </summary>
    public GUILD_LEVEL_ICON[] guildLevelIcon = new GUILD_LEVEL_ICON[10];

    public GUILD_LEVEL_SETTING_INFO()
    {
        level = 0;
        exp = 0;
        // The loop bound reads guildLevelIcon.Length. This works because the field initializer has
        // already created the ten-slot array before the constructor body runs, so a change to the
        // array size needs no change here.
        for(int a = 0; a < guildLevelIcon.Length; a++)
            guildLevelIcon[a] = new GUILD_LEVEL_ICON();
    }
}

/// <summary>
/// activePoint and activeTime are long here, while GUILD_EMBLEM_LEVEL_INFO.activeTime is an int, so
/// copying between them needs an explicit cast.
/// </summary>
public class GUILD_EMBLEM_INFO
{
    public int emblemID;
    public string nameStringIndex;
    public string descStringIndex;
    public string iconResource;
    public long activePoint;
    public long activeTime;
}

public class GUILD_EMBLEM_BUFF_INFO
{
    public int level;
    public int sysbuffID;
    public int sysbuffValue;
    public int abilityType;
    public int abilityValue;
    public int abilityCondition;
    public string buffNameIndex;
}

public class GUILD_EMBLEM_LEVEL_INFO
{
    public int level;
    public long limitCharge;
    public int activeTime;
    public long limitExp;
    public int limitChargeCount;
    public int limitDonateCount;
}
#endregion

#region ShopEvent
/// <summary>
/// Both reward objects and the three string fields are set by initializers, so a new instance holds
/// no null references; the mileage fields stay 0.
/// </summary>
public class SHOP_INFO
{
    public int productID;
    public int saleType;
    public int canPresent;
    public int limitLevel;
    public int limitVIPGrade;
    public int sell_ItemType;
    public long sell_value;
    public int mileage_type;
    public long mileage_value;    

    public REWARD_ITEM_INFO rewardItemInfo          = new REWARD_ITEM_INFO();
    public REWARD_ITEM_INFO bonusItemInfo           = new REWARD_ITEM_INFO();

    public int displayOrder;
    public int displayBonus;
    public string nameIndex                         = string.Empty;
    public string itemDescIndex                     = string.Empty;
    public string displayResource                   = string.Empty;
}

/// <summary>
/// Carries the same sale fields as SHOP_INFO but only one reward object and no mileage. beforePrice
/// is long here, while IAP_PACKAGE_INFO.beforePrice is an int.
/// </summary>
public class SHOP_PACKAGE_INFO
{
    public int productID;
    public int saleType;
    public int canPresent;
    public int limitLevel;
    public int limitVIPGrade;
    public int sell_ItemType;
    public long sell_value;

    public REWARD_ITEM_INFO rewardItemInfo          = new REWARD_ITEM_INFO();

    public int displayOrder;
    public int displayBonus;
    public string nameIndex                         = string.Empty;
    public string itemDescIndex                     = string.Empty;
    public string displayResource                   = string.Empty;

    public long beforePrice;           // 이벤트 원가
    public string iconTitle            = string.Empty;         //아이콘이미지 타이틀
    public string bannerImage          = string.Empty;        //배너이미지
}

public class IAP_INFO
{   
        public int productID;
        public int saleType;
        public int canPresent;
        public int limitLevel;
        public int vip_exp;

        public REWARD_ITEM_INFO rewardItemInfo          = new REWARD_ITEM_INFO();
        public REWARD_ITEM_INFO bonusItemInfo           = new REWARD_ITEM_INFO();

        public int displayOrder;
        public int displayPrice;

        /// <summary>
        /// Three store product strings, each defaulting to string.Empty, kept alongside the numeric
        /// productID.
        /// </summary>
        public string productID_Google                  = string.Empty;
        public string productID_Apple                   = string.Empty;
        public string productID_OneMarket               = string.Empty;

        public string nameIndex                         = string.Empty;
        public string itemDescIndex                     = string.Empty;
        public string displayResource                   = string.Empty;
        

        //vip 보상
        public REWARD_ITEM_INFO[] bonusVipItemInfo      = new REWARD_ITEM_INFO[12];
        /// <summary>
        /// Five zeroed int slots, indexes 0 to 4.
        /// </summary>
        public int[] probOpenID                         = new int[5];

        /// <summary>
        /// Fills all twelve bonusVipItemInfo slots. The loop bound 12 is written separately from
        /// the array length in the initializer, so the two must change together or slots are left
        /// null or the loop throws.
        /// </summary>
        public IAP_INFO()
        {
            for (int a = 0; a < 12; a++)
                bonusVipItemInfo[a] = new REWARD_ITEM_INFO();
        }
}

/// <summary>
/// Unlike IAP_INFO, it holds one reward and no VIP bonus array. All strings start as string.Empty,
/// and mallSeq is the only id stored as long.
/// </summary>
public class IAP_PACKAGE_INFO
{
        public int productID;
        public int saleType;
        public int canPresent;
        public int first_buy;
        public int freeInstanceItem;    
        public long mallSeq;
        public int mallType;
        public int mallIndex;
        public int mallProductID;
        public int vip_exp;

        public REWARD_ITEM_INFO rewardItemInfo = new REWARD_ITEM_INFO();

        public int displayOrder;
        public int beforePrice;
        public int displayPrice;

        public string productID_Google                  = string.Empty;
        public string productID_Apple                   = string.Empty;
        public string productID_OneMarket               = string.Empty;

        public string nameIndex                         = string.Empty;
        public string itemDescIndex                     = string.Empty;
        public string displayResource                   = string.Empty;

        //특별 패키지 추가
        public int user_vip;             //요구 vip 등급
        public string packageTitle      = string.Empty;         //팝업 상단 타이틀
        public string iconTitle         = string.Empty;         //아이콘이미지 타이틀
        public string bannerImage       = string.Empty;         //배너이미지
}

/// <summary>
/// A fresh instance has sceneName empty, isHide false and ID 0.
/// </summary>
public class SHOP_CATEGORY
{
    public int      ID;
    public string   sceneName = string.Empty;
    public bool     isHide;
}

/// <summary>
/// Each price is kept as a string per currency beside the integer money. The text is stored as
/// given, and this class does no arithmetic on it.
/// </summary>
public class PRICE_TIER // 가격 tier
{
    public int money;
    public string priceDollar = string.Empty;
    public string priceWon = string.Empty;
    public string priceYen = string.Empty;
    public string priceNTD = string.Empty;
    public string priceRMB = string.Empty;
    public string priceHK = string.Empty;
    public string priceApple = string.Empty;
};
#endregion

#region CharacterEvent
public class CHARACTER_ENCHANT_INFO
{
    public int active;
    public int limitLevel;  //강화 가능 레벨(잠재력)

    public int smelt_ItemType;
    public long smelt_ItemValue;
}

public class CHARACTER_ABILITY
{
    public int abilityType;       //HP,DmgBlock,MDmgBlock,Critical,Evasion
    public int abilityTypeValue;  //퍼센트, 밸류특수능력(공격속도히드라만.원위치회전룰렛방지),뻥튀기타입
    public int[] abilityValue = new int[40]; //증감값

    /// <summary>
    /// abilityValue has forty slots, indexes 0 to 39. The loop writes 0 into each, the same value
    /// new int[40] already gives, so every slot reads 0 after construction.
    /// </summary>
    public CHARACTER_ABILITY()
    {
        abilityType = 0;
        abilityTypeValue = 0;

        for(int a = 0; a < 40; a++)
            abilityValue[a] = 0;
    }
}

public class CHARACTER_ABILITY_INFO
{
    public List<CHARACTER_ABILITY> ability;

    /// <summary>
    /// ability starts as an empty list, so Add and Count work on a fresh instance; the list accepts
    /// any number of entries, duplicates included.
    /// </summary>
    public CHARACTER_ABILITY_INFO()
    {
        ability = new List<CHARACTER_ABILITY>();
    }
}

public class CHARACTER_GRADE_ABILITY
{
    public CHARACTER_ABILITY_INFO[] abilityInfo;

    /// <summary>
    /// Creates eleven CHARACTER_ABILITY_INFO slots but fills none. Each slot from 0 to 10 is null
    /// until assigned, so reading .ability through an unassigned slot throws.
    /// </summary>
    public CHARACTER_GRADE_ABILITY()
    {
        abilityInfo = new CHARACTER_ABILITY_INFO[11];
    }
}

public class CHARACTER_INVENTORY_INFO
{
    public int max_inventory;

    public int sell_ItemType;
    public int sell_ItemInfoID;
    public long sell_ItemValue;
}
#endregion

#region DiceEvent
public class DICE_ABILITY
{
    public int abilityType;
    public int[] abilityValue;

    /// <summary>
    /// Creates ten zeroed value slots, indexes 0 to 9, and sets abilityType to 0.
    /// </summary>
    public DICE_ABILITY()
    {
        abilityType = 0;
        abilityValue = new int[10];

        for (int a = 0; a < 10; a++)
            abilityValue[a] = 0;
    }
}

public class DICE_ABILITY_INFO
{
    public DICE_ABILITY[] abilityInfo;

    public DICE_ABILITY_INFO()
    {
        // Four DICE_ABILITY slots, all null after construction; unlike DICE_ABILITY's own array,
        // no object is created inside them.
        abilityInfo = new DICE_ABILITY[4];
    }
}

public class DICE_ENCHANT_INFO
{
    public int itemInfoID;
    public int enchantValueMin;
    public int enchantValueMax;

    public DICE_ENCHANT_INFO()
    {
        itemInfoID          = 0;
        enchantValueMin     = 0; //무조건성공
        enchantValueMax     = 0; //무조건성공
    }
}

/// <summary>
/// There is no constructor, so itemInfoID is 0 and sell_value holds ten long slots, indexes 0 to 9,
/// all 0 until assigned.
/// </summary>
public class DICE_ENCHANT_GOLD
{
    public int itemInfoID;

    //강화단계별 필요 Gold
    public long[] sell_value = new long[10];
}

/// <summary>
/// Uses the same ten-slot cost layout as DICE_ENCHANT_GOLD, plus itemInfoID_Dust as a second item
/// id alongside itemInfoID.
/// </summary>
public class DICE_ENCHANT_DICE_DUST
{
    public int itemInfoID;
    public int itemInfoID_Dust;

    //강화단계별 필요 DiceDust
    public long[] sell_value = new long[10];
}

public class DICE_REWARD_INFO
{
    public int rate;
    public REWARD_ITEM_INFO rewardItemInfo;
    public string displayResource;

    /// <summary>
    /// Only the reward object is created; rate stays 0 and displayResource stays null.
    /// </summary>
    public DICE_REWARD_INFO()
    {
        rewardItemInfo      = new REWARD_ITEM_INFO();
    }
}

public class DICE_DUST_PROBABILITY_INFO
{
    //itemType은 전부 ITEM_TYPE.ITEM_CLASS_DICE로 고정
    public int itemInfoID;
    public int rate;
}

/// <summary>
/// Pairs a value with a rate; no code here checks rates across entries against any total.
/// </summary>
public class DICE_DUST_VALUE_PROBABILITY_INFO
{
    public int value;
    public int rate;
}
#endregion

#region CreateScene
public class CREATE_SCENE_CHRACTER_INFO
{
    public int itemInfoID_Char;
    public int itemInfoID_Dice;

    public int changeNicknameCount;

    public int[] itemInfoID_skill           = new int[9];
    public int[] itemInfoID_Intance         = new int[4];
    public long[] itemInfoID_Intance_Value  = new long[4];

    /// <summary>
    /// Zeroes both item ids and every array slot; changeNicknameCount keeps its default 0. The
    /// skill array has nine slots, as PLAYER_EQUIP_SKILL.skillID does. The two four-slot arrays
    /// share a length, so index i can be read from both.
    /// </summary>
    public CREATE_SCENE_CHRACTER_INFO()
    {
        itemInfoID_Char     = 0;
        itemInfoID_Dice     = 0;

        for (int a = 0; a < 9; a++)
            itemInfoID_skill[a] = 0;

        for (int a = 0; a < 4; a++)
            itemInfoID_Intance[a] = 0;

        for (int a = 0; a < 4; a++)
            itemInfoID_Intance_Value[a] = 0;
    }
}
#endregion

#region Channel
public class CHANNEL_GRADE_INFO
{
    public int playtype;
    public int maxuser;
    public int grade;

    public int win_exp;
    public int lose_exp;
    public int multipleValue;
    public long limitJoyMin;        //queen
    public long limitJoyMax;        //queen
    public long startJoy;
    public long gainJoyMax;
    public long lossJoyMax;
    
    /// <summary>
    /// Two int slots, indexes 0 and 1.
    /// </summary>
    public int[] bettingPrice = new int[2];       // 벌줌 보상 금액 Reward Count min/max (보상범위, NPC제외)
    public int joyShield;
    public int joyRecovery;
    /// <summary>
    /// joyRecoveryPerCash is long, while joyShield and joyRecovery are int.
    /// </summary>
    public long joyRecoveryPerCash;
}
#endregion

#region Channel open time
public class OPEN_PHASE_INFO
{
    /// <summary>
    /// Start and end are plain int seconds; nothing here checks that startSecond is below
    /// endSecond.
    /// </summary>
    public int startSecond;
    public int endSecond;
}

public class CHANNEL_OPEN_INFO
{
    public int isUseUniverseChannel;
    public OPEN_PHASE_INFO[] universePhase = new OPEN_PHASE_INFO[2];
    
    /// <summary>
    /// Creates both phase objects, so universePhase[0] and universePhase[1] are never null after
    /// construction; isUseUniverseChannel stays 0.
    /// </summary>
    public CHANNEL_OPEN_INFO()
    {
        for(int ii = 0; ii < 2; ii++)
        {
            universePhase[ii] = new OPEN_PHASE_INFO();
        }
    }
}
#endregion

#region PlayReward
public class CONTINUOUS_LOSE_REWARD
{
    public int rewardLoseCount;
    public REWARD_ITEM_INFO[] rewardInfo = new REWARD_ITEM_INFO[3];

    /// <summary>
    /// Replaces the initializer's array with a new three-slot array and fills each slot, so
    /// rewardInfo[0] to rewardInfo[2] all hold a REWARD_ITEM_INFO.
    /// </summary>
    public CONTINUOUS_LOSE_REWARD()
    {
        rewardLoseCount = 0;
        rewardInfo = new REWARD_ITEM_INFO[3];

        for (int a = 0; a < 3; a++)
            rewardInfo[a] = new REWARD_ITEM_INFO();
    }
}
#endregion

#region UserLevel
public class USER_LEVEL_INFO
{
    public long limitExp;
    public REWARD_ITEM_INFO[] rewardInfo = new REWARD_ITEM_INFO[3];

    /// <summary>
    /// As in CONTINUOUS_LOSE_REWARD, the constructor builds a fresh three-slot array and fills
    /// every slot, and limitExp starts at 0.
    /// </summary>
    public USER_LEVEL_INFO()
    {
        limitExp = 0;
        rewardInfo = new REWARD_ITEM_INFO[3];

        for (int a = 0; a < 3; a++)
            rewardInfo[a] = new REWARD_ITEM_INFO();
    }
}
#endregion

#region UserInfo
public class BUY_TICKET_INFO
{
    public int itemType;
    public long buy_limit_time;
    public int gachaMallIndex;
    public int gachaMall_ProductID;

    public BUY_TICKET_INFO()
    {
        itemType = 0;
        buy_limit_time = 0;
        gachaMallIndex = 0;
        gachaMall_ProductID = 0;
    }
}

/// <summary>
/// Each limit and charge is a type id paired with a long amount; there is no constructor, so all
/// fields read 0.
/// </summary>
public class FREE_CHARGE_INFO
{
    public int maxVipFreeChargeCount;
    public long limitChargeTime;
    public int limitItemType;
    public long limitItemValue;
    public int chargeItemType;
    public long chargeItemValue;
}

public class DAILY_REWARD_INFO
{
    public long limitChargeTime;
    public REWARD_ITEM_INFO rewardItemInfo1;
    public REWARD_ITEM_INFO rewardItemInfo2;
    public long vipexp;

    /// <summary>
    /// Creates two separate reward objects, so rewardItemInfo1 and rewardItemInfo2 are distinct
    /// instances and changing one does not change the other.
    /// </summary>
    public DAILY_REWARD_INFO()
    {
        limitChargeTime = 0;
        rewardItemInfo1 = new REWARD_ITEM_INFO();
        rewardItemInfo2 = new REWARD_ITEM_INFO();
        vipexp = 0;
    }
}

public class APP_REVIEW_REWARD_INFO
{
    public REWARD_ITEM_INFO rewardItemInfo;

    public APP_REVIEW_REWARD_INFO()
    {
        rewardItemInfo = new REWARD_ITEM_INFO();
    }
}

/// <summary>
/// Holds three type and amount pairs, for the limit, the charge and the bonus charge, each with an
/// int type and a long amount.
/// </summary>
public class BEGINNER_CHARGE_INFO
{
    public int resetHour;
    public int limitLevel;
    public int chargeCount;
    public int limitItemType;
    public long limitItemValue;
    public int chargeItemType;
    public long chargeItemValue;
    public int chargeItemType_bonus;
    public long chargeItemValue_bonus;
}
#endregion

#region JoyShield
public class JOYSHIELD_INFO
{
    public int limitChargeTimeHour;
}
#endregion

#region Advertising
public class ADVERTISING_CHARGE
{
    public int utcBaseResetHour;
}

public class ADVERTISING_INFO
{
    public int aosFreeJoyADSetting;
    public int iosFreeJoyADSetting;
    public int freeJoy_AD_Count;

    public int aosFreeCharADSetting;
    public int iosFreeCharADSetting;
    public int freeChar_Setting;
    public int freeChar_itemInfoID;

    public int aosFreeSkillADSetting;
    public int iosFreeSkillADSetting;
    public int freeSkill_Setting;
    public int freeSkill_itemInfoID;

    public int aosFreeGoodsADSetting;
    public int iosFreeGoodsADSetting;
    public int freeGoods_Setting;
    public int freeGoods_itemInfoID;

    public int aosFreeDailyADSetting;
    public int iosFreeDailyADSetting;
    public int freeDaily_Setting;
    public REWARD_ITEM_INFO freeDaily_RewardItem;

    public int iapAd_Setting;          
    public REWARD_ITEM_INFO iapAd_RewardItem;      

    /// <summary>
    /// Only the two reward objects are created; every setting and id field stays at 0 until
    /// assigned.
    /// </summary>
    public ADVERTISING_INFO()
    {
        freeDaily_RewardItem = new REWARD_ITEM_INFO();
        iapAd_RewardItem     = new REWARD_ITEM_INFO();
    }
}
#endregion

#region Tutorial
public class TUTORIAL_INFO
{
    public int tutorialIndex;
    public int episode;
    public int mission;
    public int tutorialType;

    public REWARD_ITEM_INFO rewardItemInfo;
    public string configFileName;

    /// <summary>
    /// Only the reward object is created; configFileName stays null and the index fields stay 0.
    /// </summary>
    public TUTORIAL_INFO()
    {
        rewardItemInfo = new REWARD_ITEM_INFO();
    }
}
#endregion

#region Stamps
public class MONTH_STAMP_INFO
{
    public int count;
    public REWARD_ITEM_INFO rewardItemInfo;

    public int vipGrade;
    public REWARD_ITEM_INFO rewardItemInfo_vip;

    public int violet_line;

    /// <summary>
    /// Creates the normal and VIP rewards as two separate objects, while count, vipGrade and
    /// violet_line stay 0.
    /// </summary>
    public MONTH_STAMP_INFO()
    {
        rewardItemInfo = new REWARD_ITEM_INFO();
        rewardItemInfo_vip = new REWARD_ITEM_INFO();
    }
}

public class COMEBACK_STAMP_USER_INFO
{
    public long measureTime;                                //처음 isOpenCondition을 만족한 시간(UTC)

    public int comebackStampLimitDay;                 //user 에게 필요한 정보
    public int comebackStampIndex;                    //user 에게 필요한 정보

    /// <summary>
    /// The empty constructor leaves measureTime and both counters at 0.
    /// </summary>
    public COMEBACK_STAMP_USER_INFO()
    {
    }
}

/// <summary>
/// Has the same fields and constructor pattern as MONTH_STAMP_INFO, but it is a distinct type, so
/// the two cannot be used in place of each other.
/// </summary>
public class COMEBACK_STAMP_INFO
{
     public int count;
     public REWARD_ITEM_INFO rewardItemInfo;

     public int vipGrade;
     public REWARD_ITEM_INFO rewardItemInfo_vip;

     public int violet_line;
     
     public COMEBACK_STAMP_INFO()
     {
          rewardItemInfo = new REWARD_ITEM_INFO();
          rewardItemInfo_vip = new REWARD_ITEM_INFO();
     }
}

public class NEWBE_STAMP_USER_INFO
{
    public int newbeStampLimitDay;
    public int newbeStampIndex;

    /// <summary>
    /// The empty constructor leaves both ints at 0.
    /// </summary>
    public NEWBE_STAMP_USER_INFO()
    {
    }
}

public class NEWBE_STAMP_INFO
{
    public int count;
    public REWARD_ITEM_INFO rewardItemInfo;

    public string dispIndex;    //획득 메시지
    public string localPushIndex;   //local push stamp용

    /// <summary>
    /// Only the reward object is created; both string fields stay null and count stays 0.
    /// </summary>
    public NEWBE_STAMP_INFO()
    {
        rewardItemInfo = new REWARD_ITEM_INFO();
    }
}

public class NORMAL_STAMP_USER_INFO
{
    public int normalTimeStampLimitDay;
    public int normalTimeStampIndex;

    public NORMAL_STAMP_USER_INFO()
    {
    }
}

/// <summary>
/// Adds delaySec to the NEWBE_STAMP_INFO layout; its strings likewise stay null until assigned.
/// </summary>
public class TIME_STAMP_COMMON_INFO 
{
    public int count;
    public int delaySec;
    public REWARD_ITEM_INFO rewardItemInfo;

    public string dispIndex;
    public string localPushIndex;

    public TIME_STAMP_COMMON_INFO()
    {
        rewardItemInfo = new REWARD_ITEM_INFO();
    }
}
#endregion

#region SNS_Reward
public class SNS_REWARD_INFO
{
    public long limitChargeTime;
    public REWARD_ITEM_INFO rewardItemInfo;

    /// <summary>
    /// Sets limitChargeTime to 0 and creates the reward object, so neither field is left unset.
    /// </summary>
    public SNS_REWARD_INFO()
    {
        limitChargeTime = 0;
        rewardItemInfo = new REWARD_ITEM_INFO();
    }
}
#endregion

#region Chat_Event
public class CHAT_EVENT_INFO
{
    public int chateventIndex;
    /// <summary>
    /// enable is an int, not a bool, so code tests it against a number.
    /// </summary>
    public int enable;
    public string stringIndex;
    public REWARD_ITEM_INFO rewardItemInfo;

    /// <summary>
    /// Only the reward object is created; stringIndex stays null and chateventIndex stays 0.
    /// </summary>
    public CHAT_EVENT_INFO()
    {
        rewardItemInfo = new REWARD_ITEM_INFO();
    }
}
#endregion

#region Mileage Gift Mall
public class GIFT_POINT_MALL_VIP_INFO
{
    //DB 초회 Client Cach 대상
    public int vipLevel;
    public int slotNum;
    public string rewardBoxImage = string.Empty;

    /// <summary>
    /// vipLevel starts at 1 rather than 0, so an instance that is never filled reads level 1.
    /// rewardBoxImage is set to string.Empty both here and by its initializer.
    /// </summary>
    public GIFT_POINT_MALL_VIP_INFO()
    {
        vipLevel   = 1;
        slotNum    = 0;
        rewardBoxImage   = string.Empty;
    }
} 

public class GIFT_POINT_MALL_INFO
{
    //DB 초회 Client Cach 대상
    public long sellValue;
    public int limitBuyCount;
    public int resetHourTime;

    /// <summary>
    /// A fresh instance carries sellValue 1500 and limitBuyCount 100 until overwritten, so code
    /// reading an unfilled instance gets these numbers rather than 0.
    /// </summary>
    public GIFT_POINT_MALL_INFO()
    {
        sellValue     = 1500;
        limitBuyCount = 100;
        resetHourTime = 0;
    }
} 

public class GIFT_POINT_REWARD_INFO
{
    //DB 초회
    public int productID;
    public REWARD_ITEM_INFO rewardItemInfo;
    public string nameIndex;
    public string descIndex;
    public string displayResource;
    public int probability;
    
    public int dpItemProb_1;
    public int dpItemProb_2;
    public int showBestItem;
    
    /// <summary>
    /// Only rewardItemInfo is created; the three string fields stay null and every probability int
    /// stays 0.
    /// </summary>
    public GIFT_POINT_REWARD_INFO()
    {
        rewardItemInfo = new REWARD_ITEM_INFO();
    }    
} 
#endregion

#region Player Info
public class ADVENTURE_INFO
{
    //노멀로 구성
    //TbAdventureEpisodeList_epList
    public int episodeID;
    public int used;
    /// <summary>
    /// episodeNumber is stored as a string, not an int, so ordering by it compares text.
    /// </summary>
    public string episodeNumber;
    public string episodeName;

    public ADVENTURE_INFO()
    {
    }
}

public class PLAYER_EQUIP_SKILL
{
    //노멀, Ai로 구성
    //TbAdventureScenarioList_episodeId
    public int[] skillID               = new int[9];

    /// <summary>
    /// The empty constructor leaves the field initializer's nine-slot skillID array, indexes 0 to
    /// 8, with every slot at 0.
    /// </summary>
    public PLAYER_EQUIP_SKILL()
    {
    }

}

public class AVENTURE_EPISODE_INFO
{
    public int missionID;
    public int used;
    public string missionName;
    public string missionExplain;
    public int tutorialIndex;
    public int gameType;

    public long    battingJoy;

    //플레이어 정보
    public long    playerStartJoy;
    public long    playerJoy;
    /// <summary>
    /// The empty constructor below does not create this object, so equipSkill is null until
    /// assigned, and reading skillID through it before then throws.
    /// </summary>
    public PLAYER_EQUIP_SKILL equipSkill;

    //적 정보
    public long    enemyStartJoy;
    public long    enemyJoy;
    /// <summary>
    /// The three AI ids are separate fields rather than an array, so code must name each one
    /// instead of looping.
    /// </summary>
    public int     aiID_1;
    public int     aiID_2;
    public int     aiID_3;

    public AVENTURE_EPISODE_INFO()
    {
    }
}

public class AI_INFO
{
    public int aiID;
    public int charItemInfoID;
    public int charGrade;
    public int level;

    public int itemInfoID_Dice;
    public int diceEnchant;

    /// <summary>
    /// As in AVENTURE_EPISODE_INFO, equipSkill is left null by the empty constructor and must be
    /// assigned before use.
    /// </summary>
    public PLAYER_EQUIP_SKILL equipSkill;

    public AI_INFO()
    {
    }

}
#endregion




    #region BuffInfo
    public class BUFF_INFO
    {
        public BUFF_TYPE            buffType;
        public BUFF_EFFECT_TYPE     buffEffectType;   // ClientBuffManager를 통해, 가져온 BUFF의 효과(어떤 능력치 or 효과를 적영하는지) 구분자
        public string buffName;                       // 최초 가져온 BUFF Scrip 이름을 보고 가져온 Layout Name.
        public double value;
        public string buffDesc;                       // 버프 설명
        public long   triggerPlayerId;
        public int remainTurnCount;                   // 버프 유지 턴수.  가변
        public bool isImmortal;                       // 영구히 꺼지지 않는 버프인가?. 고정
        public double additionalData;

		/// <summary>
		/// Sets buffName to empty and buffType to BUFF_TYPE.BFT_NONE. buffEffectType keeps its enum
		/// default of 0, buffDesc stays null and additionalData stays 0.0, so on a fresh instance
		/// buffName is empty but buffDesc is null.
		/// </summary>
		public BUFF_INFO()
		{
			buffName            = string.Empty;
			buffType            = BUFF_TYPE.BFT_NONE;
			value               = 0.0;
			triggerPlayerId     = 0;
			remainTurnCount     = 0;
			isImmortal          = false;
		}

        /// <summary>
        /// Copy constructor duplicating every field; a field added to BUFF_INFO must be added here
        /// too or copies will silently drop it.
        /// </summary>
        public BUFF_INFO(BUFF_INFO info)
        {
            // Reads every field from info, so a null info throws NullReferenceException at this
            // first line. All fields are value types, enums or immutable strings, so the copy
            // shares no mutable object with info; changing remainTurnCount on one leaves the other
            // unchanged.
            buffType = info.buffType;
            buffEffectType = info.buffEffectType;
            buffName = info.buffName; 
            value = info.value;     
            buffDesc = info.buffDesc;
            triggerPlayerId = info.triggerPlayerId;
            remainTurnCount = info.remainTurnCount;
            isImmortal = info.isImmortal;
            additionalData = info.additionalData;
        }
    }
    #endregion

    #region MAP INFO
    /// <summary>
    /// Holds an id and string paths only, with no constructor, so every path is null until
    /// assigned.
    /// </summary>
    public class MAP_BASE_INFO
    {
        public int      id;
        public string   name;
        public string   blockPrefabPath;
        public string   bgPrefabPath;
        public string   rollBtnPrefabPath;
        public string   spritePath;
        public string   dropEffectMainPath;
        public string   dropEffectTrailPath;
        public string   dataPath;

    }

    /// <summary>
    /// There is no constructor, so the scalar fields default to 0 and the three arrays below come
    /// from initializers with zeroed slots.
    /// </summary>
    public class MAP_LOGIC_INFO
    {
        public int mapID;
        
        public int maxPrisonStay;
        
        public long prisonBreakCharge;
        
        public int battleTotalCycle;
        
        public int playerTurnLimiTime;
        
        public long loanAmount;
        public int maxLoanCount;
        public int baseBuyoutCount;
        public int maxBuyoutCount;
        public int doubleDiceLimitCount;
        public int luckBadPopupTime;
        public int miniBattleType;
        public int lottoReward;
        public double taxMoneyValue;
        public int normalPopupTime;
        
        public int useGhostCity;
        /// <summary>
        /// Four zeroed int slots, indexes 0 to 3.
        /// </summary>
        public int[] ghostCityRate = new int[4];
        
        public int skillDrawInterval;
        public int skillRandomDrawID;

        public int droprweard_result_sheet_id;

        public int useDropItem;

        /// <summary>
        /// goldCowReward holds four doubles and timeOverBalloonTime holds two ints; both are read
        /// by position.
        /// </summary>
        public double[] goldCowReward = new double[4];
        public int[] timeOverBalloonTime = new int[2];

        public int regionBlockSelectTime;
        public int teleportBlockSelectTime;
        public int charmSelectTime;
        public int charmBlockSelectTime;
        public int charmActiveCount;
        
        public int mapAbilityID;
        public int presetID;
        public int map1vs1;

        public int useKeepGradeResort;     // 1: Use loan tax.  0 : Not use.
        public int blockBettingType;
    }

    /// <summary>
    /// The success and fail values are doubles while every multiple and count is an int, so mixing
    /// them in arithmetic promotes to double.
    /// </summary>
    public class MINI_BATTLE_SETTING_INFO
    {
        public int miniBattleType;
        public int miniBattleIncreaseMultiple;
        public int miniBattleMaxMultiple;
        public int miniBattleMaxDraw;
        public int miniBattleDrawMultiple;
        public double miniBattleSuccessValue;
        public double miniBattleFailValue;
        public int miniBattlePopupTime;
    }


    public class MAP_DISPLAY_INFO
    {
        public int displayOrder;
        public int showButton;
        /// <summary>
        /// mapID and mapDesc both have three slots, so index i in one lines up with index i in the
        /// other; the mapDesc slots start null.
        /// </summary>
        public int[] mapID = new int[3];
        public string[] mapDesc = new string[3];
    }


    #endregion

    #region DROP EVENT
    public class EVENT_GET_SKILL_CARD_INFO
    {
        public int skillID;
        public int prob;
        public string cardFrameResource;
    }

    /// <summary>
    /// Holds five drop-probability fields, the same tiers as the five DROP_ITEM_INFO objects in
    /// EVENT_DROP_ITEM_PROB_INFO. dropNumMin and dropNumMax bound a count, and nothing here checks
    /// that min does not exceed max.
    /// </summary>
    public class EVENT_DROP_ITEM_SETTING_INFO
    {
        public int remainTurn;
        public int dropProbInRookie;
        public int dropProbInPro;
        public int dropProbInMaster;
        public int dropProbInGrand;
        public int dropProbID;
        public int dropNumMin;
        public int dropNumMax;
        public int dropProbInUniverse;     // 유니버셜 찬스 드롭한 확률 정보 설정
    }

    public class DROP_ITEM_INFO
    {
        public long itemValue;
        public int prob;
        public int grade;
    }

    public class EVENT_DROP_ITEM_PROB_INFO
    {
        public int              dropItemID;
        public int              itemType;
        public int              iteminfoID;
        public string           nameIndex;
        public string           messageIndex;
        /// <summary>
        /// Each of the five tier objects is created by its initializer, so none is null on a fresh
        /// instance, and each tier keeps its own itemValue, prob and grade.
        /// </summary>
        public DROP_ITEM_INFO   dropItemInfoInRookie = new DROP_ITEM_INFO();
        public DROP_ITEM_INFO   dropItemInfoInPro = new DROP_ITEM_INFO();
        public DROP_ITEM_INFO   dropItemInfoInMaster = new DROP_ITEM_INFO();
        public DROP_ITEM_INFO   dropItemInfoInGrand = new DROP_ITEM_INFO();
        public DROP_ITEM_INFO   dropItemInfoInUniverse = new DROP_ITEM_INFO();
    }
    #endregion

    #region MAP ABILITY INFO
    public class MAP_ABILITY_INFO
    {
        public int conditionType;
        public int conditionValue1;
        public int conditionValue2;
        public string nameIndex;
        public string descIndex;
        public string iconName;
        /// <summary>
        /// Starts as an empty list, so scripts can be added without a null check; the string fields
        /// above stay null.
        /// </summary>
        public List<SKILL_SCRIPT> scriptList = new List<SKILL_SCRIPT>();
    }
    #endregion

    #region BLOCK TOLL INFO
    public class BLOCK_TOLL_INFO
    {
        public int id;
        /// <summary>
        /// Six long toll slots, indexes 0 to 5, all 0 until assigned.
        /// </summary>
        public long[] tolls = new long[6]; //별수
    }

    #endregion

    #region Rank INFO
    public class RANK_INFO
    {
        public int week;//기간 : 주
        public int hour;//기간 : 시간
        public int weekCycle;//초시간계산

        public long asset_grandcount;//user == 10 월간 top 랭크
    }

    public class RANK_INFO_LADDER
    {
        public long ladderPointRate;
        public double loseRateValue; //백만분률

        public long shieldRate;
        public int shield_ItemType;
        public long shield_ItemValue;
        /// <summary>
        /// The shield amount has a base value plus min and max bounds, all long; nothing here
        /// enforces min not exceeding max.
        /// </summary>
        public long shield_ItemValue_Min;
        public long shield_ItemValue_Max;

        /// <summary>
        /// Nine long slots, indexes 0 to 8, all 0 until assigned.
        /// </summary>
        public long[] scoreMin = new long[9]; //랭크 count
    }
    #endregion
