/*
 * Popup that lets the player switch five auto-play options, kept in GameGlobal's
 * userAutoplayOption, and that can open a video recording screen. Awake caches the toggles and
 * wires the handlers. Show copies the stored options into the toggles, and OnOk or OnClose writes
 * them back, sends them to the server and hides the popup. Each toggle's btn child is moved to x =
 * -16 when off and to 19 when on (-16 + 35 × 1).
 */
using System;
using UnityEngine;

public class PopupAutoPlaySetting : MonoBehaviour
{
    /// <summary>
    /// Toggle under option5. Awake leaves it inactive, and only OnButton_btn_record_ios changes its
    /// value.
    /// </summary>
    private UIToggle    _optionIOSRecord;

    /// <summary>
    /// Slot i matches child Option_Tab/option{i}. Slots 0 to 4 hold buyout, betting, loan, skill
    /// and prison, the order that Show and OnOk rely on.
    /// </summary>
    private UIToggle[] _optionToggle = new UIToggle[5];
    /// <summary>
    /// Set by Show; it stays null when Show is called without an argument.
    /// </summary>
    ingame_main _main;


	void Awake()
	{
        for (int i = 0; i < 5; i++)
        {
            _optionToggle[i] = util.GetComponent<UIToggle>(gameObject, string.Format("Option_Tab/option{0}/on_off_bt", i));
            UIEventListener.Get(_optionToggle[i].gameObject).onClick = OnToggle;
        }

        UIEventListener.Get(util.Find(gameObject, "Ok_Button")).onClick    = OnOk;
        UIEventListener.Get(util.Find(gameObject, "title/Close_Icon")).onClick = OnClose;

        // option5 and its children start hidden. Outside China builds, the row and its Button are
        // shown again, while its on_off_bt stays inactive in every build.
        GameObject GoAuto_Button_5 = util.Find(gameObject, "Option_Tab/option5");
        GameObject GoAuto_Button_btn_5 = util.Find(gameObject, "Option_Tab/option5/Button");
        GameObject GoAuto_Button_bton_5 = util.Find(gameObject, "Option_Tab/option5/on_off_bt");
        _optionIOSRecord = GoAuto_Button_bton_5.GetComponent<UIToggle>();
        GoAuto_Button_5.SetActive(false);
        GoAuto_Button_btn_5.SetActive(false);
        GoAuto_Button_bton_5.SetActive(false);

        if (BuildSetting._isChina == false)
        {
            GoAuto_Button_5.SetActive(true);
            GoAuto_Button_btn_5.SetActive(true);
            UIEventListener.Get(util.Find(gameObject, "Option_Tab/option5/Button")).onClick = OnButton_btn_record_android;
        }
	}

    /// <summary>
    /// Must run after Awake, because it reads the toggles cached there. Each option repeats the
    /// same step: load the stored flag, then place the btn knob from it.
    /// </summary>
    public void Show(ingame_main main = null)
    {
        _main = main;
        _optionToggle[0].value = GameGlobal.Instance().userAutoplayOption.autoBuyout;
        util.Find(_optionToggle[0].gameObject, "btn").transform.localPosition = new Vector2((-16 + (35 * Convert.ToInt32(_optionToggle[0].value))), 0);

        _optionToggle[1].value = GameGlobal.Instance().userAutoplayOption.autoBetting;
        util.Find(_optionToggle[1].gameObject, "btn").transform.localPosition = new Vector2((-16 + (35 * Convert.ToInt32(_optionToggle[1].value))), 0);

        _optionToggle[2].value = GameGlobal.Instance().userAutoplayOption.autoLoan;
        util.Find(_optionToggle[2].gameObject, "btn").transform.localPosition = new Vector2((-16 + (35 * Convert.ToInt32(_optionToggle[2].value))), 0);

        _optionToggle[3].value = GameGlobal.Instance().userAutoplayOption.autoSkill;
        util.Find(_optionToggle[3].gameObject, "btn").transform.localPosition = new Vector2((-16 + (35 * Convert.ToInt32(_optionToggle[3].value))), 0);

        _optionToggle[4].value = GameGlobal.Instance().userAutoplayOption.autoPrison;
        util.Find(_optionToggle[4].gameObject, "btn").transform.localPosition = new Vector2((-16 + (35 * Convert.ToInt32(_optionToggle[4].value))), 0);
    }

    void OnToggle(GameObject goToggle)
    {
        if (goToggle.transform.parent != null)
        {
            GameObject goParent = goToggle.transform.parent.gameObject;
            // The index is the last character of the parent's name, so option3 gives 3. This works
            // only while the names end in a single digit from 0 to 4 that matches the array slot.
            int index = System.Convert.ToInt32(goParent.name.Substring(goParent.name.Length-1));

            util.Find(goToggle, "btn").transform.localPosition = new Vector2((-16 + (35 * Convert.ToInt32(_optionToggle[index].value))), 0);
        }
    }

    /// <summary>
    /// All five values are stored in the global option object before Send_CG_AUTOPLAY_OPTION is
    /// called. The argument is never read, which lets OnClose pass null.
    /// </summary>
    void OnOk(GameObject goBtn)
    {
        GameGlobal.Instance().userAutoplayOption.autoBuyout     = _optionToggle[0].value;
        GameGlobal.Instance().userAutoplayOption.autoBetting    = _optionToggle[1].value;
        GameGlobal.Instance().userAutoplayOption.autoLoan       = _optionToggle[2].value;
        GameGlobal.Instance().userAutoplayOption.autoSkill      = _optionToggle[3].value;
        GameGlobal.Instance().userAutoplayOption.autoPrison     = _optionToggle[4].value;

        NetworkProcess.Instance().Send_CG_AUTOPLAY_OPTION();
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closing does not discard changes: it hides the popup and then runs OnOk, so the current
    /// toggle states are saved and sent as well.
    /// </summary>
    void OnClose(GameObject goBtn)
    {
        gameObject.SetActive(false);
        OnOk(null);
    }

    void OnButton_btn_record_android(GameObject go)
    {
        if (BuildSetting._isChina == false)
        {
            GPGSController.instance.LaunchVideoRecordUI();
        }
    }

    /// <summary>
    /// Flips the saved IOS_RECORD preference between 0 and 1 (a missing key counts as 0), mirrors
    /// it in the toggle and its knob, then updates the recording UI on _main. Show must have
    /// received a non-null main before this runs.
    /// </summary>
    void OnButton_btn_record_ios(GameObject go)
    {
        if (PlayerPrefs.GetInt("IOS_RECORD", 0) == 1)
        {
            PlayerPrefs.SetInt("IOS_RECORD", 0);
            _optionIOSRecord.value = false;
        }
        else
        {
            PlayerPrefs.SetInt("IOS_RECORD", 1);
            _optionIOSRecord.value = true;
        }
        util.Find(_optionIOSRecord.gameObject, "btn").transform.localPosition = new Vector2((-16 + (35 * Convert.ToInt32(_optionIOSRecord.value))), 0);
        if (_main.IOSRecord != null)
        {
            _main.IOSRecord.ShowUI(_optionIOSRecord.value);
        }
    }
}
