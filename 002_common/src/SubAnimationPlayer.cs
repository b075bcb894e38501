/*
 * Plays a named clip on the assigned Animation, and does nothing when none is assigned.
 */
using UnityEngine;

public class SubAnimationPlayer : MonoBehaviour {
	
	//object animation
	public Animation objAnimation;
	
	public void PlayObjectAnimation(string animationName)
	{
		if (objAnimation != null)
		{
			objAnimation.Play(animationName);
		}
	}
}
