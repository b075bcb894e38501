using System;
using System.Collections;

namespace Ev
{
	/// <summary>
	/// Yielded from a coroutine: waits, frame by frame, until the condition returns true.
	/// </summary>
	public class WaitForCondition : IEnumerator
	{
		private Func<bool> _condition;

		public WaitForCondition(Func<bool> condition)
		{
			_condition = condition;
		}

		public object Current { get { return null; } }

		public bool MoveNext()
		{
			return !_condition();
		}

		public void Reset()
		{
		}
	}
}
