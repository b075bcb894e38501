/*
 * Reward alert for a completed mission. It builds an icon from a PrefabInstance, then fills the
 * icon, reward count text and title from the MissionInfo passed as the popup argument, with its
 * own title for main period missions. OK, the back button and a back-board click all close the
 * popup.
 */
using UnityEngine;

public class POPUP_popup_weekly_mission_reward_alert : POPUP_Base
{
    class Comp
    {
        public ITEM_alltype_icon _alltype;

        public UILabel _lblDesc = null;
        public MojitoLocalize _mllTitle = null;
    }

    Comp _c = new Comp();

    private void InitComponent()
    {
        PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "PI_ALLTYPE");
        // The PrefabInstance is initialised before pi.Instance is read for the icon component.
        pi.Initialize();

        _c._alltype = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);

        _c._lblDesc = util.GetComponent<UILabel>(gameObject, "Label_reward");

        _c._mllTitle = util.GetComponent<MojitoLocalize>(gameObject, "complete_reward/text_complete");

        UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
		BackButtonController.instance.AddComponentEvent( this, "OnButton_btn_ok" );

        _cbClickBackBoard = OnButton_btn_ok;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        MissionInfo pMission = _PopupInfo.arg as MissionInfo;

        _c._alltype.Initialize(pMission.reward);
        _c._lblDesc.text = StringManager.Instance().GetItemCountString(pMission.reward);

        // Main period missions get the weekly completion title; every other mission type gets the
        // other string.
        if (pMission.mission_type == Define.USER_MISSION_TYPE.MT_PERIOD_MAIN)
        {
            _c._mllTitle.SetText(StringManager.Instance().GetString("weekly_mission_complete_alert"));
        }
        else
        {
            _c._mllTitle.SetText(StringManager.Instance().GetString("s2748"));
        }
    }

    private void OnButton_btn_ok(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
