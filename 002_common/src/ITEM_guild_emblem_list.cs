/*
 * Shows one guild emblem as a list row: its name with level, buff description, progress toward the
 * next level, donation cost and icon, and it forwards clicks. Initialize must run after
 * _guildEmblemInfo is set; it binds child widgets once and then calls SetUI, which works out the
 * level from the guild's exp for this emblem. The donate button repeats that level check before
 * opening the donation popup, which receives this row as its argument.
 */
using UnityEngine;
using System;

public class ITEM_guild_emblem_list : MonoBehaviour
{
	/// <summary>
	/// Set after the first InitComponent, so widget lookup and click binding happen only once per
	/// instance even when Initialize is called again to refresh.
	/// </summary>
	private bool		_initialized = false;

	// View
	private GameObject	_goSetSelect;
	private GameObject	_goSetApply;
	private UILabel		_lblName;
	private UILabel		_lblDesc;

	private UILabel		_lblEmblemExp;

	private UILabel		_lblDonateCount;
	private UITexture	_ItemTextrue;

	// Info
	public GUILD_EMBLEM_INFO 		_guildEmblemInfo 		= null;
	/// <summary>
	/// Filled by SetUI, so these stay null until the first SetUI call.
	/// </summary>
	public GUILD_EMBLEM_DONATE_INFO _emblemDonateInfo 		= null;
	public GUILD_EMBLEM_LEVEL_INFO 	_emblemLevelInfo 		= null;

	// Action
	private Action< ITEM_guild_emblem_list > _clickCb 		= null;

#region Open with Data
	/// <summary>
	/// UI 초기화, 이벤트 등록
	/// </summary>
	public void Initialize()
	{
		// A row without emblem data is hidden and left unbound.
		if( _guildEmblemInfo == null )
		{
			gameObject.SetActive( false );
			return;
		}
		if( false == _initialized )
		{
			InitComponent();
			_initialized = true;
		}
		SetUI();
	}

	/// <summary>
	/// 컴포넌트 초기화
	/// </summary>
	void InitComponent()
	{
		_goSetSelect 	= util.Find( gameObject, "on/select" );
		_goSetApply 	= util.Find( gameObject, "on/apply" );
		_lblName		= util.GetComponent<UILabel>( util.Find( gameObject, "name" ) );
		_lblDesc		= util.GetComponent<UILabel>( util.Find( gameObject, "desc" ) );

		_lblEmblemExp      = util.GetComponent<UILabel>( util.Find( gameObject, "btn_level/txt_exp" ) );

		_lblDonateCount		= util.GetComponent<UILabel>( util.Find( gameObject, "btn_level/num" ) );
		_ItemTextrue		= util.GetComponent<UITexture>( util.Find( gameObject, "icon" ) );

		// The row background drives the select callback, while the two buttons open the info and
		// donation popups on their own.
		UIEventListener.Get( gameObject ).onClick						= OnClickItem;
		UIEventListener.Get( util.Find( gameObject, "btn_view_list" ) ).onClick 	= OnButton_guild_popup_emblem_info;
		UIEventListener.Get( util.Find( gameObject, "btn_level" ) ).onClick			= OnButton_guild_emblem_donate;
	}

	/// <summary>
	/// UI 업데이트.
	/// </summary>
	public void SetUI()
	{
		// The level comes from the guild's accumulated exp for this emblem, read from GuildManager
		// by emblemID.
		int _level = DataManager.instance.GetGuildEmblemLevel( _guildEmblemInfo.emblemID , GuildManager.instance._guildEmblemInfo.DicEmblemInfo[_guildEmblemInfo.emblemID].exp );

		_emblemDonateInfo = DataManager.instance._guildEmblemDonateMap[ _guildEmblemInfo.emblemID ];
		_emblemLevelInfo = DataManager.instance.GetGuildEmblemLevelInfo( _guildEmblemInfo.emblemID , _level );

		GUILD_EMBLEM_LEVEL_INFO _nextEmblemLevelInfo = null;

		GUILD_EMBLEM_BUFF_INFO _emblemBuffInfo = DataManager.instance.GetGuildEmblemBuffInfo( _level , _guildEmblemInfo.emblemID );

		// The entry count of the level map is treated as the top level, so a level equal to it
		// means there is no next level.
		if( _level == DataManager.instance._guildEmblemLevelMap[ _guildEmblemInfo.emblemID ].Count ) // 최대레벨일때
		{
			_nextEmblemLevelInfo = _emblemLevelInfo;

			_lblEmblemExp.text = StringManager.Instance().GetString( "s1359" );
		}
		else
		{
			_nextEmblemLevelInfo = DataManager.instance.GetGuildEmblemLevelInfo( _guildEmblemInfo.emblemID , _level + 1 );

			// Shows exp gained within the current level over the span to the next one: with
			// current limitExp 100, next 250 and exp 180 this gives 80/150.
			_lblEmblemExp.text = string.Format( "{0}/{1}" , GuildManager.instance._guildEmblemInfo.DicEmblemInfo[_guildEmblemInfo.emblemID].exp - _emblemLevelInfo.limitExp, _nextEmblemLevelInfo.limitExp - _emblemLevelInfo.limitExp );
		}

		_lblName.text = StringManager.Instance().GetString( _guildEmblemInfo.nameStringIndex ) + StringManager.Instance().Format( "display_level",_level );

		// A sysbuffID of -1 means abilityValue fills the format slot; otherwise sysbuffValue fills
		// the same name string.
		if( _emblemBuffInfo.sysbuffID == -1 ) // 시스템 버프가 없을때
		{
			_lblDesc.text = string.Format( StringManager.Instance().GetString( _emblemBuffInfo.buffNameIndex ) , _emblemBuffInfo.abilityValue );
		}
		else
		{
			_lblDesc.text = string.Format( StringManager.Instance().GetString( _emblemBuffInfo.buffNameIndex ) , _emblemBuffInfo.sysbuffValue );
		}

		_lblDonateCount.text = string.Format( "x{0}" , _emblemDonateInfo.donate_ItemValue );

		string path = StringManager.Instance().GetFullTextureName( UITEXTURE_PATH_TYPE.SHOP, _guildEmblemInfo.iconResource );
		UtilForNGUI.SetTexture2( _ItemTextrue , path );
	}

	/// <summary>
	/// 아이템 배경 클릭.
	/// </summary>
	void OnClickItem( GameObject go )
	{
		// Ignores clicks while the row is hidden.
		if( gameObject.activeSelf == false )
		{
			return;
		}

		if( _clickCb != null )
		{
			_clickCb( this );
		}
	}
#endregion

#region External Control
	public void SetClickCb( Action< ITEM_guild_emblem_list > cb )
	{
		_clickCb = cb;
	}

	/// <summary>
	/// Uses the select marker bound by InitComponent, so Initialize must already have run with
	/// emblem data.
	/// </summary>
	public void SetOn( bool b_On )
	{
		_goSetSelect.SetActive( b_On );
	}

	public void SetApply( bool b_On )
	{
		_goSetApply.SetActive( b_On );
	}
#endregion

#region Click
	void OnButton_guild_popup_emblem_info( GameObject go )
	{
		PopupInfo _info = new PopupInfo();
		_info.popupType = PopupManager.POPUPTYPE.GUILD_POPUP_EMBLEM_INFO;
		_info.arg = _guildEmblemInfo;
		PopupManager.ShowPopupEx( _info );
	}

	void OnButton_guild_emblem_donate( GameObject go )
	{
		if( GuildManager.instance.ProcessIsGuildActivityPossible() == false )
		{
			return;
		}

		// Donation is refused while this emblem is the guild's active one and its active time has
		// not yet run out.
		if( GuildManager.instance._guildEmblemInfo.emblem_activeIndex == _guildEmblemInfo.emblemID
			&& GuildManager.instance._guildEmblemInfo.emblem_activeLimitTime > TimeManager.GetCurrntUTCTime() )
		{
			PopupManager.ShowToastID( "emblem_cant_donate" );
			return;
		}

		// The level is recomputed from current exp rather than taken from SetUI, so a row that has
		// not been refreshed still blocks donation at max level.
		int _level = DataManager.instance.GetGuildEmblemLevel( _guildEmblemInfo.emblemID , GuildManager.instance._guildEmblemInfo.DicEmblemInfo[_guildEmblemInfo.emblemID].exp );
		if( _level == DataManager.instance._guildEmblemLevelMap[ _guildEmblemInfo.emblemID ].Count ) // 최대레벨일때
		{
			PopupManager.ShowToastID( "max_level" );
			return;
		}

		PopupInfo _info = new PopupInfo();
		_info.popupType = PopupManager.POPUPTYPE.GUILD_POPUP_DONATE;
		// The popup receives the row itself, which gives it the emblem, donate and level info.
		_info.arg = this;
		PopupManager.ShowPopupEx( _info );
	}
#endregion
}
