/*
 * Turns a single-finger swipe into direction callbacks. The first Moved or Stationary frame
 * records the start point in screen-normalized coordinates. The Ended or Canceled frame compares
 * the end point with it and reports each axis that moved by at least _triggerCondition.
 */
using UnityEngine;

public class DragEventReceiver : MonoBehaviour {

	// 이벤트 델리게이트
	[System.NonSerialized]
	public System.Action<DIRECTION> _cbDrag = null;
	
	// 이벤트 리시브 조건
	[System.NonSerialized]
	public float _triggerCondition = 0.1f;
	
	bool _isDragging = false;
	
	Vector3 _dragStartPos = Vector3.zero;
	
	// 방향
	public enum DIRECTION
	{
		TOLEFT,
		TORIGHT,
		TOUP,
		TODOWN,
	};
	
	void OnEnable()
	{
		_isDragging = false;
	}

	void Update () {
		// Frames with zero or several touches are ignored and leave the drag state unchanged.
		if (Input.touchCount == 1) {

			switch (Input.GetTouch(0).phase) {
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				OnDragBegin(Input.GetTouch (0).position);
				break;
				
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				OnDragEnd(Input.GetTouch(0).position);
				break;
			}
		}
	}

	// start
	void OnDragBegin(Vector3 touchPos)
	{
		if(_isDragging == false)
		{
			_dragStartPos.x = touchPos.x / Screen.width;
			_dragStartPos.y = touchPos.y / Screen.height;
			
			_isDragging = true;
		}
	}

	// end
	void OnDragEnd(Vector3 touchPos)
	{
		bool wasDragging = _isDragging;
		_isDragging = false;

		if(!wasDragging || _cbDrag == null)
			return;

		float newX = touchPos.x / Screen.width;
		float newY = touchPos.y / Screen.height;
		
		// 왼쪽
		if(_dragStartPos.x - newX >= _triggerCondition)
		{
			_cbDrag(DIRECTION.TOLEFT);
		}
		// 오른쪽
		else if(newX - _dragStartPos.x >= _triggerCondition)
		{
			_cbDrag(DIRECTION.TORIGHT);
		}
		
		// 아래쪽
		if(_dragStartPos.y - newY >= _triggerCondition)
		{
			_cbDrag(DIRECTION.TODOWN);
		}
		// 위
		else if(newY - _dragStartPos.y >= _triggerCondition)
		{
			_cbDrag(DIRECTION.TOUP);
		}
	}
}
