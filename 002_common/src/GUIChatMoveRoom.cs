/*
 * Popup where the player types a chat room number. Submitting parses it as an integer, joins that
 * room through ChatManager and then closes with an out-animation. Show plays the in-animation,
 * shows the highest room number as a hint, and hooks the back button. It also starts CoSticker,
 * which moves the panel between a top and a center pivot as the input gains or loses focus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIChatMoveRoom : MonoBehaviour
{
    private GameObject _goBtnOK;
    private UIInput _uiInput;
    private UILabel _lblRoomInfo;
    private bool _isInputSelected;
    private Transform _pivotTop;
    private Transform _pivotCenter;
    private SpringPosition _springPos;
	
    private void InitComponent()
    {        
        this._goBtnOK = util.Find(this.gameObject, "Anchor/moveObj/btn_ok", false);
        this._uiInput = util.GetComponent<UIInput>(this.gameObject, "Anchor/moveObj/insert/Input", false);
        this._lblRoomInfo = util.GetComponent<UILabel>(this.gameObject, "Anchor/moveObj/insert/label", false);
        this._pivotTop = util.Find(this.gameObject, "AnchorTop/PivotTop", false).transform;
        this._pivotCenter = util.Find(this.gameObject, "Anchor/PivotCenter", false).transform;
        this._springPos = util.GetComponent<SpringPosition>(this.gameObject, "Anchor/moveObj", false);

        // 입력창에서 엔터 이벤트 설정
        this._uiInput.onSubmit = new List<EventDelegate> { new EventDelegate(this.OnSubmit) };

        UIEventListener.Get(this._goBtnOK).onClick = this.OnButton_btn_ok;

        UIEventListener.Get(util.Find(this.gameObject, "Anchor/moveObj/btn_close", false)).onClick = this.OnButton_btn_close;
    }

    public void Initialize()
    {
        this.InitComponent();
    }

    private void OnSubmit()
    {
        int roomID = -1;
        
        // Text that does not parse shows an error toast and leaves the popup open.
        if (int.TryParse(this._uiInput.value, out roomID) == false)
        {
            PopupManager.ShowToastID("r_error_number");
            return;
        }
        else
        {
            ChatManager.Instance.JoinRoom(roomID);
        }

        this.Close();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        this.GetComponent<Animation>().Play("common_popup_in");

        int maxRoomID = ChatManager.Instance.GetMaxRoomID();

        // A result of -1 from GetMaxRoomID shows an error string instead of the room range.
        if (maxRoomID == -1)
        {
            this._lblRoomInfo.text = StringManager.Instance().GetString("r_chat_error6");
        }
        else
        {
            string broadcast = StringManager.Instance().GetString("s1934");
            this._lblRoomInfo.text = string.Format(broadcast, maxRoomID);
        }

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        

        this.StopCoroutine("CoSticker");
        this.StartCoroutine("CoSticker");
    }
    private IEnumerator CoSticker()
    {
        while (true)
        {
            // While focus is unchanged, this waits one frame before recording it. Focused input
            // sends the spring target to the top pivot; unfocused input sends it to the center.
            if (this._uiInput.isSelected == this._isInputSelected) yield return null;
            this._isInputSelected = this._uiInput.isSelected;

            if (this._isInputSelected)
            {
                this._springPos.target = this._pivotTop.position;
            }
            else
            {
                this._springPos.target = this._pivotCenter.position;
            }

            // Enabling the SpringPosition starts the move toward the new target.
            this._springPos.enabled = true;
            yield return null;
        }
    }

    private void OnButton_btn_ok(GameObject go)
    {
        this.OnSubmit();
    }

    /// <summary>
    /// Stops CoSticker so the panel no longer moves, then restarts CoClose so only one copy runs.
    /// </summary>
    private void Close()
    {
        this.StopCoroutine("CoSticker");
        this.StopCoroutine("CoClose");
        this.StartCoroutine("CoClose");
    }
    private IEnumerator CoClose()
    {
        yield return StartCoroutine(
            util.WaitAnimation(GetComponent<Animation>(), "common_popup_out")
            );

        this.gameObject.SetActive(false);
    }

    private void OnButton_btn_close(GameObject go)
    {
        this.Close();
    }
}
