/*
 * Renders a single goods item as an icon with stars, level, active count, lock icon and a buff or
 * trial hologram. Initialize caches the child objects on its first call and then redraws
 * everything from the given Goods. SetHologram runs again whenever the object is enabled, so a
 * hologram countdown is restarted after the object is reactivated. Clicks on the icon and on its
 * view-list button are forwarded only after SetClickCb and SetActiveViewList are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ITEM_GoodsIcon : MonoBehaviour
{
    GameObject _goLevel;
    GameObject _goCount;
    GameObject _goStarParent;
    UILabel _lblLevel;
    UITexture _texIco;
    GameObject _goSelect;
    GameObject _goActiveCountUnlimit; // activeCount == -1
    UILabel _lblActiveCount;
    GameObject _goHologram;
    IEnumerator _coRefreshTrial;
    GameObject _goViewList;
    GameObject _goLockIco;

    System.Action<Goods> _cbClick;

    bool _initialized = false;
    Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();

    public Goods _goods { get; private set; }

    void InitComponent()
    {
        // Clearing first keeps the star map valid if this runs again; the star children must be
        // named by integers, or int.Parse throws.
        _dicGoStar.Clear();
        _goLevel = util.Find(this.gameObject, "lv");
        _goCount = util.Find(this.gameObject, "count");
        _goStarParent = util.Find(gameObject, "star");
        for (int i = 0; i < _goStarParent.transform.childCount; i++)
        {
            GameObject goStar = _goStarParent.transform.GetChild(i).gameObject;
            _dicGoStar.Add(int.Parse(goStar.name), goStar);
        }

        _lblLevel = util.GetComponent<UILabel>(this.gameObject, "lv/num");
        _texIco = util.GetComponent<UITexture>(this.gameObject, "item");
        _goSelect = util.Find(this.gameObject, "select");
        _goActiveCountUnlimit = util.Find(this.gameObject, "count/ico_limited");
        _lblActiveCount = util.GetComponent<UILabel>(this.gameObject, "count/Label");
        _goHologram = util.Find(this.gameObject, "hologram");
        _goLockIco = util.Find(this.gameObject, "lock/lock_on");
        _goViewList = util.Find(gameObject, "btn_view_list");

        UIEventListener.Get(_goViewList).onClick = Onbutton_btn_view_list;

        // The view-list button starts hidden and appears only when a caller turns it on.
        SetActiveViewList(false);
    }

    public void Initialize(Goods goods)
    {
        // goods must not be null, since its fields are read right below.
        _goods = goods;

        if (_initialized == false)
        {
            InitComponent();
            _initialized = true;
        }

        // Only the star child whose key matches goods._star is shown, so a star value with no
        // child hides them all.
        SetStar(goods._star);
        SetActiveCount(goods._activeCount);
        if(goods.IsMaxExp() == true)
        {
            _lblLevel.text = StringManager.Instance().GetString("LV_MAX2");
        }
        else
        {
            _lblLevel.text = goods._level.ToString();
        }
        UtilForNGUI.SetTexture2(_texIco, goods._icoPath);

        SetHologram();

        _goLockIco.SetActive(_goods._isLock);
    }

    void OnEnable()
    {
        // Deactivating a GameObject stops its coroutines, so the countdown is restarted here when
        // the object is enabled again. Before Initialize, _goods is null and SetHologram returns
        // at once.
        SetHologram();
    }

    void SetStar(int star)
    {
        foreach (var pair in _dicGoStar)
        {
            bool isCurrentStar = (pair.Key == star);
            pair.Value.SetActive(isCurrentStar);
        }
    }

    void SetActiveCount(int count)
    {
        // -1 means unlimited: the icon replaces the number label.
        _goActiveCountUnlimit.SetActive(count == -1);
        _lblActiveCount.gameObject.SetActive(count != -1);
        _lblActiveCount.text = count.ToString();
    }

    /// <summary>
    /// Click forwarding starts only after this call, and the callback receives the Goods, not this
    /// component.
    /// </summary>
    public void SetClickCb(System.Action<Goods> cb)
    {
        _cbClick = cb;

        // IPointClickHandler is not working.
        UIEventListener.Get(this.gameObject).onClick = OnClickItem;
    }

    public void SetSelect(bool flag)
    {
        _goSelect.SetActive(flag);
    }

    void OnClickItem(GameObject go)
    {
        if (_cbClick != null)
        {
            _cbClick(_goods);
        }
    }

    void SetHologram()
    {
        // Stops both the event countdown and any trial refresh before choosing again, so repeated
        // calls from Initialize and OnEnable never run two at once.
        StopCoroutine("CheckHologramTime");

        if (_coRefreshTrial != null)
        {
            StopCoroutine(_coRefreshTrial);
        }

        if (_goods == null)
        {
            return;
        }

        if (_goods.IsTrialTime())
        {
            _coRefreshTrial = util.CoRefreshTrial(_goHologram, _goods);
            util.ShowTrialGoods(this, _coRefreshTrial, _goHologram, _goods._userItemGoods, true);
        }
        else
        {
            bool success = util.ShowBuffStatGoods(_goHologram, _goods._id, _goods._star, true);
            if(success)
            {
                StartCoroutine("CheckHologramTime");
            }
        }
    }

    /// <summary>
    /// Unlike the slot version, this loop ends only when no event buff applies, and it hides the
    /// hologram at that point.
    /// </summary>
    IEnumerator CheckHologramTime()
    {
        while(true)
        {
            EVENT_GRADE_STAT_BUFF_INFO goods_event_buff = DataManager.instance.GetGoodsEventStatBuff(_goods._id, _goods._star, TimeManager.GetCurrntUTCTime());
            if(goods_event_buff != null)
            {
                UILabel ui_label_time = util.GetComponent<UILabel>(_goHologram, "event_hologram/time");
                long end_time = TimeManager.ToUTCTime(goods_event_buff.end_time);
                long current_time = TimeManager.GetCurrntUTCTime();
                long remain_time = end_time - current_time;
                // More than 86400 seconds left shows the day text once a second; a day or less
                // shows hours, minutes and seconds every frame.
                if (remain_time > (60 * 60 * 24)) //1d
                {
                    ui_label_time.text = string.Format("[{0}]{1}[-]", goods_event_buff.color_string_key, StringManager.Instance().TimeToStrDay(remain_time, "SKILL_EVENT_TIME"));
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    string remain_time_string = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remain_time));
                    ui_label_time.text = string.Format("[{0}]{1}[-]", goods_event_buff.color_string_key, remain_time_string);
                                        
                    yield return null;
                }
            }
            else
            {
                _goHologram.SetActive(false);
                yield break;
            }
        }        
    }

    public void SetFrame(bool enable)
    {
        _goLevel.SetActive(enable);
        _goCount.SetActive(enable);
        _goStarParent.SetActive(enable);
    }

    public void SetActiveViewList(bool var)
    {
        _goViewList.SetActive(var);
    }

    void Onbutton_btn_view_list(GameObject btn_obj)
    {
        // Asks for the item info popup for this goods id, with the reward value set to 0.
        REWARD_ITEM_INFO item_info = new REWARD_ITEM_INFO
        {
            reward_ItemType = Define.REWARD_ITEM_TYPE.REWARD_INFO_TYPE_ITEM_GOODS,
            reward_iteminfoID = _goods._id,
            reward_iteminfo_value = 0
        };

        util.OnPackageOrItemGetInfo(item_info);
    }

    public void PlayLockAni(bool isLock)
    {
        // Stops a lock animation still running, so a quick lock then unlock plays only the latest
        // one.
        StopCoroutine("CoPlayLockAni");
        StartCoroutine("CoPlayLockAni", isLock);
    }

    IEnumerator CoPlayLockAni(bool isLock)
    {
        // The icon is shown before playing, so the unlock animation is visible, and then hidden
        // after an unlock finishes.
        _goLockIco.SetActive(true);
        Animation ani = _goLockIco.GetComponent<Animation>();
        ani.Stop();

        if (isLock)
        {
            ani.Play("common_lock_on");
        }
        else
        {
            ani.Play("common_lock_off");
        }

        while (ani.isPlaying)
        {
            yield return null;
        }

        if (isLock == false)
        {
            _goLockIco.SetActive(false);
        }
    }
}
