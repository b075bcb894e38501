/*
 * Shows the drop reward popup, with two parts: a repeating chain of reward milestones driven by an
 * animated gauge, and a cumulative (accrue) milestone panel. InitComponent works out the counts
 * from before this session's gain, builds one RewardUnit row per repeat table entry and marks rows
 * already reached. It then starts CoProgressBar, which fills the gauge one milestone section at a
 * time. OnRepeatRewardSection stamps each milestone as it is crossed and restarts the gauge for
 * the next one, and AllReciveRepeatReward resets the whole chain once every row is complete. The
 * accrue panel plays a stamp animation when the gain crossed its next milestone. The close button
 * first speeds the gauge up and only closes the popup on a later press.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class POPUP_lobby_popup_drop_reward : POPUP_Base
{
    /// <summary>
    /// Both callbacks receive the limit of the section the gauge was filling when they fired.
    /// </summary>
    delegate void delegateRewardSection(long limit_value);
    delegate void delegateRewardFinish(long limit_value);

    #region member variable

    UILabel drop_type_label;
    UILabel period_label;

    UILabel repeat_value_label;
    // 누적효과
    UILabel accure_reward_value_label;
    UILabel reward_name_label;
    UITexture drop_icon;
    UITexture accure_drop_icon;
    UITexture repeat_drop_icon;
    UIProgressBar repeat_progressbar;
    UIGrid repeat_grid;
    UICenterOnChild center_on_child;

    GameObject prefab;
    GameObject eff_repeat_progress;
    GameObject eff_repeat_progress_complete;
    GameObject accure_btn_view;

    PrefabInstance prefab_instance;
    ITEM_alltype_icon accure_reward_item;

    /// <summary>
    /// -1 means no recenter is pending. Any other value is a repeat_units index that LateUpdate
    /// centers once and then clears.
    /// </summary>
    int refresh_index = -1;
    
    Animation anim_show_popup;
    Animation accure_complete_ani;
    List<RewardUnit> repeat_units = new List<RewardUnit>();
    GameObject sort_pivot;

    /// <summary>
    /// Set once the gauge has been sped up. From then on the close button closes the popup even
    /// while the gauge is still animating.
    /// </summary>
    bool isSkip;
    /// <summary>
    /// Gauge speed in bar fractions per second. At 0.5 a full bar takes two seconds, and skipping
    /// raises it to 5.
    /// </summary>
    float guage_delta = 0.5f;
    /// <summary>
    /// Count still to animate beyond the section that is currently filling. StartRepeatRewardGauge
    /// carries it forward from one section to the next.
    /// </summary>
    int gap_repeat_count;
    /// <summary>
    /// Repeat count at which the current section's animation starts.
    /// </summary>
    int prevRepeatCount;
    /// <summary>
    /// Accrue count as it was before this session's gain.
    /// </summary>
    int prevAccureCount;
    /// <summary>
    /// Null whenever no gauge coroutine is running. The close and skip logic test it to tell
    /// whether the animation is still in progress.
    /// </summary>
    Coroutine repeatIter;
    Coroutine allCompleteIter;
    #endregion


    #region base override        =============================================

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();
    }
    #endregion

    #region private method                ==============================

    void InitComponent()
    {
        refresh_index = -1;

        isSkip = false;

        drop_type_label = util.GetComponent<UILabel>(gameObject, "Label");
        drop_icon = util.GetComponent<UITexture>(gameObject, "Label/icon_pearl");
        period_label = util.GetComponent<UILabel>(gameObject, "period_Label");

        repeat_drop_icon = util.GetComponent<UITexture>(gameObject, "Repeat/progress/icon_pearl");
        repeat_value_label = util.GetComponent<UILabel>(gameObject, "Repeat/progress/Label");
        
        accure_drop_icon = util.GetComponent<UITexture>(gameObject, "Accure/reward_info/Label/icon_pearl");
        accure_reward_value_label = util.GetComponent<UILabel>(gameObject, "Accure/reward_info/Label");
        repeat_progressbar = util.GetComponent<UIProgressBar>(gameObject, "Repeat/progress");
        repeat_grid = util.GetComponent<UIGrid>(gameObject, "Repeat/ScrollView_repeat/Grid");
        eff_repeat_progress = util.Find(gameObject, "Repeat/progress/eff_black_market_progress");
        eff_repeat_progress_complete = util.Find(gameObject, "Repeat/progress/eff_black_market_progress_complete");
        prefab_instance = util.GetComponent<PrefabInstance>(gameObject, "Accure/reward_info/PI_ALLTYPE");
        accure_reward_item = util.GetOrAddComponent<ITEM_alltype_icon>(prefab_instance.Instance);
        reward_name_label = util.GetComponent<UILabel>(gameObject, "Accure/reward_info/bg/text");

        accure_complete_ani = util.GetComponent<Animation>(gameObject, "Accure/complete_ani");
        center_on_child = util.GetComponent<UICenterOnChild>(gameObject, "Repeat/ScrollView_repeat/Grid");
        center_on_child.onCenter = OnCenterCallback;
        sort_pivot = util.Find(gameObject, "Repeat/sort_pivot");
        accure_btn_view = util.Find(gameObject, "Accure/btn_view");

        anim_show_popup = gameObject.GetComponent<Animation>();
        // The session's gain is taken off the current accrue total to get the starting point. For
        // example, a total of 120 with a gain of 30 starts both counts at 90.
        prevAccureCount = GameGlobal.Instance().privileageInfo.dropreward_accrue_value - GameGlobal.Instance().gainDropRewardCount; 
        prevRepeatCount = prevAccureCount;
        if (prefab == null)
        {
            prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_BLACK_MARKET_LIST") as GameObject;
        }
        
        if (prefab != null)
        {
            // These three steps run in this order because CheckRepeatRewardComplete needs the rows
            // to exist. It wraps prevRepeatCount and sets the IsComplete flags that
            // GetRepeatLimitValue reads just below.
            CreateRepeatRewardList();
            repeat_grid.Reposition();
            CheckRepeatRewardComplete();
        }

        SetDropIcon(drop_icon);
        SetDropIcon(repeat_drop_icon);
        SetDropIcon(accure_drop_icon);
        
        drop_type_label.text = string.Format("{0}", GameGlobal.Instance().privileageInfo.dropreward_accrue_value);
        period_label.text = StringManager.Instance().GetString(DataManager.instance._drop_reward_ui_info.period);
        // The limit comes from the first row not yet complete, so it depends on the flags set
        // above. The gauge starts at the wrapped previous count divided by that limit.
        long limit_repeat_value = GetRepeatLimitValue();
        // The session's gain becomes the amount that still has to animate.
        gap_repeat_count = Mathf.Abs(GameGlobal.Instance().gainDropRewardCount);
        repeat_progressbar.value = (float)prevRepeatCount / (float)limit_repeat_value;
        StartRepeatRewardGauge(limit_repeat_value);
        CheckAccureRewardComplete();
        UIEventListener.Get(util.Find(gameObject, "x_button")).onClick = OnButton_btn_close;
        UIEventListener.Get(util.Find(gameObject, "btn_on")).onClick = OnButton_btn_show_accure_reward_list;
        UIEventListener.Get(accure_btn_view).onClick = OnButton_btn_detail_reward_info;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);
        _cbClickBackBoard = OnButton_btn_close;
    }
    #endregion

    #region private method                    ==============================
    /// <summary>
    /// Recenters on the last row that CheckRepeatRewardComplete marked at init. This runs in
    /// LateUpdate, after the frame's other updates, and happens only once.
    /// </summary>
    void LateUpdate()
    {
        if(refresh_index != -1)
        {
            ReCenterReaptReward(repeat_units[refresh_index].GetTransform());
            refresh_index = -1;
        }
    }
    /// <summary>
    /// Writes the count and the limit inside separate NGUI color tags, so the two numbers are
    /// tinted differently.
    /// </summary>
    void SetValueLabel(UILabel label, long cur_value, long limit_value)
    {
        label.text = string.Format("[ffd75f]{0}[-][ffffff]/{1}[-]", cur_value, limit_value);
    }
    /// <summary>
    /// Returns the limit of the first incomplete row in list order. It returns 0 when every row is
    /// complete or the list is empty, and OnRepeatRewardSection relies on that 0 as its
    /// all-complete signal.
    /// </summary>
    long GetRepeatLimitValue()
    {
        long limit_value = 0;
        for(int i = 0; i < repeat_units.Count; ++i)
        {
            if(!repeat_units[i].IsComplete)
            {
                limit_value = repeat_units[i].rewardInfo.limit_value;
                break;
            }
        }
        return limit_value;
    }

    /// <summary>
    /// Splits the pending gain across the current section. For example, with prev 5, gap 17 and
    /// limit 10, cur is 22, the leftover gap becomes 12 and the target clamps to 1, a full bar.
    /// With prev 20, gap 2 and limit 30, the gap drops to 0 and the target is 22/30 ≈ 0.73.
    /// </summary>
    void StartRepeatRewardGauge(long limit_value)
    {
        int cur_count = prevRepeatCount + gap_repeat_count;
        if (cur_count >= limit_value)
        {
            gap_repeat_count = (int)(cur_count - limit_value);
        }
        else
        {
            gap_repeat_count = 0;
        }

        float targetValue = (float)cur_count / (float)limit_value;
        targetValue = Mathf.Clamp01(targetValue);
        eff_repeat_progress.SetActive(true);
        repeatIter = StartCoroutine(CoProgressBar(repeat_progressbar, repeat_value_label, targetValue, limit_value,
            OnRepeatRewardSection, OnRepeatRewardFinish));
    }

    /// <summary>
    /// Waits for the popup's intro animation to finish, then moves the gauge toward the target each
    /// frame and updates the label. A full bar calls sectionCallback, which stops this coroutine
    /// and starts the next one. Reaching a target below 1 calls finishCallback and ends here.
    /// </summary>
    IEnumerator CoProgressBar(UIProgressBar gauge, UILabel value_label, float target, long limit_value,
        delegateRewardSection sectionCallback, delegateRewardFinish finishCallback)
    {
        while (anim_show_popup.IsPlaying("common_popup_in"))
        {
            yield return null;
        }

        while (true)
        {
            // While the all-complete reset is running, each pass waits one extra frame before it
            // moves the gauge.
            if(allCompleteIter != null)
            {
                yield return null;
            }
            gauge.value = Mathf.MoveTowards(gauge.value, target, guage_delta * Time.deltaTime);

            // The count is truncated. For example, a value of 0.733 with a limit of 30 shows 21.
            int count = (int)(gauge.value * limit_value);
            SetValueLabel(value_label, count, limit_value);

            // The full-bar test comes first, so a target of exactly 1 always goes through
            // sectionCallback and never through finishCallback.
            if (Mathf.Approximately(gauge.value, 1))
            {
                sectionCallback(limit_value);
            }
            else if (Mathf.Approximately(gauge.value, target))
            {
                finishCallback(limit_value);
                repeatIter = null;
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Stamps every incomplete row whose limit is at or below the finished section's limit, and
    /// recenters the list on it. It then stops the running gauge, records the section limit as the
    /// new starting count and either restarts the gauge on the next incomplete limit or, when none
    /// is left, starts the chain reset.
    /// </summary>
    void OnRepeatRewardSection(long limit_value)
    {
        for (int i = 0; i < repeat_units.Count; i++)
        {
            if (!repeat_units[i].IsComplete && repeat_units[i].rewardInfo.limit_value <= limit_value)
            {
                repeat_units[i].CompleteReward();
                ReCenterReaptReward(repeat_units[i].GetTransform());
                eff_repeat_progress_complete.SetActive(true);
                if (repeatIter != null)
                {
                    StopCoroutine(repeatIter);
                    repeatIter = null;
                }

                prevRepeatCount = (int)limit_value;
                long limit_repeat_value = GetRepeatLimitValue();

                if (limit_repeat_value == 0)
                {
                    allCompleteIter = StartCoroutine(AllReciveRepeatReward());
                }
                else
                {
                    // The bar is emptied so the next section animates from zero.
                    repeat_progressbar.value = 0;
                    StartRepeatRewardGauge(limit_repeat_value);
                }
            }
        }
    }

    /// <summary>
    /// Clears every row's completion and plays the reset animations. After a one second pause it
    /// recenters on the first row and restarts the gauge from a count of 0, so any leftover gap
    /// runs through the chain again.
    /// </summary>
    IEnumerator AllReciveRepeatReward()
    {
        for (int i = 0; i < repeat_units.Count; ++i)
        {
            repeat_units[i].ResetReward();
        }

        yield return new WaitForSeconds(1.0f);

        ReCenterReaptReward(repeat_units[0].GetTransform());
        long next_limit_repeat_value = GetRepeatLimitValue();
        prevRepeatCount = 0; 
        repeat_progressbar.value = 0;
        StartRepeatRewardGauge(next_limit_repeat_value);
        allCompleteIter = null;
    }

    /// <summary>
    /// Called once the gauge settles below a full bar. It hides both progress effects and takes the
    /// starting count from the global repeat value, so the final label shows that value rather than
    /// the animated count.
    /// </summary>
    void OnRepeatRewardFinish(long limit_value)
    {
        eff_repeat_progress_complete.SetActive(false);
        eff_repeat_progress.SetActive(false);
        long limit_repeat_value = GetRepeatLimitValue();
        prevRepeatCount = GameGlobal.Instance().privileageInfo.dropreward_repeat_value;
        SetValueLabel(repeat_value_label, prevRepeatCount, limit_repeat_value);
    }

    /// <summary>
    /// Has an effect only while a gauge coroutine is running. It raises the speed tenfold, and
    /// because CoProgressBar reads guage_delta every frame, the running animation speeds up at
    /// once.
    /// </summary>
    void SkipRepeatRewardGauge( )
    {
        if (repeatIter != null)
        {
            guage_delta = 5.0f;
            isSkip = true;
        }
    }
    #endregion

    #region callback function              ==============
    public void OnButton_btn_close(GameObject btnobj)
    {
        // The first press during the animation falls through to the skip. A later press, or any
        // press once the gauge has finished, resets the session gain and popup flag, requests the
        // mail list and closes the popup.
        if (repeatIter == null || isSkip)
        {
            GameGlobal.Instance().gainDropRewardCount = 0;
            GameGlobal.Instance().needDropRewardPopup = false;
            NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
            PopupInfo popupInfo = new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.DROP_REWARD,
            };

            PopupManager.ClosePopupEx(popupInfo, gameObject);
        }
        SkipRepeatRewardGauge();
        // Registers the back button handler again, so the next back press also reaches this
        // method.
        BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_close");
    }

    /// <summary>
    /// Speeds the gauge up before the accrue list popup opens over this one.
    /// </summary>
    void OnButton_btn_show_accure_reward_list(GameObject btnobj)
    {
        SkipRepeatRewardGauge();
        PopupInfo popupInfo = new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.DROP_ACCURE_REWARD_LIST,
        };

        PopupManager.ShowPopupEx(popupInfo);
    }
    /// <summary>
    /// Looks up the accrue row for the current total. Detail info opens only for package rewards,
    /// and the progress effects are hidden first.
    /// </summary>
    void OnButton_btn_detail_reward_info(GameObject btnobj)
    {
        DROP_REWARD_TABLE info = GetAccureRewardInfo(GameGlobal.Instance().privileageInfo.dropreward_accrue_value);
        REWARD_ITEM_INFO reward_item_info = new REWARD_ITEM_INFO();
        reward_item_info.reward_ItemType = info.reward_itemtype;
        reward_item_info.reward_iteminfoID = info.reward_iteminfo;
        reward_item_info.reward_iteminfo_value = info.reward_iteminfo_value;
        reward_item_info.nameIndex = info.mail_nickname_index;
        reward_item_info.messageIndex = info.mail_message_index;
        if (util.IsPackage(reward_item_info) != util.PACKAGE_TYPE.NONE)
        {
            eff_repeat_progress.SetActive(false);
            eff_repeat_progress_complete.SetActive(false);
            util.OnPackageOrItemGetInfo(reward_item_info);
        }
    }
    #endregion


    #region repeat drop reward                ==============================

    void CreateRepeatRewardList()
    {
        // The rows are rebuilt only when the row count differs from the table size. Slots are
        // named Slot_01, Slot_02 and so on, in table order.
        if (repeat_units.Count != DataManager.instance._repeat_drop_reward.Count)
        {
            RemoveRepeatRewardList();
            int count = DataManager.instance._repeat_drop_reward.Count;
            for (int i = 0; i < count; ++i)
            {
                GameObject go = NGUITools.AddChild(repeat_grid.gameObject, prefab);
                NGUITools.SetLayer(go, gameObject.layer);
                go.name = string.Format("Slot_{0:00}", i + 1);
                if (go != null)
                {
                    RewardUnit unit = new RewardUnit(i, go, DataManager.instance._repeat_drop_reward[i]);
                    repeat_units.Add(unit);
                }
            }
        }
    }

    /// <summary>
    /// Wraps the starting count into one cycle of the chain, using the last row's limit as the
    /// cycle length. Every row at or below the wrapped count is then marked complete, and
    /// refresh_index ends up on the last row marked.
    /// </summary>
    void CheckRepeatRewardComplete()
    {
        int limitMaxValue = (int)repeat_units[repeat_units.Count - 1].rewardInfo.limit_value;

        // 기존 기록이 최대 보상값보다 크면 기존 횟수를 다시 계산해야함
        if (prevRepeatCount >= limitMaxValue)
        {
            // For example, with a last limit of 30, a count of 65 becomes 5 and a count of 30
            // becomes 0.
            prevRepeatCount = prevRepeatCount % limitMaxValue;
        }

        for (int i = 0; i < repeat_units.Count; ++i)
        {
            if (repeat_units[i].rewardInfo.limit_value <= prevRepeatCount)
            {
                repeat_units[i].IsComplete = true;
                repeat_units[i].VisibleCompleteIcon(true);
                ReCenterReaptReward(repeat_units[i].GetTransform());
                refresh_index = i;
            }
        }
    }

    void RemoveRepeatRewardList()
    {
        for (int i = 0; i < repeat_units.Count; ++i)
        {
            repeat_units[i].Clear();
        }
        repeat_units.Clear();
    }
    #endregion

    #region accure reward
    /// <summary>
    /// Fills the accrue panel from the row GetAccureRewardInfo picks for accureCount: the milestone
    /// limit, the reward name and the icon. The view button is shown only for package rewards.
    /// </summary>
    void SetAccureRewardInfo(long accureCount)
    {
        DROP_REWARD_TABLE dropTable = GetAccureRewardInfo(accureCount);
        REWARD_ITEM_INFO reward_item_info = new REWARD_ITEM_INFO();
        reward_item_info.reward_ItemType = dropTable.reward_itemtype;
        reward_item_info.reward_iteminfoID = dropTable.reward_iteminfo;
        reward_item_info.reward_iteminfo_value = dropTable.reward_iteminfo_value;
        reward_item_info.nameIndex = dropTable.mail_nickname_index;
        reward_item_info.messageIndex = dropTable.mail_message_index;
        accure_reward_value_label.text = dropTable.limit_value.ToString();
        reward_name_label.text = StringManager.Instance().GetItemCountString(reward_item_info, false);
        accure_reward_item.Initialize(reward_item_info);
        if (util.IsPackage(reward_item_info) == util.PACKAGE_TYPE.NONE)
        {
            accure_btn_view.SetActive(false);
        }
        else
        {
            accure_btn_view.SetActive(true);
        }
    }

    /// <summary>
    /// Three cases follow. If the total has already passed the last milestone, the complete stamp
    /// is shown without animation. If the gain crossed the next milestone, the stamp animation
    /// plays; for example, prev 90, total 120 and a limit of 100 take this path. Otherwise the
    /// panel simply shows the milestone for the previous count.
    /// </summary>
    void CheckAccureRewardComplete()
    {
        DROP_REWARD_TABLE dropTable = GetAccureRewardInfo(prevAccureCount);

        int dropRewardCount = GameGlobal.Instance().privileageInfo.dropreward_accrue_value;
        int lastIndex = DataManager.instance._accrue_drop_reward.Count - 1;

        if (dropRewardCount >= DataManager.instance._accrue_drop_reward[lastIndex].limit_value)
        {
            accure_complete_ani.gameObject.SetActive(true);
            SetAccureRewardInfo(dropRewardCount);
        }
        else if (prevAccureCount < dropTable.limit_value && dropRewardCount >= dropTable.limit_value)
        {
            StartCoroutine(CompleteAccure());
        }
        else
        {
            SetAccureRewardInfo(prevAccureCount);
        }
    }

    /// <summary>
    /// First shows the milestone that was crossed. After the intro animation it plays the stamp and
    /// then the reset clip, and only then switches the panel to the milestone for the current
    /// total.
    /// </summary>
    IEnumerator CompleteAccure()
    {
        SetAccureRewardInfo(prevAccureCount);
        while (anim_show_popup.IsPlaying("common_popup_in"))
        {
            yield return null;
        }
        accure_complete_ani.gameObject.SetActive(true);
        accure_complete_ani.Play("lobby_popup_black_market_stamp");
        while (accure_complete_ani.IsPlaying("lobby_popup_black_market_stamp"))
        {
            yield return null;
        }
        accure_complete_ani.Play("lobby_popup_black_market_reset");
        SetAccureRewardInfo(GameGlobal.Instance().privileageInfo.dropreward_accrue_value);
    }
    #endregion

    /// <summary>
    /// Returns the first row whose limit is above the count, or the last row if the count has
    /// reached every limit. For example, with limits 100, 200 and 300, a count of 150 gives the 200
    /// row and a count of 350 gives the 300 row.
    /// </summary>
    DROP_REWARD_TABLE GetAccureRewardInfo(long accureCount)
    {
        long _accureCount = accureCount;
        int dropTableIdx = DataManager.instance._accrue_drop_reward.Count - 1;
        for (int i = 0; i < DataManager.instance._accrue_drop_reward.Count; i++)
        {
            if (_accureCount >= DataManager.instance._accrue_drop_reward[i].limit_value)
                continue;

            dropTableIdx = i;
            break;
        }
        return DataManager.instance._accrue_drop_reward[dropTableIdx];
    }

    /// <summary>
    /// Loads the shared drop icon texture, whose name is built from the UI info's display resource.
    /// </summary>
    void SetDropIcon(UITexture icon)
    {
        string buff = string.Format("Sprite{0}", DataManager.instance._drop_reward_ui_info.ui_display_resource);
        icon.mainTexture = ResourceManager.Load<Texture2D>(buff);
    }

    /// <summary>
    /// Enables the centering component only for this call. OnCenterCallback disables it again once
    /// the centering is done.
    /// </summary>
    void ReCenterReaptReward(Transform target)
    {
        center_on_child.enabled = true;
        center_on_child.CenterOnPivot(target, sort_pivot.transform);
    }

    void OnCenterCallback(GameObject obj)
    {
        center_on_child.enabled = false;
    }

    #region Inner class
    /// <summary>
    /// Wraps one list row built from the row prefab. The constructor fills in the row's icon, limit
    /// label and reward title, and shows the view button only for package rewards. IsComplete is a
    /// plain flag, separate from the visuals that CompleteReward, ResetReward and
    /// VisibleCompleteIcon change. Both popups use this class.
    /// </summary>
    public class RewardUnit
    {
        GameObject self;
        GameObject complete;
        GameObject effectStamp;
        GameObject btnView;
        UITexture dropicon;
        UILabel achieveValue;
        UILabel rewardTitle;
        PrefabInstance prefab_instance;
        ITEM_alltype_icon alltype_icon;
        public DROP_REWARD_TABLE rewardInfo;
        Animation animator;
        int index;
        REWARD_ITEM_INFO reward_item_info = new REWARD_ITEM_INFO();

        bool isComplete;

        public RewardUnit(int id, GameObject go, DROP_REWARD_TABLE info)
        {
            index = id;
            util.Unused(index);
            self = go;
            rewardInfo = info;
            prefab_instance = util.GetComponent<PrefabInstance>(go, "PI_ALLTYPE");
            achieveValue = util.GetComponent<UILabel>(go, "Label");
            rewardTitle = util.GetComponent<UILabel>(go, "club_reward");
            dropicon = util.GetComponent<UITexture>(go, "Label/icon_pearl");
            complete = util.Find(go, "complete");
            btnView = util.Find(go, "btn_view");
            effectStamp = util.Find(go, "eff_black_market_stamp");
            // The stamp effect is moved onto the ART_CAM_1 layer, apart from the rest of the row.
            NGUITools.SetLayer(effectStamp, LayerMask.NameToLayer("ART_CAM_1"));
            REWARD_ITEM_INFO icon_item_info = new REWARD_ITEM_INFO();
            icon_item_info.reward_ItemType = info.reward_itemtype;
            icon_item_info.reward_iteminfoID = info.reward_iteminfo;
            icon_item_info.reward_iteminfo_value = info.reward_iteminfo_value;
            alltype_icon = util.GetOrAddComponent<ITEM_alltype_icon>(prefab_instance.Instance);
            alltype_icon.Initialize(icon_item_info);

            string buff = string.Format("Sprite{0}", DataManager.instance._drop_reward_ui_info.ui_display_resource);
            dropicon.mainTexture = ResourceManager.Load<Texture2D>(buff);

            achieveValue.text = rewardInfo.limit_value.ToString();

            rewardTitle.text = StringManager.Instance().GetItemCountString(icon_item_info, false);

            animator = self.GetComponent<Animation>();

            reward_item_info.reward_ItemType = rewardInfo.reward_itemtype;
            reward_item_info.reward_iteminfoID = rewardInfo.reward_iteminfo;
            reward_item_info.reward_iteminfo_value = rewardInfo.reward_iteminfo_value;
            reward_item_info.nameIndex = rewardInfo.mail_nickname_index;
            reward_item_info.messageIndex = rewardInfo.mail_message_index;
            if (util.IsPackage(reward_item_info) == util.PACKAGE_TYPE.NONE)
            {
                btnView.SetActive(false);
            }
            else
            {
                btnView.SetActive(true);
            }

            UIEventListener.Get(btnView).onClick = OnButton_btn_detail_reward_info;

        }

        public Transform GetTransform()
        {
            return self.transform;
        }

        public bool IsComplete
        {
            get { return isComplete; }
            set { isComplete = value; }
        }

        void OnButton_btn_detail_reward_info(GameObject btnobj)
        {
            REWARD_ITEM_INFO reward_item_info = new REWARD_ITEM_INFO();
            reward_item_info.reward_ItemType = rewardInfo.reward_itemtype;
            reward_item_info.reward_iteminfoID = rewardInfo.reward_iteminfo;
            reward_item_info.reward_iteminfo_value = rewardInfo.reward_iteminfo_value;
            reward_item_info.nameIndex = rewardInfo.mail_nickname_index;
            reward_item_info.messageIndex = rewardInfo.mail_message_index;
            if (util.IsPackage(reward_item_info) != util.PACKAGE_TYPE.NONE)
            {
                util.OnPackageOrItemGetInfo(reward_item_info);
            }
        }

        /// <summary>
        /// Destroys the row's GameObject and drops the table reference. The unit must not be used
        /// afterwards.
        /// </summary>
        public void Clear()
        {
            NGUITools.Destroy(self);
            rewardInfo = null;
        }

        /// <summary>
        /// Sets the flag, plays the stamp clip and shows the stamp effect. ResetReward undoes all
        /// three.
        /// </summary>
        public void CompleteReward()
        {
            IsComplete = true;
            PlayStampAnimtion();
            effectStamp.SetActive(true);
        }

        public void ResetReward()
        {
            IsComplete = false;
            PlayResetAnimation();
            effectStamp.SetActive(false);
        }

        /// <summary>
        /// Deactivating first means a true flag always re-enables the icon, running its enable
        /// handlers again even if it was already shown.
        /// </summary>
        public void VisibleCompleteIcon(bool flag)
        {
            complete.SetActive(false);
            complete.SetActive(flag);
        }

        /// <summary>
        /// Each play method skips starting its clip again while that clip is already playing.
        /// </summary>
        public void PlayStampAnimtion()
        {
            if (!animator.IsPlaying("lobby_popup_black_market_stamp"))
            {
                animator.Play("lobby_popup_black_market_stamp");
            }
        }

        public void PlayResetAnimation()
        {
            if (!animator.IsPlaying("lobby_popup_black_market_reset"))
            {
                animator.Play("lobby_popup_black_market_reset");
            }
        }
    }
    #endregion
}
