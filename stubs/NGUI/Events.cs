// Stand-in for NGUI (not NGUI's code): EventDelegate, UIEventListener, UICamera (with the calls that stand in
// for a touch), UIEventTrigger, UIButtonColor and UIButton. Written from the game's calls.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A call to a method of a MonoBehaviour (by name, with parameters) or to a callback.</summary>
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>An argument of the call: a set value, or else the object.</summary>
	public class Parameter
	{
		public Object obj;
		public System.Type expectedType = typeof(void);
		object mValue;
		bool mHasValue;

		public Parameter() { }
		public Parameter(object val) { value = val; }

		public object value
		{
			get { return mHasValue ? mValue : obj; }
			set { mValue = value; mHasValue = true; }
		}
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	MethodInfo mMethod;
	Parameter[] mParameters;
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public Parameter[] parameters { get { return mParameters ?? (mParameters = new Parameter[0]); } }

	public void Set(Callback call)
	{
		mCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
		mMethod = null;
		mParameters = null;
	}

	/// <summary>Binds to target's method of that name; parameters gets one slot per argument of the method.</summary>
	public void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
		mMethod = null;
		mParameters = null;
		for (System.Type t = target != null ? target.GetType() : null; t != null && mMethod == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == methodName) { mMethod = m; break; }
		if (mMethod == null) return;
		ParameterInfo[] info = mMethod.GetParameters();
		mParameters = new Parameter[info.Length];
		for (int i = 0; i < info.Length; ++i) mParameters[i] = new Parameter { expectedType = info[i].ParameterType };
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			if (mTarget == null && mCallback.Target is MonoBehaviour) return false;
			mCallback();
			return true;
		}
		if (mTarget == null || mMethod == null) return false;
		object[] args = new object[parameters.Length];
		for (int i = 0; i < args.Length; ++i) args[i] = mParameters[i] != null ? mParameters[i].value : null;
		// A throw in the called method surfaces as itself, as in a direct call.
		try { mMethod.Invoke(mTarget, args); }
		catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	bool Same(Callback call)
	{
		return mCallback != null ? mCallback == call : call != null && mTarget == call.Target as MonoBehaviour && mMethodName == call.Method.Name;
	}

	/// <summary>Runs every delegate of the list; one-shot delegates are taken out after they ran.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute();
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del != null && del.oneShot) list.RemoveAt(i);
			else ++i;
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Same(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || list.Contains(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		int i = list.FindIndex(d => d != null && d.Same(callback));
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list != null && list.Remove(ev); }
}

/// <summary>Turns the touch messages sent to its object into delegate calls.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	// Delegates are not serialized, so an instantiated copy starts without them.
	[System.NonSerialized] public object parameter;
	[System.NonSerialized] public VoidDelegate onClick;
	[System.NonSerialized] public BoolDelegate onPress;
	[System.NonSerialized] public VoidDelegate onDragStart;
	[System.NonSerialized] public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	/// <summary>The listener of the object, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>
/// The UI camera. There is no screen input here: Press, Click and Drag stand in for a touch on an object and send
/// the messages (OnPress, OnClick, OnDragStart, OnDrag, OnDragEnd) to the object's components, as a touch would.
/// </summary>
public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	static readonly List<UICamera> list = new List<UICamera>();

	// Turns all touch events off while false.
	public static bool isEnableInput = true;
	public static MouseOrTouch currentTouch;
	public static Camera currentCamera;
	public static RaycastHit lastHit;
	public static Vector2 lastEventPosition;
	public static GameObject hoveredObject;
	static int mPressedCount;

	public bool useMouse = true;
	public bool useTouch = true;
	public bool useSPen = true;
	public float mouseClickThreshold = 10f;

	public static bool isOverUI { get { return hoveredObject != null; } }

	/// <summary>The camera of the first UI camera.</summary>
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in list) if (c != null && c.GetComponent<Camera>() != null) return c.GetComponent<Camera>();
			return null;
		}
	}

	/// <summary>Number of touches held down.</summary>
	public static int CountInputSources() { return mPressedCount; }

	void Awake() { list.Add(this); }
	void OnDestroy() { list.Remove(this); }

	/// <summary>Orders the UI cameras by depth.</summary>
	public void Resort()
	{
		list.RemoveAll(c => c == null);
		list.Sort((a, b) => (b.GetComponent<Camera>() != null ? b.GetComponent<Camera>().depth : 0f).CompareTo(a.GetComponent<Camera>() != null ? a.GetComponent<Camera>().depth : 0f));
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	static void Touch(GameObject go)
	{
		currentCamera = mainCamera;
		lastHit = new RaycastHit { collider = go != null ? go.GetComponent<Collider>() : null, point = go != null ? go.transform.position : Vector3.zero };
		hoveredObject = go;
	}

	/// <summary>Presses (true) or releases (false) a touch on go. A release on the pressed object clicks it.</summary>
	public static void Press(GameObject go, bool pressed)
	{
		if (!isEnableInput || go == null) return;
		Touch(go);
		if (pressed)
		{
			currentTouch = new MouseOrTouch { pos = lastEventPosition, pressed = go };
			++mPressedCount;
			Notify(go, "OnPress", true);
			return;
		}
		if (currentTouch == null || currentTouch.pressed == null) return;
		MouseOrTouch touch = currentTouch;
		mPressedCount = Mathf.Max(0, mPressedCount - 1);
		Notify(touch.pressed, "OnPress", false);
		// BasedOnDelta: a drag shorter than the click threshold still clicks.
		bool click = touch.clickNotification == ClickNotification.Always
			|| (touch.clickNotification == ClickNotification.BasedOnDelta && touch.totalDelta.magnitude < 10f);
		if (click && touch.pressed == go) Notify(go, "OnClick", null);
		currentTouch = null;
		hoveredObject = null;
	}

	/// <summary>A press and release on go.</summary>
	public static void Click(GameObject go)
	{
		Press(go, true);
		Press(go, false);
	}

	/// <summary>Drags a touch over go by delta (pressing go first when nothing is pressed); the release stops the drag.</summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		if (!isEnableInput || go == null) return;
		if (currentTouch == null) Press(go, true);
		MouseOrTouch touch = currentTouch;
		if (touch.totalDelta == Vector2.zero) Notify(touch.pressed, "OnDragStart", null);
		touch.delta = delta;
		touch.totalDelta += delta;
		touch.pos += delta;
		lastEventPosition = touch.pos;
		if (touch.clickNotification == ClickNotification.Always) touch.clickNotification = ClickNotification.None;
		Notify(touch.pressed, "OnDrag", delta);
	}

	/// <summary>Ends a drag over go: OnDragEnd to the dragged object, OnDrop to go, then the release.</summary>
	public static void Drop(GameObject go)
	{
		if (currentTouch == null) return;
		GameObject dragged = currentTouch.pressed;
		hoveredObject = go;
		Notify(dragged, "OnDragEnd", null);
		if (go != null && go != dragged) Notify(go, "OnDrop", dragged);
		Press(dragged, false);
	}
}

/// <summary>Runs its onClick list when its object is clicked.</summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() { EventDelegate.Execute(onClick); }
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	protected State mState = State.Normal;

	public virtual void SetState(State state, bool instant) { mState = state; }
}

/// <summary>Runs its onClick list when clicked while enabled; disabling it also turns its collider off.</summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c != null ? c.enabled : mIsEnabled;
		}
		set
		{
			mIsEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>Sprite of the normal state, shown on the object's UISprite.</summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sp = GetComponent<UISprite>();
			if (sp != null && mState == State.Normal) sp.spriteName = value;
		}
	}

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
