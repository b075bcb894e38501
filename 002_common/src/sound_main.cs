/*
 * Plays a named sound effect through SoundManager; the component requires an AudioSource on the
 * same object.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class sound_main : MonoBehaviour 
{
	public AudioClip[] _clips;

	private void Start()
	{
	}

	private void Update()
	{

	}

	public void Play(string name)
	{
        // The name is placed under the Sound folder, so Play("click") asks for "Sound/click" as a
        // non-BGM sound.
        SoundManager.instance.Play(new SoundInfo()
        {
            soundName = string.Format("Sound/{0}", name),
            isBGM = false
        });
	}
}
