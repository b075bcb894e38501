using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Define;

public class SelectRegion : MonoBehaviour
{
	// P_GC_SELECT_BLOCK._ownerType: 1 picks the player's own blocks (ingame_main.VisibleBlockLineWithEffect).
	enum OWNER_TYPE
	{
		Me = 1,
	}

	// P_GC_SELECT_BLOCK._selectType; any other value shows BT_NONE.
	enum SELECT_TYPE
	{
		TILE_DEAL = 1,
		TILE_RESORT = 2,
		TILE_CERTAIN = 3,
	}

	// P_GC_SELECT_BLOCK._causeId that shows the color-painting alert.
	enum CHANGE_TILE_CAUSE_EXTERNAL
	{
		CTCE_TELESPECIALMISSION = 1,
	}

	ingame_main _main;
	
	UILabel _ui_time_label;
	GameObject _goTimeCount;
	
	popup_select_region	_selectRegionComp;
	popup_select_block	_selectBlockComp;
	int					_limitTime;
	
	int  _select_block_group = -1;
	int  _selectBlockID = -1;
	Packet_GC.PACKET_GC	_selectGCType = Packet_GC.PACKET_GC.GC_PING; // 어떤 패킷으로 {block group|block} 전송할 것인지?
	
	List<ingame_main.Block>	_darkBlockList = new List<ingame_main.Block>();
	bool _darkShown = false;
	
	int _pivotBlock = -1;
	
	public void Init( ingame_main main, int limit_time )
	{
		_main = main;
		_limitTime = limit_time;
		
		_select_block_group = -1;
		
		
		// Without a "time_count" child, _goTimeCount and _ui_time_label stay unset, yet Show and
		// CheckTime use them.
		Transform time_count = util.FindChildRecursive(gameObject.transform, "time_count", false);
		if ( time_count )
		{
			_goTimeCount = time_count.gameObject;
			
			GameObject prefab_popup_time = ResourceManager.Load<GameObject>( "Prefab/INGAME_POPUP_TIME_COUNT" );
			
			GameObject TimeCount = NGUITools.AddChild( time_count.gameObject, prefab_popup_time );
			
			GameObject time_num = util.FindChildRecursive(TimeCount.transform, "time_num", false).gameObject;
			_ui_time_label = time_num.GetComponent<UILabel>();
		}
	}
	
	public void Show( Packet_GC.PACKET_GC selectGCType, List<int> excludeBlockList = null )
	{
		if ( true == _main.IsAutoPlay )
			return;
		
		_selectGCType = selectGCType;
		
		// 떨어져 있는 스킬카드 Rect를 클릭하면 _skillHud.OnClick_Cancel()에 의해서 이 Active.SetActive(true)는 무효화되므로, 이것을 방지하기 위해 플래이어의 스킬카드를 초기화한다.
		_main.SkillHud.OnClick_Cancel(); 
		
		// 참가 메시지 켜져 있으면, 목적을 달성한 것으로 보고 자동으로 꺼준다. 캐릭터선택창을 띄우면 scroll_msg가 꺼지기 때문입니다.
		if ( null != _main.UIMsgCharm )
		{
			_main.UIMsgCharm.Cancel(false); // SelectCharm이 결정될때까지 기다린다.
		}
		
		// 참가 메시지 켜져 있으면, 목적을 달성한 것으로 보고 자동으로 꺼준다. 캐릭터선택창을 띄우면 scroll_msg가 꺼지기 때문입니다.
		if ( null != _main.UIMsgScroll )
		{
			_main.UIMsgScroll.Cancel();
		}
		
		
		_main.HideBlockInfoPopup();
		_main.IsEnablePopupBlockInfo = false; // 구역 선택시 info팝업 못뜨게 한다.
		_main.ShowBlockTollUIByDice(false); // 구역 선택시 주사위 숫자 지운다.
		_main.ShowBlockTollUI(false); // 구역 선택시 토글도 지운다
		_main.UIBtnToggleTolls.isEnabled = false; // 구역 선택시 토글 누를 수 없게 설정
		
		// The object must be active before StartCoroutine below, because Unity cannot start a
		// coroutine on an inactive GameObject.
		gameObject.SetActive(true);
		
		_select_block_group = -1;
		_selectBlockID = -1;
		
		// Map ability 5 picks a block group and runs the countdown. Abilities 6, 8, 11, 12, 13 and
		// 14 pick an owned deal tile with the countdown. Abilities 9, 10, 15, 16 and 17 pick a
		// tile with the countdown hidden. Any other ability id only activates the object, and
		// nothing is highlighted.
		if ( 5 == _main.MapLogicInfo.mapAbilityID ) // 방학특성지도, 방학지역선택(_select_block_group 0~7번까지의 블록그룹 중 하나를 선택하여 블록점령)
		{
			StartCoroutine (CheckTime());
			ShowSelectRegion();
		}
		else if ( 6 == _main.MapLogicInfo.mapAbilityID ||
				  8 == _main.MapLogicInfo.mapAbilityID ||
				  12 == _main.MapLogicInfo.mapAbilityID ||
				  13 == _main.MapLogicInfo.mapAbilityID ||
				  14 == _main.MapLogicInfo.mapAbilityID ||
				  11 == _main.MapLogicInfo.mapAbilityID )
		{
			// _pivotBlock is only ever set here. Once it is set, every later Close on ability 13
			// or 14 also turns off the deal-tile lines.
			if ( 13 == _main.MapLogicInfo.mapAbilityID ||
				 14 == _main.MapLogicInfo.mapAbilityID )
				_pivotBlock = 1;
			
			StartCoroutine (CheckTime());
			ShowSelectDeal();
		}
		else if ( 9 == _main.MapLogicInfo.mapAbilityID ||
				  15 == _main.MapLogicInfo.mapAbilityID ||
				  16 == _main.MapLogicInfo.mapAbilityID ||
				  10 == _main.MapLogicInfo.mapAbilityID ||
				  17 == _main.MapLogicInfo.mapAbilityID )
		{
			_goTimeCount.SetActive(false);
			ShowSelectDealResort(excludeBlockList);
		}
	}
	
	public void Show( Packet_GC.PACKET_GC selectGCType, int ownerType, int selectType, int blockType, List<int> excludeBlockList = null, int causeId = -1)
	{
		if ( true == _main.IsAutoPlay )
			return;
		
		_selectGCType = selectGCType;
		
		// 떨어져 있는 스킬카드 Rect를 클릭하면 _skillHud.OnClick_Cancel()에 의해서 이 Active.SetActive(true)는 무효화되므로, 이것을 방지하기 위해 플래이어의 스킬카드를 초기화한다.
		_main.SkillHud.OnClick_Cancel(); 
		
		// 참가 메시지 켜져 있으면, 목적을 달성한 것으로 보고 자동으로 꺼준다. 캐릭터선택창을 띄우면 scroll_msg가 꺼지기 때문입니다.
		if ( null != _main.UIMsgCharm )
		{
			_main.UIMsgCharm.Cancel(false); // SelectCharm이 결정될때까지 기다린다.
		}
		
		// 참가 메시지 켜져 있으면, 목적을 달성한 것으로 보고 자동으로 꺼준다. 캐릭터선택창을 띄우면 scroll_msg가 꺼지기 때문입니다.
		if ( null != _main.UIMsgScroll )
		{
			_main.UIMsgScroll.Cancel();
		}
		
		
		_main.HideBlockInfoPopup();
		_main.IsEnablePopupBlockInfo = false; // 구역 선택시 info팝업 못뜨게 한다.
		_main.ShowBlockTollUIByDice(false); // 구역 선택시 주사위 숫자 지운다.
		_main.ShowBlockTollUI(false); // 구역 선택시 토글도 지운다
		_main.UIBtnToggleTolls.isEnabled = false; // 구역 선택시 토글 누를 수 없게 설정
		
		// The object must be active before the block popup and highlighting are set up, so that
		// Close's active check passes when the pick arrives.
		gameObject.SetActive(true);
		
		_select_block_group = -1;
		_selectBlockID = -1;
		
		_goTimeCount.SetActive(false);
		ShowSelectBlock(ownerType, selectType, blockType, excludeBlockList, causeId);
	}
	
	public void ShowCityResort( Packet_GC.PACKET_GC selectGCType, int ownerType = 0, List<int> excludeBlockList = null )
	{
		if ( true == _main.IsAutoPlay )
			return;
		
		_selectGCType = selectGCType;
		
		// 떨어져 있는 스킬카드 Rect를 클릭하면 _skillHud.OnClick_Cancel()에 의해서 이 Active.SetActive(true)는 무효화되므로, 이것을 방지하기 위해 플래이어의 스킬카드를 초기화한다.
		_main.SkillHud.OnClick_Cancel(); 
		
		// 참가 메시지 켜져 있으면, 목적을 달성한 것으로 보고 자동으로 꺼준다. 캐릭터선택창을 띄우면 scroll_msg가 꺼지기 때문입니다.
		if ( null != _main.UIMsgCharm )
		{
			_main.UIMsgCharm.Cancel(false); // SelectCharm이 결정될때까지 기다린다.
		}
		
		// 참가 메시지 켜져 있으면, 목적을 달성한 것으로 보고 자동으로 꺼준다. 캐릭터선택창을 띄우면 scroll_msg가 꺼지기 때문입니다.
		if ( null != _main.UIMsgScroll )
		{
			_main.UIMsgScroll.Cancel();
		}
		
		
		_main.HideBlockInfoPopup();
		_main.IsEnablePopupBlockInfo = false; // 구역 선택시 info팝업 못뜨게 한다.
		_main.ShowBlockTollUIByDice(false); // 구역 선택시 주사위 숫자 지운다.
		_main.ShowBlockTollUI(false); // 구역 선택시 토글도 지운다
		_main.UIBtnToggleTolls.isEnabled = false; // 구역 선택시 토글 누를 수 없게 설정
		
		// The object is activated before CheckTime starts, because Unity refuses to run a
		// coroutine on an inactive GameObject.
		gameObject.SetActive(true);
		
		_select_block_group = -1;
		_selectBlockID = -1;
		
		StartCoroutine (CheckTime());
		ShowSelectDealResort(excludeBlockList, ownerType);
	}
	
	public void Close()
	{
		// Close is reached from a tile pick, from CheckTime running out and from the popup's Close
		// callback. This guard makes only the first of those send the choice and clear the board.
		if ( false == gameObject.activeInHierarchy )
			return;
		
		
		gameObject.SetActive(false);
		StopCoroutine ("CheckTime");
		
		_main.IsEnablePopupBlockInfo = true; // 구역 선택시 info팝업 다시 활성화
		
		if ( null != _selectRegionComp )
		{
			_selectRegionComp.Cancel();
			_selectRegionComp = null;
		}
		
		if ( null != _selectBlockComp )
		{
			_selectBlockComp.Cancel();
			_selectBlockComp = null;
		}
		
		// The pick callback and the skill pick phase are cleared so that later tile taps no longer
		// reach OnSelectRegion or OnSelectCity.
		Block_Pick blockPick = _main.gameObject.GetComponent<Block_Pick>();
		blockPick.SkilldHud.SkillPickPhase = SkillCardHud.SKILL_PICK_PHASE.NONE_PICK;
		blockPick.onBlockPick = null;
		
		// If the player picked nothing before time ran out, the id sent is still -1, since every
		// Show resets both selections to -1.
		if ( _selectGCType != Packet_GC.PACKET_GC.GC_PING )
		{
			if ( Packet_GC.PACKET_GC.GC_SELECT_REGION == _selectGCType )
			{
				NetworkProcess.Instance().Send_CG_SELECT_REGION(_select_block_group);
			}
			else if ( Packet_GC.PACKET_GC.GC_SELECT_TELEPORT_CITY == _selectGCType )
			{
				NetworkProcess.Instance().Send_CG_SELECT_TELEPORT_CITY(_selectBlockID);
			}
			else if ( Packet_GC.PACKET_GC.GC_SELECT_CHARM_BLOCK == _selectGCType )
			{
				NetworkProcess.Instance().Send_CG_SELECT_CHARM_BLOCK(_selectBlockID);
			}
			else if ( Packet_GC.PACKET_GC.GC_SELECT_BLOCK == _selectGCType ||
					  Packet_GC.PACKET_GC.GC_SELECT_CONCERT_BLOCK == _selectGCType )
			{
				NetworkProcess.Instance().Send_CG_SELECT_BLOCK(_selectBlockID);
				if( _main._goSelectColorfulBlock != null )
				{
					popup_select_colorful_block popup = util.GetOrAddComponent<popup_select_colorful_block>(_main._goSelectColorfulBlock);
					if( popup != null )
					{
						popup.gameObject.SetActive(false);
					}
				}
			}
		}
		
		// Resetting to GC_PING right after sending means a later Close, which passes the active
		// check once the object is shown again, cannot resend the previous choice.
		_selectGCType = Packet_GC.PACKET_GC.GC_PING;
		
		if ( 5 == _main.MapLogicInfo.mapAbilityID )
		{
			_main.VisibleDealBlockLineWithColor( false, null );
		}
		else if ( 13 == _main.MapLogicInfo.mapAbilityID ||
				  14 == _main.MapLogicInfo.mapAbilityID )
		{
			_main.VisibleBlockLineWithEffect(ingame_main.Block.Type.BT_NONE, -1, -1, false, null);
			
			RestoreDarkBlocks();
			
			if ( -1 != _pivotBlock )
				_main.VisibleBlockLineWithEffect(ingame_main.Block.Type.BT_DEAL, -1, -1, false, null);
		}
		else if ( 6  == _main.MapLogicInfo.mapAbilityID ||
				  8  == _main.MapLogicInfo.mapAbilityID ||
				  12 == _main.MapLogicInfo.mapAbilityID ||
				  11 == _main.MapLogicInfo.mapAbilityID )
		{
			_main.VisibleBlockLineWithEffect(ingame_main.Block.Type.BT_DEAL, -1, -1, false, null);
		}
		else if ( 9 == _main.MapLogicInfo.mapAbilityID ||
				  15 == _main.MapLogicInfo.mapAbilityID ||
				  16 == _main.MapLogicInfo.mapAbilityID ||
				  10 == _main.MapLogicInfo.mapAbilityID ||
				  17 == _main.MapLogicInfo.mapAbilityID )
		{
			_main.VisibleBlockLineWithEffect(ingame_main.Block.Type.BT_NONE, -1, -1, false, null);
			
			// These branches undo the dimming done by VisibleBlockLineWithEffectWithDark in
			// ShowSelectDealResort or ShowSelectBlock.
			RestoreDarkBlocks();
			
			// A start-of-game charm popup left open by ShowSelectDealResort is cancelled here
			// together with the selection.
			GameObject GoPopupSelectCharm = _main.InGamePopupManager.GetActivePopup(INGAME_POPUP_TYPE.SELECT_CHARM);
			if ( GoPopupSelectCharm != null )
			{
				popup_select_charm popup = GoPopupSelectCharm.GetComponent<popup_select_charm>();
				if ( popup != null )
				{
					popup.Cancel();
				}
			}
		}
		
		// Any dimming and line effects set up by ShowSelectDealResort or ShowSelectBlock are
		// undone here, whatever the map ability.
		if ( _darkShown )
		{
			_darkShown = false;
			_main.VisibleBlockLineWithEffect(ingame_main.Block.Type.BT_NONE, -1, -1, false, null);
			RestoreDarkBlocks();
		}
	}
	
	// Only blocks still marked dark are restored. The list is then emptied so the next Show starts
	// from no dimmed blocks.
	void RestoreDarkBlocks()
	{
		foreach(var block in _darkBlockList)
		{
			if(block.IsDark == true)
			{
				_main.ChangeObjectDark(_main.GetRegion(block.Id()), false);
				block.IsDark = false;
			}
		}
		_darkBlockList.Clear();
	}
	
	void ShowSelectRegion()
	{
		// Collects the deal tiles whose summer toll buff has already reached the limit.
		List<int> excludeBlockList = new List<int>();
		foreach( KeyValuePair<int, ingame_main.Block> _block in _main.GetBlocks() )
		{
			ingame_main.Block block = _block.Value;
			
			if ( block.BlockType() != ingame_main.Block.Type.BT_DEAL )
				continue;
			
			BUFF_INFO summerBuff = block.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_INCREASE_TOLL_BY_SUMMER);
			if ( summerBuff == null )
				continue;
			
			int tollLimit = -1;
			int dealPriceBase = -1;
			
			List<MAP_ABILITY_INFO> abilityInfoList = DataManager.instance.GetMapAbilityInfoList(_main.MapLogicInfo.mapAbilityID);
			// The first ability entry with conditionType 8 supplies both values. Team play reads
			// conditionValue2 and other play types read conditionValue1.
			for ( int i=0; i<abilityInfoList.Count; ++i )
			{
				if ( abilityInfoList[i].conditionType == (int)MAP_ABILTIY_CONDITION_TYPE.MACT_ARRIVE_REGION_BUFF_BLOCK )
				{
					if(PlayTypeHelper.Instance().IsPlayTypeTeam( (PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ))
					{
						tollLimit = abilityInfoList[i].conditionValue2;
					}
					else
					{
						tollLimit = abilityInfoList[i].conditionValue1;
					}
					
					// The base deal price comes from the second argument of the entry's first
					// script.
					dealPriceBase = System.Convert.ToInt32(abilityInfoList[i].scriptList[0].args[1]);
					break;
				}
			}
			
			// Blocks on maps without a matching entry are neither excluded nor greyed.
			if ( tollLimit == -1 ||
				 dealPriceBase == -1 )
				continue;
			
			// 여름으로 상승한 가격은 제외한다
			int curScalePower = (int)summerBuff.value / dealPriceBase;
			// With a buff value of 3000 and a base of 1000 the block has been raised 3 times. If
			// tollLimit is 3, the block is greyed out and left out of the choice.
			if ( tollLimit <= curScalePower )
				excludeBlockList.Add( block.Id() );
		}
		
		// 이미 가격이 올라간 지역은 회색으로 덮는다.
		_main.VisibleDealBlockLineWithColor( true, excludeBlockList );
		
		
		// 터치한 블럭 정보 얻는다.
		Block_Pick blockPick = _main.gameObject.GetComponent<Block_Pick>();
		blockPick.onBlockPick = new Block_Pick.BlockPickDelegate( OnSelectRegion );
		blockPick.SkilldHud.SkillPickPhase = SkillCardHud.SKILL_PICK_PHASE.BLOCK_PICK;
		
		
		// 지역을 선택해 주세요 팝업 생성(갯수 세는 타이머)
		GameObject go = _main.InGamePopupManager.Show( INGAME_POPUP_TYPE.SELECT_REGION );
		if ( null != go )
		{
			_selectRegionComp = go.GetComponent<popup_select_region>();
			_selectRegionComp.Show();
		}
		else
		{
			_selectRegionComp = null;
		}
		
		// 지역 선택시 info팝업 못뜨게 한다.
		_main.IsEnablePopupBlockInfo = false;
	}
	
	void ShowSelectDeal()
	{
		// BT_DEAL 타입만 색갈을 낸다.
		_main.VisibleBlockLineWithEffect(ingame_main.Block.Type.BT_DEAL, (int)OWNER_TYPE.Me, -1, true, null);
		
		
		// 터치한 블럭 정보 얻는다.
		Block_Pick blockPick = _main.gameObject.GetComponent<Block_Pick>();
		blockPick.onBlockPick = new Block_Pick.BlockPickDelegate( OnSelectCity );
		blockPick.SkilldHud.SkillPickPhase = SkillCardHud.SKILL_PICK_PHASE.BLOCK_PICK;
		
		
		// 지역을 선택해 주세요 팝업 생성(갯수 세는 타이머)
		GameObject go = _main.InGamePopupManager.Show( INGAME_POPUP_TYPE.SELECT_REGION );
		if ( null != go )
		{
			_selectRegionComp = go.GetComponent<popup_select_region>();
			_selectRegionComp.Show();
		}
		else
		{
			_selectRegionComp = null;
		}
		
		_main.IsEnablePopupBlockInfo = false; // 지역 선택시 info팝업 못뜨게 한다.
	}
	
	/// <summary>
	/// 지자체 선택 텔레포트 특성 지도에서만 사용하는 코드
	/// </summary>
	void ShowSelectDealResort( List<int> excludeBlockList, int ownerType = 1 )
	{
		_darkBlockList.Clear();
	
		_darkShown = true;
		_main.VisibleBlockLineWithEffectWithDark(ingame_main.Block.Type.BT_NONE, ownerType, -1, true, excludeBlockList, _darkBlockList);
		
		
		// 터치한 블럭 정보 얻는다.
		Block_Pick blockPick = _main.gameObject.GetComponent<Block_Pick>();
		blockPick.onBlockPick = new Block_Pick.BlockPickDelegate( OnSelectCity );
		blockPick.SkilldHud.SkillPickPhase = SkillCardHud.SKILL_PICK_PHASE.BLOCK_PICK;
		
		// While the charm popup is open, it is kept and the base UI is only re-enabled, so
		// _selectRegionComp keeps whatever it held.
		if( _main.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.SELECT_CHARM )
		{
			// 게임 시작전에 가장 비싼 블록을 선택하는 팝업 실행중일 경우 팝약 삭제지 않고 활성만 시켜준다.
			_main.ActiveBaseUI(true);
		}
		else
		{
			// 지역을 선택해 주세요 팝업 생성(갯수 세는 타이머)
			GameObject go = _main.InGamePopupManager.Show( INGAME_POPUP_TYPE.SELECT_REGION );
			if ( null != go )
			{
				_selectRegionComp = go.GetComponent<popup_select_region>();
				_selectRegionComp.Show();
			}
			else
			{
				_selectRegionComp = null;
			}
		}
		
		_main.IsEnablePopupBlockInfo = false; // 지역 선택시 info팝업 못뜨게 한다.
	}
	
	void ShowSelectBlock( int ownerType, int selectType, int blockType, List<int> excludeBlockList = null, int causeId = -1 )
	{
		ingame_main.Block.Type show_block_type = ingame_main.Block.Type.BT_NONE;
		// Any selectType other than the three listed leaves BT_NONE, which is the same type the
		// resort path passes.
		if( selectType == (int)SELECT_TYPE.TILE_DEAL )
		{
			show_block_type = ingame_main.Block.Type.BT_DEAL;
		}
		else if( selectType == (int)SELECT_TYPE.TILE_RESORT )
		{
			show_block_type = ingame_main.Block.Type.BT_RESORT;
		}
		else if( selectType == (int)SELECT_TYPE.TILE_CERTAIN )
		{
			show_block_type = (ingame_main.Block.Type)blockType;
		}
		
		_darkBlockList.Clear();
		_darkShown = true;
		_main.VisibleBlockLineWithEffectWithDark(show_block_type, ownerType, -1, true, excludeBlockList, _darkBlockList);
		
		Block_Pick blockPick = _main.gameObject.GetComponent<Block_Pick>();
		blockPick.onBlockPick = new Block_Pick.BlockPickDelegate( OnSelectCity );
		blockPick.SkilldHud.SkillPickPhase = SkillCardHud.SKILL_PICK_PHASE.BLOCK_PICK;
		
		if( _main.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.SELECT_CHARM )
		{
			// 게임 시작전에 가장 비싼 블록을 선택하는 팝업 실행중일 경우 팝약 삭제지 않고 활성만 시켜준다.
			_main.ActiveBaseUI(true);
		}
		else
		{
			// 지역을 선택해 주세요 팝업 생성(갯수 세는 타이머)
			GameObject go;
			
			if ( Packet_GC.PACKET_GC.GC_SELECT_CONCERT_BLOCK == _selectGCType )
			{
				go = _main.InGamePopupManager.Show( INGAME_POPUP_TYPE.SELECT_CONCERT_BLOCK );
				if ( null != go )
				{
					_selectBlockComp = go.GetComponent<popup_select_block>();
					// Passing Close lets the popup's own timer end the selection through the same
					// path as a pick.
					_selectBlockComp.Show( _limitTime, new System.Action(Close) );
				}
				else
				{
					_selectBlockComp = null;
				}
			}
			else
			{
				go = _main.InGamePopupManager.Show( INGAME_POPUP_TYPE.SELECT_REGION_1VS1 );
				if ( null != go )
				{
					// A special-mission teleport cause shows the same popup, but with the
					// color-painting alert text key.
					if(causeId == (int)CHANGE_TILE_CAUSE_EXTERNAL.CTCE_TELESPECIALMISSION)
					{
						_selectBlockComp = go.GetComponent<popup_select_block>();
						_selectBlockComp.Show(_limitTime, new System.Action(Close), "Select_ColorPainting_Alert");
					}
					else
					{
						_selectBlockComp = go.GetComponent<popup_select_block>();
						_selectBlockComp.Show(_limitTime, new System.Action(Close));
					}
				}
				else
				{
					_selectBlockComp = null;
				}
			}
		}
		
		_main.IsEnablePopupBlockInfo = false; // 지역 선택시 info팝업 못뜨게 한다.
	}
	
	
	void OnSelectRegion( int block_group )
	{
		_select_block_group = block_group;
		Close();
	}
	
	void OnSelectCity( int blockID )
	{
		_selectBlockID = blockID;
		Close();
	}
	
	IEnumerator CheckTime()
	{
		_goTimeCount.SetActive(true);
		
		// For a limit of 3 the label shows 3, 2, 1 and 0 one second apart, and Close runs 3
		// seconds after the start. A limit of 0 shows 0 and closes at once.
		int limit_time = _limitTime;
		while(true)
		{
			_ui_time_label.text = limit_time.ToString();
			--limit_time;
			
			
			if ( 0 > limit_time )
				break;
			
			yield return new WaitForSeconds(1);
		}
		
		Close();
	}
}
