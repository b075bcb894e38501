/*
 * Shows a siege office's schedule, taken from the office's time table by siege_state: the auction
 * start and end, the auction result, the siege start and end, and the result calculation. Each
 * time is shown in local time as a weekday plus hour and minute. Below it the popup shows the
 * image and name of the office's matching map, looked up through static data.
 */
using System;
using UnityEngine;

public class POPUP_siege_popup_time_table : POPUP_Base
{
    private class Comp
    {
        public MojitoLocalize _mllAuction;
        public MojitoLocalize _mllAuctionResult;
        public MojitoLocalize _mllMatch;
        public MojitoLocalize _mllMatchResult;
        public UILabel _lblMap;
        public UITexture _texMap;
    }

    Comp _c = new Comp();

    void InitComponent()
    {
        _c._mllAuction = util.GetComponent<MojitoLocalize>(gameObject, "Anchor/date/list_1/label_date");
        _c._mllAuctionResult = util.GetComponent<MojitoLocalize>(gameObject, "Anchor/date/list_2/label_date");
        _c._mllMatch = util.GetComponent<MojitoLocalize>(gameObject, "Anchor/date/list_3/label_date");
        _c._mllMatchResult = util.GetComponent<MojitoLocalize>(gameObject, "Anchor/date/list_4/label_date");
        _c._lblMap = util.GetComponent<UILabel>(gameObject, "Anchor/date/list_5/Sprite/Sprite/label_map_name");
        _c._texMap = util.GetComponent<UITexture>(gameObject, "Anchor/date/list_5/Sprite/bg_map");

        _cbClickBackBoard = OnButton_btn_close;
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        common.def.siege.branch_office_name officeID = (common.def.siege.branch_office_name)_PopupInfo.arg;

        SiegeManager.DATA data = SiegeManager.instance._dicData.Get(officeID);
        // For an unknown office the labels are blanked and the method returns before any time
        // table or map lookup.
        if (data == null)
        {
            util.SetEmpty(_c);
            return;
        }

        // Each state read here is expected to have an entry in _timeTable holding a
        // DateTimeOffset.
        string auctionStart = GetTimeString(data._timeTable.Get(common.def.siege.siege_state.auction_ingress));
        string auctionEnd = GetTimeString(data._timeTable.Get(common.def.siege.siege_state.auction_egress));
        string auctionResult = GetTimeString(data._timeTable.Get(common.def.siege.siege_state.auction_result_open));

        string matchStart = GetTimeString(data._timeTable.Get(common.def.siege.siege_state.siege_ingress));
        string matchEnd = GetTimeString(data._timeTable.Get(common.def.siege.siege_state.siege_egress));

        string matchresult = GetTimeString(data._timeTable.Get(common.def.siege.siege_state.siege_calc_result));

        _c._mllAuction.Set(auctionStart, auctionEnd);
        _c._mllAuctionResult.Set(auctionResult);
        _c._mllMatch.Set(matchStart, matchEnd);
        _c._mllMatchResult.Set(matchresult);

        SIEGE_OFFICE_INFO friendListInfo = DataManager.instance._dicSiegeOfficeInfo.Get(officeID);
        // The map is found through the office info's matchingMapID, not through SiegeManager data.
        MAP_BASE_INFO mapBaseInfo = DataManager.instance.GetMapBaseInfo(friendListInfo.matchingMapID);

        // For example, a spritePath of "desert" gives "Sprite/desert_room".
        string sTexPath = string.Format("Sprite/{0}_room", mapBaseInfo.spritePath);
        UtilForNGUI.SetTexture2(_c._texMap, sTexPath);
        _c._lblMap.text = StringManager.Instance().GetString(mapBaseInfo.name);
    }

    string GetTimeString(DateTimeOffset dateTimeOffset)
    {
        // Converted to the device's time zone before the weekday is taken, so the day can change.
        // For example, 23:30 UTC is shown as the next day's 8:30 at UTC+9.
        DateTimeOffset dateTimeOffsetLocal = dateTimeOffset.ToLocalTime();
        string dayOfWeek = StringManager.Instance().GetDayOfWeekString(dateTimeOffsetLocal.DayOfWeek);
        // "H:mm" is 24-hour with no leading zero on the hour, such as 8:05 or 20:05. The result is
        // the localized weekday, a space, then this time.
        string time = dateTimeOffsetLocal.ToString("H:mm");
        return string.Format("{0} {1}", dayOfWeek, time);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
