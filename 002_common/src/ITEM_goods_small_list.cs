/*
 * Drives one small goods cell, which can be set up in three ways: from a Goods, as a star-only
 * placeholder with a default upgrade icon, or as an empty slot. Each way first looks up the child
 * objects by path and then sets the markers it needs, such as new, smelt, lock, equip, star, level
 * and transcend grade. For a real Goods, the hologram shows either a trial countdown or a timed
 * event buff kept current by a coroutine. A click on the cell goes to _clickCb with this cell, and
 * public setters let the owner change the smelt, equip, lock and selection markers after setup.
 */
using ObveVik;
using ObveVik.Packet;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ITEM_goods_small_list : MonoBehaviour
{
    /// <summary>
    /// Stays null unless the Goods overload of OnInitialized has run.
    /// </summary>
    private Goods goods__;

    public Goods _goods
    {
        get
        {
            return goods__;
        }
    }

    GameObject _goNew;
    GameObject _goSmelt;
    GameObject _goEquip;
    GameObject _goLevel;
    GameObject _goStarTranscend;

    UITexture _textureItem;
    UILabel _lblLevel;

    Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();


    GameObject _goHologram;
    IEnumerator _coRefreshTrial;
    GameObject _goLockIcon;

    public int _slotIndex;
    GameObject _goSelect;
    GameObject _goSelectEff;

    GameObject _goEmpty;
    GameObject _goEffTranscend;

    public System.Action<ITEM_goods_small_list> _clickCb;

    public void OnInitialized(Goods goods)
    {
        goods__ = goods;

        InitComponenet();

        SetInfo();
    }

    /// <summary>
    /// Placeholder for a star grade with no real item. Every marker except the matching star is
    /// hidden, the fixed upgrade icon is loaded, and _goods is left unset.
    /// </summary>
    public void OnInitialized(int star)
    {
        InitComponenet();

        _goNew.SetActive(false);
        _goSmelt.SetActive(false);
        _goLockIcon.SetActive(false);
        _goEquip.SetActive(false);
        _goLevel.SetActive(false);
        for (int i = 2; i < 7; ++i)
        {
            if (i == star)
            {
                _dicGoStar[i].SetActive(true);
            }
            else
            {
                _dicGoStar[i].SetActive(false);
            }
        }

        string strIcoPath = "Sprite/icon_group/icon_money/common_icon_goods_Upgrade_default_item";

        UtilForNGUI.SetTexture2(_textureItem, strIcoPath);

        _goStarTranscend.SetActive(false);
    }

    /// <summary>
    /// Only the empty frame and the transcend effect are set here; the other children keep the
    /// state the prefab gave them.
    /// </summary>
    public void OnInitialized_Empty()
    {
        InitComponenet();

        _goEmpty.SetActive(true);
        _goEffTranscend.SetActive(false);
    }

    void InitComponenet()
    {
        _goNew = util.Find(this.gameObject, "new");
        _goSmelt = util.Find(this.gameObject, "smelt");
        _goEquip = util.Find(this.gameObject, "equip");
        _goLevel = util.Find(this.gameObject, "level");
        // Rebuilt on each initialization so that Add below doesn't throw on keys already present.
        _dicGoStar = new Dictionary<int, GameObject>();
        for (int i = 2; i < 7; ++i)
        {
            GameObject go = util.Find(this.gameObject, "star/" + i);
            _dicGoStar.Add(i, go);
        }

        _textureItem = util.GetComponent<UITexture>(this.gameObject, "item");
        _lblLevel = util.GetComponent<UILabel>(_goLevel, "num");

        _goHologram = util.Find(this.gameObject, "hologram");
        _goLockIcon = util.Find(this.gameObject, "lock/lock_on");
        _goSelect = util.Find(this.gameObject, "frame_select");
        _goSelectEff = util.Find(this.gameObject, "frame_select/eff_line");

        _goStarTranscend = util.Find(this.gameObject, "star/transcend");

        _goEmpty = util.Find(this.gameObject, "empty");
        _goEffTranscend = util.Find(this.gameObject, "eff_transcend");

        // Assigned with = so that initializing again replaces the handler instead of adding a
        // second one.
        UIEventListener.Get(this.gameObject).onClick = OnClickItem;
    }

    /// <summary>
    /// A null Goods leaves the cell exactly as it was found, including the empty frame.
    /// </summary>
    void SetInfo()
    {
        if (_goods == null)
        {
            return;
        }

        _goEmpty.SetActive(false);

        _goNew.SetActive(_goods._isNew);
        _goSmelt.SetActive(_goods.IsMaxExp() && !_goods.IsMaxGrade());
        _goLockIcon.SetActive(_goods._isLock);
        // The equip marker needs both IsEquiped and a positive _seq.
        _goEquip.SetActive((_goods.IsEquiped() && (_goods._seq > 0)));

        UtilForNGUI.SetTexture2(_textureItem, _goods._icoPath);

        _goSelect.SetActive(false);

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

        // The level number is written only when the level box is shown.
        if (_goods._equipFlag == 0)
        {
            _goLevel.SetActive(false);
        }
        else
        {
            _goLevel.SetActive(true);
            _lblLevel.text = _goods._level.ToString();
        }

        if (_goods._transcendGrade > 0)
        {
            _goStarTranscend.SetActive(true);

            // Uses the same icon rule as the large cell: grade 4 lights ico_1 to ico_4 and hides
            // ico_5 and ico_6.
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

            // The extra effect appears only at the grade given by Define.MAX_TRANSCEND_GRADE.
            _goEffTranscend.SetActive(_goods._transcendGrade == Define.MAX_TRANSCEND_GRADE);
        }
        else
        {
            _goStarTranscend.SetActive(false);
            _goEffTranscend.SetActive(false);
        }

        SetHologram();
        // The smelt marker always ends hidden, whatever the earlier line chose; the owner turns it
        // on through SetSmelt.
        SetSmelt(false);
    }

    /// <summary>
    /// Both coroutines are stopped first so that repeated calls can't stack refreshers.
    /// CheckHologramTime is stopped by name because it is started by name.
    /// </summary>
    void SetHologram()
    {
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
            bool bShow = util.ShowBuffStatGoods(_goHologram, _goods._id, _goods._star, true);
            if (bShow)
            {
                StartCoroutine("CheckHologramTime");
            }
        }
    }


    public void SetSmelt(bool isSmelt)
    {
        _goSmelt.SetActive(isSmelt);
    }

    public void SetEquip(bool isEquip)
    {
        _goEquip.SetActive(isEquip);
    }

    /// <summary>
    /// Shows or hides the lock icon according to the argument.
    /// </summary>
    public void SetLock(bool isLock)
    {
        _goLockIcon.SetActive(isLock);
    }

    /// <summary>
    /// Same loop as the large cell. Above 86400 remaining the days text is redrawn each second, and
    /// below that the hours, minutes and seconds text is redrawn every frame. The hologram is
    /// hidden and the loop ends once no event buff matches the goods' id and star.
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

    void OnClickItem(GameObject go)
    {
        if (_clickCb != null)
        {
            _clickCb(this);
        }
    }

    bool IsLock()
    {
        bool FILTER_USER_ITEM_GOODS_LOCK = true;
        return (_goods != null && _goods._isLock == FILTER_USER_ITEM_GOODS_LOCK);
    }

    /// <summary>
    /// When isSelect is false, the line effect is still set to isEff but stays out of view under
    /// the hidden frame.
    /// </summary>
    public void SetSelect(bool isSelect, bool isEff = true)
    {
        _goSelect.SetActive(isSelect);
        _goSelectEff.SetActive(isEff);
    }
}
