/*
 * Toast that shows the player's mileage against a global maximum and animates a progress bar and
 * label from one value to another. OnInitialized takes the starting value from the wallet, or from
 * an optional InitialData argument, and in that case schedules a second Refresh toward the target
 * half a second later. Refresh either draws the value at once or starts CoProcessSliderValue,
 * which eases the gauge, shows the signed change and extends the auto-close timer that Update
 * counts down before closing the popup.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class POPUP_common_toast_luxury : POPUP_Base
{
    UIProgressBar _uiProgressBar;
    GameObject _goBtnLuxuryShop;

    UILabel _lblMileagePoint;
    UILabel _lblChangeMileage;
    UILabel _lblChangeSign;

    GameObject _goEffect;
    Transform _effectScale;

    Animation _aniLuxuryPoint;

    /// <summary>
    /// Sentinel for no auto close. Update skips the countdown at or below it, and at this magnitude
    /// the few seconds CoProcessSliderValue adds are lost to float rounding, so the timer stays
    /// disabled.
    /// </summary>
    const float NOUSE_AUTO_CLOSE_TIME = -1e16f;
    float _autoClosetime = NOUSE_AUTO_CLOSE_TIME;
    bool _isClosing = false;

    /// <summary>
    /// Read once when the component is created; it is the denominator for the slider, the effect
    /// scale and the label.
    /// </summary>
    long _MAX_MILEAGE_VALUE = DataManager.instance._globalDataList[(int)GLOBAL_KEY.MILEAGE_GAUGE_MAX].value;
    float _mileageValue = 0f;
    float _targetMileageValue = NO_USE_TARGET_MILEAGE_VALUE;
    const float NO_USE_TARGET_MILEAGE_VALUE = -1f;
    const float INIT_MILEAGE_VALUE = -1f;
    /// <summary>
    /// Baseline for the change label. It is set only when an animation starts from the reset state
    /// and is cleared only when an animation finishes, so a target replaced mid-animation still
    /// reports the change from the value shown before the first one.
    /// </summary>
    float _beforeProcessMileageValue = INIT_MILEAGE_VALUE;

    void Update()
    {
        if (_isClosing == true)
        {
            return;
        }
        if (_autoClosetime <= NOUSE_AUTO_CLOSE_TIME)
        {
            return;
        }

        // "닫기전까지 안닫힘."
        _autoClosetime -= Time.deltaTime;
        if (_autoClosetime < 0f)
        {
            // Latched so Update does nothing more while the close request is in progress.
            _isClosing = true;
            _effectScale.gameObject.SetActive(false);
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
            return;
        }
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // Reset before the argument check so a popup without InitialData never auto-closes and
        // keeps its shop button.
        _autoClosetime = NOUSE_AUTO_CLOSE_TIME;
        _mileageValue = GameGlobal.Instance().WalletInfo.mileage_value;

        // for except area
        InitialData _initData = (InitialData)_PopupInfo.arg;
        if (_initData != null)
        {
            // A value of 0 makes Update close the popup on its next frame, before the delayed
            // refresh can add time.
            _autoClosetime = _initData.autoCloseTime;
            _mileageValue = _initData.fromMileageValue;

            StartCoroutine(CoDelayRefresh(0.5f, _initData.toMileageValue));
        }
        if (_autoClosetime != NOUSE_AUTO_CLOSE_TIME)
        {
            _goBtnLuxuryShop.SetActive(false);
        }

        Refresh(_mileageValue);
    }

    public class InitialData
    {
        public float autoCloseTime = 0;
        public long fromMileageValue = 0;
        public long toMileageValue = 0;
    }

    IEnumerator CoDelayRefresh(float delay, long toMileageValue)
    {
        yield return new WaitForSeconds(delay);
        Refresh(toMileageValue);
    }

    void InitComponent()
    {
        _uiProgressBar = util.GetComponent<UIProgressBar>(gameObject, "Anchor/PivotAni/progress", false);
        _goBtnLuxuryShop = util.Find(gameObject, "Anchor/PivotAni/btn_luxury", false);
        _lblMileagePoint = util.GetComponent<UILabel>(gameObject, "Anchor/PivotAni/progress/pivotEffect/panel/lblMileage");
        _lblChangeMileage = util.GetComponent<UILabel>(gameObject, "Anchor/PivotAni/luxury_panel/luxury_point/move/Label_point");
        _lblChangeSign = util.GetComponent<UILabel>(gameObject, "Anchor/PivotAni/luxury_panel/luxury_point/move/plus");

        _goEffect = util.Find(gameObject, "Anchor/PivotAni/progress/pivotEffect/panel/eff_black_market_progress", false);
        _goEffect.SetActive(false);
        _effectScale = util.Find(gameObject, "Anchor/PivotAni/progress/pivotEffect/panel/eff_black_market_progress/scale", false).transform;
        _aniLuxuryPoint = util.GetComponent<Animation>(gameObject, "Anchor/PivotAni/luxury_panel/luxury_point");
        UIEventListener.Get(_goBtnLuxuryShop).onClick = OnButton_luxuryShop;
    }

    public void Refresh(float targetMileageValue)
    {
        // Equal values draw the final state directly, with no animation, no change label and no
        // added auto-close time.
        if (_mileageValue == targetMileageValue)
        {
            _lblMileagePoint.text = string.Format("[ec416d]{0}[-] / {1}", _mileageValue, _MAX_MILEAGE_VALUE);
            UtilForNGUI.SetSliderValue(_uiProgressBar, _mileageValue, _MAX_MILEAGE_VALUE);
            return;
        }

        _targetMileageValue = targetMileageValue;
        ShowProcessSlider(0.25f);
    }

    public void ShowProcessSlider(float delay = 0.0f)
    {
        // The name-based form lets StopCoroutine find the instance that was started by name, so a
        // newer target cancels an animation in progress instead of running a second one.
        StopCoroutine("CoProcessSliderValue");
        StartCoroutine("CoProcessSliderValue", delay);
    }

    IEnumerator CoProcessSliderValue(float delay)
    {
        // Returns at once when ShowProcessSlider is called without a pending target from Refresh.
        if (_targetMileageValue == NO_USE_TARGET_MILEAGE_VALUE)
        {
            yield break;
        }

        if (_beforeProcessMileageValue == INIT_MILEAGE_VALUE)
        {
            _beforeProcessMileageValue = _mileageValue;
        }

        // Example: a baseline of 100 and a target of 350 give a change of 250, shown as +250.
        int changeVal = (int)(_targetMileageValue - _beforeProcessMileageValue);
        int autoCloseCalcVal = (int)(_targetMileageValue - _mileageValue);
        // Extra display time is 3.5 s per whole 500 of distance, at least 0.5 s, and the total is
        // capped at 3.5 s; going from 100 to 1200 gives 1100 / 500 = 2, so 7 s, and a timer at 2
        // becomes 9 and is clamped to 3.5. Update keeps shrinking the timer during the delay
        // below.
        float autoCloseTimeIncrease = Mathf.Abs(autoCloseCalcVal / 500) * 3.5f;
        autoCloseTimeIncrease = Mathf.Max(0.5f, autoCloseTimeIncrease);

        _autoClosetime += autoCloseTimeIncrease;
        _autoClosetime = Mathf.Min(_autoClosetime, 3.5f);


        yield return new WaitForSeconds(delay);

        StringBuilder sb = new StringBuilder();
        const float GAUGE_SPEED = 25f;
        float accel = 0f;
        const float ACCEL_SPEED = 25f;
        float fLocalScale = 0f;

        _goEffect.SetActive(true);

        // Each frame moves by GAUGE_SPEED times the frame time plus a growing acceleration; at 60
        // fps the first step is about 0.42 and after one second about 25.4 per frame. The loop
        // overshoots, so the value is snapped to the target afterwards.
        if (_targetMileageValue < _mileageValue)
        {
            while (_targetMileageValue < _mileageValue)
            {
                _mileageValue -= Time.deltaTime * GAUGE_SPEED + accel;
                accel += Time.deltaTime * ACCEL_SPEED;
                UtilForNGUI.SetSliderValue(_uiProgressBar, _mileageValue, _MAX_MILEAGE_VALUE);
                fLocalScale = _mileageValue / _MAX_MILEAGE_VALUE;
                _effectScale.localScale = new Vector3(fLocalScale, 1f, 1f);

                sb.Length = 0;
                sb.AppendFormat("[ec416d]{0}[-] / {1}", (int)_mileageValue, _MAX_MILEAGE_VALUE);
                _lblMileagePoint.text = sb.ToString();
                yield return null;
            }
            _mileageValue = _targetMileageValue;
        }
        else if (_mileageValue < _targetMileageValue)
        {
            while (_mileageValue < _targetMileageValue)
            {
                _mileageValue += Time.deltaTime * GAUGE_SPEED + accel;
                accel += Time.deltaTime * ACCEL_SPEED;
                UtilForNGUI.SetSliderValue(_uiProgressBar, _mileageValue, _MAX_MILEAGE_VALUE);
                fLocalScale = _mileageValue / _MAX_MILEAGE_VALUE;
                _effectScale.localScale = new Vector3(fLocalScale, 1f, 1f);

                sb.Length = 0;
                sb.AppendFormat("[ec416d]{0}[-] / {1}", (int)_mileageValue, _MAX_MILEAGE_VALUE);
                _lblMileagePoint.text = sb.ToString();
                yield return null;
            }
            _mileageValue = _targetMileageValue;
        }

        UtilForNGUI.SetSliderValue(_uiProgressBar, _mileageValue, _MAX_MILEAGE_VALUE);
        fLocalScale = _mileageValue / _MAX_MILEAGE_VALUE;
        _effectScale.localScale = new Vector3(fLocalScale, 1f, 1f);
        sb.Length = 0;
        sb.AppendFormat("[ec416d]{0}[-] / {1}", _mileageValue, _MAX_MILEAGE_VALUE);
        _lblMileagePoint.text = sb.ToString();

        // Clearing both sentinels lets the next Refresh start with a fresh baseline.
        _targetMileageValue = NO_USE_TARGET_MILEAGE_VALUE;
        _beforeProcessMileageValue = INIT_MILEAGE_VALUE;

        _lblChangeMileage.text = changeVal.ToString();
        // A zero change shows as +0; negative values carry their own minus sign from ToString, so
        // the sign label is emptied.
        if (changeVal >= 0)
        {
            _lblChangeSign.text = "+";
        }
        else
        {
            _lblChangeSign.text = string.Empty;
        }
        _aniLuxuryPoint.Play();
    }

    void OnButton_luxuryShop(GameObject goBtn)
    {
        // Opens the shop only when no shop popup root already exists, so repeated clicks do not
        // stack copies.
        POPUP_skillcard_popup_luxury powerExchanger = GUIManager.Instance.GetPopupRoot<POPUP_skillcard_popup_luxury>();
        if (powerExchanger == null)
        {
            PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.LUXURY_SHOP });
        }
    }
}
