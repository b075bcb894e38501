/*
 * Plays a one-shot sound when a listed animation clip starts on the sibling Animation component,
 * using a per-entry state cycle. STOP moves to START when the clip is seen playing, and that move
 * plays the sound. START moves to PLAY on the next frame, and PLAY returns to STOP once the clip
 * stops. A clip therefore sounds once per playback rather than every frame. OnEnable resets every
 * entry to STOP and caches the Animation that Update polls.
 */
using GodLib;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationAttatchSound : MonoBehaviour
{
    public AnimationAttatchSoundData[] _soundDatas;

    private Animation _ani;

    private void OnEnable()
    {
        if (this._soundDatas == null)
        {
            return;
        }
        for (int i = 0; i < this._soundDatas.Length; i++)
        {
            this._soundDatas[i]._state = AnimationAttatchSoundData.STATE.STOP;
        }
        this._ani = util.GetComponent<Animation>(base.gameObject);
    }

    private void Update()
    {
        if (this._soundDatas == null)
        {
            return;
        }
        if (this._ani == null)
        {
            return;
        }
        for (int i = 0; i < this._soundDatas.Length; i++)
        {
            if (this._soundDatas[i]._state == AnimationAttatchSoundData.STATE.STOP)
            {
                // Each entry needs both _animationClip and _soundClip assigned, since their names
                // are read without a null check.
                if (this._ani.IsPlaying(this._soundDatas[i]._animationClip.name))
                {
                    this._soundDatas[i]._state = AnimationAttatchSoundData.STATE.START;
                    MLog.Log("Update:PlaySound");
                    SoundInfo info = new SoundInfo
                    {
                        soundName = string.Format("Sound/{0}", this._soundDatas[i]._soundClip.name),
                        isBGM = false
                    };
                    SoundManager.instance.Play(info);
                }
            }
            else
            {
                if (this._soundDatas[i]._state == AnimationAttatchSoundData.STATE.START)
                {
                    this._soundDatas[i]._state = AnimationAttatchSoundData.STATE.PLAY;
                    continue;
                }
                if (this._soundDatas[i]._state == AnimationAttatchSoundData.STATE.PLAY)
                {
                    if (!this._ani.IsPlaying(this._soundDatas[i]._animationClip.name))
                    {
                        this._soundDatas[i]._state = AnimationAttatchSoundData.STATE.STOP;
                    }
                }
            }
        }
    }
}
