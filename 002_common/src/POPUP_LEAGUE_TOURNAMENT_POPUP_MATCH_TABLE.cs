/*
 * Popup that shows league tournament groups for one ladder grade. Seven tab buttons switch the
 * grade: the tab at index i stands for grade i+1 in both SetInfo and OnButton_btn_rank. SetInfo
 * rebuilds the group list for the chosen grade and marks the player's own group. Clicking a group
 * sends a match-table request for that grade and group index.
 */
using UnityEngine;

public class POPUP_league_tournament_popup_match_table : POPUP_Base
{
    GameObject[] _btnRank;
    Define.RANK_LADDER_GROUP_GRADE _selectedRank;
    UIGrid _grid;
    UIScrollView _scrollView;

	public override void OnInitialized() 
    {
		base.OnInitialized();		
        InitComponent();
        // The popup opens on the challenger grade tab.
        SetInfo(Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER);
	}

	void InitComponent()
	{
        _btnRank = new GameObject[7];
        for( int i = 0; i < 7; ++i )
        {
            // Tab order follows the children of "tab". Child i is taken to mean grade i+1.
            _btnRank[i] = util.Find(gameObject, "tab").transform.GetChild(i).gameObject;
            UIEventListener.Get(_btnRank[i]).onClick = OnButton_btn_rank;
        }

        _grid = util.GetComponent<UIGrid>(gameObject, "ScrollView/Grid");
        _scrollView = util.GetComponent<UIScrollView>(gameObject, "ScrollView");


        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        // Close button, back-board tap and the back button all route to the same close handler.
        _cbClickBackBoard = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}    
   
    void SetInfo(Define.RANK_LADDER_GROUP_GRADE ladderGroupGrade)
    {
        // Old entries are destroyed before the rebuild, so switching tabs never leaves stale
        // groups.
        TransformEx.DestroyChildren(_grid.transform);

        LEAGUE_TOURNAMENT_INFO info = GameGlobal.Instance()._leagueTournamentInfo;

        // The number of groups for this grade comes from the ladder info, indexed by the grade
        // value.
        for( int i = 0; i < info._rankLadderInfo.rankLadderGroup[(int)ladderGroupGrade]; ++i )
        {
            GameObject prefab = ResourceManager.Load("Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_POPUP_MATCH_TABLE_LIST") as GameObject;
            GameObject rankGroup = ResourceManager.Instantiate(prefab, _grid.transform, _grid.gameObject.layer);
            // The index is stored in the object name; OnButton_btn_matchtable parses it back with
            // Convert.ToInt32.
            rankGroup.name = i.ToString();            
            UIEventListener.Get(rankGroup).onClick = OnButton_btn_matchtable;
            util.GetComponent<UILabel>(rankGroup, "lb_name").text = (i + 1).ToString() + "조";

            // The "my_group" marker is shown only if the player applied this round and both grade
            // and group index match this entry.
            if( info.IsCurrentRoundApplicant() == true )
            {
                if( info._tournamentPlayInfo.rankLadderGrade == (int)ladderGroupGrade
                    && info._tournamentPlayInfo.rankLadderGroupIndex == i )
                {
                    util.Find(rankGroup, "my_group").SetActive(true);
                }
                else
                {
                    util.Find(rankGroup, "my_group").SetActive(false);
                }
            }
            else
            {
                util.Find(rankGroup, "my_group").SetActive(false);
            }
        }

        // Leftover scroll momentum is cleared and any SpringPanel is disabled before
        // ResetPosition, so the new list starts at the top.
        _scrollView.currentMomentum = Vector3.zero;
        SpringPanel sp = _scrollView.transform.GetComponent<SpringPanel>();
        if( sp != null )
        {
            sp.enabled = false;
        }

        UIPanel p = _scrollView.panel;
        if( p != null )
        {
            p.Refresh();
        }
        _scrollView.ResetPosition();
        _grid.repositionNow = true;
        _grid.Reposition();

        _selectedRank = ladderGroupGrade;
        for( int i = 0; i < _btnRank.Length; ++i )
        {
            // Highlights the tab whose grade matches the selection.
            if( (i + 1) == (int)_selectedRank )
            {
                util.Find(_btnRank[i], "off").SetActive(false);
                util.Find(_btnRank[i], "on").SetActive(true);
            }
            else
            {
                util.Find(_btnRank[i], "off").SetActive(true);
                util.Find(_btnRank[i], "on").SetActive(false);
            }
        }        
    }
    
    void OnButton_btn_rank( GameObject go )
    {
        int ladderGroupGrade = 0;
        for( int i = 0; i < _btnRank.Length; ++i )
        {
            if( _btnRank[i].name == go.name )
            {
                // A tab whose name matches no entry leaves the grade at 0.
                ladderGroupGrade = i + 1;
            }
        }

        SetInfo((Define.RANK_LADDER_GROUP_GRADE)ladderGroupGrade);
    }

    void OnButton_btn_matchtable( GameObject go )
    {
        int groupIndex = System.Convert.ToInt32(go.name);
        LEAGUE_TOURNAMENT_INFO ts = GameGlobal.Instance()._leagueTournamentInfo;

        // Requests the match table for the chosen grade and the group index parsed from the
        // clicked entry's name.
        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(ts.stage, 1, (int)_selectedRank, groupIndex);

        // In the tournament match scenes every popup is cleared after the request, this one
        // included.
        if( GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_MATCH
            || GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_FINAL_MATCH ) 
        {
            GUIManager.Instance.ClearAllPopup();
        }
    }

    public void OnButton_btn_close( GameObject go )
    {
        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
    }    
}
