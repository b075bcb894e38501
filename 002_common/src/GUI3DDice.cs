/*
 * Builds and plays a 3D dice roll for a GUI. Initialize must run first, because it looks up the
 * Animation and the left and right pivots that every later call uses. SetDice3D_Model then fills
 * those pivots once with two dice models, the tail and bounce effects, the sound names and the
 * roll clip name chosen for one dice item. Play reads that state to run the roll animation, the
 * swing sound and two delayed bounce sounds.
 */
using GodLib;
using UnityEngine;
using System.Collections;

public class GUI3DDice : MonoBehaviour
{
    private const string DIR_PATH_PREFAB_EFFECT = "Effect/Prefab/dice";

    /// <summary>
    /// Default roll clip; SetDice3D_Model swaps it for an item-specific clip only if the Animation
    /// has one.
    /// </summary>
    private string _rollAnimationName   = "dice_dust_compose_dice_3d_roll";

    private Animation _aniDice = null;

    private Transform _trnPivotDice3D_Left = null;
    private Transform _trnPivotEffectTailLeft = null;
    private Transform _trnPivotEffectLeft1 = null;
    private Transform _trnPivotEffectLeft2 = null;

    private Transform _trnPivotDice3D_Right = null;
    private Transform _trnPivotEffectTailRight = null;
    private Transform _trnPivotEffectRight1 = null;
    private Transform _trnPivotEffectRight2 = null;

    private string _swingSoundName = null;
    private string _boundSoundName = null;

    /// <summary>
    /// 3D 주사위 로드 여부
    /// </summary>
    private bool _instantiated = false;

    private void InitComponent()
    {
        _aniDice = util.GetComponent<Animation>(gameObject);

        // Models and tail effects hang under each die's "dice_r" node, so they follow its animated
        // movement; the effect1/effect2 pivots sit beside the dice.
        _trnPivotDice3D_Left = util.Find(gameObject, "dice_left/dice_r").transform;
        _trnPivotEffectTailLeft = util.Find(gameObject, "dice_left/dice_r/dice_effect_tail_left").transform;
        _trnPivotEffectLeft1 = util.Find(gameObject, "dice_effect_left").transform;
        _trnPivotEffectLeft2 = util.Find(gameObject, "dice_effect_left2").transform;

        _trnPivotDice3D_Right = util.Find(gameObject, "dice_right/dice_r").transform;
        _trnPivotEffectTailRight = util.Find(gameObject, "dice_right/dice_r/dice_effect_tail_right").transform;
        _trnPivotEffectRight1 = util.Find(gameObject, "dice_effect_right").transform;
        _trnPivotEffectRight2 = util.Find(gameObject, "dice_effect_right2").transform;

        _trnPivotDice3D_Right = util.Find(gameObject, "dice_right/dice_r").transform;
    }

    public void Initialize()
    {
        InitComponent();
    }

    /// <summary>
    /// 3D 주사위 모델을 붙이고 애니 사운드 관리
    /// </summary>
    public void SetDice3D_Model(ITEM_DICE baseItemDice)
    {
        // Only the first call per component does anything; later items are ignored.
        if (_instantiated) return;

        //기본은 에셋네임기준( 상점이 통합 리소스가 아니라 이런경우가 있음)
        string modelName = baseItemDice.prefabName.Replace("/icon_group/img_shop/", string.Empty);

        // Per-item override table. Slot 0 names the left model and slot 1 the right; an empty slot
        // keeps the current modelName.
        DICE_PREFAB_DATA d = DataManager.instance.GetDicePrefab(baseItemDice.itemInfoID);
        if (d != null && d.prefabName[0].Length > 0)
        {            
            modelName = d.prefabName[0];
        }

        //주사위 모델과 각종 이펙트와의 교류를위해 직접 컨트롤
        GameObject prefab = ResourceManager.Load("Dice/" + modelName.ToUpper()) as GameObject;
        // Spawned under the left pivot and on its layer, so the GUI camera that renders the pivot
        // also renders the model.
        GameObject diceModel = ResourceManager.Instantiate(prefab, _trnPivotDice3D_Left, _trnPivotDice3D_Left.gameObject.layer);
        // Dice marked with NoneRotateDice keep the prefab's pose; all others get one of six random
        // face-up rotations.
        if (diceModel.GetComponent<NoneRotateDice>() == null)
            diceModel.transform.localEulerAngles = GetRandomDice3DModelRotation();
        
        ////////////////////////////////////////////////////////        
        if (d != null && d.prefabName[1].Length > 0)
        {
            modelName = d.prefabName[1];
        }

        prefab = ResourceManager.Load("Dice/" + modelName.ToUpper()) as GameObject;
        diceModel = ResourceManager.Instantiate(prefab, _trnPivotDice3D_Right, _trnPivotDice3D_Right.gameObject.layer);
        if (diceModel.GetComponent<NoneRotateDice>() == null)
            diceModel.transform.localEulerAngles = GetRandomDice3DModelRotation();

        DICE_EFFECT diceEffect = DataManager.instance.GetDiceEffect(baseItemDice.itemInfoID);

        if( !string.IsNullOrEmpty( diceEffect.tailEffectName[5] ) )
        {
            prefab = ResourceManager.Load( DIR_PATH_PREFAB_EFFECT + "/" + diceEffect.tailEffectName[5] ) as GameObject;
            ResourceManager.Instantiate( prefab, _trnPivotEffectTailLeft );
            ResourceManager.Instantiate( prefab, _trnPivotEffectTailRight );
        }

        if( !string.IsNullOrEmpty( diceEffect.bounceEffectName[5] ) )
        {
            // {0:00} pads to two digits, e.g. itemInfoID 7 gives "dice_effect_bounce_07_0" and 123
            // gives "dice_effect_bounce_123_0". This prefab goes on the effect1 pivots, and the
            // table-named one goes on effect2.
            string bouncePrefabName = string.Format( "dice_effect_bounce_{0:00}_0", baseItemDice.itemInfoID );
            prefab = ResourceManager.Load( DIR_PATH_PREFAB_EFFECT + "/" + bouncePrefabName ) as GameObject;
            ResourceManager.Instantiate( prefab, _trnPivotEffectLeft1 );
            ResourceManager.Instantiate( prefab, _trnPivotEffectRight1 );

            prefab = ResourceManager.Load( DIR_PATH_PREFAB_EFFECT + "/" + diceEffect.bounceEffectName[5] ) as GameObject;
            ResourceManager.Instantiate( prefab, _trnPivotEffectLeft2 );
            ResourceManager.Instantiate( prefab, _trnPivotEffectRight2 );
        }

        //사운드
        _swingSoundName = "Sound/" + baseItemDice.swingSoundName;
        // Kept as a prefix only; PlayBounceSound_1 appends a digit from 0 to 3 to pick the actual
        // clip.
        _boundSoundName = "Sound/" + baseItemDice.boundSoundName;

        AnimationClip clip = _aniDice.GetClip(string.Format("dice_dust_compose_dice_3d_roll_{0}", baseItemDice.itemInfoID));
        if (clip != null)
        {
            _rollAnimationName = string.Format("dice_dust_compose_dice_3d_roll_{0}", baseItemDice.itemInfoID);
        }

        _instantiated = true;
    }

    /// <summary>
    /// GUI 3D 주사위 손잡이 돌아가는거 갯수만큼 휫수 있도록 좌표 반환
    /// </summary>
    /// <returns></returns>
    private Vector3 GetRandomDice3DModelRotation()
    {
        Vector3 pos = new Vector3();

        // The int overload excludes the upper bound, so the cases are 1 to 6, one quarter or half
        // turn about X or Z each.
        switch (Random.Range(1, 7))
        {
            case 1: pos.x = 90f; break;
            case 2: pos.x = 180f; break;
            case 3: pos.x = 270f; break;
            case 4: pos.z = 90f; break;
            case 5: pos.z = 180f; break;
            case 6: pos.z = 270f; break;
        }

        return pos;
    }

    public void Play()
    {
        // Stopping first restarts the roll from frame 0 even when a previous roll is still
        // running.
        _aniDice.Stop();
        _aniDice.clip = _aniDice.GetClip(_rollAnimationName);
        _aniDice.Play();
        // The idle clip is queued to start once the roll clip finishes.
        _aniDice.PlayQueued("dice_dust_compose_dice_3d_idle");

        SoundManager.instance.Play(new SoundInfo { soundName = _swingSoundName, isBGM = false });
        // A previous bounce sequence is stopped before a new one starts, so fast replays do not
        // stack bounce sounds.
        StopCoroutine("PlayBounceSound_1");
        StartCoroutine("PlayBounceSound_1");
    }

    /// <summary>
    /// Plays two bounce sounds 1s and 1.4s after Play, with consecutive suffixes that wrap. For
    /// example r = 3 plays suffix 3 and then 0.
    /// </summary>
    private IEnumerator PlayBounceSound_1()
    {
        yield return new WaitForSeconds(1f);

        int r = Random.Range(0, 4);
        string soundName1 = string.Format("{0}{1}", _boundSoundName, r);
        MLog.Log(soundName1);
        SoundManager.instance.Play(new SoundInfo { soundName = soundName1, isBGM = false });

        yield return new WaitForSeconds(0.4f);

        r = (r + 1) % 4;
        string soundName2 = string.Format("{0}{1}", _boundSoundName, r);
        MLog.Log(soundName2);
        SoundManager.instance.Play(new SoundInfo { soundName = soundName2, isBGM = false });
    }
}
