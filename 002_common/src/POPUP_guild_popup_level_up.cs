/*
 * Shows a popup for one guild level: the level number, the owner guild's name, and a scrolling
 * list of benefit rows for that level. OnInitialized takes the level from the popup argument and
 * looks up its entry in the guild level settings. SetInfo counts the icon entries whose resource
 * is non-empty and sizes the reusable grid to that count. The grid then calls OnGridItemActive for
 * each visible row, and row index i reads guildLevelIcon[i].
 */
using UnityEngine;

public class POPUP_guild_popup_level_up : POPUP_Base {
	
	UILabel _lblGuildLevel;
	UILabel _lblGuildName;
	UIGrid _grid;

	UIGridReuse _gridReuse;
	GUILD_LEVEL_SETTING_INFO _guildLevelSettingInfo;

	GameObject _btnClose;

	int _guildLevel;
	
	public override void OnInitialized() {
		base.OnInitialized();
		
		InitComponent();

		// The popup argument must be a boxed int, or this cast throws.
		_guildLevel = (int)_PopupInfo.arg;

		_guildLevelSettingInfo = DataManager.instance._guildLevelSettingList.Find( x => x.level == _guildLevel );

		SetInfo();
	}
	
	void InitComponent() {
		_lblGuildLevel 	= util.GetComponent<UILabel>(gameObject, "txt_level");
		_lblGuildName 	= util.GetComponent<UILabel>(gameObject, "txt_guild_name");
		_grid 			= util.GetComponent<UIGrid>(gameObject, "info/vip_benefit/ScrollView/Grid");

		_gridReuse = util.GetOrAddComponent<UIGridReuse>(_grid.gameObject);
		_gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_POPUP_LEVEL_UP") as GameObject;
		// Initialize has to run before SetInfo calls Refresh on the grid.
		_gridReuse.Initialize(OnGridItemActive, false);


		_btnClose = util.Find(gameObject, "btn_ok");
		UIEventListener.Get(_btnClose).onClick = OnButton_btn_close;
	}

	void SetInfo() {
		_lblGuildLevel.text	= _guildLevel.ToString();
		_lblGuildName.text	= GuildManager.instance._ownerGuildInfo.guildname;

		int count = 0;
		for(int i = 0; i < _guildLevelSettingInfo.guildLevelIcon.Length; i++) {
			if( !string.IsNullOrEmpty( _guildLevelSettingInfo.guildLevelIcon[i].icon_Resource ) ) {
				count++;
			}
		}

		_gridReuse.Refresh(count);
	}

	void OnGridItemActive(int index, GameObject go) {
		UITexture _icon = util.GetComponent<UITexture>(go, "icon");
		UILabel _lblDesc = util.GetComponent<UILabel>(go, "Label");

		// An icon_Resource of "12" becomes the texture name "Sprite12".
		string fileName = string.Format( "Sprite{0}", _guildLevelSettingInfo.guildLevelIcon[index].icon_Resource );


		UtilForNGUI.SetTexture2(_icon, fileName);
		_lblDesc.text 	= StringManager.Instance().GetString( _guildLevelSettingInfo.guildLevelIcon[index].level_String );
	}

	void OnButton_btn_close( GameObject go ) {
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
