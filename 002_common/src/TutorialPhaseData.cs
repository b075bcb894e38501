using UnityEngine;
using System.Collections.Generic;


public enum TUTORIAL_PHASE_TYPE
{
	NONE = -1,	// not set yet (TutorialManager's phase default)
	SLEEP = 0,
	SEND_PACKET = 1,  // 로그인후 클라이언트에서 서버로 자동으로 메시지 보내주기

	SHOW_DIALOGUE = 2,
	SHOW_GAME_OBJECT = 3,
	HIDE_GAME_OBJECT = 4,
	SHOW_SPOT_LIGHT = 5,
	HIDE_SPOT_LIGHT = 6,
	SHOW_TOUCH_EFFECCT = 7,
	SHOW_GOOD_EFFECCT = 8,
	SHOW_BLOCK_ARROW = 9,
	HIDE_BLOCK_ARROW = 10,
	MOVE_HUD = 11,  // UITutorialManager 에서 Tutorial HUD Panel을 움직인다.
	BLOCK_INPUT = 12,
	NEXT_TUTORIAL = 13,
	SET_UILABEL = 14,
	SHOW_DIALOGUE_FLIP = 15, // 튜토리얼 대사창이 좌우(좌<->우) 로 flip 되는 경우에 사용되는 페이즈 
	CALL_METHOD = 16, // 우선, 유니티 콜백 메소드만 지원하며, 확장에 맞게 다른 종류의 콜백메소드도 지원되도록 한다.
	SCROLL_ENABLE = 17,

	SHOW_EMOTION_BALLOON = 18, // Emotion 말풍선을 보이게 한다.
	SHOW_SKILL_TARGET_EFFECT = 19,
	MISSION_START = 20,

	MISSION_COMPLETE = 21,

	FILL_PLAY_MONEY = 22,
	PLAY_PRISON_DIRECTION = 23,//특수한 튜토리얼 비용

	TURN_ON_BLOCK = 24,
	CUSTOM = 25,
	GUIDE_TUTORIAL = 26,
	LOBBY_CHECKPOPUPS = 27,
	PREFAB_TUTORIAL = 28,
	CHANGE_SCENE = 29,
}

[System.Serializable]
public struct TutorialPhaseEndTrigger
{
    public TUTORIAL_PHASE_END_TRIGGER_TYPE type;

    //우리가 경험했던 대다수 트리거들은 파라미터가 1개이지만, 현실적으로 더 많은 파라미터를 요구할 경우가 생기구나. 
    //그럴때 이렇게 해보자. 
    public List<string> _argList;
    public List<string> _argListEx;
}
