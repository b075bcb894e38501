/*
 * Drives the guild shop icon. Initialize binds the alert, the cover and the click listener once,
 * stores the shop info, and shows the cover while the owner has no guild (OwnerGuildSeq is 0). A
 * click reaches the callback set through SetClickCb only when the icon is active and the owner
 * belongs to a guild.
 */
using UnityEngine;

public class ITEM_guild_instance_icon : MonoBehaviour 
{
	bool _initialized = false;

	public USER_GUILD_SHOP _userGuildShopInfo = null;

	//Components
	UITexture _textureIcon = null;
	GameObject _goInfoAlert = null;
	GameObject _goCover = null;

	System.Action<ITEM_guild_instance_icon> _clickCb = null;

	public void Initialize(USER_GUILD_SHOP userGuildShop)
	{
		if(false == _initialized)
		{
			InitComponent();
			_initialized = true;
		}
		_userGuildShopInfo = userGuildShop;
		SetUI();
	}

	void InitComponent()
	{
		_textureIcon = util.GetComponent<UITexture>(gameObject);
		util.Unused(_textureIcon);

		_goInfoAlert = util.Find(gameObject, "info_alert");
		_goCover = util.Find(gameObject, "cover");

		UIEventListener.Get(gameObject).onClick = OnButton_guild_instance_icon;
	}

	void SetUI()
	{
		_goCover.SetActive(GameGlobal.Instance().OwnerGuildSeq == 0);
	}

	public void SetAlertShopIcon(bool isActive)
	{
		// Asking to show an alert that is already showing hides it, so a second true call toggles
		// the alert off.
		if (true == _goInfoAlert.activeSelf && true == isActive)
		{
			_goInfoAlert.SetActive(false);
			return;
		}

		_goInfoAlert.SetActive(isActive);
	}

	void OnButton_guild_instance_icon(GameObject go)
	{
		if (false == gameObject.activeSelf)
			return;

		if(0 == GameGlobal.Instance().OwnerGuildSeq)
			return;

		if(null != _clickCb)
			_clickCb(this);
	}

	public void SetClickCb(System.Action<ITEM_guild_instance_icon> cb)
	{
		_clickCb = cb;
	}
}
