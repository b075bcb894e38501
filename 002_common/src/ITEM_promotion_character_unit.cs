/*
 * Drives one selectable character card in a promotion shop: loads the character model under a
 * pivot, shows name, price and a countdown, and plays reaction animations. Awake puts the toggle
 * in group 1 and routes its changes to OnActive, which reports a selection to the owning
 * GUIpromotion_character_shop. InitComponent can run again on a reused card. It reloads the model
 * only when iteminfo_id changes, and it always restarts the countdown coroutine. The coroutine
 * passes the text to the owner each second while selected and calls OnTimeExpired once it reaches
 * zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using UnityEngine;
using Random = UnityEngine.Random;

public class ITEM_promotion_character_unit : MonoBehaviour
{
    public enum STATE
    {
        BUY,        //보통
        REBUY,      //재구매
    }
    
    /// <summary>
    /// Reset to BUY by every InitComponent call.
    /// </summary>
    STATE _state = STATE.BUY;
    public STATE State
    {
        set { _state = value; }
        get { return _state; }
    }
    
    GameObject characterPivot;
    GameObject ingame_character;
    GameObject destory_character;
    GameObject effect_selected;
    Animation animator;
    UIDragCamera dragCamera;
    UIToggle toggle;
    public ITEM_CHARACTER item_character_info;
    UILabel label_grade, label_price, label_date;
    
    public PromotionCharacterInfo _info;
    public GUIpromotion_character_shop _owner;

    bool isSelected;
    /// <summary>
    /// Set on each enable and cleared after OnActive runs, so the first OnActive after enabling
    /// plays no touch sound.
    /// </summary>
    bool isFirst;
    List<string> clipName = new List<string>();
    string idleClipName = "ingame_character_idle";
    Coroutine _coRemainTime;

    private void Awake()
    {
        dragCamera = GetComponent<UIDragCamera>();
        toggle = GetComponent<UIToggle>();
        // NGUI toggles in the same group are mutually exclusive, so selecting one card deselects
        // the others.
        toggle.group = 1;
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "OnActive");
        toggle.onChange.Add(eventDelegate);
        toggle.startsActive = true;
    }

    void Start()
    {
        // draggableCamera에 카메라가 없으면 강제로 찾아준다
        if (dragCamera.draggableCamera == null)
        {
            UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
            dragCamera.draggableCamera = root.GetComponentInChildren<UIDraggableCamera>();
        }
        
    }

    private void OnEnable()
    {
        isFirst = true;
    }

    // if not same iteminfo_id then reload from resources
    public void InitComponent(PromotionCharacterInfo promotionInfo, GUIpromotion_character_shop owner)
    {
        // The previous info is kept to decide below whether the model must be reloaded.
        PromotionCharacterInfo prevInfo = _info;
        _info = promotionInfo;
        _owner = owner;

        _state = STATE.BUY;
        
        gameObject.SetActive(true);

        effect_selected = util.Find(gameObject, "select/eff_select_character");
        effect_selected.SetActive(false);
        
        label_grade = util.Find(gameObject, "select/name/Label").GetComponent<UILabel>();
        label_price = util.Find(gameObject, "select/price/Label").GetComponent<UILabel>();
        label_date = util.Find(gameObject, "select/date/Label").GetComponent<UILabel>();

        label_price.text = DataManager.instance.GetPriceTierString(_info.display_price);
        label_grade.text = StringManager.Instance().GetString(_info.string_index1);

        if (characterPivot == null)
        {
            characterPivot = util.Find(gameObject, "SDCharacterPivot/CharacterPivot");
        }

        // Reloads on the first call or when the character id changes; the same id keeps the
        // existing model and its animation.
        if ((prevInfo == null) || (prevInfo.iteminfo_id != _info.iteminfo_id))
        {
            //destory chracter
            if (ingame_character != null)
            {
                destory_character = ingame_character;
                Destroy(destory_character);
            }
            
            if (DataManager.instance._itemCharacterMap.ContainsKey(_info.iteminfo_id))
            {
                string prefab_name = string.Empty;
                item_character_info = DataManager.instance._itemCharacterMap[_info.iteminfo_id];
                clipName.Clear();
                // A 3D model uses the Prefab/3D folder and short clip names; otherwise Prefab with
                // ingame_character_ prefixed names. OnActive indexes clipName by
                // Define.CHARACTER_ACTION.BUILD, so the order of these four entries must match
                // that enum.
                if (item_character_info.use3D == 1)
                {
                    prefab_name = "Prefab/3D/" + item_character_info.prefabName;
                    idleClipName = "idle";
                    clipName.Add("good");
                    clipName.Add("bad");
                    clipName.Add("idle_random");
                    clipName.Add("build");
                }
                else
                {
                    prefab_name = "Prefab/" + item_character_info.prefabName;
                    idleClipName = "ingame_character_idle";
                    clipName.Add("ingame_character_good");
                    clipName.Add("ingame_character_bad");
                    clipName.Add("ingame_character_idle_random");
                    clipName.Add("ingame_character_build");
                }

                GameObject character_prefab = ResourceManager.Load<GameObject>(prefab_name);
                if (character_prefab != null)
                {
                    ingame_character = NGUITools.AddChild(characterPivot, character_prefab);
                    var particleObjs = ingame_character.GetComponentsInChildren<ParticleSystem>(true);
                    for (int i = 0; i < particleObjs.Length; ++i)
                    {
                        var main = particleObjs[i].main;
                        // Hierarchy scaling makes the particles follow the scale of the UI parents
                        // they sit under.
                        main.scalingMode = ParticleSystemScalingMode.Hierarchy;
                    }
                    NGUITools.SetLayer(ingame_character, characterPivot.layer);
                    animator = ingame_character.GetComponent<Animation>();
                    if (animator == null)
                    {
                        animator = ingame_character.GetComponentInChildren<Animation>();
                    }
                    // The idle clip is set to loop before playing, so it keeps running between
                    // queued reactions.
                    animator.GetClip(idleClipName).wrapMode = WrapMode.Loop;
                    animator.Play(idleClipName);
                    if (item_character_info.use3D == 1)
                    {
                        Renderer[] renderers = ingame_character.GetComponentsInChildren<Renderer>(true);
                        for (int i = 0; i < renderers.Length; i++)
                        {
                            float outlineMin = 0.0f;
                            float outlineMax = 0.0f;
                            if (renderers[i].material.HasProperty("_OutlineMin"))
                            {
                                outlineMin = renderers[i].material.GetFloat("_OutlineMin");
                                // Outline widths of 3D models are divided by 5, for example 0.5
                                // becomes 0.1; reading .material gives each renderer its own
                                // material instance, so the shared asset is not changed.
                                renderers[i].material.SetFloat("_OutlineMin", outlineMin / 5.0f);
                            }
                            if (renderers[i].material.HasProperty("_OutlineMax"))
                            {
                                outlineMax = renderers[i].material.GetFloat("_OutlineMax");
                                renderers[i].material.SetFloat("_OutlineMax", outlineMax / 5.0f);
                            }
                        }
                    }
                }
            }
            
        }

        // The previous countdown is stopped so only one coroutine updates the label.
        if (_coRemainTime != null)
            StopCoroutine(_coRemainTime);
        _coRemainTime = StartCoroutine(CoRemainTime());
    }
    

    private IEnumerator CoRemainTime()
    {
        while (true)
        {
            long curTime = TimeManager.GetCurrntUTCTime();
            long remainTime = _info.end_datetime - curTime;
            // Clamped at zero, so an already passed end time shows zero and reports expiry on the
            // first tick.
            remainTime = Math.Max(0, remainTime);
            string strRemainTime = StringManager.Instance().TimeToStr(remainTime, true);
            string date = StringManager.Instance().GetSpecialString("PROMOTION_REMAIN_TIME", strRemainTime);
            label_date.text = date;

            if (isSelected)
            {
                _owner.SetPromotionRemainTime(date);
            }

            if (remainTime == 0)
            {
                _owner.OnTimeExpired(_info);
                yield break;
            }
            // Updates once per second until expiry ends the coroutine.
            yield return new WaitForSeconds(1f);
        }
    }

    public bool IsSelected()
    {
        return isSelected;
    }

    #region click event
    void OnActive()
    {
        MLog.Log("toogle : " + toggle.value + " name : " + gameObject.name);
        isSelected = toggle.value;
        effect_selected.SetActive(isSelected);

        if (isSelected)
        {
            _owner.SetPromotionInfo(_info, this);
            // Build plays at once, then idle is queued to resume after it completes.
            animator.PlayQueued(clipName[(int) Define.CHARACTER_ACTION.BUILD], QueueMode.PlayNow);
            animator.PlayQueued(idleClipName, QueueMode.CompleteOthers);
            if (!isFirst)
            {
                SoundManager.instance.PlayEffect(item_character_info.touchSoundName);
            }
        }

        isFirst = false;
    }

    void OnClick()
    {
        // Reacts to a click only while idle is playing and this card is selected, so a running
        // reaction is not cut off.
        if (animator.IsPlaying(idleClipName) && toggle.value)
        {
            // The integer Random.Range excludes the maximum, giving 0 to Count-1; any of the four
            // reaction clips can play, build included.
            int index = Random.Range(0, clipName.Count);
            animator.PlayQueued(clipName[index], QueueMode.PlayNow);
            animator.PlayQueued(idleClipName, QueueMode.CompleteOthers);   
        }
    }
    #endregion
}
