/*
 * Lists the skill cards a ticket can yield. The popup arg is the ticket product id. A coroutine
 * checks the id against the ticket detail map, asks the server for item probability info and waits
 * for the callback. It then creates one large card entry for each returned card id and repositions
 * the grid.
 */
using GodLib;
using Newtonsoft.Json;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class POPUP_skillcard_popup_luxury_info : POPUP_Base
{

    #region UI
    private UIGrid _grid;
    #endregion

    #region 초기화
    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
        // The popup arg must be a boxed int, the ticket product id.
        _ticket_productID = (int)_PopupInfo.arg;
        StartCoroutine(MakeSkillCardItemList());
    }

    private void InitComponent()
    {
        _grid = util.GetComponent<UIGrid>(gameObject, "ScrollView/Grid");

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btnClose;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btnClose");
        _cbClickBackBoard = OnButton_btnClose;
    }
    #endregion

    private int _ticket_productID;
    private System.Collections.IEnumerator MakeSkillCardItemList()
    {
        // An unknown ticket id shows a toast, logs a warning and ends the coroutine with an empty
        // grid.
        if (DataManager.instance._mapTicketDetail_SkillCard.ContainsKey(_ticket_productID) == false)
        {
            PopupManager.ShowToast("Invalid ticket detail ID:" + _ticket_productID);
            MLog.LogWarning("MakeSkillCardItemList Fail. ticket_productID:" + _ticket_productID);
            yield break;
        }

        GameObject prefabSkillCardLarge = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;

        List<int> lstSkillCardItem = new List<int>();
        bool waitData = true;
        WebNetworkMgr.instance.SendMiscGetItemProbabilityInfo((ObveVik.PacketWrapper pw) => {
            // The response is ignored once this popup is disconnected.
            if (util.Disconnected(this))
                return;

            if (pw._Success == false)
                return;

            waitData = false;

            var json = pw._JsonRoot;
            var probInfo = json["lstItemProbablityInfo"].AsObject;
            if (probInfo != null)
            {
                foreach (KeyValuePair<string, JSONNode> kv in probInfo)
                {
                    int itemId = -1;
                    int probValue = -1;

                    var entries = kv.Value.AsArray;
                    for (int i = 0; i < entries.Count; ++i)
                    {
                        JSONClass o = entries[i] as JSONClass;
                        foreach (KeyValuePair<string, JSONNode> elem in o)
                        {
                            if (elem.Key == "itemInfoID")
                            {
                                itemId = int.Parse(elem.Value.Value);
                            }
                            else if (elem.Key == "probValue")
                            {
                                probValue = int.Parse(elem.Value.Value);
                            }
                        }

                        // Only ids with a positive probValue are kept, each id once, and the list
                        // is re-sorted in descending id order. For example, entries 301, 305, 301
                        // become [305, 301].
                        if (probValue > 0 && !lstSkillCardItem.Contains(itemId))
                        {
                            lstSkillCardItem.Add(itemId);
                        }
                    }

                    lstSkillCardItem = lstSkillCardItem.OrderByDescending(i => i).ToList();
                }
            }
        }, (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET, _ticket_productID, 10, true);

        while (waitData)
            yield return null;


        for (int i = 0;i < lstSkillCardItem.Count;++i)
        {
            int skillCardId = lstSkillCardItem[i];
            // Card ids not found in the skill card table trigger a toast and a warning and are
            // skipped; the other cards still get entries.
            if (DataManager.instance._itemSkillCardMap.ContainsKey(skillCardId) == false)
            {
                PopupManager.ShowToast("Invalid skillCardId:" + skillCardId + " at ticket detail ID:" + _ticket_productID);
                MLog.LogWarning("Invalid skillCardId:" + skillCardId + " at _ticket_productID:" + _ticket_productID);
                continue;
            }

            GameObject go = ResourceManager.Instantiate(prefabSkillCardLarge, _grid.transform);
            NGUITools.SetLayer(go, _grid.gameObject.layer);
            ITEM_skillcard_large_list item = go.AddComponent<ITEM_skillcard_large_list>();
            // Each card is built from a USER_ITEM_SKILL that carries only the card id, with seq
            // and limittime set to -1.
            SkillCard skillCard = SkillCard.Create(new USER_ITEM_SKILL() { seq = -1, iteminfo_skill_ID = skillCardId, limittime = -1 });
            item.Initialize(skillCard, 0);
            item.enabled = false;
        }
        _grid.Reposition();
    }

    #region 버튼
    private void OnButton_btnClose(GameObject goBtn)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
    #endregion
}
