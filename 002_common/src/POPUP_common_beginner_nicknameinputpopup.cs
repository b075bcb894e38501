/*
 * Runs the nickname and gender step of character creation as a two-state popup. In INPUT the
 * player types a name and picks a gender toggle; OK validates the name and switches to CONFIRM,
 * which shows the name back. A second OK sends the create-user request with that name, the
 * character chosen in GUIcharcreate and the gender code. OnFinishNickNameInput then either
 * advances character creation and closes, or returns to INPUT with an empty field. While the popup
 * is open, the CoSticker coroutine moves the panel toward a top pivot whenever the text field has
 * focus.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class POPUP_common_beginner_nicknameinputpopup : POPUP_Base
{
    public struct ARG
    {
        public GameGlobal.SCENE _SceneType;
    }

    private ARG _arg; // 이 팝업의 인자

    private GameObject _goBtnOK; // 확인, 구매 버튼
    private GameObject _goBtnClose;
    private GameObject _goInsertNick;
    private GameObject _goConfirmNick;
    private UIInput _input;
    private UILabel _lblNick;

    private STATE _state;
    private bool _isInputSelected;
    private Transform _pivotTop;
    private Transform _pivotCenter;
    private SpringPosition _springPos;

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        StopCoroutine("CoSticker");
        StartCoroutine("CoSticker");


        // The cast expects the opener to have passed an ARG in the popup info.
        _arg = (ARG)_PopupInfo.arg;
        util.Unused(_arg);

        // The back-board click callback is left null here, where the other popups in this set
        // assign their close handler to it.
        _cbClickBackBoard = null;

        // Entering INPUT also clears the text field and plays the in-animation.
        SetState(STATE.INPUT);

        // Preselects the toggle whose index equals the owner's stored sex code and copies that
        // code into select_sex. A code outside 0 to 2 checks no toggle and leaves select_sex at 0.
        int enable_sex = GameGlobal.Instance().OwnerInfo.sex;
        for (int i = 0; i < _tgSelectSex.Length; i++)
        {
            if (i == enable_sex)
            {
                _tgSelectSex[i].value = true;
                select_sex = i;
            }
        }
    }

    private GameObject _goRadio;
    /// <summary>
    /// The index of each toggle is the gender code that is sent, and it matches the codes set by
    /// the three click handlers.
    /// </summary>
    UIToggle[] _tgSelectSex = new UIToggle[3];

    private void InitComponent()
    {
        _goBtnClose = util.Find(gameObject, "Anchor/moveObj/btn_close");
        _goBtnOK = util.Find(gameObject, "Anchor/moveObj/btn_ok");
        _goInsertNick = util.Find(gameObject, "Anchor/moveObj/nickname/insert_nick");
        _goConfirmNick = util.Find(gameObject, "Anchor/moveObj/check_nick");
        _input = util.GetComponent<UIInput>(gameObject, "Anchor/moveObj/nickname/insert_nick/Input");
        _lblNick = util.GetComponent<UILabel>(gameObject, "Anchor/moveObj/check_nick/title_label");
        _pivotTop = util.Find(gameObject, "AnchorTop/PivotTop").transform;
        _pivotCenter = util.Find(gameObject, "Anchor/PivotCenter").transform;
        _springPos = util.GetComponent<SpringPosition>(gameObject, "Anchor/moveObj");
        _goRadio = util.Find(gameObject, "Anchor/moveObj/nickname/radio");
        // The child paths do not follow index order: index 0 (code 0, woman) is "02", index 1
        // (code 1, man) is "01", and index 2 (code 2) is "03".
        _tgSelectSex[0] = util.GetComponent<UIToggle>(gameObject, "Anchor/moveObj/nickname/radio/02");
        _tgSelectSex[1] = util.GetComponent<UIToggle>(gameObject, "Anchor/moveObj/nickname/radio/01");
        _tgSelectSex[2] = util.GetComponent<UIToggle>(gameObject, "Anchor/moveObj/nickname/radio/03");
        UIEventListener.Get(_tgSelectSex[0].gameObject).onClick = Onbutton_btn_woman;
        UIEventListener.Get(_tgSelectSex[1].gameObject).onClick = Onbutton_btn_man;
        UIEventListener.Get(_tgSelectSex[2].gameObject).onClick = Onbutton_btn_noone;
        UIEventListener.Get(_goBtnClose).onClick = OnButton_btn_close;
        UIEventListener.Get(_goBtnOK).onClick = OnButton_btn_ok;
    }

    /// <summary>
    /// While the input is focused, the spring target is the top pivot's position, and otherwise the
    /// center pivot's position. The spring is re-enabled after each target change so that it
    /// animates to the target.
    /// </summary>
    private IEnumerator CoSticker()
    {
        while (true)
        {
            if (_input.isSelected == _isInputSelected)
            {
                yield return null;
            }
            _isInputSelected = _input.isSelected;
            if (_isInputSelected == true)
            {
                _springPos.target = _pivotTop.position;
            }
            else
            {
                _springPos.target = _pivotCenter.position;
            }
            _springPos.enabled = true;
            yield return null;
        }
    }

    private enum STATE
    {
        INPUT,
        CONFIRM
    }

    /// <summary>
    /// The in-animation replays on every state change. In INPUT the name field and gender radio are
    /// shown. In CONFIRM the confirm label and the close button are shown, and the close button
    /// serves as the way back.
    /// </summary>
    private void SetState(STATE state)
    {
        _state = state;
        GetComponent<Animation>().Play("common_popup_in");

        _goInsertNick.SetActive(_state == STATE.INPUT);
        _goRadio.SetActive(_state == STATE.INPUT);

        _goBtnClose.SetActive(_state == STATE.CONFIRM);
        _goConfirmNick.SetActive(_state == STATE.CONFIRM);

        switch (_state)
        {
            case STATE.INPUT:
                // Going back to INPUT from a cancel or a failed request always starts from an
                // empty field.
                _input.value = string.Empty;
                break;
            case STATE.CONFIRM:
                // CONFIRM shows the raw field value, which is also the value sent later.
                _lblNick.text = _input.value;
                break;
        }
    }

    /// <summary>
    /// Returns true only when the name passes three checks in order, and shows a toast for the
    /// first one that fails. First, the length must be 2 to 12 characters, where placeholder text
    /// counts as empty: "a" fails with s1947 and "ab" passes. Second, no character may come from
    /// the forbidden list. Third, StringManager's nickname filter must have nothing to report.
    /// </summary>
    private bool ProcessCheckNick()
    {
        string inputNick = _input.value;
        if (inputNick == _input.defaultText)
        {
            inputNick = string.Empty;
        }
        if (inputNick.Length < 2 || inputNick.Length > 12)
        {
            PopupManager.ShowToastID("s1947");
            return false;
        }

        // The forbidden characters are punctuation and symbols, space, ideographic space, tab,
        // newline and a control character. '@' appears twice, which only repeats the check.
        char[] dumpToken = { '[', ']', '\u001F', '/', '`', '~', '|', '(', ')', '#', '@', '+', '-', '^', '_', '\"', '\'', '\\', '\n', '%', '!', '*', '@', '&', '=', ' ', '　', ':', '<', '>', '\t' };
        for (int i = 0; i < dumpToken.Length; ++i)
        {
            // This check reads the raw field value, not inputNick.
            if (_input.value.Contains(dumpToken[i]) == false)
            {
                continue;
            }
            PopupManager.ShowToastID("ERROR_FILTER_STRING", dumpToken[i].ToString());
            return false;
        }
        string tempDumpString = StringManager.Instance().FilterNickName(inputNick);
        // Any non-empty result from the filter counts as a rejection, and that text is shown in
        // the toast.
        if (tempDumpString.Equals(string.Empty) == false)
        {
            PopupManager.ShowToastID("ERROR_FILTER_STRING", tempDumpString);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses only the first shop entry for the nickname-change item type. It returns null when the
    /// list is empty or that entry's saleType is 0.
    /// </summary>
    private SHOP_INFO GetShopInfo()
    {
        var shopList = DataManager.instance.GetShopList(Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME);
        if (shopList.Count == 0)
        {
            return null;
        }

        var shopInfo = shopList[0];
        if (shopInfo.saleType == 0)
        {
            return null;
        }
        return shopInfo;
    }

    /// <summary>
    /// When there is no sellable entry, it shows toast s1941 and returns long.MaxValue, so that no
    /// cash total can cover the price.
    /// </summary>
    private long GetPriceNickNameChange()
    {
        var shopList = DataManager.instance.GetShopList(Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME);
        if (shopList.Count == 0)
        {
            PopupManager.ShowToastID("s1941");
            return long.MaxValue;
        }

        var shopInfo = shopList[0];
        if (shopInfo.saleType == 0)
        {
            PopupManager.ShowToastID("s1941");
            return long.MaxValue;
        }
        return shopInfo.sell_value;
    }

    private bool ProcessCanSendBuyNick()
    {	// 유저의 캐쉬를 확인한다
        // The cash check runs only when the player owns no nickname-change item. Owning one or
        // more always passes.
        int changeNickItemCount = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME);
        if (changeNickItemCount <= 0)
        {
            long price = GetPriceNickNameChange();
            // Cash is the sum of both wallet fields. For example, with a price of 100 and cash of
            // 40 + 50 = 90, the check fails with r_low_cash.
            long userCash = GameGlobal.Instance().WalletInfo.cash_p_value + GameGlobal.Instance().WalletInfo.cash_value;
            if (price > userCash)
            {
                PopupManager.ShowToastID("r_low_cash");
                return false;
            }
        }
        return true;
    }

    public void OnFinishNickNameInput(bool isSuccess)
    {
        // On success, the scene message is flagged as having received the login user info before
        // the popup closes.
        if (isSuccess == true)
        {
            var message = GameGlobal.Instance().currentSceneMsg as CreateSceneMessage;
            message._Received_GC_LOGIN_USER_INFO = true;

            if (BuildSetting._isChina == false)
            {
                int mnc = 0;
                int.TryParse(DradevoController.instance.GetMCC(), out mnc);
                NationalFlagInfo nationInfo = DataManager.instance.GetNationalFlagInfo(mnc);
                if (nationInfo.mcc == 0)
                {
                    nationInfo = DataManager.instance.GetNationalFlagInfo(DradevoController.instance.GetCountryCode());
                    mnc = nationInfo.mcc;
                }
            }

            // GUIcharcreate is advanced only when it is present on the current root UI.
            var charcreate = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcharcreate>();
            if (charcreate != null)
            {
                charcreate.NextStep();
            }

            Close();
            return;
        }
        // On failure, the popup shows s1948 and returns to INPUT, which also clears the typed
        // name.
        PopupManager.ShowToastID("s1948");
        SetState(STATE.INPUT);
    }

    private void OnButton_btn_ok(GameObject go)
    {
        switch (_state)
        {
            case STATE.INPUT:
                if (ProcessCheckNick())
                {
                    SetState(STATE.CONFIRM);
                }
                break;
            // Sends the name still held in the input field together with the selected gender.
            case STATE.CONFIRM:
                {
                    var charcreate = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcharcreate>();
                    // The popup stays in CONFIRM after sending. It leaves that state only when
                    // OnFinishNickNameInput is called.
                    NetworkProcess.Instance().Send_CG_CREATE_USER(_input.value, charcreate._selectChar, select_sex);
                }
                break;
        }
    }

    /// <summary>
    /// This does not close the popup. It only goes back from CONFIRM to INPUT and clears the name.
    /// </summary>
    private void OnButton_btn_close(GameObject go)
    {
        SetState(STATE.INPUT);
    }

    private void Close()
    {
        // The coroutine is stopped before the popup is handed back to PopupManager.
        StopCoroutine("CoSticker");
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    /// <summary>
    /// Starts at 0, takes the preselected toggle's code on init, and changes when a gender button
    /// is clicked.
    /// </summary>
    private int select_sex;

    /// <summary>
    /// The codes match the toggle indices: 0 is woman, 1 is man and 2 is none.
    /// </summary>
    private void Onbutton_btn_woman(GameObject btn_obj)
    {
        select_sex = 0;
    }

    private void Onbutton_btn_man(GameObject btn_obj)
    {
        select_sex = 1;
    }

    private void Onbutton_btn_noone(GameObject btn_obj)
    {
        select_sex = 2;
    }
}
