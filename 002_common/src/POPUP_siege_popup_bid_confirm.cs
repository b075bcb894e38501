/*
 * Asks the player to confirm a siege bid before it is placed. It shows the bid amount from the ARG
 * in the popup info, plus the totals the player and the guild would reach after the bid. OK runs
 * the caller's okAction and closes, but only while the current siege state is auction_ingress;
 * otherwise it shows an error toast and the popup stays open. Cancel, the back button and a
 * backboard click all close the popup without calling okAction.
 */
using UnityEngine;

public class POPUP_siege_popup_bid_confirm : POPUP_Base
{
    public class ARG
    {
        public common.def.siege.branch_office_name _officeID;
        public long _point;
    }

    private class Comp
    {
        public UILabel _lblBidPoint;
        public MojitoLocalize _mllDesc;
    }

    ARG _arg;
    Comp _c = new Comp();

    void InitComponent()
    {
        _c._lblBidPoint = util.GetComponent<UILabel>(gameObject, "Anchor/text_2/lblBidPoint");
        _c._mllDesc = util.GetComponent<MojitoLocalize>(gameObject, "Anchor/text_2/lblDesc");

        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_ok")).onClick = OnButton_btn_ok;
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_cancel")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        // _PopupInfo.arg must be an ARG. The office looked up by its ID supplies the player's and
        // the guild's existing bid info.
        _arg = _PopupInfo.arg as ARG;
        SiegeManager.DATA office = SiegeManager.instance._dicData.Get(_arg._officeID);

        _c._lblBidPoint.text = StringManager.Instance().GetStringThousandMarking(_arg._point);

        SiegeManager sm = SiegeManager.instance;
        // The player's previous bid counts only if it was made for the current office in the
        // current season; otherwise it counts as 0. Example: a prior bid of 500 on this office and
        // season plus a new bid of 200 shows 700, but if the season differs it shows 200.
        bool m1 = sm._curOfficeID == office._myBidInfo.office_id;
        bool m2 = sm._curSeasonID == office._myBidInfo.season_id;
        bool m = m1 && m2;

        long myBidPoint = m ? office._myBidInfo.point : 0L;
        long resultMyBidPoint = myBidPoint + _arg._point;
        // The guild total adds the new bid to the guild's current points with no office or season
        // check.
        long resultGuildBidPoint = office._guildBidInfo.guild_point + _arg._point;

        _c._mllDesc.Set(resultMyBidPoint, resultGuildBidPoint);
    }

    void OnButton_btn_ok(GameObject go)
    {
        SiegeManager sm = SiegeManager.instance;
        // The state is checked again at click time, so no bid is confirmed once the auction phase
        // has moved on.
        if (sm._curState != common.def.siege.siege_state.auction_ingress)
        {
            PopupManager.ShowToastID("siege_error_bid");
            return;
        }

        _PopupInfo.okAction();
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
