/*
 * Lists one user's match records in the current siege office, each paired with the opponent's
 * record that shares its match key. The user's seq comes from the popup arg. MakeList rebuilds and
 * sorts the pairs, Refresh hands their count to a reusable grid, and the grid calls
 * OnGridItemActive for each visible row. An empty marker shows when no pair exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class POPUP_siege_popup_match_history : POPUP_Base
{
    public class DATA
    {
        public common.dto.match_record _user;
        public common.dto.match_record _enemy;
    }

    private class Comp
    {
        public UIGridReuse _gridReuse;
        public GameObject _goEmpty;
    }

    long _userSeq;
    Comp _c = new Comp();

    List<DATA> _lstData = new List<DATA>();

    void InitComponent()
    {
        _c._gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "ScrollView/grid");
        _c._gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Siege/SIEGE_POPUP_MATCH_HISTORY_LIST") as GameObject;
        // The grid builds rows from the loaded prefab and calls OnGridItemActive with each row's
        // index into _lstData.
        _c._gridReuse.Initialize(OnGridItemActive, false);

        _c._goEmpty = util.Find(gameObject, "empty");

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        // The arg must be a boxed long; unboxing any other type throws InvalidCastException.
        _userSeq = (long)_PopupInfo.arg;

        util.SetEmpty(_c);
        Refresh();
    }

    void MakeList()
    {
        // Cleared first so repeated refreshes do not stack duplicate rows.
        _lstData.Clear();

        SiegeManager sm = SiegeManager.instance;

        //유저 컨트리뷰트
        List<common.dto.match_record> lstNormalUser = sm._curOfficeData._lstMatchRecord.Where(x => x.user_seq == _userSeq && x.win != -1).ToList();
        // Records with win == -1 are excluded before pairing. The opponent is the first record
        // with the same match_key and a different user_seq, and a user record with no such
        // opponent is dropped.
        foreach (common.dto.match_record iter in lstNormalUser)
        {
            //상대
            common.dto.match_record draw = sm._curOfficeData._lstMatchRecord.Find(x => x.user_seq != _userSeq && x.match_key == iter.match_key);
            if (draw != null)
            {
                DATA data = new DATA();
                data._user = iter;
                data._enemy = draw;
                _lstData.Add(data);
            }
        }

        // Ascending by the user's match start time, so the earliest match comes first.
        _lstData.Sort((lhs, rhs) => lhs._user.match_start_time.CompareTo(rhs._user.match_start_time));
    }

    void Refresh()
    {
        MakeList();

        _c._gridReuse.Refresh(_lstData.Count);
        _c._goEmpty.SetActive(_lstData.Count == 0);
    }

    void OnGridItemActive(int index, GameObject go)
    {
        DATA data = _lstData.Get(index);
        ITEM_siege_match_history_list item = util.GetOrAddComponent<ITEM_siege_match_history_list>(go);
        // The number passed to the row is 1-based, so index 0 is shown as 1.
        item.Initialize(data, index + 1);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
