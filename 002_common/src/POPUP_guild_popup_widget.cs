/*
 * Shows the guild side menu, where each button opens another guild popup. InitComponent wires the
 * ranking, reward, schedule, settings and mercenary buttons to their handlers. The mercenary
 * button first checks the mercenary registration period and then the player's guild grade. The
 * menu button, the backdrop and the back button all close the menu.
 */
using UnityEngine;

public class POPUP_guild_popup_widget : POPUP_Base
{
    /// <summary>
    /// Button references found by path in InitComponent. The handlers ignore the clicked object, so
    /// these fields are used only for wiring.
    /// </summary>
    public class Comp
    {
        public GameObject _goBtnWidgetGuildRanking;
        public GameObject _goBtnWidgetGuildReward;
        public GameObject _goBtnWidgetGuildSchedule;
        public GameObject _goBtnWidgetGuildMercenary;

        public GameObject _goBtnWidgetMercenaryMarket;
    }
	Comp _c = new Comp();

	private void InitComponent()
	{
		_c._goBtnWidgetGuildRanking = util.Find(gameObject, "AnchorLeft/Panel/menu_01/menu/btn_guild_ranking");
		_c._goBtnWidgetGuildReward = util.Find(gameObject, "AnchorLeft/Panel/menu_01/menu/btn_guild_reward");
		_c._goBtnWidgetGuildSchedule = util.Find(gameObject, "AnchorLeft/Panel/menu_01/menu/btn_guild_day");
		_c._goBtnWidgetGuildMercenary = util.Find(gameObject, "AnchorLeft/Panel/menu_02/menu/btn_guild_settings");

		_c._goBtnWidgetMercenaryMarket = util.Find(gameObject, "AnchorLeft/Panel/menu_02/menu/btn_guild_mercenary");

		UIEventListener.Get(_c._goBtnWidgetGuildRanking).onClick = OnButton_btn_guild_ranking;
		UIEventListener.Get(_c._goBtnWidgetGuildReward).onClick = OnButton_btn_guild_reward;
		UIEventListener.Get(_c._goBtnWidgetGuildSchedule).onClick = OnButton_btn_guild_schedule;
		UIEventListener.Get(_c._goBtnWidgetGuildMercenary).onClick = OnButton_btn_guild_settings;

		UIEventListener.Get(_c._goBtnWidgetMercenaryMarket).onClick = OnButton_btn_guild_mercenary;

		_cbClickBackBoard = OnButton_btn_close;
		// The menu toggle button inside the panel also closes the popup.
		UIEventListener.Get(util.Find(gameObject, "AnchorLeft/Panel/btn_menu")).onClick = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f);
    }

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
	}

	//-------------------------------------------------------
	// OnButton
	//-------------------------------------------------------
	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void OnButton_btn_guild_ranking(GameObject go)
	{
		PopupInfo newPopupInfo = new PopupInfo();

		newPopupInfo.popupType = PopupManager.POPUPTYPE.GUILD_RANKING;
		// Each menu handler fills in only the popup type and leaves this menu open underneath.
		PopupManager.ShowPopupEx(newPopupInfo);
	}

	private void OnButton_btn_guild_reward(GameObject go)
	{
		PopupInfo newPopupInfo = new PopupInfo();

		newPopupInfo.popupType = PopupManager.POPUPTYPE.GUILD_RANKING_REWARD_VIEW;
		PopupManager.ShowPopupEx(newPopupInfo);
	}

	private void OnButton_btn_guild_schedule(GameObject go)
	{
		PopupInfo newPopupInfo = new PopupInfo();

		newPopupInfo.popupType = PopupManager.POPUPTYPE.GUILD_POPUP_HOTTIME;
		PopupManager.ShowPopupEx(newPopupInfo);
	}

	private void OnButton_btn_guild_settings(GameObject go)
	{
		PopupInfo newPopupInfo = new PopupInfo();

		// The settings button opens the guild match join popup.
		newPopupInfo.popupType = PopupManager.POPUPTYPE.GUILDMATCH_JOIN;
		PopupManager.ShowPopupEx(newPopupInfo);
	}

	private void OnButton_btn_guild_mercenary(GameObject go)
	{
        // The registration period is checked before the grade, so outside the period every member
        // gets the closed toast, including masters and admins.
        if (!GuildManager.instance.IsEnableMercanaryRegistTime())
        {
            PopupManager.ShowToastID("CLOSE_MERCENARY_PERIOD");
            return;
        }

		// 길드 마스터 및 매니저 확인
		if(GuildManager.instance._ownerInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_MASTER || GuildManager.instance._ownerInfo.grade == Define.GUILD_USER_GRADE.GUILD_USER_ADMIN)
		{
			PopupInfo newPopupInfo = new PopupInfo();
			newPopupInfo.popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_MASTER;
			PopupManager.ShowPopupEx(newPopupInfo);
		}
		else
		{
			PopupManager.ShowToastID("OPEN_GUILD_MASTER_OR_ADMIN");
		}
	}
}
