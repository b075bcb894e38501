/*
 * Shows a popup for writing guild text of three kinds, chosen by the popup argument: a board post,
 * the guild notice or the guild description. OnInitialized reads the type, binds controls and
 * handlers once, caps input at 50 characters, registers the back button and prefills the field
 * through SetInfo. OK trims and filters the text, then sends it with the GuildManager call for the
 * type. OnFinishWrite is the callback; it closes the popup and then runs the caller's okAction.
 */
using UnityEngine;
using System;

public class POPUP_guild_popup_write : POPUP_Base
{
	public enum TYPE
	{
		BOARD,				
		NOTICE,				
		ABOUT,
	}
	TYPE _type;

	UILabel		_lblPopupUserNick;	
	UILabel		_lblTitle;
	UIInput		_ipPopupComment;	

	bool		_initialized;		

	void InitComponent()
	{
		_lblTitle		= util.GetComponent<UILabel>( gameObject, "pivot" + "/tit" );
		_lblPopupUserNick= util.GetComponent<UILabel>( gameObject, "pivot" + "/label" );
		_ipPopupComment	= util.GetComponent<UIInput>( gameObject, "pivot" + "/Input" );

		// Tapping the backdrop created here cancels, the same as the close button.
		GameObject back	= util.AddLockBack(gameObject);
		UIEventListener.Get(back).onClick = OnButton_btn_cancel;

		//	Close
		UIEventListener.Get( util.Find( gameObject, "pivot/btn_cancel") ).onClick = OnButton_btn_cancel;
		//	OK
		UIEventListener.Get( util.Find( gameObject, "pivot/btn_ok") ).onClick = OnButton_btn_ok;


		_ipPopupComment.label.UseArial = true;
	}

	#region POPUP_Base

	public override void OnInitialized()
	{
		base.OnInitialized();

		// The type is read on every open, before the one-time binding, so a reused popup can
		// switch kinds.
		_type	= (TYPE)_PopupInfo.arg;

		if( !_initialized )
		{
			InitComponent();
			_initialized	= true;
		}

		//	Comment
		_ipPopupComment.characterLimit	= 50;
		// Back
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel");

		gameObject.SetActive( true );
		SetInfo();
	}

	void SetInfo()
	{
		_lblPopupUserNick.text	= Utility.ByteToString( GameGlobal.Instance().OwnerInfo.nickName, -1 );
		_lblPopupUserNick.gameObject.SetActive( _type == TYPE.BOARD );

		// The field is cleared first so a board post starts empty. Notice and description then
		// overwrite it with the current guild text.
		_ipPopupComment.value	= string.Empty;
		if( _type == TYPE.BOARD )
		{
			_lblTitle.text	= StringManager.Instance().GetString("GUILD_WRITE_TITLE_BOARD");
		}
		else if( _type == TYPE.NOTICE )
		{
			_lblTitle.text	= StringManager.Instance().GetString("GUILD_WRITE_TITLE_NOTICE");
			// An empty or null notice is prefilled with a default text for the player to edit.
			if( string.IsNullOrEmpty(GuildManager.instance._ownerGuildInfo.notice) )
			{
				_ipPopupComment.value	= StringManager.Instance().GetString("GUILD_DEFAULT_NOTICE");
			}
			else
			{
				_ipPopupComment.value	= GuildManager.instance._ownerGuildInfo.notice;
			}
		}
		else if( _type == TYPE.ABOUT )
		{
			_lblTitle.text	= StringManager.Instance().GetString("GUILD_WRITE_TITLE_ABOUT");
			_ipPopupComment.value	= GuildManager.instance._ownerGuildInfo.about;
		}
		else
		{
			GodLib.MLog.LogCritical("Invalid guild write type: " + _type);
			Close();
		}


	}

	void OnFinishWrite()
	{
		//	null-check for close-destroyed some popup (battle)
		if (this == null || gameObject == null)
		{
			return;
		}

		// Close runs before okAction, so the caller's action runs after the popup is closed.
		Close();
		if( _PopupInfo.okAction != null ) 
			_PopupInfo.okAction();
	}


	//////////////////////////////////////////////////////////////////////////
	/// @brief Submit
	//////////////////////////////////////////////////////////////////////////
	void OnSubmit()
	{
		// Trimming first means whitespace-only input counts as empty.
		string comment	= _ipPopupComment.value.Trim();
		if( comment.Length <= 0 ) 
		{
			PopupManager.ShowToastID( "GUILD_WRITE_EMPTY" );
			return;
		}

		// FilterChatting yields an empty string for acceptable text. Any other result is passed
		// into the error toast.
		string chk	= StringManager.Instance().FilterChatting( comment, false );
		if( !chk.Equals(string.Empty) ) {
			PopupManager.ShowToastID( "ERROR_FILTER_STRING", chk );
			return;
		}

		if( _type == TYPE.BOARD )
		{
			GuildManager.instance.SendGuildBoardWrite( OnFinishWrite, comment );
		}
		else if( _type == TYPE.ABOUT )
		{
			GuildManager.instance.SendGuildAboutWrite( OnFinishWrite, comment );
		}
		else if( _type == TYPE.NOTICE )
		{
			GuildManager.instance.SendGuildNoticeWrite( OnFinishWrite, comment );
		}
		else
		{
			GodLib.MLog.LogCritical("Invalid guild write type: " + _type);
			Close();
		}
	}


	void Close()
	{
		PopupManager.ClosePopupEx( _PopupInfo, gameObject );
	}

	#endregion POPUP_Base

	#region event
	void OnButton_btn_cancel( GameObject _go )	{	Close();		}
	void OnButton_btn_ok( GameObject _go )		{	OnSubmit();		}
	#endregion event
}
