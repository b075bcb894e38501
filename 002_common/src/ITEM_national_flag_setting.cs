/*
 * Shows one country entry in the national flag setting popup: the flag texture, the country name
 * and a selected overlay. Initialize stores the flag data and the selection callback on every
 * call, but looks up components and registers the click handler only once. A click on an
 * unselected entry marks it selected and passes this entry to the callback. The caller reads the
 * chosen country through MCC.
 */
using System;
using UnityEngine;

public class ITEM_national_flag_setting : MonoBehaviour {
	private POPUP_lobby_popup_national_flag_setting	_ownerPopup;

	private UITexture								_txtrNationalFlag;
	
	private UILabel									_lblNationalName;
	
	private GameObject								_goSelect;
	private UILabel									_lblNationalName_select;

	private bool									_initialized = false;
	/// <summary>
	/// Replaced on each Initialize. A null value means a click only selects the entry and notifies
	/// no one.
	/// </summary>
	private Action<ITEM_national_flag_setting>		_OnSelectAction; 

	private NationalFlagInfo						_nationFlagInfo;

	public void Initialize(NationalFlagInfo info, bool isSelected = false, Action<ITEM_national_flag_setting> selectAction = null) {
		_OnSelectAction = selectAction;
		_nationFlagInfo = info;
		if(!_initialized) {
			InitComponent();
			_initialized = true;
		}
		SetUI(isSelected);
	}

	private void InitComponent() {
		_txtrNationalFlag		= util.GetComponent<UITexture>(gameObject, "national_flag/flag");
		_lblNationalName		= util.GetComponent<UILabel>(gameObject, "Label");
		_goSelect				= util.Find(this.gameObject, "select");
		_lblNationalName_select	= util.GetComponent<UILabel>(gameObject, "select/Label");

		// The click handler is registered on the entry's own object, so tapping anywhere on the
		// entry selects it.
		UtilForNGUI.ButtonEventSet(this, string.Empty, OnClick_SelectNationalFlag);
	}
	
	private void SetUI(bool isSelected) {
		string textureFullName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, _nationFlagInfo.resourcePath);
		UtilForNGUI.SetTexture2(_txtrNationalFlag, textureFullName);
		_lblNationalName.text			= StringManager.Instance().GetString(_nationFlagInfo.stringIndex);
		// The select overlay has its own name label, so both labels get the same localized text.
		_lblNationalName_select.text	= StringManager.Instance().GetString(_nationFlagInfo.stringIndex);

		SetSelect(isSelected);
	}

	public void SetSelect(bool val) {
		_goSelect.SetActive(val);
	}

	/// <summary>
	/// Reads the stored flag info, so it is only valid after Initialize.
	/// </summary>
	public int MCC {
		get {
			return _nationFlagInfo.mcc;
		}
	}

	#region Button callback
	public void OnClick_SelectNationalFlag(GameObject btnObj) {
		// A click on an entry that is already selected does nothing, so the callback fires only
		// when the entry becomes selected.
		if(_goSelect.activeSelf) { return; }

		SetSelect(true);
		if(_OnSelectAction != null) { _OnSelectAction(this); }
	}
	#endregion
}
