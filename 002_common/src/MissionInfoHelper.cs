/*
 * Turns a mission's completion condition into what the UI shows: a clamped progress pair and a
 * localized description. GetCompleteValue clamps progress to the target and then lets a per-key
 * entry in DataManager's exception table reshape that pair. SpecialType flags the joy-win key.
 * Description chooses format arguments by the condition's key, resolves item, skill card,
 * character, goods or ability names through DataManager and StringManager, and fills the mission's
 * description template. All members are static, keep no state of their own and read
 * DataManager.instance.
 */
using System;

using UnityEngine;

using ICSharpCode.SharpZipLib.GZip;
using GodLib;

public class MissionInfoHelper
{
    /// <summary>
    /// How a mission's progress is shown: None as "current / target"; TakeJoyWin (an amount of joy
    /// won in one game) as "1 / 1" once reached; Invalid_GoogleCalendarOnlyMegaphone marks a
    /// mission that only the calendar megaphone may use.
    /// </summary>
    public enum SPECIAL_TYPE
    {
        None,
        TakeJoyWin,
        Invalid_GoogleCalendarOnlyMegaphone,
    }

    /// <summary>
    /// Only the in-game joy-win key maps to TakeJoyWin; a null condition or any other key gives
    /// None, and Invalid_GoogleCalendarOnlyMegaphone is never returned here.
    /// </summary>
    public static SPECIAL_TYPE SpecialType(MissionKeyValue complete)
    {
        if (null != complete && complete.key == Define.MISSION_LOG_TYPE.MLT_INGAME_TAKE_JOY_WIN)
            return SPECIAL_TYPE.TakeJoyWin;

        return SPECIAL_TYPE.None;
    }

    /// <summary>
    /// Returns false with both outputs left at 0 when the mission or its condition is null, and
    /// true otherwise. Without an exception entry, progress is capped at the target: cval 7 with
    /// value 5 gives cur 5, max 5.
    /// </summary>
    public static bool GetCompleteValue(MissionInfo info, out long cur, out long max)
    {
        cur = 0;
        max = 0;

        if (null == info || null == info.complete)
            return false;

        max = info.complete.value;
        cur = Math.Min(info.cval, max);

        // The exception table is keyed by the condition's key; when it yields null, the clamped
        // values from above stand.
        var exception = DataManager.instance._dicMissionCvalException.Get(info.complete.key);
        if (null != exception)
        {
            // Mode 0 reduces progress to done or not done. cur was already capped, so max <= cur
            // means the target was reached: cval 3 of 10 gives 0/1, and cval 12 of 10 gives 1/1.
            if (exception.arg == 0)
            {
                if (max <= cur)
                    cur = 1;
                else
                    cur = 0;

                max = 1;
            }
            else if (exception.arg == 1)
            {
                // Mode 1 recomputes the same capped pair as the default path.
                max = info.complete.value;
                cur = Math.Min(info.cval, max);
            }
            else if (exception.arg == 2)
            {
                // Mode 2 takes the target from completeExt instead of complete.value: completeExt
                // 3 with cval 5 gives 3/3. Any other arg value leaves the default pair unchanged.
                max = info.completeExt;
                cur = Math.Min(info.cval, max);
            }
        }
        
        return true;
    }

    /// <summary>
    /// A null mission returns an empty string. Any exception inside the body, including a null
    /// condition reaching the switch, is logged and also yields an empty string.
    /// </summary>
    public static string Description(MissionInfo missionInfo)
    {
        if (null == missionInfo)
            return string.Empty;

        try
        {
            var complete = missionInfo.complete;
            var completeExt = missionInfo.completeExt;
            var mission_desc = missionInfo.mission_desc;

            // The key decides which of iValue, value, sValue and completeExt fill the template's
            // placeholders and in what order.
            switch (complete.key)
            {
                case Define.MISSION_LOG_TYPE.MLT_EQUIP_DICE:        // 지정된 주사위 장착
                case Define.MISSION_LOG_TYPE.MLT_BUY_DICE_TYPE:     // 지정된 주사위 구입
                    {
                        ITEM_DICE temp;
                        // Here iValue holds the dice id and the dice name is the only argument.
                        DataManager.instance.GetItemInfo(complete.iValue, out temp);

                        var itemName = StringManager.Instance().GetString(temp.nameIndex);
                        return StringManager.Instance().GetSpecialString(mission_desc, itemName);
                    }

                case Define.MISSION_LOG_TYPE.MLT_PLAY_GAME_WITH_EQUIP_DICE:     // 지정된 주사위를 장착하고 게임 플레이
                    {
                        ITEM_DICE temp;
                        // For this key the dice id comes from completeExt, and complete.value
                        // fills the first placeholder ahead of the name.
                        DataManager.instance.GetItemInfo(completeExt, out temp);

                        var itemName = StringManager.Instance().GetString(temp.nameIndex);
                        return StringManager.Instance().GetSpecialString(mission_desc, complete.value, itemName);
                    }

                case Define.MISSION_LOG_TYPE.MLT_CHARACTER_STAR_GRADE:          // 지정된 스타등급의 캐릭터 획득
                    {
                        var grade = complete.iValue;
                        var gradeString = grade.ToString();

                        // Grades up to 3 are shown two higher, so 1 becomes "3" and 3 becomes "5".
                        // Grades 4 to 7 map to fixed labels, for example 4 becomes "5G" and 7
                        // becomes "6". Any grade above 7 keeps its own number, so 9 stays "9".
                        if (grade <= 3)
                            gradeString = (grade + 2).ToString();
                        else
                        {
                            if (grade == 4)
                                gradeString = "5G";
                            else if (grade == 5)
                                gradeString = "5P";
                            else if (grade == 6)
                                gradeString = "5D";
                            else if (grade == 7)
                                gradeString = "6";
                        }

                        return StringManager.Instance().GetSpecialString(mission_desc, gradeString);
                    }

                case Define.MISSION_LOG_TYPE.MLT_DICE_STAR_GRADE:               // 지정된 스타등급의 주사위 획득
                    {
                        // Dice grades are stored one lower than shown: iValue 2 is displayed as
                        // "3".
                        var grade = complete.iValue + 1;
                        var gradeString = grade.ToString();

                        return StringManager.Instance().GetSpecialString(mission_desc, gradeString);
                    }

                case Define.MISSION_LOG_TYPE.MLT_INGAME_TAKE_JOY_WIN:           // 게임중 조이 획득량
                    {
                        long win = 0;
                        // If sValue does not parse, TryParse leaves win at 0, so the description
                        // shows a zero amount instead of failing.
                        long.TryParse(complete.sValue, out win);

                        return StringManager.Instance().GetSpecialString(mission_desc, StringManager.Instance().GetSimpleStringFromMoney(win, false));
                    }

                case Define.MISSION_LOG_TYPE.MLT_SKILL_CARD_TYPE:               // 지정된 스킬카드 획득
                    {
                        // The card id comes from iValue, and the grade and name go in as two
                        // separate arguments.
                        var skillCard = DataManager.instance._itemSkillCardMap[complete.iValue];

                        var cardNameString = StringManager.Instance().GetString(skillCard.nameStrID);
                        // The star level is capped at 6, so a level 8 card shows 6 stars.
                        var cardGradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, (skillCard.level >= 6) ? 6 : skillCard.level, false);

                        return StringManager.Instance().GetSpecialString(mission_desc, cardGradeString, cardNameString);
                    }

                case Define.MISSION_LOG_TYPE.MLT_ENCHANT_SKILL_CARD:            // 지정한 스킬카드 1회 강화
                case Define.MISSION_LOG_TYPE.MLT_ENCHANT_SKILL_CARD_ABILITY:    // 지정한 스킬카드 지정한 능력 1회 강화
                    {
                        // Unlike the case above, the card id comes from completeExt.
                        // complete.value goes first, and grade and name are joined with a space
                        // into a single argument.
                        var skillCard = DataManager.instance._itemSkillCardMap[completeExt];

                        var cardNameString = StringManager.Instance().GetString(skillCard.nameStrID);
                        var cardGradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, (skillCard.level >= 6) ? 6 : skillCard.level, false);

                        return StringManager.Instance().GetSpecialString(mission_desc, complete.value, string.Format("{0} {1}", cardGradeString, cardNameString));
                    }

                case Define.MISSION_LOG_TYPE.MLT_CHARACTER_TYPE_AND_GRADE:      // 지정된 캐릭터 지정된 스타등급 획득
                    {
                        // The character id is in iValue and its required star grade is in
                        // completeExt.
                        var character = DataManager.instance._itemCharacterMap[complete.iValue];

                        var characterNameString = StringManager.Instance().GetString(character.nameIndex);
                        var gradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, completeExt, true);

                        return StringManager.Instance().GetSpecialString(mission_desc, gradeString, characterNameString);
                    }

                case Define.MISSION_LOG_TYPE.MLT_GRADE_CHARACTER_ACHIEVE_LEVEL: // 지정된 캐릭터 지정된 레벨 달성
                    {
                        // The roles are swapped here: iValue is the grade, and completeExt fills
                        // the first placeholder ahead of the grade string.
                        var gradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, complete.iValue, true);

                        return StringManager.Instance().GetSpecialString(mission_desc, completeExt, gradeString);
                    }

                case Define.MISSION_LOG_TYPE.MLT_PLAY_GAME_WITH_GRADE_CHARACTER:       // 지정된 등급의 캐릭터를 장착하고 게임 플레이
                    {
                        // completeExt is the grade, and complete.value fills the first
                        // placeholder.
                        var gradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, completeExt, true);

                        return StringManager.Instance().GetSpecialString(mission_desc, complete.value, gradeString);
                    }

                case Define.MISSION_LOG_TYPE.MLT_EQUIP_GRADE_CHARACTER:         // 지정된 등급의 캐릭터 장착
                    {
                        var gradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, complete.iValue, true);

                        return StringManager.Instance().GetSpecialString(mission_desc, gradeString);
                    }

                case Define.MISSION_LOG_TYPE.MLT_DICE_TYPE_AND_GRADE:           // 지정된 주사위 지정된 스타등급 획득
                    {
                        var dice = DataManager.instance._itemDiceMap[complete.iValue];

                        var diceNameString = StringManager.Instance().GetString(dice.nameIndex);
                        // completeExt + 1 applies the same one-lower storage of dice grades as
                        // MLT_DICE_STAR_GRADE.
                        var gradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_DICE, completeExt + 1, false);

                        return StringManager.Instance().GetSpecialString(mission_desc, gradeString, diceNameString);
                    }

                case Define.MISSION_LOG_TYPE.MLT_GET_GOODS_TYPE:                // 지정한 소지품 획득
                    {
                        var goods = DataManager.instance._itemGoodsMap[complete.iValue];

                        var goodsName = StringManager.Instance().GetString(goods.name);
                        // The grade comes from the goods data itself, not from the mission
                        // condition.
                        var gradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_GOODS, goods.grade, false);

                        return StringManager.Instance().GetSpecialString(mission_desc, gradeString, goodsName);
                    }

                case Define.MISSION_LOG_TYPE.MLT_EQUIP_GOODS:                   // 지정한 소지품 장착
                case Define.MISSION_LOG_TYPE.MLT_ENCHANT_GOODS:                 // 지정한 소지품 강화
                case Define.MISSION_LOG_TYPE.MLT_GET_GOODS_BY_SMELT:            // 지정한 소지품 획득 (분해로만 획득 가능) [종류지정]
                case Define.MISSION_LOG_TYPE.MLT_GET_GOODS_BY_FIXED_SMELT:      // 지정한 소지품 획득 (고정분해로만 획득 가능) [종류지정]
                    {
                        // These four keys share one format: grade and name joined into a single
                        // argument, whereas MLT_GET_GOODS_TYPE passes them separately.
                        var goods = DataManager.instance._itemGoodsMap[complete.iValue];

                        var goodsName = StringManager.Instance().GetString(goods.name);
                        var gradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_GOODS, goods.grade, false);

                        return StringManager.Instance().GetSpecialString(mission_desc, string.Format("{0} {1}", gradeString, goodsName));
                    }

                case Define.MISSION_LOG_TYPE.MLT_PLAY_GAME_WITH_EQUIP_GOODS:    // 지정한 소지품을 장착하고 게임 플레이
                    {
                        // The goods id comes from completeExt, and complete.value fills the first
                        // placeholder.
                        var goods = DataManager.instance._itemGoodsMap[completeExt];

                        var goodsName = StringManager.Instance().GetString(goods.name);
                        var gradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_GOODS, goods.grade, false);

                        return StringManager.Instance().GetSpecialString(mission_desc, complete.value, string.Format("{0} {1}", gradeString, goodsName));
                    }

                case Define.MISSION_LOG_TYPE.MLT_EQUIP_GRADE_GOODS_COUNT:       // 지정한 등급의 장비를 지정한 횟수 이상 장착
                    {
                        // Here completeExt is a goods grade, not an item id.
                        var gradeString = StringManager.Instance().GetStarString(Define.ITEM_TYPE.ITEM_TYPE_GOODS, completeExt, false);

                        return StringManager.Instance().GetSpecialString(mission_desc, complete.value, gradeString);
                    }

                case Define.MISSION_LOG_TYPE.MLT_SKILL_ENCHANT_ABILITY_ID:      // 전투 후 특정한 어빌리티를 강화한 경우
                    {
                        var ability = DataManager.instance.GetSkillEnchantAbility(complete.iValue);
                        // An unknown ability id returns an empty string directly, without reaching
                        // the log in the catch block.
                        if (null != ability)
                        {
                            var abilityName = StringManager.Instance().GetString(ability.titleStringIndex);

                            return StringManager.Instance().GetSpecialString(mission_desc, abilityName);
                        }
                        else
                            return string.Empty;
                    }

                default:
                    // Every other key gets complete.value formatted with group separators ("N0")
                    // in the resource culture, for example 12000 becomes "12,000" under an English
                    // culture, followed by completeExt.
                    return StringManager.Instance().GetSpecialString(mission_desc, complete.value.ToString("N0", ResourceManager.GetCultureInfo()), completeExt);
            }
        }
        catch (Exception e)
        {
            // missionInfo cannot be null here because of the early return, so its sequence and
            // type can be logged alongside the exception text.
            MLog.LogCritical( string.Format("Invalid mission info:{0}:{1}:{2}", missionInfo.mission_seq, missionInfo.mission_type, e.ToString() ) );
            return string.Empty;
        }
    }
}
