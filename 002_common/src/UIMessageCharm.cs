/*
 * Drives the local player's charm button and the enlarged charm card popup that opens from it.
 * Init must run first: it caches the child objects, spawns the popup under the UI root at a tiny
 * scale on the button's position, and wires the click handlers. RefreshState and ProcessUseCharm
 * update the count labels and the UseCharm flag. ToggleActive and SetButtonActive pick between the
 * "on" and "off" button variants from the charm count, bankruptcy, turn phase, turn owner and
 * whether a charm block belongs to the player. Opening the popup animates it to a central anchor
 * and sets IsEnablePopupBlockInfo to false; closing it moves it back and sets the flag to true.
 */
using GodLib;
using System.Collections;
using UnityEngine;

public class UIMessageCharm : MonoBehaviour
{
    private ingame_main _main;

    private GameObject _goRoot;

    private GameObject _goOn;
    private GameObject _goOff;
    private GameObject _goAlert;

    /// <summary>
    /// Resolved once in Init from CurrentMyPlayerID. RefreshState writes ActiveCharmCount into it,
    /// and every availability check reads it.
    /// </summary>
    private ingame_main.Player _myPlayer; 

    private GameObject _goPushEffect;
    private GameObject _goCharmActivePopup;
    private GameObject _goCharmActivePopupUseEnable;
    private GameObject _goCharmActivePopupUseDisable;

    private UILabel _uiLableCharmActivePopupUseDisable;
    /// <summary>
    /// Index 0 is the count label under the "on" variant and index 1 is the one under "off".
    /// SetActiveCount writes both, so the number stays right whichever variant is visible.
    /// </summary>
    private UILabel[] _uiLabelActiveCount = new UILabel[2];
	/// <summary>
	/// Click catcher found under the UI root. It is shown while the popup is open, and its press
	/// delegate routes to Empty_Click, which closes the popup.
	/// </summary>
	private GameObject _emptyCLick;

    private GameObject _goActiveCharmEffect;

    #region 크기와 위치 조절 관련
    /// <summary>
    /// The start position is taken from this button in Init and paired with a 0.1 scale. The large
    /// pair comes from the "SkillCard_large_center" anchor at scale 1, and the popup moves between
    /// the two pairs.
    /// </summary>
    private Vector3 _startPosition;
    private Vector3 _largePosition;
    private Vector3 _startScale;
    private Vector3 _largeScale;

    /// <summary>
    /// Set to true by ProcessUseCharm and cleared by RefreshState. While it is true,
    /// ToggleActive(true) cannot turn the button on, and the disabled popup shows the "Skill_2"
    /// text.
    /// </summary>
    public bool UseCharm { get; set; }

    #endregion

    public void Init(ingame_main main)
    {
        _main = main;
        _myPlayer = _main.GetPlayer(_main.CurrentMyPlayerID);

        _goRoot = util.Find(gameObject, "ani_main");
        _goOn = util.Find(gameObject, "ani_main/on");        _goOff = util.Find(gameObject, "ani_main/off");        _goAlert = util.Find(gameObject, "ani_main/on/alert");        _goPushEffect = util.Find(gameObject, "eff_push_btn");

        _uiLabelActiveCount[0] = util.GetComponent<UILabel>(gameObject, "ani_main/on/btn_charm/num");
        _uiLabelActiveCount[1] = util.GetComponent<UILabel>(gameObject, "ani_main/off/btn_charm/num");

        _goActiveCharmEffect = util.Find(gameObject, "eff_active_btn");
        _goActiveCharmEffect.SetActive(false);

        _goOn.SetActive(false);
        _goOff.SetActive(true);
        
        // The push effect is hidden only if it exists. After that, the alert badge is shown while
        // the stored guide counter (default 0) is 5 or less: a stored 3 shows it, a stored 6 hides
        // it.
        if(_goPushEffect != null)
        {
            _goPushEffect.SetActive(false);
        }        if (PlayerPrefs.GetInt("SHOW_ACTIVE_CHARM_GUIDE", 0) <= 5)
            _goAlert.SetActive(true);
        else
            _goAlert.SetActive(false);
        // 참이 확대판
        _emptyCLick = util.FindChildRecursive(_main.GetUIRoot().transform, "Empty_Click", false).gameObject;
        // Pressing the catcher calls Empty_Click, which does nothing once the catcher has been
        // hidden again.
        _emptyCLick.GetComponent<Empty_Click>().AddPressDelegate(Empty_Click);
        _emptyCLick.SetActive(false);
        _startPosition = this.transform.position;

        // The popup starts tiny on the button, so opening it appears to grow it out of the button.
        _startScale = new Vector3(0.1f, 0.1f, 0.1f);

        // A map ability ID of 10 loads a different card prefab. Both prefabs go through the same
        // child lookups below, so each must contain "btn_use" and "SB/txt_tip".
        if (_main.MapLogicInfo.mapAbilityID == 10)
        {
            // 비석 전용 스킬 카드
            _goCharmActivePopup = NGUITools.AddChild(_main.GetUIRoot(), ResourceManager.Load<GameObject>("Prefab/SKILLCARD_TOMB_STONE"));
        }
        else
        {
            _goCharmActivePopup = NGUITools.AddChild(_main.GetUIRoot(), ResourceManager.Load<GameObject>("Prefab/SKILLCARD_CHARM"));
        }

        // The popup is placed and hidden here, so the first opening animates from the button
        // rather than from the prefab's own transform.
        _goCharmActivePopup.transform.localScale = _startScale;
        _goCharmActivePopup.transform.position = _startPosition;

        _goCharmActivePopupUseEnable = util.Find(_goCharmActivePopup, "btn_use");
        _goCharmActivePopupUseDisable = util.Find(_goCharmActivePopup, "SB");
        _uiLableCharmActivePopupUseDisable = util.GetComponent<UILabel>(_goCharmActivePopupUseDisable, "txt_tip");

        _goCharmActivePopup.SetActive(false);

        UIEventListener.Get(util.Find(_goOn, "btn_charm")).onClick = OnButtonActiveCharm;
        UIEventListener.Get(util.Find(_goOff, "btn_charm")).onClick = OnButtonDeactiveCharm;
        UIEventListener.Get(util.Find(_goCharmActivePopup, "btn_use")).onClick = OnButtonUseCharm;
        // A click on the card body closes the popup the same way as the catcher. The use button
        // has its own handler, registered above.
        UIEventListener.Get(_goCharmActivePopup).onClick = OnCharmPopupClick;

        // The large anchor is read only once, so it must already exist under the UI root when Init
        // runs.
        GameObject skillS = util.FindChildRecursive(_main.GetUIRoot().transform, "skillcard_select_center", false).gameObject;
        Transform centee = skillS.transform.Find("SkillCard_large_center");
        _largePosition = centee.position;
        _largeScale = Vector3.one;
    }
    /// <summary>
    /// Updates for other players are ignored. Otherwise the count is stored, UseCharm is cleared,
    /// and the charm is usable only if the count is above 0, the player is not bankrupt and
    /// activeState is nonzero. For example, count 2 with activeState 0 gives the "off" button. If
    /// the popup is open, its buttons are refreshed as well.
    /// </summary>
    public void RefreshState(long playerId, int activeState, int activeCount)
    {

        if (_main.CurrentMyPlayerID != playerId)
        {
            return;
        }

        SetActiveCount(activeCount);

        UseCharm = false;

        _myPlayer.ActiveCharmCount = activeCount;

        bool isActive = _myPlayer.ActiveCharmCount > 0 ? true : false;

        if(_myPlayer.Bankruptcy || activeState == 0)
        {
            isActive = false;
        }

        // This takes effect only while the popup is showing. A closed popup gets its state when
        // ShowCharmActivePopup next opens it.
        UpdateCharmActivePopupState(isActive);

        SetButtonActive(isActive);
    }
    /// <summary>
    /// Turning the button off also hides both button effects, so neither keeps playing on the "off"
    /// variant.
    /// </summary>
    private void SetButtonActive(bool isActive)
    {
        _goOn.SetActive(isActive);
        _goOff.SetActive(!isActive);

        if (!isActive)
        {
            _goPushEffect.SetActive(false);
            _goActiveCharmEffect.SetActive(false);
        }
    }
    /// <summary>
    /// Returns true if any entry in the attach map has an inner Value equal to the player's account
    /// ID. An empty map gives false.
    /// </summary>
    private bool IsAttachedCharm()
    {
        foreach (var block in _main._attachCharmBlockMap)
        {
            if (block.Value.Value == _myPlayer.AccountId())
                return true;
        }

        return false;
    }
    /// <summary>
    /// A false request passes straight through. A true request is re-checked, and any failed
    /// condition forces "off": a zero count, bankruptcy, a charm already used, no attached charm, a
    /// phase other than BEFORE_SKILL_PHASE, or another player's turn. For example, count 1 during
    /// another phase stays off.
    /// </summary>
    public void ToggleActive(bool isActive)
    {
        if (isActive)
        {
            isActive = _myPlayer.ActiveCharmCount > 0 ? true : false;

            if (_myPlayer.Bankruptcy || UseCharm || !IsAttachedCharm() || _main.CurTurnPhase != ingame_main.TURN_PHASE.BEFORE_SKILL_PHASE || _myPlayer.AccountId() != _main._turnControl.CurrentTurnUserId())
            {
                isActive = false;
            }
        }

        SetButtonActive(isActive);
    }

    /// <summary>
    /// Ignored while a skill is in use, while the select-charm popup is open, or outside
    /// BEFORE_SKILL_PHASE. It opens the popup with the use button enabled, then switches the button
    /// to "off" so it cannot be pressed again while the popup is open.
    /// </summary>
    public void OnButtonActiveCharm(GameObject go)
    {
        if (_main.SkillHud.InUseSkill)
            return;
        if (_main.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.SELECT_CHARM)
            return;

        if (_main.CurTurnPhase != ingame_main.TURN_PHASE.BEFORE_SKILL_PHASE)
        {
            return;
        }

        StartCoroutine(coPlayButtonEffect(_goPushEffect));

        ShowCharmActivePopup(true);

        ToggleActive(false);
    }
    /// <summary>
    /// Uses the same guards except the phase check. It opens the popup in its disabled form, and
    /// UpdateDisableString fills in the reason.
    /// </summary>
    public void OnButtonDeactiveCharm(GameObject go)
    {
        if (_main.SkillHud.InUseSkill)
            return;
        if (_main.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.SELECT_CHARM)
            return;

        StartCoroutine(coPlayButtonEffect(_goPushEffect));

        ShowCharmActivePopup(false);

        ToggleActive(false);
    }

    /// <summary>
    /// Shows the given effect for 0.7 seconds and then hides it. A null object ends the coroutine
    /// at once.
    /// </summary>
    private IEnumerator coPlayButtonEffect(GameObject go)
    {
        if (go == null)
        {
            yield break;
        }

        go.SetActive(true);

        yield return new WaitForSeconds(0.7f);

        go.SetActive(false);
    }

    /// <summary>
    /// Runs only when the alert is hidden: it plays the intro, waits 3 seconds, starts the outro
    /// and hides the alert in the same frame.
    /// </summary>
    private IEnumerator DirectionShowAlert()
    {
        if(_goAlert.activeSelf == false)
        {
            Animation alertAnim = _goAlert.GetComponent<Animation>();
            _goAlert.SetActive(true);
            alertAnim.Play("common_popup_in");
            yield return new WaitForSeconds(3f);
            alertAnim.Play("common_popup_out");
            _goAlert.SetActive(false);
        }
    }
    /// <summary>
    /// Yields until util.WaitAnimation finishes the named clip on the root's Animation, so callers
    /// can chain after it.
    /// </summary>
    public IEnumerator PlayAnim(string anim)
    {
        yield return StartCoroutine(util.WaitAnimation(_goRoot.GetComponent<Animation>(), anim));
    }

    public void ProcessUseCharm(int count)
    {
        UseCharm = true;

        SetActiveCount(count);
    }

    private void SetActiveCount(int count)
    {
        for (int i = 0; i < _uiLabelActiveCount.Length; i++)
        {
            if (_uiLabelActiveCount[i] != null)
            {
                _uiLabelActiveCount[i].text = count.ToString();
            }
        }
    }

    #region CHARM ACTIVATE POPUP
    /// <summary>
    /// Sends the activation request with both IDs set to -1, then re-enables block info and closes
    /// the popup. UseCharm is not changed here; that happens in ProcessUseCharm.
    /// </summary>
    private void OnButtonUseCharm(GameObject go)
    {
        GameObject goDisappear = util.Find(_goCharmActivePopup, "skillcard_disappear_yellow");
        if(goDisappear != null)
        {
            goDisappear.SetActive(false);
        }
        P_CG_ACTIVE_CHARM packet = new P_CG_ACTIVE_CHARM();

        packet._charmID = -1;
        packet._blockID = -1;

        NetworkManager.Instance.Post_Send(packet);

        _main.IsEnablePopupBlockInfo = true;

        CloseCharmActivePopup();
    }

    /// <summary>
    /// Runs only while the catcher is active, so extra clicks after closing do nothing. It unlocks
    /// the roll button on the owner's turn, closes the popup, and asks ToggleActive to re-evaluate
    /// the button.
    /// </summary>
    public void Empty_Click()
    {
        if (_emptyCLick.activeSelf)
        {
            if (_main.IsOwnerTurn())
                _main.RollButtonLock(false);

            _main.IsEnablePopupBlockInfo = true;

            CloseCharmActivePopup();

            ToggleActive(true);
        }
    }

    private void OnCharmPopupClick(GameObject go)
    {
        Empty_Click();
    }

    public bool IsShowCharmActivePopup()
    {
        return _goCharmActivePopup.activeSelf;
    }

    /// <summary>
    /// Repeats the opening steps (roll lock, block-info flag, use/disable split, reason text) on a
    /// popup that is already open, so a server refresh updates it in place.
    /// </summary>
    private void UpdateCharmActivePopupState(bool isActive)
    {
        if (_goCharmActivePopup.activeSelf)
        {
            if (_main.IsOwnerTurn())
                _main.RollButtonLock(true);

            _main.IsEnablePopupBlockInfo = false;

            _goCharmActivePopupUseEnable.SetActive(isActive);

            _goCharmActivePopupUseDisable.SetActive(!isActive);

            UpdateDisableString();
        }
    }
    /// <summary>
    /// Starts the 0.08-second move toward the large anchor, shows the popup, splits the use and
    /// disabled areas by the enable flag, and shows the catcher so an outside click can close it.
    /// </summary>
    public void ShowCharmActivePopup(bool enable)
    {
        if (_main.IsOwnerTurn())
            _main.RollButtonLock(true);

        SoundManager.instance.PlayEffect("FX_Ingame_Card");
        StartCoroutine(util.UIMoveTo(_goCharmActivePopup, _largePosition, _largeScale, 0.08f));
        _main.IsEnablePopupBlockInfo = false;
        _goCharmActivePopup.SetActive(true);

        _goCharmActivePopupUseEnable.SetActive(enable);

        _goCharmActivePopupUseDisable.SetActive(!enable);

        UpdateDisableString();

		_emptyCLick.SetActive(true);
    }

    /// <summary>
    /// The first matching reason wins, in this order: used, zero count, wrong phase or bankrupt, no
    /// attached charm. For example, a bankrupt player with count 0 sees the zero-count text. If no
    /// reason matches, the label keeps its previous text.
    /// </summary>
    private void UpdateDisableString()
    {
        if (UseCharm)
        {
            _uiLableCharmActivePopupUseDisable.text = StringManager.Instance().GetString("Skill_2");
            return;
        }

        if(_myPlayer.ActiveCharmCount <= 0)
        {
            _uiLableCharmActivePopupUseDisable.text = StringManager.Instance().GetString("toast_charm_count_zero_name");

            return;
        }

        if (_main.CurTurnPhase != ingame_main.TURN_PHASE.BEFORE_SKILL_PHASE || _myPlayer.Bankruptcy)
        {
            _uiLableCharmActivePopupUseDisable.text = StringManager.Instance().GetString("Skill_1");

            return;
        }

        if (!IsAttachedCharm())
        {
            _uiLableCharmActivePopupUseDisable.text = StringManager.Instance().GetString("charm_active_popup_nocharm");

            return;
        }
    }

    /// <summary>
    /// The catcher is switched at once, while the popup shrinks back to the button over 0.08
    /// seconds and is hidden only after the move ends.
    /// </summary>
    public void CloseCharmActivePopup(bool activeEmptyClick = false)
    {
        _emptyCLick.SetActive(activeEmptyClick);

        StartCoroutine(coCloseCharmActivePopup());
    }

    private IEnumerator coCloseCharmActivePopup()
    {
        SoundManager.instance.PlayEffect("FX_Ingame_Card");
        yield return StartCoroutine(util.UIMoveTo(_goCharmActivePopup, _startPosition, _startScale, 0.08f));
        _goCharmActivePopup.SetActive(false);
    }

    /// <summary>
    /// Hides the popup and the catcher instantly, with no animation or sound. Unlike Empty_Click,
    /// it does not unlock the roll button, and the charm button is forced off.
    /// </summary>
    public void Cancel(bool isClear = false)
    {
        _main.IsEnablePopupBlockInfo = true;
        _goCharmActivePopup.SetActive(false);
        _emptyCLick.SetActive(false);

        ToggleActive(false);
    }



    #endregion

    /// <summary>
    /// Toggles the active-charm effect on the button, and does nothing if that effect was never
    /// found.
    /// </summary>
    public void ActivationSpecailCharm(bool active)
    {
        if (_goActiveCharmEffect == null)
            return;

        _goActiveCharmEffect.SetActive(active);
    }
}
