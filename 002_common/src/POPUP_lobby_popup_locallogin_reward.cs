/*
 * Fills a two-slot panel with today's and tomorrow's local-login rewards: each slot gets a
 * day-of-month title, an item count label and an item texture. Initialize first binds the slot
 * widgets by child path, then Refresh looks up each day's reward through the mission manager and
 * writes it into the matching slot. The back button and the backboard both close the popup.
 */
using System;
using UnityEngine;

public class POPUP_lobby_popup_locallogin_reward : POPUP_Base
{
    /// <summary>
    /// Holds one widget set per slot, indexed by IDX_TODAY and IDX_TOMORROW; InitComponent fills
    /// both entries before Refresh reads them.
    /// </summary>
    private RewardDataInfo [] _rewardDataInfo = new RewardDataInfo[MAX_REWARD_COUNT];
    private const int MAX_REWARD_COUNT = 2;
    
    private class RewardDataInfo
    {
        public UILabel 		_lblTitleDay 			= null;
        public UILabel 		_lblItemName 			= null;
        public UITexture	_texItem 				= null;
    }
    
    private const int IDX_TODAY                     = 0;
    private const int IDX_TOMORROW                  = 1;
    
    public override void Initialize()
    {
        base.Initialize();
        
        // InitComponent must run before Refresh, because Refresh dereferences the widgets it
        // stores.
        InitComponent();
        
        Refresh();
        
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
    }
    
    void InitComponent()
    {
        for(int i = 0; i < MAX_REWARD_COUNT; ++i)
        {
            _rewardDataInfo[i] = new RewardDataInfo();
                
            // Slot index i maps to child reward_{i+1}, so slot 0 reads reward_1 and slot 1 reads
            // reward_2.
            _rewardDataInfo[i]._lblTitleDay = util.GetComponent<UILabel>(gameObject, string.Format("Anchor/reward_{0}/title/Label", i+1));
            _rewardDataInfo[i]._lblItemName = util.GetComponent<UILabel>(gameObject, string.Format("Anchor/reward_{0}/item_count/label", i+1));
            _rewardDataInfo[i]._texItem = util.GetComponent<UITexture>(gameObject, string.Format("Anchor/reward_{0}/ico", i+1));
        }
    }
    
    void Refresh(){

		DateTime _day = System.DateTime.Now;
		// Deriving tomorrow with AddDays handles month ends: on the 31st, the second title shows
		// day 1.
		DateTime _tomorrow = _day.AddDays(1);


        MissionInfo _missionInfo_01 = GameGlobal.Instance()._missionManager.GetLocalLoginInfo(LOCAL_LOGIN_INFO_TYPE.TODAY, "18-20");


        //if there is no corresponding time period
        if (_missionInfo_01 == null)
            _missionInfo_01 = GameGlobal.Instance()._missionManager.GetLocalLoginInfo(LOCAL_LOGIN_INFO_TYPE.TODAY, "*-*");

        // When neither lookup finds an entry, the default-constructed reward is used, so the
        // labels and texture are still written.
        REWARD_ITEM_INFO _rewardItemInfo_01 = new REWARD_ITEM_INFO();

        if (_missionInfo_01 != null)
            _rewardItemInfo_01 = _missionInfo_01.reward;


        _rewardDataInfo[IDX_TODAY]._lblTitleDay.text = StringManager.Instance().GetSpecialString("Local_Daily_Reward_Day", _day.Day);
        _rewardDataInfo[IDX_TODAY]._lblItemName.text = StringManager.Instance().GetItemCountString(_rewardItemInfo_01, true);
        string _imageName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_rewardItemInfo_01.reward_ItemType, _rewardItemInfo_01.reward_iteminfoID);

        UtilForNGUI.SetTexture2(_rewardDataInfo[IDX_TODAY]._texItem, _imageName);






		// Tomorrow repeats the same two-step lookup (the fixed period key, then "*-*") and reuses
		// the same locals.
		_missionInfo_01 = GameGlobal.Instance()._missionManager.GetLocalLoginInfo(LOCAL_LOGIN_INFO_TYPE.TOMORROW, "18-20");


        if (_missionInfo_01 == null)      //if there is no corresponding time period
            _missionInfo_01 = GameGlobal.Instance()._missionManager.GetLocalLoginInfo(LOCAL_LOGIN_INFO_TYPE.TOMORROW, "*-*");

        _rewardItemInfo_01 = new REWARD_ITEM_INFO();

        if (_missionInfo_01 != null)
            _rewardItemInfo_01 = _missionInfo_01.reward;

   
		_rewardDataInfo[IDX_TOMORROW]._lblTitleDay.text = StringManager.Instance().GetSpecialString("Local_Daily_Reward_Day", _tomorrow.Day);
        _rewardDataInfo[IDX_TOMORROW]._lblItemName.text = StringManager.Instance().GetItemCountString(_rewardItemInfo_01, true);
        _imageName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_rewardItemInfo_01.reward_ItemType, _rewardItemInfo_01.reward_iteminfoID);

        UtilForNGUI.SetTexture2(_rewardDataInfo[IDX_TOMORROW]._texItem, _imageName);
    }
    
    public void OnButton_btn_close( GameObject btnobj )
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a call
        // that arrives after destruction returns here.
        if(this == null)
            return;

        if(gameObject == null)
            return;

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
