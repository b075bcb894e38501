/*
 * Plays a slot-machine reveal of a newly enchanted skill card ability, then shows the result.
 * OnInitialized builds a large skill card from the EnchantInfo argument with its ability hidden.
 * SetAbilityList fills the reel labels, starts the spin and select animations, and launches
 * CheckPlayAnimation. That coroutine waits for the animation to stop, then swaps the reel for the
 * result panel, reveals the ability and refreshes the card. Closing is ignored until the result
 * panel is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_complete_popup_skillcard_alert : POPUP_Base
{
	public class EnchantInfo
	{
		public USER_ITEM_SKILL user_item_skill;
		public SkillCard skillcard;
		public string ablility_title;
		public string ablility_desc;
	}

	ITEM_skillcard_large_list _skill_card = null;
	UILabel _label_title = null;
	UILabel _label_desc = null;
	UILabel _label_select = null;
	GameObject _roulette;
	GameObject _complete;
	GameObject _skillcard_pivot;
	Animation _animation;
	UILabel[] _roulette_labels;

	public override void Initialize()
	{
		base.Initialize();
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		_skillcard_pivot = util.Find(gameObject, "skillcard_pivot");
		_label_title = util.Find(gameObject, "complete/acquire/enchant/title").GetComponent<UILabel>();
		_label_desc = util.Find(gameObject, "complete/acquire/enchant/desc").GetComponent<UILabel>();

		_roulette = util.Find(gameObject, "ability_acquire");
		_roulette.SetActive(true);
		_animation = util.Find(_roulette, "slotmachien/rill").GetComponent<Animation>();
		// Passing true includes inactive children, so every label under the reel gets filled,
		// whether visible or not.
		_roulette_labels = util.Find(_roulette, "slotmachien/rill").GetComponentsInChildren<UILabel>(true);
		_label_select = util.Find(_roulette, "slotmachien/rill/select/select_Label").GetComponent<UILabel>();

		_complete = util.Find(gameObject, "complete");
		_complete.SetActive(false);

		UIEventListener.Get(util.Find(gameObject, "complete/acquire/btn_ok")).onClick = OnButton_btn_Ok;

		// 터치나 BackButton을 눌렀을때 팝업이 이미 다 출력되었으면 창을 닫도록 처리
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		// Back board clicks and the back key share OnButton_btn_close, which does nothing while
		// the reel is still showing.
		_cbClickBackBoard = OnButton_btn_close;

		EnchantInfo ei = this._PopupInfo.arg as EnchantInfo;

		GameObject skillCardLargeListPrefab = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;
		GameObject instance = NGUITools.AddChild(_skillcard_pivot, skillCardLargeListPrefab);
		_skill_card = util.GetOrAddComponent<ITEM_skillcard_large_list>(instance);
		_skill_card.Initialize(ei.skillcard);
		_skill_card.ShowEnchantGuage(false);
		_skill_card.BlindEnchantAblility(false);

		_label_title.text = ei.ablility_title;
		_label_desc.text = ei.ablility_desc;

		SetAbilityList();
	}

	void SetAbilityList()
	{
		EnchantInfo ei = this._PopupInfo.arg as EnchantInfo;
		SKILL_ENCHANT_ABLITIY_LIST enchantList = DataManager.instance.GetSkillEnchantAbilityList(ei.skillcard.skillCardInfo.enchantProbId);
		if (enchantList != null)
		{
			// j wraps to zero at the end of the enchant list, so the reel repeats the list; for
			// example, eight labels and three IDs take list entries 0,1,2,0,1,2,0,1 in order.
			int j = 0;
			for (int i = 0; i < _roulette_labels.Length; ++i)
			{
				if (j >= enchantList.enchantID.Count)
					j = 0;
				SKILL_ENCHANT_ABILITY ability = DataManager.instance.GetSkillEnchantAbility(enchantList.enchantID[j]);
				if (ability != null)
				{
					_roulette_labels[i].text = StringManager.Instance().GetString(ability.titleStringIndex);
				}
				++j;
			}
		}
		// Label index 3 is overwritten with the acquired title, so the reel needs at least four
		// labels; the select label gets the same title.
		_roulette_labels[3].text = ei.ablility_title;
		_label_select.text = ei.ablility_title;
		_animation.Play("rill_complete_rotation");
		// CompleteOthers starts the select clip only after the rotation clip has finished.
		_animation.PlayQueued("rill_complete_select", QueueMode.CompleteOthers);

		StartCoroutine(CheckPlayAnimation());
	}

	void OnButton_btn_close(GameObject btn)
	{
		if (!_complete.activeSelf)
			return;

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	void OnButton_btn_Ok(GameObject btn)
	{
		OnButton_btn_close(btn);

		if (_PopupInfo.okAction != null)
		{
			_PopupInfo.okAction();
		}
	}

	private IEnumerator CheckPlayAnimation()
	{
		while (true)
		{
			bool isFinish = true;
			if (_animation.isPlaying)
			{
				isFinish = false;
			}

			if (isFinish == false)
			{
				// Checks again at the end of each frame until the queued clips stop playing.
				yield return new WaitForEndOfFrame();
			}
			else
			{
				_roulette.SetActive(false);
				_complete.SetActive(true);
				_skill_card.BlindEnchantAblility(true);

				EnchantInfo ei = this._PopupInfo.arg as EnchantInfo;
				_skill_card.RefreshInfo(ei.user_item_skill);

				// Turns UI camera input on once the result panel is shown.
				GameGlobal.Instance().SetActiveUICameraInput(true);

				yield break;
			}
		}
	}
}
