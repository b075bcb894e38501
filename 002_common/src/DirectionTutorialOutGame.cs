/*
 * Runs an out-of-game tutorial one phase at a time. Awake builds an always-on-top guide panel,
 * spotlight, two dialogue boxes and a continue popup, all hidden, and Init then supplies the
 * TutorialManager and scene. The manager passes each TutorialPhase to ProcessTutorialPhase, which
 * performs the action chosen by the phase type and then arms that phase's end triggers. Each
 * trigger fires on a timer, a frame count, a target appearing, a scene change, an animation
 * ending, a UI click, a screen touch, a dialogue click or an awaited packet, and advances by
 * calling MoveNextPhase. The input blocker, touch catcher, awaited packet type and dialogue click
 * flag are held in fields, so a phase can hand them to the trigger or callback that ends it.
 */
using GodLib;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DirectionTutorialOutGame : MonoBehaviour
{
    /// <summary>
    /// Holds the packet type an armed RECV_PACKET trigger waits for. GC_GAME_PACKET_TYPE_END means
    /// nothing is awaited, and OnRecvPacket puts this value back once the awaited packet arrives.
    /// </summary>
    public Packet_GC.PACKET_GC _waitPacketType = Packet_GC.PACKET_GC.GC_GAME_PACKET_TYPE_END; // 패킷 대기: packet wait

    /// <summary>
    /// UI built once in Awake and reused by every phase; Release destroys these objects.
    /// </summary>
    protected GuideTutorial _guideTutorial;
    protected GUISpotLight _spotLight;
    protected GameObject _goPrefabTutorial;
    protected GameObject _goDialogue;
    protected UILabel _lblDialogue;
    protected GameObject _goDialogueFlip;
    protected UILabel _lblDialogueFlip;
    protected GameObject _goPopupTutorialContinue;

    /// <summary>
    /// Set by Init. Init must run before ProcessTutorialPhase, because phase handling, logging and
    /// every trigger go through the manager.
    /// </summary>
    protected TutorialManager _tutorialManager;
    protected SceneMessageEx _scene;
    /// <summary>
    /// Shared by both dialogue boxes. ShowDialog and ShowDialogFlip clear it, DelayDialogueClicker
    /// sets it 0.2 seconds after a box is shown, and both click handlers ignore clicks until then.
    /// </summary>
    bool _isDialogueClickAble = false; // 다이어로그, 깜빡이다이어로그 속성

    /// <summary>
    /// Full-screen input catcher made by a BLOCK_INPUT phase. The time, frame, target-appear and
    /// scene-change triggers destroy it before advancing, and Release destroys it if it is still
    /// there.
    /// </summary>
    GameObject _goBlockInput = null;
    /// <summary>
    /// Full-screen touch catcher made by a TOUCH_SCREEN trigger and destroyed by
    /// OnClick_TouchScreen.
    /// </summary>
    GameObject _goTouchScreen = null;

    /// /////////////////////////////////////////////////////////////////////
    /// Base Function
    /// /////////////////////////////////////////////////////////////////////
    public virtual void Init(TutorialManager tutorialManager, SceneMessageEx scene)
    {
        _tutorialManager = tutorialManager;
        _scene = scene;
    }

    /// <summary>
    /// Awake runs when the component is added, before Init, so the UI exists by the time a manager
    /// is attached.
    /// </summary>
    void Awake()
    {
        InitComponent();
    }
    /// <summary>
    /// Every piece is created hidden, and phases show each one only when needed.
    /// </summary>
    void InitComponent()
    {
        MakeGuideTutorial();
        MakeSpotLight();
        MakeDialogue();
        MakeDialogue_Flip();
        MakePopupTutorialContinue();
    }
    // 가이드튜토리얼은 프리팹을 불러와서 인스턴스화
    void MakeGuideTutorial()
    {
        // The guide prefab is placed under the always-on-top pivot on the ALWAYSONTOP layer, so it
        // draws above the regular UI.
        GameObject prefab_GUIDE_TUTORIAL = ResourceManager.Load<GameObject>("Prefab/GUIDE_TUTORIAL");
        GameObject goGuideTutorial = ResourceManager.Instantiate(prefab_GUIDE_TUTORIAL, GUIManager.Instance._PivotAlwaysOnTop, LayerMask.NameToLayer("ALWAYSONTOP"), false);
        goGuideTutorial.name = "GUIDE_TUTORIAL";
        _guideTutorial = goGuideTutorial.GetComponent<GuideTutorial>();
        _guideTutorial.gameObject.SetActive(false);
    }
    //스포트라이트: spotLight
    void MakeSpotLight()
    {
        // Added as a child of the always-on-top pivot. SetLayer is then applied, so the spotlight
        // and its children render on the ALWAYSONTOP layer.
        GameObject goSpotLight = NGUITools.AddChild(GUIManager.Instance._PivotAlwaysOnTop.gameObject, ResourceManager.Load<GameObject>("Prefab/SpotLight"));
        NGUITools.SetLayer(goSpotLight, LayerMask.NameToLayer("ALWAYSONTOP"));
        goSpotLight.name = "SpotLight";
        _spotLight = goSpotLight.GetComponent<GUISpotLight>();

        // Defaults for the shared spotlight. _isTouchEffect is rewritten on every SHOW_SPOT_LIGHT
        // phase.
        _spotLight._alpha = 1.0f;
        _spotLight._isReplaySpotLight = true;
        _spotLight._isTouchEffect = true;

        _spotLight.Hide();
    }
    // 다이어로그: dialog
    void MakeDialogue()
    {
        // The dialogue hangs from the bottom-anchored always-on-top pivot. Its text label is
        // looked up at main/img_back/text inside the prefab.
        _goDialogue = NGUITools.AddChild(GUIManager.Instance._PivotAlwaysOnTopAnchorBottom.gameObject, ResourceManager.Load<GameObject>("Prefab/TUTORIAL_DIALOGUE"));
        NGUITools.SetLayer(_goDialogue, LayerMask.NameToLayer("ALWAYSONTOP"));
        _goDialogue.name = "TUTORIAL_DIALOGUE";
        _lblDialogue = util.GetComponent<UILabel>(_goDialogue, "main/img_back/text");
        // Hiding the box also clears the click flag, so the box starts hidden and not clickable.
        ShowDialog(false);

        UIButton button = util.GetComponent<UIButton>(_goDialogue, "main/TouchArea");
        EventDelegate ed = new EventDelegate();
        // NGUI binds the handler by method name, so renaming OnClick_Dialog would break the click
        // without a compile error.
        ed.Set(this, "OnClick_Dialog");
        button.onClick.Add(ed);
    }
    // 깜빡이는다이어로그:
    void MakeDialogue_Flip()
    {
        // Same construction as the plain dialogue, from the flip prefab. Its touch area is bound
        // by name to OnClick_DialogFlip.
        _goDialogueFlip = NGUITools.AddChild(GUIManager.Instance._PivotAlwaysOnTopAnchorBottom.gameObject, ResourceManager.Load<GameObject>("Prefab/TUTORIAL_DIALOGUE_FLIP"));
        NGUITools.SetLayer(_goDialogueFlip, LayerMask.NameToLayer("ALWAYSONTOP"));
        _goDialogueFlip.name = "TUTORIAL_DIALOGUE_FLIP";
        _lblDialogueFlip = util.GetComponent<UILabel>(_goDialogueFlip, "main/img_back/text");
        ShowDialogFlip(false);

        UIButton button = util.GetComponent<UIButton>(_goDialogueFlip, "main/TouchArea");
        EventDelegate ed = new EventDelegate();
        ed.Set(this, "OnClick_DialogFlip");
        button.onClick.Add(ed);
    }
    // 튜토리얼 계속 팝업
    void MakePopupTutorialContinue()
    {
        // The popup's only wired control is btn_continue, which hides it again. ToggleTutorialQuit
        // is the method that shows it.
        _goPopupTutorialContinue = NGUITools.AddChild(GUIManager.Instance._PivotAlwaysOnTop.gameObject, ResourceManager.Load<GameObject>("Prefab/TUTORIAL_POPUP_CONTINUE"));
        NGUITools.SetLayer(_goPopupTutorialContinue, LayerMask.NameToLayer("ALWAYSONTOP"));
        _goPopupTutorialContinue.name = "TUTORIAL_POPUP_CONTINUE";
        UIButton button = util.GetComponent<UIButton>(_goPopupTutorialContinue, "Anchor/btn_continue");
        EventDelegate ed = new EventDelegate();
        ed.Set(this, "OnClick_PopupTutorialContinue");
        button.onClick.Add(ed);
        _goPopupTutorialContinue.SetActive(false);
    }
 
    /// /////////////////////////////////////////////////////////////////////
    /// Interface Function
    /// /////////////////////////////////////////////////////////////////////
    // 튜토리얼 페이즈 처리
    public virtual bool ProcessTutorialPhase(TutorialPhase phase)
    {
        // Phase Logging
        MLog.Log(string.Format("---------------------ProcessTutorialPhase {0}:{1}:{2}", _tutorialManager._filePath, phase.type, phase.lineCount));
        // When util.Disconnected reports true for this component, the phase is skipped and false
        // is returned before any UI changes.
        if (util.Disconnected(this))
        {
            return false;
        }
        // Only a SHOW_SPOT_LIGHT phase sets this. The ANIMATION_END trigger later uses it as the
        // object whose animation it waits on.
        GameObject goSpotTarget = null;
        // 가이드 튜토리얼
        if (phase.type == TUTORIAL_PHASE_TYPE.GUIDE_TUTORIAL)
        {
            // _argList[0] selects the guide sub-command, and the rest of the arguments depend on
            // it.
            string type = phase._argList[0];
            if (type.Equals("INIT"))
            {
                // INIT expects three string keys at arguments 1 to 3. They are resolved through
                // StringManager into guide labels 1 to 3 before the guide is shown.
                _guideTutorial.SetLabel(1, StringManager.Instance().GetString(phase._argList[1]));
                _guideTutorial.SetLabel(2, StringManager.Instance().GetString(phase._argList[2]));
                _guideTutorial.SetLabel(3, StringManager.Instance().GetString(phase._argList[3]));
                _guideTutorial.SetActive(true);
            }
            else if (type.Equals("STEP"))
            {
                int nStep = 1;
                int.TryParse(phase._argList[1], out nStep);
                _guideTutorial.SetActiveStep(nStep);
            }
            else if (type.Equals("TOAST"))
            {
                // TOAST activates the guide first, so the toast shows even if the guide was
                // hidden.
                _guideTutorial.SetActive(true);
                _guideTutorial.ShowToast(StringManager.Instance().GetString(phase._argList[1]));
            }
            else if (type.Equals("SHOW"))
            {
                // The SHOW argument maps as follows: TRUE shows the guide, HIDE deactivates it
                // with the hide flag set, and any other word, such as FALSE, deactivates it
                // without the flag.
                bool bActive = false;
                bool bHide = false;
                string strActive = phase._argList[1];
                if (strActive.Equals("TRUE")) { bActive = true; }
                else if (strActive.Equals("HIDE")) { bActive = false; bHide = true; }
                _guideTutorial.SetActive(bActive, bHide);
            }
            else
            {
                MLog.LogError("Invalid GuideTutorial Type:" + type);
                return false;
            }
        }
        //스포트라이트 켜기: spotLight on
        else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_SPOT_LIGHT)
        {
            // _argList[0] names the UI root (see GetTargetUIRoot) and _argList[1] is the child
            // path searched under it.
            GameObject goTargetRootUI = GetTargetUIRoot(phase._argList[0]);
            string strTargetPath = phase._argList[1];
            if (goTargetRootUI == null || strTargetPath == null)
            {
                MLog.LogError(string.Format("SHOW_SPOT_LIGHT - Invalid args at :{0}:{1}", _tutorialManager._filePath, phase.lineCount));
                return false;
            }
            GameObject goLightTarget = null;
            // 그리드 리유스 인덱스로 타겟 찾기
            if (phase._argListEx.Count > 0 && phase._argListEx[0].Equals("GRID_REUSE_INDEX"))
            {
                int nReuseIndex;
                if (!int.TryParse(phase._argListEx[1], out nReuseIndex))
                {
                    MLog.LogError(string.Format("SHOW_SPOT_LIGHT - Invalid argsEx at :{0}:{1}", _tutorialManager._filePath, phase.lineCount));
                    return false;
                }

                GameObject goUIGridReuse = util.Find(goTargetRootUI, strTargetPath);
                if (phase._argListEx.Count == 3)
                {
                    goLightTarget = util.Find(goUIGridReuse.GetComponent<UIGridReuse>().GetGameObjectByIndex(nReuseIndex), phase._argListEx[2]);
                }
                else
                {
                    goLightTarget = goUIGridReuse.GetComponent<UIGridReuse>().GetGameObjectByIndex(nReuseIndex);
                }
            }
            else
            {
                goLightTarget = util.Find(goTargetRootUI, strTargetPath);
            }
            if (goLightTarget == null)
            {
                MLog.LogError("SHOW_SPOT_LIGHT - NULL Target at " + strTargetPath + ", fileLine:" + phase.lineCount);
                return false;
            }

            // A size of -1 is passed when the optional size arguments are absent.
            float sizeX = -1.0f;
            float sizeY = -1.0f;
            GUISpotLight.LIGHT_TYPE type = GUISpotLight.LIGHT_TYPE.CIRCLE;
            // Optional positional arguments: [2] is a GUISpotLight.LIGHT_TYPE name, [3] is the
            // width and [4] is the height. Enum.Parse throws on a name that is not in the enum.
            if (3 <= phase._argList.Count)
            {
                type = (GUISpotLight.LIGHT_TYPE)System.Enum.Parse(typeof(GUISpotLight.LIGHT_TYPE), phase._argList[2]);
            }

            if (4 <= phase._argList.Count)
            {
                float.TryParse(phase._argList[3], out sizeX);
            }

            if (5 <= phase._argList.Count)
            {
                float.TryParse(phase._argList[4], out sizeY);
            }

            //---------------------------------------------------------------------
            // 터치이펙트 끄기: touch effect off
            if (phase._argListEx.Count > 0)
            {
                // Only TOUCH_EFFECT_OFF in _argListEx[0] turns the effect off. Any other value,
                // GRID_REUSE_INDEX included, turns it back on, because the spotlight is shared and
                // an earlier phase may have switched it off.
                string strTouchEffect = phase._argListEx[0];
                if (strTouchEffect.Equals("TOUCH_EFFECT_OFF"))
                {
                    _spotLight._isTouchEffect = false;
                }
                else
                {
                    _spotLight._isTouchEffect = true;
                }
            }
            else
            {
                _spotLight._isTouchEffect = true;
            }
            //---------------------------------------------------------------------
            _spotLight.Show(goLightTarget.transform, GetPositionMono.Type.NGUI, type, sizeX, sizeY);
            goSpotTarget = goLightTarget;
        }
        // 스포트라이트 숨기기: spotLight hide
        else if (phase.type == TUTORIAL_PHASE_TYPE.HIDE_SPOT_LIGHT)
        {
            _spotLight.Hide();
        }
        //다이어로그 시작: dialog show
        else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_DIALOGUE)
        {
            // Showing the box also restarts the 0.2 second click delay. With any argument count
            // other than exactly one, the box is shown but keeps its previous text.
            ShowDialog(true);
            if (phase._argList.Count == 1)
            {
                // The string key is resolved with the owner's nickname, converted from bytes, as
                // the special-string argument. The label then fades from alpha 0 to 1 over 0.5
                // seconds.
                _lblDialogue.text = StringManager.Instance().GetSpecialString(phase._argList[0], Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName));
                _lblDialogue.alpha = 0;
                TweenAlpha.Begin(_lblDialogue.gameObject, 0.5f, 1.0f);
            }
        }
        // 깜빡이 다이어로그 시작
        else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_DIALOGUE_FLIP)
        {
            ShowDialogFlip(true);
            if (phase._argList.Count == 1)
            {
                // Same text and fade handling as SHOW_DIALOGUE, applied to the flip box.
                _lblDialogueFlip.text = StringManager.Instance().GetSpecialString(phase._argList[0], Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName));
                _lblDialogueFlip.alpha = 0;
                TweenAlpha.Begin(_lblDialogueFlip.gameObject, 0.5f, 1.0f);
            }
        }
        // 패킷 전송: send packet
        else if (phase.type == TUTORIAL_PHASE_TYPE.SEND_PACKET)
        {
            // _argList[0] is the name of the packet to send and selects the branch. The later
            // arguments mean different things in each branch.
            if (phase._argList[0] == "CG_USE_TUTORIAL")
            {
                // The wait lock stays up until OnRecvPacket sees the awaited reply; the return
                // false paths below hide it again.
                PopupManager.ShowWaitLockPacket();
                
                // _argList[1] is the tutorial key. Its TUTORIAL_INFO supplies the tutorial index
                // sent to the server and the configFileName that decides the extra fields.
                TUTORIAL_INFO info = DataManager.instance.GetTutorial(phase._argList[1]);
                if (info == null)
                {
                    MLog.LogError("NULL TutorialInfo at " + phase._argList[1]);
                    PopupManager.HideWaitLockPacket();
                    return false;
                }

                // The extra fields stay 0 unless the configFileName below sets them.
                long itemSeq = 0;
                int useCount = 0;
                long mainCharaSeq = 0;
                long subTargetSeq = 0;

                if (info.configFileName == "tutorial_dice_gacha")
                {
                }
                else if (info.configFileName == "tutorial_dice_buy")
                {
                    // For tutorial_dice_buy, the same 500 used to look up the dice-dust item is
                    // sent as the use count, along with that item's seq.
                    USER_ITEM_OTHER dust = GameGlobal.Instance().Inventory.GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, 500);
                    if (dust == null)
                    {
                        MLog.LogError("Null DiceDust");
                        PopupManager.HideWaitLockPacket();
                        return false;
                    }
                    itemSeq = dust.seq;
                    useCount = 500;
                }
                else if (info.configFileName == "tutorial_character_gacha")
                {
                }
                else if (info.configFileName == "tutorial_skillcard_mix")
                {
                }
                else if (info.configFileName == "tutorial_goods_smelt")
                {
                    subTargetSeq = long.MaxValue;
                }

                NetworkProcess.Instance().Send_CG_USE_TUTORIAL(info.tutorialIndex, 1, itemSeq, useCount, mainCharaSeq, subTargetSeq);
            }
            else if (phase._argList[0] == "CG_EQUIP_USER_DICE")
            {
                int diceID = -1;
                // _argList[1] is the dice ID looked up in the inventory. The packet carries the
                // dice's seq, not the ID.
                int.TryParse(phase._argList[1], out diceID);
                USER_ITEM_DICE dice = GameGlobal.Instance().Inventory.GetDice(diceID);
                if (dice == null)
                {
                    MLog.LogError("SEND_PACKET - CG_EQUIP_USER_DICE invalid DiceID:" + diceID);
                    return false;
                }
                else
                {
                    // If this dice is already the equipped one, no packet is sent. The phase is
                    // advanced directly and false is returned.
                    if (GameGlobal.Instance().EquipInfo.dice.seq == dice.seq)
                    {
                        MLog.LogError("SEND_PACKET - CG_EQUIP_USER_DICE alreday equiped Dice ID:" + diceID);
                        _tutorialManager.MoveNextPhase();
                        return false;
                    }
                    else
                    {
                        NetworkProcess.Instance().Send_CG_EQUIP_USER_DICE(dice.seq, 0);
                    }
                }
            }
            else if (phase._argList[0] == "CG_EQUIP_USER_CHARACTER")
            {
                // The character to equip is taken from the _change field of the open
                // character-compare popup.
                POPUP_character_compare itemCharaPopup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.CHARACTER_COMPARE) as POPUP_character_compare;
                NetworkProcess.Instance().Send_CG_EQUIP_USER_CHARACTER(itemCharaPopup._change.seq);
            }
            else if (phase._argList[0] == "CG_EQUIP_USER_GOODS")
            {
            }
            else if (phase._argList[0] == "CG_SKIP_TUTORIAL")
            {
                TUTORIAL_INFO info = DataManager.instance.GetTutorial(phase._argList[1]);
                if (info == null)
                {
                    MLog.LogError("NULL TutorialInfo at " + phase._argList[1]);
                    return false;
                }
                // Sends the tutorial index of the TUTORIAL_INFO found from the key in _argList[1].
                NetworkProcess.Instance().Send_CG_SKIP_TUTORIAL(info.tutorialIndex);
            }
        }
        // 커스텀: custom
        else if (phase.type == TUTORIAL_PHASE_TYPE.CUSTOM)
        {
        }
        // 입력차단: block input 
        else if (phase.type == TUTORIAL_PHASE_TYPE.BLOCK_INPUT)
        {
            // Builds an invisible 10000 by 10000 widget with a matching collider under the
            // always-on-top pivot, so touches land on it rather than on the UI behind. It stays
            // until a timed or polled trigger or Release destroys it.
            _goBlockInput = new GameObject();
            _goBlockInput.name = "BlockInput";
            _goBlockInput.transform.parent = GUIManager.Instance._PivotAlwaysOnTop;
            _goBlockInput.layer = GUIManager.Instance._PivotAlwaysOnTop.gameObject.layer;
            UIWidget widget = _goBlockInput.AddComponent<UIWidget>();
            widget.width = 10000;
            widget.height = 10000;
            BoxCollider box = _goBlockInput.AddComponent(typeof(BoxCollider)) as BoxCollider;
            box.size = new Vector3(10000, 10000, 0);
        }
        // 다음튜토리얼: next tutorial
        else if (phase.type == TUTORIAL_PHASE_TYPE.NEXT_TUTORIAL)
        {
            string strNextTutorial = phase._argList[0];
            // Hands the named tutorial to the current scene message handler, which decides how to
            // start it.
            GameGlobal.Instance().currentSceneMsg.ProcessTutorial(strNextTutorial);
        }
        // set uilabel
        else if (phase.type == TUTORIAL_PHASE_TYPE.SET_UILABEL)
        {
            GameObject goTargetRootUI = GetTargetUIRoot(phase._argList[0]);
            string strTargetPath = phase._argList[1];
            if (goTargetRootUI == null || strTargetPath == null)
            {
                MLog.LogError("SET_UILABEL - Invalid args at fileLine:" + phase.lineCount);
                return false;
            }
            UILabel goTarget = util.GetComponent<UILabel>(goTargetRootUI, strTargetPath);
            if (goTarget == null)
            {
                MLog.LogError("SET_UILABEL - NULL Target at " + strTargetPath + ", fileLine:" + phase.lineCount);
                return false;
            }
            goTarget.text = phase._argList[2];
            StartCoroutine(SetUILabel(goTarget, phase._argList[2]));
        }
        //----------------------------------------------------------------------
        // 메서드호출: call method
        else if (phase.type == TUTORIAL_PHASE_TYPE.CALL_METHOD)
        {
            /*현재 사용하는 시나리오 없음*/
        }
        // 스크롤켜고 끄기: set scroll enable/disable
        else if (phase.type == TUTORIAL_PHASE_TYPE.SCROLL_ENABLE)
        {
            /*현재 사용하는 시나리오 없음*/
        }
        else if (phase.type == TUTORIAL_PHASE_TYPE.LOBBY_CHECKPOPUPS)
        {
            /*현재 사용하는 시나리오 없음*/
        }
        //===========================================================================
        // 프리팹 튜토리얼
        else if (phase.type == TUTORIAL_PHASE_TYPE.PREFAB_TUTORIAL)
        {
            string prefabFile = phase._argList[0];
            // _argList[0] is a resource path. If the load yields no GameObject, nothing is
            // created. An instance is kept so OnClick_TouchScreen can destroy it.
            GameObject goPrefabTutorial = ResourceManager.Load(prefabFile) as GameObject;
            if (goPrefabTutorial != null)
            {
                _goPrefabTutorial = ResourceManager.Instantiate(goPrefabTutorial, GUIManager.Instance._PivotAlwaysOnTop, -1, false);
            }
        }
        //--------------------------------------------------------------------------
        // 씬 전환
        else if (phase.type == TUTORIAL_PHASE_TYPE.CHANGE_SCENE)
        {
            string strScene = phase._argList[0];
            // The scene name must match a GameGlobal.SCENE member, or Enum.Parse throws.
            GameGlobal.SCENE scene = (GameGlobal.SCENE)System.Enum.Parse(typeof(GameGlobal.SCENE), strScene);
            GameGlobal.Instance().ChangeScene(scene, false);
        }
        //======================================================================
        else
        {
            MLog.LogWarning("Not Handle : " + phase.type);
        }

        //---------------------------------------------------------------------
        // End Trigger
        if (phase._endTriggerList.Count != 0)
        {
            for (int i = 0; i < phase._endTriggerList.Count; ++i)
            {
                // 시간 경과: delay
                if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.TIME_END)
                {
                    // The argument is a time in seconds, converted from the trigger's string
                    // argument.
                    float fArg = System.Convert.ToSingle(phase._endTriggerList[i]._argList[0]);
                    StartCoroutine(CheckTimeEndTrigger(fArg));
                }
                else if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.FRAME_END)
                {
                    // The argument is a frame count. With 0, the coroutine does not yield, so
                    // MoveNextPhase runs at once, inside this StartCoroutine call.
                    int nFrameArg = System.Convert.ToInt32(phase._endTriggerList[i]._argList[0]);
                    StartCoroutine(CheckFrameEndTrigger(nFrameArg));
                }
                else if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.TARGET_APPEAR)
                {
                    StartCoroutine(CheckTargetAppearTrigger(phase._endTriggerList[i]._argList));
                }
                else if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.SCENE_CHANGED)
                {
                    StartCoroutine(CheckSceneChangedTrigger(phase._endTriggerList[i]._argList));
                }
                else if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.ANIMATION_END)
                {
                    // In phases other than SHOW_SPOT_LIGHT, goSpotTarget is null, so this trigger
                    // starts nothing.
                    if (goSpotTarget)
                    {
                        StartCoroutine(CheckAnimationEndTrigger(goSpotTarget, phase._argList[0]));
                    }
                }
                else if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.TARGET_UI_CLICK)
                {
                    // Arguments [0] and [1] give the root and path, and _argListEx uses the same
                    // GRID_REUSE_INDEX scheme as SHOW_SPOT_LIGHT. A missing root, path or target
                    // logs an error and moves on to the next trigger.
                    GameObject goTargetRootUI = GetTargetUIRoot(phase._endTriggerList[i]._argList[0]);
                    if (goTargetRootUI == null)
                    {
                        MLog.LogError("Invalid TargetUI_Click TargetRoot:" + phase._endTriggerList[i]._argList[0] + ", tutorial fileLine:" + phase.lineCount);
                        continue;
                    }
                    string strTargetPath = phase._endTriggerList[i]._argList[1];
                    if (string.IsNullOrEmpty(strTargetPath))
                    {
                        MLog.LogError("Invalid TargetUI_Click TargetPath:" + strTargetPath);
                        continue;
                    }
                    //얻어올 타겟: target obtain
                    GameObject goTarget = null;
                    if (phase._endTriggerList[i]._argListEx.Count > 0 && phase._endTriggerList[i]._argListEx[0].Equals("GRID_REUSE_INDEX"))
                    {
                        int nReuseIndex;
                        if (!int.TryParse(phase._endTriggerList[i]._argListEx[1], out nReuseIndex))
                        {
                            MLog.LogError(string.Format("Invalid TargetUI_Click - Invalid argsEx at :{0}:{1}", _tutorialManager._filePath, phase.lineCount));
                            return false;
                        }

                        GameObject goUIGridReuse = util.Find(goTargetRootUI, strTargetPath);
                        if (phase._endTriggerList[i]._argListEx.Count == 3)
                        {
                            goTarget = util.Find(goUIGridReuse.GetComponent<UIGridReuse>().GetGameObjectByIndex(nReuseIndex), phase._endTriggerList[i]._argListEx[2]);
                        }
                        else
                        {
                            goTarget = goUIGridReuse.GetComponent<UIGridReuse>().GetGameObjectByIndex(nReuseIndex);
                        }
                    }
                    else
                    {
                        goTarget = util.Find(goTargetRootUI, strTargetPath);
                    }

                    if (goTarget == null)
                    {
                        MLog.LogError("Invalid TargetUI_Click NULL Target at " + strTargetPath + ", fileLine:" + phase.lineCount);
                        continue;
                    }
                    // A UIButton is preferred. Otherwise a UIEventListener is used, and each
                    // handler removes itself on the first click.
                    UIButton btn = goTarget.GetComponent<UIButton>();
                    UIEventListener listener = goTarget.GetComponent<UIEventListener>();
                    if (btn != null)
                    {
                        EventDelegate ed = new EventDelegate();
                        ed.Set(this, "OnClick_Target_UI_Click");
                        // The button's own GameObject is bound as the delegate parameter, so
                        // OnClick_Target_UI_Click receives the button whose list it must trim.
                        ed.parameters[0] = util.MakeParameter(btn.gameObject, typeof(GameObject));
                        btn.onClick.Add(ed);
                        return false;
                    }
                    else if (listener != null)
                    {
                        listener.onClick += OnClick_Target_UI_Click_EventLister;
                        return false;
                    }
                    else
                    {
                        MLog.LogError("No Button or No EventListenr! at " + strTargetPath);
                        return false;
                    }
                }
                else if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.TOUCH_SCREEN)
                {
                    // Builds a 10000 by 10000 touch catcher with a UIButton bound to
                    // OnClick_TouchScreen. It is parented to the spotlight while the spotlight is
                    // active, so it shares the spotlight's layer; otherwise it goes under the
                    // always-on-top pivot.
                    _goTouchScreen = new GameObject();
                    _goTouchScreen.name = "SpotLight_EndTriggerTouch";
                    if (_spotLight.gameObject.activeSelf)
                    {
                        _goTouchScreen.transform.parent = _spotLight.transform;
                        _goTouchScreen.layer = _spotLight.gameObject.layer;
                    }
                    else
                    {
                        _goTouchScreen.transform.parent = GUIManager.Instance._PivotAlwaysOnTop;
                        _goTouchScreen.layer = GUIManager.Instance._PivotAlwaysOnTop.gameObject.layer;
                    }
                    UIWidget widget = _goTouchScreen.AddComponent<UIWidget>();
                    widget.width = 10000;
                    widget.height = 10000;

                    // ANYWHERE면 화면 어디를 눌러도 받도록 맨 위로
                    int depth = -1;
                    // With the default depth of -1, the catcher sits below widgets of higher
                    // depth.
                    if (phase._endTriggerList[i]._argList.Count > 0)
                    {
                        if (phase._endTriggerList[i]._argList[0].Equals("ANYWHERE"))
                        {
                            depth = 1000;
                        }
                    }
                    widget.depth = depth;

                    BoxCollider box = _goTouchScreen.AddComponent(typeof(BoxCollider)) as BoxCollider;
                    box.size = new Vector3(10000, 10000, 0);

                    UIButton button = _goTouchScreen.AddComponent<UIButton>();
                    EventDelegate ed = new EventDelegate();
                    ed.Set(this, "OnClick_TouchScreen");
                    button.onClick.Add(ed);
                }
                else if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.RECV_PACKET)
                {
                    // Stores the awaited packet type for OnRecvPacket. The name must match a
                    // Packet_GC.PACKET_GC member, or Enum.Parse throws.
                    _waitPacketType = (Packet_GC.PACKET_GC)System.Enum.Parse(typeof(Packet_GC.PACKET_GC), phase._endTriggerList[i]._argList[0]);
                }
            }
        }

        return true;
    }
    // 튜토리얼 페이즈 종료
    void TerminateTutorialPhase()
    {
        //phase 종료 처리
        Release();
    }

    /// <summary>
    /// CurrentRootUI maps to the current root UI and Hud maps to the HUD. Any other string,
    /// LAST_DEPTH included, maps to the popup GUIManager returns for LAST_DEPTH, which may be null.
    /// </summary>
    GameObject GetTargetUIRoot(string targetRootUI)
    {
        GameObject goTargetRootUI = null;
        if (targetRootUI.Equals("CurrentRootUI"))
        {
            goTargetRootUI = GUIManager.Instance._goCurrentRootUI;
        }
        else if (targetRootUI.Equals("Hud"))
        {
            goTargetRootUI = GUIManager.Instance._goHud;
        }
        else
        {
            goTargetRootUI = GUIManager.Instance.GetPoup("LAST_DEPTH");
        }
        return goTargetRootUI;
    }
    /// <summary>
    /// Writes the text again after the frame finishes rendering, so the tutorial text is what
    /// remains even if other code sets the label later in the same frame.
    /// </summary>
    IEnumerator SetUILabel(UILabel label, string text)
    {
        yield return new WaitForEndOfFrame();
        label.text = text;
    }
    /// <summary>
    /// WaitForSeconds counts scaled game time. The input blocker is removed before advancing so the
    /// next phase starts with input open.
    /// </summary>
    IEnumerator CheckTimeEndTrigger(float time)
    {
        yield return new WaitForSeconds(time);

        if (null != _goBlockInput)
        {
            Destroy(_goBlockInput);
        }

        _tutorialManager.MoveNextPhase();
    }
    /// <summary>
    /// Yields one frame per iteration. For example, with 3 the phase advances on the third frame
    /// after the trigger was armed.
    /// </summary>
    IEnumerator CheckFrameEndTrigger(int frame)
    {
        for (int i = 0; i < frame; i++)
            yield return null;

        if (null != _goBlockInput)
        {
            Destroy(_goBlockInput);
        }
        _tutorialManager.MoveNextPhase();
    }
    /// <summary>
    /// lstArg[0] names the root and lstArg[1] the path. Both are checked every frame until the
    /// target exists and is active in the hierarchy, and an optional lstArg[2] adds a delay in
    /// seconds.
    /// </summary>
    IEnumerator CheckTargetAppearTrigger(List<string> lstArg)
    {
        string strDepth = lstArg[0];
        string path = lstArg[1];

        while (true)
        {
            GameObject goTargetRootUI = GetTargetUIRoot(strDepth);
            if (goTargetRootUI != null)
            {
                GameObject goTarget = util.Find(goTargetRootUI, path, true);
                if (goTarget != null && goTarget.activeInHierarchy)
                {
                    break;
                }
            }
            yield return null;
        }

        // float.Parse throws if the delay text is not a number.
        if (lstArg.Count == 3) // DELAY
        {
            float sleepSec = float.Parse(lstArg[2]);
            yield return new WaitForSeconds(sleepSec);
        }

        if (null != _goBlockInput)
        {
            Destroy(_goBlockInput);
        }

        _tutorialManager.MoveNextPhase();
    }
    IEnumerator CheckSceneChangedTrigger(List<string> lstArg)
    {
        // The scene is recorded when the trigger is armed. The check starts only after the first
        // yield, so a change in the arming frame is seen on the next frame.
        GameGlobal.SCENE prevScene = GameGlobal.Instance().GetCurrentScene();

        while (true)
        {
            yield return null;
            GameGlobal.SCENE curScene = GameGlobal.Instance().GetCurrentScene();

            //씬이 바뀌었다.
            if (curScene != prevScene)
            {
                break;
            }
        }

        // An optional lstArg[0] is a delay in seconds, applied after the change is seen.
        if (lstArg.Count == 1) // DELAY
        {
            float sleepSec = float.Parse(lstArg[0]);
            yield return new WaitForSeconds(sleepSec);
        }

        if (null != _goBlockInput)
        {
            Destroy(_goBlockInput);
        }

        _tutorialManager.MoveNextPhase();
    }
    /// <summary>
    /// Waits on the Animation component of the spotlight target until util.WaitAnimation finishes,
    /// then advances. The input blocker is left in place.
    /// </summary>
    IEnumerator CheckAnimationEndTrigger(GameObject go, string aniName)
    {
        yield return StartCoroutine(util.WaitAnimation(go.GetComponent<Animation>(), aniName, null));
        _tutorialManager.MoveNextPhase();
    }

    public virtual void OnClick_Target_UI_Click(GameObject goBtn)
    {
        // Relies on the tutorial's delegate being the last entry in onClick, since
        // ProcessTutorialPhase appended it with Add.
        UIButton button = goBtn.GetComponent<UIButton>();
        int nLastCount = button.onClick.Count;
        button.onClick.RemoveAt(nLastCount - 1);    // 클릭 이벤트가 추가/삭제가 계속되면 누적된다. 이걸 막는 코드. 
        OnClick_EndTrigger(TUTORIAL_PHASE_END_TRIGGER_TYPE.TARGET_UI_CLICK);
    }

    public virtual void OnClick_Target_UI_Click_EventLister(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        // Unsubscribes before advancing, so a later phase that targets the same listener does not
        // get a second callback.
        listener.onClick -= OnClick_Target_UI_Click_EventLister;
        OnClick_EndTrigger(TUTORIAL_PHASE_END_TRIGGER_TYPE.TARGET_UI_CLICK);
    }

    /// <summary>
    /// Advances only if the current phase lists this trigger type. The break makes a type listed
    /// twice advance just once.
    /// </summary>
    public void OnClick_EndTrigger(TUTORIAL_PHASE_END_TRIGGER_TYPE endTriggerType)
    {
        TutorialPhase phase = _tutorialManager.CurTutorialPhase;
        if (phase._endTriggerList.Count != 0)
        {
            for (int i = 0; i < phase._endTriggerList.Count; ++i)
            {
                if (phase._endTriggerList[i].type == endTriggerType)
                {
                    _tutorialManager.MoveNextPhase();
                    break;
                }
            }
        }
    }
    void OnClick_Dialog()
    {
        // Clicks within 0.2 seconds of the box appearing are ignored.
        if (_isDialogueClickAble == false)
            return;

        TutorialPhase phase = _tutorialManager.CurTutorialPhase;
        if (phase._endTriggerList.Count != 0)
        {
            for (int i = 0; i < phase._endTriggerList.Count; ++i)
            {
                if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.DIALOGUE_CLICK)
                {
                    // The next phase is read before advancing. If it is another SHOW_DIALOGUE, the
                    // box stays visible and only its text is replaced, instead of being hidden and
                    // shown again.
                    TutorialPhase nextPhase = _tutorialManager.NextTutorialPhase;
                    if (nextPhase == null || nextPhase.type != TUTORIAL_PHASE_TYPE.SHOW_DIALOGUE)
                    {
                        ShowDialog(false);
                    }
                    _tutorialManager.MoveNextPhase();
                    break;
                }
            }
        }
    }
    void OnClick_DialogFlip()
    {
        // Same flow as OnClick_Dialog, driven by DIALOGUE_FLIP_CLICK and SHOW_DIALOGUE_FLIP.
        if (_isDialogueClickAble == false)
            return;

        TutorialPhase phase = _tutorialManager.CurTutorialPhase;
        if (phase._endTriggerList.Count != 0)
        {
            for (int i = 0; i < phase._endTriggerList.Count; ++i)
            {
                if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.DIALOGUE_FLIP_CLICK)
                {
                    TutorialPhase nextPhase = _tutorialManager.NextTutorialPhase;
                    if (nextPhase == null || nextPhase.type != TUTORIAL_PHASE_TYPE.SHOW_DIALOGUE_FLIP)
                    {
                        ShowDialogFlip(false);
                    }
                    _tutorialManager.MoveNextPhase();
                    break;
                }
            }
        }
    }

    void ShowDialog(bool val)
    {
        // Clearing the flag on every call means hiding either box also makes both unclickable
        // until a box is shown again.
        _isDialogueClickAble = false;
        _goDialogue.SetActive(val);
        if (val)
        {
            // Stopping by name first leaves only one delay running, so each show restarts the full
            // 0.2 seconds. Both boxes use the same coroutine, so showing one restarts the other's
            // timer too.
            StopCoroutine("DelayDialogueClicker");
            StartCoroutine("DelayDialogueClicker");
        }
    }
    /// <summary>
    /// Mirrors ShowDialog for the flip box and shares the same flag and delay coroutine.
    /// </summary>
    void ShowDialogFlip(bool val)
    {
        _isDialogueClickAble = false;
        _goDialogueFlip.SetActive(val);
        if (val)
        {
            StopCoroutine("DelayDialogueClicker");
            StartCoroutine("DelayDialogueClicker");
        }
    }
    IEnumerator DelayDialogueClicker()
    {
        yield return new WaitForSeconds(0.2f);
        _isDialogueClickAble = true;
    }

    // 스크린 터치: touch screen
    void OnClick_TouchScreen()
    {
        // Removes the catcher and any prefab tutorial before advancing, so neither carries over
        // into the next phase.
        Destroy(_goTouchScreen);
        if (_goPrefabTutorial != null)
            Destroy(_goPrefabTutorial);
        _tutorialManager.MoveNextPhase();
    }

    public virtual bool OnRecvPacket(PACKET_BASE packet)
    {
        // The packet's numeric type is read as a Packet_GC.PACKET_GC value.
        Packet_GC.PACKET_GC packetType = (Packet_GC.PACKET_GC)packet.type;
        MLog.Log("Recved packet:" + packetType);

        // Returns false without effect for any packet that is not the awaited one, and for every
        // packet while nothing is awaited.
        if (_waitPacketType != packetType)
        {
            return false;
        }

        // Reset before advancing: if MoveNextPhase runs a next phase that waits for another
        // packet, that phase sets the field, and resetting afterwards would erase it.
        _waitPacketType = Packet_GC.PACKET_GC.GC_GAME_PACKET_TYPE_END;
        _tutorialManager.MoveNextPhase();
        
        // Releases the wait lock that SEND_PACKET raised for CG_USE_TUTORIAL.
        PopupManager.HideWaitLockPacket();
        return true;
    }
    /// <summary>
    /// Destroys immediately every UI object built in Awake, plus the input blocker, each only if it
    /// still exists. It then destroys this component, which also stops its running coroutines.
    /// </summary>
    public void Release()
    {
        if (_spotLight != null)
            DestroyImmediate(_spotLight.gameObject);
        if (_goDialogue != null)
            DestroyImmediate(_goDialogue);
        if (_goDialogueFlip != null)
            DestroyImmediate(_goDialogueFlip);
        if (_goPopupTutorialContinue != null)
            DestroyImmediate(_goPopupTutorialContinue);
        // 블럭인풋 제거
        if (_goBlockInput != null)
            DestroyImmediate(_goBlockInput);
        if (_guideTutorial != null)
            DestroyImmediate(_guideTutorial.gameObject);
        // Destroying the component last lets the field checks above run first.
        DestroyImmediate(this);
    }
    
    
    /// /////////////////////////////////////////////////////////////////////
    /// Button Function
    /// /////////////////////////////////////////////////////////////////////
    void OnClick_PopupTutorialContinue()
    {
        MLog.Log("OnClick_PopupTutorialContinue");
        _goPopupTutorialContinue.SetActive(false);
    }
    public void ToggleTutorialQuit()
    {
        // Flips the continue popup's visibility. The popup's continue button only ever hides it.
        _goPopupTutorialContinue.SetActive(!_goPopupTutorialContinue.activeSelf);
    }
    public void BreakTutorial()
    {
        // Passes the break request to the manager, which owns tutorial progress.
        _tutorialManager.BreakTutorial();
    }
}
