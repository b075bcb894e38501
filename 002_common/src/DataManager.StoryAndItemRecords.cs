/*
 * Reads fixed-width binary tables from TextAsset bytes into DataManager's collections and answers
 * lookups against them, followed by plain record classes that hold item, character, title and
 * reward rows. Each loader fetches an asset through ResourceManager.Load under _dir, wraps its
 * bytes in a MemoryStream and BinaryReader, and reads whole records until PeekChar returns -1 at
 * the end of the stream, so each table is expected to hold only complete records. Story mode
 * scripts are loaded for every name in _storyScriptList in one call. In-game story scripts are
 * loaded per index on demand and cached in _mapStoryIngameScript, which both
 * GetStoryIngameScriptList and GetStoryIngameScript read. Several record classes have a Decoding
 * method that reads its fields in a fixed order from a reader the caller passes in, and
 * CHARACTER_TITLE_DETAIL_INFO nests two of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class DataManager : MonoBehaviour
{
    private static DataManager _instance = null;

    /// <summary>
    /// Replaces _storyModeScriptMap with a new dictionary keyed by each name in _storyScriptList
    /// and fills it from Client/&lt;name&gt; under _dir. A missing asset is skipped, so that name
    /// gets no key, and a name listed twice makes Dictionary.Add throw on the second load. Each
    /// record is 336 bytes: a 128-byte command string followed by 16, 32, 32 and 128-byte text
    /// fields.
    /// </summary>
    public void LoadStoryModeScriptData()
    {
        _storyModeScriptMap = new Dictionary<string, List<STORY_MODE_SCRIPT>>();
        
        for (int i = 0; i < _storyScriptList.Count; ++i)
        {
            TextAsset asset = ResourceManager.Load<TextAsset>(_dir + string.Format("Client/{0}", _storyScriptList[i]));

            if (asset == null)
                continue;

            List<STORY_MODE_SCRIPT> scriptList = new List<STORY_MODE_SCRIPT>();
            Stream stream = new MemoryStream(asset.bytes);
            BinaryReader reader = new BinaryReader(stream);

            while (reader.PeekChar() != -1)
            {
                STORY_MODE_SCRIPT info = new STORY_MODE_SCRIPT();
                // The first 128-byte field is parsed into command entries that are appended to
                // info.scriptListStory, so that list must already be non-null when the record is
                // created.
                string script = Utility.ByteToString(reader.ReadBytes(128));
                parseStoryScriptString(script, ref info.scriptListStory);
                info.speakPivot = Utility.ByteToString(reader.ReadBytes(16));
                info.name = Utility.ByteToString(reader.ReadBytes(32));
                info.nameDesc = Utility.ByteToString(reader.ReadBytes(32));
                info.storyScript = Utility.ByteToString(reader.ReadBytes(128));

                scriptList.Add(info);
            }
            _storyModeScriptMap.Add(_storyScriptList[i], scriptList);

            reader = null;
            stream.Dispose();
            stream = null;
            asset = null;
        }
    }

    /// <summary>
    /// Splits a command string made of repeated name(arg,arg) groups into STORY_SCRIPT entries
    /// appended to resScriptList. Each pass cuts the text up to and including the next ")" and
    /// splits that piece on commas, parentheses and spaces, dropping empty pieces. The first word
    /// becomes the name and the rest become args. Example: "Move(1, 2)Wait(3)" yields Move with
    /// args 1 and 2, then Wait with arg 3. Text after the last ")" is ignored, and a string with no
    /// ")" adds nothing.
    /// </summary>
    private void parseStoryScriptString(string strScript, ref List<STORY_SCRIPT> resScriptList)
    {
        string[] splitString = new string[] { ",", "(", ")", " " };
        while (strScript.Length != 0)
        {
            int indexLast = strScript.IndexOf(")");
            if (indexLast == -1)
                break;

            string partStr = strScript.Substring(0, indexLast + 1);
            string[] words = partStr.Split(splitString, StringSplitOptions.RemoveEmptyEntries);
            STORY_SCRIPT script = new STORY_SCRIPT();
            script.name = words[0];
            script.args = new string[words.Length - 1];
            for (int j = 0; j < words.Length - 1; j++)
                script.args[j] = words[j + 1];
            resScriptList.Add(script);

            if (strScript.Length == indexLast)
                break;
            // Drops the handled group and its ")" so the next pass starts at the following
            // command. After the last group this leaves an empty string, which ends the while
            // loop.
            strScript = strScript.Substring(indexLast + 1);
        }
    }
    /// <summary>
    /// Loads Client/Story_Ingame_Script_&lt;index&gt; under _dir and caches its records in
    /// _mapStoryIngameScript. Each record is 280 bytes: id, playerID, a 128-byte string key,
    /// conditionType, a 128-byte scriptValue, then nextId, repeatCount and priority as 32-bit
    /// integers, in that order.
    /// </summary>
    public void LoadStoryIngameScriptListData(int index)
    {
        // Makes the load run once per index, which also keeps the Add below from throwing on a
        // repeated index. The cached list keeps any removals that GetStoryIngameScriptList made to
        // it.
        if (_mapStoryIngameScript.ContainsKey(index))
        {
            return;
        }
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "Client/Story_Ingame_Script_" + index);
        Stream stream = new MemoryStream(asset.bytes);
        BinaryReader reader = new BinaryReader(stream);

        List<STORY_INGAME_SCRIPT> _storyIngameScriptList = new List<STORY_INGAME_SCRIPT>();
        while (reader.PeekChar() != -1)
        {
            STORY_INGAME_SCRIPT info = new STORY_INGAME_SCRIPT();
            info.id = reader.ReadInt32();
            info.playerID = reader.ReadInt32();
            info.stringKey = Utility.ByteToString(reader.ReadBytes(128));
            info.conditionType = reader.ReadInt32();
            info.scriptValue = Utility.ByteToString(reader.ReadBytes(128));
            info.nextId = reader.ReadInt32();
            info.repeatCount = reader.ReadInt32();
            info.priority = reader.ReadInt32();
            _storyIngameScriptList.Add(info);
        }
        _mapStoryIngameScript.Add(index, _storyIngameScriptList);
        reader = null;
    }

    /// <summary>
    /// Writes to storyIngameScript the first cached record for ingameScriptID whose condition
    /// matches conditionType and conditionValues. Returns false only when that index has not been
    /// loaded. Otherwise it returns true even when nothing matched, and List.Find then leaves
    /// storyIngameScript null, so callers must check both. conditionValues are unboxed with exact
    /// casts, so each slot must hold the exact boxed type that its branch casts to, or an
    /// InvalidCastException is thrown.
    /// </summary>
    public bool GetStoryIngameScriptList(int ingameScriptID, Dictionary<int, int> checkRepeatCountMap, ref STORY_INGAME_SCRIPT storyIngameScript, STORY_INGAME_SCRIPT_TYPE conditionType, params object[] conditionValues)
    {
        List<STORY_INGAME_SCRIPT> storyIngameScriptList = null;
        if (!_mapStoryIngameScript.TryGetValue(ingameScriptID, out storyIngameScriptList))
        {
            return false;
        }

        // For each pair of record id and play count, removes the first record with that id whose
        // repeatCount is at most the play count. Example: a record with id 5 and repeatCount 2 is
        // removed for {5: 2} or {5: 3} but kept for {5: 1}. When Find returns null, Remove does
        // nothing. The removal edits the list stored in _mapStoryIngameScript, so later calls on
        // this index no longer see that record.
        foreach (KeyValuePair<int, int> temp in checkRepeatCountMap)
        {
            int id = temp.Key;
            int playCount = temp.Value;
            storyIngameScriptList.Remove(storyIngameScriptList.Find(x => x.id == id && x.repeatCount <= playCount));
        }

        // LOSE_JOY and BUFF_BLOCK records hold scriptValue as "a;b". They match when a equals
        // conditionValues[0], a boxed int, and b read as a long is at most conditionValues[1], a
        // boxed long. Example: "3;500" matches (3, 700L) but not (3, 400L). Each predicate tests
        // conditionType first, so && short-circuiting means scriptValue is parsed only for records
        // of the requested type.
        if (conditionType == STORY_INGAME_SCRIPT_TYPE.LOSE_JOY)
            storyIngameScript = storyIngameScriptList.Find(x => x.conditionType == (int)conditionType && int.Parse(x.scriptValue.Split(';')[0]) == (int)conditionValues[0]
                && long.Parse(x.scriptValue.Split(';')[1]) <= (long)conditionValues[1]);
        else if(conditionType == STORY_INGAME_SCRIPT_TYPE.BUFF_BLOCK)
            storyIngameScript = storyIngameScriptList.Find(x => x.conditionType == (int)conditionType && int.Parse(x.scriptValue.Split(';')[0]) == (int)conditionValues[0]
                && long.Parse(x.scriptValue.Split(';')[1]) <= (long)conditionValues[1]);
        else if (conditionType == STORY_INGAME_SCRIPT_TYPE.OWN_BLOCK || conditionType == STORY_INGAME_SCRIPT_TYPE.USE_SKILL)
            storyIngameScript = storyIngameScriptList.Find(x => x.conditionType == (int)conditionType && int.Parse(x.scriptValue.Split(';')[0]) == (int)conditionValues[0]
                && int.Parse(x.scriptValue.Split(';')[1]) == (int)conditionValues[1]);
        else if (conditionType == STORY_INGAME_SCRIPT_TYPE.ARRIVE_BLOCK)
            storyIngameScript = storyIngameScriptList.Find(x => x.conditionType == (int)conditionType && int.Parse(x.scriptValue.Split(';')[0]) == (int)conditionValues[0]
                && int.Parse(x.scriptValue.Split(';')[1]) == (int)(Block.Type)conditionValues[1]);
        else if (conditionType == STORY_INGAME_SCRIPT_TYPE.GIVE_TURN)
            storyIngameScript = storyIngameScriptList.Find(x => x.conditionType == (int)conditionType && x.playerID == (int)conditionValues[0] && int.Parse(x.scriptValue) == (int)conditionValues[1]);
        else
            storyIngameScript = storyIngameScriptList.Find(x => x.conditionType == (int)conditionType && int.Parse(x.scriptValue) == (int)conditionValues[0]);

        return true;
    }

    /// <summary>
    /// Returns the first cached record of a loaded index whose id matches. It returns null when the
    /// index isn't loaded or no record matches. It reads the same list that
    /// GetStoryIngameScriptList trims, so removed records are not found here either.
    /// </summary>
    public STORY_INGAME_SCRIPT GetStoryIngameScript(int ingameScriptID, int id)
    {
        List<STORY_INGAME_SCRIPT> storyIngameScriptList = null;
        if (!_mapStoryIngameScript.TryGetValue(ingameScriptID, out storyIngameScriptList))
        {
            return null;
        }
        return storyIngameScriptList.Find(x => x.id == id);
    }

   
    /// <summary>
    /// Clears and refills the three guide mission tables from g_mission_dialogue, g_mission_bubble
    /// and g_mission_common_bubble under _dir. The first two share a 40-byte record (id, emotion
    /// and a 32-byte string index) and group records by id in file order, so one id can own several
    /// lines. The third holds bare 32-byte strings.
    /// </summary>
    private void LoadDialogue()
    {
        //안내 미션 다이얼로그
        {
            _guideMissionDialogueMap.Clear();
            TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "g_mission_dialogue");
            Stream stream = new MemoryStream(asset.bytes);
            BinaryReader reader = new BinaryReader(stream);

            while (reader.PeekChar() != -1)
            {
                GUIDE_MISSION_DIALOGUE_INFO info = new GUIDE_MISSION_DIALOGUE_INFO();
                info.id = reader.ReadInt32();
                info.emotion = reader.ReadInt32();
                info.strIndex = Utility.ByteToString(reader.ReadBytes(32));

                // The first record for an id creates its list, and later records with the same id
                // append to it in file order.
                if (!_guideMissionDialogueMap.ContainsKey(info.id))
                    _guideMissionDialogueMap[info.id] = new List<GUIDE_MISSION_DIALOGUE_INFO>();

                _guideMissionDialogueMap[info.id].Add(info);
            }

            reader = null;
        }

        //안내 미션 말풍선
        {
            _guideMissionBubbleMap.Clear();
            TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "g_mission_bubble");
            Stream stream = new MemoryStream(asset.bytes);
            BinaryReader reader = new BinaryReader(stream);

            while (reader.PeekChar() != -1)
            {
                GUIDE_MISSION_DIALOGUE_INFO info = new GUIDE_MISSION_DIALOGUE_INFO();
                info.id = reader.ReadInt32();
                info.emotion = reader.ReadInt32();
                info.strIndex = Utility.ByteToString(reader.ReadBytes(32));

                if (!_guideMissionBubbleMap.ContainsKey(info.id))
                    _guideMissionBubbleMap[info.id] = new List<GUIDE_MISSION_DIALOGUE_INFO>();

                _guideMissionBubbleMap[info.id].Add(info);
            }

            reader = null;
        }

        // 안내 미션 말풍선 (공통)
        {
            _guideMissionCommonBubbleList.Clear();
            TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "g_mission_common_bubble");
            Stream stream = new MemoryStream(asset.bytes);
            BinaryReader reader = new BinaryReader(stream);

            while (reader.PeekChar() != -1)
            {
                // Each 32-byte field becomes one list entry with no id attached, so list position
                // is the only key.
                string str = Utility.ByteToString(reader.ReadBytes(32));
                _guideMissionCommonBubbleList.Add(str);
            }

            reader = null;
        }
    }

    /// <summary>
    /// Clears _mercenaryContributeList and fills it with consecutive 32-bit integers from
    /// Client/contribute_point, so list position matches each value's position in the file.
    /// </summary>
    private void LoadMercenaryContributeList()
    {
        _mercenaryContributeList.Clear();

        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "Client/contribute_point");
        Stream stream = new MemoryStream(asset.bytes);
        BinaryReader reader = new BinaryReader(stream);

        // 공헌도 목록
        while (reader.PeekChar() != -1)
        {
            _mercenaryContributeList.Add(reader.ReadInt32());
        }

        reader = null;
    }

    /// <summary>
    /// Clears _dicMissionCvalException and fills it from Client/cval_exception in 8-byte records
    /// keyed by mltVal. A repeated mltVal makes Dictionary.Add throw an ArgumentException, which
    /// stops the load part way with the earlier entries kept.
    /// </summary>
    private void LoadMissionCvalException()
    {
        _dicMissionCvalException.Clear();

        // 예외처리 목록
        {
            TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "Client/cval_exception");
            Stream stream = new MemoryStream(asset.bytes);
            BinaryReader reader = new BinaryReader(stream);

            while (reader.PeekChar() != -1)
            {
                MISSION_CVAL_EXCEPTION info = new MISSION_CVAL_EXCEPTION();
                info.mltVal = reader.ReadInt32();
                info.arg = reader.ReadInt32();

                _dicMissionCvalException.Add(info.mltVal, info);
            }

            reader = null;
        }
    }

    /// <summary>
    /// Replaces _notchMarginList with a new list read from Client/notch_margin in 16-byte records:
    /// width, height and two margin values.
    /// </summary>
    private void LoadNotchMarginList()
    {
        _notchMarginList = new List<NOTCH_MARGIN>();

        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "Client/notch_margin");
        Stream stream = new MemoryStream(asset.bytes);
        BinaryReader reader = new BinaryReader(stream);

        // 노치 간격
        while (reader.PeekChar() != -1)
        {
            NOTCH_MARGIN info = new NOTCH_MARGIN();
            info.width = reader.ReadInt32();
            info.height = reader.ReadInt32();
            info.margin_type1 = reader.ReadInt32();
            info.margin_type2 = reader.ReadInt32();

            _notchMarginList.Add(info);
        }

        reader = null;
    }

    /// <summary>
    /// Returns the first entry whose width and height both match, or null when none does. Both Find
    /// calls use the same predicate, so the entry returned is the one the check found.
    /// </summary>
    public NOTCH_MARGIN GetNotchMargin(int width, int height)
    {
        if (_notchMarginList.Find(x => x.width == width && x.height == height) != null)
        {
            return _notchMarginList.Find(x => x.width == width && x.height == height);
        }

        return null;
    }

    /// <summary>
    /// Clears _dicGoodsIngameEffect and fills it from Client/Goods_Ingame_Effect in 8-byte records
    /// of goods id and effect value.
    /// </summary>
    public void LoadGoodsIngameEffect()
    {
        _dicGoodsIngameEffect.Clear();

        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "Client/Goods_Ingame_Effect");
        Stream stream = new MemoryStream(asset.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            int id = reader.ReadInt32();
            int value = reader.ReadInt32();

            // On a repeated id the first value is kept and the duplicate id is logged as an error,
            // so loading continues instead of throwing as Dictionary.Add would.
            if (!_dicGoodsIngameEffect.ContainsKey(id))
            {
                _dicGoodsIngameEffect.Add(id, value);
            }
            else
            {
                Debug.LogError(id);
            }
                
        }

        reader = null;
        stream.Dispose();
        stream = null;
        asset = null;
    }

    /// <summary>
    /// Returns the effect value stored for goodsType, or -1 when that type has no entry.
    /// </summary>
    public int GetGoodsIngameEffectId(int goodsType)
    {
        if(_dicGoodsIngameEffect.ContainsKey(goodsType))
        {
            return _dicGoodsIngameEffect[goodsType];
        }

        return -1;
    }
}

public class CHARACTER_ENCHANT_RATE
{
    public int rate;
    public int value;
}

public class CHARACTER_DATA_INFO
{
    /// <summary>
    /// Three slots, each null until assigned, because sizing the array creates no
    /// CHARACTER_ENCHANT_RATE objects.
    /// </summary>
    public CHARACTER_ENCHANT_RATE[] enchantRate = new CHARACTER_ENCHANT_RATE[3];
    public int enchant_pricetype;
    public long enchant_pricevalue;
}

public class ITEM_CHARACTER
{
    /// <summary>
    /// Sets the id, text indexes, resource names and use3D. Fields not set here, such as
    /// smallportraitName, touchSoundName and the item-get-place strings, start as null, and the
    /// flag fields start at zero.
    /// </summary>
    public ITEM_CHARACTER()
    {
        itemInfoID = 0;
        nameIndex = string.Empty;
        explainIndex = string.Empty;
        largeportraitName = string.Empty;
        prefabName = string.Empty;
        portraitName = string.Empty;
        landmarkPrefabName = string.Empty;
        use3D = 0;
    }

    public int itemInfoID;

    public int max_enchant;

    public string nameIndex;

    public string explainIndex;

    public int equip_flag;

    public int enchant_flag;

    public int smelt_flag;

    public int levelIndex;

    public string largeportraitName;

    public string prefabName;

    public string landmarkPrefabName;

    public string portraitName;

    public int plus_flag;

    public int backwardID;

    public string smallportraitName;

    public int setAbilityType;

    public int setAbilityValue;

    public string touchSoundName;

    public string itemGetPlaceInfoID;
    public string itemGetPlaceInfoDesc;

    public int use3D;
}

public class CHARACTER_LEVEL
{
    public long exp;
    public long enchantexp;
    public int sell_ItemType;
    public long sell_ItemValue;
}

public class CHARACTER_LEVEL_INFO
{
    /// <summary>
    /// Eleven slots, each null until a CHARACTER_LEVEL is assigned.
    /// </summary>
    public CHARACTER_LEVEL[] levelInfo = new CHARACTER_LEVEL[11];
}


public class ITEM_DICE
{
    public ITEM_DICE()
    {
        itemInfoID = 0;
        isVip = 0;
        displayOrder = 0;
        abilityIndex = 0;
        rewardIndex = 0;
        rewardUnlockGrade = 0;
        rewardChargeTime = 0;
        effectIndex = 0;
        effectIndex_enchant = 0;
        nameIndex = string.Empty;
        explainIndex = string.Empty;
        prefabName = string.Empty;
        swingSoundName = string.Empty;
        boundSoundName = string.Empty;
    }

    public int itemInfoID;

    public int isVip;

    public int displayOrder;

    public int abilityIndex;

    public int rewardIndex;

    public int rewardUnlockGrade;

    public int rewardChargeTime;

    public int effectIndex;

    public int effectIndex_enchant;

    public string nameIndex;

    public string explainIndex;

    public string prefabName;

    public string swingSoundName;

    public string boundSoundName;

    public string itemGetPlaceInfoID;
    public string itemGetPlaceInfoDesc;
}


public class ITEM_DICE_DUST
{
    public ITEM_DICE_DUST()
    {
        itemInfoID = 0;
        resell_ItemType = 0;
        resell_value = 0;
        nameIndex = string.Empty;
        descIndex = string.Empty;
        prefabName = string.Empty;
        displayOrder = 0;
        isVip = 0;
        mail_DisplayResource = string.Empty;
        mail_NameStringIndex = string.Empty;
        nameStringIndex = string.Empty;
    }

    public int itemInfoID;

    public int resell_ItemType;

    public long resell_value;

    public string nameIndex;

    public string descIndex;

    public string prefabName;

    public int displayOrder;

    public int isVip;

    public string mail_DisplayResource;

    public string mail_NameStringIndex;

    public string nameStringIndex;

    public string itemGetPlaceInfoID;
    public string itemGetPlaceInfoDesc;
}


public class ITEM_DICE_DUST_TICKET
{
    public ITEM_DICE_DUST_TICKET()
    {
        itemInfoID = 0;
        grade = 0;
        probability_dust = 0;
        probability_value = 0;
        mail_DisplayResource = string.Empty;
        mail_NameStringIndex = string.Empty;
        nameStringIndex = string.Empty;
    }
    public int itemInfoID;

    public int grade;

    public int probability_dust;

    public int probability_value;

    public string mail_DisplayResource;

    public string mail_NameStringIndex;

    public string nameStringIndex;
}


public class DICE_DUST_VALUE_PROBABILITY
{
    public DICE_DUST_VALUE_PROBABILITY()
    {
        value = 0;
        rate = 0;
    }
    public int value;

    public int rate;
}


public class SKILL_SCRIPT
{
    public string name;

    public string[] args;
}

public class SKILL_USE_RESTRICTION
{
    public SKILL_USE_RESTRICTIONS_TYPE type;

    public int value;

    public int value2;
}

public class ITEM_SKILLCARD
{
    /// <summary>
    /// equip_flag starts at 1, while the other numeric fields set here start at 0.
    /// </summary>
    public ITEM_SKILLCARD()
    {
        id = 0;
        type = 0;
        level = 0;
        equip_flag = 1;
        nameStrID = string.Empty;
        descStrID = string.Empty;
        descStrID2 = string.Empty;
        spriteName = string.Empty;
        mixPoint = 0;
        breakthrough = 0;
        season = 0;
        option = 0;
    }

    public int id;

    public int type;

    public int season;

    public int level;

    public int equip_flag;

    public int enchantProbId;

    public int enchantMaterialBonusGroup;

    public int enchantMaterialBonusMultiply;

    public int maxEnchantCount;

    public long illusionTime;

    public long hologramTime;

    public string hologramString;

    /// <summary>
    /// The script and restriction lists start empty rather than null, so code can append to them
    /// without a null check.
    /// </summary>
    public List<SKILL_SCRIPT> scriptListWhenUseSkill = new List<SKILL_SCRIPT>();

    public List<SKILL_SCRIPT> scriptListWhenDrawSkill = new List<SKILL_SCRIPT>();

    public List<SKILL_SCRIPT> scriptListWhenHologram = new List<SKILL_SCRIPT>();

    public List<SKILL_USE_RESTRICTION> useRestrictionList = new List<SKILL_USE_RESTRICTION>();

    public List<SKILL_USE_RESTRICTION> useRestrictionListWhenHologram = new List<SKILL_USE_RESTRICTION>();

    public string nameStrID;

    public string descStrID;

    public string descStrID2;

    public string spriteName;

    public string customFrame;
    public string customStar;
    public string descEffectColor;

    public int activeProbWhenDraw;

    public string mail_NameStringIndex;

    public int display_grade;

    public string mail_DisplayResource;

    public string gachabox_displayResource;

    public int water_mark_pivot;

    public string water_mark_display;

    public string itemGetPlaceInfoID;
    public string itemGetPlaceInfoDesc;

    public int mixPoint;
    public int breakthrough;

    public int option;
    public int infinityProb;

    public string infinityDesc;
}


public class ITEM_CHARACTER_TICKET
{
    public ITEM_CHARACTER_TICKET()
    {
        itemInfoID = 0;
        grade = 0;
        // Zeroes all ten probability_ID slots. The field initializer has already created the array
        // when the constructor body runs, so the loop indexes an existing array.
        for (int i = 0; i < 10; i++)
            probability_ID[i] = 0;
        useType = 0;
        mail_DisplayResource = string.Empty;
        mail_NameStringIndex = string.Empty;
        nameStringIndex = string.Empty;
    }

    public int itemInfoID;

    public int grade;

    public int[] probability_ID = new int[10];

    public int useType;

    public string mail_DisplayResource;

    public string mail_NameStringIndex;

    public string nameStringIndex;

    public int itemCharacterID;

    public int itemCharacterGrade;

    public string itemGetPlaceInfoID;
    public string itemGetPlaceInfoDesc;
}

public class ITEM_SKILLCARD_TICKET
{
    public ITEM_SKILLCARD_TICKET()
    {
        itemInfoID = 0;
        grade = 0;
        useType = 0;

        mail_DisplayResource = string.Empty;
        mail_NameStringIndex = string.Empty;
        nameStringIndex = string.Empty;
        gachabox_displayResource = string.Empty;
    }

    public int itemInfoID;

    public int grade;

    /// <summary>
    /// Ten slots, all zero until filled. Unlike ITEM_CHARACTER_TICKET, the constructor does not
    /// touch them.
    /// </summary>
    public int[] probability_ID = new int[10];

    public int useType;

    public string mail_DisplayResource;

    public string mail_NameStringIndex;

    public string nameStringIndex;

    public string gachabox_displayResource;

    public int itemSkillcardID;

    public string itemGetPlaceInfoID;
    public string itemGetPlaceInfoDesc;
}

public class SKILLCARD_MIX_EVENT_INFO
{
    public int isEvent;
    public string eventStringIndex;
}

public class SKILLCARD_MIX_PROB_INFO
{
    /// <summary>
    /// Six slot grades and six slot card ids, read as one pair per index, all zero until filled.
    /// </summary>
    public SKILLCARD_MIX_PROB_INFO()
    {
        this.slotGrade = new int[6];
        this.slotSkillCardID = new int[6];
    }
    public int skillCardMixID;

    public int mixMileagePoint;

    public int skill_grade_ProbID;

    public int sell_ItemType;

    public long sell_value;

    public int mileage_type;

    public long mileage_value;

    public string mixNameStringIndex;

    public string mixDescStringIndex;

    public int mixListImageIndex;

    public string startDateTime;

    public string endDateTime;

    public string mixResultStringIndex;

    public string mixResultSkillCardID;

    public int displayOrder;

    public int minGrade;

    public int maxGrade;

    public int[] slotGrade;

    public int[] slotSkillCardID;
}


public class SKILLCARD_INVENTORY_INFO
{
    public int max_inventory;

    public int sell_ItemType;

    public int sell_ItemInfoID;

    public long sell_ItemValue;
}

public class CHARACTER_TITLE_INFO
{
    public int itemInfoID;
    public int grade;
    public int level;

    /// <summary>
    /// Reads 12 bytes, three 32-bit integers, from the reader's current position, advancing it for
    /// the next block.
    /// </summary>
    public void Decoding(BinaryReader br)
    {
        itemInfoID = br.ReadInt32();
        grade = br.ReadInt32();
        level = br.ReadInt32();
    }
}

public class TITLE_ABILILTY_INFO
{
    public int sysbuffID;
    public int sysbuffValue;

    public int abilityType;
    public int abilityValue;
    public int abilityCondition;
    public int mapID;

    /// <summary>
    /// Reads 24 bytes, six 32-bit integers, in field order.
    /// </summary>
    public void Decoding(BinaryReader br)
    {
        sysbuffID = br.ReadInt32();
        sysbuffValue = br.ReadInt32();
        abilityType = br.ReadInt32();
        abilityValue = br.ReadInt32();
        abilityCondition = br.ReadInt32();
        mapID = br.ReadInt32();
    }
}

public class CHARACTER_TITLE_DETAIL_INFO
{
    public int index;
    public int displayOrder;
    public int goodsID;
    public TITLE_ABILILTY_INFO[] titleAbilityInfo = new TITLE_ABILILTY_INFO[3];
    public CHARACTER_TITLE_INFO[] characterInfo = new CHARACTER_TITLE_INFO[10];

    public string nameStrID;
    public string descStrID;
    public string backgroundResource;

    public int type;

    /// <summary>
    /// Reads one 400-byte record: three integers, three 24-byte ability blocks, 32, 32 and 128-byte
    /// text fields, the type integer, then ten 12-byte character blocks. The read order is the file
    /// layout, so moving any call shifts every field after it.
    /// </summary>
    public void Decoding(BinaryReader br)
    {
        index = br.ReadInt32();
        displayOrder = br.ReadInt32();
        goodsID = br.ReadInt32();
        for (int loop = 0; loop < 3; ++loop)
        {
            // Each slot gets a new object before decoding, since the array created by the field
            // initializer holds only nulls.
            titleAbilityInfo[loop] = new TITLE_ABILILTY_INFO();
            titleAbilityInfo[loop].Decoding(br);
        }
        nameStrID = Utility.ByteToString(br.ReadBytes(32));
        descStrID = Utility.ByteToString(br.ReadBytes(32));
        backgroundResource = Utility.ByteToString(br.ReadBytes(128));
        type = br.ReadInt32();

        for (int loop = 0; loop < 10; ++loop)
        {
            characterInfo[loop] = new CHARACTER_TITLE_INFO();
            characterInfo[loop].Decoding(br);
        }
    }
}

public class CHARACTER_SKILL_INFO
{
    public int charID;
    public int minCharGrade;
    public int maxCharGrade;
    public int charLevel;
    public int skillID;
    public string atlasPath;
    public string spriteName;
    public string soundName;

    /// <summary>
    /// Reads one 180-byte record: five 32-bit integers, then 64, 32 and 64-byte text fields.
    /// </summary>
    public void Decoding(BinaryReader br)
    {
        charID = br.ReadInt32();
        minCharGrade = br.ReadInt32();
        maxCharGrade = br.ReadInt32();
        charLevel = br.ReadInt32();
        skillID = br.ReadInt32();
        atlasPath = Utility.ByteToString(br.ReadBytes(64));
        spriteName = Utility.ByteToString(br.ReadBytes(32));
        soundName = Utility.ByteToString(br.ReadBytes(64));
    }
}

/// <summary>
/// 아이템 인스턴스 테이블
/// </summary>
public class ITEM_INSTANCE
{
    /// <summary>
    /// Sets the id, type and mail and name text to defaults. nameIndex, descIndex and
    /// displayResource stay null until assigned.
    /// </summary>
    public ITEM_INSTANCE()
    {
        itemInfoID = 0;
        type = 0;
        mail_DisplayResource = string.Empty;
        mail_NameStringIndex = string.Empty;
        nameStringIndex = string.Empty;
    }

    // 아이템정보ID
    public int itemInfoID;
    // 타입
    public int type;
    // 인스턴스이름
    public string nameIndex;
    // 인스턴스 설명 
    public string descIndex;
    // 리소스
    public string displayResource;
    // 우편 리소스
    public string mail_DisplayResource;
    // 우편 인스턴스 이름
    public string mail_NameStringIndex;
    // 리소스 이름
    public string nameStringIndex;
}

/// <summary>
/// 카드합성 테이블
/// </summary>
public class ITEM_SKILLCARD_MIX
{
    public ITEM_SKILLCARD_MIX()
    {
        itemInfoID = 0;
        grade = 0;
        special = 0;
        mail_DisplayResource = string.Empty;
        mail_NameStringIndex = string.Empty;
    }

    // 아이템정보ID
    public int itemInfoID;
    // 등급
    public int grade;
    // 특수
    public int special;
    // 우편 리소스
    public string mail_DisplayResource;
    // 우편 인스턴스 이름
    public string mail_NameStringIndex;
}

/// <summary>
/// 아이템 기본 DATA
/// </summary>
public class ITEM_BASE
{
    // 아이템 타입(ex:ITEM_WHOLD_TYPE.CHARACTER)
    public int itemType;
    // 조각 아이템정보 ID
    public int itemInfoID;
    // 수량
    public long itemValue;

    /// <summary>
    /// Reads 16 bytes: two 32-bit integers followed by a 64-bit quantity.
    /// </summary>
    public void Decoding(BinaryReader br)
    {
        itemType = br.ReadInt32();
        itemInfoID = br.ReadInt32();
        itemValue = br.ReadInt64();
    }
}

public class REWARD_ITEM_INFO
{
    public REWARD_ITEM_INFO()
    {
        reward_ItemType = 0;
        reward_iteminfoID = 0;
        reward_iteminfo_value = 0;
        nameIndex = string.Empty;
        messageIndex = string.Empty;
    }
    // 유형 (아이템 전체 타입)
    public int reward_ItemType;
    // 아이템 정보ID(유형이 카드나 캐릭터 조각의 경우 Hidden_ItemInfo의 ID값이다)
    public int reward_iteminfoID;
    // 보상 수량
    public long reward_iteminfo_value;
    // 메타데이터 인스턴스 이름
    public string nameIndex;
    // 메타데이터 메시지
    public string messageIndex;

    /// <summary>
    /// Reads one 80-byte block: two 32-bit integers, a 64-bit quantity and two 32-byte text fields,
    /// in that order.
    /// </summary>
    public void Decoding(BinaryReader br)
    {
        reward_ItemType = br.ReadInt32();
        reward_iteminfoID = br.ReadInt32();
        reward_iteminfo_value = br.ReadInt64();
        nameIndex = Utility.ByteToString(br.ReadBytes(32));
        messageIndex = Utility.ByteToString(br.ReadBytes(32));
    }
}

public class ITEM_DAYPASS
{
    /// <summary>
    /// rewardItemInfo is created here, so it holds an object from construction onward unless it is
    /// reassigned.
    /// </summary>
    public ITEM_DAYPASS()
    {
        itemInfoID = 0;
        day = 0;
        rewardItemInfo = new REWARD_ITEM_INFO();
    }

    public int itemInfoID;
    //보상 지급 일
    public int day;
    //rewardItem
    public REWARD_ITEM_INFO rewardItemInfo;
}

public class ITEM_DAYPASS_EXTEND
{
    /// <summary>
    /// Creates all three reward entries up front, so every slot holds an object.
    /// </summary>
    public ITEM_DAYPASS_EXTEND()
    {
        remainDayCount = 0;
        rewardItemInfo = new REWARD_ITEM_INFO[3];
        for (int i = 0; i < 3; ++i)
            rewardItemInfo[i] = new REWARD_ITEM_INFO();
    }
    public int remainDayCount;

    public REWARD_ITEM_INFO[] rewardItemInfo;

}

public class ITEM_PACKAGE
{
    /// <summary>
    /// All six reward entries are created up front; probOpenID has five slots, all zero.
    /// </summary>
    public ITEM_PACKAGE()
    {
        itemInfoID = 0;
        rewardItemInfo = new REWARD_ITEM_INFO[6];
        for (int i = 0; i < 6; ++i)
            rewardItemInfo[i] = new REWARD_ITEM_INFO();
    }
    public int itemInfoID;

    public REWARD_ITEM_INFO[] rewardItemInfo;

    public int[] probOpenID = new int[5];
}

public class ITEM_CHANGE_NICKNAME
{
    public ITEM_CHANGE_NICKNAME()
    {
        mail_DisplayResource = string.Empty;
        mail_NameStringIndex = string.Empty;
    }
    public int itemInfoID;

    public string mail_DisplayResource;

    public string mail_NameStringIndex;
}

public class ITEM_CHANNEL_TICKET
{
    public ITEM_CHANNEL_TICKET()
    {
        itemInfoID = 0;
        joyValue = 0;
        mail_DisplayResource = string.Empty;
        mail_NameStringIndex = string.Empty;
        nameStringIndex = string.Empty;
    }
    public int itemInfoID;

    public long joyValue;

    public string nameIndex;

    public string descIndex;

    public string displayResource;

    public string mail_DisplayResource;

    public string mail_NameStringIndex;

    public string nameStringIndex;
}

public class ITEM_RANDOM_BOX
{
    /// <summary>
    /// prob_index gets five zeroed slots, and the text fields stay null.
    /// </summary>
    public ITEM_RANDOM_BOX()
    {
        itemInfoID = 0;
        prob_index = new int[5];
    }
    public int itemInfoID;

    public int[] prob_index;

    public string displayResource;

    public string mail_DisplayResource;

    public string mail_NameStringIndex;

    public string nameIndex;

    public string nameStringIndex;

    public string direction_Resource;

    public string itemGetPlaceInfoID;
    public string itemGetPlaceInfoDesc;
}

public class ITEM_SELECTION_BOX
{
    /// <summary>
    /// The body is empty, so every field keeps its default of zero or null.
    /// </summary>
    public ITEM_SELECTION_BOX()
    {

    }
    public int itemInfoID;

    public int max_select_count;

    public int prob_index;

    public string nameIndex;

    public string displayResource;

    public string mail_DisplayResource;

    public string mail_NameStringIndex;

    public string nameStringIndex;

    public string direction_Resource;

    public string itemGetPlaceInfoID;
    public string itemGetPlaceInfoDesc;
}

public class SELECTION_BOX_PROB
{
    // 확률 ID 리스트 index
    public int index;

    /// <summary>
    /// Not created by this class, so it is null until assigned.
    /// </summary>
    public REWARD_ITEM_INFO rewardItemInfo;
}

public class ITEM_GOODS
{
    /// <summary>
    /// rate gets ten slots, each null until filled; every other field keeps its default.
    /// </summary>
    public ITEM_GOODS()
    {
        rate = new string[10];
    }
    public int itemInfoID;

    public int group;

    public int type;

    public int grade;

    public int equipFlag;

    public int levelIndex;

    public int smelt_probIndex;

    public int smelt_ItemType;

    public long smelt_ItemValue;

    public int fixed_smelt_ItemID;

    public int fixed_smelt_ItemResult;

    public int trialTime;

    public int trialID;

    public string trialString;

    public string[] rate;

    public int activeConditionType;

    public int activeCount;

    public string script;

    public string useRestriction;

    public string name;

    public string desc;

    public string shortDesc;

    public int displayFlag;

    public int titleID;

    public string mail_NameStringIndex;

    public string mail_DisplayResource;

    public string gacha_DisplayResource;

    public string itemGetPlaceInfoID;
    public string itemGetPlaceInfoDesc;

    public int isTranscendMaterial;

    public int transcendProbID;
}
