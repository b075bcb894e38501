/*
 * Guild history list. Initialize looks up the scroll view, grid and empty marker once, then asks
 * GuildManager for the history, and the callback fills the grid from _lstGuildHistoryInfo. Rows
 * are reused by index, created only when the list outgrows the grid, and surplus rows are hidden
 * rather than destroyed.
 */
using UnityEngine;
using System.Collections;

public class GUIGuildHistory : MonoBehaviour
{
	private GameObject _goEmpty;
	private UIGrid _grid;
	private UIScrollView _scrollView;
	private bool _initialized = false;

	private void InitComponent()
	{		
		_scrollView = util.GetComponent<UIScrollView>( gameObject, "ScrollView");
		_grid = util.GetComponent<UIGrid>( gameObject, "ScrollView/grid");		
		_goEmpty = util.Find(gameObject, "empty");
	}
	
	public void Initialize()
	{				
		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}
		
		SendAndRefresh();
	}

	private void OnFinishSendGuildHistoryList()
	{
		// The callback may arrive after this component is destroyed, and Unity's overloaded ==
		// lets this check catch that.
		if((this == null) || (gameObject == null))
			return;

		SetGridChild();
	}

	public void SendAndRefresh()
	{
		GuildManager.instance.SendGuildHistory(OnFinishSendGuildHistoryList, true);		
	}

	void SetGridChild()
	{	
		UnityEngine.Object obj = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_HISTORY_LIST");
		GameObject objItem = obj as GameObject;					
		for (int i=0;i<GuildManager.instance._lstGuildHistoryInfo.Count;i++)
		{
			GuildHistoryInfo info = GuildManager.instance._lstGuildHistoryInfo[i];
			ITEM_guild_history_list lvgManager = null;
			// With 3 existing rows and 5 entries, rows 0–2 are refreshed in place and rows 3–4 are
			// instantiated.
			if(_grid.transform.childCount > i)
			{
				Transform child = _grid.transform.GetChild(i);
				lvgManager = child.GetComponent<ITEM_guild_history_list>();
			}
			else
			{
				GameObject childObj = ResourceManager.Instantiate(objItem, _grid.transform, _grid.gameObject.layer);
				lvgManager = childObj.AddComponent<ITEM_guild_history_list>();
				lvgManager.Initialize();					
			}
			lvgManager.Refresh(info);				
		}
		//리스트 중간에 짜투리 쪼각 가림용
		for(int i = 0; i < _grid.transform.childCount; ++i)
		{
			Transform childTemp = _grid.transform.GetChild(i);
			if ( childTemp == null )
				continue;
			
			// With 5 rows and 2 entries, rows 2–4 are hidden.
			childTemp.gameObject.SetActive( (GuildManager.instance._lstGuildHistoryInfo.Count > i) ? true: false);
		}

		_goEmpty.SetActive(GuildManager.instance._lstGuildHistoryInfo.Count == 0);				
		StartCoroutine(CoRefreshGrid());
	}

	IEnumerator CoRefreshGrid()
	{
		// Waiting until the end of the frame lets the activations above take effect before the
		// grid lays out and the scroll position resets.
		yield return new WaitForEndOfFrame();
		_grid.Reposition();		
		_scrollView.ResetPosition();	
	}
}
