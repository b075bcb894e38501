/*
 * Shows one reward in the mailbox's all-checkbox popup as an icon and a count label, and opens the
 * item info popup when the row is clicked. Initialize must run before any click, since it binds
 * the widgets and stores the data the click reads.
 */
using UnityEngine;

public class ITEM_common_popup_mailbox_allcheckbox_list : MonoBehaviour
{
	private ITEM_alltype_icon _itemAllType;

	private UILabel _lblName;

    private POPUP_common_popup_mailbox_allcheckbox.Data _data;

    void InitComponent()
	{
		_itemAllType = util.GetOrAddComponent<ITEM_alltype_icon>(util.GetComponent<PrefabInstance>(gameObject, "PI_ALLTYPE").Instance);
		_lblName = util.GetComponent<UILabel>(gameObject, "label");

		UIEventListener.Get(gameObject).onClick = OnButton_btn_click;
	}

    public void Initialize(POPUP_common_popup_mailbox_allcheckbox.Data data)
	{
		InitComponent();
		_data = data;

		_itemAllType.Initialize((int)data.itemType, data.itemInfoID, data.grade);

		string itemInfo = string.Empty;

		// Character rewards pass their grade to the count formatter, and every other item type
		// passes true in that slot.
		if(data.itemType == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
			itemInfo = StringManager.Instance().GetItemCountString(data.itemType, data.itemValue, data.itemInfoID, data.grade);
		else
			itemInfo = StringManager.Instance().GetItemCountString(data.itemType, data.itemValue, data.itemInfoID, true);

		_lblName.text = itemInfo;

	}

	void OnButton_btn_click(GameObject go)
	{
        util.ShowPopupItemGetInfo((int)_data.itemType, _data.itemInfoID, _data.grade);      
	}
}
