/*
 * Plays one story-mode scene from the entry list that DataManager holds under _storyStr. Show
 * resolves the scene objects by path once, saves and mutes the global SoundManager channels, then
 * starts CoStoryFlow. For each entry, CoStoryFlow starts every command through PlayStory without
 * waiting for it, except "delay". It then writes the entry's dialogue, highlights the speaker and
 * waits for _isNext. The flags _isNext and _isFinishText are shared by the next button, the delay
 * timer and the "#clear" text. When the list ends or skip is pressed, the mute flags are restored,
 * StorymodeManager moves on and the parent popup closes unless the next phase is a game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryScriptManager : MonoBehaviour
{
    /// <summary>
    /// When true, Awake loads data and plays on its own, unknown commands show a toast instead of a
    /// log line, and the parent popup is never closed.
    /// </summary>
    public bool _isTestMode               = false;

    /// <summary>
    /// Makes InitComponent run only on the first Show, however many times Show is called.
    /// </summary>
    private bool _isInitialize              = false;

    /// <summary>
    /// Key into DataManager's _storyModeScriptMap. Show does nothing while it is null or empty.
    /// </summary>
    public string _storyStr;

    public bool _isSkip;
    /// <summary>
    /// Used only by the two-argument "bg" command: the background loads only when the second
    /// argument is 1 and this is true.
    /// </summary>
    public bool _isReplay                   = false;

    /// <summary>
    /// Each entry holds the commands in scriptListStory, plus optional dialogue (storyScript),
    /// speaker name, nameDesc and speakPivot.
    /// </summary>
    private List<STORY_MODE_SCRIPT> _scriptList;
    private int _playIndex                  = 0;
    /// <summary>
    /// Set true by the second tap of the next button, by WaitDelayTime when it ends, or by
    /// "#clear". WaitNextSignal spins until it is true, and CoStoryFlow resets it.
    /// </summary>
    private bool _isNext                    = false;

    // Pivot
    private GameObject _goTextObj           = null;
    /// <summary>
    /// Parallel to _typeWriterEff: one entry for each child of textObj, named textArea1 to
    /// textAreaN in order.
    /// </summary>
    private UILabel[] _lbTextArea           = null;
    private TypewriterEffect[] _typeWriterEff;
                                     
    /// <summary>
    /// Parent objects for SetEffect kinds 1, 2 and 3. EffectOff searches them in this same order.
    /// </summary>
    private GameObject _goBgEffect          = null;
    private GameObject _goStoryEffect       = null;
    private GameObject _goTopEffect         = null;

    /// <summary>
    /// All slot arrays have five entries, and index i is pivot number i + 1 in script arguments.
    /// </summary>
    private UIPanel[] _panelPivot           = null;
    private GameObject[] _goCharPivot       = null;
    private GameObject[] _goCharPivotAni    = null;
    private GameObject[] _goCharScale       = null;
    private GameObject[] _goScriptPivot     = null;
    private UITexture[] _textureEmotic      = null;
    /// <summary>
    /// Panel depths restored when a slot stops being the speaker. The speaker's slot gets depth 4,
    /// above all of these.
    /// </summary>
    private int[] _originDepth              = null;

    /// <summary>
    /// One Animation for each camera root, CAM_art_1 to CAM_art_4. "shake" queues a clip on all
    /// four.
    /// </summary>
    private Animation[] _aniCamera          = null;

    private UILabel _lbName                 = null;
    private UILabel _lbNameDesc             = null;

    private GameObject _goBtnNext           = null;
    private GameObject _goBtnSkip           = null;

    // StaticImage
    private SpriteRenderer _spriteBG        = null;
    private UITexture _textureFade          = null;

    // Sound
    private AudioSource _bgmAudio           = null;
    private AudioSource _effectAudio        = null;

    /// <summary>
    /// Character shown in each slot, or null when the slot is empty. SetCharCover skips null slots.
    /// </summary>
    private GUICharacterLargePrefab[] _guiCharacterLarge;

    public POPUP_common_popup_story_script _parent = null;

    private int _textAreaCount              = 0;

    /// <summary>
    /// Global mute states captured by Show, written back when the flow ends or is skipped.
    /// </summary>
    private bool _originBGM                 = false;
    private bool _originFX                  = false;

    private string[] splitText              = null;
    /// <summary>
    /// Number of non-empty dialogue lines, which can be larger than the number of text areas.
    /// </summary>
    private int _useTextAreaCount           = 0;

    /// <summary>
    /// False while the dialogue is still being revealed. OnButton_Next uses it to choose between
    /// finishing the text and advancing.
    /// </summary>
    private bool _isFinishText              = false;

    // Project Code =========================================================== start
    private void Awake()
    {
        // Standalone run: loads tables and "kr" strings itself, then plays without any parent
        // popup.
        if (_isTestMode)
        {
            DataManager.instance.LoadData();
            StringManager.Instance().LoadData("kr");

            // Gives the standalone scene an AudioListener so its audio sources can be heard.
            util.GetOrAddComponent<AudioListener>(gameObject);
            Show();                             // 이거 안쓰셔도 됩니다. 꼭 실제 인게임에서 구동되는 형태로...
        }
    }

    /// <summary>
    /// Finds every scene reference by hierarchy path, so these strings must match the prefab
    /// layout.
    /// </summary>
    private void InitComponent()
    {
        _goTextObj = util.Find(gameObject, "CAM_art_2/Anchor_bottom/bg_panel/textObj");
        // The number of text areas comes from the child count of textObj. Each child must be named
        // textArea1, textArea2 and so on.
        _textAreaCount = _goTextObj.transform.childCount;
        _lbTextArea = new UILabel[_textAreaCount];
        _typeWriterEff = new TypewriterEffect[_textAreaCount];
        for (int i = 0; i < _textAreaCount; i++)
        {
            _lbTextArea[i] = util.GetComponent<UILabel>(_goTextObj, "textArea" + (i + 1));
            _typeWriterEff[i] = util.GetComponent<TypewriterEffect>(_lbTextArea[i].gameObject);

            // Chains the areas: when area i finishes typing it calls OnFinishTextArea(i + 1). With
            // three areas, area 0 triggers 1 and area 1 triggers 2. The last area has no handler.
            if (i < _textAreaCount - 1)
            {
                _typeWriterEff[i].onFinished.Add(new EventDelegate(this, "OnFinishTextArea"));
                // Relies on the delegate just added being the first in onFinished, and sets its
                // argument to the next area's index.
                _typeWriterEff[i].onFinished[0].parameters[0] = new EventDelegate.Parameter(i + 1);
            }            
        }

        _goBtnNext = util.Find(gameObject, "CAM_art_2/Anchor_bottom/bg_panel/btn_next");
        UIEventListener.Get(_goBtnNext).onClick = OnButton_Next;

        _goBtnSkip = util.Find(gameObject, "CAM_art_4/Anchor_top/panel/btn_skip");
        UIEventListener.Get(_goBtnSkip).onClick = OnButton_Skip;

        _goBgEffect = util.Find(gameObject, "CAM_art_1/bg_effect");
        _goStoryEffect = util.Find(gameObject, "CAM_art_1/story_scene_pivot");
        _goTopEffect = util.Find(gameObject, "CAM_art_3/top_effect");

        // Slots start empty. SetChar fills or clears them.
        _guiCharacterLarge = new GUICharacterLargePrefab[5] { null, null, null, null, null };
        _panelPivot = new UIPanel[5];
        _goScriptPivot = new GameObject[5];
        _goCharPivot = new GameObject[5];
        _goCharPivotAni = new GameObject[5];
        _goCharScale = new GameObject[5];
        _textureEmotic = new UITexture[5];
        for (int i = 0; i < 5; i++)
        {
            _panelPivot[i] = util.GetComponent<UIPanel>(gameObject, string.Format("CAM_art_2/Anchor_bottom/Char_Pivot/Pivot{0}", i + 1));
            _goScriptPivot[i] = util.Find(gameObject, string.Format("CAM_art_2/Anchor_bottom/Char_Pivot/Pivot{0}/pivot_ani/script_pivot", i + 1));
            _goCharPivot[i] = util.Find(_goScriptPivot[i], "scail_script/portrait_pivot");
            _goCharPivotAni[i] = util.Find(gameObject, string.Format("CAM_art_2/Anchor_bottom/Char_Pivot/Pivot{0}/pivot_ani", i + 1));
            _goCharScale[i] = util.Find(_goScriptPivot[i], "scail_script");
            _textureEmotic[i] = util.GetComponent<UITexture>(util.Find(gameObject, string.Format("CAM_art_2/Anchor_bottom/Char_Pivot/Pivot{0}/pivot_ani/emoticon_pivot/emoticon", i + 1)));
        }
        // Depths per slot, used when a slot's speaker highlight is removed.
        _originDepth = new int[] { 2, 1, 3, 1, 2 };

        _aniCamera = new Animation[4];
        for (int i = 0; i < 4; i++)
        {
            _aniCamera[i] = util.GetComponent<Animation>(gameObject, "CAM_art_" + (i + 1));
        }

        _lbName = util.GetComponent<UILabel>(util.Find(gameObject, "CAM_art_2/Anchor_bottom/bg_panel/name1"));
        _lbNameDesc = util.GetComponent<UILabel>(util.Find(gameObject, "CAM_art_2/Anchor_bottom/bg_panel/nameDesc"));

        _bgmAudio = util.GetComponent<AudioSource>(gameObject, "Sound/BGM");
        _effectAudio = util.GetComponent<AudioSource>(gameObject, "Sound/EffectSound");

        _spriteBG = util.GetComponent<SpriteRenderer>(util.Find(gameObject, "CAM_art_1/bg/Img_scene_bg"));
        _textureFade = util.GetComponent<UITexture>(gameObject, "CAM_art_4/Anchor_top/panel/fadeBG/BG");
    }

    /// <summary>
    /// Public entry point. _storyStr must be set first, and each call restarts from the first
    /// entry.
    /// </summary>
    public void Show()
    {
        // 검사 코드
        // Script 가 비어있으면 실행 x
        if (string.IsNullOrEmpty(_storyStr))
        {
            return;
        }

        // 초기화 되지 않았다면?
        if (!_isInitialize)
        {
            InitComponent();
            _isInitialize = true;
        }

        // 스킵 버튼
        _goBtnSkip.SetActive(_isSkip);

        // Copies the global mute settings onto this scene's own sources so the story follows the
        // user's choice. It then mutes the global channels for the length of the scene.
        if (SoundManager.instance != null)
        {
            _originBGM = SoundManager.instance._MuteBGM;
            _originFX = SoundManager.instance._MuteEffectSound;

            _bgmAudio.mute = _originBGM;
            _effectAudio.mute = _originFX;

            SoundManager.instance._MuteBGM = true;
            SoundManager.instance._MuteEffectSound = true;
        }

        // Resets progress before the flow starts.
        _playIndex = 0;
        _isNext = false;

        _scriptList = DataManager.instance._storyModeScriptMap[_storyStr];
        // Started by name so that OnButton_Skip can stop it with StopCoroutine("CoStoryFlow").
        StartCoroutine("CoStoryFlow");
    }

    private IEnumerator CoStoryFlow()
    {
        // Reused for each entry's speakPivot parse.
        int pivotNum = 0;
        while (true)
        {
            // 스토리 스크립트 다읽으면 종료
            if (_scriptList.Count <= _playIndex)
            {
                break;
            }
            // Cleared at the start of each entry so a signal left from the previous entry does not
            // skip a wait.
            _isNext = false;

            // 현재 스토리 스크립트 진행
            for (int i = 0; i < _scriptList[_playIndex].scriptListStory.Count; i++)
            {
                // Each command runs as its own coroutine and is not awaited, so the commands of
                // one entry take effect together.
                StartCoroutine("PlayStory", _scriptList[_playIndex].scriptListStory[i]);

                // A "delay" blocks the entry: WaitDelayTime disables the next button and sets
                // _isNext when its time is up.
                if (_scriptList[_playIndex].scriptListStory[i].name.ToLower() == "delay")
                {
                    yield return StartCoroutine("WaitNextSignal");
                    // Clears the delay's signal so the later dialogue wait needs its own tap.
                    _isNext = false;
                }
            }

            // 스크립트값이 있으면 쓰기
            if (!string.IsNullOrEmpty(_scriptList[_playIndex].storyScript))
            {
                // SetName
                SetNameLabel(_scriptList[_playIndex].name, _scriptList[_playIndex].nameDesc);
                // 텍스트 스크립트
                WriteScript(_scriptList[_playIndex].storyScript);
                // 강조 화자 필터
                if (!string.IsNullOrEmpty(_scriptList[_playIndex].speakPivot))
                {
                    // A numeric pivot such as "2" highlights slot 2. Any text that does not parse
                    // resets every slot to the unhighlighted state.
                    if (int.TryParse(_scriptList[_playIndex].speakPivot, out pivotNum))
                    {
                        SetCharCover(pivotNum);
                    }
                    else
                    {
                        SetCharCover(0);
                    }
                }

                //다음 스킵 입력기다리기.
                yield return StartCoroutine("WaitNextSignal");
            }

            // Entries without dialogue advance at once, after their non-delay commands have only
            // been started.
            _playIndex++;
        }

        // Same end sequence as OnButton_Skip: restore mutes, advance the story phase, then maybe
        // close the popup.
        if (SoundManager.instance != null)
        {
            // SoundManager 복구
            SoundManager.instance._MuteBGM = _originBGM;
            SoundManager.instance._MuteEffectSound = _originFX;
        }
        
        // Advances the story phase before _curPhaseInfo is read below, so the check sees the phase
        // that follows this scene.
        StorymodeManager.Instance.MoveNext(true);

        if (!_isTestMode && _parent != null)
        {
            STORYMODE_PHASE_INFO info = StorymodeManager.Instance._curPhaseInfo;
            if (info == null || info.type != STORYMODE_PHASE_TYPE.GAME) //다음 스테이지가 바로 게임은 나가지 않는다.
            {
                _parent.ClosePopup();
            }
        }
    }

    /// <summary>
    /// Localizes the trimmed keys through StringManager. An empty argument leaves that label's
    /// previous text and visibility unchanged.
    /// </summary>
    private void SetNameLabel(string name, string nameDesc)
    {
        if (!string.IsNullOrEmpty(name))
        {
            string localizedName = StringManager.Instance().GetString(name.Trim());
            _lbName.gameObject.SetActive(true);
            _lbName.text = localizedName;
        }

        if (!string.IsNullOrEmpty(nameDesc))
        {
            string localizedName = StringManager.Instance().GetString(nameDesc.Trim());
            _lbNameDesc.gameObject.SetActive(true);
            // Shows the description in parentheses, for example "(Captain)" for a key that
            // localizes to Captain.
            _lbNameDesc.text = string.Format("({0})", localizedName);
        }
    }

    /// <summary>
    /// Speaker highlight. For 1 to 5, that slot goes to depth 4, scales up and is uncovered, while
    /// the other filled slots get their original depth, scale down and are covered. For 0 or values
    /// above 5, every filled slot is uncovered at its original depth.
    /// </summary>
    private void SetCharCover(int pivotNum)
    {
        if (pivotNum > 5)
        {
            pivotNum = 0;
        }

        for (int i = 0; i < 5; i++)
        {
            if (_guiCharacterLarge[i] == null)
            {
                continue;
            }

            if (pivotNum == i + 1)
            {
                _panelPivot[i].depth = 4;
                // Stops any running grow animation before starting the new speaker's, so two slots
                // are not growing at once.
                StopCoroutine("CoCharPivotScaleBig");
                StartCoroutine("CoCharPivotScaleBig", i);
                _guiCharacterLarge[i].SetCover(false);
            }
            else if (pivotNum == 0)
            {
                _panelPivot[i].depth = _originDepth[i];
                StartCoroutine("CoCharPivotScaleSmall", i);
                _guiCharacterLarge[i].SetCover(false);
            }
            else
            {
                _panelPivot[i].depth = _originDepth[i];
                StartCoroutine("CoCharPivotScaleSmall", i);
                _guiCharacterLarge[i].SetCover(true);
            }
        }
    }

    /// <summary>
    /// Grows the slot from scale 1 along 1 + 1.5 × t, capped at 1.15, which is reached at t = 0.1
    /// s. At 60 fps this takes about six frames.
    /// </summary>
    private IEnumerator CoCharPivotScaleBig(int pivotNum)
    {
        float timer = 0f;
        float biggerData = 0f;

        while (timer < 0.1f)
        {
            timer += Time.deltaTime;
            biggerData = 1f + timer * 1.5f;
            if (biggerData > 1.15f)
            {
                biggerData = 1.15f;
            }

            _goScriptPivot[pivotNum].transform.localScale = new Vector3(biggerData, biggerData);
            yield return null;
        }
    }

    /// <summary>
    /// Shrinks the slot only if it is currently above 1, going from 1.15 down along 1.15 - 1.5 × t
    /// to a floor of 1 over 0.1 s. Slots already at scale 1 are left alone.
    /// </summary>
    private IEnumerator CoCharPivotScaleSmall(int pivotNum)
    {
        float timer = 0f;
        float biggerData = _goScriptPivot[pivotNum].transform.localScale.x;

        if (_goScriptPivot[pivotNum].transform.localScale.x > 1f)
        {
            while (timer < 0.1f)
            {
                timer += Time.deltaTime;
                biggerData = 1.15f - timer * 1.5f;
                if (biggerData < 1f)
                {
                    biggerData = 1f;
                }

                _goScriptPivot[pivotNum].transform.localScale = new Vector3(biggerData, biggerData);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Polls _isNext once per frame. The caller must clear _isNext afterwards.
    /// </summary>
    private IEnumerator WaitNextSignal()
    {
        while (!_isNext)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Runs one parsed command. The case-insensitive name selects a handler and the arguments are
    /// passed through unchanged.
    /// </summary>
    private IEnumerator PlayStory(STORY_SCRIPT script)
    {
        // 혹시 모를 공백제거
        script.name = script.name.Trim();

		switch (script.name.ToLower())
		{
			case "bg":
				SetBackGround(script.args);
				yield break;
			case "char":
				SetChar(script.args);
				yield break;
			case "ani":
				PlayCharAni(script.args);
				yield break;
			case "flip":
				FlipChar(script.args);
				yield break;
			case "delay":
				// Only here does a command span frames. CoStoryFlow does not wait on this, it
				// waits on _isNext.
				yield return StartCoroutine("WaitDelayTime", script.args);
				yield break;
			case "depth":
				SetDepth(script.args);
				yield break;
			case "bgm":
				PlayBGM(script.args);
				yield break;
			case "bgmoff":
				BGMOff(script.args);
				yield break;
			case "fxsound":
				PlayEffectSound(script.args);
				yield break;
			case "eff":
				SetEffect(script.args);
				yield break;
			case "eff_off":
				EffectOff(script.args);
				yield break;
			case "effani":
				PlayStoryEffectAni(script.args);
				yield break;
			case "face":
				SetFace(script.args);
				break;
			case "emotic":
				SetEmotic(script.args);
				break;
			case "fade":
				SetFade(script.args);
				break;
			case "shake":
				PlayShakeCamera(script.args);
				break;
			default:
			// Any unrecognized name ends up here: a toast in test mode, a critical log otherwise.
			case "unknown":
				if (_isTestMode)
				{
					PopupManager.ShowToast("스크립트를 잘못 입력 하셨습니다 : " + script.name, POPUP_common_popup_resize_toast.TYPE.COMMON);
				}
				else
				{
					GodLib.MLog.LogCritical(script.name + " is unknown script.");
				}
				break;
		}
    }

    /// <summary>
    /// Clears every area, localizes the key, puts one line in each area, and starts revealing area
    /// 0. The later areas appear through the OnFinishTextArea chain.
    /// </summary>
    private void WriteScript(string script)
    {
        // 초기화
        script = script.Trim();
        // Areas are hidden, emptied and scaled to zero so that nothing from the previous entry
        // stays visible.
        for (int i = 0; i < _lbTextArea.Length; i++)
        {
            _typeWriterEff[i].ResetToBeginning();
            _lbTextArea[i].gameObject.SetActive(false);
            _lbTextArea[i].text = string.Empty;
            _lbTextArea[i].transform.localScale = new Vector3(0f, 0f, 0f);
        }
        _isFinishText = false;

        // TEXT
        string localized = StringManager.Instance().GetString(script);
        // Splits on newlines and drops empty lines, so "A\n\nB" gives two lines, A and B.
        splitText = localized.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

        // '#clear' 가 들어온다면?
        for (int i = 0; i < splitText.Length; i++)
        {
            // Lines beyond the number of text areas are not displayed.
            if (_lbTextArea.Length <= i)
                continue;

            // #clear
            if (script.ToLower() == "#clear")
            {
                _lbName.text = string.Empty;
                _lbName.gameObject.SetActive(false);
                _lbNameDesc.text = string.Empty;
                _lbNameDesc.gameObject.SetActive(false);
                _lbTextArea[i].text = string.Empty;
                _isFinishText = false;
                _isNext = true;
                break;
            }

            _lbTextArea[i].text = splitText[i];
        }
        // Counts all split lines, including any beyond the areas. OnFinishTextArea compares
        // against this.
        _useTextAreaCount = splitText.Length;

        // An empty or single-space first line is not shown. Otherwise area 0 is shown and regains
        // full scale after 0.1 s through WaitOneFrame.
        if (_lbTextArea[0] != null && !string.IsNullOrEmpty(_lbTextArea[0].text) && _lbTextArea[0].text != " ")
        {
            _lbTextArea[0].gameObject.SetActive(true);
            StopCoroutine("WaitOneFrame");
            StartCoroutine("WaitOneFrame", 0);
        }
    }

    /// <summary>
    /// Called by name through the NGUI EventDelegate set in InitComponent, after area index - 1
    /// finishes typing.
    /// </summary>
    public void OnFinishTextArea(int index)
    {
        // With one line, the dialogue counts as finished once area 0 is done.
        if (_useTextAreaCount == 1)
        {
            _isFinishText = true;
        }

        // Reveals the next area only if it has real text, hiding it at scale zero for 0.1 s first.
        if (_lbTextArea[index] != null && !string.IsNullOrEmpty(_lbTextArea[index].text) && _lbTextArea[index].text != " ")
        {
            _lbTextArea[index].gameObject.SetActive(true);
            _lbTextArea[index].transform.localScale = new Vector3(0f, 0f, 0f);
            StartCoroutine("WaitOneFrame", index);
            _typeWriterEff[index].ResetToBeginning();

            // Marks the dialogue finished as soon as the last used line starts. With two lines,
            // this happens when area 1 appears.
            if (_useTextAreaCount == index + 1)
            {
                _isFinishText = true;
            }
        }
    }

    /// <summary>
    /// Waits 0.1 s, not one frame, then restores the area's scale to 1.
    /// </summary>
    private IEnumerator WaitOneFrame(int index)
    {
        yield return new WaitForSeconds(0.1f);
        _lbTextArea[index].transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Arguments are [sprite name] or [sprite name, replay flag]. ("forest", 1) loads forest only
    /// when _isReplay is true, and otherwise clears the background.
    /// </summary>
    private void SetBackGround(object[] value)
    {
        if (value.Length == 2)
        {
            int isReplay = Convert.ToInt32(value[1].ToString());
            //Replay라면?
            if (isReplay == 1 && _isReplay)
            {
                Sprite bgImg = ResourceManager.Load<Sprite>("Story_Mode/Sprite/Background/" + value[0].ToString());
                _spriteBG.sprite = bgImg;
            }
            else
            {
                _spriteBG.sprite = null;
            }
        }
        else
        {
            Sprite bgImg = ResourceManager.Load<Sprite>("Story_Mode/Sprite/Background/" + value[0].ToString());
            _spriteBG.sprite = bgImg;
        }
    }

    /// <summary>
    /// Arguments are [slot 1-5, character id]. Id 0 destroys the slot's character. Any other id
    /// creates that character under the slot's portrait pivot.
    /// </summary>
    private void SetChar(object[] value)
    {
        int pivotIndex = Convert.ToInt32(value[0]) - 1;

        if (Convert.ToInt32(value[1]) == 0)
        {
            Destroy(_guiCharacterLarge[pivotIndex].gameObject);
            _guiCharacterLarge[pivotIndex] = null;
        }
        else
        {
            _guiCharacterLarge[pivotIndex] = GUICharacterLargePrefab.Create(Convert.ToInt32(value[1]), _goCharPivot[pivotIndex].transform, -1);
            _guiCharacterLarge[pivotIndex].SetStoryMode();
            // The first row whose charID matches sets the slot's scale and position. With no
            // match, the transform stays as it was.
            for (int i = 0; i < DataManager.instance._storyScriptCharScaleList.Count; i++)
            {
                if (Convert.ToInt32(value[1]) == DataManager.instance._storyScriptCharScaleList[i].charID)
                {
                    _goCharScale[pivotIndex].transform.localScale = new Vector3(DataManager.instance._storyScriptCharScaleList[i].scale, DataManager.instance._storyScriptCharScaleList[i].scale);
                    _goCharScale[pivotIndex].transform.localPosition = new Vector3(DataManager.instance._storyScriptCharScaleList[i].xPos, DataManager.instance._storyScriptCharScaleList[i].yPos);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Arguments are [slot 1-5, face name]. Empty slots are ignored.
    /// </summary>
    private void SetFace(object[] value)
    {
        int pivotNum = Convert.ToInt32(value[0]) - 1;

        if (_guiCharacterLarge[pivotNum] == null)
        {
            return;
        }

        _guiCharacterLarge[pivotNum].SetFaceStory(value[1].ToString());
    }

    /// <summary>
    /// Arguments are [slot 1-5, clip]. After Stop, the queued clip has nothing ahead of it and
    /// starts at once.
    /// </summary>
    private void PlayCharAni(object[] value)
    {
        int pivotNumber = Convert.ToInt32(value[0]) - 1;

        util.GetComponent<Animation>(_goCharPivotAni[pivotNumber]).Stop();
        util.GetComponent<Animation>(_goCharPivotAni[pivotNumber]).PlayQueued(value[1].ToString());
    }

    /// <summary>
    /// Rotate is relative: flag 1 adds 180° about Y, so flipping twice restores the facing, and
    /// flag 0 rotates by nothing.
    /// </summary>
    private void FlipChar(object[] value)
    {
        int pivotNum = Convert.ToInt32(value[0]) - 1;
        if (Convert.ToInt32(value[1]) == 0)
        {
            _goCharPivot[pivotNum].transform.Rotate(0, 0, 0);
        }
        else if (Convert.ToInt32(value[1]) == 1)
        {
            _goCharPivot[pivotNum].transform.Rotate(0, 180, 0);
        }
    }

    /// <summary>
    /// Argument is [seconds]. The next button's collider is disabled so taps cannot end the wait
    /// early. For example, delay(1.5) releases the flow after about 1.5 s.
    /// </summary>
    private IEnumerator WaitDelayTime(object[] value)
    {
        util.GetComponent<BoxCollider>(_goBtnNext).enabled = false;

        // 시간 정하기(string->float)
        float time = Convert.ToSingle(value[0]);

        // 시간 계산용
        float timer = 0.0f;

        // Delay
        while (timer <= time)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        
        if (timer >= time)
        {
            util.GetComponent<BoxCollider>(_goBtnNext).enabled = true;

            // 초기화
            for (int i = 0; i < _lbTextArea.Length; i++)
            {
                _typeWriterEff[i].ResetToBeginning();
                _lbTextArea[i].gameObject.SetActive(false);
            }

            // Start If
            _isNext = true;
        }
    }

    /// <summary>
    /// Arguments are [slot 1-5, depth]. The 1-based slot number goes straight into the path. The
    /// depth lasts until SetCharCover resets this slot.
    /// </summary>
    private void SetDepth(object[] value)
    {
        int pivotNum = Convert.ToInt32(value[0]);
        int depthNum = Convert.ToInt32(value[1]);

        UIPanel charPivot = util.GetComponent<UIPanel>(util.Find(gameObject, string.Format("CAM_art_2/Anchor_bottom/Char_Pivot/Pivot{0}", pivotNum)));

        charPivot.depth = depthNum;
    }

    /// <summary>
    /// Arguments are [clip name under Sound/]. It cancels any fade-out and resets the volume to
    /// 0.6, the level ReduceBGMVolume starts from.
    /// </summary>
    private void PlayBGM(object[] value)
    {
        _bgmAudio.Stop();
        StopCoroutine("ReduceBGMVolume");
        _bgmAudio.volume = 0.6f;
        _bgmAudio.clip = ResourceManager.Load("Sound/" + value[0].ToString()) as AudioClip;
        _bgmAudio.Play();
    }

    /// <summary>
    /// Argument is [seconds]. Starts a linear fade of the background music. The clip itself keeps
    /// playing at volume 0.
    /// </summary>
    private void BGMOff(object[] value)
    {
        float time = Convert.ToSingle(value[0].ToString());
        StopCoroutine("ReduceBGMVolume");
        StartCoroutine("ReduceBGMVolume", time);
    }

    /// <summary>
    /// Volume goes 0.6 - 0.6 / time × t, so with time 2 it is 0.3 after 1 s. A time of 0 skips the
    /// loop and leaves the volume unchanged.
    /// </summary>
    private IEnumerator ReduceBGMVolume(float time)
    {
        float timer = 0f;
        float volumeValue = 0.6f;

        while (timer < time)
        {
            timer += Time.deltaTime;
            volumeValue = 0.6f - 0.6f / time * timer;
            if (volumeValue < 0f)
            {
                volumeValue = 0f;
            }
            _bgmAudio.volume = volumeValue;
            yield return null;
        }
    }

    /// <summary>
    /// Restarts the effect source with the new clip, cutting off any effect still playing.
    /// </summary>
    private void PlayEffectSound(object[] value)
    {
        _effectAudio.Stop();
        _effectAudio.clip = ResourceManager.Load("Sound/" + value[0].ToString()) as AudioClip;
        _effectAudio.Play();
    }

    /// <summary>
    /// Arguments are [kind, prefab]. Kind 1 is a background effect, 2 a story-scene prefab and 3 a
    /// top-layer effect. Other kinds do nothing. EffectOff and PlayStoryEffectAni find instances by
    /// the prefab name plus "(Clone)".
    /// </summary>
    private void SetEffect(object[] value)
    {
        // BG Effect
        if (Convert.ToInt32(value[0]) == 1)
        {
            GameObject goBgEffect = ResourceManager.Load("Story_Mode/Prefab/effect/" + value[1]) as GameObject;
            ResourceManager.Instantiate(goBgEffect, _goBgEffect.transform, _goBgEffect.layer);
        }
        // Story Scene Spcial Effect
        else if (Convert.ToInt32(value[0]) == 2)
        {
            GameObject goStorySceneEffect = ResourceManager.Load("Story_Mode/Prefab/story_scene/" + value[1]) as GameObject;
            ResourceManager.Instantiate(goStorySceneEffect, _goStoryEffect.transform,_goStoryEffect.layer);
        }
        else if (Convert.ToInt32(value[0]) == 3)
        {
            GameObject goUIEffect = ResourceManager.Load("Story_Mode/Prefab/effect/" + value[1]) as GameObject;
            ResourceManager.Instantiate(goUIEffect, _goTopEffect.transform, _goTopEffect.layer);
        }
    }

    /// <summary>
    /// Argument is [prefab name]. Destroys one instance, from the first container that has it.
    /// </summary>
    private void EffectOff(object[] value)
    {
        if (util.Find(_goBgEffect, value[0].ToString() + "(Clone)", true) != null)
        {
            Destroy(util.Find(_goBgEffect, value[0].ToString() + "(Clone)"));
        }
        else if (util.Find(_goStoryEffect, value[0].ToString() + "(Clone)", true) != null)
        {
            Destroy(util.Find(_goStoryEffect, value[0].ToString() + "(Clone)"));
        }
        else if (util.Find(_goTopEffect, value[0].ToString() + "(Clone)", true) != null)
        {
            Destroy(util.Find(_goTopEffect, value[0].ToString() + "(Clone)"));
        }
    }

    /// <summary>
    /// Arguments are [prefab, clip]. Looks only in the story-scene container and ignores missing
    /// instances.
    /// </summary>
    private void PlayStoryEffectAni(object[] value)
    {
        GameObject goEffect = util.Find(_goStoryEffect, value[0] + "(Clone)");
        if(goEffect == null)
        {
            return;
        }

        util.GetComponent<Animation>(goEffect).Stop();
        util.GetComponent<Animation>(goEffect).Play(value[1].ToString());
    }

    /// <summary>
    /// Arguments are [slot 1-5, number]. 0 hides the emoticon. A number n loads "emoticon_0" + n,
    /// so 3 gives emoticon_03.
    /// </summary>
    private void SetEmotic(object[] value)
    {
        int pivotNum = Convert.ToInt16(value[0].ToString()) - 1;
        int emoticNum = Convert.ToInt16(value[1].ToString());
        if (emoticNum == 0)
        {
            _textureEmotic[pivotNum].gameObject.SetActive(false);
            return;
        }
        _textureEmotic[pivotNum].gameObject.SetActive(true);
        UtilForNGUI.SetTexture2(_textureEmotic[pivotNum], "Story_Mode/Sprite/emoticon/emoticon_0" + emoticNum);
    }

    /// <summary>
    /// Hides the slot's emoticon, like SetEmotic with number 0.
    /// </summary>
    private void EmoticOff(object[] value)
    {
        int pivotNum = Convert.ToInt16(value[0].ToString()) - 1;
        _textureEmotic[pivotNum].gameObject.SetActive(false);
    }

    /// <summary>
    /// Modes 0 and 2 raise the fade texture's alpha from 0 to 1 over 1 s and 2 s. Mode 1 lowers it
    /// from 1 to 0 over 1 s. Other values do nothing.
    /// </summary>
    private void SetFade(object[] value)
    {
        // Fade In - 1초
        int fadeMode = Convert.ToInt32(value[0].ToString());
        if (fadeMode == 1)
        {
            // Each mode restarts only its own coroutine, so different modes started close together
            // can both drive the alpha.
            StopCoroutine("CoFadeIn");
            StartCoroutine("CoFadeIn");
        }
        // 매우느린 Fade Out - 2초
        else if (fadeMode == 2)
        {
            StopCoroutine("CoFadeOutLong");
            StartCoroutine("CoFadeOutLong");
        }
        // 최초 Fade Out - 1초
        else if (fadeMode == 0)
        {
            StopCoroutine("CoFadeOut");
            StartCoroutine("CoFadeOut");
        }
    }

    /// <summary>
    /// Arguments are ignored. Because the clip is queued, repeated shakes play one after another.
    /// </summary>
    private void PlayShakeCamera(object[] value)
    {
        for (int i = 0; i < 4; i++)
        {
			_aniCamera[i].PlayQueued("shake_cam");
        }
    }
    
    /// <summary>
    /// Alpha is 1 - t, clamped at 0, so it always starts fully covered.
    /// </summary>
    private IEnumerator CoFadeIn()
    {
        float timer = 0f;
        float valueAlpha = 1f;
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            valueAlpha = 1f - timer;

            if (valueAlpha < 0f)
            {
                valueAlpha = 0f;
            }

            _textureFade.alpha = valueAlpha;

            yield return null;
        }
    }

    /// <summary>
    /// Alpha follows t, clamped at 1.
    /// </summary>
    private IEnumerator CoFadeOut()
    {
        float timer = 0f;
        float valueAlpha = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            valueAlpha = timer;

            if (valueAlpha > 1f)
            {
                valueAlpha = 1f;
            }

            _textureFade.alpha = valueAlpha;

            yield return null;
        }
    }

    /// <summary>
    /// Alpha is t × 0.5, so 0.5 after 1 s and 1 at 2 s.
    /// </summary>
    private IEnumerator CoFadeOutLong()
    {
        float timer = 0f;
        float valueAlpha = 0f;
        while (timer < 2f)
        {
            timer += Time.deltaTime;
            valueAlpha = timer * 0.5f;

            if (valueAlpha > 1f)
            {
                valueAlpha = 1f;
            }

            _textureFade.alpha = valueAlpha;

            yield return null;
        }
    }

    /// <summary>
    /// The first tap while text is still revealing completes every used area at once. The next tap
    /// sets _isNext to move to the next entry.
    /// </summary>
    private void OnButton_Next(GameObject go)
    {
        if (!_isFinishText)
        {
            _isFinishText = true;
            for (int i = 0; i < _useTextAreaCount && i < _lbTextArea.Length; i++)
            {
                _typeWriterEff[i].Finish();
                _lbTextArea[i].gameObject.SetActive(true);
            }
        }
        else
        {
            _isFinishText = false;
            _isNext = true;
        }
    }

    /// <summary>
    /// Ends the scene at once, running the same restore and close steps as the end of CoStoryFlow.
    /// </summary>
    public void OnButton_Skip(GameObject go)
    {
        StopCoroutine("CoStoryFlow");
        _goBtnSkip.SetActive(false);

        if (SoundManager.instance != null)
        {
            // SoundManager 복구
            SoundManager.instance._MuteBGM = _originBGM;
            SoundManager.instance._MuteEffectSound = _originFX;
        }

        StorymodeManager.Instance.MoveNext(true);

        if (!_isTestMode && _parent != null)
        {
            STORYMODE_PHASE_INFO info = StorymodeManager.Instance._curPhaseInfo;
            if (info == null || info.type != STORYMODE_PHASE_TYPE.GAME) //다음 스테이지가 바로 게임은 나가지 않는다.
            {
                _parent.ClosePopup();
            }
        }
    }

    /// <summary>
    /// Parses text like "char(1, 101) bg(forest)" into the commands char with ["1", "101"] and bg
    /// with ["forest"]. Each segment ends at ")", and its tokens are split on commas, parentheses
    /// and spaces. Text after the last ")" is ignored.
    /// </summary>
    private void parseStoryScriptString(string strScript, ref List<STORY_SCRIPT> resScriptList)
    {
        string[] spliters = new string[] { ",", "(", ")", " " };

        while (strScript.Length != 0)
        {
            int parenIndex = strScript.IndexOf(")");
            if (parenIndex == -1)
                break;

            string fullScript = strScript.Substring(0, parenIndex + 1);
            string[] splittedTokens = fullScript.Split(spliters, StringSplitOptions.RemoveEmptyEntries);

            STORY_SCRIPT script = new STORY_SCRIPT();
            script.name = splittedTokens[0];
            script.args = new string[splittedTokens.Length - 1];
            for (int i = 0; i < splittedTokens.Length - 1; ++i)
            {
                script.args[i] = splittedTokens[i + 1];
            }
            resScriptList.Add(script);

            if (strScript.Length == parenIndex)
                break;

            strScript = strScript.Substring(parenIndex + 1);
        }
    }
    // Project Code =========================================================== end
}
