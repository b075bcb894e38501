/*
 * Loads fixed-layout binary tables for enchant tickets, the minigame, charms, tarot, quests, story
 * mode, main story, popup store and room joy into the shared DataManager collections, and answers
 * lookups against them. Each loader gets a TextAsset from ResourceManager under _dir, wraps its
 * bytes in a BinaryReader and reads records until the bytes run out, so field order and byte
 * widths in the code define the file layout. Keyed tables use Dictionary.Add, which throws on a
 * duplicate key. Some loaders depend on others: mileage probabilities need the mileage list first,
 * and story mode needs tutorial data and adds phase and script data per story entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using GodLib;

public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// Fills _itemSkillEnchantTicket keyed by itemInfoID; each record is a 4-byte ID, a 128-byte
    /// resource field and a 32-byte mail string index field.
    /// </summary>
    private void LoadItemSkillEnchantTicket()
    {
        // Clearing first lets this loader run again without Add hitting keys from an earlier load.
        _itemSkillEnchantTicket.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "Item_Skill_Enchant_Ticket");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        // PeekChar returns -1 only at the end of the stream, so the loop reads whole records until
        // no bytes are left; a file whose length is not a multiple of the record size ends with an
        // EndOfStreamException from a Read call.
        while (br.PeekChar() != -1)
        {
            ITEM_SKILL_ENCHANT_TICKET stEnchantTicket = new ITEM_SKILL_ENCHANT_TICKET();

            stEnchantTicket.itemInfoID = br.ReadInt32();
            // Strings are stored as fixed-width byte fields, so the width passed to ReadBytes must
            // match the file exactly or every later field shifts.
            stEnchantTicket.displayResource = Utility.ByteToString(br.ReadBytes(128));
            stEnchantTicket.mailStringIndex = Utility.ByteToString(br.ReadBytes(32));

            _itemSkillEnchantTicket.Add(stEnchantTicket.itemInfoID, stEnchantTicket);
        }

        fs.Dispose();
        textFile = null;
        fs = null;
        br = null;
    }

    /// <summary>
    /// Returns null for an unknown ID instead of throwing, so callers must check the result.
    /// </summary>
    public ITEM_SKILL_ENCHANT_TICKET GetItemSkillEnchantTicket(int id)
    {
        if (_itemSkillEnchantTicket.ContainsKey(id))
        {
            return _itemSkillEnchantTicket[id];
        }

        return null;
    }

    /// <summary>
    /// Loads every minigame table in turn; each loader reads its own file and fills its own
    /// collection, and LoadMinigameSetting writes into the existing _minigameSetting object.
    /// </summary>
    private void LoadMinigame()
    {
        LoadMinigameHP();
        LoadMinigameBlockInfo();
        LoadMinigamePresetInfo();
        LoadMinigameItemInfo();
        LoadMinigameDisplayReward();
        LoadMinigameRewardBox();
        LoadMinigameSetting();
        LoadMinigameFinalReward();
    }

    /// <summary>
    /// Maps a grade key to a MinigameGradeToHP; each record is two Int32s, key then hp.
    /// </summary>
    private void LoadMinigameHP()
    {
        _minigameGradeToHPList.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "minigame_character_hp");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            MinigameGradeToHP info = new MinigameGradeToHP();

            int key = br.ReadInt32();

            info.hp = br.ReadInt32();

            _minigameGradeToHPList.Add(key, info);
        }

        br = null;
    }

    /// <summary>
    /// Reads block ID and a 64-byte string key, storing the text StringManager returns for that
    /// key, so StringManager must be ready before this runs.
    /// </summary>
    private void LoadMinigameBlockInfo()
    {
        _minigameBlockInfo.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "minigame_blocks");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            MinigameBlock info = new MinigameBlock();

            info.id = br.ReadInt32();
            info.spriteName = StringManager.Instance().GetString(Utility.ByteToString(br.ReadBytes(64)));

            _minigameBlockInfo.Add(info.id, info);
        }

        br = null;
    }

    /// <summary>
    /// Each preset record is an Int32 id, a 64-byte comma-separated block ID list, then step_limit
    /// and ratio as Int32s.
    /// </summary>
    private void LoadMinigamePresetInfo()
    {
        _minigamePresetInfo.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "minigame_block_preset");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            MinigamePreset info = new MinigamePreset();

            info.id = br.ReadInt32();

            string[] stringArray;
            string[] seperatorArray = { "," };
            string blockListStr = Utility.ByteToString(br.ReadBytes(64));

            // An empty list field leaves blockList untouched; otherwise RemoveEmptyEntries drops
            // empty items, so "3,5,,7" yields 3, 5 and 7, while any non-numeric item makes
            // int.Parse throw.
            if (!string.IsNullOrEmpty(blockListStr))
            {
                stringArray = blockListStr.Split(seperatorArray, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < stringArray.Count(); ++i)
                {
                    info.blockList.Add(int.Parse(stringArray[i]));
                }
            }

            info.step_limit = br.ReadInt32();

            info.ratio = br.ReadInt32();

            _minigamePresetInfo.Add(info.id, info);
        }

        br = null;
    }

    /// <summary>
    /// Item records are id, minStep, maxStep and count as Int32s followed by a 128-byte sprite
    /// field, keyed by id.
    /// </summary>
    private void LoadMinigameItemInfo()
    {
        _minigameItemInfo.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "minigame_item");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            MinigameItem info = new MinigameItem();

            info.id = br.ReadInt32();

            info.minStep = br.ReadInt32();

            info.maxStep = br.ReadInt32();

            info.count = br.ReadInt32();

            info.spriteName = Utility.ByteToString(br.ReadBytes(128));

            _minigameItemInfo.Add(info.id, info);
        }

        br = null;
    }

    /// <summary>
    /// Display rewards go into a list in file order; the order field is read and stored but not
    /// used to sort here.
    /// </summary>
    private void LoadMinigameDisplayReward()
    {
        _minigameDisplayReward.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "minigame_display_reward");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            MinigameDisplayReward info = new MinigameDisplayReward();

            info.sprite = Utility.ByteToString(br.ReadBytes(128));

            info.order = br.ReadInt32();

            info.name = Utility.ByteToString(br.ReadBytes(32));

            _minigameDisplayReward.Add(info);
        }

        br = null;
    }

    /// <summary>
    /// Reads a single record of three Int32s rather than looping, so bytes after the first 12 are
    /// ignored and a shorter file throws EndOfStreamException.
    /// </summary>
    private void LoadMinigameSetting()
    {
        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "minigame_setting");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        _minigameSetting.refreshTime = br.ReadInt32();
        _minigameSetting.maxPlayCount = br.ReadInt32();
        _minigameSetting.chargePlayCountTime = br.ReadInt32();

        br = null;
    }

    /// <summary>
    /// Reward boxes are kept as a list of grade plus 128-byte path, in file order and without a
    /// uniqueness check on grade.
    /// </summary>
    private void LoadMinigameRewardBox()
    {
        _minigameRewardBoxList.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "minigame_reward_box");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            MinigameRewardBox info = new MinigameRewardBox();

            info.grade = br.ReadInt32();

            info.path = Utility.ByteToString(br.ReadBytes(128));

            _minigameRewardBoxList.Add(info);
        }

        br = null;
    }

    /// <summary>
    /// Loads seven separate files numbered 0 to 6, storing each file's reward list under its number
    /// in _minigameFinalRewardMap.
    /// </summary>
    private void LoadMinigameFinalReward()
    {
        _minigameFinalRewardMap.Clear();

        for (int i = 0; i < 7; ++i)
        {
            TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + String.Format("minigame_final_reward_{0}", i));
            Stream fs = new MemoryStream(textFile.bytes);
            BinaryReader br = new BinaryReader(fs);

            List<MINIGAME_FINAL_REWARD_INFO> rewardList = new List<MINIGAME_FINAL_REWARD_INFO>();
            while (br.PeekChar() != -1)
            {
                MINIGAME_FINAL_REWARD_INFO finalRewardInfo = new MINIGAME_FINAL_REWARD_INFO();

                // Each record is limitFinalStep, reward type, item info ID, a 64-bit value, then
                // 32-byte name and message index fields.
                finalRewardInfo.limitFinalStep = br.ReadInt32();

                finalRewardInfo.rewardItem.reward_ItemType = br.ReadInt32();

                finalRewardInfo.rewardItem.reward_iteminfoID = br.ReadInt32();

                finalRewardInfo.rewardItem.reward_iteminfo_value = br.ReadInt64();

                finalRewardInfo.rewardItem.nameIndex = Utility.ByteToString(br.ReadBytes(32));

                finalRewardInfo.rewardItem.messageIndex = Utility.ByteToString(br.ReadBytes(32));

                rewardList.Add(finalRewardInfo);
            }

            _minigameFinalRewardMap.Add(i, rewardList);

            br = null;
        }
    }

    /// <summary>
    /// Scans the list for index from its end backwards and returns the first entry whose
    /// limitFinalStep is at or below step; with limits 0, 10 and 20 and step 15, entry 20 is
    /// skipped and entry 10 is returned.
    /// </summary>
    public MINIGAME_FINAL_REWARD_INFO GetMinigameFinalReward(int index, int step)
    {
        MINIGAME_FINAL_REWARD_INFO final = null;
        // index must be one of the loaded keys 0 to 6, since the dictionary indexer throws
        // KeyNotFoundException otherwise.
        for (int i = _minigameFinalRewardMap[index].Count - 1; i >= 0; --i)
        {
            if (_minigameFinalRewardMap[index][i].limitFinalStep <= step)
            {
                final = _minigameFinalRewardMap[index][i];
                break;
            }
        }

        // Stays null when every limitFinalStep is above step.
        return final;
    }

    /// <summary>
    /// Charm records are an Int32 ID, a 128-byte script field passed to parseScriptString, 128-byte
    /// resource, 32-byte title and description keys and an Int32 group ID.
    /// </summary>
    private void LoadCharmData()
    {
        _charmDataMap.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "map_charm_list");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            CHARM_DATA charm = new CHARM_DATA();

            charm.charmID = br.ReadInt32();

            string scriptString = Utility.ByteToString(br.ReadBytes(128));
            // parseScriptString receives charmScript by ref and fills the charm's script from the
            // raw text.
            parseScriptString(scriptString, ref charm.charmScript);

            charm.displayResource = Utility.ByteToString(br.ReadBytes(128));

            charm.stringTitleIndex = Utility.ByteToString(br.ReadBytes(32));

            charm.stringDescIndex = Utility.ByteToString(br.ReadBytes(32));

            charm.groupID = br.ReadInt32();

            _charmDataMap.Add(charm.charmID, charm);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// Returns null for an unknown charm ID.
    /// </summary>
    public CHARM_DATA GetCharmData(int charmId)
    {
        if (_charmDataMap.ContainsKey(charmId))
        {
            return _charmDataMap[charmId];
        }

        return null;
    }

    /// <summary>
    /// Special ability rows are kept as a list because one character can have several rows, for
    /// different grades, levels or time windows.
    /// </summary>
    private void LoadCharSpecialAbilityData()
    {
        _charSpecialAbilityDataList.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "char_special_ability");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            CHAR_SPECIAL_ABILITY_DATA charSpecialAbility = new CHAR_SPECIAL_ABILITY_DATA();

            charSpecialAbility.charID = br.ReadInt32();
            charSpecialAbility.grade = br.ReadInt32();
            charSpecialAbility.level = br.ReadInt32();
            charSpecialAbility.goodsID = br.ReadInt32();
            // Start and end time fields are 64-byte text converted by GetStringToUTCTimeSecond and
            // written straight into the record by ref.
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref charSpecialAbility.startTime);
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref charSpecialAbility.endTime);
            charSpecialAbility.atlasPath = Utility.ByteToString(br.ReadBytes(64));
            charSpecialAbility.spriteName = Utility.ByteToString(br.ReadBytes(32));
            charSpecialAbility.soundName = Utility.ByteToString(br.ReadBytes(64));

            _charSpecialAbilityDataList.Add(charSpecialAbility);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// Returns the first row in file order that is active at currentTime and belongs to charID with
    /// grade below the given grade, or the same grade and level at or below the given level; null
    /// if none qualifies.
    /// </summary>
    public CHAR_SPECIAL_ABILITY_DATA GetCharSpecialAbilityData(int charID, int grade, int level, long currentTime)
    {
        int count = _charSpecialAbilityDataList.Count;
        for (int i = 0; i < count; ++i)
        {
            CHAR_SPECIAL_ABILITY_DATA data = _charSpecialAbilityDataList[i];
            if (data != null)
            {
                // The active window is half-open: a row with startTime 100 and endTime 200 matches
                // at 100 and 199 but not at 200.
                if (currentTime < data.startTime || currentTime >= data.endTime)
                {
                    continue;
                }

                if (data.charID == charID)
                {
                    // A lower grade qualifies regardless of level: a row with grade 2 and level 9
                    // matches grade 3, level 1.
                    if (data.grade < grade)
                    {
                        return data;
                    }

                    // Within the same grade the level decides: a row with grade 3, level 5 matches
                    // level 5 or higher but not level 4.
                    if (data.grade <= grade && data.level <= level)
                    {
                        return data;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Starts from a fresh default object, so an empty file still leaves _charHiddenCardChangePrice
    /// non-null.
    /// </summary>
    public void LoadCharHiddenCardChangePrice()
    {
        _charHiddenCardChangePrice = new CHAR_HIDDEN_CARD_CHANGE_PRICE();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "char_skill_change_price");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            CHAR_HIDDEN_CARD_CHANGE_PRICE charSkillPrice = new CHAR_HIDDEN_CARD_CHANGE_PRICE();

            charSkillPrice.priceItemType = br.ReadInt32();
            charSkillPrice.priceItemValue = br.ReadInt64();
            charSkillPrice.originItemType = br.ReadInt32();
            charSkillPrice.originItemValue = br.ReadInt64();

            // Each record replaces the previous one, so only the last record in the file is kept.
            _charHiddenCardChangePrice = charSkillPrice;
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// Replaces _skillcardMixMileageList with a new list instead of clearing, so any reference to
    /// the old list keeps the old entries.
    /// </summary>
    private void LoadSkillCardMixMileageData()
    {
        _skillcardMixMileageList = new List<SKILLCARD_MIX_MILEAGE_DATA>();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "SkillCard_Mix_Mileage");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            SKILLCARD_MIX_MILEAGE_DATA infoData = new SKILLCARD_MIX_MILEAGE_DATA();

            infoData.mixMileageID = br.ReadInt32();
            infoData.needMileagePoint = br.ReadInt32();
            infoData.mixProbID = br.ReadInt32();
            infoData.mixRewardDesc = Utility.ByteToString(br.ReadBytes(32));
            infoData.rewardInfo = new REWARD_ITEM_INFO();
            // REWARD_ITEM_INFO.Decoding reads its own fields from the same reader, so the record
            // size depends on that method's layout.
            infoData.rewardInfo.Decoding(br);

            _skillcardMixMileageList.Add(infoData);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// Must run after LoadSkillCardMixMileageData: it opens one Mix_Mileage_Prob file per mileage
    /// entry, numbered from 1, so three entries load files 1, 2 and 3 under keys 1, 2 and 3.
    /// </summary>
    private void LoadSkillCardMixMileageProbData()
    {
        _skillcardMixMIleageProbMap = new Dictionary<int, List<int>>();

        for (int i = 0; i < _skillcardMixMileageList.Count; ++i)
        {
            List<int> probList = new List<int>();

            TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + String.Format("Mix_Mileage_Prob_{0}", (i + 1)));
            Stream fs = new MemoryStream(textFile.bytes);
            BinaryReader br = new BinaryReader(fs);

            // Each probability file is a flat run of Int32 values with no record structure.
            while (br.PeekChar() != -1)
            {
                probList.Add(br.ReadInt32());
            }

            _skillcardMixMIleageProbMap.Add(i + 1, probList);

            br = null;
            fs.Dispose();
            fs = null;
            textFile = null;
        }
    }

    /// <summary>
    /// Clears the story maps, inserts the built-in tutorial entry, then reads each story record and
    /// loads its phase file and in-game script data.
    /// </summary>
    private void LoadStoryMode()
    {
        _storymodeInfoMap.Clear();
        _storymodePhaseMap.Clear();
        _mapStoryIngameScript.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "Storymode");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        // Runs before the loop so the tutorial key (0, 1) is already present; a file record with
        // main phase 0 and sub phase 1 would then make Add throw.
        LoadStoryModeTutorial();

        while (br.PeekChar() != -1)
        {
            STORYMODE_INFO info = new STORYMODE_INFO();

            info.id = br.ReadInt32();
            info.mainPhase = br.ReadInt32();
            info.subPhase = br.ReadInt32();
            info.mapID = br.ReadInt32();
            info.startJoy = br.ReadInt64();
            info.title = Utility.ByteToString(br.ReadBytes(32));
            info.playerCount = br.ReadInt32();
            info.isTeam = br.ReadInt32();
            info.selectFirstPlayer = br.ReadInt32();

            // Every record carries exactly four equip IDs and then three quest item blocks, each
            // block read by its own Decoding call.
            for (int i = 0; i < 4; ++i)
            {
                info.equipID[i] = br.ReadInt32();
            }

            for (int i = 0; i < 3; ++i)
            {
                info.questItemInfo[i] = new STORYMODE_QUEST_ITEM_INFO();
                info.questItemInfo[i].Decoding(br);
            }

            info.rewardItemInfo.Decoding(br);

            info.image = Utility.ByteToString(br.ReadBytes(128));

            info.ingameScriptID = br.ReadInt32();

            info.loadingTip = Utility.ByteToString(br.ReadBytes(128));

            info.loadingTipStrPrefix = Utility.ByteToString(br.ReadBytes(32));

            info.mapPresetID = br.ReadInt32();

            // Records with id -1 are read to keep the stream aligned but are not stored, and no
            // phase or script data is loaded for them.
            if (info.id != -1)
            {
                _storymodeInfoMap.Add(new STORYMODE_KEY(info.mainPhase, info.subPhase), info);
                LoadStoryPhase(info);
                LoadStoryIngameScriptListData(info.ingameScriptID);
            }
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// Builds the tutorial story entry in code instead of reading it from the Storymode file, with
    /// one active quest item and the rest set to -1.
    /// </summary>
    private void LoadStoryModeTutorial()
    {
        STORYMODE_INFO info = new STORYMODE_INFO();

        info.id = 0;
        info.mainPhase = 0;
        info.subPhase = 1;
        info.title = "story_title00";
        info.image = "Sprite/story/main_story_01";
        info.loadingTip = "Prefab/GUI/StoryMode/LOADING_STORY_22";
        info.loadingTipStrPrefix = "loading_main_1_000";
        // GetTutorial(0) must return an entry when this runs, because its rewardItemInfo is read
        // directly.
        info.rewardItemInfo = instance.GetTutorial(0).rewardItemInfo;

        for (int i = 0; i < info.questItemInfo.Length; ++i)
        {
            info.questItemInfo[i] = new STORYMODE_QUEST_ITEM_INFO();
            info.questItemInfo[i].id = -1;
            info.questItemInfo[i].value = -1;
        }

        info.questItemInfo[0].id = 1;
        info.questItemInfo[0].value = 1;

        _storymodeInfoMap.Add(new STORYMODE_KEY(0, 1), info);

        // Tutorial phases come from Storymode_Phase_0, unlike other stories whose phase files are
        // named by main and sub phase.
        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "Storymode_Phase_0");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        STORYMODE_KEY key = new STORYMODE_KEY(0, 1);
        _storymodePhaseMap.Add(key, new List<STORYMODE_PHASE_INFO>());

        while (br.PeekChar() != -1)
        {
            STORYMODE_PHASE_INFO phaseInfo = new STORYMODE_PHASE_INFO();
            string phaseType = Utility.ByteToString(br.ReadBytes(32));
            // Phase records are a 32-byte type name and a 128-byte argument; Enum.Parse throws if
            // the name is not a STORYMODE_PHASE_TYPE member.
            phaseInfo.type = (STORYMODE_PHASE_TYPE)System.Enum.Parse(typeof(STORYMODE_PHASE_TYPE), phaseType);
            phaseInfo.arg = Utility.ByteToString(br.ReadBytes(128));
            _storymodePhaseMap[key].Add(phaseInfo);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// Loads Storymode_Phase_{main}_{sub} into _storymodePhaseMap, so story (2, 3) reads
    /// Storymode_Phase_2_3; the file must exist for every stored story entry.
    /// </summary>
    private void LoadStoryPhase(STORYMODE_INFO info)
    {
        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + String.Format("Storymode_Phase_{0}_{1}", info.mainPhase, info.subPhase));
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        STORYMODE_KEY key = new STORYMODE_KEY(info.mainPhase, info.subPhase);

        // An existing list for the key is cleared and refilled instead of added again, which
        // avoids a duplicate-key exception on reload.
        if (_storymodePhaseMap.ContainsKey(key))
        {
            _storymodePhaseMap[key].Clear();
        }
        else
        {
            _storymodePhaseMap.Add(key, new List<STORYMODE_PHASE_INFO>());
        }

        while (br.PeekChar() != -1)
        {
            STORYMODE_PHASE_INFO phaseInfo = new STORYMODE_PHASE_INFO();
            string phaseType = Utility.ByteToString(br.ReadBytes(32));
            phaseInfo.type = (STORYMODE_PHASE_TYPE)System.Enum.Parse(typeof(STORYMODE_PHASE_TYPE), phaseType);
            phaseInfo.arg = Utility.ByteToString(br.ReadBytes(128));
            _storymodePhaseMap[key].Add(phaseInfo);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// Equip records are eight Int32 fields, nine skill IDs and four goods ID and level pairs,
    /// keyed by id.
    /// </summary>
    private void LoadStoryModeEquip()
    {
        _storymodeEquipInfoMap.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "Storymode_Equip");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            STORYMODE_EQUIP_INFO info = new STORYMODE_EQUIP_INFO();

            info.id = br.ReadInt32();
            info.aiLevel = br.ReadInt32();
            info.characterID = br.ReadInt32();
            info.characterGrade = br.ReadInt32();
            info.characterLevel = br.ReadInt32();
            info.diceID = br.ReadInt32();
            info.diceGrade = br.ReadInt32();
            info.isRanromSkill = br.ReadInt32();

            for (int i = 0; i < 9; ++i)
            {
                info.skillID[i] = br.ReadInt32();
            }

            for (int i = 0; i < 4; ++i)
            {
                info.goodsID[i] = new STORYMODE_EQUIP_GOODS_INFO();
                info.goodsID[i].goodsID = br.ReadInt32();
                info.goodsID[i].goodsLevel = br.ReadInt32();
            }

            _storymodeEquipInfoMap.Add(info.id, info);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }


    /// <summary>
    /// Main story rows are kept in file order; lookups by position rely on that order.
    /// </summary>
    private void LoadMainStoryData()
    {
        _mainStoryList.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "mainStory");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            MISSION_MAIN_STORY_INFO data = new MISSION_MAIN_STORY_INFO();

            data.index = br.ReadInt32();
            data.completeType = br.ReadInt32();
            data.completeArg1 = br.ReadInt64();
            data.storyName = Utility.ByteToString(br.ReadBytes(32));
            data.storyDesc = Utility.ByteToString(br.ReadBytes(32));
            data.thumbnailImage = Utility.ByteToString(br.ReadBytes(128));
            data.storyResource = Utility.ByteToString(br.ReadBytes(128));
            data.unLockDesc = Utility.ByteToString(br.ReadBytes(128));
            data.rewardInfo = new REWARD_ITEM_INFO();
            data.rewardInfo.Decoding(br);
            _mainStoryList.Add(data);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// index is a position in the list, not the row's own index field; out-of-range positions give
    /// null.
    /// </summary>
    public MISSION_MAIN_STORY_INFO GetMissionMainStoryInfo(int index)
    {
        if (index < _mainStoryList.Count && index >= 0)
        {
            return _mainStoryList[index];
        }

        return null;
    }

    /// <summary>
    /// Appends every main story row to the caller's list without clearing it first.
    /// </summary>
    public void GetMissionMainStoryInfoList(ref List<MISSION_MAIN_STORY_INFO> mainStoryList)
    {
        for (int i = 0; i < _mainStoryList.Count; ++i)
        {
            mainStoryList.Add(_mainStoryList[i]);
        }
    }

    /// <summary>
    /// maxIndex -1 adds only the first row; otherwise every row whose index field is at or below
    /// maxIndex is appended, so maxIndex 2 with indexes 0 to 5 adds 0, 1 and 2.
    /// </summary>
    public void GetMissionMainStoryInfoList(long maxIndex, ref List<MISSION_MAIN_STORY_INFO> mainStoryList)
    {
        if (maxIndex == -1)
        {
            if (_mainStoryList.Count > 0)
            {
                mainStoryList.Add(_mainStoryList[0]);
            }

            return;
        }

        for (int i = 0; i < _mainStoryList.Count; ++i)
        {
            if (maxIndex >= _mainStoryList[i].index)
            {
                mainStoryList.Add(_mainStoryList[i]);
            }
        }
    }

    /// <summary>
    /// Tarot records match the charm layout but end with two Int32s, tarotGroup and defaultIndex.
    /// </summary>
    private void LoadTarotData()
    {
        _tarotDataMap.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "map_tarot_list");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            TAROT_DATA tarot = new TAROT_DATA();

            tarot.tarotID = br.ReadInt32();

            string scriptString = Utility.ByteToString(br.ReadBytes(128));
            parseScriptString(scriptString, ref tarot.tarotScript);

            tarot.displayResource = Utility.ByteToString(br.ReadBytes(128));

            tarot.titleIndex = Utility.ByteToString(br.ReadBytes(32));

            tarot.descIndex = Utility.ByteToString(br.ReadBytes(32));

            tarot.tarotGroup = br.ReadInt32();

            tarot.defaultIndex = br.ReadInt32();

            _tarotDataMap.Add(tarot.tarotID, tarot);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// Logs an error and returns null when no story exists for the main and sub phase pair.
    /// </summary>
    public STORYMODE_INFO GetStoryModeInfo(int mainPhase, int subPhase)
    {
        STORYMODE_KEY key = new STORYMODE_KEY(mainPhase, subPhase);

        STORYMODE_INFO info;
        if (!instance._storymodeInfoMap.TryGetValue(key, out info))
        {
            GodLib.MLog.LogError("GetStoryModeInfo failed. key:" + key);
            return null;
        }

        return info;
    }

    /// <summary>
    /// Collects every story of one main phase in dictionary enumeration order, not sorted by sub
    /// phase.
    /// </summary>
    public List<STORYMODE_INFO> GetStoryModeInfoList(int mainPhase)
    {
        List<STORYMODE_INFO> list = new List<STORYMODE_INFO>();

        var iter = instance._storymodeInfoMap.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Key.mainPhase == mainPhase)
            {
                list.Add(iter.Current.Value);
            }
        }

        return list;
    }

    /// <summary>
    /// Returns the phase at phaseIndex for a story, logging and returning null when the story is
    /// unknown or phaseIndex is at or beyond the phase count.
    /// </summary>
    public STORYMODE_PHASE_INFO GetStoryModePhase(int mainPhase, int subPhase, int phaseIndex)
    {
        STORYMODE_KEY key = new STORYMODE_KEY(mainPhase, subPhase);

        if (!_storymodePhaseMap.ContainsKey(key))
        {
            GodLib.MLog.LogError(String.Format("GetStoryModePhase failed. storymodeKey:{0}", key));
            return null;
        }

        if (_storymodePhaseMap[key].Count < (phaseIndex + 1))
        {
            GodLib.MLog.LogError(String.Format("GetStoryModePhase failed. storymodeKey:{0}, phaseIndex:{1}", key, phaseIndex));
            return null;
        }

        return _storymodePhaseMap[key][phaseIndex];
    }

    /// <summary>
    /// Starts from 0, so the result is never below 0 even if every stored main phase is negative.
    /// </summary>
    public int GetLastStoryMainPhase()
    {
        int lastMainPhase = 0;
        var iter = instance._storymodeInfoMap.GetEnumerator();
        while (iter.MoveNext())
        {
            if (lastMainPhase < iter.Current.Value.mainPhase)
            {
                lastMainPhase = iter.Current.Value.mainPhase;
            }
        }
        return lastMainPhase;
    }

    /// <summary>
    /// TryGetValue leaves data null on a miss, so unknown tarot IDs return null.
    /// </summary>
    public TAROT_DATA GetTarotData(int tarotID)
    {
        TAROT_DATA data = null;
        _tarotDataMap.TryGetValue(tarotID, out data);
        return data;
    }

    /// <summary>
    /// Quest records are seven Int32 fields, a 128-byte script field, a 32-byte restriction field
    /// and four 32-byte string keys.
    /// </summary>
    private void LoadQuestData()
    {
        _questDataMap.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "map_quest_data");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            MAP_QUEST_DATA questData = new MAP_QUEST_DATA();

            questData._id = br.ReadInt32();
            questData._group = br.ReadInt32();
            questData._groupLevel = br.ReadInt32();
            questData._condition = br.ReadInt32();
            questData._conditionValue = br.ReadInt32();
            questData._activeCondition = br.ReadInt32();
            questData._activeConditionValue = br.ReadInt32();

            string scriptString = Utility.ByteToString(br.ReadBytes(128));
            parseScriptString(scriptString, ref questData._questScript);

            string restrictionString = Utility.ByteToString(br.ReadBytes(32));
            // parseSkillUseRestricton fills the quest's use restriction from the raw text by ref.
            parseSkillUseRestricton(restrictionString, ref questData._questUseRestriction);

            questData.scriptErrorStringKey = Utility.ByteToString(br.ReadBytes(32));

            questData.titileStringKey = Utility.ByteToString(br.ReadBytes(32));

            questData.conditionStringKey = Utility.ByteToString(br.ReadBytes(32));

            questData.descStringKey = Utility.ByteToString(br.ReadBytes(32));

            _questDataMap.Add(questData._id, questData);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    public MAP_QUEST_DATA GetMapQuestData(int questId)
    {
        if (!_questDataMap.ContainsKey(questId))
        {
            return null;
        }

        return _questDataMap[questId];
    }

    /// <summary>
    /// Returns the highest _groupLevel among quests in the group, or -1 when no quest belongs to
    /// it.
    /// </summary>
    public int GetMapQuestGroupMaxLevelData(int questGroupId)
    {
        int questGroupLevel = -1;
        var iter = _questDataMap.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value._group == questGroupId)
            {
                if (questGroupLevel <= iter.Current.Value._groupLevel)
                {
                    questGroupLevel = iter.Current.Value._groupLevel;
                }
            }
        }

        return questGroupLevel;
    }

    /// <summary>
    /// Popup store records are fourteen Int32 fields followed by a 128-byte banner path, kept in
    /// file order.
    /// </summary>
    public void LoadPopupStoreData()
    {
        _popupStoreDataList.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "popupstore");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            POPUP_STORE_INFO popupInfo = new POPUP_STORE_INFO();

            popupInfo.id = br.ReadInt32();
            popupInfo.scene = br.ReadInt32();
            popupInfo.clientConditionType = br.ReadInt32();
            popupInfo.clientConditionValue = br.ReadInt32();
            popupInfo.minVip = br.ReadInt32();
            popupInfo.maxVip = br.ReadInt32();
            popupInfo.seq_GuideMission = br.ReadInt32();
            popupInfo.userType = br.ReadInt32();
            popupInfo.playGameCount = br.ReadInt32();
            popupInfo.remainTime = br.ReadInt32();
            popupInfo.minLevel = br.ReadInt32();
            popupInfo.maxLevel = br.ReadInt32();
            popupInfo.shopPackageProductID = br.ReadInt32();
            popupInfo.IAPPackageProductID = br.ReadInt32();
            popupInfo.bannerPath = Utility.ByteToString(br.ReadBytes(128));

            _popupStoreDataList.Add(popupInfo);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// Room joy rows are kept in file order, and GetMatchingRoomJoy relies on that order for its
    /// band lookup.
    /// </summary>
    public void LoadMatchingJoy()
    {
        _matchingJoyList.Clear();

        TextAsset textFile = ResourceManager.Load<TextAsset>(_dir + "matching_roomjoy");
        Stream fs = new MemoryStream(textFile.bytes);
        BinaryReader br = new BinaryReader(fs);

        while (br.PeekChar() != -1)
        {
            MATCHING_ROOMJOY data = new MATCHING_ROOMJOY();

            data.fromJoy = br.ReadInt64();
            data.startJoy = br.ReadInt64();
            data.multiplyValue = br.ReadInt32();
            data.gainJoyMax = br.ReadInt64();
            data.lossJoyMax_Individual_2 = br.ReadInt64();
            data.lossJoyMax_Individual_3 = br.ReadInt64();
            data.lossJoyMax_Team_4 = br.ReadInt64();
            data.commission_Individual = br.ReadInt32();
            data.commission_Team = br.ReadInt32();

            _matchingJoyList.Add(data);
        }

        br = null;
        fs.Dispose();
        fs = null;
        textFile = null;
    }

    /// <summary>
    /// Finds the first row whose fromJoy is above ownJoy and returns the gainJoyMax of the row
    /// before it; with fromJoy 0, 1000 and 5000, ownJoy 1500 stops at row 2 and returns row 1's
    /// value.
    /// </summary>
    public long GetMatchingRoomJoy(long ownJoy)
    {
        int startIndex = 0;
        int maxCount = _matchingJoyList.Count;
        for (int i = 0; i < maxCount; ++i)
        {
            MATCHING_ROOMJOY data = _matchingJoyList[i];
            if (ownJoy < data.fromJoy)
            {
                // At row 0 the previous index is -1, so nothing is returned and the scan moves to
                // the next row.
                startIndex = i - 1;
                if (startIndex >= 0)
                {
                    return _matchingJoyList[startIndex].gainJoyMax;
                }
            }
        }

        // Reached when no row's fromJoy exceeds ownJoy, so the last row applies; the list must
        // hold at least one row, or the index -1 throws.
        return _matchingJoyList[maxCount - 1].gainJoyMax;
    }
}
