/*
 * Controls the player's own character-skill button and the skill card it reveals. Init must run
 * first: it reads the character's level and skill info, and it creates the card only when the
 * skill is unlocked and not yet used. RefreshState hides the whole button when there is no skill
 * or the player is bankrupt, and it hides the card once the skill is used. ToggleShowSkillCard
 * either shows an alert explaining why the skill can't be used or slides the card in and out,
 * handing it to the shared SkillHud. A PlayerPrefs counter limits how many sessions show the
 * hidden-card alert.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class UIMessageCharSkill : MonoBehaviour
{
    private ingame_main _main;

    private GameObject _goRoot = null;
    private GameObject _goOn = null;
    private GameObject _goAlert = null;
    private GameObject _goActiveEffect = null;
    private GameObject _goHiddenCardAlert = null;

    private ingame_main.Player _myPlayer = null;
    /// <summary>
    /// Computed once in Init from the character's id, grade and exp, and never refreshed later.
    /// </summary>
    private int _myCharLevel = 0;

    /// <summary>
    /// Null when the character has no skill. RefreshState then hides the whole button.
    /// </summary>
    private CHARACTER_SKILL_INFO _info = null;

    public GameObject SkillCard = null;
    public UIMessageSkillCard UIMsgSkillCard = null;
    public bool IsShow { get { return _isShow; } }
    private bool _isShow = false;

    /// <summary>
    /// Whether this session may still show the hidden-card alert. Init sets it from the PlayerPrefs
    /// counter, and the first button press clears it.
    /// </summary>
    private bool _isHiddenCardAlert_client = false;

    public void Init(ingame_main main)
    {
        _main = main;

        _myPlayer = _main.GetPlayer(_main.CurrentMyPlayerID);
        _myCharLevel = Character.ExpToLevel(_myPlayer.EquipInfo.character.iteminfo_char_ID, (Define.CHARACTER_GRADE_TYPE)_myPlayer.EquipInfo.character.grade, _myPlayer.EquipInfo.character.exp);
        _info = null;
        // A hidden card replaces the grade skill: its info is looked up by skill id instead of by
        // character and grade.
        if (_myPlayer.EquipInfo.character.hidden_card > 0)
        {
            _info = DataManager.instance.GetCharacterSkillInfoBySkillId(_myPlayer.EquipInfo.character.hidden_card);
        }
        else
        {
            _info = DataManager.instance.GetCharacterSkillInfo(_myPlayer.EquipInfo.character.iteminfo_char_ID, _myPlayer.EquipInfo.character.grade);
        }

        _goRoot = util.Find(gameObject, "ani_main");
        _goOn = util.Find(gameObject, "ani_main/on");
        _goAlert = util.Find(gameObject, "ani_main/alert");
        _goActiveEffect = util.Find(_goOn, "btn_character_skill/eff_character_skill");

        UIEventListener.Get(util.Find(_goOn, "btn_character_skill")).onClick = ToggleShowSkillCard;

        // The card is created only when all three conditions hold. Otherwise SkillCard and
        // UIMsgSkillCard stay null and only the glow effect is switched off.
        if (_info != null && _info.charLevel <= _myCharLevel && _myPlayer.PlayInfo._usedCharSkill == false) // 찬스 사용여부
        {
            SkillCard = NGUITools.AddChild(util.Find(gameObject, "ani_main/skillcard_pivot/card"), ResourceManager.Load<GameObject>("Prefab/COMMON_SKILLCARD"));
            UIMsgSkillCard = SkillCard.GetComponent<UIMessageSkillCard>();
            UIMsgSkillCard.IsCharSkill = true;

            if (_myPlayer.EquipInfo.character.hidden_card > 0)
            {
                UIMsgSkillCard.SetSkillData(_myPlayer.EquipInfo.character.hidden_card, -1);
            }
            else
            {
                UIMsgSkillCard.SetSkillData(_info.skillID, -1);
            }

            UIMsgSkillCard.SetSkillHud(_main.SkillHud);
            UIMsgSkillCard.ProcessSkillCardActive();
            UIMsgSkillCard.HideDescTooltip();
        }
        else
        {
            _goActiveEffect.SetActive(false);
        }

        _goHiddenCardAlert = util.Find(_main._uiRoot, "AnchorBottom/hiddencard_alert");
        // Counter values 0 to 3 allow the alert. Each session in which the button is pressed adds
        // one, so the alert stops once the counter reaches 4.
        _isHiddenCardAlert_client = PlayerPrefs.GetInt(PlayerPrefsKey.CHARACTER_HIDDEN_CARD_ALERT, 0) <= 3;
    }

    public void RefreshState()
    {
        if (_info == null || _myPlayer.Bankruptcy)
        {
            gameObject.SetActive(false);
            return;
        }

        if (SkillCard != null)
        {
            if (_myPlayer.PlayInfo._usedCharSkill)
            {
                SkillCard.SetActive(false);
                _goActiveEffect.SetActive(false);
            }
            else
            {
                UIMsgSkillCard.ProcessSkillCardActive();

                if (_isHiddenCardAlert_client)
                {
                    _goHiddenCardAlert.SetActive(UIMsgSkillCard._isHiddenCardAlert);
                }
            }
        }
    }

    public void ToggleShowSkillCard(GameObject go)
    {
        //히든카드 알림 갱신
        _goHiddenCardAlert.SetActive(false);
        // The counter is re-read so it rises at most once per session and stops at 4.
        if (_isHiddenCardAlert_client && PlayerPrefs.GetInt(PlayerPrefsKey.CHARACTER_HIDDEN_CARD_ALERT, 0) <= 3)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.CHARACTER_HIDDEN_CARD_ALERT, PlayerPrefs.GetInt(PlayerPrefsKey.CHARACTER_HIDDEN_CARD_ALERT, 0) + 1);
        }
        _isHiddenCardAlert_client = false;

        // The card can't be toggled while another skill or a quest scroll is in use.
        if (_main.SkillHud.InUseSkill)
        {
            return;
        }

        if (_main.SkillHud.IsUseQuestScroll)
        {
            return;
        }

        // The checks run in this order, so a character below grade 6 gets alert 3 even if its
        // level is also too low.
        if (_myPlayer.EquipInfo.character.grade < 6)
        {
            util.Find(_goAlert, "Label").GetComponent<UILabel>().text = StringManager.Instance().GetString("potential_alert_3");
            StartCoroutine(DirectionShowAlert());
        }
        else if (_myCharLevel < _info.charLevel)
        {
            util.Find(_goAlert, "Label").GetComponent<UILabel>().text = StringManager.Instance().GetString("potential_alert_1");
            StartCoroutine(DirectionShowAlert());
        }
        else if (_myPlayer.PlayInfo._usedCharSkill == true)
        {
            util.Find(_goAlert, "Label").GetComponent<UILabel>().text = StringManager.Instance().GetString("potential_alert_2");
            StartCoroutine(DirectionShowAlert());
        }
        else
        {
            _isShow = !_isShow;

            if (_isShow)
            {
                _main.SkillHud.SetVisibleSkillCardObj(SkillCard);

                // Only on the owner's turn and outside the skill and dice phases does opening the
                // card lock the roll button and send the shared status.
                if (_main.IsOwnerTurn() && _main.CurTurnPhase != ingame_main.TURN_PHASE.SKILL_PHASE && _main.CurTurnPhase != ingame_main.TURN_PHASE.DICE_PHASE)
                {
                    _main.RollButtonLock(true);
                    _main.SendOnceInTurn_CG_SHARED_STATUS("INGAME_STATUS_ALERT_SKILL_TRY");
                }
            }
            else if (_main.SkillHud.VisibleSkillCard == SkillCard)
            {
                _main.SkillHud.Empty_Click();
            }

            if (_isShow)
            {
                Animation anim = _goRoot.GetComponent<Animation>();
                anim.Play("btn_character_skill_in");

                // Cancelling first keeps rapid toggles from queuing several ShowDesc calls. The
                // tooltip appears when the slide-in animation ends.
                CancelInvoke("ShowDesc");
                Invoke("ShowDesc", anim["btn_character_skill_in"].length);
            }
            else
            {
                UIMsgSkillCard.HideDescTooltip();
                _goRoot.GetComponent<Animation>().Play("btn_character_skill_out");
            }
        }
    }

    void ShowDesc()
    {
        UIMsgSkillCard.ShowDescTooltip(false);
    }

    private void OnDisable()
    {
        // The pending ShowDesc is dropped and the tooltip hidden, so neither outlives the disabled
        // button.
        CancelInvoke("ShowDesc");

        if (UIMsgSkillCard != null)
        {
            UIMsgSkillCard.HideDescTooltip();
        }
    }

    IEnumerator DirectionShowAlert()
    {
        // While an alert is showing, further presses don't restart it. Each alert lasts about
        // three seconds.
        if (false == _goAlert.activeSelf)
        {
            Animation alertAnim = _goAlert.GetComponent<Animation>();

            // 팝업 알림 띄우기..
            _goAlert.SetActive(true);
            alertAnim.Play("common_popup_in");
            yield return new WaitForSeconds(3.0f);
            alertAnim.Play("common_popup_out");

            _goAlert.SetActive(false);
        }
    }
    public IEnumerator PlayAnim(string anim)
    {
        // Lets callers yield until util.WaitAnimation finishes with the given clip on the root's
        // Animation.
        yield return StartCoroutine(util.WaitAnimation(_goRoot.GetComponent<Animation>(), anim));
    }
}
