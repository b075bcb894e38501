/*
 * Collects a nickname or a numeric user key and hands it to callbacks supplied in an ARG popup
 * argument. The toggle picks which callback runs, and the popup closes itself before invoking it.
 */
using System;
using UnityEngine;

public class POPUP_mercenary_popup_search : POPUP_Base
{
	public class ARG
	{
		public Action<string> _actionSearchNickName;
		public Action<long> _actionSearchUserKey;
	}

	UIToggle _uiToggleNickName;
	UIInput _uiInputSearchValue;

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
	}

	void InitComponent()
	{
		_uiToggleNickName = util.GetComponent<UIToggle>(gameObject, "Anchor/moveObj/ToggleNickName");
		_uiInputSearchValue = util.GetComponent<UIInput>(gameObject, "Anchor/moveObj/Input");
		_uiInputSearchValue.characterLimit = 12;

		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/btn_search")).onClick = OnButton_btn_search;
		UIEventListener.Get(util.Find(gameObject, "Anchor/moveObj/btn_close")).onClick = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	void OnButton_btn_search(GameObject go)
	{
		string searchValue = _uiInputSearchValue.value.Trim();

		// Input is trimmed first, so whitespace-only text counts as empty and shows the error
		// toast.
		if (searchValue.Length <= 0)
		{
			//   검색할 닉네임 or 키를 입력해 주세요.
			PopupManager.ShowToastID("r_account_error_1");
			return;
		}

		// Closing comes before dispatch, so a non-numeric key still closes the popup before its
		// error toast appears.
		OnButton_btn_close(null);

		if (_uiToggleNickName.value == true)
		{
			if (((ARG)_PopupInfo.arg)._actionSearchNickName != null)
				((ARG)_PopupInfo.arg)._actionSearchNickName(searchValue);
		}
		else
		{
			if (((ARG)_PopupInfo.arg)._actionSearchUserKey != null)
			{
				long searchKey = -1;
				// Keys that fail long parsing, such as "12a", show the error toast instead of
				// calling back.
				if (long.TryParse(searchValue, out searchKey) == true)
				{
					((ARG)_PopupInfo.arg)._actionSearchUserKey(long.Parse(searchValue));
				}
				else
				{
					PopupManager.ShowToastID("r_account_error_1");
				}
			}
		}
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
}
