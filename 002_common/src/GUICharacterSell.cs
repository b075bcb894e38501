/*
 * Lets the player gather characters into a sell list and sell them through the server in batches.
 * Clicks, drags and the auto-select buttons move a Character between the character list panel of
 * the root GUIcharacter and _lstSellCharacter. Each move ends in Refresh, which swaps the
 * auto-select panel for the reused grid and recomputes the total price. The sell button sends up
 * to ten seqs at a time. OnFinishSell removes what the server sold and sends the rest until
 * nothing more sells. Show must run before the other public methods, because it builds the
 * components on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using static Define;
using GodLib;
using System;

public class GUICharacterSell : MonoBehaviour
{
    /// <summary>
    /// Root character screen, taken from the current root UI in Initialize; its character list
    /// panel is where characters come from and where they go back to.
    /// </summary>
    GUIcharacter _guiCharacter = null;
    UIGridReuse _gridReuse = null;
    GameObject _goList = null;
    GameObject _goAutoSelect = null;
    UILabel _lblPrice = null;
    UITexture _texPriceIco = null;

    /// <summary>
    /// Characters picked for sale, in the order they were added; the grid shows this list by index
    /// and SendResellList takes the first ten.
    /// </summary>
    List<Character> _lstSellCharacter = new List<Character>();

    private bool _initialized = false;

    void InitComponent()
    {
        var goList = util.Find(gameObject, "list/ScrollView/scale/ScrollView/Grid");
        _gridReuse = util.GetOrAddComponent<UIGridReuse>(goList);

        _goList = util.Find(gameObject, "list");
        _goAutoSelect = util.Find(gameObject, "auto_select");

        _texPriceIco = util.GetComponent<UITexture>(gameObject, "btn_sell/price/ico");
        _lblPrice = util.GetComponent<UILabel>(gameObject, "btn_sell/price/label");

        var go = util.Find(gameObject, "auto_select/btn/btn1");
        UIEventListener.Get(go).onClick = OnButton_btn_auto_select1;

        go = util.Find(gameObject, "auto_select/btn/btn2");
        UIEventListener.Get(go).onClick = OnButton_btn_auto_select2;

        go = util.Find(gameObject, "auto_select/btn/btn3");
        UIEventListener.Get(go).onClick = OnButton_btn_auto_select3;

        go = util.Find(gameObject, "btn_sell");
        UIEventListener.Get(go).onClick = OnButton_btn_sell;
    }

    void Initialize()
    {
        // Needs the current root UI to carry a GUIcharacter component, since every list move goes
        // through it.
        _guiCharacter = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcharacter>();

        InitComponent();

        // InitComponent must run first because it creates the UIGridReuse the prefab is assigned
        // to.
        _gridReuse._Prefab = ResourceManager.Load("Prefab/CHARACTER_SMALL_LIST") as GameObject;
        _gridReuse.Initialize(OnItemActive, false);
        _gridReuse.ResetPosition(0);

        UIViewport viewport = util.GetComponent<UIViewport>(gameObject, "list/ScrollView/Camera");
        viewport.sourceCamera = GUIManager.Instance._CameraUIRoot;

        _initialized = true;
    }

    public void Show()
    {
        gameObject.SetActive(true);

        if (!_initialized)
        {
            Initialize();
        }

        // Each Show starts with an empty sell list and the auto-select panel visible, whatever was
        // picked on an earlier visit.
        _lstSellCharacter.Clear();
        _gridReuse.ResetPosition(0);

        _goAutoSelect.SetActive(true);
        _goList.SetActive(false);

        _goAutoSelect.SetActive(true);
        _goList.SetActive(false);

        RefreshPriceInfo();
    }

    /// <summary>
    /// Grid callback that binds a reused slot to the sell list entry at the same index;
    /// GetCharacterByIndex gives null past the end. The CHARACTER_SMALL_SELL type is what
    /// OnItemDrop checks to know an item came from the sell list.
    /// </summary>
    void OnItemActive(int index, GameObject itm_object)
    {
        var itemRoot = util.GetOrAddComponent<ITEM_character_small_list>(itm_object);
        if (itemRoot == null)
        {
            MLog.LogError("itemRoot == null");
            return;
        }

        var pInfo = GetCharacterByIndex(index);

        itemRoot.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_SELL, pInfo, index);
        itemRoot._UsePressToDrag = true;

        itemRoot.SetClickCb(OnSellItemClick);

        itemRoot.ClearDropPossibleType();
        itemRoot.RegisterDropPossibleType(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL);

        itemRoot._DeltaWeightX = 2.7f;

        itemRoot.SetState(ITEM_character_small_list.State.NORMAL);
    }

    Character GetCharacterByIndex(int index)
    {
        if (_lstSellCharacter.Count <= index) return null;
        return _lstSellCharacter[index];
    }

    void Refresh()
    {
        if (_lstSellCharacter.Count > 0)
        {
            // The grid is reset only when the list was hidden, so adding or removing while it is
            // shown keeps the scroll position.
            var bNeedReset = _goList.activeSelf == false;
            _goAutoSelect.SetActive(false);
            _goList.SetActive(true);

            if (bNeedReset)
            {
                _gridReuse.ResetPosition(_lstSellCharacter.Count);
            }
            else
            {
                _gridReuse.Refresh(_lstSellCharacter.Count);
            }
        }
        else
        {
            _goAutoSelect.SetActive(true);
            _goList.SetActive(false);
        }

        RefreshPriceInfo();
    }

    void RefreshPriceInfo()
    {
        // Summed as a long. Example: two characters priced 1500 and 2500 give 4000, shown with no
        // decimals and with the group separators of the culture from ResourceManager.
        long value = 0;
        for (int ii = 0; ii < _lstSellCharacter.Count; ii++)
        {
            Character character = _lstSellCharacter[ii];
            value += util.GetCharacterResellPrice(character);
        }

        _lblPrice.text = value.ToString("N0", ResourceManager.GetCultureInfo());

        var icon = StringManager.Instance().GetCharacterPriceIco();
        UtilForNGUI.SetTexture2(_texPriceIco, icon);
    }

    void AddSellItem(ITEM_character_small_list item)
    {
        _lstSellCharacter.Add(item._Character);
    }

    void ClearSellItem()
    {
        _lstSellCharacter.Clear();
    }

    /// <summary>
    /// Removes only the first entry with that seq; an unknown seq leaves the list unchanged.
    /// </summary>
    void RemoveSellItem(long seq)
    {
        int idx = -1;
        for (int ii = 0; ii < _lstSellCharacter.Count; ii++)
        {
            if (_lstSellCharacter[ii].seq == seq)
            {
                idx = ii;
                break;
            }
        }
        if (idx != -1)
        {
            _lstSellCharacter.RemoveAt(idx);
        }
    }

    /// <summary>
    /// Only the equipped character is refused; the toast is shown here, so callers just return on
    /// false.
    /// </summary>
    bool ProcessCanAddSellList(ITEM_character_small_list item)
    {
        if (item._Character.seq == GameGlobal.Instance().EquipInfo.character.seq)
        {
            PopupManager.ShowToastID("r_char_buy_error1");
            return false;
        }

        return true;
    }

    /// <summary>
    /// The server returns the seqs it sold. Entries of zero or less are unused slots and are
    /// skipped. Anything still listed is sent again in the next batch while a batch sells
    /// something, so the result toast appears once the list is empty or a batch sold nothing.
    /// </summary>
    public void OnFinishSell(long[] seq)
    {
        // Example: with 13 listed, the first batch sells 10 and the count falls from 13 to 3, so
        // the remaining 3 go out in the next batch.
        int countBefore = _lstSellCharacter.Count;
        for (int ii = 0; ii < seq.Length; ++ii)
        {
            if (seq[ii] <= 0) continue;
            RemoveSellItem(seq[ii]);
        }

        if (_lstSellCharacter.Count > 0 && _lstSellCharacter.Count < countBefore)
        {
            SendResellList();
        }
        else
        {
            long price = 0;
            long.TryParse(_lblPrice.text, out price);

            // The toast shows Inventory._recellValue, which OnButton_btn_sell cleared before the
            // first batch; Refresh then redraws whatever is still unsold.
            price = GameGlobal.Instance().Inventory._recellValue;
            Refresh();

            PopupManager.ShowToastResellResult(price, ITEM_TYPE.ITEM_TYPE_GOLD);
        }
    }

    void SendResellList()
    {
        // Always ten slots. With fewer characters the remaining slots stay 0, and characters past
        // the tenth wait for a later batch sent from OnFinishSell.
        long[] seqList = new long[10];
        for (int ii = 0; ii < _lstSellCharacter.Count; ++ii)
        {
            if (ii >= 10) break;
            seqList[ii] = _lstSellCharacter[ii].seq;
        }
        NetworkProcess.Instance().Send_CG_RESELL_CHARACTER(seqList);
    }

    void OnSellItemClick(ITEM_character_small_list item)
    {
        RemoveSellItem(item._Character.seq);
        // Clicking an item in the sell list hands it back to the character list.
        _guiCharacter._GuiCharacterList.AddCharacter(item._Character);
        Refresh();
    }

    public void OnItemClick(ITEM_character_small_list item)
    {
        if (!ProcessCanAddSellList(item))
            return;

        AddSellItem(item);
        // Removal from the character list uses the item's slot index, so the clicked item must
        // come from that list.
        _guiCharacter._GuiCharacterList.RemoveCharacter(item._SlotIndex);
        Refresh();
    }

    public void OnItemDrop(GUIGodDragDropItem originItem, GUIGodDragDropItem targetItem)
    {
        // Items from the character list are added only when dropped on the large sell target; any
        // other target, or no target, does nothing.
        if (originItem._Type == GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL)
        {
            var itm = originItem as ITEM_character_small_list;
            if (targetItem != null && targetItem._Type == GUIGodDragDropItem.Type.CHARACTER_LARGE_SELL)
            {
                if (itm._Character.seq == GameGlobal.Instance().EquipInfo.character.seq)
                {
                    PopupManager.ShowToastID("r_char_buy_error1");
                    return;
                }

                AddSellItem(itm);
                _guiCharacter._GuiCharacterList.RemoveCharacter(originItem._SlotIndex);
                Refresh();
            }
        }
        else if (originItem._Type == GUIGodDragDropItem.Type.CHARACTER_SMALL_SELL)
        {
            var itm = originItem as ITEM_character_small_list;
            // Sell list items dropped on nothing, or on anything other than the two sell types, go
            // back to the character list.
            if (targetItem == null)
            {
                RemoveSellItem(itm._Character.seq);
                _guiCharacter._GuiCharacterList.AddCharacter(itm._Character);
                Refresh();
            }
            else
            {
                if (targetItem._Type == GUIGodDragDropItem.Type.CHARACTER_LARGE_SELL) return;
                if (targetItem._Type == GUIGodDragDropItem.Type.CHARACTER_SMALL_SELL) return;

                RemoveSellItem(itm._Character.seq);
                _guiCharacter._GuiCharacterList.AddCharacter(itm._Character);
                Refresh();
            }
        }
    }

    void OnButton_btn_sell(GameObject goBtn)
    {
        if (_lstSellCharacter.Count == 0)
        {
            PopupManager.ShowToastID("s_char_buy_select");
            return;
        }

        // Cleared here, before any batch is sent; OnFinishSell reads it for the result toast.
        GameGlobal.Instance().Inventory.ClearCharacterResellValue();

        for (int ii = 0; ii < _lstSellCharacter.Count; ++ii)
        {
            // A등급 이면 팝업 확인
            if ((int)_lstSellCharacter[ii].grade >= (int)CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_4)
            {
                // If any character has CHARACTER_GRADE_TYPE_4 or higher, the sale waits for OK/Cancel
                // confirmation. Cancel leaves the list as it is.
                PopupManager.ShowPopupEx(new PopupInfo
                {
                    popupType = PopupManager.POPUPTYPE.OKCANCEL,
                    message = StringManager.Instance().GetString("s_char_buy_question"),
                    okAction = SendResellList,
                });
                return;
            }
        }

        // No character is at or above CHARACTER_GRADE_TYPE_4, so the first batch goes out without
        // a confirmation popup.
        SendResellList();
    }

    /// <summary>
    /// Button 1 takes grade value 0, button 2 only CHARACTER_GRADE_TYPE_3, and any other number
    /// every grade up to and including CHARACTER_GRADE_TYPE_3.
    /// </summary>
    void ProcessOnButtonSelect(int buttonNum)
    {
        // 선택된 아이템 reset하기
        ClearSellItem();
        // 메인에 장착된 친구 판매 불가 하도록
        long equip_character_seq = GameGlobal.Instance().EquipInfo.character.seq;
        List<int> removeIndexList = new List<int>();
        for (int ii = 0; ii < _guiCharacter._GuiCharacterList._LstCharacter.Count; ++ii)
        {
            Character target_character = _guiCharacter._GuiCharacterList._LstCharacter[ii];

            if (target_character.seq == equip_character_seq) continue; // 장착중인 것은 자동 선택 되지 않도록
            if (target_character._level > 1) continue; // level up한 character은 선택되지 않도록

            if (buttonNum == 1)
            {
                if ((int)target_character.grade != 0) continue;
            }
            else if (buttonNum == 2)
            {
                if (target_character.grade != CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_3) continue;
            }
            else
            {
                if ((int)target_character.grade > (int)CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_3) continue;
            }

            _lstSellCharacter.Add(target_character);

            // 바로 지우면 index가 뒤엉키니 리스트로 보관해서 다시 지우자
            removeIndexList.Add(ii);
        }

        // Sort 한다 ( 큰수 부터 거꾸로 )
        removeIndexList.Sort((lhs, rhs) =>
        {
            // Negating CompareTo gives descending order; equal values return 0.
            var ret = lhs.CompareTo(rhs);
            if (ret != 0)
                return -ret;

            return ret;
        });

        // Example: picks at indices 2, 5 and 7 are removed as 7, 5, 2, so each removal leaves the
        // lower indices in place; only the last removal refreshes the character list.
        for (int ii = 0; ii < removeIndexList.Count; ++ii)
        {
            if (ii < removeIndexList.Count - 1)
            {
                _guiCharacter._GuiCharacterList.RemoveCharacterNoRefresh(removeIndexList[ii]);
            }
            else
            {
                _guiCharacter._GuiCharacterList.RemoveCharacter(removeIndexList[ii]);
                _guiCharacter._GuiCharacterList.RefreshCharacterList(); // 이건 해당 인덱스 이후가 이동이 일어나니까
            }
        }

        Refresh();
    }

    /// <summary>
    /// The three buttons differ only in the filter number they pass on.
    /// </summary>
    void OnButton_btn_auto_select1(GameObject goBtn)
    {
        ProcessOnButtonSelect(1);
    }

    void OnButton_btn_auto_select2(GameObject goBtn)
    {
        ProcessOnButtonSelect(2);
    }

    void OnButton_btn_auto_select3(GameObject goBtn)
    {
        ProcessOnButtonSelect(3);
    }
}
