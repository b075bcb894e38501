/*
 * Runs the spectator chat panel for a tournament match. Initialize looks up the UI children once,
 * labels the six emoticon buttons from data, clears the input and the text list, shows the chat
 * and posts an entrance message. Typed text may be sent at most three times per ten seconds,
 * tracked by a counter and a queue of send times; it is then filtered, stripped of symbols and
 * sent to the server. Emoticon clicks send an index after a cooldown taken from UI define data,
 * and incoming emoticons show pooled bubbles at random spots on the left or right pivot for one
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class observer_chat : MonoBehaviour
{
	#region Constant

	/// <summary>
	/// Number of emoticon buttons, and also the number of entries Initialize reads from
	/// _observerEmoticonInfoList, so that list needs at least six entries.
	/// </summary>
	const int EMOTICON_MAX = 6;
	/// <summary>
	/// GetEmptyBubble tests Count &gt; BUBBLE_MAX, so at Count 20 it still builds a 21st bubble and
	/// only at Count 21 does it return null.
	/// </summary>
	const int BUBBLE_MAX = 20;

	/// <summary>
	/// Realtime in seconds of the last emoticon that was actually sent; blocked clicks leave it
	/// unchanged.
	/// </summary>
	float _lastRemoticonSendTime = 0f;

	#endregion
	
	#region Private Variables

	/// <summary>
	/// Keeps the child lookups and listener hookups to the first Initialize call, while the reset
	/// steps after it run on every call.
	/// </summary>
	bool _initialized = false;

	struct Comp
	{
		public GameObject _goContents;
		public UITextListEx _tlContents;
		public UIInput _uiInput;
		public GameObject _goInput;
		public GameObject _goImoticon;
		public GameObject[] _goEmoticonBtn;
		public GameObject _goSpeakerOn;
		public GameObject _goSpeakerOff;

		public UIWidget _uiPivotLeft;
		public UIWidget _uiPivotRight;
	}
	/// <summary>
	/// Holds the cached child references that InitComponent fills in; every other method reads
	/// them, so Initialize must run first.
	/// </summary>
	Comp _c = new Comp();

	// 빈 버블 처리, UIPanel 탑재로 인한 메시 관련 프리팹 사양으로 Active 처리로 진행
	List<observer_chat_bubble> _lstLeftBubble = new List<observer_chat_bubble>();
	List<observer_chat_bubble> _lstRightBubble = new List<observer_chat_bubble>();

	/// <summary>
	/// Sends left in the current ten-second window, kept between 0 and 3.
	/// </summary>
	int _curChatLimitCount = 3;
	/// <summary>
	/// Time of each recent send, oldest at the head; its age gives the wait shown when the limit is
	/// reached.
	/// </summary>
	Queue<long> _queChatSendTime = new Queue<long>();

	#endregion

	#region Initialize

	void InitComponent()
	{
		_c._uiPivotLeft = util.GetComponent<UIWidget>(gameObject, "Anchor/tournament_bubble_pivot_red");
		_c._uiPivotRight = util.GetComponent<UIWidget>(gameObject, "Anchor/tournament_bubble_pivot_blue");

		_c._goContents = util.Find(gameObject, "AnchorBottom/on");

		_c._tlContents = util.GetComponent<UITextListEx>(gameObject, "AnchorBottom/on/lblContents");
		
		_c._uiInput = util.GetComponent<UIInput>(gameObject, "AnchorBottom/chat_bottom/txt_input/Input");
		_c._goInput = util.Find(gameObject, "AnchorBottom/chat_bottom/txt_input");

		_c._goImoticon = util.Find(gameObject, "AnchorBottom/chat_bottom/btn_imo");


		_c._goSpeakerOn = util.Find(gameObject, "AnchorBottom/chat_bottom/btn_speaker/on");
		_c._goSpeakerOff = util.Find(gameObject, "AnchorBottom/chat_bottom/btn_speaker/off");

		// UIInput 초기화
		List<EventDelegate> lstEventDelegate = new List<EventDelegate>();
		lstEventDelegate.Add(new EventDelegate(OnSubmit));
		// Replaces the input's whole submit list, so OnSubmit is its only handler.
		_c._uiInput.onSubmit = lstEventDelegate;

		_c._goEmoticonBtn = new GameObject[EMOTICON_MAX];
		for (int i = 0; i < EMOTICON_MAX; ++i)
		{
			// Builds the names btn_01 to btn_06 for i from 0 to 5.
			string path = string.Format("AnchorBottom/chat_bottom/btn_imo/grid/btn_0{0}", i + 1);
			_c._goEmoticonBtn[i] = util.Find(gameObject, path);
		}

		// Each button is tied to a fixed emoticon index from 0 to 5.
		UIEventListener.Get(_c._goEmoticonBtn[0]).onClick = OnButton_btn_emoticon_0;
		UIEventListener.Get(_c._goEmoticonBtn[1]).onClick = OnButton_btn_emoticon_1;
		UIEventListener.Get(_c._goEmoticonBtn[2]).onClick = OnButton_btn_emoticon_2;
		UIEventListener.Get(_c._goEmoticonBtn[3]).onClick = OnButton_btn_emoticon_3;
		UIEventListener.Get(_c._goEmoticonBtn[4]).onClick = OnButton_btn_emoticon_4;
		UIEventListener.Get(_c._goEmoticonBtn[5]).onClick = OnButton_btn_emoticon_5;

		UIEventListener.Get(util.Find(gameObject, "AnchorBottom/chat_bottom/btn_speaker")).onClick = OnButton_btn_speaker;
		UIEventListener.Get(util.Find(gameObject, "AnchorBottom/chat_bottom/btn_switch")).onClick = OnButton_btn_switch;
	}

	public void Initialize()
	{
		if (_initialized == false)
		{
			InitComponent();
			_initialized = true;

			// 이모티콘 버튼 초기화
			for (int i = 0; i < EMOTICON_MAX; ++i)
			{
				OBSERVER_EMOTICON_INFO oei = DataManager.instance._observerEmoticonInfoList[i];

				// 스트링
				var str = StringManager.Instance().GetString(oei.title_index);

				util.GetComponent<UILabel>(_c._goEmoticonBtn[i], "label").text = str;
			}
		}

		// Runs on every Initialize, so each entry starts with empty input, an empty chat list, the
		// emoticon grid and the chat shown.
		_c._uiInput.value = string.Empty;
		_c._tlContents.Clear();

		SetActiveEmoticon(true);
		SetActiveChat(true);

		DisplayEnteranceMessage();
	}

	// 관전자 진입 메시지 출력
	private void DisplayEnteranceMessage()
	{
		TOURNAMENT_INFO tn = GameGlobal.Instance().tournamentInfo;

		// Without tournament info no entrance message is added.
		if(tn.info == null)
		{
			return;
		}
		// Stages left, counting the current one; for example maxStageCount 4 and stage 2 give 3.
		int end = 1 + tn.info.maxStageCount - tn.stage;

		// Stays 0 when there is no group match table.
		int round = 0;
		if(tn.matchTableInGroup != null)
		{
			round = tn.matchTableInGroup.group;	// 현재 1그룹 1라운드 // 1타입 진행상황 순서(그룹리그전) // 무조건 1라운드만 존재
		}

		string msg;

		if(tn.IsFinalStage() == true)
		{
			msg = StringManager.Instance().GetString("Tournament_27");
		}
		else
		{
			msg = StringManager.Instance().GetSpecialString2("Tournament_26", end, round);
		}

		AddChat(msg);
	}

	#endregion

	#region Submit And Limit Chat

	// 채팅 제한 확인
	bool ProcessCanSendChat(string text)
	{
		// Text is refused only once the counter reaches 0. The wait shown is 10 minus the age of
		// the oldest send, floored at 0; for example, a send 7 seconds old shows 3.
		if (_curChatLimitCount <= 0)
		{
			long sendTime = 0;
			if(_queChatSendTime.Count > 0)
			{
				sendTime = TimeManager.GetCurrntUTCTime() - _queChatSendTime.Peek();
			}

			// 10 초에서 지난 시간 빼기
			long remain = 10L - sendTime;

			// 음수가 나오지 않도록 처리해준다.
			remain = System.Math.Max(0, remain);

			// 글자 처리
			var limitMessage = StringManager.Instance().GetSpecialString("s_chat_message4", remain);

			// 리스트에 추가하고 이동시킴(기본형)
			_c._tlContents.Add(limitMessage);

			return false;
		}

		return true;
	}

	private void OnSubmit()
	{
		string inputText = _c._uiInput.value;

		// Empty input is ignored and uses no send slot.
		if (inputText.Length <= 0)
		{
			return;
		}

		if(ProcessCanSendChat(inputText) == false)
		{
			return;
		}
		
		// 사인라인 치환
		string sigline = StringManager.Instance().FilterChatting(inputText);
		string stripped = NGUIText.StripSymbols(sigline);
		// 서버로 전송
		NetworkProcess.Instance().Send_CO_CHAT(stripped);

		// 전송 완료시 제한 처리
		_queChatSendTime.Enqueue(TimeManager.GetCurrntUTCTime());
		// Each send takes one slot, and the coroutine started below gives it back ten seconds
		// later.
		--_curChatLimitCount;
		
		_curChatLimitCount = Mathf.Max(0, _curChatLimitCount);

		StartCoroutine(CoWaitAndPlusChatLimitCount());

		_c._uiInput.value = string.Empty;
		_c._tlContents.scrollValue = 0f;

		// Returns the bar to the emoticon grid after a send.
		SetActiveEmoticon(true);
	}

	/// <summary>
	/// Pairs with the enqueue in OnSubmit. After ten seconds it drops the oldest send time and
	/// gives one slot back, capped at 3.
	/// </summary>
	private IEnumerator CoWaitAndPlusChatLimitCount()
	{
		float waitingTime = 10f;
		yield return new WaitForSeconds(waitingTime);

		// 10초가 지난 데이터를 꺼내준다.
		if(_queChatSendTime.Count > 0)
		{
			_queChatSendTime.Dequeue();
		}

		++_curChatLimitCount;
		_curChatLimitCount = Mathf.Min(3, _curChatLimitCount);
	}

	#endregion

	#region Add Chat

	// 이모티콘 선택이나 자체 버블말풍선 추가 같은 것들은 관전이 아니라서 모두 검증 안할 예정임
	public void AddChat(string msg)
	{
		// Adds text straight to the list with no rate limit; the entrance message uses it.
		_c._tlContents.Add(msg);
	}

	public void AddEmoticon(P_OC_EMOTICON p)
	{
		// Incoming emoticons are ignored while the chat is switched off.
		if (IsChatActive() == false)
		{
			return;
		}

		// 인덱스 확인
		if (DataManager.instance._observerEmoticonInfoList.Count <= p.emoticon)
		{
			return;
		}

		OBSERVER_EMOTICON_INFO oei = DataManager.instance._observerEmoticonInfoList[p.emoticon];

		// 좌우 확인
		bool isLeft = oei.position == 0;
		// Position 0 selects the left pivot and any other value the right.
		UIWidget bubbleUiPivot = isLeft ? _c._uiPivotLeft : _c._uiPivotRight;

		// 빈 객체 확인, 이미 리스트에 만들어 놓은 상태, Active 처리를 통해 바로 사용 처리 함.
		observer_chat_bubble ocb = GetEmptyBubble(isLeft);
		if (ocb == null)
		{
			return;
		}

		// 임의 위치에 출력하도록 처리
		Vector3 localPos;
		localPos = new Vector3();
		// Random offset around the pivot centre; for a width of 200 this is -100 plus a random
		// value from GetRandomNum(0, 200).
		localPos.x = -bubbleUiPivot.width / 2 + util.GetRandomNum(0, bubbleUiPivot.width);
		localPos.y = -bubbleUiPivot.height / 2 + util.GetRandomNum(0, bubbleUiPivot.height);
		ocb.transform.localPosition = localPos;

		string msg = StringManager.Instance().GetString(oei.contents_index);

		ocb.Initialize(msg);
	}

	/// <summary>
	/// Returns the first inactive bubble on that side; otherwise it instantiates a new one under
	/// that side's pivot until the cap is hit.
	/// </summary>
	private observer_chat_bubble GetEmptyBubble(bool isLeft)
	{
		List<observer_chat_bubble> lstBubble = isLeft ? _lstLeftBubble : _lstRightBubble;

		// 빈거 찾아서 리턴
		for (int i = 0; i < lstBubble.Count; ++i)
		{
			if (lstBubble[i].gameObject.activeSelf == false)
			{
				return lstBubble[i];
			}
		}

		// 꽉참
		if (lstBubble.Count > BUBBLE_MAX)
		{
			return null;
		}

		// 새로 만들어 리턴
		string path = isLeft ? "Prefab/GUI/Tournament/Ingame/INGAME_OBSERVER_BUBBLE_RED" : "Prefab/GUI/Tournament/Ingame/INGAME_OBSERVER_BUBBLE_BLUE";
		GameObject go = ResourceManager.Load(path) as GameObject;
		GameObject parentPivot = isLeft ? _c._uiPivotLeft.gameObject : _c._uiPivotRight.gameObject;
		GameObject newGo = ResourceManager.Instantiate(go, parentPivot.transform, parentPivot.layer, false);

		// The bubble component is added at runtime and joins the pool at once, so later calls can
		// reuse it.
		observer_chat_bubble comp = newGo.AddComponent<observer_chat_bubble>();
		lstBubble.Add(comp);

		return comp;
	}
	#endregion

	#region Speaker On Off

	private bool IsChatActive()
	{
		// The chat counts as on exactly when the contents object is active.
		return _c._goContents.activeSelf;
	}

	private void SetActiveChat(bool flag)
	{
		_c._goContents.SetActive(flag);

		_c._goSpeakerOn.SetActive(flag);
		_c._goSpeakerOff.SetActive(!flag);

		// UIPanel 으로 인한 메시 렌더러 사양으로 off 처리가 필요함.
		_c._uiInput.value = string.Empty;

		SetActiveEmoticon(true);

		// Turning the chat off also hides every bubble, which stops their hide coroutines; they
		// are reused later because they are inactive.
		if (_c._goContents.activeSelf == false)
		{
			for (int i = 0; i < _lstLeftBubble.Count; ++i)
			{
				_lstLeftBubble[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < _lstRightBubble.Count; ++i)
			{
				_lstRightBubble[i].gameObject.SetActive(false);
			}
		}
	}

	private void OnButton_btn_speaker(GameObject go)
	{
		// On/Off 처리 여부만 바꾸면 될 듯.
		SetActiveChat(!IsChatActive());
	}
	#endregion

	#region Emoticon Input Change
	/// <summary>
	/// True shows the emoticon grid and hides the text input; false does the reverse.
	/// </summary>
	private void SetActiveEmoticon(bool flag)
	{
		// 이모티콘 뿐만 아니라 인풋까지 한꺼번에 처리 해주기도 함.
		_c._goInput.SetActive(!flag);
		_c._goImoticon.SetActive(flag);
	}

	private void OnButton_btn_switch(GameObject go)
	{
		// Speaker 가 꺼진 상태에서는 전환하지 않음
		if(IsChatActive() == false)
		{
			return;
		}

		// If the input is showing, switch to emoticons, otherwise to input.
		bool isEmoticon = _c._goInput.activeSelf;
		SetActiveEmoticon(isEmoticon);
	}
	#endregion

	#region Emoticon Send
	private void ProcessEmoticonClick(int index)
	{
		// 현 시각 저장
		float now = Time.realtimeSinceStartup;

		// 제한 시각 설정(ms 이므로 1000)
		float limit = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.OBSERVER_CHAT_EMOTICON_LIMIT_TIME) * 0.001f;

		// 아직 마지막 보낸 시간 + 제한 이전이라면 Pass
		if(_lastRemoticonSendTime > (now - limit))
		{
			// The remaining time is truncated to whole seconds; for example, 1.6 seconds left
			// shows 1.
			long remain = (long)(_lastRemoticonSendTime + limit - now);
			remain = System.Math.Max(0, remain);

			// 글자 처리
			var limitMessage = StringManager.Instance().GetSpecialString("s_chat_message4", (int)remain);

			// 리스트에 추가하고 이동시킴(기본형)
			_c._tlContents.Add(limitMessage);

			return;
		}

		// 서버로 전달
		NetworkProcess.Instance().Send_CO_EMOTICON(index);

		// 마지막 처리 시간 갱신
		_lastRemoticonSendTime = now;
	}

	private void OnButton_btn_emoticon_0(GameObject go)
	{
		ProcessEmoticonClick(0);
	}

	private void OnButton_btn_emoticon_1(GameObject go)
	{
		ProcessEmoticonClick(1);
	}

	private void OnButton_btn_emoticon_2(GameObject go)
	{
		ProcessEmoticonClick(2);
	}

	private void OnButton_btn_emoticon_3(GameObject go)
	{
		ProcessEmoticonClick(3);
	}
	private void OnButton_btn_emoticon_4(GameObject go)
	{
		ProcessEmoticonClick(4);
	}

	private void OnButton_btn_emoticon_5(GameObject go)
	{
		ProcessEmoticonClick(5);
	}
	#endregion

	// 말풍선 전용 내부 컴포넌트
	class observer_chat_bubble : MonoBehaviour
	{
		/// <summary>
		/// Activates the bubble, sets its text and schedules the hide; it returns to the pool only
		/// when deactivated.
		/// </summary>
		public void Initialize(string msg)
		{
			gameObject.SetActive(true);

			util.GetComponent<UILabel>(gameObject, "txt").text = msg;

			StartCoroutine(CoWaitAndHide());
		}

		IEnumerator CoWaitAndHide()
		{
			yield return new WaitForSeconds(1f);

			gameObject.SetActive(false);
		}
	}
}
