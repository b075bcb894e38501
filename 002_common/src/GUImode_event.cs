/*
 * Sets up the event mode screen's two scrolling lists. Initialize finds each grid and attaches a
 * clipping script that builds entries from a list prefab through a fill callback, then LoadItem
 * sizes both lists and resets their scroll views. The fill callbacks are empty, so entries carry
 * no content. The back button frees both clipping pools before returning to the previous scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUImode_event : UIRootEx
{
	public GUImode_event() {}

	private UIGrid			_leftGrid;
	private GridClipping	_leftGridClipping;
	private UIGrid			_rightGrid;
	private GridClipping	_rightGridClipping;

	public override void Initialize()
	{
		base.Initialize();

		// GridInit must run first, since LoadItem uses the grids and clipping scripts it assigns.
		GridInit();
		LoadItem();
	}

	void GridInit()
	{
		// List
		_leftGrid = GetGrid("MODE_EVENT_UI_ROOT/Anchor/frame_left/list/Scroll View/Grid");
		_leftGridClipping = GameGlobal.Instance().AddClippingScript(_leftGrid.gameObject);
		_leftGridClipping.Initialize(SetLeftGridItem, "Prefab/MODE_EVENT_LEFT_LIST", false);

		_rightGrid = GetGrid("MODE_EVENT_UI_ROOT/Anchor/frame_right/list/Scroll View/Grid");
		_rightGridClipping = GameGlobal.Instance().AddClippingScript(_rightGrid.gameObject);
		_rightGridClipping.Initialize(SetRightGridItem, "Prefab/MODE_EVENT_RIGHT_LIST", false);
	}

	// The paths start at the scene root object, so they are looked up from the scene.
	UIGrid GetGrid(string path)
	{
		// GameObject.Find returns null for a missing or inactive object, so a wrong path throws
		// here.
		return GameObject.Find(path).GetComponent<UIGrid>();
	}

	void ResetScroll(string path)
	{
		GameObject.Find(path).GetComponent<UIScrollView>().ResetPosition();
	}

	void SetLeftGridItem(GameObject itm_object, int index, bool isOut = false)
	{
	}

	void SetRightGridItem(GameObject itm_object, int index, bool isOut = false)
	{
	}

	void LoadItem()
	{
		_leftGridClipping.SetGridList(4, 1);
		_leftGrid.Reposition();
		ResetScroll("MODE_EVENT_UI_ROOT/Anchor/frame_left/list/Scroll View");

		_rightGridClipping.SetGridList(4, 1);
		_rightGrid.Reposition();
		ResetScroll("MODE_EVENT_UI_ROOT/Anchor/frame_right/list/Scroll View");
	}

	public void OnButton_btn_back(GameObject btnobj)
	{
		_leftGrid = null;
		_leftGridClipping.DeletePoolMemory();

		_rightGrid = null;
		_rightGridClipping.DeletePoolMemory();

		GameGlobal.Instance().PrevScene();
	}

	public void OnButton_btn_enter(GameObject btnobj)
	{
	}
}
