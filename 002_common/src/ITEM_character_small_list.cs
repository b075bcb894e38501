/*
 * Drives one character card in a small, draggable character list. Initialize fills the card from a
 * Character or clears it for null, using the star row, the high-grade frame and the grade box, and
 * builds the child references only on the first call. SetState then picks which frame and markers
 * are shown, and the lock and minigame-timer coroutines update parts of the card over time. Clicks
 * go to a callback set through SetClickCb. A drag-drop release is sent to the GUIcharacter root of
 * the character scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using GodLib;

public class ITEM_character_small_list : GUIGodDragDropItem
{    
    #region class, enum

    /// <summary>
    /// Null is allowed and shows an empty card. SetState, the minigame timer and OnClone read it
    /// without a null check.
    /// </summary>
    private Character _character;        
    public Character _Character {  get { return _character; } }

    public enum State
    {
        NORMAL,
        EQUIP,
        SELECT,
        MIX,    // in a GUICharacterMix slot
    };
    public State _State { get; private set; }

    #endregion

    #region Variable

    private GameObject _goPivot;        

    //frame    
    private GameObject _goFrameNormal;
    public CharacterHighGradeFrame _highGrade;
    private ITEM_Star _itemStar;
	private GameObject _goFrameEvolve;
    private GameObject _goFrameEquip;
    private GameObject _goFrameSelect;

    public bool _ShowEffect = true;

    //black cover
    private GameObject _goFrameBlind;        

    //NoHave
    private GameObject _goNoHave;

    //normal & equip & evolve
    private UITexture _texImg;
    private UILabel _lblLevel;
    private UILabel _lblName;      
    private GameObject _goStateNew;
    private GameObject _goStateEquip;
    private GameObject _goLockOn;
    private GameObject _goLockOnMessage;
    private GameObject _goLockOffMessage;
    private GameObject _goLv;         
    private GameObject _goStarInfo;
    private GameObject _goHiddenCard;

    //box
    private UISprite _spGradeBox;

    #endregion

    /// <summary>
    /// Called with this item on click, unless the pivot is hidden; no callback means clicks do
    /// nothing.
    /// </summary>
    private System.Action<ITEM_character_small_list> _clickCb;

    /// <summary>
    /// Lets Initialize be called again on a reused item without looking up the children a second
    /// time.
    /// </summary>
    private bool _initialized = false;
    public override void InitComponent()
    {        
        _goPivot = util.Find(gameObject, "pivot");
        _goFrameEvolve = util.Find(gameObject, "pivot/frame_evolve");
        _goFrameEquip = util.Find(gameObject, "pivot/frame_equip");        
        _goFrameNormal = util.Find(gameObject, "pivot/frame_normal");
        _highGrade = util.GetOrAddComponent<CharacterHighGradeFrame>(util.Find(gameObject, "pivot/frame_high_grade"));
        _goFrameSelect = util.Find(gameObject, "pivot/frame_select");

        _goFrameBlind = util.Find(gameObject, "pivot/black_cover");

        _goNoHave = util.Find(gameObject, "pivot/no_charcter_text");

        _texImg = util.GetComponent<UITexture>(gameObject, "pivot/img_char/img");
        _lblLevel = util.GetComponent<UILabel>(gameObject, "pivot/Lv/level");        
        _lblName = util.GetComponent<UILabel>(gameObject, "pivot/name");        

        _goStateNew = util.Find(gameObject, "pivot/state_new");
        _goStateEquip = util.Find(gameObject, "pivot/state_equip");
        _itemStar = util.GetOrAddComponent<ITEM_Star>(util.GetComponent<PrefabInstance>(gameObject, "pivot/star_info/PI_STAR").Instance);
        _goLockOn = util.Find(gameObject, "pivot/lock/lock_on");
        _goLockOnMessage = util.Find(gameObject, "pivot/lock/lock_on_message");
        _goLockOffMessage = util.Find(gameObject, "pivot/lock/lock_off_message");
        _goLv = util.Find(gameObject, "pivot/Lv");        
        _goStarInfo = util.Find(gameObject, "pivot/star_info");
        _goHiddenCard = util.Find(gameObject, "pivot/icon_hiddencard");
        _spGradeBox = util.GetComponent<UISprite>(gameObject, "pivot/box_grade");

        // The click listener sits on the root object, so SetBlind turning off the root collider is
        // what blocks clicks.
        UIEventListener.Get(gameObject).onClick = OnClickItem;
    }    

    /// <summary>
    /// slotIndex defaults to -1 and is passed straight to the base item. The blind cover is cleared
    /// on every call, which also turns the collider back on.
    /// </summary>
    public void Initialize(Type type, Character character, int slotIndex = -1)
    {
        base.Initialize(type, slotIndex);

        _character = character;
        if (!_initialized)
        {
            InitComponent();
            _initialized = true;
        }
        SetBlind(false);
        SetInfo();
        
        SetStar(_character);
        SetGradeBox(_character);        
    }

    private void SetInfo()
    {
        _goLv.SetActive(_character != null);
        _lblName.text = _character != null ? StringManager.Instance().GetString(_character.charaterInfo.nameIndex) : string.Empty;
        _lblLevel.text = _character != null ? _character._level.ToString() : string.Empty;

        // A null character gives an empty key, so SetTexture2 receives an empty string rather than
        // a portrait name.
        string texKey = _character != null ? string.Format("Sprite{0}", _character.charaterInfo.portraitName) : string.Empty;        
        UtilForNGUI.SetTexture2(_texImg, texKey);

        _goLockOn.SetActive(_character != null ? _character.isLock : false);
        _goHiddenCard.SetActive(_character != null ? _character.userItemCharacter.hidden_card > 0 : false);
    }

    public void SetClickCb(System.Action<ITEM_character_small_list> cb)
    {
        _clickCb = cb;
    }

    public void SetActive(bool flag)
    {
        _goPivot.SetActive(flag);
        // OnClickItem checks only the pivot's activeSelf, so a hidden card ignores clicks even
        // though its collider stays on.
        this.enabled = flag;
    }

    public bool GetActive()
    {
        return _goPivot.activeSelf;
    }

    public void SetBlind(bool flag)
    {
        _goFrameBlind.SetActive(flag);
        // Needs a Collider on the root object. It is turned off while the cover is shown, so a
        // blinded card cannot be clicked or dragged.
        gameObject.GetComponent<Collider>().enabled = !flag;
    }

    public void SetNoHave(bool flag)
    {
        // Shares the black cover with SetBlind but leaves the collider alone, so a no-have card
        // can still be clicked.
        _goFrameBlind.SetActive(flag);
        _goNoHave.SetActive(flag);
    }

    public void SetEvolve(bool flag)
    {
        _goFrameEvolve.SetActive(flag);
    }

    public void SetLockMessage(bool showMessage, bool isLockOnMessage)
    {
        _goLockOnMessage.SetActive(showMessage && isLockOnMessage);
        _goLockOffMessage.SetActive(showMessage && !isLockOnMessage);
    }

    public void PlayLockAni(bool isLock)
    {
        // The coroutine is started by name so it can be stopped by name; stopping first means a
        // new lock or unlock animation replaces one that is still running.
        StopCoroutine( "CoPlayLockAni");
        StartCoroutine("CoPlayLockAni", isLock);
    }

    private IEnumerator CoPlayLockAni(bool isLock)
    {
        SetLockMessage(true, !isLock);
        // The lock icon is shown for unlocking too, so the unlock animation is visible; it is
        // hidden only after that animation has finished.
        _goLockOn.SetActive(true);
        
        Animation ani = _goLockOn.GetComponent<Animation>();
        
        ani.Stop();

        if (isLock)
        {
            ani.Play("common_lock_on");
        }
        else
        {
            ani.Play("common_lock_off");
        }
        
        // Polls once a frame until the clip ends; the next coroutine call cuts this wait short.
        while (ani.isPlaying)
        {
            yield return null;
        }

        if (!isLock)
        {
            _goLockOn.SetActive(false);
        }
    }
	
#region Frame

    public void SetState(State state)
    {
        // Expects a non-null character, because isNew and grade are read without a check. The
        // select frame, equip frame and equip marker are reset first, so only the branch below
        // decides whether they show.
        _State = state;        

        _goFrameSelect.SetActive(false);
        _goStateEquip.SetActive(false);
        _goFrameEquip.SetActive(false);

        if (_Character.isNew)
        {
            _goStateNew.SetActive(true);
            _lblName.gameObject.SetActive(false);   // 새 캐릭의 경우 이름라벨을 숨긴다.
        }
        else
        {
            _goStateNew.SetActive(false);
            _lblName.gameObject.SetActive(true);    // 새 캐릭이 아닌경우 이름라벨을 보인다.
        }

        if (_State == State.NORMAL)
        {
            SetNormalFrame();
        }
        else if (_State == State.EQUIP)
        {
            // Equip keeps the normal frame rule but hides the new marker and the name, even for a
            // new character.
            SetNormalFrame();            
            _goFrameEquip.SetActive(true);
            _goStateEquip.SetActive(true);
            _goStateNew.SetActive(false);
            _lblName.gameObject.SetActive(false);   // 새 캐릭이 아닌경우에도 장착중이면 이름을 숨긴다.
        }
        else if (_State == State.SELECT)
        {
            // Select hides the normal frame directly and skips the high-grade check.
            _goFrameNormal.SetActive(false);
            _goFrameSelect.SetActive(true);
        }
        else
        {
            // Any other value, MIX included, only logs; the frames reset above stay hidden.
            MLog.LogError("Invalid state: " + state);
        }
    }

    private void SetNormalFrame()
    {
        bool entHightGrade = Character.IsHighGrade(_Character.grade);

        // For high grades the normal frame is hidden and _highGrade draws the border instead.
        _goFrameNormal.SetActive(!entHightGrade);        
    }
#endregion
    
    #region star

    private void SetStar(Character character)
    {
        if (character != null)
        {
            bool hasSkill = character._hasSkill;
            // The extra arguments are passed as an object array of the skill flag and the plus
            // flag, in that order.
            _itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (int)character.grade, new object[]{hasSkill, character._isPlus});

            CharacterHighGradeFrame.ARG arg = new CharacterHighGradeFrame.ARG();

            arg.characterID = _Character.iteminfo_char_ID;
            arg.grade = _Character.grade;
            arg.level = _character._level;
            arg.showEffect = _ShowEffect;
            arg.hiddenCardID = _Character.userItemCharacter.hidden_card;

            _highGrade.Initialize(arg);
        }
        else
        {
            // -2 is the grade passed for an empty card, and the high-grade frame is hidden; a
            // later non-null Initialize does not turn it back on here.
            _itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, -2, new object[] { false, false });
            _highGrade.gameObject.SetActive(false);
        }
    }

    #endregion

    #region box

    private void SetGradeBox(Character character)
    {
        if (character != null)
        {
            // Grades 9 to 12 each have their own box sprite (for example grade 10 gives
            // "bg_char_6star_gold"); every other grade, and a null character, uses "bg_char".
            if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_9)
            {
                _spGradeBox.spriteName = "bg_char_6star";
            }
            else if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_10)
            {
                _spGradeBox.spriteName = "bg_char_6star_gold";
            }
            else if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_11)
            {
                _spGradeBox.spriteName = "bg_char_6star_platinum";
            }
            else if (character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_12)
            {
                _spGradeBox.spriteName = "bg_char_6star_diamond";
            }
            else
            {
                _spGradeBox.spriteName = "bg_char";
            }
        }
        else
        {
            _spGradeBox.spriteName = "bg_char";
        }
    }

    #endregion

    private GUIcharacter GetGuiCharacter()
    {
        // Returns null outside the character scene, after logging an error.
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_CHARACTER)
        {
            MLog.LogError("Current Scene must be SCENE_SKILL");
            return null;
        }

        return GameGlobal.Instance().currentSceneMsg._CurrentRoot as GUIcharacter;
    }

    private void OnClickItem(GameObject go)
    {
        if (!GetActive())
        {
            return;
        }

        if (_clickCb != null)
        {
            _clickCb(this);
        }
    }

    protected override void OnClone(GameObject goOrigin)
    {
        base.OnClone(goOrigin);
        // The drag copy is drawn at half alpha; ProcessOnDragDropRelease sets it back to 1 for
        // CHARACTER_SMALL_ALL items.
        ui_widget_.alpha = 0.5f;

        ITEM_character_small_list originItem = goOrigin.GetComponent<ITEM_character_small_list>();
        _character = originItem._character;

        // The copy reuses the ARG that the original stored in its high-grade frame, so it draws
        // the same frame without rebuilding the argument.
        _highGrade.Initialize(originItem._highGrade._arg);
        _itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (int)originItem._Character.grade, new object[] { originItem._Character._skillID > 0, originItem._Character._isPlus });
    }

    protected override void ProcessOnDragDropRelease(GUIGodDragDropItem targetItem)
    {
        // For CHARACTER_SMALL_ALL the base class handles the release and a drop on nothing stops
        // there. For other types the drop is forwarded even when targetItem is null, and this
        // item's object is then destroyed at once.
        if (_OriginItem._Type == Type.CHARACTER_SMALL_ALL)
        {
            base.ProcessOnDragDropRelease(targetItem);

            ui_widget_.alpha = 1f;

            if (targetItem == null)
            {
                return;
            }

            GetGuiCharacter().OnItemDrop(_OriginItem, targetItem);
        }
        else
        {
            GetGuiCharacter().OnItemDrop(_OriginItem, targetItem);
            NGUITools.DestroyImmediate(gameObject);
        }
    }

    public void SetActiveHighGradeFrame(bool flag)
    {
        if (_highGrade != null)
        {
            _highGrade.gameObject.SetActive(flag);
        }
    }

    public void SetActiveStarInfo(bool flag)
    {
        if (_goStarInfo != null)
        {
            _goStarInfo.SetActive(flag);
        }
    }

    public void SetActiveLevel(bool flag)
    {
        if (_goLv != null)
        {
            _goLv.SetActive(flag);
        }
    }

    public void SetActiveLock(bool flag)
    {
        if (_goLockOn != null)
        {
            _goLockOn.SetActive(flag);
        }
    }

    /// <summary>
    /// Bundles the object and label, because StartCoroutine by name takes only one argument.
    /// </summary>
    public class CheckTimeParameter
    {
        public GameObject _gameObject = null;
        public UILabel _label = null;
    }

    public void StartCheckMinigameTime(GameObject go, UILabel label)
    {
        CheckTimeParameter ctp = new CheckTimeParameter();
        ctp._gameObject = go;
        ctp._label = label;

        // Stopping by name first keeps a single countdown running per item.
        StopCoroutine("CheckMinigameTime");
        StartCoroutine("CheckMinigameTime", ctp);
    }

    private IEnumerator CheckMinigameTime(object parameter)
    {
        CheckTimeParameter ctp = parameter as CheckTimeParameter;
        GameObject _golabel = ctp._gameObject;
        UILabel _label = ctp._label;
        _golabel.SetActive(true);

        while (true)
        {
            // Remaining seconds are the character's minigame_limittime minus the current UTC time;
            // for example, 1000 minus 940 shows 60. At zero or below the label object is hidden
            // and the loop ends.
            long remainTime = _character.userItemCharacter.minigame_limittime - TimeManager.GetCurrntUTCTime();
            if (remainTime <= 0) 
            {
                _golabel.SetActive(false);
                break; 
            }

            _label.text = StringManager.Instance().TimeToStr(remainTime, true);

            // The label is refreshed twice a second, not once a frame.
            yield return new WaitForSeconds(0.5f);
        }
    }
}
