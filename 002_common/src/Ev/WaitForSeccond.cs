using System.Collections;
using UnityEngine;

namespace Ev
{
	/// <summary>
	/// Yielded from a coroutine: waits the given number of seconds.
	/// </summary>
	public class WaitForSeccond : IEnumerator
	{
		private float _seconds;
		private object _current = null;
		private bool _started = false;

		public WaitForSeccond(float seconds)
		{
			_seconds = seconds;
		}

		public object Current { get { return _current; } }

		public bool MoveNext()
		{
			if (_started)
				return false;

			_started = true;
			_current = new WaitForSeconds(_seconds);
			return true;
		}

		public void Reset()
		{
			_started = false;
			_current = null;
		}
	}
}
