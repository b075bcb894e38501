/*
 * Shows the owned guild's flag, name and level, and lets members above the ordinary grade change
 * the flag. Initialize binds widgets once and then refreshes. A flag change is sent first, the
 * guild info is fetched again, and only then does Refresh run.
 */
using UnityEngine;

public class GUIAgitGuildInfo : MonoBehaviour
{
	public class Comp
	{
		public UITexture _texGuildFlag;

		public UILabel _lblGuildName;

		public UILabel _lblGuildLevel;

		public GameObject _goBtnGuildInfo;
	}

	public GUIAgitGuildInfo.Comp _c = new GUIAgitGuildInfo.Comp();

	/// <summary>
	/// Keeps InitComponent to a single run across repeated Initialize calls.
	/// </summary>
	private bool _initComponent;

	private void InitComponent()
	{
		this._c._texGuildFlag = util.GetComponent<UITexture>(base.gameObject, "national_flag/flag", false);
		this._c._lblGuildName = util.GetComponent<UILabel>(base.gameObject, "guild_name", false);
		this._c._lblGuildName.UseArial = true;
		this._c._lblGuildLevel = util.GetComponent<UILabel>(base.gameObject, "guild_level/guild_level", false);
		this._c._lblGuildLevel.UseArial = true;
		this._c._goBtnGuildInfo = util.Find(base.gameObject, "guild_level", false);
		UIEventListener.Get(util.Find(base.gameObject, "national_flag/frame", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_flag);
		UIEventListener.Get(this._c._goBtnGuildInfo).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_GuildInfo);
	}

	public void Initialize()
	{
		if (!this._initComponent)
		{
			this.InitComponent();
			this._initComponent = true;
		}
		this.Refresh();
	}

	/// <summary>
	/// With no guild, every widget is emptied via util.SetEmpty. Otherwise the level label reads,
	/// for example, "Lv5".
	/// </summary>
	public void Refresh()
	{
		GuildInfo ownerGuildInfo = GuildManager.instance._ownerGuildInfo;
		if (ownerGuildInfo == null)
		{
			util.SetEmpty(this._c);
			return;
		}
		util.SetNationalFlag(this._c._texGuildFlag, ownerGuildInfo.mcc, false);
		this._c._lblGuildName.text = ownerGuildInfo.guildname;
		this._c._lblGuildLevel.text = "Lv" + GuildManager.instance.GetGuildLevel();
	}

	/// <summary>
	/// Ordinary users get no response. The chosen country code is sent, and on success the owner
	/// guild info is fetched again so Refresh shows the new flag. Each callback first checks
	/// util.Disconnected, so a closed panel is not touched.
	/// </summary>
	private void OnButton_btn_flag(GameObject go)
	{
		if (GuildManager.instance.GetOwnerGrade() == Define.GUILD_USER_GRADE.GUILD_USER_USER)
		{
			return;
		}
		GameObject goPopup = PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.NATIONAL_FLAG_SETTING
		});
		POPUP_lobby_popup_national_flag_setting component = goPopup.GetComponent<POPUP_lobby_popup_national_flag_setting>();
		if (component != null)
		{
			component.SetGuildType(delegate(int mcc)
			{
				if (util.Disconnected(this))
				{
					return;
				}
				GuildManager.instance.SendGuildChangeFlag(delegate(bool s)
				{
					if (!s)
					{
						return;
					}
					GuildManager.instance.SendOwnerGuildInfo(delegate
					{
						if (util.Disconnected(this))
						{
							return;
						}
						this.Refresh();
					}, true);
				}, mcc);
			});
		}
	}

	/// <summary>
	/// Opens the buff info popup for the current guild level.
	/// </summary>
	private void OnButton_btn_GuildInfo(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.GUILD_POPUP_BUFF_INFO,
			arg = GuildManager.instance.GetGuildLevel()
		});
	}
}
