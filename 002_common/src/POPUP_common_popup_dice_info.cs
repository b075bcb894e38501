/*
 * Shows a detailed view of one owned dice passed in through ARG: its name, star grade, up to four
 * ability lines, and a pair of 3D dice models with tail and bounce effects drawn through an effect
 * camera. OnInitialized wires the UI, then Refresh fills each part from the argument; the 3D
 * models are built only once per popup. Tapping the dice plays a roll clip followed by idle, a
 * swing sound and two delayed bounce sounds. The move button destroys all popups and switches to
 * the dice scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GodLib;

public class POPUP_common_popup_dice_info : POPUP_Base
{
    private UILabel _lblName;
    private Animation _aniDice;
    private Transform _trnPivotDice3D_Left;
    private Transform _trnPivotEffectTailLeft;
    private Transform _trnPivotEffectLeft1;
    private Transform _trnPivotEffectLeft2;
    private Transform _trnPivotDice3D_Right;
    private Transform _trnPivotEffectTailRight;
    private Transform _trnPivotEffectRight1;
    private Transform _trnPivotEffectRight2;

    private string _swingSoundName;
    private string _boundSoundName;

    private GameObject _goBtnMove;

    private GameObject _goBuffDiceStatInfo;
    private GameObject _goSecondDiceAbilityNotice;

    /// <summary>
    /// The opener sets this as the popup's arg: every fill step reads _userItemDice,
    /// _showChangeSceneBtn shows the move button, and _isSecondDice hides time-event abilities and
    /// shows the second-dice notice.
    /// </summary>
    public class ARG
    {
        public USER_ITEM_DICE _userItemDice;
        public bool _showChangeSceneBtn = false;
        public bool _isSecondDice = false;
    }

    /// <summary>
    /// Star nodes keyed by star count 1 to 6; SetStar shows only the node whose key matches.
    /// </summary>
    Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();

    /// <summary>
    /// Stops SetDice3D_Model from instantiating the models and effects again on later Refresh
    /// calls.
    /// </summary>
    bool _isDice3DModelCreated = false;
    /// <summary>
    /// Four ability slots filled in order by SetAbility; a slot never filled stays hidden because
    /// Initialize deactivates it.
    /// </summary>
    DiceStatInfo[] _arrStatInfo = new DiceStatInfo[4];

    /// <summary>
    /// Default roll clip; SetDice3D_Model replaces it when the animation holds a clip named for
    /// this dice.
    /// </summary>
    private string _rollAnimationName = "dice_dust_compose_dice_3d_roll";

    public void InitComponent()
    {
        _lblName = util.GetComponent<UILabel>(gameObject, "dice/name_level/info_bg/name");

        // Clearing first lets InitComponent run again without Dictionary.Add throwing on duplicate
        // keys.
        _dicGoStar.Clear();
        for (int i = 0; i < 6; i++)
        {
            GameObject go = util.Find(gameObject, string.Format("dice/star_info/{0}star", i + 1));
            _dicGoStar.Add(i + 1, go);
        }

        for (int i = 0; i < 4; i++)
        {
            _arrStatInfo[i] = util.GetOrAddComponent<DiceStatInfo>(util.Find(gameObject, string.Format("dice_status/staut0{0}", i + 1)));
            _arrStatInfo[i].Initialize();
        }

        _aniDice = util.GetComponent<Animation>(gameObject, "dice/Dice/dice_3d");
        _trnPivotDice3D_Left = util.Find(gameObject, "dice/Dice/dice_3d/dice_left/dice_r").transform;
        _trnPivotEffectTailLeft = util.Find(gameObject, "dice/Dice/dice_3d/dice_left/dice_r/dice_effect_tail_left").transform;
        _trnPivotEffectLeft1 = util.Find(gameObject, "dice/Dice/dice_3d/dice_effect_left").transform;
        _trnPivotEffectLeft2 = util.Find(gameObject, "dice/Dice/dice_3d/dice_effect_left2").transform;

        _trnPivotDice3D_Right = util.Find(gameObject, "dice/Dice/dice_3d/dice_right/dice_r").transform;
        _trnPivotEffectTailRight = util.Find(gameObject, "dice/Dice/dice_3d/dice_right/dice_r/dice_effect_tail_right").transform;
        _trnPivotEffectRight1 = util.Find(gameObject, "dice/Dice/dice_3d/dice_effect_right").transform;
        _trnPivotEffectRight2 = util.Find(gameObject, "dice/Dice/dice_3d/dice_effect_right2").transform;

        // The effect camera takes the camera of the popup layer this popup's parent sits on, so
        // the 3D dice render inside that popup view.
        GUIManager.PopupInfo info = GUIManager.Instance.GetPopupInfo(transform.parent.gameObject.layer);
        UIViewport effectCam = util.GetComponent<UIViewport>(gameObject, "EffectCam");
        effectCam.sourceCamera = info._Camera;

        _goBtnMove = util.Find(gameObject, "btn_move");
        _goBtnMove.SetActive(false);

        UIEventListener.Get(_goBtnMove).onClick = OnButton_btn_move;
        UIEventListener.Get(util.Find(gameObject, "dice/Dice")).onClick = OnButton_btn_play;

        _goBuffDiceStatInfo = util.Find(gameObject, "dice/Dice/stat_info");
        _goSecondDiceAbilityNotice = util.Find(gameObject, "dice_status/second_dice");
        _goSecondDiceAbilityNotice.SetActive(false);
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        _cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        Refresh();
    }

    public void Refresh()
    {
        ARG arg = _PopupInfo.arg as ARG;

        _goBtnMove.SetActive(arg._showChangeSceneBtn);
        SetInfo(arg._userItemDice);
        // enchant_value is zero-based, so an enchant of 0 shows the one-star node and 5 shows six
        // stars.
        SetStar((int)arg._userItemDice.enchant_value + 1);
        SetAbility(arg._userItemDice);

        _goSecondDiceAbilityNotice.SetActive(arg._isSecondDice);
    }

    void SetInfo(USER_ITEM_DICE dice)
    {
        ITEM_DICE itemDice = DataManager.instance._itemDiceMap[dice.iteminfo_dice_ID];

        _lblName.text = StringManager.Instance().GetString(itemDice.nameIndex);

        SetDice3D_Model(itemDice);
        // Puts the dice hierarchy, including the models just instantiated under its pivots, on the
        // UI_3 layer.
        NGUITools.SetLayer(_aniDice.gameObject, UnityEngine.LayerMask.NameToLayer("UI_3"));

        // Depth stays -1 when the dice node or its widget is missing; otherwise the buff stat
        // display gets the widget's depth.
        int depth = -1;
        GameObject go = util.Find(gameObject, "dice/Dice");
        if (go != null)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            if (widget != null)
            {
                depth = widget.depth;
            }
        }
        util.ShowBuffStatDice(_goBuffDiceStatInfo, dice.iteminfo_dice_ID, depth, true);
    }

    void SetStar(int star)
    {
        // Every star node is visited, so exactly one is active for a star of 1 to 6 and none
        // outside that range.
        Dictionary<int, GameObject>.Enumerator itr = _dicGoStar.GetEnumerator();
        while (itr.MoveNext())
        {
            bool active = false;
            if (itr.Current.Key == star)
            {
                active = true;
            }

            itr.Current.Value.SetActive(active);
        }
    }

    void SetAbility(USER_ITEM_DICE userItemDice)
    {
        ITEM_DICE itemDice = DataManager.instance._itemDiceMap[userItemDice.iteminfo_dice_ID];

        int abilityType;
        long abilityValue = 0;

        ARG arg = _PopupInfo.arg as ARG;
        int findMatch = 0;
        // Asks for each of the four ability indices; findMatch counts the slots actually filled,
        // so skipped abilities leave no gap.
        for (int i = 0; i < _arrStatInfo.Length; i++)
        {
            DataManager.instance.GetDiceAbility(itemDice.abilityIndex, i, itemDice.itemInfoID, userItemDice.enchant_value, out abilityType, out abilityValue);
            // A time-event ability with a positive base gets the current event buff added,
            // computed for the one-based star grade at the current UTC time; e.g. a base of 10 and
            // a buff of 5 shows 15%.
            if (abilityValue > 0 && Define.ABILITY_TYPE.ABILITY_TYPE_DICE_TIME_EVENT == (Define.ABILITY_TYPE)abilityType)
            {
                int increaseTime = DataManager.instance.GetDiceEventStatBuff(
                    itemDice.itemInfoID, (int)userItemDice.enchant_value + 1, TimeManager.GetCurrntUTCTime());

                abilityValue += increaseTime;
            }
            if (Define.ABILITY_TYPE.ABILITY_TYPE_DICE_TIME_EVENT == (Define.ABILITY_TYPE)abilityType)
            {
                // For a second dice the time-event ability is skipped, so later abilities move up
                // one slot and the unfilled last slot keeps its hidden state from Initialize.
                if (!arg._isSecondDice)
                {
                    _arrStatInfo[findMatch++].Show(abilityType, abilityValue);
                }
            }
            else
            {
                _arrStatInfo[findMatch++].Show(abilityType, abilityValue);
            }
        }
    }

    void SetDice3D_Model(ITEM_DICE baseItemDice)
    {
        if (_isDice3DModelCreated)
            return;

        // 0 for left, 1 for right
        string prefabName = baseItemDice.prefabName.Replace("/icon_group/img_shop/", string.Empty);
        // Without a prefab table entry, or with empty names, both models use the name taken from
        // the icon path.
        DICE_PREFAB_DATA dicePrefabData = DataManager.instance.GetDicePrefab(baseItemDice.itemInfoID);
        if(dicePrefabData != null && dicePrefabData.prefabName[0].Length > 0)
        {
            prefabName = dicePrefabData.prefabName[0];
        }

        GameObject prefab = ResourceManager.Load("Dice/" + prefabName.ToUpper()) as GameObject;
        GameObject dice3DInst = ResourceManager.Instantiate(prefab, _trnPivotDice3D_Left);
        // A model without NoneRotateDice gets one of six random rotations; a model with it keeps
        // its prefab rotation.
        if (dice3DInst.GetComponent<NoneRotateDice>() == null)
        {
            dice3DInst.transform.localEulerAngles = GetRandomDice3DModelRotation();
        }

        // If index 1 is empty, the right model keeps the name the left one used, including an
        // override from index 0.
        if (dicePrefabData != null && dicePrefabData.prefabName[1].Length > 0)
        {
            prefabName = dicePrefabData.prefabName[1];
        }

        prefab = ResourceManager.Load("Dice/" + prefabName.ToUpper()) as GameObject;
        dice3DInst = ResourceManager.Instantiate(prefab, _trnPivotDice3D_Right);
        if (dice3DInst.GetComponent<NoneRotateDice>() == null)
        {
            dice3DInst.transform.localEulerAngles = GetRandomDice3DModelRotation();
        }

        DICE_EFFECT diceEffect = DataManager.instance.GetDiceEffect(baseItemDice.itemInfoID);
        if (!string.IsNullOrEmpty(diceEffect.tailEffectName[(int)Define.DICE_ROLL_TYPE.LOBBY_IDLE]))
        {
            prefab = ResourceManager.Load("Effect/Prefab/dice/" + diceEffect.tailEffectName[(int)Define.DICE_ROLL_TYPE.LOBBY_IDLE]) as GameObject;
            ResourceManager.Instantiate(prefab, _trnPivotEffectTailLeft);
            ResourceManager.Instantiate(prefab, _trnPivotEffectTailRight);
        }

        if (!string.IsNullOrEmpty(diceEffect.bounceEffectName[(int)Define.DICE_ROLL_TYPE.LOBBY_IDLE]))
        {
            // The first bounce effect name is built from the item id padded to two digits (id 7
            // gives dice_effect_bounce_07_0) and goes on the first pivots; the table's own bounce
            // name goes on the second pivots.
            string bounceEffectName = String.Format("dice_effect_bounce_{0:00}_0", baseItemDice.itemInfoID);
            prefab = ResourceManager.Load(String.Format("Effect/Prefab/dice/{0}", bounceEffectName)) as GameObject;
            ResourceManager.Instantiate(prefab, _trnPivotEffectLeft1);
            ResourceManager.Instantiate(prefab, _trnPivotEffectRight1);

            prefab = ResourceManager.Load(String.Format("Effect/Prefab/dice/{0}", diceEffect.bounceEffectName[(int)Define.DICE_ROLL_TYPE.LOBBY_IDLE])) as GameObject;
            ResourceManager.Instantiate(prefab, _trnPivotEffectLeft2);
            ResourceManager.Instantiate(prefab, _trnPivotEffectRight2);
        }

        // Sound names keep the Sound/ prefix; PlayBounceSound_1 later appends a digit from 0 to 3
        // to the bounce name.
        _swingSoundName = "Sound/" + baseItemDice.swingSoundName;
        _boundSoundName = "Sound/" + baseItemDice.boundSoundName;

        AnimationClip rollClip = _aniDice.GetClip(string.Format("dice_dust_compose_dice_3d_roll_{0}", baseItemDice.itemInfoID));
        if (rollClip != null)
            _rollAnimationName = string.Format("dice_dust_compose_dice_3d_roll_{0}", baseItemDice.itemInfoID);

        _isDice3DModelCreated = true;
    }

    Vector3 GetRandomDice3DModelRotation()
    {
        Vector3 result = new Vector3();
        // Integer Range(1, 7) excludes 7, so the six cases are equally likely, each a quarter,
        // half or three-quarter turn about X or Z.
        switch (UnityEngine.Random.Range(1, 7))
        {
            case 1:
                result.x = 90;
                break;
            case 2:
                result.x = 180;
                break;
            case 3:
                result.x = 270;
                break;
            case 4:
                result.z = 90;
                break;
            case 5:
                result.z = 180;
                break;
            case 6:
                result.z = 270;
                break;
        }

        return result;
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
    
    public void OnButton_btn_play(GameObject go)
    {
        // Stopping first restarts the roll even if one is already playing; the idle clip is queued
        // to follow once the roll ends.
        _aniDice.Stop();
        _aniDice.clip = _aniDice.GetClip(_rollAnimationName);
        _aniDice.Play();
        _aniDice.PlayQueued("dice_dust_compose_dice_3d_idle");

        SoundManager.instance.Play(new SoundInfo { soundName = _swingSoundName, isBGM = false });

        // Stopping the named coroutine before starting it keeps only one bounce sequence running
        // per tap.
        StopCoroutine("PlayBounceSound_1");
        StartCoroutine("PlayBounceSound_1");
    }

    IEnumerator PlayBounceSound_1()
    {
        yield return new WaitForSeconds(1f);

        // Picks a starting variant from 0 to 3 and plays the next one 0.4 s later, wrapping: a
        // start of 3 plays 3 then 0.
        int i = UnityEngine.Random.Range(0, 4);
        MLog.Log("PlayBounceSound_1-1");
        SoundManager.instance.Play(new SoundInfo { soundName = string.Format("{0}{1}", _boundSoundName, i), isBGM = false });

        yield return new WaitForSeconds(0.4f);
        i = (i + 1) % 4;
        MLog.Log("PlayBounceSound_1-2");
        SoundManager.instance.Play(new SoundInfo { soundName = string.Format("{0}{1}", _boundSoundName, i), isBGM = false });
    }

    void OnButton_btn_move(GameObject btn_obj)
    {
        GUIManager.Instance.DestroyAllPopup();

        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_DICE, false, false, false);
    }

    /// <summary>
    /// One ability line; Initialize hides it until Show is called.
    /// </summary>
    private class DiceStatInfo : MonoBehaviour
    {
        UILabel _lblName;
        UILabel _lblProb;

        public void Initialize()
        {
            _lblName = util.GetComponent<UILabel>(gameObject, "abillity_name");
            _lblProb = util.GetComponent<UILabel>(gameObject, "text_num");

            gameObject.SetActive(false);
        }

        public void Show(int abilityType, long abilityValue)
        {
            // A negative ability type hides the line, though the labels are still written; the
            // value is shown as a whole percent, e.g. 15 gives "15%".
            gameObject.SetActive(abilityType >= 0);
            Define.ABILITY_TYPE type = (Define.ABILITY_TYPE)abilityType;
            _lblName.text = StringManager.Instance().GetAbilityName(type);

            _lblProb.text = string.Format("{0}%", abilityValue.ToString());
        }
    }
}
