/*
 * Shows the cost of starting a winning-streak run and starts it. OnInitialized looks up the
 * components and then fills in the cost, showing exactly one of two groups: a single-cost slot or
 * a pair of cost slots. Start closes this popup, sets the map and the winning-streak play type,
 * and opens the instance-item purchase popup. Cancel, the back button and a click on the back
 * board all close the popup.
 */
using UnityEngine;

public class POPUP_winning_popup_start : POPUP_Base
{
	GameObject _go_start_one_cost;
	UITexture _ui_texture_one_cost;
	UILabel _ui_label_one_cost_value;
	
    GameObject _go_start_two_cost;
	/// <summary>
	/// Slot indexes 0 and 1 map to the child paths "01" and "02" built in InitComponent.
	/// </summary>
	UITexture[] _ui_texture_two_cost = new UITexture[2]; 
    UILabel[] _ui_label_two_cost_value = new UILabel[2];

    //오버라이드 함수
    public override void OnInitialized()
    {
        base.OnInitialized();
		
        InitComponent();
        SetWinningStreakCost();
    }
	
    #region 초기화 함수

    void InitComponent()
    {
        GameObject btn_start = util.Find(this.gameObject, "Anchor/btn_reward_start");
		
		_go_start_one_cost = util.Find(this.gameObject, "Anchor/btn_reward_start/item_01");
		
        _ui_texture_one_cost = util.GetComponent<UITexture>(this.gameObject, "Anchor/btn_reward_start/item_01/01/ico");
        _ui_label_one_cost_value = util.GetComponent<UILabel>(this.gameObject, "Anchor/btn_reward_start/item_01/01/label");


        _go_start_two_cost = util.Find(this.gameObject, "Anchor/btn_reward_start/item_02");
        for (int i = 0; i < 2; i++)
        {
            _ui_texture_two_cost[i] = util.GetComponent<UITexture>(this.gameObject, string.Format("Anchor/btn_reward_start/item_02/0{0}/ico", i+1));
            _ui_label_two_cost_value[i] = util.GetComponent<UILabel>(this.gameObject, string.Format("Anchor/btn_reward_start/item_02/0{0}/cell/label", i + 1));
        }
        




        UIEventListener.Get(btn_start).onClick = this.OnButton_btn_start;
        UIEventListener.Get(util.Find(this.gameObject, "Anchor/btn_cancel")).onClick = OnButton_btn_close;
		
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        // A click on the back board closes the popup the same way as Cancel and the back button.
        _cbClickBackBoard = OnButton_btn_close;
    }



    #region 화면갱신

    /// <summary>
    /// Both groups are hidden first so each refresh shows only one. Once the free-retry limit time
    /// has passed, the single slot shows the "s2451" string. Before that, the cost row for
    /// retry_count is used only when retry_count &gt; 0 or state == 2; otherwise the single slot
    /// again shows "s2451". In the free cases the slot's icon texture is not set here.
    /// </summary>
    void SetWinningStreakCost()
    {
		_go_start_one_cost.SetActive(false);
		_go_start_two_cost.SetActive(false);

        if (GameGlobal.Instance().userWinningStreakInfo.retry_free_limit_time < TimeManager.GetCurrntUTCTime())
		{
			_go_start_one_cost.SetActive(true);
			_ui_label_one_cost_value.text = StringManager.Instance().GetString("s2451");
		}
        else
        {
            // The row is chosen by retry_count, so a retry count of 2 reads the cost row for 2.
            WINNING_STREAK_DAY_TRY_COST_INFO info = DataManager.instance.GetWinningStreakTryCost(GameGlobal.Instance().userWinningStreakInfo.retry_count);

            if (GameGlobal.Instance().userWinningStreakInfo.retry_count > 0 || GameGlobal.Instance().userWinningStreakInfo.state == 2)
			{
                // Both item types must be set (not -1) for the two-slot group; otherwise the
                // single slot is used, with an icon only when type 1 is set and a count only when
                // value 1 is above 0.
                if (info.costItemType1 != -1 && info.costItemType2 != -1)
                {
                    _go_start_two_cost.SetActive(true);

                    string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)info.costItemType1);

                    UtilForNGUI.SetTexture2(_ui_texture_two_cost[0], textureName);

                    _ui_label_two_cost_value[0].text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.costItemType1, info.costItemValue1);

                    textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)info.costItemType2);
                    UtilForNGUI.SetTexture2(_ui_texture_two_cost[1], textureName);

                    _ui_label_two_cost_value[1].text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.costItemType2, info.costItemValue2);
                }
                else
                {
                    _go_start_one_cost.SetActive(true);
				    if(info.costItemType1 != -1)
				    {
					    string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)info.costItemType1);
					    UtilForNGUI.SetTexture2(_ui_texture_one_cost, textureName);
				    }
				    
					if(info.costItemValue1 > 0)
						_ui_label_one_cost_value.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.costItemType1, info.costItemValue1);
					else
						_ui_label_one_cost_value.text = StringManager.Instance().GetString("s2451");
                }
			}
			else
			{
				_go_start_one_cost.SetActive(true);
				_ui_label_one_cost_value.text = StringManager.Instance().GetString("s2451");
            }
        }
    }

    #endregion
    #endregion

    #region 버튼 클릭 함수

    void OnButton_btn_close(GameObject btn_close)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_start(GameObject btn_obj)
    {
        // This popup closes first; map, play type and the next popup are set up afterwards.
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);

        WINNING_STREAK_DAY_INFO dayInfo = DataManager.instance.GetWinningStreakDayInfo();

        GameGlobal.Instance().SetCurMapId(dayInfo.mapID);
        GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_WINNING_STREAK_INDIVIDUAL_3);
		
        ShowSelectInstanceItem();
    }

    void ShowSelectInstanceItem()
	{
		PopupInfo pop_info = new PopupInfo();

        pop_info.popupType = PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM;

		PopupManager.ShowPopupEx(pop_info);
		
        // The popup is fetched from PopupManager by type after it is shown; if it is not a
        // POPUP_common_popup_instance, Initialize is skipped.
        POPUP_common_popup_instance ret = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM) as POPUP_common_popup_instance;
		if(ret != null)
		{
            ret.Initialize(Define.PLAY_TYPE.PLAY_TYPE_WINNING_STREAK_INDIVIDUAL_3, false, true);
        }
	}
    #endregion
}
