/*
 * Shows one office as a city tile on the siege map: the office icon and name, an in-siege mark,
 * and the owning guild's flag and name. Initialize caches the children once, hides the tile for
 * null data, and Refresh draws from SiegeManager.DATA. Clicking the tile opens the office info
 * popup for its office id.
 */
using UnityEngine;

public class ITEM_siege_state : MonoBehaviour
{
	private class Comp
	{
		public UITexture _texFlag;
		public UILabel _lblGuild;

		public GameObject _goInfo;
		public GameObject _goInSiege;
		public GameObject _goIconSiege;
		public GameObject _goIconNormal;
	}

	private GUIsiege _owner;
	private bool _initComponent = false;
	private Comp _c = new Comp();

	public SiegeManager.DATA _data { get; private set; }

	void InitComponent()
	{
		_c._goInfo = util.Find(gameObject, "info");
		_c._goInSiege = util.Find(gameObject, "info/lb_in_siege");
		_c._texFlag = util.GetComponent<UITexture>(gameObject, "info/national_flag/flag");
		_c._lblGuild = util.GetComponent<UILabel>(gameObject, "info/guild_name");

		_c._goIconSiege = util.Find(gameObject, "icon/city_siege");
		_c._goIconNormal = util.Find(gameObject, "icon/city_normal");

		UIEventListener.Get(gameObject).onClick = OnButton_btn_click;
	}

	public void Initialize(GUIsiege owner, SiegeManager.DATA data)
	{
		if (_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}

		_owner = owner;
		_data = data;
		gameObject.SetActive((data == null) ? false : true);
		if (data != null)
		{
			Refresh();
		}
	}

	void Refresh()
	{
		// Guild info is shown only for a real guild, meaning guild_seq is greater than zero. The
		// in-siege label is driven by the office's siege state.
		_c._goInfo.SetActive(_data._guildInfo != null && _data._guildInfo.guild_seq > 0);
		_c._goInSiege.SetActive(_data.IsInSiege());

		_c._goIconSiege.SetActive(_data.IsInSiege());
		_c._goIconNormal.SetActive(!_data.IsInSiege());

		// The icon and name are written into whichever icon group is active, because each group
		// has its own icon_city and lb_name children.
		GameObject goIcon = _data.IsInSiege() ? _c._goIconSiege : _c._goIconNormal;

		UITexture texIcon = util.GetComponent<UITexture>(goIcon, "icon_city");
		UtilForNGUI.SetTexture2(texIcon, SiegeManager.GetOfficeIconPath(_data._siegeOffice.office_id));

		// The display name comes from the static office table, keyed by the same office_id as the
		// icon.
		SIEGE_OFFICE_INFO officeInfo = DataManager.instance._dicSiegeOfficeInfo.Get(_data._siegeOffice.office_id);

		util.GetComponent<UILabel>(goIcon, "lb_name").text = StringManager.Instance().GetString(officeInfo.officeName);

		// With no real guild, the flag and guild label are left untouched; they stay hidden
		// because _goInfo is off.
		if (_data._guildInfo == null || _data._guildInfo.guild_seq <= 0)
		{
			return;
		}

		util.SetNationalFlag(_c._texFlag, _data._guildInfo.mcc);
		_c._lblGuild.text = _data._guildInfo.guildname;
	}

	/// <summary>
	/// The click is ignored while _guildInfo is null, even though the popup only needs the office
	/// id.
	/// </summary>
	void OnButton_btn_click(GameObject go)
	{
		if (_data._guildInfo == null)
		{
			return;
		}

		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SIEGE_OFFICE_INFO, arg = _data._siegeOffice.office_id });
	}

	void OnButton_btn_view(GameObject go)
	{
		if (_data._guildInfo == null)
		{
			return;
		}

		GameObject popupGo = PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.GUILD_INFO });

		POPUP_guild_popup_info popupInfo = popupGo.GetComponent<POPUP_guild_popup_info>();
		if (popupInfo != null)
		{
            popupInfo.Initialize(_data._guildInfo);
        }
	}
}
