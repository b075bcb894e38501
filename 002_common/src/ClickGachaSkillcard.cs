/*
 * Handles touch input and the card-opening animations for one card on the skill card gacha wheel.
 * Press and drag events go to the shared SpinDrag, which Start takes from
 * DirectGachaSkillCard.instance, so that instance must exist before Start runs. A click opens the
 * card only when the wheel is not rotating, dragging or interpolating, no animation is playing,
 * and this card is nearest the camera; otherwise the click is passed to SpinDrag. Opening pops the
 * next SkillCard from the result popup, fills the large item view, and picks a clip and sound by
 * breakthrough, star level and fast mode. The reset callbacks clear SkipInput so input resumes.
 */
using UnityEngine;
using GodLib;

public class ClickGachaSkillcard : MonoBehaviour
{
	// 스킬 카드들

	private Animation _animation;
	private DirectGachaSkillCard _directGachaSkillCard;
	private SpinDrag _spinDrag;
	private ITEM_skillcard_large_list _itemLargeList;
	private PrefabInstance _prefab_instance;
	/// <summary>
	/// Set by PlayFastAnimation. OnFinishFastAnimation later wraps it into a one-shot EventDelegate
	/// for SpinDrag.AutoRotate.
	/// </summary>
	private EventDelegate.Callback _next_auto_play;

	private GameObject _eff_touch;

	public Transform _cached_transform;
	/// <summary>
	/// DirectGachaSkillCard measures the distance from the camera to this "anim" child to decide
	/// which card is nearest.
	/// </summary>
	public Transform _cached_child_trasform;

	/// <summary>
	/// Position in DirectGachaSkillCard's card list, assigned in its Start. AllViewCard uses it to
	/// index back into that list.
	/// </summary>
	public int index;

	void Awake()
	{
		_animation = GetComponent<Animation> ();
		_cached_transform = transform;
		_cached_child_trasform = util.Find (gameObject, "anim").transform;

		_prefab_instance = util.Find (gameObject, "anim/SKILLCARD_GACHA_LIST").GetComponent<PrefabInstance> ();
		// Initialize must run before Instance is read on the next line to attach
		// ITEM_skillcard_large_list.
		_prefab_instance.Initialize ();

		_itemLargeList = util.GetOrAddComponent<ITEM_skillcard_large_list>(_prefab_instance.Instance);
		_prefab_instance.gameObject.SetActive (false);

		_eff_touch = util.Find (gameObject, "anim/eff_touch");
	}

	void Start()
	{
		// start
		_directGachaSkillCard = DirectGachaSkillCard.instance;
		_spinDrag = _directGachaSkillCard.SpinDrag;
	}

	void OnPress (bool isPress)
	{
		_spinDrag.OnPress (isPress);
	}

	void OnDragStart ()
	{
		_spinDrag.OnDragStart ();
	}

	void OnDragOver (GameObject go)
	{
	}

	void OnDrag (Vector2 delta)
	{
		_spinDrag.OnDrag (delta);
	}

	void OnDragOut (GameObject go)
	{
	}

	void OnDragEnd()
	{
		_spinDrag.OnDragEnd ();
	}

	public void ShowEffect(bool flag)
	{
		_eff_touch.SetActive (flag);
	}

	public bool IsPlayAnimation()
	{
		return _animation.isPlaying;
	}

	/*!@brief 클릭이벤트*/
	public void OnClick()
	{
		// 자동으로 돌고 있지 않을때
		if (_spinDrag._isAutoRotate)
			return;

		// 카드가 열리거나 닫히는 모션중
		if (_directGachaSkillCard.IsPlayAnimation ())
			return;

		// 이미 선택되어 입력 무시
		if (_spinDrag.SkipInput)
			return;

		// 돌림판 드래그
		if (_spinDrag._isDrag)
			return;

		// 카메라 이동
		if (_spinDrag._isInterpolate)
			return;
		// A click on any card that is not nearest the camera goes to SpinDrag.OnClick instead of
		// opening that card.
		ClickGachaSkillcard near_card = _directGachaSkillCard.FindNearCameraToObject();
		if (near_card != this)
		{
			_spinDrag.OnClick ();
			return;
		}

		// SkipInput is set before the card is popped, so further clicks are ignored until a reset
		// callback clears it.
		_spinDrag.SkipInput = true;
		_directGachaSkillCard.Current_choose_card = this;
		// PopSkillCard can return null when no card is left; in that case no animation plays.
		SkillCard card = _directGachaSkillCard.Popup_owner.PopSkillCard ();
		if(card != null)
			PlayAnimation (card, false);
	}

	void OnFinishAnimation()
	{
		_directGachaSkillCard.ShowButtonConfirm (true);
	}

	void OnFinishResetAnimation()
	{
		_directGachaSkillCard.ShowButtonConfirm (false);
		_directGachaSkillCard.SpinDrag.SkipInput = false;
		_directGachaSkillCard.Popup_owner.ShowTitle(true);
	}

	void OnFinishResetFastAnimation()
	{
		_directGachaSkillCard.ShowButtonConfirm (false);
		_directGachaSkillCard.SpinDrag.SkipInput = false;
	}

	public void HideCard()
	{
		// Plays the fast reset clip with no callback, so SkipInput and the confirm button are left
		// unchanged.
		StartCoroutine (util.WaitAnimation(_animation , "anim_skillcard_gacha_card_speed_open_reset" , null));
	}

	public void ResetPlayCardAnimation(bool fast)
	{
		// While any clip on this card is still playing, the whole reset is skipped, including the
		// camera reset.
		if (! _animation.isPlaying)
		{
			if(!fast)
				StartCoroutine (util.WaitAnimation(_animation , "anim_skillcard_gacha_card_open_reset" , OnFinishResetAnimation));
			else
				StartCoroutine (util.WaitAnimation(_animation , "anim_skillcard_gacha_card_speed_open_reset" , OnFinishResetFastAnimation));

			_directGachaSkillCard.PlayResetCameraAnimation ();
		}
	}

	public void PlayFastAnimation(SkillCard card, EventDelegate.Callback callback)
	{
		if(card != null)
		{
			// The callback is stored only when there is a card to open.
			_next_auto_play = callback;
			PlayAnimation (card, true);
		}
	}

	void PlayAnimation(SkillCard card, bool fast)
	{
		_itemLargeList.Initialize (card);
		_itemLargeList.SetActiveIcon (false);
		_spinDrag.SkipInput = true;

		int cardLevel = card.skillCardInfo.level;

		// Levels above 6 are clamped, so a level 8 card plays the 6star clip and 6star sound.
		// Levels 5 and 6 also trigger the camera animation below.
		if (cardLevel > 6)
			cardLevel = 6;
		// 초스피드로 출력일경우 등급별 카드 모션만 수행(해금 스킬 UI 생략)

		//돌파카드 일경우
		if (card.breakthrough >= 1)
		{
			//돌파카드 사운드 재생
			if(fast)
			{
				// Breakthrough cards ignore level and use the sr clip. In fast mode no callback is
				// passed, so the confirm button is not shown.
				StartCoroutine (util.WaitAnimation(_animation , "anim_skillcard_gacha_card_speed_open_sr" ,null));
			}
			else
			{
				StartCoroutine (util.WaitAnimation(_animation , "anim_skillcard_gacha_card_open_sr" , OnFinishAnimation));
			}
			SoundManager.instance.PlayEffect ("FX_SkillGacha_SuperRare_Reward");
		}
		else
		{
			if(fast)
			{
				// For example, in fast mode a level 3 card plays
				// "anim_skillcard_gacha_card_speed_open_3star" with the auto-open sound.
				string animation_name = string.Format ("anim_skillcard_gacha_card_speed_open_{0}star" , cardLevel);
				StartCoroutine (util.WaitAnimation(_animation , animation_name ,null));
				SoundManager.instance.PlayEffect ("FX_SkillGacha_AutoOpen");
			}
			else
			{
				string animation_name = string.Format ("anim_skillcard_gacha_card_open_{0}star" , cardLevel);
				StartCoroutine (util.WaitAnimation(_animation , animation_name , OnFinishAnimation));
				// Every level below 6, including 1 to 4, uses the 5Star reward sound.
				if(cardLevel<6)
					SoundManager.instance.PlayEffect ("FX_SkillGacha_5Star_Reward");
				else
					SoundManager.instance.PlayEffect ("FX_SkillGacha_6Star_Reward");
			}
		}
		// 아이템 카드 아이콘 켠다
		_itemLargeList.SetActiveIcon (true);

		// 카메라 연출 효과 (5성이상)
		if (cardLevel >= 5)
			_directGachaSkillCard.PlayCameraAnimation (card);

		// 결과창에 글씨를 끈다
		_directGachaSkillCard.Popup_owner.ShowTitle(false);

		MLog.Log("[PlayAnimation] gameObject Name : " + gameObject.name + 
		        " cardLevel : " + card.skillCardInfo.level +
				"id : " + 
				card.skillCardInfo.id + 
				" breakthrough : " +
		card.skillCardInfo.breakthrough);
	}

	/// <summary>
	/// Passes the stored callback to SpinDrag.AutoRotate as a one-shot delegate. In the AllViewCard
	/// flow that callback is AllViewCard itself, so the wheel moves on and the next card is opened.
	/// </summary>
	public void OnFinishFastAnimation()
	{
		if (_next_auto_play != null) 
		{
			EventDelegate new_event = new EventDelegate(_next_auto_play);
			new_event.oneShot = true;
			_spinDrag.AutoRotate (new_event);
		}
	}
}
