using UnityEngine;
using System.Collections;
using System;
/// <summary>
/// 사용처에서 Update를 체크하는게 아니라 Timer가 UI를 갱신한다.
/// </summary>
public class Timer : MonoBehaviour {

	Action<string> _cb;
	float _intervalSec;
	double _remainSec;
	
	public void SetTimer(long remainSec, Action<string> cb )
	{
		_cb = cb;
		_remainSec = remainSec;
		_intervalSec = 1.0f;
		
		StopCoroutine("CoUpdate");
		StartCoroutine("CoUpdate");
	}
	
	public void SetTimer(long remainSec, float intervalSec, Action<string> cb )
	{
		_remainSec = remainSec;
		_intervalSec = intervalSec;
		_cb = cb;
		
		StopCoroutine("CoUpdate");
		StartCoroutine("CoUpdate");
	}
	
	IEnumerator CoUpdate()
	{
		// The value is clamped so the display never shows a negative count.
		_remainSec = Math.Max( 0, _remainSec);
		
		while(true)
		{
			// The first call runs at once. Later calls come after each interval, counting down the
			// interval's length per tick; a part second shows as a whole one.
			string strTime = StringManager.Instance().TimeToStr((long)Math.Ceiling(_remainSec), true);
			
			if( _cb != null )
				_cb( strTime );
			
			yield return new WaitForSeconds( _intervalSec );
			_remainSec -= _intervalSec;
			_remainSec = Math.Max( 0, _remainSec);
		}
	}
}
