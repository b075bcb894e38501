/*
 * Shows the contents of one gacha pack group as a scrolling list of characters, skill cards or
 * goods, chosen by the mall type in the popup argument. OnInitialized first resolves the title
 * label, the three scroll panels and their grids, and loads only the item prefab for that mall
 * type. It then starts SetItem, which reads the group's detail from DataManager's cached maps,
 * builds one entry per contained ID under the matching grid and repositions it. If the group is
 * missing from the map, the popup closes itself. The coMake coroutines instead fetch probability
 * info from the server and build entries from that reply, waiting on a flag that the callback
 * clears.
 */
using GodLib;
using ObveVik;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class POPUP_gacha_popup_reward : POPUP_Base
{
    /// <summary>
    /// Popup argument. mallType selects both the pack-type branch and which of the three panel and
    /// grid slots is shown, groupId keys the detail maps and the server request, and itemName fills
    /// the title.
    /// </summary>
    public class ARG
    {
        public int mallType;
        public int groupId;
        public string itemName;
    }

	private ARG _arg;
	
	private UILabel _lblTitle;

	private GameObject _prefabCharacterAlert = null;
	private GameObject _prefabSkillCardLarge = null;
	private GameObject _prefabItemGoodsBasic = null;
    
	/// <summary>
	/// Slots 0, 1 and 2 hold the character, skill card and goods scroll views in that order,
	/// matching the names looked up in InitComponent.
	/// </summary>
	private UIPanel[] _panel = new UIPanel[3];
	private UIGrid[] _grid = new UIGrid[3];
    public POPUP_gacha_popup_reward()
	{
	}
    /// <summary>
    /// InitComponent must run before SetItem, because SetItem reads _arg, the title label, the
    /// panels and the prefab loaded there.
    /// </summary>
    public override void OnInitialized()
    {
		base.OnInitialized();		
		InitComponent ();
        StartCoroutine(SetItem());
    }

	void InitComponent()
	{
		_arg = _PopupInfo.arg as ARG;

		_lblTitle = util.GetComponent<UILabel>(gameObject, "title/Label");

		_panel[0] = util.GetComponent<UIPanel>(gameObject, "Scroll View_Character");
		_panel[1] = util.GetComponent<UIPanel>(gameObject, "Scroll View_SkillCard");
		_panel[2] = util.GetComponent<UIPanel>(gameObject, "Scroll View_Goods");

		_grid [0] = util.GetComponent<UIGrid> (gameObject, "Scroll View_Character/grid");
		_grid [1] = util.GetComponent<UIGrid> (gameObject, "Scroll View_SkillCard/grid");
		_grid [2] = util.GetComponent<UIGrid> (gameObject, "Scroll View_Goods/grid");

		UIEventListener.Get (util.Find (gameObject, "btn_close")).onClick = OnButton_btn_close;

		// The back button and a tap on the backing board both route to the same close handler as
		// the close button.
		BackButtonController.instance.AddComponentEvent (this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;

		// Only the prefab for this mall type is loaded, so any Make method that is called must
		// match mallType or it would instantiate a null prefab.
		switch(_arg.mallType)
		{
		case (int)GachaEtcDef.PACKTYPE.CHARACTER:
			_prefabCharacterAlert = ResourceManager.Load("Prefab/COMPLETE_POPUP_CHARACTER_ALERT_INFO") as GameObject;
			break;
		case (int)GachaEtcDef.PACKTYPE.SKILLCARD:
			_prefabSkillCardLarge = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;
			break;
		case (int)GachaEtcDef.PACKTYPE.GOODS:
			_prefabItemGoodsBasic = ResourceManager.Load("Prefab/GUI/Goods/ITEM_GOODS_BASIC") as GameObject;
			break;
		}
	}

	private void OnButton_btn_close(GameObject btn_obj)
	{			
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	private void MakeCharacter(int characterId, int grade, Transform parent)
	{
		// Instantiates the character card under the grid, then aligns its panel depth with the
		// enclosing scroll view's panel so that it draws inside that panel.
		GameObject characterObj = ResourceManager.Instantiate(_prefabCharacterAlert, parent, parent.gameObject.layer, false);
		characterObj.transform.localPosition = new Vector3 (0, 0, 0);
		UIPanel clonePanel = parent.GetComponentInParent<UIPanel> ();
		GUIManager.Instance.ChangePanelDepth (characterObj, parent.gameObject.layer, clonePanel.depth);
        
		// The alert component is added and driven by hand instead of being opened through
		// PopupManager. A fresh PopupInfo carries the argument, the level is fixed at 1, and the
		// special ability block is hidden for this list view.
		POPUP_complete_popup_character_alert_info characterAlert = characterObj.AddComponent<POPUP_complete_popup_character_alert_info>();
		POPUP_complete_popup_character_alert_info.CharacterArgData characterArg = new POPUP_complete_popup_character_alert_info.CharacterArgData();
		characterArg._char_item_info_id = characterId;
        characterArg._grade = grade;
        characterArg._level = 1;
		characterAlert._PopupInfo = new PopupInfo ();
		characterAlert._PopupInfo.arg = characterArg;
				
		characterAlert.InitComponent ();
		characterAlert.Refresh (true);

		if (characterAlert._goCharSpecialAbilityRoot != null)
			characterAlert._goCharSpecialAbilityRoot.SetActive (false);
	}

	private void MakeSkillCard(int skillCardId, Transform parent)
	{
		GameObject skillCardObj = ResourceManager.Instantiate(_prefabSkillCardLarge, parent, parent.gameObject.layer, false);
		skillCardObj.transform.localPosition = new Vector3 (0, 0, 0);

		NGUITools.SetLayer (skillCardObj, parent.gameObject.layer);
		
		ITEM_skillcard_large_list item_skillcard_large_list = skillCardObj.AddComponent<ITEM_skillcard_large_list>();
        // seq -1 and limittime -1 build a display-only card that is not tied to an owned item;
        // setting interactable to false below keeps taps from acting on it.
        SkillCard card = SkillCard.Create(new USER_ITEM_SKILL { seq = -1, iteminfo_skill_ID = skillCardId, limittime = -1 });

		item_skillcard_large_list.Initialize(card, 0);
		item_skillcard_large_list.interactable = false;
	}

	private void MakeGoods(int goodsId, Transform parent)
	{
		GameObject goodsObj = ResourceManager.Instantiate(_prefabItemGoodsBasic, parent, parent.gameObject.layer, false);
		goodsObj.transform.localPosition = new Vector3 (0, 0, 0);
		
		NGUITools.SetLayer (goodsObj, parent.gameObject.layer);
		
		ITEM_GoodsBasic goodsBasic = util.GetOrAddComponent<ITEM_GoodsBasic>(goodsObj);

        // Follows the same display-only pattern as skill cards, with seq -1 and zero exp.
        Goods data = Goods.Create(new USER_ITEM_GOODS { seq = -1, iteminfo_ID = goodsId, exp = 0 });
		goodsBasic.Initialize(data);
	}

	private IEnumerator SetItem()
	{
        // The localized string is a format that takes the pack item name as its argument.
        _lblTitle.text = string.Format(StringManager.Instance().GetString("shop_1079"), _arg.itemName);

        // Only the panel whose index equals mallType stays active. mallType is then used as an
        // index into _grid, so it must be 0, 1 or 2.
        for (int i = 0; i < 3; i++)
		{
			_panel[i].gameObject.SetActive(i == _arg.mallType);
		}
		UIGrid grid = _grid[_arg.mallType];
		switch(_arg.mallType)
		{
		case (int)GachaEtcDef.PACKTYPE.CHARACTER:
			if(DataManager.instance._mapGachaDetail_Character.ContainsKey(_arg.groupId))
			{
                // Sends a tracking log with the group ID once the detail is found; each pack type
                // sends its own event code and label.
                WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(4002, "characterDetail", _arg.groupId);

				TICKET_DETAIL_CHAR_INFO charInfo = DataManager.instance._mapGachaDetail_Character[_arg.groupId];
				for(int i=0; i<charInfo.lstCharGrades.Count; i++)
				{
					// Grades and IDs are paired by position, and when there are more grades than
					// IDs the last ID is reused. For 3 grades and IDs [A, B], the entries are (A,
					// g0), (B, g1) and (B, g2).
					int idIndex = i < charInfo.lstTicketContainsID.Count ? i : charInfo.lstTicketContainsID.Count-1;
					MakeCharacter(charInfo.lstTicketContainsID[idIndex], charInfo.lstCharGrades[i], grid.transform);
				}
				// Reposition lays out the newly added children in the grid, and it is called once
				// after all entries are made.
				grid.Reposition();
			}
			else
			{
				// A group that is absent from the cached map closes the popup without building
				// anything.
				OnButton_btn_close(null);
			}
			break;
		case (int)GachaEtcDef.PACKTYPE.SKILLCARD:
			if(DataManager.instance._mapGachaDetail_SkillCard.ContainsKey(_arg.groupId))
			{
                WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(5002, "skillcardDetail", _arg.groupId);

				TICKET_DETAIL_INFO ticket = DataManager.instance._mapGachaDetail_SkillCard[_arg.groupId];
				foreach(var item in ticket.lstTicketContainsID)
				{
					MakeSkillCard(item, grid.transform);
				}
				grid.Reposition();
			}
			else
			{
				OnButton_btn_close(null);
			}
			break;
		case (int)GachaEtcDef.PACKTYPE.GOODS:
			if(DataManager.instance._mapGachaDetail_Goods.ContainsKey(_arg.groupId))
			{
                WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(7001, "goodsDetail", _arg.groupId);

				TICKET_DETAIL_INFO ticket = DataManager.instance._mapGachaDetail_Goods[_arg.groupId];
				foreach(var item in ticket.lstTicketContainsID)
				{
					MakeGoods(item, grid.transform);
				}
				grid.Reposition();
			}
			else
			{
				OnButton_btn_close(null);
			}
			break;
		}

		// The single yield only makes this a coroutine; all the work is done before it.
		yield return null;
	}

	/// <summary>
	/// Builds character entries from server probability data rather than from the cached map. For
	/// each itemInfoID, the callback collects every grade index j whose probArray value is positive
	/// and groups the IDs by grade without duplicates; for probArray [0, 5, 3] the ID lands under
	/// grades 1 and 2.
	/// </summary>
	private IEnumerator coMakeCharacter(UIGrid grid)
	{
		Dictionary<int, List<int>> mapCharacterItemGrade = new Dictionary<int, List<int>>();
		bool waitData = true;

        WebNetworkMgr.instance.SendMiscGetItemProbabilityInfo((pw) =>
		{
			// waitData is cleared only when the reply reaches a connected popup and succeeds;
			// otherwise the loop below keeps yielding.
			if (util.Disconnected(this)) return;

			if (!pw._Success) return;
			
			waitData = false;
			JSONNode node = pw._JsonRoot;
			JSONClass itemProbablityInfoClass = node["lstItemProbablityInfo"].AsObject;
			if(null != itemProbablityInfoClass)
			{
				IEnumerator keysItemProbablityInfoClass = itemProbablityInfoClass.GetEnumerator();
				while(keysItemProbablityInfoClass.MoveNext())
				{
					JSONArray charArr = ((KeyValuePair<string, JSONNode>)keysItemProbablityInfoClass.Current).Value.AsArray;
					for(int i=0; i<charArr.Count; i++)
					{
						int itemInfoID = -1;
						List<int> gradeList = new List<int>();
						JSONClass charClass = charArr[i] as JSONClass;
						IEnumerator charKeys = charClass.GetEnumerator();
						while(charKeys.MoveNext())
						{
							KeyValuePair<string, JSONNode> charItem = (KeyValuePair<string, JSONNode>)charKeys.Current;
							if(charItem.Key == "itemInfoID")
							{
								itemInfoID = int.Parse(charItem.Value.Value);
							}
							else if(charItem.Key == "probArray")
							{
								JSONArray probValueArr = charItem.Value.AsArray;
								for(int j=0; j<probValueArr.Count; j++)
								{
									int probValue = int.Parse(probValueArr[j].Value);
									if(probValue > 0)
										gradeList.Add(j);
								}
							}
						}

						if(itemInfoID != -1)
						{
							for(int j=0; j<gradeList.Count; j++)
							{
								int gradeId = gradeList[j];
								if(mapCharacterItemGrade.ContainsKey(gradeId))
								{
									if(!mapCharacterItemGrade[gradeId].Contains(itemInfoID))
										mapCharacterItemGrade[gradeId].Add(itemInfoID);
								}
								else
								{
									List<int> itemList = new List<int>();
									itemList.Add(itemInfoID);
									mapCharacterItemGrade.Add(gradeId, itemList);
								}
							}
						}
					}
				}
			}
		}, 10, _arg.groupId, 10, true);

		while(waitData)
			yield return null;

		// Grades are walked highest first, so entries for top grades are added to the grid before
		// lower ones. IDs missing from the character item table are skipped with a toast and a
		// warning.
		var descendList = mapCharacterItemGrade.OrderByDescending(x => x.Key);
		foreach(var item in descendList)
		{
			int grade = item.Key;
			for(int i=0; i<item.Value.Count; i++)
			{
				int characterID = item.Value[i];
				if(!DataManager.instance._itemCharacterMap.ContainsKey(characterID))
				{
					PopupManager.ShowToast("Invalid characterId:"+characterID+" at ticket detail ID:"+_arg.groupId);
					MLog.LogWarning("Invalid characterId:"+characterID+" at _ticket_productID:"+_arg.groupId);
					continue;
				}

				MakeCharacter(characterID, grade, grid.transform);
			}
		}
		grid.Reposition ();
	}

	/// <summary>
	/// Collects each itemInfoID whose probValue is above zero, without duplicates, and sorts the
	/// IDs in descending order. Once the reply has arrived, it builds one skill card per ID.
	/// </summary>
	private IEnumerator coMakeSkillCard(UIGrid grid)
	{
		List<int> lstSkillCardItem = new List<int>();
		bool waitData = true;
        WebNetworkMgr.instance.SendMiscGetItemProbabilityInfo((pw) =>
		{
			if (util.Disconnected(this)) return;

			if (!pw._Success) return;
			
			waitData = false;
			JSONNode node = pw._JsonRoot;
			JSONClass itemProbablityInfoClass = node["lstItemProbablityInfo"].AsObject;
			if(null != itemProbablityInfoClass)
			{
				IEnumerator keysItemProbablityInfoClass = itemProbablityInfoClass.GetEnumerator();
				while(keysItemProbablityInfoClass.MoveNext())
				{
					int itemInfoID = -1;
					int itemProb = -1;
					JSONArray skillArr = ((KeyValuePair<string, JSONNode>)keysItemProbablityInfoClass.Current).Value.AsArray;
					for(int i=0; i<skillArr.Count; i++)
					{
						JSONClass skillClass = skillArr[i] as JSONClass;
						IEnumerator skillKeys = skillClass.GetEnumerator();
						while(skillKeys.MoveNext())
						{
							KeyValuePair<string, JSONNode> skillItem = (KeyValuePair<string, JSONNode>)skillKeys.Current;
							if(skillItem.Key == "itemInfoID")
							{
								itemInfoID = int.Parse(skillItem.Value.Value);
							}
							else if(skillItem.Key == "probValue")
							{
								itemProb = int.Parse(skillItem.Value.Value);
							}
						}

						// An ID is kept only when its parsed probValue is positive, and the
						// Contains check keeps an ID from being added twice when it appears under
						// more than one key.
						if(itemProb > 0 && !lstSkillCardItem.Contains(itemInfoID))
							lstSkillCardItem.Add(itemInfoID);
					}
					// sort
					lstSkillCardItem.Sort((x, y) => y.CompareTo(x));
				}
			}
		}, 11, _arg.groupId, 10, true);

		while(waitData)
			yield return null;


		for(int i=0; i<lstSkillCardItem.Count; i++)
		{
			MakeSkillCard(lstSkillCardItem[i], grid.transform);
		}
		grid.Reposition ();
	}

	/// <summary>
	/// Follows the same flow as coMakeSkillCard with a different request type and count, and builds
	/// goods entries instead of skill cards.
	/// </summary>
	private IEnumerator coMakeGoods(UIGrid grid)
	{
		List<int> lstSGoods = new List<int>();
		bool waitData = true;
        WebNetworkMgr.instance.SendMiscGetItemProbabilityInfo((pw) =>
		{
			if (util.Disconnected(this)) return;

			if (!pw._Success) return;
			
			waitData = false;
			JSONNode node = pw._JsonRoot;
			JSONClass itemProbablityInfoClass = node["lstItemProbablityInfo"].AsObject;
			if(null != itemProbablityInfoClass)
			{
				IEnumerator keysItemProbablityInfoClass = itemProbablityInfoClass.GetEnumerator();
				while(keysItemProbablityInfoClass.MoveNext())
				{
					int itemInfoID = -1;
					int itemProb = -1;
					JSONArray skillArr = ((KeyValuePair<string, JSONNode>)keysItemProbablityInfoClass.Current).Value.AsArray;
					for(int i=0; i<skillArr.Count; i++)
					{
						JSONClass skillClass = skillArr[i] as JSONClass;
						IEnumerator skillKeys = skillClass.GetEnumerator();
						while(skillKeys.MoveNext())
						{
							KeyValuePair<string, JSONNode> skillItem = (KeyValuePair<string, JSONNode>)skillKeys.Current;
							if(skillItem.Key == "itemInfoID")
							{
								itemInfoID = int.Parse(skillItem.Value.Value);
							}
							else if(skillItem.Key == "probValue")
							{
								itemProb = int.Parse(skillItem.Value.Value);
							}
						}
						
						if(itemProb > 0 && !lstSGoods.Contains(itemInfoID))
							lstSGoods.Add(itemInfoID);
					}
					// sort
					lstSGoods.Sort((x, y) => y.CompareTo(x));
				}
			}
		}, 23, _arg.groupId, 5, true);

		while(waitData)
			yield return null;
		
		
		for(int i=0; i<lstSGoods.Count; i++)
		{
			MakeGoods(lstSGoods[i], grid.transform);
		}
		grid.Reposition ();
	}
}
