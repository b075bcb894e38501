/*
 * Shows a self-closing guild toast for four events carried in an ARG: guild open, guild create,
 * skin unlocked and skin changed. OnInitialized binds the children and starts a single coroutine.
 * That coroutine shows only the message and effect for the event and, for the two skin events,
 * fills in the skin name and icon. It then plays the in animation, waits three seconds, plays the
 * out animation and closes the popup. For an unlock it first waits for the animation to stop,
 * plays the unlock clip and removes the lock icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class POPUP_guild_toast_skin_alert : POPUP_Base
{
	public class ARG
	{
		public TYPE		_type;
		public int		_skinID;
	}

	public enum TYPE
	{
		NONE = 0,
		GUILD_OPEN,
		GUILD_CREATE,
		GUILD_SKIN_OPEN,
		GUILD_SKIN_CHANGE,
	}

	class Comp
	{
		public GameObject	_goFirst;
		public GameObject	_goCreate;
		public GameObject	_goSkinOpen;
		public GameObject	_goSkinChange;
		public GameObject	_effFirst;
		public GameObject	_effSkinOpen;
		public GameObject	_effSkinChange;
		public UITexture	_texSkin;
		public GameObject	_goLock;
	}
	Comp			_c	= new Comp();

	void InitComponent()
	{
		_c._goFirst		= util.Find( gameObject, "pivot/skin_mission/Table/msg_guild_open" );
		_c._goCreate	= util.Find( gameObject, "pivot/skin_mission/Table/msg_guild_create" );
		_c._goSkinOpen	= util.Find( gameObject, "pivot/skin_mission/Table/msg_guild_skin_open" );
		_c._goSkinChange= util.Find( gameObject, "pivot/skin_mission/Table/msg_guild_skin_change" );
		_c._effFirst	= util.Find( gameObject, "pivot/skin_mission/eff/eff_first" );
		_c._effSkinOpen	= util.Find( gameObject, "pivot/skin_mission/eff/eff_open" );
		_c._effSkinChange=util.Find( gameObject, "pivot/skin_mission/eff/eff_change" );
		_c._texSkin		= util.GetComponent<UITexture>( gameObject, "pivot/skin_mission/Table/GUILD_AGIT_SKIN_ICON/skin_icon" );
		_c._goLock		= util.Find( gameObject, "pivot/skin_mission/Table/GUILD_AGIT_SKIN_ICON/lock" );
	}

	#region POPUP_Base
	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
		
		util.StartSingleCoroutine( this, Co_AniFinishProcess() );
	}

	IEnumerator Co_AniFinishProcess()
	{
		// _PopupInfo.arg must be an ARG. With TYPE.NONE, no message, effect or lock is shown.
		ARG arg	= _PopupInfo.arg as ARG;
		_c._goFirst.SetActive	( arg._type == TYPE.GUILD_OPEN );
		_c._goCreate.SetActive	( arg._type == TYPE.GUILD_CREATE );
		_c._goSkinOpen.SetActive( arg._type == TYPE.GUILD_SKIN_OPEN );
		_c._goSkinChange.SetActive( arg._type == TYPE.GUILD_SKIN_CHANGE );
		_c._goLock.SetActive	( arg._type == TYPE.GUILD_SKIN_OPEN );
		_c._effFirst.SetActive	( arg._type == TYPE.GUILD_OPEN || arg._type == TYPE.GUILD_CREATE );
		_c._effSkinOpen.SetActive( arg._type == TYPE.GUILD_SKIN_OPEN );
		_c._effSkinChange.SetActive( arg._type == TYPE.GUILD_SKIN_CHANGE );

		// Skin
		if( arg._type == TYPE.GUILD_SKIN_OPEN || arg._type == TYPE.GUILD_SKIN_CHANGE )
		{
			// The skin name goes into the title of whichever message object matches the event.
			GameObject goSkin	= (arg._type == TYPE.GUILD_SKIN_OPEN) ? _c._goSkinOpen : _c._goSkinChange;
			// _skinID must exist in the skin table, since info is used without a check.
			GUILD_SKIN_INFO info= DataManager.instance._dicGuildSkinInfo.Get( arg._skinID );
			string skinName		= StringManager.Instance().GetString( info.skinName );

			MojitoLocalize mll	= util.GetComponent<MojitoLocalize>( goSkin, "title" );
			mll.Set( skinName );
			UtilForNGUI.SetTexture2( _c._texSkin, info.icon );
		}

		Animation ani	= util.GetComponent<Animation>( gameObject, "pivot" );
		yield return StartCoroutine( util.WaitAnimation(	ani, "common_popup_in", null ) );

		if( arg._type == TYPE.GUILD_SKIN_OPEN )
		{
			// Waits out anything still playing so the unlock clip starts only after the in
			// animation has fully ended.
			while( ani.isPlaying )
			{	yield return null;	}

			yield return StartCoroutine( util.WaitAnimation(	ani, "lobby_guild_agit_unlock", null ) );
			// The lock is removed only after the unlock clip finishes.
			_c._goLock.SetActive( false );
		}

		// WaitForSeconds uses scaled time, so the three-second display stretches or stops with
		// Time.timeScale.
		yield return	new WaitForSeconds( 3f );
		yield return StartCoroutine( util.WaitAnimation(	ani, "common_popup_out", null ) );
		
		PopupManager.ClosePopupEx( _PopupInfo, gameObject );
	}
	#endregion POPUP_Base
}
