/*
 * Guide popup with four tabs (equip, enchant, transcend, sell), each paired with a page. Only the
 * selected tab's on state and its page are shown. The popup info's arg picks the starting tab and
 * the tab buttons switch it afterwards; the close button and the back board both close through the
 * popup manager.
 */
using UnityEngine;

public class POPUP_goods_popup_guide : POPUP_Base
{
    private GameObject _goClose;

    /// <summary>
    /// Both arrays are indexed by TAB values, so the enum's 0 to 3 order must match the order
    /// InitComponent fills them in.
    /// </summary>
    private BUTTON_TAB[] _buttonTab = new BUTTON_TAB[4];
    private GameObject[] _goMain = new GameObject[4];

    public TAB _enumTab;

    private void InitComponent()
    {
        _buttonTab[0] = util.GetOrAddComponent<BUTTON_TAB>(gameObject, "tab/tab_equip");
        _buttonTab[1] = util.GetOrAddComponent<BUTTON_TAB>(gameObject, "tab/tab_enchant");
        _buttonTab[2] = util.GetOrAddComponent<BUTTON_TAB>(gameObject, "tab/tab_transcend");
        _buttonTab[3] = util.GetOrAddComponent<BUTTON_TAB>(gameObject, "tab/tab_sell");

        for (int index = 0; index < _buttonTab.Length; index++)
        {
            _buttonTab[index].Initialize();
        }

        UIEventListener.Get(_buttonTab[0].gameObject).onClick = OnButton_btn_equip;
        UIEventListener.Get(_buttonTab[1].gameObject).onClick = OnButton_btn_enchant;
        UIEventListener.Get(_buttonTab[2].gameObject).onClick = OnButton_btn_transcend;
        UIEventListener.Get(_buttonTab[3].gameObject).onClick = OnButton_btn_sell;

        _goMain[0] = util.Find(gameObject, "guide_equip");
        _goMain[1] = util.Find(gameObject, "guide_enchant");
        _goMain[2] = util.Find(gameObject, "guide_transcend");
        _goMain[3] = util.Find(gameObject, "guide_sell");

        _goClose = util.Find(gameObject, "btn_close");
        UIEventListener.Get(_goClose).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok", 0);
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // arg is unboxed to TAB; a boxed value of an unrelated type throws InvalidCastException.
        _enumTab = (TAB)_PopupInfo.arg;
        SetInfo(_enumTab);
    }

    /// <summary>
    /// The tab at the matching index turns on and shows its page, and every other tab turns off; a
    /// value outside 0 to 3 leaves every page hidden.
    /// </summary>
    private void SetInfo(TAB tab)
    {
        for (int i = 0; i < _buttonTab.Length; i++)
        {
            if (tab == (TAB)i)
            {
                _buttonTab[i].SetInfo(true);
                _goMain[i].SetActive(true);
            }
            else
            {
                _buttonTab[i].SetInfo(false);
                _goMain[i].SetActive(false);
            }
        }
    }

    private void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    private void OnButton_btn_equip(GameObject go)
    {
        _enumTab = TAB.EQUIP;
        SetInfo(_enumTab);
    }

    private void OnButton_btn_enchant(GameObject go)
    {
        _enumTab = TAB.ENCHANT;
        SetInfo(_enumTab);
    }

    private void OnButton_btn_transcend(GameObject go)
    {
        _enumTab = TAB.TRANSCEND;
        SetInfo(_enumTab);
    }

    private void OnButton_btn_sell(GameObject go)
    {
        _enumTab = TAB.SELL;
        SetInfo(_enumTab);
    }

    public enum TAB
    {
        EQUIP = 0,
        ENCHANT = 1,
        TRANSCEND = 2,
        SELL = 3,
    }

    /// <summary>
    /// Tab button whose on and off child objects are never shown at the same time.
    /// </summary>
    private class BUTTON_TAB : MonoBehaviour
    {
        private GameObject _goOn;
        private GameObject _goOff;

        public void Initialize()
        {
            Initcomponent();
        }

        private void Initcomponent()
        {
            _goOn = util.Find(gameObject, "on");
            _goOff = util.Find(gameObject, "off");
        }

        public void SetInfo(bool isOn)
        {
            _goOn.SetActive(isOn);
            _goOff.SetActive(!isOn);
        }
    }
}
