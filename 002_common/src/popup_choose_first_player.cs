/*
 * Sets up and plays the intro popup that shows turn order. SettingData fills up to four HUD_0N
 * panels with each player's portrait, name, guild or team label, colours, ladder grade, flag and
 * order card, and it shows a hot-time banner when one is active. Show then plays the animation for
 * the play mode, sends loading success, turns the base UI back on, starts the map BGM and destroys
 * the popup. GetGamePlayerByHUDIdx maps a HUD index from 1 to 4 to a player, so the panel loop and
 * MovePortrait go through the same slot layout. _main is set by SettingData, so MovePortrait and
 * PlayOrderNumSound depend on Show having run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class popup_choose_first_player : MonoBehaviour {

	protected ingame_main _main;
	/// <summary>
	/// Holds the last enemy given out in team guild matches, so the next enemy slot gets a
	/// different player. It is not reset between passes; with two enemies, each pass over slots 2
	/// and 3 still returns both of them.
	/// </summary>
	private long _enemyPlayerID = -1;

	/// <summary>
	/// Returns the player for a HUD index, or null when no player fits that slot.
	/// </summary>
	private GamePlayer GetGamePlayerByHUDIdx(int idx)
	{
		// A team guild match uses a fixed layout based on the local player's team instead of the
		// HUD object names.
		if( PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) && PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) )
		{
			GamePlayer currentPlayer =_main.GetPlayInfo(_main.CurrentMyPlayerID);

			int A_PlayerSlot = 0;
			int B_PlayerSlot = 0;

			// Red team: the local player is HUD 1 and the teammate HUD 4, so enemies fill 2 and 3.
			// Blue team: the local player is HUD 2 and the teammate HUD 3, so enemies fill 1 and
			// 4.
			if(currentPlayer.TeamType == Define.TEAM_TYPE.TEAM_RED)
			{
				A_PlayerSlot = 1; // currentPlayer
				B_PlayerSlot = 4;
			}
			else
			{
				A_PlayerSlot = 2; // currentPlayer
				B_PlayerSlot = 3;
			}

			if(idx == A_PlayerSlot)
			{
				return currentPlayer;
			}

			// The order of the Characters dictionary decides which enemy fills the first enemy
			// slot asked for.
			foreach( KeyValuePair<long, UnityEngine.GameObject> gameObj in _main.Characters )
			{
				GamePlayer p = gameObj.Value.GetComponent<GamePlayer>();

				if( currentPlayer != p )
				{
					if( B_PlayerSlot == idx )
					{
						if( currentPlayer.TeamType == p.TeamType )
						{
							return p;
						}
					}
					else
					{
						// An enemy slot takes the first opposing player who is not the enemy given
						// out last, and records that player.
						if( currentPlayer.TeamType != p.TeamType && _enemyPlayerID != p.PlayerID)
						{
							_enemyPlayerID = p.PlayerID;
							return p;
						}
					}
				}
			}
		}
		else
		{
			// Other modes match on the player's HUD object name containing the index digit. For
			// example, idx 2 returns the first character whose HUD name contains "2".
			foreach( KeyValuePair<long, UnityEngine.GameObject> gameObj in _main.Characters )
			{
				UnityEngine.GameObject characterObj = gameObj.Value;
				GamePlayer p = characterObj.GetComponent<GamePlayer>();
				if( p.HUD.name.Contains( idx.ToString() ) )
					return p;
			}
		}

		return null;
	}
	

	private void SettingData( ingame_main main )
	{
		_main = main;

		// 핫타임 이펙트 변경...
		GameObject goHotTimeAlert =  util.Find(gameObject, "hottime_alert", false);
		if( goHotTimeAlert != null  )
			goHotTimeAlert.SetActive(false);

		// The hot-time banner is off by default. It is shown only when hot time is active, and
		// never in observer mode or in either tournament mode.
		bool isHotTimeOpen = DataManager.instance.IsActiveHotTime();
		if( goHotTimeAlert != null && isHotTimeOpen && !GameGlobal.Instance().isObserverMode &&
		   !PlayTypeHelper.Instance().IsPlayTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) &&
		   !PlayTypeHelper.Instance().IsPlayLeagueTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) )
		{
			List<HOTTIME_SETTING> settingList = DataManager.instance._hottime_Setting_list;
			foreach( HOTTIME_SETTING setting  in settingList )
			{
				// A setting with a negative start or end hour is skipped.
				if( setting.startHour < 0 || setting.endHour < 0 )
					continue;
			
				long curTime = TimeManager.GetCurrntUTCTime();
				DateTime curTimeCs = TimeManager.ToCSharpTime( curTime );
				
				// Start and end are built on today's date from the current time, with the
				// setting's whole hours.
				DateTime start = new DateTime(curTimeCs.Year, curTimeCs.Month, curTimeCs.Day, setting.startHour, 0, 0);
				DateTime end = new DateTime(curTimeCs.Year, curTimeCs.Month, curTimeCs.Day, setting.endHour, 0, 0);
				
				long startUtcTime = TimeManager.ToUTCTime( start );
				// A window that crosses midnight has its end moved forward one day (86400 s). For
				// example, start 22 and end 2 gives today 22:00 to tomorrow 02:00, so 23:00 counts
				// as active.
				long endUtcTime = TimeManager.ToUTCTime( end )  + (setting.endHour < setting.startHour ? (1*60*60*24) : 0);
				
				bool isWork =  ( startUtcTime <= curTime && curTime < endUtcTime );
				// The first active setting wins, and the loop stops even if practice mode kept the
				// banner hidden.
				if( isWork )
				{
					// stringManager값이 있으면 띄워준다.
					if( setting != null && PlayTypeHelper.Instance().IsPracticeMode( GameGlobal.Instance().currentGradeType ) == false  )
					{
						goHotTimeAlert.SetActive( true );
						util.GetComponent<UILabel>( goHotTimeAlert, "text_titile" ).text = StringManager.Instance().GetString(setting.stringIndex);
					}
					break;
				}
			}
		}

		// HUD panels are numbered 1 to 4, and each index is filled by GetGamePlayerByHUDIdx or
		// hidden.
		for (int i = 1; i < 5; ++i)
		{
			GameObject goHUD = util.Find(this.gameObject, string.Format("HUD_0{0}",i),false);
			GameObject goCardBack = util.FindChildRecursive(this.transform, string.Format("img_card_back_hud_0{0}", i), true).gameObject;

			Transform teamTextObj = util.FindChildRecursive(this.transform, string.Format("hud_0{0}_team_text", i), true);
			
			GamePlayer p = GetGamePlayerByHUDIdx(i);
			if(p != null) 
			{
				// HUDs 2 and 3 get mirrored picture arrows and may get a flipped large portrait
				// further down.
				bool reverseUserImage = ((i==2)||(i==3));
				
				PrefabInstance imgPortrait = util.GetComponent<PrefabInstance>(goHUD, string.Format("main_0{0}/user_img/PI_IMG",i), true);
				
				ITEM_UserPic userPicTargetScript = null;
				if(imgPortrait != null)
				{
					// The user picture prefab is built on demand, and its ITEM_UserPic script is
					// added if missing before use.
					imgPortrait.Initialize();

					userPicTargetScript = util.GetOrAddComponent<ITEM_UserPic>(imgPortrait.Instance);
					userPicTargetScript.Initialize();
				}
				// On the local player's own panel the user_img object is hidden. The guild-match
				// "me" balloon and the channel-ticket box are set up here only.
				if(_main.CurrentMyPlayerID == p.PlayerID)
				{
					Transform goUser_img = util.FindChildRecursive(goHUD.transform, "user_img", true);
					if(goUser_img != null) { goUser_img.gameObject.SetActive(false); }

					if(userPicTargetScript != null)
					{
						userPicTargetScript.Refresh(p.PlayerID,-1);
						userPicTargetScript.SetArrow(true,reverseUserImage,p.UserInfo.sex);
					}
					
					if(PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
					{
						Transform trBalloonMe = util.FindChildRecursive(goHUD.transform, "balloon_me", true);
						if(trBalloonMe != null) { trBalloonMe.gameObject.SetActive(true); }
					}

					// The ticket box shows only when a channel ticket is equipped, with the
					// channel's minimum joy set into the localized text.
					if( 0 < p.EquipInfo.channelTicket.iteminfo_ID )
					{
						GameObject ticketHUD = util.FindChildRecursive(goHUD.transform, "use_ticket", true).gameObject;
						ticketHUD.SetActive( true );

						GameObject joyObj = util.Find( ticketHUD, "Label_Joy", false );
						joyObj.GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("joy_ticket_use"), StringManager.Instance().GetStringFromMoney(_main.ChannelGradeInfo.limitJoyMin, false));

						SHOP_INFO info = DataManager.instance.GetChannelTicketShopInfo( GameGlobal.Instance().currentGradeType );
						if(info != null)
						{
							string ticketTexturePath = String.Format("Sprite{0}", info.displayResource );
							UtilForNGUI.SetTexture2( util.GetComponent<UITexture>(ticketHUD, "box/ticket", false), ticketTexturePath);
						}
					}
				}
				else
				{
					// A negative PlayerID has no profile, so the picture is reset with -1 ids and
					// the default profile icon is put on its texture.
					if(p.PlayerID < 0)
					{
						if(userPicTargetScript != null)
						{
							userPicTargetScript.Refresh(-1, -1);
							
							userPicTargetScript.SetArrow(true,reverseUserImage, 2);

							UITexture imageUnknown = util.Find( imgPortrait.Instance, "Texture", false ).GetComponent<UITexture>();
							UtilForNGUI.SetTexture2( imageUnknown, "Sprite/defaultProfileIcon");
						}
					}
					else
					{
						bool isOn = false;
						// A player who has set picture_reject_flag has the portrait hidden.
						// Players with no friend-manager entry are treated as not rejecting.
						UserInfo info = FriendManager.instance.GetUserPic( p.PlayerID );
						if( info != null )
						{
							isOn = info.picture_reject_flag;
						}

						Transform goUser_img = util.FindChildRecursive(goHUD.transform, "user_img", true);
						if(isOn)
						{
							goUser_img.gameObject.SetActive(false);
						}
						else
						{
							goUser_img.gameObject.SetActive(true);
							if(userPicTargetScript != null)
							{
								userPicTargetScript.Refresh(p.PlayerID, -1);
								userPicTargetScript.SetArrow(true,reverseUserImage, p.UserInfo.sex);
							}
						}
					}
				}
				goHUD.SetActive(true);
				goCardBack.SetActive(true);

				UILabel nickNameLabel = util.FindChildRecursive(goHUD.transform, "text_player_name", false).gameObject.GetComponent<UILabel>();

				if( nickNameLabel != null )
				{
					// Arial is switched on when the nickname has characters that don't match the
					// current language font.
					nickNameLabel.UseArial = StringManager.Instance().IsExistMismatchedLanguage( p.NickName() );
					nickNameLabel.text = p.NickName();
				}

				// Guild matches put the guild name on a team label instead of the per-panel badge.
				// Team play uses the shared red or blue label, and other play uses this HUD's own
				// team text. A hired mercenary shows the mercenary's guild name.
				if(PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
				{
					UILabel teamLabel = null;
					if(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
					{
						if(p.TeamType == Define.TEAM_TYPE.TEAM_RED)
							teamLabel = util.Find(gameObject, "red/red_back/red_team_text", false).GetComponent<UILabel>();
						else
							teamLabel = util.Find(gameObject, "blue/blue_back/blue_team_text", false).GetComponent<UILabel>();
					}
					else
					{
						teamLabel = util.FindChildRecursive(this.transform, string.Format("hud_0{0}_team_text", i), true).gameObject.GetComponent<UILabel>();
					}
					string guildName = Utility.ByteToString(p.UserInfo.guildName);
					if (p.MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED)
						guildName = Utility.ByteToString(p.MercenaryInfo.guildName);
					teamLabel.text = guildName;
					teamLabel.UseArial = StringManager.Instance().IsExistMismatchedLanguage( guildName );
				}
				else
				{
					GameObject guildObject = util.FindChildRecursive(goHUD.transform, "guild_name", false).gameObject;

					string guildName = Utility.ByteToString(p.UserInfo.guildName);
					if (p.MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED)
					{
						guildName = Utility.ByteToString(p.MercenaryInfo.guildName);
					}

					// The per-panel guild badge appears only when there is a guild name.
					if(string.IsNullOrEmpty( guildName ) == false  )
					{
						guildObject.SetActive(true);
						UILabel guildLabel = util.Find( guildObject, "label", false ).GetComponent<UILabel>();
						guildLabel.text = guildName ;
						guildLabel.UseArial = StringManager.Instance().IsExistMismatchedLanguage( guildName );
					}else
					{
						guildObject.SetActive(false);
					}
				}

				ITEM_CHARACTER itemCharacterInfo = null;
				// A failed character lookup returns from SettingData as a whole, so any later HUD
				// indexes stay as they were.
				if(!DataManager.instance.GetItemInfo(p.EquipInfo.character.iteminfo_char_ID,out itemCharacterInfo))
				{
					return;
				}

				GameObject goCharicterImageObject =util.FindChildRecursive(goHUD.transform, "img_portrait", false).gameObject;
				goCharicterImageObject.GetComponent<UITexture>().mainTexture = ResourceManager.Load(String.Format("Sprite{0}", itemCharacterInfo.portraitName)) as Texture;

				string largePortraitName = itemCharacterInfo.largeportraitName;
				GameObject goCharicterPortraiteObject = util.FindChildRecursive(goHUD.transform, "char_portrait", false).gameObject;
				UITexture tex = goCharicterPortraiteObject.GetComponent<UITexture>();
				tex.mainTexture = ResourceManager.Load(string.Format("Sprite/icon_group/icon_character/{0}", largePortraitName)) as Texture;

				// Characters marked for reversal on a mirrored HUD (2 or 3) have the small
				// portrait rotation reset and the large portrait flipped on X.
				if( DataManager.instance.IsCharPortraitRevere(p.EquipInfo.character.iteminfo_char_ID) && reverseUserImage)
				{
					util.FindChildRecursive(goHUD.transform, "img_portrait", false).localRotation = Quaternion.identity;
					util.FindChildRecursive(goHUD.transform, "char_portrait", false).localScale = new Vector3(-1, 1, 1);
				}


				// Panel colours come from the player's SlotIndex, taken from the normal colour
				// table in free-for-all and the team table in team play.
				if(!PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
				{
					//player name color change
					util.FindChildRecursive(goHUD.transform, "img_name_bar", false).gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_img_player_name_{0}" , util.NormalColorName[p.SlotIndex]);

					//portrait frame color change
					util.FindChildRecursive(goHUD.transform, "bg_character", false).gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_character_{0}" , util.NormalColorName[p.SlotIndex]);
				}
				else
				{
					//player name color change
					util.FindChildRecursive(goHUD.transform, "img_name_bar", false).gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_img_player_name_{0}" , util.TeamColorName[p.SlotIndex]);
					
					//portrait frame color change
					util.FindChildRecursive(goHUD.transform, "bg_character", false).gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_character_{0}" , util.TeamColorName[p.SlotIndex]);
				}

				UIDefine.LadderGradeImage grade = new UIDefine.LadderGradeImage();
				// The ladder grade widget is set up on this panel's grade object, then set from
				// the player's record.
				grade.Initialize( util.FindChildRecursive(goHUD.transform, "grade", false).gameObject );
				grade.Set( p.GameRecordInfo.ladder_grade );

				UITexture national_flag = util.Find( util.FindChildRecursive(goHUD.transform, "name_bar", false).gameObject, "national_flag/flag", false ).GetComponent<UITexture>();
				NationalFlagInfo nationalFlagInfo =  DataManager.instance.GetNationalFlagInfo( p.CountryCode );
				// The flag texture path comes from the player's country code through the national
				// flag data.
				string texturePath = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, nationalFlagInfo.resourcePath);
				UtilForNGUI.SetTexture2( national_flag, texturePath);

				//order number setting
				if(p.OrderNum == 1)
				{
					// The first player (OrderNum 1) gets the card image. All others get the card
					// with their number written on it.
					goCardBack.transform.Find("img_card").gameObject.SetActive(true);
					goCardBack.transform.Find("img_card_num").gameObject.SetActive(false);
				}
				else
				{
					goCardBack.transform.Find("img_card").gameObject.SetActive(false);

					GameObject goCardNum = goCardBack.transform.Find("img_card_num").gameObject;
					goCardNum.SetActive(true);
					util.FindChildRecursive(goCardNum.transform, "text_num", false).gameObject.GetComponent<UILabel>().text = p.OrderNum.ToString();

					// The item balloon shows for order 2 and later in 1vs1, and for order 3 and
					// later in other modes.
					bool isShowBalloonItem = false;
					if(PlayTypeHelper.Instance().IsPlayType1vs1((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
					{
						isShowBalloonItem = (1 < p.OrderNum);
					}
					else
					{
						isShowBalloonItem = (2 < p.OrderNum);
					}

					if(isShowBalloonItem){ goHUD.transform.Find("balloon_item").gameObject.SetActive(true); }
				}
			}
			else
			{
				// With no player for this index, the panel, its card back and its team text are
				// all hidden.
				goHUD.SetActive(false);
				goCardBack.SetActive(false);

				if(teamTextObj != null) { teamTextObj.gameObject.SetActive(false); }
			}
		}
	}

	public IEnumerator Show(ingame_main main)
	{
		// SettingData has to run first so that _main and the panels are ready before either branch
		// uses them.
		SettingData(main);

		// In story mode the intro animation is skipped. BGM, loading success and the base UI are
		// handled at once, and the popup is destroyed.
		if( StorymodeManager.Instance._isPlaying )
		{
			SoundManager.instance.StopBGM();

			SoundManager.instance.Play(
				new SoundInfo(){ isBGM = true, soundName = string.Format("Sound/{0}_1", _main.MapSkinBGMInfo.mapBGMName) });

			SoundManager.instance.Play(
				new SoundInfo(){ isBGM = true, soundName = string.Format("Sound/{0}_2", _main.MapSkinBGMInfo.mapBGMName), isNext = true });

			NetworkProcess.Instance().Send_CG_LOADING_SUCCESS();

			_main.ActiveBaseUI(true);

			_main.ShowIngameChatOrStoryBtns();

			this.gameObject.SetActive (false);
			GameObject.Destroy( this.gameObject );

			yield break;
		}

		gameObject.SetActive(true);

		SoundManager.instance.StopBGM();
		SoundManager.instance.Play(new SoundInfo( ){ isBGM = false, soundName = "Sound/FX_READY" });


		// The animation clip depends on the mode: guild team, guild individual or the normal clip.
		// Loading success is sent only after it finishes.
		if(PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
		{
			if(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
			{
				yield return StartCoroutine( util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "ingame_popup_choose_first_player_guild") );
			}
			else
			{	
				yield return StartCoroutine( util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "ingame_popup_choose_first_player_guild_individual") );
			}
		}
		else
		{
			yield return StartCoroutine( util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "ingame_popup_choose_first_player") );
		}

		NetworkProcess.Instance().Send_CG_LOADING_SUCCESS();

		_main.ActiveBaseUI(true);

		// This coroutine runs on GameGlobal because this popup is destroyed a few lines later, and
		// a coroutine on a destroyed object stops.
		GameGlobal.Instance().StartCoroutine( _main.ShowWaitingOtherPlayerPopup() );

		// The map's "_1" track starts first, and the "_2" track is queued with isNext.
		SoundManager.instance.Play(
			new SoundInfo(){ isBGM = true, soundName = string.Format("Sound/{0}_1", _main.MapSkinBGMInfo.mapBGMName) });

		SoundManager.instance.Play(
			new SoundInfo(){ isBGM = true, soundName = string.Format("Sound/{0}_2", _main.MapSkinBGMInfo.mapBGMName), isNext = true });

		_main.ShowIngameChatOrStoryBtns();

		this.gameObject.SetActive (false);
		GameObject.Destroy( this.gameObject );

	}

	/// <summary>
	/// Moves at a constant speed so that the trip takes about 0.4 s. For example, a distance of 2
	/// units gives 5 units per second. The last line puts the portrait exactly on the target to
	/// cancel any overshoot from frame timing.
	/// </summary>
	public IEnumerator MovePlayerPortrait( GameObject goPortrait, GameObject goTargetPos )
	{
		Vector3 targetPos = goTargetPos.transform.position;
		float moveTime = 0.4f;

		float dis = Vector3.Distance(targetPos, goPortrait.transform.position);
		float moveSpeed = dis / moveTime;
		Vector3 dir = targetPos - goPortrait.transform.position;
		dir.Normalize();

		while( 0.0f < moveTime )
		{
			goPortrait.transform.position += dir * moveSpeed * Time.deltaTime;
			moveTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		goPortrait.transform.position = targetPos;
	}

	/// <summary>
	/// Starts a move for each panel's portrait toward the same player's in-game HUD portrait. The
	/// slot mapping is the one SettingData used, including the _enemyPlayerID order.
	/// </summary>
	public void MovePortrait()
	{
		for (int i = 1; i < 5; ++i)
		{
			GameObject goHUD = transform.Find( string.Format("HUD_0{0}",i) ).gameObject;
			GameObject goCharacter = util.FindChildRecursive(goHUD.transform, "img_portrait", false).gameObject;

			GamePlayer p = GetGamePlayerByHUDIdx(i);
			
			if(p != null) 
			{
				GameObject goTargetP = util.FindChildRecursive(p.HUD.transform, "img_portrait", false).gameObject;
				
				StartCoroutine( MovePlayerPortrait( goCharacter, goTargetP ) );
			}
		}
	}

	/// <summary>
	/// Plays the first-turn voice for the local player's order. For example, OrderNum 2 plays
	/// Sound/Voice_Ingame_FirstTurn_2.
	/// </summary>
	public void PlayOrderNumSound()
	{
		GamePlayer currentPlayer =_main.GetPlayInfo(_main.CurrentMyPlayerID);

		SoundManager.instance.Play( 
		                           new SoundInfo(){ soundName = string.Format("Sound/Voice_Ingame_FirstTurn_{0}",currentPlayer.OrderNum) ,isBGM=false});
	}
}
