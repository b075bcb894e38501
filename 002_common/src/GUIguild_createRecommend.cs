/*
 * Shows up to ten recommended guilds and puts those whose country code matches a chosen one first.
 * Initialize resolves the UI once, resets the country to the owner's and asks GuildManager for the
 * recommendation list. The reply callback builds rows from GuildManager's cached list and reuses
 * grid children by position. Row clicks come back through SelectItem, which highlights one row and
 * pushes its GuildInfo to the owner's right panel. The flag button changes only the country used
 * by the next rebuild, and the refresh button rebuilds from the cached list without sending a new
 * request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIguild_createRecommend : MonoBehaviour
{
	private GUIguild_create _guiRoot;
	UIGrid _grid;
	UIScrollView _scrollView;
	UITexture _texNationalFlag;

	private int _curMcc;
	private bool _initialized = false;

	private List<ITEM_guild_list> _lstItem = new List<ITEM_guild_list>();

	private void InitComponent()
	{
		_scrollView = util.GetComponent<UIScrollView>(this.gameObject, "ScrollView");
		_grid = util.GetComponent<UIGrid>(this.gameObject, "ScrollView/grid");
		// Custom sorting makes the grid's Reposition order its children through
		// SortGuildRecommend.
		_grid.sorting = UIGrid.Sorting.Custom;
		_grid.onCustomSort = SortGuildRecommend;
		_texNationalFlag = util.GetComponent<UITexture>(this.gameObject, "title/national_flag/flag");

		UIEventListener.Get(util.Find(this.gameObject, "title/national_flag")).onClick = OnButton_btn_flag;
		UIEventListener.Get(util.Find(this.gameObject, "title/btn_refresh")).onClick = OnButton_btn_refresh;
	}

	public void Initialize(GUIguild_create uiRoot)
	{
		_guiRoot = uiRoot;
		if (_initialized == false)
		{
			InitComponent();
			_initialized = true;
		}

		_curMcc = GameGlobal.Instance().OwnerInfo.mcc;
		SetFlag();

		GuildManager.instance.SendGuildRecommendList(OnFinishSendGuildRecommendList);
	}

	private void SetFlag()
	{
		util.SetNationalFlag(_texNationalFlag, _curMcc);
	}

	private void OnFinishSendGuildRecommendList()
	{
		// Unity's overloaded null check: the reply can arrive after this component was destroyed,
		// and the rebuild is then skipped.
		if (this == null || this.gameObject == null)
			return;

		RefreshList();
	}
	
	/// <summary>
	/// Puts rows of the current country first: it returns 1 only when just the right row matches,
	/// -1 when just the left one does, else 0. Example with _curMcc 450: left 310 and right 450
	/// give 1, so the left row moves after the right.
	/// </summary>
	private int SortGuildRecommend(Transform lhs, Transform rhs)
	{
		ITEM_guild_list lObj = lhs.GetComponent<ITEM_guild_list>();
		ITEM_guild_list rObj = rhs.GetComponent<ITEM_guild_list>();

		GuildInfo l = lObj._guildInfo;
		GuildInfo r = rObj._guildInfo;

		
		bool isSameMCCl = (l.mcc == _curMcc);
		bool isSameMCCr = (r.mcc == _curMcc);
		
		var val = (isSameMCCl == isSameMCCr);
		if (!val)
		{
			int ret = isSameMCCr ? 1 : -1;
			return ret;
		}
		return 0;
	}

	private void RefreshList()
	{
		//셔플
		//내국가가 있으면 먼저 10개 선택
		// 내국가가 10개 미만이면 나머지는 타국

		_lstItem.Clear();
		
		// The shuffle reorders GuildManager's shared list in place, so each rebuild can pick a
		// different subset. Example: 14 cached guilds with 3 from the own country give
		// displayMaxCount 10, filled with those 3 plus 7 others.
		ListEx.Shuffle(GuildManager.instance._lstGuildRecommend);
		
		int displayMaxCount = Mathf.Min(GuildManager.instance._lstGuildRecommend.Count, 10);

		List<GuildInfo> showInfoList = new List<GuildInfo>();
		int selectCount = 0;
		for (int i = 0; i < GuildManager.instance._lstGuildRecommend.Count; i++)
		{
			if (selectCount >= displayMaxCount)
			{
				break;
			}

			if (GuildManager.instance._lstGuildRecommend[i].mcc == _curMcc)
			{
				showInfoList.Add(GuildManager.instance._lstGuildRecommend[i]);
				++selectCount;
			}
		}

		int alterSelect = 0;
		for (int i = 0; i < GuildManager.instance._lstGuildRecommend.Count; i++)
		{
			if (selectCount + alterSelect >= displayMaxCount)
			{
				break;
			}
			
			if (GuildManager.instance._lstGuildRecommend[i].mcc != _curMcc)
			{
				showInfoList.Add(GuildManager.instance._lstGuildRecommend[i]);
				++alterSelect;
			}
		}


		GameObject goItemOrigin = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_LIST") as GameObject;

		for (int i = 0; i < showInfoList.Count; ++i)
		{
			var info = showInfoList[i];
			
			ITEM_guild_list item = null;
			// Grid children are reused by position; only missing rows are instantiated, each with
			// a new ITEM_guild_list.
			if (_grid.transform.childCount > i)
			{
				var pigo = _grid.transform.GetChild(i);
				item = pigo.GetComponent<ITEM_guild_list>();
			}
			else
			{
				var go = ResourceManager.Instantiate(goItemOrigin, _grid.transform, _grid.gameObject.layer);
				item = go.AddComponent<ITEM_guild_list>();
			}
			// The index passed here is the row's position in _lstItem, which SelectItem compares
			// against.
			item.Initialize(i, ITEM_guild_list.TYPE.SEARCH, SelectItem);
			item.Refresh(info);

			_lstItem.Add(item);
		}

		for (int i = 0; i < _grid.transform.childCount; ++i)
		{
			var goi = _grid.transform.GetChild(i);
			if (goi == null)
				continue;
           	// Rows left over from an earlier, longer rebuild are hidden: with 6 guilds, children 6
           	// to 9 are deactivated.
           	goi.gameObject.SetActive(displayMaxCount > i);
		}

		StartCoroutine(CoRefreshGrid());
	}

	public void SelectItem(int index)
	{
		// Clearing first leaves the right panel empty when no row matches index.
		_guiRoot._guiRight.Refresh(null);

		for (int i = 0; i < _lstItem.Count; ++i)
		{
			ITEM_guild_list item = _lstItem[i];
			
			item.Select((i == index));
			if (i == index)
			{
				_guiRoot._guiRight.Refresh(item._guildInfo);
			}
		}
	}
	
	System.Collections.IEnumerator CoRefreshGrid()
	{
		// Repositioning waits until the end of the frame, after this frame's activation changes;
		// ResetPosition then scrolls back to the start.
		yield return new WaitForEndOfFrame();
		_grid.Reposition();
		_scrollView.ResetPosition();
	}


	void OnButton_btn_flag(GameObject goBtn)
	{
		GameObject go = PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.NATIONAL_FLAG_SETTING});
		if (go != null)
		{
			POPUP_lobby_popup_national_flag_setting c = go.GetComponent<POPUP_lobby_popup_national_flag_setting>();

			c.SetGuildType(mcc =>
			{
				if (this == null || this.gameObject == null)
					return;

				// Only the stored country and the flag change here; the list keeps its rows until
				// the next RefreshList.
				_curMcc = mcc;
				SetFlag();
							       
			});
		}
	}

	void OnButton_btn_refresh(GameObject goBtn)
	{

		RefreshList();
	}
}
