/*
 * Shows an owned time box as a list entry: its closed icon, name and a countdown to its limit
 * time, refreshed once per second until it reaches zero. Taps on the background and the view
 * button go to the optional _cbClick and _cbView callbacks, which receive this entry so the caller
 * can read its box and index.
 */
using System;
using System.Collections;
using UnityEngine;

public class ITEM_TimeBoxSmall : MonoBehaviour
{
    struct Comp
    {
        public UILabel _lblName;
        public MojitoLocalize _mllRemainTime;

        public ITEM_TimeBoxIcon _itemIcon;
    }

    bool _initialized = false;
    public Action<ITEM_TimeBoxSmall> _cbClick;
    public Action<ITEM_TimeBoxSmall> _cbView;

    Comp _c;

    public TimeBox _timeBox { get; private set; }
    public USER_ITEM_OTHER _userItemOther { get; private set; }
    /// <summary>
    /// Position supplied by the caller, or -1 when Initiazlie is given none.
    /// </summary>
    public int _index { get; private set; }

    void InitComponent()
    {
        _c._itemIcon = util.GetOrAddComponent<ITEM_TimeBoxIcon>(util.GetComponent<PrefabInstance>(util.Find(gameObject, "PI_ICON")).Instance);
        _c._lblName = util.GetComponent<UILabel>(gameObject, "info/name");
        _c._mllRemainTime = util.GetComponent<MojitoLocalize>(gameObject, "info/desc");

        UIEventListener.Get(util.Find(gameObject, "bg")).onClick = OnButton_btn_click;
        UIEventListener.Get(util.Find(gameObject, "btn_view")).onClick = OnButton_btn_view;
    }

    public void Initiazlie(TimeBox timeBox, int index = -1)
    {
        _timeBox = timeBox;
        _index = index;
        if(!_initialized) {
            InitComponent();
            _initialized = true;
        }

        _c._itemIcon.Initialize(timeBox, true);

        _c._lblName.text = timeBox._name;

        // Restarting by name keeps a single countdown when the entry is rebound to another box.
        StopCoroutine("CoRemainTime");
        StartCoroutine("CoRemainTime");
    }

    IEnumerator CoRemainTime()
    {
        while(true) {
            long remainTime = _timeBox._limitTime - TimeManager.GetCurrntUTCTime();
            remainTime = Math.Max(0, remainTime);
            _c._mllRemainTime.Set(StringManager.Instance().TimeToStr(remainTime, true));

            if(remainTime == 0L) {
                yield break;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    void OnButton_btn_click(GameObject go)
    {
        if(_cbClick == null) {
            return;
        }

        _cbClick(this);
    }

    void OnButton_btn_view(GameObject go)
    {
        if(_cbView == null) {
            return;
        }

        _cbView(this);
    }
}
