/*
 * Holds serializable settings that pair a sound clip with a delay, and optionally with an
 * animation clip and a playback state.
 */
using UnityEngine;

[System.Serializable]
public struct AttachSoundData
{
    public float _delayTime;
    public AudioClip _soundClip;
}

[System.Serializable]
public struct AnimationAttatchSoundData
{
    public enum STATE
    {
        STOP,
        START,
        PLAY,
    }
    public STATE _state;
    public float _delayTime;
    public AnimationClip _animationClip;
    public AudioClip _soundClip;
}
