/*
 * Shows, hides and recolours the outline objects drawn over board blocks, and manages the exit,
 * quick-start and auto-play buttons at the bottom of the in-game UI. Each line-toggling method
 * filters the blocks in GetBlocks() or walks a range of blocks from a pivot. It then raises a
 * region 0.2 units when its line turns on and lowers it when the line turns off. Because a region
 * moves only when its line's active state actually changes, repeated calls do not stack the
 * offset. Every one of these methods ends by moving each player's character to the "char_mount"
 * child of its current block's region, so characters follow the raised or lowered tiles.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GodLib;

public partial class ingame_main : MonoBehaviour
{
	/**
	 * 라인 블록(월드컵 대상) 보여주기
	 */
	public void VisibleBlockLine(Block.Type blockType, int ownerType, int skiilType, bool flag, bool isDark = false, List<int> excludeBlockList = null) {
		// 블록 어둡게
		Action<Block, bool> lamdaFunSetBlockDark = (b, isDark_) => {
			// Darkening is applied only on a state change, and b.IsDark records it, so
			// ChangeObjectDark is never called twice in a row with the same value for one block.
			if(isDark_) {
				if(!b.IsDark) {
					ChangeObjectDark(GetRegion(b.Id()), isDark_);
					b.IsDark = true;
				}
			} else {
				if(b.IsDark) {
					ChangeObjectDark(GetRegion(b.Id()), isDark_);
					b.IsDark = false;
				}
			}
		};

		// Every block is first brightened, which clears darkness left by an earlier call. A block
		// that fails any filter below is darkened and skipped, and its line is left as it was.
		// Only blocks that pass every filter have their line toggled by flag.
		foreach (Block b in GetBlocks().Values) 
		{
			// 어둡게 초기화
			lamdaFunSetBlockDark(b, false);

			// 블록 타입별 구분
			if(blockType != 0) {
				// A non-zero blockType keeps only blocks of exactly that type. When blockType is
				// 0, a non-negative ownerType keeps only BT_DEAL and BT_RESORT blocks. A negative
				// ownerType skips type filtering entirely.
				if(blockType != b.BlockType()) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			} else {
				if(ownerType >= 0) {
					if(b.BlockType() == Block.Type.BT_DEAL || b.BlockType() == Block.Type.BT_RESORT) {
					} else {
						lamdaFunSetBlockDark(b, true);
						continue;
					}
				}
			}
			
			// 소유자별
			if(ownerType == 1) {
				// ownerType codes as checked here: 1 keeps my blocks, 2 enemy blocks, 3 non-empty
				// blocks not mine, 4 empty blocks, 5 non-empty blocks, 6 empty or mine, 7 same
				// team as me, 8 non-enemy blocks, and 9 blocks not on my team. Any other value
				// adds no owner filter.
				if(b.Owner != CurrentMyPlayerID) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}
			else if(ownerType == 2) {
				if(!b.IsEnemyBlock(CurrentMyPlayerID)) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}
			else if(ownerType == 3) {
				if(b.IsEmpty() || b.Owner == CurrentMyPlayerID) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}
			else if(ownerType == 4) {
				if(!b.IsEmpty()) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}
			else if(ownerType == 5) {
				if(b.IsEmpty()) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}
			else if(ownerType == 6) {
				if(!b.IsEmpty() && b.Owner != CurrentMyPlayerID) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}
			// 팀전아식
			else if (ownerType == 7) {
				if (!IsSameTeam(b.Owner, CurrentMyPlayerID)) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}
			else if(ownerType == 8) {
				if(b.IsEnemyBlock(CurrentMyPlayerID)) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}
			else if (ownerType == 9) {
				if (IsSameTeam(b.Owner, CurrentMyPlayerID)) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}

			// 스킬 타입별
			if(skiilType == 20) {
				// Skill type 20 drops grade-1 blocks. Types 128 and 153 drop blocks whose multiply
				// value is 1 or less. Type 152 drops blocks already holding a BFT_BETTING_TYPE_2
				// buff. Other values add no filter.
				if(b.Grade() == 1) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			} else if(skiilType == 128) {
				if(b.GetMultiplyValue() <= 1) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}
			else if(skiilType == 153) {
				if(b.GetMultiplyValue() <= 1) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}
			else if (skiilType == 152) {
				if (b.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_BETTING_TYPE_2) != null) {
					lamdaFunSetBlockDark(b, true);
					continue;
				}
			}

			// 제외 블록
			if(excludeBlockList != null && excludeBlockList.Exists(x => x == b.Id())) {
				// Excluded ids are checked last here, so an excluded block is darkened even if it
				// passed every earlier filter.
				lamdaFunSetBlockDark(b, true);
				continue;
			}

			//오픈 상태에 대한 ㄱㅂㄴ 체크
			GameObject regionObject = GetRegion(b.Id());
			Vector3 regionPos = regionObject.transform.localPosition;
			if (flag) {		// 활성화
				// Example: a region at y = 0 with its line inactive goes to y = 0.2 when flag is
				// true. A second true call sees the line active and leaves it at 0.2. A false call
				// brings it back to 0.
				if (!_regionLineMap[b.Id()].activeSelf) {
					regionPos.y += 0.2f;
				}
			} else {		// 비활성화
				if (_regionLineMap[b.Id()].activeSelf) {
					regionPos.y -= 0.2f;
				}
			}
			regionObject.transform.localPosition = regionPos;

			if(flag) {
				_regionLineMap[b.Id()].SetActive(true);
			}
			else {
				_regionLineMap[b.Id()].SetActive(false);
			}
			
		}

		// 캐릭터 위치 리셋
		foreach (Player p in GetPlayers().Values) 
		{
			int blockId = p.CurrentBlockId();
			// Runs after all regions have moved, so the mount position read here already includes
			// the 0.2 offset. It assumes every player's current block id is present in _regionMap.
			Transform trMount = util.FindChildRecursive(_regionMap[blockId].transform, "char_mount");
			ingame_character chProv = GetIngameCharacter(p.AccountId());
			chProv.gameObject.transform.position = trMount.position;
		}
	}

	/**
	 * 땅 블록들만 색으로 표시
	 */
	public void VisibleDealBlockLineWithColor(bool flag, List<int> exclude_block_list = null) {
		// Only BT_DEAL blocks not in exclude_block_list are touched. Other blocks are neither
		// darkened nor changed.
		foreach (Block b in GetBlocks().Values) 
		{
			// 블록 타입별 구분
			if(b.BlockType() != Block.Type.BT_DEAL)
				continue;

			// 제외 블록
			if(exclude_block_list != null) {
				int exclude_block_index = exclude_block_list.FindIndex(x => x == b.Id());
				if(exclude_block_index != -1)
					continue;
			}

			//오픈 상태에 대한 ㄱㅂㄴ 체크
			GameObject regionObject = GetRegion(b.Id());
			Vector3 regionPos = regionObject.transform.localPosition;
			if (flag) {		// 활성화
				if (!_regionLineMap[b.Id()].activeSelf) {
					regionPos.y += 0.2f;
				}
			} else {		// 비활성화
				if (_regionLineMap[b.Id()].activeSelf) {
					regionPos.y -= 0.2f;
				}
			}
			regionObject.transform.localPosition = regionPos;

			// 해당 색으로..
			Transform GoTileEffect = util.FindChildRecursive(_regionLineMap[b.Id()].transform, "eff_tile");
			// The "eff_tile" sprite under the line object is tinted with the block's group colour
			// when shown. When hidden, it is reset to the fallback colour that
			// GetBlockGroupColor(-1) returns.
			if(GoTileEffect != null) {
				SpriteRenderer SprTileEffect = GoTileEffect.GetComponent<SpriteRenderer>();
				if(SprTileEffect != null) {
					if(flag) SprTileEffect.color = GetBlockGroupColor(b.Group());
					else SprTileEffect.color = GetBlockGroupColor(-1);
				}
			}

			if(flag) {
				_regionLineMap[b.Id()].SetActive(true);
			}
			else {
				_regionLineMap[b.Id()].SetActive(false);
			}
			
		}

		// 캐릭터 위치 리셋
		foreach (Player p in GetPlayers().Values) 
		{
			int blockId = p.CurrentBlockId();
			Transform trMount = util.FindChildRecursive(_regionMap[blockId].transform, "char_mount");
			ingame_character chProv = GetIngameCharacter(p.AccountId());
			chProv.gameObject.transform.position = trMount.position;
		}
	}

	/// <summary>
	/// Groups 1 to 5 each map to a fixed opaque RGB colour. Any other value, including -1 and 0,
	/// gets the fallback colour.
	/// </summary>
	private Color GetBlockGroupColor(int block_group) {
		switch(block_group) {
		case 1: return new Color(1.000f, 0.430f, 0.680f, 1.0f);
		case 2: return new Color(1.000f, 0.580f, 0.260f, 1.0f);
		case 3: return new Color(0.650f, 1.000f, 0.110f, 1.0f);
		case 4: return new Color(0.860f, 0.360f, 1.000f, 1.0f);
		case 5: return new Color(0.410f, 0.630f, 1.000f, 1.0f);
		}
		// -1, 0
		return new Color(0.470f, 0.680f, 1.000f, 1.0f);
	}

	/**
	 * 라인 블록(월드컵 대상) + 이펙트 보여주기
	 */
	public void VisibleBlockLineWithEffect(Block.Type blockType, int ownerType, int skiilType, bool flag, List<int> excludeBlockList = null) {
		// Unlike VisibleBlockLine, filtered blocks are skipped with no darkening. The exclusion
		// list is checked first, before the type filter.
		foreach (Block b in GetBlocks().Values) 
		{
			// 제외 블록
			if(excludeBlockList != null && excludeBlockList.Exists(x => x == b.Id())) {
				continue;
			}

			// 블록 타입별 구분
			if(blockType != 0) {
				if(blockType != b.BlockType()) {
					continue;
				}
			} else {
				if(ownerType >= 0) {
					if(b.BlockType() == Block.Type.BT_DEAL || b.BlockType() == Block.Type.BT_RESORT) {
					} else {
						continue;
					}
				}
			}
			
			// 소유자별
			if(ownerType == 1) {
				// Owner codes 1 to 5 match VisibleBlockLine. Code 6 here keeps empty blocks and
				// blocks owned by my team, via IsSameTeam. Codes 7 and up add no filter in this
				// method.
				if(b.Owner != CurrentMyPlayerID) {
					continue;
				}
			}
			else if(ownerType == 2) {
				if(!b.IsEnemyBlock(CurrentMyPlayerID)) {
					continue;
				}
			}
			else if(ownerType == 3) {
				if(b.IsEmpty() || b.Owner == CurrentMyPlayerID) {
					continue;
				}
			}
			else if(ownerType == 4) {
				if(!b.IsEmpty()) {
					continue;
				}
			}
			else if(ownerType == 5) {
				if(b.IsEmpty()) {
					continue;
				}
			}
			else if(ownerType == 6) {
				if(!b.IsEmpty() && !IsSameTeam(b.Owner, CurrentMyPlayerID)) {
					continue;
				}
			}

			// 스킬 타입별
			if(skiilType == 20) {
				// Only skill types 20 and 128 are filtered here.
				if(b.Grade() == 1) {
					continue;
				}
			} else if(skiilType == 128) {
				if(b.GetMultiplyValue() <= 1) {
					continue;
				}
			}

			//오픈 상태에 대한 ㄱㅂㄴ 체크
			GameObject regionObject = GetRegion(b.Id());
			Vector3 regionPos = regionObject.transform.localPosition;
			if (flag) {		// 활성화
				if (!_regionLineMap[b.Id()].activeSelf) {
					regionPos.y += 0.2f;
				}
			} else {		// 비활성화
				if (_regionLineMap[b.Id()].activeSelf) {
					regionPos.y -= 0.2f;
				}
			}
			regionObject.transform.localPosition = regionPos;

			// A light object is toggled together with the line, but only for blocks that have an
			// entry in _regionLightMap.
			if(_regionLightMap.ContainsKey(b.Id()))
			{
				_regionLightMap[b.Id()].SetActive(flag);
			}

			if(flag) {
				_regionLineMap[b.Id()].SetActive(true);
			}
			else {
				_regionLineMap[b.Id()].SetActive(false);
			}
		}

		// 캐릭터 위치 리셋
		foreach (Player p in GetPlayers().Values) 
		{
			int blockId = p.CurrentBlockId();
			Transform trMount = util.FindChildRecursive(_regionMap[blockId].transform, "char_mount");
			ingame_character chProv = GetIngameCharacter(p.AccountId());
			chProv.gameObject.transform.position = trMount.position;
		}
	}

	// 라인 블록(월드컵 대상) + 이펙트 보여주기
	public void VisibleBlockLineWithEffectWithDark(Block.Type blockType, int ownerType, int skiilType, bool flag, List<int> excludeBlockList, List<Block> darkList) {
		// 블록 어둡게
		Action<Block, bool> lamdaFunSetBlockDark = (b, visibleFlag) => {
			// The lambda reads the method's own flag rather than its argument. It darkens only
			// while showing lines and never brightens a block. Each block it darkens is appended
			// to darkList, which records what this call dimmed; darkList must be non-null whenever
			// a block gets darkened.
			if(!b.IsDark && flag) {
				ChangeObjectDark(GetRegion(b.Id()), true);
				b.IsDark = true;
				darkList.Add(b);
			}
		};

		foreach (Block b in GetBlocks().Values) 
		{
			// 제외 블록
			if(excludeBlockList != null && excludeBlockList.Exists(x => x == b.Id())) {
				// Excluded blocks are darkened as well as skipped, when flag is true.
				lamdaFunSetBlockDark(b, flag);
				continue;
			}

			// 블록 타입별 구분
			if(blockType != 0) {
				if(blockType != b.BlockType()) {
					lamdaFunSetBlockDark(b, flag);
					continue;
				}
			} else {
				if(ownerType >= 0) {
					if(b.BlockType() == Block.Type.BT_DEAL || b.BlockType() == Block.Type.BT_RESORT) {
					} else {
						lamdaFunSetBlockDark(b, flag);
						continue;
					}
				}
			}
			
			// 소유자별
			if(ownerType == 1) {
				if(b.Owner != CurrentMyPlayerID) {
					lamdaFunSetBlockDark(b, flag);
					continue;
				}
			}
			else if(ownerType == 2) {
				if(!b.IsEnemyBlock(CurrentMyPlayerID)) {
					lamdaFunSetBlockDark(b, flag);
					continue;
				}
			}
			else if(ownerType == 3) {
				if(b.IsEmpty() || b.Owner == CurrentMyPlayerID) {
					lamdaFunSetBlockDark(b, flag);
					continue;
				}
			}
			else if(ownerType == 4) {
				if(!b.IsEmpty()) {
					lamdaFunSetBlockDark(b, flag);
					continue;
				}
			}
			else if(ownerType == 5) {
				if(b.IsEmpty()) {
					lamdaFunSetBlockDark(b, flag);
					continue;
				}
			}
			else if(ownerType == 6) {
				// Code 6 here keeps empty or same-team blocks, as in VisibleBlockLineWithEffect,
				// and code 7 keeps same-team blocks only.
				if(!b.IsEmpty() && !IsSameTeam(b.Owner, CurrentMyPlayerID)) {
					lamdaFunSetBlockDark(b, flag);
					continue;
				}
			}
			// 팀전아식
			else if (ownerType == 7) {
				if (!IsSameTeam(b.Owner, CurrentMyPlayerID)) {
					lamdaFunSetBlockDark(b, flag);
					continue;
				}
			}

			// 스킬 타입별
			if(skiilType == 20) {
				if(b.Grade() == 1) {
					lamdaFunSetBlockDark(b, flag);
					continue;
				}
			} else if(skiilType == 128) {
				// Only skill types 20 and 128 are filtered here, as in VisibleBlockLineWithEffect.
				if(b.GetMultiplyValue() <= 1) {
					lamdaFunSetBlockDark(b, flag);
					continue;
				}
			}

			//오픈 상태에 대한 ㄱㅂㄴ 체크
			GameObject regionObject = GetRegion(b.Id());
			Vector3 regionPos = regionObject.transform.localPosition;
			if (flag) {		// 활성화
				if (!_regionLineMap[b.Id()].activeSelf) {
					regionPos.y += 0.2f;
				}
			} else {		// 비활성화
				if (_regionLineMap[b.Id()].activeSelf) {
					regionPos.y -= 0.2f;
				}
			}
			regionObject.transform.localPosition = regionPos;

			// The light object is toggled only for blocks present in _regionLightMap, as in
			// VisibleBlockLineWithEffect.
			if(_regionLightMap.ContainsKey(b.Id()))
			{
				_regionLightMap[b.Id()].SetActive(flag);
			}

			if(flag) {
				_regionLineMap[b.Id()].SetActive(true);
			}
			else {
				_regionLineMap[b.Id()].SetActive(false);
			}
		}

		// 캐릭터 위치 리셋
		foreach (Player p in GetPlayers().Values) 
		{
			int blockId = p.CurrentBlockId();
			Transform trMount = util.FindChildRecursive(_regionMap[blockId].transform, "char_mount");
			ingame_character chProv = GetIngameCharacter(p.AccountId());
			chProv.gameObject.transform.position = trMount.position;
		}

	}

	/**
	 * 라인 블록(월드컵 대상) 보여주기 (기준 블록에서 +-N)
	 */
	public void VisibleBlockLineRange(Block pivotBlock, int step, bool isForward, Block.Type blockType, int ownerType, int skiilType, bool flag, BUFF_TYPE exceptBuffType = BUFF_TYPE.BFT_NONE) {
		// The pivot block itself is never included. Example: step 3 forward visits
		// NextAtFirst(pivot), then Next twice, giving three blocks. Backward uses Prev each time.
		// A step of 0 or less touches no block.
		Block limitBlock = pivotBlock;
		for(int i = 0; i < step; ++i)
		{
			if(isForward) {
				if(i != 0) {
					limitBlock = limitBlock.Next();
				} else {
					limitBlock = limitBlock.NextAtFirst();
				}
			} else {
				limitBlock = limitBlock.Prev();
			}

			// 제외 버프 블록
			if(limitBlock.GetBuffControl() != null && limitBlock.GetBuffControl().GetBuffByType(exceptBuffType) != null) 
				continue;

			//오픈 상태에 대한 ㄱㅂㄴ 체크
			GameObject regionObject = GetRegion(limitBlock.Id());
			Vector3 regionPos = regionObject.transform.localPosition;
			if (flag) {		// 활성화
				if (!_regionLineMap[limitBlock.Id()].activeSelf) {
					regionPos.y += 0.2f;
				}
			} else {		// 비활성화
				if (_regionLineMap[limitBlock.Id()].activeSelf) {
					regionPos.y -= 0.2f;
				}
			}
			regionObject.transform.localPosition = regionPos;

			if(flag) {
				_regionLineMap[limitBlock.Id()].SetActive(true);
			}
			else {
				_regionLineMap[limitBlock.Id()].SetActive(false);
			}
			
		}

		// 캐릭터 위치 리셋
		foreach (Player p in GetPlayers().Values) 
		{
			int blockId = p.CurrentBlockId();
			Transform trMount = util.FindChildRecursive(_regionMap[blockId].transform, "char_mount");
			ingame_character chProv = GetIngameCharacter(p.AccountId());
			chProv.gameObject.transform.position = trMount.position;
		}
	}

	/**
	 * 라인 블록(월드컵 대상) 보여주기 (기준 블록에서 +-N), isOnPlayer = true, 플레이어 위치 근처만 포함
	 */
	public void VisibleBlockLineRange(Block pivotBlock, int step, bool isForward, Block.Type blockType, int ownerType, bool isOnPlayer, int playerRange, int skiilType, bool flag) {
		// First gathers the range exactly as in the other overload, keeping only blocks that pass
		// the ownerType 1 and blockType checks. Only ownerType 1 is recognised here.
		List<Block> limitBlockList = new List<Block>();
		Block limitBlock = pivotBlock;
		for(int i = 0; i < step; ++i)
		{
			if(isForward) {
				if(i != 0) {
					limitBlock = limitBlock.Next();
				} else {
					limitBlock = limitBlock.NextAtFirst();
				}
			} else {
				limitBlock = limitBlock.Prev();
			}

			if(ownerType == 1) {
				if(limitBlock.Owner != CurrentMyPlayerID) {
					continue;
				}
			}
			if(blockType != 0) {
				if(blockType != limitBlock.BlockType()) {
					continue;
				}
			}
			
			limitBlockList.Add(limitBlock);
		}

		// With isOnPlayer, a range block survives only if a non-bankrupt player stands within
		// playerRange steps ahead of it or behind it. The block itself is not checked. Example:
		// playerRange 2 for block B checks NextAtFirst(B) and the block after it, then Prev(B) and
		// Prev(Prev(B)). A playerRange of 0 checks nothing, so every block is removed.
		if(isOnPlayer) {
			List<Block> excludeBlockList = new List<Block>();
			for(int i = 0, ei = limitBlockList.Count; i < ei; ++i)
			{
				Block block = limitBlockList[i];
				bool isExclude = false;
				for(int j = 0; j < playerRange; ++j) {
					if(j != 0) {
						block = block.Next();
					} else {
						block = block.NextAtFirst();
					}
				
					foreach(Player p in GetPlayers().Values) {
						if(p.Bankruptcy) continue;
						if(p.CurrentBlockId() == block.Id()) {
							isExclude = true;
							break;
						}
					}
					if(isExclude) break;
				}

				// 앞으로 범위에서 플레이어 찾기 실패하면 뒤로 체크
				if(!isExclude) {
					// The backward scan restarts from the range block itself, because block was
					// advanced by the forward scan.
					block = limitBlockList[i];
				
					for(int j = 0; j < playerRange; ++j) {
						block = block.Prev();
						foreach(Player p in GetPlayers().Values) {
							if(p.Bankruptcy) continue;
							if(p.CurrentBlockId() == block.Id()) {
								isExclude = true;
								break;
							}
						}
						if(isExclude) break;
					}
				}

				// 근처에 플레이어가 없는 블록 제외
				if(!isExclude) {
					excludeBlockList.Add(limitBlockList[i]);
				}
			}

			// 제외
			for(int i = 0; i < excludeBlockList.Count; ++i)
			{
				limitBlockList.Remove(excludeBlockList[i]);
			}
		}

		// 라인 칠하기
		for(int i = 0, ei = limitBlockList.Count; i < ei; ++i)
		{
			// From here on, only the surviving blocks are raised or lowered and have their line
			// toggled.
			limitBlock = limitBlockList[i];

			//오픈 상태에 대한 ㄱㅂㄴ 체크
			GameObject regionObject = GetRegion(limitBlock.Id());
			Vector3 regionPos = regionObject.transform.localPosition;
			if (flag) {		// 활성화
				if (!_regionLineMap[limitBlock.Id()].activeSelf) {
					regionPos.y += 0.2f;
				}
			} else {		// 비활성화
				if (_regionLineMap[limitBlock.Id()].activeSelf) {
					regionPos.y -= 0.2f;
				}
			}
			regionObject.transform.localPosition = regionPos;

			if(flag) {
				_regionLineMap[limitBlock.Id()].SetActive(true);
			}
			else {
				_regionLineMap[limitBlock.Id()].SetActive(false);
			}
		}

		// 캐릭터 위치 리셋
		foreach (Player p in GetPlayers().Values) 
		{
			int blockId = p.CurrentBlockId();
			Transform trMount = util.FindChildRecursive(_regionMap[blockId].transform, "char_mount");
			ingame_character chProv = GetIngameCharacter(p.AccountId());
			chProv.gameObject.transform.position = trMount.position;
		}
	}

	/**
	 * 활성화 되어 있는 UI 설정
	 */
	public void ActiveBaseUI(bool bActive)
	{
		// The black overlay is shown exactly when the base UI is inactive. Block-info popups are
		// allowed only while it is active.
		_uiBlackBox.SetActive(!bActive);

		// 팝업 보여주기 제한
		IsEnablePopupBlockInfo = bActive;
	}

	// Exit 버튼 보여주기
	IEnumerator ShowExitButton() {
		
		// 게임이 종료될 상황인지 파악한다.
		bool isGameEnd = false;
		// The game counts as ending when one player is left, or when two are left and both are on
		// the same team. Zero, or three or more, survivors leave isGameEnd false.
		List<long> alivePlayerIdList = new List<long>();
		foreach (Player p in GetPlayers().Values) 
		{
			if(!p.Bankruptcy) {
				alivePlayerIdList.Add(p.AccountId());
			}
		}
		if(alivePlayerIdList.Count == 1) {
			isGameEnd = true;
		} else if(alivePlayerIdList.Count == 2) {
			bool isSameTeam = IsSameTeam(alivePlayerIdList[0], alivePlayerIdList[1]);
			if(isSameTeam) {
				isGameEnd = true;
			}
		}

		if(!isGameEnd) {
			// The skill card HUD is hidden, and the coroutine waits for that to finish before the
			// exit and quick-start buttons appear.
			yield return StartCoroutine(_skillCardOwnerHud.Show(false));

			_goBtnExit.SetActive(true);
			_goBtnExit.GetComponent<Animation>().Play("ingame_bottom_btn_in");

			GameObject btnQuickMatch = util.Find(_goBtnExit, "main/btn_quick_start");
			btnQuickMatch.SetActive(true);
			_goBtnExit.GetComponent<Animation>().Play("ingame_bottom_btn_in");

			// 파산 원인 보여주기
			if (!GameGlobal.Instance().isObserverMode && !PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) &&
				!PlayTypeHelper.Instance().IsPlayTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) && !PlayTypeHelper.Instance().IsPlayLeagueTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
			{
				// The bankruptcy-cause popup appears only for a participating player, not an
				// observer, and only outside free, tournament and league-tournament play types.
				_popupBankruptCause.Show(GetPlayer(CurrentMyPlayerID).BankruptCause, GetPlayer(CurrentMyPlayerID).BankruptCauseID);
			}
		}
	}

	/**
	 * 나가기 팝업 보여주기
	 */
	public void ShowExitPopup() {
		// When the popup manager returns null, the method leaves without changing any text.
		GameObject goExit = InGamePopupManager.Show(INGAME_POPUP_TYPE.EXIT);
		if(goExit == null) return;

		// 테마월드 메세지
		if(StorymodeManager.Instance._isPlaying) {
			util.Find(goExit, "text_question").GetComponent<UILabel>().text = StringManager.Instance().GetString("story_exit_popup");
			return;
		}

		if (GameGlobal.Instance().isObserverMode)
		{ 
			util.Find(goExit, "text_question").GetComponent<UILabel>().text = StringManager.Instance().GetString("Tournament_57");
			return;
		}
		
		// 경험치(챌린지, 자유대결)
		if(PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)) {
			util.Find(goExit, "text_question").GetComponent<UILabel>().text = StringManager.Instance().GetString("s1523");
		}
		// 길드전
		else if (PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)) {
			// 팀플레이
			if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)) {
				util.Find(goExit, "text_question").GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("s2981"), GainExp);
			}
			// 일반 플레이
			else {
				util.Find(goExit, "text_question").GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("s2980"), GainExp);
			}
		}
		// 사다리(일반모드) - 팀전아식
		else if(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)) {
			// The ladder messages also show the rank points to be lost, formatted with thousands
			// separators (N0) in the culture from ResourceManager.GetCultureInfo.
			util.Find(goExit, "text_question").GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("s2984"), GainExp, LoseRankpointLadder.ToString("N0", ResourceManager.GetCultureInfo()));

		}
		// 사다리(일반모드)
		else {
			util.Find(goExit, "text_question").GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("s2983"), GainExp, LoseRankpointLadder.ToString("N0", ResourceManager.GetCultureInfo()));
		}
	}

	// 퀵 스타트!!
	public void OnQuickStartBtnClick() {
		
		// 게임중 베팅머니 갱신
		long joyValue = GameGlobal.Instance().WalletInfo.joy_value - GetCurMyBattleLoseMoney();
		// The spendable amount is the wallet value minus what has been lost in this battle,
		// floored at 0. Example: wallet 1000 with a loss of 1500 gives -500, which is clamped to 0
		// before the quick-match check.
		joyValue = Math.Max(0, joyValue);
		bool isCanQuick = util.CanQuickMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType, joyValue);

		if(!isCanQuick) {
			// An existing toast under the UI root is reused; only when none is found is a new
			// non-locking toast popup created.
			POPUP_common_popup_resize_toast toast = _uiRoot.GetComponentInChildren<POPUP_common_popup_resize_toast>();
			if(toast == null) {
				GameObject goToast = PopupManager.ShowPopupEx(new PopupInfo(){popupType = PopupManager.POPUPTYPE.TOAST, isLock = false});
				toast = goToast.GetComponent<POPUP_common_popup_resize_toast>();
			}

			if(toast != null) {
				// 팀전아식
				if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)) {
					toast.Show(StringManager.Instance().GetString("QUICK_MATCH_IMPOSSIBLE2"));
				}
				// 길드전
				else if (PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)) {
					toast.Show(StringManager.Instance().GetString("QUICK_MATCH_IMPOSSIBLE_GUILD"));
				}
				else {
					toast.Show(StringManager.Instance().GetString("QUICK_MATCH_IMPOSSIBLE"));
				}
			}
				
			return;
		}

		// The popup is opened in exit mode with the remaining amount computed above.
		ShowQuickStartPopup(true, joyValue);
	}

	// 퀵스타트 팝업 (isExit = 나가면서 누르는건지, willRemainJoy = 그 예상 잔여금)
	public void ShowQuickStartPopup(bool isExit, long willRemainJoy) {
		GameObject goQuickStart = InGamePopupManager.Show(INGAME_POPUP_TYPE.QUICK_START);

		string confirmFormat = StringManager.Instance().GetString("QUICK_MATCH_CONFIRM");
		string playTypeName = StringManager.Instance().GetStringPlayType((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
		string mapName = StringManager.Instance().GetStringMap(GameGlobal.Instance().RoomInfo.mapID);
		// The confirm text is formatted with the current room's play-type name and map name.
		util.Find(goQuickStart, "text_question").GetComponent<UILabel>().text = string.Format(confirmFormat, playTypeName, mapName);

		util.GetComponent<popup_quick_start>(goQuickStart)._isExit = isExit;
	}

	// 자동진행
	IEnumerator ShowStopAutoPlayButton(bool bShow) {
		// Does nothing before loading finishes, in observer mode, or when the button is already in
		// the requested state, so repeated calls with the same bShow are harmless.
		if(!IsLoadEnd || GameGlobal.Instance().isObserverMode) {
			yield break;
		}
		if(_uiBtnStopAutoPlay.activeSelf == bShow) {
			yield break;
		}

		// Show
		if(bShow) {
			// dice_control disbale
			_diceControl.ButtonEnable(false);

			// skill_card_owner_hud 숨김
			if (_skillCardOwnerHud != null)
			{
				yield return StartCoroutine(_skillCardOwnerHud.Show(false));
			}

			if (_uiBtnStopAutoPlay != null)
			{
				_uiBtnStopAutoPlay.SetActive(true);
				// 자동진행중 버튼 보여주기
				GameObject uiBtnAutoPlayWait = util.Find(_uiBtnStopAutoPlay, "main/btn_auto_progress");
				// The button object under the path "main/btn_auto_progress" is shown and the
				// "main/btn_auto_progress_wait" object is hidden. The variable names are the other
				// way round from these paths.
				uiBtnAutoPlayWait.SetActive(true);

				GameObject uiBtnAutoPlay = util.Find(_uiBtnStopAutoPlay, "main/btn_auto_progress_wait");
				uiBtnAutoPlay.SetActive(false);
			

				// 버튼 이펙트 표시
				yield return StartCoroutine(util.WaitAnimation(_uiBtnStopAutoPlay.GetComponent<Animation>(), "ingame_bottom_btn_in"));
				// The looping autoplaying animation starts only after the in-animation has
				// finished playing.
				_uiBtnStopAutoPlay.GetComponent<Animation>().Play("ingame_bottom_btn_autoplaying");
			}
		}
		// Hide
		else {
			// 버튼 이펙트 삭제
			yield return StartCoroutine(util.WaitAnimation(_uiBtnStopAutoPlay.GetComponent<Animation>(), "ingame_bottom_btn_out"));

			// The button is deactivated only after the out-animation completes.
			_uiBtnStopAutoPlay.SetActive(false);

			// skill_card_owner_hud 보여줌
			Player myPlayer = GetPlayer(CurrentMyPlayerID);
			if(myPlayer != null && !myPlayer.Bankruptcy) {
				// 스킬카드 결과 보여줘도 되는 상황이면 보여줌
				StartCoroutine(_skillCardOwnerHud.Show(true));

				// Dice are re-enabled only outside the dice phase, on this player's turn, and
				// before the game has ended.
				if(_curTurnPhase != TURN_PHASE.DICE_PHASE && IsOwnerTurn() && !_isGameEnd) {
					// dice_control enable
					_diceControl.ButtonEnable(true);

					// 주사위 개수 조정
					Block blockProv = GetBlock(myPlayer.CurrentBlockId());
					if(IsGoodBlock(blockProv.BlockType()) || IsBadBlock(blockProv.BlockType()) ||
						myPlayer.GetBuffInfo().buffType == BUFF_TYPE.BFT_USE_SINGLE_DICE ||
						myPlayer.GetBuffInfo().buffType == BUFF_TYPE.BFT_SLOW||
						myPlayer.GetBuffInfo().buffType == BUFF_TYPE.BFT_CONFUSION) {
						// One die is used when the current block is a good or bad block, or when
						// the player's buff is single-dice, slow or confusion. In every other case
						// two dice are used.
						_diceControl.ChangeDiceCount(1);
					} else {
						_diceControl.ChangeDiceCount(2);
					}
				}

			}
		}
	}
}
