/*
 * Runs the skill card gacha scene. It holds the SpinDrag wheel, the camera Animation, and one
 * ClickGachaSkillcard per PrefabInstance found under cards_tr, and exposes itself through the
 * static instance set in Awake. Awake deactivates the object until Show turns it on. Start then
 * instantiates the prefabs, names and indexes the cards, and plays the opening camera clip unless
 * in tutorial mode. Cards call back here for the popup, the chosen card, animation state and the
 * card nearest the camera. LateUpdate lights a touch effect after the wheel has stayed idle for a
 * while, and AllViewCard opens the remaining cards one by one before showing the result.
 */
using UnityEngine;
using System.Collections.Generic;
using GodLib;

public class DirectGachaSkillCard : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake. ClickGachaSkillcard.Start reads it to reach the shared SpinDrag.
	/// </summary>
	static public DirectGachaSkillCard instance = null;
	private SpinDrag _spinDrag;
	private Animation _camera_animator;
	private POPUP_skillcard_gacha_result_ui _popup_owner;
	private ClickGachaSkillcard _current_choose_card;
	private ClickGachaSkillcard _effect_touch_card;
	private List<ClickGachaSkillcard> _choose_card_list = new List<ClickGachaSkillcard>();
	private List<PrefabInstance> _prefabs = new List<PrefabInstance>();
	private int _auto_play_count;
	/// <summary>
	/// Seconds the wheel must stay idle before LateUpdate shows the touch effect on the nearest
	/// card.
	/// </summary>
	public float _show_effect_touch_time = 0.5f;
	/// <summary>
	/// Accumulated idle time. It is reset only in Show and when an idle period that already shows
	/// an effect ends, so idle time that never reached the threshold carries over to the next idle
	/// period.
	/// </summary>
	private float _check_stop_time;

	private bool _isShowResultUI;
	private bool _isTutorial;

	public Camera _cam { get; private set;}

	public bool IsShowResultUI
	{
		get{
			return _isShowResultUI;
		}
		set
		{
			_isShowResultUI = value;
		}
	}

	/*!@brief 카드 애니메이션 플레이중인지 없는지 확인*/
	public bool IsPlayAnimation()
	{
		// 카메라가 움직이는지 검사한다
		bool is_card = _camera_animator.isPlaying;

		// 각 카드가 움직이는지 검사한다
		for (int index = 0; index < _choose_card_list.Count; index++) 
		{
			if(_choose_card_list[index].IsPlayAnimation ())
			{
				is_card = true;
				break;
			}
		}
		// True if the camera clip or any card clip is playing.
		return (is_card);
	}

	/*!@brief 클릭할 수 있는 상황인지 확인*/
	public bool IsAbleClick()
	{
		// 드래그중이면 클릭하지 않는다
		if (_spinDrag._isDrag)
			return (false);

		// 돌림판이 멈추는 중이면 클릭하지 않는다
		if (_spinDrag._isInterpolate)
			return (false);

		if(IsPlayAnimation())
			return (false);

		return (true);
	}

	public SpinDrag SpinDrag
	{
		get{ return _spinDrag; }
	}

	public POPUP_skillcard_gacha_result_ui Popup_owner
	{
		get{ return _popup_owner; }
		set{ _popup_owner = value; }
	}

	public ClickGachaSkillcard Current_choose_card
	{
		get{ return _current_choose_card; }
		set{ _current_choose_card = value; }
	}

	void Awake()
	{
		instance = this;
		// The object starts inactive and Show(true, ...) activates it, so Start runs only after
		// that first Show.
		gameObject.SetActive (false);
		_spinDrag = util.Find (gameObject, "SpinDragCollider").GetComponent<SpinDrag>();
		_spinDrag._directGachaSkillCard = this;

		_camera_animator = util.Find (gameObject, "BG_FOG_LIGHT_CAMERA").GetComponent<Animation>();

		GameObject cards = util.Find (gameObject, "BG_FOG_LIGHT_CAMERA/cards_tr");
		// Passing true includes inactive children, so hidden card slots are collected too.
		cards.GetComponentsInChildren<PrefabInstance> (true , _prefabs);

		_cam = util.GetComponent<Camera> (gameObject, "BG_FOG_LIGHT_CAMERA/camera_anim/Scroll_tr/Camera");
	}

	void Start()
	{
		_choose_card_list.Clear ();

		for (int index = 0; index < _prefabs.Count ; index++)
		{
			// Instantiates the prefab only if that has not happened yet.
			if(_prefabs[index].Instance == null)
				_prefabs[index].Initialize ();
			ClickGachaSkillcard gachaSkillCard = _prefabs[index].Instance.GetComponent<ClickGachaSkillcard> ();
			// Index 0 gives "card_01". Index 9 gives "card_010", because the "0" is literal.
			gachaSkillCard.name = string.Format ("card_0{0}" , index + 1);
			gachaSkillCard.index = index;
			_choose_card_list.Add (gachaSkillCard);
		}
		// Show sets _isTutorial before activating the object, so Start sees the value from the
		// first Show call.
		if (!_isTutorial) 
		{
			StartCoroutine (util.WaitAnimation (_camera_animator, "anim_skillcard_gacha_camera_start", null));
			SoundManager.instance.PlayEffect ("FX_SkillGacha_Open");
		}
	}

	void LateUpdate()
	{
		// 드래그 중이 아닐때 && 돌림판이 멈춰논 상태일때 && 다른 모션이 재생 중이 아닐때
		if (! _isShowResultUI && 
			! _spinDrag._isAutoRotate &&
			! _spinDrag._isDrag && 
			! _spinDrag._isInterpolate && 
			! IsPlayAnimation())
		{
			// The effect is looked up once per idle period. After it is shown, the timer stops
			// growing until the idle state ends.
			if(_effect_touch_card == null)
			{
				_check_stop_time += Time.deltaTime;
				// With the default 0.5 at 60 fps, this takes about 30 idle frames.
				if (_check_stop_time >= _show_effect_touch_time) 
				{
					_effect_touch_card = FindNearCameraToObject ();
					if (_effect_touch_card != null) 
						_effect_touch_card.ShowEffect (true);
				}
			}
		} 
		else if(_effect_touch_card != null)
		{
			_check_stop_time = 0;
			_effect_touch_card.ShowEffect(false);
			_effect_touch_card = null;
		}
	}

	public void Reset()
	{
		PlayResetCameraAnimation ();
		ResetAnimationChooseCard ();
		_spinDrag.Reset ();
	}

	public void Show(bool flag, bool isTutorial)
	{
		_isTutorial = isTutorial;
		gameObject.SetActive (flag);
		// Input is blocked while the scene is hidden and allowed while it is shown.
		_spinDrag.SkipInput = !flag;
		_check_stop_time = 0;
	}

	public void PlayCameraAnimation(SkillCard card)
	{
		// 돌파카드면 최고등급 돌파카드 연출을 먼저 본다
		if (card.breakthrough >= 1) 
			StartCoroutine (util.WaitAnimation(_camera_animator , "anim_skillcard_gacha_camera_sr" , null));
		else
		{			
			int level = card.skillCardInfo.level;
			if (level > 6)
				level = 6;
			if (level >= 5) 
				StartCoroutine (util.WaitAnimation (_camera_animator, "anim_skillcard_gacha_camera_r", null));
		}
	}

	public void ResetAnimationChooseCard()
	{
		if(_current_choose_card)
			_current_choose_card.ResetPlayCardAnimation (false);
	}

	public void HideAllCard()
	{
		for (int index = 0; index < _choose_card_list.Count; index++) 
			_choose_card_list [index].HideCard ();
	}

	public void PlayResetCameraAnimation()
	{
		StartCoroutine (util.WaitAnimation(_camera_animator , "anim_skillcard_gacha_camera_reset" , OnFinishResetCameraAnimation));
	}

	void OnFinishResetCameraAnimation()
	{
	}

	public void PlayResultCameraAnimation()
	{
		StartCoroutine (util.WaitAnimation(_camera_animator , "anim_skillcard_gacha_camera_result" , OnFinishResultCarmera));
	}

	void OnFinishResultCarmera()
	{
		_popup_owner.ShowResultPopup (true);
		_spinDrag.Reset ();
	}

	public void ShowButtonConfirm(bool flag)
	{
		_popup_owner.ShowButtonConfirm(flag);
	}

	public void AllViewCard()
	{
		// Each call opens one popped card in fast mode, passing AllViewCard as the callback so the
		// chain repeats. For example, with three cards, three calls open them; the fourth call
		// gets null, fast-resets every card and plays the result camera clip, whose callback shows
		// the result popup and resets SpinDrag.
		SkillCard card = _popup_owner.PopSkillCard ();
		if(card != null)
		{
			// 다음뽑기 이어서 수행하기
			ClickGachaSkillcard click_card = FindNearCameraToObject();
			if(click_card)
			{
				// The nearest card's index decides which list entry plays next.
				_auto_play_count = click_card.index;
				_choose_card_list[_auto_play_count].PlayFastAnimation(card, AllViewCard);
			}
			else
			{
				MLog.LogError ("[AllViewCard] Not Find ClickGachaSkillCard Object!");
			}
		}
		else
		{
			_auto_play_count = 0;
			// 모든 결과를 다 본 이후
			for (int index = 0; index < _choose_card_list.Count; index++) 
				_choose_card_list[index].ResetPlayCardAnimation(true);
			
			PlayResultCameraAnimation ();
		}
	}

	/*!@brief 카메라에 가장 가까이 있는 오브젝트*/
	public ClickGachaSkillcard FindNearCameraToObject()
	{
		ClickGachaSkillcard card = null;
		float distance = 0.0f;

		for (int i = 0; i < _choose_card_list.Count; i++) 
		{			
			// Measures from SpinDrag's camera transform to each card's anim child. The strict
			// comparison keeps the earlier card on ties.
			float tmp_distance = Vector3.Distance (_spinDrag._camera_transform.position, _choose_card_list[i]._cached_child_trasform.position);
			if (card == null)
			{
				card = _choose_card_list[i];
				distance = tmp_distance;
			}
			else if(distance > tmp_distance)
			{
				distance = tmp_distance;
				card = _choose_card_list[i];
			}
		}
		MLog.Log ("[DirectGachaSkillCard::FindNearCameraToObject] return name : " + card.name);
		return card;
	}

	/// <summary>
	/// Tutorial entry point: it clicks the nearest card, so all of OnClick's input checks still
	/// apply.
	/// </summary>
	public void OnClickTutorial()
	{
		ClickGachaSkillcard card = FindNearCameraToObject ();
		if (card) 
			card.OnClick ();
	}
}
