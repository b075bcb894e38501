/*
 * Picks a recommended channel and map for a beginner from the match channel stats passed as the
 * popup argument. The pro tier is chosen when joy_value reaches the individual pro channel's
 * minimum; otherwise rookie is used, or its newbie variant for individual play. The choice is
 * written into GameGlobal as the current map and grade type, then shown with a team or individual
 * panel. Yes runs okAction and opens the instance-item purchase popup; every decline path runs
 * cancelAction, and both reset the guide state and close.
 */
using UnityEngine;

public class POPUP_common_popup_begginer_match_guide : POPUP_Base
{
	private UILabel _lblChannel;

	private UILabel _lblMap;

	private GameObject _goTeam;

	private GameObject _goIndivisual;

	private void InitComponent()
	{
		_lblChannel = util.GetComponent<UILabel>(gameObject, "Anchor/Background/box/bgChannel/name", false);
		_lblMap = util.GetComponent<UILabel>(gameObject, "Anchor/Background/box/bgMap/name", false);
		_goTeam = util.Find(gameObject, "Anchor/team", false);
		_goIndivisual = util.Find(gameObject, "Anchor/indivisual", false);
		UIEventListener.Get(util.Find(gameObject, "Anchor/indivisual/btn_ok", false)).onClick = OnButton_btn_yes;
		UIEventListener.Get(util.Find(gameObject, "Anchor/indivisual/btn_cancel", false)).onClick = OnButton_btn_no;
		UIEventListener.Get(util.Find(gameObject, "Anchor/team/btn_ok", false)).onClick = OnButton_btn_no;
		// Back-board clicks, the back button and the team panel's OK all take the decline path.
		_cbClickBackBoard = OnButton_btn_no;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_no", 0f, null);
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		P_GC_MATCH_CHANNEL_STATS arg = _PopupInfo.arg as P_GC_MATCH_CHANNEL_STATS;
		// These defaults are overwritten in every branch below.
		int mapId = 1;
		Define.PLAY_TYPE playType = Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_ROOKIE;
		// The pro threshold always comes from the individual pro channel, even for team play.
		CHANNEL_GRADE_INFO channelGradeInfo = DataManager.instance.GetChannelGradeInfo((int)Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_PRO);
		bool canEnterPro = GameGlobal.Instance().WalletInfo.joy_value >= channelGradeInfo.limitJoyMin;
		// Team or individual is decided from the grade type in effect before SetCurGradeType
		// replaces it below.
		if (PlayTypeHelper.Instance().IsPlayTypeTeam(GameGlobal.Instance().currentGradeType))
		{
			if (canEnterPro)
			{
				playType = Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_PRO;
				mapId = util.GetRecommendMatchingGuideMapID(arg, Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_PRO);
			}
			else
			{
				playType = Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_ROOKIE;
				mapId = util.GetRecommendMatchingGuideMapID(arg, Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_ROOKIE);
			}
		}
		else if (canEnterPro)
		{
			playType = Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_PRO;
			mapId = util.GetRecommendMatchingGuideMapID(arg, Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_PRO);
		}
		else
		{
			// A newbie gets the newbie rookie type, but the map is recommended for the plain
			// rookie type either way.
			playType = ((!util.IsNewbie()) ? Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_ROOKIE : Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_ROOKIE_NEWBE);
			mapId = util.GetRecommendMatchingGuideMapID(arg, Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_ROOKIE);
		}
		// The map and grade type are stored at once, so they stay changed even if the player
		// declines.
		GameGlobal.Instance().SetCurMapId(mapId);
		GameGlobal.Instance().SetCurGradeType(playType);
		_lblChannel.text = StringManager.Instance().GetStringPlayTypeTitle(playType);
		_lblMap.text = StringManager.Instance().GetStringMap(mapId);
		// The panel follows the chosen play type; the team panel has only an OK button, wired to
		// decline.
		if (PlayTypeHelper.Instance().IsPlayTypeTeam(playType))
		{
			_goIndivisual.SetActive(false);
			_goTeam.SetActive(true);
		}
		else
		{
			_goIndivisual.SetActive(true);
			_goTeam.SetActive(false);
		}
	}

	private void OnButton_btn_yes(GameObject btnobj)
	{
		if (_PopupInfo.okAction != null)
		{
			_PopupInfo.okAction();
		}
		// Unity's null check stops here if okAction destroyed this popup, before the purchase
		// popup opens.
		if (this == null)
		{
			return;
		}
		GameObject goPopup = PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM
		});
		POPUP_common_popup_instance component = goPopup.GetComponent<POPUP_common_popup_instance>();
		// The purchase popup is initialised with the current grade type, the one stored in
		// OnInitialized unless okAction changed it.
		component.Initialize(GameGlobal.Instance().currentGradeType, false, true);
		GameGlobal.Instance()._BegginerMatchGuideState = GameGlobal.BEGGINER_MATCH_GUIDE_STATE.NONE;
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private void OnButton_btn_no(GameObject btnobj)
	{
		if (_PopupInfo.cancelAction != null)
		{
			_PopupInfo.cancelAction();
		}
		GameGlobal.Instance()._BegginerMatchGuideState = GameGlobal.BEGGINER_MATCH_GUIDE_STATE.NONE;
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
