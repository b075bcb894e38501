/*
 * Pins the object to the world position it had in Start, restoring it in LateUpdate whenever no
 * UICamera input source is active.
 */
using UnityEngine;

public class FixObjectPostion : MonoBehaviour
{
	Vector3 _colliderOriginPos;

	void Start()
	{
		_colliderOriginPos = this.transform.position;
	}

	void LateUpdate()
	{
		if(!Application.isPlaying)
			return;
		
		if(UICamera.CountInputSources() > 0)
			return;
		
		if(this.transform.position != _colliderOriginPos)
		{
			this.transform.position = _colliderOriginPos;
		}
	}
}
