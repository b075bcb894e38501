/*
 * Wraps Unity's Debug logging with a frame-count and realtime prefix and a LogEnable switch that
 * starts off. Each message is formatted first and, when ExceptionManager's _AppendDebugLog is set,
 * kept in a 40-entry queue even while output is off. Turning LogEnable on replays that queue.
 * LogCritical also hands each message and its stack trace to ExceptionManager whatever LogEnable
 * says.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Text;
using System.Collections.Generic;

public class MLog
{
	const int _maxQueueCount = 40;
	
	private static bool _logEnable = false;
	public static bool LogEnable
	{
		get { return _logEnable; }
		set
		{
			if (_logEnable != value)
			{
				_logEnable = value;

				if (_logEnable)
				{
					// Iterates a copy because each Log call enqueues into _QueueLog, and changing
					// a Queue during foreach throws; replayed entries get a second stamp, e.g.
					// "[500:9.876] [10:1.234] hi".
					Queue<string> q = new Queue<string>(_QueueLog);
					foreach (string item in q)
					{
						Log(item);
					}
				}
			}
		}
	}
	private static bool _useFrameCount = true;
	private static StringBuilder _sb = new StringBuilder();
	
	public static Queue<string> _QueueLog = new Queue<string>();

	private static string MakeLog(object message)
	{
		_sb.Length = 0;

		if (_useFrameCount)
		{
			// Example: frame 120 at 2.5 seconds gives "[120:2.500] message".
			_sb.AppendFormat("[{0}:{1:.000}] {2}", Time.frameCount, Time.realtimeSinceStartup, message);
		}
		else
		{
			_sb.Append(message);
		}

		if (Application.isPlaying && ExceptionManager.Instance()._AppendDebugLog)
		{
			// Drops the oldest entry so the queue keeps at most 40.
			if (_QueueLog.Count >= _maxQueueCount)
			{
				_QueueLog.Dequeue();
			}

			_QueueLog.Enqueue(_sb.ToString());
		}

		return _sb.ToString();
	}

	// Shortcut to: Debug.Log
	public static void Log(object message)
	{
		string msg = MakeLog(message);
		if (!LogEnable)
			return;

		Debug.Log(msg);
	}

	// Shortcut to: Debug.Log
	public static void Log(object message, UnityEngine.Object context)
	{
		string msg = MakeLog(message);
		if (!LogEnable)
			return;

		Debug.Log(msg, context);
	}

	// Shortcut to: Debug.LogError
	public static void LogError(object message)
	{	
		string msg = MakeLog(message);
		if (!LogEnable)
			return;

		Debug.LogError(msg);
	}

	// Shortcut to: Debug.LogError
	public static void LogError(object message, UnityEngine.Object context)
	{	
		string msg = MakeLog(message);
		if (!LogEnable)
			return;

		Debug.LogError(msg, context);
	}

	// Shortcut to: Debug.LogWarning
	public static void LogWarning(object message)
	{
		string msg = MakeLog(message);
		if (!LogEnable)
			return;

		Debug.LogWarning(msg);
	}

	// Shortcut to: Debug.LogWarning
	public static void LogWarning(object message, UnityEngine.Object context)
	{
		string msg = MakeLog(message);
		if (!LogEnable)
			return;

		Debug.LogWarning(msg, context);
	}

	public static void LogCritical(object message)
	{
		string msg = MakeLog(message);
		string stackTrace = StackTraceUtility.ExtractStackTrace();
		// Removes the first line of the trace; with no newline, IndexOf returns -1 and the whole
		// trace is kept.
		stackTrace = stackTrace.Substring(stackTrace.IndexOf("\n") + 1);

		ExceptionManager.Instance().WriteCriticalLog(msg, stackTrace);

		if (!LogEnable)
			return;

		Debug.LogError(msg); // 다른 곳에서 클리티컬 로그가 서버로 올라가는지 알기 쉽도록 위해 일반 로그와 구분을 둠	
	}
}
