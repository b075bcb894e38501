/*
 * Shows a tournament's schedule popup: the title, participant count, overall term, map, and a
 * scrolling list with each round's start and end time. The popup argument is a bool that chooses
 * between the normal tournament data and the league tournament data, both read from the GameGlobal
 * singleton. InitComponent must run first, because SetData and the grid setup write to the labels
 * and grid it finds. After that, the reusable grid calls OnGridItemActive for each row it shows,
 * passing a stage index. That method fills the nested round-list component from that stage's
 * timestamp arrays.
 */
using UnityEngine; // GameObject 찾기위해..

public class POPUP_tournament_popup_calendar : POPUP_Base {

    private UILabel _lbTitle;                   // 대회 이름 
	private UILabel _lblCount;                  // 참가자
	private UILabel _lbTerm;                    // 대회기간
	private UILabel _lbMapName;                 // 무대 이름
	private UITexture _texMap;                  // 무대 이미지
    private UIGridReuse _grid;                  // 리사이클 스크롤뷰      
    private bool _isLeague;                     // 리그인지 아닌 체크

    public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
        // A null argument leaves _isLeague false, so the normal tournament is shown.
        if (_PopupInfo.arg != null)
        {
            _isLeague = (bool)_PopupInfo.arg;
        }

        if(_isLeague == false)
        {
            // When the info is missing nothing is filled in and the grid is never initialized, so
            // the labels keep their prefab text.
            if (GameGlobal.Instance().tournamentInfo != null && GameGlobal.Instance().tournamentInfo.info != null)
            {
                SetData(GameGlobal.Instance().tournamentInfo);
                // The row prefab has to be assigned before Initialize, because the grid builds its
                // rows from it.
                _grid._Prefab = ResourceManager.Load("Prefab/GUI/Tournament/TOURNAMENT_POPUP_CALENDAR_ROUND_LIST") as GameObject;
                _grid.Initialize(OnGridItemActive, false);
                // The count passed here has to match the length of the timestamp arrays that
                // OnGridItemActive indexes by row.
                _grid.ResetPosition(GameGlobal.Instance().tournamentInfo.info.maxStageCount);
            }
        }
        else
        {
            if (GameGlobal.Instance()._leagueTournamentInfo != null && GameGlobal.Instance()._leagueTournamentInfo.info != null)
            {
                SetData(GameGlobal.Instance()._leagueTournamentInfo);
                _grid._Prefab = ResourceManager.Load("Prefab/GUI/Tournament/TOURNAMENT_POPUP_CALENDAR_ROUND_LIST") as GameObject;
                _grid.Initialize(OnGridItemActive, false);
                // League rows are counted with GetMaxStage() and read the stage times from
                // timeInfo instead of info.
                _grid.ResetPosition(GameGlobal.Instance()._leagueTournamentInfo.GetMaxStage());
            }
        }        
    }

	void InitComponent()
	{
		_lbTitle = util.GetComponent<UILabel>(this.gameObject, "title/Label");
        _lblCount = util.GetComponent<UILabel>(this.gameObject, "bottom/recuit/label_num");
		_lbTerm = util.GetComponent<UILabel>(this.gameObject, "bottom/time/label_num");
        _lbMapName = util.GetComponent<UILabel>(this.gameObject, "bottom/map/label_name");
		_texMap = util.GetComponent<UITexture>(this.gameObject, "bottom/map/img_map");

        // The close button, a click on the back board and the device back button all end in
        // OnButton_btn_close.
        UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;
        _cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);

        // GetOrAddComponent attaches the recycling grid when the prefab's Grid object does not
        // already carry it.
        _grid = util.GetOrAddComponent<UIGridReuse>(util.Find(this.gameObject, "ScrollView/Grid"));
    }

    /// <summary>
    /// 한 그리드 초기화하면서 정보 조절하는 델리게이트 함수
    /// </summary>
    /// <param name="index">라운드 순서(0~)</param>
    /// <param name="go">그리드 오브젝트</param>
    private void OnGridItemActive(int index, GameObject go)
    {
        // Rows are reused while scrolling, so the component is added only the first time a row is
        // used, but Initialize still re-applies the league flag on every call.
        var calendar_round_list = util.GetOrAddComponent<tournament_popup_calendar_round_list>(go);
        calendar_round_list.Initialize(_isLeague);
        if(_isLeague == false)
        {
            // An index beyond the stage timestamp arrays throws here.
            calendar_round_list.SetInfo(index, GameGlobal.Instance().tournamentInfo.info.timestampForStageBegin[index], GameGlobal.Instance().tournamentInfo.info.timestampForStageEnd[index]);
        }
        else
        {
            calendar_round_list.SetInfo(index, GameGlobal.Instance()._leagueTournamentInfo.timeInfo.stageStartTime[index], GameGlobal.Instance()._leagueTournamentInfo.timeInfo.stageEndTime[index]);
        }
    }

	/// <summary>
	/// The title comes from a byte field, which is turned into a string and then used as a
	/// string-table key.
	/// </summary>
	void SetData(TOURNAMENT_INFO tournamentInfo)
	{
		// 타이틀
		this._lbTitle.text = StringManager.Instance().GetString(Utility.ByteToString(tournamentInfo.info.sDescription));

		// 참가자
		this._lblCount.text = string.Format(StringManager.Instance().GetString("Tournament_37"), tournamentInfo.info.maxPlayerCount);

		// 대회 기간
        System.DateTime beginTime = TimeManager.ToLocalTime(tournamentInfo.info.timestampForRegistrationBegin);
        // Tournament_38 is formatted with the month and the day, so only the date part is shown.
        string startMonthDay = string.Format(StringManager.Instance().GetString("Tournament_38"), beginTime.Month, beginTime.Day);

        // The term runs from registration start to the end of result display, so it is wider than
        // the play stages.
        System.DateTime endTime = TimeManager.ToLocalTime(tournamentInfo.info.timestampForShowResultEnd);
        string endMonthDay = string.Format(StringManager.Instance().GetString("Tournament_38"), endTime.Month, endTime.Day);

        _lbTerm.text = string.Format(StringManager.Instance().GetString("{0} ~ {1}"), startMonthDay, endMonthDay);

		// 맵
        var mapInfo = DataManager.instance.GetMapBaseInfo(tournamentInfo.info.mapID);
        _lbMapName.text = StringManager.Instance().GetString(mapInfo.name);

        // The map image path adds a "_room" suffix, for example spritePath "forest" gives
        // "Sprite/forest_room".
        string strPath = string.Format("Sprite/{0}_room", mapInfo.spritePath);
        UtilForNGUI.SetTexture2(_texMap, strPath);
	}

    /// <summary>
    /// Title and map come from DataManager's shared league info; only the user count and the times
    /// come from the passed object.
    /// </summary>
    void SetData(LEAGUE_TOURNAMENT_INFO tournamentInfo)
    {
        // 타이틀
        this._lbTitle.text = StringManager.Instance().GetString(DataManager.instance._leagueTournamentCommonInfo.tournamentDesc);

        // 참가자 ( 8강 )
        this._lblCount.text = string.Format(StringManager.Instance().GetString("Tournament_37"), tournamentInfo.timeInfo.userCount);

        // 대회 기간
        System.DateTime beginTime = TimeManager.ToLocalTime(tournamentInfo.timeInfo.registStartTime);
        string startMonthDay = string.Format(StringManager.Instance().GetString("Tournament_38"), beginTime.Month, beginTime.Day);

        System.DateTime endTime = TimeManager.ToLocalTime(tournamentInfo.timeInfo.resultGuideEndTime);
        string endMonthDay = string.Format(StringManager.Instance().GetString("Tournament_38"), endTime.Month, endTime.Day);

        _lbTerm.text = string.Format(StringManager.Instance().GetString("{0} ~ {1}"), startMonthDay, endMonthDay);

        // 맵
        var mapInfo = DataManager.instance.GetMapBaseInfo(DataManager.instance._leagueTournamentCommonInfo.mapID);
        _lbMapName.text = StringManager.Instance().GetString(mapInfo.name);

        string strPath = string.Format("Sprite/{0}_room", mapInfo.spritePath);
        UtilForNGUI.SetTexture2(_texMap, strPath);
    }

    /// <summary>
    /// BackButtonController is given this method's name as a string, so renaming it also means
    /// changing that string.
    /// </summary>
    public void OnButton_btn_close(GameObject go)
	{
        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

    /// <summary>
    /// 그리드에 넣을 그리드 오브젝트에 사용할 클래스
    /// 날짜 맞는지 아래 그림으로 설명
    /// 
    /// 개정전 : -------|--------I-------|--------I-------|--------| (Stage: 0, 1, 2...)
    ///          등록시작 등록종료(참가시작) 참가종료(토너먼트시작) 토너먼트종료 
    ///                                  |--------I                     ( Stage 0 : 32강 시간 )
    ///                                                 |--------I      ( Stage 1 : 16강 시간 )
    ///                                                                     etc...
    /// </summary>
    class tournament_popup_calendar_round_list : MonoBehaviour
    {
        /// <summary>
        /// Makes the label lookup run once for each reused row object.
        /// </summary>
        private bool isInitailze = false;           // 초기화 여부
        private UILabel _lbRound;                   // 라운드
        private UILabel _lbStartDate;               // 라운드 시작일
        private UILabel _lbEndDate;                 // 라운드 끝일
        public bool _isLeague = false;              // 리그인지 아닌 체크

        /// <summary>
        /// 초기화 함수
        /// </summary>
        public void Initialize(bool isLeague)
        {
            if(isInitailze == false)
            {
                InitComponent();
                isInitailze = true;
            }
            _isLeague = isLeague;
        }

        /// <summary>
        /// 초기화
        /// </summary>
        private void InitComponent()
        {
            _lbRound = util.GetComponent<UILabel>(util.Find(this.gameObject, "Label"));
            _lbStartDate = util.GetComponent<UILabel>(util.Find(this.gameObject, "start_time"));
            _lbEndDate = util.GetComponent<UILabel>(util.Find(this.gameObject, "end_time"));
        }

        /// <summary>
        /// 라운드 이름, 톨화순간 시간 정보 추가
        /// 라운드 이름이랑 날짜 정보를 채우기 위한 함수
        /// </summary>
        public void SetInfo(int Stage, long StartDate, long EndDate)
        {
            // Stage 0 always gets the fixed Tournament_22 label, whatever the mode.
            if(Stage == 0)
            {
                this._lbRound.text = StringManager.Instance().GetString("Tournament_22");
            }
            else
            {
                // Normal rounds are numbered maxStageCount - Stage, for example 5 - 2 = 3. League
                // rounds show 2^(Stage+1), so stage 1 gives 4 and stage 2 gives 8.
                if (_isLeague == false)
                    this._lbRound.text = StringManager.Instance().GetString("s_Tournament_Round", (GameGlobal.Instance().tournamentInfo.info.maxStageCount - Stage));
                else
                    this._lbRound.text = StringManager.Instance().GetString("league_tournament_round_format_6", System.Math.Pow(2, Stage+1));
            }
            
            // Both timestamps are converted to local time and shown in the yyyy-MM-dd HH:mm
            // format.
            this._lbStartDate.text = TimeManager.ToLocalTime(StartDate).ToString("yyyy-MM-dd HH:mm");
            this._lbEndDate.text = TimeManager.ToLocalTime(EndDate).ToString("yyyy-MM-dd HH:mm");
        }
    }
}
