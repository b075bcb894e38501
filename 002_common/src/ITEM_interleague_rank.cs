/*
 * Renders a ranking row using the same two-layout scheme as the popup row, with three additions: a
 * highlight marker, an optional forced flag code and fluctuation arrows. Initialize binds both
 * layouts once and stores the type, data, highlight and forceMcc. SetInfo then shows the layout
 * for the type and fills it. Either record may be null here. A missing nation blanks the score and
 * passes -1 as rank. A missing player shows zero wins. The public _ignoreMyIcon skips the arrow
 * details for nations and suppresses the marker for players.
 */
using UnityEngine;

public class ITEM_interleague_rank : MonoBehaviour
{
	public enum TYPE
	{
		ALL_NATION,
		MY_NATION,
	}

	TYPE _type;
	common.dto.interleague_nation_ranking _nationInfo;
	common.dto.interleague_user_ranking _userInfo;
	public bool _ignoreMyIcon;
	bool _isHighlight;
	/// <summary>
	/// A negative value means no override. A value of 0 or more replaces the flag of the nation
	/// row, with or without a nation record.
	/// </summary>
	int _forceMcc;

	bool _initComponent;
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
		public GameObject _goMe;
		public GameObject _goNoscore;
		public GameObject _goRank;

		public void Init( GameObject go )
		{
			_go = go;
			_texFlag = util.GetComponent<UITexture>( go, "national_flag/flag", true );

			var pi = util.GetComponent<PrefabInstance>( go, "PI_IMG" );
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
			_goMe = util.Find( go, "my_ranking" );
			_goRank = util.Find( go, "grade/grade_best" );
		}
	}
	class Comp
	{
		public Item _itemAll = new Item();
		public Item _itemMy = new Item();
	}
	Comp _c = new Comp();
	/// <summary>
	/// This property routes updates to the layout matching _type; anything other than ALL_NATION
	/// uses the player layout.
	/// </summary>
	Item _item
	{
		get
		{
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

	public void Initialize( TYPE type, common.dto.interleague_nation_ranking nationInfo, common.dto.interleague_user_ranking userInfo, bool isHighlight, int forceMcc = -1 )
	{
		if( !_initComponent )
		{
			InitComponent();
			_initComponent = true;
		}

		_type = type;
		_nationInfo = nationInfo;
		_userInfo = userInfo;
		_isHighlight = isHighlight;
		_forceMcc = forceMcc;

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
			_item._lblGuildName.gameObject.SetActive( _userInfo.guildseq > 0 );
			_item._lblGuildName.text = _userInfo.guildname;
			_item._lblNick.text = _userInfo.nickname;	
			_item._itemUserPic.Refresh( _userInfo.userkey, _userInfo.mcc );
		}

		if( _type == TYPE.ALL_NATION )
		{
			// With no nation record, the flag falls back to forceMcc or -1. The arrows and marker
			// are hidden, and -1 is passed as rank.
			if( _nationInfo == null )
			{
				if( _forceMcc >= 0 )
					util.SetNationalFlag( _item._texFlag, _forceMcc );
				else
					util.SetNationalFlag( _item._texFlag, -1 );
				_item._lblScore.text = string.Empty;
				if( _item._goFluctuation != null )
					_item._goFluctuation.SetActive( false );
				_item._goMe.SetActive( false );
				util.SetRank( _item._goRank, -1, true );
			}
			else
			{
				if( _forceMcc >= 0 )
					util.SetNationalFlag( _item._texFlag, _forceMcc );
				else
					util.SetNationalFlag( _item._texFlag, _nationInfo.nation );
				_item._lblScore.text = string.Format( "{0:F2} %", _nationInfo.win_rate );
				if( _item._goFluctuation != null )
				{
					_item._goFluctuation.SetActive( true );
				}
				// Arrow rules: "up" shows for a positive change, "down" for a negative one and
				// "noscore" for zero. Both score labels receive the raw number, so -3 shows as
				// "-3" under "down".
				if (!_ignoreMyIcon && _item._goFluctuation != null)
				{
					util.Find( _item._goFluctuation, "up" ).SetActive( _nationInfo.fluctuation > 0 );
					util.Find( _item._goFluctuation, "down" ).SetActive( _nationInfo.fluctuation < 0 );
					util.Find( _item._goFluctuation, "noscore" ).SetActive( _nationInfo.fluctuation == 0 );
					util.GetComponent<UILabel>(_item._goFluctuation, "up/score").text = _nationInfo.fluctuation.ToString();
					util.GetComponent<UILabel>(_item._goFluctuation, "down/score").text = _nationInfo.fluctuation.ToString();
				}
				// For nations the marker follows _isHighlight alone, ignoring _ignoreMyIcon.
				_item._goMe.SetActive( _isHighlight );
				util.SetRank( _item._goRank, _nationInfo.rank, true );
			}
		}
		else
		{
			if( _userInfo != null )
			{
				_item._lblScore.text = StringManager.Instance().GetSpecialString( "Tournament_39", _userInfo.total_win );
				if( _item._goFluctuation != null )
				{
					_item._goFluctuation.SetActive( false );
				}
				// For players, a highlight of true with _ignoreMyIcon also true shows no marker.
				_item._goMe.SetActive( !_ignoreMyIcon && _isHighlight );
				util.SetRank( _item._goRank, _userInfo.rank );
			}
			else
			{
				// With no player record only the score changes, so the marker and grade keep
				// whatever an earlier call on this reused row set.
				_item._lblScore.text = StringManager.Instance().GetSpecialString( "Tournament_39", 0 );
			}
		}		
	}
}
