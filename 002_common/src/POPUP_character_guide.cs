/*
 * Shows a seven-page character guide where each of seven buttons reveals its own guide image and
 * "on" marker. InitComponent caches each page and marker pair by building the child paths in a
 * loop and binds each button to its handler. Every button handler passes its 1-based number to
 * ProcessBtnClick, which hides all pages before showing the chosen one. Close, the back button and
 * the back board all close the popup.
 */
using System.Text;
using UnityEngine;

public class POPUP_character_guide : POPUP_Base
{
    /// <summary>
    /// Both arrays have 7 slots to match the seven buttons bound below; index i holds page i+1.
    /// </summary>
    private GameObject[] _goGuids = new GameObject[7];
    private GameObject[] _goOn = new GameObject[7];

    void InitComponent()
    {
        StringBuilder sb = new StringBuilder();
        for(int i = 0;i < _goGuids.Length; i++)
        {
            // Resetting Length lets one builder be reused for every path.
            sb.Length = 0;
            // The {0:00} format pads to two digits, so i = 0 gives "img_box/guide_01".
            sb.AppendFormat("img_box/guide_{0:00}", i + 1);
            _goGuids[i] = util.Find(gameObject, sb.ToString());

            sb.Length = 0;
            // The zero here is literal text, so i = 0 gives "Button_01/on". This pattern only
            // yields two digits for pages 1 to 9.
            sb.AppendFormat("Button_0{0}/on", i + 1);
            _goOn[i] = util.Find(gameObject, sb.ToString());
        }

        UIEventListener.Get(util.Find(gameObject, "Button_01")).onClick = OnButton_btn_01;
        UIEventListener.Get(util.Find(gameObject, "Button_02")).onClick = OnButton_btn_02;
        UIEventListener.Get(util.Find(gameObject, "Button_03")).onClick = OnButton_btn_03;
        UIEventListener.Get(util.Find(gameObject, "Button_04")).onClick = OnButton_btn_04;
        UIEventListener.Get(util.Find(gameObject, "Button_05")).onClick = OnButton_btn_05;
        UIEventListener.Get(util.Find(gameObject, "Button_06")).onClick = OnButton_btn_06;
        UIEventListener.Get(util.Find(gameObject, "Button_07")).onClick = OnButton_btn_07;

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        gameObject.SetActive(true);

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    /// <summary>
    /// btnNum is 1-based, so 3 selects index 2. Because every slot is hidden first, exactly one
    /// page and one marker are on afterwards.
    /// </summary>
    void ProcessBtnClick(int btnNum)
    {
        // initialize
        for(int i = 0; i < _goGuids.Length; i++)
        {
            _goGuids[i].SetActive(false);
            _goOn[i].SetActive(false);
        }

        _goGuids[btnNum - 1].SetActive(true);
        _goOn[btnNum - 1].SetActive(true);
    }

    void OnButton_btn_close(GameObject goBtn)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_01(GameObject goBtn)
    {
        ProcessBtnClick(1);
    }

    void OnButton_btn_02(GameObject goBtn)
    {
        ProcessBtnClick(2);
    }

    void OnButton_btn_03(GameObject goBtn)
    {
        ProcessBtnClick(3);
    }

    void OnButton_btn_04(GameObject goBtn)
    {
        ProcessBtnClick(4);
    }

    void OnButton_btn_05(GameObject goBtn)
    {
        ProcessBtnClick(5);
    }

    void OnButton_btn_06(GameObject goBtn)
    {
        ProcessBtnClick(6);
    }

    void OnButton_btn_07(GameObject goBtn)
    {
        ProcessBtnClick(7);
    }
}
