/*
 * Shows copies of the player's first four skill cards so one can be marked for discarding, then
 * closes by removing that card and destroying the popup. Show creates a dummy card under each of
 * the four slots and wires each click to SelectRemoveSkill, passing that slot's X mark.
 * SelectRemoveSkill keeps at most one mark active and records its index. Close turns that index
 * into a slide animation and a call to _main.OnRemoveSkillCard. _isPopupClosing blocks new
 * selections once closing has started, and a two-step tooltip guides players below a content level
 * limit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class popup_skillcard_dump : popup_base
{
    /// <summary>
    /// Reset to false in Show and set to true when Close starts, so clicks during the closing
    /// animations change nothing.
    /// </summary>
    bool _isPopupClosing = false;

	/// <summary>
	/// One "img_x" object per slot. SelectRemoveSkill also uses these objects to tell which slot
	/// was clicked, by comparing references.
	/// </summary>
	GameObject[] selectMark = new GameObject[4];
	/// <summary>
	/// The value -1 means no card is marked. Close replaces -1 with 3, so the fourth card is
	/// discarded by default.
	/// </summary>
	int _selectRemoveSkillIdx = -1;

    // Tooltip
    GameObject _goToolTipRoot = null;
    GameObject[] _goToolTip = new GameObject[2];
    bool _showToolTip = false;

	/// <summary>
	/// skillObject needs at least four entries, each with a UIMessageSkillCard. The popup registers
	/// "Cancel" with the back button controller before building anything.
	/// </summary>
	public void Show(ingame_main main, List<GameObject> skillObject, int userLevel)
	{
        // 백버튼
        BackButtonController.instance.AddComponentEvent(this, "Cancel");

        base.Init(main);
        _isPopupClosing = false;

        for (int i = 0; i < 4; ++i)
        {
            string strResource = string.Format("skillcard_location_0{0}", i + 1);
            var cardLocation = util.FindChildRecursive(gameObject.transform, strResource).gameObject;

            // #1955 [혜택] SkillCardDump Mark Hide
            selectMark[i] = util.FindChildRecursive(cardLocation.transform, "img_x").gameObject;
            selectMark[i].SetActive(false);

            // Creates a new COMMON_SKILLCARD prefab under the slot and copies only the skill ID
            // and enchant ability ID from the source card.
            var added = NGUITools.AddChild(cardLocation, ResourceManager.Load<GameObject>("Prefab/COMMON_SKILLCARD"));

            // 스킬카드 생성
            UIMessageSkillCard skillSource = skillObject[i].GetComponent<UIMessageSkillCard>();
            added.GetComponent<UIMessageSkillCard>().SetSkillData(skillSource.SkillID, skillSource.EnchantAblityID);
            // Marks the copy as a dummy so it stands apart from the real card in the player's
            // hand.
            added.GetComponent<UIMessageSkillCard>().IsDummy = true;

            UIWidget[] widgets = added.GetComponentsInChildren<UIWidget>(true);
            // Shifts each card's widgets by i * 10. For example, a widget at depth 3 in slot 2
            // ends at depth 23, so later slots draw above earlier ones.
            foreach (UIWidget widget in widgets)
                widget.depth = widget.depth + i * 10;

            UIEventTrigger triger = added.AddComponent<UIEventTrigger>();
            EventDelegate evt1 = new EventDelegate();
            evt1.Set(this, "SelectRemoveSkill");
            // The slot's mark object, not its index, is bound as the click parameter;
            // SelectRemoveSkill maps it back to an index.
            evt1.parameters[0] = util.MakeParameter(selectMark[i]);
            triger.onClick.Add(evt1);

            // alpha
            Show();

            // 애니메이션
            gameObject.GetComponent<Animation>().Play("ingame_popup_skillcard_dump_in");
        }
        
        _goToolTipRoot = util.Find(gameObject, "guide_tutorial");
        _goToolTip[0] = util.Find(gameObject, "guide_tutorial/01");
        _goToolTip[1] = util.Find(gameObject, "guide_tutorial/02");

        // The tooltip shows only when the user's level is below the limit and the same limit entry
        // has its tutorial flag set. Otherwise the tooltip root is hidden and SetToolTip does
        // nothing.
        if (userLevel < DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_INGAME_TOOL_TIP).limitLevel &&
            DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_INGAME_TOOL_TIP).tutorial)
        {
            _showToolTip = true;
            SetToolTip(0);
        }
        else
        {
            _showToolTip = false;
            _goToolTipRoot.SetActive(false);
        }
	}

	/// <summary>
	/// Clicking the marked card unmarks it and resets the index to -1. Clicking another card moves
	/// the mark there. Example: slot 1 is marked and slot 2 is clicked, so mark 1 turns off, mark 2
	/// turns on and the index becomes 2.
	/// </summary>
	public void SelectRemoveSkill(GameObject obj)
	{
        if (_isPopupClosing)
            return;

		for (int i = 0; i < 4; ++i)
		{
			if (selectMark[i] == obj)
			{
				selectMark[i].SetActive(!selectMark[i].activeSelf);
				if (selectMark[i].activeSelf)
				{
					_selectRemoveSkillIdx = i;
				}
				else
				{
					_selectRemoveSkillIdx = -1;
				}
			}
			else
			{
				selectMark[i].SetActive(false);
			}
		}

        // Moves the tooltip to step 1 after any click, including one that only removed a mark.
        SetToolTip(1);
	}

	protected override IEnumerator Close(bool need)
	{
        // Set first, so SelectRemoveSkill ignores clicks while the animations below are playing.
        _isPopupClosing = true;

		if (_selectRemoveSkillIdx == -1) {
			_selectRemoveSkillIdx = 3;
		}

		// #1386 [긴급][버그] 스킬 폐기 시 삭제 카드 오류
        switch (_selectRemoveSkillIdx)
        {
            // Each slot index has its own slide clip: 0 right, 1 right center, 2 left center and 3
            // left.
            case 0:
                yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_popup_skillcard_dump_location_right"));
                break;
            case 1:
                yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_popup_skillcard_dump_location_right_center"));
                break;
            case 2:
                yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_popup_skillcard_dump_location_left_center"));
                break;
            case 3:
                yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_popup_skillcard_dump_location_left"));
                break;
        }

		yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_popup_skillcard_dump_out"));
        // Runs only after the out animation, so the base UI returns once the popup has left the
        // screen.
        _main.ActiveBaseUI(true);
        _main.InGamePopupManager.ResetCurPopup();

		if (_selectRemoveSkillIdx == -1)
			_selectRemoveSkillIdx = 3;

		// The index passed on is always between 0 and 3, because -1 was replaced with 3 above.
		_main.OnRemoveSkillCard(_selectRemoveSkillIdx);
		gameObject.SetActive(false);

		// The popup object is destroyed, so each dump needs a new instance; Show cannot be called
		// again on this one.
		GameObject.Destroy(gameObject);
		yield break;
	}

    // #1654 [혜택] 스킬카드 교체 튜토리얼
    private void SetToolTip(int step)
    {
        // Step 0 shows the first hint and step 1 shows the second. Any other value hides the
        // tooltip root and both hints.
        if (_showToolTip == false)
            return;
        
        // step 0: 배틀카드 교체 하기를 눌러 교체할 스킬카드 2개를 선택해 주세요.
        // step 1: 폐기할 스킬카드를 골라 주세요.
        _goToolTipRoot.SetActive(false);
        _goToolTip[0].SetActive(false);
        _goToolTip[1].SetActive(false);

        if (step == 0)
        {
            _goToolTipRoot.SetActive(true);
            _goToolTip[0].SetActive(true);
        }
        else if (step == 1)
        {
            _goToolTipRoot.SetActive(true);
            _goToolTip[1].SetActive(true);
        }
    }
}
