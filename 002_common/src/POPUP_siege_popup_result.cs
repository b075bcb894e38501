/*
 * Shows a siege office's result for one season: a title with the office name, the holding guild's
 * name, master and flag, and a list of that guild's siege results sorted by game point. Opening
 * the popup stores the office and season in PlayerPrefs. If the ARG says the data has already
 * arrived, it draws at once. Otherwise it requests the siege result, then user infos, and draws
 * only when both succeed and the popup is still connected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class POPUP_siege_popup_result : POPUP_Base
{
    public class ARG
    {
        public common.def.siege.branch_office_name _officeID;
        public int _seasonID;
        /// <summary>
        /// Defaults to true, meaning the result data is already in SiegeManager and no request is
        /// sent.
        /// </summary>
        public bool _receivePacket = true;
    }

    private class Comp
    {
        public MojitoLocalize _mllTitle;
        public UITexture _texFlag;
        public UILabel _lblGuildName;
        public UILabel _lblGuildMasterName;
        public UIGridReuse _gridReuse;
    }

    ARG _arg;
    Comp _c = new Comp();

    List<common.dto.siege_result> _lstData = new List<common.dto.siege_result>();
    SiegeManager _sm;

    void InitComponent()
    {
        _c._mllTitle = util.GetComponent<MojitoLocalize>(gameObject, "label_title_win");

        _c._texFlag = util.GetComponent<UITexture>(gameObject, "guild_name/national_flag/flag");
        _c._lblGuildName = util.GetComponent<UILabel>(gameObject, "guild_name/label_guildname");
        _c._lblGuildMasterName = util.GetComponent<UILabel>(gameObject, "guild_name/name/label_name");

        _c._gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "contribute_list/ScrollView/Grid");
        _c._gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Siege/SIEGE_POPUP_RESULT_LIST") as GameObject;
        _c._gridReuse.Initialize(OnGridItemActive, false);

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        _arg = _PopupInfo.arg as ARG;
        _sm = SiegeManager.instance;

        // The key is "office:season" using the enum's integer value. For example, office value 3
        // and season 12 give "3:12", stored under SIEGE_RESULT_ID.
        string sPlayerPrefsKey = string.Format("{0}:{1}", (int)_arg._officeID, _arg._seasonID);
        PlayerPrefs.SetString(PlayerPrefsKey.SIEGE_RESULT_ID, sPlayerPrefsKey);

        util.SetEmpty(_c);
        if (_arg._receivePacket)
        {
            Refresh();
        }
        else
        {
            // The requests are chained: user infos are requested only after the siege result
            // succeeds, so Refresh sees both.
            _sm.SendSiegeResult(delegate (bool success) {

                // On failure, or if the popup is gone, the callback returns and the popup is never
                // filled.
                if (success == false || util.Disconnected(this))
                    return;

                _sm.SendUserInfos(delegate (bool success2){

                    if (success2 == false || util.Disconnected(this))
                        return;

                    Refresh();

                }, _arg._officeID, false, true);

            }, _arg._officeID, _arg._seasonID);
        }
    }

    void MakeList()
    {
        SiegeManager sm = SiegeManager.instance;
        SiegeManager.DATA data = sm._dicData.Get(_arg._officeID);

        // Keeps only results whose guild_seq matches the holding guild, and replaces the list on
        // each call.
        _lstData = data._lstSiegeResult.Where(x => x.guild_seq == data._guildInfo.guild_seq).ToList();
        // Negating the comparison gives descending order, for example 300, 120, 50, so the top
        // contributor is row 0.
        _lstData.Sort((lhs, rhs) => -lhs.game_point.CompareTo(rhs.game_point));
    }

    void Refresh()
    {
        SiegeManager sm = SiegeManager.instance;
        SiegeManager.DATA data = sm._dicData.Get(_arg._officeID);

        MakeList();

        SIEGE_OFFICE_INFO info = DataManager.instance._dicSiegeOfficeInfo.Get(_arg._officeID);
        _c._mllTitle.Set(StringManager.Instance().GetString(info.officeName));
        _c._lblGuildName.text = data._guildInfo.guildname;
        _c._lblGuildMasterName.text = data._guildInfo.nickname;
        util.SetNationalFlag(_c._texFlag, data._guildInfo.mcc);

        _c._gridReuse.Refresh(_lstData.Count);
    }

    void OnGridItemActive(int index, GameObject go)
    {
        common.dto.siege_result siegeResult = _lstData.Get(index);
        ITEM_siege_popup_result_list item = util.GetOrAddComponent<ITEM_siege_popup_result_list>(go);
        item.Initialize(siegeResult);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
