/*
 * Drives the winning-streak lobby screen. On each enable it looks up UI nodes once, fills the map,
 * character, reward and button state from the day's streak data and the user's streak info, then
 * plays an intro animation. CoInitialize must run before CoPlayStartAnimation, because the latter
 * uses nodes that InitComponent finds; StartCoroutine runs CoInitialize up to its yield right
 * away, which keeps that order. The start and challenge buttons share one handler, which picks
 * free start, continue or paid retry from the same free-time and state checks that SetButtons
 * uses. A repeating invoke swaps the tabs, and LateUpdate refreshes the closing-time countdown
 * every frame.
 */
using UnityEngine;
using System.Collections;
using GodLib;

public class GUIwinningStreak : UIRootEx
{
	/// <summary>
	/// Icon and amount for the two-item cost layout: slot 0 holds cost item 1 and slot 1 holds cost
	/// item 2, found under item_02/01 and item_02/02.
	/// </summary>
	private UITexture	[]_ui_texture_two_cost				= new UITexture[2];
	private UILabel		[]_ui_label_two_cost_value			= new UILabel[2];
	
	private UITexture	_ui_texture_map_info_ico			= null;
	private UILabel		_ui_label_map_info_ico_name			= null;
	
	private GameObject	_go_btn_reward_start				= null;
	private GameObject	_go_start_one_cost					= null;
	private UITexture	_ui_texture_one_cost				= null;
	private UILabel		_ui_label_one_cost_value			= null;
	/// <summary>
	/// Marks on the start and challenge buttons; CoPlayStartAnimation hides both and then shows
	/// only the one that matches the streak state.
	/// </summary>
	private GameObject	_go_btn_reward_start_mark			= null;
	private GameObject	_go_start_two_cost					= null;
	private GameObject	_go_btn_reward_challenge			= null;
	private UILabel		_ui_label_winning_streak_count		= null;
	private GameObject	_go_btn_reward_challenge_mark		= null;
	
	private UILabel		_ui_label_trophy_winning_streak_count	= null;
	private UITexture	_ui_label_reward_texture				= null;			//있는 이름.
	private UILabel		_ui_label_reward_name					= null;			//있는 이름.
	
	private GameObject	_go_winning_ico						= null;
	private GameObject	_go_winning_ico_black_back			= null;
	/// <summary>
	/// True while the first-of-day winning icon intro is pending or playing; the back and start
	/// handlers return early while it is set.
	/// </summary>
	private bool		_is_start_ani_play					= false;
	/// <summary>
	/// One effect object per reward bonus type, found as eff_box_1 to eff_box_3; SetRewardInfo
	/// turns on at most one of them.
	/// </summary>
	private GameObject	[]_go_eff_reward_box_type			= new GameObject[MAX_BOX_EFFECT_TYPE];
	
	private UILabel		_ui_label_winning_streak_open_time	= null;
	
	/// <summary>
	/// Map and character tabs. Only one is on at a time, switched by the tab buttons and by
	/// ChangeTab.
	/// </summary>
	private BtnTab		_tab_map							= new BtnTab();
	private BtnTab		_tab_character						= new BtnTab();
	/// <summary>
	/// Anchors for the three recommended characters; SetCharacterInfo creates one large character
	/// prefab under each.
	/// </summary>
	private GameObject	[]_go_recommend_character			= new GameObject[3];
	
	private const int	MAX_BOX_EFFECT_TYPE					= 3;
	
	/// <summary>
	/// Set after the first InitComponent, so enabling the screen again does not repeat the node
	/// lookups or register the click and back-key handlers a second time.
	/// </summary>
	private bool		_initialized						= false;
	
	public GUIwinningStreak()
	{
		
	}

	/// <summary>
	/// Resolves every UI node by path under this object and wires the click handlers. It must run
	/// before any Set method or CoPlayStartAnimation, because they all use these fields without
	/// null checks.
	/// </summary>
	void InitComponent()
	{
		_tab_map.Init(util.Find(gameObject, "Anchor/tab/Tap_btn_map"));
		_tab_character.Init(util.Find(gameObject, "Anchor/tab/Tap_btn_character"));

		
		// Map 정보
		_ui_texture_map_info_ico					= util.GetComponent<UITexture>( gameObject, "Anchor/tab/Tap_btn_map/info/map_icon/background" );
		_ui_label_map_info_ico_name					= util.GetComponent<UILabel>( gameObject, "Anchor/tab/Tap_btn_map/info/map_icon/label" );
		
		// Start 버튼
		_go_btn_reward_start						= util.Find( gameObject, "Anchor/btn_reward_start" );
		_go_start_one_cost							= util.Find( gameObject, "Anchor/btn_reward_start/item_01" );
		_go_btn_reward_start_mark					= util.Find( gameObject, "Anchor/btn_reward_start/Sprite" );
		_ui_texture_one_cost						= util.GetComponent<UITexture>( gameObject, "Anchor/btn_reward_start/item_01/01/ico" );
		_ui_label_one_cost_value					= util.GetComponent<UILabel>( gameObject, "Anchor/btn_reward_start/item_01/01/label" );
		_go_start_two_cost							= util.Find( gameObject, "Anchor/btn_reward_start/item_02" );
		// Builds the paths item_02/01 and item_02/02, so i = 0 maps to slot 01 and i = 1 to slot
		// 02.
		for( int i = 0; i < 2; i++ )
		{
			_ui_texture_two_cost[i]  				= util.GetComponent<UITexture>( gameObject, string.Format( "Anchor/btn_reward_start/item_02/0{0}/ico", ( i + 1 ) ) );
			_ui_label_two_cost_value[i]				= util.GetComponent<UILabel>( gameObject, string.Format( "Anchor/btn_reward_start/item_02/0{0}/cell/label", ( i + 1 ) ) );
		}
		UIEventListener.Get( _go_btn_reward_start ).onClick = OnButton_btn_start;
		
		// Challenge 버튼
		_go_btn_reward_challenge					= util.Find( gameObject, "Anchor/btn_reward_challenge" );
		_ui_label_winning_streak_count				= util.GetComponent<UILabel>( gameObject, "Anchor/btn_reward_challenge/Label" );
		_go_btn_reward_challenge_mark				= util.Find( gameObject, "Anchor/btn_reward_challenge/Sprite" );
		// Challenge uses the same handler as start; OnButton_btn_start decides the action from the
		// free time window and the streak state.
		UIEventListener.Get( _go_btn_reward_challenge ).onClick = OnButton_btn_start;

		
		// Reward 정보 보유량 및 미리보기
		_ui_label_trophy_winning_streak_count		= util.GetComponent<UILabel>( gameObject, "Anchor/winning_reward/trophy/num" );
		_ui_label_reward_texture					= util.GetComponent<UITexture>( gameObject, "Anchor/winning_reward/box/Sprite" );
		_ui_label_reward_name						= util.GetComponent<UILabel>( gameObject, "Anchor/winning_reward/ribbon/text" );
		
		// 오픈 아이콘 효과.
		_go_winning_ico								= util.Find( gameObject, "Anchor/winning_icon" );
		_go_winning_ico_black_back					= util.Find( gameObject, "Anchor/winning_icon/black_back" );
		
		// Reward 박스 효과.
		for( int i = 0; i < MAX_BOX_EFFECT_TYPE; i++ )
		{
			_go_eff_reward_box_type[i]				= util.Find( gameObject, string.Format( "Anchor/winning_reward/box/eff_box/eff_box_{0}", ( i + 1 ) ) );
		}
		
		// 닫히는 시간.
		_ui_label_winning_streak_open_time			= util.GetComponent<UILabel>( gameObject, "Anchor/time" );

		//추천 캐릭터
		for( int i = 0; i < _go_recommend_character.Length; i++ )
		{
			_go_recommend_character[i]				= util.Find( gameObject, string.Format( "Anchor/tab/Tap_btn_character/info/character_icon/img_character_0{0}/pivot", ( i + 1 ) ) );
		}

		UIEventListener.Get( util.Find( gameObject, "AnchorTop/title_title/btn_back" ) ).onClick		= OnButton_btn_back;
		UIEventListener.Get( util.Find( gameObject, "Anchor/winning_reward" )).onClick					= OnButton_btn_view_winning_reward;
		UIEventListener.Get( util.Find( gameObject, "Anchor/tab/Tap_btn_map" )).onClick					= OnButton_btn_tap_map;
		UIEventListener.Get( util.Find( gameObject, "Anchor/tab/Tap_btn_character" )).onClick			= OnButton_btn_tap_character;
		
		// The back handler is registered by method name, so the method must keep the name
		// OnButton_btn_back.
		BackButtonController.instance.AddComponentEvent( this, "OnButton_btn_back" );
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// StartCoroutine runs CoInitialize up to its first yield at once, so components are found
		// and filled before either CoPlayStartAnimation call below touches them.
		StartCoroutine( CoInitialize() );

		// For a new season the intro waits until the player confirms the guide popup. OK tells the
		// server the info is no longer new and only then starts the animation.
		if( GameGlobal.Instance().userWinningStreakInfo.isNew == true )
		{
			PopupInfo		popup_info = new PopupInfo();
		
			popup_info.taskName 		= StringManager.Instance().GetString("Winning_Season_Start");
			popup_info.message 			= StringManager.Instance().GetString("Winning_Season_Guide");
			popup_info.popupType 		= PopupManager.POPUPTYPE.TITLE_OK;
			popup_info.alwaysOnTop		= true;
			popup_info.okAction 		=
				delegate()
				{
					NetworkProcess.Instance().Send_CG_UNNEW_WINNING_STERAK_INFO();
					StartCoroutine( CoPlayStartAnimation() );
				};
			
			PopupManager.ShowPopupEx(popup_info);
		}
		else
		{
			StartCoroutine( CoPlayStartAnimation() );
		}
		
		// Cancelling first leaves only one repeating call per enable. ChangeTab first runs 10
		// seconds after enable and then every 10 seconds.
		CancelInvoke( "ChangeTab" );
		InvokeRepeating( "ChangeTab", 10, 10 );
	}
	
	/// <summary>
	/// Switches to whichever tab is off, passing null because the tab handlers ignore their
	/// argument.
	/// </summary>
	void ChangeTab()
	{
		if( _tab_map.IsOn() == true )
		{
			OnButton_btn_tap_character( null );
		}
		else
		{
			OnButton_btn_tap_map( null );
		}
	}

	IEnumerator CoInitialize()
	{
		if( _initialized == false )
		{
			InitComponent();
		}
		_initialized	= true;
		
		// Unlike InitComponent, the data-driven content is refilled on every enable, so it
		// reflects the current day info and streak each time the screen opens.
		SetMapInfo();
		SetCharacterInfo();
		SetRewardInfo();
		SetButtons();
		
		// Each enable starts on the map tab.
		_tab_map.SetOn( true );
		_tab_character.SetOn( false );
		
		yield return null;
	}
	
	/// <summary>
	/// Fills the map tab from today's streak map. The title gets the current day of the week, the
	/// sub-title comes from the key map_desc_ plus the map ID (for example map_desc_12), and the
	/// icon and name come from the map's base info. With no day info it logs an error and leaves
	/// the tab unchanged.
	/// </summary>
	public void SetMapInfo()
	{
		WINNING_STREAK_DAY_INFO		winning_streak_day_info 		= DataManager.instance.GetWinningStreakDayInfo();
		
		if( winning_streak_day_info != null )
		{
			MAP_BASE_INFO			map_base_info		= DataManager.instance.GetMapBaseInfo( winning_streak_day_info.mapID );
			
			UILabel title				= util.GetComponent<UILabel>( gameObject, "Anchor/tab/Tap_btn_map/info/text" );
			if( title != null )
			{
				title.text				= string.Format( StringManager.Instance().GetString("Winning_Map_Desc"), StringManager.Instance().GetNowDayOfWeek() );
			}
			
			UILabel sub_title			= util.GetComponent<UILabel>( gameObject, "Anchor/tab/Tap_btn_map/info/text/Label" );
			if( sub_title != null )
			{
				sub_title.text			= StringManager.Instance().GetString( string.Format("map_desc_{0}", winning_streak_day_info.mapID) );
			}

			string tex_path				= StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.MAP_ICON, map_base_info.spritePath);
			
			UtilForNGUI.SetTexture2( _ui_texture_map_info_ico, tex_path );
			
			_ui_label_map_info_ico_name.text		= StringManager.Instance().GetString( map_base_info.name );
		}
		else
		{
			MLog.LogError( "[GUIwinningStreak] SetMapInfo" );
		}
	}
	
	/// <summary>
	/// Fills the character tab. The title gets the day of the week, the buff label gets one
	/// numbered line per buff ability, and each of the three anchors gets a large character prefab
	/// for the entry of buffCharacterList at the same index.
	/// </summary>
	void SetCharacterInfo()
	{
		WINNING_STREAK_DAY_INFO		winning_streak_day_info 		= DataManager.instance.GetWinningStreakDayInfo();
		
		if( winning_streak_day_info != null )
		{
			UILabel title				= util.GetComponent<UILabel>( gameObject, "Anchor/tab/Tap_btn_character/info/text" );
			if( title != null )
			{
				title.text				= string.Format( StringManager.Instance().GetString("s2765"), StringManager.Instance().GetNowDayOfWeekSingle() );
			}
			
			UILabel buff_desc			= util.GetComponent<UILabel>( gameObject, "Anchor/tab/Tap_btn_character/info/text/buff_Label" );
			if( buff_desc != null )
			{
				buff_desc.text			= string.Empty;
				// Example: two buffs produce "1) <ability name> + <value>" and "2) <ability name>
				// + <value>", each line ending in a newline.
				for( int i = 0; i < winning_streak_day_info.buffAbilityList.Length; i++ )
				{
					buff_desc.text		+= string.Format( "{0}) {1} + {2}\n",
														  i + 1,
														  StringManager.Instance().GetAbilityName( (Define.ABILITY_TYPE)winning_streak_day_info.buffAbilityList[i].abilityType ),
														  winning_streak_day_info.buffAbilityList[i].abilityValue );
				}
			}
			//캐릭터 애니메이션!
			for( int i = 0; i < _go_recommend_character.Length; i++ )
			{
				GUICharacterLargePrefab.Create( winning_streak_day_info.buffCharacterList[i], _go_recommend_character[i].transform );
			}
		}
		else
		{
			MLog.LogError( "[GUIwinningStreak] SetCharacterInfo" );
		}
	}
	
	/// <summary>
	/// Shows the reward box for the user's current streak count. The sprite is "Sprite" plus
	/// displayResource, the title comes from titleStringIndex, and the effect comes from
	/// uiBonusType.
	/// </summary>
	void SetRewardInfo()
	{
		WINNING_STREAK_DAY_INFO		winning_streak_day_info 		= DataManager.instance.GetWinningStreakDayInfo();
		
		if( winning_streak_day_info != null )
		{
			WINNING_STREAK_DAY_REWARD_INFO	winning_streak_reward_info 		= DataManager.instance.GetWinningStreakReward( GameGlobal.Instance().userWinningStreakInfo.winning_streak_count );

			string	tex_path						= string.Format( "Sprite{0}", winning_streak_reward_info.displayResource );
			
			UtilForNGUI.SetTexture2( _ui_label_reward_texture, tex_path );
			
			_ui_label_reward_name.text = StringManager.Instance().GetString( winning_streak_reward_info.titleStringIndex );
			
			// All effects are cleared first, so a refresh with a different bonus type does not
			// leave the previous effect on.
			for( int i = 0; i < MAX_BOX_EFFECT_TYPE; i++ )
			{
				_go_eff_reward_box_type[i].SetActive( false );
			}
			
			// uiBonusType counts from one, and 0 means no effect: type 2 turns on index 1, which
			// is eff_box_2.
			if( winning_streak_reward_info.uiBonusType > 0 )
			{
				_go_eff_reward_box_type[winning_streak_reward_info.uiBonusType - 1].SetActive( true );
			}
		}
		else
		{
			MLog.LogError( "[GUIwinningStreak] SetRewardInfo" );
		}
	}
	
	/// <summary>
	/// Chooses between the start and challenge buttons and sets the trophy count. Both buttons are
	/// hidden first, and each branch below turns exactly one back on.
	/// </summary>
	public void SetButtons()
	{
		_go_btn_reward_challenge.SetActive( false );
		_go_btn_reward_start.SetActive( false );
		
		int		winning_streak_count		= GameGlobal.Instance().userWinningStreakInfo.winning_streak_count;
		
		_ui_label_trophy_winning_streak_count.text		= winning_streak_count.ToString();
		
		// A streak count of zero hides the trophy number.
		if( winning_streak_count == 0 )
		{
			_ui_label_trophy_winning_streak_count.gameObject.SetActive( false );
		}
		else
		{
			_ui_label_trophy_winning_streak_count.gameObject.SetActive( true );
		}
		
		// While retry_free_limit_time is earlier than the current UTC time, starting is free and
		// the start button shows the cost for try index 0. Otherwise the streak state and retry
		// count decide.
		if( GameGlobal.Instance().userWinningStreakInfo.retry_free_limit_time < TimeManager.GetCurrntUTCTime() )
		{
			_go_btn_reward_start.SetActive( true );
			SetWinningStreakCost( 0 );
		}
		else
		{
			int		winning_streak_try_count		= GameGlobal.Instance().userWinningStreakInfo.retry_count;
			Define.USER_WINNING_STREAK_STATE	user_winning_streak_state		= (Define.USER_WINNING_STREAK_STATE)GameGlobal.Instance().userWinningStreakInfo.state;
			
			switch( user_winning_streak_state )
			{
				// 도전 중.
			case Define.USER_WINNING_STREAK_STATE.USER_WINNING_STREAK_STATE_GOING:
				_go_btn_reward_challenge.SetActive( true );
				// The string is formatted with the streak count plus one, so a count of 3 passes
				// 4.
				_ui_label_winning_streak_count.text	= string.Format( StringManager.Instance().GetString( "Winning_Mode_Count" ), ( winning_streak_count + 1 ) );
				break;
				// 실패 상태.
			case Define.USER_WINNING_STREAK_STATE.USER_WINNING_STREAK_STATE_LOST:
				_go_btn_reward_start.SetActive( true );
				SetWinningStreakCost( winning_streak_try_count );
				break;
				// 도전이 끝난 상태.
			default:
				_go_btn_reward_start.SetActive( true );
				SetWinningStreakCost( winning_streak_try_count );
				break;
			}
		}
	}
	
	/// <summary>
	/// Plays the reward panel opening clip. When the stored first-play time counts as a day passed,
	/// it then plays the winning icon intro with UI camera input off. Afterwards it shows the mark
	/// for the current state and stores the current UTC time, so the intro waits until
	/// TimeManager.IsDayPassed reports true again.
	/// </summary>
	IEnumerator CoPlayStartAnimation()
	{
		Animation	animation_reward	= util.GetComponent<Animation>( gameObject, "Anchor/winning_reward" );

		animation_reward.Play( "winning_reward_open" );
		_go_btn_reward_challenge_mark.SetActive( false );
		_go_btn_reward_start_mark.SetActive( false );
		
		// The key holds a UTC time saved as a long string and falls back to "0" when nothing is
		// stored.
		string check_time_string = PlayerPrefs.GetString( "WINNIN_STREAK_PLAY_FIRST_ANIMATION", "0" );
		long check_time = long.Parse( check_time_string );
		
		if( true == TimeManager.IsDayPassed( check_time, -1 ) )
		{
			_is_start_ani_play = true;
		}
		else
		{
			_is_start_ani_play = false;
		}
		
		// Without the intro, the icon stays hidden and the state mark shows right away.
		if( _is_start_ani_play == false )
		{
			_go_winning_ico.SetActive( false );
			_go_winning_ico_black_back.SetActive( false );
			
			Define.USER_WINNING_STREAK_STATE	user_winning_streak_state		= (Define.USER_WINNING_STREAK_STATE)GameGlobal.Instance().userWinningStreakInfo.state;
			
			if( user_winning_streak_state == Define.USER_WINNING_STREAK_STATE.USER_WINNING_STREAK_STATE_GOING )
			{
				_go_btn_reward_challenge_mark.SetActive( true );
				// A pending quick match is used up here and goes straight to the start handler.
				// This works because _is_start_ani_play is false on this path.
				if (GameGlobal.Instance()._QuickMatch._Use)
				{
					GameGlobal.Instance()._QuickMatch._Use = false;
					OnButton_btn_start( null );
				}
			}
			else
			{
				_go_btn_reward_start_mark.SetActive( true );
			}
		}
		
		// Polls once per frame until the opening clip ends; the icon intro starts only after it.
		while( animation_reward.IsPlaying( "winning_reward_open" ) == true )
		{
			yield return null;
		}
		
		if( _is_start_ani_play == true )
		{
			// UI camera input is off during the icon clip so taps cannot reach the buttons, and it
			// is turned back on after the time is stored.
			GameGlobal.Instance().SetActiveUICameraInput( false );
			
			_go_winning_ico.SetActive( true );
			_go_winning_ico_black_back.SetActive( true );
			
			Animation	animation_winning_ico = _go_winning_ico.GetComponent<Animation>();
			animation_winning_ico.Play( "winning_icon_in" );
			
			yield return null;
			
			while( animation_winning_ico.IsPlaying( "winning_icon_in" ) == true )
			{
				yield return null;
			}
			
			_go_winning_ico_black_back.SetActive( false );
			
			Define.USER_WINNING_STREAK_STATE	user_winning_streak_state	= (Define.USER_WINNING_STREAK_STATE)GameGlobal.Instance().userWinningStreakInfo.state;
			
			if( user_winning_streak_state == Define.USER_WINNING_STREAK_STATE.USER_WINNING_STREAK_STATE_GOING )
			{
				_go_btn_reward_challenge_mark.SetActive( true );
			}
			else
			{
				_go_btn_reward_start_mark.SetActive( true );
			}
			
			// Saving the time after the icon clip has finished marks today's intro as played.
			PlayerPrefs.SetString( "WINNIN_STREAK_PLAY_FIRST_ANIMATION", TimeManager.GetCurrntUTCTime().ToString() );

			GameGlobal.Instance().SetActiveUICameraInput( true );
			
			// Clearing the flag lets the back and start handlers act again.
			_is_start_ani_play = false;
		}
	}
	
	/// <summary>
	/// Shows the cost for the given try index; a cost item type of -1 means that slot is unused.
	/// With both types set it shows the two-item layout. Otherwise the single layout shows item 1,
	/// and a value of zero or less shows string s2451 instead of a count. Example: types 7 and -1
	/// with value 0 show item 7's icon and the s2451 text.
	/// </summary>
	void SetWinningStreakCost( int winning_streak_try_count )
	{
		// Both layouts are hidden first so only the chosen one stays visible.
		_go_start_one_cost.SetActive( false );
		_go_start_two_cost.SetActive(false);

		WINNING_STREAK_DAY_INFO		winning_streak_day_info		= DataManager.instance.GetWinningStreakDayInfo();
		
		if( winning_streak_day_info != null )
		{
			WINNING_STREAK_DAY_TRY_COST_INFO	winning_streak_try_cost_info	= DataManager.instance.GetWinningStreakTryCost( winning_streak_try_count );
			
			if( winning_streak_try_cost_info.costItemType1 != -1
				&& winning_streak_try_cost_info.costItemType2 != -1 )
			{
				// 아이템이 두 종류.
				_go_start_two_cost.SetActive( true);
			
				string		tex_path							= StringManager.Instance().GetTextureNameFromItemType( (Define.ITEM_TYPE)winning_streak_try_cost_info.costItemType1, 0 );
				UtilForNGUI.SetTexture2( _ui_texture_two_cost[0], tex_path );
				_ui_label_two_cost_value[0].text				= StringManager.Instance().GetCountStringFromItemType( (Define.ITEM_TYPE)winning_streak_try_cost_info.costItemType1, winning_streak_try_cost_info.costItemValue1 );
				
				tex_path										= StringManager.Instance().GetTextureNameFromItemType( (Define.ITEM_TYPE)winning_streak_try_cost_info.costItemType2, 0 );
				UtilForNGUI.SetTexture2( _ui_texture_two_cost[1], tex_path );
				_ui_label_two_cost_value[1].text				= StringManager.Instance().GetCountStringFromItemType( (Define.ITEM_TYPE)winning_streak_try_cost_info.costItemType2, winning_streak_try_cost_info.costItemValue2 );
			}
			else
			{
				// 아이템이 한 종류.
				_go_start_one_cost.SetActive( true );
				
				if( winning_streak_try_cost_info.costItemType1 != -1 )
				{
					string		tex_path							= StringManager.Instance().GetTextureNameFromItemType( (Define.ITEM_TYPE)winning_streak_try_cost_info.costItemType1, 0 );
					UtilForNGUI.SetTexture2( _ui_texture_one_cost, tex_path );
				}
				if( winning_streak_try_cost_info.costItemValue1 > 0 )
				{
					_ui_label_one_cost_value.text					= StringManager.Instance().GetCountStringFromItemType( (Define.ITEM_TYPE)winning_streak_try_cost_info.costItemType1, winning_streak_try_cost_info.costItemValue1 );
				}
				else
				{
					_ui_label_one_cost_value.text					= StringManager.Instance().GetString("s2451");
				}
			}
		}
		else
		{
			MLog.LogError( "[GUIwinningStreak] SetWinningStreakCost" );
		}
	}
	
	/// <summary>
	/// Ignored while the intro flag is set; otherwise returns to the previous scene.
	/// </summary>
	void OnButton_btn_back( GameObject btnobj )
	{
		if( _is_start_ani_play == true )
		{
			return;
		}
		
		GameGlobal.Instance().PrevScene();
	}
	
	/// <summary>
	/// Shared by the start and challenge buttons. In the free window it opens the start popup with
	/// no wallet check. With a streak going it sets the map and play type, then opens the instance
	/// item popup. Otherwise each used cost item must pass util.CheckWallet before the start popup
	/// opens. Without day info, an OK popup sends the player to the lobby.
	/// </summary>
	void OnButton_btn_start( GameObject btn_obj )
	{
		if( _is_start_ani_play == true )
		{
			return;
		}
		
		WINNING_STREAK_DAY_INFO	winning_streak_day_info = DataManager.instance.GetWinningStreakDayInfo();
		
		if( winning_streak_day_info != null )
		{
			if( GameGlobal.Instance().userWinningStreakInfo.retry_free_limit_time < TimeManager.GetCurrntUTCTime() )
			{
				PopupManager.ShowPopupEx(new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.WINNING_STREAK_START
				});
			}
			else if( GameGlobal.Instance().userWinningStreakInfo.state == (int)Define.USER_WINNING_STREAK_STATE.USER_WINNING_STREAK_STATE_GOING )
			{
				// 이어서 도전하기 팝업
				GameGlobal.Instance().SetCurMapId( winning_streak_day_info.mapID );
				GameGlobal.Instance().SetCurGradeType( Define.PLAY_TYPE.PLAY_TYPE_WINNING_STREAK_INDIVIDUAL_3 );
				
				// The map ID and play type are set just above, before the item popup opens.
				ShowSelectInstanceItem();
			}
			else
			{
				WINNING_STREAK_DAY_TRY_COST_INFO	winning_streak_try_cost_info = DataManager.instance.GetWinningStreakTryCost( GameGlobal.Instance().userWinningStreakInfo.retry_count );
				
				// The checks stop at the first cost item that fails, and the start popup is not
				// shown.
				if( winning_streak_try_cost_info.costItemType1 != -1
					&& util.CheckWallet( (Define.ITEM_TYPE)winning_streak_try_cost_info.costItemType1, winning_streak_try_cost_info.costItemValue1 ) == false )
				{
					return;
				}
				
				if( winning_streak_try_cost_info.costItemType2 != -1
					&& util.CheckWallet( (Define.ITEM_TYPE)winning_streak_try_cost_info.costItemType2, winning_streak_try_cost_info.costItemValue2 ) == false )
				{
					return;
				}
				
				// 다시 도전하기 팝업
				PopupManager.ShowPopupEx(new PopupInfo()
				{
					popupType = PopupManager.POPUPTYPE.WINNING_STREAK_START
				} );
			}
		}
		else
		{
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				message 		= StringManager.Instance().GetString("Winning_End_Lobby"),
				popupType 		= PopupManager.POPUPTYPE.OK,
				okAction		= 
					delegate()
					{
						GameGlobal.Instance().ChangeScene( GameGlobal.SCENE.SCENE_LOBBY );
					}
			});
			
			return;
		}
	}
	
	/// <summary>
	/// Opens the reward-info popup only when today's streak data exists; otherwise the tap does
	/// nothing.
	/// </summary>
	void OnButton_btn_view_winning_reward( GameObject btn_obj )
	{
		WINNING_STREAK_DAY_INFO		winning_streak_day_info = DataManager.instance.GetWinningStreakDayInfo();
		
		if( winning_streak_day_info != null )
		{
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType = PopupManager.POPUPTYPE.WINNING_STREAK_REWARD_INFO
			});
		}
	}

	/// <summary>
	/// Shows the buy-instance-item popup, then fetches its root by type and initializes it with the
	/// individual streak play type. Initialize is skipped when the root is not a
	/// POPUP_common_popup_instance.
	/// </summary>
	void ShowSelectInstanceItem()
	{
		PopupInfo	popup_info 		= new PopupInfo();
		popup_info.popupType 		= PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM;
		
		PopupManager.ShowPopupEx(popup_info);
		
		POPUP_common_popup_instance popup_buy_iteminstance = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM) as POPUP_common_popup_instance;
		
		if( popup_buy_iteminstance != null )
		{
			popup_buy_iteminstance.Initialize( Define.PLAY_TYPE.PLAY_TYPE_WINNING_STREAK_INDIVIDUAL_3, false, true );
		}
	}
	
	/// <summary>
	/// Refreshes the countdown once per frame, after Update.
	/// </summary>
	void LateUpdate()
	{
		CheckWinningStreakTime();
	}
	
	/// <summary>
	/// The remaining time is ClosestHourTime for the day's closeHourOffset minus the current UTC
	/// time, formatted as hours, minutes and seconds. Without day info the label shows 00:00:00.
	/// </summary>
	void CheckWinningStreakTime()
	{
		WINNING_STREAK_DAY_INFO		winning_streak_day_info = DataManager.instance.GetWinningStreakDayInfo();
		
		if( winning_streak_day_info != null )
		{
			long	next_time	= TimeManager.ClosestHourTime( TimeManager.GetCurrntUTCTime(), winning_streak_day_info.closeHourOffset );
			long	check_time	= next_time - TimeManager.GetCurrntUTCTime();
			
			_ui_label_winning_streak_open_time.text = string.Format( StringManager.Instance().GetString( "Winning_Next_End_Time" ), StringManager.Instance().TimeToStrHMS( check_time ) );
		}
		else
		{
			_ui_label_winning_streak_open_time.text = "00:00:00";
		}
	}

	void OnButton_btn_tap_map(GameObject btn_obj)
	{
		_tab_map.SetOn( true );
		_tab_character.SetOn( false );
	}
	void OnButton_btn_tap_character(GameObject btn_obj)
	{
		_tab_map.SetOn( false );
		_tab_character.SetOn( true );
	}

	/// <summary>
	/// Wraps a tab object that has on, off and info children. On and info show together, and off
	/// shows whenever on is hidden.
	/// </summary>
	class BtnTab
	{
		public GameObject _Go;
		GameObject _goOn;
		GameObject _goOff;
		GameObject _goInfo;
		public void Init(GameObject go)
		{
			_Go = go;
			_goOn = util.Find(go, "on");
			_goOff = util.Find(go, "off");
			_goInfo = util.Find(go, "info");
		}
		public void SetOn(bool flag)
		{
			_goOn.SetActive(flag);
			_goOff.SetActive(!flag);
			_goInfo.SetActive(flag);
		}
		public bool IsOn()
		{
			// Uses activeInHierarchy, so the tab also reads as off whenever an ancestor object is
			// inactive.
			return _goOn.activeInHierarchy;
		}
	}

}
