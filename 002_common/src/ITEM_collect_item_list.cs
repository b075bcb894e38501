/*
 * Binds one row of the collection list to a collect entry and runs that entry's claim flow.
 * Initialize looks up the entry by index and shows its name, a one-second remaining-time ticker,
 * the reward icon and text, one slot per used part, and the button for the cleared, claimable or
 * pending state. Part slots are grid children pooled by item type: InitComponent hides them, and
 * InitItemList reactivates matching ones or instantiates new ones. Claiming sends the parts to the
 * server and registers the row with GUIcollect. GUIcollect's RecieveReward then calls
 * StartCollectItemEffect, which runs the count effects, then the reward particles after three
 * seconds, and finally GUIcollect.ShowRewardConfirmPopup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;

/// <summary>
/// Empty subclass used as the component type of this row's part slots, so pooled slots can be found
/// with GetComponent&lt;ITEM_collect_item&gt;.
/// </summary>
public class ITEM_collect_item : COMPLETE_complete_item
{
}

public class ITEM_collect_item_list : MonoBehaviour
{
    private UIScrollView _ui_scroll_view = null;
    private UIGrid _ui_grid = null;

    private ITEM_alltype_icon _icon = null;

    private GameObject _go_reward_active_button = null;
    private GameObject _go_reward_deactive_button = null;
    private GameObject _go_reward_clear_button = null;
    private GameObject _go_reward_name = null;
    private UILabel _ui_label_reward_name = null;
    private UILabel _ui_label_clear_reward_name = null;

    private GameObject _go_reward_effect = null;

    private GameObject _go_btn_view = null;

    private UILabel _ui_label_collect_name = null;
    private UILabel _ui_label_collect_remain_time = null;

    private const string COLLECT_ITEM_ITEM_PREFAB = "Prefab/GUI/Complete/COMPLETE_ITEM_LIST";

    /// <summary>
    /// Entry bound by the last successful Initialize. CheckItemTime reads its end time.
    /// </summary>
    private CollectInfo _collectInfo = null;

    /// <summary>
    /// Key of the bound entry. The click handlers look the entry up again through it, and
    /// GUIcollect reads it when a claim is requested. It is empty after a failed Initialize.
    /// </summary>
    public string _collect_index = string.Empty;

    /// <summary>
    /// The grid calls this each time it binds this row to an entry, so it resets the slot pool and
    /// the timer before reading the new entry. An unknown index logs an error, clears
    /// _collect_index and leaves the old display in place.
    /// </summary>
    public void Initialize(string collect_index, UIScrollView parent_scroll_view)
    {
        InitComponent();

        CancelInvoke("CheckItemTime");

        var collect_info = GameGlobal.Instance()._completeItemManager.GetCollectInfo(collect_index);
        if (collect_info == null)
        {
            _collect_index = string.Empty;
            MLog.LogError("[ITEM_collect_item_list] Initialize collect_info == null");
            return;
        }

        _collect_index = collect_index;

        _collectInfo = collect_info;

        _ui_label_collect_name.text = StringManager.Instance().GetString(_collectInfo._complete_item_info.nameIndex);

        // A positive end time means the entry expires, so it gets a ticker; the first tick runs at
        // once.
        if (_collectInfo._complete_item_info.startEnd > 0)
        {
            InvokeRepeating("CheckItemTime", 0.0f, 1.0f);
        }
        else
        {
            _ui_label_collect_remain_time.gameObject.SetActive(false);
        }

        InitRewardData(collect_info._complete_item_info);

        InitItemList(collect_info);
    }

    /// <summary>
    /// Looks up every part of the row and wires the buttons. Assigning onClick replaces any earlier
    /// handler, so running this on every Initialize does not stack handlers.
    /// </summary>
    private void InitComponent()
    {
        _icon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "box/PI_ALLTYPE").Instance);

        _ui_scroll_view = util.GetComponent<UIScrollView>(gameObject, "ScrollView");
        _ui_grid = util.GetComponent<UIGrid>(gameObject, "ScrollView/Grid");

        _go_reward_active_button = util.Find(gameObject, "box/btn_on");
        _go_reward_deactive_button = util.Find(gameObject, "box/btn_off");
        _go_reward_clear_button = util.Find(gameObject, "box/btn_clear");
        _go_reward_name = util.Find(gameObject, "box/title");
        _ui_label_reward_name = util.GetComponent<UILabel>(gameObject, "box/title/lblItemName");
        _ui_label_clear_reward_name = util.GetComponent<UILabel>(gameObject, "box/btn_clear/title/lblItemName");

        _go_reward_effect = util.Find(gameObject, "box/eff_collect_box");

        _go_btn_view = util.Find(gameObject, "box/btn_view");

        _ui_label_collect_name = util.GetComponent<UILabel>(gameObject, "title/lblItemName");
        _ui_label_collect_remain_time = util.GetComponent<UILabel>(gameObject, "title/remain_time");

        UIEventListener.Get(_go_reward_active_button).onClick = OnButton_btn_active_reward;
        UIEventListener.Get(_go_reward_deactive_button).onClick = OnButton_btn_deactive_reward;
        UIEventListener.Get(_go_btn_view).onClick = OnButton_btn_reward_view;

        for (int i = 0; i < _ui_grid.transform.childCount; ++i)
        {
            Transform child = _ui_grid.transform.GetChild(i);
            if (child != null)
            {
                child.gameObject.SetActive(false);
            }
        }

        // The clipping viewport renders through the shared UI root camera.
        UIViewport pUiCamera = util.GetComponent<UIViewport>(gameObject, "CameraClipping");
        pUiCamera.sourceCamera = GUIManager.Instance._CameraUIRoot;
    }

    /// <summary>
    /// The same reward text goes on the pending title and on the clear button, so both states show
    /// the reward name.
    /// </summary>
    private void InitRewardData(COMPLETE_ITEM_INFO complete_item_info)
    {
        var reward_item_info = complete_item_info.rewardInfo;

        _icon.Initialize(reward_item_info);
        _ui_label_reward_name.text = StringManager.GetDisplayString(complete_item_info.messageIndex,
                                                                        reward_item_info.reward_ItemType,
                                                                        reward_item_info.reward_iteminfoID,
                                                                        reward_item_info.reward_iteminfo_value);

        _ui_label_clear_reward_name.text = _ui_label_reward_name.text;
    }

    /// <summary>
    /// Refreshes the part counts, then fills one slot for each part whose type is not negative,
    /// setting the name, the count and, for some types, the level. Slots come from hidden children
    /// with the same item type; otherwise the prefab is instantiated, and it is loaded at most once
    /// per call.
    /// </summary>
    private void InitItemList(CollectInfo collect_info)
    {
        collect_info.UpdatePartsData();

        int list_count = collect_info._complete_item_info.partsInfo.Length;

        GameObject item_prefab = null;

        for (int i = 0; i < list_count; ++i)
        {
            var curr_parts_info = collect_info._complete_item_info.partsInfo[i];
            if (curr_parts_info.itemType < 0)
            {
                continue;
            }

            // This compares the entry's start time, not the part's, so an entry that starts later
            // shows no slots at all.
            if (collect_info._complete_item_info.startTime > TimeManager.GetCurrntUTCTime())
            {
                continue;
            }

            Define.ITEM_TYPE item_type = (Define.ITEM_TYPE)curr_parts_info.itemType;

            ITEM_collect_item item_component = null;

            for (int j = 0; j < _ui_grid.transform.childCount; ++j)
            {
                var child = _ui_grid.transform.GetChild(j);
                if (child != null && child.gameObject.activeInHierarchy == false)
                {
                    var item = child.GetComponent<ITEM_collect_item>();
                    // Reuse matches on item type only. SetInfo below overwrites the slot's part
                    // info.
                    if (item != null && item.GetInfo().itemType == (int)item_type)
                    {
                        item_component = item;
                        child.gameObject.SetActive(true);
                        break;
                    }
                }
            }

            if (item_component == null)
            {
                if (item_prefab == null)
                {
                    item_prefab = ResourceManager.Load(COLLECT_ITEM_ITEM_PREFAB) as GameObject;
                }

                var item_object = ResourceManager.Instantiate(item_prefab, _ui_grid.transform);

                item_component = item_object.AddComponent<ITEM_collect_item>();
            }

            item_component.SetInfo(collect_info._complete_item_info.partsInfo[i]);

            if (item_type == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
            {
                ITEM_CHARACTER item_info = null;
                DataManager.instance.GetItemInfo(curr_parts_info.itemInfoID, out item_info);
                if (item_info != null)
                {
                    item_component.SetLevel(curr_parts_info.enchantValue);
                    item_component.SetName(StringManager.Instance().GetString(item_info.nameIndex));
                    // SetCount receives the entry's current count for this slot and the part's
                    // required itemValue.
                    item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
                }
            }
            else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
            {
                ITEM_SKILLCARD item_info = null;
                DataManager.instance.GetItemInfo(curr_parts_info.itemInfoID, out item_info);
                if (item_info != null)
                {
                    item_component.SetName(StringManager.Instance().GetString(item_info.nameStrID));
                    item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
                }
            }
            else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_GOODS)
            {
                ITEM_GOODS item_info = null;
                DataManager.instance.GetItemInfo(curr_parts_info.itemInfoID, out item_info);
                if (item_info != null)
                {
                    item_component.SetInfo(curr_parts_info);
                    item_component.SetLevel(curr_parts_info.enchantValue);
                    item_component.SetName(StringManager.Instance().GetString(item_info.name));
                    item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
                }
            }
            else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST)
            {
                ITEM_DICE_DUST item_info = null;
                DataManager.instance.GetItemInfo(curr_parts_info.itemInfoID, out item_info);
                if (item_info != null)
                {
                    item_component.SetName(StringManager.Instance().GetString(item_info.nameIndex));
                    item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
                }
            }
            else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_DICE)
            {
                ITEM_DICE item_info = null;
                DataManager.instance.GetItemInfo(curr_parts_info.itemInfoID, out item_info);
                if (item_info != null)
                {
                    item_component.SetName(StringManager.Instance().GetString(item_info.nameIndex));
                    item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
                }
            }
            else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_CASH ||
                    item_type == Define.ITEM_TYPE.ITEM_TYPE_CASH_P ||
                    item_type == Define.ITEM_TYPE.ITEM_TYPE_GOLD ||
                    item_type == Define.ITEM_TYPE.ITEM_TYPE_JOY ||
                    item_type == Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT ||
                    item_type == Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER ||
                    item_type == Define.ITEM_TYPE.ITEM_TYPE_TOPAZ)
            {
                item_component.SetName(StringManager.Instance().GetItemTypeString(item_type));
                item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
            }
            else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_INSTANCE)
            {
                item_component.SetName(StringManager.Instance().GetString("s1988"));
                item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
            }
            else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET)
            {
                string name_index = DataManager.instance.GetChannelTicketItemNameIndex(curr_parts_info.itemInfoID);
                item_component.SetName(StringManager.Instance().GetString(name_index));
                item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
            }
            else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET)
            {
                item_component.SetName(StringManager.Instance().GetItemTypeString(item_type, curr_parts_info.itemInfoID));
                item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
            }
            else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_CRAFT)
            {
                item_component.SetName(StringManager.Instance().GetItemTypeString(item_type, curr_parts_info.itemInfoID));
                item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
            }
            else if (item_type == Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX)
            {
                item_component.SetName(StringManager.Instance().GetItemTypeString(item_type, curr_parts_info.itemInfoID));
                item_component.SetCount(collect_info.GetPartsCount(i), curr_parts_info.itemValue);
            }
            else
            {
                MLog.LogError("[ITEM_collect_item_list]item type: " + item_type);
            }

            // Repositions the grid and resets the scroll view after each slot is added.
            _ui_grid.Reposition();
            _ui_scroll_view.ResetPosition();
        }

        // All three buttons are hidden first so that exactly one of them is shown afterwards:
        // clear, claimable or pending.
        _go_reward_active_button.SetActive(false);
        _go_reward_clear_button.SetActive(false);
        _go_reward_deactive_button.SetActive(false);

        if (collect_info.IsClear)
        {
            _go_reward_clear_button.SetActive(true);
            _go_reward_name.SetActive(false);
        }
        else
        {
            _go_reward_name.SetActive(true);

            if (collect_info.IsComplete())
            {
                _go_reward_active_button.SetActive(true);
            }
            else
            {
                _go_reward_deactive_button.SetActive(true);
            }
        }

        // The view button appears only when the reward is a package type.
        _go_btn_view.SetActive(collect_info != null && collect_info._complete_item_info != null && (util.IsPackage(collect_info._complete_item_info.rewardInfo) != util.PACKAGE_TYPE.NONE));
    }

    /// <summary>
    /// Remaining time is the end time minus now. With 90000 left the value passes 86400 and the day
    /// format is used; with 3600 left, hours, minutes and seconds are used. The result fills the
    /// Craft_Day_Time template.
    /// </summary>
    private void CheckItemTime()
    {
        long endTime = _collectInfo._complete_item_info.startEnd;
        long currTime = TimeManager.GetCurrntUTCTime();
        long deltaTime = endTime - currTime;

        string timeString = StringManager.Instance().TimeToStrHMS(deltaTime);

        if (deltaTime > 86400)
        {
            timeString = StringManager.Instance().TimeToStrDay(deltaTime, string.Empty);
        }
        _ui_label_collect_remain_time.text = string.Format(StringManager.Instance().GetString("Craft_Day_Time"), timeString);
    }

    /// <summary>
    /// Checks completion again against fresh part data before claiming. If the entry is no longer
    /// complete, a toast is shown and the row is redrawn. Otherwise it copies the owned parts into
    /// a 10 by 30 array, sends them with the entry index, and registers this row with GUIcollect so
    /// the reward response can animate it.
    /// </summary>
    private void OnButton_btn_active_reward(GameObject btn_obj)
    {
        var collect_info = GameGlobal.Instance()._completeItemManager.GetCollectInfo(_collect_index);
        if (collect_info != null)
        {
            collect_info.UpdatePartsData();
            if (!collect_info.IsComplete())
            {
                PopupManager.ShowToastID("ITEM_Collector_1");

                Refresh();
                return;
            }

            // Row i is part slot i and column c is its c-th owned item. The loop reads
            // partsInfo[0] to partsInfo[9]. Per-item types fill itemValue columns, which must not
            // exceed 30.
            var parts_info = new USE_MAKE_ITEM_PARTS[10, 30];
            for (int i = 0; i < 10; ++i)
            {
                int itemType = collect_info._complete_item_info.partsInfo[i].itemType;
                if (itemType < 0)
                {
                    continue;
                }

                if (itemType == 7 || itemType == 22 || itemType == 8)
                {
                    // 7  ITEM_TYPE.ITEM_TYPE_SKILLCARD         
                    // 22 ITEM_TYPE.ITEM_TYPE_RELIC
                    // 8  ITEM_TYPE.ITEM_TYPE_GOODS_NORMAL

                    for (int c = 0; c < collect_info._complete_item_info.partsInfo[i].itemValue; ++c)
                    {
                        parts_info[i, c] = new USE_MAKE_ITEM_PARTS();
                        parts_info[i, c].Clone(collect_info._current_complete_item_info[i][c]);
                    }
                }
                else if (itemType == 9)//ITEM_TYPE.ITEM_TYPE_GOODS_ENCHANT
                {
                    for (int c = 0; c < collect_info._complete_item_info.partsInfo[i].itemValue; ++c)
                    {
                        parts_info[i, c] = new USE_MAKE_ITEM_PARTS();
                        parts_info[i, c].Clone(collect_info._current_complete_item_info[i][c]);
                    }
                }
                else if (itemType == 18)//Define.ITEM_TYPE.ITEM_TYPE_CRAFT
                {
                    // Craft and the remaining types send a single element whose itemValue carries
                    // the required amount, instead of one element per item.
                    parts_info[i, 0] = new USE_MAKE_ITEM_PARTS();
                    parts_info[i, 0].Clone(collect_info._current_complete_item_info[i][0]);
                    parts_info[i, 0].itemValue = collect_info._complete_item_info.partsInfo[i].itemValue;
                }
                else
                {
                    parts_info[i, 0] = new USE_MAKE_ITEM_PARTS();
                    parts_info[i, 0].Clone(collect_info._current_complete_item_info[i][0]);
                    parts_info[i, 0].itemValue = collect_info._complete_item_info.partsInfo[i].itemValue;
                }
            }

            NetworkProcess.Instance().Send_USE_MISSION_COMPLETE_ITEM(collect_info._complete_item_info.index, ref parts_info);
            var current_ui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcollect>();
            if (current_ui != null)
            {
                current_ui.RequestReward(this);
            }

        }
        else
        {
            MLog.LogError("[ITEM_collect_item_list]OnButton_btn_active_reward");
        }
    }

    /// <summary>
    /// Tapping the pending button only explains why the entry cannot be claimed; a cleared entry
    /// gives no feedback here.
    /// </summary>
    private void OnButton_btn_deactive_reward(GameObject btn_obj)
    {
        var collect_info = GameGlobal.Instance()._completeItemManager.GetCollectInfo(_collect_index);
        if (collect_info == null)
        {
            MLog.LogError("[ITEM_collect_item_list]OnButton_btn_deactive_reward collect_info == null");
            return;
        }

        if (!collect_info.IsClear)
        {
            PopupManager.ShowToastID("ITEM_Collector_1");
        }
    }

    private void OnButton_btn_reward_view(GameObject btn_view)
    {
        var collect_info = GameGlobal.Instance()._completeItemManager.GetCollectInfo(_collect_index);
        if (collect_info == null)
        {
            MLog.LogError("[ITEM_collect_item_list]OnButton_btn_reward_view collect_info == null");
            return;
        }

        util.OnPackageOrItemGetInfo(collect_info._complete_item_info.rewardInfo);
    }

    /// <summary>
    /// Returns true only when the index matches this row and the entry still exists, after
    /// refreshing its part counts.
    /// </summary>
    public bool RecieveReward(string collect_index)
    {
        if (_collect_index != collect_index)
        {
            return false;
        }

        var collect_info = GameGlobal.Instance()._completeItemManager.GetCollectInfo(_collect_index);
        if (collect_info != null)
        {
            collect_info.UpdatePartsData();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Cancels any pending start of the reward effect. It then plays a count effect on every
    /// visible slot whose type and id match a part, and schedules the reward effect for three
    /// seconds later.
    /// </summary>
    public void StartCollectItemEffect()
    {
        CancelInvoke("StartRewardEffect");

        var collect_info = GameGlobal.Instance()._completeItemManager.GetCollectInfo(_collect_index);
        if (collect_info == null)
        {
            MLog.LogError("[ITEM_collect_item_list] StartCollectItemEffect");
            return;
        }

        for (int i = 0; i < collect_info._complete_item_info.partsInfo.Length; ++i)
        {
            for (int j = 0; j < _ui_grid.transform.childCount; ++j)
            {
                var child = _ui_grid.transform.GetChild(j);
                if (child == null)
                {
                    continue;
                }
                if (child.gameObject.activeSelf == false)
                {
                    continue;
                }
                var item = child.GetComponent<ITEM_collect_item>();

                var curr_item_type = item.GetInfo().itemType;
                var curr_item_info_id = item.GetInfo().itemInfoID;

                if (collect_info._complete_item_info.partsInfo[i].itemType == curr_item_type &&
                   collect_info._complete_item_info.partsInfo[i].itemInfoID == curr_item_info_id)
                {
                    // The effect counts from the current part count toward the required itemValue,
                    // with no delay.
                    var update_count_data = new COMPLETE_complete_item.UpdateCountData();
                    update_count_data._play_delay_time = 0.0f;
                    update_count_data._success_count = collect_info._complete_item_info.partsInfo[i].itemValue;
                    update_count_data._current_count = collect_info.GetPartsCount(i);
                    item.PlayEffect(update_count_data);
                }
            }
        }

        Invoke("StartRewardEffect", 3.0f);
    }

    /// <summary>
    /// The coroutine is started by name because Unity's StopCoroutine(string) stops only coroutines
    /// started by that name. That is how both this method and SkipEffect stop it.
    /// </summary>
    private void StartRewardEffect()
    {
        StopCoroutine("PlayRewardEffect");
        StartCoroutine("PlayRewardEffect");
    }

    /// <summary>
    /// Shows the reward particles with cleared systems and plays the reward sound. It then waits
    /// until the particles finish, hides them again and hands over to GUIcollect's confirm popup.
    /// </summary>
    private IEnumerator PlayRewardEffect()
    {
        _go_reward_effect.SetActive(true);

        var ps = _go_reward_effect.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem p in ps)
        {
            p.Clear();
        }

        var rewaedSoundInfo = (new SoundInfo
        {
            isBGM = false,
            soundName = "Sound/collectItem_reward_reward"
        });

        SoundManager.instance.Play(rewaedSoundInfo);

        yield return StartCoroutine(util.WaitParticleEffectAlive(_go_reward_effect));

        ps = _go_reward_effect.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem p in ps)
        {
            p.Clear();
        }

        _go_reward_effect.SetActive(false);

        var current_ui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcollect>();
        if (current_ui != null)
        {
            current_ui.ShowRewardConfirmPopup();
        }
    }

    /// <summary>
    /// Undoes every stage of StartCollectItemEffect: the delayed start, the running coroutine, the
    /// particles and each visible slot's count effect. It does not open the confirm popup;
    /// GUIcollect.SkipEffect does that after calling here.
    /// </summary>
    public void SkipEffect()
    {
        CancelInvoke("StartRewardEffect");

        StopCoroutine("PlayRewardEffect");

        var ps = _go_reward_effect.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem p in ps)
        {
            p.Clear();
        }

        _go_reward_effect.SetActive(false);

        for (int i = 0; i < _ui_grid.transform.childCount; ++i)
        {
            var child = _ui_grid.transform.GetChild(i);
            if (child == null)
            {
                continue;
            }
            if (child.gameObject.activeSelf == false)
            {
                continue;
            }
            var collect_item = child.GetComponent<COMPLETE_complete_item>();
            if (collect_item != null)
            {
                collect_item.StopEffect();
            }
        }
    }

    /// <summary>
    /// Redraws the row for the current index. An index that no longer resolves leaves the row
    /// unchanged.
    /// </summary>
    public void Refresh()
    {
        var collect_info = GameGlobal.Instance()._completeItemManager.GetCollectInfo(_collect_index);
        if (collect_info != null)
        {
            InitRewardData(collect_info._complete_item_info);

            // InitComponent hides the pooled grid children so that InitItemList can reuse them.
            InitComponent();
            InitItemList(collect_info);
        }
    }
}
