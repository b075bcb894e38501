/*
 * Searches for one guild by guild name or by master name and shows the result as a single row and
 * in the owner's right panel. Initialize creates that row once under pivotItem and hides it on
 * every call. OnSubmit sends the request, and OnFinishSearch reads GuildManager's cached result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIguild_createSearch : MonoBehaviour
{
	private GUIguild_create _guiRoot;
	UIToggle _tgGuildName;
	UIInput _ipSearch;

	private GameObject _goPivotItem;
	private ITEM_guild_list _item = null;

	bool _initialized = false;

	void InitComponent()
	{
		_goPivotItem = util.Find(gameObject, "pivotItem");

		_tgGuildName = util.GetComponent<UIToggle>(gameObject, "search/ToggleGuildName");
		_ipSearch =  util.GetComponent<UIInput>(gameObject, "search/Input");
		// Input is capped at 12 characters; Enter and the search button both lead to OnSubmit.
		_ipSearch.characterLimit = 12;

		var eventDelegates = new System.Collections.Generic.List<EventDelegate>();
		eventDelegates.Add(new EventDelegate(this.OnSubmit));
		_ipSearch.onSubmit = eventDelegates;
		
		
		UIEventListener.Get(util.Find(gameObject, "search/btn_search")).onClick = OnButton_btn_search;
	}

	public void Initialize(GUIguild_create uiRoot)
	{
		_guiRoot = uiRoot;

		if (_initialized == false)
		{
			InitComponent();

			GameObject goItemOrigin = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_LIST") as GameObject;
			var go = ResourceManager.Instantiate(goItemOrigin, _goPivotItem.transform, _goPivotItem.layer);
			
			_item = go.AddComponent<ITEM_guild_list>();
			// This row gets index -1 and no selection callback.
			_item.Initialize(-1, ITEM_guild_list.TYPE.SEARCH, null);

			
			_initialized = true;
		}

		_item.gameObject.SetActive(false);
		_guiRoot._guiRight.Refresh(null);
	}

	private void OnFinishSearch()
	{
		// Skips the update when the reply arrives after this component is destroyed.
		if (this == null || this.gameObject == null)
			return;

		GuildInfo guildInfo = GuildManager.instance._searchResultGuildInfo;
		_guiRoot._guiRight.Refresh(guildInfo);

		
		if (guildInfo == null)
		{
			PopupManager.ShowToastID("GUILD_SEARCH_NONE");
			_item.gameObject.SetActive(false);
			
			return;
		}

		_item.Refresh(guildInfo);
		_item.Select(true);
		_item.gameObject.SetActive(true);
	}

	void OnSubmit()
	{
		
		// Whitespace-only input sends nothing, but a non-blank value is sent untrimmed.
		if (_ipSearch.value.Trim().Length == 0)
		{
			return;
		}

		// With the toggle on the search is by guild name, with it off by master name.
		if (_tgGuildName.value)
		{
			GuildManager.instance.SendGuildSearchByGuildName(OnFinishSearch, _ipSearch.value);

		}
		else
		{
			GuildManager.instance.SendGuildSearchByMasterName(OnFinishSearch, _ipSearch.value);		
		}
		
	}
	
	void OnButton_btn_search(GameObject go)
	{
		OnSubmit();
	}

}
