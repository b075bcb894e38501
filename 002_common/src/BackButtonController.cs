using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using GodLib;

/// <summary>
/// Keeps, as a stack, the screens and popups that handle the back key, each with the name of its
/// handler method. On the back key the topmost live entry is taken off the stack and its handler is
/// called; a handler that keeps its popup open registers again with SetComponentEvent.
/// </summary>
public class BackButtonController : MonoBehaviour
{
	private class ComponentEvent
	{
		public MonoBehaviour component;
		public GameObject go;
		public string methodName;
		public float delay;
		public EventDelegate.Parameter param;
	}

	private static BackButtonController s_Instance = null;
	public static BackButtonController instance
	{
		get
		{
			if (!s_Instance)
			{
				s_Instance = FindObjectOfType(typeof(BackButtonController)) as BackButtonController;
				if (!s_Instance)
				{
					s_Instance = new GameObject("BackButtonController").AddComponent(typeof(BackButtonController)) as BackButtonController;
					DontDestroyOnLoad(s_Instance);
				}
			}

			return s_Instance;
		}
	}

	private List<ComponentEvent> _lstEvent = new List<ComponentEvent>();

	/// <summary>
	/// While set, the back key does nothing (during animations, scene changes and the like).
	/// </summary>
	public bool Wait = false;

	public void Init()
	{
		_lstEvent.Clear();
		Wait = false;
	}

	/// <summary>
	/// Puts component on top of the stack with this handler, moving it there if it was already
	/// registered. delay is the wait in seconds between the key and the call; param is passed to a
	/// handler that takes one argument.
	/// </summary>
	public void AddComponentEvent(MonoBehaviour component, string methodName, float delay = 0f, EventDelegate.Parameter param = null)
	{
		AddEvent(component, null, methodName, delay, param);
	}

	/// <summary>
	/// The entry counts only while go is active, so a sub-popup of a screen can take the key while it
	/// is shown. The handler receives go.
	/// </summary>
	public void AddComponentEvent(MonoBehaviour component, GameObject go, string methodName)
	{
		AddEvent(component, go, methodName, 0f, null);
	}

	/// <summary>
	/// Changes the handler of component where it stands in the stack, or puts it on top when it is
	/// not registered (any more).
	/// </summary>
	public void SetComponentEvent(MonoBehaviour component, string methodName, float delay = 0f, EventDelegate.Parameter param = null)
	{
		if (component == null)
			return;

		ComponentEvent evt = _lstEvent.Find(x => x.component == component && x.go == null);
		if (evt == null)
		{
			AddEvent(component, null, methodName, delay, param);
			return;
		}

		evt.methodName = methodName;
		evt.delay = delay;
		evt.param = param;
	}

	private void AddEvent(MonoBehaviour component, GameObject go, string methodName, float delay, EventDelegate.Parameter param)
	{
		if (component == null || string.IsNullOrEmpty(methodName))
			return;

		_lstEvent.RemoveAll(x => x.component == component && x.go == go);

		ComponentEvent evt = new ComponentEvent();
		evt.component = component;
		evt.go = go;
		evt.methodName = methodName;
		evt.delay = delay;
		evt.param = param;
		_lstEvent.Add(evt);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackKey();
		}
	}

	/// <summary>
	/// Destroyed entries are dropped; hidden ones are passed over but kept, for when they show again.
	/// </summary>
	private void OnBackKey()
	{
		if (Wait)
			return;

		for (int i = _lstEvent.Count - 1; i >= 0; --i)
		{
			ComponentEvent evt = _lstEvent[i];
			if (evt.component == null)
			{
				_lstEvent.RemoveAt(i);
				continue;
			}

			GameObject target = evt.go != null ? evt.go : evt.component.gameObject;
			if (target.activeInHierarchy == false)
				continue;

			_lstEvent.RemoveAt(i);

			if (evt.delay > 0f)
				StartCoroutine(CoCall(evt));
			else
				Call(evt);

			return;
		}
	}

	private IEnumerator CoCall(ComponentEvent evt)
	{
		yield return new WaitForSeconds(evt.delay);
		Call(evt);
	}

	private void Call(ComponentEvent evt)
	{
		if (evt.component == null)
			return;

		MethodInfo method = CoroutineEx.FindMethod(evt.component.GetType(), evt.methodName);
		if (method == null)
		{
			MLog.LogError(string.Format("BackButtonController: {0} has no method {1}", evt.component.GetType().Name, evt.methodName));
			return;
		}

		object[] args = null;
		int paramCount = method.GetParameters().Length;
		if (paramCount > 0)
		{
			args = new object[paramCount];
			if (evt.param != null)
				args[0] = evt.param.obj;
			else if (evt.go != null)
				args[0] = evt.go;
		}

		method.Invoke(evt.component, args);
	}
}
