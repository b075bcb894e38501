/*
 * Shows the buff icons granted at one guild level, starting from the level passed as the popup
 * argument, with left and right arrows to step between levels. SetInfo sets arrow visibility for
 * the current level, looks up that level's setting row, writes the title, counts the icons that
 * have a resource name and sizes the grid to that count. The grid callback then fills each row
 * from the same setting row.
 */
using UnityEngine;

public class POPUP_guild_popup_buff_info : POPUP_Base
{
	UILabel _lblGuildLevel;
	UIGrid _grid;
	UIGridReuse _gridReuse;

	GUILD_LEVEL_SETTING_INFO _guildLevelSettingInfo;

	GameObject _goBtnClose;
	GameObject _goBtnArrowL;
	GameObject _goBtnArrowR;

	int _guildLevel;

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		// The popup argument must be a boxed int; a null or non-int argument throws here.
		_guildLevel = (int)_PopupInfo.arg;
		SetInfo();
	}

	void InitComponent()
	{
		_lblGuildLevel = util.GetComponent<UILabel>(gameObject, "title/Label");
		_grid = util.GetComponent<UIGrid>(gameObject, "list_box/ScrollView/Grid");
		_gridReuse = util.GetOrAddComponent<UIGridReuse>(_grid.gameObject);
		_gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_POPUP_BUFF_INFO_LIST") as GameObject;
		_gridReuse.Initialize(OnGridItemActive, false);

		_goBtnClose = util.Find(gameObject, "btn_close");
		UIEventListener.Get(_goBtnClose).onClick = OnButton_btn_close;

		_goBtnArrowL = util.Find(gameObject, "btn_arrow_L");
		_goBtnArrowR = util.Find(gameObject, "btn_arrow_R");

		UIEventListener.Get(_goBtnArrowL).onClick = OnButton_btn_ArrowL;
		UIEventListener.Get(_goBtnArrowR).onClick = OnButton_btn_ArrowR;
	}

	void SetInfo()
	{
		// Level 1 or below hides the left arrow; a level at or above the last entry of the
		// settings list hides the right one.
		if (_guildLevel <= 1)
		{
			_goBtnArrowL.SetActive(false);
			_goBtnArrowR.SetActive(true);
		}
		else if (_guildLevel >= DataManager.instance._guildLevelSettingList[DataManager.instance._guildLevelSettingList.Count - 1].level)
		{
			_goBtnArrowL.SetActive(true);
			_goBtnArrowR.SetActive(false);
		}
		else
		{
			_goBtnArrowL.SetActive(true);
			_goBtnArrowR.SetActive(true);
		}

		_guildLevelSettingInfo = DataManager.instance._guildLevelSettingList.Find(x => x.level == _guildLevel);

		_lblGuildLevel.text = StringManager.Instance().GetString("s_guild_level_effect", _guildLevel.ToString());

		int itemCount = 0;
		// Only icons with a non-empty resource are counted, while row indices still address
		// guildLevelIcon directly, so counts and indices line up only while empty entries come
		// last in the array.
		for (int i = 0; i < _guildLevelSettingInfo.guildLevelIcon.Length; i++)
		{
			if (string.IsNullOrEmpty(_guildLevelSettingInfo.guildLevelIcon[i].icon_Resource) == false)
			{
				itemCount++;
			}
		}

		_gridReuse.Refresh(itemCount);
	}

	void OnGridItemActive(int index, GameObject go)
	{
		UITexture icon = util.GetComponent<UITexture>(go, "icon");
		UILabel lblTitle = util.GetComponent<UILabel>(go, "Label");

		string atlasName = string.Format("Sprite{0}", _guildLevelSettingInfo.guildLevelIcon[index].icon_Resource);
		UtilForNGUI.SetTexture2(icon, atlasName);
		lblTitle.text = StringManager.Instance().GetString(_guildLevelSettingInfo.guildLevelIcon[index].level_String);
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	void OnButton_btn_ArrowL(GameObject go)
	{
		if (_guildLevel <= 1)
			return;

		_guildLevel--;

		SetInfo();
	}

	void OnButton_btn_ArrowR(GameObject go)
	{
		// Same upper bound as SetInfo uses, so stepping right never goes past the last settings
		// entry.
		if (_guildLevel >= DataManager.instance._guildLevelSettingList[DataManager.instance._guildLevelSettingList.Count - 1].level)
			return;

		_guildLevel++;

		SetInfo();
	}
}
