/*
 * Loads game data tables from binary TextAsset resources into DataManager's maps, lists and
 * single-record fields, and provides a few lookups over them. Each loader takes the asset's bytes,
 * wraps them in a BinaryReader and reads fixed-layout records until PeekChar reports no more data,
 * so the order and width of each read is the file format. Fixed-width text columns are turned into
 * strings through Utility.ByteToString. Most table loaders clear their collection first and key
 * rows by a value read from the row, while single-record tables overwrite the same fields on every
 * pass so the last record wins. LoadItemSelectionBox chains into LoadSelectionBoxProb, which
 * depends on the box map it has just filled, and the public getters assume the matching loader has
 * already run.
 */
using System.Collections.Generic;
using System;
using System.IO;
using GodLib;
using UnityEngine;
using System.Linq;
using LitJson;

public partial class DataManager : MonoBehaviour
{
    #region 던데이패스 확장

    /// <summary>
    /// Single-record table: every pass overwrites the remaining-day count and the three reward
    /// entries, so if the file holds several records only the last one survives.
    /// </summary>
    void LoadItemDayPassExtend()
    {
        // A new object is built on each call, so values from an earlier load never carry into this
        // one; the reward entries are then decoded into its rewardItemInfo slots in place.
        _itemDayPassExtend = new ITEM_DAYPASS_EXTEND();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "dayPassExtend");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        // PeekChar returns -1 once no data remains; every loader here uses this test to find the
        // end of its table, because the files carry no row count.
        while (br.PeekChar() != -1)
        {
            _itemDayPassExtend.remainDayCount = br.ReadInt32();
            for (int i = 0; i < 3; ++i)
            {
                _itemDayPassExtend.rewardItemInfo[i].Decoding(br);
            }
        }
        br = null;
    }

    #endregion

    #region 아이템 패키지

    /// <summary>
    /// Keyed by itemInfoID through Dictionary.Add, so a repeated ID makes Add throw
    /// ArgumentException and stops the load partway, leaving only the rows read so far.
    /// </summary>
    void LoadItemPackage()
    {
        _itemPackageMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Item_Package");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            ITEM_PACKAGE itemPackgae = new ITEM_PACKAGE();
            itemPackgae.itemInfoID = br.ReadInt32();

            // Six reward entries and then five probOpenID ints; there is no row length in the
            // file, so these counts must match the data exactly or every later row is read from
            // the wrong offset.
            for (int i = 0; i < 6; ++i)
            {
                itemPackgae.rewardItemInfo[i].Decoding(br);
            }

            for (int i = 0; i < 5; ++i)
            {
                itemPackgae.probOpenID[i] = br.ReadInt32();
            }

            _itemPackageMap.Add(itemPackgae.itemInfoID, itemPackgae);
        }
        br = null;
    }

    #endregion

    #region 닉네임 변경 아이템

    /// <summary>
    /// Each row is 164 bytes: a 4-byte ID, a 128-byte text field and a 32-byte text field;
    /// duplicate IDs make Add throw.
    /// </summary>
    void LoadItemChangeNickName()
    {
        _itemChangeNickNameMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Item_ChangeNickName");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            ITEM_CHANGE_NICKNAME itemChangeNickName = new ITEM_CHANGE_NICKNAME();
            itemChangeNickName.itemInfoID = br.ReadInt32();
            // ReadBytes consumes the full field width whatever the text length, which keeps the
            // next field aligned.
            itemChangeNickName.mail_DisplayResource = Utility.ByteToString(br.ReadBytes(128));
            itemChangeNickName.mail_NameStringIndex = Utility.ByteToString(br.ReadBytes(32));
            _itemChangeNickNameMap.Add(itemChangeNickName.itemInfoID, itemChangeNickName);
        }
        br = null;
    }

    #endregion

    #region 채널 입장권 

    /// <summary>
    /// Row size is 396 bytes: a 4-byte ID, an 8-byte joyValue, then six fixed-width text fields of
    /// 32, 32, 128, 128, 32 and 32 bytes in exactly this order.
    /// </summary>
    void LoadItemChannelTicket()
    {
        _itemChannelTicketMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Item_Channel_Ticket");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            ITEM_CHANNEL_TICKET itemChannelTicket = new ITEM_CHANNEL_TICKET();
            itemChannelTicket.itemInfoID = br.ReadInt32();
            itemChannelTicket.joyValue = br.ReadInt64();
            itemChannelTicket.nameIndex = Utility.ByteToString(br.ReadBytes(32));
            itemChannelTicket.descIndex = Utility.ByteToString(br.ReadBytes(32));
            itemChannelTicket.displayResource = Utility.ByteToString(br.ReadBytes(128));
            itemChannelTicket.mail_DisplayResource = Utility.ByteToString(br.ReadBytes(128));
            itemChannelTicket.mail_NameStringIndex = Utility.ByteToString(br.ReadBytes(32));
            itemChannelTicket.nameStringIndex = Utility.ByteToString(br.ReadBytes(32));
            _itemChannelTicketMap.Add(itemChannelTicket.itemInfoID, itemChannelTicket);
        }
        br = null;
    }

    #endregion

    #region 무작위상자 아이템

    /// <summary>
    /// Row size is 472 bytes: a 4-byte ID, five prob_index ints, then two 128-byte and six 32-byte
    /// text fields; rows are keyed by ID and a repeated ID makes Add throw.
    /// </summary>
    void LoadItemRandomBox()
    {
        _itemRandomBoxtMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Item_Random_Box");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            ITEM_RANDOM_BOX itemRandomBox = new ITEM_RANDOM_BOX();
            itemRandomBox.itemInfoID = br.ReadInt32();

            // The five prob_index values are stored by position, so slot i of the array is the
            // i-th int after the ID.
            for (int i = 0; i < 5; ++i)
            {
                itemRandomBox.prob_index[i] = br.ReadInt32();
            }

            itemRandomBox.displayResource = Utility.ByteToString(br.ReadBytes(128));
            itemRandomBox.mail_DisplayResource = Utility.ByteToString(br.ReadBytes(128));
            itemRandomBox.mail_NameStringIndex = Utility.ByteToString(br.ReadBytes(32));
            itemRandomBox.nameIndex = Utility.ByteToString(br.ReadBytes(32));
            itemRandomBox.nameStringIndex = Utility.ByteToString(br.ReadBytes(32));
            itemRandomBox.direction_Resource = Utility.ByteToString(br.ReadBytes(32));
            itemRandomBox.itemGetPlaceInfoID = Utility.ByteToString(br.ReadBytes(32));
            itemRandomBox.itemGetPlaceInfoDesc = Utility.ByteToString(br.ReadBytes(32));

            _itemRandomBoxtMap.Add(itemRandomBox.itemInfoID, itemRandomBox);
        }
        br = null;
    }

    #endregion
    #region 선택상자 아이템
    /// <summary>
    /// Fills _itemSelectionBoxMap and only then calls LoadSelectionBoxProb, which walks this map;
    /// the call has to stay after the loop, otherwise it would see an empty or stale map. Each row
    /// is 460 bytes: three ints, two 128-byte and six 32-byte text fields.
    /// </summary>
    void LoadItemSelectionBox()
    {
        _itemSelectionBoxMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Item_Select_Box");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            ITEM_SELECTION_BOX itemSelectionBox = new ITEM_SELECTION_BOX();
            itemSelectionBox.itemInfoID = br.ReadInt32();
            itemSelectionBox.max_select_count = br.ReadInt32();
            itemSelectionBox.prob_index = br.ReadInt32();
            itemSelectionBox.displayResource = Utility.ByteToString(br.ReadBytes(128));
            itemSelectionBox.mail_DisplayResource = Utility.ByteToString(br.ReadBytes(128));
            itemSelectionBox.nameIndex = Utility.ByteToString(br.ReadBytes(32));
            itemSelectionBox.mail_NameStringIndex = Utility.ByteToString(br.ReadBytes(32));
            itemSelectionBox.nameStringIndex = Utility.ByteToString(br.ReadBytes(32));
            itemSelectionBox.direction_Resource = Utility.ByteToString(br.ReadBytes(32));
            itemSelectionBox.itemGetPlaceInfoID = Utility.ByteToString(br.ReadBytes(32));
            itemSelectionBox.itemGetPlaceInfoDesc = Utility.ByteToString(br.ReadBytes(32));

            _itemSelectionBoxMap.Add(itemSelectionBox.itemInfoID, itemSelectionBox);
        }
        br = null;

        LoadSelectionBoxProb();
    }

    /// <summary>
    /// For each selection box whose prob_index is neither 0 nor -1, loads the table
    /// Select_Box_Prob_&lt;prob_index&gt; once and stores it as an inner dictionary keyed by each
    /// row's index. Boxes that share a prob_index share that inner dictionary: with two boxes both
    /// using 7, the asset Select_Box_Prob_7 is read a single time.
    /// </summary>
    void LoadSelectionBoxProb()
    {
        _selectionBoxProbMap.Clear();
        var itemIter = _itemSelectionBoxMap.GetEnumerator();
        while (itemIter.MoveNext())
        {
            var itemItem = itemIter.Current.Value;
            if (itemItem.prob_index != 0 && itemItem.prob_index != -1)
            {
                // This check keeps a shared probability file from being read twice; without it the
                // second Add on the outer map would throw for the repeated prob_index.
                if (_selectionBoxProbMap.ContainsKey(itemItem.prob_index) == false)
                {
                    TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + string.Format("Select_Box_Prob_{0}", itemItem.prob_index));
                    Stream stream = new MemoryStream(bytes.bytes);
                    BinaryReader br = new BinaryReader(stream);
                    // The inner dictionary is registered before any row is read, so an empty
                    // probability file still yields an empty map instead of a missing key.
                    _selectionBoxProbMap.Add(itemItem.prob_index, new Dictionary<int, SELECTION_BOX_PROB>());
                    while (br.PeekChar() != -1)
                    {
                        SELECTION_BOX_PROB selectionBoxProb = new SELECTION_BOX_PROB();
                        selectionBoxProb.index = br.ReadInt32();
                        // A fresh REWARD_ITEM_INFO is assigned before Decoding fills it from the
                        // reader.
                        selectionBoxProb.rewardItemInfo = new REWARD_ITEM_INFO();
                        selectionBoxProb.rewardItemInfo.Decoding(br);
                        // Row indices must be unique within one probability file, since Add throws
                        // on a repeat.
                        _selectionBoxProbMap[itemItem.prob_index].Add(selectionBoxProb.index, selectionBoxProb);
                    }
                    br = null;
                }    
            }            
        }
    }

    /// <summary>
    /// Returns the stored reward dictionary for a selection box, or logs an error and returns null
    /// when the itemInfoID is unknown or its prob_index is 0 or -1. These rejected values are the
    /// same ones LoadSelectionBoxProb skips, so any box that gets past both checks has a loaded
    /// entry. The dictionary returned is the stored instance, so a change made by one caller is
    /// seen through every box that shares the prob_index.
    /// </summary>
    public Dictionary<int, SELECTION_BOX_PROB> GetSelectionBoxProbMap(int itemInfoID)
    {
        if (_itemSelectionBoxMap.ContainsKey(itemInfoID) == false)
        {
            MLog.LogError("itemInfoID error: " +itemInfoID);
            return null;
        }

        if (_itemSelectionBoxMap[itemInfoID].prob_index == -1 || _itemSelectionBoxMap[itemInfoID].prob_index == 0)
        {
            MLog.LogError("prob_index error: " + _itemSelectionBoxMap[itemInfoID].prob_index);
            return null;
        }        
        return _selectionBoxProbMap[_itemSelectionBoxMap[itemInfoID].prob_index];
    }

    #endregion

    #region 주사위 마력
    /// <summary>
    /// Each row is 12 bytes, an item ID followed by the enchant minimum and maximum; rows are keyed
    /// by ID.
    /// </summary>
    void LoadDiceEnchant()
    {
        _diceEnchantInfoMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Dice_Enchant");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            DICE_ENCHANT_INFO diceEnchant = new DICE_ENCHANT_INFO();
            diceEnchant.itemInfoID = br.ReadInt32();
            diceEnchant.enchantValueMin = br.ReadInt32();
            diceEnchant.enchantValueMax = br.ReadInt32();
            _diceEnchantInfoMap.Add(diceEnchant.itemInfoID, diceEnchant);
        }
        br = null;
    }

    /// <summary>
    /// Each row is 84 bytes: a 4-byte ID and ten 8-byte sell_value entries written by position into
    /// slots 0 to 9.
    /// </summary>
    void LoadDiceEnchantGold()
    {
        _diceEnchantGoldMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Dice_Enchant_Gold");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            DICE_ENCHANT_GOLD diceEnchantGold = new DICE_ENCHANT_GOLD();
            diceEnchantGold.itemInfoID = br.ReadInt32();
            for (int i = 0; i < 10; ++i)
            {
                diceEnchantGold.sell_value[i] = br.ReadInt64();
            }
            _diceEnchantGoldMap.Add(diceEnchantGold.itemInfoID, diceEnchantGold);
        }
        br = null;
    }

    /// <summary>
    /// Same shape as the gold table plus an itemInfoID_Dust int after the key, 88 bytes per row.
    /// </summary>
    void LoadDiceEnchantDiceDust()
    {
        _diceEnchantDiceDustMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Dice_Enchant_Dice_Dust");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            DICE_ENCHANT_DICE_DUST diceEnchantDiceDust = new DICE_ENCHANT_DICE_DUST();
            diceEnchantDiceDust.itemInfoID = br.ReadInt32();
            diceEnchantDiceDust.itemInfoID_Dust = br.ReadInt32();
            for (int i = 0; i < 10; ++i)
            {
                diceEnchantDiceDust.sell_value[i] = br.ReadInt64();
            }
            _diceEnchantDiceDustMap.Add(diceEnchantDiceDust.itemInfoID, diceEnchantDiceDust);
        }
        br = null;
    }

    /// <summary>
    /// Caches one ability table per index: a second call with an index already in _diceAbilityMap
    /// returns at once without loading. fileName is used as given, with no _dir prefix added here.
    /// </summary>
    void LoadDiceAbility(int index, string fileName)
    {
        if (_diceAbilityMap.ContainsKey(index) == true)
            return;

        TextAsset bytes = ResourceManager.Load<TextAsset>(fileName);
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        // One DICE_ABILITY_INFO is created outside the loop and its four slots are replaced on
        // each pass, so a file with several 176-byte records (four slots of 4 + 40 bytes) keeps
        // only the last, and an empty file still stores an info whose slots were never set.
        DICE_ABILITY_INFO diceAbilityInfo = new DICE_ABILITY_INFO();
        while (br.PeekChar() != -1)
        {
            for (int i = 0; i < 4; ++i)
            {
                diceAbilityInfo.abilityInfo[i] = new DICE_ABILITY();
                diceAbilityInfo.abilityInfo[i].abilityType = br.ReadInt32();
                for (int j = 0; j < 10; ++j)
                {
                    diceAbilityInfo.abilityInfo[i].abilityValue[j] = br.ReadInt32();
                }
            }
        }
        _diceAbilityMap.Add(index, diceAbilityInfo);
        br = null;
    }

    /// <summary>
    /// Caches by index like LoadDiceAbility but keeps every row: each is a rate int, a reward entry
    /// and a 64-byte display resource, appended in file order.
    /// </summary>
    void LoadDiceReward(int index, string fileName)
    {
        if (_diceRewardInfoIndexMap.ContainsKey(index) == true)
            return;

        TextAsset bytes = ResourceManager.Load<TextAsset>(fileName);
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        List<DICE_REWARD_INFO> diceRewardInfoList = new List<DICE_REWARD_INFO>();

        while (br.PeekChar() != -1)
        {
            DICE_REWARD_INFO diceRewardInfo = new DICE_REWARD_INFO();
            diceRewardInfo.rate = br.ReadInt32();
            diceRewardInfo.rewardItemInfo.Decoding(br);
            diceRewardInfo.displayResource = Utility.ByteToString(br.ReadBytes(64));
            diceRewardInfoList.Add(diceRewardInfo);
        }
        // The whole list is stored under index only after the file is read, so a skipped call
        // returns the earlier list unchanged.
        _diceRewardInfoIndexMap.Add(index, diceRewardInfoList);
        br = null;
    }
    #endregion
    #region 카드 합성

    /// <summary>
    /// Rows go into a list in file order with no key, so duplicate IDs are kept. Each row is 772
    /// bytes, including the 512-byte mixResultSkillCardID text field.
    /// </summary>
    void LoadSKillMixProb()
    {
        _skillCardMix_ProbInfoList.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "SkillCard_Mix_Prob");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            SKILLCARD_MIX_PROB_INFO skillCardMixProb = new SKILLCARD_MIX_PROB_INFO();
            skillCardMixProb.skillCardMixID = br.ReadInt32();
            skillCardMixProb.mixMileagePoint = br.ReadInt32();
            skillCardMixProb.skill_grade_ProbID = br.ReadInt32();
            skillCardMixProb.sell_ItemType = br.ReadInt32();
            skillCardMixProb.sell_value = br.ReadInt64();
            skillCardMixProb.mileage_type = br.ReadInt32();
            skillCardMixProb.mileage_value = br.ReadInt64();
            skillCardMixProb.mixNameStringIndex = Utility.ByteToString(br.ReadBytes(32));
            skillCardMixProb.mixDescStringIndex = Utility.ByteToString(br.ReadBytes(32));
            skillCardMixProb.mixListImageIndex = br.ReadInt32();
            // Start and end times stay as the text read from the file; nothing here parses them.
            skillCardMixProb.startDateTime = Utility.ByteToString(br.ReadBytes(32));
            skillCardMixProb.endDateTime = Utility.ByteToString(br.ReadBytes(32));
            skillCardMixProb.mixResultStringIndex = Utility.ByteToString(br.ReadBytes(32));
            skillCardMixProb.mixResultSkillCardID = Utility.ByteToString(br.ReadBytes(512));
            skillCardMixProb.displayOrder = br.ReadInt32();
            skillCardMixProb.minGrade = br.ReadInt32();
            skillCardMixProb.maxGrade = br.ReadInt32();

            // The six slots are interleaved: each pass reads a grade and then a skill card ID, so
            // the file holds grade0, id0, grade1, id1 and so on rather than six grades followed by
            // six IDs.
            for (int i = 0; i < 6; ++i)
            {
                skillCardMixProb.slotGrade[i] = br.ReadInt32();
                skillCardMixProb.slotSkillCardID[i] = br.ReadInt32();
            }
            _skillCardMix_ProbInfoList.Add(skillCardMixProb);
        }
        br = null;
    }

    #endregion

    #region 캐릭터
    /// <summary>
    /// Appends each row of fileName to the caller's abilityInfo.ability list without clearing it,
    /// so two calls with the same object double the rows. Each row is two ints plus forty
    /// abilityValue ints, 168 bytes.
    /// </summary>
    void LoadCharacterAbility(string fileName, CHARACTER_ABILITY_INFO abilityInfo)
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(fileName);
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            CHARACTER_ABILITY ability = new CHARACTER_ABILITY();
            ability.abilityType = br.ReadInt32();
            ability.abilityTypeValue = br.ReadInt32();
            for (int j = 0; j < 40; ++j)
            {
                ability.abilityValue[j] = br.ReadInt32();
            }
            abilityInfo.ability.Add(ability);
        }
        br = null;
    }

    /// <summary>
    /// Builds one CHARACTER_EMOTION_INFO for the file and stores it under index with Add, so it has
    /// to be called once per index; unlike LoadDiceAbility it does not return early for an index
    /// already cached.
    /// </summary>
    void LoadCharacterEmotionInfo(int index, string fileName)
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(fileName);
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        CHARACTER_EMOTION_INFO emotionInfo = new CHARACTER_EMOTION_INFO();
        while (br.PeekChar() != -1)
        {
            EMOTION_INFO emotion_info = new EMOTION_INFO();
            emotion_info.emotionType = br.ReadInt32();
            emotion_info.soundName = Utility.ByteToString(br.ReadBytes(64));
            emotion_info.stringID = Utility.ByteToString(br.ReadBytes(32));
            // emotionType is also the slot index, so it must fall inside emotionInfos, and a
            // repeated type overwrites the earlier row.
            emotionInfo.emotionInfos[emotion_info.emotionType] = emotion_info;
        }
        _characterEmotionMap.Add(index, emotionInfo);
        br = null;
    }

    /// <summary>
    /// Reads one fixed record with no end-of-data loop: a price type, an 8-byte price value and
    /// three rate/value pairs, 36 bytes in all; bytes after that are ignored.
    /// </summary>
    void LoadCharacterData()
    {
        _characterdataInfo = null;
        _characterdataInfo = new CHARACTER_DATA_INFO();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "CharacterData");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        _characterdataInfo.enchant_pricetype = br.ReadInt32();
        _characterdataInfo.enchant_pricevalue = br.ReadInt64();
        for (int i = 0; i < 3; ++i)
        {
            _characterdataInfo.enchantRate[i] = new CHARACTER_ENCHANT_RATE();
            _characterdataInfo.enchantRate[i].rate = br.ReadInt32();
            _characterdataInfo.enchantRate[i].value = br.ReadInt32();
        }
        br = null;
    }

    /// <summary>
    /// Loads Char_Level_Info_&lt;levelIndex&gt; once per levelIndex; with levelIndex 4 the asset is
    /// _dir plus "Char_Level_Info_4".
    /// </summary>
    void LoadCharacterLevelInfo(int levelIndex)
    {
        if (instance._characterLevelMap.ContainsKey(levelIndex))
            return;

        string fileName = string.Format(_dir + "Char_Level_Info_{0}", levelIndex);
        TextAsset bytes = ResourceManager.Load<TextAsset>(fileName);
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        List<CHARACTER_LEVEL_INFO> charLevelInfoList = new List<CHARACTER_LEVEL_INFO>();
        while (br.PeekChar() != -1)
        {
            CHARACTER_LEVEL_INFO characterLevelInfo = new CHARACTER_LEVEL_INFO();
            // Each level entry holds eleven grade entries of 28 bytes (two 8-byte values, a 4-byte
            // type and an 8-byte value), 308 bytes per level.
            for (int i = 0; i < 11; ++i)
            {
                characterLevelInfo.levelInfo[i] = new CHARACTER_LEVEL();
                characterLevelInfo.levelInfo[i].exp = br.ReadInt64();
                characterLevelInfo.levelInfo[i].enchantexp = br.ReadInt64();
                characterLevelInfo.levelInfo[i].sell_ItemType = br.ReadInt32();
                characterLevelInfo.levelInfo[i].sell_ItemValue = br.ReadInt64();
            }
            // List position is the level minus one, which GetCharacterLevel relies on.
            charLevelInfoList.Add(characterLevelInfo);
        }
        _characterLevelMap.Add(levelIndex, charLevelInfoList);
        br = null;
    }

    /// <summary>
    /// Looks up the character's levelIndex, takes entry level-1 of that level list and then the
    /// grade slot inside it. For level 3 and a grade whose value is 2 it returns
    /// list[2].levelInfo[2]. The level file must already be loaded, level must lie between 1 and
    /// the list length and the grade value must be below 11; the dictionary and list indexers throw
    /// otherwise.
    /// </summary>
    public CHARACTER_LEVEL GetCharacterLevel(int itemInfoID, Define.CHARACTER_GRADE_TYPE grade, int level)
    {
        int levelIndex = instance._itemCharacterMap[itemInfoID].levelIndex;
        CHARACTER_LEVEL_INFO characterLevelInfo = instance._characterLevelMap[levelIndex][level - 1];
        CHARACTER_LEVEL characterlevel = characterLevelInfo.levelInfo[(int)grade];
        return characterlevel;
    }

    /// <summary>
    /// Returns the stored list itself, the same instance GetCharacterLevel reads from.
    /// </summary>
    public List<CHARACTER_LEVEL_INFO> GetCharacterLevelInfoList(int itemInfoID)
    {
        int levelIndex = instance._itemCharacterMap[itemInfoID].levelIndex;
        return instance._characterLevelMap[levelIndex];

    }


    /// <summary>
    /// Rows are kept in file order; each is 20 bytes: active, limitLevel, smelt item type and an
    /// 8-byte smelt value.
    /// </summary>
    void LoadCharacterEnchantInfo()
    {
        _charEnchantInfoList.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Character_EnchantInfo");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            CHARACTER_ENCHANT_INFO charEnchantInfo = new CHARACTER_ENCHANT_INFO();
            charEnchantInfo.active = br.ReadInt32();
            charEnchantInfo.limitLevel = br.ReadInt32();
            charEnchantInfo.smelt_ItemType = br.ReadInt32();
            charEnchantInfo.smelt_ItemValue = br.ReadInt64();
            _charEnchantInfoList.Add(charEnchantInfo);
        }
        br = null;
    }

    /// <summary>
    /// Records are kept in file order; the position is the grade (GUICharacterMix).
    /// </summary>
    void LoadCharacterMixInfo()
    {
        // Each row is 20 bytes: active, char_probID, price item type and an 8-byte price value;
        // clearing first makes a reload replace rather than append.
        _charMixInfo.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Character_MixInfo");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            CHARACTER_MIX_INFO charMixInfo = new CHARACTER_MIX_INFO();
            charMixInfo.active = br.ReadInt32();
            charMixInfo.char_probID = br.ReadInt32();
            charMixInfo.price_itemType = br.ReadInt32();
            charMixInfo.price_itemValue = br.ReadInt64();
            _charMixInfo.Add(charMixInfo);
        }
        br = null;
    }

    /// <summary>
    /// Rows stay in file order; each is 20 bytes with three ints followed by the 8-byte sell value.
    /// </summary>
    void LoadCharacterInventoryInfo()
    {
        _characterInventoryInfoList.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "CharInventory");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            CHARACTER_INVENTORY_INFO charInventoryInfo = new CHARACTER_INVENTORY_INFO();
            charInventoryInfo.max_inventory = br.ReadInt32();
            charInventoryInfo.sell_ItemType = br.ReadInt32();
            charInventoryInfo.sell_ItemInfoID= br.ReadInt32();
            charInventoryInfo.sell_ItemValue = br.ReadInt64();
            _characterInventoryInfoList.Add(charInventoryInfo);
        }
        br = null;
    }
    #endregion

    #region Channel

    /// <summary>
    /// Keyed by playtype with Add, so each playtype may appear once. Each row is 88 bytes: six
    /// ints, five 8-byte joy values, two betting prices, joyShield and joyRecovery ints and an
    /// 8-byte joyRecoveryPerCash.
    /// </summary>
    void LoadChannelGradeInfo()
    {
        _channelGradeInfoMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Channel_Grade_Info");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            CHANNEL_GRADE_INFO channelGradeInfo = new CHANNEL_GRADE_INFO();
            channelGradeInfo.playtype = br.ReadInt32();
            channelGradeInfo.maxuser = br.ReadInt32();
            channelGradeInfo.grade = br.ReadInt32();
            channelGradeInfo.win_exp = br.ReadInt32();
            channelGradeInfo.lose_exp = br.ReadInt32();
            channelGradeInfo.multipleValue = br.ReadInt32();
            channelGradeInfo.limitJoyMin = br.ReadInt64();
            channelGradeInfo.limitJoyMax = br.ReadInt64();
            channelGradeInfo.startJoy = br.ReadInt64();
            channelGradeInfo.gainJoyMax = br.ReadInt64();
            channelGradeInfo.lossJoyMax = br.ReadInt64();
            for (int i = 0; i < 2; ++i)
            {
                channelGradeInfo.bettingPrice[i] = br.ReadInt32();
            }
            channelGradeInfo.joyShield = br.ReadInt32();
            channelGradeInfo.joyRecovery = br.ReadInt32();
            channelGradeInfo.joyRecoveryPerCash = br.ReadInt64();

            _channelGradeInfoMap.Add(channelGradeInfo.playtype, channelGradeInfo);
        }
        br = null;
    }

    /// <summary>
    /// Single-record table written into _channelOpenInfo without clearing: each 20-byte pass
    /// overwrites the flag and the two start/end pairs, so the last record wins and an empty file
    /// leaves the earlier values in place.
    /// </summary>
    void LoadChannelOpenInfo()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Channel_Open_Info");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            _channelOpenInfo.isUseUniverseChannel = br.ReadInt32();

            for (int i = 0; i < 2; ++i)
            {
                _channelOpenInfo.universePhase[i].startSecond = br.ReadInt32();
                _channelOpenInfo.universePhase[i].endSecond = br.ReadInt32();
            }
        }
        br = null;
    }
    #endregion

    #region User 레벨 정보
    /// <summary>
    /// level is 1-based: with 50 rows, level 50 returns the row at index 49 and level 51 returns
    /// null. level must be at least 1, since 0 would index -1 and throw.
    /// </summary>
    public USER_LEVEL_INFO GetUserLevelInfo(int level)
    {
        if (_userLevelInfoList.Count < level)
            return null;
        return _userLevelInfoList[level - 1];
    }

    /// <summary>
    /// Each row is one level, so the row count is the highest level.
    /// </summary>
    public int GetMaxUserLevel()
    {
        return _userLevelInfoList.Count;
    }

    public int GetVipInfoCount()
    {
        return _vipInfoList.Count;
    }

    /// <summary>
    /// Rows are appended in file order, which is what makes row i the data for level i+1 in
    /// GetUserLevelInfo. Each row is an 8-byte limitExp and three reward entries decoded in place.
    /// </summary>
    void LoadUserLevelInfo()
    {

        _userLevelInfoList.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "UserLevel");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            USER_LEVEL_INFO userLevelInfo = new USER_LEVEL_INFO();
            userLevelInfo.limitExp = br.ReadInt64();
            for (int i = 0; i < 3; ++i)
            {
                userLevelInfo.rewardInfo[i].Decoding(br);
            }
            _userLevelInfoList.Add(userLevelInfo);
        }
        br = null;
    }
    #endregion

    #region Buy Ticket

    /// <summary>
    /// Each row is 20 bytes: item type, 8-byte buy_limit_time, gacha mall index and product ID,
    /// kept in file order.
    /// </summary>
    void LoadBuyTicketInfo()
    {
        _buyTicketInfoList.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "buy_ticket_info");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            BUY_TICKET_INFO buyTicketInfo = new BUY_TICKET_INFO();
            buyTicketInfo.itemType = br.ReadInt32();
            buyTicketInfo.buy_limit_time = br.ReadInt64();
            buyTicketInfo.gachaMallIndex = br.ReadInt32();
            buyTicketInfo.gachaMall_ProductID = br.ReadInt32();
            _buyTicketInfoList.Add(buyTicketInfo);
        }
        br = null;
    }

    #endregion

    #region 연패보상

    /// <summary>
    /// Single-record table: the lose count and three reward entries are overwritten on every pass,
    /// so the last 244-byte record wins and an empty file leaves the earlier values.
    /// </summary>
    void LoadContinuousLoseReward()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "continuouslose");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);

        while (br.PeekChar() != -1)
        {
            _continuousLoseReward.rewardLoseCount = br.ReadInt32();
            for (int i = 0; i < 3; ++i)
            {
                // Each reward entry is read field by field here, 80 bytes: type, ID, 8-byte value
                // and two 32-byte text fields.
                _continuousLoseReward.rewardInfo[i].reward_ItemType = br.ReadInt32();
                _continuousLoseReward.rewardInfo[i].reward_iteminfoID = br.ReadInt32();
                _continuousLoseReward.rewardInfo[i].reward_iteminfo_value = br.ReadInt64();
                _continuousLoseReward.rewardInfo[i].nameIndex = Utility.ByteToString(br.ReadBytes(32));
                _continuousLoseReward.rewardInfo[i].messageIndex = Utility.ByteToString(br.ReadBytes(32));
            }
        }

        br = null;
    }

    /// <summary>
    /// blackpearl is a single-record table (the last record wins); blackpearl_reward rows are kept
    /// in file order, rising by limitBlackPearlValue (POPUP_lobby_popup_black_market compares each
    /// row with the one before).
    /// </summary>
    void LoadBlackPearlInfo()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "blackpearl");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            // _blackPearlInfo is not reset first, so an empty blackpearl asset keeps whatever
            // values it already held.
            _blackPearlInfo.maxBlackPearlValue = br.ReadInt64();
            _blackPearlInfo.joyToPearlRateValue = br.ReadDouble();
        }

        _blackPearlRewardInfoList.Clear();
        bytes = ResourceManager.Load<TextAsset>(_dir + "blackpearl_reward");
        stream = new MemoryStream(bytes.bytes);
        br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            BLACK_PEARL_REWARD_INFO info = new BLACK_PEARL_REWARD_INFO();
            info.index = br.ReadInt32();
            info.limitBlackPearlValue = br.ReadInt64();
            info.rewardItemInfo.Decoding(br);
            _blackPearlRewardInfoList.Add(info);
        }

        br = null;
    }

    /// <summary>
    /// The four winning-streak channel tables. Each row starts with its key: the day of week
    /// (System.DayOfWeek, 0 is Sunday), the retry count or the winning count.
    /// </summary>
    void LoadWinningStreakInfo()
    {
        _winningStreakDayInfoMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "winning_streak_day");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            // The key is read ahead of the record body and is not stored in it; a full row is 48
            // bytes including this key.
            int dayOfWeek = br.ReadInt32();
            WINNING_STREAK_DAY_INFO dayInfo = new WINNING_STREAK_DAY_INFO();
            dayInfo.mapID = br.ReadInt32();
            // Three bonus abilities and three recommended characters (GUIwinningStreak shows three).
            dayInfo.buffAbilityList = new WINNING_STREAK_BUFF_ABILITY_INFO[3];
            for (int i = 0; i < 3; ++i)
            {
                dayInfo.buffAbilityList[i] = new WINNING_STREAK_BUFF_ABILITY_INFO();
                dayInfo.buffAbilityList[i].abilityType = br.ReadInt32();
                dayInfo.buffAbilityList[i].abilityValue = br.ReadInt32();
            }
            dayInfo.buffCharacterList = new int[3];
            for (int i = 0; i < 3; ++i)
            {
                dayInfo.buffCharacterList[i] = br.ReadInt32();
            }
            dayInfo.closeHourOffset = br.ReadInt32();
            // Assigning through the indexer lets a repeated day replace the earlier row instead of
            // throwing as Add does in the other loaders; the same holds for the three tables
            // below.
            _winningStreakDayInfoMap[dayOfWeek] = dayInfo;
        }

        _winningStreakTryCostMap.Clear();
        bytes = ResourceManager.Load<TextAsset>(_dir + "winning_streak_try_cost");
        stream = new MemoryStream(bytes.bytes);
        br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            // Keyed by retry count; each row is 28 bytes: the key and then two pairs of a 4-byte
            // item type and an 8-byte value.
            int retryCount = br.ReadInt32();
            WINNING_STREAK_DAY_TRY_COST_INFO costInfo = new WINNING_STREAK_DAY_TRY_COST_INFO();
            costInfo.costItemType1 = br.ReadInt32();
            costInfo.costItemValue1 = br.ReadInt64();
            costInfo.costItemType2 = br.ReadInt32();
            costInfo.costItemValue2 = br.ReadInt64();
            _winningStreakTryCostMap[retryCount] = costInfo;
        }

        _winningStreakRewardMap.Clear();
        bytes = ResourceManager.Load<TextAsset>(_dir + "winning_streak_reward");
        stream = new MemoryStream(bytes.bytes);
        br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            // Keyed by winning count; each row is 168 bytes: the key, a 32-byte and a 128-byte
            // text field and a bonus type int.
            int winningCount = br.ReadInt32();
            WINNING_STREAK_DAY_REWARD_INFO rewardInfo = new WINNING_STREAK_DAY_REWARD_INFO();
            rewardInfo.titleStringIndex = Utility.ByteToString(br.ReadBytes(32));
            rewardInfo.displayResource = Utility.ByteToString(br.ReadBytes(128));
            rewardInfo.uiBonusType = br.ReadInt32();
            _winningStreakRewardMap[winningCount] = rewardInfo;
        }

        // Rows stay in file order, which is the order POPUP_winning_popup_reward_info lists them.
        _winningStreakRewardDisplayInfoMap.Clear();
        bytes = ResourceManager.Load<TextAsset>(_dir + "winning_streak_reward_display");
        stream = new MemoryStream(bytes.bytes);
        br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            WINNING_STREAK_REWARD_DISPLAY_INFO displayInfo = new WINNING_STREAK_REWARD_DISPLAY_INFO();
            // winning_count is both stored in the row and used as its map key.
            displayInfo.winning_count = br.ReadInt32();
            displayInfo.reward_count = br.ReadInt32();
            // Five display slots per row (ITEM_winning_popup_reward_info has five).
            for (int i = 0; i < 5; ++i)
            {
                WINNING_STREAK_REWARD_DISPLAY_DATA displayData = new WINNING_STREAK_REWARD_DISPLAY_DATA();
                displayData.item_type_res_path = Utility.ByteToString(br.ReadBytes(128));
                displayData.item_desc_key = Utility.ByteToString(br.ReadBytes(32));
                // The five entries are appended to display_data_list in file order, 160 bytes
                // each, making each row 808 bytes.
                displayInfo.display_data_list.Add(displayData);
            }
            _winningStreakRewardDisplayInfoMap[displayInfo.winning_count] = displayInfo;
        }

        br = null;
    }

    /// <summary>
    /// Today's row (server time), null when the table has none for this day.
    /// </summary>
    public WINNING_STREAK_DAY_INFO GetWinningStreakDayInfo()
    {
        WINNING_STREAK_DAY_INFO dayInfo;
        // The DayOfWeek value is cast to int to match the keys read from winning_streak_day;
        // TryGetValue leaves dayInfo at its default when the day has no row.
        _winningStreakDayInfoMap.TryGetValue((int)TimeManager.NowDayOfWeek(), out dayInfo);
        return dayInfo;
    }

    /// <summary>
    /// Returns the cost row for retryCount, or the type's default when the table has no such count,
    /// so callers must handle the missing case.
    /// </summary>
    public WINNING_STREAK_DAY_TRY_COST_INFO GetWinningStreakTryCost(int retryCount)
    {
        WINNING_STREAK_DAY_TRY_COST_INFO costInfo;
        _winningStreakTryCostMap.TryGetValue(retryCount, out costInfo);
        return costInfo;
    }

    /// <summary>
    /// Same lookup pattern: the default value comes back when no row exists for winningCount.
    /// </summary>
    public WINNING_STREAK_DAY_REWARD_INFO GetWinningStreakReward(int winningCount)
    {
        WINNING_STREAK_DAY_REWARD_INFO rewardInfo;
        _winningStreakRewardMap.TryGetValue(winningCount, out rewardInfo);
        return rewardInfo;
    }

    /// <summary>
    /// Returns the display row keyed by winning_count, or the default when there is none.
    /// </summary>
    public WINNING_STREAK_REWARD_DISPLAY_INFO GetWinningStreakRewardDisplayInfo(int winningCount)
    {
        WINNING_STREAK_REWARD_DISPLAY_INFO displayInfo;
        _winningStreakRewardDisplayInfoMap.TryGetValue(winningCount, out displayInfo);
        return displayInfo;
    }

    #endregion

    #region 무료 충전

    /// <summary>
    /// Single-record table: each 32-byte pass overwrites _freeChargeInfo, so the last record wins
    /// and an empty file leaves the earlier values.
    /// </summary>
    void LoadFreeChargeInfo()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "freecharge");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);

        while (br.PeekChar() != -1)
        {
            _freeChargeInfo.limitChargeTime = br.ReadInt64();
            _freeChargeInfo.limitItemType = br.ReadInt32();
            _freeChargeInfo.limitItemValue = br.ReadInt64();
            _freeChargeInfo.chargeItemType = br.ReadInt32();
            _freeChargeInfo.chargeItemValue = br.ReadInt64();
        }

        br = null;
    }

    #endregion

    #region 일일 출석

    /// <summary>
    /// Rows stay in file order; each holds an 8-byte limitChargeTime, two reward entries decoded in
    /// place and an 8-byte vipexp.
    /// </summary>
    void LoadDailyRewardInfo()
    {
        _dailyRewardInfoList.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "dailyreward");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            DAILY_REWARD_INFO dailyRewardInfo = new DAILY_REWARD_INFO();
            dailyRewardInfo.limitChargeTime = br.ReadInt64();
            dailyRewardInfo.rewardItemInfo1.Decoding(br);
            dailyRewardInfo.rewardItemInfo2.Decoding(br);
            dailyRewardInfo.vipexp = br.ReadInt64();
            _dailyRewardInfoList.Add(dailyRewardInfo);
        }
        br = null;
    }

    #endregion

    #region 오늘의 럭키(출석체크)

    /// <summary>
    /// Every record overwrites the one reward entry, so only the last reward in the file is kept.
    /// </summary>
    void LoadAppReviewRewardInfo()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "appreview");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            _appReviewRewardInfo.rewardItemInfo.Decoding(br);
        }
        br = null;
    }

    #endregion

    #region 초보자를 위한 충전
    /// <summary>
    /// Single 44-byte record: reset hour, limit level and charge count, then three type/value pairs
    /// for the limit, the charge and the bonus; the last record wins.
    /// </summary>
    void LoadBeginnerChargeInfo()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "beginnercharge");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);

        while (br.PeekChar() != -1)
        {
            _beginnerChargeInfo.resetHour = br.ReadInt32();
            _beginnerChargeInfo.limitLevel = br.ReadInt32();
            _beginnerChargeInfo.chargeCount = br.ReadInt32();
            _beginnerChargeInfo.limitItemType = br.ReadInt32();
            _beginnerChargeInfo.limitItemValue = br.ReadInt64();
            _beginnerChargeInfo.chargeItemType = br.ReadInt32();
            _beginnerChargeInfo.chargeItemValue = br.ReadInt64();
            _beginnerChargeInfo.chargeItemType_bonus = br.ReadInt32();
            _beginnerChargeInfo.chargeItemValue_bonus = br.ReadInt64();
        }

        br = null;
    }
    #endregion

    #region 쉴드(조이리필)
    /// <summary>
    /// Reads 4-byte values until the end and keeps only the last as limitChargeTimeHour.
    /// </summary>
    void LoadJoyShieldInfo()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "joyshield");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);

        while (br.PeekChar() != -1)
        {
            _joyshieldInfo.limitChargeTimeHour = br.ReadInt32();
        }

        br = null;
    }
    #endregion

    #region CreateScene_Char_List
    /// <summary>
    /// Each 96-byte row is a character ID, a dice ID, nine skill IDs, four item IDs, their four
    /// 8-byte values and a nickname-change count.
    /// </summary>
    void LoadCreateSceneCharacterinfo()
    {
        _createSceneCharacterList.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "CreateScene_Char_List");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);

        while (br.PeekChar() != -1)
        {
            CREATE_SCENE_CHRACTER_INFO createSceneCharacterInfo = new CREATE_SCENE_CHRACTER_INFO();
            createSceneCharacterInfo.itemInfoID_Char = br.ReadInt32();
            createSceneCharacterInfo.itemInfoID_Dice = br.ReadInt32();
            // itemInfoID_Intance and itemInfoID_Intance_Value pair up by position: slot i of the
            // IDs goes with slot i of the values.
            for (int i = 0; i < 9; ++i)
            {
                createSceneCharacterInfo.itemInfoID_skill[i] = br.ReadInt32();
            }

            for (int i = 0; i < 4; ++i)
            {
                createSceneCharacterInfo.itemInfoID_Intance[i] = br.ReadInt32();
            }

            for (int i = 0; i < 4; ++i)
            {
                createSceneCharacterInfo.itemInfoID_Intance_Value[i] = br.ReadInt64();
            }

            createSceneCharacterInfo.changeNicknameCount = br.ReadInt32();

            _createSceneCharacterList.Add(createSceneCharacterInfo);
        }

        br = null;
    }

    #endregion

    #region 버프 정보

    /// <summary>
    /// Keyed by the buff type cast back to int, so each type may appear once. Each row is 80 bytes:
    /// two enum ints, a 32-byte name, an 8-byte double value and a 32-byte description.
    /// </summary>
    void LoadBuffInfo()
    {
        _buffInfoMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "buff_list");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);

        while (br.PeekChar() != -1)
        {
            BUFF_INFO buffInfo = new BUFF_INFO();
            buffInfo.buffType = (BUFF_TYPE)br.ReadInt32();
            buffInfo.buffEffectType = (BUFF_EFFECT_TYPE)br.ReadInt32();
            buffInfo.buffName = Utility.ByteToString(br.ReadBytes(32));
            buffInfo.value = br.ReadDouble();
            buffInfo.buffDesc = Utility.ByteToString(br.ReadBytes(32));

            _buffInfoMap.Add((int)buffInfo.buffType, buffInfo);
        }
        br = null;
    }

    #endregion

    #region Map

    /// <summary>
    /// Each 260-byte row is an int id and eight 32-byte name or path fields, kept in list order.
    /// </summary>
    void LoadMapBaseInfo()
    {
        _mapBaseInfoList.Clear();
        // LoadTipInfoList is called on every map load, before map_list is read.
        LoadTipInfoList();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "map_list");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(stream);
        while (br.PeekChar() != -1)
        {
            MAP_BASE_INFO mapBaseInfo = new MAP_BASE_INFO();
            mapBaseInfo.id = br.ReadInt32();
            mapBaseInfo.name = Utility.ByteToString(br.ReadBytes(32));
            mapBaseInfo.blockPrefabPath = Utility.ByteToString(br.ReadBytes(32));
            mapBaseInfo.bgPrefabPath = Utility.ByteToString(br.ReadBytes(32));
            mapBaseInfo.rollBtnPrefabPath = Utility.ByteToString(br.ReadBytes(32));
            mapBaseInfo.spritePath = Utility.ByteToString(br.ReadBytes(32));
            mapBaseInfo.dropEffectMainPath = Utility.ByteToString(br.ReadBytes(32));
            mapBaseInfo.dropEffectTrailPath = Utility.ByteToString(br.ReadBytes(32));
            mapBaseInfo.dataPath = Utility.ByteToString(br.ReadBytes(32));
            _mapBaseInfoList.Add(mapBaseInfo);
        }
        br = null;

    }

    #endregion
}
