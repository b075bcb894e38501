/*
 * Renders one row in one of two layouts under a single root: a nation entry or a player entry.
 * Initialize binds both layouts once and stores the type and data. SetInfo activates only the
 * layout for that type and fills it. The _item property sends every update to the active layout.
 * Nickname, guild and picture appear only when a user record is given, and MORE_EFFORT appears
 * otherwise. The score shows the nation's win rate or the player's total wins.
 */
using UnityEngine;

public class ITEM_interleague_popup_changed : MonoBehaviour
{
	public enum TYPE
	{
		ALL_NATION,
		MY_NATION,
	}

	TYPE _type;
	common.dto.interleague_nation_ranking _nationInfo;
	common.dto.interleague_user_ranking _userInfo;


	bool _initComponent;
	/// <summary>
	/// Holds the child references for one layout. SetInfo null-checks _goMoreEffort and
	/// _goFluctuation before using them, so a layout can work without those objects.
	/// </summary>
	class Item
	{
		public GameObject _go;
		public UITexture _texFlag;
		public GameObject _goMoreEffort;
		public ITEM_UserPic _itemUserPic;
		public UILabel _lblGuildName;
		public UILabel _lblNick;
		public UILabel _lblScore;
		public GameObject _goFluctuation;
		public GameObject _goNoscore;
		public GameObject _goRank;

		public void Init( GameObject go )
		{
			_go = go;
			_texFlag = util.GetComponent<UITexture>( go, "national_flag/flag", true );

			var pi = util.GetComponent<PrefabInstance>( go, "PI_IMG" );
			// The PrefabInstance is initialized before its Instance is read for the picture
			// component.
			pi.Initialize();
			_itemUserPic = pi.Instance.GetOrAddComponent< ITEM_UserPic >();
			_itemUserPic.Initialize();

			_goMoreEffort = util.Find( go, "MORE_EFFORT", true );
			_lblNick = util.GetComponent<UILabel>( go, "lb_name" );
			_lblGuildName = util.GetComponent<UILabel>( go, "lb_guild" );
			_lblScore = util.GetComponent<UILabel>( go, "lb_score" );
			_goNoscore = util.Find( go, "lb_noscore", true );
			_goNoscore.SetActive( false );
			_goFluctuation = util.Find( go, "updown", true );
			_goRank = util.Find( go, "grade/grade_best" );
		}
	}
	class Comp
	{
		public Item _itemAll = new Item();
		public Item _itemMy = new Item();
	}
	Comp _c = new Comp();
	Item _item
	{
		get
		{
			// MY_NATION, and any other value, maps to the player layout.
			if (_type == TYPE.ALL_NATION)
				return _c._itemAll;
			else
				return _c._itemMy;
		}
	}

	void InitComponent()
	{
		_c._itemAll.Init( util.Find( gameObject, "league_bset" ) );
		_c._itemMy.Init( util.Find( gameObject, "top_100" ) );
	}

	public void Initialize( TYPE type, common.dto.interleague_nation_ranking nationInfo, common.dto.interleague_user_ranking userInfo )
	{
		if( !_initComponent )
		{
			InitComponent();
			_initComponent = true;
		}

		_type = type;
		_nationInfo = nationInfo;
		_userInfo = userInfo;

		SetInfo();
	}

	void SetInfo()
	{
		_c._itemAll._go.SetActive( _type == TYPE.ALL_NATION );
		_c._itemMy._go.SetActive( _type == TYPE.MY_NATION );

		if( _item._goMoreEffort != null )
			_item._goMoreEffort.SetActive( _userInfo == null );
		_item._lblGuildName.gameObject.SetActive( _userInfo != null );
		_item._lblNick.gameObject.SetActive( _userInfo != null );
		_item._itemUserPic.gameObject.SetActive( _userInfo != null );
		if( _userInfo != null )
		{
			// The guild label is re-shown only when guildseq is positive, which overrides the
			// toggle a few lines above.
			_item._lblGuildName.gameObject.SetActive( _userInfo.guildseq > 0 );
			_item._lblGuildName.text = _userInfo.guildname;
			_item._lblNick.text = _userInfo.nickname;	
			_item._itemUserPic.Refresh( _userInfo.userkey, _userInfo.mcc );
		}

		if( _type == TYPE.ALL_NATION )
		{
			// The ALL_NATION branch reads _nationInfo directly, so that type needs a nation
			// record.
			util.SetNationalFlag( _item._texFlag, _nationInfo.nation );
			_item._lblScore.gameObject.SetActive( true );
			// win_rate is formatted with two decimals; for example, 53.4 shows as "53.40 %".
			_item._lblScore.text = string.Format( "{0:F2} %", _nationInfo.win_rate );
			if( _item._goFluctuation != null )
				_item._goFluctuation.SetActive( true );
			util.SetRank( _item._goRank, _nationInfo.rank, true );
		}
		else
		{
			// This branch reads _userInfo directly, so MY_NATION needs a user record.
			_item._lblScore.text = StringManager.Instance().GetSpecialString( "Tournament_39", _userInfo.total_win );
			if( _item._goFluctuation != null )
					_item._goFluctuation.SetActive( false );
			util.SetRank( _item._goRank, _userInfo.rank );
		}
	}
}
