/*
 * Eases _CurVal toward a target each frame with a spring, limiting each step to _MaxDiff per
 * second. Setting the target enables the component, and Update disables it and calls _OnFinished
 * once the value is within _MinDiff.
 */
using UnityEngine;

public class SpringVal : MonoBehaviour
{
    public float _Strength = 10;
    public float _MinDiff = 0.001f;
    public float _MaxDiff = float.MaxValue;
    public bool _ImmediatelyMoveIfTargetValLessThanCurVal = true;
    public float _TargetVal
    {
        get { return _targetVal; }
        set
        {
            _targetVal = value;
            enabled = true;

            // With this flag set, a lower target is reached at once, so only increases are
            // animated.
            if (_targetVal < _CurVal && _ImmediatelyMoveIfTargetValLessThanCurVal)
                _CurVal = _targetVal;
        }
    }
    public float _CurVal;

    float _cacheCurVal;
    float _cacheDiff;
    float _targetVal;

    public delegate void OnFinished();
    public OnFinished _OnFinished;

    void Update()
    {
        _cacheCurVal = NGUIMath.SpringLerp(_CurVal, _TargetVal, _Strength, Time.deltaTime);
        _cacheDiff = Mathf.Abs(_cacheCurVal - _CurVal);

        // A spring step larger than the per-frame limit is replaced by a fixed move of _MaxDiff *
        // deltaTime, clamped so it never passes the target.
        if (_cacheDiff > _MaxDiff * Time.deltaTime)
        {
            if (_CurVal < _targetVal)
            {
                _CurVal += _MaxDiff * Time.deltaTime;
                _CurVal = Mathf.Min(_CurVal, _targetVal);
            }
            else
            {
                _CurVal -= _MaxDiff * Time.deltaTime;
                _CurVal = Mathf.Max(_CurVal, _targetVal);
            }
        }
        else
        {
            _CurVal = _cacheCurVal;
        }

        if (_MinDiff >= Mathf.Abs(_TargetVal - _CurVal))
        {
            _CurVal = _TargetVal;
            enabled = false;

            if (_OnFinished != null)
                _OnFinished();
        }
    }

    public void Reset()
    {
        _CurVal = _TargetVal = 0;
        enabled = false;
    }
}
