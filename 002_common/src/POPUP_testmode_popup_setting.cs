/*
 * Shows a scrolling grid of test-mode choices and returns the one picked to the popup that opened
 * it. OnInitialized reads an ARG from the popup info, sets up a reusable grid with the
 * TESTMODE_ITEM_LIST prefab, and fills _lstItemList with item ids for the chosen state: skill
 * cards, characters, dice or goods. The grid calls OnGridItemActive for each row it shows, binding
 * a TestModeItem to the id at that index. A click on a row runs OnSelectItem. It asks the owner to
 * apply the id and shows a success or failure toast, and the popup closes only on success.
 */
using UnityEngine;
using System.Collections.Generic;

public class POPUP_testmode_popup_setting : POPUP_Base
{
    public ARG _Arg;
    /// <summary>
    /// Passed in through _PopupInfo.arg. The owner applies the choice, state selects both the list
    /// and the owner method, and index is the owner's slot for skill cards and goods.
    /// </summary>
    public class ARG
    {
        public int index;
        public Define.TEST_MODE_SETTING_STATE state;
        public POPUP_common_popup_instance owner;
    }

    private UIGridReuse _gridReuse;
    private List<int> _lstItemList;
    private GameObject _largePivot;
    /// <summary>
    /// Keeps one goods entry per goods type while SetGoodsList looks for the highest id of each
    /// type.
    /// </summary>
    private Dictionary<int, ITEM_GOODS> _goodsMap = new Dictionary<int, ITEM_GOODS>();

    void InitComponent()
    {
        _gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "scrollview/grid"));
        _largePivot = util.Find(gameObject, "pivotLarge");
    }
    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        // The back button and a click on the back board close the popup in the same way as
        // btn_close.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
        _Arg = _PopupInfo.arg as ARG;

        _gridReuse._Prefab = ResourceManager.Load("Prefab/TESTMODE_ITEM_LIST") as GameObject;
        _gridReuse.Initialize(OnGridItemActive, true);
        _gridReuse.ResetPosition(0);
        _lstItemList = new List<int>();
        // Any other state leaves the list empty and never refreshes the grid.
        switch (_Arg.state)
        {
            case Define.TEST_MODE_SETTING_STATE.SKILLCARD:
                SetSkillCardList();
                break;
            case Define.TEST_MODE_SETTING_STATE.CHARACTER:
                SetCharacterList();
                break;
            case Define.TEST_MODE_SETTING_STATE.DICE:
                SetDiceList();
                break;
            case Define.TEST_MODE_SETTING_STATE.GOODS:
                SetGoodsList();
                break;
            default:
                break;
        }
    }

    private void SetSkillCardList()
    {
        // Refers to the data manager's own list rather than a copy, so rows follow its order.
        _lstItemList = DataManager.instance._testModeSkillCardList;

        _gridReuse.Refresh(_lstItemList.Count);
    }

    private void SetCharacterList()
    {
        foreach (var item in DataManager.instance._itemCharacterMap)
        {
            // A character is offered only if its equip flag is ON and it is not on the test-mode
            // ban list.
            if (item.Value.equip_flag != (int)Define.Character.EQUIP_FLAG.ON)
                continue;

            if (DataManager.instance._testModeCharacterBanList.Contains(item.Value.itemInfoID))
                continue;

            _lstItemList.Add(item.Value.itemInfoID);
        }
        _gridReuse.Refresh(_lstItemList.Count);

    }

    private void SetDiceList()
    {
        foreach (var item in DataManager.instance._itemDiceMap)
        {
            // Dice are filtered only by the test-mode dice ban list.
            if (DataManager.instance._testModeDiceBanList.Contains(item.Value.itemInfoID))
                continue;

            _lstItemList.Add(item.Value.itemInfoID);
        }
        _gridReuse.Refresh(_lstItemList.Count);
    }

    private void SetGoodsList()
    {
        foreach (var item in DataManager.instance._itemGoodsMap)
        {
            // A goods entry needs equipFlag 1, an id of 999 or less, and an id not on the ban
            // list.
            if (item.Value.equipFlag != 1)
                continue;

            if (item.Value.itemInfoID > 999)
                continue;

            if (DataManager.instance._testModeGoodsBanTypeList.Contains(item.Value.itemInfoID))
                continue;

            // Keeps the highest id for each type. With ids 301 and 305 of the same type, 305 wins
            // whichever one the map yields first.
            if (_goodsMap.ContainsKey(item.Value.type) == false)
            {
                _goodsMap.Add(item.Value.type, item.Value);
            }
            else if (_goodsMap[item.Value.type].itemInfoID < item.Value.itemInfoID)
            {
                _goodsMap[item.Value.type] = item.Value;
            }
            else
                continue;
        }

        // The list ends up with one id per goods type, in the dictionary's enumeration order.
        foreach (var item in _goodsMap)
        {
            _lstItemList.Add(item.Value.itemInfoID);
        }

        _gridReuse.Refresh(_lstItemList.Count);
    }

    void OnGridItemActive(int index, GameObject go)
    {
        // Rows are reused, so InitItem and SetIcon run again each time a row is bound to a new
        // index.
        var item = util.GetOrAddComponent<TestModeItem>(go);
        item.InitItem(_largePivot);
        item.SetIcon(_Arg.state,_lstItemList[index], OnSelectItem);
    }

    void OnSelectItem(TestModeItem selectItem)
    {
        bool result = false;
        switch (_Arg.state)
        {
            case Define.TEST_MODE_SETTING_STATE.SKILLCARD:
                // Skill cards and goods also pass the slot index from ARG. Characters and dice
                // pass only the id.
                result = _Arg.owner.SetSkillCardItem(_Arg.index, selectItem._ItemID);
                break;
            case Define.TEST_MODE_SETTING_STATE.CHARACTER:
                result = _Arg.owner.SetCharacterItem(selectItem._ItemID);
                break;
            case Define.TEST_MODE_SETTING_STATE.DICE:
                result = _Arg.owner.SetDiceItem(selectItem._ItemID);
                break;
            case Define.TEST_MODE_SETTING_STATE.GOODS:
                result = _Arg.owner.SetGoodsItem(_Arg.index, selectItem._ItemID);
                break;
            default:
                break;
        }

        // On failure the popup stays open, so another item can be picked.
        if (result == false)
        {
            PopupManager.ShowToastID("s_testMode_Change_Fail");
            return;
        }

        PopupManager.ShowToastID("s_testMode_Change_Success");
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_close(GameObject goBtn)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    /// <summary>
    /// One grid row. It stores its item id and state, and reports a click to the callback given in
    /// SetIcon.
    /// </summary>
    public class TestModeItem : MonoBehaviour
    {
        ITEM_alltype_icon _icon;
        System.Action<TestModeItem> OnSelectItem;
        public int _ItemID;
        Define.TEST_MODE_SETTING_STATE _state;
        GameObject _goLargePivot;

        public void InitItem(GameObject largePivot)
        {
            var comp = util.GetComponent<PrefabInstance>(util.Find(this.gameObject, "PI"));
            comp.Initialize();
            _icon = util.GetOrAddComponent<ITEM_alltype_icon>(comp.Instance);
            _goLargePivot = largePivot;
        }

        public void SetIcon(Define.TEST_MODE_SETTING_STATE state, int itemID, System.Action<TestModeItem> onCallBack)
        {
            // If InitItem found no icon, the row keeps its old id and state and gets no click
            // handler.
            if (_icon == null)
                return;

            OnSelectItem = onCallBack;
            _ItemID = itemID;
            _state = state;

            UIEventListener.Get(this.gameObject).onClick = OnButton_Select_Item;

            switch (state)
            {
                case Define.TEST_MODE_SETTING_STATE.SKILLCARD:
                    // The third Initialize argument depends on the state: -1 for skill cards and
                    // goods, 6 for characters, and one less than enchantValueMax for dice, so a
                    // max of 10 gives 9.
                    _icon.Initialize((int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _ItemID, -1);
                    break;
                case Define.TEST_MODE_SETTING_STATE.CHARACTER:
                    _icon.Initialize((int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, _ItemID, 6);
                    break;
                case Define.TEST_MODE_SETTING_STATE.DICE:
                    _icon.Initialize((int)Define.ITEM_TYPE.ITEM_TYPE_DICE, _ItemID, DataManager.instance._diceEnchantInfoMap[_ItemID].enchantValueMax - 1);
                    break;
                case Define.TEST_MODE_SETTING_STATE.GOODS:
                    _icon.Initialize((int)Define.ITEM_TYPE.ITEM_TYPE_GOODS, _ItemID, -1);
                    break;
                default:
                    break;
            }
        }

        void OnButton_Select_Item(GameObject go)
        {
            if (OnSelectItem != null)
                OnSelectItem(this);
        }

        /// <summary>
        /// Opens the detail popup that fits the row's state. Characters show at grade 6 and the
        /// grade 8 max level, dice at one less than enchantValueMax, and goods at their max exp,
        /// all without the change-scene button.
        /// </summary>
        void OnButton_View_Info(GameObject go)
        {
            PopupInfo info = new PopupInfo();
            switch (_state)
            {
                case Define.TEST_MODE_SETTING_STATE.SKILLCARD:
                    {
                        // The skill card is built with seq and limittime set to -1, and the large
                        // popup is placed under _goLargePivot.
                        var popup = PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SKILL_LARGE });
                        SkillCard card = SkillCard.Create(new USER_ITEM_SKILL()
                        {
                            iteminfo_skill_ID = _ItemID,
                            seq = -1,
                            limittime = -1
                        });

                        var skillInfo = popup.GetComponent<POPUP_common_popup_skill_large>();
                        if (skillInfo != null)
                        {
                            skillInfo.Set(_goLargePivot, card, false);
                        }
                    }


                    break;
                case Define.TEST_MODE_SETTING_STATE.CHARACTER:
                    info.popupType = PopupManager.POPUPTYPE.COMPLETE_CHARACTER_INFO;
                    POPUP_complete_popup_character_alert_info.CharacterArgData arg1 = new POPUP_complete_popup_character_alert_info.CharacterArgData();

                    arg1._char_item_info_id = _ItemID;
                    arg1._grade = 6;
                    arg1._level = Character.MaxLevel(Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8);     // MAX
                    arg1._showChangeSceneBtn = false;
                    arg1._ignoreCharacterTitleBuff = false;
                    arg1._hiddenCardID = -1;
                    info.arg = arg1;
                    PopupManager.ShowPopupEx(info);
                    break;
                case Define.TEST_MODE_SETTING_STATE.DICE:
                    var diceItem = new USER_ITEM_DICE();
                    diceItem.iteminfo_dice_ID = _ItemID;
                    diceItem.enchant_value = DataManager.instance._diceEnchantInfoMap[_ItemID].enchantValueMax - 1;
                    POPUP_common_popup_dice_info.ARG arg2_ = new POPUP_common_popup_dice_info.ARG();
                    arg2_._userItemDice = diceItem;
                    arg2_._showChangeSceneBtn = false;
                    info.popupType = PopupManager.POPUPTYPE.DICE_INFO;
                    info.arg = arg2_;
                    PopupManager.ShowPopupEx(info);
                    break;
                case Define.TEST_MODE_SETTING_STATE.GOODS:
                    PopupInfo popupInfo = new PopupInfo();
                    popupInfo.popupType = PopupManager.POPUPTYPE.COMPLETE_GOODS_INFO;

                    POPUP_complete_popup_goods_alert_info.GoodsArgData arg3 = new POPUP_complete_popup_goods_alert_info.GoodsArgData();
                    arg3._goods_item_info_id = _ItemID;
                    arg3._goods_exp = Goods.MaxExp(_ItemID);     // MAX 경험치
                    arg3._show_change_scene_btn = false;

                    popupInfo.arg = arg3;

                    PopupManager.ShowPopupEx(popupInfo);
                    break;
                default:
                    break;
            }
        }
    }
}
