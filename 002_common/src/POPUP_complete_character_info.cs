/*
 * Lists every character a ticket product can yield, grouped by grade. OnInitialized takes the
 * product ID from the popup argument and starts MakeCharacterItemList, which checks the ID against
 * ticket data, requests item probability info from the server and waits for the callback to fill a
 * grade-to-IDs map. The map is then walked from the highest grade down, and one small character
 * entry is instantiated in the grid for each ID found in local character data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GodLib;
using ObveVik;
using SimpleJSON;
using UnityEngine;

public class POPUP_complete_character_info : POPUP_Base
{
    UIGrid _grid;
    int _ticket_productID = 0;

    /// <summary>
    /// Maps each grade to the item IDs that can appear at it, keyed in grade order, with each ID at
    /// most once per grade.
    /// </summary>
    SortedDictionary<int, List<int>> _mapCharacterItemGrade = new SortedDictionary<int, List<int>>();

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // The argument must be a boxed int product ID; the unboxing cast throws for any other
        // type.
        _ticket_productID = (int)_PopupInfo.arg;
        StartCoroutine(MakeCharacterItemList());
    }

    void InitComponent()
    {
        UIPanel parentPanel = util.GetComponent<UIPanel>(transform.parent.gameObject);
        UIPanel panel = util.GetComponent<UIPanel>(gameObject);
        // Places this panel one depth above its parent's so the list draws over it.
        panel.depth = parentPanel.depth + 1;

        _grid = util.GetComponent<UIGrid>(gameObject, "ScrollView/Grid");
        UIViewport viewport = util.GetComponent<UIViewport>(gameObject, "CameraClipping");
        viewport.sourceCamera = util.GetComponent<Camera>(transform.parent.gameObject, "Camera");


        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btnClose;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btnClose");
        // The back button and background clicks both route to the same close handler.
        _cbClickBackBoard = OnButton_btnClose;
    }

    IEnumerator MakeCharacterItemList()
    {
        GameObject prefab_character_small = ResourceManager.Load("Prefab/CHARACTER_SMALL_LIST") as GameObject;
        if (!DataManager.instance._mapTicketDetail_Character.ContainsKey(_ticket_productID))
        {
            PopupManager.ShowToast("Invalid ticket detail ID:" + _ticket_productID, POPUP_common_popup_resize_toast.TYPE.COMMON);
            MLog.LogWarning("MakeCharacterItemList Fail. ticket_productID:" + _ticket_productID);
            yield break;
        }
        _mapCharacterItemGrade.Clear();

        // Cleared only by a successful callback; after a failure or a disconnected owner it stays
        // true, and the loop below keeps yielding without building the list.
        bool waitData = true;

        WebNetworkMgr.instance.SendMiscGetItemProbabilityInfo((pw) =>
        {
            if (util.Disconnected(this))
            {
                return;
            }
            if (pw._Success == false)
            {
                return;
            }

            waitData = false;
            var N = pw._JsonRoot;

            var lstItemProbablityInfo = N["lstItemProbablityInfo"].AsObject;
            if (lstItemProbablityInfo != null)
            {
                foreach (KeyValuePair<string, JSONNode> GP in lstItemProbablityInfo)
                {
                    var itmeInfoArray = GP.Value.AsArray;
                    for (int i = 0; i < itmeInfoArray.Count; ++i)
                    {
                        int itemInfoId = -1;
                        List<int> gradeList = new List<int>();
                        var iteminfo = itmeInfoArray[i] as JSONClass;
                        // An entry's keys may come in any order; an entry without itemInfoID keeps
                        // -1 and is dropped below.
                        foreach (KeyValuePair<string, JSONNode> P in iteminfo)
                        {
                            if (P.Key == "itemInfoID")
                            {
                                itemInfoId = int.Parse(P.Value.Value);
                            }
                            else if (P.Key == "probArray")
                            {
                                var probArray = P.Value.AsArray;
                                for (int j = 0; j < probArray.Count; ++j)
                                {
                                    int prob = int.Parse(probArray[j].Value);
                                    // A grade is the index of a positive probability: probArray
                                    // ["0","5","0","12"] yields grades 1 and 3.
                                    if (prob > 0)
                                    {
                                        gradeList.Add(j);
                                    }
                                }
                            }
                        }

                        if (itemInfoId != -1)
                        {
                            for (int j = 0; j < gradeList.Count; ++j)
                            {
                                int grade = gradeList[j];
                                // The Contains check stops an ID from being listed twice at a
                                // grade when it appears in several groups.
                                if (_mapCharacterItemGrade.ContainsKey(grade))
                                {
                                    if (!_mapCharacterItemGrade[grade].Contains(itemInfoId))
                                    {
                                        _mapCharacterItemGrade[grade].Add(itemInfoId);
                                    }
                                }
                                else
                                {
                                    List<int> newList = new List<int>();
                                    newList.Add(itemInfoId);
                                    _mapCharacterItemGrade.Add(grade, newList);
                                }
                            }
                        }
                    }
                }
            }
        }, 10, _ticket_productID, 10L, true);

        while (waitData)
        {
            yield return null;
        }


        // Highest grade first; within a grade, IDs keep their arrival order.
        IEnumerable<KeyValuePair<int, List<int>>> descendList = _mapCharacterItemGrade.OrderByDescending(x => x.Key);
        foreach (KeyValuePair<int, List<int>> gradeList in descendList)
        {
            int key = gradeList.Key;
            for (int n = 0; n < gradeList.Value.Count; ++n)
            {
                int val = gradeList.Value[n];
                // IDs missing from local character data are reported and skipped, and the rest of
                // the list is still built.
                if (!DataManager.instance._itemCharacterMap.ContainsKey(val))
                {
                    PopupManager.ShowToast("Invalid characterId:" + val + " at ticket detail ID:" + _ticket_productID, POPUP_common_popup_resize_toast.TYPE.COMMON);
                    MLog.LogWarning("Invalid characterId:" + val + " at _ticket_productID:" + _ticket_productID);
                    continue;
                }

                GameObject characterObj = ResourceManager.Instantiate(prefab_character_small, _grid.transform, _grid.gameObject.layer, false);
                ITEM_character_small_list smallList = characterObj.AddComponent<ITEM_character_small_list>();

                // A display-only character at the mapped grade with zero experience, not flagged
                // as new.
                Character character = Character.Create(new USER_ITEM_CHARACTER() { iteminfo_char_ID = val, grade = key, exp = 0 }, false);
                character.isNew = false;
                smallList.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, character);

                smallList.SetState(ITEM_character_small_list.State.NORMAL);

                smallList.enabled = false;
            }
        }

        // Repositioning once after all entries are added lays the grid out in a single pass.
        _grid.Reposition();
    }

    void OnButton_btnClose(GameObject goBtn)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
