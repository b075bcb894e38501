/*
 * Lets the player pick a national flag from a recycled grid built from every loaded flag entry,
 * with one row highlighted as selected. OnInitialized builds the grid and preselects the owner's
 * current mcc. SetGuildType or SetCreateCharacterType, called afterwards, switch the mode. On OK,
 * depending on the mode, the chosen mcc is sent to the server only if changed, handed to a
 * callback, or sent unconditionally, and then the popup closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using GodLib;

public class POPUP_lobby_popup_national_flag_setting : POPUP_Base
{
	public enum TYPE
	{
		LOBBY,
		GUILD,
		CHARACTER_CREATE,
	}

	private GameObject		_goClose			= null;

	private UIGridReuse		_gridReuse			= null;

	private List<NationalFlagInfo>	_lstNationalFlagInfo = null;
	private TYPE _type							= TYPE.LOBBY;
	private Action<int>		_cbSelectMcc		= null;

	/// <summary>
	/// Row index into _lstNationalFlagInfo, or -1 when no row matches; OnItemActive compares each
	/// row against it to draw the highlight.
	/// </summary>
	private int				_selectedIndex		= -1;

	private void		InitComponent()
	{
		_gridReuse = util.Find(gameObject, "panel/Grid").AddComponent<UIGridReuse>();
		_gridReuse._Prefab = ResourceManager.Load("Prefab/ITEM_NATIONAL_FLAG_SETTING") as GameObject;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();

		// Row order follows the dictionary's enumeration order, and every index used in this popup
		// refers to this list.
		_lstNationalFlagInfo = new List<NationalFlagInfo>(DataManager.instance._dicNationalFlag.Values);
		
		_gridReuse.Initialize(OnItemActive, false);

		_gridReuse.ResetPosition(_lstNationalFlagInfo.Count);

		// FindIndex yields -1 when the owner's mcc has no entry; OK then shows a toast instead of
		// closing.
		_selectedIndex = GetInfoIndexByMcc(GameGlobal.Instance().OwnerInfo.mcc);
		_gridReuse.MoveToLineImmediately(_selectedIndex, UIGridReuse.LINE_PIVOT.CENTER);

		_gridReuse.Refresh(_lstNationalFlagInfo.Count);

		_goClose = util.Find(gameObject, "btn_close");

		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
		UIEventListener.Get(_goClose).onClick = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	/// <summary>
	/// The grid calls this for each visible row. Because rows are reused, the selected state is
	/// reapplied from _selectedIndex on every refresh.
	/// </summary>
	void OnItemActive(int index, GameObject go)
	{
		NationalFlagInfo dataInfo = _lstNationalFlagInfo[index];

		var item = util.GetOrAddComponent<ITEM_national_flag_setting>(go);

		bool isSelected	= (index == _selectedIndex);
		item.Initialize(dataInfo, isSelected, OnSelectedNationalFlag);
	}

	int GetInfoIndexByMcc(int mcc)
	{
		// If several entries share an mcc, the first matching row wins.
		return _lstNationalFlagInfo.FindIndex(x => x.mcc == mcc);
	}

	public void		SetGuildType(Action<int> cbSelectMcc)
	{
		_type = TYPE.GUILD;
		_cbSelectMcc = cbSelectMcc;
	}

	/// <summary>
	/// Relies on _goClose and _gridReuse, which are set in OnInitialized, so it must be called
	/// after it. Hiding the close button and clearing the backboard callback, together with the
	/// early return in OnButton_btn_close, leave OK as the only way out.
	/// </summary>
	public void		SetCreateCharacterType()
	{
		_type = TYPE.CHARACTER_CREATE;

		_cbClickBackBoard = null;
		_goClose.SetActive(false);

		_lstNationalFlagInfo = new List<NationalFlagInfo>(DataManager.instance._dicNationalFlag.Values);

		int mcc; 

		// A failed parse leaves mcc at 0, which the lookup below then handles like an unknown
		// code.
		int.TryParse(DradevoController.instance.GetMCC(), out mcc);

		NationalFlagInfo _info = DataManager.instance.GetNationalFlagInfo(mcc);
		// An entry whose mcc is 0 counts as not found, so selection falls back to the device
		// country code lookup.
		if( _info.mcc == 0 )
		{
			string _countryCode = DradevoController.instance.GetCountryCode();
			_info = DataManager.instance.GetNationalFlagInfo(_countryCode);

			mcc = _info.mcc;
		}

		_selectedIndex = GetInfoIndexByMcc(mcc);
		_gridReuse.MoveToLineImmediately(_selectedIndex, UIGridReuse.LINE_PIVOT.CENTER);

        _gridReuse.Refresh(_lstNationalFlagInfo.Count);
	}

	public void		OnSelectedNationalFlag(ITEM_national_flag_setting item)
	{
        _selectedIndex = _lstNationalFlagInfo.FindIndex(x => x.mcc == item.MCC);

        // Refreshing rebinds every visible row, which moves the highlight from the old row to the
        // new one.
        _gridReuse.Refresh(_lstNationalFlagInfo.Count);
	}

	public void OnButton_btn_close( GameObject btnobj )
	{
		if( _type == TYPE.CHARACTER_CREATE )
			return;

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	public void OnButton_btn_ok( GameObject btnobj )
	{
		// With nothing selected, the popup stays open.
		if( _selectedIndex == -1 )
		{
			PopupManager.ShowToastID("Select_RegionCN");
			return;
		}

		if( _type == TYPE.LOBBY )
		{
            // In lobby mode, a request is sent only when the choice differs from the owner's
            // current mcc; in either case the popup closes below.
            if (GameGlobal.Instance().OwnerInfo.mcc != _lstNationalFlagInfo[_selectedIndex].mcc)
				NetworkProcess.Instance().Send_CG_UPDATE_USER_MCC(_lstNationalFlagInfo[_selectedIndex].mcc);
		}
		else if( _type == TYPE.GUILD )
		{
            if (_cbSelectMcc != null)
                _cbSelectMcc(_lstNationalFlagInfo[_selectedIndex].mcc);
		}
		else if( _type == TYPE.CHARACTER_CREATE )
		{
			// Sent even when it is the owner's mcc: the creation scene starts the story on its reply.
			NetworkProcess.Instance().Send_CG_UPDATE_USER_MCC(_lstNationalFlagInfo[_selectedIndex].mcc);
		}
		else
		{
			MLog.LogCritical("Invalid POPUP_lobby_popup_national_flag_setting type: " + _type);
		}

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
