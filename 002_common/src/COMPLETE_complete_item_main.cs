/*
 * Drives one entry of a crafting-style completion list. It fills its labels and a grid of part
 * rows from a CompleteInfo, checks the player's parts before a reward claim, sends the chosen part
 * sequences to the server, and then plays the completion effects and the reward popup. InitData
 * must run first: it looks up the child widgets once, then calls SetItem, which reuses hidden grid
 * rows of a matching type before it instantiates new ones. A claim runs OnButton_btn_reward, then
 * an OK popup, then SendRequestReward; after the server answers, RecieveReward chains row effects,
 * PlayRewardEffect, the finish callback and ShowRewardConfirmPopup, whose OK calls
 * UpdateCompleteItemData. SkipEffect cuts that chain short and jumps straight to the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;

public class COMPLETE_complete_item_main : MonoBehaviour
{
	/// <summary>
	/// Groups the reward-area widgets found by InitRewardComponent. OnButton_btn_reward reads
	/// whether _go_btn_reward_on is active to decide whether a claim may go ahead.
	/// </summary>
	private class CompleteItemRewardData
	{
		public ITEM_alltype_icon _icon;

		/// <summary>
		/// SetRewardData shows exactly one of these two from the completion flag.
		/// </summary>
		public GameObject _go_btn_reward_on;
		public GameObject _go_btn_reward_off;

		/// <summary>
		/// Turned on only while PlayRewardEffect runs, and turned off again at its end or by
		/// SkipEffect.
		/// </summary>
		public GameObject _go_reward_effect;
	}
	/// <summary>
	/// These widget references stay null until the first InitData call, so the public Set methods
	/// must not be called before it.
	/// </summary>
	private UILabel _ui_label_complete_name;
	private UILabel _ui_label_complete_name_sub;
	private UILabel _ui_label_complete_desc;
	private UILabel _ui_label_complete_desc_reward;
	private UILabel _ui_label_success_count;
	private UILabel _ui_label_remain_time;

	private GameObject _ui_go_remain_time;
	private GameObject _ui_go_success_count;
	/// <summary>
	/// Shown in place of the count label when SetSuccessCount gets a max_count of -1.
	/// </summary>
	private GameObject _ui_go_repeat_count;

	private GameObject _go_btn_view;

	private UIScrollView _ui_scroll_view_item_list;
	private UIGrid _ui_grid_item_list;

	/// <summary>
	/// SetItem loads this prefab at most once per call, and only when no reusable row is found.
	/// </summary>
	private const string COMPLETE_ITEM_ITEM_PREFAB	= "Prefab/GUI/Complete/COMPLETE_ITEM_LIST";

	/// <summary>
	/// Replaced on every InitData call and may be null after a null argument; the button handlers
	/// check it before using it.
	/// </summary>
	private CompleteInfo _complete_info;
	private CompleteItemRewardData _complete_item_reward_data = new CompleteItemRewardData();

	/// <summary>
	/// Makes InitComponent run once, so the path lookups and the onClick assignments are not
	/// repeated when a row is bound again.
	/// </summary>
	private bool _initialized				= false;

	/// <summary>
	/// Stored by RecieveReward and called at the end of PlayRewardEffect, just before the confirm
	/// popup. A later RecieveReward with no argument overwrites it with null.
	/// </summary>
	private System.Action _finishCb			= null;
    
	/// <summary>
	/// Drops the label and object references; the reward data, the grid and the scroll view
	/// references are left as they are.
	/// </summary>
	private void OnDestroy()
	{
		_ui_label_complete_name			= null;
		_ui_label_complete_name_sub		= null;
		_ui_label_complete_desc			= null;
		_ui_label_complete_desc_reward	= null;
		_ui_label_success_count			= null;
		_ui_label_remain_time			= null;

		_ui_go_remain_time				= null;
		_ui_go_success_count			= null;
		_ui_go_repeat_count				= null;
    }

	/// <summary>
	/// Every path is relative to this object and must match the row prefab's hierarchy.
	/// InitRewardComponent runs last because it hooks the click of _go_btn_view, which is found
	/// just above it.
	/// </summary>
	private void InitComponent()
	{
		_ui_label_complete_name			= util.GetComponent<UILabel>(gameObject, "name/lblItemName");
		_ui_label_complete_name_sub		= util.GetComponent<UILabel>(gameObject, "name/lblItemName_sub");
		_ui_label_complete_desc			= util.GetComponent<UILabel>(gameObject, "name/desc");
		util.Unused(_ui_label_complete_desc);
		_ui_label_complete_desc_reward	= util.GetComponent<UILabel>(gameObject, "name/desc_reward");
		_ui_label_success_count			= util.GetComponent<UILabel>(gameObject, "num/Label");
		_ui_label_remain_time			= util.GetComponent<UILabel>(gameObject, "remain_time");

		_ui_go_remain_time				= util.Find(gameObject, "remain_time");
		_ui_go_success_count			= util.Find(gameObject, "num");
		// This label sits under the same "num" parent as the count label, so SetSuccessCount can
		// show one or the other while the parent stays visible.
		_ui_go_repeat_count				= util.Find(gameObject, "num/back/Label_repetition");

		_ui_scroll_view_item_list		= util.GetComponent<UIScrollView>(gameObject, "item_list/complete_material_item_list");
		_ui_grid_item_list				= util.GetComponent<UIGrid>(gameObject, "item_list/complete_material_item_list/Grid");

		_go_btn_view					= util.Find(gameObject, "reward_info/btn_view");

		InitRewardComponent();
	}

	// reward data
	private void InitRewardComponent()
	{
		// Assigning onClick replaces any earlier handler instead of adding one; _initialized keeps
		// this from running twice.
		UIEventListener.Get(_go_btn_view).onClick							= OnButton_reward_btn_view;

		// The icon component is taken from, or added to, the object spawned by the PrefabInstance
		// at reward_info/PI_ALLTYPE.
		_complete_item_reward_data._icon						= util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "reward_info/PI_ALLTYPE").Instance);
		_complete_item_reward_data._go_btn_reward_on			= util.Find(gameObject, "name/btn_on");
		_complete_item_reward_data._go_btn_reward_off			= util.Find(gameObject, "name/btn_off");

		// Both claim buttons share one handler, which tells them apart by whether the on button is
		// active in the hierarchy.
		UIEventListener.Get(_complete_item_reward_data._go_btn_reward_on).onClick		= OnButton_btn_reward;
		UIEventListener.Get(_complete_item_reward_data._go_btn_reward_off).onClick		= OnButton_btn_reward;

		_complete_item_reward_data._go_reward_effect			= util.Find(gameObject, "reward_info/eff_complete_list_main");
	}

	/// <summary>
	/// Binds this row to a CompleteInfo and redraws it. The first call also performs the one-time
	/// component lookup, even when complete_info is null.
	/// </summary>
	public void InitData(CompleteInfo complete_info)
	{
		if (false == _initialized)
		{
			InitComponent();
			_initialized = true;
		}
		_complete_info = complete_info;

		// With a null argument the widgets keep whatever the previous binding showed.
		if (null == _complete_info)
		{
			MLog.LogWarning("[COMPLETE_complete_item_main] InitData complete_info null");
			return;
		}

		// All grid rows are hidden first, so that SetItem can pick an inactive row of a matching
		// type to reuse. Rows that are not reused stay hidden.
		for (int i = 0; i < _ui_grid_item_list.transform.childCount; i++)
		{
			Transform child = _ui_grid_item_list.transform.GetChild(i);
			child.gameObject.SetActive(false);
		}

		SetName(StringManager.Instance().GetString(_complete_info._complete_item_info.nameIndex), StringManager.Instance().GetString(_complete_info._complete_item_info.nameIndex2));
		// startEnd minus the current UTC time gives the time left. A negative result hides the
		// timer in SetRemainTime.
		SetRemainTime(_complete_info._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime());
		SetSuccessCount(_complete_info._success_count, _complete_info._complete_item_info.limitCount);

		SetItem();

		// The view button is shown only when util.IsPackage classifies rewardInfo as something
		// other than PACKAGE_TYPE.NONE.
		_go_btn_view.SetActive(_complete_info != null && _complete_info._complete_item_info != null && util.IsPackage(_complete_info._complete_item_info.rewardInfo) != util.PACKAGE_TYPE.NONE);
	}

	/// <summary>
	/// The can_recieve_reward flag picks which claim button shows. The description text is built
	/// from the string key in reward_count_string_index together with the reward info.
	/// </summary>
	private void SetRewardData(REWARD_ITEM_INFO reward_item_info, bool can_recieve_reward, string reward_img_path, string reward_count_string_index)
	{
		_complete_item_reward_data._go_btn_reward_on.SetActive(can_recieve_reward);
		_complete_item_reward_data._go_btn_reward_off.SetActive(!can_recieve_reward);

		_complete_item_reward_data._icon.Initialize(reward_item_info);

		_ui_label_complete_desc_reward.text		= StringManager.GetDisplayString(reward_count_string_index, reward_item_info);
	}

	public void Complete(bool flag)
	{ 
	}

	/// <summary>
	/// Returns the recipe's index, or an empty string while no CompleteInfo is bound.
	/// </summary>
	public string GetIndex()
	{
		if (null == _complete_info)
		{
			return string.Empty;
		}

		return _complete_info._complete_item_info.index;
	}

	public void SetName(string name, string name2 = "")
	{
		_ui_label_complete_name.text= name;
		_ui_label_complete_name_sub.text= name2;
	}

	/// <summary>
	/// The value is compared with ONEDAY in seconds. For example, 90000 is greater than 86400 and
	/// uses the day format, while 3600 uses hour-minute. Exactly 86400 also uses hour-minute,
	/// because the test is strict.
	/// </summary>
	public void SetRemainTime(long remain_time)
	{
		if (remain_time < 0)
		{
			_ui_go_remain_time.SetActive(false);
			return;
		}

		_ui_go_remain_time.SetActive(true);

		string time_string	= StringManager.Instance().TimeToStrHM(remain_time);
		const long ONEDAY	= 24 * 60 * 60;
		if (remain_time > ONEDAY)
		{
			time_string	= StringManager.Instance().TimeToStrDay(remain_time);
		}

		_ui_label_remain_time.text = string.Format(StringManager.Instance().GetString("Craft_Day_Time"), time_string);
	}

	/// <summary>
	/// A max_count of -1 shows the repetition label instead of a number. Otherwise, for example,
	/// (2, 5) is formatted through "Craft_MinMax_Count" with arguments 2 and 5.
	/// </summary>
	public void SetSuccessCount(int current_count, int max_count)
	{
		if (max_count == -1)
		{
			_ui_go_success_count.SetActive(true);
			_ui_label_success_count.gameObject.SetActive(false);
			_ui_go_repeat_count.SetActive(true);
			return;
		}

		_ui_go_success_count.SetActive(true);
		_ui_label_success_count.gameObject.SetActive(true);
		_ui_go_repeat_count.SetActive(false);

		_ui_label_success_count.text = string.Format(StringManager.Instance().GetString("Craft_MinMax_Count"), current_count, max_count);
	}

	/// <summary>
	/// Opens the info view for whatever rewardInfo holds, package or item.
	/// </summary>
	private void OnButton_reward_btn_view(GameObject btn_obj)
	{
		if (null != _complete_info)
		{
			util.OnPackageOrItemGetInfo(_complete_info._complete_item_info.rewardInfo);
		}
	}

	/// <summary>
	/// Checks locally before any request is sent. A claim needs the on button to be visible, and
	/// every skill-card slot must have enough free copies. Only after the OK in the confirm popup
	/// does SendRequestReward run.
	/// </summary>
	private void OnButton_btn_reward(GameObject btn_obj)
	{
		if (null == _complete_info)
		{
			MLog.LogWarning("[GUIcomplete]OnButton_btn_reward _complete_info null");
			return;
		}

		// Called before the checks below read _current_complete_item_info.
		_complete_info.UpdatePartsData(false);

		MLog.Log("[GUIcomplete]OnButton_btn_reward");
		string notice_message = StringManager.Instance().GetString("Craft_Go_Alert");
		if (_complete_item_reward_data._go_btn_reward_on.activeInHierarchy)
		{
			// Walks a fixed 10 slots, the same count as the rows of the requirement array in
			// SendRequestReward, so partsInfo must hold at least 10 entries.
			for (int i = 0; i < 10; ++i)
			{
				int item_type = _complete_info._complete_item_info.partsInfo[i].itemType;
				// Slots with a negative type are empty and skipped.
				if(0 > item_type)
				{
					continue;
				}

				// skill..
				if ((int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD == item_type)
				{
					// 스킬은 유저가 갖고 있는 개수가 정해진 개수보다 작다면 에러
					int not_skill_card_in_deck_count = 0;
					// Counts the free copies that carry an enchant. Each skill slot resets
					// notice_message, so the message chosen by the last skill slot is the one
					// shown.
					int enchant_count = 0;
					for (int j = 0; j < _complete_info._current_complete_item_info[i].Length; ++j)
					{
						if (GameGlobal.Instance().Inventory.GetSkillSeqInDeck(_complete_info._current_complete_item_info[i][j].seq) ||
							GameGlobal.Instance().Inventory.IsLockItem((Define.ITEM_TYPE)item_type, _complete_info._current_complete_item_info[i][j].seq))
						{
							continue;
						}
						else
						{
							++not_skill_card_in_deck_count;
							SkillCard skill_card = GameGlobal.Instance().Inventory.GetSkillCard(_complete_info._current_complete_item_info[i][j].seq);
							if (null != skill_card) //(실제 스킬이 아니면 스킬 테이블을 못찾음)
							{
								if (skill_card.enchant_ability_id > 0)
								{
									++enchant_count;
								}
							}
						}
					}

					// For a skill card, only copies that are neither in a deck nor locked count
					// toward the required itemValue, as SendRequestReward takes no others. Example:
					// if the recipe needs 2, the player owns 3 and 2 of them sit in a deck, then
					// 1 < 2 and the claim stops with a toast.
					if (not_skill_card_in_deck_count < _complete_info._complete_item_info.partsInfo[i].itemValue)
					{
						PopupManager.ShowToastID("Craft_Skill_Mix_Error");
						return;
					}
					else
					{
						//인챈트된 번개칼을 두개 사용하려 할때 메세지 출력
						notice_message = enchant_count > 0 ? StringManager.Instance().GetString("Craft_Go_Alert_enchant") : StringManager.Instance().GetString("Craft_Go_Alert");
					}
				}
			}

			// 문구 새로.. - [제작 완료 후 재료들은 사라집니다. 계속 진행 하시겠습니까?]
			PopupManager.ShowPopupEx(new PopupInfo()
			{
				popupType	= PopupManager.POPUPTYPE.OKCANCEL,
				message		= notice_message,
				okAction	= SendRequestReward
			});
		}
		else
		{
			// The claim button is off, so no popup or request follows.
			PopupManager.ShowToastID("Craft_Low_Error");
		}
	}

	/// <summary>
	/// Builds a 10 by 30 grid with one row per part slot and one column per owned item chosen for
	/// that slot. The skip rules must agree with the checks in OnButton_btn_reward so that the
	/// server gets the copies that were counted.
	/// </summary>
	private void SendRequestReward()
	{
		if(null != _complete_info)
		{
			// Each slot can list at most 30 entries, so the itemValue of a counted type must not
			// exceed 30.
			USE_MAKE_ITEM_PARTS[,] requirement = new USE_MAKE_ITEM_PARTS[10,30];

			// bug fix.. best method...
			for (int i = 0; i < 10; ++i)
			{
				int itemType = _complete_info._complete_item_info.partsInfo[i].itemType;
				if(0 > itemType)
				{
					continue;
				}
				// unit card
				if(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER == (Define.ITEM_TYPE)itemType)
				{
					int count = 0; // + index
					// Takes the first itemValue unlocked copies in order. For example, with
					// itemValue 2 and copies [locked, a, b, c], cells 0 and 1 get a and b.
					for (int j = 0; j < _complete_info._current_complete_item_info[i].Length && count < _complete_info._complete_item_info.partsInfo[i].itemValue; j++)
					{
						// check islock.
						if (GameGlobal.Instance().Inventory.IsLockItem((Define.ITEM_TYPE)itemType, _complete_info._current_complete_item_info[i][j].seq))
						{
							continue;
						}
						requirement[i, count] = new USE_MAKE_ITEM_PARTS();
						requirement[i, count++].Clone(_complete_info._current_complete_item_info[i][j]);
					}
				}
				// bug fix - dice need card more than itemValue. 20150911
				// skill card
				else if(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD == (Define.ITEM_TYPE)itemType)
				{
					int count = 0; // + index
					// Skips locked copies and copies held in a deck, which is the same filter the
					// claim check counted. The break stops the loop once itemValue copies are
					// chosen.
					for (int j = 0; j < _complete_info._current_complete_item_info[i].Length; ++j)
					{
						if (count >= _complete_info._complete_item_info.partsInfo[i].itemValue)
						{
							break;
						}
						// check islock.
						if (GameGlobal.Instance().Inventory.IsLockItem((Define.ITEM_TYPE)itemType, _complete_info._current_complete_item_info[i][j].seq))
						{
							continue;
						}

						if(!GameGlobal.Instance().Inventory.GetSkillSeqInDeck(_complete_info._current_complete_item_info[i][j].seq))
						{
							requirement[i, count] = new USE_MAKE_ITEM_PARTS();
							requirement[i, count].Clone(_complete_info._current_complete_item_info[i][j]);

							++count;
						}
					}
				}
				// dice dust
				else if((Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST == (Define.ITEM_TYPE)itemType))
				{
					// Sends a single entry whose itemValue is overwritten with the required
					// amount. The slot needs at least one entry in _current_complete_item_info.
					requirement[i, 0] = new USE_MAKE_ITEM_PARTS();
					requirement[i, 0].Clone(_complete_info._current_complete_item_info[i][0]);
					requirement[i, 0].itemValue = _complete_info._complete_item_info.partsInfo[i].itemValue;
				}
				// goods
				else if((Define.ITEM_TYPE.ITEM_TYPE_GOODS == (Define.ITEM_TYPE)itemType))
				{
					int count = 0; // + index
					for (int j = 0; j < _complete_info._current_complete_item_info[i].Length && count < _complete_info._complete_item_info.partsInfo[i].itemValue; j++)
					{
						// check islock.
						if (GameGlobal.Instance().Inventory.IsLockItem((Define.ITEM_TYPE)itemType, _complete_info._current_complete_item_info[i][j].seq))
						{
							continue;
						}
						requirement[i, count] = new USE_MAKE_ITEM_PARTS();
						requirement[i, count++].Clone(_complete_info._current_complete_item_info[i][j]);
					}
				}
				else
				{
					// Other types follow the dice-dust pattern: one cloned entry carrying the
					// required amount.
					requirement[i, 0] = new USE_MAKE_ITEM_PARTS();
					requirement[i, 0].Clone(_complete_info._current_complete_item_info[i][0]);
					requirement[i, 0].itemValue = _complete_info._complete_item_info.partsInfo[i].itemValue;
				}
			}

			// Cells that were not filled stay null in the array passed to the server call.
			NetworkProcess.Instance().Send_USE_MISSION_COMPLETE_ITEM(_complete_info._complete_item_info.index, ref requirement);
		}
		else
		{
			MLog.Log("[GUIcomplete]fail request reward");
		}
	}
	// server request success cb.
	public void RecieveReward(System.Action finishCb = null)
	{
		if (null == _complete_info)
		{
			MLog.LogWarning("[COMPLETE_complete_item_main] RecieveReward _complete_info null");
			return;
		}

		_complete_info.UpdatePartsData(false);
		_finishCb	= finishCb;
		StartCompleteItemEffect(_complete_info);
	}

	// effect for item
	private void StartCompleteItemEffect(CompleteInfo complete_info)
	{
		// find count parts
		float delay_time		= 0.0f;
		// Counts every grid child, hidden ones included. With 4 children the step is 0.25 s, and a
		// row matching part slot i starts at 0.25 × i, so the delay follows the slot index, not
		// the row position.
		int child_count			= 0;
		for (int i = 0; i < _ui_grid_item_list.transform.childCount; i++)
		{
			++child_count;
		}
		if (0 == child_count)
		{
			MLog.Log("[GUIcomplete] StartCompleteItemEffect active count 0");
		}
		else
		{
			delay_time			= 1.0f / child_count;
		}

		// play effect
		for (int i = 0; i < complete_info._complete_item_info.partsInfo.Length; ++i)
		{
			// type과 id가 같은거..
			for (int j = 0; j < _ui_grid_item_list.transform.childCount; j++)
			{
				Transform item		= _ui_grid_item_list.transform.GetChild(j);
				if (null == item)
				{
					continue;
				}
				if (false == item.gameObject.activeSelf)
				{
					continue;
				}
				COMPLETE_complete_item complete_item		= item.GetComponent<COMPLETE_complete_item>();
				int item_type								= complete_item.GetInfo().itemType;
				int item_id									= complete_item.GetInfo().itemInfoID;

				// A row gets the effect when its type and info id both match the part slot. It
				// receives the required and current counts for that slot.
				if (complete_info._complete_item_info.partsInfo[i].itemType == item_type &&
					complete_info._complete_item_info.partsInfo[i].itemInfoID == item_id)
				{
					COMPLETE_complete_item.UpdateCountData data	= new COMPLETE_complete_item.UpdateCountData();
					data._play_delay_time						= delay_time * i;
					data._success_count							= complete_info._complete_item_info.partsInfo[i].itemValue;
					data._current_count							= complete_info.GetPartsCount(i);
					complete_item.PlayEffect(data);
				}
			}
		}

		// start with delay..
		Invoke("StartRewardEffect", 1.0f);
	}

	private void StartRewardEffect()
	{
		// Started by name so that StopCoroutine("PlayRewardEffect") in SkipEffect can stop it.
		StartCoroutine("PlayRewardEffect");
	}

	// after finish show reward confirm popup.
	private IEnumerator PlayRewardEffect()
	{
		_complete_item_reward_data._go_reward_effect.SetActive(true);
		// Particles are cleared before playing and again after the wait, so each run starts from
		// an empty emitter.
		ParticleSystem[] ps = _complete_item_reward_data._go_reward_effect.GetComponentsInChildren<ParticleSystem>(true);
		System.Collections.IEnumerator iter = ps.GetEnumerator();
		while (iter.MoveNext())
		{
			ParticleSystem ps_child = iter.Current as ParticleSystem;
			ps_child.Clear();
		}

		SoundManager.instance.Play(new SoundInfo() { isBGM = false, soundName= "Sound/FX_Craft_End" });
		
		// Holds the coroutine until util.WaitParticleEffectAlive returns for the effect object.
		yield return StartCoroutine(util.WaitParticleEffectAlive(_complete_item_reward_data._go_reward_effect));

		ps = _complete_item_reward_data._go_reward_effect.GetComponentsInChildren<ParticleSystem>(true);
		iter = ps.GetEnumerator();
		while (iter.MoveNext())
		{
			ParticleSystem ps_child = iter.Current as ParticleSystem;
			ps_child.Clear();
		}
		_complete_item_reward_data._go_reward_effect.SetActive(false);

		// Bug fix - reward popup..
		if(null != _finishCb)
		{
			// The callback runs before the confirm popup opens.
			_finishCb();
		}

		ShowRewardConfirmPopup();
	}

	/// <summary>
	/// Adds three popup arguments in a fixed order: reward info, icon path, message. An empty
	/// string fills the place of a missing icon or message so that the positions stay the same.
	/// </summary>
	private void ShowRewardConfirmPopup()
	{
		// show popup
		PopupInfo pi = new PopupInfo();
		pi.popupType = PopupManager.POPUPTYPE.COMPLETE_REWARD_INFO;
		if (null != _complete_info)
		{
			List<object> args = new List<object>();
			// 보상 아이템 REWARD_ITEM_INFO
			args.Add( _complete_info._complete_item_info.rewardInfo );

			// 임시 이미지 표시 - icon path.
			if(0 < _complete_info._complete_item_info.displayResource.Length)
			{
				args.Add(string.Format("Sprite/icon_group/{0}", _complete_info._complete_item_info.displayResource));
			}
			else
			{
				args.Add(string.Empty);
			}

			// 메세지 index
			if(0 < _complete_info._complete_item_info.messageIndex.Length)
			{
				REWARD_ITEM_INFO reward_item_info = _complete_info._complete_item_info.rewardInfo;
				string message = StringManager.GetDisplayString(_complete_info._complete_item_info.messageIndex, reward_item_info.reward_ItemType, reward_item_info.reward_iteminfoID, reward_item_info.reward_iteminfo_value);
				args.Add(message);
			}
			// if length = 0
			else
			{
				args.Add(string.Empty);
			}

			pi.arg = args;

			// Confirming the popup records the success with the complete-item manager.
			pi.okAction = new System.Action(UpdateCompleteItemData);
			PopupManager.ShowPopupEx(pi);
		}
		else
		{
			MLog.LogError("[GUIcomplete] OnButton_btn_reward: " + ((null == _complete_info) ? "_complete_info null" : ""));
		}
	}


	// scroll enabled..
	public void SkipEffect()
	{
		CancelInvoke("StartRewardEffect");
		StopCoroutine("PlayRewardEffect");

		// Stops the current effect sound only when it is the craft-end sound, so other effects
		// keep playing.
		Sound sound = SoundManager.instance.GetSound(false);
		if (string.Equals(sound.name, "Sound/FX_Craft_End"))
		{
			SoundManager.instance.StopEffect();
		}

		ParticleSystem[] ps = _complete_item_reward_data._go_reward_effect.GetComponentsInChildren<ParticleSystem>(true);
		System.Collections.IEnumerator iter = ps.GetEnumerator();
		while (iter.MoveNext())
		{
			ParticleSystem ps_child = iter.Current as ParticleSystem;
			ps_child.Clear();
		}
		_complete_item_reward_data._go_reward_effect.SetActive(false);

		// items - stop effect
		for (int i = 0; i < _ui_grid_item_list.transform.childCount; i++)
		{
			Transform item		= _ui_grid_item_list.transform.GetChild(i);
			if (null == item)
			{
				continue;
			}
			if (false == item.gameObject.activeSelf)
			{
				continue;
			}
			COMPLETE_complete_item complete_item		= item.GetComponent<COMPLETE_complete_item>();
			if (null != complete_item)
			{
				complete_item.StopEffect();
			}
		}

		ShowRewardConfirmPopup();
	}

	private void UpdateCompleteItemData()
	{
		if (null != _complete_info)
		{
			// Records the success for this index and flags the manager as dirty.
			GameGlobal.Instance()._completeItemManager.SuccessCompleteData(_complete_info._complete_item_info.index);
			GameGlobal.Instance()._completeItemManager.Dirty();
		}
		else
		{
			MLog.LogWarning("[COMPLETE_complete_item_main] UpdateCompleteItemData _complete_info null");
		}
	}

	/// <summary>
	/// Redraws the row from _complete_info. Part slots are mapped onto grid rows, a view is filled
	/// per item type, and the completion flag is pushed to the reward area and the confirm list.
	/// </summary>
	private void SetItem()
	{
		if (null != _complete_info)
		{
			_complete_info.UpdatePartsData(false);
			SetName(StringManager.Instance().GetString(_complete_info._complete_item_info.nameIndex), StringManager.Instance().GetString(_complete_info._complete_item_info.nameIndex2));
			SetSuccessCount(_complete_info._success_count, _complete_info._complete_item_info.limitCount);
			SetRemainTime(_complete_info._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime());

			Transform parent				= _ui_grid_item_list.transform;
			GameObject item_prefab			= null;
			for (int i = 0; i < _complete_info._complete_item_info.partsInfo.Length; ++i)
			{
				MAKE_ITEM_PARTS_INFO parts	= _complete_info._complete_item_info.partsInfo[i];
				// Skips types of zero or less; the claim check only skips negative types.
				if (0 >= parts.itemType)
				{
					continue;
				}

				int type						= parts.itemType;
				int enchant_value				= parts.enchantValue;
				COMPLETE_complete_item item		= null;
				// With no children a new row is created. Otherwise the first inactive row of the
				// same type is reused and reactivated, so each hidden row serves at most one slot
				// per pass. A new row is created only when none matches.
				if (0 == parent.childCount)
				{
					if (null == item_prefab)
					{
						item_prefab				= ResourceManager.Load(COMPLETE_ITEM_ITEM_PREFAB) as GameObject;
					}
					GameObject item_object		= ResourceManager.Instantiate(item_prefab, parent);
					item						= item_object.AddComponent<COMPLETE_complete_item>();
				}
				else
				{
					for (int j = 0; j < parent.childCount; j++)
					{
						Transform child			= parent.GetChild(j);
						if (null == child)
						{
							continue;
						}
						if (false == child.gameObject.activeSelf)
						{
							COMPLETE_complete_item complete_item		= child.GetComponent<COMPLETE_complete_item>();
							if (null != complete_item)
							{
								if (complete_item.GetInfo().itemType == type)
								{
									item	= complete_item;
									item.gameObject.SetActive(true);
									break;
								}
							}
							else
							{
								MLog.LogError("[GUIcomponent] non COMPLETE_complete_item" + child.gameObject);
							}
						}
					}

					if(null == item)
					{
						if(null == item_prefab)
						{
							item_prefab				= ResourceManager.Load(COMPLETE_ITEM_ITEM_PREFAB) as GameObject;
						}
						GameObject item_object		= ResourceManager.Instantiate(item_prefab, parent);
						item						= item_object.AddComponent<COMPLETE_complete_item>();
					}
				}

				// For table-backed types, a row whose info lookup fails stays active but keeps its
				// earlier contents.
				if((int)(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER) == type)
				{
					ITEM_CHARACTER info		= null;
					DataManager.instance.GetItemInfo(parts.itemInfoID, out info);
					if (null != info)
					{
						item.SetInfo(parts);
						item.SetLevel(enchant_value);
						item.SetName(StringManager.Instance().GetString(info.nameIndex));
						item.SetCount(_complete_info.GetPartsCount(i), parts.itemValue);
					}
				}
				else if((int)(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD) == type)
				{
					ITEM_SKILLCARD info		= null;
					DataManager.instance.GetItemInfo(parts.itemInfoID, out info);
					if (null != info)
					{
						item.SetInfo(parts);
						item.SetName(StringManager.Instance().GetString(info.nameStrID));
						item.SetCount(_complete_info.GetPartsCount(i), parts.itemValue);
					}
				}
				else if((int)(Define.ITEM_TYPE.ITEM_TYPE_GOODS) == type)
				{
					ITEM_GOODS info			= null;
					DataManager.instance.GetItemInfo(parts.itemInfoID, out info);
					if (null != info)
					{
						item.SetInfo(parts);
						item.SetLevel(enchant_value);
						item.SetName(StringManager.Instance().GetString(info.name));
						item.SetCount(_complete_info.GetPartsCount(i), parts.itemValue);
					}
				}
				else if((int)(Define.ITEM_TYPE.ITEM_TYPE_DICE) == type)
				{
					// Dice parts are skipped after an entry has already been taken or created.
					// Because continue bypasses the setup, that entry stays active but is never
					// filled in.
					continue;
				}
				else if((int)(Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST) == type)
				{
					ITEM_DICE_DUST info			= null;
					DataManager.instance.GetItemInfo(parts.itemInfoID, out info);
					if (null != info)
					{
						item.SetInfo(parts);
						item.SetName(StringManager.Instance().GetString(info.nameIndex));
						item.SetCount(_complete_info.GetPartsCount(i), parts.itemValue);
					}
				}
				else if((int)(Define.ITEM_TYPE.ITEM_TYPE_CRAFT) == type)
				{
					ITEM_CRAFT info				= DataManager.instance.GetItemCraftInfo(parts.itemInfoID);
					if(null != info)
					{
						item.SetInfo(parts);
						item.SetName(StringManager.Instance().GetString(info.nameIndex));
						item.SetCount(_complete_info.GetPartsCount(i), parts.itemValue);
					}
				}
				else if((int)(Define.ITEM_TYPE.ITEM_TYPE_CASH) == type || 
						(int)(Define.ITEM_TYPE.ITEM_TYPE_CASH_P) == type ||
						(int)(Define.ITEM_TYPE.ITEM_TYPE_GOLD) == type ||
						(int)(Define.ITEM_TYPE.ITEM_TYPE_JOY) == type ||
						(int)(Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT) == type ||
						(int)(Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER) == type ||
						(int)(Define.ITEM_TYPE.ITEM_TYPE_TOPAZ) == type)
				{
					// Currency-like types need no table lookup; the name comes from the item
					// type's display string.
					item.SetInfo(parts);
					item.SetName(StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)type));
					item.SetCount(_complete_info.GetPartsCount(i), parts.itemValue);
				}
				else if( (int)Define.ITEM_TYPE.ITEM_TYPE_INSTANCE == type )
				{
					item.SetInfo( parts );
					item.SetName( StringManager.Instance().GetString( "s1988" ) ); // work around for new scratch item which don't have idx
					item.SetCount( _complete_info.GetPartsCount(i), parts.itemValue );
				}
				else if( (int)Define.ITEM_TYPE.ITEM_TYPE_CHANNEL_TICKET == type )
				{
					item.SetInfo( parts );
					string nameidx			= DataManager.instance.GetChannelTicketItemNameIndex( parts.itemInfoID );
					item.SetName( StringManager.Instance().GetString( nameidx ) );
					item.SetCount( _complete_info.GetPartsCount( i ), parts.itemValue );
				}
				else if((int)Define.ITEM_TYPE.ITEM_TYPE_GOODS_TICKET == type)
				{
					item.SetInfo(parts);
					item.SetName(StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)parts.itemType));
					item.SetCount(_complete_info.GetPartsCount(i), parts.itemValue);
				}
				else
				{	
					MLog.LogError("[GUIcomplete]item type: " + type);
				}
			}

			// The grid is repositioned and the scroll view reset after rows were shown or hidden,
			// so the layout matches the active rows.
			_ui_grid_item_list.Reposition();
			_ui_scroll_view_item_list.ResetPosition();

			// The completion flag drives which claim button shows, and it adds this index to the
			// manager's confirm list when true.
			bool complete_flag						= _complete_info.IsComplete();
			Complete(complete_flag);
			if(complete_flag)
				GameGlobal.Instance()._completeItemManager.AddConfirmList(_complete_info._complete_item_info.index);

			string reward_img_path					= string.Empty;
			if( 0 < _complete_info._complete_item_info.displayResource.Length )
			{
				reward_img_path						= string.Format( "Sprite/icon_group/{0}", _complete_info._complete_item_info.displayResource );
			}

			SetRewardData( _complete_info._complete_item_info.rewardInfo, complete_flag, reward_img_path, 
				_complete_info._complete_item_info.messageIndex );
		}
	}
}
