/*
 * Shows a character collection popup. A recycling grid lists the book data's entries, and picking
 * one fills the detail panel with name, description, stats, star frame, buff stats, a timed
 * special ability and an animated figure. Each grid cell is built from a synthetic character at
 * the entry's max grade and max exp. While nothing is selected, the first cell activated becomes
 * the displayed one. Selection lives in _selectIndex and _kvSelectedIndex. The figure sits under a
 * pivot object that is created here only when the scene has none, and two coroutines started by
 * name drive its animation and the ability countdown.
 */
using UnityEngine;
using GodLib;
using System;
using System.Collections;
using System.Collections.Generic;

public class POPUP_character_popup_book : POPUP_Base
{
    /// <summary>
    /// Character shown in the detail panel; SetSDCharacter compares against it to skip reloading
    /// the same model.
    /// </summary>
    private Character _character;

    /// <summary>
    /// Six stat rows, bound in InitComponent to Character_stat/stat01 through stat06.
    /// </summary>
    CharacterStatInfo[] _statInfos = new CharacterStatInfo[6];

    private UIGridReuse _gridReuse;

    private UILabel _lblName;
    private UILabel _lblDesc;

    private GameObject _goPivotCharacter;

    private ITEM_Star _itemStar;
    private CharacterHighGradeFrame _highGrade;

    // 스킬 연결 버튼
    private GameObject _goBtnSkill;
    private GameObject _goBgSkill;

    // 기본 스텟변경을 위한 추가 선언
    private CharacterStatInfo _statInfoMap;

    /// <summary>
    /// Pivot object instantiated by this popup; it is non-null only when InitComponent created it,
    /// and only then is it destroyed on close or destroy.
    /// </summary>
    private GameObject _goPrefabPivotSD;
    /// <summary>
    /// Parent for the figure model; its children are destroyed whenever a different character is
    /// shown.
    /// </summary>
    private GameObject _goPivotSD;
    private GameObject _goSDCharacter;

    private GameObject _goHiddenCard_noCard;
    private GameObject _goHiddenCard_PISkill;
    private GameObject _goBlindHiddenCard;

    private Animation _charAnimationComp;
    /// <summary>
    /// Clip names cycled by CoPlaySDAnimation; index 0 is the idle played before each random pick,
    /// and the list differs between 3D and non-3D models.
    /// </summary>
    private string[] _aniNames;

    private Camera _camSDCharacter;
    /// <summary>
    /// Camera size read from the prefab before aspect correction.
    /// </summary>
    private float _camSDCharacterDefaultSize;

    private GameObject _goBuffStatInfo;
    private ITEM_skillcard_large_list _skillLarge;

    private GameObject _goCharSpecialAbilityRoot;

    /// <summary>
    /// Last color index, passed back into util.GetRandomNum on each roll; -1 before the first roll.
    /// </summary>
    private int _sdCharacterColorIndex = -1;

    /// <summary>
    /// Grid index of the selected cell; OnGridItemActive compares each cell's index with it to
    /// choose SELECT or NORMAL.
    /// </summary>
    private int _selectIndex = -1;
    /// <summary>
    /// Key -1 means nothing is selected yet, which makes the next activated grid cell the default
    /// selection.
    /// </summary>
    private KeyValuePair<int, int> _kvSelectedIndex = new KeyValuePair<int, int>(-1, -1);

    /// <summary>
    /// Assigned only when a 3D model loads; when non-null, a non-empty name from it replaces the
    /// randomly picked clip.
    /// </summary>
    private CharacterIdleAnimationSelector _characterIdleAnimationSelector;

    /// <summary>
    /// Looks up each child widget by path and attaches components, so it must run before anything
    /// touches these fields; OnInitialized calls it first.
    /// </summary>
    private void InitComponent()
    {
        this._gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "ScrollView/Grid"));
        this._goPivotCharacter = util.Find(gameObject, "Card_back/panelCharacter/pivotCharacter");
        this._lblDesc = util.GetComponent<UILabel>(gameObject, "character_info/character_info");
        this._lblName = util.GetComponent<UILabel>(gameObject, "character_info/name");
        this._itemStar = util.GetOrAddComponent<ITEM_Star>(util.GetComponent<PrefabInstance>(gameObject, "Card_back/panelUI/star_info/PI_STAR").Instance);
        this._highGrade = util.GetOrAddComponent<CharacterHighGradeFrame>(util.Find(gameObject, "Card_back/panelUI/star_info/frame_high_grade"));
        this._goBtnSkill = util.Find(gameObject, "hidden card/ico_info");
        this._goBgSkill = util.Find(gameObject, "Card_back/panelCharacter/bg_img/bg_character_skill");
        this._goHiddenCard_noCard = util.Find(gameObject, "hidden card/no card");
        this._goHiddenCard_PISkill = util.Find(gameObject, "hidden card/PI_SKILL");
        this._goBlindHiddenCard = util.Find(gameObject, "hidden card/lock_card");
        // Lock overlay starts hidden; the selection handlers turn it on only when the shown card
        // is not in the inventory.
        this._goBlindHiddenCard.SetActive(false);

        // The figure pivot is only built when none exists in the scene; otherwise the existing
        // pivot is used and the camera field stays null.
        if (GameObject.Find("SDCharacterPivot") == null)
        {
            UnityEngine.Object objP = ResourceManager.Load("Prefab/GUI/SDCharacterPivot");
            this._goPrefabPivotSD = UnityEngine.Object.Instantiate(objP) as GameObject;
            util.GetComponent<Camera>(this._goPrefabPivotSD, "Camera").depth = 16;
            this._goPivotSD = util.Find(this._goPrefabPivotSD, "CharacterPivot");
            this._camSDCharacter = util.GetComponent<Camera>(this._goPrefabPivotSD, "Camera");
            this._camSDCharacterDefaultSize = this._camSDCharacter.orthographicSize;
            // Aspect correction: this ratio equals 16/9, so on a 2400x1080 screen currentRate is
            // about 2.222, mod is 0.8 and the size shrinks to 80% of default; on 1920x1080 mod is
            // 1 and the size is unchanged.
            float originalRate = 1.7777778f;
            float currentRate = ((float)Screen.width / (float)Screen.height);
            float mod = originalRate / currentRate;
            this._camSDCharacter.orthographicSize = this._camSDCharacterDefaultSize * mod;
        }
        else
        {
            this._goPivotSD = util.Find(GameObject.Find("SDCharacterPivot"), "CharacterPivot");
        }

        for (int i = 0; i < 6; i++)
        {
            // Format {0:00} pads to two digits, so i = 0 finds stat01 and i = 5 finds stat06.
            GameObject goStat = util.Find(gameObject, string.Format("Character_stat/stat{0:00}", (i + 1)));
            this._statInfos[i] = goStat.AddComponent<CharacterStatInfo>();
            this._statInfos[i].InitComponent();
        }

        // 스텟 정보 컴포넌트
        GameObject goStat_map = util.Find(gameObject, "Character_stat/stat_map");
        this._statInfoMap = goStat_map.AddComponent<CharacterStatInfo>();
        this._statInfoMap.InitComponent();

        // 버프 정보
        this._goBuffStatInfo = util.Find(gameObject, "Card_back/panelUI/stat_info");

        // 스킬 연결 버튼
        UIEventListener.Get(_goBtnSkill).onClick = OnButton_btn_info_skill;

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        // The close button, the back button and the back board all route to OnButton_btn_close, so
        // every exit path shares its cleanup.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        this._cbClickBackBoard = this.OnButton_btn_close;

        // 3d 얻을 스킬 카드 정보
        PrefabInstance pi_skill = util.GetComponent<PrefabInstance>(gameObject, "hidden card/PI_SKILL");
        this._skillLarge = util.GetOrAddComponent<ITEM_skillcard_large_list>(pi_skill.Instance);

        // 캐릭터 스킬 정보
        this._goCharSpecialAbilityRoot = util.Find(gameObject, "Card_back/panelCharacter/new_char_event_skill");
    }

    /// <summary>
    /// Order matters: widgets are bound first, then the grid gets its prefab and item callback, and
    /// only then is the list reset to the book count.
    /// </summary>
    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // Grid cells are CHARACTER_SMALL_LIST instances; OnGridItemActive fills each one as it
        // becomes active.
        _gridReuse._Prefab = ResourceManager.Load("Prefab/CHARACTER_SMALL_LIST") as GameObject;
        _gridReuse.Initialize(OnGridItemActive, true);

        //오브젝트 이동방지
        _gridReuse.ResetPosition(DataManager.instance._characterBookInfoList.Count);

        RefreshCharacterBookList();

        // #19188
        // 여기서 팝업이 열렸을때, 이퀄리움이나, 시작연속 보상팝업에 '캐릭터 도감 확인하기' 가 떠있으면 초기화 해줄것
        if (PlayerPrefs.GetInt(PlayerPrefsKey.CHARACTER_HIDDEN_CARD_OPEN, 0) == 1)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.CHARACTER_HIDDEN_CARD_OPEN, 0);
        }

        // #19188
        // 캐릭터 탭에 캐릭터 도감 버튼에 딱지 UI 끄기
        GUIcharacter guiCharacter = GameGlobal.Instance().currentSceneMsg._CurrentRoot as GUIcharacter;
        // The alert is cleared only when the current scene root is the character screen with its
        // list present; otherwise this step does nothing.
        if (guiCharacter != null && guiCharacter._GuiCharacterList != null)
        {
            guiCharacter._GuiCharacterList.SetHiddenCardAlert();
        }

        // [AT.Dradevo GameLog] 캐릭터 진입
        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(4005L, "none", -1, -1, "none");
    }

    /// <summary>
    /// Grid callback for each cell that becomes active, given the book index and the recycled
    /// object; it reinitializes the cell every time and may make it the default selection.
    /// </summary>
    void OnGridItemActive(int index, GameObject go)
    {
        // 리스트가 움직이기 전에 SpringPanel의 target을 움직인 곳으로 바꾸는 일
        UIScrollView scrollView = _gridReuse._ScrollView; ;
        SpringPanel springPanel = scrollView.transform.GetComponent<SpringPanel>();
        if (springPanel != null)
        {
            springPanel.enabled = false;
        }


        // 이상 현상 방지
        UIPanel panel = _gridReuse._ScrollView.panel;
        if (panel != null)
        {
            panel.Refresh();
        }

        CharacterBookInfo charInfo = DataManager.instance._characterBookInfoList[index];
        int _itemInfoID = 0;

        _itemInfoID = charInfo.iteminfo_id;

        if (charInfo == null)
        {
            MLog.LogError("CharacterBookInfo is null. _itemInfoID : " + _itemInfoID);

            return;
        }

        // Entries without ability data, or at or above the grade cap, are logged and skipped
        // before the cell is initialized.
        if (!DataManager.instance._characterAbilityMap.ContainsKey(_itemInfoID))
        {
            MLog.LogError("_characterAbilityMap is null. _itemInfoID : " + _itemInfoID);
            return;
        }

        if (charInfo.max_grade >= (int)Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_MAX)     // should not exceed Max grade 11(4성 최대)
        {
            MLog.LogError("abilityInfo is null. index : " + charInfo.max_grade);
            return;
        }

        // Synthetic record for display: seq -1, the entry's max grade, the max exp for that grade
        // and limittime 0, so the cell shows the character fully grown.
        USER_ITEM_CHARACTER userCharInfo = new USER_ITEM_CHARACTER();
        userCharInfo.seq = -1;
        userCharInfo.iteminfo_char_ID = _itemInfoID;
        userCharInfo.grade = charInfo.max_grade;
        userCharInfo.exp = Character.MaxExp(_itemInfoID, (Define.CHARACTER_GRADE_TYPE)(userCharInfo.grade));
        userCharInfo.limittime = 0;

        Character character = Character.Create(userCharInfo);

        ITEM_character_small_list item = util.GetOrAddComponent<ITEM_character_small_list>(go);

        item.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, character, charInfo.max_grade);
        item._ShowEffect = false;
        // The cell is reset to NORMAL here before the checks below may switch it to SELECT.
        item.SetState(ITEM_character_small_list.State.NORMAL);
        item.SetClickCb(OnClickItem);
        
	item.enabled = false;

        // 대표 캐릭터 설정
        if (_kvSelectedIndex.Key == -1)
        {
            _kvSelectedIndex = new KeyValuePair<int, int>(index, 0);
            _selectIndex = index;

            SetCharacter(item);

            // _skillID -1 marks a character without a hidden card; otherwise the card is shown,
            // and if the inventory lacks it the lock overlay covers it and a click on the card
            // area shows a toast.
            if(item._Character._skillID != -1)
            {
                _goHiddenCard_PISkill.SetActive(true);
                _goHiddenCard_noCard.SetActive(false);
                SetCard(item._Character._skillID);

                // 만약 해당 카드를 보유 하고 있지 않다면? 가려서 보여줌
                if (GameGlobal.Instance().Inventory._hiddenCardList.Find(x => x.hiddenCardID == item._Character._skillID) == null)
                {
                    _goBlindHiddenCard.SetActive(true);
                    UIEventListener.Get(util.Find(gameObject, "hidden card")).onClick = OnClick_LargeList;
                }
                else
                {
                    UIEventListener.Get(util.Find(gameObject, "hidden card")).onClick = null;
                }
            }
            else
            {
                _goHiddenCard_PISkill.SetActive(false);
                _goHiddenCard_noCard.SetActive(true);
            }
        }
        else if (_selectIndex == index)
        {
            item.SetState(ITEM_character_small_list.State.SELECT);
        }
        else
        {
            item.SetState(ITEM_character_small_list.State.NORMAL);
        }
    }

    private GameObject GetEmptyItem()
    {
        for (int i = 0; i < _gridReuse.transform.childCount; i++)
        {
            GameObject go = _gridReuse.transform.GetChild(i).gameObject;
            if (go.activeSelf == false)
            {
                go.SetActive(true);
                return go;
            }
        }

        UnityEngine.Object obj = ResourceManager.Load("Prefab/CHARACTER_SMALL_LIST") as GameObject;
        GameObject goRT = ResourceManager.Instantiate(obj as GameObject, _gridReuse.transform, _gridReuse.gameObject.layer);
        return goRT;
    }

    /// <summary>
    /// Resolves a clicked cell to the book entries with the same item ID and grade, selects each
    /// through OnItemClick and updates the hidden card panel. The loop does not stop at a match, so
    /// with several matches the last one decides the card shown. The overlay is hidden first so it
    /// stays on only for an unowned card.
    /// </summary>
    private void OnClickItem(ITEM_character_small_list item)
    {
        bool bClickBlindHiddenCard = false;
        _goBlindHiddenCard.SetActive(false);
        for (int i = 0; i < (DataManager.instance._characterBookInfoList.Count); i++)
        {
            if (DataManager.instance._characterBookInfoList[i].iteminfo_id == item._Character.charaterInfo.itemInfoID && DataManager.instance._characterBookInfoList[i].max_grade == (int)item._Character.grade)
            {
                OnItemClick(DataManager.instance._characterBookInfoList[i].iteminfo_id, i);

                if (item._Character._skillID != -1)
                {
                    _goHiddenCard_PISkill.SetActive(true);
                    _goHiddenCard_noCard.SetActive(false);
                    SetCard(item._Character._skillID);

                    // 보유 하고 있지 않다면? 가려서 보여줌
                    if (GameGlobal.Instance().Inventory._hiddenCardList.Find(x => x.hiddenCardID == item._Character._skillID) == null)
                    {
                        _goBlindHiddenCard.SetActive(true);
                        bClickBlindHiddenCard = true;
                    }
                }
                else
                {
                    _goHiddenCard_PISkill.SetActive(false);
                    _goHiddenCard_noCard.SetActive(true);
                }
            }
        }

        // The card area's click handler is set once after the loop, from the ownership result of
        // the last match.
        if(bClickBlindHiddenCard)
        {
            UIEventListener.Get(util.Find(gameObject, "hidden card")).onClick = OnClick_LargeList;
        }
        else
        {
            UIEventListener.Get(util.Find(gameObject, "hidden card")).onClick = null;
        }
        

        _gridReuse.Refresh();
    }

    /// <summary>
    /// 3D 스킬 카드를 가리는 다크막을 제거할때,
    /// 안내메시지 전달
    /// </summary>
    /// <param name="go"></param>
    void OnClick_LargeList(GameObject go)
    {
        PopupManager.ShowToastID("_s_hidden_card_not_use");
    }

    /// <summary>
    /// Momentum is zeroed and the SpringPanel disabled before ResetPosition, so an in-flight scroll
    /// cannot keep moving the list after it is repositioned.
    /// </summary>
    void RefreshCharacterBookList()
    {
        // 리스트가 움직이기 전에 SpringPanel의 target을 움직인 곳으로 바꾸는 일
        UIScrollView scrollView = this._gridReuse._ScrollView;
        
	scrollView.currentMomentum = Vector3.zero;
	
	SpringPanel springPanel = scrollView.transform.GetComponent<SpringPanel>();
	
	if (springPanel != null) springPanel.enabled = false;
	
	UIPanel panel = _gridReuse._ScrollView.panel;
	
        if (panel != null) panel.Refresh();

        _gridReuse.ResetPosition(DataManager.instance._characterBookInfoList.Count);
    }

    /// <summary>
    /// Order matters: SetSDCharacter runs before _character is replaced, so it compares the new
    /// character with the previous one. SetInfo, SetStat and SetStar then read the new _character.
    /// </summary>
    private void SetCharacter(ITEM_character_small_list smallItem)
    {
        smallItem.SetState(ITEM_character_small_list.State.SELECT);

        SetSDCharacter(smallItem._Character);
        // The color is re-rolled on every selection, even when the model is kept.
        SetSDCharacterColor();

		_character = smallItem._Character;
		
        SetInfo();
        SetStat();
        SetStar(_character.grade);

        // 버프 정보 표시.
        // 도감에서는 cur_holding_amount 관련 표기 필요없음
        util.ShowBuffStat(_goBuffStatInfo, _character.iteminfo_char_ID, -1, true);

    }

    private void SetSDCharacterColor()
    {
        //  돌릴 때 마다 sd 캐릭터 컬러를 다르게 한다
        _sdCharacterColorIndex = util.GetRandomNum(0, 3, _sdCharacterColorIndex);
        util.SetSDCharacterColor(this._goSDCharacter, _sdCharacterColorIndex);
    }

    /// <summary>
    /// 3D models load from Prefab/3D/, take their Animation from main_3d and are mirrored on x.
    /// Other models load from Prefab/ and animate on their root. Both go on layer ART_CAM_3, and
    /// the pivot gets a fixed local position.
    /// </summary>
    private void SetSDCharacter(Character character)
    {
        if (_character != null)
        {
            if (character.iteminfo_char_ID == _character.iteminfo_char_ID)
            {
                return;
            }
        }

        _goPivotSD.transform.DestroyChildren();

        GameObject res = null;

        if (character.charaterInfo.use3D > 0)
        {
			_goPivotSD.transform.localScale = Vector3.one;

            res = ResourceManager.Load<GameObject>(string.Format("Prefab/3D/{0}", character.charaterInfo.prefabName));
            _goSDCharacter = ResourceManager.Instantiate(res, _goPivotSD.transform, LayerMask.NameToLayer("ART_CAM_3"), true);

            _charAnimationComp = util.Find(_goSDCharacter, "main_3d").GetComponent<Animation>();

			// AutoBot Idle
			this._characterIdleAnimationSelector = util.Find(_goSDCharacter, "main_3d").GetComponent<CharacterIdleAnimationSelector>();

            _aniNames = new string[8] { "idle", "idle_random", "in_turn", "build", "good", "bad", "win", "lose" };

            // Mirroring negates the x scale, so a model at scale (1,1,1) becomes (-1,1,1).
            util.FlipMesh(_goSDCharacter, true, new Vector3(-_goSDCharacter.transform.localScale.x, _goSDCharacter.transform.localScale.y, _goSDCharacter.transform.localScale.z));
        }
        else
        {
            _goPivotSD.transform.localScale = Vector3.one;

            res = ResourceManager.Load<GameObject>(string.Format("Prefab/{0}", character.charaterInfo.prefabName));
            _goSDCharacter = ResourceManager.Instantiate(res, _goPivotSD.transform, LayerMask.NameToLayer("ART_CAM_3"), false);

            _charAnimationComp = _goSDCharacter.GetComponent<Animation>();

            _aniNames = new string[7] { "ingame_character_idle", "ingame_character_in_turn", "ingame_character_build", "ingame_character_good", "ingame_character_bad", "ingame_character_win", "ingame_character_lose" };
        }

        _goPivotSD.transform.localPosition = new Vector3(-1.4f, -0.855f, 0);
        _goSDCharacter.name = "MyCharacter";

        FlipSpriteActivator flipSpriteActivator = _goSDCharacter.GetComponent<FlipSpriteActivator>();
        if (flipSpriteActivator != null)
        {
            flipSpriteActivator.Flip_Active = true;
        }

        // The loop is stopped and started by name because StopCoroutine(string) only halts
        // coroutines started with a string, so the old model's loop ends before the new one
        // starts.
        StopCoroutine("CoPlaySDAnimation");

        StartCoroutine("CoPlaySDAnimation");

        ResourceManager.Unload(false);
        System.GC.Collect();
    }

    /// <summary>
    /// Endless loop: plays clip 0, waits for it to finish, then plays one pick from
    /// util.GetRandomNum over the list, or the selector's idle name, and waits again. It ends only
    /// through StopCoroutine, or at once if no model or Animation exists.
    /// </summary>
    IEnumerator CoPlaySDAnimation()
    {
        if (_goSDCharacter == null)
            yield break;

        if (_charAnimationComp == null)
            yield break;

        // WrapMode.Once lets isPlaying turn false at clip end, which both wait loops rely on to
        // advance.
        _charAnimationComp.wrapMode = WrapMode.Once;
        while (true)
        {
            _charAnimationComp.Play(_aniNames[0]);
            while (_charAnimationComp.isPlaying)
            {
                yield return null;
            }

            int curAniIndex = util.GetRandomNum(0, _aniNames.Length - 1, 0);

            string aniName = _aniNames[curAniIndex];


            // AUTOBOT Idle
            if (_characterIdleAnimationSelector != null)
            {
                // An empty string from the selector keeps the randomly picked clip.
                string aniChar = _characterIdleAnimationSelector.GetRandomIdleAnimation();
                if (aniChar != string.Empty)
                {
                    aniName = aniChar;
                }
            }

            _charAnimationComp.Play(aniName);
            while (_charAnimationComp.isPlaying)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Name and description come from the character info's string indices; the large portrait is
    /// built under the character pivot before the special ability block is updated.
    /// </summary>
    private void SetInfo()
    {
        // 캐릭터 이름, 설명
        _lblName.text = StringManager.Instance().GetString(_character.charaterInfo.nameIndex);
        _lblDesc.text = StringManager.Instance().GetString(_character.charaterInfo.explainIndex);

        GUICharacterLargePrefab.Create(_character.iteminfo_char_ID, _goPivotCharacter.transform, 25);

        // 캐릭터 스킬 정보
        SetCharSpecialAbilityInfo(_character);
    }

    /// <summary>
    /// Stats are looked up by item ID, grade and level, then written to the six rows and the map
    /// row by Character.SetStatInfo.
    /// </summary>
    private void SetStat()
    {
        List<CHARACTER_ABILITY> characterAbilityList = DataManager.instance.GetCharacterAbilityList(_character.iteminfo_char_ID, (int)_character.grade, _character._level);

        Character.SetStatInfo(characterAbilityList, _statInfos, _statInfoMap, _character._level);
    }

    // 등급에 따라 추가로 반짝이는 효과 적용.
    private void SetStar(Define.CHARACTER_GRADE_TYPE charGradeType)
    {
        // Here a card exists only when _skillID > 0, so both the -1 sentinel and 0 count as no
        // card. The same flag drives the star display and the skill info button.
        bool isExistCard = _character._skillID > 0;
        _itemStar.Initialize(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, (int)_character.grade, isExistCard, _character._isPlus);
        _highGrade.Initialize(new CharacterHighGradeFrame.ARG
        {
        characterID = _character.iteminfo_char_ID,
        grade = _character.grade,
        level = _character._level,
        showEffect = true,
        goBgSkill = _goBgSkill
            });

        _goBtnSkill.SetActive(isExistCard);
    }

    /// <summary>
    /// Builds a display-only skill card from a record that sets only the skill ID.
    /// </summary>
    private void SetCard(int itemInfoID)
    {
        SkillCard skillCard = SkillCard.Create(new USER_ITEM_SKILL() { iteminfo_skill_ID = itemInfoID });
        _skillLarge.Initialize(skillCard);
    }

    /// <summary>
    /// Key becomes the first book index whose item ID matches, and Value and _selectIndex become
    /// the grid index passed in. For example, with entries 3 and 4 sharing an ID, selecting 4 gives
    /// Key 3 and Value 4.
    /// </summary>
    public void OnItemClick(int itemInfoID, int smallItemIndex)
    {
        for (int i = 0; i < DataManager.instance._characterBookInfoList.Count; i++)
        {
            if (DataManager.instance._characterBookInfoList[i].iteminfo_id == itemInfoID)
            {
                _kvSelectedIndex = new KeyValuePair<int, int>(i, smallItemIndex);
                break;
            }
        }

        this._selectIndex = smallItemIndex;

        // Relies on a live cell existing at _selectIndex, because SetCharacter uses it directly.
        ITEM_character_small_list item = this._gridReuse.GetItemByIndex<ITEM_character_small_list>(_selectIndex);

        SetCharacter(item);
    }

    /// <summary>
    /// The pivot is destroyed only when this popup created it, so a pivot that already existed in
    /// the scene survives the close.
    /// </summary>
    void OnButton_btn_close(GameObject goBtn)
    {
        StopCoroutine("CoPlaySDAnimation");

        if (_goPrefabPivotSD != null)
        {
            UnityEngine.Object.Destroy(_goPrefabPivotSD);
        }

        _highGrade.gameObject.SetActive(false);
        PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.CHARACTER_BOOK }, gameObject);

        GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_CHARACTER_BOOK);
    }

    /// <summary>
    /// Opens the skill info popup for the shown character's _skillID; the button is active only
    /// when SetStar found a card.
    /// </summary>
    void OnButton_btn_info_skill(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.CHARACTER_SKILL_INFO,
            arg = _character._skillID
        });
    }

    /// <summary>
    /// Does nothing when the root is missing. With ability data, the root is hidden and shown again
    /// only if the goods info resolves, so data without goods info leaves it hidden. Title and
    /// description come from that goods entry, and the countdown restarts with the ability's end
    /// time.
    /// </summary>
    private void SetCharSpecialAbilityInfo(Character specialAbilityCharacter)
    {
        if (_goCharSpecialAbilityRoot != null)
        {
            CHAR_SPECIAL_ABILITY_DATA charSpecialAbilityData = DataManager.instance.GetCharSpecialAbilityData(specialAbilityCharacter.iteminfo_char_ID, (int)specialAbilityCharacter.grade, specialAbilityCharacter._level, TimeManager.GetCurrntUTCTime());
            if (charSpecialAbilityData != null)
            {
                _goCharSpecialAbilityRoot.SetActive(false);
                ITEM_GOODS buffInfo;
                if (DataManager.instance.GetItemInfo(charSpecialAbilityData.goodsID, out buffInfo) == true)
                {
                    _goCharSpecialAbilityRoot.SetActive(true);

                    UILabel uiLabelSpecialAbilityTitle = util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/title");
                    if (uiLabelSpecialAbilityTitle != null)
                    {
                        uiLabelSpecialAbilityTitle.text = StringManager.Instance().GetString(buffInfo.name);
                    }

                    UILabel uiLabelSpecialAbilityValue = util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/sub");
                    if (uiLabelSpecialAbilityValue != null)
                    {
                        // The first rate string is split on commas to fill the description format:
                        // "5" fills {0}, and "5,10" fills {0} and {1}. Any other count leaves the
                        // label unchanged.
                        string[] args = buffInfo.rate[0].Split(',');

                        if (args.Length == 1)
                        {
                            uiLabelSpecialAbilityValue.text = string.Format(StringManager.Instance().GetString(buffInfo.desc), args[0]);
                        }
                        else if (args.Length == 2)
                        {
                            uiLabelSpecialAbilityValue.text = string.Format(StringManager.Instance().GetString(buffInfo.desc), args[0], args[1]);
                        }
                    }

                    // Stopping before starting keeps a single countdown running when the selection
                    // changes.
                    StopCoroutine("CharSpecialAbilityRemainTime");
                    StartCoroutine("CharSpecialAbilityRemainTime", charSpecialAbilityData.endTime);
                }
            }
            else
            {
                _goCharSpecialAbilityRoot.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Recomputes the remaining time every frame from the current UTC time; at zero or below it
    /// writes one last value, hides the ability block and ends.
    /// </summary>
    IEnumerator CharSpecialAbilityRemainTime(long endTime)
    {
        UILabel uiLabelRemainTime = util.GetComponent<UILabel>(_goCharSpecialAbilityRoot, "skill/num");
        if (uiLabelRemainTime == null)
            yield break;

        while (true)
        {
            long remainTime = endTime - TimeManager.GetCurrntUTCTime();
            if (remainTime <= 0)
            {
                uiLabelRemainTime.text = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remainTime));
                _goCharSpecialAbilityRoot.SetActive(false);
                yield break;
            }
            else
            {
                // Above 86400 the day format is used: 90000 remaining goes through TimeToStrDay,
                // while 3600 uses the hour-minute-second string.
                if (remainTime > 86400)
                {
                    uiLabelRemainTime.text = StringManager.Instance().TimeToStrDay(remainTime, "SKILL_EVENT_TIME");
                }
                else
                {
                    uiLabelRemainTime.text = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remainTime));
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Opens the character guide popup with no argument.
    /// </summary>
    void OnButton_btn_stat_guide(GameObject goBtn)
    {
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.CHARACTER_GUIDE });
    }

    /// <summary>
    /// Repeats the close-time cleanup, so the coroutine stops and an owned pivot is removed even
    /// when the popup is destroyed without the close handler.
    /// </summary>
    void OnDestroy()
    {
        StopCoroutine("CoPlaySDAnimation");

        if (_goPrefabPivotSD != null)
        {
            UnityEngine.Object.Destroy(_goPrefabPivotSD);
        }
    }
}
