using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts a MonoBehaviour's coroutine method by name and remembers it per behaviour and name, so it
/// can be asked about (IsCoroutineEx) and stopped one by one or all together.
/// </summary>
public static class CoroutineEx
{
	private class Entry
	{
		public Coroutine coroutine;
		public Action onStopped;
	}

	private static Dictionary<MonoBehaviour, Dictionary<string, Entry>> _dicRunning = new Dictionary<MonoBehaviour, Dictionary<string, Entry>>();

	/// <summary>
	/// param is the method's argument, or its argument list when it is an object[]. A coroutine of
	/// the same name already running on mb is stopped first. onFinished runs when the method ends by
	/// itself, onStopped when StopCoroutineEx or StopAllCoroutineEx ends it.
	/// </summary>
	public static Coroutine StartCoroutineEx(this MonoBehaviour mb, string methodName, object param = null, Action onFinished = null, Action onStopped = null)
	{
		if (mb == null || string.IsNullOrEmpty(methodName))
			return null;

		MethodInfo method = FindMethod(mb.GetType(), methodName);
		if (method == null)
		{
			Debug.LogError(string.Format("CoroutineEx: {0} has no method {1}", mb.GetType().Name, methodName));
			return null;
		}

		object[] args = null;
		if (param is object[])
			args = (object[])param;
		else if (param != null)
			args = new object[] { param };
		else if (method.GetParameters().Length > 0)
			args = new object[method.GetParameters().Length];

		IEnumerator routine = method.Invoke(mb, args) as IEnumerator;
		if (routine == null)
			return null;

		StopCoroutineEx(mb, methodName);

		Dictionary<string, Entry> dic;
		if (!_dicRunning.TryGetValue(mb, out dic))
		{
			dic = new Dictionary<string, Entry>();
			_dicRunning.Add(mb, dic);
		}

		Entry entry = new Entry();
		entry.onStopped = onStopped;
		dic[methodName] = entry;
		entry.coroutine = mb.StartCoroutine(Run(mb, methodName, entry, routine, onFinished));
		return entry.coroutine;
	}

	public static void StopCoroutineEx(this MonoBehaviour mb, string methodName)
	{
		Dictionary<string, Entry> dic;
		if (mb == null || !_dicRunning.TryGetValue(mb, out dic))
			return;

		Entry entry;
		if (!dic.TryGetValue(methodName, out entry))
			return;

		dic.Remove(methodName);
		if (entry.coroutine != null)
			mb.StopCoroutine(entry.coroutine);
		if (entry.onStopped != null)
			entry.onStopped();
	}

	public static void StopAllCoroutineEx(this MonoBehaviour mb)
	{
		Dictionary<string, Entry> dic;
		if (mb == null || !_dicRunning.TryGetValue(mb, out dic))
			return;

		List<string> names = new List<string>(dic.Keys);
		for (int i = 0; i < names.Count; ++i)
			StopCoroutineEx(mb, names[i]);

		_dicRunning.Remove(mb);
	}

	public static bool IsCoroutineEx(this MonoBehaviour mb, string methodName)
	{
		Dictionary<string, Entry> dic;
		if (mb == null || !_dicRunning.TryGetValue(mb, out dic))
			return false;

		return dic.ContainsKey(methodName);
	}

	/// <summary>
	/// Whether any coroutine started through CoroutineEx is still running on mb.
	/// </summary>
	public static bool IsCoroutineEx(this MonoBehaviour mb)
	{
		Dictionary<string, Entry> dic;
		if (mb == null || !_dicRunning.TryGetValue(mb, out dic))
			return false;

		return dic.Count > 0;
	}

	private static IEnumerator Run(MonoBehaviour mb, string methodName, Entry entry, IEnumerator routine, Action onFinished)
	{
		while (routine.MoveNext())
			yield return routine.Current;

		Dictionary<string, Entry> dic;
		if (_dicRunning.TryGetValue(mb, out dic) && dic.ContainsKey(methodName) && dic[methodName] == entry)
		{
			dic.Remove(methodName);
			if (dic.Count == 0)
				_dicRunning.Remove(mb);
		}

		if (onFinished != null)
			onFinished();
	}

	// The method of that name on the type or a base type, public or not (also BackButtonController's handlers).
	internal static MethodInfo FindMethod(Type type, string methodName)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null; t = t.BaseType)
		{
			MethodInfo method = t.GetMethod(methodName, flags);
			if (method != null)
				return method;
		}
		return null;
	}
}
