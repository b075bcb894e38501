/*
 * Runs the guild creation popup: name entry, a country flag choice and a price taken from the
 * guild creation cost data. Initialize sets up the components and a lock background once. On each
 * opening it registers the back button, restarts the CoSticker loop, resets the country to the
 * owner's and clears the name. The OK button checks the name and the wallet, then asks for
 * confirmation before sending the create packet. Closing plays the out animation before the popup
 * is deactivated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIguild_create_popup_create : MonoBehaviour
{
	UIInput _uiInput;
	bool _isInputSelected = false;
	
	SpringPosition _springPos;
	Transform _pivotTop;
	Transform _pivotCenter;
	UILabel _lblNameLimit;
	UILabel _lblPrice;
	UITexture _texPriceIco;

	UITexture _texNationalFlag;
	int _selectedMCC;
	
	bool _initialized = false;
	
	#region Init
	void InitComponent()
	{
		_uiInput = util.GetComponent<UIInput>(gameObject, "moveObj/insert_nick/Input");
		_uiInput.label.UseArial = true;
		_springPos = util.GetComponent<SpringPosition>(gameObject, "moveObj");
		
		_pivotTop =util.Find(gameObject, "AnchorTop/pivotTop").transform;
		_pivotCenter = util.Find(gameObject, "pivotCenter").transform;
		_lblNameLimit = util.GetComponent<UILabel>(gameObject, "moveObj/insert_nick/label");

		_lblPrice = util.GetComponent<UILabel>(gameObject, "moveObj/btn_ok_price/price/label");
		_texPriceIco = util.GetComponent<UITexture>(gameObject, "moveObj/btn_ok_price/price/ico");

		_texNationalFlag = util.GetComponent<UITexture>(gameObject, "moveObj/flag/Button/national_flag/flag");
		
		UIEventListener.Get(util.Find(gameObject, "moveObj/flag/Button")).onClick = OnButton_btn_flag;
		UIEventListener.Get(util.Find(gameObject, "moveObj/btn_close")).onClick = OnButton_btn_close;
		UIEventListener.Get(util.Find(gameObject, "moveObj/btn_ok_price")).onClick = OnButton_btn_ok;
	}

	public void Initialize()
	{
		if (_initialized == false)
		{
			InitComponent();

			GameObject popupLock = util.AddLockBack(gameObject);
			UIEventListener.Get(popupLock).onClick = OnButton_btn_close;
			
			_initialized = true;
		}

		gameObject.SetActive(true);
		// The back button is registered on every opening and routes to OnButton_btn_close by name.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		// The loop is started and stopped by name so that the string form of StopCoroutine can end
		// the earlier loop; without the stop, a second loop would run after reopening.
		StopCoroutine("CoSticker");
		StartCoroutine("CoSticker");

		_selectedMCC = GameGlobal.Instance().OwnerInfo.mcc;
		_uiInput.value = string.Empty;
		
		Refresh();
	}

	private void Refresh()
	{
		// The name-length text uses a minimum of 2 and the maximum from the UI define table.
		_lblNameLimit.text = StringManager.Instance().GetSpecialString("GUILD_CREATE_NAME_LIMIT", 2, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.MAX_GUILD_NAME));

		util.SetNationalFlag(_texNationalFlag, _selectedMCC);
		// N0 gives a whole number with the group separators of the returned culture, for example
		// 10000 as 10,000 under an English culture.
		_lblPrice.text = DataManager.instance._guildCreateInfo.iteminfo_value.ToString("N0", ResourceManager.GetCultureInfo());

		string itmaeTexName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)DataManager.instance._guildCreateInfo.itemType);
		UtilForNGUI.SetTexture2(_texPriceIco, itmaeTexName);
	}
	
	#endregion
	
	/// <summary>
	/// Each frame, moves the popup body toward pivotTop while the input has focus and back toward
	/// pivotCenter otherwise, re-enabling the spring so it animates to the new target.
	/// </summary>
	IEnumerator CoSticker()
	{
		while (true)
		{
			if ( _uiInput.isSelected == _isInputSelected)
			{
				yield return null;
			}
			
			_isInputSelected = _uiInput.isSelected;
			if (_isInputSelected)
			{
				_springPos.target = _pivotTop.position;
			}
			else
			{
				_springPos.target = _pivotCenter.position;
			}
			_springPos.enabled = true;

			yield return null;
		}
	}
	
	bool ProcessCanSend()
	{
		// 텍스트 없거나 뭔가 이상하면 종료
		string guildName = _uiInput.value;
		// The placeholder text counts as an empty name.
		if (guildName == _uiInput.defaultText)
			guildName = string.Empty;
		if (!util.IsPossibleGuildName(guildName))
			return false;

		Define.ITEM_TYPE itemType = (Define.ITEM_TYPE)DataManager.instance._guildCreateInfo.itemType;
		long itemValue = DataManager.instance._guildCreateInfo.iteminfo_value;
		
		// Both the name rule and the wallet check must pass; either failure stops before the
		// confirm popup.
		if (!util.CheckWallet(itemType,itemValue))
			return false;


		return true;
	}
	#region Close

	public void Close()
	{
		// CoSticker stops first, and a running CoClose is restarted so that only one close
		// animation runs.
		StopCoroutine("CoSticker");
		StopCoroutine("CoClose");
		StartCoroutine("CoClose");
	}

	IEnumerator CoClose()
	{
		yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "common_popup_out"));
		gameObject.SetActive(false);
	}
	#endregion

	void OnButton_btn_flag(GameObject go)
	{
		GameObject goPopup = PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.NATIONAL_FLAG_SETTING});
		POPUP_lobby_popup_national_flag_setting c = goPopup.GetComponent<POPUP_lobby_popup_national_flag_setting>();

		if (c != null)
		{
			c.SetGuildType(mcc =>
			{
				if (this == null || this.gameObject == null)
					return;

				_selectedMCC = mcc;
				Refresh();
			});
		}
	}

	private void OnButton_btn_ok(GameObject go)
	{
		if (ProcessCanSend() == false)
			return;
		
		PopupManager.ShowPopupEx(new PopupInfo()
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL
			, message = StringManager.Instance().GetString("GUILD_CREATE_CONFIRM")
			, okAction = () =>
			{
				// The name sent is the raw input value, and the country is whatever _selectedMCC
				// holds when OK is pressed.
				NetworkProcess.Instance().Send_CG_CREATE_GUILD(_uiInput.value, _selectedMCC);
			}
		});
	}
	
	void OnButton_btn_close(GameObject go)
	{
		Close();
	}
}
