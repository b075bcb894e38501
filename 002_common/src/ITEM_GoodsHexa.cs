/*
 * Drives one hexagonal goods slot: it is locked by level, empty, or filled with a goods item, and
 * it can carry a select overlay, a star display, an active-count badge and a buff or trial
 * hologram. Initialize must run first. It caches the child objects and binds the click, and each
 * later call hides every overlay again. The SetGoods overloads fill the slot. SetFillState and
 * SetSelectState switch which child objects are shown, and a running coroutine counts down an
 * event buff until the buff ends or the slot empties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ITEM_GoodsHexa : MonoBehaviour
{
    /// <summary>
    /// Receives this slot when the root object is clicked; it is replaced on every Initialize call.
    /// </summary>
    System.Action<ITEM_GoodsHexa> _cbClick;
    GameObject _goLock;
    GameObject _goFill;
    GameObject _goEmpty;
    GameObject _goSelectImpossible;
    GameObject _goSelectPossible;
    GameObject _goHologram;
    IEnumerator _coRefreshTrial;
    UITexture _texIco;
    UILabel _lblLevel;
    UILabel _lblName;
    UILabel _lblOpenLevel;
    GameObject _goActiveCountUnlimit;
    UILabel _lblActiveCount;
    GameObject _goEnchantAni;
    GameObject _goEquipAni;
    public enum FILL_STATE
    {
        LEVEL_LOCK,
        EMPTY,
        FILL,
    }

    /// <summary>
    /// Star child objects keyed by the integer parsed from each child's name under "equip/star".
    /// </summary>
    Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();
    public Goods _goods;
    public FILL_STATE _fillState { get; private set; }
    /// <summary>
    /// Stays at -1 unless a caller assigns a slot position; nothing in this class reads it.
    /// </summary>
    public int _slotIndex = -1;

    public enum SELECT_STATE
    {
        NONE,
        POSSIBLE,
        IMPOSSIBLE,
    }
    public SELECT_STATE _selectState = SELECT_STATE.NONE;

    bool _initialized = false;

    /// <summary>
    /// Index i holds the background object named "{i+2}star_bg", so index 0 is the 2-star
    /// background and index 4 the 6-star one.
    /// </summary>
    GameObject[] _go_gacha_back = new GameObject[5];

    public void Initialize(Action<ITEM_GoodsHexa> cbClick)
    {
        _cbClick = cbClick;

        // The child lookups, the star map and the click binding happen only on the first call;
        // later calls just rebind the callback and reset the overlays below.
        if (_initialized == false)
        {
            _dicGoStar.Clear();
            GameObject goRoot = util.Find(gameObject, "equip/star");
            for (int i = 0; i < goRoot.transform.childCount; i++)
            {
                GameObject goStar = goRoot.transform.GetChild(i).gameObject;
                // int.Parse throws if a star child's name is not a number, and Add throws if two
                // children share a name.
                _dicGoStar.Add(int.Parse(goStar.name), goStar);
            }
            
            _goLock = util.Find(this.gameObject, "off");
            _goEmpty = util.Find(this.gameObject, "on");
            _goFill = util.Find(this.gameObject, "equip");
            _goSelectPossible = util.Find(this.gameObject, "select");
            _goSelectImpossible = util.Find(this.gameObject, "lock");
            _goHologram = util.Find(this.gameObject, "equip/hologram");
            _texIco = util.GetComponent<UITexture>(this.gameObject, "equip/good");
            _lblLevel = util.GetComponent<UILabel>(this.gameObject, "equip/Label");
            _lblName = util.GetComponent<UILabel>(this.gameObject, "equip/name/Label");
            _lblOpenLevel = util.GetComponent<UILabel>(this.gameObject, "off/Label");
            _goActiveCountUnlimit = util.Find(this.gameObject, "equip/count/ico_limited");
            _lblActiveCount = util.GetComponent<UILabel>(this.gameObject, "equip/count/Label");
            _goEnchantAni = util.Find(this.gameObject, "equip/good");
            _goEquipAni = util.Find(this.gameObject, "equip");

            for (int i = 0; i < 5; ++i)
            {
                _go_gacha_back[i] = util.Find(this.gameObject, string.Format("bg_eff/{0}star_bg", i + 2)); //2star부터 시작
                _go_gacha_back[i].SetActive(false);
            }

            // IPointClickHandler is not working.
            UIEventListener.Get(this.gameObject).onClick = OnButton_btn_click;
        }

        // This runs on every call and leaves every part of the slot hidden, locked, empty and
        // filled alike, until SetFillState picks one.
        _goLock.SetActive(false);
        _goEmpty.SetActive(false);
        _goFill.SetActive(false);
        _goSelectPossible.SetActive(false);
        _goSelectImpossible.SetActive(false);
        _goHologram.SetActive(false);

        _initialized = true;
    }

    public void SetGoods(Goods goods)
    {
        _goods = goods;
        // Stops the countdown started by name for the previous goods before SetHologram possibly
        // starts a new one. Passing null only stores null and stops that countdown, and the fill
        // state stays as it was.
        StopCoroutine("CheckHologramTime");

        if (_goods != null)
        {
            UtilForNGUI.SetTexture2(_texIco, goods._icoPath);

            // Max experience shows the "LV_MAX2" text and otherwise the plain level number; both
            // are then formatted through "LV_MAX1".
            string level = _goods.IsMaxExp() ? StringManager.Instance().GetString("LV_MAX2") : goods._level.ToString();
            _lblLevel.text = StringManager.Instance().GetSpecialString("LV_MAX1", level);
            _lblName.text = goods._name;

            SetStar(_goods._star);

            SetActiveCount(_goods._activeCount);

            SetFillState(FILL_STATE.FILL);

            SetHologram();
        }
    }

    /// <summary>
    /// Fills the slot straight from a server record without building a Goods. _goods is not
    /// assigned, so IsLock, CanSelect, the click callback and the countdown still see whatever
    /// _goods held before. Nothing happens if the record is null or its item info is not found.
    /// </summary>
    public void SetGoods(USER_ITEM_GOODS userItemGoods)
    {
        ITEM_GOODS itemGoods = null;
        if (userItemGoods != null && DataManager.instance.GetItemInfo(userItemGoods.iteminfo_ID, out itemGoods))
        {
            string icoName = StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_GOODS, userItemGoods.iteminfo_ID);
            UtilForNGUI.SetTexture2(_texIco, icoName);

            int goodsLevel = Goods.ExpToLevel(userItemGoods.iteminfo_ID, userItemGoods.exp);
            // The level shows as max once the stored experience reaches the item's max experience,
            // for example 500 of 500.
            string level = Goods.MaxExp(userItemGoods.iteminfo_ID) <= userItemGoods.exp ? StringManager.Instance().GetString("LV_MAX2") : ("" + goodsLevel);
            _lblLevel.text = StringManager.Instance().GetSpecialString("LV_MAX1", level);
            // Grade is offset by two to match the star keys, so grade 1 shows the "3" star child.
            SetStar(userItemGoods.grade + 2);

            SetActiveCount(itemGoods.activeCount);

            SetFillState(FILL_STATE.FILL);

            // A trial time later than the current UTC time shows the trial hologram, with no owner
            // or refresh coroutine passed in; otherwise the grade buff hologram is shown.
            if (userItemGoods.trialtime > TimeManager.GetCurrntUTCTime())
            {
                util.ShowTrialGoods(null, null, _goHologram, userItemGoods, true);
            }
            else
            {
                util.ShowBuffStatGoods(_goHologram, itemGoods.itemInfoID, itemGoods.grade + 2, false);
            }
        }

    }

    /// <summary>
    /// Shows only the star child whose key equals star; a value with no matching child hides them
    /// all.
    /// </summary>
    public void SetStar(int star)
    {
        foreach (var pair in _dicGoStar)
        {
            bool show = (pair.Key == star);
            pair.Value.SetActive(show);
        }
    }

    /// <summary>
    /// -1 means unlimited: the unlimited icon is shown and the number label is hidden. Any other
    /// value, 0 included, shows the label, for example "3".
    /// </summary>
    void SetActiveCount(int count)
    {
        _goActiveCountUnlimit.SetActive(count == -1);
        _lblActiveCount.gameObject.SetActive(count != -1);
        _lblActiveCount.text = count.ToString();
    }

    public void SetFillState(FILL_STATE fillState)
    {
        _fillState = fillState;

        _goLock.SetActive(_fillState == FILL_STATE.LEVEL_LOCK);
        _goEmpty.SetActive(_fillState == FILL_STATE.EMPTY);
        _goFill.SetActive(_fillState == FILL_STATE.FILL);

        // Clearing _goods here makes empty and locked slots report no goods to the click callback
        // and ends the countdown loop on its next pass.
        if (fillState == FILL_STATE.EMPTY || fillState == FILL_STATE.LEVEL_LOCK)
        {
            _goods = null;
        }

        if (fillState == FILL_STATE.LEVEL_LOCK)
        {
            SetSelectState(SELECT_STATE.NONE);
        }
    }

    public void SetSelectState(SELECT_STATE selectState)
    {
        _selectState = selectState;

        // On a locked slot only the state field is recorded; the overlay objects are left as they
        // are.
        if (_fillState == FILL_STATE.LEVEL_LOCK)
        {
            return;
        }

        _goSelectPossible.SetActive(_selectState == SELECT_STATE.POSSIBLE);
        _goSelectImpossible.SetActive(_selectState == SELECT_STATE.IMPOSSIBLE);
    }

    void SetHologram()
    {
        // Stops a previous trial refresh so at most one refresh coroutine runs for this slot.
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
            // The event countdown starts only when ShowBuffStatGoods reports that a buff hologram
            // was shown. It is started by name so that StopCoroutine("CheckHologramTime") in
            // SetGoods can stop it.
            bool success = util.ShowBuffStatGoods(_goHologram, _goods._id, _goods._star, true);
            if (success)
            {
                StartCoroutine("CheckHologramTime");
            }
        }
    }

    /// <summary>
    /// Refreshes the event label until the slot has no goods or no event buff applies, then hides
    /// the hologram.
    /// </summary>
    IEnumerator CheckHologramTime()
    {
        while (true)
        {
            if (_goods == null)
            {
                break;
            }

            EVENT_GRADE_STAT_BUFF_INFO goods_event_buff = DataManager.instance.GetGoodsEventStatBuff(_goods._id, _goods._star, TimeManager.GetCurrntUTCTime());
            if (goods_event_buff != null)
            {
                UILabel ui_label_time = util.GetComponent<UILabel>(_goHologram, "event_hologram/time");
                long end_time = TimeManager.ToUTCTime(goods_event_buff.end_time);
                long current_time = TimeManager.GetCurrntUTCTime();
                long remain_time = end_time - current_time;
                // With more than a day left (86400 seconds) the day format is shown and refreshed
                // once a second. With a day or less, the hour-minute-second text is refreshed
                // every frame.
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
                break;
            }
        }

        _goHologram.SetActive(false);
    }

    public bool IsLock()
    {
        return _fillState == FILL_STATE.LEVEL_LOCK;
    }

    /// <summary>
    /// A slot can be chosen only if it is not level-locked and its select state is POSSIBLE.
    /// </summary>
    public bool CanSelect()
    {
        if (_fillState == FILL_STATE.LEVEL_LOCK)
        {
            return false;
        }
        return (_selectState == SELECT_STATE.POSSIBLE);
    }

    public void SetSlotOpenLevel(int slotOpenLevel)
    {
        _lblOpenLevel.text = StringManager.Instance().GetSpecialString("GOODS_EQUIP_SLOT_LEVEL", slotOpenLevel);
    }

    public void PlayEnchantAnimation()
    {
        _goEnchantAni.GetComponent<Animation>().Play("common_shake_goods");
    }

    public void StopEnchantAnimation()
    {
        _goEnchantAni.GetComponent<Animation>().Stop("common_shake_goods");
    }

    public void PlayEquipAnimation()
    {
        SoundManager.instance.PlayEffect("FX_Goods_Equip");
        _goEquipAni.GetComponent<Animation>().Play("item_goods_hexa_equip");
    }

    public void PlayUnEquipAnimation(System.Action cbFinish)
    {
        SoundManager.instance.PlayEffect("FX_Goods_Remove");
        // Started by name with cbFinish as its single argument, so that argument passes through to
        // CoPlayUnEquipAnimation.
        StartCoroutine("CoPlayUnEquipAnimation", cbFinish);
    }

    IEnumerator CoPlayUnEquipAnimation(System.Action cbFinish)
    {
        // cbFinish runs only after the unequip clip has been waited on, so callers can clear the
        // slot after the animation.
        yield return StartCoroutine(util.WaitAnimation(_goEquipAni.GetComponent<Animation>(), "item_goods_hexa_unequip"));
        if (cbFinish != null)
        {
            cbFinish();
        }
    }

    void OnButton_btn_click(GameObject go)
    {
        if (_cbClick != null)
        {
            _cbClick(this);
        }
    }

    /// <summary>
    /// Hides every background, then shows the one for grade: 0 shows the 2-star background and 4
    /// the 6-star one, and 5 or above shows none.
    /// </summary>
    public void SetGachaBack(int grade)
    {
        for (int i = 0; i < 5; ++i )
        {
            _go_gacha_back[i].SetActive(false);
        }

        if (grade < _go_gacha_back.Length)
        {
            _go_gacha_back[grade].SetActive(true);
        }
    }
}
