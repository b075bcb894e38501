/*
 * Shows a summary popup listing what a mailbox "receive all" action granted, one row per distinct
 * item. OnInitialized wires the buttons, loads the row prefab, reads AllReceiveInfo from the popup
 * argument, builds the list and then sizes the grid. MakeList folds currencies, other items,
 * characters, skill cards and goods into _lstData, merging rows with the same type, info ID and
 * grade. The reusable grid then asks OnGridItemActive to fill each visible row by index.
 */
using UnityEngine;
using System.Collections.Generic;


/*
우편함 > 모두받기 체크박스 팝업
*/
public class POPUP_common_popup_mailbox_allcheckbox : POPUP_Base 
{
    private UIGridReuse _gridReuse;                                                     //리스트 박스(리스트 박스의 확장판)
    /// <summary>
    /// One display row; itemValue holds the summed amount, and -1 in itemInfoID or grade means that
    /// field does not apply.
    /// </summary>
    public class Data
    {
        public Define.ITEM_TYPE itemType;
        public long itemValue;
        public int itemInfoID;
        public int grade;
    }
    private List<Data> _lstData = new List<Data>();
    private POPUP_common_popup_mailbox.AllReceiveInfo _allReceiveInfo;

    private void InitComponent()
    {
        _gridReuse = util.GetOrAddComponent<UIGridReuse>(   // 리스트에 배치할 오브젝트를 가진다
            util.Find(gameObject, "Anchor/list_box/ScrollView/Grid", false));
        _cbClickBackBoard = OnButton_btn_close;

        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_ok", false)).onClick = OnButton_btn_close;

        // The back button finds the close handler by its method name, so renaming
        // OnButton_btn_close breaks the back key.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // 리스트에 출력할 Prefab 지정
        _gridReuse._Prefab = ResourceManager.Load("Prefab/ITEM_COMMON_POPUP_MAILBOX_ALLCHECKBOX_LIST") as GameObject;
        _gridReuse.Initialize(OnGridItemActive, true); // 리스트가 만들어 주는 각각의 아이템이 호출하는 함수 전달
        // The "as" cast yields null for any other argument type, and MakeList would then throw on
        // _allReceiveInfo.
        _allReceiveInfo = _PopupInfo.arg as POPUP_common_popup_mailbox.AllReceiveInfo;

        MakeList();

        // The count passed here bounds the indexes later given to OnGridItemActive, so the list
        // must be complete first.
        _gridReuse.ResetPosition(_lstData.Count);
    }

    private void AddToDataList(Define.ITEM_TYPE itemType, long itemValue, int itemInfoID = -1, int grade = -1)
    {
        // Linear search on type, info ID and grade. For example, two wallet entries of one type
        // worth 100 and 50 become a single row of 150.
        Data findData = _lstData.Find(x => { return x.itemType == itemType &&
                                                x.itemInfoID == itemInfoID && x.grade == grade; });
        if (findData == null)
        {
            findData = new Data();
            findData.itemType = itemType;
            findData.itemInfoID = itemInfoID;
            findData.grade = grade;

            _lstData.Add(findData);
        }

        findData.itemValue += itemValue;
    }

    private void MakeList()
    {
        for (int i=0; i<_allReceiveInfo._lstWalletValue.Count; ++i)
        {
            KeyValuePair<Define.ITEM_TYPE, long> walletInfo = _allReceiveInfo._lstWalletValue[i];

            AddToDataList(walletInfo.Key, walletInfo.Value, -1, -1);
        }

        for (int i = 0; i < _allReceiveInfo._lstOther.Count; ++i)
        {
            KeyValuePair<USER_ITEM_OTHER, long> otherInfo = _allReceiveInfo._lstOther[i];

            AddToDataList((Define.ITEM_TYPE)otherInfo.Key.itemtype, otherInfo.Value, otherInfo.Key.iteminfo_ID, -1);
        }

        for (int i=0; i<_allReceiveInfo._lstCharacterSeq.Count; ++i)
        {
            long characterSeq = _allReceiveInfo._lstCharacterSeq[i];

            Character character = GameGlobal.Instance().Inventory.GetCharacter(characterSeq);
            // Sequences not found in the inventory are skipped silently.
            if (character == null) continue;

            // Each character adds 1, so three copies with the same info ID and grade show as one
            // row of 3.
            AddToDataList(Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, 1, character.iteminfo_char_ID, (int)character.grade);
        }

        for (int i = 0; i < _allReceiveInfo._lstSkillSeq.Count; ++i)
        {
            long skillSeq = _allReceiveInfo._lstSkillSeq[i];

            SkillCard skillCard = GameGlobal.Instance().Inventory.GetSkillCard(skillSeq);
            if (skillCard == null) continue;

            AddToDataList(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, 1, skillCard.iteminfo_skill_ID);
        }

        for (int i = 0; i < _allReceiveInfo._lstGoodsSeq.Count; ++i)
        {
            long goodsSeq = _allReceiveInfo._lstGoodsSeq[i];

            Goods goods = GameGlobal.Instance().Inventory.GetGoods(goodsSeq);
            if (goods == null) continue;

            AddToDataList(Define.ITEM_TYPE.ITEM_TYPE_GOODS, 1, goods._id);
        }
    }

    // 그리드 리스트에 아이템 하나가 생성될 때마다 그리드 리스트에서 호출
    void OnGridItemActive(int index, GameObject go)
    {
        Data data = _lstData[index];

        ITEM_common_popup_mailbox_allcheckbox_list itemScript =
            util.GetOrAddComponent<ITEM_common_popup_mailbox_allcheckbox_list>(go);
        itemScript.Initialize(data);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
