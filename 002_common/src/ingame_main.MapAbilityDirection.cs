/*
 * Plays the map-specific opening animations and the buff animations as coroutines, finding scene
 * objects under the region objects that GetRegion returns for given block types.
 * PlayMapAbilityStartDirection picks a single branch by MapLogicInfo.mapAbilityID. Some branches
 * wait on a nested coroutine before switching objects to idle clips; others start effects and
 * return at once. PlayMapAbilityBuffDirection plays a "use" clip on one of the same region
 * objects, waits for it, then restores the idle clip. Both methods read class state shared with
 * other parts of ingame_main, such as _uiRoot, _blocks, _regionMap, _goMapBG and _goBuffCrystal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 게임의 시작과 끝
/// </summary>
public partial class ingame_main : MonoBehaviour
{
	/// <summary>
	/// The else-if chain means at most one branch runs per call. An ID that matches no branch
	/// produces no yield, so the coroutine ends immediately.
	/// </summary>
	public IEnumerator PlayMapAbilityStartDirection()
	{
		if( MapLogicInfo.mapAbilityID == 2 )//좋은 해적지도
		{
			// Alerts are added as children of this mount so that they live in the UI hierarchy
			// rather than in the map.
			GameObject uiAlertMount = util.FindChildRecursive( _uiRoot.transform, "alert_mount" ).gameObject;

			GameObject goMarin = null;
			GameObject region = GetRegion( Block.Type.BT_GOOD_CROSS );
			//간판
			goMarin = util.Find( region, "block_ani/marin_block" );
			goMarin.SetActive( true );
			GameObject goMarinAlert = NGUITools.AddChild( uiAlertMount, ResourceManager.Load<GameObject>( "Prefab/INGAME_STATUS_ALERT_NAVY" ) );
			
			// The region's world point is converted to viewport coordinates by its own camera,
			// then back to world space by the UI camera. For example, a block at screen centre
			// gives viewport (0.5, 0.5), which maps to the centre of the UI view, so the alert
			// appears over the block.
			Camera wCamera = NGUITools.FindCameraForLayer( region.layer );
			Camera uiCamera = NGUITools.FindCameraForLayer( goMarinAlert.layer );
			Vector3 pos = uiCamera.ViewportToWorldPoint( wCamera.WorldToViewportPoint( region.transform.position ) );
			// The z from the viewport conversion is discarded so that the alert stays on the UI
			// plane.
			pos.z = 0;
			goMarinAlert.transform.position = pos;

			// The marine clip is started without waiting. Only the pirate clip is awaited below,
			// and both are then switched to idle together.
			goMarin.GetComponent<Animation>().Play( "ingame_event_map_marin_block_open" );



			GameObject goPirate = null;
			//간판
			region = GetRegion( Block.Type.BT_BAD_CROSS );
			goPirate = util.Find ( region, "block_ani/pirate_block" );
			goPirate.SetActive( true );
			GameObject goPirateAlert = NGUITools.AddChild( uiAlertMount, ResourceManager.Load<GameObject>( "Prefab/INGAME_STATUS_ALERT_PIRATE" ) );
			// This reuses the cameras that were found for the marine region and its alert.
			pos = uiCamera.ViewportToWorldPoint( wCamera.WorldToViewportPoint( region.transform.position ) );
			pos.z = 0;
			goPirateAlert.transform.position = pos;



			// The coroutine resumes only when the nested coroutine started here has finished.
			yield return StartCoroutine( util.WaitAnimation( goPirate.GetComponent<Animation>(), "ingame_event_map_pirate_block_open" ) );

			goMarin.GetComponent<Animation>().Play( "ingame_event_map_marin_block_idle" );
			goPirate.GetComponent<Animation>().Play( "ingame_event_map_pirate_block_idle" );
		}		
		else if( MapLogicInfo.mapAbilityID == 3 )//신비로운 동상
		{
			GameObject goMysteryStatue = null;
			//간판
			GameObject region = GetRegion( Block.Type.BT_LEVEL_UP );
			goMysteryStatue = util.Find( region, "mystery_statue" );


			//죄수간판
			GameObject goMysteryPrison = null;
			region = GetRegion( Block.Type.BT_PRISON );
			goMysteryPrison = util.Find ( region, "block_ani/ingame_object_prison_mystery" );


			// The statue and prison clips are awaited through a single nested coroutine before
			// both switch to their looping clips.
			yield return StartCoroutine( util.WaitTwoAnimation( goMysteryStatue.GetComponent<Animation>(), "ingame_object_statue_mystery_open",   goMysteryPrison.GetComponent<Animation>(), "ingame_object_prison_mystery_start" ) );
			
			goMysteryPrison.GetComponent<Animation>().Play( "ingame_object_prison_mystery_stand" );
			goMysteryStatue.GetComponent<Animation>().Play( "ingame_object_statue_mystery_idle" );
		}		
		else if( MapLogicInfo.mapAbilityID == 4 )//룰렛
		{
			GameObject goRegion = GetRegion( Block.Type.BT_ROULETTE );
			GameObject goEffect = util.AddChild( goRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_roulette_start") );
			goEffect.SetActive( false );

			// The opening direction does not end until this nested coroutine completes.
			yield return StartCoroutine( util.DelayDeactiveByEffectAlive( goEffect, false ) );
		}
		else if( MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_SUMMER_SPORTS )//여름 이벤트 로비에 물고기
		{
			GameObject goFishingBlock = GetRegion( Block.Type.BT_PRISON );
			GameObject goFishing = util.Find( goFishingBlock, "block_ani/FISHING" );
			if( goFishing != null )
			{
				goFishing.GetComponent<Animation>().Play( "ingame_summer_prison_fishing_start" );
			}


			// Every block of type BT_REGION_BUFF gets its effect and dolphin set up, looked up in
			// _regionMap by the block's Id.
			Dictionary<int, Block>.Enumerator e = _blocks.GetEnumerator();
			while( e.MoveNext() )
			{
				KeyValuePair<int, Block> kvp = e.Current;
				Block block = kvp.Value;
				if( block.BlockType() == Block.Type.BT_REGION_BUFF )
				{
					GameObject goRegion = _regionMap[ block.Id() ];

					//여름돌고래 보호구간
					Transform tEventEffFishingNetHoll = util.FindChildRecursive( goRegion.transform, "eff_summer_start" );
					if( tEventEffFishingNetHoll != null )
					{
						tEventEffFishingNetHoll.gameObject.SetActive( true );
					}

					//돌고래 기술
					GameObject goDolphin = util.Find ( goRegion, "block_ani/DOLPHIN" );
					if( goDolphin != null )
					{
						goDolphin.GetComponent<Animation>().Play( "ingame_summer_event_dolphin_idle_random" );
						// CompleteOthers queues the idle clip to start after the random clip
						// finishes.
						goDolphin.GetComponent<Animation>().PlayQueued( "ingame_summer_event_dolphin_idle", QueueMode.CompleteOthers );
					}
				}
			}
		}
		else if( MapLogicInfo.mapAbilityID == 6 )//슈퍼 플레이 종료
		{
			GameObject goRegion = GetRegion( Block.Type.BT_SELECT_TELEPORT );
			GameObject goSuperPlayBlock = util.Find( goRegion, "block_ani/eff_champion_superplay_on" );
			if( goSuperPlayBlock != null )
			{
				goSuperPlayBlock.SetActive( false );
				yield return StartCoroutine( util.DelayDeactiveByEffectAlive( goSuperPlayBlock, false ) );
			}
		}
		else if( MapLogicInfo.mapAbilityID == 7 )//미션 크리스털
		{
			_goBuffCrystal.SetActive( true );
			// ResetCrystal is started but not yielded, so this direction returns while the crystal
			// coroutine keeps running.
			StartCoroutine( ResetCrystal() );
		}
		else if( MapLogicInfo.mapAbilityID == 10 )//사슬
		{
			GameObject goChain = util.Find( _goMapBG, "chain" );
			if( goChain != null )
			{
				Animation ani = goChain.GetComponent<Animation>();
				if( ani != null )
				{
					ani.Play ( "chain_idle" );
				}
			}
		}
    }

	/// <summary>
	/// Only the three buff types listed here have an animation; any other value ends the coroutine
	/// without yielding.
	/// </summary>
	public IEnumerator PlayMapAbilityBuffDirection( MAP_ABILTIY_BUFF_TYPE curBuffType )
	{
		if( curBuffType == MAP_ABILTIY_BUFF_TYPE.MABT_NAVY_SUPPORT )
		{
			GameObject goMarin = null;
			GameObject region = GetRegion( Block.Type.BT_GOOD_CROSS );
			//간판
			goMarin = util.Find( region, "block_ani/marin_block" );
			// The idle clip is set only after the use clip's wait has completed, so the two clips
			// do not overlap.
			yield return StartCoroutine( util.WaitAnimation( goMarin.GetComponent<Animation>(), "ingame_event_map_marin_block_use" ) );
			goMarin.GetComponent<Animation>().Play( "ingame_event_map_marin_block_idle" );
			
		}
		else if( curBuffType == MAP_ABILTIY_BUFF_TYPE.MABT_PIRATE_COUNTER )
		{
			GameObject goPirate = null;
			//간판
			GameObject region = GetRegion( Block.Type.BT_BAD_CROSS );
			
			goPirate = util.Find ( region, "block_ani/pirate_block" );

			yield return StartCoroutine( util.WaitAnimation( goPirate.GetComponent<Animation>(), "ingame_event_map_pirate_block_use" ) );
			goPirate.GetComponent<Animation>().Play( "ingame_event_map_pirate_block_idle" );

		}
		else if( curBuffType == MAP_ABILTIY_BUFF_TYPE.MABT_MYSTERY_SUPPORT )
		{
			GameObject goMysteryStatue = null;
			//간판
			GameObject region = GetRegion( Block.Type.BT_LEVEL_UP );
			goMysteryStatue = util.Find( region, "mystery_statue" );

			yield return StartCoroutine( util.WaitAnimation( goMysteryStatue.GetComponent<Animation>(), "ingame_object_statue_mystery_use" ) );
			goMysteryStatue.GetComponent<Animation>().Play( "ingame_object_statue_mystery_idle" );

		}
	}
}
