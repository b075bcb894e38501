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
		private bool _started = false;

		public WaitForSeccond(float seconds)
		{
			_seconds = seconds;
		}

		public object Current { get { return new WaitForSeconds(_seconds); } }

		public bool MoveNext()
		{
			if (_started)
				return false;

			_started = true;
			return true;
		}

		public void Reset()
		{
			_started = false;
		}
	}
}
