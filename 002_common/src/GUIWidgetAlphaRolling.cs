/*
 * Alternates two widgets through their own TweenAlpha components in an endless sequence. Begin
 * looks up the tweens once and restarts the rolling coroutine; End stops it, sets each target's
 * active state, and leaves both fully opaque with their tweens disabled.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class GUIWidgetAlphaRolling : MonoBehaviour
{
	public UIWidget		_target1;
	public UIWidget		_target2;

	TweenAlpha			_tw1;
	TweenAlpha			_tw2;

	bool				_initialized = false;

	void InitComponent()
	{
		if (_target1 == null)
			return;

		if (_target2 == null)
			return;

		_tw1 = _target1.gameObject.GetComponent<TweenAlpha>();
		_tw2 = _target2.gameObject.GetComponent<TweenAlpha>();
	}

	void Inintialize()
	{
		// Lookup happens only once, so targets assigned after the first call are never picked up
		// and Begin keeps returning early.
		if(!_initialized)
		{
			InitComponent();
			_initialized = true;
		}
	}

	void OnEnable()
	{
		Inintialize();
	}

	public void Begin()
	{
		Inintialize();

		if (_tw1 == null || _tw2 == null)
			return;

		StopCoroutine("CoRollingDaypass");
		StartCoroutine("CoRollingDaypass");
	}

	public void End(bool enableTarget1, bool enableTarget2)
	{
		Inintialize();

		if (_target1 == null || _target2 == null)
			return;

		_target1.gameObject.SetActive(enableTarget1);
		_target2.gameObject.SetActive(enableTarget2);

		_tw1.enabled		= false;
		_tw2.enabled		= false;

		_target1.alpha		= 1f;
		_target2.alpha		= 1f;

		StopCoroutine("CoRollingDaypass");
	}

	IEnumerator CoRollingDaypass()
	{
		_target1.gameObject.SetActive(true);
		_target2.gameObject.SetActive(true);

		_tw1.ResetToBeginning();
		_tw2.ResetToBeginning();
		
		_tw1.enabled 		= false;
		_tw2.enabled 		= false;

		// The second tween starts halfway, so the opening pass is half as long. After it, each
		// loop runs tween one fully and then tween two fully, each polled every frame until its
		// factor reaches 1.
		_tw1.tweenFactor 	= 0f;
		_tw2.tweenFactor 	= 0.5f;		// 동시에 두개의 토너먼트를 비추는게 아니라 1번후 2번

		_tw2.PlayForward();

        while (_tw2.tweenFactor < 1f)
		{
			yield return null;
		}

		while(true)
		{
			_tw1.ResetToBeginning();
			_tw1.PlayForward();
			
			while (_tw1.tweenFactor < 1f)
			{
				yield return null;
			}

			_tw2.ResetToBeginning();
			_tw2.PlayForward();

	        while (_tw2.tweenFactor < 1f)
			{
				yield return null;
			}
		}
	}
}
