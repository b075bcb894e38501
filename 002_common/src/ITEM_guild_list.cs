/*
 * One row of a guild search or invite list. Initialize binds children and listeners, records the
 * row index, type and select callback, and clears the selection mark. Refresh then fills the flag
 * and names, plus an invitation line for INVITE rows, or blanks them for a null guild. A row click
 * reports its index to the select callback; the refusal button deletes guild events matching the
 * event set through SetEventInfo and then runs the refresh callback.
 */
using UnityEngine;

public class ITEM_guild_list : MonoBehaviour
{
	public enum TYPE
	{
		SEARCH,
		INVITE,
	}

	public GuildInfo 	_guildInfo = null;

	//Components
	UITexture 			_texNationalFlag = null;
	UILabel 			_lblGuildName = null;
	UILabel 			_lblGuidMasterNick = null;
	UILabel				_lblInvite = null;
	GameObject			_goTypeSearch = null;
	GameObject			_goTypeInvite = null;
	GameObject			_goSelect = null;
	
	int _index = -1;
	System.Action<int> _cbSelect = null;
	System.Action _cbRefresh = null;
	
	USER_GUILD_EVENT_INFO _eventInfo = null;	
	TYPE _type = TYPE.SEARCH;

	void InitComponent()
	{
		_goTypeSearch		= util.Find(gameObject, "type_search");
		_goTypeInvite		= util.Find(gameObject, "type_invite");
		_goSelect			= util.Find(gameObject, "select");

		_lblGuildName = util.GetComponent<UILabel>(gameObject, "type_search/label_guildname");
		_lblGuildName.UseArial = true;
		_lblGuidMasterNick = util.GetComponent<UILabel>(gameObject, "type_search/label_name");
		_lblGuidMasterNick.UseArial = true;
		_lblInvite = util.GetComponent<UILabel>(gameObject, "type_invite/label_guildname");
		_lblInvite.UseArial = true;
		_texNationalFlag = util.GetComponent<UITexture>(gameObject, "national_flag/flag");

		UIEventListener.Get(util.Find(gameObject, "type_invite/btn_allX")).onClick = OnButton_btn_refusal;
		UIEventListener.Get(gameObject).onClick = OnButton_btn_select;
	}

	/// <summary>
	/// InitComponent runs on every call; because listeners are assigned with =, repeated calls
	/// replace the handlers instead of stacking them. Initialize also clears any stored event info.
	/// </summary>
	public void Initialize(int index, TYPE type, System.Action<int> cbSelect)
	{
		InitComponent();

		_eventInfo = null;
		_index = index;
		_type = type;
		_cbSelect = cbSelect;
		
		_goSelect.SetActive(false);
	}

	public void SetEventInfo(USER_GUILD_EVENT_INFO eventInfo)
	{
		_eventInfo = eventInfo;
	}
	
	public USER_GUILD_EVENT_INFO GetEventInfo()
	{
		return _eventInfo;
	}

	public void SetRefreshCb(System.Action cb)
	{
		_cbRefresh = cb;
	}

	public void Refresh(GuildInfo info)
	{
		_guildInfo = info;
		if (null == _guildInfo)
		{
			SetNullInfo();
			return;
		}
		
		SetInfo();
	}

	public void Select(bool flag)
	{
		_goSelect.SetActive(flag);
	}

	void SetInfo()
	{
		util.SetNationalFlag(_texNationalFlag, _guildInfo.mcc, false);

		// Only the child matching _type is shown, but both search labels are filled whichever type
		// is active.
		_goTypeSearch.SetActive(_type == TYPE.SEARCH);
		_goTypeInvite.SetActive(_type == TYPE.INVITE);

		_lblGuildName.text = _guildInfo.guildname;
		_lblGuidMasterNick.text = _guildInfo.nickname;

		if(_type == TYPE.INVITE)
		{
			_lblInvite.text = StringManager.Instance().GetSpecialString("GUILD_INVITE", _guildInfo.guildname);
		}
	}
	
	void SetNullInfo()
	{
		_goSelect.SetActive(false);
		
		_texNationalFlag.mainTexture = null;

		_lblGuildName.text = string.Empty;
		_lblGuidMasterNick.text = string.Empty;
		_lblInvite.text = string.Empty;
	}

	void OnButton_btn_select(GameObject go)
	{
		if (null != _cbSelect)
			_cbSelect(_index);
	}
	
	void OnButton_btn_refusal(GameObject go)
	{
		// Refusal does nothing without an event info whose seq is positive.
		if (null == _eventInfo || _eventInfo.seq <= 0)
			return;
		
		// Every event with the same type and guildSeq as this row's event is gathered, for example
		// several invites from one guild. The seqs are collected before any removal, so the scan
		// runs over the list as it stood before the RemoveEvent calls, and each gathered seq then
		// gets a delete request and a local removal.
		System.Collections.Generic.List<long> removeEventList = new System.Collections.Generic.List<long>();
		for (int i = 0; i < GuildManager.instance._lstGuildEventInfo.Count; i++)
		{
			USER_GUILD_EVENT_INFO eventInfo = GuildManager.instance._lstGuildEventInfo[i];
			
			if (eventInfo.type != _eventInfo.type)
				continue;
			
			if (eventInfo.guildSeq != _eventInfo.guildSeq)
				continue;
			
			removeEventList.Add(eventInfo.seq);
		}
		for (int i = 0; i < removeEventList.Count; i++)
		{
			NetworkProcess.Instance().Send_CG_DELETE_USER_GUILD_EVENT(removeEventList[i]);
			GuildManager.instance.RemoveEvent(removeEventList[i]);
		}

		if (null != _cbRefresh)
			_cbRefresh();
	}
}
