/*
 * Drives one AudioSource in one of two modes, chosen by the SoundInfo it was last given. BGM loops
 * at volume 0.6, or 0 when SoundManager mutes BGM. It skips replaying the clip already current and
 * can wait for the previous track or fade out and in. Effects play with PlayOneShot from a
 * per-path clip cache, optionally after a delay. Callers must run Initialize before Play.
 * currentSound, _soundInfo and _audioList are the state shared by the play, wait, fade and clear
 * paths.
 */
using System.Collections;
using UnityEngine;
using GodLib;
using Ev;

/// <summary>
/// 큰 사운드(bgm, 보스)는 리소스 매니저에서 가져오지 않도록한다.
/// 리소스 매니저에서 특정시간 없으면 unload
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Sound : MonoBehaviour {
	/// <summary>
	/// Set only through Initialize; Play returns at once while it is null, and Clear resets it to
	/// null.
	/// </summary>
	public SoundInfo _soundInfo;
    /// <summary>
    /// The clip last started: the BGM path compares its name to skip a replay, and the waiting
    /// coroutines use its length.
    /// </summary>
    private AudioClip currentSound;

    /// <summary>
    /// 초기화시 기존 정보 복사
    /// </summary>
    /// <param name="soundInfo"></param>
    public void Initialize(SoundInfo soundInfo)
    {
		// A new object gets these six fields, so later changes to the caller's instance do not
		// reach this component.
		_soundInfo = new SoundInfo();
		_soundInfo.fadeDuration = soundInfo.fadeDuration;
		_soundInfo.isBGM = soundInfo.isBGM;
		_soundInfo.soundName = soundInfo.soundName;
		_soundInfo.isFadeOut = soundInfo.isFadeOut;
        _soundInfo.isNext = soundInfo.isNext;
        _soundInfo.waitSecond = soundInfo.waitSecond;
    }

    public AudioClip GetCurrentAudioClip()
    {
        return currentSound;
    }

    #region Unity Event
    // 수정(20.01.27) 2가지소리 0.5 계속남아하는 증상 code 초기화
    private System.Collections.Generic.Dictionary<string, AudioClip> _audioList = new System.Collections.Generic.Dictionary<string, AudioClip>();
    /// <summary>
    /// Caches per path. A Load result that is not an AudioClip is stored as null and returned from
    /// the cache until Clear empties it.
    /// </summary>
    public AudioClip AddAudioClip(string path)
    {
        if (_audioList.ContainsKey(path) == false)
        {
            var target = ResourceManager.Load(path) as AudioClip;
            _audioList.Add(path, target);
            return target;
        }
        else
            return _audioList[path];
    }
    //// 수정 -끝
    #endregion

    #region PlayBGM

    /// <summary>
    /// BGM을 재생한다.
    /// </summary>
    public void Play()
	{
        // With no SoundInfo the call is ignored.
        if(_soundInfo == null)
        {
            return;
        }
		if(_soundInfo.isBGM)
		{
            PlayBGM();
		}
        else
        {
            PlayEffectSound();
        }
	}

    private void PlayBGM()
    {
        // Loop and volume are set on every BGM request, even when the same clip is already current
        // and the method returns below.
        GetComponent<AudioSource>().playOnAwake = true;
        GetComponent<AudioSource>().loop = true;
        if (SoundManager.instance._MuteBGM == false)
        {
            // 0.6 is the BGM level throughout: FadeIn rises to it and FadeOut starts from it.
            GetComponent<AudioSource>().volume = 0.6f;
        }
        else
        {
            GetComponent<AudioSource>().volume = 0f;
        }

        // The prefix is removed before comparing, so soundName Sound/Title matches a current clip
        // named Title and nothing restarts.
        if (null != currentSound && _soundInfo.soundName.Replace("Sound/", string.Empty) == currentSound.name)
            return;

        #region 스테이지간 bgm 콜라붙는 문제
        // The clip is fetched through the manager's preload cache, and the switch waits in
        // PlayNextBGM.
        if (_soundInfo.isNext)
        {

            AudioClip targetSound = SoundManager.instance.PreLoadAudioClip(_soundInfo.soundName);
            if (null != targetSound)
            {
                // Started by name through CoroutineEx; Stop ends it by the same name.
                CoroutineEx.StartCoroutineEx(this, "PlayNextBGM", targetSound);
            }
            else
            {
                MLog.Log("PlayBGM targetSound null");
            }
            return;
        }
        #endregion

        // If something is already current, FadeOut runs and then starts FadeIn itself; otherwise
        // FadeIn runs directly. Both load the clip named in _soundInfo.
        if (_soundInfo.isFadeOut)
        {
            if (null != currentSound)
            {
                CoroutineEx.StartCoroutineEx(this, "FadeOut");
                return;
            }
            else
            {
                CoroutineEx.StartCoroutineEx(this, "FadeIn");
                return;
            }
        }

        if (null != currentSound)
        {
            GetComponent<AudioSource>().Stop();
        }

        // The hard switch stops the old clip and starts the new one at the volume set above.
        currentSound = SoundManager.instance.PreLoadAudioClip(_soundInfo.soundName);
        GetComponent<AudioSource>().clip = currentSound;
        GetComponent<AudioSource>().Play();
    }

    public IEnumerator PlayNextBGM(AudioClip targetSound)
    {
        // Waits the full length of the current clip, not the time left on it.
        if (null != currentSound)
            yield return new WaitForSeccond(currentSound.length);

        // These fade branches start FadeIn, which loads the clip from _soundInfo rather than using
        // targetSound.
        if (_soundInfo.isFadeOut)
        {
            if (null != currentSound)
            {
                CoroutineEx.StartCoroutineEx(this, "FadeOut");
                yield break;
            }
            else
            {
                CoroutineEx.StartCoroutineEx(this, "FadeIn");
                yield break;
            }
        }

        if (null != currentSound)
        {
            GetComponent<AudioSource>().Stop();
        }

        // currentSound still refers to the previous clip after this switch.
        GetComponent<AudioSource>().clip = targetSound;
        if (SoundManager.instance._MuteBGM == false)
        {
            GetComponent<AudioSource>().volume = 0.6f;
        }
        else
        {
            GetComponent<AudioSource>().volume = 0f;
        }
        GetComponent<AudioSource>().Play();
    }
	#endregion

	#region PlayEffect

    /// <summary>
    /// PlayOneShot lets overlapping effects on one source play together without replacing the
    /// source's clip.
    /// </summary>
    private void PlayEffectSoundImmediately(SoundInfo soundInfo)
    {
        if (_audioList.ContainsKey(soundInfo.soundName) == false)
        {
            currentSound = AddAudioClip(soundInfo.soundName);
        }
        else
        {
            currentSound = _audioList[soundInfo.soundName];
        }

        GetComponent<AudioSource>().PlayOneShot(currentSound);
    }

	public void PlayEffectSound()
	{
        // Any positive waitSecond or the isNext flag sends the sound through the delayed path.
        if (_soundInfo.isNext || _soundInfo.waitSecond > float.Epsilon)
            StartCoroutine("PlayNextSound", _soundInfo);
        else
            PlayEffectSoundImmediately(_soundInfo);
	}

    /// <summary>
    /// For example, with a 2 s clip current and waitSecond 0.5, the effect plays about 2.5 s later.
    /// The argument is the _soundInfo object at the time of the call, so a later Initialize does
    /// not change this wait.
    /// </summary>
    public IEnumerator PlayNextSound(SoundInfo soundInfo)
    {
        if (soundInfo.isNext)
        {
            if (currentSound != null)
            {
                // The source's own clip is used as the length only when no clip has been recorded
                // as current.
                yield return new WaitForSeconds(currentSound.length);
            }
            else if (GetComponent<AudioSource>().clip != null)
            {
                yield return new WaitForSeconds(GetComponent<AudioSource>().clip.length);
            }
        }

        yield return new WaitForSeconds(soundInfo.waitSecond);

        PlayEffectSoundImmediately(soundInfo);
    }

	#endregion

    #region Common
    /// <summary>
    /// 현재 소리 mute
    /// </summary>
    public void Mute()
    {
        // Mute sets 0 and UnMute sets 1, so an unmuted BGM source ends at 1 rather than 0.6.
        GetComponent<AudioSource>().volume = 0f;
    }

    /// <summary>
    /// 현재 소리 unmute
    /// </summary>
    public void UnMute()
    {
        GetComponent<AudioSource>().volume = 1f;
    }

    /// <summary>
    /// BGM을 정지한다.
    /// </summary>
    public void Stop(bool delPreLoad = false)
    {
        // When delPreLoad is true, the clip's entry in the manager's preload cache is also
        // removed.
        if (delPreLoad == true)
            SoundManager.instance.DeletePreLoadSound(_soundInfo.soundName);
        currentSound = null;
        GetComponent<AudioSource>().Stop();
        // Both pending waits are cancelled, so a delayed effect or queued BGM switch does not fire
        // after a stop.
        StopCoroutine("PlayNextSound");
        CoroutineEx.StopCoroutineEx(this, "PlayNextBGM");
    }
    #endregion

    #region Effect Sound
    /// <summary>
    /// Effect Sound를 일시정지한다.
    /// Loop는 지원하지 않는다.
    /// </summary>
    public void Pause()
    {
        GetComponent<AudioSource>().Pause();
    }
    /// <summary>
    /// Effect Sound를 재개한다.
    /// Loop는 지원하지 않는다.
    /// </summary>
    public void Resume()
    {
        GetComponent<AudioSource>().Play();
    }
    #endregion

    #region FadeAction
    public IEnumerator FadeIn()
    {
        // The clip starts silent and is assigned before the mute check, so a muted BGM still plays
        // at volume 0.
        GetComponent<AudioSource>().volume = 0f;
        currentSound = SoundManager.instance.PreLoadAudioClip(_soundInfo.soundName);
        GetComponent<AudioSource>().clip = currentSound;
        GetComponent<AudioSource>().Play();

        float t = 0f;

        if (SoundManager.instance._MuteBGM)
        {
            yield break;
        }

        while (t < 1f)
        {
            // t grows by deltaTime/fadeDuration; with fadeDuration 2 at 60 fps the rise takes
            // about 120 frames. A fadeDuration of 0 makes t infinite on the first frame, and Lerp
            // clamps it to full level.
            t += Time.deltaTime / _soundInfo.fadeDuration;
            GetComponent<AudioSource>().volume = Mathf.Lerp(0f, 0.6f, t);
            yield return null;
        }
    }

    public IEnumerator FadeOut()
    {
        // When muted, the fade-out is skipped and FadeIn swaps the clip at volume 0.
        if (SoundManager.instance._MuteBGM)
        {
            CoroutineEx.StartCoroutineEx(this, "FadeIn");
            yield break;
        }

        GetComponent<AudioSource>().volume = 0.6f;

        float t = 0f;

        while (t < 1f)
        {
            t += Time.deltaTime / _soundInfo.fadeDuration;
            GetComponent<AudioSource>().volume = Mathf.Lerp(0.6f, 0f, t);
            yield return null;
        }

        // The old clip stops only after the volume reaches 0; the new clip then fades in.
        GetComponent<AudioSource>().Stop();
        CoroutineEx.StartCoroutineEx(this, "FadeIn");
    }

    /// <summary>
    /// 사운드 정보 삭제
    /// </summary>
    public void Clear()
    {
        // Stops playback only if a clip is current, then drops the info and all cached effect
        // clips.
        if (null != currentSound)
        {
            GetComponent<AudioSource>().Stop();
            currentSound = null;
        }
		_soundInfo = null;

		_audioList.Clear();
    }
	#endregion
}
