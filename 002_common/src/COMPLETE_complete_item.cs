/*
 * Drives one row in a crafting result list that shows an ingredient's icon, name, optional level
 * and a current-over-required count, plus a watermark for skill cards. SetInfo must run first: it
 * stores the part info and calls InitComponent, which finds the child objects that every other
 * setter writes to. SetCount dims the row while the count is below the requirement. PlayEffect and
 * StopEffect share _update_count_data: the first plays a delayed particle and sound effect that
 * ends by applying the new count, and the second cancels it and applies that count at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class COMPLETE_complete_item : MonoBehaviour
{
    GameObject _go_item_deactive = null;
    GameObject _go_item_level = null;
    GameObject _go_select = null;
    GameObject _go_btn_view = null;
    GameObject _go_water_mark = null;
    UITexture _tex_water_mark = null;

    UILabel _ui_label_item_level = null;
    UILabel _ui_label_item_name = null;
    UILabel _ui_label_item_count = null;
    ITEM_alltype_icon _icon = null;
    GameObject _ui_effect_reward = null;

    UpdateCountData _update_count_data = null;

    /// <summary>
    /// Starts as an empty instance. SetInfo replaces it, and both the view button and SetCount read
    /// its item type and IDs.
    /// </summary>
    MAKE_ITEM_PARTS_INFO _part_info = new MAKE_ITEM_PARTS_INFO();

    public GameObject ItemDeactive { get { return _go_item_deactive; } }

    /// <summary>
    /// Runs on every SetInfo call, so the child lookups are repeated and the select marker and
    /// watermark are hidden again each time.
    /// </summary>
    void InitComponent()
    {
        _go_item_deactive = util.Find(gameObject, "img_off");
        _go_select = util.Find(gameObject, "select");
        _go_select.SetActive(false);
        _go_item_level = util.Find(gameObject, "info_level");
        _ui_label_item_level = util.GetComponent<UILabel>(gameObject, "info_level/Label");
        _ui_label_item_name = util.GetComponent<UILabel>(gameObject, "info_name/Label");
        _ui_label_item_count = util.GetComponent<UILabel>(gameObject, "num/Label");
        _icon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "PI_ALLTYPE").Instance);
        _ui_effect_reward = util.Find(gameObject, "eff_complete_list_sub");
        _go_btn_view = util.Find(gameObject, "btn_view");
        _go_water_mark = util.Find(gameObject, "water_mark");
        _tex_water_mark = util.Find(gameObject, "water_mark/img_water_mark").GetComponent<UITexture>();
        _go_water_mark.SetActive(false);
        // Uses plain assignment rather than +=, so repeated InitComponent calls replace the click
        // handler instead of stacking it.
        UIEventListener.Get(util.Find(gameObject, "btn_view")).onClick = OnButton_btn_view;
    }

    void OnButton_btn_view(GameObject btn_obj)
    {
        if (_part_info == null) return; 

        util.ShowPopupItemGetInfo(_part_info.itemType, _part_info.itemInfoID, _part_info.grade, _part_info.enchantValue);
    }

    /// <summary>
    /// The level label stays hidden until SetLevel is called after this.
    /// </summary>
    public void SetInfo(MAKE_ITEM_PARTS_INFO part_info)
    {
        _part_info = part_info;
        InitComponent();
        _go_item_level.SetActive(false);
        _icon.Initialize(part_info.itemType, part_info.itemInfoID, part_info.grade);

        // Only skill cards can show a watermark; every other type keeps the hidden state set in
        // InitComponent. A failed lookup or an empty watermark value also leaves it hidden.
        if (_part_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
        {
            ITEM_SKILLCARD si;
            if (DataManager.instance.GetItemInfo(_part_info.itemInfoID, out si))
            {
                if (si.water_mark_display.Length == 0)
                {
                    _go_water_mark.SetActive(false);
                }
                else
                {
                    _go_water_mark.SetActive(true);
                    string path = string.Format("Sprite{0}", si.water_mark_display);
                    UtilForNGUI.SetTexture2(_tex_water_mark, path);
                }                
            }
        }
    }

    public MAKE_ITEM_PARTS_INFO GetInfo()
    {
        return _part_info;
    }

    public void SetLevel(int level)
    {
        _go_item_level.SetActive(true);
        _ui_label_item_level.text = level.ToString();
    }

    public void SetName(string name)
    {
        _ui_label_item_name.text = name;
    }

    public void SetBlindDetailView(bool flag)
    {
        _go_btn_view.SetActive(flag);
    }

    /// <summary>
    /// A count equal to or above the requirement counts as complete. For example, 3 of 5 shows the
    /// dimmed overlay, while 5 of 5 hides it.
    /// </summary>
    public void SetCount(long current_count, long max_count)
    {
        if (current_count < max_count)
        {
            _go_item_deactive.SetActive(true);
        }
        else
        {
            _go_item_deactive.SetActive(false);
        }

        string temp = string.Format(StringManager.Instance().GetString("Craft_MinMax_Count"), current_count, max_count);
        // For these currency-like types, only the current count is reformatted through
        // GetCountStringFromItemType. The required count is still passed as the raw number.
        if (_part_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CASH ||
            _part_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CASH_P ||
            _part_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY ||
            _part_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT ||
            _part_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER ||
            _part_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_TOPAZ ||
            _part_info.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD)
        {
            temp = string.Format(StringManager.Instance().GetString("Craft_MinMax_Count"), StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)_part_info.itemType, current_count), max_count);
        }

        _ui_label_item_count.text = temp;
    }

    /// <summary>
    /// Starts the coroutine by name because StopEffect stops it with the string overload, which
    /// only works on coroutines started by name.
    /// </summary>
    public void PlayEffect(UpdateCountData update_count_data)
    {
        _update_count_data = update_count_data;
        StartCoroutine("StartRewardEffect", update_count_data);
    }

    IEnumerator StartRewardEffect(UpdateCountData update_count_data)
    {
        yield return new WaitForSeconds(update_count_data._play_delay_time);
        _ui_effect_reward.SetActive(true);
        // Clears particles left from an earlier run so the effect restarts from an empty state
        // before the count updates.
        ParticleSystem[] ps = _ui_effect_reward.GetComponentsInChildren<ParticleSystem>(true); foreach (ParticleSystem p in ps) p.Clear();
        SetCount(update_count_data._current_count, update_count_data._success_count);

        SoundManager.instance.Play(new SoundInfo()
        {
            isBGM = false,
            soundName = "Sound/FX_Craft_Start"
        });

        // Blocks until the particle effect is no longer alive, then clears the particles and hides
        // the effect.
        yield return StartCoroutine(util.WaitParticleEffectAlive(_ui_effect_reward));
        ps = _ui_effect_reward.GetComponentsInChildren<ParticleSystem>(true); foreach (ParticleSystem p in ps) p.Clear();
        _ui_effect_reward.SetActive(false);

    }

    /// <summary>
    /// Does nothing if no effect was started or it was already stopped. Otherwise it jumps straight
    /// to the final count.
    /// </summary>
    public void StopEffect()
    {
        if (_update_count_data == null) return;

        StopCoroutine("StartRewardEffect");
        SetCount(_update_count_data._current_count, _update_count_data._success_count);

        Sound s = SoundManager.instance.GetSound(false);
        // Stops the effect sound only when the craft sound is the one playing, so other effect
        // sounds are not cut off.
        if (string.Equals(s.name, "Sound/FX_Craft_Start"))
            SoundManager.instance.StopEffect();

        ParticleSystem[] ps = _ui_effect_reward.GetComponentsInChildren<ParticleSystem>(true); foreach (ParticleSystem p in ps) p.Clear();
        _ui_effect_reward.SetActive(false);
        // Only this method clears the field. A coroutine that finishes on its own leaves it set,
        // so a later StopEffect re-applies the same count.
        _update_count_data = null;

    }

    /// <summary>
    /// Holds the delay before the effect plays and the current and required counts to show once it
    /// has played.
    /// </summary>
    public class UpdateCountData
    {
        public float _play_delay_time;
        public long _current_count;
        public long _success_count;
    }
}
