/*
 * Lets the player page through tournament rewards by win count with left and right buttons.
 * _currentWinCount is the page key into _rewardList and starts at the highest value. Normal
 * tournaments page from 0 to maxStageCount, and league tournaments from 0 to GetMaxStage()+1. Each
 * SetData call refreshes the win label, the five reward slots and which arrow buttons are visible.
 */
using UnityEngine; // GameObject 찾기위해..
using System.Collections.Generic;             

public class POPUP_tournament_popup_reward : POPUP_Base
{
	/// <summary>
	/// Each reward list has to hold at least this many entries, because SetData reads indexes 0 to
	/// 4 without checking.
	/// </summary>
	private const int REWARD_COUNT = 5;
	private GameObject[] _gameObject = new GameObject[REWARD_COUNT];
	private UILabel[] _lblName = new UILabel[REWARD_COUNT];
	private UILabel[] _lblCount = new UILabel[REWARD_COUNT];
	private ITEM_alltype_icon[] _icon = new ITEM_alltype_icon[REWARD_COUNT];

	private GameObject _goButtonLeft;
	private GameObject _goButtonRight;

	private UILabel _lblWinCount;

    private Dictionary<int, List<REWARD_ITEM_INFO>> _rewardList;
    private int _currentWinCount;

    private bool _isLeague;

    public override void OnInitialized()
	{
		base.OnInitialized();

        if (_PopupInfo.arg != null) 
        {
            _isLeague = (bool)_PopupInfo.arg;
        }

        if(_isLeague == false)
        {
            this._rewardList = GameGlobal.Instance().tournamentInfo.rewardList;
            // _rewardList is set before SetData reads it.
            InitComponent();
            this._currentWinCount = GameGlobal.Instance().tournamentInfo.info.maxStageCount;
            SetData(this._currentWinCount);
        }
        else
        {
            if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_MATCH ||
                GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_FINAL_MATCH)
            {
                // During league match scenes the reward table is chosen by the match group's
                // ladder group; anywhere else it is chosen by the player's own ladder grade.
                this._rewardList = DataManager.instance._leagueTournamentRewardMap[GameGlobal.Instance()._leagueTournamentInfo.matchTableInGroup.rankLadderGroup].rewardItemInfoMap;
            }
            else
            {
                this._rewardList = DataManager.instance._leagueTournamentRewardMap[GameGlobal.Instance().gameRecordInfo.ladder_grade].rewardItemInfoMap;
            }
            InitComponent();
            this._currentWinCount = GameGlobal.Instance()._leagueTournamentInfo.GetMaxStage() + 1;
            SetData(this._currentWinCount);
        }
    }

	private void InitComponent()
	{
		_goButtonLeft = util.Find(this.gameObject, "btn_left");
		UIEventListener.Get(_goButtonLeft).onClick = OnButton_btn_left;

		_goButtonRight = util.Find(this.gameObject, "btn_right");
		UIEventListener.Get(_goButtonRight).onClick = OnButton_btn_right;		
				
		_lblWinCount = util.GetComponent<UILabel>(this.gameObject, "win/Label");

		for (int i = 0; i < REWARD_COUNT; ++i)
		{
			_gameObject[i] = util.Find(this.gameObject, string.Format("Grid/item{0}", i + 1));
			_lblName[i] = util.GetComponent<UILabel>(_gameObject[i], "club_reward");
			_lblCount[i] = util.GetComponent<UILabel>(_gameObject[i], "Label");

			// The PrefabInstance has to be initialized before its Instance is read to find the
			// icon.
			util.GetComponent<PrefabInstance>(_gameObject[i], "PI_ALLTYPE").Initialize();
			GameObject goInstance = util.GetComponent<PrefabInstance>(_gameObject[i], "PI_ALLTYPE").Instance;
			_icon[i] = util.GetOrAddComponent<ITEM_alltype_icon>(goInstance);
		}

        UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;
        _cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);
    }

    void SetData(int winCount)
	{
		// 몇 승 인지.
        if(_isLeague == false)
        {
            // 0 wins and the top count get fixed labels; every other count fills in the number.
            if (winCount == 0)
            {
                _lblWinCount.text = StringManager.Instance().GetString("Tournament_74");
            }
            else if (winCount == GameGlobal.Instance().tournamentInfo.info.maxStageCount)
            {
                _lblWinCount.text = StringManager.Instance().GetString("Tournament_90");
            }
            else
            {
                _lblWinCount.text = string.Format(StringManager.Instance().GetString("Tournament_75"), winCount);
            }
        }
        else
        {
            if (winCount == 0)
            {
                _lblWinCount.text = StringManager.Instance().GetString("Tournament_74");
            }
            else if (winCount == GameGlobal.Instance()._leagueTournamentInfo.GetMaxStage())
            {
                _lblWinCount.text = StringManager.Instance().GetString("league_tournament_round_format_9");
            }
            else if (winCount == GameGlobal.Instance()._leagueTournamentInfo.GetMaxStage()+1)
            {
                _lblWinCount.text = StringManager.Instance().GetString("Tournament_90");
            }
            else
            {
                // Other league counts show 2^(max+1-winCount), for example max 3 with 1 win gives
                // 2^3 = 8.
                _lblWinCount.text = string.Format(StringManager.Instance().GetString("league_tournament_round_format_8"), System.Math.Pow(2, GameGlobal.Instance()._leagueTournamentInfo.GetMaxStage() + 1 - winCount));
            }
        }

        for (int i = 0; i < REWARD_COUNT; ++i)
        {
            // A missing key for winCount throws here.
            REWARD_ITEM_INFO info = _rewardList[winCount][i];

			// Slots whose item type is 0 or less are hidden, but they are still filled in.
			_gameObject[i].SetActive(info.reward_ItemType > 0);
            
            _lblName[i].text = StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)info.reward_ItemType, info.reward_iteminfoID);
			
            _lblCount[i].text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.reward_ItemType, info.reward_iteminfo_value);

            _icon[i].Initialize(info);            
		}

		SetButton();
	}

	void SetButton()
	{
		// The arrows are hidden at either end, which keeps _currentWinCount inside the range the
		// keys use.
		_goButtonLeft.SetActive(_currentWinCount != 0);

        if (_isLeague == false)
        {
            _goButtonRight.SetActive(_currentWinCount != GameGlobal.Instance().tournamentInfo.info.maxStageCount);
        }
        else
        {
            _goButtonRight.SetActive(_currentWinCount != GameGlobal.Instance()._leagueTournamentInfo.GetMaxStage()+1);
        }
	}

	public void OnButton_btn_close(GameObject go)
	{
        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	public void OnButton_btn_left(GameObject go)
	{
		// The counter changes before SetData, so the new value is both shown and stored.
		SetData(--this._currentWinCount);
	}

	public void OnButton_btn_right(GameObject go)
	{
		SetData(++this._currentWinCount);
	}
}
