/*
 * Builds the character title list, one row per title type, from the title data in DataManager, and
 * shows it in a reused grid. MakeList groups every title detail by type and picks each group's
 * current entry from what the inventory holds and what is equipped. Refresh orders the groups and
 * redraws the grid. Show runs both, so IsNew works only after Show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GodLib;

public class GUICharacterTitle : MonoBehaviour
{
    /// <summary>
    /// One title type: all its details in map order, plus _curIndex, the position in _lst of the
    /// entry the row shows; it stays 0 when nothing in the group is held or equipped.
    /// </summary>
    public class Data
    {
        public int _type;
        public int _displayOrder;
        public int _curIndex;
        public List<CHARACTER_TITLE_DETAIL_INFO> _lst = new List<CHARACTER_TITLE_DETAIL_INFO>();
    }

    List<Data> _lstData = new List<Data>();
    UIGridReuse _gridReuse = null;

    List<int> _lstNewCharacerTitleID = null;

    private bool _initialized = false;

    void InitComponent()
    {
        _gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "ScrollView/grid"));
        _gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Character/CHARACTER_TITLE_LIST") as GameObject;
        _gridReuse.Initialize(OnGridItemActive, false);
    }

    public void Show()
    {
        if (!_initialized)
        {
            _initialized = true;
            InitComponent();
        }

        MakeList();

        Refresh();
    }

    Data GetData(int type)
    {
        for (int ii = 0; ii < _lstData.Count; ++ii)
        {
            if (_lstData[ii]._type == type) return _lstData[ii];
        }
        return null;
    }

    void MakeList()
    {
        _lstData.Clear();

        List<CHARACTER_TITLE_DETAIL_INFO> lst = new List<CHARACTER_TITLE_DETAIL_INFO>();
        foreach(var v in DataManager.instance._characterTitleInfoMap)
            lst.Add(v.Value);

        for (int ii = 0; ii < lst.Count; ++ii)
        {
            var data = GetData(lst[ii].type);
            if(data == null)
            {
                data = new Data();
                data._type = lst[ii].type;
                data._displayOrder = lst[ii].displayOrder;
                _lstData.Add(data);
            }
            data._lst.Add(lst[ii]);

            bool isCurrent = GameGlobal.Instance().Inventory._hsCharacterTitle.Contains(lst[ii].index);
            if (!isCurrent)
            {
                // new 배지도 체크해줌. 클라에선 응답패킷으로 hsTitles에넣는게 아니라 타이틀리스트에 넣어주고 있기때문
                if (GameGlobal.Instance().Inventory._titleList.Find(x => x.titleID == lst[ii].index) != null)
                {
                    isCurrent = true;
                }
            }

            // When several details of one type are held, the last one in map order wins.
            if (isCurrent)
            {
                // list에서 현재 상태 인덱스 구해놓자
                data._curIndex = data._lst.Count -1;
            }
        }

        // Runs after grouping is complete, so the equipped title overrides whatever the held
        // titles picked.
        for (int ii = 0; ii < _lstData.Count; ++ii)
        {
            for(int ie = 0; ie < _lstData[ii]._lst.Count; ++ie) { 
                bool isCurrent = GameGlobal.Instance().EquipInfo.titleID == _lstData[ii]._lst[ie].index;
                if (isCurrent)
                {
                    _lstData[ii]._curIndex = ie;
                }
            }
        }
    }

    public void Refresh()
    {
        _lstNewCharacerTitleID = GameGlobal.Instance().Inventory.GetNewCharacterTitleList();

        // Groups are ordered first by whether their current entry is in _hsCharacterTitle, then by
        // whether it is in _titleList, and then by ascending _displayOrder.
        _lstData.Sort((lhs, rhs) =>
        {
            int ret = util.BoolCompare(lhs, rhs, x => GameGlobal.Instance().Inventory._hsCharacterTitle.Contains(x._lst[x._curIndex].index));
            if(ret == 0)
                ret = util.BoolCompare(lhs, rhs, x => GameGlobal.Instance().Inventory._titleList.Find(y => y.titleID == x._lst[x._curIndex].index) != null);
            if (ret != 0)
                return ret;

            return lhs._displayOrder.CompareTo(rhs._displayOrder);
        });
        _gridReuse.Refresh(_lstData.Count);
    }

    void OnGridItemActive(int index, GameObject go)
    {
        var data = _lstData[index];
        var itm = util.GetOrAddComponent<ITEM_character_title_list>(go);
        itm.Initialize(this, data);
    }

    public bool IsNew(int titleIndex)
    {
        // Reads the list fetched in Refresh; before the first Refresh it is null.
        return _lstNewCharacerTitleID.Contains(titleIndex);
    }
}
