/*
 * Lists one button for each group of the current tournament's match table, using the group count
 * in GameGlobal. Pressing a button asks the server for that group's match table at the current
 * stage, then closes this popup. The first button is the sample already placed in the grid, and
 * the others are clones of it.
 */
using UnityEngine;

public class POPUP_tournament_popup_match_table : POPUP_Base
{
	public class GroupButton
	{
		POPUP_tournament_popup_match_table _popup;
		GameObject _gameObject;
		int _index;

		public GroupButton(POPUP_tournament_popup_match_table popup, GameObject gameObject, int index)
		{
			this._popup = popup;
			this._gameObject = gameObject;
			this._index = index;
		}

		public void Initialize()
		{
			util.GetComponent<UILabel>(this._gameObject, "Label").text = string.Format(StringManager.Instance().GetString("Tournament_56"), _index);
            UIEventListener.Get(this._gameObject).onClick = OnButton_btn_group;
        }

        void OnButton_btn_group(GameObject go)
		{
            // The stage is capped at maxStageCount, for example stage 6 with a maximum of 5 is
            // sent as 5.
            int temp_stage = GameGlobal.Instance().tournamentInfo.stage;
            int temp_maxstage = GameGlobal.Instance().tournamentInfo.info.maxStageCount;
            temp_stage = temp_stage <= temp_maxstage ? temp_stage : temp_maxstage;

            NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP(temp_stage, _index);

            _popup.OnButton_btn_close(null);
		}
	};

	private UIGrid _grid;

	void InitComponent()
	{
		this._grid = util.GetComponent<UIGrid>(this.gameObject, "ScrollView/Grid");
        UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;
        _cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);
    }

    public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		MakeGrid();
	}

	void MakeGrid()
	{
		GameObject goSample = util.Find(this.gameObject, "ScrollView/Grid/btn_group");
		int count = GameGlobal.Instance().tournamentInfo.matchTableInfo.groupCount;
		for (int i = 0; i < count; ++i)
		{
			GameObject goInstance;
			// With a group count of 0 the loop never runs, so the sample button keeps its prefab
			// label and gets no click handler.
			if (i != 0)
			{
				goInstance = ResourceManager.Instantiate(goSample, _grid.transform, _grid.gameObject.layer);
			}
			else
			{
				goInstance = goSample; // 스프라이트가 붙어 있는 첫번째 버튼.
			}

			// Group numbers are 1-based, both in the label and in the request.
			GroupButton groupButton = new GroupButton(this, goInstance, i + 1);
			groupButton.Initialize();
		}
	}

	public void OnButton_btn_close(GameObject go)
	{
        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
    }
}
