/*
 * Shows the skill cards of the currently configured "today" set. It looks up the set by
 * GameGlobal's todaySkillSetting, adds one large skill-card row per card id under the grid, and
 * then lays out the grid. A missing set, or one whose onOff is -1, leaves the grid empty. Entries
 * of -1 in the id array are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_skillcard_popup_today : POPUP_Base
{
	UIGrid _grid;

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

        // Runs as a coroutine, though every row is built before its first yield.
        StartCoroutine(Show());
	}

    IEnumerator Show()
    {
        // 프리팹은 한번만 로드.
        GameObject goSrcObj = ResourceManager.Load<GameObject>("Prefab/SKILLCARD_LARGE_LIST");

        // 현재 설정되어있는 번호.
        int daySkillSetting = GameGlobal.Instance().todaySkillSetting;
        TODAY_SKILL_CARD_INFO getTodaySkillCardInfo = DataManager.instance.GetTodaySkillCardInfo(daySkillSetting);

        // 인덱스 
        if (getTodaySkillCardInfo != null && getTodaySkillCardInfo.onOff != -1)
        {
            for (int i = 0; i < getTodaySkillCardInfo.skillCardIndex.Length; i++)
            {
                if (getTodaySkillCardInfo.skillCardIndex[i] == -1)
                    continue;

                GameObject goChildObj = NGUITools.AddChild(_grid.gameObject, goSrcObj);
                ITEM_skillcard_large_list itemSkillCardLargeList = goChildObj.AddComponent<ITEM_skillcard_large_list>();

                ITEM_SKILLCARD iscItem = DataManager.instance._itemSkillCardMap[getTodaySkillCardInfo.skillCardIndex[i]];

                // Builds a display-only card from just the item id, with seq -1.
                var vv = new USER_ITEM_SKILL
                {
                    seq = -1,
                    iteminfo_skill_ID = getTodaySkillCardInfo.skillCardIndex[i]
                };
                SkillCard card = SkillCard.Create(vv);

                itemSkillCardLargeList.Initialize(card);
                // The row component is disabled right after it is filled.
                itemSkillCardLargeList.enabled = false;
            }
        }

        // Runs after every child is added, so the grid lays out all rows in one pass.
        _grid.Reposition();

        yield return null;

        // 프리팹 제거.
        goSrcObj = null;
    }

	void InitComponent()
	{
		_grid = util.GetOrAddComponent<UIGrid>(util.Find(gameObject, "skillcard_grid"));
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
