/*
 * Displays one step of a multi-step crafting group on a Unity panel and drives that step's reward
 * flow. InitData binds the child widgets once and stores the group. SetItem then draws the step
 * whose detail index equals the group's _detailInfoViewIndex, which the arrow buttons change in
 * place. The reward button checks the materials and asks for confirmation, and on OK
 * SendRequestReward packs the materials into a 10 by 30 parts array and sends it. RecieveReward
 * plays per-material effects, then a delayed particle effect, the finish callback and a result
 * popup, whose OK animates the progress bar and either shows the group bonus popup or marks the
 * crafting manager dirty. SkipEffect cuts the effects short and jumps straight to the result
 * popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;

/// <summary>
/// Most members read widgets that only InitComponent binds, or the group that InitData stores, so
/// InitData has to run before them.
/// </summary>
public class COMPLETE_complete_item_main_continue : MonoBehaviour {
    UILabel _uiLabelMakeItemName;
    UILabel _uiLabelMakeItemNameSub;
    UILabel _uiLabelMakeItemDesc;
    UILabel _uiLabelMakeItemDescReward;
    UILabel _uiLabelRemainTime;
    GameObject _goRemainTime;

    UIScrollView _uiScrollViewItemList;
    UIGrid _uiGridItemList;

    /// <summary>
    /// Resources path of the material row prefab. SetItem loads it at most once per call, and only
    /// when no inactive row of the same type can be reused.
    /// </summary>
    private const string MAKE_ITEM_PREFAB = "Prefab/GUI/Complete/COMPLETE_ITEM_LIST";
    /// <summary>
    /// The group given to InitData, held by reference. The arrow handlers write
    /// _detailInfoViewIndex straight into it, so any other holder of the same object sees the
    /// selected step change. Null makes GetCurrentMakeItemData return null, which stops most flows
    /// here.
    /// </summary>
    MakeItemGroup _makeItemGroup;
	/// <summary>
	/// Created with the component so InitRewardComponent can fill its fields. It holds the reward
	/// area widgets set by SetRewardData and the effect object played by PlayRewardEffect.
	/// </summary>
	MakeItemRewardData _makeItemRewardData = new MakeItemRewardData();

    
    /// <summary>
    /// Set after the first InitComponent, so later InitData calls skip the child lookups and the
    /// listener setup.
    /// </summary>
    bool _initialized = false;
    /// <summary>
    /// Stored by RecieveReward, each call overwriting the last. PlayRewardEffect runs it after the
    /// particles end and before the result popup; SkipEffect goes to the popup without running it.
    /// </summary>
    System.Action _finishCb;
    GameObject _goLeftArrow;
    GameObject _goRightArrow;
    /// <summary>
    /// Fill ratio of the current step over the number of steps. InitData sets it directly and
    /// UpdateMakeItemGroupData animates it upward.
    /// </summary>
    UIProgressBar _uiMakeItemGroupCurrentStep;
    UILabel _uiLabelMakeItemGroupCurrentStep;
    /// <summary>
    /// The clear, next and off markers start hidden in InitComponent. SetItem shows at most two of
    /// them by comparing the group's next order index with the viewed step.
    /// </summary>
    GameObject _goClear;
    GameObject _goNext;
    GameObject _goClose;
    
    /// <summary>
    /// Only drops the references held by this component; none of the referenced objects is
    /// destroyed here.
    /// </summary>
    void OnDestroy() {	// 오브젝트가 파괴 되었을 경우
        _makeItemRewardData = null;
        
        _uiLabelMakeItemName = null;
        _uiLabelMakeItemNameSub = null;
        _uiLabelMakeItemDesc = null;
        _uiLabelMakeItemDescReward = null;
        _uiLabelRemainTime = null;
        _goRemainTime = null;

        _uiScrollViewItemList = null;
        _uiGridItemList = null;

        _goLeftArrow = null;
        _goRightArrow = null;

        _uiMakeItemGroupCurrentStep = null;
        _uiLabelMakeItemGroupCurrentStep = null;
        _goClear = null;
        _goNext = null;
        _goClose = null;
    }

    /// <summary>
    /// All paths are relative to this object and must match the prefab hierarchy. Assigning onClick
    /// replaces any handler already set on those objects, so only the handlers below answer these
    /// buttons.
    /// </summary>
    void InitComponent() {
        _uiLabelMakeItemName = util.GetComponent<UILabel>( gameObject, "name/lblItemName" );
        _uiLabelMakeItemNameSub = util.GetComponent<UILabel>(gameObject, "name/lblItemName_sub");
		_uiLabelMakeItemDesc = util.GetComponent<UILabel>( gameObject, "name/desc" );
        util.Unused(_uiLabelMakeItemDesc);
        _uiLabelMakeItemDescReward = util.GetComponent<UILabel>(gameObject, "name/desc_reward");
        _uiLabelRemainTime = util.GetComponent<UILabel>(gameObject, "remain_time");
        // The same object the remain-time label sits on. SetRemainTime toggles it to hide the
        // whole time display when the remaining time is negative.
        _goRemainTime = util.Find(gameObject, "remain_time");

        _uiScrollViewItemList = util.GetComponent<UIScrollView>(gameObject, "item_list/complete_material_item_list");
        _uiGridItemList = util.GetComponent<UIGrid>(gameObject, "item_list/complete_material_item_list/Grid");

        _goLeftArrow = util.Find(gameObject, "btn_L");
        UIEventListener.Get(_goLeftArrow).onClick = this.OnButton_btn_L;
        _goRightArrow = util.Find(gameObject, "btn_R");
        UIEventListener.Get(_goRightArrow).onClick = this.OnButton_btn_R;

        _uiMakeItemGroupCurrentStep = util.GetComponent<UIProgressBar>(gameObject, "reward_bonus/progress");
        _uiLabelMakeItemGroupCurrentStep = util.GetComponent<UILabel>(gameObject, "reward_bonus/progress/lblMileage");
        _goClear = util.Find(gameObject, "clear");
        _goNext = util.Find(gameObject, "next");
        _goClose = util.Find(gameObject, "off");
        // Hidden until SetItem decides which of these markers the viewed step needs.
        _goClear.SetActive(false);
        _goNext.SetActive(false);
        _goClose.SetActive(false);

        InitRewardComponent();
    }

    /// <summary>
    /// Binds the reward area under reward_info, the reward on/off buttons under name and the bonus
    /// info button under reward_bonus. All of them except the info button are stored in
    /// _makeItemRewardData.
    /// </summary>
    void InitRewardComponent() {
        _makeItemRewardData._goBtnView = util.Find(gameObject, "reward_info/btn_view");
        UIEventListener.Get(_makeItemRewardData._goBtnView).onClick = this.OnButton_reward_btn_view;
        _makeItemRewardData._goSuccessCount = util.Find(gameObject, "reward_info/num");
        _makeItemRewardData._goRepeatCount = util.Find(gameObject, "reward_info/num/back/Label_repetition");
        _makeItemRewardData._uiLableSuccessCount = util.GetComponent<UILabel>(gameObject, "reward_info/num/Label");
        // The icon lives on the instance held by the PrefabInstance child. GetOrAddComponent
        // attaches ITEM_alltype_icon there when it is not already present.
        _makeItemRewardData._icon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "reward_info/PI_ALLTYPE").Instance);
        _makeItemRewardData._goBtnRewardOn = util.Find(gameObject, "name/btn_on");
        _makeItemRewardData._goBtnRewardOff = util.Find(gameObject, "name/btn_off");
        // Both buttons share one handler, which tells them apart by checking whether the on button
        // is active in the hierarchy.
        UIEventListener.Get(_makeItemRewardData._goBtnRewardOn).onClick = this.OnButton_btn_reward;
        UIEventListener.Get(_makeItemRewardData._goBtnRewardOff).onClick = this.OnButton_btn_reward;
        // Kept only long enough to hook its listener; the click opens the group bonus info popup.
        GameObject goInfoBtn = util.Find(gameObject, "reward_bonus/btn_on");
        UIEventListener.Get(goInfoBtn).onClick = this.OnButton_info_btn;
        // PlayRewardEffect switches this on. PlayRewardEffect and SkipEffect both clear its
        // particles and switch it off.
        _makeItemRewardData._goRewardEffect = util.Find(gameObject, "reward_info/eff_complete_list_main");
    }

    /// <summary>
    /// Assigns the group before the null check, so passing null also drops the previous group. If
    /// the viewed step is not found, the method returns before ClearMaterialList and leaves the old
    /// rows on screen.
    /// </summary>
    public void InitData(MakeItemGroup makeItemGroup) {    // 인자로 넘어온 완성품 데이터를 형식에 맞춰 보여줘야 한다
        if (!_initialized) {
            InitComponent();
            _initialized = true;
        }

        _makeItemGroup = makeItemGroup;
        if (_makeItemGroup == null) {
            MLog.LogWarning("[COMPLETE_complete_item_main_continue] InitData _makeItemGroup null");
            return;
        }

        MakeItemData currentMakeItemData = GetCurrentMakeItemData();
        if (currentMakeItemData == null) {
            MLog.LogWarning("[COMPLETE_complete_item_main_continue] currentMakeItemData null");
            return;
        }

        // Every row is hidden first, so SetItem reactivates only the rows the new step needs and
        // reuses them by item type.
        ClearMaterialList();
        SetItem();

        // One-based position of the entry whose index equals _orderIndex. The loop does not break,
        // so with duplicate indices the last match wins. Example: four entries with the third
        // matching gives currentStep 3, a bar value of 0.75 and the label "3 / 4"; no match leaves
        // 0 and an empty bar.
        int currentStep = 0;
        int detailCount = _makeItemGroup._makeItemDetailList.Count;
        for (int i = 0; i < detailCount; i++) {
            if (_makeItemGroup._makeItemDetailList[i]._makeItemDetailInfo.index == _makeItemGroup._orderIndex) {
                currentStep = i + 1;
            }
        }
        _uiMakeItemGroupCurrentStep.value = (float)currentStep / (float)detailCount;
        _uiLabelMakeItemGroupCurrentStep.text = string.Format("{0} / {1}", currentStep, detailCount);
    }
		
	/// <summary>
	/// The on button shows when can_recieve_reward is true, and OnButton_btn_reward later reads
	/// that state to choose between the confirm flow and an error toast. The view button appears
	/// only when the group and its info are set and util.IsPackage reports the reward as some
	/// package type.
	/// </summary>
	void SetRewardData(REWARD_ITEM_INFO rewardItemInfo, bool can_recieve_reward, string reward_img_path, string reward_count_string_index) {
        _makeItemRewardData._goBtnRewardOn.SetActive(can_recieve_reward);
        _makeItemRewardData._goBtnRewardOff.SetActive(!can_recieve_reward);

        _makeItemRewardData._icon.Initialize(rewardItemInfo);
        // reward_count_string_index names the display string that is filled from the reward info.
        _uiLabelMakeItemDescReward.text = StringManager.GetDisplayString(reward_count_string_index, rewardItemInfo);
        
        _makeItemRewardData._goBtnView.SetActive(_makeItemGroup != null && _makeItemGroup._makeItemInfo != null 
            && util.IsPackage(rewardItemInfo) != util.PACKAGE_TYPE.NONE);
    }

    /// <summary>
    /// Returns an empty string when no group is set, otherwise the group's own index from its info.
    /// </summary>
    public string GetIndex() {
        if (_makeItemGroup == null) {
            return string.Empty;
        }

        return _makeItemGroup._makeItemInfo.index;
    }

    /// <summary>
    /// name2 defaults to an empty string, so a call with one argument also clears the sub label.
    /// </summary>
    public void SetName(string name, string name2 = "") {
        _uiLabelMakeItemName.text = name;
        _uiLabelMakeItemNameSub.text = name2;
    }

    /// <summary>
    /// remain_time is in the same units as TimeManager.DAY_SEC; SetItem passes end time minus
    /// current UTC time. Negative values hide the block, while zero still shows it. Only values
    /// strictly above one day use the day format, so exactly one day still shows as hours and
    /// minutes, and either text goes into the Craft_Day_Time format string.
    /// </summary>
    public void SetRemainTime(long remain_time) {
        
        // 컨텐츠 완성품 제작가능 시간이 종료되었을 경우
        if (remain_time < 0) {
            _goRemainTime.SetActive(false);
        }
        else {
            _goRemainTime.SetActive(true);
            string strRemainTime = StringManager.Instance().TimeToStrHM(remain_time);
            if (remain_time > TimeManager.DAY_SEC) {
                strRemainTime = StringManager.Instance().TimeToStrDay(remain_time, string.Empty);
            }
            _uiLabelRemainTime.text = string.Format(StringManager.Instance().GetString("Craft_Day_Time"), strRemainTime);
        }
    }

    /// <summary>
    /// A maxCount of -1 hides the numeric label and shows the repeat marker instead. Any other
    /// value shows the label using the Craft_MinMax_Count format; for example, current 2 and max 5
    /// fill its two slots with 2 and 5.
    /// </summary>
    public void SetSuccessCount(int currentCount, int maxCount) {
        if (maxCount == -1) {//Count = -1이면 무한 반복
            _makeItemRewardData._goSuccessCount.SetActive(true);
            _makeItemRewardData._uiLableSuccessCount.gameObject.SetActive(false);
            _makeItemRewardData._goRepeatCount.SetActive(true);
        }
        else {
            _makeItemRewardData._goSuccessCount.SetActive(true);
            _makeItemRewardData._uiLableSuccessCount.gameObject.SetActive(true);
            _makeItemRewardData._goRepeatCount.SetActive(false);
            _makeItemRewardData._uiLableSuccessCount.text = string.Format(
                StringManager.Instance().GetString("Craft_MinMax_Count"), currentCount, maxCount);
        }
    }

    /// <summary>
    /// Opens package or item info for the reward of the viewed step. Does nothing when that step
    /// cannot be resolved.
    /// </summary>
    void OnButton_reward_btn_view(GameObject btn_obj) {
        MakeItemData currentMakeItemData = GetCurrentMakeItemData();
        if (currentMakeItemData != null) {
            util.OnPackageOrItemGetInfo(currentMakeItemData._makeItemDetailInfo.rewardInfo);
        }
    }

    /// <summary>
    /// When the on button is active, this checks the skill card slots and asks for confirmation,
    /// with SendRequestReward as the OK action. Otherwise it only shows a toast about why the
    /// reward cannot be taken.
    /// </summary>
    void OnButton_btn_reward(GameObject btn_obj) {
        MakeItemData currentMakeItemData = GetCurrentMakeItemData();
        if (currentMakeItemData == null) {
            MLog.LogWarning("[COMPLETE_complete_item_main_continue]OnButton_btn_reward _currentViewIndex null");
            return;
        }
		
		// Called before partsInfo and _currentMakeItemList are read below, the same data
		// SendRequestReward later reads.
		currentMakeItemData.UpdatePartsData();

        MLog.Log("[COMPLETE_complete_item_main_continue]OnButton_btn_reward");
        if (_makeItemRewardData._goBtnRewardOn.activeInHierarchy) {
            // Walks ten fixed slots, so partsInfo and _currentMakeItemList need at least ten
            // entries. A negative item type marks an unused slot.
            for (int i = 0; i < 10; i++) {
                int itemType = currentMakeItemData._makeItemDetailInfo.partsInfo[i].itemType;
                if (itemType < 0) {
                    continue;
                }
                
                // A skill card that is placed in a deck or locked cannot be used as material. If
                // the owned cards outside decks and unlocked are fewer than the required itemValue,
                // the request stops here with a toast and the confirm popup never opens.
                if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD) {
                    // Counts the owned cards in this slot that are neither placed in a deck nor
                    // locked, the same filter SendRequestReward applies when it fills the slot.
                    int useableItemCount = 0;
                    for (int j = 0; j < currentMakeItemData._currentMakeItemList[i].Length; j++) {
                        if (!GameGlobal.Instance().Inventory.GetSkillSeqInDeck(currentMakeItemData._currentMakeItemList[i][j].seq) &&
                            !GameGlobal.Instance().Inventory.IsLockItem((Define.ITEM_TYPE)itemType, currentMakeItemData._currentMakeItemList[i][j].seq)) {
                            useableItemCount++;
                        }
                    }
                    
                    if (useableItemCount < currentMakeItemData._makeItemDetailInfo.partsInfo[i].itemValue) {
                        PopupManager.ShowToastID("Craft_Skill_Mix_Error");
                        return;
                    }
                }
            }
            
            // 수령 가능합니다. 바로 수령하시겠습니까?
            PopupManager.ShowPopupEx(new PopupInfo() {
				popupType = PopupManager.POPUPTYPE.OKCANCEL, message = StringManager.Instance().GetString("Craft_Go_Alert"), okAction = this.SendRequestReward,
			});
        }
        else {
            // Picks the toast by comparing the viewed step with _nextOrderIndex when that index is
            // positive. Example with next 3: viewing 5 gives CONTINUOUS_NEXT_TOAST and viewing 2
            // gives CONTINUOUS_COMPLETE_TOAST. Viewing 3, or any view when next is zero or below,
            // gives Craft_Low_Error.
            if (_makeItemGroup._nextOrderIndex > 0 && _makeItemGroup._nextOrderIndex < _makeItemGroup._detailInfoViewIndex) {
                PopupManager.ShowToastID("CONTINUOUS_NEXT_TOAST");
            }
            else if (_makeItemGroup._nextOrderIndex > 0 && _makeItemGroup._detailInfoViewIndex < _makeItemGroup._nextOrderIndex) {
                PopupManager.ShowToastID("CONTINUOUS_COMPLETE_TOAST");
            }
            else {
                //수령 가능 하지 않습니다.
                PopupManager.ShowToastID("Craft_Low_Error");
            }

        }
    }
	
	/// <summary>
	/// Builds the material list for the server. Row i is parts slot i, its columns hold that slot's
	/// entries packed from column 0, and unused cells stay null. It is sent with the group index
	/// and the viewed step index, and a log is written when the viewed step cannot be resolved.
	/// </summary>
	void SendRequestReward() {
        MakeItemData currentMakeItemData = GetCurrentMakeItemData();
        if (currentMakeItemData != null) {
            // Fixed size of 10 slots by 30 entries, so a slot carries at most 30 entries here.
            USE_MAKE_ITEM_PARTS[,] arrParts = new USE_MAKE_ITEM_PARTS[10, 30];
            for (int i = 0; i < 10; i++) {
                int itemType = currentMakeItemData._makeItemDetailInfo.partsInfo[i].itemType;
                if (itemType < 0) {
                    continue;
                }
                
                // Characters and gacha goods are sent one entry per unit, packed from column 0. A
                // locked unit is passed over and the next unlocked one takes its place.
                if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER) {
                    int realItemCount = 0;
                    // Stops once itemValue entries are taken. Example: itemValue 3 and the list A
                    // (locked), B, C, D puts B, C and D in columns 0, 1 and 2.
                    for (int j = 0; j < currentMakeItemData._currentMakeItemList[i].Length && realItemCount < currentMakeItemData._makeItemDetailInfo.partsInfo[i].itemValue; j++) {
                        if (GameGlobal.Instance().Inventory.IsLockItem((Define.ITEM_TYPE)itemType, currentMakeItemData._currentMakeItemList[i][j].seq)) {
                            continue;
                        }
                        
                        arrParts[i,realItemCount] = new USE_MAKE_ITEM_PARTS();
                        arrParts[i,realItemCount++].Clone(currentMakeItemData._currentMakeItemList[i][j]);
                    }
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD) {
                    // Skill cards also skip cards placed in a deck. With at least itemValue usable
                    // cards, which the button handler checked, exactly itemValue columns are
                    // filled.
                    int realItemCount = 0;
                    for (int j = 0; j < currentMakeItemData._currentMakeItemList[i].Length; j++) {
                        if (realItemCount >= currentMakeItemData._makeItemDetailInfo.partsInfo[i].itemValue) {
                            break;
                        }
                        if (GameGlobal.Instance().Inventory.IsLockItem((Define.ITEM_TYPE)itemType, currentMakeItemData._currentMakeItemList[i][j].seq)) {
                            continue;
                        }
                        if (!GameGlobal.Instance().Inventory.GetSkillSeqInDeck(currentMakeItemData._currentMakeItemList[i][j].seq)) {
                            arrParts[i, realItemCount] = new USE_MAKE_ITEM_PARTS();
                            arrParts[i, realItemCount].Clone(currentMakeItemData._currentMakeItemList[i][j]);
                            realItemCount++;
                        }
                    }
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST) {
                    // Dice dust sends one entry copied from the first list element. Its itemValue
                    // is overwritten with the required amount from partsInfo rather than kept from
                    // the copy.
                    arrParts[i, 0] = new USE_MAKE_ITEM_PARTS();
                    arrParts[i, 0].Clone(currentMakeItemData._currentMakeItemList[i][0]);
                    arrParts[i, 0].itemValue = currentMakeItemData._makeItemDetailInfo.partsInfo[i].itemValue;
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS) {
                    int realItemCount = 0;
                    for (int j = 0; j < currentMakeItemData._currentMakeItemList[i].Length && realItemCount < currentMakeItemData._makeItemDetailInfo.partsInfo[i].itemValue; j++) {
                        if (GameGlobal.Instance().Inventory.IsLockItem((Define.ITEM_TYPE)itemType, currentMakeItemData._currentMakeItemList[i][j].seq)) {
                            continue;
                        }

                        arrParts[i, realItemCount] = new USE_MAKE_ITEM_PARTS();
                        arrParts[i, realItemCount++].Clone(currentMakeItemData._currentMakeItemList[i][j]);
                    }
                }
                else {
                    // Any other type is sent the same way as dice dust: one entry carrying the
                    // required amount.
                    arrParts[i, 0] = new USE_MAKE_ITEM_PARTS();
                    arrParts[i, 0].Clone(currentMakeItemData._currentMakeItemList[i][0]);
                    arrParts[i, 0].itemValue = currentMakeItemData._makeItemDetailInfo.partsInfo[i].itemValue;
                }
            }

            // Sends the viewed step index, not _orderIndex, so the request targets whatever step
            // the arrows have selected.
            NetworkProcess.Instance().Send_CG_USE_MAKE_ITEM(_makeItemGroup._makeItemInfo.index, _makeItemGroup._detailInfoViewIndex, arrParts);
        }
        else {
            MLog.Log("[COMPLETE_complete_item_main_continue]fail request reward");
        }
    }

    /// <summary>
    /// Resolves the step shown on screen: the first detail entry whose index equals
    /// _detailInfoViewIndex. Returns null when there is no group or no match. Exists and Find both
    /// scan the list, so a match costs two passes.
    /// </summary>
    MakeItemData GetCurrentMakeItemData() {
        if (_makeItemGroup == null) {
            MLog.LogWarning("[COMPLETE_complete_item_main] RecieveReward _complete_info null");
            return null;
        }

        if (_makeItemGroup._makeItemDetailList.Exists(x => x._makeItemDetailInfo.index == _makeItemGroup._detailInfoViewIndex)) {
            return _makeItemGroup._makeItemDetailList.Find(x => x._makeItemDetailInfo.index == _makeItemGroup._detailInfoViewIndex);
        }

        return null;
    }
		
    /// <summary>
    /// Refreshes the viewed step's parts data, stores the callback and starts the material row
    /// effects; the reward particle effect follows one second later. Logs an error and does nothing
    /// when the viewed step cannot be resolved.
    /// </summary>
    public void RecieveReward(int orderIndex, System.Action finishCb = null) { //수령. receive
        MakeItemData currentMakeItemData = GetCurrentMakeItemData();
        if (currentMakeItemData == null) {
            MLog.LogError("[COMPLETE_complete_item_main_continue]RecieveReward currentMakeItemData null");
            return;
        }
		
		currentMakeItemData.UpdatePartsData();
        _finishCb = finishCb;
        StartCompleteItemEffect(currentMakeItemData);
    }

    private void StartCompleteItemEffect(MakeItemData currentMakeItemData) {
        float playDelayIncreaseTime = 0.0f;
        
        // Counts every grid child, active or not, to size the stagger between slot effects.
        int activeCount = 0;
        for (int i = 0; i < _uiGridItemList.transform.childCount; ++i) {
            activeCount++;
        }
        if (activeCount == 0) {
            MLog.Log("[COMPLETE_complete_item_main_continue] StartCompleteItemEffect active count 0");
        }
        else {
            // Example: four grid children give 0.25, so parts slot j starts its effect after 0.25
            // * j seconds and slot 3 starts at 0.75. With no children the value stays 0 and every
            // effect starts at once.
            playDelayIncreaseTime = 1.0f / activeCount;
        }

        // For each parts slot, every active row whose stored item type and info id match gets an
        // effect. The effect carries the slot's delay, required amount and current owned count.
        for (int j = 0; j < currentMakeItemData._makeItemDetailInfo.partsInfo.Length; j++) {
            for (int i = 0; i < _uiGridItemList.transform.childCount; ++i) {
                Transform childTransform = _uiGridItemList.transform.GetChild(i);
                if (childTransform == null) {
                    continue;
                }

                if (!childTransform.gameObject.activeSelf) {
                    continue;
                }
								
				COMPLETE_complete_item completeCompleteItem = childTransform.GetComponent<COMPLETE_complete_item>();
				int itemType = completeCompleteItem.GetInfo().itemType;
				int itemInfoID = completeCompleteItem.GetInfo().itemInfoID;
                if (currentMakeItemData._makeItemDetailInfo.partsInfo[j].itemType == itemType
                    && currentMakeItemData._makeItemDetailInfo.partsInfo[j].itemInfoID == itemInfoID) {
                    COMPLETE_complete_item.UpdateCountData updateCountData = new COMPLETE_complete_item.UpdateCountData();
                    updateCountData._play_delay_time = playDelayIncreaseTime * j;
                    updateCountData._success_count = currentMakeItemData._makeItemDetailInfo.partsInfo[j].itemValue;
                    updateCountData._current_count = currentMakeItemData.GetPartsCount(j);
                    completeCompleteItem.PlayEffect(updateCountData);
                }
            }
        }

        // Starts the reward effect one second later, whether or not the row effects have finished.
        // SkipEffect cancels it by this same method name, so the string must match the method.
        Invoke("StartRewardEffect", 1.0f);//이펙트 기다리는게 답답해서  따로 처리.
    }

    void StartRewardEffect() {
        // Started by name so that SkipEffect can stop it with StopCoroutine using the same string.
        StartCoroutine("PlayRewardEffect");
    }

    /// <summary>
    /// Clears all particle systems, including inactive ones, before playing so the effect starts
    /// from empty. It then plays the craft end sound and waits on util.WaitParticleEffectAlive,
    /// after which it clears and hides the effect, runs the finish callback and opens the result
    /// popup.
    /// </summary>
    IEnumerator PlayRewardEffect() {
        _makeItemRewardData._goRewardEffect.SetActive(true);
        var ps = _makeItemRewardData._goRewardEffect.GetComponentsInChildren<ParticleSystem>(true);
        var iter = ps.GetEnumerator();
        while (iter.MoveNext()) {
            var splashParticle = iter.Current as ParticleSystem;
            splashParticle.Clear();
        }
        SoundManager.instance.Play(new SoundInfo() { isBGM = false, soundName = "Sound/FX_Craft_End" });
        yield return StartCoroutine(util.WaitParticleEffectAlive(_makeItemRewardData._goRewardEffect));
        // Fetches the particle systems again after the wait rather than reusing the first array.
        ps = _makeItemRewardData._goRewardEffect.GetComponentsInChildren<ParticleSystem>(true);
        iter = ps.GetEnumerator();
        while (iter.MoveNext()) {
            var splashParticle = iter.Current as ParticleSystem;
            splashParticle.Clear();
        }
        _makeItemRewardData._goRewardEffect.SetActive(false);

        if (_finishCb != null) {
            _finishCb();
        }

        ShowRewardConfirmPopup();
    }

    /// <summary>
    /// Result popup for the viewed step. Its argument list always has three entries in this order:
    /// reward info, icon sprite path or empty string, and formatted message or empty string.
    /// Pressing OK runs UpdateMakeItemGroup. When the step cannot be resolved, it logs an error and
    /// shows no popup.
    /// </summary>
    void ShowRewardConfirmPopup() {
        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.COMPLETE_REWARD_INFO;

        MakeItemData currentMakeItemData = GetCurrentMakeItemData();
        if (currentMakeItemData != null) {
            List<object> argList = new List<object>();
            argList.Add(currentMakeItemData._makeItemDetailInfo.rewardInfo);
            if (currentMakeItemData._makeItemDetailInfo.displayResource.Length > 0) {
                // Example: a display resource of "icon_a" gives "Sprite/icon_group/icon_a".
                argList.Add(string.Format("Sprite/icon_group/{0}", currentMakeItemData._makeItemDetailInfo.displayResource));
            }
            else {
                argList.Add(string.Empty);
            }

            if (currentMakeItemData._makeItemDetailInfo.messageIndex.Length > 0) {
                REWARD_ITEM_INFO rewardInfo = currentMakeItemData._makeItemDetailInfo.rewardInfo;
                // The message string is filled with the reward's item type, item info id and
                // value.
                string strMsg = StringManager.GetDisplayString(currentMakeItemData._makeItemDetailInfo.messageIndex, rewardInfo.reward_ItemType, rewardInfo.reward_iteminfoID, rewardInfo.reward_iteminfo_value);
                argList.Add(strMsg);
            }
            else {
                argList.Add(string.Empty);
            }

            popupInfo.arg = argList;
            popupInfo.okAction = this.UpdateMakeItemGroup;
            PopupManager.ShowPopupEx(popupInfo);
        }
        else {
            MLog.LogError("[COMPLETE_complete_item_main_continue] OnButton_btn_reward: " + (null == currentMakeItemData));
        }
    }

    /// <summary>
    /// Jumps from any point of the reward animation to the result popup. It cancels the pending
    /// delayed start, stops the coroutine and the end sound, clears and hides the particles, and
    /// stops each active row's effect.
    /// </summary>
    public void SkipEffect() {
        CancelInvoke("StartRewardEffect");
        StopCoroutine("PlayRewardEffect");

        // Stops the current effect sound only when it is the craft end sound, so an unrelated
        // effect playing at this moment is left alone.
        Sound sound = SoundManager.instance.GetSound(false);
        if(string.Equals(sound.name, "Sound/FX_Craft_End")) {
            SoundManager.instance.StopEffect();
        }
        
        var ps = _makeItemRewardData._goRewardEffect.GetComponentsInChildren<ParticleSystem>(true);
        var iter = ps.GetEnumerator();
        while (iter.MoveNext()) {
            var splashParticle = iter.Current as ParticleSystem;
            splashParticle.Clear();
        }
        _makeItemRewardData._goRewardEffect.SetActive(false);

        for( int i = 0; i < _uiGridItemList.transform.childCount; ++i)
        {
            Transform childTransform = _uiGridItemList.transform.GetChild(i);
            if( childTransform == null)
            {
                continue;
            }
			
			if(!childTransform.gameObject.activeSelf) {
                continue;
            }

            COMPLETE_complete_item complete_complete_item = childTransform.GetComponent<COMPLETE_complete_item>();
            if( complete_complete_item != null)
            {
                complete_complete_item.StopEffect();
            }
        }

        ShowRewardConfirmPopup();
    }

    /// <summary>
    /// Shown after the last step's result popup, using the same popup type with four arguments: the
    /// group clear reward, two empty strings and a fourth "bonusReward" tag. OK marks the crafting
    /// manager dirty when the viewed step still resolves, otherwise it logs a warning. Nothing is
    /// shown without a group.
    /// </summary>
    void ShowBonusRewardPopup() {
        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.COMPLETE_REWARD_INFO;

        if (_makeItemGroup != null) {
            List<object> argList = new List<object>();
            argList.Add(_makeItemGroup._makeItemInfo.clearRewardInfo);
            argList.Add(string.Empty);// group 램덤 아이템은 display resource가 없다
            argList.Add(string.Empty);
            argList.Add("bonusReward");
            popupInfo.arg = argList;
			popupInfo.okAction = () => {
                MakeItemData currentMakeItemData = GetCurrentMakeItemData();
				if(currentMakeItemData != null) {
                    GameGlobal.Instance()._completeItemManager.Dirty();
				}
				else {
					MLog.LogWarning("[COMPLETE_complete_item_main] UpdateCompleteItemData _complete_info null");
				}
                return;
            };
            PopupManager.ShowPopupEx(popupInfo);
        }
    }

    /// <summary>
    /// OK action of the result popup. Starts the progress animation only while the viewed step
    /// still resolves.
    /// </summary>
    void UpdateMakeItemGroup() {//진행도 업데이트
        MakeItemData currentMakeItemData = GetCurrentMakeItemData();
        if (currentMakeItemData != null) {
            StartCoroutine(UpdateMakeItemGroupData());
        }
        else {
            MLog.LogWarning("[COMPLETE_complete_item_main] UpdateCompleteItemData _complete_info null");
        }
    }

    /// <summary>
    /// Animates the progress bar to the step matched by _orderIndex. It then shows the bonus popup
    /// when the viewed step is the last entry, or pauses briefly and marks the crafting manager
    /// dirty.
    /// </summary>
    IEnumerator UpdateMakeItemGroupData() {
        int currentStep = 0;
        int detailCount = _makeItemGroup._makeItemDetailList.Count;
        for (int i = 0; i < detailCount; i++) {
            if (_makeItemGroup._makeItemDetailList[i]._makeItemDetailInfo.index == _makeItemGroup._orderIndex) {
                currentStep = i + 1;
            }
        }

        // Unlike InitData, an unmatched _orderIndex counts as every step done, so the target
        // becomes a full bar.
        if (currentStep <= 0) {
            currentStep = detailCount;
        }
        
        float currentValue = _uiMakeItemGroupCurrentStep.value;
        float targetValue = (float)currentStep / (float)detailCount;
        float gap = targetValue - currentValue;
        int lastListIndex = _makeItemGroup._makeItemDetailList.Count - 1;
        // With no forward movement the animation is skipped, but the same last-step choice is
        // still made.
        if (gap <= 0) {
            if (_makeItemGroup._detailInfoViewIndex == _makeItemGroup._makeItemDetailList[lastListIndex]._makeItemDetailInfo.index) {
                ShowBonusRewardPopup();
            }
            else {
                GameGlobal.Instance()._completeItemManager.Dirty();
            }
            yield break;
        }

        // The bar grows by deltaTime * gap * 2 each frame, so any gap takes about half a second.
        // Example: 0.75 to 1.0 gives a gap of 0.25 and a rate of 0.5 per second, reaching the
        // target after 0.5 seconds. The last frame can pass the target slightly.
        while (_uiMakeItemGroupCurrentStep.value < targetValue) {
            _uiMakeItemGroupCurrentStep.value += Time.deltaTime * gap * 2;
            yield return null;
        }
        // The label text is rewritten here only when the final step is reached.
        if (currentStep == detailCount) {
            _uiLabelMakeItemGroupCurrentStep.text = string.Format("{0} / {1}", currentStep, detailCount);
        }


        if (_makeItemGroup._detailInfoViewIndex == _makeItemGroup._makeItemDetailList[lastListIndex]._makeItemDetailInfo.index) {
            ShowBonusRewardPopup();
        }
        else {
            // UI camera input is switched off for 0.5 seconds before the manager is marked dirty,
            // so taps during that pause are ignored.
            GameGlobal.Instance().SetActiveUICameraInput(false);
            yield return new WaitForSeconds(0.5f);
            GameGlobal.Instance().SetActiveUICameraInput(true);
            GameGlobal.Instance()._completeItemManager.Dirty();
        }
    }

    /// <summary>
    /// Draws the viewed step: name, success count, remaining time, one grid row per drawable parts
    /// slot, the reward area, the arrows and the clear/next/off markers. ClearMaterialList must
    /// hide the rows first, because reuse only looks at inactive rows. Returns early when the
    /// viewed step cannot be resolved.
    /// </summary>
    void SetItem() {
        if (_makeItemGroup != null) {
            MakeItemData currentMakeItemData = GetCurrentMakeItemData();
            if (currentMakeItemData == null) {
                return;
            }

			currentMakeItemData.UpdatePartsData();
            SetName(StringManager.Instance().GetString(currentMakeItemData._makeItemDetailInfo.nameIndex),
                    StringManager.Instance().GetString(currentMakeItemData._makeItemDetailInfo.nameIndex2));
            // A limit count of -1 shows the repeat marker instead of a count.
            SetSuccessCount(_makeItemGroup._currentSuccessCount, _makeItemGroup._makeItemInfo.limitCount);
            SetRemainTime(_makeItemGroup._makeItemInfo.endTime - TimeManager.GetCurrntUTCTime());

            Transform gridTransform = _uiGridItemList.transform;
            GameObject prefab = null;
            for (int i = 0; i < currentMakeItemData._makeItemDetailInfo.partsInfo.Length; i++) {
                MAKE_ITEM_PARTS_INFO makeItemPartsInfo = currentMakeItemData._makeItemDetailInfo.partsInfo[i];
                // Slots with an item type of zero or below get no row.
                if (makeItemPartsInfo.itemType <= 0) {
                    continue;
                }
                int itemType = makeItemPartsInfo.itemType;
                int enchantValue = makeItemPartsInfo.enchantValue;


                COMPLETE_complete_item completeCompleteItem = null;
                //아이템 만들기
                if (gridTransform.childCount == 0) {
                    if (prefab == null) {
                        prefab = ResourceManager.Load(MAKE_ITEM_PREFAB) as GameObject;
                    }
                    GameObject go = ResourceManager.Instantiate(prefab, gridTransform);
                    completeCompleteItem = go.AddComponent<COMPLETE_complete_item>();
                }
                else {
                    for (int j = 0; j < gridTransform.childCount; ++j) {
                        Transform childTransform = gridTransform.GetChild(j);
                        if (childTransform == null) {
                            continue;
                        }
                        
                        //비활성화 상자에서 동일한 타입을 찾아 재사용.
                        if (!childTransform.gameObject.activeSelf) {
                            COMPLETE_complete_item complete_complete_item = childTransform.GetComponent<COMPLETE_complete_item>();
                            if (complete_complete_item != null) {
                                if (complete_complete_item.GetInfo().itemType == itemType) {
                                    completeCompleteItem = complete_complete_item;
                                    completeCompleteItem.gameObject.SetActive(true);
                                    break;
                                }
                            }
                            else {
                                MLog.LogError("[COMPLETE_complete_item_main_continue] non COMPLETE_complete_item" + childTransform.gameObject);
                            }
                        }
                    }
                    // No inactive row of this type was found, so a new one is instantiated under
                    // the grid.
                    if (completeCompleteItem == null) {
                        if (prefab == null) {
                            prefab = ResourceManager.Load(MAKE_ITEM_PREFAB) as GameObject;
                        }
                        GameObject go = ResourceManager.Instantiate(prefab, gridTransform);
                        completeCompleteItem = go.AddComponent<COMPLETE_complete_item>();
                    }
                }


                //item으로 성질 따른 완성품 정보 출력
                if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER) {
                    ITEM_CHARACTER itemCharacter = null;
                    DataManager.instance.GetItemInfo(makeItemPartsInfo.itemInfoID, out itemCharacter);
                    if (itemCharacter != null) {
                        completeCompleteItem.SetInfo(makeItemPartsInfo);
                        completeCompleteItem.SetLevel(enchantValue);
                        completeCompleteItem.SetName(StringManager.Instance().GetString(itemCharacter.nameIndex));
                        completeCompleteItem.SetCount(currentMakeItemData.GetPartsCount(i), makeItemPartsInfo.itemValue);
                    }
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD) {
                    ITEM_SKILLCARD itemCharacter = null;
                    DataManager.instance.GetItemInfo(makeItemPartsInfo.itemInfoID, out itemCharacter);
                    if (itemCharacter != null) {
                        completeCompleteItem.SetInfo(makeItemPartsInfo);
                        completeCompleteItem.SetName(StringManager.Instance().GetString(itemCharacter.nameStrID));
                        completeCompleteItem.SetCount(currentMakeItemData.GetPartsCount(i), makeItemPartsInfo.itemValue);
                    }
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS) {
                    ITEM_GOODS item_goods = null;
                    DataManager.instance.GetItemInfo(makeItemPartsInfo.itemInfoID, out item_goods);
                    if (item_goods != null) {
                        completeCompleteItem.SetInfo(makeItemPartsInfo);
                        completeCompleteItem.SetLevel(enchantValue);
                        completeCompleteItem.SetName(StringManager.Instance().GetString(item_goods.name));
                        completeCompleteItem.SetCount(currentMakeItemData.GetPartsCount(i), makeItemPartsInfo.itemValue);
                    }
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE) {
                    //아이템 분류 소스는 가진게 아닌 제조 조건에 쓰이는 개체라 별도로 그리지 않음.
                    continue;
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST) {
                    ITEM_DICE_DUST item_dice_dust = null;
                    DataManager.instance.GetItemInfo(makeItemPartsInfo.itemInfoID , out item_dice_dust);
                    if (item_dice_dust != null) {
                        completeCompleteItem.SetInfo(makeItemPartsInfo);
                        completeCompleteItem.SetName(StringManager.Instance().GetString(item_dice_dust.nameIndex));
                        completeCompleteItem.SetCount(currentMakeItemData.GetPartsCount(i), makeItemPartsInfo.itemValue);
                    }
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CRAFT) {
                    //완성품과 완성품이 재료 간주. craft 명칭
                    ITEM_CRAFT itemCraft = DataManager.instance.GetItemCraftInfo(makeItemPartsInfo.itemInfoID);
                    if (itemCraft != null) {
                        completeCompleteItem.SetInfo(makeItemPartsInfo);
                        completeCompleteItem.SetName(StringManager.Instance().GetString(itemCraft.nameIndex));
                        completeCompleteItem.SetCount(currentMakeItemData.GetPartsCount(i), makeItemPartsInfo.itemValue);
                    }
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD
                    || itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CASH
                    || itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CASH_P
                    || itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY
                    || itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT
                    || itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER
                    || itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_TOPAZ
                    ) {
                    completeCompleteItem.SetInfo(makeItemPartsInfo);
                    completeCompleteItem.SetName(StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)itemType));
                    completeCompleteItem.SetCount(currentMakeItemData.GetPartsCount(i), makeItemPartsInfo.itemValue);
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_INSTANCE) {
                    completeCompleteItem.SetInfo(makeItemPartsInfo);
                    // A fixed string key supplies the name for this type.
                    completeCompleteItem.SetName(StringManager.Instance().GetString("s1988"));
                    completeCompleteItem.SetCount(currentMakeItemData.GetPartsCount(i), makeItemPartsInfo.itemValue);
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET) {
                    completeCompleteItem.SetInfo(makeItemPartsInfo);
                    // Channel tickets get their name key from DataManager by item info id.
                    string nameIndex = DataManager.instance.GetChannelTicketItemNameIndex(makeItemPartsInfo.itemInfoID);
                    completeCompleteItem.SetName(StringManager.Instance().GetString(nameIndex));
                    completeCompleteItem.SetCount(currentMakeItemData.GetPartsCount(i), makeItemPartsInfo.itemValue);
                }
                else if (itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET) {
                    completeCompleteItem.SetInfo(makeItemPartsInfo);
                    completeCompleteItem.SetName(StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)makeItemPartsInfo.itemType));
                    completeCompleteItem.SetCount(currentMakeItemData.GetPartsCount(i), makeItemPartsInfo.itemValue);
                }
                else {
                    // Types not listed above are only logged.
                    MLog.LogError("[COMPLETE_complete_item_main_continue]item type: " + itemType);
                }
            }
            // Refreshes the panel, repositions the grid and resets the scroll after rows were
            // activated or added, so the visible list matches the new step.
            _uiScrollViewItemList.GetComponent<UIPanel>().Refresh();
            _uiGridItemList.Reposition();
            _uiScrollViewItemList.ResetPosition();

            // The reward can be taken only when the step's parts are complete and the viewed step
            // is the group's next step. In that case the group index is also added to the
            // manager's confirm list.
            bool isCompletePossible = currentMakeItemData.IsComplete() && _makeItemGroup._nextOrderIndex == _makeItemGroup._detailInfoViewIndex;
			if(isCompletePossible)
				GameGlobal.Instance()._completeItemManager.AddConfirmList(_makeItemGroup._makeItemInfo.index);

            string rewardImgPath = string.Empty;
            if (currentMakeItemData._makeItemDetailInfo.displayResource.Length > 0) {
                rewardImgPath = string.Format("Sprite/icon_group/{0}", currentMakeItemData._makeItemDetailInfo.displayResource);
            }
            SetRewardData(currentMakeItemData._makeItemDetailInfo.rewardInfo, isCompletePossible, rewardImgPath,
                            currentMakeItemData._makeItemDetailInfo.messageIndex);
            
            // Arrows are set only when there is more than one step. The first entry hides the left
            // arrow, the last hides the right arrow, and any middle entry shows both; with a
            // single entry they are left as they were.
            if (_makeItemGroup._makeItemDetailList.Count > 1) {
                _goRightArrow.SetActive(true);
                _goLeftArrow.SetActive(true);

                if (_makeItemGroup._detailInfoViewIndex == _makeItemGroup._makeItemDetailList[0]._makeItemDetailInfo.index) {
                    _goRightArrow.SetActive(true);
                    _goLeftArrow.SetActive(false);
                }
                else if (_makeItemGroup._detailInfoViewIndex == _makeItemGroup._makeItemDetailList[_makeItemGroup._makeItemDetailList.Count - 1]._makeItemDetailInfo.index) {
                    _goRightArrow.SetActive(false);
                    _goLeftArrow.SetActive(true);
                }
            }
            
            // Example: next order index 2 while viewing 4 shows off and next; next 5 while viewing
            // 4 shows off and clear; equal indices show none.
            _goClear.SetActive(false);
            _goNext.SetActive(false);
            _goClose.SetActive(false);
            if (_makeItemGroup._nextOrderIndex < _makeItemGroup._detailInfoViewIndex) {
                _goClose.SetActive(true);
                _goNext.SetActive(true);
            }
            else if(_makeItemGroup._nextOrderIndex > _makeItemGroup._detailInfoViewIndex) {
                _goClose.SetActive(true);
                _goClear.SetActive(true);
            }
        }
    }
	
	/// <summary>
	/// Moves the selection to the previous list entry by writing that entry's index into the group,
	/// and hides the left arrow on reaching the first entry. It redraws only when the index
	/// changed. At the first entry, or when the viewed index is not in the list, nothing moves.
	/// </summary>
	void OnButton_btn_L(GameObject btn_obj) {
		if(_makeItemGroup != null) {
			int oldIndex = _makeItemGroup._detailInfoViewIndex;
			int listCount = _makeItemGroup._makeItemDetailList.Count;
			if (listCount > 1) {
			    _goRightArrow.SetActive(true);
			    _goLeftArrow.SetActive(true);
			}
			for (int i = 0; i < listCount; i++) {
				if(_makeItemGroup._makeItemDetailList[i]._makeItemDetailInfo.index == _makeItemGroup._detailInfoViewIndex){
					if(i > 0) {
						int newIndex = i - 1;
						_makeItemGroup._detailInfoViewIndex = _makeItemGroup._makeItemDetailList[newIndex]._makeItemDetailInfo.index;
						if (newIndex == 0) {
						    _goLeftArrow.SetActive(false);
						}
						break;
					}
				}
			}
			
			if(oldIndex != _makeItemGroup._detailInfoViewIndex) {
			    ClearMaterialList();
				SetItem();
			}
		}
	}
	
	/// <summary>
	/// Mirror of OnButton_btn_L: moves to the next entry, hides the right arrow on reaching the
	/// last entry, and redraws only when the index changed.
	/// </summary>
	void OnButton_btn_R(GameObject btn_obj) {
		if(_makeItemGroup != null) {
			int oldIndex = _makeItemGroup._detailInfoViewIndex;
			int listCount = _makeItemGroup._makeItemDetailList.Count;
            if (listCount > 1) {
			    _goRightArrow.SetActive(true);
			    _goLeftArrow.SetActive(true);
			}
			for (int i = 0; i < listCount; i++) {
				if(_makeItemGroup._makeItemDetailList[i]._makeItemDetailInfo.index == _makeItemGroup._detailInfoViewIndex){
					if(i < listCount - 1) {
						int newIndex = i + 1;
						_makeItemGroup._detailInfoViewIndex = _makeItemGroup._makeItemDetailList[newIndex]._makeItemDetailInfo.index;
						if (newIndex == listCount - 1) {
						    _goRightArrow.SetActive(false);
						}
						break;
					}
				}
			}
			
            if (oldIndex != _makeItemGroup._detailInfoViewIndex) {
                ClearMaterialList();
                SetItem();
            }
        }
	}

    /// <summary>
    /// Deactivates rows rather than destroying them, so SetItem can reuse them by item type.
    /// </summary>
    void ClearMaterialList() {
        for (int j = 0; j < _uiGridItemList.transform.childCount; j++) {
            Transform childTransform = _uiGridItemList.transform.GetChild(j);
            childTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the bonus info popup with the group's clear reward info as its argument.
    /// </summary>
    void OnButton_info_btn(GameObject btnObj) {
        PopupManager.ShowPopupEx(new PopupInfo() {
            popupType = PopupManager.POPUPTYPE.MAKE_ITEM_BONUS_REWARD_INFO,
            arg = _makeItemGroup._makeItemInfo.clearRewardInfo
        });
    }

    /// <summary>
    /// Plain holder for the reward area widgets. InitRewardComponent fills it, and OnDestroy
    /// releases it by setting the whole holder to null.
    /// </summary>
    class MakeItemRewardData {
        public GameObject _goBtnView;
        public GameObject _goSuccessCount;
        public GameObject _goRepeatCount;
        public UILabel _uiLableSuccessCount;
        public ITEM_alltype_icon _icon;
        public GameObject _goBtnRewardOn;
        public GameObject _goBtnRewardOff;
        public GameObject _goRewardEffect;
    }
}
