/*
 * Shows a two-page guide. The bool passed as the popup argument picks the asset page (true) or the
 * ladder page (false), and the tab buttons switch pages by toggling both page roots and tab states
 * together.
 */
using UnityEngine;
using MLog = GodLib.MLog;

public class POPUP_lobby_popup_ranking_guide : POPUP_Base
{
    Comp _c = new Comp();

    private class Comp
    {
        public UIDefine.BtnTab _tabLadder = new UIDefine.BtnTab();
        public UIDefine.BtnTab _tabAsset = new UIDefine.BtnTab();
        public GameObject _goLadder;
        public GameObject _goAsset;
    }

    void InitComponent()
    {
        _c._tabLadder.Init((util.Find(gameObject, "tab/tab_genius")));
        _c._tabAsset.Init((util.Find(gameObject, "tab/tab_joy")));

        _c._goLadder = util.Find(gameObject, "guide_genius");
        _c._goAsset = util.Find(gameObject, "guide_joy");

        UIEventListener.Get(_c._tabLadder._Go).onClick = this.OnButton_btn_tab_ladder;
        UIEventListener.Get(_c._tabAsset._Go).onClick = this.OnButton_btn_tab_asset;
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = this.OnButton_btn_close;

        _cbClickBackBoard = OnButton_btn_close;

        // Registered by method name, so renaming OnButton_btn_close breaks the back-button
        // binding.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();
        // The cast throws unless arg is a boxed bool, as the ranking popup's guide button passes.
        bool asset = (bool)_PopupInfo.arg;
        SetState(asset);
    }

    void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    /// <summary>
    /// Pages and tabs are toggled in one call, so exactly one page and one tab is on.
    /// </summary>
    void SetState(bool isAsset)
    {
        _c._goLadder.SetActive(!isAsset);
        _c._goAsset.SetActive(isAsset);

        _c._tabLadder.SetOn(!isAsset);
        _c._tabAsset.SetOn(isAsset);
    }

    void OnButton_btn_tab_ladder(GameObject go)
    {
        SetState(false);
    }

    void OnButton_btn_tab_asset(GameObject go)
    {
        SetState(true);
    }
}
