/*
 * Defers Initialize calls on registered components. Register queues a component, and each static
 * Update call initializes every queued entry whose gameObject is non-null and removes it from the
 * queue. Null entries are removed without initialization.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitComponentHelper
{
	private static List<BaseInitComponent> _lstOnOff = new List<BaseInitComponent>();
	private static List<int> _lstWillRemove = new List<int>();

	public abstract class BaseInitComponent : MonoBehaviour
	{
		public abstract void Initialize();
	}

	private void OnApplicationQuit()
	{
		_lstWillRemove.Clear();
		_lstOnOff.Clear();
	}

	public static void Register(BaseInitComponent x)
	{
		_lstOnOff.Add(x);
	}

	public static void Update()
	{
		if (_lstWillRemove.Count > 0)
		{
			_lstWillRemove.Clear();
		}

		for(int i=0;i< _lstOnOff.Count; ++i)
		{
			if (_lstOnOff[i] == null)
			{
				_lstWillRemove.Add(i);
			}
			else if (_lstOnOff[i].gameObject != null)
			{
				_lstWillRemove.Add(i);
				_lstOnOff[i].Initialize();
			}
		}

		// Indices are removed from highest to lowest so that each removal leaves the positions
		// still to be removed unchanged.
		for(int i=_lstWillRemove.Count - 1;i>=0;--i)
		{
			_lstOnOff.RemoveAt(_lstWillRemove[i]);
		}
	}
}
