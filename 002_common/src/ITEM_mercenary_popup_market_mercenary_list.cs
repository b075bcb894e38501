/*
 * Fills one row of the mercenary market list from a GuildMercenaryUserInfo: portrait, level
 * derived from exp, nickname, dice icon, last week's guild game points and comment. Every widget
 * is looked up by path on each Initialize call, so calling it again refills the row.
 */
using UnityEngine;

using GodLib;

public class ITEM_mercenary_popup_market_mercenary_list : MonoBehaviour
{
	ITEM_UserPic				_itemUserPic;
	public void Initialize( GuildMercenaryUserInfo mercenaryInfo, bool isSearchResult )
	{
		PrefabInstance _prefabinstance = util.GetComponent<PrefabInstance>( gameObject, "PI_IMG" );
		// The portrait component is added to the prefab instance if it is missing, then refreshed
		// by user key and mcc.
		_itemUserPic = util.GetOrAddComponent<ITEM_UserPic>( _prefabinstance.Instance );
		_itemUserPic.Initialize();
		_itemUserPic.Refresh( mercenaryInfo.userInfo.userkey, mercenaryInfo.userInfo.mcc );

		UILabel _lblLevel = util.GetComponent<UILabel>( gameObject, "lv_name/lv/num" );
		_lblLevel.text = DataManager.instance.ExpToUserLevel( mercenaryInfo.userInfo.exp ).ToString();

		UILabel _lblUserName = util.GetComponent<UILabel>( gameObject, "lv_name/name" );
		_lblUserName.text = mercenaryInfo.userInfo.nickname;

		UITexture _dice = util.GetComponent<UITexture>( gameObject, "txt_dice" );
		ITEM_DICE _itemDice = null;

		DataManager.instance.GetItemInfo( mercenaryInfo.diceID, out _itemDice );

		string _dicePath = string.Empty;
		// An unknown dice ID is logged, and the texture is set with an empty path instead of the
		// item's prefab name.
		if( _itemDice != null )
		{
			_dicePath = StringManager.Instance().GetFullTextureName( UITEXTURE_PATH_TYPE.SHOP, _itemDice.prefabName );
			UtilForNGUI.SetTexture2( _dice, _dicePath );
		}
		else
		{
			MLog.LogError( mercenaryInfo.diceID );
			UtilForNGUI.SetTexture2( _dice, _dicePath );
		}

		UILabel _lblPoint = util.GetComponent<UILabel>( gameObject, "point/label" );
		_lblPoint.text = mercenaryInfo.prevweek_guildgame_point.ToString();

		UILabel _lblComment = util.GetComponent<UILabel>( gameObject, "lbl_comment" );
		_lblComment.text = mercenaryInfo.comment;

		GameObject goBtnRequest = util.Find( gameObject, "btn_request" );
		// The request button starts hidden and is shown only when the owner belongs to a guild
		// (guildSeq above zero) and the owner's accountSeq matches the loaded guild info's
		// account_seq.
		goBtnRequest.SetActive( false );
		if( GameGlobal.Instance().OwnerInfo.guildSeq > 0 )
		{
			if( GuildManager.instance._ownerGuildInfo != null && GuildManager.instance._ownerGuildInfo.account_seq == GameGlobal.Instance().OwnerInfo.accountSeq )
			{
				goBtnRequest.SetActive( true );
				UIEventListener.Get( goBtnRequest ).onClick = OnButton_btn_request;
			}
		}

		GameObject _goListSelect = util.Find( gameObject, "list_select" );
		// The selection marker is optional in the prefab; when it is present it shows only for
		// search results.
		if( _goListSelect != null )
		{
			_goListSelect.SetActive( isSearchResult );
		}
	}

	void OnButton_btn_request( GameObject go )
	{
		// Only logs the click.
		MLog.Log( "OnButton_btn_request" );
	}
}
