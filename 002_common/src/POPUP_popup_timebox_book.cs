/*
 * Lists every time box in the book in a reusable grid. OnInitialized loads the list and sizes the
 * grid, the grid calls OnGridItemActive to bind each visible row to its list entry, and tapping a
 * row opens the info popup at that entry within the full list. The close button, back button and
 * back-board taps all close the popup.
 */
using System.Collections.Generic;
using UnityEngine;
public class POPUP_popup_timebox_book : POPUP_Base
{
    class Comp
    {
        public UIGridReuse _gridReuseItem;
    }

    Comp _c = new Comp();
    List<TimeBox> _lstItem = new List<TimeBox>();

    void InitComponent()
    {
        _c._gridReuseItem = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject,"ScrollView/grid"));
        _c._gridReuseItem._Prefab = ResourceManager.Load("Prefab/GUI/TimeBox/ITEM_TIMEBOX_BOOK") as GameObject;
        _c._gridReuseItem.Initialize(OnGridItemActive,false);
        
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        _lstItem = DataManager.instance.GetTimeBoxBookList();

        _c._gridReuseItem.ResetPosition(_lstItem.Count);
    }

    /// <summary>
    /// Called for each row the grid shows. Setting the click callback every time keeps reused rows
    /// pointing at this popup.
    /// </summary>
    void OnGridItemActive(int index, GameObject go)
    {
        TimeBox tb = _lstItem[index];
        ITEM_TimeBoxBook itemBook = util.GetOrAddComponent<ITEM_TimeBoxBook>(go);
        itemBook.Initiazlie(tb);
        itemBook._cbClick = OnItemClick;
    }

    void OnItemClick(TimeBox timeBox)
    {
        // Looked up by id, so the selected index matches the list passed to the info popup.
        int index = _lstItem.FindIndex(x => x._id == timeBox._id);

        POPUP_popup_timebox_info.ARG arg = new POPUP_popup_timebox_info.ARG();
        arg._isBook = true;
        arg._selectedIndex = index;
        arg._lstTimeBox = _lstItem;
        PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.TIMEBOX_INFO, arg = arg });

    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
