/*
 * Abstract base for controllers that play the serialized clip list on the required Animation
 * component.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public abstract class AniControlBase : MonoBehaviour
{
	public AniControlInfo[] _arrAnimation;

	
	public abstract void Initialize();

	public abstract void Play();

	public abstract void Stop();
}

[System.Serializable]
public class AniControlInfo 
{
	public AnimationClip _aniClip;
}
