/*
 * Wraps a server-sent goods item record as a Goods object and answers questions about it by
 * joining that record with static tables held by DataManager. While a trial is active, item-table
 * lookups switch from the owned item's record to the trial item's record. Level is always derived
 * from accumulated exp against the item's level table, and the level then selects per-level rows
 * such as sell value, enchant exp and rate. Static helpers convert between exp and level, and walk
 * the inventory-expansion tiers using the player's current goods capacity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GodLib;

public class Goods : IEquatable<Goods> 
{
    public bool _isNew = false;

    #region property

    public long _seq
    {
        get{ return _userItemGoods.seq;}
    }
    public int _id
    {
        get { return _itemGoods.itemInfoID; }
    }
    public int _group
    {
        get { return _itemGoods.group; }
    }
    public int _type
    {
        get { return _itemGoods.type; }
    }
    public int _grade
    {
        get { return _itemGoods.grade; }
    }
    /// <summary>
    /// Star count is the grade offset by two, e.g. grade 1 shows 3 stars.
    /// </summary>
    public int _star
    {
        get { return _grade + 2; }
    }
    public int _activeCount
    {
        get { return _itemGoods.activeCount; }
    }
    public string _name
    {
        get
        {
            return StringManager.Instance().GetString(_itemGoods.name); 
            
        }
    }
    public string _desc
    {
        get
        {
            // Passes the current level, transcend grade and transcend ability so the text reflects
            // all upgrades; _desc_noTranscend differs only by passing 0 for ability.
            return StringManager.Instance().GetGoodsDesc(_id, _level,_transcendGrade,_transcendAbility);
        }
    }
    //초월 강화 없는 순수 초월 스텟 값만 넣어줘야 할때필요
    public string _desc_noTranscend
    {
        get
        {
            return StringManager.Instance().GetGoodsDesc(_id, _level,_transcendGrade,0);
        }
    }

    public string _icoPath
    {
        get
        {
            return StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_GOODS, _id);
        }
    }
    public int _equipFlag
    {
        get
        {
            return _itemGoods.equipFlag;
        }
    }
    public long _exp
    {
        get { return _userItemGoods.exp; }
    }
    /// <summary>
    /// Recomputed on every read from _exp and _id, so during a trial the level is measured against
    /// the trial item's level table.
    /// </summary>
    public int _level
    {
        get { return ExpToLevel(_id, _exp); }
    }
    public long _enchantExp
    {
        get { return _levelInfo.enchantExp; }
    }
    /// <summary>
    /// Filled once by Initialize from the rate string of the level at that moment; it does not
    /// follow later exp changes unless Initialize runs again.
    /// </summary>
    public List<int> _lstRate { get; private set; }

    public long _sellPrice
    {
        get { return _levelInfo.sellValue; }
    }
    public long _smeltPrice
    {
        get { return _itemGoods.smelt_ItemValue; }
    }
    public int _transcendGrade
	{
		get { return _userItemGoods.transcend_grade; }
        set { _userItemGoods.transcend_grade = value; }
	}
    public int _transcendAbility
    {
        get { return _userItemGoods.transcend_ability; }
    }

    public int _transcendAbilityProb
    {
        get { return _itemGoods.transcendProbID; }
    }

    public int _probabilityGoods            // 확률형 아템 여부 판단
    {
        get { return _itemGoods.smelt_probIndex; }
    }

    public Define.ITEM_TYPE _sellPriceType
    {
        get { return (Define.ITEM_TYPE)_levelInfo.sellItemType; }
    }
    public int fixedSmeltKitID
    {
       get { return _itemGoods.fixed_smelt_ItemID; }
    }
    public int fixedSmeltResultID
    {
        get { return _itemGoods.fixed_smelt_ItemResult; }
    }

    public long _enchantPrice
    {
        // Per-unit enchant price from the shared goods data times the enchant exp of the current
        // level row, e.g. 5 per unit and 40 exp gives 200.
        get { return DataManager.instance._goodsDataInfo.enchant_pricevalue * _enchantExp; }
    }
    public string _trialString
    {
        // Reads from the owned item's record even during a trial, unlike most properties here,
        // which go through _itemGoods.
        get { return StringManager.Instance().GetString(_itemGoodsOrigin.trialString); }
       
    }
    public long _trialTime
    {
        get { return _userItemGoods.trialtime; }
    }

    public int _trialID
    {
        get { return (int)_userItemGoods.trial_IteminfoID; }
    }
    public int _tutorialOrder { get; set; }

    public bool _isLock
    {
        get { return _userItemGoods.locked; }
        set { _userItemGoods.locked = value; }
    }

    public static long _buyInvenPrice
    {
        get
        {
            // Locates the player's current capacity tier by matching max_goods against
            // max_inventory. It then prices the next tier, e.g. tiers [50,100,150] with capacity
            // 100 give index 1 and return tier 2's sell_ItemValue. It returns -1 when the capacity
            // matches no tier or is already the last tier.
            var curMaxInven = GameGlobal.Instance().InventoryCount.max_goods;
            var curIndex = DataManager.instance._goodsInventoryInfoList
                .FindIndex(x => x.max_inventory == curMaxInven);

            //Max로 설정됀 인벤토리일경우 -1 반환
            if (curIndex == -1)
            {
                return -1;
            }

            if (curIndex + 1 == DataManager.instance._goodsInventoryInfoList.Count)
            {
                return -1;
            }
            return DataManager.instance._goodsInventoryInfoList[curIndex + 1].sell_ItemValue;
        }
    }
    public static Define.ITEM_TYPE _smeltPriceType
    {
        get
        {
            // Takes the smelt item type from whichever record the map enumerates first, and
            // returns ITEM_TYPE_BEGIN when the map is empty.
            var e = DataManager.instance._itemGoodsMap.GetEnumerator();
            if(e.MoveNext() == false)
            {
                return Define.ITEM_TYPE.ITEM_TYPE_BEGIN;
            }
            return (Define.ITEM_TYPE)e.Current.Value.smelt_ItemType;
        }
    }
    public static Define.ITEM_TYPE _enchantPriceType
    {
        get { return (Define.ITEM_TYPE)DataManager.instance._goodsDataInfo.enchant_pricetype; }
    }
    public static Define.ITEM_TYPE _buyInvenPriceType
    {
        get { return (Define.ITEM_TYPE)DataManager.instance._goodsInventoryInfoList[0].sell_ItemType; }
    }

    //서버로부터 받아서 저장하는 정보
    public USER_ITEM_GOODS _userItemGoods
    {
        get;
        private set;
    }
    //초월데이터 죽은 데이터 일수있는 여부만큼 체크요소에 추가해준다 트라이얼 추가때문에 변경했다.
    private ITEM_GOODS _itemGoods
    {
        // Nearly every item-table property reads through here, so name, grade, type, level table
        // and icon follow the trial item while IsTrialTime holds.
        get
        {
            if (IsTrialTime())
                return _itemGoodsTrial;
            else
                return _itemGoodsOrigin;
        }
      
    }

    private ITEM_GOODS _itemGoodsOrigin
    {
        get
        {
            if (DataManager.instance._itemGoodsMap.ContainsKey(_userItemGoods.iteminfo_ID) == false)
            {
                MLog.LogError("Get ItemGoods failed. invalid ItemInfo ID : " + _userItemGoods.iteminfo_ID);
                return null;
            }
            return DataManager.instance._itemGoodsMap[_userItemGoods.iteminfo_ID];
        }
    }

    private ITEM_GOODS _itemGoodsTrial
    {
        get
        {
            if (DataManager.instance._itemGoodsMap.ContainsKey((int)_userItemGoods.trial_IteminfoID) == false)
            {
                MLog.LogError("Get ItemGoods failed. invalid ItemInfo ID : " + _userItemGoods.trial_IteminfoID);
                return null;
            }
            return DataManager.instance._itemGoodsMap[(int)_userItemGoods.trial_IteminfoID];
        }
    }

    private GOODS_LEVEL_INFO _levelInfo
    {
        get
        {
            if(DataManager.instance._goodsLevelInfo.ContainsKey( _itemGoods.levelIndex) == false)
            {
                MLog.LogError(string.Format("Get Goods Level Info failed. ID:{0}, LevelIndex:{1}", _id, _itemGoods.levelIndex));
                return null;
            }
            // Level rows are stored in level order, so level N reads entry N-1, e.g. level 2 uses
            // index 1.
            return DataManager.instance._goodsLevelInfo[_itemGoods.levelIndex][_level - 1];
        }
    }

    #endregion property
    #region public method

    public Goods ShallowCopy()
    {
        // MemberwiseClone copies references, so the copy shares the same _userItemGoods and
        // _lstRate; setting _isLock or _transcendGrade on the copy also changes the original's
        // record.
        return (Goods)this.MemberwiseClone();
    }
   
    public static Goods Create(USER_ITEM_GOODS userItemGoods, bool isNew = false, int tutorialOrder = 0)
    {
        // Only the owned item's ID is checked here; a missing trial ID is logged later by
        // _itemGoodsTrial.
        if (DataManager.instance._itemGoodsMap.ContainsKey(userItemGoods.iteminfo_ID) == false)
        {
            MLog.LogCritical("Goods.Create failed. ID:" + userItemGoods.iteminfo_ID);
            return null;
        }

        var goods = new Goods();
        // The record must be assigned before Initialize, which reads _itemGoods and _level through
        // it.
        goods._userItemGoods = userItemGoods;
        goods.Initialize();
        goods._isNew = isNew;
        goods._tutorialOrder = tutorialOrder;
        return goods;
    }

    public void Initialize()
    {
        _lstRate = new List<int>();
        // Picks the comma-separated rate string for the current level. Entries that fail to parse
        // are logged and skipped, so "10,20,x" yields [10,20].
        var split = _itemGoods.rate[_level - 1].Split(',');
        if (split == null)
        {
            return;
        }
        for (int i = 0; i < split.Length; ++i)
        {
            int rateValue = 0;
            if( Int32.TryParse(split[i], out rateValue) == false)
            {
                MLog.LogCritical("Invalid goods rate. itemInfoID : " + _id);
                continue;
            }
            _lstRate.Add(rateValue);
        }
    }
    /// <summary>
    /// Levels are bands of limitExp. For example, limits [0,100,300] give exp 150 → level 2,
    /// because 100 ≤ 150 &lt; 300, and exp ≥ 300 → max level 3. Exp below the first limit matches
    /// no band, so 0 is returned and an error is logged.
    /// </summary>
    public static int ExpToLevel(int itemInfoID, long exp)
    {
        int levelIndex = DataManager.instance._itemGoodsMap[itemInfoID].levelIndex;
        var levelInfoList = DataManager.instance._goodsLevelInfo[levelIndex];
        if (MaxExp(itemInfoID) <= exp)
        {
            return MaxLevel(itemInfoID);
        }
        for (int i = 1; i < levelInfoList.Count; ++i)
        {
            long left = levelInfoList[i - 1].limitExp;
            long right = levelInfoList[i].limitExp;
            if (left <= exp && exp < right)
            {
                return i;
            }
        }
        MLog.LogError(string.Format("goods level is 0. id:{0}, exp:{1}", itemInfoID, exp));
        return 0;
    }
    public static long LevelToExpMin(int itemInfoID, int level)
    {
        // Level 0 short-circuits before any table lookup.
        if (level == 0)
        {
            return 0;
        }
        int levelIndex = DataManager.instance._itemGoodsMap[itemInfoID].levelIndex;
        var levelInfoList = DataManager.instance._goodsLevelInfo[levelIndex];
        // Levels at or past the table size clamp to the last limit, which is how MaxExp gets the
        // threshold for the top level, e.g. 300 for limits [0,100,300].
        if (levelInfoList.Count <= level)
        {
            return levelInfoList[levelInfoList.Count - 1].limitExp;
        }
        return levelInfoList[level - 1].limitExp;
    }
    public static long LevelToExpMax(int itemInfoID, int level)
    {
        int levelIndex = DataManager.instance._itemGoodsMap[itemInfoID].levelIndex;
        var levelInfoList = DataManager.instance._goodsLevelInfo[levelIndex];
        if (levelInfoList.Count <= level)
        {
            return levelInfoList[levelInfoList.Count - 1].limitExp;
        }
        // Upper bound is one below the next level's limit, e.g. level 2 with limits [0,100,300]
        // gives 299; the top level returns the last limit itself.
        return levelInfoList[level].limitExp - 1;
    }
    public static int MaxLevel(int itemInfoID)
    {
        ITEM_GOODS itemInfo; 
        if( DataManager.instance._itemGoodsMap.TryGetValue(itemInfoID, out itemInfo ) == false)
        {
            MLog.LogCritical("Goods MaxLevel failed. itemInfoID:" + itemInfoID);
            return 0;
        }

        var levelInfoList = DataManager.instance._goodsLevelInfo[itemInfo.levelIndex];
        // Max level equals the number of rows in the item's level table; an unknown ID logs and
        // yields 0.
        return levelInfoList.Count;
    }
    public static long MaxExp(int itemInfoID)
    {
        var maxLevel = MaxLevel(itemInfoID);
        return LevelToExpMin(itemInfoID, maxLevel);
    }

    public static int GetEquipSlotOpenUserLevel( int slotIndex)
    {
        return DataManager.instance._equipGoodsInfo.limitLevel[slotIndex];
    }

    public static int GetNextLevelInventoryCount()
    {
        var curMaxInven = GameGlobal.Instance().InventoryCount.max_goods;
        var curIndex = DataManager.instance._goodsInventoryInfoList
            .FindIndex(x => x.max_inventory == curMaxInven);

        if (curIndex == -1)
        {
            return -1;
        }

        // At the last tier the current capacity is returned rather than -1, so callers see no
        // increase.
        if(curIndex + 1 == DataManager.instance._goodsInventoryInfoList.Count)
        {
            return DataManager.instance._goodsInventoryInfoList[curIndex].max_inventory;
        }
        return DataManager.instance._goodsInventoryInfoList[curIndex + 1].max_inventory;
    }
    public static bool IsMaxLevelInventory()
    {
        // Compares against the last tier's max_inventory; capacity at or above it counts as maxed.
        if(GameGlobal.Instance().InventoryCount.max_goods >= GetMaxLevelInventory())
        {
            return true;
        }
        return false;
    }

    public static int GetMaxLevelInventory()
    {
        var count = DataManager.instance._goodsInventoryInfoList.Count;
        return DataManager.instance._goodsInventoryInfoList[count - 1].max_inventory;
    }

    #endregion public method
    #region IEquatable

    public bool Equals(Goods goods)
    {
        if (goods == null)
        {
            return false;
        }
        // Identity is the server sequence number alone, so a shallow copy or a freshly created
        // wrapper of the same record compares equal.
        return this._seq == goods._seq;
    }

    #endregion IEquatable

    #region function

    public bool IsEquiped()
    {
        return GameGlobal.Instance().EquipInfo.goodsList.goodsList.FindIndex(x => x.seq == this._seq) >= 0;
    }

    public long GetEquipSlotIndex()
    {
        // Position of this item in the equipped goods list, or -1 when not equipped.
        return GameGlobal.Instance().EquipInfo.goodsList.goodsList.FindIndex(x => x.seq == this._seq);
    }
    public bool IsMaxExp()
    {
        return this._exp >= MaxExp(this._id);
    }

    public bool IsMaxGrade()
    {
        return _itemGoods.smelt_probIndex == -1;    // 확률 인덱스가 -1이면 최종레벨, 기본템과 초월템 모두 공유
    }

    public bool IsTrialTime()
    {
        // Strictly later than the current UTC time, so the trial ends exactly at trialtime.
        return _userItemGoods.trialtime > TimeManager.GetCurrntUTCTime();
    }

    public bool IsTranscendMaterial()
    {
        // 초월 재료
        if (_itemGoods.isTranscendMaterial == 0)
		{
			return false;
		}

        // 초월재료 아이템 OR 기존 초월재료 시스템에 들어가있는 아이템만 사용.
        if ( DataManager.instance._goodsTranscendFixConsumeMap.ContainsKey(_itemGoods.itemInfoID) == false
            && DataManager.instance._goodsTranscendConsumeMap.ContainsKey(_itemGoods.grade) == false)
        {
            return false;
        }

        return true;
    }
    #endregion function
};
