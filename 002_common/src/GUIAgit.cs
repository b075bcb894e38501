/*
 * Runs the agit screen: it shows the agit map with guild members' characters, side panels for
 * guild info, donation and rank, and a skin mode that previews other map skins. Initialize looks
 * up the child objects once, rebuilds the map from the equipped skin and starts a chain of server
 * requests. SendGuildList sorts members and splits them into top rankers and the rest, and its
 * callback reloads the map characters and checks for a rank reward. _isSkinState decides which
 * panel set RefreshUI shows and what the back button does, and Co_ShowSkinMode and Co_HideSkinMode
 * animate the switch between the two sets. GuildChatReceiver reacts to member login, logout and
 * chat packets on the live map.
 */
using System;
using UnityEngine;
using GodLib;
using System.Text;

public class GUIAgit : UIRootEx
{
	/// <summary>
	/// Makes InitComponent run only on the first Initialize, so later calls do not look up children
	/// again or reassign the click handlers.
	/// </summary>
	private bool _initComponent;
	/// <summary>
	/// True while the skin panels are shown. RefreshUI reads it to pick the visible panel set, and
	/// OnButton_btn_back reads it to choose between leaving skin mode and leaving the scene.
	/// </summary>
	public bool _isSkinState;
	/// <summary>
	/// Keeps the running expiry-check coroutine so Initialize can stop it before starting a new
	/// one, which leaves at most one poller.
	/// </summary>
	private Coroutine _coCheckMercenaryExpire;

	/// <summary>
	/// Cache of child objects and panel components that InitComponent resolves by path. Every field
	/// stays null until that first call.
	/// </summary>
	public class Comp
	{
		public GameObject _goMenu;
		public GameObject _goMenuSkin;
		public GameObject _goTitle;
		public GameObject _goTitleSkin;
		public GameObject _goRightMenu;
		public GameObject _goRightMenuSkin;
		public GameObject _pivotUserName;
		public GUIAgitGuildInfo _guiAgitGuildInfo;
		public GUIAgitGuildSkinInfo _guiAgitGuildSkinInfo;
		public GUIAgitGuildDonate _guiAgitGuildDonate;
		public GUIAgitGuildRank _guiAgitGuildRank;
		public GUIAgitGuildMenu _guiAgitGuildMenu;
		public GUIAgitGuildSkinMenu _guiAgitGuildSkinMenu;
		public GameObject _goMove;
		public GameObject _goPivotRight;
		public UILabel _lblGuildCoin;
		public GameObject _goBtnOpen;
		public GameObject _goBtnClose;
		public GameObject _goBtnMatchTap;
		public GameObject _goBtnInfoTap;
		public GameObject _goGuildInfo;
		public GameObject _goMatchInfo;
	}
	public Comp _c = new Comp();
	/// <summary>
	/// Sorted copy of the manager's member list, rebuilt on every SendGuildList response rather
	/// than changed in place.
	/// </summary>
	public System.Collections.Generic.List<GuildUserInfo> _lstGuildUserInfo = new System.Collections.Generic.List<GuildUserInfo>();
	/// <summary>
	/// Holds at most three members: the first sorted members whose IsJoinThisWeekRank is true.
	/// GetRank reads positions from it.
	/// </summary>
	public System.Collections.Generic.List<GuildUserInfo> _lstRanker = new System.Collections.Generic.List<GuildUserInfo>();
	/// <summary>
	/// Every sorted member not placed in _lstRanker, in sorted order.
	/// </summary>
	public System.Collections.Generic.List<GuildUserInfo> _lstUnRanker = new System.Collections.Generic.List<GuildUserInfo>();
	public AgitMap _agitMap { get; private set; }
	/// <summary>
	/// Reset to false by each Initialize and set from the result of the emblem request once it
	/// answers.
	/// </summary>
	public bool _sendGuildEmblemSuccess { get; private set; }

	public class CharacterEmpty
	{
		public string _prefabPath;
		public string _aniIdle;
	}
		
	/// <summary>
	/// Paths are relative to this object. The donate and rank components must be resolved before
	/// their tab buttons, because those buttons are looked up under them. Both title bars' back
	/// buttons share one handler.
	/// </summary>
	void InitComponent()
	{
		_c._goTitle = util.Find(gameObject, "AnchorTopLeft/title");
		_c._goTitleSkin = util.Find(gameObject, "AnchorTopLeft/title_skin");
		_c._goMenu = util.Find(gameObject, "AnchorBottomLeft/menu");
		_c._goMenuSkin = util.Find(gameObject, "AnchorBottomLeft/menu_skin_inven");
		_c._goRightMenu = util.Find(gameObject, "AnchorRight/PivotRightAni");
		_c._goRightMenuSkin = util.Find(gameObject, "AnchorRight/PivotRightAni_skin");
		_c._pivotUserName = util.Find(gameObject, "pivotUser");
		_c._guiAgitGuildInfo = util.GetOrAddComponent<GUIAgitGuildInfo>(gameObject, "AnchorRight/PivotRightAni/tap/guild_donation_notice/guild_info_area");
		_c._guiAgitGuildSkinInfo = util.GetOrAddComponent<GUIAgitGuildSkinInfo>(gameObject, "AnchorRight/PivotRightAni_skin");
		_c._guiAgitGuildDonate = util.GetOrAddComponent<GUIAgitGuildDonate>(gameObject, "AnchorRight/PivotRightAni/tap/guild_donation_notice");
		_c._guiAgitGuildRank = util.GetOrAddComponent<GUIAgitGuildRank>(gameObject, "AnchorRight/PivotRightAni/tap/guild_match_info");
		_c._goPivotRight = util.Find(gameObject, "AnchorRight/PivotRightAni");

		_c._guiAgitGuildMenu = util.GetOrAddComponent<GUIAgitGuildMenu>(gameObject);
		_c._guiAgitGuildSkinMenu = util.GetOrAddComponent<GUIAgitGuildSkinMenu>( util.Find(gameObject, "AnchorBottomLeft/menu_skin_inven") );

		_c._goMove = util.Find(gameObject, "Anchor/move_alert");

		_c._lblGuildCoin = util.GetComponent<UILabel> (gameObject, "AnchorTopRight/guild_coin/cell/label");

		_c._goBtnOpen = util.Find(_c._goPivotRight, "tap/btn_guild_area/btn_guild_area_open");
		_c._goBtnClose = util.Find(_c._goPivotRight, "tap/btn_guild_area/btn_guild_area_close");
		UIEventListener.Get (_c._goBtnOpen).onClick = OnButton_btn_open;
		UIEventListener.Get (_c._goBtnClose).onClick = OnButton_btn_close;

		UIEventListener.Get (util.Find(gameObject,"AnchorTopLeft/title/btn_back")).onClick = OnButton_btn_back;
		UIEventListener.Get (util.Find(gameObject,"AnchorTopLeft/title_skin/btn_back")).onClick = OnButton_btn_back;

		_c._goGuildInfo = util.Find(_c._goPivotRight, "tap/guild_donation_notice/guild_info");
		_c._goMatchInfo = util.Find(_c._goPivotRight, "tap/guild_match_info/match_info");
		// tap_02 under the donate panel switches to the rank panel, and tap_01 under the rank
		// panel switches back.
		_c._goBtnMatchTap = util.Find (    _c._guiAgitGuildDonate.gameObject, "tap_02" );
		_c._goBtnInfoTap = util.Find ( _c._guiAgitGuildRank.gameObject, "tap_01" );
		UIEventListener.Get (_c._goBtnMatchTap).onClick = OnButton_btn_MatchTap;
		UIEventListener.Get (_c._goBtnInfoTap).onClick = OnButton_btn_InfoTap;
	}
	
	public override void Initialize()
	{
		base.Initialize ();

		if (_initComponent == false) {
			InitComponent();
			_initComponent = true;
		}

		_c._goMove.SetActive(false);
		_isSkinState = false;

		// LoadAgitMap creates a new map instance on every call, so the one kept from an earlier
		// visit is destroyed first.
		if (_agitMap != null) {
			UnityEngine.Object.Destroy(_agitMap.gameObject);
		}
		LoadAgitMap( GuildManager.instance._ownerGuildInfo.equip_skin_id );

		_lstGuildUserInfo.Clear();

		_c._guiAgitGuildInfo.Initialize();
		_c._guiAgitGuildSkinInfo.Initialize( this );
		_c._guiAgitGuildRank.Initialize(this);
		_c._guiAgitGuildRank.gameObject.SetActive(false);
		_c._guiAgitGuildDonate.Initialize();
		_c._guiAgitGuildDonate.gameObject.SetActive (true);
		_c._guiAgitGuildMenu.Initialize(this);
		_c._guiAgitGuildSkinMenu.Initialize(this);

		// The right panel starts open on guild match days and closed on other days, with no
		// animation.
		if ( GuildManager.instance.IsGuildMatchDay() ) {
			OpenMenuImmediately ();
		} else {
			CloseMenuImmediately ();
		}

		RefreshUI();

		// Nested requests run master delegation, then the member and rank lists, then a character
		// reload, a UI refresh and the reward check. Each callback stops if util.Disconnected
		// reports this screen.
		GuildManager.instance.SendGuildMasterDelegation( (bool s) =>
		{
			if ( util.Disconnected( this ) )
				return;

			// 상단에 있는 말풍선 정보를 갱신해야 하니 돌려준다.
			SendGuildList ( () =>
				{	
					if ( util.Disconnected( this ) )
						return;

					StartCoroutine( Co_RefreshMap () );
					RefreshUI();
					SendGuildRankReward();	// 보상 발동 체크
				});
		}, true );

		GuildManager.instance.SendGetSkinDirectList( (bool success)=>
			{
				if ( util.Disconnected( this ) )
					return;

				util.ShowGuildSkinAlert();

			}, false );

		_sendGuildEmblemSuccess = false;
		GuildManager.instance.SendGuildEmblem ((bool success) =>
			{
				_sendGuildEmblemSuccess = success;

			} , false );

		GuildManager.instance.SendGuildUserDonate ( null, false );

		_agitMap.gameObject.SetActive (true);

		// The expiry poller runs only while a mercenary contract is in the hired state, and any
		// earlier instance is stopped first.
		if ( GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED ) {
			if ( _coCheckMercenaryExpire != null )
				StopCoroutine( _coCheckMercenaryExpire );
			_coCheckMercenaryExpire = StartCoroutine( Co_CheckMercenaryExpireTime() );
		}

		BackButtonController.instance.AddComponentEvent( this, "OnButton_btn_back", 0 );
	}
	/// <summary>
	/// The map is only emptied and hidden here, not destroyed. The next Initialize destroys it and
	/// loads a fresh one.
	/// </summary>
	public override void Release()
	{
		base.Release ();

		_agitMap.ClearPlayers ();
		_agitMap.gameObject.SetActive (false);

		if( GUIManager.Instance.GetPopupCount() > 0 ) {
			GUIManager.Instance.ClearAllPopup();
		}
	}


	private void OnButton_btn_back( GameObject goBtn )
	{
		// In skin mode, back leaves skin mode instead of the scene. If the previewed skin differs
		// from the equipped one, the map rolls back to the equipped skin and its characters are
		// reloaded.
		if( _isSkinState == true )
		{
			BackButtonController.instance.SetComponentEvent( this, "OnButton_btn_back", 0 );

			_isSkinState = false;

			if ( _c._guiAgitGuildSkinInfo._info.id != GuildManager.instance._ownerGuildInfo.equip_skin_id ) {
				ChangeAgitMap( GuildManager.instance._ownerGuildInfo.equip_skin_id,true );
				StartCoroutine(Co_RefreshMap());
			}

			RefreshUI();
			util.StartSingleCoroutine(this, Co_HideSkinMode());
		}
		else
		{
			// When the previous scene is guild creation, that record is cleared before PrevScene
			// runs.
			if (GameGlobal.Instance().GetPrevScene() == GameGlobal.SCENE.SCENE_GUILD_CREATE) {
				GameGlobal.Instance().ClearPrevScene();
			}

			GameGlobal.Instance().PrevScene();
		}
	}

	/// <summary>
	/// 목록에서 순위를 알아냄
	/// </summary>
	public int GetRank( GuildUserInfo info )
	{
		// Returns the 1-based position of the member in _lstRanker, matched by account_seq, or 0
		// if the member is not a ranker. For example, the second ranker gives 2 and any other
		// member gives 0.
		for ( int i = 0; i < _lstRanker.Count; i++ ) {
			if ( _lstRanker[i].account_seq == info.account_seq ) {
				return i+1;
			}
		}
		return 0;
	}

	/// <summary>
	/// StartCoroutine runs Co_RefreshMap at once up to its first yield. The second RefreshUI
	/// therefore sees map objects already refreshed and dummy players placed, while the real
	/// players load over the next frames.
	/// </summary>
	public void ClearCharacterAndReload()
	{
		_agitMap.ClearPlayers ();
		RefreshUI();
		StartCoroutine( Co_RefreshMap () );
		RefreshUI();
	}

	/// <summary>
	/// Each paired object shows in only one mode. Only the active mode's panels are refreshed.
	/// Normal mode also updates the coin label and opens the level-up popup whenever isGuildLevelUp
	/// reports true.
	/// </summary>
	public void RefreshUI()
	{
		_c._goTitle.SetActive( _isSkinState == false );
		_c._goTitleSkin.SetActive( _isSkinState );
		_c._goMenu.SetActive( _isSkinState == false );
		_c._goMenuSkin.SetActive( _isSkinState );

		_c._goRightMenu.SetActive( _isSkinState == false );
		_c._goRightMenuSkin.SetActive( _isSkinState );

		if( _isSkinState )
		{
			_c._guiAgitGuildSkinMenu.Refresh();
			_c._guiAgitGuildSkinInfo.Refresh();
		}
		else
		{
			_c._guiAgitGuildRank.Refresh();
			_c._guiAgitGuildInfo.Refresh();
			_c._guiAgitGuildDonate.Refresh();
			_c._guiAgitGuildMenu.Refresh();
			RefreshGuildCoin ();

			if( GuildManager.instance.isGuildLevelUp() ) {
				PopupManager.ShowPopupEx(new PopupInfo {
					popupType = PopupManager.POPUPTYPE.GUILD_POPUP_LEVEL_UP,
					arg = GuildManager.instance.GetGuildLevel()
				});
			}
		}
	}

	/// <summary>
	/// UI input stays off for the whole transition. The normal menus first play their exit: the
	/// right menu springs 800 units right while the deco animation plays forward. Only after both
	/// finish are they swapped for the skin panels, whose entry animations then play.
	/// </summary>
	public System.Collections.IEnumerator Co_ShowSkinMode() {
		GameGlobal.Instance ().SetActiveUICameraInput (false);
		_c._goMenu.SetActive(false);
		_c._goMenuSkin.SetActive(false);
		_c._goRightMenu.SetActive(false);
		_c._goRightMenuSkin.SetActive(false);

		_c._goMenu.SetActive(true);
		_c._goRightMenu.SetActive(true);

		var spring = util.GetOrAddComponent<SpringPosition>(_c._goRightMenu);
		Vector3 target = _c._goRightMenu.transform.localPosition;
		target.x += 800f;
		spring.target = target;
		spring.enabled = true;

		var aniDeco = _c._goMenu.GetComponent<Animation>();
		aniDeco["lobby_widget_out_deco"].speed = 1.0f;
		aniDeco["lobby_widget_out_deco"].normalizedTime = 0;

		yield return StartCoroutine( util.WaitAnimation(aniDeco, "lobby_widget_out_deco", null));

		// Waits one frame at a time until the SpringPosition turns itself off after reaching its
		// target.
		while ( spring.enabled ) {
			yield return null;
		}

		_c._goMenu.SetActive(false);
		_c._goRightMenu.SetActive(false);
		_c._goMenuSkin.SetActive(true);
		_c._goRightMenuSkin.SetActive(true);

		_c._goMenuSkin.GetComponent<Animation>().Play("lobby_guild_agit_skin_in");

		yield return StartCoroutine(util.WaitAnimation(_c._goRightMenuSkin.GetComponent<Animation>(), "common_right_in",null) );
		GameGlobal.Instance ().SetActiveUICameraInput (true);
	}

	/// <summary>
	/// Mirror of Co_ShowSkinMode. The skin panels play their exit, then the normal panels come
	/// back, with the right menu springing 800 units left and the deco animation played backwards.
	/// </summary>
	public System.Collections.IEnumerator Co_HideSkinMode() {
		GameGlobal.Instance ().SetActiveUICameraInput (false);
		_c._goMenu.SetActive(false);
		_c._goMenuSkin.SetActive(false);
		_c._goRightMenu.SetActive(false);
		_c._goRightMenuSkin.SetActive(false);
		_c._goMenuSkin.SetActive(true);
		_c._goRightMenuSkin.SetActive(true);

		_c._goMenuSkin.GetComponent<Animation>().Play("lobby_guild_agit_skin_out");

		yield return StartCoroutine(util.WaitAnimation(_c._goRightMenuSkin.GetComponent<Animation>(), "common_right_out",null));
		_c._goMenu.SetActive(true);
		_c._goRightMenu.SetActive(true);
		_c._goMenuSkin.SetActive(false);
		_c._goRightMenuSkin.SetActive(false);

		var spring = util.GetOrAddComponent<SpringPosition>(_c._goRightMenu);
		Vector3 target = _c._goRightMenu.transform.localPosition;
		target.x -= 800f;
		spring.target = target;
		spring.enabled = true;

		var aniDeco = _c._goMenu.GetComponent<Animation>();
		// A speed of -1 from normalizedTime 1 plays the same exit clip in reverse as the entry.
		aniDeco["lobby_widget_out_deco"].speed = -1.0f;
		aniDeco["lobby_widget_out_deco"].normalizedTime = 1.0f;

		yield return StartCoroutine(util.WaitAnimation(aniDeco, "lobby_widget_out_deco", null));

		while ( spring.enabled ) {
			yield return null;
		}

		GameGlobal.Instance ().SetActiveUICameraInput (true);
	}

	/// <summary>
	/// isRollBack picks the reverse transition, which is used to return from a previewed skin to
	/// the equipped one.
	/// </summary>
	public void ChangeAgitMap( int skinID ,bool isRollBack = false)
	{
		if( isRollBack == true ) {
			util.StartSingleCoroutine( this, Co_RollBackAgitMap( skinID ));
		} else {
			util.StartSingleCoroutine( this, Co_ChangeAgitMap( skinID ));
		}
	}

	/// <summary>
	/// The old map keeps running during the transition. Its players are cleared, its cameras drop 3
	/// in depth so the new map draws on top, and it moves 3000 units along x. It is destroyed only
	/// after the new map's change animation finishes, and then characters reload on the new map.
	/// </summary>
	private System.Collections.IEnumerator Co_ChangeAgitMap(int skinID)
	{
		GameGlobal.Instance ().SetActiveUICameraInput (false);
		GameObject prevMapObj = _agitMap == null ? null : _agitMap.gameObject;

		if (prevMapObj != null) {
			_agitMap.ClearPlayers();
			Camera[] cameraList = prevMapObj.GetComponentsInChildren<Camera>();
			foreach( var c in cameraList ) {
				c.depth -= 3f;
			}
			Vector3 pos = _agitMap.transform.localPosition;
			pos.x += 3000;
			_agitMap.transform.localPosition = pos;
		}
		LoadAgitMap(skinID);

		var ani = _agitMap.GetComponent<Animation>();
		if (ani != null) {
			yield return StartCoroutine(util.WaitAnimation( ani, "anim_agit_change", null));
		}

		if (prevMapObj != null) {
			UnityEngine.Object.Destroy(prevMapObj);
		}
		RefreshUI();
		GameGlobal.Instance ().SetActiveUICameraInput (true);


		util.StartSingleCoroutine( this, Co_RefreshMap() );
	}
		
	/// <summary>
	/// Unlike the forward change, the animation comes from the old map, captured before the new one
	/// loads. The new map's cameras drop 3 in depth while the reverse animation plays, and are
	/// raised by 3 again once the old map is destroyed.
	/// </summary>
	private System.Collections.IEnumerator Co_RollBackAgitMap(int skinID)
	{
		GameGlobal.Instance ().SetActiveUICameraInput (false);
		GameObject prevMapObj = _agitMap == null ? null : _agitMap.gameObject;

		if (prevMapObj != null) {
			_agitMap.ClearPlayers();

			Vector3 pos = _agitMap.transform.localPosition;
			pos.x += 3000;
			_agitMap.transform.localPosition = pos;
		}

		var ani = _agitMap.GetComponent<Animation>();

		LoadAgitMap(skinID);
		Camera[] cameraList = _agitMap.transform.GetComponentsInChildren<Camera>();
		foreach( var c in cameraList ) {
			c.depth -= 3f;
		}

		if (ani != null) {
			yield return StartCoroutine(util.WaitAnimation( ani, "anim_agit_change_reverse", null));
		}

		if (prevMapObj != null) {
			UnityEngine.Object.Destroy(prevMapObj);
		}

		cameraList = _agitMap.transform.GetComponentsInChildren<Camera>();
		foreach( var c in cameraList ) {
			c.depth += 3f;
		}

		RefreshUI();
		GameGlobal.Instance ().SetActiveUICameraInput (true);

		util.StartSingleCoroutine( this, Co_RefreshMap() );
	}

	/// <summary>
	/// Resolves the skin id through the skin table. An unknown id logs and returns without creating
	/// a map, leaving _agitMap unchanged.
	/// </summary>
	void LoadAgitMap(int skinID)
	{
		GUILD_SKIN_INFO info = DataManager.instance._dicGuildSkinInfo.Get(skinID);
		if (info == null) {
			MLog.LogCritical("Invalid skin id : " + skinID);
			return;
		}
		// The new map is parented to this object and starts with no players. Co_RefreshMap fills
		// it later.
		_agitMap = AgitMap.Create(transform, info.skinMap);
		_agitMap.Initialize(this);
		_agitMap.ClearPlayers ();
	}

	/// <summary>
	/// Places dummy players first, then loads the real players over later frames via the map's own
	/// coroutine.
	/// </summary>
	public System.Collections.IEnumerator Co_RefreshMap()
	{
		_agitMap.RefreshAgitObjects ();
		_agitMap.LoadDummyPlayers ();
		// 데미 캐릭터가 나타날 시간을 준다.
		yield return null;
		yield return StartCoroutine( _agitMap.Co_LoadPlayers () );
	}

	public void RefreshGuildCoin()
	{
		// Shows the inventory's guild coin count with thousand separators.
		_c._lblGuildCoin.text = StringManager.Instance().GetStringThousandMarking( GameGlobal.Instance().Inventory.GetGuildCoinCount() );
	}

	/// <summary>
	/// Starts two independent chains. The member list is followed by the rank list and sorting, and
	/// the mercenary list is followed by a user-info lookup. cb runs only after sorting, and only
	/// if this screen is still live and the current scene is still the agit.
	/// </summary>
	void SendGuildList(System.Action cb)
	{
		GuildManager.instance.SendGuildUserInfoList( ( bool x ) => {
			if ( util.Disconnected( this ) )
				return;

			if ( GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GUILD_AGIT )
				return;

			GuildManager.instance.SendGuildUserRankList ( ( bool y ) =>
				{
					if ( util.Disconnected( this ) )
						return;

					if ( GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GUILD_AGIT )
						return;

					// 명예의 전당 소팅
					_lstGuildUserInfo = new System.Collections.Generic.List<GuildUserInfo>( GuildManager.instance._lstGuildUserInfo );

					//명예의전당은 이번주 기여도:내림차순->가입시간:오름차순->시퀀스:오름차순 순서로 정렬되며, 1,2,3등은 이번주 기여도가 0인 상황에서는 참가하지 않는다.
					System.Comparison<GuildUserInfo> comp = ( lhs, rhs ) =>
						{	
							// The first key puts every member whose IsJoinThisWeekRank is true
							// ahead of every member whose is false, whatever their points. For
							// example, two qualifying members with 50 points each are then ordered
							// by the earlier join_time.
							bool lRank = lhs.IsJoinThisWeekRank();
							bool rRank = rhs.IsJoinThisWeekRank();
							if( lRank != rRank ) {
								return lRank ? -1 :1;
							}
							var ret = -lhs.week_rankpoint.CompareTo( rhs.week_rankpoint );
							if ( ret != 0 )
								return ret;

							ret = lhs.join_time.CompareTo( rhs.join_time );
							if ( ret != 0 )
								return ret;

							return lhs.seq.CompareTo( rhs.seq );
						};
					_lstGuildUserInfo.Sort( comp );

					_lstRanker.Clear();
					_lstUnRanker.Clear();
					for ( int i =0 ; i < _lstGuildUserInfo.Count; ++ i ) {
						var item = _lstGuildUserInfo[i];

						// Because qualifying members are sorted first, this takes the top three.
						// For example, with five members of whom two qualify, _lstRanker gets two
						// and _lstUnRanker gets three.
						if ( _lstRanker.Count < 3 && item.IsJoinThisWeekRank() ) {
							_lstRanker.Add( item );
						} else {
							_lstUnRanker.Add( item );
						}

					}

					if ( cb != null ) {
						cb();
					}
				});

		});

		GuildManager.instance.SendGuildMercenaryList( () => {
			// Builds a comma-separated key list with a trailing comma, such as "12,34,", and skips
			// keys of zero or below.
			StringBuilder builder = new StringBuilder();
			var count =  GuildManager.instance._lstGuildMercenaryUserInfo.Count;
			for ( int i = 0; i < count; ++i ) {
				if( 0 < GuildManager.instance._lstGuildMercenaryUserInfo[i].userInfo.userkey ) {
					builder.Append( string.Format( "{0},", GuildManager.instance._lstGuildMercenaryUserInfo[i].userInfo.userkey ) );
				}
			}
			WebNetworkMgr.instance.SendGetUsersInfo( (ObveVik.PacketWrapper pw) =>
				{
					if( util.Disconnected( this ) == true ) {
						return;
					}
					// Copies returned user info into the mercenary entry with the same userkey.
					// Entries absent from the reply, or any failed reply, leave the list
					// unchanged.
					if ( pw._Success ) {
						ObveVik.Packet.ReceiveGetUsersInfoPacket rp = pw._ReceivePacket as ObveVik.Packet.ReceiveGetUsersInfoPacket;
						if ( rp.lstUserInfo.Count > 0 ) {
							for ( int i = 0; i < rp.lstUserInfo.Count; i++ ) {
								var result =  GuildManager.instance._lstGuildMercenaryUserInfo.Find( x => x.userInfo.userkey == rp.lstUserInfo[i].userkey );
								if( result != null ) {
									result.CopyUserInfo( rp.lstUserInfo[i] );
								}
							}		
						}
					}
				},  builder.ToString() );
		},GameGlobal.Instance().OwnerGuildSeq );
	}

	/// <summary>
	/// A reward request is sent only in reward time, when the schedule's current rank, the guild's
	/// weekly rank and the owner's weekly rank are all the same non-empty name and the owner's
	/// reward_rankname differs. For example, current "A", guild "A", owner "A" and reward "B" sends
	/// for "A", while reward "A" sends nothing.
	/// </summary>
	private void SendGuildRankReward()
	{
		if ( GuildManager.instance._guildSchedule == null ) {
			return;
		}
		if ( GuildManager.instance._ownerGuildInfo == null ) {
			return;
		}
		if ( GuildManager.instance._ownerInfo == null ) {
			return;
		}
		var nowRankName = GuildManager.instance._guildSchedule.curRankName;
		var rankName = GuildManager.instance._ownerGuildInfo.week_rankname;
		var ownerName = GuildManager.instance._ownerInfo.week_rankname;
		var rewardName = GuildManager.instance._ownerInfo.reward_rankname;

		if ( GuildManager.instance.IsGuildRewardTime() == false )
			return;
		if ( string.IsNullOrEmpty(nowRankName) )
			return;
		// 등급이 없으면
		if ( string.IsNullOrEmpty(rankName) )
			return;
		// 등급이 없으면
		if ( string.IsNullOrEmpty(ownerName) )
			return;
		// 보상시간이고 등급이 같고
		if ( rankName != nowRankName )
			return;
		// 현재 길드 등급 = 내 등급과 일치하고
		if ( rankName != ownerName )
			return;
		// 수령여부
		if ( rankName == rewardName )	// 받아야하는 등급과 다르면 보상
			return;
		// 보상등급과 다름
		NetworkProcess.Instance().Send_CG_USE_RANK_REWARD_GUILD( rankName );
	}

	/// <summary>
	/// Login refreshes the member lists and then places that member on the map. Logout removes the
	/// member's character. Chat shows a bubble over the sender. Other packet types are ignored.
	/// </summary>
	public void GuildChatReceiver( PACKET_BASE p )
	{
		switch ( (Packet_HC.PACKET_HC)p.type ) {
		case Packet_HC.PACKET_HC.HC_GUILD_NOTIFICATION_LOGIN:
			{
				P_HC_GUILD_NOTIFICATION_LOGIN recvPacket = p as P_HC_GUILD_NOTIFICATION_LOGIN;
				SendGuildList( () =>
				{
					if ( util.Disconnected( this ) )
						return;

					// 길드원 리스트에서 유저 찾기
					GuildUserInfo guildUserinfo = GuildManager.instance._lstGuildUserInfo.Find( x => x.account_seq == recvPacket.accountSeq );
					if ( guildUserinfo != null ) {
						// The dummy comes first, then the real player. Positions and colliders are
						// recomputed for the new character, and the warp animation plays only if a
						// player object was created.
						_agitMap.LoadDummyPlayer( guildUserinfo );
						var player = _agitMap.LoadPlayer( guildUserinfo.account_seq );
						_agitMap.RefreshPlayerPositions();
						_agitMap.RefreshCharacterColliders();
						if ( player != null ) {
							StartCoroutine(player.Co_PlayAni("warp_close"));
						}
					}
				});
				break;
			}
		case Packet_HC.PACKET_HC.HC_GUILD_NOTIFICATION_LOGOUT:
			{
				P_HC_GUILD_NOTIFICATION_LOGOUT recvPacket = p as P_HC_GUILD_NOTIFICATION_LOGOUT;
				_agitMap.ClearPlayer( recvPacket.accountSeq );
				_agitMap.RefreshCharacterColliders();
				break;
			}
		case Packet_HC.PACKET_HC.HC_GUILD_CHAT:
			{
				P_HC_GUILD_CHAT recvPacket = p as P_HC_GUILD_CHAT;		
				// Chat from a member with no link entry on the map is dropped without a bubble.
				string s = Utility.ByteToString( recvPacket.chatData );
				var linkInfo = _agitMap._link.Get (recvPacket.accountSeq);
				if( linkInfo != null )
				{
					linkInfo.block._ui.ShowBubble(s);
					linkInfo.player.PlayChatAni();
				}

				break;
			}
		}
	}

	/// <summary>
	/// Plays the exit clip and jumps it to normalizedTime 1, so the panel snaps closed with no
	/// visible motion. The open and close buttons and info areas switch to match.
	/// </summary>
	public void CloseMenuImmediately()
	{
		_c._goPivotRight.GetComponent<Animation> ().Play( "common_right_out" );
		_c._goPivotRight.GetComponent<Animation> ()[ "common_right_out" ].normalizedTime = 1.0f;

		_c._goBtnOpen.SetActive( true );
		_c._goBtnClose.SetActive( false );

		_c._goGuildInfo.SetActive (false);
		_c._goMatchInfo.SetActive (false);
	}

	/// <summary>
	/// Snaps the right panel open the same way as CloseMenuImmediately, using the entry clip.
	/// </summary>
	public void OpenMenuImmediately()
	{
		_c._goPivotRight.GetComponent<Animation> ().Play( "common_right_in" );
		_c._goPivotRight.GetComponent<Animation> ()[ "common_right_in" ].normalizedTime = 1.0f;

		_c._goBtnOpen.SetActive( false );
		_c._goBtnClose.SetActive( true );

		_c._goGuildInfo.SetActive (true);
		_c._goMatchInfo.SetActive (true);
	}

	/// <summary>
	/// Animated counterpart of OpenMenuImmediately, with the same button and info-area states.
	/// </summary>
	void OnButton_btn_open( GameObject go )
	{
		_c._goPivotRight.GetComponent<Animation> ().Play( "common_right_in" );

		_c._goBtnOpen.SetActive( false );
		_c._goBtnClose.SetActive( true );

		_c._goGuildInfo.SetActive (true);
		_c._goMatchInfo.SetActive (true);
	}

	/// <summary>
	/// Animated counterpart of CloseMenuImmediately.
	/// </summary>
	void OnButton_btn_close( GameObject go )
	{
		_c._goPivotRight.GetComponent<Animation> ().Play ( "common_right_out" );

		_c._goBtnOpen.SetActive( true );
		_c._goBtnClose.SetActive( false );

		_c._goGuildInfo.SetActive (false);
		_c._goMatchInfo.SetActive (false);
	}

	/// <summary>
	/// Swaps which panel is active before RefreshUI, so the refresh covers the newly shown rank
	/// panel.
	/// </summary>
	void OnButton_btn_MatchTap( GameObject go )
	{
		_c._guiAgitGuildDonate.gameObject.SetActive (false);
		_c._guiAgitGuildRank.gameObject.SetActive (true);
		RefreshUI();
	}

	void OnButton_btn_InfoTap( GameObject go )
	{
		_c._guiAgitGuildDonate.gameObject.SetActive (true);
		_c._guiAgitGuildRank.gameObject.SetActive (false);
		RefreshUI();
	}

	/// <summary>
	/// Checks the contract once a second while expireTime is still ahead of the current UTC time,
	/// and goes to the lobby as soon as state stops being 2. After expiry, if state is still 2, it
	/// asks the server to dismiss the contract. Only on success does it show the toast, zero the
	/// local contract fields and change scene.
	/// </summary>
	System.Collections.IEnumerator Co_CheckMercenaryExpireTime()
	{
		while ( GameGlobal.Instance().MercenaryInfo.expireTime > TimeManager.GetCurrntUTCTime() ) {
			if ( GameGlobal.Instance().MercenaryInfo.state != 2 ) {
				GameGlobal.Instance().ChangeScene( GameGlobal.SCENE.SCENE_LOBBY, false, true, true );
				yield break;
			}
			yield return new WaitForSeconds ( 1f );
		}
		if ( GameGlobal.Instance().MercenaryInfo.state == 2 ) {
			GuildManager.instance.SendDismissMercenaryContract( ( bool success, int result ) =>
				{
					if( success ) {
						PopupManager.ShowToastID( "EXPIRED_MERCENARY" );
						GameGlobal.Instance().MercenaryInfo.state = 0;
						GameGlobal.Instance().MercenaryInfo.guildSeq = 0;
						GameGlobal.Instance().MercenaryInfo.expireTime = 0;
						GameGlobal.Instance().ChangeScene( GameGlobal.SCENE.SCENE_LOBBY, false, true, true );
					}
				}, GameGlobal.Instance().OwnerInfo.accountSeq, GameGlobal.Instance().OwnerGuildSeq, GuildManager.instance._ownerInfo.account_seq );
		}
	}
}
