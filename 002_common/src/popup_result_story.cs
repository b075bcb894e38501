/*
 * Fills and runs the story-mode stage result popup: the three quest rows with clear or failed
 * marks, the stage title and number, the reward icon with its claimed stamp, and a large character
 * portrait. Init is the entry point. It records the stage data and the win, fills the quest rows
 * by the tutorial or normal path depending on the stage id, then calls Refresh for the shared
 * parts. A click anywhere on the popup hands control back to StorymodeManager. InitTutorial fills
 * the same parts in one pass from the stage data that Init stored.
 */
using UnityEngine;
using System.Collections;



public class popup_result_story : MonoBehaviour
{
    /// <summary>
    /// Set by Init or InitTutorial; its ActiveBaseUI and ShowBlockInfoPopup calls hide the rest of
    /// the in-game UI while the popup is up.
    /// </summary>
    private ingame_main _main;
    private STORYMODE_INFO _storyInfo;
    /// <summary>
    /// Stays false on the tutorial stage (id 0), because Init only assigns it on the normal path,
    /// so the tutorial never plays the delayed stamp.
    /// </summary>
    private bool _completeStory;


    public popup_result_story()
    {

    }

    /// <summary>
    /// Refresh runs last, so _completeStory (the win, on a normal stage) is already set when Refresh
    /// checks it for the stamp coroutine.
    /// </summary>
    public void Init(ingame_main main, STORYMODE_INFO storymodeInfo, bool isWin)
    {
        _main = main;
        _main.ActiveBaseUI(false);
        _storyInfo = storymodeInfo;
        // The listener sits on the popup's root object, so any click on the popup reaches Close.
        UIEventListener.Get(gameObject).onClick = Close;

        // Stage id 0 is treated as the tutorial, whose quest rows are shown as done without
        // reading progress.
        if(_storyInfo.id == 0)
        {
            RefreshQuestTutorial();
        }
        else
        {
            _completeStory = isWin;
            RefreshQuest();
        }
        Refresh();
    }

    private void RefreshQuestTutorial()
    {
        // Rows are named sub_01 to sub_03; a quest id below zero hides its row, so stages with
        // fewer than three quests leave the matching rows hidden.
        for (int i = 0; i < 3; ++i)
        {
            GameObject item = util.Find(gameObject, string.Format("sub_0{0}", (i + 1).ToString()));
            bool active = _storyInfo.questItemInfo[i].id >= 0 ? true : false;
            item.SetActive(active);

            if (active == false) continue;

            // Every tutorial quest is shown as cleared, and the target value is passed both as
            // target and as progress, so the text reads as fully met.
            bool completeQuest = true;
            UILabel lbQuest = util.GetComponent<UILabel>(item, "txt");
            lbQuest.color = completeQuest ? util.GetColorFromHexStr("FED841FF") : util.GetColorFromHexStr("F50A40FF");
            lbQuest.text = StorymodeManager.Instance.GetQuestString(_storyInfo.questItemInfo[i].id, _storyInfo.questItemInfo[i].value, _storyInfo.questItemInfo[i].value);
            util.Find(item, "clear").SetActive(completeQuest);
            // The failed marker is looked up with the optional flag and may be missing, hence the
            // null check.
            GameObject failed = util.Find(item, "failed", true);
            if (failed != null) failed.SetActive(!completeQuest);
        }
    }

    private void RefreshQuest()
    {
        for (int i = 0; i < 3; ++i)
        {
            GameObject item = util.Find(gameObject, string.Format("sub_0{0}", (i + 1).ToString()));
            bool active = _storyInfo.questItemInfo[i].id >= 0? true: false;
            item.SetActive(active);

            if (active == false) continue;

            // Progress is matched to the stage's quest by id; a quest with no progress entry keeps
            // its row active but leaves its label and marks as they were.
            STORYMODE_QUEST_ITEM_INFO storymodeQuestInfo = StorymodeManager.Instance._lstQuestInfoProgress.Find(x => x.id == _storyInfo.questItemInfo[i].id);
            if (storymodeQuestInfo == null) continue;
            // A quest counts as met when progress reaches the target, e.g. target 5 with progress
            // 5 is complete; quest id 7 inverts this to progress strictly below the target, so the
            // same 5 of 5 counts as failed.
            bool completeQuest = (storymodeQuestInfo.value >= _storyInfo.questItemInfo[i].value);
            if(storymodeQuestInfo.id == 7)
            {
                completeQuest = (storymodeQuestInfo.value < _storyInfo.questItemInfo[i].value);
            }
            UILabel lbQuest = util.GetComponent<UILabel>(item, "txt");
            lbQuest.color = completeQuest ? util.GetColorFromHexStr("FED841FF") : util.GetColorFromHexStr("F50A40FF");
            lbQuest.text = StorymodeManager.Instance.GetQuestString(_storyInfo.questItemInfo[i].id, _storyInfo.questItemInfo[i].value, storymodeQuestInfo.value);
            util.Find(item, "clear").SetActive(completeQuest);
            // The reward object follows _completeStory, the match's win, which clears the stage
            // and earns its reward.
            util.Find(gameObject, "reward").SetActive(_completeStory);
            GameObject failed = util.Find(item, "failed", true);
            if (failed != null) failed.SetActive(!completeQuest);
        }
    }

    private void Refresh()
    {
        // Runs ShowBlockInfoPopup(false) as a coroutine on this component, so it stops if this
        // popup's object is deactivated.
        StartCoroutine(_main.ShowBlockInfoPopup(false));
        util.GetComponent<UILabel>(gameObject, "title").text = StringManager.Instance().GetString(_storyInfo.title);

        UILabel lb_number = util.GetComponent<UILabel>(gameObject, "number/lb_number", true);
        if (lb_number != null)
        {
            // The custom format pads to two digits: id 3 prints 03, id 12 prints 12, id 123 prints
            // 123.
            lb_number.text = _storyInfo.id.ToString("##00");
        }

        PrefabInstance pi_reward = util.GetComponent<PrefabInstance>(gameObject, "reward/PI_item");
        // The reward prefab must be instantiated before its Instance is read for the icon
        // component.
        pi_reward.Initialize();
        ITEM_alltype_icon item_alltype_icon = pi_reward.Instance.GetOrAddComponent<ITEM_alltype_icon>();
        REWARD_ITEM_INFO reward_item_info = _storyInfo.rewardItemInfo;
        item_alltype_icon.Initialize(reward_item_info);
        UILabel lb_reward = util.GetComponent<UILabel>(gameObject, "reward/lb_reward");
        lb_reward.text = StringManager.Instance().GetItemCountString(reward_item_info, false);        
        // On a retry the stamp is shown at once; on a first clear it starts hidden and the
        // coroutine below reveals it.
        util.Find(gameObject, "reward/complete").SetActive(StorymodeManager.Instance._isRetry);

        // 유저가 처음 완료하는 경우(StorymodeManager.Instance._isRetry == false) && 완료 한 경우
        // 약간 딜레이 후 획득 스탬프 찍힘
        if (StorymodeManager.Instance._isRetry == false && _completeStory)
        {
            StartCoroutine(Co_WaitAndStamp());
        }

        // The tutorial always shows character 1; other stages take the character of their first
        // equip entry, where -1 means the player's currently equipped character.
        if (_storyInfo.id == 0)
        {
            GUICharacterLargePrefab.Create(1, util.Find(gameObject, "character").transform, -1);
        }
        else
        {
            STORYMODE_EQUIP_INFO equip = DataManager.instance._storymodeEquipInfoMap[_storyInfo.equipID[0]];
            int character_index = equip.characterID == -1 ? GameGlobal.Instance().EquipInfo.character.iteminfo_char_ID : equip.characterID;
            GUICharacterLargePrefab.Create(character_index, util.Find(gameObject, "character").transform, -1);
        }
    }

    IEnumerator Co_WaitAndStamp()
    {
        // The stamp appears 0.3 seconds after Refresh starts this coroutine.
        yield return new WaitForSeconds(0.3f);
        util.Find(this.gameObject, "reward/complete").SetActive(true);

        // The stamp animation is optional; without it the stamp simply appears.
        Animation ani = util.GetComponent<Animation>(this.gameObject, "reward/complete/stamp", false);
        if (ani != null)
        {
            ani.Play("common_stamp_in");
        }
    }
    
    public void Close(GameObject obj)
    {
        // Closing only asks StorymodeManager to move on; this method does not deactivate the popup
        // itself.
        StorymodeManager.Instance.MoveNext(true);
    }
    
    /// <summary>
    /// Reads _storyInfo without setting it, and in the shown code only Init assigns that field, so
    /// Init must have run on this instance first. It repeats Refresh's steps inline but never
    /// starts the stamp coroutine.
    /// </summary>
    public void InitTutorial(ingame_main main)
    {
        _main = main;
        _main.ActiveBaseUI(false);
        StartCoroutine(_main.ShowBlockInfoPopup(false));

        util.GetComponent<UILabel>(gameObject, "title").text = StringManager.Instance().GetString(_storyInfo.title);

        UILabel lb_number = util.GetComponent<UILabel>(gameObject, "number/lb_number", true);
        if (lb_number != null)
        {
            lb_number.text = _storyInfo.id.ToString("##00");
        }

        {
            for (int i = 0; i < 3; ++i)
            {
                GameObject item = util.Find(gameObject, string.Format("sub_0{0}", (i + 1).ToString()));
                bool active = _storyInfo.questItemInfo[i].id >= 0 ? true : false;
                item.SetActive(active);

                if (active == false) continue;

                STORYMODE_QUEST_ITEM_INFO storymodeQuestInfo = StorymodeManager.Instance._lstQuestInfoProgress.Find(x => x.id == _storyInfo.questItemInfo[i].id);
                if (storymodeQuestInfo == null) continue;
                // Unlike RefreshQuest there is no inverted rule for quest id 7, and the label
                // shows the target as progress while the clear mark follows real progress.
                bool completeQuest = (storymodeQuestInfo.value >= _storyInfo.questItemInfo[i].value);
                UILabel lbQuest = util.GetComponent<UILabel>(item, "txt");
                lbQuest.color = completeQuest ? util.GetColorFromHexStr("FED841FF") : util.GetColorFromHexStr("F50A40FF");
                lbQuest.text = StorymodeManager.Instance.GetQuestString(_storyInfo.questItemInfo[i].id, _storyInfo.questItemInfo[i].value, _storyInfo.questItemInfo[i].value);
                util.Find(item, "clear").SetActive(completeQuest);
                GameObject failed = util.Find(item, "failed", true);
                if (failed != null) failed.SetActive(!completeQuest);
            }
        }

        PrefabInstance pi_reward = util.GetComponent<PrefabInstance>(gameObject, "reward/PI_item");
        pi_reward.Initialize();
        ITEM_alltype_icon item_alltype_icon = pi_reward.Instance.GetOrAddComponent<ITEM_alltype_icon>();
        REWARD_ITEM_INFO reward_item_info = _storyInfo.rewardItemInfo;
        item_alltype_icon.Initialize(reward_item_info);
        UILabel lb_reward = util.GetComponent<UILabel>(gameObject, "reward/lb_reward");
        lb_reward.text = StringManager.Instance().GetItemCountString(reward_item_info, false);
        util.Find(gameObject, "reward/complete").SetActive(StorymodeManager.Instance._isRetry);
        STORYMODE_EQUIP_INFO equip = DataManager.instance._storymodeEquipInfoMap[_storyInfo.equipID[0]];
        int character_index = equip.characterID == -1 ? GameGlobal.Instance().EquipInfo.character.iteminfo_char_ID : equip.characterID;
        GUICharacterLargePrefab.Create(character_index, util.Find(gameObject, "character").transform, -1);
    }
}
