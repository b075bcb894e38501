/*
 * Lists up to ten pending guild invitations in a grid and shows the chosen guild in the root
 * screen's right panel. Refresh rebuilds the rows from the invite events, reusing existing grid
 * children and creating only missing ones, then clears the selection and repositions the grid at
 * the end of the frame. Selecting a row asks the guild manager for that guild's info and passes
 * it, with the invite event seq, to the right panel. Refusing all sends one delete request, clears
 * the local event list and refreshes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIguild_createInvite : MonoBehaviour {
	private GUIguild_create _guiRoot = null;
	private UIGrid _grid = null;
	private UIScrollView _scrollView = null;
	private GameObject _goEmpty = null;
	private GameObject _goTitle = null;

	private bool _initialized = false;
	private List<ITEM_guild_list> _lstItem = new List<ITEM_guild_list>();
	private void InitComponent()
	{
		_scrollView = util.GetComponent<UIScrollView>(gameObject, "ScrollView");
		_grid = util.GetComponent<UIGrid>(gameObject, "ScrollView/grid");
		
		_goEmpty = util.Find(gameObject, "empty");
		_goTitle = util.Find(gameObject, "title");

		UIEventListener.Get(util.Find(gameObject, "title/btn_allX")).onClick = OnButton_btn_refusal_all;
	}

	/// <summary>
	/// The root is stored before Refresh, which uses it for the invite marker and the right panel.
	/// </summary>
	public void Initialize(GUIguild_create uiRoot)
	{
		_guiRoot = uiRoot;

		if (_initialized == false)
		{
			InitComponent();
			_initialized = true;
		}

		Refresh();
	}

	public void Refresh()
	{
		_guiRoot.RefreshInviteAlert();
		_lstItem.Clear();
		List<USER_GUILD_EVENT_INFO> lstEvent = GuildManager.instance.GetEventList(Define.GUILD_USER_EVENT.GUILD_USER_INVATE);
		// At most ten invitations are shown; with 15 events only the first 10 get rows.
		int listCount = Mathf.Min(lstEvent.Count, 10);

		GameObject goPrefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_LIST") as GameObject;
		for (int i = 0; i < listCount; ++i)
		{
			USER_GUILD_EVENT_INFO eventInfo = lstEvent[i];
			GuildInfo itemInfo = new GuildInfo();
			itemInfo.guild_seq = eventInfo.guildSeq;
			itemInfo.guildname = Utility.ByteToString(eventInfo.guildName);
			itemInfo.mcc = eventInfo.mcc;
			itemInfo.inviteeventSeq = eventInfo.seq;

			ITEM_guild_list item = null;
			// Existing children are reused by position; only a new instance gets Initialize, so
			// its index and select callback are set once when it is created.
			if (_grid.transform.childCount > i)
			{
				Transform child = _grid.transform.GetChild(i);
				item = child.GetComponent<ITEM_guild_list>();
			}
			else
			{
				GameObject goInstance = ResourceManager.Instantiate(goPrefab, _grid.transform, _grid.gameObject.layer, false);
				item = goInstance.AddComponent<ITEM_guild_list>();
				item.Initialize(i, ITEM_guild_list.TYPE.INVITE, this.SelectItem);
			}
			item.SetEventInfo(eventInfo);
			item.Refresh(itemInfo);
			item.SetRefreshCb(this.Refresh);
			_lstItem.Add(item);
		}

		// Rows past the shown count stay in the grid but are hidden, ready for reuse.
		for (int i = 0; i < _grid.transform.childCount; ++i)
		{
			Transform tm = _grid.transform.GetChild(i);
			if (tm == null)
			{
				continue;
			}

			tm.gameObject.SetActive(listCount > i);
		}
		_goEmpty.SetActive(_lstItem.Count <= 0);
		_goTitle.SetActive(_lstItem.Count > 0);

		// Index -1 matches no row, so every row is deselected and the right panel cleared.
		SelectItem(-1);
		StartCoroutine(CoRefreshGrid());
	}

	/// <summary>
	/// Clears the right panel, marks only the row at index, then fills the panel when the guild
	/// info arrives.
	/// </summary>
	public void SelectItem(int index)
	{
		_guiRoot._guiRight.Refresh(null);

		for (int i = 0; i < _lstItem.Count; ++i)
		{
			ITEM_guild_list item = _lstItem[i];
			item.Select(i == index);

			if (i == index)
			{
				GuildManager.instance.SendGuildInfo(
					x =>
					{
						// The reply may come after this panel is destroyed, so nothing is touched
						// then.
						if (this == null || gameObject == null)
						{
							return;
						}

						if (x == null)
						{
							PopupManager.ShowToastID("ERROR_INVALID_GUILDKEY");
							return;
						}

						// The invite event seq is copied onto the received guild info, 0 when the
						// row has no event.
						USER_GUILD_EVENT_INFO eventInfo = item.GetEventInfo();
						if (eventInfo == null)
						{
							x.inviteeventSeq = 0;
						}
						else
						{
							x.inviteeventSeq = eventInfo.seq;
						}
						_guiRoot._guiRight.Refresh(x);
					}, item._guildInfo.guild_seq, true);
			}
		}
	}

	/// <summary>
	/// Waits for end of frame so the grid positions the rows created or shown this frame.
	/// </summary>
	private IEnumerator CoRefreshGrid()
	{
		yield return new WaitForEndOfFrame();
		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	private void OnButton_btn_refusal_all(GameObject goBtn)
	{
		// The argument -1 is sent for the whole refusal, and the local event list is emptied
		// without waiting for a reply.
		NetworkProcess.Instance().Send_CG_DELETE_USER_GUILD_EVENT(-1);
		GuildManager.instance._lstGuildEventInfo.Clear();

		Refresh();
	}
}
