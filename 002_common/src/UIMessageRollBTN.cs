/*
 * Controls the roll button, whose gauge swings up and down while it is held; the gauge position at
 * release sets the roll value. Awake finds one child variant per BTN_TYPE along with its gauge
 * slider and leader-line object. VisibleUIRollBTN_Type then makes one variant current. PressRoll
 * enlarges the button and arms Update, which bounces the gauge between 0.15 and 0.67 and scrubs
 * the leader-line animation to match. ReleaseRoll calls ThrowDice, which turns the gauge into a
 * 0–100 percent for OnDiceButton. The class also runs the second-dice switch buttons:
 * EnableChangeButton and _isSecond decide which of them are visible, and their clicks send
 * change-dice requests.
 */
using UnityEngine;
using GodLib;

public class UIMessageRollBTN : MonoBehaviour
{
    /// <summary>
    /// The values index the three parallel arrays below, and MAX is their length.
    /// </summary>
    public enum BTN_TYPE
    {
        DOUBLE = 0,
        FORTUNE,
        MISERY,
        TRIPLE,
        SINGLE,
        SECOND,
        MAX
    }

    /// <summary>
    /// Speed multiplier for the gauge. Each second it moves (0.67 − 0.15) × 0.65 ≈ 0.338, so one
    /// sweep between the bounds takes about 1.54 seconds.
    /// </summary>
    public float _velocity = 0.65f;

    GameObject _rollBtn;
    GameObject _btnLock;

    GameObject[] _btnList = new GameObject[(int)BTN_TYPE.MAX];
    UISlider[] _progressBarList = new UISlider[(int)BTN_TYPE.MAX];
    GameObject[] _progressEffectList = new GameObject[(int)BTN_TYPE.MAX];

    GameObject _btnRoll;
    /// <summary>
    /// Chosen by VisibleUIRollBTN_Type. PressRoll, Update and ThrowDice use them directly, so a
    /// variant must be selected before a press starts.
    /// </summary>
    UISlider _curProgressBar;
    GameObject _curProgressEffect;
    private bool _directionUp;
    private ingame_main _main;
    /// <summary>
    /// Gauge bounds. ThrowDice maps 0.15 to 0 percent and 0.67 to 100 percent.
    /// </summary>
    private float _minProgrssValue = 0.15f;
    private float _maxProgrssValue = 0.67f;
    /// <summary>
    /// The button takes the click pair while held and the normal pair otherwise. The x component of
    /// each scale is also passed to the particle scaler.
    /// </summary>
    public Vector3 clickPos = new Vector3(500, 220f, 0f);
    public Vector3 clickScale = new Vector3(1.2f, 1.2f, 0f);
    public Vector3 normalPos = new Vector3(555, 190f, 0f);
    public Vector3 normalScale = new Vector3(0.7f, 0.7f, 0f);

    /// <summary>
    /// _rollBtnPress arms Update. The key and mouse flags record which input started the press, so
    /// the other input is ignored until that press is released.
    /// </summary>
    bool _rollBtnPress = false;
    bool _pressKey = false;
    bool _pressMouse = false;

    private ParticleSystemStartSize _particleSystemStartSize;

    public bool IsActive
    {
        get { return _rollBtn.activeSelf; }
    }

    void Awake()
    {
        // Finds the main controller through the object named "MainMessage", which must exist when
        // Awake runs.
        _main = GameObject.Find("MainMessage").GetComponent<ingame_main>();

        _rollBtn = gameObject;

        _particleSystemStartSize = gameObject.GetComponent<ParticleSystemStartSize>();

        _btnLock = util.FindChildRecursive(_rollBtn.transform, "lock_roll", false).gameObject;

        // Looks up each variant by its child name. Triple and single also get their skill effect
        // attached.
        for (int i = 0; i < (int)BTN_TYPE.MAX; ++i)
        {
            switch ((BTN_TYPE)i)
            {
                case BTN_TYPE.DOUBLE:
                {
                    _btnList[i] = util.Find(_rollBtn, "double");
                }
                break;
                case BTN_TYPE.FORTUNE:
                {
                    _btnList[i] = util.Find(_rollBtn, "fortune");
                }
                break;
                case BTN_TYPE.MISERY:
                {
                    _btnList[i] = util.Find(_rollBtn, "misery");
                }
                break;
                case BTN_TYPE.TRIPLE:
                {
                    _btnList[i] = util.Find(_rollBtn, "triple");

                    util.AddChild(_btnList[i], ResourceManager.Load<GameObject>("Effect/Prefab/skill/eff_skill_Triple"));
                }
                break;
                case BTN_TYPE.SINGLE:
                {
                    _btnList[i] = util.Find(_rollBtn, "single");

                    util.AddChild(_btnList[i], ResourceManager.Load<GameObject>("Effect/Prefab/skill/eff_skill_Single"));
                }
                break;
                case BTN_TYPE.SECOND:
                {
                    _btnList[i] = util.Find(_rollBtn, "second");

                }
                break;
                default:
                {
                    _btnList[i] = null;
                }
                break;
            }

            // Every variant found must have a "gauge" slider and a "leader_line" child, or this
            // lookup fails.
            if (_btnList[i] != null)
            {
                _progressBarList[i] = util.Find(_btnList[i], "gauge").GetComponent<UISlider>();
                _progressEffectList[i] = util.Find(_btnList[i], "leader_line");
            }
        }

        #region 신통치 않은 주사위 버튼부분

        // The selector prefab is created through Initialize before its three buttons are looked up
        // inside the instance.
        PrefabInstance prefab = util.GetComponent<PrefabInstance>(gameObject, "btn_selcet/btn_selcet");
        prefab.Initialize();

        _goBtnDis = util.Find(prefab.Instance, "btn_select_dis");
        _goBtnMain = util.Find(prefab.Instance, "btn_select_main");
        _goBtnSecond = util.Find(prefab.Instance, "btn_select_second");

        UIEventListener.Get(_goBtnDis).onClick = OnButton_btn_disable;
        UIEventListener.Get(_goBtnMain).onClick = OnButton_btn_change_main;
        UIEventListener.Get(_goBtnSecond).onClick = OnButton_btn_change_second;

        // The selector starts on its disabled button; the tutorial hides even that one.
        _goBtnDis.SetActive(true);
        _goBtnMain.SetActive(false);
        _goBtnSecond.SetActive(false);

        if (StorymodeManager.Instance._isTutorial == true)
        {
            _goBtnDis.SetActive(false);
        }

        #endregion
    }
    /// <summary>
    /// In autoplay, requests to show the button are ignored, but hiding still goes through. Every
    /// call resets the button to its normal size and position.
    /// </summary>
    public void VisibleUIRollBTN(bool active, BTN_TYPE btnType)
    {
        if (_main.IsAutoPlay && active)
            return;

        VisibleUIRollBTN_Type(btnType);

        _rollBtn.transform.localPosition = normalPos;
        _rollBtn.transform.localScale = normalScale;
        _particleSystemStartSize.SetScale(normalScale.x);
        _rollBtn.SetActive(active);
    }

    /// <summary>
    /// While second-dice mode is on, a DOUBLE request shows the SECOND variant instead. Switching
    /// resets the gauge and cancels any press in progress.
    /// </summary>
    public void VisibleUIRollBTN_Type(BTN_TYPE btnType)
    {
        if (_main.IsAutoPlay)
        {
            return;
        }

        if(_isSecond && btnType == BTN_TYPE.DOUBLE)
        {
            btnType = BTN_TYPE.SECOND;
        }

        for (int i = 0; i < (int)BTN_TYPE.MAX; ++i)
        {
            if (_btnList[i] == null)
            {
                continue;
            }

            if (i == (int)btnType)
            {
                _btnList[i].SetActive(true);

                _curProgressBar = _progressBarList[i];
                _curProgressEffect = _progressEffectList[i];
                _btnRoll = util.Find(_btnList[i], "btn_roll");
            }
            else
            {
                _btnList[i].SetActive(false);
            }
        }

        Clear();

        if (_rollBtnPress == true)
        {
            Cancel();

            _rollBtnPress = false;
        }
    }

    /// <summary>
    /// Resets only the gauge and leader line. Cancel does the same and also stops the sound and
    /// restores the button's size.
    /// </summary>
    private void Clear()
    {
        _directionUp = true;

        if (_curProgressBar != null)
        {
            _curProgressBar.value = _minProgrssValue;
        }

        if (_curProgressEffect != null)
        {
            _curProgressEffect.SetActive(false);
        }
    }

    private void Cancel()
    {
        SoundManager.instance.StopEffect();

        _directionUp = true;

        _rollBtn.transform.localPosition = normalPos;
        _rollBtn.transform.localScale = normalScale;
        _particleSystemStartSize.SetScale(normalScale.x);

        if (_curProgressBar != null)
        {
            _curProgressBar.value = _minProgrssValue;
        }

        if (_curProgressEffect != null)
        {
            _curProgressEffect.SetActive(false);
        }
    }

    void LateUpdate()
    {

    }

    /// <summary>
    /// Runs only during a press. A mouse press is cancelled once the UI hit is no longer the roll
    /// button. During the in-game tutorial, a hit on an object whose name contains "Blocker" does
    /// not cancel it. A cancel also re-evaluates the charm button and cancels the scroll. Keyboard
    /// presses skip this check.
    /// </summary>
    void Update()
    {
        if (_rollBtnPress == false)
        {
            return;
        }

        if (_pressKey == false && (UICamera.lastHit.collider == null || UICamera.lastHit.collider.gameObject != _btnRoll))
        {
            if (GameGlobal.Instance().isIngameTutorial == false || UICamera.lastHit.collider == null || UICamera.lastHit.collider.gameObject.name.Contains("Blocker") == false)
            {
                Cancel();

                _rollBtnPress = false;

                if (_main.UIMsgCharm != null)
                {
                    _main.UIMsgCharm.ToggleActive(true);
                }

                if (_main.UIMsgScroll != null)
                {
                    _main.UIMsgScroll.Cancel();
                }

                return;
            }
        }
        
        // The step scales with frame time. At 60 fps it is 0.52 × 0.0167 × 0.65 ≈ 0.0056 per
        // frame.
        float velocity = (_maxProgrssValue - _minProgrssValue) * Time.deltaTime * _velocity;

        if (_directionUp == true)
        {
            _curProgressBar.value += velocity;
        }
        else
        {
            _curProgressBar.value -= velocity;
        }

        // Normalised gauge position. For example, 0.41 gives (0.41 − 0.15) / 0.52 = 0.5.
        float leaderLineTime = (_curProgressBar.value - _minProgrssValue) / (_maxProgrssValue - _minProgrssValue);

        // At either bound the gauge is clamped and reversed, and the roll sound replays each time
        // it reaches the bottom.
        if (_curProgressBar.value >= _maxProgrssValue)
        {
            _directionUp = false;

            _curProgressBar.value = _maxProgrssValue;

            leaderLineTime = 1f;
        }
        else if(_curProgressBar.value <= _minProgrssValue)
        {
            SoundManager.instance.Play(new SoundInfo() { isBGM = false, soundName = "Sound/FX_Btn_Roll" });

            _directionUp = true;

            _curProgressBar.value = _minProgrssValue;

            leaderLineTime = 0f;
        }

        // The clip speed is 0 (set in PressRoll), so setting normalizedTime directly positions the
        // leader line to match the gauge.
        _curProgressEffect.GetComponent<Animation>()["btn_roll_gauge_leader_line"].normalizedTime = leaderLineTime;
    }

    /// <summary>
    /// Ignored while a press is already running or while the lock overlay is visible. It enlarges
    /// the button, starts the paused leader-line clip, and turns the charm button off and cancels
    /// the scroll for the duration of the hold.
    /// </summary>
    private void PressRoll()
    {
        if (_rollBtnPress == true || _btnLock.activeSelf == true)
        {
            return;
        }

        Clear();

        _rollBtn.transform.localPosition = clickPos;
        _rollBtn.transform.localScale = clickScale;
        _particleSystemStartSize.SetScale(clickScale.x);

        _rollBtnPress = true;

        _curProgressEffect.SetActive(true);
        _curProgressEffect.GetComponent<Animation>().Play("btn_roll_gauge_leader_line");
        _curProgressEffect.GetComponent<Animation>()["btn_roll_gauge_leader_line"].speed = 0.0f;

        SoundManager.instance.Play(new SoundInfo() { isBGM = false, soundName = "Sound/FX_Btn_Roll" });

        if (_main.UseDummyServer)
        {
            _main.DummyServer.RollBtnPress();
        }

        if (_main.UIMsgCharm != null)
        {
            _main.UIMsgCharm.ToggleActive(false);
        }

        if (_main.UIMsgScroll != null)
        {
            _main.UIMsgScroll.Cancel();
        }
    }

    /// <summary>
    /// Only a release after a successful press throws. A release after a cancel does nothing.
    /// </summary>
    private void ReleaseRoll()
    {
        if (_rollBtnPress == false)
        {
            return;
        }

        SoundManager.instance.StopEffect();

        ThrowDice();
    }

    /// <summary>
    /// The keyboard path is ignored while the mouse flag is set; the mouse handlers below do the
    /// reverse.
    /// </summary>
    private void OnPressKeyboard()
    {
        if (_pressMouse == true)
        {
            return;
        }

        _pressKey = true;

        PressRoll();
    }

    private void OnReleaseKeyboard()
    {
        if (_pressMouse == true)
        {
            return;
        }

        _pressKey = false;

        ReleaseRoll();
    }

    private void OnPress()
    {
        if (_pressKey == true)
        {
            return;
        }

        _pressMouse = true;

        PressRoll();
    }

    private void OnRelease()
    {
        if (_pressKey == true)
        {
            return;
        }

        _pressMouse = false;

        ReleaseRoll();
    }

    /// <summary>
    /// A forced throw uses Random.Range(0, 100) on ints, which gives 0 to 99. Otherwise the gauge
    /// is mapped to a percent (0.41 → 50) and AutoThrowCount is reset. Both paths clear the press
    /// before handing the percent to OnDiceButton.
    /// </summary>
    public void ThrowDice(bool isForce = false)
    {
        _rollBtnPress = false;

        float percent = 0f;

        if (isForce == true)
        {
            percent = UnityEngine.Random.Range(0, 100);
        }
        else
        {
            percent = (_curProgressBar.value - _minProgrssValue) / (_maxProgrssValue - _minProgrssValue) * 100f;

            _main._diceControl.AutoThrowCount = 0;
        }

        _main.OnDiceButton(percent, isForce);
    }

    bool _isSecond = false;
    public void SetSecondDiceInfo(bool isSecond)
    {
        _isSecond = isSecond;
    }


    /// <summary>
    /// -1 means switching is allowed. Any other value picks the toast key
    /// "cannot_use_second_dice_{n}" shown by the disabled button.
    /// </summary>
    int _secondDiceEnableState = -1;

    GameObject _goBtnDis = null;
    GameObject _goBtnMain = null;
    GameObject _goBtnSecond = null;

    /// <summary>
    /// In the tutorial, only the disabled button is hidden. For -1, the button for the other die is
    /// shown: "main" while on the second die, "second" otherwise. Any other value shows only the
    /// disabled button.
    /// </summary>
    public void EnableChangeButton(int enableState)
    {
        _secondDiceEnableState = enableState;

        if (StorymodeManager.Instance._isTutorial == true)
        {
            _goBtnDis.SetActive(false);
        }
        else if (enableState == -1)
        {
            _goBtnDis.SetActive(false);
            if(_isSecond == true)
            {
                _goBtnMain.SetActive(true);
                _goBtnSecond.SetActive(false);
            }
            else
            {
                _goBtnMain.SetActive(false);
                _goBtnSecond.SetActive(true);
            }          
        }
        else
        {
            _goBtnDis.SetActive(true);
            _goBtnMain.SetActive(false);
            _goBtnSecond.SetActive(false);
        }
    }

    bool _isInputBlock = false;

    /// <summary>
    /// Shows the reason toast for 2 seconds and ignores further clicks until ResetInputBlock runs 2
    /// seconds later.
    /// </summary>
    void OnButton_btn_disable(GameObject go)
    {
        if(_isInputBlock == false)
        {
            _isInputBlock = true;
            _main.ShowCommonToast("hidden_dice_cant_use_name", string.Format("cannot_use_second_dice_{0}",_secondDiceEnableState), 2f);
            Invoke("ResetInputBlock", 2f);
        }
        
    }

    void ResetInputBlock()
    {
        _isInputBlock = false;
    }

    /// <summary>
    /// Argument 0 requests the main die and 1 the second die.
    /// </summary>
    void OnButton_btn_change_main(GameObject go)
    {
        NetworkProcess.Instance().Send_CG_CHANGE_DICE(0);
    }

    void OnButton_btn_change_second(GameObject go)
    {
        NetworkProcess.Instance().Send_CG_CHANGE_DICE(1);
    }


}
