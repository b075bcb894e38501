/*
 * A ranking row with nickname and point labels, bound once on first use. One Initialize overload
 * derives the point text from a GuildUserInfo through GetGuildRankPointStr; the other writes the
 * strings the caller gives as they are.
 */
using UnityEngine;

public class ITEM_guild_member_ranking_list : MonoBehaviour
{
	class Comp
	{
		public UILabel _lblNickName = null;
		public UILabel _lblPoint = null;
	};

	private bool _initComponent = false;
	private Comp _c = new Comp();

	private void InitComponent()
	{
		_c._lblNickName = util.GetComponent<UILabel>( gameObject, "info/nick" );
		_c._lblPoint = util.GetComponent<UILabel>( gameObject, "info/point" );
	}

	public void Initialize( GuildUserInfo info )
	{
		if ( _initComponent == false )
		{
			InitComponent();
			_initComponent = true;
		}

		// info is dereferenced directly, so a null member throws here.
		_c._lblNickName.text = info.nickname;
		_c._lblPoint.text = StringManager.Instance().GetGuildRankPointStr( info, true );
	}
	
	public void Initialize( string nick, string point )
	{
		if ( _initComponent == false )
		{
			InitComponent();
			_initComponent = true;
		}
		
		_c._lblNickName.text = nick;
		_c._lblPoint.text = point;
	}
}
