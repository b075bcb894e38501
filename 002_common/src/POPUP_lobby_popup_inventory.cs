/*
 * Lobby inventory menu: buttons lead to the character, dice, skill card, goods, time box,
 * collection, crafting and drop-reward screens. OnInitialized looks up the buttons and wires their
 * handlers along with the back-key and background-click close. It then refreshes each button's
 * "new" marker from inventory and manager state. Level-gated buttons are checked twice. The
 * refresh draws a lock overlay from a per-scene check, and the click handler re-checks against the
 * content level table and shows a toast. Most handlers close the popup after acting; the
 * collection button stays open when it only shows a toast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_lobby_popup_inventory : POPUP_Base
{
    /// <summary>
    /// Holds the cached button objects. InitComponent fills it, so nothing may read it before
    /// OnInitialized has run.
    /// </summary>
    private Comp _c = new Comp();

    /// <summary>
    /// Holds references to the menu buttons, each found by its path under the popup.
    /// </summary>
    private class Comp
    {
        public GameObject _goCharacter = null;

        public GameObject _goCharacter_alert = null;

        public GameObject _goDice = null;

        public GameObject _goSkillCard = null;

        public GameObject _goSkillCard_Hottime = null;

        public GameObject _goGoods = null;

        public GameObject _goTimeBox = null;

        public GameObject _goCollect = null;

        public GameObject _goComplete = null;

        public GameObject _goDropReward = null;
    }

    void InitComponent()
    {
        _c._goCharacter = util.Find(gameObject, "AnchorLeft/ani_pivot/menu_left/btn_character");
        _c._goCharacter_alert = util.Find(gameObject, "AnchorLeft/ani_pivot/menu_left/btn_character/alert");
        _c._goDice = util.Find(gameObject, "AnchorLeft/ani_pivot/menu_left/btn_dice");
        _c._goSkillCard = util.Find(gameObject, "AnchorLeft/ani_pivot/menu_left/btn_skillcard");
        _c._goSkillCard_Hottime = util.Find(gameObject, "AnchorLeft/ani_pivot/menu_left/btn_skillcard/event");
        _c._goGoods = util.Find(gameObject, "AnchorLeft/ani_pivot/menu_left/btn_goods");
        _c._goTimeBox = util.Find(gameObject, "AnchorRight/ani_pivot/menu_right/btn_tiemcapsule");
        _c._goCollect = util.Find(gameObject, "AnchorRight/ani_pivot/menu_right/btn_collect");
        _c._goComplete = util.Find(gameObject, "AnchorRight/ani_pivot/menu_right/btn_complete");
        _c._goDropReward = util.Find(gameObject, "AnchorRight/ani_pivot/menu_right/btn_change");

        // 버튼 이벤트 등록
        UIEventListener.Get(_c._goCharacter).onClick = OnButton_btn_character;
        UIEventListener.Get(_c._goDice).onClick = OnButton_btn_dice;
        UIEventListener.Get(_c._goSkillCard).onClick = OnButton_btn_skillcard;
        UIEventListener.Get(_c._goGoods).onClick = OnButton_btn_goods;
        UIEventListener.Get(_c._goTimeBox).onClick = OnButton_btn_timebox;
        UIEventListener.Get(_c._goCollect).onClick = OnButton_btn_collect;
        UIEventListener.Get(_c._goComplete).onClick = OnButton_btn_complete;
        UIEventListener.Get(_c._goDropReward).onClick = OnButton_btn_drop_reward;

        // 백버튼 눌렀을때 팝업 닫기
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        // 뒷배경 클릭으로 팝업 닫기
        this._cbClickBackBoard = this.OnButton_btn_close;
    }

    // 인벤토리 팝업이 활성화 될때 호출 되는 함수.
    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // Each refresh reads current state on its own, so their order here does not matter.
        RefreshCharacter();
        RefreshDice();
        RefreshSkillCard();
        RefreshGoods();
        RefreshTimeBox();
        RefreshCollect();
        RefreshComplete();
        RefreshDropReward();
    }

    void RefreshLockButton(Define.CONTENT_LEVEL_LIMIT type, GameGlobal.SCENE scene, GameObject goButton)
    {
        // Buttons without a level_lock child are left untouched.
        GameObject goLevelLock = util.Find(goButton, "level_lock", true);
        if (null == goLevelLock)
        {
            return;
        }

        bool isLocked = false;

        // Whether the button is locked comes from the scene check. The level shown on the overlay
        // comes from the content-limit table for type, so callers must pass a matching pair.
        isLocked = util.IsUserLevelLocked(scene);

        goLevelLock.SetActive(isLocked);

        if (true == isLocked)
        {
            ContentLevelLimitInfo data = DataManager.instance.GetContentLevelLimitInfo(type);
            // With no table entry the overlay stays active but gets no level text.
            if (null == data)
            {
                return;
            }

            util.SetLevelLock(goLevelLock, data.limitLevel);
        }
    }

    void RefreshCharacter()
    {
        util.SetActiveNew(_c._goCharacter, GameGlobal.Instance().Inventory.IsNewCharacterIcon());

        // The alert shows only when the stored preference equals 1. A missing preference reads as
        // 0 and hides it.
        _c._goCharacter_alert.SetActive(PlayerPrefs.GetInt(PlayerPrefsKey.CHARACTER_HIDDEN_CARD_OPEN, 0) == 1);
    }

    void RefreshSkillCard()
    {
        util.SetActiveNew(_c._goSkillCard, GameGlobal.Instance().Inventory.IsNewSkillCardIcon());

        // 메모리아 조합 핫타임 버튼 설정
        {
            bool isVisiable = false;

            long tempStartTime = 0L;
            // An end time of 0 means no started hot-time has been found yet.
            long tempEndTime = 0L;

            // Finds the earliest future end time among hot-time entries that have started and shows
            // the banner if the current entry has started and that end time is still ahead.
            for (int i = 0; i < WebDataManager.instance._lstSkillMixHottime.Count; ++i)
            {
                tempStartTime = WebDataManager.instance._lstSkillMixHottime[i].startDate;
                if (-1 != tempStartTime && tempStartTime < TimeManager.GetCurrntUTCTime() && WebDataManager.instance._lstSkillMixHottime[i].endDate > TimeManager.GetCurrntUTCTime())
                {
                    if (tempEndTime > WebDataManager.instance._lstSkillMixHottime[i].endDate || 0 == tempEndTime)
                    {
                        tempEndTime = WebDataManager.instance._lstSkillMixHottime[i].endDate;
                    }
                }

                // Once set true, the flag is never cleared by later entries. For example, with two
                // started entries ending in two hours and in one hour, tempEndTime settles on the
                // one-hour end and the banner counts down to it.
                if (-1 != tempStartTime && tempStartTime < TimeManager.GetCurrntUTCTime() && -1 != tempEndTime && tempEndTime > TimeManager.GetCurrntUTCTime())
                {
                    isVisiable = true;
                }
            }

            _c._goSkillCard_Hottime.SetActive(isVisiable);
            if (isVisiable)
            {
                // The previous countdown is stopped by name before a new one starts, so repeated
                // refreshes never run two loops on one label.
                this.StopCoroutine("CoRemainHotTime");
                this.StartCoroutine("CoRemainHotTime", tempEndTime);
                UIEventListener.Get(util.Find(_c._goSkillCard_Hottime, "banner")).onClick = OnButton_DirectMove_Mix;
            }
        }
    }

    IEnumerator CoRemainHotTime(long endTime)
    {
        long remainTime = 0;
        string strRemainTime = string.Empty;
        string date = string.Empty;

        UILabel timeLabel = util.GetComponent<UILabel>(util.Find(_c._goSkillCard_Hottime, "banner/lb_time"));

        while (true)
        {
            // The label is written on every tick, including the last one. When the remaining time
            // reaches zero or less, the banner hides and the loop ends. Otherwise it waits half a
            // second and checks again.
            remainTime = endTime - TimeManager.GetCurrntUTCTime();
            strRemainTime = StringManager.Instance().TimeToStr(remainTime);
            date = StringManager.Instance().GetString("PROMOTION_REMAIN_TIME", strRemainTime);
            timeLabel.text = date;
            if (0 >= remainTime)
            {
                _c._goSkillCard_Hottime.SetActive(false);
                break;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    void OnButton_DirectMove_Mix(GameObject go)
    {
        DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.COMMON, UIDefine.DIRECT_MOVE_TYPE.SKILLCARD_MIX_LIST, string.Empty );
    }

    void RefreshGoods()
    {
        bool isLock = util.IsUserLevelLocked(GameGlobal.SCENE.SCENE_GOODS);
        // While the content is locked the "new" marker is suppressed even if there are new goods.
        util.SetActiveNew(_c._goGoods, false == isLock && GameGlobal.Instance().Inventory.IsNewGoodsIcon());
        RefreshLockButton(Define.CONTENT_LEVEL_LIMIT.LL_GOODS, GameGlobal.SCENE.SCENE_GOODS, _c._goGoods);
    }

    void RefreshDice()
    {
        util.SetActiveNew(_c._goDice, GameGlobal.Instance().Inventory.IsNewDiceIcon());
    }

    void RefreshTimeBox()
    {
        bool isLock = util.IsUserLevelLocked(GameGlobal.SCENE.SCENE_TIMEBOX);
        util.SetActiveNew(_c._goTimeBox, false == isLock && GameGlobal.Instance().Inventory.IsNewTimeBoxIcon());
        RefreshLockButton(Define.CONTENT_LEVEL_LIMIT.LL_TIMECAPSULE, GameGlobal.SCENE.SCENE_TIMEBOX, _c._goTimeBox);
    }

    void RefreshCollect()
    {
        util.SetActiveNew(_c._goCollect, GameGlobal.Instance()._completeItemManager.IsExistCollection());
    }

    void RefreshComplete()
    {
        bool isLock = util.IsUserLevelLocked(GameGlobal.SCENE.SCENE_COMPLETE);
        util.SetActiveNew(_c._goComplete, (false == isLock) && GameGlobal.Instance()._completeItemManager.IsExistReward(UIDefine.CompleteTab.CONTINUE));
        RefreshLockButton(Define.CONTENT_LEVEL_LIMIT.LL_CRAFT, GameGlobal.SCENE.SCENE_COMPLETE, _c._goComplete);
    }

    void RefreshDropReward()
    {
        // The drop-reward button never shows a "new" marker.
        util.SetActiveNew(_c._goDropReward, false);
    }

    bool ProcessIsLevelLocked(Define.CONTENT_LEVEL_LIMIT type)
    {
        // A missing table entry counts as locked but shows no toast.
        ContentLevelLimitInfo data = DataManager.instance.GetContentLevelLimitInfo(type);
        if (null == data)
        {
            return true;
        }

        int lv = util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp);
        if (lv < data.limitLevel)
        {
            // The limit level is formatted into the table's string before the toast is shown.
            PopupManager.ShowToast(string.Format(StringManager.Instance().GetString(data.stringIndex), data.limitLevel), POPUP_common_popup_resize_toast.TYPE.COMMON);
            return true;
        }

        return false;
    }

    //===============================
    void OnButton_btn_character(GameObject btn_obj)
    {
        // The playing effect is stopped first so the touch voice does not overlap it.
        SoundManager.instance.StopEffect();

        SoundInfo sound = new SoundInfo();
        sound.soundName = string.Format("Sound/Voice_Lobby_CharacterTouch");
        sound.isBGM = false;
        SoundManager.instance.Play(sound);

        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHARACTER);
        OnButton_btn_close(null);
    }

    void OnButton_btn_dice(GameObject btn_obj)
    {
        SoundManager.instance.StopEffect();

        SoundInfo sound = new SoundInfo();
        sound.soundName = string.Format("Sound/Voice_Lobby_DiceTouch");
        sound.isBGM = false;
        SoundManager.instance.Play(sound);

        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_DICE);
        OnButton_btn_close(null);
    }

    void OnButton_btn_skillcard(GameObject btn_obj)
    {
        SoundManager.instance.StopEffect();

        SoundInfo sound = new SoundInfo();
        sound.soundName = string.Format("Sound/Voice_Lobby_SkillCardTouch");
        sound.isBGM = false;
        SoundManager.instance.Play(sound);

        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SKILL);
        OnButton_btn_close(null);
    }

    void OnButton_btn_goods(GameObject btn_obj)
    {
        if (ProcessIsLevelLocked(Define.CONTENT_LEVEL_LIMIT.LL_GOODS))
        {
            return;
        }

        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GOODS);
        OnButton_btn_close(null);
    }

    void OnButton_btn_timebox(GameObject btn_obj)
    {
        if (ProcessIsLevelLocked(Define.CONTENT_LEVEL_LIMIT.LL_TIMECAPSULE))
        {
            return;
        }

        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TIMEBOX);
        OnButton_btn_close(null);
    }

    void OnButton_btn_collect(GameObject btn_obj)
    {
        // With no collectible items only a toast appears, and the popup stays open.
        if ( 0 >= GameGlobal.Instance()._completeItemManager._collectItemInfoList.Count ) 
        {
            // 보상 얻을 수 있는 아이템이 없을때는 알림 메세지만 출력합니다.
            PopupManager.ShowToastID( "ITEM_Collector_6" );
            return;
        }

        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_COLLECT);
        // The argument is ignored by OnButton_btn_close, so passing this.gameObject behaves the
        // same as null.
        OnButton_btn_close(this.gameObject);
    }

    void OnButton_btn_complete(GameObject btn_obj)
    {
        if (ProcessIsLevelLocked(Define.CONTENT_LEVEL_LIMIT.LL_CRAFT))
        {
            return;
        }

        // 일반,이벤트,럭셔리 조합 일떄 가능 !
        int count = GameGlobal.Instance()._completeItemManager.GetCompleteCount(UIDefine.CompleteTab.NO_LIMIT, UIDefine.CompleteTab.LIMIT, UIDefine.CompleteTab.LIMIT_VIP);
        if (0 < count)
        {
            GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_COMPLETE);
        }
        else
        {
            PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Nolist"), POPUP_common_popup_resize_toast.TYPE.COMMON);
        }
        // The popup closes in both branches, including after the toast.
        OnButton_btn_close(null);
    }

    void OnButton_btn_drop_reward(GameObject btn_obj)
    {
        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.DROP_REWARD;
        PopupManager.ShowPopupEx(popupInfo);
        OnButton_btn_close(null);
    }

    public void OnButton_btn_close(GameObject btnobj)
    {
        // Unity overloads this comparison to report a destroyed component as null. That lets the
        // method return quietly if it runs after the popup is gone.
        if (this == null)
        {
            return;
        }

        if (gameObject == null)
        {
            return;
        }

        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
    }
}
