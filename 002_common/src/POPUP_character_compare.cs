/*
 * Popup comparing the equipped character with a candidate side by side. Each side has an icon, six
 * stat rows and a map stat row, with a colored difference next to each value. OnInitialized finds
 * the widgets once. SetCharacter fills both sides and runs the comparison twice with roles
 * swapped, so each side shows its own difference against the other. OK sends an equip request for
 * the candidate unless it is already equipped, and closes either way.
 */
using GodLib;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_character_compare : POPUP_Base
{
    class CharStat
    {
        public ITEM_character_small_list _charSmallList = new ITEM_character_small_list();
        /// <summary>
        /// Six fixed stat rows per side, matching the six stat_01 to stat_06 objects found in
        /// InitComponent.
        /// </summary>
        public CharacterStatInfo[] _statInfos = new CharacterStatInfo[6];
        public UILabel[] _lblStatCompare = new UILabel[6];
        public CharacterStatInfo _statInfoMap;
        public UILabel _lblStatMapCompare;

        public Character _character;
    }

    CharStat _equipStat;
    CharStat _changeStat;

    public Character _change;

    void InitComponent()
    {
        _equipStat = new CharStat();
        _equipStat._charSmallList = util.GetOrAddComponent<ITEM_character_small_list>(util.GetComponent<PrefabInstance>(gameObject, "pivotAni/equip/character/char_pivot").Instance);
        _changeStat = new CharStat();
        _changeStat._charSmallList = util.GetOrAddComponent<ITEM_character_small_list>(util.GetComponent<PrefabInstance>(gameObject, "pivotAni/change/character/char_pivot").Instance);
        GameObject goStat;
        for (int i = 0; i < 6; ++i)
        {
            // The {0:00} format gives the paths stat_01 to stat_06.
            goStat = util.Find(gameObject, string.Format("pivotAni/equip/stat/stat_{0:00}", i + 1));
            _equipStat._statInfos[i] = goStat.AddComponent<CharacterStatInfo>();
            _equipStat._statInfos[i].InitComponent();
            goStat = util.Find(gameObject, string.Format("pivotAni/change/stat/stat_{0:00}", i + 1));
            _changeStat._statInfos[i] = goStat.AddComponent<CharacterStatInfo>();
            _changeStat._statInfos[i].InitComponent();
            _equipStat._lblStatCompare[i] = util.GetComponent<UILabel>(_equipStat._statInfos[i]._go, "lbl_num");
            // Difference labels start hidden; SetCharacterStatCompare shows only the rows where a
            // matching ability is found.
            _equipStat._lblStatCompare[i].gameObject.SetActive(false);
            _changeStat._lblStatCompare[i] = util.GetComponent<UILabel>(_changeStat._statInfos[i]._go, "lbl_num");
            _changeStat._lblStatCompare[i].gameObject.SetActive(false);
        }

        _equipStat._statInfoMap = util.GetOrAddComponent<CharacterStatInfo>(gameObject, "pivotAni/equip/stat/stat_map");
        _equipStat._statInfoMap.InitComponent();
        _equipStat._lblStatMapCompare = util.GetComponent<UILabel>(_equipStat._statInfoMap._go, "lbl_num");
        _changeStat._statInfoMap = util.GetOrAddComponent<CharacterStatInfo>(gameObject, "pivotAni/change/stat/stat_map");
        _changeStat._statInfoMap.InitComponent();
        _changeStat._lblStatMapCompare = util.GetComponent<UILabel>(_changeStat._statInfoMap._go, "lbl_num");
        goStat = util.Find(gameObject, "pivotAni/btn_close");
        UIEventListener.Get(goStat).onClick = OnButton_btn_close;
        // A click on the back board closes the popup the same way as the close button.
        _cbClickBackBoard = OnButton_btn_close;

        goStat = util.Find(gameObject, "pivotAni/btn_ok");
        UIEventListener.Get(goStat).onClick = OnButton_btn_ok;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();
    }

    public void SetCharacter(Character equip, Character change)
    {
        gameObject.SetActive(true);
        GetComponent<Animation>().Play("common_popup_in");

        _change = change;

        _equipStat._charSmallList.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, equip, -1);
        _equipStat._charSmallList._ShowEffect = false;
        _equipStat._charSmallList.SetState(ITEM_character_small_list.State.NORMAL);
        _equipStat._character = equip;
        _changeStat._charSmallList.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, change, -1);
        _changeStat._charSmallList._ShowEffect = false;
        _changeStat._charSmallList.SetState(ITEM_character_small_list.State.NORMAL);
        _changeStat._character = change;
        var equipList = DataManager.instance.GetCharacterAbilityList(equip.iteminfo_char_ID, (int)equip.grade, equip._level);
        Character.SetStatInfo(equipList, _equipStat._statInfos, _equipStat._statInfoMap, equip._level);
        var changeList = DataManager.instance.GetCharacterAbilityList(change.iteminfo_char_ID, (int)change.grade, change._level);
        Character.SetStatInfo(changeList, _changeStat._statInfos, _changeStat._statInfoMap, change._level);

        SetCharacterStatCompare(equipList, changeList, _equipStat, _changeStat);
        // Swapping the lists and sides makes the change side show its differences against the
        // equipped character.
        SetCharacterStatCompare(changeList, equipList, _changeStat, _equipStat);

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f);
    }

    /// <summary>
    /// Walks curList in order. Each non-QUEST_REWARD_BUFF ability takes the next of the six rows. A
    /// QUEST_REWARD_BUFF only fills the map row, and only when compareList has the same type and
    /// abilityTypeValue. Values are read at index level-1, so abilityValue is indexed from level 1.
    /// </summary>
    void SetCharacterStatCompare(List<CHARACTER_ABILITY> curList, List<CHARACTER_ABILITY> compareList, CharStat curChar, CharStat compareChar)
    {
        int curStatIndex = 0;
        curChar._lblStatMapCompare.gameObject.SetActive(false);

        for (int i = 0; i < curList.Count; i++)
        {
            // Once six rows are used, only quest reward buffs are still processed.
            if (curStatIndex >= 6 && curList[i].abilityType != (int)Define.CHARACTER_ABILITY.QUEST_REWARD_BUFF)
                continue;

            int curStat = 0;
            int compareStat = 0;
            if (curList[i].abilityType == (int)Define.CHARACTER_ABILITY.QUEST_REWARD_BUFF)
            {
                var compareAbility = compareList.Find(x => x.abilityType == (int)Define.CHARACTER_ABILITY.QUEST_REWARD_BUFF && x.abilityTypeValue == curList[i].abilityTypeValue);
                if (compareAbility != null)
                {
                    curStat = curList[i].abilityValue[curChar._character._level - 1];
                    compareStat = compareAbility.abilityValue[compareChar._character._level - 1];
                    curChar._lblStatMapCompare.gameObject.SetActive(true);
                    SetStatValue(curChar._lblStatMapCompare, curStat, compareStat);
                }
            }
            else
            {
                for (int j = 0; j < compareList.Count; j++)
                {
                    // Only the first six compare entries are searched; a matching ability past
                    // index 5 leaves the row's label hidden.
                    if (j >= 6)
                        break;

                    if (compareList[j].abilityType == curList[i].abilityType)
                    {
                        curStat = curList[i].abilityValue[curChar._character._level - 1];
                        // Find returns the first entry of that type, the same one the surrounding
                        // loop matched.
                        compareStat = compareList.Find(x => x.abilityType == curList[i].abilityType).abilityValue[compareChar._character._level - 1];
                        curChar._lblStatCompare[curStatIndex].gameObject.SetActive(true);
                        SetStatValue(curChar._lblStatCompare[curStatIndex], curStat, compareStat);
                    }
                }

                // Advances even when no match is found, so row i always holds the i-th non-buff
                // ability.
                curStatIndex++;
            }
        }
    }

    /// <summary>
    /// The label shows curValue minus compareValue: 120 against 100 gives +20 in one color tag, 100
    /// against 120 gives -20 in another, and equal values give a plain 0.
    /// </summary>
    void SetStatValue(UILabel label, int curValue, int compareValue)
    {
        if (curValue > compareValue)
        {
            label.text = string.Format("[76e292]+{0}[-]", curValue - compareValue);
        }
        else if (curValue == compareValue)
        {
            label.text = string.Format("{0}", curValue - compareValue);
        }
        else
        {
            label.text = string.Format("[ee5757]{0}[-]", curValue - compareValue);
        }
    }

    bool ProcessCanEquipCharacter(Character character)
    {
        // A candidate with the same seq as the equipped character shows a toast and sends no
        // request.
        if (GameGlobal.Instance().EquipInfo.character.seq == character.seq)
        {
            // 데이터 상 에러가 난 유저는 인게임에서 진입 시, 튕김 처리가 되니 이런 일은 없을 거라 생각하지만...
            // 그래도 발생하면 이전 장착했던 캐릭터 리턴.
            PopupManager.ShowToastID("r_char_equip_data_error");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Set when closing starts, so a late OK click cannot send the equip request again.
    /// </summary>
    bool _closing;
    void Close()
    {
        _closing = true;
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_close(GameObject go)
    {
        Close();
    }

    void OnButton_btn_ok(GameObject go)
    {
        if (_closing)
            return;

        bool canEquip = ProcessCanEquipCharacter(_change);
        if (canEquip)
        {
            NetworkProcess.Instance().Send_CG_EQUIP_USER_CHARACTER(_change.seq);
        }

        Close();
    }
}
