/*
 * Shows what a time box gave. Slot 0 holds the main reward and slots 1 to 3 hold the three bonus
 * entries. Each slot is filled from a USER_MAIL_INFO, and any entry with seq <= 0 hides its slot.
 * After the slots are set, the grid is repositioned, the title gets the passed item name and an
 * effect prefab is spawned under the popup. OK, the back board and the back key all close it.
 */
using UnityEngine;

public class POPUP_popup_timebox_reward : POPUP_Base
{
	public class ARG
	{
		public P_GC_REWARD_TIMEBOX		_p;
		public string					_itemName;		// turtle boss 를 / 레인보우 뱀파이어를 (이)가
	}

	class Comp
	{
		public UIGrid				_gridItem;

		/// <summary>
		/// The four slots match the children item_01 to item_04 that InitComponent looks up.
		/// </summary>
		public GameObject[]			_goItem				= new GameObject[4];
		public ITEM_alltype_icon[]	_itemIcon			= new ITEM_alltype_icon[4];
		public UILabel[]			_lblItemName		= new UILabel[4];

		public MojitoLocalize		_mllTitle;				// XXX를(을) 흡수했습니다. -> XXX를(을) + LOCALIZE 변수(with 조사결정)
	}
	Comp	_c = new Comp ();

	void InitComponent()
	{
		_c._gridItem = util.GetComponent<UIGrid> (gameObject, "item");
		_c._mllTitle = util.GetComponent<MojitoLocalize> (gameObject, "text_complete");
		for (int i = 0; i < 4; ++i)
		{
			_c._goItem[i] = util.Find (gameObject, string.Format ("item/item_0{0}", i + 1));
			PrefabInstance pi = util.GetOrAddComponent<PrefabInstance> (util.Find (_c._goItem[i], "PI_ICON"));
			_c._itemIcon[i] = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);

			_c._lblItemName[i] = util.GetComponent<UILabel> (_c._goItem[i], "label");
		}

		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
		_cbClickBackBoard = OnButton_btn_ok;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok");
	}

	public override void OnInitialized ()
	{
		base.OnInitialized();
		InitComponent ();

		ARG arg = _PopupInfo.arg as ARG;

		P_GC_REWARD_TIMEBOX p = arg._p;

		// bBonus is true when the first bonus entry is empty. So slot 0's label gets a ScrollLabel
		// only when a bonus exists, and otherwise it resizes freely.
		bool bBonus = p.bonusRewardMailInfo [0].seq <= 0;
		SetItem (0, p.rewardMailInfo, !bBonus );
		SetItem (1, p.bonusRewardMailInfo [0]);
		SetItem (2, p.bonusRewardMailInfo [1]);
		SetItem (3, p.bonusRewardMailInfo [2]);
		// Repositioning comes after every SetItem call, so the layout reflects which slots were
		// hidden.
		_c._gridItem.Reposition ();

		_c._mllTitle.Set (arg._itemName);

		PlayEffect ();
	}

	void SetItem(int index, USER_MAIL_INFO info, bool addScrollLabel = true)
	{
		// 실력 향상 보상 아이템 없을 수 있음
		if (info.seq <= 0)
		{
			_c._goItem [index].SetActive (false);
			_c._lblItemName [index].gameObject.SetActive (false);
			return;
		}

		if (addScrollLabel)
		{
			_c._lblItemName [index].gameObject.AddComponent<ScrollLabel> ();
		}
		else
		{
			_c._lblItemName[index].overflowMethod = UILabel.Overflow.ResizeFreely;
		}

		USER_MAIL_DISP_INFO disp = StringManager.Instance ().GetMailDispInfo (info);

		_c._itemIcon [index].Initialize (info);
		_c._lblItemName [index].text = disp.count;
	}

	void PlayEffect()
	{
		GameObject goRes = ResourceManager.Load ("Effect/Prefab/ui_effect/Eff_timeCapsule_popup") as GameObject;
		// If the effect prefab fails to load, the popup just shows without it.
		if (goRes == null)
		{
			return;
		}
		GameObject goEff = ResourceManager.Instantiate (goRes, transform, gameObject.layer);
		goEff.SetActive (true);
	}

	void OnButton_btn_ok(GameObject go)
	{
		PopupManager.ClosePopupEx (_PopupInfo, gameObject);
	}
}
