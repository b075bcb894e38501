/*
 * Drives one equipped time-box slot. It shows either an empty state or the box icon, name and a
 * flip-digit countdown to the slot's open time, and a reward button once that time is reached.
 * Slot data is read live from the inventory through _slotInfo, indexed by the slot number given to
 * Initialize, so Initialize must run before the other calls. Countdown, equip and gift-point
 * sequences are coroutines started by name so each can be stopped and restarted, and each rebuilds
 * the digits through SetTimer. Clicking the slot opens the book info popup, and the reward button
 * sends the reward request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 장착한 보물상자들.
public class ITEM_TimeBoxEquipSlot : MonoBehaviour
{
    /// <summary>
    /// Child references, filled once by InitComponent. Both digit arrays hold flip digits ordered
    /// from most to least significant.
    /// </summary>
    class Comp
    {
        public Animation _ani;

        public GameObject _goEquip;
        public GameObject _goEmpty;
        public GameObject _goBtnReward;

        public UILabel _lblName;

        public ITEM_TimeBoxIcon _itemIcon;
        public GameObject _goReduceMin;
        public MojitoLocalize _mllReduceTime;
        public GameObject _goTimer;
        public GameObject _goTimer2Digit;
        public GameObject _goTimer3Digit;
        /// <summary>
        /// Six digits: hour tens and ones, minute tens and ones, second tens and ones, matching the
        /// paths assigned in InitComponent.
        /// </summary>
        public ITEM_TimeBoxEquipSlotTimerNum[] _timer2Digit = new ITEM_TimeBoxEquipSlotTimerNum[6]; //시분초
        /// <summary>
        /// Seven digits, with an hour-hundreds place ahead of the usual six; used when Is3DigitHour
        /// is true.
        /// </summary>
        public ITEM_TimeBoxEquipSlotTimerNum[] _timer3Digit = new ITEM_TimeBoxEquipSlotTimerNum[7]; //99시 49분 49초
        public GameObject _goEffectPivot;
    }

    bool _initialized = false;
    int _slotNo;
    Comp _c = new Comp();

    string _aniEquip = "item_timebox_equip_slot_equip";
    string _aniUnEquip = "item_timebox_equip_slot_unequip";
    /// <summary>
    /// Replaced by the grade's equipedCapsuleAnim in Initialize, and the replacement is kept for
    /// later loop plays in CoOnEquiped.
    /// </summary>
    string _aniLoop = "item_timebox_equip_slot_equip_loop";
    string _aniLoopEnd = "item_timebox_equip_slot_equip_loop_end";
    /// <summary>
    /// Read from the global inventory on every access, so it always reflects the current equip data
    /// for _slotNo. Initialize and Is3DigitHour treat a null entry as empty.
    /// </summary>
    TIMEBOX_OPENSLOT_INFO _slotInfo { get { return GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[_slotNo]; } }
    /// <summary>
    /// Looks up all children by fixed path. Every flip digit is initialized here, before SetTimer
    /// or ResetTimer drives it. Clicks on the whole slot and on the reward button are also wired
    /// here.
    /// </summary>
    void InitComponent()
    {
        _c._ani = util.GetComponent<Animation>(gameObject);
        _c._goEquip = util.Find(gameObject, "equip");
        _c._goEmpty = util.Find(gameObject, "empty");
        _c._goBtnReward = util.Find(_c._goEquip, "btn_reward");
        _c._itemIcon = util.GetOrAddComponent<ITEM_TimeBoxIcon>(util.GetComponent<PrefabInstance>(util.Find(_c._goEquip, "PI_ICON")).Instance);
        _c._lblName = util.GetComponent<UILabel>(_c._goEquip, "label_item");
        _c._goReduceMin = util.Find(gameObject, "reduce_time_message");
        _c._mllReduceTime = util.GetComponent<MojitoLocalize>(gameObject, "reduce_time_message/text");
        _c._goTimer = util.Find(_c._goEquip, "timer");
        _c._goTimer2Digit = util.Find(_c._goEquip, "timer/flip_pop_2");
        _c._goTimer3Digit = util.Find(_c._goEquip, "timer/flip_pop_3");
        _c._timer2Digit[0] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer2Digit, "text/flip_01/hour_tens"));
        _c._timer2Digit[1] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer2Digit, "text/flip_02/hour"));
        _c._timer2Digit[2] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer2Digit, "text/flip_03/minute_tens"));
        _c._timer2Digit[3] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer2Digit, "text/flip_04/minute"));
        _c._timer2Digit[4] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer2Digit, "text/flip_05/second_tens"));
        _c._timer2Digit[5] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer2Digit, "text/flip_06/second"));

        _c._timer3Digit[0] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer3Digit, "text/flip_00/hour_hundreds"));
        _c._timer3Digit[1] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer3Digit, "text/flip_01/hour_tens"));
        _c._timer3Digit[2] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer3Digit, "text/flip_02/hour"));
        _c._timer3Digit[3] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer3Digit, "text/flip_03/minute_tens"));
        _c._timer3Digit[4] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer3Digit, "text/flip_04/minute"));
        _c._timer3Digit[5] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer3Digit, "text/flip_05/second_tens"));
        _c._timer3Digit[6] = util.GetOrAddComponent<ITEM_TimeBoxEquipSlotTimerNum>(util.Find(_c._goTimer3Digit, "text/flip_06/second"));


        for(int i = 0; i < _c._timer2Digit.Length; ++i) {
            _c._timer2Digit[i].Initialize();
        }

        for(int i = 0; i < _c._timer3Digit.Length; ++i) {
            _c._timer3Digit[i].Initialize();
        }

        _c._goEffectPivot = util.Find(gameObject, "effectPivot");


        UIEventListener.Get(gameObject).onClick = OnButton_btn_item;
        UIEventListener.Get(_c._goBtnReward).onClick = OnButton_btn_reward;
    }

    

    /// <summary>
    /// Can be called again for the same or another slot. Components are looked up only on the first
    /// call, while the empty or equipped view, effects and timer are rebuilt each time. A null slot
    /// info or an itemInfoID of zero or less counts as empty, and no countdown is started for it.
    /// </summary>
    public void Initialize(int slotNo)
    {
        if(!_initialized) {
            InitComponent();
            _initialized = true;
        }

        _c._goReduceMin.SetActive(false);

        _slotNo = slotNo;
        bool isEmpty = _slotInfo == null || _slotInfo.itemInfoID <= 0;
        _c._goEmpty.SetActive(isEmpty);
        _c._goEquip.SetActive(!isEmpty);
        _c._goReduceMin.SetActive(false);

        // Clears effects left by a previous box before the grade's slot effect is added below.
        _c._goEffectPivot.transform.DestroyChildren();

        // Stops any running countdown and zeroes the digits, so the countdown started below begins
        // from a clean state.
        ResetTimer();

        if(!isEmpty) {
            // Builds a temporary item record only to create a TimeBox for the icon, which is shown
            // open because isClosed is false.
            USER_ITEM_OTHER uio = new USER_ITEM_OTHER();
            uio.itemtype = (byte)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX;
            uio.iteminfo_ID = _slotInfo.itemInfoID;
            _c._itemIcon.Initialize(TimeBox.Create(uio), false);
            Refresh();


            // Without grade data, the previous loop animation name is kept and no slot effect is
            // created.
            TIMEBOX_GRADE tbg = DataManager.instance.GetTimeBoxGrade(_slotInfo.itemInfoID, _slotInfo.grade);
            if(tbg != null) {
                _aniLoop = tbg.equipedCapsuleAnim;
                CreateEffect(tbg.slotEffect);
            }

            // Queued so that it starts after whatever animation is already playing.
            _c._ani.PlayQueued(_aniLoop);

            StartCoroutine("CoRemainTime");
        }
    }

    /// <summary>
    /// Loads the named prefab from the UI effect folder and parents it to the effect pivot on the
    /// pivot's layer. If the prefab does not load, nothing is created.
    /// </summary>
    void CreateEffect(string effectName)
    {
        string path = GetEffectPath(effectName);
        GameObject goPrefabEffect = ResourceManager.Load(path) as GameObject;
        if(goPrefabEffect == null) {
            return;
        }

        GameObject goEffect = ResourceManager.Instantiate(goPrefabEffect, _c._goEffectPivot.transform, _c._goEffectPivot.layer);
        goEffect.SetActive(true);
    }

    string GetEffectPath(string effectName)
    {
        return string.Format("Effect/Prefab/ui_effect/{0}", effectName);
    }

    /// <summary>
    /// Remaining time is clamped at zero, and at zero the reward button replaces the timer. The
    /// name label falls back to empty when the item id has no time-box table entry.
    /// </summary>
    void Refresh()
    {
        // 기본 정보 출력
        long remainTime = _slotInfo.openTime - TimeManager.GetCurrntUTCTime();
        remainTime = Math.Max(0, remainTime);

        _c._goBtnReward.SetActive(remainTime == 0);
        _c._goTimer.SetActive(remainTime != 0);

        if(DataManager.instance._itemTimeBoxMap.ContainsKey(_slotInfo.itemInfoID)) {
            ITEM_TIMEBOX itemTimeBox = DataManager.instance._itemTimeBoxMap[_slotInfo.itemInfoID];
            _c._lblName.text = StringManager.Instance().GetString(itemTimeBox.itemName);
        } else {
            _c._lblName.text = string.Empty;
        }
    }

    /// <summary>
    /// Restarting by name means only one equip sequence runs at a time.
    /// </summary>
    public void OnEquiped()
    {
        StopCoroutine("CoOnEquiped");
        StartCoroutine("CoOnEquiped");
    }

    /// <summary>
    /// Rebuilds the slot and plays the equip animation and open effect, then pops in the timer.
    /// Digits spin from the seconds digit leftward, 0.05 s apart, until the equip animation ends.
    /// The real remaining time is then written into the textures while they spin, and the digits
    /// stop right to left so each lands on its new value. Relies on grade data existing for the
    /// equipped item.
    /// </summary>
    IEnumerator CoOnEquiped()
    {
        Initialize(_slotNo);

        GameObject goTimer = (Is3DigitHour() ? _c._goTimer3Digit : _c._goTimer2Digit);
        goTimer.SetActive(false);

        // Initialize started a countdown, which is stopped here so it cannot overwrite digits
        // during the spin.
        StopCoroutine("CoRemainTime");
        _c._ani.Stop();
        _c._ani.Play(_aniEquip);

        _c._goEffectPivot.transform.DestroyChildren();

        TIMEBOX_GRADE tbg = DataManager.instance.GetTimeBoxGrade(_slotInfo.itemInfoID, _slotInfo.grade);
        StartCoroutine(util.DelayDestoryByEffectAlive(_c._goEffectPivot, GetEffectPath(tbg.openEffect)));

        goTimer.SetActive(true);
        ResetTimer();
        Animation timerAni = goTimer.GetComponent<Animation>();
        // Waits for the timer's pop-in animation to finish before spinning.
        yield return new WaitForSeconds(timerAni["common_popup_in"].length);

        ITEM_TimeBoxEquipSlotTimerNum[] arr = (Is3DigitHour() ? _c._timer3Digit : _c._timer2Digit);
        for(int i = arr.Length - 1; i >= 0; --i) {
            yield return new WaitForSeconds(.05f);
            arr[i].StartSpin();
        }

        CreateEffect(tbg.slotEffect);

        //회전속도 key값으로 조절한걸 보고있으면.. foreach와 함계 yield해야할듯보이나.. 그렇게 하지 않음.
        yield return new WaitForSeconds(_c._ani[_aniEquip].length);

        _c._ani.PlayQueued(_aniLoop);

        // The texture-only update keeps the spin animation running, and StopSpin then settles each
        // digit on the value stored here.
        long remainTime = _slotInfo.openTime - TimeManager.GetCurrntUTCTime();
        remainTime = Math.Max(0, remainTime);
        SetTimer(remainTime, false, true);

        for(int i = arr.Length - 1; i >= 0; --i) {
            arr[i].StopSpin();
            yield return new WaitForSeconds(.05f);
        }

        // Resumes the once-per-second countdown after the reveal.
        StartCoroutine("CoRemainTime");
    }

    /// <summary>
    /// Plays the grade's completion animation and optional effect, reading item and grade from the
    /// passed snapshot rather than from _slotInfo. Returns the animation length in seconds so the
    /// caller can wait for it, or 0 when the grade has no data and nothing is played.
    /// </summary>
    public float OnUnequiped(USER_EQUIP_TIMEBOX prevUserEquipTimeBox)
    {
        int itemInfoId = prevUserEquipTimeBox.timeBoxOpenSlot[_slotNo].itemInfoID;
        int grade = prevUserEquipTimeBox.timeBoxOpenSlot[_slotNo].grade;
        TIMEBOX_GRADE tbg = DataManager.instance.GetTimeBoxGrade(itemInfoId, grade);
        if(tbg == null) {
            return 0f;
        }

        _aniUnEquip = tbg.completeCapsuleAnim;
        _c._ani.Stop();
        _c._ani.Play(_aniUnEquip);

        if(!string.IsNullOrEmpty(tbg.completeCapsuleEffect)) {
            StartCoroutine(util.DelayDestoryByEffectAlive(_c._goEffectPivot, GetEffectPath(tbg.completeCapsuleEffect)));
        }

        return _c._ani[_aniUnEquip].length;
    }



    /// <summary>
    /// Flips the digits once per second. When the time reaches zero, it switches to the reward
    /// view, plays the loop-end animation and ends.
    /// </summary>
    IEnumerator CoRemainTime()
    {
        while(true) {
            long remainTime = _slotInfo.openTime - TimeManager.GetCurrntUTCTime();
            remainTime = Math.Max(0L, remainTime);

            SetTimer(remainTime, false, false);

            if(remainTime == 0L) {
                Refresh();
                _c._ani.Stop();
                _c._ani.Play(_aniLoopEnd);
                yield break;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Restarts the gift-point presentation, cutting off one that is still running.
    /// </summary>
    public void OnReceive_GC_USE_GIFTPOINT_TIMEBOX(P_GC_USE_GIFTPOINT_TIMEBOX p)
    {
        StopCoroutine("CoDirectionUseGiftPoint");
        StartCoroutine("CoDirectionUseGiftPoint", p);
    }

    /// <summary>
    /// Every delay except the message duration is read from the owner's settings and measured in
    /// real time from one start time, so the delays overlap rather than add. For example, with a
    /// message delay of 0.5 and a spin delay of 1.0, digits spin 1.0 s after the start, which is
    /// 0.5 s after the message appears. The message stays for its duration, counted from when it
    /// appeared, then animates out and hides.
    /// </summary>
    IEnumerator CoDirectionUseGiftPoint(P_GC_USE_GIFTPOINT_TIMEBOX p)
    {
        // 이펙트
        GUItimebox owner = GUIManager.Instance._goCurrentRootUI.GetComponent<GUItimebox>();

        float directionStartTime = Time.realtimeSinceStartup;
        string effectName = "Eff_timeCapsule_good";
        // Grade 3 picks the fantastic effect and the MEDIUM grade picks the great effect. Any
        // other grade keeps the good effect.
        if(p.timeBoxEffectGrade == 3) {
            effectName = "Eff_timeCapsule_fantastic";
        } else if(p.timeBoxEffectGrade == (int)Define.GIFTPOINT_TIMEBOX_EFFECT_GRADE.MEDIUM) {
            effectName = "Eff_timeCapsule_great";
        }

        string effectPath = GetEffectPath(effectName);
        GameObject goPrefabEffect = ResourceManager.Load(effectPath) as GameObject;
        GameObject goEffect = ResourceManager.Instantiate(goPrefabEffect, _c._goEffectPivot.transform, _c._goEffectPivot.layer);
        StartCoroutine(util.DelayDestoryByEffectAlive(goEffect, effectPath));

        // 메세지 대기.
        float messageBoxDelay = owner._kv.AsFloat("gp_use_message_box_delay");
        while(Time.realtimeSinceStartup - directionStartTime < messageBoxDelay) {
            yield return null;
        }

        float messageBoxStartTime = Time.realtimeSinceStartup;

        _c._goReduceMin.SetActive(false);
        // Turning the message off first restarts the popup even if a previous message is still
        // showing.
        _c._goReduceMin.SetActive(true);
        _c._goReduceMin.GetComponent<Animation>().Play("common_popup_in");

        _c._mllReduceTime.Set(p.reduceMin);

        // 타이머 스핀시간 대기.
        float spinDealy = owner._kv.AsFloat("gp_use_timer_spin_start_delay");
        while(Time.realtimeSinceStartup - directionStartTime < spinDealy) {
            yield return null;
        }

        // The countdown is paused so it does not change digits while they spin.
        StopCoroutine("CoRemainTime");

        // 타이머 스핀.
        ITEM_TimeBoxEquipSlotTimerNum[] arr = (Is3DigitHour() ? _c._timer3Digit : _c._timer2Digit);
        for(int i = arr.Length - 1; i >= 0; --i) {
            arr[i].StartSpin();
            yield return new WaitForSeconds(.05f);
        }

        float spinDuration = owner._kv.AsFloat("gp_use_timer_spin_duration");
        while(Time.realtimeSinceStartup - directionStartTime < spinDuration) {
            yield return null;
        }

        // whril
        effectPath = GetEffectPath("Eff_timeCapsule_whirl");
        StartCoroutine(util.DelayDestoryByEffectAlive(_c._goEffectPivot, effectPath));

        long remainTime = _slotInfo.openTime - TimeManager.GetCurrntUTCTime();
        remainTime = Math.Max(0, remainTime);


        SetTimer(remainTime, false, true);

        for(int i = arr.Length - 1; i >= 0; --i) {
            arr[i].StopSpin();
            yield return new WaitForSeconds(.05f);
        }

        StartCoroutine("CoRemainTime");

        float messageBoxDuration = owner._kv.AsFloat("gp_use_message_box_duration");
        while(Time.realtimeSinceStartup - messageBoxStartTime < messageBoxDuration) {
            yield return null;
        }

        yield return util.WaitAnimation(_c._goReduceMin.GetComponent<Animation>(), "common_popup_out");

        _c._goReduceMin.SetActive(false);
    }

    /// <summary>
    /// Chooses the 2- or 3-digit hour display, strips colons from the formatted time and
    /// right-aligns its characters onto the digit array, padding the leading places with 0.
    /// Example: a six-character string on the seven-place timer gives offset 1, so place 0 gets 0
    /// and places 1 to 6 get the characters. isImmediately snaps each digit, isOnlyTexture swaps
    /// sprites without animating, and otherwise each digit flips.
    /// </summary>
    void SetTimer(long remainTime, bool isImmediately = false, bool isOnlyTexture = false)
    {
        // 타이머 설정.
        bool is3Digit = Is3DigitHour();

        _c._goTimer2Digit.SetActive(!is3Digit);
        _c._goTimer3Digit.SetActive(is3Digit);

        ITEM_TimeBoxEquipSlotTimerNum[] timerTexts = (is3Digit ? _c._timer3Digit : _c._timer2Digit);

        string timeStrHMS = StringManager.Instance().TimeToStrHMS(remainTime);
        timeStrHMS = timeStrHMS.Replace(":", string.Empty);

        // If the string is longer than the array, offset is negative and only its last characters
        // are shown.
        int offset = timerTexts.Length - timeStrHMS.Length;

        for(int i = 0; i < timerTexts.Length; ++i) {
            if(i >= offset) {
                int digit;
                // A character that does not parse leaves digit at 0.
                int.TryParse(timeStrHMS[i - offset].ToString(), out digit);
                if(isImmediately) {
                    timerTexts[i].Reset(digit);
                } else if(isOnlyTexture) {
                    timerTexts[i].SetTextureOnly(digit);
                } else {
                    timerTexts[i].Set(digit);
                }

            } else if(isImmediately) {
                timerTexts[i].Reset(0);
            } else if(isOnlyTexture) {
                timerTexts[i].SetTextureOnly(0);
            } else {
                timerTexts[i].Set(0);
            }
        }
    }

    /// <summary>
    /// True when the box's total open time is at least 6000 minutes (100 hours), which needs a
    /// hundreds place. False when there is no slot info.
    /// </summary>
    bool Is3DigitHour()
    {
        if(_slotInfo == null) {
            return false;
        }
        int minute = DataManager.instance.GetTimeBoxOpenMinute(_slotInfo.itemInfoID, _slotInfo.grade);
        return (minute >= (100 * 60));
    }

    /// <summary>
    /// Stops the countdown and shows every digit of the chosen display at 0 without animation.
    /// </summary>
    public void ResetTimer()
    {
        StopCoroutine("CoRemainTime");

        bool is3Digit = Is3DigitHour();


        _c._goTimer2Digit.SetActive(!is3Digit);
        _c._goTimer3Digit.SetActive(is3Digit);
        ITEM_TimeBoxEquipSlotTimerNum[] timerTexts = (is3Digit ? _c._timer3Digit : _c._timer2Digit);
        for(int i = 0; i < timerTexts.Length; ++i) {
            timerTexts[i].Reset(0);
        }
    }

    #region 이벤트.
    /// <summary>
    /// Opens the info popup at this box's position in the book list. A box that is not in the book
    /// shows a toast instead, and an empty slot does nothing.
    /// </summary>
    void OnButton_btn_item(GameObject go)
    {
        if(_slotInfo.itemInfoID <= 0) {
            return;
        }

        List<TimeBox> lst = DataManager.instance.GetTimeBoxBookList();
        int index = lst.FindIndex(x => x._id == _slotInfo.itemInfoID);
        if(index == -1) {
            PopupManager.ShowToastID("TimeCapsule_Nobook");
            return;
        }

        POPUP_popup_timebox_info.ARG arg = new POPUP_popup_timebox_info.ARG();
        arg._isBook = true;
        arg._selectedIndex = index;
        arg._lstTimeBox = lst;
        PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.TIMEBOX_INFO, arg = arg });
    }

    /// <summary>
    /// Stores the reward item's name on the time-box screen, then sends the reward request for this
    /// slot. No request is sent while the scene's tutorial is playing, and nothing happens when the
    /// item id has no table entry.
    /// </summary>
    void OnButton_btn_reward(GameObject go)
    {
        GUItimebox owner = GUIManager.Instance._goCurrentRootUI.GetComponent<GUItimebox>();

        int gadgetId = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[_slotNo].itemInfoID;
        if(!DataManager.instance._itemTimeBoxMap.ContainsKey(gadgetId)) {
            return;
        }

        owner._savedRewardItemName = StringManager.Instance().GetString(DataManager.instance._itemTimeBoxMap[gadgetId].itemName);
        TimeBoxSceneMessage tbsm = GameGlobal.Instance().currentSceneMsg as TimeBoxSceneMessage;
        if(tbsm.IsPlayingTutorial()) {
        } else {
			NetworkProcess.Instance().Send_CG_REWARD_TIMEBOX(_slotNo);
        }
    }

    #endregion
}
