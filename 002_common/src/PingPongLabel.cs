/*
 * Scrolls a label that is wider than its panel's clip region back and forth, pausing at each end
 * for _PingPongDelay seconds. OnEnable aligns the label's left edge inside the clip and restarts
 * CoUpdate. That coroutine moves the label every frame at _Speed units per second.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof(UIPanel) )]
public class PingPongLabel : MonoBehaviour 
{
	public UILabel _Label;
	public float _Speed = 20.0f;
	public float _PingPongDelay = 0.3f;
	public float _Padding = 4.0f;

	enum DIRECTION
	{
		TOLEFT,
		TORIGHT
	}

	UIPanel _panel;
	DIRECTION _direcition;

	float _labelLeftPos { get { return _Label.transform.localPosition.x - _Label.width / 2.0f; } }
	float _labelRightPos { get { return _Label.transform.localPosition.x + _Label.width / 2.0f; } }
	float _clipLeftPos { get { return _panel.baseClipRegion.x - _panel.baseClipRegion.z / 2.0f;} }
	float _clipRightPos { get { return _panel.baseClipRegion.x + _panel.baseClipRegion.z / 2.0f; } }
	/// <summary>
	/// baseClipRegion holds the centre x in x and the width in z, so this is true only when the
	/// label is wider than the clip.
	/// </summary>
	bool _isOverClip { get { return _Label.width - _panel.baseClipRegion.z > 0.0f; } }


	void OnEnable()
	{
		_panel = GetComponent<UIPanel>();
		_direcition = DIRECTION.TOLEFT;

		// 절대 하단 1번은 강제로 리셋해준다.
		if( _isOverClip )
		{
			Vector3 newPos = _Label.transform.localPosition;
			// With a clip centred at 0 and 200 wide and a label 300 wide, x becomes -100 + 150 + 4
			// = 54, which puts the left edge at -96.
			newPos.x = _clipLeftPos + _Label.width / 2.0f + _Padding;
			_Label.transform.localPosition = newPos;
		}

		util.GetOrAddComponent< PropertyDebug >( gameObject ).Init( this );

		StopCoroutine( "CoUpdate" );
		StartCoroutine( "CoUpdate" );
	}

	IEnumerator CoUpdate()
	{
		if( _Label == null )
			yield break;

		while(true)
		{
			if( _isOverClip == false )
			{
				yield return null;
				continue;
			}
			float moveVal = Time.deltaTime * _Speed;
			if( _direcition == DIRECTION.TOLEFT )
				moveVal *= -1.0f;

			Vector3 newPos = _Label.transform.localPosition;
			newPos.x += moveVal;

			// 돌아가도록
			if( _direcition == DIRECTION.TOLEFT )
			{
				// Moving left ends once the label's right edge plus padding is inside the clip's
				// right edge.
				if( _clipRightPos >= _labelRightPos + _Padding )
				{
					_direcition = DIRECTION.TORIGHT;
					yield return new WaitForSeconds( _PingPongDelay );
				}
			}
			else if (_direcition == DIRECTION.TORIGHT)
			{
				if( _clipLeftPos <= _labelLeftPos - _Padding )
				{
					_direcition = DIRECTION.TOLEFT;
					yield return new WaitForSeconds( _PingPongDelay );
				}
			}

			_Label.transform.localPosition = newPos;

			yield return null;
		}

	}
}
