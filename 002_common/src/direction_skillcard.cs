/*
 * Plays the on-screen direction for one player gaining or losing skill cards, and reports when it
 * is done through a util.Synchronizer. Init must run first: it resolves the player's HUD slot,
 * adds that slot's deck prefab under the bottom or top anchor, and finds or creates the
 * infinity-draw card and effect objects under the UI root. OnTakeSkillCard and
 * OnTakeSkillCardByInfinity each start the DirectionTakeSkillCard coroutine and return the
 * synchronizer at once. The coroutine plays the sound, fills the black popup, runs the deck or
 * infinity animations, refreshes the HUD and only then marks the synchronizer finished.
 * OnRemoveSkillCard acts immediately and returns null.
 */
using System.Collections;
using UnityEngine;

public class direction_skillcard : MonoBehaviour
{
    ingame_main _main = null;

    /// <summary>
    /// Stays -1 until Init; it is the key passed to RefreshSkillHUD.
    /// </summary>
    long _id = -1;
    /// <summary>
    /// HUD slot from GetHUDIndex. Slot 0 outside observer mode is the branch that gets the pickup
    /// sound and the drawn-card animations.
    /// </summary>
    int _hudIdx = 0;

    GameObject _skillDeck = null;
    Animation _skillDeckAnim = null;

    GameObject _blackSkillPopup = null;

    GameObject _infinityDrawSkillCard = null;
    GameObject _infinityDrawSkillCardEff = null;

    public void Init(long id, ingame_main main)
    {
        _main = main;
        _id = id;
        _hudIdx = _main.GetHUDIndex(id);

        // A negative slot makes Init return before the first HUD refresh and before any object is
        // created.
        if (_hudIdx < 0)
            return;

        _main.RefreshSkillHUD(_id);

        // The slot number is appended after a zero and is one-based, so slot 0 loads ..._HUD_01
        // and slot 2 loads ..._HUD_03.
        GameObject skillDeckPrefab = ResourceManager.Load<GameObject>(string.Format("Prefab/INGAME_OBJECT_SKILLCARD_DECK_HUD_0{0}", _hudIdx + 1));
		// Slots 0 and 1 are parented under AnchorBottom and all higher slots under AnchorTop.
		if(_hudIdx < 2)
		{
			_skillDeck = util.AddChild(util.Find(_main.GetUIRoot(), "AnchorBottom", false), skillDeckPrefab);
		}
		else
		{
			_skillDeck = util.AddChild(util.Find(_main.GetUIRoot(), "AnchorTop", false), skillDeckPrefab);
		}

        // The prefab's local position and rotation are applied again, so the deck sits where the
        // prefab places it relative to its anchor.
        _skillDeck.transform.localPosition = skillDeckPrefab.transform.localPosition;
        _skillDeck.transform.localRotation = skillDeckPrefab.transform.localRotation;
        _skillDeckAnim = _skillDeck.GetComponent<Animation>();
        // The deck stays hidden until a normal draw shows it.
        _skillDeck.SetActive(false);

        // The object is looked up by name under the UI root first and created only if the lookup
        // fails, so a card created by one instance can be reused by another.
        if (_infinityDrawSkillCard == null)
        {
            _infinityDrawSkillCard = util.Find(_main.GetUIRoot(), "INFINITY_DRAW_CARD", true);

            if (_infinityDrawSkillCard == null)
            {
                _infinityDrawSkillCard = NGUITools.AddChild(_main.GetUIRoot(), ResourceManager.Load<GameObject>("Prefab/COMMON_SKILLCARD"));
                _infinityDrawSkillCard.name = "INFINITY_DRAW_CARD";
                _infinityDrawSkillCard.SetActive(false);
                _infinityDrawSkillCard.GetComponent<UIMessageSkillCard>().IsDummy = true;
                _infinityDrawSkillCard.GetComponent<UIMessageSkillCard>().UseIngameString = false;
            }
        }

        if (_infinityDrawSkillCardEff == null)
        {
            _infinityDrawSkillCardEff = util.Find(_main.GetUIRoot(), "INGAME_EFFECT_SKILLCARD_INFINITY_DRAW", true);

            if (_infinityDrawSkillCardEff == null)
            {
                _infinityDrawSkillCardEff = NGUITools.AddChild(_main.GetUIRoot(), ResourceManager.Load<GameObject>("Prefab/INGAME_EFFECT_SKILLCARD_INFINITY_DRAW"));
                _infinityDrawSkillCardEff.name = "INGAME_EFFECT_SKILLCARD_INFINITY_DRAW";
                _infinityDrawSkillCardEff.SetActive(false);
            }
        }
    }

    /// <summary>
    /// obj is ignored. The synchronizer is returned before the animation runs, and callers wait on
    /// it until SetFinish.
    /// </summary>
    public util.Synchronizer OnTakeSkillCard(object obj, int skillId, int enchantAbilityId, bool useSkillWhenDraw)
    {
        util.Synchronizer sync = new util.Synchronizer();

        StartCoroutine(DirectionTakeSkillCard(sync, skillId, enchantAbilityId, useSkillWhenDraw));

        return sync;
    }

    /// <summary>
    /// The infinity path passes useSkillWhenDraw as false, so it never fills the black popup and
    /// never adds the one-second pause.
    /// </summary>
    public util.Synchronizer OnTakeSkillCardByInfinity(object obj, int skillId, int enchantAbilityId)
    {
        util.Synchronizer sync = new util.Synchronizer();

        StartCoroutine(DirectionTakeSkillCard(sync, skillId, enchantAbilityId, false, true));

        return sync;
    }

    /// <summary>
    /// Runs the whole pickup sequence. The isInfinitySkill flag picks between the deck animations
    /// and the infinity card and effect, and the HUD refresh and SetFinish come last in both paths.
    /// </summary>
    IEnumerator DirectionTakeSkillCard(util.Synchronizer sync, int skillId, int enchantAbilityId, bool useSkillWhenDraw, bool isInfinitySkill = false)
    {
        // Play Sound
        if (_hudIdx == 0 && !GameGlobal.Instance().isObserverMode)
        {
            SoundInfo soundInfo = new SoundInfo();
            soundInfo.soundName = "Sound/Voice_Ingame_SkillCard_Get";
            soundInfo.isBGM = false;

            SoundManager.instance.Play(soundInfo);
        }

        // Init Black Popup
        if (useSkillWhenDraw)
        {
            // The popup is found or created under the popup panel once, hidden, and cached for
            // later draws.
            if (_blackSkillPopup == null)
            {
                _blackSkillPopup = util.Find(_main.GetUIPopupPanel(), "INGAME_POPUP_SKILLCARD_BLACK", true);

                if (_blackSkillPopup == null)
                {
                    GameObject blackPopup = ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_SKILLCARD_BLACK");
                    _blackSkillPopup = util.AddChild(_main.GetUIPopupPanel(), blackPopup);
                    _blackSkillPopup.name = "INGAME_POPUP_SKILLCARD_BLACK";
                    _blackSkillPopup.SetActive(false);
                }
            }

            ITEM_SKILLCARD item;
            // The description is written only when the item lookup succeeds; otherwise the label
            // keeps its earlier text.
            if (DataManager.instance.GetItemInfo(skillId, out item))
            {
                util.Find(_blackSkillPopup, "text_sub", false).GetComponent<UILabel>().text =
                    StringManager.Instance().GetSkillCardDesc(item, enchantAbilityId, true, true);
            }
        }

        // Normal draw: the deck appears, plays a pickup variant, disappears, and each step is
        // awaited.
        if (!isInfinitySkill)
        {
            _skillDeck.SetActive(true);
            yield return StartCoroutine(util.WaitAnimation(_skillDeckAnim, "ingame_object_skillcard_deck_appear"));

            if (_hudIdx == 0 && !GameGlobal.Instance().isObserverMode)
            {
                if (useSkillWhenDraw)
                {
                    // The popup and card coroutines are started without waiting, so they run
                    // alongside the deck pickup animation awaited below.
                    StartCoroutine(util.DelayDeactiveByAnimation(_blackSkillPopup, "ingame_popup_skillcard_black"));
                    StartCoroutine(PlayDrawedSkillCardAnimation(skillId, enchantAbilityId, "ingame_skillcard_acqusition_eff"));
                }
                else
                {
                    StartCoroutine(PlayDrawedSkillCardAnimation(skillId, enchantAbilityId, "ingame_skillcard_acqusition"));
                }

                yield return StartCoroutine(util.WaitAnimation(_skillDeckAnim, "ingame_object_skillcard_deck_acqusition"));
            }
            else
            {
                // Other slots show no card, only the deck animation. It uses the _eff variant when
                // the skill is used on draw and _other otherwise.
                if (useSkillWhenDraw)
                {
                    StartCoroutine(util.DelayDeactiveByAnimation(_blackSkillPopup, "ingame_popup_skillcard_black"));
                    yield return StartCoroutine(util.WaitAnimation(_skillDeckAnim, "ingame_object_skillcard_deck_acqusition_eff"));
                }
                else
                {
                    yield return StartCoroutine(util.WaitAnimation(_skillDeckAnim, "ingame_object_skillcard_deck_acqusition_other"));
                }
            }

            // The deck is hidden only after the disappear clip finishes.
            yield return StartCoroutine(util.WaitAnimation(_skillDeckAnim, "ingame_object_skillcard_deck_disappear"));

            _skillDeck.SetActive(false);
        }
        else
        {
            _infinityDrawSkillCardEff.SetActive(true);
            // The effect animation is not awaited; it runs while the card animation below is
            // awaited.
            StartCoroutine(util.WaitAnimation(_infinityDrawSkillCardEff.GetComponent<Animation>(), "ingame_effect_skillcard_intinity_daraw_boll"));
            _infinityDrawSkillCard.SetActive(true);

            if (_hudIdx == 0 && !GameGlobal.Instance().isObserverMode)
            {
                // Only slot 0 outside observer mode gets card data and CreateOwnerSkillCard. Other
                // slots play the _eff clip without card data.
                _infinityDrawSkillCard.GetComponent<UIMessageSkillCard>().SetSkillData(skillId, enchantAbilityId);
                yield return StartCoroutine(util.WaitAnimation(_infinityDrawSkillCard.GetComponent<Animation>(), "ingame_skillcard_infinity_draw"));
                _main.CreateOwnerSkillCard(skillId, enchantAbilityId, 0.1f);
                _infinityDrawSkillCard.SetActive(false);
                _infinityDrawSkillCardEff.SetActive(false);
            }
            else
            {
                yield return StartCoroutine(util.WaitAnimation(_infinityDrawSkillCard.GetComponent<Animation>(), "ingame_skillcard_infinity_draw_eff"));
                _infinityDrawSkillCard.SetActive(false);
                _infinityDrawSkillCardEff.SetActive(false);
            }
        }

        // When the skill is used on draw, a one-second pause follows before the HUD refresh.
        if (useSkillWhenDraw)
            yield return new WaitForSeconds(1f);

        _main.RefreshSkillHUD(_id);
        // Finishing last means waiters resume only after the HUD has been refreshed.
        sync.SetFinish();
    }

    /// <summary>
    /// Uses the shared DrawedSkillCard from ingame_main: it shows the card with the skill data,
    /// waits for the named clip, hides it, then creates the owner's card with a 0.1 argument.
    /// </summary>
    IEnumerator PlayDrawedSkillCardAnimation(int skillId, int enchantAbilityId, string name)
    {
        // Init Skill Card
        _main.DrawedSkillCard.SetActive(true);
        _main.DrawedSkillCard.GetComponent<UIMessageSkillCard>().SetSkillData(skillId, enchantAbilityId);

        yield return StartCoroutine(util.WaitAnimation(_main.DrawedSkillCard.GetComponent<Animation>(), name));

        _main.DrawedSkillCard.SetActive(false);

        _main.CreateOwnerSkillCard(skillId, enchantAbilityId, 0.1f);

        // If the card-dump popup is open when the card lands, the black popup is hidden too.
        if (_main.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.SKILLCARD_DUMP && _blackSkillPopup != null)
        {
            _blackSkillPopup.SetActive(false);
        }
    }

    /// <summary>
    /// obj must be an ingame_main.Player because of the cast. The removal and the HUD refresh
    /// happen at once, so there is no synchronizer to wait on.
    /// </summary>
    public util.Synchronizer OnRemoveSkillCard(object obj, int skillIdx)
    {
        _main.RemoveSkillCard((ingame_main.Player)obj, skillIdx);
        _main.RefreshSkillHUD(_id);

        return null;
    }
}
