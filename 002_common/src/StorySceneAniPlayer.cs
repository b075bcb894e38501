/*
 * On enable, collects the clips on the Animation component and plays them one after another in a
 * coroutine. It then tells StorymodeManager to move on and destroys this object. Disabling the
 * object also destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animation))]
public class StorySceneAniPlayer : MonoBehaviour {

	Animation _ani; 
	/// <summary>
	/// Not cleared in OnEnable, so each enable adds the component's clips to the list again.
	/// </summary>
	List<AnimationClip > _lstClip = new List<AnimationClip>();

	public void OnEnable()
	{
		_ani = util.GetComponent<Animation>( gameObject );
		foreach( AnimationState a in _ani )
		{
			_lstClip.Add( a.clip );
		}

		// Stopping by name first keeps only one Co_Play running if OnEnable fires again.
		StopCoroutine( "Co_Play" );
		StartCoroutine( "Co_Play" );
	}

	IEnumerator Co_Play()
	{

		for( int i = 0; i < _lstClip.Count; i++ )
		{
			_ani.clip = _lstClip[ i ];
			_ani.Play();
				
			// Waits one frame at a time until the current clip has finished.
			while( _ani.isPlaying )					
				yield return null;
		}

		StorymodeManager.Instance.MoveNext();

		if( gameObject != null )
		{
			Destroy( gameObject );
		}
	}


	public void OnDisable()
	{
		if(  gameObject != null )
		{
			Destroy(  gameObject );
		}
	}
}
