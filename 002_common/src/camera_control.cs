/*
 * Drives the orthographic main camera. Init must run first to find the camera, set its starting
 * size from the map width and screen shape, and derive the shrink speed. Once tracing is on,
 * Update shrinks the view toward _targetSize and follows _targetObj each frame. ZommIn and ZommOut
 * instead move and resize over a given time. processTargetPos clamps every target so the view
 * stays inside the map rectangle.
 */
using UnityEngine;
using System.Collections;

public class camera_control : MonoBehaviour 
{

	public GameObject _targetObj = null;
	public float _targetSize = 0.0f;
	public bool	_traceTarget = false;
	float _traceSpeed = 0.0f;
	GameObject _camObj = null;
	Camera _cam = null;
	Vector3 _camOriginPos = Vector3.zero;
	public float _camOriginSize = 0.0f;
	/// <summary>
	/// Half-extents of the map: processTargetPos keeps the view within -6.4 to 6.4 on x and -4.8 to
	/// 4.8 on y.
	/// </summary>
	Vector2 _mapSize = new Vector2(6.4f, 4.8f);
	Animation _camAnim = null;
	ingame_main _control = null;

	public IEnumerator DelayTrace(float time)
	{
		yield return new WaitForSeconds(time);
		_traceTarget = true;
	}
	
	void Update()
	{
		if(_traceTarget)
		{
			// 사이즈 변경
			if(_targetSize != 0 && _targetSize != _cam.orthographicSize)
			{
				// Size only decreases here. A target larger than the current size therefore snaps
				// in on the first frame, because the clamp below fires at once.
				_cam.orthographicSize -= Time.deltaTime * _traceSpeed;
				
				if(_cam.orthographicSize < _targetSize)
					_cam.orthographicSize = _targetSize;
			}
			
			// 위치 변경
			if(_targetObj != null)
			{
				Vector3 targetPos = _targetObj.transform.position;
				processTargetPos(ref targetPos, _cam.orthographicSize);
				
                _camObj.transform.localPosition = targetPos;
			}
		}
		
	}

    private void processTargetPos(ref Vector3 targetPos, float targetOrthographicSize)
    {
        // Orthographic size is half the view height, so size times aspect is half the width.
        // Example: size 3.6 on 1280x720 gives 6.4, so a target at x 1 is moved to x 0.
        float cameraWidth = (float)Screen.width / (float)Screen.height * targetOrthographicSize;
        if (_mapSize.x < targetPos.x + cameraWidth)
        {
            targetPos.x = _mapSize.x - cameraWidth;
        }
        else if(targetPos.x - cameraWidth < -_mapSize.x)
        {
            targetPos.x = cameraWidth - _mapSize.x;
        }

        if(_mapSize.y < targetPos.y + targetOrthographicSize)
        {
            targetPos.y = _mapSize.y - targetOrthographicSize;
        }
        else if(targetPos.y - targetOrthographicSize < -_mapSize.y)
        {
            targetPos.y = targetOrthographicSize - _mapSize.y;
        }

        // Keeps the camera's own depth, so following never moves it along z.
        targetPos.z = _camObj.transform.localPosition.z;
    }
	
	public void Init(ingame_main control)
	{
		_camObj = GameObject.Find("Main Camera");
		_cam = _camObj.GetComponent<Camera>();
		_camOriginPos = _camObj.transform.position;
		_control = control;
		
		if(util.isWideScreen())
            _camOriginSize = _mapSize.x * 720f / 1280f;
		else
			_camOriginSize = _mapSize.x * Screen.height / Screen.width;
		
		_cam.orthographicSize = _camOriginSize;
		// Shrink speed per second is 70% of the starting size; it is set only here, so
		// SetCameraSize does not change it.
		_traceSpeed = (_cam.orthographicSize * 0.7f);
		_camAnim = _camObj.GetComponent<Animation>();
	}
	
	/// <summary>
	/// Moves in a straight line and scales the size at rates that reach both in time seconds. While
	/// the size changes, the loop ends when the size reaches its target rather than by elapsed
	/// time. It then snaps to the exact position and size, which is all that happens when time is
	/// 0.
	/// </summary>
	IEnumerator ProcessZoom(Vector3 targetPos, float targetSize, float time)
	{
		if(time != 0)
		{
			Vector3 dir = targetPos - _camObj.transform.localPosition;
			dir.Normalize();
			float dis = Vector3.Distance(_camObj.transform.localPosition, targetPos);
			
			float moveSpeed = dis / time;
			float sizeSpeed = (targetSize - _cam.orthographicSize) / time;
			
			float elaspedTime = 0;
			while(true)
			{
				_camObj.transform.localPosition += moveSpeed * Time.deltaTime * dir;
				
				if(sizeSpeed == 0)
				{
					elaspedTime += Time.deltaTime;
					if(time <= elaspedTime)
						break;
				}
				else
				{
					_cam.orthographicSize += sizeSpeed * Time.deltaTime;
					
					if(sizeSpeed < 0)
					{
						if(_cam.orthographicSize <= targetSize)
							break;
					}
					else
					{
						if(_cam.orthographicSize >= targetSize)
							break;
					}
				}
				
				yield return null;
			}			
		}
		
		_camObj.transform.localPosition = targetPos;
		_cam.orthographicSize = targetSize;
	}
	
	// 줌인
	public IEnumerator ZommIn(float targetSize, float time)
	{
		// Uses the target's local position, whereas Update follows its world position.
		Vector3 targetPos = _targetObj.transform.localPosition;
        processTargetPos(ref targetPos, targetSize);
		yield return StartCoroutine(ProcessZoom(targetPos, targetSize, time));
	}
	
	// 줌아웃
	public IEnumerator ZommOut(float time = 0.0f)
	{
		// Returns to the position captured in Init and the current _camOriginSize.
		yield return StartCoroutine(ProcessZoom(_camOriginPos, _camOriginSize, time));
	}
	
	// 카메라 애니메이션 재생
	public void PlayAnim(string animName)
	{
		if(_camAnim != null)
			_camAnim.Play(animName);	
	}

    /// <summary>
    /// Only the MAT_COLORFUL map ability enlarges the view, by 15%. Each call multiplies again, so
    /// two calls give 1.3225 times the size.
    /// </summary>
    public void SetCameraSize()
    {
        if (_control.MapLogicInfo != null)
        {
            if (_control.MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_COLORFUL)
            {
                _camOriginSize *= 1.15f;
                _cam.orthographicSize = _camOriginSize;
            }
        }
    }
}
