/*
 * Plays the on-board presentation for blocks: putting up buildings and resorts, upgrading them,
 * clearing and ghosting owned blocks, and locking or unlocking the prison, with each sequence run
 * as a coroutine on this MonoBehaviour. Each public On* method casts its untyped argument, starts
 * the matching Direction* coroutine and returns a util.Synchronizer that the coroutine marks
 * finished on its last step, so the caller can wait for the animation. Init has to run first,
 * because every member reads blocks, players, regions and map logic through the stored
 * ingame_main. LoadPrefab has to run before any building or resort sequence, because those
 * sequences instantiate the cached prefabs. RecvPassStart, RecvGetResort and CalcResortGrade apply
 * game results: the first queues its work on the controller, and the other two set resort owners
 * and grades directly.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;

public class block_control : MonoBehaviour
{
	/// <summary>
	/// Deal-block building prefab, filled by LoadPrefab and null before that; DirectionGetBuilding
	/// instantiates it the first time a block gets a building.
	/// </summary>
	GameObject _buildingPrefab = null;
	/// <summary>
	/// Resort prefab chosen per map by LoadPrefab; DirectionGetResort also uses its name to find an
	/// instance already placed under a block's mount.
	/// </summary>
	GameObject _resortPrefab = null;
	/// <summary>
	/// Main game controller set by Init; every other member dereferences it.
	/// </summary>
	ingame_main _control = null;

	/// <summary>
	/// Returns null until LoadPrefab has run.
	/// </summary>
	public GameObject BuildingPrefab
	{
		get { return _buildingPrefab; }
	}

	/// <summary>
	/// Must be called before LoadPrefab or any other member, since all of them go through _control.
	/// </summary>
	public void Init(ingame_main main)
	{
		_control = main;
	}

	/// <summary>
	/// The building prefab is the same on every map. The resort prefab is picked in priority order:
	/// map ability ID 1 first, then any positive useKeepGradeResort, else the default vacation
	/// prefab. For example, ID 1 with useKeepGradeResort 2 still loads the treasure variant.
	/// </summary>
	public void LoadPrefab()
	{
		_buildingPrefab = ResourceManager.Load<GameObject>("Prefab/INGAME_OBJECT_BUILDING");

		if (_control.MapLogicInfo.mapAbilityID == 1)
		{
			_resortPrefab = ResourceManager.Load<GameObject>("Prefab/INGAME_OBJECT_BUILDING_TREASURE");
		}
		else if (0 < _control.MapLogicInfo.useKeepGradeResort)
		{
			_resortPrefab = ResourceManager.Load<GameObject>("Prefab/INGAME_OBJECT_BUILDING_VACATION2");
		}
		else
		{
			_resortPrefab = ResourceManager.Load<GameObject>("Prefab/INGAME_OBJECT_BUILDING_VACATION");
		}
	}

	/// <summary>
	/// obj must be an ingame_main.Block, or the cast throws. StartCoroutine runs the sequence up to
	/// its first yield before this returns, and the returned synchronizer is finished only when the
	/// whole sequence ends. isDowngrade skips the build motion, the toll ability alert and the
	/// creation of a ranker mark.
	/// </summary>
	public util.Synchronizer OnGetBuilding(object obj, long pId, bool isDowngrade)
	{
		ingame_main.Block block = (ingame_main.Block)obj;
		util.Synchronizer sync = new util.Synchronizer();

		StartCoroutine(DirectionGetBuilding(sync, pId, block.Id(), isDowngrade));

		return sync;
	}


	/// <summary>
	/// Same pattern as OnGetBuilding. The sequence plays animations for the grade the block holds
	/// when it runs, and it waits on the animation of the grade below, so the block's grade is
	/// expected to be raised already.
	/// </summary>
	public util.Synchronizer OnUpgradeBuilding(object obj, long pId)
	{
		ingame_main.Block block = (ingame_main.Block)obj;
		util.Synchronizer sync = new util.Synchronizer();

		StartCoroutine(DirectionUpgradeBuilding(sync, pId, block.Id()));

		return sync;
	}



	/// <summary>
	/// Starts DirectionGetResort for the block's id and returns its synchronizer.
	/// </summary>
	public util.Synchronizer OnGetResort(object obj, long pId)
	{
		ingame_main.Block block = (ingame_main.Block)obj;
		util.Synchronizer sync = new util.Synchronizer();

		StartCoroutine(DirectionGetResort(sync, pId, block.Id()));

		return sync;
	}


	/// <summary>
	/// preBankruptBlock matters only outside keep-grade mode, where it replays the ground generate
	/// animation before the level animation.
	/// </summary>
	public util.Synchronizer OnUpgradeResort(object obj, long pId, bool preBankruptBlock)
	{
		ingame_main.Block block = (ingame_main.Block)obj;
		util.Synchronizer sync = new util.Synchronizer();

		StartCoroutine(DirectionUpgradeResort(sync, pId, block.Id(), preBankruptBlock));

		return sync;
	}

	/// <summary>
	/// Only the block id is passed on; the sequence destroys the building and clears the region's
	/// team color.
	/// </summary>
	public util.Synchronizer OnClearOwner(object obj)
	{
		ingame_main.Block block = (ingame_main.Block)obj;
		util.Synchronizer sync = new util.Synchronizer();

		StartCoroutine(DirectionClearOwner(sync, block.Id()));

		return sync;
	}

	/// <summary>
	/// obj must be an ingame_main.Player. The sequence finishes at once if the player is no longer
	/// in the player dictionary or is not standing on a prison block.
	/// </summary>
	public util.Synchronizer OnPrison(object obj)
	{
		ingame_main.Player pl = (ingame_main.Player)obj;
		util.Synchronizer sync = new util.Synchronizer();

		StartCoroutine(DirectionPrison(sync, pl.AccountId()));

		return sync;
	}

	/// <summary>
	/// The lambda is not run here. It is handed to AddBlockAction together with the block id, the
	/// player id and the packet, and it gets the packet back whenever the controller runs the
	/// action.
	/// </summary>
	public void RecvPassStart(PACKET_GAME_BASE packetBase)
	{
		Action<PACKET_GAME_BASE> actionPassStart = (PACKET_GAME_BASE packet) =>
		{
			// The as-cast gives null for any other packet type, and recv is dereferenced right
			// away, so only P_GC_PASS_START packets may be queued with this action.
			P_GC_PASS_START recv = packet as P_GC_PASS_START;

			_control.GetBlockAlert(recv.blockId).OnShowAlert("INGAME_STATUS_ALERT_PASS_START", 2.0f);

			// The dictionary indexer throws KeyNotFoundException if the player id is not present.
			ingame_main.Player player = _control.GetPlayers()[recv.playerID];

			BUFF_INFO buffInfo = player.GetBuffInfo();

			// A BFT_LIMIT_UPGRADE_BLOCK buff skips both the removal of the wanted buff and the
			// grade raise. The emotion balloon below still plays.
			if (buffInfo.buffType != BUFF_TYPE.BFT_LIMIT_UPGRADE_BLOCK)
			{
				// This buff lasts until the player passes start. It is removed here, and the UI
				// refresh and the effect are started without waiting.
				if (buffInfo.buffType == BUFF_TYPE.BFT_WANTED_UNTIL_PASS_START)
				{
					_control.RemoveBuffFromChar(player);

					var playInfo = _control.GetPlayInfo(recv.playerID);
					StartCoroutine(playInfo.RefreshPlayerBuffUI());

					StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_BountyWanted_2", 0, true));
				}

				// Only deal blocks that this player owns and that are below their max grade are
				// raised. Example: grade 2, max 4 and increaseGrade 1 pass 3 to SetGrade. A block
				// already at or above max is skipped entirely.
				var blockList = _control.GetBlocks();
				foreach (ingame_main.Block block in blockList.Values)
				{
					if (block.BlockType() != ingame_main.Block.Type.BT_DEAL)
					{
						continue;
					}

					if (block.Owner != recv.playerID)
					{
						continue;
					}

					if (block.Grade() >= block.MaxGrade())
					{
						continue;
					}

					int newGrade = block.Grade() + recv.increaseGrade;
					block.SetGrade(newGrade, true);
				}
			}

			// Runs on every path through the action, whatever buff the player has.
			StartCoroutine(_control.ShowEmotionBalloon(recv.playerID, EMOTION_TYPE.ET_STARTBLOCK));
		};

		// Cast once outside the lambda to read the queue keys; the same packet-type rule applies
		// here.
		P_GC_PASS_START recv2 = packetBase as P_GC_PASS_START;
		_control.AddBlockAction(recv2.blockId, recv2.playerID, actionPassStart, packetBase);
	}

	/// <summary>
	/// The target block's owner and grade are set right away, and the returned synchronizer belongs
	/// to that block's SetOwnerAndGrade only. Team resorts updated below are not waited on.
	/// </summary>
	public util.Synchronizer RecvGetResort(long pId, int bId, int grade)
	{
        // The voice plays only outside keep-grade mode. Map ability 1 always uses clip 1, and
        // other maps pick the clip by grade, e.g. grade 3 gives
        // "Sound/Voice_Ingame_Vacation_Get3".
        if (_control.MapLogicInfo.useKeepGradeResort < 1)
        {
            if (_control.MapLogicInfo.mapAbilityID == 1)
            {
                SoundManager.instance.Play(new SoundInfo() { soundName = string.Format("Sound/Voice_Ingame_Vacation_Get1"), isBGM = false });
            }
            else
            {
                SoundManager.instance.Play(new SoundInfo() { soundName = string.Format("Sound/Voice_Ingame_Vacation_Get{0}", grade), isBGM = false });
            }
        }

		ingame_main.Block blockUser = _control.GetBlock(bId);

		util.Synchronizer sync = blockUser.SetOwnerAndGrade(pId, grade);

        // Outside keep-grade mode, every other non-empty resort whose owner IsSameTeam with pId
        // gets the same grade, so a team's resorts show one shared grade. Each keeps its own
        // owner.
        if (_control.MapLogicInfo.useKeepGradeResort < 1)
		{
			var blockList = _control.GetBlocks();
			foreach (ingame_main.Block block in blockList.Values)
			{
				if (block.BlockType() != ingame_main.Block.Type.BT_RESORT || block.IsEmpty())
				{
					continue;
				}

				if (block != blockUser && _control.IsSameTeam(block.Owner, pId))
				{
					block.SetOwnerAndGrade(block.Owner, grade);
				}
			}
		}

		return sync;
	}

	/// <summary>
	/// Recounts resorts held by pId or, unless pId is bankrupting, by non-empty teammates' blocks,
	/// then sets each counted resort's grade to that total. The two passes make every block get the
	/// final count instead of a running one. Example: the player owns 2 resorts and a teammate owns
	/// 1, so all three get grade 3. While bankrupting, only the player's own resorts are counted
	/// and regraded. In keep-grade mode nothing changes.
	/// </summary>
	public void CalcResortGrade(long pId)
	{
        if (_control.MapLogicInfo.useKeepGradeResort >= 1) return;

		// Throws if pId is not in the player dictionary.
		bool isBankrupting = _control.GetPlayers()[pId].Bankruptcy;

		int resortCount = 0;
		var blockList = _control.GetBlocks();
		foreach (ingame_main.Block block in blockList.Values)
		{
			if (block.BlockType() != ingame_main.Block.Type.BT_RESORT)
			{
				continue;
			}

			// A block owned by pId always counts, even if IsEmpty; teammates' blocks count only
			// when non-empty and the player is not bankrupting.
			if (block.Owner == pId || 
				(!isBankrupting && !block.IsEmpty() && _control.IsSameTeam(block.Owner, pId)))
			{
				resortCount++;
			}
		}

		foreach (ingame_main.Block block in blockList.Values)
		{
			if (block.BlockType() != ingame_main.Block.Type.BT_RESORT)
			{
				continue;
			}

			if (block.Owner == pId ||
				(!isBankrupting && !block.IsEmpty() && _control.IsSameTeam(block.Owner, pId)))
			{
				block.SetOwnerAndGrade(block.Owner, resortCount);
			}
		}
	}

    
	/// <summary>
	/// The color index defaults to 1 when there is no character for pId. An existing building under
	/// the mount is reused. Otherwise one is instantiated and fitted with a landmark, team colors,
	/// dark state and, on a real build, the toll ability alert. The grade's generate animation, the
	/// max-level alert and the ranker mark follow, and then the stand animation plays with the
	/// character mounted.
	/// </summary>
	IEnumerator DirectionGetBuilding(util.Synchronizer sync, long pId, int bId, bool isDowngrade)
	{
		int colorIndex = 1;
		ingame_character player = _control.GetIngameCharacter(pId);
		if (player != null)
		{
			colorIndex = player.ColorIndex;
		}

		//	건물 지을때 건설하는 모션
		if (isDowngrade == false)
		{
			// Started without waiting, so the character's build motion runs alongside the building
			// animation.
			StartCoroutine(_control.PlayCharAnimation(pId, "build"));
		}

		GameObject block = _control.GetRegion(bId);
		// A missing ground object is only logged here.
		GameObject ground = util.Find(block, "block_ani/ground");

        if (ground == null)
        {
            MLog.Log("[DirectionGetBuilding] ground null blockid: " + bId);
        }

		Transform char_mount = util.FindChildRecursive(block.transform, "char_mount");
		Transform building_mount = util.FindChildRecursive(block.transform, "building_mount");
		GameObject building = null;
		Transform building_transform = util.FindChildRecursive(building_mount, "INGAME_OBJECT_BUILDING");
		if (building_transform)
		{
			building = building_transform.gameObject;
		}
		else
		{
			//	이 블록에 건물이 최초로 생성되면..
			building = Instantiate(_buildingPrefab, building_mount.position, Quaternion.identity);

            // Default landmark, used when there is no character or its LandMarkPrefab is an empty
            // string.
            string strCharBuilding = "INGAME_OBJECT_BUILDING4_CHAR_01";
            if (player != null && player.LandMarkPrefab.Length > 0)
            {
                strCharBuilding = player.LandMarkPrefab;
            }

			//	랜드마크 도입. 랜드마크 프리펩을 건물에 달아줌
			GameObject charBuildingPrefab = ResourceManager.Load<GameObject>(string.Format("Prefab/{0}", strCharBuilding));
			// The landmark is added as a child of the building's "building4" node.
			NGUITools.AddChild(util.FindChildRecursive(building.transform, "building4").gameObject, charBuildingPrefab);

			// Parented after instantiation at the mount's position, so the building sits on the
			// mount.
			building.transform.parent = building_mount;
			// Team color is applied to both the region and the new building; an existing building
			// keeps whatever color it already has.
			_control.ApplyTeamColor(block, colorIndex);
			_control.ApplyTeamColor(building, colorIndex);

			BuildingColorSelector[] buildingColorSelectorArray = building.GetComponentsInChildren<BuildingColorSelector>(true);

			if (buildingColorSelectorArray != null)
			{
				for (int i = 0; i < buildingColorSelectorArray.Length; i++)
				{
					// GetComponentsInChildren(true) also finds inactive selectors. The team-mode
					// flag comes from the room's play type.
					buildingColorSelectorArray[i].ApplyTeamColor(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType), colorIndex);
				}
			}

			// A block marked dark gets a darkened building so it matches the region.
			if (_control.GetBlock(bId).IsDark == true)
			{
				_control.ChangeObjectDark(building, true);
			}
			
			// The toll ability alert is shown only for a real build and not on a dummy server. Its
			// figure is abilityValue * 0.2, e.g. 10 shows 2.
			if (isDowngrade == false && _control.UseDummyServer == false)
			{
				int abilityValue = _control.GetCharAbilityValue(pId, Define.ABILITY_TYPE.ABILITY_DEAL_TOLL_INCREASE);
				if (0 < abilityValue)
				{
					GameObject alert = _control.GetCharAlert(pId).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_DEAL_TOLL_INCREASE");
					UILabel _desc = util.FindChildRecursive(alert.transform, "text_02").gameObject.GetComponent<UILabel>();
					_desc.text = string.Format(StringManager.Instance().GetString("item_alert010"), abilityValue * 0.2f);
				}
			}
		}

		// Read after the building exists, so the grade checks below use the block's grade at this
		// point of the sequence.
		ingame_main.Block tBlock = _control.GetBlock(bId);

		Animation buildingAnimation = building.GetComponent<Animation>();

        if (buildingAnimation == null)
        {
            MLog.Log("[DirectionGetBuilding] buildingAnimation null blockid: " + bId);
        }

        // Grade 1 plays the building's level1 generate together with the ground generate. Any
        // other grade plays only its own generate clip, e.g. grade 3 gives
        // "ingame_object_building_level3_generate".
        if (tBlock.Grade() == 1)
        {
            yield return StartCoroutine(buildingAnimation.WaitTwoAnimation(string.Format("ingame_object_building_level1_generate"), ground.GetComponent<Animation>(), "ingame_block_deal_ground_generate"));

            // MaxGrade가 1인 블럭은 building 1단계 ani만 있고 각종 연출은 없음
            if (tBlock.Grade() != 1)
            {
                yield return StartCoroutine(buildingAnimation.WaitAnimation(string.Format("ingame_object_building_level{0}_generate", tBlock.Grade())));
            }
        }
        else
        {
            yield return StartCoroutine(buildingAnimation.WaitAnimation(string.Format("ingame_object_building_level{0}_generate", tBlock.Grade())));
        }

		//여기서 만렙 알림
		if (tBlock.Grade() == tBlock.MaxGrade())
		{
            _control.GetBlockAlert(bId).OnShowAlert("INGAME_STATUS_ALERT_CITY_MAXLEVEL");
		}

        // The ranker mark is used only for players still in the dictionary whose ladder grade is
        // the challenger group.
        if (_control.GetPlayers().ContainsKey(pId))
        {

            // 블럭 최고레벨알림
            if (_control.GetPlayers()[pId].GameRecord.ladder_grade == (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER)
            {
                GameObject goRankGradeMarkPivot = util.Find(block, "block_ani/building_mount");

                if (goRankGradeMarkPivot != null)
                {
                    GameObject goRankGradeMark = null;
                    // The mark is created once, as a child named INGAME_RANKER_MARK, and only at
                    // max grade and not on a downgrade. Later calls reuse it and switch it on or
                    // off by whether the grade equals the max.
                    if (goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK") == null)
                    {
                        if (!isDowngrade && tBlock.Grade() == tBlock.MaxGrade())
                        {
                            goRankGradeMark = NGUITools.AddChild(goRankGradeMarkPivot, ResourceManager.Load<GameObject>("Prefab/INGAME_RANKER_MARK"));
                            goRankGradeMark.name = "INGAME_RANKER_MARK";
                        }
                    }
                    else
                    {
                        goRankGradeMark = goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK").gameObject;
                    }

                    if (goRankGradeMark != null)
                    {
                        if (tBlock.Grade() == tBlock.MaxGrade())
                        {
                            goRankGradeMark.SetActive(true);

                            GameObject goBld = util.Find(goRankGradeMarkPivot, "CONCERT", true);
                            if (goBld != null)
                            {
                                // When a CONCERT object exists under the pivot, 0.4 is added to
                                // the mark's current local y rather than set as an absolute
                                // height.
                                goRankGradeMark.transform.localPosition = new Vector3(goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK").localPosition.x, goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK").localPosition.y + 0.4f, goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK").localPosition.z);
                            }
                            else
                            {
                                goRankGradeMark.transform.localPosition = Vector3.zero;
                            }
                        }
                        else
                        {
                            goRankGradeMark.SetActive(false);
                        }
                    }
                }
            }
        }

		// The character rides char_mount during the stand animation and is detached right after.
		_control.AttachCharacterTo(pId, char_mount);


		Animation regionAnimation = block.GetComponent<Animation>();

        if (regionAnimation == null)
        {
            MLog.Log("[DirectionGetBuilding] regionAnimation null blockid: " + bId);
        }

		// Waits for the building stand, region bounce and ground stand clips together.
		yield return StartCoroutine(building.GetComponent<Animation>().WaitThreeAnimation(string.Format("ingame_object_building_level{0}_stand", tBlock.Grade()), regionAnimation, "ingame_block_deal_bounce_building_level1", ground.GetComponent<Animation>(), "ingame_block_deal_ground_stand"));
		_control.DetachCharacterFrom(pId, char_mount);

		// Releases whoever waits on the synchronizer returned by OnGetBuilding.
		sync.SetFinish();
	}

	/// <summary>
	/// If a building exists and the grade is above 1, this polls each frame until the previous
	/// grade's generate clip stops, so an upgrade right after a first build does not cut the
	/// construction short. The current grade's generate and stand clips play only when a building
	/// exists. The max-level alert and the ranker mark are handled either way.
	/// </summary>
	IEnumerator DirectionUpgradeBuilding(util.Synchronizer sync, long pId, int bId)
	{
		GameObject goBlock = _control.GetRegion(bId);
		GameObject ground = util.Find(goBlock, "block_ani/ground");

		Transform building_mount = util.FindChildRecursive(goBlock.transform, "building_mount");

		ingame_main.Block tBlock = _control.GetBlock(bId);

		Transform buildingObject = util.FindChildRecursive(building_mount, "INGAME_OBJECT_BUILDING");

		//	처음 건설된 블록이라면 건설 모션이 끝날때까지 대기한다.
		if (tBlock.Grade() > 1 && buildingObject != null)
		{
			// Checked once per frame. Example: at grade 3 this waits while
			// "ingame_object_building_level2_generate" is playing.
			while (util.FindChildRecursive(building_mount, "INGAME_OBJECT_BUILDING").gameObject.GetComponent<Animation>().IsPlaying(string.Format("ingame_object_building_level{0}_generate", tBlock.Grade() - 1)))
			{
				yield return null;
			}
		}

		if (buildingObject != null)
		{
			yield return StartCoroutine(util.FindChildRecursive(building_mount, "INGAME_OBJECT_BUILDING").gameObject.GetComponent<Animation>().WaitAnimation(string.Format("ingame_object_building_level{0}_generate", tBlock.Grade())));
		}

		//여기서 만렙 알림
		if (tBlock.Grade() == tBlock.MaxGrade())
		{
			_control.GetBlockAlert(bId).OnShowAlert("INGAME_STATUS_ALERT_CITY_MAXLEVEL");
		}

		// 블럭 최고레벨알림
		if (_control.GetPlayers()[pId].GameRecord.ladder_grade == (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER)
		{
			GameObject goRankGradeMarkPivot = util.Find(goBlock, "block_ani/building_mount");

			if (goRankGradeMarkPivot != null)
			{
				GameObject goRankGradeMark = null;
				if (goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK") == null)
				{
					// A missing mark is created only at max grade; this path has no downgrade
					// flag.
					if (tBlock.Grade() == tBlock.MaxGrade())
					{
						goRankGradeMark = NGUITools.AddChild(goRankGradeMarkPivot, ResourceManager.Load<GameObject>("Prefab/INGAME_RANKER_MARK"));
						goRankGradeMark.name = "INGAME_RANKER_MARK";
					}
				}
				else
				{
					goRankGradeMark = goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK").gameObject;
				}

				if (goRankGradeMark != null)
				{
					if (tBlock.Grade() == tBlock.MaxGrade())
					{
						goRankGradeMark.SetActive(true);

						GameObject go = util.Find(goRankGradeMarkPivot, "CONCERT", true);
						if (go != null)
						{
							goRankGradeMark.transform.localPosition = new Vector3(goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK").localPosition.x, goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK").localPosition.y + 0.4f, goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK").localPosition.z);
						}
						else
						{
							goRankGradeMark.transform.localPosition = Vector3.zero;
						}
					}
					else
					{
						goRankGradeMark.SetActive(false);
					}
				}
			}
		}

		if (buildingObject != null)
		{
			yield return StartCoroutine(util.FindChildRecursive(building_mount, "INGAME_OBJECT_BUILDING").gameObject.GetComponent<Animation>().WaitThreeAnimation(string.Format("ingame_object_building_level{0}_stand", tBlock.Grade()), goBlock.GetComponent<Animation>(), "ingame_block_deal_bounce_building_level1", ground.GetComponent<Animation>(), "ingame_block_deal_ground_stand", false));
		}

		sync.SetFinish();
	}

	/// <summary>
	/// The build motion runs without waiting. The resort is found by the prefab's name or
	/// instantiated. Unlike buildings, team colors and dark state are applied on every call. The
	/// sequence then plays the generate and level clips, the good motion at max grade, and the
	/// treasure effects.
	/// </summary>
	IEnumerator DirectionGetResort(util.Synchronizer sync, long pId, int bId)
	{
		int colorIndex = 1;
		ingame_character player = _control.GetIngameCharacter(pId);
		if (player != null)
		{
			colorIndex = player.ColorIndex;
		}

		StartCoroutine(_control.PlayCharAnimation(pId, "build"));

		GameObject goRegion = _control.GetRegion(bId);
		GameObject ground = util.Find(goRegion, "block_ani/ground");

		Transform char_mount = util.FindChildRecursive(goRegion.transform, "char_mount");
		Transform resort_mount = util.FindChildRecursive(goRegion.transform, "building_mount");

		GameObject resort = null;
		// Looked up by _resortPrefab.name, so LoadPrefab must have run.
		Transform resort_transform = util.FindChildRecursive(resort_mount, _resortPrefab.name);
		if (resort_transform == null)
		{
			resort = Instantiate(_resortPrefab, resort_mount.position, Quaternion.identity);
			resort.transform.parent = resort_mount;
		}
		else
		{
			resort = resort_transform.gameObject;
		}

		_control.ApplyTeamColor(goRegion, colorIndex);
		_control.ApplyTeamColor(resort, colorIndex);

		BuildingColorSelector[] buildingColorSelectorArray = resort.GetComponentsInChildren<BuildingColorSelector>(true);

		if (buildingColorSelectorArray != null)
		{
			for (int i = 0; i < buildingColorSelectorArray.Length; i++)
			{
				buildingColorSelectorArray[i].ApplyTeamColor(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType), colorIndex);
			}
		}

		if (_control.GetBlock(bId).IsDark == true)
		{
			_control.ChangeObjectDark(resort, true);
		}

		// The alert is shown only for a positive ability value and not on a dummy server. Its
		// figure is abilityValue * 0.5, e.g. 4 shows 2.
		int abilityValue = _control.GetCharAbilityValue(pId, Define.ABILITY_TYPE.ABILITY_RESORT_TOLL_INCREASE);
		if (0 < abilityValue && _control.UseDummyServer == false)
		{
			GameObject alert = _control.GetCharAlert(pId).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_RESORT_TOLL_INCREASE");
			UILabel _desc = util.FindChildRecursive(alert.transform, "text_02").gameObject.GetComponent<UILabel>();
			_desc.text = string.Format(StringManager.Instance().GetString("item_alert008"), abilityValue * 0.5f);
		}

		ingame_main.Block block = _control.GetBlock(bId);
		// The grade is captured before the animations so it can be compared after them.
		int grade = block.Grade();


        // PacificOcean 등은 만렙건물 생성 ani가 별도로 있음
        if (_control.MapLogicInfo.useKeepGradeResort >= 1)
        {
            if (grade == block.MaxGrade())
            {
                // 만렙건물
                yield return StartCoroutine(resort.GetComponent<Animation>().WaitAnimation("ingame_object_building_vacation_generate2"));
            }
            else
            {
                yield return StartCoroutine(resort.GetComponent<Animation>().WaitAnimation("ingame_object_building_vacation_generate"));
            }
        }
        else
        {
		yield return StartCoroutine(resort.GetComponent<Animation>().WaitTwoAnimation("ingame_object_building_vacation_generate", ground.GetComponent<Animation>(), "ingame_block_resort_ground_generate"));
        }




		// The waits above span frames, and other handlers may empty the block or change its grade
		// meanwhile. The level clip and the mounted character play only if the block is still
		// owned at the grade captured earlier.
		if (block.IsEmpty() == false && block.Grade() == grade)
		{
			_control.AttachCharacterTo(pId, char_mount);
			yield return StartCoroutine(resort.GetComponent<Animation>().WaitAnimation(string.Format("ingame_object_building_vacation_level{0}", grade)));
			_control.DetachCharacterFrom(pId, char_mount);
		}

		// At max grade the character's good motion is awaited before the treasure effects update.
		if (grade == block.MaxGrade())
		{
			yield return StartCoroutine(_control.PlayCharAnimation(pId, "good"));
		}

		// Has an effect only on map ability 1; it uses the grade captured at the start.
		SetSpecialResortGrade(resort, grade);

		sync.SetFinish();
	}

	/// <summary>
	/// If no building is found under the mount, the resort is instantiated and colored with
	/// player.ColorIndex. That path needs a character for pId. An existing resort keeps its current
	/// colors.
	/// </summary>
	IEnumerator DirectionUpgradeResort(util.Synchronizer sync, long pId, int bId, bool preBankruptBlock)
	{
		GameObject goRegion = _control.GetRegion(bId);
		GameObject ground = util.Find(goRegion, "block_ani/ground");

		Transform resort_mount = util.FindChildRecursive(goRegion.transform, "building_mount");

		GameObject resort = null;
		Transform resort_transform = util.FindChildRecursive(resort_mount, "INGAME_OBJECT_BUILDING");
		ingame_character player = _control.GetIngameCharacter(pId);

		if (resort_transform == null)
		{
			resort = Instantiate(_resortPrefab, resort_mount.position, Quaternion.identity);
			resort.transform.parent = resort_mount;

			_control.ApplyTeamColor(goRegion, player.ColorIndex);
			_control.ApplyTeamColor(resort, player.ColorIndex);

			if (_control.GetBlock(bId).IsDark == true)
			{
				_control.ChangeObjectDark(resort, true);
			}

			BuildingColorSelector[] buildingColorSelectorArray = resort.GetComponentsInChildren<BuildingColorSelector>(true);

			if (buildingColorSelectorArray != null)
			{
				for (int i = 0; i < buildingColorSelectorArray.Length; i++)
				{
					buildingColorSelectorArray[i].ApplyTeamColor(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType), player.ColorIndex);
				}
			}
		}
		else
		{
			resort = resort_transform.gameObject;
		}

		ingame_main.Block block = _control.GetBlock(bId);

		// For an empty block, only the treasure effects are updated.
		if (block.IsEmpty() == false)
		{
            // PacificOcean 등은 만렙건물 생성 ani가 별도로 있음
            if (_control.MapLogicInfo.useKeepGradeResort >= 1)
            {
                if (block.Grade() == block.MaxGrade())
                {
                    // 만렙건물
                    yield return StartCoroutine(resort.GetComponent<Animation>().WaitAnimation("ingame_object_building_vacation_generate2"));
                }
                else
                {
                    yield return StartCoroutine(resort.GetComponent<Animation>().WaitAnimation("ingame_object_building_vacation_generate"));
                }
            }            
            else
            {
                // The ground generate clip is replayed without waiting, only for a block flagged
                // as previously bankrupt.
                if (true == preBankruptBlock)
                {
                    ground.GetComponent<Animation>().Play("ingame_block_resort_ground_generate");
                }
            }

			// Example: grade 2 plays "ingame_object_building_vacation_level2".
			yield return StartCoroutine(resort.GetComponent<Animation>().WaitAnimation(string.Format("ingame_object_building_vacation_level{0}", block.Grade())));
		}
		SetSpecialResortGrade(resort, block.Grade());

		sync.SetFinish();
	}

	/// <summary>
	/// Public and without a synchronizer; the caller runs and waits on this coroutine itself. It
	/// ghosts the building, clears its team color, sets it to half alpha, clears the block's buffs,
	/// updates the toll-multiplier marker and hides the ranker mark and paint. Owner is set to -1
	/// only at the end.
	/// </summary>
	public IEnumerator DirectionBankruptBlock(int bId)
	{
		ingame_main.Block block = _control.GetBlock(bId);

		// Set before any yield, so other code sees the ghost state at once.
		block.IsGhost = true;

		GameObject region = _control.GetRegion(bId);

		// 블록에 지어진 건물 찾기.
		Transform buildingTransform = util.FindChildRecursive(region.transform, "building_mount");
		GameObject goBuilding;

		if (block.BlockType() == ingame_main.Block.Type.BT_DEAL)
		{
			goBuilding = util.FindChildRecursive(buildingTransform, "INGAME_OBJECT_BUILDING").gameObject;

			// With QueueMode.CompleteOthers, the ghost loop starts after the clips already playing
			// on the building have finished. Deal blocks do not wait here.
			goBuilding.GetComponent<Animation>().PlayQueued("ingame_object_building_ghost_start_looping", QueueMode.CompleteOthers);

			// Owner is reset only at the end of this method, so -1 here means the block had no
			// owner before this call. Such a block hides its ghost effect and that effect's parts.
			if (block.Owner == -1)
			{
				util.Find(goBuilding, "eff_ghost_start_looping/ghost/tw1").SetActive(false);
				util.Find(goBuilding, "eff_ghost_start_looping/222").SetActive(false);
				util.Find(goBuilding, "eff_ghost_start_looping/holloween").SetActive(false);

				util.Find(goBuilding, "eff_ghost_start_looping").SetActive(false);
			}
			else
			{
				util.Find(goBuilding, "eff_ghost_start_looping/ghost/tw1").SetActive(true);
				util.Find(goBuilding, "eff_ghost_start_looping/222").SetActive(true);
				util.Find(goBuilding, "eff_ghost_start_looping/holloween").SetActive(true);
			}
		}
		else
		{
			goBuilding = util.FindChildRecursive(buildingTransform, "INGAME_OBJECT_BUILDING").gameObject;

			GameObject ground = util.Find(region, "block_ani/ground");
			// Resort blocks wait for the destroy and ground disappear clips before the ghost loop
			// starts.
			yield return StartCoroutine(goBuilding.GetComponent<Animation>().WaitTwoAnimation("ingame_object_building_vacation_destroy", ground.GetComponent<Animation>(), "ingame_block_resort_ground_disappear"));

			goBuilding.GetComponent<Animation>().Play("ingame_object_building_vacation_ghost_start_looping");
		}

		// The block's IsDark flag is passed so the dark look survives the color reset.
		_control.ClearTeamColor(goBuilding, block.IsDark);

		// 건물에 고스트가 갈 수 있게 지시한다.
		BuildingColorSelector[] buildingColorSelectorArray = goBuilding.GetComponentsInChildren<BuildingColorSelector>(true);

		if (buildingColorSelectorArray != null)
		{
			for (int i = 0; i < buildingColorSelectorArray.Length; i++)
			{
				buildingColorSelectorArray[i].SetGhost(true);
			}
		}

		// Half alpha gives the ghosted building its faded look.
		_control.ApplyObjectAlpha(goBuilding, 0.5f);

		block.GetBuffControl().ClearBuffByOwnerChange();

		// A marker that is not active is hidden; an active one recalculates its multiplier.
		BlockMultipleToll blockMultipleToll = _control.GetBlockMultiplyTollAllert(bId);

        if (blockMultipleToll)
        {
            if (false == blockMultipleToll.IsEnableActive())
            {
                StartCoroutine(blockMultipleToll.Show(false));
            }
            else
            {
                StartCoroutine(blockMultipleToll.OnChangeMultiplyBlockToll());
            }
        }

		GameObject goRankGradeMarkPivot = util.Find(region, "block_ani/building_mount");

        if (goRankGradeMarkPivot != null)
        {
            Transform goRankGradeMark = goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK");

            if (goRankGradeMark != null)
            {
                goRankGradeMark.gameObject.SetActive(false);
            }
        }

		GameObject colorPaintBlock = util.Find(region, "block_ani/PI_Paint");
		
		if (colorPaintBlock != null)
		{
			colorPaintBlock.SetActive(false);
		}

		// Done last so that every step above still sees the block's previous owner.
		block.Owner = -1;

		yield break;
	}

	/// <summary>
	/// Waits for the grade-specific destroy clip on deal blocks or the vacation destroy clip
	/// otherwise, each paired with the ground disappear clip. It then removes the building, hides
	/// the ranker mark and clears the region's team color.
	/// </summary>
	IEnumerator DirectionClearOwner(util.Synchronizer sync, int blockId)
	{
		GameObject goBlock = _control.GetRegion(blockId);

		// 블록 정보.
		ingame_main.Block block = _control.GetBlock(blockId);

		GameObject ground = util.Find(goBlock, "block_ani/ground");

		Transform building_mount = util.FindChildRecursive(goBlock.transform, "building_mount");

		Transform building_transform = null;

		if (block.BlockType() == ingame_main.Block.Type.BT_DEAL)
		{
			building_transform = util.FindChildRecursive(building_mount, "INGAME_OBJECT_BUILDING");
			if (building_transform)
			{
				// Example: grade 2 plays "ingame_object_building_level2_destroy".
				yield return StartCoroutine(building_transform.gameObject.GetComponent<Animation>().WaitTwoAnimation(string.Format("ingame_object_building_level{0}_destroy", block.Grade()), ground.GetComponent<Animation>(), "ingame_block_deal_ground_disappear"));
			}
		}
		else
		{
			building_transform = util.FindChildRecursive(building_mount, "INGAME_OBJECT_BUILDING");
			if (building_transform)
			{
				yield return StartCoroutine(building_transform.gameObject.GetComponent<Animation>().WaitTwoAnimation(string.Format("ingame_object_building_vacation_destroy"), ground.GetComponent<Animation>(), "ingame_block_resort_ground_disappear"));
			}
		}

		if (building_transform)
		{
			// Unity's Destroy takes effect only at the end of the frame. Unparenting first keeps
			// later lookups of INGAME_OBJECT_BUILDING under this mount from finding the dying
			// object within the same frame.
			building_transform.parent = null;
			GameObject.Destroy(building_transform.gameObject);
		}

		GameObject goRankGradeMarkPivot = util.Find(goBlock, "block_ani/building_mount");

		if (goRankGradeMarkPivot != null)
		{
			Transform goRankGradeMark = goRankGradeMarkPivot.transform.Find("INGAME_RANKER_MARK");

			if (goRankGradeMark != null)
			{
				goRankGradeMark.gameObject.SetActive(false);
			}
		}

		// false is passed for the dark flag, unlike DirectionBankruptBlock, which passes the
		// block's IsDark.
		_control.ClearTeamColor(goBlock, false);

		sync.SetFinish();

		yield break;
	}

	/// <summary>
	/// With no remaining prison turns, the player is released: the prison unlocks and, if someone
	/// else is still inside, locks again. Otherwise the player is jailed: the prison locks, the HUD
	/// turn counter appears, and the counter label is refreshed. Map ability IDs choose which
	/// prison object and animation names are used.
	/// </summary>
	IEnumerator DirectionPrison(util.Synchronizer sync, long pId)
	{
		// A missing player still finishes the synchronizer, so callers waiting on it are released.
		if (!_control.GetPlayers().ContainsKey(pId))
		{
			sync.SetFinish();
			yield break;
		}

		ingame_main.Player pl = _control.GetPlayers()[pId];

		ingame_main.Block block = _control.GetBlock(pl.CurrentBlockId());
		if (block.BlockType() != ingame_main.Block.Type.BT_PRISON)
		{
			GodLib.MLog.LogCritical("[DirectionPrison] BlockType is not prision : " + block.BlockType());
			sync.SetFinish();
			yield break;
		}

		GameObject goBlock = _control.GetRegion(pl.CurrentBlockId());
		Transform front = null;
		Transform back = null;
		GameObject goMysteryPrison = null;
		GameObject goSummerPrision = null;
		GameObject goChampionPrision = null;
        GameObject goLostCityPrision = null;
        GameObject goGhostCityPrision = null;
        GameObject goColorfulPrison = null;

		GameObject goPrisionObj = null;

		// Each listed map ability ID finds its own prison object. IDs 9 and 10 both store the same
		// object in goGhostCityPrision and differ only in animation names below. Any other ID
		// fills goPrisionObj, front and back.
		if (_control.MapLogicInfo.mapAbilityID == 3)	// 미스터리 파크
		{
			goMysteryPrison = util.Find(goBlock, "block_ani/ingame_object_prison_mystery");
		}
		else if (_control.MapLogicInfo.mapAbilityID == 6 || _control.MapLogicInfo.mapAbilityID == 15)	// 챔피언
		{
			goChampionPrision = util.Find(goBlock, "block_ani/ingame_object_prison_champion");
		}
        else if (_control.MapLogicInfo.mapAbilityID == 8)	// 로스트 시티
        {
			goLostCityPrision = util.Find(goBlock, "block_ani/INGAME_OBJECT_PRISON_LOSTCITY");
        }
        else if (_control.MapLogicInfo.mapAbilityID == 9)	// 고스트 시티
        {
			goGhostCityPrision = util.Find(goBlock, "block_ani/INGAME_OBJECT_PRISON_GHOSTCITY");
        }
        else if (_control.MapLogicInfo.mapAbilityID == 10)	// 몬스터 시티
        {
			goGhostCityPrision = util.Find(goBlock, "block_ani/INGAME_OBJECT_PRISON_GHOSTCITY");
        }
        else if (_control.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_COLORFUL)	// colorful 시티
        {
			goColorfulPrison = util.Find(goBlock, "block_ani/INGAME_OBJECT_PRISON_COLORFUL/main");
        }
		else
		{
			goPrisionObj = util.Find(goBlock, "block_ani/INGAME_OBJECT_PRISON", true);
			front = util.FindChildRecursive(goBlock.transform, "INGAME_OBJECT_PRISON_FRONT");
			back = util.FindChildRecursive(goBlock.transform, "INGAME_OBJECT_PRISON_BACK");
		}

		// This check stands apart from the chain above. The summer branches below also use front
		// and back, which only the final else fills.
		if (_control.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_SUMMER_SPORTS)	// 서머
		{
			goSummerPrision = util.Find(goBlock, "block_ani/FISHING");
		}

		GameObject goHUD = _control.GetPlayInfo(pl.AccountId()).HUD;
		GameObject goFish = util.Find(goBlock, "fish", true);

		// The count includes pl itself, so a value above 1 means someone else is on the prison
		// block. Bankrupt players are not counted.
		int playersInPrison = 0;
		var playersList = _control.GetPlayers();
		foreach (ingame_main.Player p in playersList.Values)
		{
			if (!p.Bankruptcy && p.CurrentBlockId() == pl.CurrentBlockId())
			{
				playersInPrison++;
			}
		}

		// Zero remaining turns takes the release path; any other count takes the jailing path.
		if (pl.PrisonRemainedCount() == 0)
		{
			// With others still inside, each map waits for the unlock, starts the relock without
			// waiting, and queues the locked stand clip.
			if (playersInPrison > 1) // 이송온사람이 있다면
			{
				if (_control.MapLogicInfo.mapAbilityID == 3)	// 미스터리 파크
				{
					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goMysteryPrison.GetComponent<Animation>(), "ingame_object_prison_mystery_unlock"))); 
					StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock_up", goMysteryPrison.GetComponent<Animation>(), "ingame_object_prison_mystery_lock")));
					goMysteryPrison.GetComponent<Animation>().PlayQueued("ingame_object_prison_mystery_lock_stand");
				}
				else if (_control.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_SUMMER_SPORTS)	// 서머
				{
					if (goSummerPrision != null)
					{
						// The fishing clip is taken out first, then the prison unlocks and
						// relocks, and then the fishing in and idle clips resume.
						yield return StartCoroutine((goSummerPrision.GetComponent<Animation>().WaitAnimation("ingame_summer_prison_fishing_out")));
					}

					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitThreeAnimation("ingame_block_prison_bounce_unlock", front.GetComponent<Animation>(), "ingame_object_prison_unlock", back.GetComponent<Animation>(), "ingame_object_prison_unlock")));
					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitThreeAnimation("ingame_block_prison_bounce_lock_up", front.GetComponent<Animation>(), "ingame_object_prison_lock_up", back.GetComponent<Animation>(), "ingame_object_prison_lock_up")));
					if (goSummerPrision != null)
					{
						goSummerPrision.GetComponent<Animation>().Play("ingame_summer_prison_fishing_in");
						goSummerPrision.GetComponent<Animation>().PlayQueued("ingame_summer_prison_fishing_idle");
					}
				}
				else if (_control.MapLogicInfo.mapAbilityID == 6 || _control.MapLogicInfo.mapAbilityID == 15)	// 챔피언
				{
					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goChampionPrision.GetComponent<Animation>(), "ingame_object_prison_champion_unlock"))); 
					StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock_up", goChampionPrision.GetComponent<Animation>(), "ingame_object_prison_champion_lock"))); 
					goChampionPrision.GetComponent<Animation>().PlayQueued("ingame_object_prison_champion_lock_stand");
				}
                else if (_control.MapLogicInfo.mapAbilityID == 8)	// 로스트 시티
                {
                    yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goLostCityPrision.GetComponent<Animation>(), "ingame_object_prison_lostcity_unlock")));
                    StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock_up", goLostCityPrision.GetComponent<Animation>(), "ingame_object_prison_lostcity_lock_up")));
                    goLostCityPrision.GetComponent<Animation>().PlayQueued("ingame_object_prison_lostcity_lock_stand");
                }
                else if (_control.MapLogicInfo.mapAbilityID == 9)	// 고스트 시티
                {
                    yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goGhostCityPrision.GetComponent<Animation>(), "ingame_object_prison_ghostcity_unlock")));
                    StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock_up", goGhostCityPrision.GetComponent<Animation>(), "ingame_object_prison_ghostcity_lock_up")));
                    goGhostCityPrision.GetComponent<Animation>().PlayQueued("ingame_object_prison_ghostcity_lock_stand");
                }
                else if (_control.MapLogicInfo.mapAbilityID == 10)	// 몬스터 시티
                {
                    yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goGhostCityPrision.GetComponent<Animation>(), "ingame_object_prison_monster2_unlock")));
                    StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock_up", goGhostCityPrision.GetComponent<Animation>(), "ingame_object_prison_monster2_lock_up")));
                    goGhostCityPrision.GetComponent<Animation>().PlayQueued("ingame_object_prison_monster2_lock_stand");
                }
                else if (_control.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_COLORFUL)	// colorful 시티
                {
                    yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goColorfulPrison.GetComponent<Animation>(), "ingame_object_prison_unlock")));
                    StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock_up", goColorfulPrison.GetComponent<Animation>(), "ingame_object_prison_lock_up")));
                    goColorfulPrison.GetComponent<Animation>().PlayQueued("ingame_object_prison_lock_stand");
                }
				else if (goPrisionObj != null)
				{
					// This prison's animation lives on its "ani" child rather than on the front
					// and back parts.
					Animation aniOperaPrision = util.GetComponent<Animation>(goPrisionObj, "ani", false);

					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", aniOperaPrision, "ingame_object_prison_unlock")));
					StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock_up", aniOperaPrision, "ingame_object_prison_lock_up")));
					aniOperaPrision.PlayQueued("ingame_object_prison_lock_stand");
				}
				else // 나머지..화산섬?..만우절?..서머섬?..야시장 
				{
					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitThreeAnimation("ingame_block_prison_bounce_unlock", front.GetComponent<Animation>(), "ingame_object_prison_unlock", back.GetComponent<Animation>(), "ingame_object_prison_unlock")));
					StartCoroutine((goBlock.GetComponent<Animation>().WaitThreeAnimation("ingame_block_prison_bounce_lock_up", front.GetComponent<Animation>(), "ingame_object_prison_lock_up", back.GetComponent<Animation>(), "ingame_object_prison_lock_up")));
				}
			}
			else
			{
				// Alone, the prison only unlocks and queues an open stand clip; these unlock clips
				// are not waited on.
				if (_control.MapLogicInfo.mapAbilityID == 3)	// 미스터리 파크
				{
					StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goMysteryPrison.GetComponent<Animation>(), "ingame_object_prison_mystery_unlock"))); 
					goMysteryPrison.GetComponent<Animation>().PlayQueued("ingame_object_prison_mystery_stand");
				}
				else if (_control.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_SUMMER_SPORTS)	// 서머
				{
					if (goSummerPrision != null)
					{
						yield return StartCoroutine((goSummerPrision.GetComponent<Animation>().WaitAnimation("ingame_summer_prison_fishing_out")));
					}

					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitThreeAnimation("ingame_block_prison_bounce_unlock", front.GetComponent<Animation>(), "ingame_object_prison_unlock", back.GetComponent<Animation>(), "ingame_object_prison_unlock")));
					if (goSummerPrision != null)
					{
						goSummerPrision.GetComponent<Animation>().Play("ingame_summer_prison_fishing_in");
						goSummerPrision.GetComponent<Animation>().PlayQueued("ingame_summer_prison_fishing_idle");
					}
				}
				else if (_control.MapLogicInfo.mapAbilityID == 6 || _control.MapLogicInfo.mapAbilityID == 15)	// 챔피언
				{
					StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goChampionPrision.GetComponent<Animation>(), "ingame_object_prison_champion_unlock")));
					goChampionPrision.GetComponent<Animation>().PlayQueued("ingame_object_prison_champion_stand");
					GameObject goPrisionEffect = util.Find(goBlock, "block_ani/eff_champion_prison_unlock", true);

					if (goPrisionEffect != null)
					{
						StartCoroutine(util.DelayDeactiveByEffectAlive(goPrisionEffect, false));
					}
				}
                else if (_control.MapLogicInfo.mapAbilityID == 8)	// 로스트 시티
                {
                    StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goLostCityPrision.GetComponent<Animation>(), "ingame_object_prison_lostcity_unlock")));
                    goLostCityPrision.GetComponent<Animation>().PlayQueued("ingame_object_prison_lostcity_stand");
                }
                else if (_control.MapLogicInfo.mapAbilityID == 9)	// 고스트 시티
                {
                    StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goGhostCityPrision.GetComponent<Animation>(), "ingame_object_prison_ghostcity_unlock")));
                    goGhostCityPrision.GetComponent<Animation>().PlayQueued("ingame_object_prison_ghostcity_stand");
                }
                else if (_control.MapLogicInfo.mapAbilityID == 10)	// 몬스터 시티
                {
                    StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goGhostCityPrision.GetComponent<Animation>(), "ingame_object_prison_monster2_unlock")));
                    goGhostCityPrision.GetComponent<Animation>().PlayQueued("ingame_object_prison_monster2_stand");
                }
                else if (_control.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_COLORFUL)	// colorful 시티
                {
                    StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", goColorfulPrison.GetComponent<Animation>(), "ingame_object_prison_unlock")));
                    goColorfulPrison.GetComponent<Animation>().PlayQueued("ingame_object_prison_stand");
                }
				else if (goPrisionObj != null)
				{
					Animation aniOperaPrision = util.GetComponent<Animation>(goPrisionObj, "ani", false);

					StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_unlock", aniOperaPrision, "ingame_object_prison_unlock")));

					aniOperaPrision.PlayQueued("ingame_object_prison_stand");
				}
				else // 나머지..화산섬?..만우절?..서머섬?..야시장 
				{
					StartCoroutine((goBlock.GetComponent<Animation>().WaitThreeAnimation("ingame_block_prison_bounce_unlock", front.GetComponent<Animation>(), "ingame_object_prison_unlock", back.GetComponent<Animation>(), "ingame_object_prison_unlock")));
				}

				// The shark clip plays out and fish 1 plays in, then idles.
				if (goFish != null)
				{
					goFish.GetComponent<Animation>().Play("ingame_object_prison_fish_shark_out");

					goFish.GetComponent<Animation>().PlayQueued("ingame_object_prison_fish_1_in");
					goFish.GetComponent<Animation>().PlayQueued("ingame_object_prison_fish_1_idle");
				}
			}

			// Hides the HUD turn counter without waiting.
			StartCoroutine(goHUD.GetComponent<Animation>().WaitAnimation("ingame_hud_jailbreak_remaining_turn_out"));

			//잠시 감옥에

			if (pl.PrisonCheckCount == 0)
			{
				// The jailbreak alert is shown only when PrisonCheckCount is already 0, and the
				// count is then reset to 0 either way.
				_control.GetCharAlert(pl.AccountId()).OnShowAlert("INGAME_STATUS_ALERT_JAILBREAK_3TURN");
			}

			pl.PrisonCheckCount = 0;

			// The dice toll UI is shown again only during the before-skill phase, before the roll.
			if (_control.CurTurnPhase == ingame_main.TURN_PHASE.BEFORE_SKILL_PHASE)
			{
				_control.ShowBlockTollUIByDice(true);
			}

			if (_control.MapLogicInfo.mapAbilityID == 6 || _control.MapLogicInfo.mapAbilityID == 15)	// 챔피언
			{
				GameObject goPrisionEffect = util.Find(goBlock, "block_ani/eff_champion_prison_unlock", true);
				if (goPrisionEffect != null)
				{
					StartCoroutine(util.DelayDeactiveByEffectAlive(goPrisionEffect, false));
				}
			}
		}
		else // 이송
		{
			// The lock sequence runs only when the HUD counter is hidden or PrisonCheckCount is 0.
			// Storing the remaining count in PrisonCheckCount stops later calls from replaying it
			// while the counter stays visible. Example: with 3 remaining turns the first call
			// animates and sets 3, and a second call only refreshes the label.
			GameObject goJail = util.FindChildRecursive(goHUD.transform, "JAILBREAK_REMAINING_TURN").gameObject;

			if (!goJail.activeSelf || pl.PrisonCheckCount == 0)
			{
				pl.PrisonCheckCount = pl.PrisonRemainedCount();

				// The fish swap happens only when pl is alone. Fish 1 or fish 2 plays out
				// depending on which idle clip is running, then the shark clips are queued.
				if (playersInPrison == 1 && goFish != null)
				{
					if (goFish.GetComponent<Animation>().IsPlaying("ingame_object_prison_fish_1_idle"))
					{
						goFish.GetComponent<Animation>().Play("ingame_object_prison_fish_1_out");
					}
					else
					{
						goFish.GetComponent<Animation>().Play("ingame_object_prison_fish_2_out");
					}

					goFish.GetComponent<Animation>().PlayQueued("ingame_object_prison_fish_shark_in");
					goFish.GetComponent<Animation>().PlayQueued("ingame_object_prison_fish_shark_idle");
				}

				if (_control.MapLogicInfo.mapAbilityID == 3)	// 미스터리 파크
				{
					// Before locking, the character's x and y scale are copied from char_mount and
					// z is set to 1.
					Transform char_mount = util.FindChildRecursive(goBlock.transform, "char_mount");
					GameObject goChar = _control.Characters[pl.AccountId()];
					goChar.transform.localScale = new Vector3(char_mount.localScale.x, char_mount.localScale.y, 1);

					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock", goMysteryPrison.GetComponent<Animation>(), "ingame_object_prison_mystery_lock_supermoon"))); 
					goMysteryPrison.GetComponent<Animation>().Play("ingame_object_prison_mystery_lock_stand");
				}
				else if (_control.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_SUMMER_SPORTS)	// 서머
				{
					if (goSummerPrision != null)
					{
						yield return StartCoroutine((goSummerPrision.GetComponent<Animation>().WaitAnimation("ingame_summer_prison_fishing_out")));
					}

					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitThreeAnimation("ingame_block_prison_bounce_lock", front.GetComponent<Animation>(), "ingame_object_prison_lock", back.GetComponent<Animation>(), "ingame_object_prison_lock")));
					if (goSummerPrision != null)
					{
						goSummerPrision.GetComponent<Animation>().Play("ingame_summer_prison_fishing_in");
						goSummerPrision.GetComponent<Animation>().PlayQueued("ingame_summer_prison_fishing_idle");
					}

					front.GetComponent<Animation>().Play("ingame_object_prison_lock_stand");
					back.GetComponent<Animation>().Play("ingame_object_prison_lock_stand");
				}
				else if (_control.MapLogicInfo.mapAbilityID == 6 || _control.MapLogicInfo.mapAbilityID == 15)	// 챔피언
				{
					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock", goChampionPrision.GetComponent<Animation>(), "ingame_object_prison_champion_lock"))); 
					goChampionPrision.GetComponent<Animation>().Play("ingame_object_prison_champion_lock_stand");
				}
                else if (_control.MapLogicInfo.mapAbilityID == 8)	// 로스트 시티
                {
                    Transform char_mount = util.FindChildRecursive(goBlock.transform, "char_mount");
                    GameObject goChar = _control.Characters[pl.AccountId()];
                    goChar.transform.localScale = new Vector3(char_mount.localScale.x, char_mount.localScale.y, 1);

                    yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock", goLostCityPrision.GetComponent<Animation>(), "ingame_object_prison_lostcity_lock"))); 
                    goLostCityPrision.GetComponent<Animation>().Play("ingame_object_prison_lostcity_lock_stand");
                }
                else if (_control.MapLogicInfo.mapAbilityID == 9)	// 고스트 시티
                {
                    yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock", goGhostCityPrision.GetComponent<Animation>(), "ingame_object_prison_ghostcity_lock"))); 
                    goGhostCityPrision.GetComponent<Animation>().Play("ingame_object_prison_ghostcity_lock_stand");
                }
                else if (_control.MapLogicInfo.mapAbilityID == 10)	// 몬스터 시티
                {
                    yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock", goGhostCityPrision.GetComponent<Animation>(), "ingame_object_prison_monster2_lock"))); 
                    goGhostCityPrision.GetComponent<Animation>().Play("ingame_object_prison_monster2_lock_stand");
                }
                else if (_control.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_COLORFUL)	// colorful 시티
                {
                    yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock", goColorfulPrison.GetComponent<Animation>(), "ingame_object_prison_lock"))); 
                    goColorfulPrison.GetComponent<Animation>().Play("ingame_object_prison_lock_stand");
                }
				else if (goPrisionObj != null)
				{
					Animation aniOperaPrision = util.GetComponent<Animation>(goPrisionObj, "ani", false);

					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitTwoAnimation("ingame_block_prison_bounce_lock", aniOperaPrision, "ingame_object_prison_lock")));

					aniOperaPrision.Play("ingame_object_prison_lock_stand");
				}
				else // 나머지..화산섬?..만우절?..서머섬?..야시장 
				{
					yield return StartCoroutine((goBlock.GetComponent<Animation>().WaitThreeAnimation("ingame_block_prison_bounce_lock", front.GetComponent<Animation>(), "ingame_object_prison_lock", back.GetComponent<Animation>(), "ingame_object_prison_lock")));

					front.GetComponent<Animation>().Play("ingame_object_prison_lock_stand");
					back.GetComponent<Animation>().Play("ingame_object_prison_lock_stand");
				}

				// The HUD counter's in clip is awaited before the alert.
				yield return StartCoroutine(goHUD.GetComponent<Animation>().WaitAnimation("ingame_hud_jailbreak_remaining_turn_in"));

				ingame_main.Player turnOwnerPlayer = null;

				// The turn owner is looked up with a guard, since the current turn user may not be
				// in the player dictionary.
				if (_control.GetPlayers().ContainsKey(_control._turnControl.CurrentTurnUserId()))
				{
					turnOwnerPlayer = _control.GetPlayers()[_control._turnControl.CurrentTurnUserId()];
				}

				if (turnOwnerPlayer != null)
				{
					// The jail-in alert is shown only when the current turn's player has no prison
					// turns left; it shows pl's remaining count.
					if (turnOwnerPlayer.PrisonRemainedCount() == 0)
					{
						GameObject alert = _control.GetCharAlert(pl.AccountId()).OnShowAlert("INGAME_STATUS_ALERT_JAILBREAK_IN");

						UILabel desc = util.Find(alert, "Desc_Label").GetComponent<UILabel>();
						desc.text = string.Format(StringManager.Instance().GetString("ALERT_JAILBREAK_IN"), pl.PrisonRemainedCount());
					}
				}
			}

			GameObject goRemainingTurn = util.FindChildRecursive(goJail.transform, "remaining_turn").gameObject;

			if (goRemainingTurn != null)
			{
				// Refreshed on every jailing call, including those that skip the lock animation.
				goRemainingTurn.GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("r_jailbreak"), pl.PrisonRemainedCount());
			}
            else
            {
                MLog.LogError("goRemainingTurn null");
            }
		}

		// Reached by both the release and jailing paths; the early exits call SetFinish
		// themselves.
		sync.SetFinish();
	}

	/// <summary>
	/// Has an effect only on map ability 1. Each ability info entry i controls the effect
	/// eff_treasure_{i+1}, with its threshold taken from conditionValue2 in team play and
	/// conditionValue1 otherwise. Every entry except the last is active only when the grade matches
	/// exactly, and the last is active from its threshold up. Example: thresholds 1, 2, 3 with
	/// grade 4 show only eff_treasure_3, and with grade 2 they show only eff_treasure_2.
	/// </summary>
	void SetSpecialResortGrade(GameObject resort, int grade)
	{
		if (_control.MapLogicInfo.mapAbilityID == 1)	// 한정
		{
			List<MAP_ABILITY_INFO> mai = DataManager.instance.GetMapAbilityInfoList(_control.MapLogicInfo.mapAbilityID);

			for (int i = 0; i < mai.Count; i++)
			{
				GameObject goTreasure = util.Find(resort, string.Format("eff_treasure_{0}", (i + 1)));

				int condition = 0;

				if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
				{
					condition = mai[i].conditionValue2;
				}
				else
				{
					condition = mai[i].conditionValue1;
				}

				if (i == mai.Count-1)
				{
					goTreasure.SetActive(condition <= grade);
				}
				else
				{
					goTreasure.SetActive(condition == grade);
				}
			}
		}
	}
}
