/*
 * Creates one persistent SystemManager on its own GameObject the first time Instance() is called,
 * copying the log setting into MLog and initialising the debug console. Each frame, Update adds to
 * an idle timer. Once data is loaded, it disconnects and shows a timeout popup when that timer
 * passes the UI-defined limit in any scene other than login, none and game. Single-finger touches
 * reset the timer and feed two four-corner gesture recognisers: one opens the debug console, and
 * the other forces log output on in the login scene. Lifting the finger resets both gestures.
 */
using UnityEngine;
using System.Collections;
using GodLib;
using System.Collections.Generic;
using System.Text;

public class SystemManager : MonoBehaviour {
	
	private static SystemManager _instance = null;
	/// <summary>
	/// The first call builds the container and component and later calls return the cached one. The
	/// `!_instance` test uses Unity's object null check, so a destroyed component is recreated on
	/// the next call. Logging is configured first so the "created" message already obeys
	/// BuildSetting._isShowLog.
	/// </summary>
	public static SystemManager Instance() {
		if( !_instance ) {
			// 프로젝트 Build Setting을 기반으로 로그 일괄 설정함.
			MLog.LogEnable = BuildSetting._isShowLog;

			//configure Debug.Log()
			if (!Application.isEditor)
				MLog.MaxLineLength = 1024;

			// The container is a static field so it shares the instance's lifetime;
			// ImmersiveModeEnabler rides on the same GameObject.
			_container = new GameObject();
			_container.name = "SystemManagerContainer";
			_instance = _container.AddComponent<SystemManager>();
			_container.AddComponent<ImmersiveModeEnabler>();
			
			DebugConsole.Instance.Init();
			
			MLog.Log("SystemManager was created");
		}
		return _instance;
	}
	
	
	private static GameObject _container;
	
	/// <summary>
	/// Seconds since the last single-finger touch, accumulated from Time.deltaTime and reset by
	/// touches and by a timeout.
	/// </summary>
	private double _lastTouchElapsed = 0f;

    public bool _isDuumyAgitMode = false;
    public POPUP_interleague_popup_rank_changed.DATA _data1;
    public POPUP_interleague_popup_rank_changed.DATA _data2;

    void Start () {
		OnOffHelper.Clear();
		
		// With multi-touch off, the touchCount == 1 test in Update is what counts as user
		// activity.
		Input.multiTouchEnabled = false;
		
		// Corners are normalised screen fractions with y measured up from the bottom. The open
		// gesture runs top-left, top-right, bottom-right, bottom-left. _IsXLeft means x must be at
		// or below _Pos.x, otherwise at or above it; _IsYUp means y must be at or above _Pos.y,
		// otherwise at or below it.
		_arrDebugConsoleOpenPos[0] = new DebugConsoleTouchDrawingPos(0.2f, 0.8f, true, true);
		_arrDebugConsoleOpenPos[1] = new DebugConsoleTouchDrawingPos(0.8f, 0.8f, false, true);
		_arrDebugConsoleOpenPos[2] = new DebugConsoleTouchDrawingPos(0.8f, 0.2f, false, false);
		_arrDebugConsoleOpenPos[3] = new DebugConsoleTouchDrawingPos(0.2f, 0.2f, true, false);
			
		// The show-log gesture uses the other order: top-right, top-left, bottom-left,
		// bottom-right.
		_arrDebugConsoleShowLogPos[0] = new DebugConsoleTouchDrawingPos(0.8f, 0.8f, false, true);
		_arrDebugConsoleShowLogPos[1] = new DebugConsoleTouchDrawingPos(0.2f, 0.8f, true, true);
		_arrDebugConsoleShowLogPos[2] = new DebugConsoleTouchDrawingPos(0.2f, 0.2f, true, false);
		_arrDebugConsoleShowLogPos[3] = new DebugConsoleTouchDrawingPos(0.8f, 0.2f, false, false);
			
		// Keeps the component alive across scene loads so the idle timer and gesture progress
		// survive scene changes.
		DontDestroyOnLoad(this);
	}
	
	public void ShouldExist() {
	}
	
	//ngui debug 는 항상 로그를 올리지 않으므로. 수동으로만 지우도록 한다.
	public void ClearNGUIDebug() {

        // Stopping before starting restarts the 3-second countdown, so repeated calls clear
        // NGUIDebug only 3 seconds after the last call; both go through Instance() so the
        // coroutine runs on the singleton.
        Instance().StopCoroutine ("CoClearNGUIDebug");
		Instance().StartCoroutine("CoClearNGUIDebug");
	}

	IEnumerator CoClearNGUIDebug ()
	{
		yield return new WaitForSeconds (3);
		NGUIDebug.Clear();
	}
	
	/// <summary>
	/// One corner region of a gesture: a threshold point plus the side of each axis the touch must
	/// fall on.
	/// </summary>
	private class DebugConsoleTouchDrawingPos
	{
		public Vector2 _Pos;
		public bool _IsXLeft;
		public bool _IsYUp;
		
		public DebugConsoleTouchDrawingPos(float x, float y, bool isXLeft, bool isYUp)
		{
			this._Pos = new Vector2(x, y);
			this._IsXLeft = isXLeft;
			this._IsYUp = isYUp;
		}
	}
	
	private DebugConsoleTouchDrawingPos[] _arrDebugConsoleOpenPos = new DebugConsoleTouchDrawingPos[4];
	private DebugConsoleTouchDrawingPos[] _arrDebugConsoleShowLogPos = new DebugConsoleTouchDrawingPos[4];
	/// <summary>
	/// Index of the next corner each gesture expects; it persists across frames so a drag can
	/// progress one corner at a time.
	/// </summary>
	private int _curCheckDebugConsoleOpenPosIndex = 0;
	private int _curCheckDebugConsoleShowLogPosIndex = 0;

	
	
	/// <summary>
	/// Normalises the touch to 0..1 and tests only the currently expected corner. A hit advances
	/// the index, and the method returns true only when the fourth corner is hit, wrapping the
	/// index to 0. A miss leaves the index unchanged, so the finger may wander between corners.
	/// Example on a 1000x2000 screen: a touch at (150, 1700) gives (0.15, 0.85), so x &lt;= 0.2 and
	/// y &gt;= 0.8 match corner 0 and the index becomes 1.
	/// </summary>
	bool CheckDebugConsoleOpenCondition(Vector2 touchPos)
	{		
		float x = touchPos.x / Screen.width;
		float y = touchPos.y / Screen.height;
		DebugConsoleTouchDrawingPos d = this._arrDebugConsoleOpenPos[_curCheckDebugConsoleOpenPosIndex];
		
		bool isXOk = false;
		bool isYOk = false;
		
		if (d._IsXLeft && x <= d._Pos.x)
		{
			isXOk = true;
		}
		
		if (!d._IsXLeft && x >= d._Pos.x)
		{
			isXOk = true;
		}
		
		if (d._IsYUp && y >= d._Pos.y)
		{
			isYOk = true;
		}
		
		if (!d._IsYUp && y <= d._Pos.y)
		{
			isYOk = true;
		}
		
		if (isXOk && isYOk)
		{
			_curCheckDebugConsoleOpenPosIndex++;
			if (this._curCheckDebugConsoleOpenPosIndex == this._arrDebugConsoleOpenPos.Length)
			{
				this._curCheckDebugConsoleOpenPosIndex = 0;
				return true;
			}
		}
		
		return false;
	}	

	/// <summary>
	/// Same corner test as the open gesture but with its own array and index, so both gestures
	/// progress independently from the same touches.
	/// </summary>
	bool CheckDebugConsoleShowLogCondition(Vector2 touchPos)
	{		
		float x = touchPos.x / Screen.width;
		float y = touchPos.y / Screen.height;
		DebugConsoleTouchDrawingPos d = this._arrDebugConsoleShowLogPos[_curCheckDebugConsoleShowLogPosIndex];
		
		bool isXOk = false;
		bool isYOk = false;
		
		if (d._IsXLeft && x <= d._Pos.x)
		{
			isXOk = true;
		}
		
		if (!d._IsXLeft && x >= d._Pos.x)
		{
			isXOk = true;
		}
		
		if (d._IsYUp && y >= d._Pos.y)
		{
			isYOk = true;
		}
		
		if (!d._IsYUp && y <= d._Pos.y)
		{
			isYOk = true;
		}
		
		if (isXOk && isYOk)
		{
			_curCheckDebugConsoleShowLogPosIndex++;
			if (this._curCheckDebugConsoleShowLogPosIndex == this._arrDebugConsoleShowLogPos.Length)
			{
				this._curCheckDebugConsoleShowLogPosIndex = 0;
				return true;
			}
		}
		
		return false;
	}	
	
	void Update () 
	{
		this._lastTouchElapsed += Time.deltaTime;		
		
		OnOffHelper.OnUpdate();

		// The timeout limit comes from UI define data, so the check waits until DataManager has
		// loaded it.
		if (DataManager.instance.isLoad)
		{
			//타임아웃 설정.
			var time_out = DataManager.instance.GetUiDefineValue( UIDefine.TYPE.TIME_OUT );
			// The limit is compared against seconds accumulated from Time.deltaTime, so the define
			// value is read as seconds.
			if (this._lastTouchElapsed > time_out)
			{
				if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LOGIN &&
				    (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_NONE) &&
                    (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME))
				{
					// The timer is reset before disconnecting so the popup is raised once rather
					// than on every following frame.
					this._lastTouchElapsed = 0;
				
					NetworkProcess.Instance().DoDisconnect(false);
				
					PopupManager.Instance.ShowPopup(new PopupInfo(){ popupType = PopupManager.POPUPTYPE.OK,
                        message = StringManager.Instance().GetString("TIME_OUT_DISCONNECT")});
				}
			}
		}
		
		
		// Only exactly one touch counts as activity; other touch counts neither reset the timer
		// nor advance the gestures.
		if (Input.touchCount == 1)
		{
			this._lastTouchElapsed = 0;
			
			switch (Input.GetTouch(0).phase)
			{
			case TouchPhase.Began:
			case TouchPhase.Moved:
						
	            // Moved fires on frames where the finger moves, so a continuous drag can pass
	            // through all four corners in one stroke.
	            if (CheckDebugConsoleOpenCondition(Input.GetTouch(0).position))
	            {			
					DebugConsole.Instance.Open(false);
	            }
			
				// The gesture check runs before the scene test, so the show-log index advances in
				// any scene, but only a completion in the login scene sets the flag.
				if (CheckDebugConsoleShowLogCondition((Vector2)Input.mousePosition) &&
					GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOGIN )
				{
					// MLog.LogEnable was copied from this flag in Instance(), so this assignment
					// by itself does not change it; code reading BuildSetting._isShowLog
					// afterwards sees true.
					BuildSetting._isShowLog = true;
					MLog.Log("Force Set isShowLog = true ");
				}
				
				
				break;
				
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				// Lifting or cancelling the touch restarts both gestures, so each must be drawn
				// within one touch.
				this._curCheckDebugConsoleOpenPosIndex = 0;
				this._curCheckDebugConsoleShowLogPosIndex = 0;
				break;
			}
		}
	}
}
