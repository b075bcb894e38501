/*
 * Builds a popup listing the contents of a reward package. The package arrives as an Arg through
 * _PopupInfo.arg. OnInitialized loads the list row prefab into _listLtem and reads the Arg before
 * calling InitComponent, because InitComponent needs both to clone one row for each reward with a
 * positive reward_ItemType. SetUI then fills each collected Item's icon and count label from its
 * stored reward, and sets the title from packageName. The close button, the back key and a
 * back-board tap all close the popup.
 */
using UnityEngine;
using System.Collections.Generic;

using GodLib;

public class POPUP_common_popup_package_info : POPUP_Base
{
	#region inner data structure
	/// <summary>
	/// One instantiated list row, holding the widgets SetUI writes to and the reward the row shows.
	/// </summary>
	private class Item{
		public GameObject owner                ;
		public UILabel    lblItemName          ;
		public ITEM_alltype_icon alltype       ;
		public REWARD_ITEM_INFO reward              ;
	}
	public class Arg{
		public REWARD_ITEM_INFO[] rewardItemInfos;
		public string packageName;
	}
	#endregion
	
	#region private members
	private UILabel _lblPackageName;
	private Arg     _arg      ;
	private List<Item> _arrItem = new List<Item>();
	private GameObject _listLtem;
	#endregion
	
	#region implementation of Popup_Base
	private void InitComponent()
	{
		_lblPackageName = util.GetComponent<UILabel        >( gameObject, "sub_title/Label"                           );
		
		GameObject scroll = util.Find(gameObject, "ScrollView/List");
		_arrItem.Clear();
		for(int i = 0; i < _arg.rewardItemInfos.Length; i++)
		{
			// Rewards with a type of zero or less get no row, so _arrItem can be shorter than
			// rewardItemInfos.
			if(_arg.rewardItemInfos[i].reward_ItemType > 0)
			{
				GameObject newListItem = ResourceManager.Instantiate(_listLtem, scroll.transform, scroll.layer);
				Item item = new Item();
				item.owner = newListItem;
				item.lblItemName = util.GetComponent<UILabel>(item.owner, "des");
				PrefabInstance pi = util.GetComponent<PrefabInstance>(item.owner, "img/list_box/PI_ITEM");
				// The prefab instance is initialized before pi.Instance is read to get the icon
				// component.
				pi.Initialize();
				item.alltype = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
				item.reward = _arg.rewardItemInfos[i];
				_arrItem.Add(item);
			}
		}
		
		UIEventListener.Get( util.Find(gameObject, "btn_close") ).onClick = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		_listLtem = ResourceManager.Load("Prefab/COMMON_POPUP_PACKAGE_LIST") as GameObject;
		_arg          = (Arg)_PopupInfo.arg;
		InitComponent();
		SetUI();
		
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	private void SetUI()
	{
		if(_arg.rewardItemInfos == null)
		{
			MLog.LogError("_recommend_mall_info is NULL!!");
			return;
		}
		for(int j = 0; j < _arrItem.Count; j++){
			REWARD_ITEM_INFO iteminfo = _arrItem[j].reward;
			_arrItem[j].alltype.Initialize(iteminfo);
			_arrItem[j].lblItemName.text = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)iteminfo.reward_ItemType, iteminfo.reward_iteminfo_value, iteminfo.reward_iteminfoID, false);
		}

		_lblPackageName.text = StringManager.GetDisplayString(_arg.packageName, _arg.rewardItemInfos[0]);
	}

	public void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
	#endregion
}
