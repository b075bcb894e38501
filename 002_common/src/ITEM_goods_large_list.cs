/*
 * Drives one large goods cell in a list. OnInitialized stores the Goods, looks up the child
 * objects by path and fills them from it, so every other public method assumes that call has
 * already run. Markers for new, lock, equip, star grade, level and transcend grade are set from
 * the Goods fields. A hologram area shows either a trial countdown or a timed event buff, and the
 * event buff is kept current by a coroutine. Clicks on the cell and on its two lock buttons go to
 * the owner through the three public callbacks, and each callback receives this cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObveVik;
using ObveVik.Packet;

public class ITEM_goods_large_list : MonoBehaviour
{
    /// <summary>
    /// Set only by OnInitialized and read everywhere through _goods.
    /// </summary>
    private Goods goods__;

    public Goods _goods
    {
        get
        {
            return goods__;
        }
    }


    private GameObject _goNew;
    private GameObject _goSmelt;
    private GameObject _goEquip;
    private GameObject _goLevel;
    /// <summary>
    /// Star markers keyed by star grade 2 to 6, taken from the children star/2 through star/6.
    /// </summary>
    private Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();

    private UITexture _textureItem;
    private UILabel _lblName;
    private UILabel _lblLevel;

    private GameObject _goHologram;
    IEnumerator _coRefreshTrial;

    private GameObject _goLockIcon;
    private UIGrid _gridLock;
    private GameObject _goBtnLock;
    private GameObject _goBtnUnLock;
    GameObject _goStarTranscend;
    GameObject _goEffTranscend;

    /// <summary>
    /// These stay null unless the owner assigns them, and the click handlers skip a null callback.
    /// </summary>
    public System.Action<ITEM_goods_large_list> _clickCb;
    public System.Action<ITEM_goods_large_list> _clickLockPlusCb;
    public System.Action<ITEM_goods_large_list> _clickLockMinusCb;

    /// <summary>
    /// The order matters: components must be found before SetInfo reads them.
    /// </summary>
    public void OnInitialized(Goods goods)
    {
        goods__ = goods;

        InitComponenet();

        SetInfo();

        
    }

    void InitComponenet()
    {
        _goNew = util.Find(this.gameObject, "new");
        _goSmelt = util.Find(this.gameObject, "smelt");
        _goEquip = util.Find(this.gameObject, "equip");
        _goLevel = util.Find(this.gameObject, "level");
        // The dictionary is rebuilt on each initialization so that Add below doesn't throw on keys
        // that are already present.
        _dicGoStar = new Dictionary<int, GameObject>();
        for (int i = 2; i < 7; ++i)
        {
            GameObject go = util.Find(this.gameObject, "star/" + i);
            _dicGoStar.Add(i, go);
        }

        _textureItem = util.GetComponent<UITexture>(this.gameObject, "item");
        _lblName = util.GetComponent<UILabel>(this.gameObject, "name");
        _lblLevel = util.GetComponent<UILabel>(_goLevel, "num");

        _goHologram = util.Find(this.gameObject, "hologram");


        _goLockIcon = util.Find(this.gameObject, "lock/lock_on");
        _gridLock = util.GetComponent<UIGrid>(this.gameObject, "lock/grid");
        _goBtnLock = util.Find(this.gameObject, "lock/grid/btn_lock_on");
        _goBtnUnLock = util.Find(this.gameObject, "lock/grid/btn_lock_off");

        // Both lock buttons start hidden, and SetLockBtns later shows at most one of them.
        _goBtnLock.SetActive(false);
        _goBtnUnLock.SetActive(false);

        _goStarTranscend = util.Find(this.gameObject, "star/transcend");
        _goEffTranscend = util.Find(this.gameObject, "eff_transcend");

        _goSelect = util.Find(this.gameObject, "select");

        // The handlers are assigned with = rather than +=, so initializing again replaces them
        // instead of stacking duplicates.
        UIEventListener.Get(this.gameObject).onClick = OnClickItem;
        UIEventListener.Get(_goBtnLock).onClick = OnClickLock;
        UIEventListener.Get(_goBtnUnLock).onClick = OnClickUnLock;
    }

    void SetInfo()
    {
        _goNew.SetActive(_goods._isNew);
        _goSmelt.SetActive(false);
        _goLockIcon.SetActive(_goods._isLock);
        _goEquip.SetActive(_goods.IsEquiped());

        _lblName.text = _goods._name;

        UtilForNGUI.SetTexture2(_textureItem, _goods._icoPath);

        // Only the marker whose key equals _star is shown, so a star outside 2 to 6 leaves every
        // marker hidden.
        for (int i = 2; i < 7; ++i)
        {
            if (i == _goods._star)
            {
                _dicGoStar[i].SetActive(true);
            }
            else
            {
                _dicGoStar[i].SetActive(false);
            }
        }

        // With _equipFlag 0 the level box starts hidden, though SetLevel can still show it later
        // with the label already filled.
        if (_goods._equipFlag == 0)
        {
            _goLevel.SetActive(false);
            _lblLevel.text = _goods._level.ToString();
        }
        else
        {
            _goLevel.SetActive(true);
            _lblLevel.text = _goods._level.ToString();
        }

        if (_goods._transcendGrade > 0)
        {
            _goStarTranscend.SetActive(true);

            // This lights the first _transcendGrade of ico_1 to ico_6. For example, grade 3 shows
            // ico_1 to ico_3 and hides ico_4 to ico_6.
            for (int i = 0; i < 6; ++i)
            {
                if (i < _goods._transcendGrade)
                {
                    util.Find(_goStarTranscend, "ico_" + (i + 1)).SetActive(true);
                }
                else
                {
                    util.Find(_goStarTranscend, "ico_" + (i + 1)).SetActive(false);
                }
            }

            // The extra effect appears only at grade 6, when all six icons are on.
            _goEffTranscend.SetActive(_goods._transcendGrade == 6);
        }
        else
        {
            _goStarTranscend.SetActive(false);
            _goEffTranscend.SetActive(false);
        }

        SetHologram();
    }

    void SetHologram()
    {
        // Both earlier coroutines are stopped first so that repeated calls never leave two
        // refreshers on the same hologram. The name form is needed to stop CheckHologramTime
        // because it is started by name.
        StopCoroutine("CheckHologramTime");

        if (_coRefreshTrial != null)
        {
            StopCoroutine(_coRefreshTrial);
        }

        if (_goods == null)
        {
            return;
        }



        // A goods in trial time gets the trial countdown. Any other goods gets the event buff
        // hologram, and its timer runs only when ShowBuffStatGoods reports that the hologram was
        // shown.
        if (_goods.IsTrialTime())
        {
            _coRefreshTrial = util.CoRefreshTrial(_goHologram, _goods);
            util.ShowTrialGoods(this, _coRefreshTrial, _goHologram, _goods._userItemGoods, true);
        }
        else
        {
            bool bShow = util.ShowBuffStatGoods(_goHologram, _goods._id, _goods._star, true);
            if (bShow)
            {
                StartCoroutine("CheckHologramTime");
            }
        }
    }

    public void SetSmelt(bool isOn)
    {
        if (!isOn)
        {
            _goSmelt.SetActive(false);
        }
        else
        {
            // Even with isOn set, the smelt marker appears only when experience is full and the
            // grade isn't yet at its maximum.
            _goSmelt.SetActive(_goods.IsMaxExp() && !_goods.IsMaxGrade());
        }
    }

    public void SetLevel(bool isOn)
    {
        _goLevel.SetActive(isOn);
    }

    /// <summary>
    /// The loop runs until no event buff matches this goods' id and star; then it hides the
    /// hologram and ends.
    /// </summary>
    IEnumerator CheckHologramTime()
    {
        while (true)
        {


            EVENT_GRADE_STAT_BUFF_INFO goods_event_buff = DataManager.instance.GetGoodsEventStatBuff(_goods._id, _goods._star, TimeManager.GetCurrntUTCTime());
            if (goods_event_buff != null)
            {
                UILabel ui_label_time = util.GetComponent<UILabel>(_goHologram, "event_hologram/time");

                long end_time = TimeManager.ToUTCTime(goods_event_buff.end_time);
                long current_time = TimeManager.GetCurrntUTCTime();
                long remain_time = end_time - current_time;

                // Above 86400 (3600 × 24) the label shows days and is redrawn once a second, so
                // 90000 remaining gives the day text. At or below that value, for example 5000, it
                // shows hours, minutes and seconds and is redrawn every frame.
                if (remain_time > 3600 * 24)
                {
                    ui_label_time.text = string.Format("[{0}]{1}[-]",
                            goods_event_buff.color_string_key,
                            StringManager.Instance().TimeToStrDay(remain_time, "SKILL_EVENT_TIME"));


                    yield return new WaitForSeconds(1.0f);
                    continue;
                }
                else
                {
                    string remain_time_string = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"),
                        StringManager.Instance().TimeToStrHMS(remain_time));

                    ui_label_time.text = string.Format("[{0}]{1}[-]",
                            goods_event_buff.color_string_key,
                            remain_time_string);
                }

            }
            else
            {
                _goHologram.SetActive(false);
                break;
            }


            yield return null;
        }
    }






    /// <summary>
    /// Only the button that flips the current state is shown: lock when unlocked, unlock when
    /// locked, and neither when flag is false. The grid is then repositioned so the visible button
    /// takes the first slot.
    /// </summary>
    public void SetLockBtns(bool flag)
    {
        _goBtnLock.SetActive(flag && !IsLock());
        _goBtnUnLock.SetActive(flag && IsLock());
        _gridLock.Reposition();
    }

    GameObject _goSelect;

    public void SetSelect(bool isOn)
    {
        _goSelect.SetActive(isOn);
    }




    void OnClickItem(GameObject go)
    {

        if (_clickCb != null)
        {
            _clickCb(this);
        }
    }

    void OnClickLock(GameObject go)
    {
        if (_clickLockPlusCb != null)
        {
            _clickLockPlusCb(this);
        }
    }

    void OnClickUnLock(GameObject go)
    {
        if (_clickLockMinusCb != null)
        {
            _clickLockMinusCb(this);
        }
    }

    bool IsLock()
    {
        bool FILTER_USER_ITEM_GOODS_LOCK = true;
        return (_goods != null && _goods._isLock == FILTER_USER_ITEM_GOODS_LOCK);
    }

    /// <summary>
    /// The animation restarts from the beginning. Stopping by name is required because the
    /// coroutine was started by name with an argument.
    /// </summary>
    public void PlayLockAni(bool isLock)
    {
        StopCoroutine("CoPlayLockAni");
        StartCoroutine("CoPlayLockAni", isLock);
    }

    /// <summary>
    /// The icon is shown first so that either clip is visible. When the clip ends, the icon stays
    /// on after a lock and is hidden after an unlock.
    /// </summary>
    IEnumerator CoPlayLockAni(bool isLock)
    {
        _goLockIcon.SetActive(true);
        Animation ani = _goLockIcon.GetComponent<Animation>();
        ani.Stop();

        if (isLock)
        {
            ani.Play("common_lock_on");
        }
        else
        {
            ani.Play("common_lock_off");
        }

        // Polls once per frame until the clip finishes.
        while (ani.isPlaying)
        {
            yield return null;
        }

        if (!isLock)
        {
            _goLockIcon.SetActive(false);
        }
    }
}
