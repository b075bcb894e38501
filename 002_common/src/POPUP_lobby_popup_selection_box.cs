/*
 * Lets the player pick a fixed number of rewards from a selection box attached to a mail.
 * OnInitialized reads the mail, the item ID and the view-only flag from an ARG, then builds one
 * SelectionBoxList row per probability entry. Each row toggles its own selection and asks the
 * popup both whether the limit is reached and to update the remaining count. OK collects the
 * chosen entries' indices and hands them with the mail to the open mailbox popup, which sends the
 * receive.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------------------
// POPUP_lobby_popup_selection_box
//-----------------------------------------------------------------------
public class POPUP_lobby_popup_selection_box : POPUP_Base
{
	/// <summary>
	/// One row of the grid. It holds its probability entry and its selected state, and calls back
	/// into the owning popup for limit checks and count updates.
	/// </summary>
	public class SelectionBoxList
	{
		private POPUP_lobby_popup_selection_box _parent;

		private GameObject gameObject;
		private SELECTION_BOX_PROB _probInfo;
		private ITEM_alltype_icon _icon;
		private UILabel _lblName;
		private UILabel _lblCount;
		private GameObject _goView;
		private GameObject _goSelected;
		private bool _isSelected;

		public SelectionBoxList(POPUP_lobby_popup_selection_box parent,
								GameObject gameObject,
								SELECTION_BOX_PROB probInfo)
		{
			_parent = parent;

			this.gameObject = gameObject;
			_probInfo = probInfo;
			_isSelected = false;

			// The widgets must be found before SetData fills them.
			InitComponent();
			SetData();
		}

		/// <summary>
		/// Index of this entry; it is what OK sends for each selected row.
		/// </summary>
		public int probIndex
		{
			get { return _probInfo.index; }
		}

		public bool IsSelected
		{
			get { return _isSelected; }
		}

		public void InitComponent()
		{
			_icon = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "icon/PI_ICON").Instance);
			_lblName = util.GetComponent<UILabel>(gameObject, "Label");
			_lblCount = util.GetComponent<UILabel>(gameObject, "num/Label");			

			_goView = util.Find(gameObject, "icon/btn_view");
			_goSelected = util.Find(gameObject, "icon/select");

			UIEventListener.Get(_goView).onClick = OnPack;
			UIEventListener.Get(util.Find(gameObject, "icon/checkbox")).onClick = OnTouchSelect;
		}

		public void SetData()
		{
			bool isOn = true;

			// 상자인 경우	
			_goView.SetActive(util.PACKAGE_TYPE.NONE != util.IsPackage(_probInfo.rewardItemInfo));
			
			_goSelected.SetActive(_isSelected == isOn);

			_icon.Initialize(_probInfo.rewardItemInfo);
			_lblName.text = StringManager.Instance().GetItemTypeString(
										(Define.ITEM_TYPE)_probInfo.rewardItemInfo.reward_ItemType, 
										_probInfo.rewardItemInfo.reward_iteminfoID);

			// Joy amounts are formatted as money; other types show the raw count.
			if (_probInfo.rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
				_lblCount.text = StringManager.Instance().GetStringFromMoney(_probInfo.rewardItemInfo.reward_iteminfo_value);
			else
				_lblCount.text = _probInfo.rewardItemInfo.reward_iteminfo_value.ToString();
		}

		//-----------------------------------------------------------------------
		// OnPack
		//-----------------------------------------------------------------------
		private void OnPack(UnityEngine.GameObject go)
		{
			util.OnPackageOrItemGetInfo(_probInfo.rewardItemInfo);
		}

		//-----------------------------------------------------------------------
		// OnTouchSelect
		//-----------------------------------------------------------------------
		private void OnTouchSelect(UnityEngine.GameObject go)
		{
			bool isOn = true;

			// Selecting is refused with a toast once the limit is reached, while deselecting is
			// always allowed.
			if (!_isSelected && _parent.IsMaxSelected())
			{
				PopupManager.ShowToastID("Selection_Box04");
				return;
			}

			// 선택 혹은 해지
			_isSelected = !_isSelected;
			_goSelected.SetActive(_isSelected == isOn);

            // Remaining count is recomputed from every row, not adjusted by one.
            _parent.RefreshCount();
		}
	}

	private UIGrid _grid;
	private GameObject _prefab;
	private UILabel _lblName;
	private UILabel _lblRemainCount;
	private USER_MAIL_INFO _mailInfo;
	private ITEM_SELECTION_BOX _selectionInfo;
	private GameObject _goBtnOk;
	/// <summary>
	/// View-only mode hides OK and makes its handler do nothing.
	/// </summary>
	private bool _isView;

	/// <summary>
	/// Rows in the order they were built; the selected count, the limit check and the OK index
	/// order all come from this list.
	/// </summary>
	private List<SelectionBoxList> _itemList = new List<SelectionBoxList>();

	public override void OnInitialized()
	{
		base.OnInitialized();

		base.Initialize();

		var arg = _PopupInfo.arg as ARG;
		_mailInfo = arg.mailInfo;
		_isView = arg.isView;
		// The selection box's settings, including the name and the maximum number of picks.
		_selectionInfo = DataManager.instance._itemSelectionBoxMap[arg.iteminfo_ID];

		InitComponent();
		MakeGrid();
		SetData();
	}

	private void InitComponent()
	{
		_grid = util.GetComponent<UIGrid>(gameObject, "ScrollView/Grid");
		_prefab = ResourceManager.Load("Prefab/LOBBY_POPUP_SELECTION_BOX_LIST") as GameObject;
		_lblName = util.GetComponent<UILabel>(gameObject, "title_Bg/label");
		_lblRemainCount = util.GetComponent<UILabel>(gameObject, "select_num/num");
		_goBtnOk = util.Find(gameObject, "btn_ok");

		UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0, null);

		this._cbClickBackBoard = this.OnButton_btn_close;
	}

	//-----------------------------------------------------------------------
	// MakeGrid
	//-----------------------------------------------------------------------
	private void MakeGrid()
	{
		// Clearing first means rebuilding never counts old rows twice.
		_itemList.Clear();

		var dicProb = DataManager.instance.GetSelectionBoxProbMap(_selectionInfo.itemInfoID);
		foreach (var it in dicProb)
		{
			var probInfo = it.Value;

			GameObject go = ResourceManager.Instantiate(_prefab, _grid.transform, _grid.gameObject.layer);
			go.name = _prefab.name;

			// Sets the layer on the row and all of its children so it renders with the grid.
			NGUITools.SetLayer(go, _grid.gameObject.layer);

			_itemList.Add(new SelectionBoxList(this, go, probInfo));
		}

		// Lays out the new rows once, after all of them are added.
		_grid.Reposition();
	}

	//-----------------------------------------------------------------------
	// SetData
	//-----------------------------------------------------------------------
	private void SetData()
	{
		_lblName.text = StringManager.Instance().GetString(_selectionInfo.nameIndex);
		// Nothing is selected yet, so the remaining count starts at the maximum.
		_lblRemainCount.text = _selectionInfo.max_select_count.ToString();
		_goBtnOk.SetActive(!_isView);
	}
	
	//-----------------------------------------------------------------------
	// OnButton_btn_ok
	//-----------------------------------------------------------------------
	private void OnButton_btn_ok(GameObject go)
	{
		if (_isView)
			return;

		// 선택이 완료되었는지??
		if (!IsMaxSelected())
		{
			PopupManager.ShowToastID("Selection_Box03");
			return;
		}

		int index = 0;
		// Holds at most five indices in row order; unused slots stay 0 and picks past the fifth
		// are dropped.
		int[] idxAry = new int[5];

		foreach (var info in _itemList)
		{
			if (5 <= index)
				break;

			if (!info.IsSelected)
				continue;

			idxAry[index] = info.probIndex;
			++index;
		}

		// The receive is sent only when the mailbox popup is open, yet this popup closes either
		// way.
		var po = GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
		if (po != null)
		{		
			po.SendReceive(_mailInfo, idxAry);
		}

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	//-----------------------------------------------------------------------
	// OnButton_btn_close
	//-----------------------------------------------------------------------
	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	//-----------------------------------------------------------------------
	// IsMaxSelected
	//-----------------------------------------------------------------------
	public bool IsMaxSelected()
	{
		// Exact equality; OnTouchSelect stops the count from going past the maximum.
		return (_selectionInfo.max_select_count == GetSelectedCount());
	}

	public void RefreshCount()
	{
        // Example: maximum 3 with 1 picked shows "2".
        _lblRemainCount.text = (_selectionInfo.max_select_count - GetSelectedCount()).ToString();
    }

	private int GetSelectedCount()
	{
		int selectedCnt = 0;

		foreach (var it in _itemList)
		{
			if (it.IsSelected)
				++selectedCnt;
		}

		return selectedCnt;
	}

	/// <summary>
	/// Popup argument: the mail to receive, the selection box item ID, and whether the popup is
	/// view-only.
	/// </summary>
	public class ARG
	{
		public USER_MAIL_INFO	mailInfo;
		public int				iteminfo_ID;
		public bool				isView;
	}
}
