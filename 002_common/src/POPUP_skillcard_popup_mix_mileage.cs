/*
 * Popup listing skill-card mix mileage rewards, with one "reward_N" slot per entry of
 * _skillcardMixMileageList, where N is one-based. On open it fills each slot's icon and count and
 * wires its buttons. It then compares the wallet's mileage with each entry's needed points,
 * enables one claim part, and hides the detail buttons of rewards that have no detail data.
 * Buttons find their entry by parsing N back out of their object names, so slot names and list
 * order must match. A claim passes through an OK/Cancel confirm, a second mileage check and a
 * network send. Details come from local selection-box data or from a server probability request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;
using ObveVik;

public class POPUP_skillcard_popup_mix_mileage : POPUP_Base
{
	/// <summary>
	/// One slot per mileage entry; index i maps to the scene object "reward_(i+1)".
	/// </summary>
	GameObject[] _goReward;
	/// <summary>
	/// Set by the claim button and read by MileageReward after the confirm. It holds the zero-based
	/// list index.
	/// </summary>
	int _selectIndex;

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		// 머지 마일리지.
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick =  OnButton_btn_Close;
		// The back-button close handler is registered by method name, so renaming
		// OnButton_btn_Close breaks it.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_Close");

		// Must run after InitComponent, because it reads _goReward.
		RefreshRewardInfo();
	}

	void InitComponent()
	{
		_goReward = new GameObject[DataManager.instance._skillcardMixMileageList.Count];
		for (int i = 0; i < _goReward.Length; i++)
		{
			_goReward[i] = util.Find(gameObject, "reward_" + (i + 1));

			// 보상.
			PrefabInstance piReward = util.GetComponent<PrefabInstance>(util.Find(_goReward[i], "item/PI_Icon"));
			// The prefab instance is initialized before its Instance is read for the icon
			// component.
			piReward.Initialize();
			ITEM_alltype_icon reward = util.GetOrAddComponent<ITEM_alltype_icon>(piReward.Instance);
			reward.Initialize(DataManager.instance._skillcardMixMileageList[i].rewardInfo);
			UILabel lb_reward = util.GetComponent<UILabel>(util.Find(_goReward[i], "lb_reward"));
			lb_reward.text = StringManager.Instance().GetItemCountString(DataManager.instance._skillcardMixMileageList[i].rewardInfo);

			// 보상 획득버튼.
			UIEventListener.Get(util.Find(_goReward[i], "on/btn_reward_" + (i + 1))).onClick = OnButton_btn_MileageReward;
			// 자세히보기 버튼.
			UIEventListener.Get(util.Find(_goReward[i], "btn_view_" + (i + 1))).onClick = OnButton_btn_MoreView;
		}
	}

	void RefreshRewardInfo()
	{
		// 현재 마일리지.
		long mileage = GameGlobal.Instance().WalletInfo.skillmix_mileage_value;
		// 현재 마일리지 포인트 이상일때 슬롯 인덱스.
		int nowPointIndex = -1;
		// Leaves nowPointIndex at the last entry whose need is met. With needs 100, 300 and 500
		// and mileage 350, it ends at 1, so only slot 2 gets its claim part. If no need is met, it
		// stays -1 and no slot is enabled.
		for (int i = 0; i < DataManager.instance._skillcardMixMileageList.Count; i++)
		{
			// 번호순으로 됨. 보유한 마일리지보다 적다면. 보상 활성화 안해주면 됨.
			SKILLCARD_MIX_MILEAGE_DATA v = DataManager.instance._skillcardMixMileageList[i];
			if (mileage >= v.needMileagePoint)
			{
				nowPointIndex = i;
			}
		}

		// 활성화/비활성화 처리하기.
		for (int i = 0; i < DataManager.instance._skillcardMixMileageList.Count; i++)
		{
			// 마일리지 데이터.
			SKILLCARD_MIX_MILEAGE_DATA v = DataManager.instance._skillcardMixMileageList[i];

			// 현재 마일리지로 보상 수령 가능한 것만 활성화.
			if (nowPointIndex == i)
				util.Find(_goReward[i], "on").SetActive(true);
			else
				util.Find(_goReward[i], "on").SetActive(false);

			// 자세히보기 버튼에 대한 처리.
			if (v.rewardInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET)
			{
				// A ticket reward keeps its detail button only when ticket detail data exists for
				// its item id.
				if (!DataManager.instance._mapTicketDetail_SkillCard.ContainsKey(v.rewardInfo.reward_iteminfoID))
				{
					util.Find(_goReward[i], "btn_view_" + (i + 1)).SetActive(false);
				}
			}
			else if (v.rewardInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX)
			{
				// A selection-box reward keeps its detail button only when probability data
				// exists, which OnButton_btn_MoreView later reads by indexer.
				if (!DataManager.instance._selectionBoxProbMap.ContainsKey(v.rewardInfo.reward_iteminfoID))
				{
					util.Find(_goReward[i], "btn_view_" + (i + 1)).SetActive(false);
				}
			}
			// 이외의 보상일 경우 자세히 버튼 안나옴.
			else
			{
				util.Find(_goReward[i], "btn_view_" + (i + 1)).SetActive(false);
			}
		}
	}

	/// <summary>
	/// Asks the server for probability info on the reward item and waits. It then opens the
	/// mix-more popup with every item id whose probability is above zero.
	/// </summary>
	IEnumerator ShowMoreInfo(SKILLCARD_MIX_MILEAGE_DATA data)
	{
        List<int> lstSkillCardItem = new List<int>();

        // Cleared only when a reply succeeds while the popup is still connected. Until then, the
        // loop below yields every frame.
        bool waitData = true;
        WebNetworkMgr.instance.SendMiscGetItemProbabilityInfo(delegate(PacketWrapper pw)
        {
            if (util.Disconnected(this))
                return;

            if (pw._Success == false)
                return;

            waitData = false;

            JSONNode v = pw._JsonRoot;
            JSONClass lstItemProbablityInfo = v["lstItemProbablityInfo"].AsObject;
            if (lstItemProbablityInfo != null)
            {
                foreach (KeyValuePair<string, JSONNode> kv in lstItemProbablityInfo)
                {
                    int itemInfoID = -1, probValue = -1;
                    JSONArray lstItemProb = kv.Value.AsArray;
                    for (int i = 0; i < lstItemProb.Count; i++)
                    {
                        JSONClass jsonItemProbInfo = lstItemProb[i] as JSONClass;
                        foreach (KeyValuePair<string, JSONNode> kv2 in jsonItemProbInfo)
                        {
                            if (kv2.Key == "itemInfoID")
                            {
                                itemInfoID = int.Parse(kv2.Value.Value);
                            }
                            else if (kv2.Key == "probValue")
                            {
                                probValue = int.Parse(kv2.Value.Value);
                            }
                        }

                        // Keeps only positive probabilities and skips ids already collected under
                        // any key.
                        if (probValue > 0 && !lstSkillCardItem.Contains(itemInfoID))
                            lstSkillCardItem.Add(itemInfoID);
                    }
                    // Sorts in descending order after each key, so the final list is descending
                    // over all collected ids.
                    lstSkillCardItem.Sort((x, y) => y.CompareTo(x));
                }
            }
        }, 11, data.rewardInfo.reward_iteminfoID, 10L);

        while (waitData)
            yield return null;

        POPUP_skillcard_popup_mix_more.MixMoreArg arg;
        arg._lstSkillCard = lstSkillCardItem;
        arg.descStr = data.mixRewardDesc;

        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.SKILLCARD_MIX_MORE,
            arg = arg
        });
    }

	void OnButton_btn_MoreView(GameObject go)
	{
		// Button names end in the one-based slot number. For example, "btn_view_3" splits into
		// btn, view and 3, giving index 2.
		int index = System.Convert.ToInt32(go.name.Split('_')[2]) - 1;

		// 마일리지 데이터.
		SKILLCARD_MIX_MILEAGE_DATA v = DataManager.instance._skillcardMixMileageList[index];

		// Only the selection-box branch fills this arg. The ticket branch builds its own inside
		// ShowMoreInfo.
		POPUP_skillcard_popup_mix_more.MixMoreArg arg = new POPUP_skillcard_popup_mix_more.MixMoreArg();

		if (v.rewardInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET)
		{
			// Ticket details need a server round trip, so they run as a coroutine owned by this
			// popup.
			StartCoroutine(ShowMoreInfo(v));
		}
		else if (v.rewardInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX)
		{
			List<int> lstSkillCardItem = new List<int>();

			var slots = DataManager.instance._selectionBoxProbMap[v.rewardInfo.reward_iteminfoID];
			foreach (var kv in slots)
			{
				// Collects each slot's reward item id in the map's enumeration order.
				lstSkillCardItem.Add(kv.Value.rewardItemInfo.reward_iteminfoID);
			}

			arg._lstSkillCard = lstSkillCardItem;
			arg.descStr = v.mixRewardDesc;

			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.SKILLCARD_MIX_MORE,
				arg = arg
			});
		}
		else
		{
			// Any other reward type shows a toast instead of a popup.
			PopupManager.ShowToastID("s_SkillMileage_WrongType");
		}
	}

	void OnButton_btn_MileageReward(GameObject go)
	{
		// Uses the same name parsing as the detail button, so "btn_reward_1" gives index 0.
		_selectIndex = System.Convert.ToInt32(go.name.Split('_')[2]) - 1;

		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.OKCANCEL,
			message = StringManager.Instance().GetString("s_MileageReward_Check"),
			okAction = MileageReward
		});
	}

	void MileageReward()
	{
		// 현재 마일리지.
		long mileage = GameGlobal.Instance().WalletInfo.skillmix_mileage_value;
		// Mileage is read again when the confirm is accepted. A shortfall at that point shows a
		// toast instead of sending.
		if (mileage < DataManager.instance._skillcardMixMileageList[_selectIndex].needMileagePoint)
		{
			// 마일리지가 부족합니다 풍선도움.
			PopupManager.ShowToastID("s_MixMileage_lack");
			return;
		}

		// 마일리지 보상 받을수 있는지. 보유한 마일리지가 필요 포인트 이상인지 체크.
		if (mileage >= DataManager.instance._skillcardMixMileageList[_selectIndex].needMileagePoint)
		{
			// 마일리지 보상받기. 
			NetworkProcess.Instance().Send_CG_SKILLMIX_MILEAGE_REWARD(DataManager.instance._skillcardMixMileageList[_selectIndex].mixMileageID);
			return;
		}
	}

	void OnButton_btn_Close(GameObject go)
	{
		// Closes through the PopupInfo this popup was opened with.
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
