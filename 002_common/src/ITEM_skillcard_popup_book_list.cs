/*
 * Builds one row of the skill card book popup for a single card type. Initialize caches the row's
 * widgets and stores the owner and type. LoadItem then collects the type's cards within the book
 * entry's level range, names the row after the highest-level card and adds one small card item per
 * card to the grid. Clicking an item shows its description and passes the item on to the owner's
 * OnItemClick.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Text;

public class ITEM_skillcard_popup_book_list : MonoBehaviour
{
	private POPUP_skillcard_popup_book	_owner;

	private int		_type;
	private UIGrid	_grid;

	private UILabel	_lblName;
	private UILabel _lblDesc;

	/// <summary>
	/// Small card items in grid order, highest level first; index 0 supplies the first description.
	/// </summary>
	public List<ITEM_skillcard_small_list>	_LstSmallItem = new List<ITEM_skillcard_small_list>();

	private void InitComponent()
	{
		_grid		= util.GetComponent<UIGrid> (gameObject, "Panel/grid");
		_lblName	= util.GetComponent<UILabel>(gameObject, "name");
		_lblDesc	= util.GetComponent<UILabel>(gameObject, "character_info");
	}

	public void Initialize(POPUP_skillcard_popup_book owner, int type, UnityEngine.Object objSkillCardSmallList)
	{
		InitComponent ();

		 // _owner must be set before LoadItem, which reads its _PopupLayer for each new item.
		 _owner = owner;
		_type = type;
		LoadItem(objSkillCardSmallList);
	}

	private void SetInfo()
	{

	}

	/// <summary>
	/// Returns null when no book entry has this type; otherwise it returns every card of the type
	/// whose level lies in min_level to max_level inclusive, in ascending level. Example: range 2
	/// to 4 with cards at levels 1 to 5 gives levels 2, 3 and 4.
	/// </summary>
	private List<ITEM_SKILLCARD> GetSkillCardList(int type)
	{
		SkillCardBookInfo info = null;
		for (int i = 0; i < DataManager.instance._skillCardBookInfoList.Count; ++i)
		{
			if(DataManager.instance._skillCardBookInfoList[i].type != type)
			{
				continue;
			}
			else
			{
				info = DataManager.instance._skillCardBookInfoList[i];
				break;
			}
		}

		if(info == null)
		{
			return null;
		}

		List<ITEM_SKILLCARD> lstItemCard = new List<ITEM_SKILLCARD>();
		Dictionary< int, ITEM_SKILLCARD>.Enumerator enumer = DataManager.instance._itemSkillCardMap.GetEnumerator();
		while(enumer.MoveNext())
		{
			if(enumer.Current.Value.type != type)
			{
				continue;
			}

			int lv = enumer.Current.Value.level;
			if(info.min_level <= lv && lv <= info.max_level)
			{
				lstItemCard.Add (enumer.Current.Value);
			}
		}

		lstItemCard.Sort(delegate(ITEM_SKILLCARD lhs, ITEM_SKILLCARD rhs) {
			return lhs.level.CompareTo(rhs.level);
		});

		return lstItemCard;
	}

	private void SetDesc(SkillCard skillCard)
	{
		string strDesc = StringManager.Instance().GetSkillCardDesc(skillCard.skillCardInfo);

		if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE)
		{
			// Japanese text drops line breaks entirely while other languages turn them into
			// spaces, so a break between A and B gives AB or A B.
			_lblDesc.text = strDesc.Replace("\n", string.Empty);
		}
		else
		{
			_lblDesc.text = strDesc.Replace("\n", " ");
		}
	}

	private void LoadItem(UnityEngine.Object objSkillCardSmallList)
	{
		// Index 0 of this list is read below, so the type must have at least one card in range.
		List<ITEM_SKILLCARD> lstCard = GetSkillCardList(_type);

		// 합쳐진 카드 이름을 보여주기 위해먼저 최상위 레벨을 구해서 셋팅한다
		lstCard.Sort(delegate(ITEM_SKILLCARD lhs, ITEM_SKILLCARD rhs) {
			return -(lhs.level.CompareTo(rhs.level));
		});

		ITEM_SKILLCARD card = lstCard[0];
		_lblName.text = StringManager.Instance().GetString(card.nameStrID);

		for (int i = 0; i < lstCard.Count; ++i)
		{
			// A user item record is built from the card's id and level so SkillCard.Create can
			// make a SkillCard for display.
			USER_ITEM_SKILL item = new USER_ITEM_SKILL ();
			item.seq = -1;
			item.iteminfo_skill_ID = lstCard[i].id;
			item.grade = lstCard [i].level;
			item.limittime = 0;
			SkillCard skillCard = SkillCard.Create (item);

			GameObject btnObj = Instantiate(objSkillCardSmallList) as GameObject;
			NGUITools.SetLayer(btnObj, _owner._PopupLayer);

			btnObj.transform.parent	= _grid.transform;
			btnObj.transform.localPosition = Vector3.zero;
			btnObj.transform.localScale		= Vector3.one;

			ITEM_skillcard_small_list smallItem = btnObj.AddComponent<ITEM_skillcard_small_list>();
			smallItem.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP, skillCard, i);
			smallItem._ShowEffect = false;
			smallItem.SetClickCb(OnClickItem);
			smallItem.enabled = false;

			// Lets a drag that starts on an item scroll the surrounding NGUI scroll view.
			btnObj.AddComponent<UIDragScrollView>();

			_LstSmallItem.Add(smallItem);
		}

		SetDesc (_LstSmallItem[0]._SkillCard);
	}

	private void	OnClickItem(ITEM_skillcard_small_list item)
	{
		SetDesc (item._SkillCard);
		_owner.OnItemClick (item);
	}
}
