/*
 * Drives the top-right HUD panel: Initialize caches the currency, chat and ping widgets and binds
 * the buttons, after which other code pushes data in through SetWalletInfo, SetChatLabel,
 * UpdateLatency and SetGuildNotice. The diamond, gold and setting buttons show a toast instead of
 * acting while the current scene is a room or tournament room; the topaz button opens its popup in
 * any scene. The chat and guild-notice clicks start a connection to each chat server that is not
 * yet connected, then open the chat window. A guild notice stays up while its Animation plays, and
 * then a coroutine hides it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using UnityEngine;

public class GUIhud : UIRootEx
{
	/// <summary>
	/// Shows the sum of two wallet fields, not a single one; see SetWalletInfo.
	/// </summary>
	private UILabel _lblCashValue;
	private UILabel _lblGoldValue;
	private UILabel _lblTopazValue;
	private UILabel _lblChat;
	/// <summary>
	/// UpdateLatency checks this for null before use, so the HUD still works when no ping sprite is
	/// found.
	/// </summary>
	private UISprite _ui_sprite_ping;

	/// <summary>
	/// Hidden in Initialize and shown only by SetGuildNotice; Co_WaitAndCloseGuildNotice hides it
	/// again.
	/// </summary>
	private GameObject _goGuildNotice;
	private MojitoLocalize _mllGuildNotice;	

	#region base
	public override void Initialize()
	{
		// The base setup runs before any child lookup below.
		base.Initialize();
		_lblCashValue = util.GetComponent<UILabel>(gameObject, "AnchorTopRight/Panel/diamond/cell/label", false);				
		_lblGoldValue = util.GetComponent<UILabel>(gameObject, "AnchorTopRight/Panel/gold/cell/label", false);
		_lblTopazValue = util.GetComponent<UILabel>(gameObject, "AnchorTopRight/Panel/topaz/cell/label", false);
		_lblChat = util.GetComponent<UILabel>(gameObject, "AnchorTopRight/Panel/Notice/label", false);
		_lblChat.UseArial = true;

		// ping
		_ui_sprite_ping = util.GetComponent<UISprite>(gameObject, "AnchorTopRight/Panel/ping", false);

		// 리뷰 서버이면서 patch_review_hide 가 설정되어 있으면 ...
		if ( GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && GameGlobal.Instance ().patch_review_hide == true ) {
			// 채팅 버튼 비활성 시킨다.
			NGUITools.SetActive(this.transform.Find("AnchorTopRight/Panel/Notice").gameObject, false );
			NGUITools.SetActive(this.transform.Find("AnchorTopRight/Panel/Backgorund").gameObject, false );
			NGUITools.SetActive(this.transform.Find("AnchorTopRight/Panel/btn_chat").gameObject, false );
		}

		_goGuildNotice = util.Find(gameObject, "AnchorTopRight/Panel/NoticeGuild");
		_goGuildNotice.SetActive(false);
		_mllGuildNotice = util.GetComponent<MojitoLocalize>(gameObject, "AnchorTopRight/Panel/NoticeGuild/label");
		
		// 버튼 이벤트 연결.
		UIEventListener.Get (util.Find (gameObject, "AnchorTopRight/Panel/btn_chat", false)).onClick = OnButton_btn_chat;
		UIEventListener.Get (util.Find (gameObject, "AnchorTopRight/Panel/diamond/btn_diamond", false)).onClick = OnButton_btn_diamond;
		UIEventListener.Get (util.Find (gameObject, "AnchorTopRight/Panel/gold/btn_gold", false)).onClick = OnButton_btn_gold;
		UIEventListener.Get (util.Find (gameObject, "AnchorTopRight/Panel/topaz/btn_topaz", false)).onClick = OnButton_btn_topaz;
		UIEventListener.Get (util.Find (gameObject, "AnchorTopRight/Panel/btn_setting", false)).onClick = OnButton_btn_setting;
		UIEventListener.Get(util.Find(_goGuildNotice, "bg")).onClick = OnButton_btn_guild_notice;

		// 현재 핑 정보를 갱신.
		UpdateLatency(200);
	}
	#endregion

    /// <summary>
    /// Each amount is formatted by GetStringThousandMarking; the diamond label adds cash_value and
    /// cash_p_value first, so 100 and 20 are shown as 120.
    /// </summary>
    public void SetWalletInfo(WALLET_INFO walletInfo)
    {                 
        _lblCashValue.text = StringManager.Instance().GetStringThousandMarking( walletInfo.cash_value + walletInfo.cash_p_value );
        _lblGoldValue.text = StringManager.Instance().GetStringThousandMarking( walletInfo.gold_value );
        _lblTopazValue.text = StringManager.Instance().GetStringThousandMarking( walletInfo.topaz_vlaue );
    }
    
	#region OnButton
	/// <summary>
	/// The same room and tournament-room guard appears in the gold and setting handlers; on a match
	/// only the toast is shown and no log or popup follows.
	/// </summary>
	public void OnButton_btn_diamond(GameObject btnobj){		
		if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_ROOM ||
			GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM
		)
		{
			// 방/대회 방 입장후 사용 불가
			PopupManager.ShowToastID("CANNOT_USE_HUD_MENU", new System.Object[0]);
			return;
		}

        // The diamond and gold handlers send this log with identical fixed arguments and open the
        // same wallet mall popup, differing only in the tab passed as arg.
        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(3000L, "none", 200, -1, "none");        
		PopupManager.ShowPopupEx (new PopupInfo(){
			popupType = PopupManager.POPUPTYPE.WALLET_MALL,
			arg = POPUP_shop_popup_wallet_mall.TAB_TYPE.CASH,
			gameLogEnter = 200
		});
		
	}
	
	public void OnButton_btn_gold(GameObject btnobj){

		if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_ROOM ||
			GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM
		)
		{
			// 방/대회 방 입장후 사용 불가
			PopupManager.ShowToastID("CANNOT_USE_HUD_MENU", new System.Object[0]);
			return;
		}

        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(3000L, "none", 200, -1, "none");        
		PopupManager.ShowPopupEx (new PopupInfo(){
			popupType = PopupManager.POPUPTYPE.WALLET_MALL,
			arg = POPUP_shop_popup_wallet_mall.TAB_TYPE.GOLD,
			gameLogEnter = 200
		});
	}
	
	/// <summary>
	/// Unlike the other currency and setting buttons, this one has no scene guard.
	/// </summary>
	public void OnButton_btn_topaz(GameObject btnobj){
		PopupManager.ShowPopupEx (new PopupInfo(){
			popupType = PopupManager.POPUPTYPE.TOPAZ_INFO
		});	
	}

	public void OnButton_btn_setting(GameObject btnobj){
		if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_ROOM ||
			GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM
		)
		{
			// 방/대회 방 입장후 사용 불가
			PopupManager.ShowToastID("CANNOT_USE_HUD_MENU", new System.Object[0]);
			return;
		}
		
		PopupManager.ShowPopupEx (new PopupInfo(){
			popupType = PopupManager.POPUPTYPE.OPTION
		});
	}
	
	/// <summary>
	/// Each chat server is connected only if not already connected, and the window is shown right
	/// after ConnectServer returns, without waiting. The false argument differs from the
	/// guild-notice handler, which passes true to open the notice tab.
	/// </summary>
	public void OnButton_btn_chat(GameObject btnobj)
	{
		if (!NetworkManager.Instance.IsChatServerConnected ())
		{
			ChatManager.Instance.ConnectServer ();
		}

		if (!NetworkManager.Instance.IsGuildChatServerConnected ()) 
		{
			GuildChatManager.Instance.ConnectServer();
		}

		GUIManager.Instance.GetChat().Show( false );
        
	}
	
	public void SetChatLabel(string msg)
	{
		_lblChat.text = msg;
	}
	#endregion

	/// <summary>
	/// Initialize calls this with 200, so the ping sprite has a name before any real measure
	/// arrives.
	/// </summary>
	public void UpdateLatency(long latency)
	{
		if( _ui_sprite_ping != null )
		{
			_ui_sprite_ping.spriteName = util.GetPingSpriteName(latency);
			MLog.Log("UpdateLatency: " + latency);
		}
	}

	/// <summary>
	/// Deactivating before activating puts the object through a fresh enable even when a notice is
	/// already showing; the label text is set after it is active, then the hide coroutine is
	/// started.
	/// </summary>
	public void SetGuildNotice(string msg)
	{
		_goGuildNotice.SetActive(false);
		_goGuildNotice.SetActive(true);
		_mllGuildNotice.Set(msg);
		util.StartSingleCoroutine(this, Co_WaitAndCloseGuildNotice());
	}

	/// <summary>
	/// Runs synchronously up to its first yield: with no Animation, or one that is not playing at
	/// the first check, the notice is hidden within the StartSingleCoroutine call itself; otherwise
	/// it checks once per frame until playback ends.
	/// </summary>
	private IEnumerator Co_WaitAndCloseGuildNotice()
	{
		var ani = _goGuildNotice.GetComponent<Animation>();
		if(ani != null)
		{
			while(ani.isPlaying)
			{
				yield return null;
			}
		}
		_goGuildNotice.SetActive(false);
	}
	
	public void OnButton_btn_guild_notice(GameObject btnobj)
	{
		if (!NetworkManager.Instance.IsChatServerConnected ()) 
		{
			ChatManager.Instance.ConnectServer ();
		}

		if (!NetworkManager.Instance.IsGuildChatServerConnected ()) 
		{
			GuildChatManager.Instance.ConnectServer();
		}

		// 공지 메시지 탭으로...
		GUIManager.Instance.GetChat().Show(true);
	}	
}
