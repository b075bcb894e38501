/*
 * Moves a float from a start toward an end value over frames and passes each step to a callback.
 * Play resets the state and restarts the coroutine, and an inactive object gets the end value at
 * once.
 */
using UnityEngine;
using System.Collections;
using System;
using GodLib;

/// <summary>
/// Value smooth uptading
/// </summary>
public class SmoothVal : MonoBehaviour
{
	Action<float> _cb; // Callback method which receive value

	public float _addVal;
	float	_startVal;
	float	_endVal;
	float	_accel;

	public void Play(Action<float> cb, float addVal, float startVal, float endVal, float accel = 0f)
	{
		_cb = cb;
		_addVal = addVal;
		_startVal = startVal;
		_endVal = endVal;
		_accel = accel;

		if (!gameObject.activeInHierarchy) {
			_cb(endVal);
			return;
		}
		StopCoroutine ("CoUpdate");
		StartCoroutine ("CoUpdate");
	}

	public void Stop()
	{
		StopCoroutine ("CoUpdate");
	}

	IEnumerator CoUpdate()
	{
		float curVal = _startVal;

		while (true) {
			if (_cb != null)
				_cb (curVal);

			yield return null;

			_addVal += _accel * Time.deltaTime;
			curVal += _addVal * Time.deltaTime;

			// The sign of the current speed picks the side to clamp, so the value lands exactly on
			// _endVal and the loop ends; for example, start 0, end 10 and speed 5 reach 10 after
			// about two seconds.
			if (_addVal > 0) {
				curVal = Mathf.Min (_endVal, curVal);
			} else {
				curVal = Mathf.Max (_endVal, curVal);
			}

			if (curVal == _endVal) {
				if( _cb != null )
					_cb( curVal );

				break;
			}
		}
	}
}
