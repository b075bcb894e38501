/*
 * A lazily created, scene-surviving manager that owns two Sound children: one for BGM and one for
 * all other sounds. It also keeps looping effect AudioSources keyed by name and a cache of
 * preloaded clips. Mute flags go through property setters that push volume to the children. Play
 * routes a SoundInfo by its isBGM flag: BGM is skipped when the name matches the current one, and
 * voice lines have their folder rewritten for the language. The Sound components call back into
 * instance for mute state and preloaded clips.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GodLib;

/// <summary>
/// 사운드 plist read From 테이블(자료구조 어떻게 할것인가)
/// sound 용 plist 따로 만들어서 어드레싱은 id로 사용한다.(특히 매력도)
/// 사운드 매니저에서 bgm, 시스템사운드 관리
/// 다른 곳에서는 읽어와서 플레이하는 식으로
/// 
/// 프레임 드롭이 생김
/// 큰 사운드(bgm, 보스)는 리소스 매니저에서 가져오지 않도록한다.
/// 리소스 매니저에서 특정시간 없으면 unload
/// 
/// 옵션창에서 제거
/// </summary>
public class SoundManager : MonoBehaviour
{
	#region Singleton instance container(20.10.06 new)
	/// <summary>
	/// Assigned only by the getter below.
	/// </summary>
	static SoundManager _instance = null;
	/// <summary>
	/// The first access builds a GameObject that survives scene loads and adds this component to
	/// it. Awake runs inside AddComponent, so the BGM and effect children exist before instance
	/// returns.
	/// </summary>
	public static SoundManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject sound = new GameObject();
				sound.name = "SoundManagerContainer";
				DontDestroyOnLoad(sound);
				_instance = sound.AddComponent(typeof(SoundManager)) as SoundManager;
			}
			return _instance;
		}
	}
	#endregion

	// 배경음
	private Sound _bgmSound;
	// 배경음이 아닌 모든 사운드
	private Sound _effectSound;
	/// <summary>
	/// Both mute flags start false until CheckPlayerPrefs or a setter changes them.
	/// </summary>
	private bool _muteBGM = false;
	private bool _muteEffectSound = false;
	// BGM이 아닌 사운드들을 Loop로 관리 할 수 있는 변수
	private Dictionary<string, AudioSource> _effectLoopSoundMap = new Dictionary<string, AudioSource>();

    /// <summary>
    /// Clips keyed by resource path. Sound reads it for BGM, and DeletePreLoadSound removes
    /// entries.
    /// </summary>
    private Dictionary<string, AudioClip> _preLoadAudioClip = new Dictionary<string, AudioClip>();

    /// <summary>
    /// The setter pushes volume every time, even when the value does not change.
    /// </summary>
    public bool _MuteBGM
    {
        get { return _muteBGM; }
        set
        {
            _muteBGM = value;
            UpdateVolume(true);
        }
    }
    public bool _MuteEffectSound
    {
        get { return _muteEffectSound; }
        set
        {
            _muteEffectSound = value;
            UpdateVolume(false);
        }
    }

    #region Unity Event
    void Awake()
	{
        GameObject bgmObj = new GameObject("BGM");
        bgmObj.transform.parent = this.transform;
		_bgmSound = bgmObj.AddComponent<Sound>();
        if (_MuteBGM)
        {
            _bgmSound.Mute();
        }

		GameObject effectObj = new GameObject("EffectSound");
        effectObj.transform.parent = this.transform;
		_effectSound = effectObj.AddComponent<Sound>();

		// The container is found by name. Only a newly created one is marked to survive scene
		// loads, and its transform is reset before the manager is parented under it.
		var goContainer = GameObject.Find("ControllerBase");
		if(goContainer == null)
        {
			goContainer = new GameObject("ControllerBase");
			DontDestroyOnLoad(goContainer);
		}
		goContainer.transform.localPosition = Vector3.zero;
		goContainer.transform.localScale = Vector3.one;
		goContainer.transform.localRotation = Quaternion.identity;

		this.transform.parent = goContainer.transform;
	}
    #endregion

    public void CheckPlayerPrefs()
    {
        MLog.Log("BGMSet:" + PlayerPrefs.GetInt("BGMSet").ToString());
        // Nonzero means muted. A missing key reads as 0, so sound is on by default. Each
        // assignment runs UpdateVolume.
        _MuteBGM = PlayerPrefs.GetInt("BGMSet") == 0 ? false : true;
        _MuteEffectSound = PlayerPrefs.GetInt("SoundSet") == 0 ? false : true;
    }

    /// <summary>
    /// Loop sources are destroyed and forgotten, so the next PlayEffectLoopSound for a name builds
    /// a new one.
    /// </summary>
    public void ClearEffectSound()
    {
        _effectSound.Clear();
        foreach (var item in _effectLoopSoundMap)
        {
            Destroy(item.Value.gameObject);
        }
        _effectLoopSoundMap.Clear();
    }

    /// <summary>
    /// 소리 크기 조절 (참고로 BGM와 EffectSound는 따로 조정된다)
    /// </summary>
    /// <param name="isBGM">True이면 배경음 False이면 이펙트사운드</param>
    /// <param name="volume">소리 크기</param>
    public void SetVolume(float volume, bool isBGM = true)
    {
        // Requests made while muted are dropped. A later unmute sets the source to 1 through
        // UnMute, not to the value set here.
        if (isBGM)
        {
            if (_MuteBGM)
            {
                return;
            }
            _bgmSound.GetComponent<AudioSource>().volume = volume;
        }
        else
        {
            if (_MuteEffectSound)
            {
                return;
            }
            _effectSound.GetComponent<AudioSource>().volume = volume;
        }
    }

    /// <summary>
    /// SoundManager 소리에 대한 옵션을 바꾸었을때 변경된 값을 업데이트 한다.
    /// </summary>
    /// <param name="isBGM">True일 경우 BGM사운드 False일 경우 EffectSound</param>
    private void UpdateVolume(bool isBGM)
    {
        if (isBGM)
        {
            if (_MuteBGM)
            {
                _bgmSound.Mute();
            }
            else
            {
                _bgmSound.UnMute();
            }
        }
        else
        {
            if (_MuteEffectSound)
            {
                _effectSound.Mute();
            }
            else
            {
                _effectSound.UnMute();
            }

            // Loop sources follow the effect mute flag with 0 or 1.
            var loopSoundIter = _effectLoopSoundMap.GetEnumerator();
            while (loopSoundIter.MoveNext())
            {
                if (_MuteEffectSound)
                {
                    loopSoundIter.Current.Value.volume = 0;
                }
                else
                {
                    loopSoundIter.Current.Value.volume = 1;
                }
            }
        }
    }

    /// <summary>
    /// 배경음 일시정지(광고때 사용)
    /// </summary>
    public void BGMPause()
    {
        _bgmSound.Pause();
    }

	public void PlayEffect(string name)
	{
        SoundInfo tmp = new SoundInfo();
        tmp.isBGM = false;
        // For example, Hit becomes Sound/Hit, the form the Voice_ rewrite in Play expects.
        tmp.soundName = string.Format("Sound/{0}", name);
		SoundManager.instance.Play(tmp);
	}

    /// <summary>
    /// SoundInfo에 정의된 soundName에 해당하는 사운드를 플레이한다.
    /// 모든 사운드는 FX_ {특징}_{코드}_{번호}로 만든다.
    /// 사용하는 클립의 옵션은 다 같은 체계로 나타나고 공용으로 관리하기 때문에 파일명 변경만으로 가능하다.
    /// </summary>
    /// <param name="soundInfo"></param>
    public void Play(SoundInfo soundInfo)
	{
		if(soundInfo == null)
		{
			return;
		}

		if(soundInfo.isBGM)
		{
			// A BGM with the same soundName as the stored one is ignored, even if it was stopped.
			bool isSoundPlay = true;
			if(_bgmSound._soundInfo != null)
			{
				if(soundInfo.soundName == _bgmSound._soundInfo.soundName)
				{
					// 동일한 사운드
					isSoundPlay = false;
				}
			}

			if(isSoundPlay)
			{
                Debug.Log("Play");
				_bgmSound.Initialize(soundInfo);
				_bgmSound.Play();
                // Forced to 0 again after Play, in case the start set a non-zero volume.
                if (_MuteBGM)
                {
                    _bgmSound.Mute();
                }
            }
        }
        else
        {
            // The caller's SoundInfo is changed in place. For example, Sound/Voice_01 becomes
            // Sound_local/Voice_01 for Korean. Reusing the object does not rewrite it twice,
            // because Sound/ no longer appears in the name.
            if (soundInfo.soundName.Contains("Voice_") == true)
            {
                if (BuildSetting._isChina && ResourceManager.UseJapaneseVoice)
                {
                    soundInfo.soundName = soundInfo.soundName.Replace("Sound/", "Sound_jp/");
                }
                else
                {
                    if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
                    {
                        soundInfo.soundName = soundInfo.soundName.Replace("Sound/", "Sound_local/");
                    }
                    else
                    {
                        string langStr = ResourceManager.GetLanguage(ResourceManager.LangType, true);
                        soundInfo.soundName = soundInfo.soundName.Replace("Sound/", string.Format("Sound_{0}/", langStr));
                    }
                }
            }
            // Volume is set to 0 or 1 before playing, so effects ignore any earlier SetVolume.
            _effectSound.Initialize(soundInfo);
            if (_MuteEffectSound)
            {
                _effectSound.Mute();
            }
            else
            {
                _effectSound.UnMute();
            }
            _effectSound.Play();
        }
    }

    public Sound GetSound(bool isBGM = false)
    {
        if (isBGM)
        {
            return _bgmSound;
        }
        else
        {
            return _effectSound;
        }
    }
	#region Common
	/// <summary>
	/// 일정 시간이 지나면 파일이 어떻게 될지 모르니 강제로 정지시킨다.
	/// </summary>
	public void StopEffect()
	{
        _effectSound.Stop();
    }

	/// <summary>
	/// 일정 시간이 지나면 파일이 어떻게 될지 모르니 강제로 정지시킨다.
	/// </summary>
	public void StopBGM()
	{
        // Passing true also drops the BGM clip from the preload cache.
        _bgmSound.Stop(true);
    }
    #endregion

    #region Effect Sound Loop Common
    /// <summary>
    /// Effect Loop로 적용되는 사운드 플레이
    /// </summary>
    /// <param name="name"></param>
    public void PlayEffectLoopSound(string name)
    {
        AudioSource audioSource = null;
        // The first request for a name creates a child with a looping source and loads
        // Sound/{name} once. Later requests reuse it.
        if (_effectLoopSoundMap.ContainsKey(name) == false)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = this.transform;
            audioSource = child.AddComponent<AudioSource>();
            _effectLoopSoundMap.Add(name, audioSource);
            audioSource.loop = true;

            audioSource.clip = ResourceManager.Load(string.Format("Sound/{0}", name)) as AudioClip;
            audioSource.Play();
            audioSource.Stop();
        }
        else
        {
            audioSource = _effectLoopSoundMap[name];
        }

        if (_MuteEffectSound)
        {
            audioSource.volume = 0f;
        }
        else
        {
            audioSource.volume = 1f;
        }
        // Play restarts the loop from the start, even if it is already playing.
        audioSource.Play();
    }
	/// <summary>
	/// Effect Loop로 적용되는 사운드 중지
	/// </summary>
	/// <param name="name"></param>
	public void StopEffectLoopSound(string name)
	{
        // Unknown names are ignored; a stopped source stays in the map for reuse.
        if (_effectLoopSoundMap.ContainsKey(name) == false)
            return;
        var audioSource = _effectLoopSoundMap[name];
        audioSource.Stop();
    }
    #endregion

    #region MonsterEffectSound Common
    void OnApplicationQuit()
    {
        // Only the two Sound children are destroyed here; loop sources are left to the parent
        // object.
        Destroy(_bgmSound.gameObject);
        Destroy(_effectSound.gameObject);
    }
    #endregion

    /// <summary>
    /// 사운드 예약 저장 및 로드
    /// </summary>
    public AudioClip PreLoadAudioClip(string audioClipName)
    {
        AudioClip reAudioClip = null;
        // A failed load is cached as null and returned as null until DeletePreLoadSound removes
        // the entry.
        if (_preLoadAudioClip.TryGetValue(audioClipName, out reAudioClip) == false)
        {
            var targetAudioClip = ResourceManager.Load(audioClipName) as AudioClip;
            _preLoadAudioClip.Add(audioClipName, targetAudioClip);
            return targetAudioClip;
        }
        else
        {
            return reAudioClip;
        }
    }

    /// <summary>
    /// Removes only the dictionary entry; the clip object itself is not touched here.
    /// </summary>
    public void DeletePreLoadSound(string audioClipName)
    {
        AudioClip delAudioClip = null;
        if (_preLoadAudioClip.TryGetValue(audioClipName, out delAudioClip) == true)
        {
            _preLoadAudioClip.Remove(audioClipName);
        }
    }

    /// <summary>
    /// A lookup only: unlike PreLoadAudioClip, it never loads a clip.
    /// </summary>
    public AudioClip GetPreLoadAudioClip(string audioClipName)
    {
        AudioClip reAudioClip = null;
        if (_preLoadAudioClip.TryGetValue(audioClipName, out reAudioClip) == false)
        {
            return null;
        }
        else
        {
            return reAudioClip;
        }
    }
}
