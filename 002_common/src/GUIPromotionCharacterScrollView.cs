/*
 * Shows, in a horizontally dragged grid, the promotion characters whose time window contains the
 * current UTC time, reusing unit objects. Awake collects the units already under the grid and
 * hides them. Init must set the owner and the viewport corners before the view is shown, and
 * SetActive(true) rebuilds the rows. Units created for extra promotions join itemList and are
 * reused by the next refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Define;

public class GUIPromotionCharacterScrollView : MonoBehaviour
{
	private UIViewport viewport;
	private UIGrid grid;
	private UIDraggableCamera dragCamera;

	[HideInInspector]
	public Camera sourceCamera;
	public GameObject viewport_TopPostion;//for viewport clipping...
	public GameObject viewport_BottomPostion;
	[HideInInspector]
	public GUIpromotion_character_shop mainView;

	[HideInInspector]
	public GameObject characterUnitPrefab;
	[HideInInspector]
	public List<ITEM_promotion_character_unit> itemList = new List<ITEM_promotion_character_unit>();
	
	#region initialize(UI setting)
	
	void Awake()
	{
		viewport = GetComponentInChildren<UIViewport>();
		dragCamera = GetComponentInChildren<UIDraggableCamera>();
		grid = GetComponentInChildren<UIGrid>();
		// Units already placed under the grid in the prefab become the first reusable slots.
		grid.GetComponentsInChildren<ITEM_promotion_character_unit>(itemList);
		for(int i=0; i<itemList.Count; ++i)
			itemList[i].gameObject.SetActive(false);
		
	}
	
	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
		if (flag)
		{
			InitComponent();
		}
	}
	
	public void Init(GUIpromotion_character_shop owner)
	{
		mainView = owner;
		viewport.sourceCamera = sourceCamera;
		viewport.topLeft = viewport_TopPostion.transform;
		viewport.bottomRight = viewport_BottomPostion.transform;
	}

	public void InitComponent()
	{
		Refresh();
	}

	void Refresh()
	{
		for (int i=0; i<itemList.Count; ++i)
		{
			itemList[i].gameObject.SetActive(false);
		}

		// The window is half-open: a promotion shows from start_datetime up to, but not including,
		// end_datetime, and only when HasLangType passes.
		long curDate = TimeManager.GetCurrntUTCTime();
		List<PromotionCharacterInfo> localList = new List<PromotionCharacterInfo>();
		for (int i=0; i<WebDataManager.instance._lstPromotionCharacterInfo.Count; ++i)
		{
			PromotionCharacterInfo info = WebDataManager.instance._lstPromotionCharacterInfo[i];
			if (!info.HasLangType())
			{
				continue;
			}
			if (info.start_datetime <= curDate && curDate < info.end_datetime)
			{
				localList.Add(info);
			}
		}
		localList.Sort((lhs,rhs)=>
		               {
			return lhs.display_order.CompareTo(rhs.display_order);
		});

		// Example: with 3 units and 5 promotions, the first 3 reuse units and 2 new ones are
		// created; with 5 units and 3 promotions, the last 2 stay hidden.
		for (int i=0; i<localList.Count; ++i)
		{
			if (i < itemList.Count)
			{
				itemList[i].InitComponent(localList[i],mainView);
			}
			else
			{
				CreateItemUnit(localList[i]);
			}
		}
	}

	void CreateItemUnit(PromotionCharacterInfo info)
	{
		if (characterUnitPrefab == null)
		{
			characterUnitPrefab = ResourceManager.Load<GameObject>("Prefab/COMMON_PROMOTION_CHARACTER_UNIT");
		}

		GameObject itemUnit = NGUITools.AddChild(grid.gameObject,characterUnitPrefab);
		if (itemUnit != null)
		{
			NGUITools.SetLayer(itemUnit,gameObject.layer);
			// The name is prefixed with the unit's position in itemList, such as 3 for the fourth
			// unit.
			itemUnit.name = string.Format("{0}_{1}",itemList.Count,itemUnit.name);
			ITEM_promotion_character_unit itemScript = itemUnit.GetComponent<ITEM_promotion_character_unit>();
			itemScript.InitComponent(info,mainView);
			itemList.Add(itemScript);
		}
	}

	public bool CheckReBuyState()
	{
		// Checks every unit in itemList, hidden ones included.
		for(int i=0; i<itemList.Count; ++i)
		{
			if(itemList[i].State == ITEM_promotion_character_unit.STATE.REBUY)
				return true;
		}

		return false;
	}

	#endregion

	#region Drag_Camera_Control

	public void OnPressLeftDragCamera()
	{
		dragCamera.smoothDragStart = false;
		// Each press moves the camera by a quarter of a cell width; the right button uses the
		// negative offset.
		dragCamera.Drag(new Vector2(grid.cellWidth * 0.25f,0));
	}

	public void OnPressRightDragCamera()
	{
		dragCamera.smoothDragStart = false;
		dragCamera.Drag(new Vector2(-grid.cellWidth * 0.25f,0));
	}
	#endregion
}
