/*
 * Keeps one saved local position and scale for screens whose aspect is at or below _overAspect,
 * and another for wider screens. In Start, Refresh applies the stored pair when the mode differs
 * from the last saved one; otherwise it saves the current transform into that mode's pair.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AspectHelper : MonoBehaviour
{
	public float _overAspect = 1.3666667f;
	public float _curAspect;
	
	public bool _isOver;
	public bool _commonToOver;
	public bool _overToCommon;
	
	public Vector3 _overPos = Vector3.one * float.MaxValue;
	public Vector3 _overScale;
	public Vector3 _commonPos;
	public Vector3 _commonScale;
	
	Transform _tr;
	
	void Start()
	{
		_tr = this.transform;
		
		// The MaxValue sentinel marks slots that were never captured, so the first run copies the
		// current transform into both.
		if(_overPos == Vector3.one * float.MaxValue)
		{
			_overPos = _tr.localPosition;
			_overScale = _tr.localScale;
			
			_commonPos = _tr.localPosition;
			_commonScale = _tr.localScale;
		}
		
		Refresh();
	}
	
	void SetPos()
	{
		if(_isOver)
		{
			_tr.localPosition = _overPos;
			_tr.localScale = _overScale;
		}
		else
		{
			_tr.localPosition = _commonPos;
			_tr.localScale = _commonScale;
		}
	}
	
	void SavePos()
	{
		if(_isOver)
		{
			_overPos = _tr.localPosition;
			_overScale = _tr.localScale;
		}
		else
		{
			_commonPos = _tr.localPosition;
			_commonScale = _tr.localScale;
		}
	}
	
	void Refresh()
	{
		_curAspect = (float)Screen.width / (float)Screen.height;

		bool prev = _isOver;
		
		// Example: 1024x768 gives 1.333, which is at or below 1.3666667, so the over pair is used;
		// 1920x1080 gives 1.778 and uses the common pair.
		_isOver = _overAspect >= _curAspect;
		
		if(_isOver == prev)
		{
			SavePos();
		}
		else
		{
			SetPos();
		}
	}
}
