/*
 * A short member row that wraps an ITEM_guild_member_basic taken from its PI_BASIC prefab
 * instance. Initialize connects the basic item's picture click to the owner popup's
 * OnClickItemUserPic, and Refresh shows the member without last-connected time.
 */
using UnityEngine;

public class ITEM_guild_member_short_list : MonoBehaviour
{
	private GuildUserInfo _userInfo = null;
	private ITEM_guild_member_basic _itemGuildMemberBasic = null;
	private POPUP_guild_popup_user_info _owner = null;

	private void InitComponent()
	{
		var piBasic = util.GetComponent<PrefabInstance>(this.gameObject, "PI_BASIC");
		_itemGuildMemberBasic = util.GetOrAddComponent<ITEM_guild_member_basic>(piBasic.Instance);
	}

	public void Initialize(POPUP_guild_popup_user_info owner)
	{
		_owner = owner;
		InitComponent();
		_itemGuildMemberBasic.Initialize(_owner.OnClickItemUserPic);
	}
	
	public void Refresh(GuildUserInfo info)
	{
		_itemGuildMemberBasic.Refresh(info, false);
		_userInfo = info;
		if (null == _userInfo)
		{
			return;
		}
	}
}
