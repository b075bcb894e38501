/*
 * Shows a row of daily check-in stamps in one of two modes, chosen from the popup type. In the
 * first mode, a newbie list unlocks a stamp once a day has passed. In the second, a normal, newbie
 * or comeback time stamp list unlocks each next stamp after a per-entry delay. OnInitialized sizes
 * the cell array from the chosen list, closes at once if the list is empty, then binds widgets and
 * draws the stamped, highlighted and timer states. The check button sends the matching claim
 * request, PlayStamp redraws and marks the new stamp, and UpdateTime ticks a countdown until the
 * next stamp is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;




public class POPUP_lobby_popup_newbie_stamp : POPUP_Base
{
    /// <summary>
    /// One day cell: SetObject binds its widgets by child path, and an Init overload fills them
    /// from either a newbie stamp entry or a time stamp entry.
    /// </summary>
    private class Item : MonoBehaviour
    {
        private UILabel _lblName;
        private UILabel _lblCount;
        private UILabel _lblTime;
        private UILabel _lblDay;
        private UILabel _lblComplete;
        private GameObject _goTouch;
        private GameObject _goStamp;
        private ITEM_alltype_icon _icon;

        private Animation _animation;
        public void Init(NEWBE_STAMP_INFO info)
        {
            SetObject();
            // The day label key is built from the entry's count; for example, count 3 reads
            // "DayStamp_CN3".
            _lblDay.text = StringManager.Instance().GetString(string.Format("DayStamp_CN{0}", info.count));

            _icon.Initialize(info.rewardItemInfo);

            _lblCount.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.rewardItemInfo.reward_ItemType, info.rewardItemInfo.reward_iteminfo_value);
            _lblName.text = StringManager.Instance().GetString(info.dispIndex);

            _lblComplete.text = StringManager.Instance().GetString("s3046");
        }

        public void Init(TIME_STAMP_COMMON_INFO info)
        {
            SetObject();

            // Here the key is offset from a fixed base; for example, count 2 reads "s3080".
            _lblDay.text = StringManager.Instance().GetString(string.Format("s{0}", 3078 + info.count));
            _icon.Initialize(info.rewardItemInfo);

            _lblCount.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.rewardItemInfo.reward_ItemType, info.rewardItemInfo.reward_iteminfo_value);
            _lblName.text = StringManager.Instance().GetString(info.dispIndex);

            _lblComplete.text = StringManager.Instance().GetString("s3078");

            // Only this overload caches the Animation, so PlayResetAnimation does nothing for
            // newbie-list cells.
            _animation = GetComponent<Animation>();
        }

        private void SetObject()
        {
            _icon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "PI_ALLTYPE").Instance);
            _lblName = util.GetComponent<UILabel>(gameObject, "label_name");
            _lblCount = util.GetComponent<UILabel>(gameObject, "label");
            _lblTime = util.GetComponent<UILabel>(gameObject, "label_time");
            _lblDay = util.GetComponent<UILabel>(gameObject, "num/Label");

            _lblComplete = util.GetComponent<UILabel>(gameObject, "select/ico_stamp/size/img/Label");

            GameObject _goSelect = util.Find(gameObject, "select");
            // The select group is forced on so that SetTouch and SetStamp can toggle frame_g and
            // ico_stamp individually.
            _goSelect.SetActive(true);

            _goTouch = util.Find(gameObject, "select/frame_g");
            _goStamp = util.Find(gameObject, "select/ico_stamp");
        }

        public void SetTouch(bool flag)
        {
            _goTouch.SetActive(flag);
        }

        public void SetStamp(bool flag)
        {
            _goStamp.SetActive(flag);
        }

        public void SetTime(bool flag)
        {
            _lblTime.gameObject.SetActive(flag);
        }

        public void SetTimeText(long time)
        {
            _lblTime.text = StringManager.Instance().TimeToStr(time, true);
        }

        public void PlayResetAnimation()
        {
            if (_animation != null)
            {
                StartCoroutine(util.WaitAnimation(_animation, "common_popup_in"));
            }
        }
    }




    /// <summary>
    /// One cell per list entry, in list order; index i is day i+1 and maps to child 7days/{i+1}.
    /// </summary>
    private Item[] _item;
    /// <summary>
    /// Countdown coroutine handle, kept so a restart or Close can stop the running one first.
    /// </summary>
    private Coroutine _timerCoroutine;
    /// <summary>
    /// Handle for the delayed clear that follows a full cycle, kept so a second wrap restarts the
    /// clear instead of stacking another.
    /// </summary>
    private Coroutine _delayResetStampCoroutine;
    private UILabel _title;
    private UILabel _desc;
    private GameObject _goCheckCollider;
    /// <summary>
    /// Seconds the final stamp stays visible before DelayResetStamp clears the row. As a public
    /// field it is serialized and can be set in the inspector.
    /// </summary>
    public float _delayTime = 2f;

    private void InitComponent()
    {
        _title = util.Find(gameObject, "title/label").GetComponent<UILabel>();
        _desc = util.Find(gameObject, "label_desc").GetComponent<UILabel>();

        if (IsTimeStamp())
        {
            // Time left until the stamp period ends, clamped at zero, formatted into the
            // description text.
            long count = GetRemainStampTime();
            string temp = StringManager.Instance().TimeToStrDayOrHourMin(count);
            switch (_PopupInfo.popupType)
            {
                case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:
                    _title.text = StringManager.Instance().GetString("s3070");
                    _desc.text = StringManager.Instance().GetString("CheckIn100_LowerText_Newbe", temp);
                    break;

                case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
                    _title.text = StringManager.Instance().GetString("s3071");
                    _desc.text = StringManager.Instance().GetString("CheckIn100_LowerText_Comeback", temp);
                    break;

                case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
                    _title.text = StringManager.Instance().GetString("s3072");
                    _desc.text = StringManager.Instance().GetString("CheckIn100_LowerText_Normal", temp);
                    break;

                default:
                    break;
            }
        }
        else
        {
            _title.text = StringManager.Instance().GetString("s2493");
            _desc.text = StringManager.Instance().GetString("s1792");
        }
   
        for (int i = 0; i < _item.Length; i++)
        {
            // Requires children named 7days/1 through 7days/N for N entries.
            _item[i] = util.Find(gameObject, "7days/" + (i + 1)).AddComponent<Item>();
        }

        _goCheckCollider = util.Find(gameObject, "Check");

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        UIEventListener.Get(_goCheckCollider).onClick = OnButton_btn_check;

        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        // The array length decides how many cells InitComponent binds and SetInfo fills, so it
        // must match the list that SetInfo walks.
        if (!IsTimeStamp())
        {
            _item = new Item[DataManager.instance._newbeStampList.Count];
        }
        else
        {
            List<TIME_STAMP_COMMON_INFO> infos = GetInfos();
            _item = new Item[infos.Count];
        }

        // An empty list closes the popup before any widget lookup.
        if (_item.Length <= 0)
        {
            Close();
            return;
        }

        InitComponent();
        SetInfo();

        // The check collider is active only while a stamp can be claimed right now.
        _goCheckCollider.SetActive(CanReceive());
    }

    public override void Initialize()
    {
        base.Initialize();

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    /// <summary>
    /// day is 1-based, so day 3 marks cell index 2. Refresh runs first; when the count has wrapped,
    /// it schedules the delayed clear, so this final stamp stays visible for _delayTime seconds
    /// before the row is cleared.
    /// </summary>
    public void PlayStamp(int day)
    {
        int _day = day - 1;
        Refresh();

        _item[_day].SetStamp(true);
        _item[_day].SetTouch(false);
        SoundManager.instance.Play(new SoundInfo { soundName = "Sound/FX_Stamp" });
        NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
    }

    private void SetInfo()
    {
        if (!IsTimeStamp())
        {
            // Cells before stampCount are stamped. For example, count 3 stamps cells 0 to 2 and,
            // once a day has passed since the last stamp, highlights cell 3. When every cell is
            // stamped, no index equals the count and nothing is highlighted.
            int stampCount = GameGlobal.Instance().monthStampInfo.newbeStampCount;
          
            for (int i = 0; i < DataManager.instance._newbeStampList.Count; i++)
            {
                _item[i].Init(DataManager.instance._newbeStampList[i]);
                _item[i].SetStamp(i < stampCount);
                _item[i].SetTime(false);

                if (TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.newbeStampTime))
                {
                    _item[i].SetTouch(i == stampCount);
                }
                else
                {
                    _item[i].SetTouch(false);
                }
            }
        }
        else
        {
            int stampCount = GetStampCount();
            int itemIndex = stampCount;

            // Once the count reaches the list length, the cycle wraps: no cell shows as stamped,
            // and the next claim targets cell 0 (for example, count 7 of 7).
            if (itemIndex >= _item.Length)
            {
                itemIndex = 0;
            }

            List<TIME_STAMP_COMMON_INFO> infos = GetInfos();
            for (int i = 0; i < infos.Count; i++)
            {
                _item[i].Init(infos[i]);              
                _item[i].SetStamp(i < itemIndex);
                _item[i].SetTime(false);
                _item[i].SetTouch(false);
            }

            // Counts passed to the availability check are 1-based, so the stamp after count n is
            // n+1. If that stamp is not yet available, the target cell shows a timer instead. Any
            // running countdown is stopped first, so only one coroutine writes the label.
            if (CanGetNextTimeStamp(stampCount + 1))
            {
                _item[itemIndex].SetTouch(true);
            }
            else
            {
                _item[itemIndex].SetTime(true);

                if (_timerCoroutine != null)
                {
                    StopCoroutine(_timerCoroutine);
                    _timerCoroutine = null;
                }
                _timerCoroutine = StartCoroutine(UpdateTime());
            }
        }
    }

    /// <summary>
    /// After _delayTime seconds, plays each cell's reset animation and clears every stamp; it is
    /// only started when the count has wrapped.
    /// </summary>
    private IEnumerator DelayResetStamp()
    {
        yield return new WaitForSeconds(_delayTime);

        for (int i = 0; i < _item.Length; i++)
        {
            _item[i].PlayResetAnimation();
            _item[i].SetStamp(false);
        }
    }

    /// <summary>
    /// Redraws the time-stamp state after a claim and does nothing for the newbie list. It clears
    /// every highlight, then highlights or times the next target cell the same way SetInfo does,
    /// and on a wrap also schedules DelayResetStamp.
    /// </summary>
    private void Refresh()
    {
        if (IsTimeStamp())
        {
            int stampCount = GetStampCount();
            int itemIndex = stampCount;

            if (itemIndex >= _item.Length)
            {
                itemIndex = 0;

                if (_delayResetStampCoroutine != null)
                {
                    StopCoroutine(_delayResetStampCoroutine);
                    _delayResetStampCoroutine = null;
                }
                _delayResetStampCoroutine = StartCoroutine( DelayResetStamp() );
            }

            for (int i = 0; i < _item.Length; i++)
            {
                _item[i].SetTouch(false);
            }

            if (CanGetNextTimeStamp(stampCount + 1))
            {
                _item[itemIndex].SetTouch(true);
            }
            else
            {
                _item[itemIndex].SetTime(true);

                if (_timerCoroutine != null)
                {
                    StopCoroutine(_timerCoroutine);
                    _timerCoroutine = null;
                }
                _timerCoroutine = StartCoroutine(UpdateTime());
            }
        }
    }

    /// <summary>
    /// Normal time stamps always use time mode; newbie and comeback ones use it only when their
    /// global flag is set. Any other type, and those two when the flag is off, fall back to the
    /// newbie list.
    /// </summary>
    private bool IsTimeStamp()
    {
        bool isTimeStamp = false;
        switch (_PopupInfo.popupType)
        {
            case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
                isTimeStamp = true;
                break;

            case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:
                isTimeStamp = GameGlobal.Instance().IsTimeNewbeStamp();
                break;

            case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
                isTimeStamp = GameGlobal.Instance().IsTimeCombackStamp();
                break;

            default:
                break;
        }

        return isTimeStamp;
    }

    /// <summary>
    /// Returns 0 for any type other than the three time stamp types; GetStampTime below behaves the
    /// same way.
    /// </summary>
    private int GetStampCount()
    {
        int stampCount = 0;
        switch (_PopupInfo.popupType)
        {
            case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
                stampCount = GameGlobal.Instance().monthStampInfo.normalStampCount;
                break;

            case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:
                stampCount = GameGlobal.Instance().monthStampInfo.newbeStampCount;
                break;

            case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
                stampCount = GameGlobal.Instance().monthStampInfo.comebackuserStampCount;
                break;

            default:
                break;
        }

        return stampCount;
    }

    private long GetStampTime()
    {
        long stampTime = 0;
        switch (_PopupInfo.popupType)
        {
            case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
                stampTime = GameGlobal.Instance().monthStampInfo.normalStampTime;
                break;

            case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:
                stampTime = GameGlobal.Instance().monthStampInfo.newbeStampTime;
                break;

            case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
                stampTime = GameGlobal.Instance().monthStampInfo.comebackuserStampTime;
                break;

            default:
                break;
        }

        return stampTime;
    }

    /// <summary>
    /// A stored stamp time of zero or less allows the next stamp at once, skipping the per-type
    /// check; an unmatched type yields false.
    /// </summary>
    private bool CanGetNextTimeStamp(int count)
    {
        bool canGet = false;
        long stampTime = GetStampTime();
        if (stampTime <= 0)
        {
            return true;
        }

        switch (_PopupInfo.popupType)
        {
            case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
                canGet = GameGlobal.Instance().CanGetNormalUserTimeStamp(stampTime, count);
                break;

            case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:
                canGet = GameGlobal.Instance().CanGetNewbeTimeStamp(stampTime, count);
                break;

            case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
                canGet = GameGlobal.Instance().CanGetComebackTimeStamp(stampTime, count);
                break;

            default:
                break;
        }

        return canGet;
    }

    /// <summary>
    /// Normal stamps end at a data-defined time, while newbie and comeback stamps end at a per-user
    /// limit. The result never goes below zero: an end of 1000 read at 1200 gives 0.
    /// </summary>
    private long GetRemainStampTime()
    {
        long endTime = 0;
        switch (_PopupInfo.popupType)
        {
            case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
                endTime = DataManager.instance.GetEndTime(Define.ENDTIME_TYPE.NORMAL_USER_STAMP);
                break;

            case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:
                endTime = GameGlobal.Instance().monthStampInfo.newbeStampLimittime;
                break;

            case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
                endTime = GameGlobal.Instance().monthStampInfo.comebackuserStampLimittime;
                break;

            default:
                break;
        }

        long remainTime = endTime - TimeManager.GetCurrntUTCTime();
        return Math.Max(0, remainTime);
    }

    private List<TIME_STAMP_COMMON_INFO> GetInfos()
    {
        List<TIME_STAMP_COMMON_INFO> infos = null;
        switch (_PopupInfo.popupType)
        {
            case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
                infos = DataManager.instance._normalTimeStampList;
                break;

            case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:
                infos = DataManager.instance._newbeTimeStampList;
                break;

            case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
                infos = DataManager.instance._comebackTimeStampList;
                break;

            default:
                break;
        }

        return infos;
    }

    /// <summary>
    /// Looks up the entry for a 1-based count; a null result means there is no further entry, which
    /// ends UpdateTime.
    /// </summary>
    private TIME_STAMP_COMMON_INFO GetInfo(int count)
    {
        TIME_STAMP_COMMON_INFO info = null;
        switch (_PopupInfo.popupType)
        {
            case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
                info = DataManager.instance.GetNormalTimeStampInfo(count);
                break;

            case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:
                info = DataManager.instance.GetNewbeTimeStampInfo(count);
                break;

            case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
                info = DataManager.instance.GetComebackTimeStampInfo(count);
                break;

            default:
                break;
        }

        return info;
    }

    /// <summary>
    /// Stops the countdown before closing, so it no longer writes to the cells.
    /// </summary>
    private void Close()
    {
        if (_timerCoroutine != null)
        {
            StopCoroutine(_timerCoroutine);
            _timerCoroutine = null;
        }

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    private void OnButton_btn_close(GameObject btnobj)
    {
        Close();
    }

    private bool CanReceive()
    {
        // For the newbie list, a stamp is claimable once a day has passed since the last one. For
        // time stamps, it is claimable once the next count's delay has elapsed.
        bool canReceive = false;

        if (!IsTimeStamp())
        {
            canReceive = TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.newbeStampTime);
        }
        else
        {
            int stampCount = GetStampCount();
            canReceive = CanGetNextTimeStamp(stampCount + 1);
        }

        return canReceive;
    }

    private void OnButton_btn_check(GameObject btnobj)
    {
        // not time stamp
        if (!IsTimeStamp())
        {
            if (CanReceive())
            {
                // If every newbie stamp is already taken, the button closes the popup instead of
                // sending.
                if (GameGlobal.Instance().monthStampInfo.newbeStampCount >= DataManager.instance._newbeStampList.Count)
                {
                    Close();
                    return;
                }
                NetworkProcess.Instance().Send_CG_USE_NEWBE_STAMP();

                // Hiding the collider right after sending blocks further clicks from sending
                // again.
                _goCheckCollider.SetActive(false);
            }
            else
            {
                Close();
            }
        }
        else
        {
            if (CanReceive())
            {
                SendPacket();
                _goCheckCollider.SetActive(false);
            }
            else
            {
                Close();
            }
        }
    }

    /// <summary>
    /// Sends the claim request matching the popup type; any other type sends nothing.
    /// </summary>
    private void SendPacket()
    {
        switch (_PopupInfo.popupType)
        {
            case PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP:
                NetworkProcess.Instance().Send_CG_USE_TIME_STAMP_NEWBE();
                break;

            case PopupManager.POPUPTYPE.NORMAL_TIME_STAMP:
                NetworkProcess.Instance().Send_CG_USE_TIME_STAMP_NORMAL();
                break;

            case PopupManager.POPUPTYPE.COMBACK_TIME_STAMP:
                NetworkProcess.Instance().Send_CG_USE_TIME_STAMP_COMEBACK();
                break;
        }
    }

    /// <summary>
    /// Runs once per second while a cell shows a timer. Each tick it re-reads the count, targets
    /// the same wrapped cell as SetInfo, and stops when no entry exists for the next count.
    /// </summary>
    private IEnumerator UpdateTime()
    {
        while (true)
        {
            int curCount = GetStampCount();
            int nextCount = curCount + 1;
            TIME_STAMP_COMMON_INFO infoList = GetInfo(nextCount);

            if (infoList == null)
            {
                yield break;
            }

            int itemIndex = curCount;
            if (itemIndex >= _item.Length)
            {
                itemIndex = 0;
            }

            int delayTime = infoList.delaySec;
            // Seconds until the next stamp, minus one. With stamp time 1000, delay 3600 and now
            // 4000, it shows 599. At 4599 it shows 0, and at 4600 the value is -1, which makes the
            // cell claimable.
            long countDown = GetStampTime() + delayTime - TimeManager.GetCurrntUTCTime();
            countDown--;
            if (countDown < 0)
            {
                countDown = 0;
                // Swaps the timer for the highlight and re-enables the check collider so the stamp
                // can be claimed.
                _item[itemIndex].SetTime(false);
                _item[itemIndex].SetTouch(true);
                _goCheckCollider.SetActive(true);

                yield break;
            }

            _item[itemIndex].SetTimeText(countDown);
            yield return new WaitForSeconds(1f);
        }
    }
}
