/*
 * Fills a read-only tournament info popup from the current tournament in GameGlobal: title,
 * applicant limit, date range, map name and map image. The close button, back-board clicks and the
 * back button all close it.
 */
using System;
using UnityEngine;

public class POPUP_tournament_popup_info : POPUP_Base
{
    UILabel _lbTitle;
    UILabel _lblCount;
    UILabel _lbTerm;
    UILabel _lbMapName;
    UITexture _texMap;

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
        SetData();
    }

    private void InitComponent()
    {
        _lbTitle = util.GetComponent<UILabel>(gameObject, "tit_set/tit_txt");
        _lblCount = util.GetComponent<UILabel>(gameObject, "contents/applicant_count");
        _lbTerm = util.GetComponent<UILabel>(gameObject, "contents/tournament_term");
        _lbMapName = util.GetComponent<UILabel>(gameObject, "map/label");
        _texMap = util.GetComponent<UITexture>(gameObject, "map/background");

        var UI = util.Find(gameObject, "btn_close");
        UIEventListener.Get(UI).onClick = OnButton_btn_close;

        _cbClickBackBoard = new UIEventListener.VoidDelegate(OnButton_btn_close);

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    private void SetData()
    {
        var tournamentData = GameGlobal.Instance().tournamentInfo;

        // The description bytes are turned into a string, which is then looked up as a string key.
        _lbTitle.text = StringManager.Instance().GetString(Utility.ByteToString(tournamentData.info.sDescription));
        // Tournament_37 is a format string that receives maxPlayerCount.
        _lblCount.text = string.Format(StringManager.Instance().GetString("Tournament_37"), tournamentData.info.maxPlayerCount);

        // The range runs from registration start to the end of result display, with both converted
        // to local time. Each date is formatted through Tournament_38 with month, then day.
        DateTime startTerm = TimeManager.ToLocalTime(tournamentData.info.timestampForRegistrationBegin);
        string st = string.Format(StringManager.Instance().GetString("Tournament_38"), startTerm.Month, startTerm.Day);

        DateTime endTerm = TimeManager.ToLocalTime(tournamentData.info.timestampForShowResultEnd);
        string et = string.Format(StringManager.Instance().GetString("Tournament_38"), endTerm.Month, endTerm.Day);

        // The joining pattern itself goes through GetString before st and et are placed in it.
        _lbTerm.text = string.Format(StringManager.Instance().GetString("{0} ~ {1}"), st, et);

        var mapinfo = DataManager.instance.GetMapBaseInfo(tournamentData.info.mapID);
        _lbMapName.text = StringManager.Instance().GetString(mapinfo.name);

        // Map
        string mapFilePath = string.Format("Sprite/{0}_room", mapinfo.spritePath);
        // The path adds the "_room" suffix to the map's spritePath. For example, spritePath "abc"
        // gives "Sprite/abc_room".
        UtilForNGUI.SetTexture2(_texMap, mapFilePath);
    }

    public void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
