/*
 * Shows joy-mall products for one ladder grade at a time, with a tab for each grade. OnInitialized
 * builds the components, starts on the player's own ladder grade, and calls Refresh. Refresh
 * matches the live mall entries for the selected grade against the static joy-mall data, fills the
 * reusable grid, and updates the wallet labels and tab states. Tab clicks change _curGrade and
 * refresh again. A buy-result packet updates the cached buy count before refreshing. A web-data
 * refresh packet for mall data closes every popup. A separate DetailInfo panel previews one large
 * skill card over the list.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Packet_GC;

public class POPUP_lobby_popup_joymall : POPUP_Base
{
    /// <summary>
    /// Reusable grid whose row count is set from _lstJoyMallInfo. OnGridItemActive fills the row at
    /// a given index.
    /// </summary>
    UIGridReuse _gridReuse;

    UILabel _lblJoyUsable;
    UILabel _lblJoyLimitDesc;
    UILabel _lblLP;
    UILabel _lblGrade;

    //List
    GameObject _goVipNone;
    UILabel _ui_label_none;

    //DetailInfo
    GameObject _goDetailInfo;
    ITEM_skillcard_large_list _skillLargeDetailInfo;

    /// <summary>
    /// The tab being viewed. It selects both the live mall entries and the static _joymallMap data.
    /// It can differ from the player's real ladder grade, which only drives the grade_effect marker
    /// in Refresh.
    /// </summary>
    public Define.RANK_LADDER_GROUP_GRADE _curGrade
    {
        get;
        private set;
    }

    /// <summary>
    /// Rebuilt on every Refresh, and grid row i shows element i. An early exit in
    /// MakeJoymallInfoList leaves it empty, which Refresh treats as the "none" state.
    /// </summary>
    List<ALL_MALL_INFO> _lstJoyMallInfo = new List<ALL_MALL_INFO>();
    /// <summary>
    /// One tab per grade. The NONE key is the VIP tab, and RANK_LADDER_GROUP_BATCH has no entry.
    /// </summary>
    Dictionary<Define.RANK_LADDER_GROUP_GRADE, UIDefine.BtnTab> _dicTab = new Dictionary<Define.RANK_LADDER_GROUP_GRADE, UIDefine.BtnTab>();

    private void InitComponent()
    {
        _gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "list_box/ScrollView/Grid"));
        _gridReuse._Prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_JOYMALL_LIST") as GameObject;
        _gridReuse.Initialize(OnGridItemActive, false);

        _lblJoyUsable = util.GetComponent<UILabel>(gameObject, "usable_joy/joy");
        _lblJoyLimitDesc = util.GetComponent<UILabel>(gameObject, "limit_enter");
        _lblLP = util.GetComponent<UILabel>(gameObject, "usable_Lppoint/Label");
        _lblGrade = util.GetComponent<UILabel>(gameObject, "usable_joy/info_grade/grade");

        _goVipNone = util.Find(gameObject, "vip_tap_none");
        _ui_label_none = util.GetComponent<UILabel>(_goVipNone, "label");

        // A single large skill card is instantiated once into the detail slot and reused by every
        // ShowSkillCardLarge call. The panel starts hidden.
        GameObject prefabSkill = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;
        
        _goDetailInfo = util.Find(gameObject, "DetailInfo");
        util.AddLockBack(_goDetailInfo);

        GameObject goSkillSlot = util.Find(_goDetailInfo, "Scale/Slot");
        GameObject goSkillLarge = ResourceManager.Instantiate(prefabSkill, goSkillSlot.transform, goSkillSlot.layer);
        _skillLargeDetailInfo = goSkillLarge.AddComponent<ITEM_skillcard_large_list>();
        _goDetailInfo.SetActive(false);

        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_NONE] = new UIDefine.BtnTab();
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_NONE].Init(util.Find(gameObject, "tab/Tap_btn_vip"));
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER] = new UIDefine.BtnTab();
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER].Init(util.Find(gameObject, "tab/Tap_btn_Challenger"));
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_MASTER] = new UIDefine.BtnTab();
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_MASTER].Init(util.Find(gameObject, "tab/Tap_btn_Master"));
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_DIAMOND] = new UIDefine.BtnTab();
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_DIAMOND].Init(util.Find(gameObject, "tab/Tap_btn_Diamond"));
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_PLATINUM] = new UIDefine.BtnTab();
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_PLATINUM].Init(util.Find(gameObject, "tab/Tap_btn_Platinum"));
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_GOLD] = new UIDefine.BtnTab();
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_GOLD].Init(util.Find(gameObject, "tab/Tap_btn_Gold"));
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_SILVER] = new UIDefine.BtnTab();
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_SILVER].Init(util.Find(gameObject, "tab/Tap_btn_Silver"));
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BRONZE] = new UIDefine.BtnTab();
        _dicTab[Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BRONZE].Init(util.Find(gameObject, "tab/Tap_btn_bronze"));
      
        // Each grade key is stored as the button's event parameter, so OnButton_btn_tab can cast
        // it back to find which tab was pressed.
        foreach (var pair in _dicTab)
        {
            UIEventListener.Get(pair.Value._Go).onClick = OnButton_btn_tab;
            UIEventListener.Get(pair.Value._Go).parameter = pair.Key;
        }

        UIEventListener.Get(util.Find(_goDetailInfo, "btn_detailinfo_close")).onClick = OnButton_btn_detailinfo_close;
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        _cbClickBackBoard = this.OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        // The back key handler is registered by method name, so this string must keep matching
        // OnButton_btn_close.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        util.SetEmpty(this);

        // BATCH has no tab in _dicTab, so a player at that grade starts on the bronze tab instead.
        _curGrade = (Define.RANK_LADDER_GROUP_GRADE)GameGlobal.Instance().gameRecordInfo.ladder_grade;

        if (_curGrade == Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BATCH)
        {
            _curGrade = Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BRONZE;
        }
    
        Refresh();
    }

    /// <summary>
    /// The index stays within _lstJoyMallInfo because the grid was last refreshed with that list's
    /// count. The row gets this popup and the selected grade along with its product.
    /// </summary>
    void OnGridItemActive(int index, GameObject go)
    {
        ALL_MALL_INFO allMallInfo = _lstJoyMallInfo[index];
        ITEM_lobby_popup_joymall_list item = util.GetOrAddComponent<ITEM_lobby_popup_joymall_list>(go);
        item.Initialize(this, (int)_curGrade, allMallInfo);
    }

    /// <summary>
    /// Looks up the bought product by productID in the static map for the currently selected grade.
    /// It shows a success message naming the reward, then refreshes so the list and wallet labels
    /// reflect the purchase.
    /// </summary>
    void OnFinishBuy(P_GC_BUY_JOY_MALL packet)
    {
        ALL_MALL_INFO allMallInfo = DataManager.instance._joymallMap[(int)_curGrade][packet.productID];
        string strReward = StringManager.GetDisplayString(allMallInfo.nameIndex, allMallInfo.rewardItemInfo);    
        string msg = StringManager.Instance().GetSpecialString("JOYMALL_BUY_SUCCESS", strReward);
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.OK, message = msg });
        Refresh();
    }

    /// <summary>
    /// Usable joy is the wallet minus the first grade entry's limit_use_joy, clamped at zero. For
    /// example, a wallet of 1,000,000 with a limit of 300,000 shows 700,000, and a wallet of
    /// 200,000 shows 0. Ladder points use the resource culture's number format.
    /// </summary>
    public void SetUserInfo()
    {
        JOY_MALL_GRADE_INFO next_grade = DataManager.instance._joymallGradeList[0];
        string strCurGrade = StringManager.Instance().GetString("s1120");
        string strNextGrade = StringManager.Instance().GetStringFromMoney(next_grade.limit_use_joy, false);
        long useableJoyAmount = Math.Max(0, GameGlobal.Instance().WalletInfo.joy_value - next_grade.limit_use_joy);
        _lblJoyUsable.text = StringManager.Instance().GetStringFromMoney(useableJoyAmount);
        _lblLP.text = GameGlobal.Instance().gameRecordInfo.ladder_point.ToString("N0", ResourceManager.GetCultureInfo());
        string fmt = StringManager.Instance().GetString("r_entering_joy");
        _lblJoyLimitDesc.text = string.Format(fmt, strCurGrade, strNextGrade);
        _lblGrade.text = StringManager.Instance().GetLadderGradeString((Define.RANK_LADDER_GROUP_GRADE)GameGlobal.Instance().gameRecordInfo.ladder_grade);
    }

    /// <summary>
    /// Fetches the live joy-mall entries for the selected grade and sorts them in place through
    /// ref. It returns null rather than an empty list when there are none, and MakeJoymallInfoList
    /// checks for that.
    /// </summary>
    List<MALL_INFO> GetMallInfoList(Define.MALL_TYPE mallType)
    {
        List<MALL_INFO> tmpLstMallInfo = GameGlobal.Instance().AllMall.GetMallInfoList(Define.MALL_TYPE.MALL_TYPE_JOYMALL, (int)_curGrade);

        if (0 == tmpLstMallInfo.Count)
        {
            return null;
        }

        util.SortAllMall(ref tmpLstMallInfo, Define.MALL_TYPE.MALL_TYPE_JOYMALL, (int)_curGrade);
        return tmpLstMallInfo;
    }

    /// <summary>
    /// Scans the whole grade list and keeps the last entry, in list order, whose limit_grade_joy
    /// the wallet meets. With thresholds 0, 100 and 500 and a wallet of 300, it returns the 100
    /// entry. It returns null when no entry qualifies.
    /// </summary>
    public JOY_MALL_GRADE_INFO GetCurJoyMallGradeInfo()
    {
        JOY_MALL_GRADE_INFO rst = null;
      
        for (int i = 0; i < DataManager.instance._joymallGradeList.Count; ++i)
        {
            if (DataManager.instance._joymallGradeList[i].limit_grade_joy <= GameGlobal.Instance().WalletInfo.joy_value)
            {
                rst = DataManager.instance._joymallGradeList[i];
            }
        }

        return rst;
    }

    /// <summary>
    /// Returns true when spending sellValue would leave the wallet below the current grade's
    /// limit_use_joy. For example, a limit of 100, a wallet of 150 and a price of 60 leaves 90, so
    /// the result is true. This requires GetCurJoyMallGradeInfo to find a grade.
    /// </summary>
    public bool IsGradeDownIfBuyProduct(long sellValue)
    {
        JOY_MALL_GRADE_INFO prevGrade = this.GetCurJoyMallGradeInfo();
        if (prevGrade.limit_use_joy > (GameGlobal.Instance().WalletInfo.joy_value - sellValue))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A channel_grade from 1 to 5 yields a play-type title, and any other value yields an empty
    /// string. Like IsGradeDownIfBuyProduct, this requires a grade to be found.
    /// </summary>
    public string GetCurChannelGradeString()
    {
        JOY_MALL_GRADE_INFO pmallGrade = this.GetCurJoyMallGradeInfo();
        if (pmallGrade.channel_grade == 1)
        {
            return StringManager.Instance().GetStringPlayTypeTitle(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3);
        }
        else if (pmallGrade.channel_grade == 2)
        {
            return StringManager.Instance().GetStringPlayTypeTitle(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3);
        }
        else if (pmallGrade.channel_grade == 3)
        {
            return StringManager.Instance().GetStringPlayTypeTitle(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3);
        }
        else if (pmallGrade.channel_grade == 4)
        {
            return StringManager.Instance().GetStringPlayTypeTitle(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3);
        }
        else if (pmallGrade.channel_grade == 5)
        {
            return StringManager.Instance().GetStringPlayTypeTitle(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3);
      
        }

        return string.Empty;
    }

    /// <summary>
    /// Clears the list first, so either early return leaves it empty. The live entries give the
    /// order, and the static data for the grade supplies what each row displays. Entries with no
    /// static match, or that the user level check rejects, are left out.
    /// </summary>
    void MakeJoymallInfoList()
    {
        _lstJoyMallInfo.Clear();

        List<MALL_INFO> tmpLstMallInfo = GetMallInfoList(Define.MALL_TYPE.MALL_TYPE_JOYMALL);
        if (null == tmpLstMallInfo)
        {
            return;
        }

        Dictionary<int, ALL_MALL_INFO> dataMap;
        if (false == DataManager.instance._joymallMap.TryGetValue((int)_curGrade, out dataMap))
        {
            return;
        }

        foreach (MALL_INFO mallInfo in tmpLstMallInfo)
        {
            // Matches on the productID stored in each value, not on the dictionary key, so this is
            // a linear scan for each live entry. A null Value means no match and is skipped.
            ALL_MALL_INFO tmallInfo = dataMap.Find(y => y.Value.productID == mallInfo.productID).Value;
            if (null != tmallInfo)
            {
                if (util.IsUserLevelLimitAllMall(mallInfo, tmallInfo))
                {
                    continue;
                }

                _lstJoyMallInfo.Add(tmallInfo);
            }
        }
    }

    /// <summary>
    /// Builds a throwaway user skill with seq -1 and no time limit, only so SkillCard can render
    /// the preview. It then shows the shared detail card.
    /// </summary>
    public void ShowSkillCardLarge(ITEM_SKILLCARD itemSkillCard)
    {
        USER_ITEM_SKILL userItemSkill = new USER_ITEM_SKILL();
        userItemSkill.seq = -1;
        userItemSkill.iteminfo_skill_ID = itemSkillCard.id;
        userItemSkill.limittime = 0;

        _goDetailInfo.SetActive(true);

        SkillCard skill = SkillCard.Create(userItemSkill);
        _skillLargeDetailInfo.Initialize(skill, -1);
    }

    /// <summary>
    /// Stopping by name before starting keeps a repeated click from running two close coroutines at
    /// once.
    /// </summary>
    void OnButton_btn_detailinfo_close(GameObject go)
    {
        StopCoroutine("CoCloseDetailInfo");
        StartCoroutine("CoCloseDetailInfo");
    }

    /// <summary>
    /// Hides the panel only after the out animation stops playing, so the animation is not cut off.
    /// </summary>
    IEnumerator CoCloseDetailInfo()
    {
        _goDetailInfo.GetComponent<Animation>().Play("common_popup_out");
      
        while (_goDetailInfo.GetComponent<Animation>().isPlaying)
            yield return null;

        _goDetailInfo.SetActive(false);
    }

    /// <summary>
    /// Waits until the end of the frame, then clears scroll momentum and disables any SpringPanel,
    /// so leftover motion does not undo Reposition and ResetPosition.
    /// </summary>
    IEnumerator CoReposition(UIGrid grid)
    {
        yield return new WaitForEndOfFrame();

        UIScrollView scrollView = grid.transform.parent.GetComponent<UIScrollView>();
        if (null != scrollView)
        {
            scrollView.currentMomentum = Vector3.zero;
            SpringPanel sp = scrollView.transform.GetComponent<SpringPanel>();
            if (null != sp)
            {
                sp.enabled = false;
            }
      
            grid.Reposition();
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// For a buy result, the cached buyCount is updated first because OnFinishBuy's Refresh
    /// rebuilds the rows from that same mall data. A mallSeq missing from the cache only logs a
    /// warning. For a web-data refresh, only the ALL_MALL_INFO and JOY_MALL types close every
    /// popup, this one included, and show a notice. Other types are ignored.
    /// </summary>
    public override void OnReceiveGCPacket(PACKET_GC packetType, object packetObj)
    {
        base.OnReceiveGCPacket(packetType, packetObj);

        switch (packetType)
        {
            case PACKET_GC.GC_BUY_JOY_MALL:
                {
                    P_GC_BUY_JOY_MALL packet = packetObj as P_GC_BUY_JOY_MALL;
                    if (GameGlobal.Instance().AllMall._lstMallInfo.ContainsKey(packet.mallSeq))
                    {
                        MALL_INFO mallInfo = GameGlobal.Instance().AllMall._lstMallInfo[packet.mallSeq];
                        mallInfo.userInfo.buyCount = packet.userMallInfo.buyCount;
                        OnFinishBuy(packet);
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("Has no AllMall Data: {0}", packet.mallSeq));
                    }
                }
                // Both handled packet types return here, so all other types only reach the base
                // handler.
                return;
            case PACKET_GC.GC_REFRESH_WEB_DATA:
            {
                P_GC_REFRESH_WEB_DATA packet = packetObj as P_GC_REFRESH_WEB_DATA;
                if (packet.webRefreshType != (int)Define.WEB_REFRESH_TYPE.ALL_MALL_INFO &&
                    packet.webRefreshType != (int)Define.WEB_REFRESH_TYPE.JOY_MALL)
                {
                        return;
                }

                GUIManager.Instance.DestroyAllPopup();
                PopupManager.ShowPopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("s2839")});
            }
            return;
        }
    }

    /// <summary>
    /// Closes through a fresh JOYMALL PopupInfo rather than _PopupInfo, then sends the
    /// MLT_MOVE_JOYMALL_MENU mission notice.
    /// </summary>
    private void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(new PopupInfo{ popupType = PopupManager.POPUPTYPE.JOYMALL }, gameObject);
        GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_MOVE_JOYMALL_MENU);
    }

    /// <summary>
    /// The list must be rebuilt before the grid is refreshed with its count. The highlighted tab
    /// follows _curGrade, while grade_effect marks the player's real ladder grade. For a BATCH
    /// player, no tab shows the effect.
    /// </summary>
    void Refresh()
    {
        MakeJoymallInfoList();

        SetUserInfo();

        _goVipNone.SetActive(_lstJoyMallInfo.Count == 0);
        _ui_label_none.text = StringManager.Instance().GetString("shop_0795");
        _gridReuse.Refresh(_lstJoyMallInfo.Count);

        Define.RANK_LADDER_GROUP_GRADE currentGrade = (Define.RANK_LADDER_GROUP_GRADE)GameGlobal.Instance().gameRecordInfo.ladder_grade;
        foreach (var pair in _dicTab)
        {
            pair.Value.SetOn(_curGrade == pair.Key);
            GameObject goEffect = util.Find(pair.Value._Go, "grade_effect");
            goEffect.SetActive(currentGrade == pair.Key);
        }
    }

    /// <summary>
    /// Closes the popup first, then changes to the my-card-pack scene.
    /// </summary>
    private void OnButton_btn_mycard_pack(GameObject go)
    {
        OnButton_btn_close(null);
        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_MYCARD_PACK, false);
    }

    private void OnButton_btn_tab(GameObject go)
    {
        // The parameter holds the grade key stored in InitComponent.
        _curGrade = (Define.RANK_LADDER_GROUP_GRADE)UIEventListener.Get(go).parameter;
        Refresh();
    }
}
