/*
 * Builds the reward-info popup. It wires closing to the button, the back key and the back board,
 * and shows the box and title for the user's current streak count. It lists that count's rewards
 * only while the streak is going, otherwise it shows the no-reward node. It then fills a scroll
 * grid with one ITEM_winning_popup_reward_info row per entry of the reward display map, adding one
 * row per frame in a coroutine and repositioning the grid after each.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class POPUP_winning_popup_reward_info : POPUP_Base
{
	/// <summary>
	/// Base initialization runs first, then the content is built.
	/// </summary>
	public override void OnInitialized()
	{
		base.OnInitialized ();
		
		InitComponent();
	}
	
	void InitComponent()
	{
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick		= OnButton_btn_close;
		
		// The close handler is registered by method name, so OnButton_btn_close must keep its
		// name.
		BackButtonController.instance.AddComponentEvent( this, "OnButton_btn_close" );
		
		// Tapping the back board closes the popup the same way as the close button.
		_cbClickBackBoard = OnButton_btn_close;
		
		GameObject	my_reward_list_no_reward		= util.Find( gameObject, "my_reward_list/no_reward" );
		GameObject	my_reward_list_reward_list		= util.Find( gameObject, "my_reward_list/reward_list" );
		
		WINNING_STREAK_DAY_REWARD_INFO	winning_streak_reward_info 		= DataManager.instance.GetWinningStreakReward( GameGlobal.Instance().userWinningStreakInfo.winning_streak_count );

		string							tex_path						= string.Format( "Sprite{0}", winning_streak_reward_info.displayResource );
		UITexture						ui_texture_winning_box			= util.GetComponent<UITexture>( gameObject, "my_winning_box/box" );
		UtilForNGUI.SetTexture2( ui_texture_winning_box, tex_path );
		
		UILabel		ui_label_name	= util.GetComponent<UILabel>( gameObject, "my_winning_box/label" );
		
		ui_label_name.text = StringManager.Instance().GetString( winning_streak_reward_info.titleStringIndex );
		
		// Only a going streak has current rewards to list; any other state shows the no_reward
		// node instead.
		if( (Define.USER_WINNING_STREAK_STATE)GameGlobal.Instance().userWinningStreakInfo.state == Define.USER_WINNING_STREAK_STATE.USER_WINNING_STREAK_STATE_GOING )
		{
			my_reward_list_no_reward.SetActive( false );
			my_reward_list_reward_list.SetActive( true );
			
			WINNING_STREAK_REWARD_DISPLAY_INFO	winning_streak_reward_display_info		= DataManager.instance.GetWinningStreakRewardDisplayInfo( GameGlobal.Instance().userWinningStreakInfo.winning_streak_count );
			
			for( int i = 0; i < winning_streak_reward_display_info.display_data_list.Count; i++ )
			{
				GameObject		go_list_reward		= util.Find( gameObject, string.Format( "my_reward_list/reward_list/list_{0}", ( i + 1 ) ) );
				
				// Entries at or past reward_count hide list_N; for example, reward_count 3 shows
				// list_1 to list_3.
				if( winning_streak_reward_display_info.reward_count <= i )
				{
					go_list_reward.SetActive( false );
					continue;
				}
				else
				{
					go_list_reward.SetActive( true );
				}
				
				UITexture		ui_texture_list_reward	= util.GetComponent<UITexture>( gameObject, string.Format( "my_reward_list/reward_list/list_{0}/item/img_item", ( i + 1 ) ) );
				tex_path								= string.Format( "Sprite{0}", winning_streak_reward_display_info.display_data_list[i].item_type_res_path );
				UtilForNGUI.SetTexture2( ui_texture_list_reward, tex_path );
				
				UILabel			ui_label_list_reward	= util.GetComponent<UILabel>( gameObject, string.Format( "my_reward_list/reward_list/list_{0}/Label", ( i + 1 ) ) );
				ui_label_list_reward.text				= StringManager.Instance().GetString( winning_streak_reward_display_info.display_data_list[i].item_desc_key );
			}
		}
		else
		{
			my_reward_list_no_reward.SetActive( true );
			my_reward_list_reward_list.SetActive( false );
		}
		
		// The grid is filled after the header content is set, by a coroutine started by name.
		StartCoroutine( "CoLoadWinningStreakRewardList" );
	}
	
	/// <summary>
	/// Adds one prefab row per display map entry, in the map's enumeration order, and yields a
	/// frame after each, so rows appear over several frames. Reposition after each add lays out the
	/// rows added so far.
	/// </summary>
	IEnumerator CoLoadWinningStreakRewardList()
	{
		UIGrid				ui_grid		= util.GetComponent<UIGrid>( util.Find( gameObject, "ScrollView/Grid" ) );
		
		var	itor = DataManager.instance._winningStreakRewardDisplayInfoMap.GetEnumerator();
		while(itor.MoveNext())
		{
			GameObject reward_info_list					= util.AddChild( ui_grid.gameObject, ResourceManager.Load<GameObject>("Prefab/WINNING_POPUP_REWARD_INFO_LIST") );
			ITEM_winning_popup_reward_info	item_reward_info	= util.GetOrAddComponent<ITEM_winning_popup_reward_info>( reward_info_list );
			item_reward_info.SetRewardInfo( itor.Current.Value );
			ui_grid.Reposition();
			yield return null;
		}
	}
	
	/// <summary>
	/// Closes through PopupManager with this popup's own info.
	/// </summary>
	void OnButton_btn_close( GameObject go )
	{
		PopupManager.ClosePopupEx( _PopupInfo, gameObject );
	}
}
