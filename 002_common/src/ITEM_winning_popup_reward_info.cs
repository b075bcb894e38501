/*
 * Fills one row of the reward list popup for a single streak count. Awake caches five reward
 * slots. SetRewardInfo sets the box sprite and title for that count, marks the row when it matches
 * the user's ongoing streak, and shows one slot per reward up to reward_count.
 */
using UnityEngine;
using System.Collections.Generic;

public class ITEM_winning_popup_reward_info : MonoBehaviour
{
	/// <summary>
	/// Cached nodes for one reward slot, found under list_N in this row.
	/// </summary>
	private struct RewardDisplayInfo
	{
		public GameObject	_go_root;
		public UITexture	_ui_texture_ico;
		public UILabel		_ui_label_desc;
	}
	
	GameObject				_current_winning_tag				= null;
	List<RewardDisplayInfo>	_reward_info_list			= new List<RewardDisplayInfo>();
	
	void Awake()
	{
		_current_winning_tag	= util.Find( gameObject, "my_tag" );
		
		_reward_info_list.Clear();
		// Five slots, list_1 to list_5, are added in order, so list index i matches display entry
		// i.
		for( int i = 0; i < 5; i++ )
		{
			RewardDisplayInfo	reward_info_list;
			reward_info_list._go_root			= util.Find( gameObject, string.Format( "list_{0}", ( i + 1 ) ) );
			reward_info_list._ui_texture_ico	= util.GetComponent<UITexture>( gameObject, string.Format( "list_{0}/item/img_item", ( i + 1 ) ) );
			reward_info_list._ui_label_desc		= util.GetComponent<UILabel>( gameObject, string.Format( "list_{0}/Label", ( i + 1 ) ) );
			
			_reward_info_list.Add( reward_info_list );
		}
	}
	
	public void SetRewardInfo( WINNING_STREAK_REWARD_DISPLAY_INFO reward_display_info )
	{
		bool	is_current_winning	= false;
		
		// The my_tag marker shows only while the streak is going and the user's count equals this
		// row's winning_count.
		if( (Define.USER_WINNING_STREAK_STATE)GameGlobal.Instance().userWinningStreakInfo.state == Define.USER_WINNING_STREAK_STATE.USER_WINNING_STREAK_STATE_GOING
				&& GameGlobal.Instance().userWinningStreakInfo.winning_streak_count == reward_display_info.winning_count )
		{
			is_current_winning	= true;
		}
		
		_current_winning_tag.SetActive( is_current_winning );
		
		for( int i = 0; i < reward_display_info.display_data_list.Count; i++ )
		{
			WINNING_STREAK_DAY_REWARD_INFO	winning_streak_reward_info 		= DataManager.instance.GetWinningStreakReward( reward_display_info.winning_count );

			string							tex_path						= string.Format( "Sprite{0}", winning_streak_reward_info.displayResource );
			UITexture						ui_texture_winning_box			= util.GetComponent<UITexture>( gameObject, "winning_box" );
			UtilForNGUI.SetTexture2( ui_texture_winning_box, tex_path );
			
			UILabel		ui_label_name	= util.GetComponent<UILabel>( gameObject, "label" );
			
			ui_label_name.text = StringManager.Instance().GetString( winning_streak_reward_info.titleStringIndex );
			
			// Entries at or past reward_count hide their slot. With reward_count 2 and four
			// entries, slots 1 and 2 show and slots 3 and 4 hide.
			if( reward_display_info.reward_count <= i )
			{
				_reward_info_list[i]._go_root.SetActive( false );
				continue;
			}
			else
			{
				_reward_info_list[i]._go_root.SetActive( true );
			}
			// The icon sprite is "Sprite" plus the entry's res path, and the description comes
			// from its string key.
			tex_path								= string.Format( "Sprite{0}", reward_display_info.display_data_list[i].item_type_res_path );
			UtilForNGUI.SetTexture2( _reward_info_list[i]._ui_texture_ico, tex_path );
			_reward_info_list[i]._ui_label_desc.text	= StringManager.Instance().GetString( reward_display_info.display_data_list[i].item_desc_key );
		}
	}
}
