using System;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_skillcard_popup_mix_more : POPUP_Base
{
	/// <summary>
	/// Argument passed in PopupInfo.arg. It holds the card item IDs to show and a string key for
	/// the description.
	/// </summary>
	public struct MixMoreArg
	{
		public List<int> _lstSkillCard;
		public string descStr;
	};

	UIGridReuse _grid;
	MixMoreArg _mixArg;

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btnClose;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btnClose");

		// The arg must be a MixMoreArg, or the cast throws.
		_mixArg = (MixMoreArg)_PopupInfo.arg;

		// 완전복구된 스킬카드 프리팹을 가져두고 동적으로 생성해서 내부에 뿌려줌.
		_grid._Prefab = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;
		_grid.Initialize(OnGridItemActive);
		// The reusable grid creates only visible rows and fills them through OnGridItemActive by
		// index.
		_grid.ResetPosition(_mixArg._lstSkillCard.Count);

		util.GetComponent<UILabel>(gameObject, "label_desc").text = StringManager.Instance().GetString(_mixArg.descStr);
	}

	void InitComponent()
	{
		_grid = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "scrollview/grid"));
	}

	/// <summary>
	/// Builds a display-only card from the ID alone. seq and limittime are set to -1 because no
	/// owned card exists.
	/// </summary>
	void OnGridItemActive(int index, GameObject go)
	{
		util.GetOrAddComponent<UIDragScrollView>(go);
		// The card component is added once per row object. If the grid recycles row objects, a reused
		// row keeps its component and is filled again.
		ITEM_skillcard_large_list item = util.GetOrAddComponent<ITEM_skillcard_large_list>(go);

		USER_ITEM_SKILL temp = new USER_ITEM_SKILL
		{
			seq = -1,
			iteminfo_skill_ID = _mixArg._lstSkillCard[index],
			limittime = -1
		};
		SkillCard card = SkillCard.Create(temp);
		item.Initialize(card);

		// 상호작용 설정 끔.
		item.interactable = false;
	}

	void OnButton_btnClose(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
