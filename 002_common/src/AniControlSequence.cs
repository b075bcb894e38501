/*
 * Plays every configured clip one after another on the attached Animation, either directly or on
 * the next Update after _Play is set, which ActiveAndPlay does after activating the object.
 */
using UnityEngine;
using System.Collections;

public class AniControlSequence : AniControlBase 
{
	public bool _Play;

	private void Awake()
	{
	}

	private void Update()
	{
		if (false == _Play)
			return;

		Play();
		_Play = false;
	}


	public override void Initialize()
	{
	}

	public override void Play()
	{
		// Stopping first clears any earlier queue, so a replay starts from the first clip.
		Stop();
		Initialize();

		IEnumerator arrIter = _arrAnimation.GetEnumerator();

		while (arrIter.MoveNext())
		{
			AniControlInfo aniInfo = arrIter.Current as AniControlInfo;
			GetComponent<Animation>().PlayQueued(aniInfo._aniClip.name, QueueMode.CompleteOthers); 
		}
	}

	public override void Stop()
	{
		GetComponent<Animation>().Stop();
	}

	public void ActiveAndPlay()
	{
		gameObject.SetActive(true);
		_Play = true;
	}
}
