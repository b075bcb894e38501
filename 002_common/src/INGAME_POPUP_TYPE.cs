public enum INGAME_POPUP_TYPE
{
	/// <summary>
	/// NONE is 0, the default of an unset field. Later members take their values from their
	/// position, so add new popups only at the end if values are stored or exchanged.
	/// </summary>
	NONE = 0,
	ACQUIRING,				//인수팝업
	BETTING,				//배팅팝업
	BETTING_STACK,			//스택팝업
	BETTING_HELP,			//도움팝업
	LUCKY_CROSS_BLOCK,		//활성십자팝업
	MISERY_CROSS_BLOCK,		//비활성십자팝업
	PRISON_BREAK,			//탈옥팝업
	LOAN,					//대부팝업
	MINI_BATTLE,			//미니게임
	SKILLCARD_DUMP,			//스킬카드팝업
	DRAW,					//스킬카드(ParadeChance)
	BLOCK_INFO,				//블록정보확인팝업
	PLAYER_INFO,			//캐릭터정보팝업
	EXIT,					//나가기
	QUICK_START,			//빠른시작
	RANK_SHIELD,			//랭크 실드 사용
	ROULETTE,				//룰네이드
	SELECT_REGION,			//지정된 포지션
	SELECT_CHARM,			//부적 
	SELECT_REGION_1VS1,		//지정된 포지션(1vs1)
	HIDDEN_TRACK,			//범위 타격 NPC
	SELECT_CONCERT_BLOCK,	//콘서트 블럭 선택. HIDDEN_TRACK 같이 몇개의 블럭들이 강조되어 있고 1개 선택가능			

	SELECT_QUEST,			//전투 퀘스트 전투 시작
	OWN_QUEST,				//목표점수 팝업 (점령하면 클리어가 되는 목적의 팝업)

    SELECT_COLORFUL_BLOCK,  // 칼라풀 효과로 등장한 선택창
    COLORFUL_GUIDE,         // 칼라풀 효과 소유권 회수 당할 때 등장 하는 안내창

    //튜토리얼 팝업
    TUTORIAL_EXIT,
	TUTORIAL_EXIT_REPLAY,
	TUTORIAL_RESULT
}    
