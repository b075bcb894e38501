using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 인게임 팝업 종류
public enum INGAME_POPUP_TYPE
{
	NONE,
	ACQUIRING,				// 블록 인수
	BETTING,				// 투자선택
	BETTING_STACK,			// 복리 1회 인접 3회 선택시
	LUCKY_CROSS_BLOCK,		
	MISERY_CROSS_BLOCK,
	PRISON_BREAK,			// 탈옥
	LOAN,					// 대출
	BETTING_HELP,			// 투자 도움말
	EXIT,					// 나가기
	QUICK_START,			// 대결로 이동
	RANK_SHIELD,			// 실력 방패 보기
	ROULETTE,               // 룰렛
	SELECT_REGION,          // 결혼 뷔페
	PLAYER_INFO,            // 플레이어 정보
    SELECT_CHARM,
    SELECT_REGION_1VS1,		// 1VS1 결혼식 선택
	HIDDEN_TRACK,	// 음원 선택
	SELECT_CONCERT_BLOCK,	// 공연시 블럭 선택
	SELECT_QUEST,			// 핫스프링 퀘스트 선택
	OWN_QUEST,				// 핫스프링 퀘스트 배우
	TUTORIAL_EXIT,			// 튜토리얼 아이템 선택건너뛰기
	TUTORIAL_EXIT_REPLAY,	// 튜토리얼 아이템 선택건너뛰기 - 리플레이
	TUTORIAL_RESULT,		// 튜토리얼 결과
	SKILLCARD_DUMP,			// 코인주사위 사용 전 사전체크 팝업
	ATTRACTION,				// 특수블록-관광지역에서 선택  // 2020.10.28 비활성화(특수 블록 제거)
	STOCK_INTEREST,		    // 금융그룹-주식 배당금 선택
	BLOCK_INTEREST,         // 금융 그룹-회사 배당금 선택
	SELECT_COLORFUL_BLOCK,  // 다채로운거리-블럭변경
	COLORFUL_GUIDE,			// 다채로운거리 가이드팝업
	TRADE_OFF,              // 맞교환 block 선택
	DRAW,                   // 무승부
    MINI_BATTLE
};

public class ingame_popup_manager
{
	private ingame_main _main;
	private INGAME_POPUP_TYPE _curPopupType;
	private GameObject _curPopupObject;  //활성화된 인게임 팝업

	#region 팝업 오브젝트들 --

	Dictionary<INGAME_POPUP_TYPE, GameObject> _popupObjMap = new Dictionary<INGAME_POPUP_TYPE, GameObject>();

	#endregion --

	public INGAME_POPUP_TYPE CurPopupType { get { return _curPopupType; } }
	public GameObject CurPopupObject { get { return _curPopupObject; } }


	/// 팝업 초기화
	public void Init(ingame_main main)
	{
		_main = main;

		if(!GameGlobal.Instance().isIngameTutorial)
			AddPopup(INGAME_POPUP_TYPE.PLAYER_INFO, "INGAME_POPUP_PLAYER_INFO");
	}

	/// 팝업 오브젝트 만들어서 넣기
	public GameObject AddPopup(INGAME_POPUP_TYPE type, string popupPrefabName, popup_base.CallBackFunc func = null)
	{
		GameObject popupObj = util.AddChild(_main.GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/" + popupPrefabName));
		// Dictionary.Add throws if the type is already present. Callers reach this only when the
		// type is not yet cached (GetPopup) or once in Init.
		_popupObjMap.Add(type, popupObj);

		popup_base popupBase = popupObj.GetComponent<popup_base>();
		popupBase.Init(_main, func);		// 팝업 기본 컴포넌트 + 추가 팝업 동작 연결

		// Popups are cached inactive. Show, or the caller, activates them.
		popupObj.SetActive(false);
		return popupObj;

	}

	/// 팝업 오브젝트 가져오기
	public GameObject GetPopup(INGAME_POPUP_TYPE type)
	{
		if(_popupObjMap.ContainsKey(type))
			return _popupObjMap[type];

		// 팝업 생성 안한 경우 예외처리
		GameObject popupObj = null;
		// Types with no case here return null. MINI_BATTLE, SKILLCARD_DUMP and DRAW are instead
		// created fresh in Show and are never cached.
		switch(type)
		{
			case INGAME_POPUP_TYPE.ACQUIRING:			popupObj = AddPopup(INGAME_POPUP_TYPE.ACQUIRING,	  "INGAME_POPUP_ACQUIRING");	break;
			case INGAME_POPUP_TYPE.BETTING:			    popupObj = AddPopup(INGAME_POPUP_TYPE.BETTING,	  "INGAME_POPUP_BETTING");	break;
			case INGAME_POPUP_TYPE.BETTING_STACK:		popupObj = AddPopup(INGAME_POPUP_TYPE.BETTING_STACK, "INGAME_POPUP_BETTING_STACK");	break;
			case INGAME_POPUP_TYPE.LUCKY_CROSS_BLOCK:   popupObj = AddPopup(INGAME_POPUP_TYPE.LUCKY_CROSS_BLOCK, "INGAME_POPUP_LUCKY_ROAD");	break;
			case INGAME_POPUP_TYPE.MISERY_CROSS_BLOCK:  popupObj = AddPopup(INGAME_POPUP_TYPE.MISERY_CROSS_BLOCK, "INGAME_POPUP_MISERY_ROAD");	break;
			case INGAME_POPUP_TYPE.PRISON_BREAK:		popupObj = AddPopup(INGAME_POPUP_TYPE.PRISON_BREAK,  "INGAME_POPUP_JAILBREAK");	break;
			case INGAME_POPUP_TYPE.LOAN:				popupObj = AddPopup(INGAME_POPUP_TYPE.LOAN,		  "INGAME_POPUP_LOAN"); break;
			case INGAME_POPUP_TYPE.BETTING_HELP:		popupObj = AddPopup(INGAME_POPUP_TYPE.BETTING_HELP,  "INGAME_POPUP_BETTING_HELP"); break;
			case INGAME_POPUP_TYPE.EXIT:				popupObj = AddPopup(INGAME_POPUP_TYPE.EXIT,		  "INGAME_POPUP_EXIT"); break;
			case INGAME_POPUP_TYPE.QUICK_START:			popupObj = AddPopup(INGAME_POPUP_TYPE.QUICK_START,	  "INGAME_POPUP_QUICK_START"); break;
			case INGAME_POPUP_TYPE.RANK_SHIELD:			popupObj = AddPopup(INGAME_POPUP_TYPE.RANK_SHIELD,	  "INGAME_POPUP_GENIUS_SHIELD"); break;
			case INGAME_POPUP_TYPE.ROULETTE:			popupObj = AddPopup(INGAME_POPUP_TYPE.ROULETTE,		  "INGAME_POPUP_ROULETTE"); break;
            case INGAME_POPUP_TYPE.SELECT_REGION:		popupObj = AddPopup(INGAME_POPUP_TYPE.SELECT_REGION,	  "INGAME_POPUP_EVENT_SELECT_CITY_SUMMER"); break;
            case INGAME_POPUP_TYPE.PLAYER_INFO:			popupObj = AddPopup(INGAME_POPUP_TYPE.PLAYER_INFO,	 "INGAME_POPUP_PLAYER_INFO"); break;
            case INGAME_POPUP_TYPE.SELECT_CHARM:		popupObj = AddPopup(INGAME_POPUP_TYPE.SELECT_CHARM,	 "INGAME_POPUP_SELECT_CHARM"); break;
			case INGAME_POPUP_TYPE.SELECT_REGION_1VS1:	popupObj = AddPopup(INGAME_POPUP_TYPE.SELECT_REGION_1VS1, "INGAME_ALERT_SELECT_BLOCK"); break;
			case INGAME_POPUP_TYPE.HIDDEN_TRACK:		popupObj = AddPopup(INGAME_POPUP_TYPE.HIDDEN_TRACK, "INGAME_POPUP_CONCERT_SELECT"); break;
			case INGAME_POPUP_TYPE.SELECT_CONCERT_BLOCK: popupObj = AddPopup(INGAME_POPUP_TYPE.SELECT_CONCERT_BLOCK, "INGAME_ALERT_SELECT_CONCERT_BLOCK"); break;
			case INGAME_POPUP_TYPE.SELECT_QUEST:		popupObj = AddPopup(INGAME_POPUP_TYPE.SELECT_QUEST, "Map_Block/map_instance/hot_spring/INGAME_quest_scroll"); break;
			case INGAME_POPUP_TYPE.OWN_QUEST:			popupObj = AddPopup(INGAME_POPUP_TYPE.OWN_QUEST, "Map_Block/map_instance/hot_spring/INGAME_quest_scroll_select"); break;
			case INGAME_POPUP_TYPE.SELECT_COLORFUL_BLOCK:			popupObj = AddPopup(INGAME_POPUP_TYPE.SELECT_COLORFUL_BLOCK, "INGAME_POPUP_BUFF_SLOT"); break;
			case INGAME_POPUP_TYPE.COLORFUL_GUIDE:		popupObj = AddPopup(INGAME_POPUP_TYPE.COLORFUL_GUIDE, "INGAME_ALERT_COLOR_BLOCK"); break;
		}

		return popupObj;
	}
		
	/// popupType에 해당하는 팝업 열기
	public GameObject Show(INGAME_POPUP_TYPE popupType)
	{
		// 스토리모드 체크  : 스토리 모드 진행 중에서 선택 요청 결과가 왔을 경우 팝업 띄우지 않음.
		if (StorymodeManager.Instance._isPlaying && StorymodeManager.Instance._isResultReceived)
			return null;

		// 다채로운거리 가이드 팝업
		if(_main._goColorfulGuidePopup != null)
		{
			popup_guide_color guideColorNext = util.GetOrAddComponent<popup_guide_color>(_main._goColorfulGuidePopup);
			guideColorNext.Close();
		}

		// 자동 플레이의 경우 인수, 투자, 탈옥, 결혼뷔페 등 선택 팝업을 건너 뜀.
		if (_main.IsAutoPlay)
		{
			// In auto play, decision popups are skipped and null is returned, before any current
			// popup is closed or any state changes.
			if (popupType == INGAME_POPUP_TYPE.ACQUIRING ||
				popupType == INGAME_POPUP_TYPE.BETTING ||
				popupType == INGAME_POPUP_TYPE.PRISON_BREAK||
                popupType == INGAME_POPUP_TYPE.SELECT_REGION_1VS1 ||
				popupType == INGAME_POPUP_TYPE.BETTING_STACK||
				popupType == INGAME_POPUP_TYPE.LOAN ||
                popupType == INGAME_POPUP_TYPE.SKILLCARD_DUMP ||
                popupType == INGAME_POPUP_TYPE.SELECT_REGION ||
                popupType == INGAME_POPUP_TYPE.SELECT_CHARM ||
				popupType == INGAME_POPUP_TYPE.SELECT_CONCERT_BLOCK ||
				popupType == INGAME_POPUP_TYPE.SELECT_QUEST)
				return null;
		}

		if (_curPopupType != popupType) // 같은 팝업 타입 인 경우 패스;
		{
			// Informational popups (player info, betting help, learned quest) are cancelled when a
			// different popup opens. MINI_BATTLE and SELECT_QUEST always cancel whatever popup is
			// current.
			if ( //플레이어 정보 보기=>[실력의방패 보기], [대결로 이동 보기] to 투자 | 인수 | 룰렛
				_curPopupType == INGAME_POPUP_TYPE.PLAYER_INFO ||
				_curPopupType == INGAME_POPUP_TYPE.BETTING_HELP ||
				_curPopupType == INGAME_POPUP_TYPE.OWN_QUEST ||	 // 핫스프링 퀘스트를 배운 상태에서 다른게 활성화 되면 닫기
				popupType == INGAME_POPUP_TYPE.MINI_BATTLE  || // 미니게임 표시전에 닫기.
				popupType == INGAME_POPUP_TYPE.SELECT_QUEST)  // 핫스프링 퀘스트 선택 시도시  닫기.
			{
                if(_curPopupType != INGAME_POPUP_TYPE.NONE)
                {
				    GameObject curPopupObj = GetPopup(_curPopupType);
				    if (curPopupObj == null)
				        curPopupObj = _curPopupObject;
				    popup_base popupBase = curPopupObj != null ? curPopupObj.GetComponent<popup_base>() : null;
				    if (popupBase != null)
				        popupBase.SimpleCancel();
                }
			}
			
		}

		// While charm or quest selection is open, any other popup request is refused, and
		// _curPopupType is left unchanged.
		if (_curPopupType != popupType) // 같은 팝업 타입 인 경우 패스;
		{
			if(_curPopupType == INGAME_POPUP_TYPE.SELECT_CHARM || 	// 잠금해제 정보
				_curPopupType == INGAME_POPUP_TYPE.SELECT_QUEST)	// 핫스프링 퀘스트 선택 시도와 관계없이 팝업표시까지 이미지가 지연되므로 모두 패스
                return null;
        }
		
		_main.ShowBlockTollUI(false); /// 역마차나 땅넓힘티켓, 레이건 우주여행 아이템 UI 끄기
		_main.CloseToast();	/// 토스트 알람 닫기

		// The type is recorded before the popup object is fetched. ResetCurPopup clears it when
		// the popup closes.
		_curPopupType = popupType;
		_main.HideBlockInfoPopup();
		_main.IsEnablePopupBlockInfo = false;

		switch(_curPopupType)
		{
			// 블록 이벤트
			case INGAME_POPUP_TYPE.ACQUIRING:
			case INGAME_POPUP_TYPE.BETTING:
			case INGAME_POPUP_TYPE.BETTING_STACK:
			case INGAME_POPUP_TYPE.LUCKY_CROSS_BLOCK:	
			case INGAME_POPUP_TYPE.MISERY_CROSS_BLOCK:	
			case INGAME_POPUP_TYPE.PRISON_BREAK:
			case INGAME_POPUP_TYPE.LOAN:
			case INGAME_POPUP_TYPE.PLAYER_INFO:
			case INGAME_POPUP_TYPE.ROULETTE:
			case INGAME_POPUP_TYPE.SELECT_REGION:
            case INGAME_POPUP_TYPE.SELECT_CHARM:
            case INGAME_POPUP_TYPE.SELECT_REGION_1VS1:
			case INGAME_POPUP_TYPE.HIDDEN_TRACK:
			case INGAME_POPUP_TYPE.SELECT_CONCERT_BLOCK:
			case INGAME_POPUP_TYPE.SELECT_QUEST:
			case INGAME_POPUP_TYPE.OWN_QUEST:
			case INGAME_POPUP_TYPE.COLORFUL_GUIDE:
				// These popups are only fetched here. The caller shows them with its own data, for
				// example popup_acquiring.Show.
				_curPopupObject = GetPopup(_curPopupType);
				break;	

			// 인게임 팝업(서버통신 없는 팝업은 show에서 처리)
			case INGAME_POPUP_TYPE.BETTING_HELP:
			case INGAME_POPUP_TYPE.EXIT:
			case INGAME_POPUP_TYPE.QUICK_START:
			case INGAME_POPUP_TYPE.RANK_SHIELD:
			case INGAME_POPUP_TYPE.TUTORIAL_EXIT:
			case INGAME_POPUP_TYPE.TUTORIAL_EXIT_REPLAY:
			case INGAME_POPUP_TYPE.TUTORIAL_RESULT:		
			{
				_curPopupObject = GetPopup(_curPopupType);
				popup_base popupBase = _curPopupObject.GetComponent<popup_base>();
				popupBase.Show();
				BackButtonController.instance.AddComponentEvent(popupBase, "Cancel");
			}
			break;

			case INGAME_POPUP_TYPE.MINI_BATTLE: 
			{
				// 미니게임 종류별 팝업 분류.
				if( _main.MiniBattleSettingInfo.miniBattleType == (int)MINI_BATTLE_TYPE.MBT_GUESS_COIN)  // 머리에서 돌아가는 숫자 포커.
				{
					// Mini-battle popups are new instances every time and are not stored in
					// _popupObjMap, so GetActivePopup cannot find them.
					_curPopupObject = NGUITools.AddChild(_main.GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_MINIBATTLE"));
				}
				else if (_main.MiniBattleSettingInfo.miniBattleType == (int)MINI_BATTLE_TYPE.MBT_TRICKERY)  // 골드카우 게임.
				{
					_curPopupObject = NGUITools.AddChild(_main.GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_MINIBATTLE_GOLDCOW"));
				}
			
				else if (_main.MiniBattleSettingInfo.miniBattleType == (int)MINI_BATTLE_TYPE.MBT_PENALTY)  // 승부차기 게임.
				{
					_curPopupObject = NGUITools.AddChild(_main.GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_MINIBATTLE_PENALTY"));
				}
				else  // 가위바위보.  (미니게임2 코드는 간소화되었으므로 도박 팝업에서 처리)
				{
					_curPopupObject = NGUITools.AddChild(_main.GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_MINIBATTLE_RSP"));
				}
			  
			}
			break;

			case INGAME_POPUP_TYPE.SKILLCARD_DUMP:
			
				_curPopupObject = NGUITools.AddChild(_main.GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_SKILLCARD_DUMP"));
			  
			break;
			case INGAME_POPUP_TYPE.DRAW:
				_curPopupObject = NGUITools.AddChild(_main.GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_DRAW"));
				break;
		}
		
		return _curPopupObject;
	}

	/// 팝업 관련 변수 초기화
	public void ResetCurPopup()
	{
		_main.IsEnablePopupBlockInfo = true;

		_curPopupType = INGAME_POPUP_TYPE.NONE;
		_curPopupObject = null;
	}

	/// 배틀 결과 받을 때 플레이어정보보기, 대결로이동보기, 실력방패보기 닫기
	public void CloseCurPopupForBattleResult()
	{
		// 플레이어정보, 대격로이동, 실력방패보기
		if (_curPopupType == INGAME_POPUP_TYPE.PLAYER_INFO ||
			_curPopupType == INGAME_POPUP_TYPE.BETTING_HELP ||
			_curPopupType == INGAME_POPUP_TYPE.QUICK_START ||
			_curPopupType == INGAME_POPUP_TYPE.RANK_SHIELD)
		{
			// Cancel is used here rather than SimpleCancel, because this runs when a battle result
			// arrives.
			popup_base popupBase = GetPopup(_curPopupType).GetComponent<popup_base>();
			popupBase.Cancel();
		}
		
		// 나가기 창은 열려있어도 닫기
		if (GetPopup(INGAME_POPUP_TYPE.EXIT).activeSelf)
		{
			popup_base popupBase = GetPopup(INGAME_POPUP_TYPE.EXIT).GetComponent<popup_base>();
			popupBase.Cancel();			
		}
	}

	/// 팝업을 띄운 상태(아직 무언가 실행하지 않은 상태)는 PostTurnResult를 대기하도록 true
	public bool IsWaitingDecision()
	{
		if (_curPopupType == INGAME_POPUP_TYPE.ACQUIRING ||
			_curPopupType == INGAME_POPUP_TYPE.BETTING ||
			_curPopupType == INGAME_POPUP_TYPE.BETTING_STACK ||
			_curPopupType == INGAME_POPUP_TYPE.PRISON_BREAK ||
			_curPopupType == INGAME_POPUP_TYPE.LOAN ||
			_curPopupType == INGAME_POPUP_TYPE.MINI_BATTLE ||
            _curPopupType == INGAME_POPUP_TYPE.SELECT_CHARM ||
			_curPopupType == INGAME_POPUP_TYPE.SELECT_REGION_1VS1 ||
			_curPopupType == INGAME_POPUP_TYPE.SELECT_CONCERT_BLOCK ||
			_curPopupType == INGAME_POPUP_TYPE.SELECT_QUEST ||
            _curPopupType == INGAME_POPUP_TYPE.SKILLCARD_DUMP
			)
			return true;

		return false;
	}

	/// 활성화 된 팝업중 type과 같은 팝업 가져오기
	public GameObject GetActivePopup(INGAME_POPUP_TYPE popupType)
	{
		GameObject popupObj = null;
		_popupObjMap.TryGetValue(popupType, out popupObj);
		if (popupObj != null && popupObj.activeSelf)
			return popupObj;
			
		return null;
	}

}

/// 인수 팝업
public class popup_acquiring : popup_base
{
	// popup은 인수팝업으로 쓰이고, _blockID는 매입할 block의 id
	int _blockID;

	// 툴팁 오브젝트
	GameObject _goToolTip;

	public void Show(int buyoutCount, int blockID, int userLevel)
	{
		BackButtonController.instance.AddComponentEvent(this, "Cancel");			// 뒤로가기 버튼 연결

        _blockID = blockID;
        
        // Text_buyoutcount
        GameObject text_buyoutCount  = util.FindChildRecursive(gameObject.transform, "ingame_text_item_number").gameObject;
        text_buyoutCount.GetComponent<UILabel>().text = StringManager.Instance().Format("i_acquiring", buyoutCount);

        // Btn_ok
        UIEventTrigger eventTrigger_btn_ok = util.GetOrAddComponent<UIEventTrigger>(util.Find(gameObject, "ingame_button_takeover"));
        eventTrigger_btn_ok.onClick.Clear();
        EventDelegate del_btn_Ok = new EventDelegate();
        del_btn_Ok.Set(this, "Ok");
        eventTrigger_btn_ok.onClick.Add(del_btn_Ok);

        // Btn_cancel
        UIEventTrigger eventTrigger_btn_close = util.GetOrAddComponent<UIEventTrigger>(util.Find(gameObject, "ingame_button_takeover_cancel"));
        eventTrigger_btn_close.onClick.Clear();
        EventDelegate del_btn_close = new EventDelegate();
        del_btn_close.Set(this, "Cancel");
        eventTrigger_btn_close.onClick.Add(del_btn_close);

		// 툴팁
		_goToolTip = util.Find(gameObject, "guide_tutorial");
		// The tooltip shows only when the user level is below the content limit level and that
		// limit has its tutorial flag set.
		if (userLevel < DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_INGAME_TOOL_TIP).limitLevel && DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_INGAME_TOOL_TIP).tutorial)
			_goToolTip.SetActive(true);
		else 
			_goToolTip.SetActive(false);

		Show();
	}

	protected override IEnumerator Close(bool need)
	{
		_main.ActiveBaseUI(true);
		// The popup state is reset before the close animation runs, so a new popup can open while
		// this one is still animating out.
		_main.InGamePopupManager.ResetCurPopup();

		yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "common_popup_out"));

		// The buyout result is passed on only after the out animation finishes. need comes from
		// the close path that was chosen.
		_main.OnUseBuyout(need, _blockID);
		if (_main.UseDummyServer)
			_main.DummyServer.ClickBuyoutUse();
		gameObject.SetActive(false);
	}

}
