/*
 * Shows the rule text for a tournament; the bool popup argument picks normal or league mode.
 * Normal rules come from a byte field on the tournament info and are turned into a string key,
 * while league rules come from DataManager's shared league info. All close paths lead to the same
 * handler.
 */
using UnityEngine; // GameObject 찾기위해..

public class POPUP_tournament_popup_rule : POPUP_Base
{
    private UILabel _lbDescription;     // 룰 설명 부분
    private bool _isLeague;             // 리그인지 아닌 체크

    public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

        // A null argument keeps normal mode.
        if (_PopupInfo.arg != null)
        {
            _isLeague = (bool)_PopupInfo.arg;
        }

        if(_isLeague == false)
        {
            if (GameGlobal.Instance().tournamentInfo != null && GameGlobal.Instance().tournamentInfo.info != null)
            {
                SetData(GameGlobal.Instance().tournamentInfo);
            }
        }
        else
        {
            // League mode needs info to be non-null before it shows anything.
            if (GameGlobal.Instance()._leagueTournamentInfo != null && GameGlobal.Instance()._leagueTournamentInfo.info != null)
            {
                SetData(GameGlobal.Instance()._leagueTournamentInfo);
            }
        }       
    }

    /// <summary>
    /// 초기화
    /// </summary>
    void InitComponent()
	{
		this._lbDescription = util.GetComponent<UILabel>(this.gameObject, "description/label");
        UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;
        _cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);
    }

    /// <summary>
    /// 보여줄 텍스트 세팅
    /// -> 토너먼트 룰
    /// </summary>
    void SetData(TOURNAMENT_INFO tournamentInfo)
	{
		// The converted bytes are used as a string-table key, not shown as they are.
		this._lbDescription.text = StringManager.Instance().GetString(Utility.ByteToString(tournamentInfo.info.sRule));
	}

    void SetData(LEAGUE_TOURNAMENT_INFO tournamentInfo)
    {
        // The rule key is read from DataManager's shared league info instead of from the passed
        // object.
        this._lbDescription.text = StringManager.Instance().GetString(DataManager.instance._leagueTournamentCommonInfo.tournamentRule);
    }

    /// <summary>
    /// 닫기
    /// </summary>
    public void OnButton_btn_close(GameObject go)
	{
        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
    }
}
