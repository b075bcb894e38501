/*
 * Shows the guild emblem panel: a list on the right with one row per emblem in DataManager, and on
 * the left the selected emblem's title, buff text, charge preset buttons, charge count and a
 * button in one of three states (charge, use, or active with a countdown). Initialize rebuilds the
 * list, selects the first emblem, then requests donation and emblem data from GuildManager and
 * redraws the selection when the emblem reply comes back. SetEmblemUi is the central redraw; a
 * list click, the countdown reaching zero and the Initialize callback all go through it, and it
 * records the selection in _currentInfo. The preset and use buttons read _currentInfo to open a
 * charge popup or a confirmation that sends the use request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class GUIGuildEmblem :  MonoBehaviour
{
    private GUIguild            _owner;
    private bool                _initialized = false;

    private UIGrid _emblemListGrid;
    private List<ITEM_guild_emblem_list> _guildEmblemItemList = new List<ITEM_guild_emblem_list>();

    private GameObject _goHelp;
    private UILabel _lblTitle;
    private UILabel _lblInfoLabel;
    private UILabel _lblRemainCharge;

    private MojitoLocalize _mlRemainTime;
    private GameObject _goBtnCharge;
    public GameObject _goChargeNum;
    private GameObject _goBtnUse;
    private GameObject _goBtnOn;
    /// <summary>
    /// Carries the selected emblem from SetEmblemUi to the button handlers, and is itself passed to
    /// the charge popup.
    /// </summary>
    private GUIGuildEmblemInfo _currentInfo = new GUIGuildEmblemInfo();
    /// <summary>
    /// The selected emblem's accumulated charge; compared with the level's limitCharge to choose
    /// between the charge and use buttons.
    /// </summary>
    private float _currentChargeValue = 0.0f;
    private ITEM_guild_emblem _itemGuildEmblem;
    /// <summary>
    /// limitChargeCount minus the user's donated chargeCount for the selected emblem;
    /// GuildEmblemCharge refuses when it is zero or below.
    /// </summary>
    private long _currentChargeRemainCount = 0;

    public static GUIGuildEmblem Create(Transform trParent)
    {
        var prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_UI_EMBLEM") as GameObject;
        var goEmblemUi = ResourceManager.Instantiate(prefab, trParent);
        return goEmblemUi.AddComponent<GUIGuildEmblem>();
    }

    public void Initialize(GUIguild guiGuild)
    {
        _owner = guiGuild;
        util.Unused(_owner);

        if (!_initialized)
        {
            InitComponent();
            _initialized = true;
        }

        // The list is rebuilt on every Initialize, not only the first, so it follows the current
        // contents of DataManager's emblem list.
        SetGuildEmblemItemList();

        this.gameObject.SetActive(true);

        // Needs at least one entry in _guildEmblemList; if no server emblem info is cached yet,
        // SetEmblemUi returns early and the panel is drawn by the callback below.
        SetEmblemUi(DataManager.instance._guildEmblemList[0].emblemID, false, true);

        GuildManager.instance.SendGuildUserDonate();
        // Once the server's emblem info has arrived, the shown emblem is drawn again from it.
        GuildManager.instance.SendGuildEmblem((bSuccess) =>
        {
            SetEmblemUi(_currentInfo.emblemID, false, true);
        });
    }

    void InitComponent()
    {
        _emblemListGrid = util.GetOrAddComponent<UIGrid>(util.Find(gameObject, "right/ScrollView/grid"));

        _goHelp = util.Find(gameObject, "left/btn_info/detail");
        _lblTitle = util.GetComponent<UILabel>(util.Find(gameObject, "left/title/Label"));
        _lblInfoLabel = util.GetComponent<UILabel>(util.Find(gameObject, "left/title/desc"));
        _lblRemainCharge = util.GetComponent<UILabel>(util.Find(gameObject, "left/txt_charge"));
        _mlRemainTime = util.GetComponent<MojitoLocalize>(util.Find(gameObject, "left/btn_on/Label"));
        _goBtnCharge = util.Find(gameObject, "left/btn_charge");
        _goChargeNum = util.Find(gameObject, "left/emblem/emblem_charge_num");
        _goBtnUse = util.Find(gameObject, "left/btn_Use");
        _goBtnOn = util.Find(gameObject, "left/btn_on");

        UIEventListener.Get(_goBtnUse).onClick = OnButton_guild_emblem_use;
        UIEventListener.Get(util.Find(gameObject, "left/btn_info")).onClick = OnButton_btn_help;
        UIEventListener.Get(util.Find(gameObject, "left/btn_info/detail/TouchClose/BC")).onClick = OnButton_btn_help;

        //prefab
        var goPi = util.GetComponent<PrefabInstance>(gameObject, "left/emblem/PI_EMBLEM");
        // SetEmblemUi re-initialises this emblem picture for every selection.
        _itemGuildEmblem = util.GetOrAddComponent<ITEM_guild_emblem>(goPi.Instance);

    }

    /// <summary>
    /// Destroys the old rows, then makes one row per emblem on the grid's layer with its data and
    /// the shared click callback, so _guildEmblemItemList index i matches DataManager list index i,
    /// which SetEmblemUi relies on.
    /// </summary>
    void SetGuildEmblemItemList()
    {
        TransformEx.DestroyChildren(_emblemListGrid.transform);
        _guildEmblemItemList.Clear();

        for (int i = 0; i < DataManager.instance._guildEmblemList.Count; ++i)
        {
            var prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_EMBLEM_LIST") as GameObject;
            var goItem = ResourceManager.Instantiate(prefab, _emblemListGrid.transform, _emblemListGrid.gameObject.layer);

            ITEM_guild_emblem_list itemGuildEmblemList = util.GetOrAddComponent<ITEM_guild_emblem_list>(goItem);
            itemGuildEmblemList.SetClickCb(OnClickItem);

            itemGuildEmblemList._guildEmblemInfo = DataManager.instance._guildEmblemList[i];
            _guildEmblemItemList.Add(itemGuildEmblemList);
        }

        util.GetOrAddComponent<UIScrollView>(util.Find(gameObject, "right/ScrollView")).ResetPosition();
        _emblemListGrid.repositionNow = true;
        _emblemListGrid.Reposition();
        return;
    }

    /// <summary>
    /// Walks the data list once, resetting each row, marking the row with the matching ID as
    /// selected and marking as applied the guild's active emblem while its limit time is later than
    /// now. It returns early when no server emblem info is cached or the ID is not found; otherwise
    /// it fills the title, buff text, picture, preset buttons and charge count, and picks the
    /// button state.
    /// </summary>
    public void SetEmblemUi(int emblemID, bool bCharge, bool bFirst)
    {
        GUILD_EMBLEM_INFO emblemInfo = null;
        int listIndex = 0;
        for (int i = 0; i < DataManager.instance._guildEmblemList.Count; i++)
        {
            // The later lookups in DicEmblemInfo need server data, so nothing is touched until it
            // has arrived.
            if (GuildManager.instance._guildEmblemInfo.DicEmblemInfo.Count == 0)
                return;

            _guildEmblemItemList[i].Initialize();

            if (DataManager.instance._guildEmblemList[i].emblemID == emblemID)
            {
                emblemInfo = DataManager.instance._guildEmblemList[i];
                listIndex = i;
                _guildEmblemItemList[i].SetOn(true);
            }
            else
            {
                _guildEmblemItemList[i].SetOn(false);
            }

            if (DataManager.instance._guildEmblemList[i].emblemID == GuildManager.instance._guildEmblemInfo.emblem_activeIndex &&
                GuildManager.instance._guildEmblemInfo.emblem_activeLimitTime > TimeManager.GetCurrntUTCTime())
            {
                _guildEmblemItemList[i].SetApply(true);
            }
            else
            {
                _guildEmblemItemList[i].SetApply(false);
            }

        }

        if (emblemInfo == null)
            return;

        _currentInfo.owner = this;
        _currentInfo.emblemInfo = emblemInfo;
        _currentInfo.emblemID = emblemInfo.emblemID;
        _lblTitle.text = StringManager.Instance().GetString(emblemInfo.nameStringIndex)
                         + StringManager.Instance().Format("display_level", _currentInfo.level);

        var buffInfo = DataManager.instance.GetGuildEmblemBuffInfo(_currentInfo.level, emblemID);
        // A sysbuffID of -1 puts abilityValue into the buff text; any other ID uses sysbuffValue.
        if (buffInfo.sysbuffID == -1)
        {
            _lblInfoLabel.text = string.Format(StringManager.Instance().GetString(buffInfo.buffNameIndex), buffInfo.abilityValue);
        }
        else
        {
            _lblInfoLabel.text = string.Format(StringManager.Instance().GetString(buffInfo.buffNameIndex), buffInfo.sysbuffValue);
        }

        _itemGuildEmblem.Initialize(emblemID, bCharge, bFirst);

        //level info
        long chargeCount = GuildManager.instance._guildEmblemInfo.DicEmblemInfo[emblemID].charge;

        // The level data supplies limitCharge, the charge at which the use button replaces the
        // presets, and limitChargeCount, the number of charges allowed.
        GUILD_EMBLEM_LEVEL_INFO levelInfo = DataManager.instance.GetGuildEmblemLevelInfo(emblemID, _currentInfo.level);

        //charging
        _currentChargeValue = chargeCount;

        // Stops the countdown of an earlier selection before one may be started below; stopping by
        // name only affects coroutines started by name, which is why StartCoroutine also takes the
        // string.
        StopCoroutine("CoCoopRemainTime");

        //charging preset
        var presetList = DataManager.instance._guildEmblemChargeMap[emblemInfo.emblemID];
        // SetEmblemChargeBtn binds only indices 0 to 2, so any further presets leave no button
        // filled.
        for (int i = 0; i < presetList.Count; ++i)
        {
            SetEmblemChargeBtn(i, emblemID, presetList[i], levelInfo);
        }

        //charge count
        _currentChargeRemainCount = levelInfo.limitChargeCount - GuildManager.instance._guildUserDonateInfo.DicEmblemInfo[emblemInfo.emblemID].chargeCount;

        // E.g. limitChargeCount 5 and a donated chargeCount of 2 give 3 remaining, formatted
        // together with 5.
        var limitLabel = string.Format(StringManager.Instance().GetString("today_charge_count_new"), _currentChargeRemainCount, levelInfo.limitChargeCount);
        _lblRemainCharge.text = limitLabel;

        // The active state wins even when the emblem is fully charged; only an expired or other
        // emblem falls through to the charge check.
        if (emblemID == GuildManager.instance._guildEmblemInfo.emblem_activeIndex &&
            GuildManager.instance._guildEmblemInfo.emblem_activeLimitTime > TimeManager.GetCurrntUTCTime())
        {
            //currently enabling
            _goBtnCharge.SetActive(false);
            _goBtnOn.SetActive(true);
            _goBtnUse.SetActive(false);

            _guildEmblemItemList[listIndex].SetApply(true);

            //using
            StartCoroutine("CoCoopRemainTime");
        }
        else
        {
            // E.g. with limitCharge 1000, a charge of 999 shows the presets and a charge of 1000
            // shows the use button.
            if(_currentChargeValue < levelInfo.limitCharge)
            {
                _goBtnCharge.SetActive(true);
                _goBtnOn.SetActive(false);
                _goBtnUse.SetActive(false);

                _guildEmblemItemList[listIndex].SetApply(false);
            }
            else
            {
                _goBtnCharge.SetActive(false);
                _goBtnOn.SetActive(false);
                _goBtnUse.SetActive(true);

                _guildEmblemItemList[listIndex].SetApply(false);
            }
        }
    }

    void SetEmblemChargeBtn(int index, int emblemID, GUILD_EMBLEM_CHARGE_INFO chargeInfo, GUILD_EMBLEM_LEVEL_INFO levelInfo)
    {
        // Index 0 maps to btn_preset1, matching the 1-based numbers the preset handlers pass on.
        string path = string.Format("left/btn_charge/btn_preset{0}", index + 1);
        var goBtn = util.Find(gameObject, path);
        UILabel lblPercent = util.GetComponent<UILabel>(goBtn, "Label");
        UILabel lblCost = util.GetComponent<UILabel>(goBtn, "buy/lblPrice");
        UITexture texItemIcon = util.GetComponent<UITexture>(goBtn, "buy/ico_flour");

        if (index == 0)
        {
            UIEventListener.Get(goBtn).onClick = OnButton_guild_emblem_charge_preset1;
        }
        else if (index == 1)
        {
            UIEventListener.Get(goBtn).onClick = OnButton_guild_emblem_charge_preset2;
        }
        else if (index == 2)
        {
            UIEventListener.Get(goBtn).onClick = OnButton_guild_emblem_charge_preset3;
        }
        else
        {
            return;
        }

        float addCharge = chargeInfo.addCharge;
        float limitCharge = levelInfo.limitCharge;

        // E.g. addCharge 150 and limitCharge 1000 give 0.15, shown as 15 after truncation.
        float percent = (float)(addCharge / limitCharge);

        lblPercent.text = string.Format(StringManager.Instance().GetString("charge_percent_display"), Math.Truncate((double)(percent * 100)));

        lblCost.text = StringManager.Instance().GetCountStringFromItemType(chargeInfo.chargeItemInfo.itemType, chargeInfo.chargeItemInfo.itemValue);

        string texName = StringManager.Instance().GetTextureNameFromItemType(chargeInfo.chargeItemInfo.itemType, chargeInfo.chargeItemInfo.itemInfoID);
        UtilForNGUI.SetTexture2(texItemIcon, texName);
    }

    //cooperation remain time
    IEnumerator CoCoopRemainTime()
    {
        long remainedTime = 0;

        while (true)
        {
            // The remaining time is recomputed each second from the stored limit time rather than
            // counted down locally, so the label stays correct if the limit time changes.
            remainedTime = GuildManager.instance._guildEmblemInfo.emblem_activeLimitTime - TimeManager.GetCurrntUTCTime();

            if(remainedTime <= 0)
            {
                // At expiry the redraw takes the inactive branch, swapping the on button for
                // charge or use, and this coroutine ends.
                SetEmblemUi(_currentInfo.emblemID, false, true);
                yield break;
            }

            _mlRemainTime.Set(StringManager.Instance().TimeToStrHMS(remainedTime));

            yield return new WaitForSeconds(1.0f);
        }
    }

    public void OnReceive_GC_DONATE_GUILD_EMBLEM(int p_EmblemID)
    {
        for(int i = 0; i < _guildEmblemItemList.Count; ++i)
        {
            // Only the first row whose emblem ID matches the donated one is refreshed.
            if(_guildEmblemItemList[i]._guildEmblemInfo.emblemID == p_EmblemID)
            {
                _guildEmblemItemList[i].SetUI();
                break;
            }
        }
    }

    private void OnClickItem(ITEM_guild_emblem_list item)
    {
        for(int i = 0; i < DataManager.instance._guildEmblemList.Count; ++i)
        {
            // Calls SetEmblemUi once for every data entry with the clicked ID, so unique IDs give
            // one redraw.
            if(DataManager.instance._guildEmblemList[i].emblemID == item._guildEmblemInfo.emblemID)
            {
                SetEmblemUi(item._guildEmblemInfo.emblemID, false, true);
            }
        }
    }

    private void OnButton_guild_emblem_charge_preset1(GameObject go)
    {
        // Each preset handler checks that guild activity is possible, then passes its 1-based
        // preset number.
        if (!GuildManager.instance.ProcessIsGuildActivityPossible())
            return;

        GuildEmblemCharge(1);
    }

    private void OnButton_guild_emblem_charge_preset2(GameObject go)
    {
        if (!GuildManager.instance.ProcessIsGuildActivityPossible())
            return;

        GuildEmblemCharge(2);
    }

    private void OnButton_guild_emblem_charge_preset3(GameObject go)
    {
        if (!GuildManager.instance.ProcessIsGuildActivityPossible())
            return;

        GuildEmblemCharge(3);
    }

    private void GuildEmblemCharge(int presetIndex)
    {
        // presetIndex is 1-based, so preset 2 reads entry 1; the choice is stored before the
        // checks so the popup sees it.
        _currentInfo.emblemChargeInfo = DataManager.instance._guildEmblemChargeMap[_currentInfo.emblemID][presetIndex - 1];
        _currentInfo.chargePreset = presetIndex;

        // Checks run in order: charges left, wallet balance through util.CheckWallet, then for joy
        // a reserve amount.
        if(_currentChargeRemainCount <= 0)
        {
            PopupManager.ShowToastID("non_emblem_energy_count");
            return;
        }

        if(!util.CheckWallet((Define.ITEM_TYPE)_currentInfo.emblemChargeInfo.chargeItemInfo.itemType, _currentInfo.emblemChargeInfo.chargeItemInfo.itemValue))
        {
            return;
        }

        //joy
        if ((Define.ITEM_TYPE)_currentInfo.emblemChargeInfo.chargeItemInfo.itemType == Define.ITEM_TYPE.ITEM_TYPE_JOY)
        {
            JOY_MALL_GRADE_INFO joyInfo = null;
            joyInfo = DataManager.instance._joymallGradeList[1];

            // E.g. joy_value 500 and limit_use_joy 100 leave 400 usable; a cost of 400 is refused,
            // so the cost must be strictly below the usable amount.
            var can_use_joy = System.Math.Max(0, GameGlobal.Instance().WalletInfo.joy_value - joyInfo.limit_use_joy);

            if (can_use_joy <= _currentInfo.emblemChargeInfo.chargeItemInfo.itemValue)
            {
                PopupManager.ShowToastID("r_low_joy2");
                return;
            }
        }

        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.GUILD_EMBLEM_CHARGE,
            arg = _currentInfo
        });
    }

    private void OnButton_guild_emblem_use(GameObject go)
    {
        // Members of grade GUILD_USER_USER may not activate an emblem.
        if(GuildManager.instance._ownerInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_USER)
        {
            PopupManager.ShowToastID("emblem_active_authority");
            return;
        }

        // Refused while any emblem's activation is still running, not only the selected one.
        if(GuildManager.instance._guildEmblemInfo.emblem_activeLimitTime > TimeManager.GetCurrntUTCTime())
        {
            PopupManager.ShowToastID("emblem_cant_active");
            return;
        }

        string message = StringManager.Instance().Format("emblem_active_answer", StringManager.Instance().GetString(_currentInfo.emblemInfo.nameStringIndex));

        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            okAction = () => SendEmblemUse(),
            message = message
        });
    }

    void SendEmblemUse()
    {
        // Sends the selected emblem ID and _currentInfo.level; the panel is not redrawn here.
        NetworkProcess.Instance().Send_CG_USE_GUILD_EMBLEM(_currentInfo.emblemID, _currentInfo.level);
    }

    private void OnButton_btn_help(GameObject go)
    {
        bool on = _goHelp.activeSelf;
        _goHelp.SetActive(!on);
    }

}
