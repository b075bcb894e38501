/*
 * Renders one row of a story list. The first Initialize looks up the row's child objects and hooks
 * the row click. Each call then shows exactly one of the select, complete or lock parts and writes
 * a localized number-plus-title line into the label of that part. A click reports the row's
 * UIGridReuseItem index through _cbClick, so the row object must carry that component.
 */
using System;
using UnityEngine;

public class ITEM_story_list : MonoBehaviour
{
	/// <summary>
	/// Caches child references so each path lookup runs only once per instance.
	/// </summary>
	private class Comp
	{
		public GameObject _goSelect;
		public GameObject _goComplete;
		public GameObject _goLock;
		public GameObject _goSelectLock;

		public MojitoLocalize _mllSelect;
		public MojitoLocalize _mllComplete;
		public MojitoLocalize _mllLock;
	}

	/// <summary>
	/// Set after the first InitComponent, so later Initialize calls reuse the cached references and
	/// do not assign the click handler again.
	/// </summary>
	private bool _initComponent;
	private Comp _c = new Comp();
	/// <summary>
	/// Receives the grid slot index from UIGridReuseItem, not a story id. When it is null, clicks
	/// are ignored.
	/// </summary>
	public Action<int> _cbClick;

	private void InitComponent()
	{
		_c._goSelect = util.Find(gameObject, "select");
		_c._goSelectLock = util.Find(gameObject, "select/lock");
		_c._goComplete = util.Find(gameObject, "complete");
		_c._goLock = util.Find(gameObject, "lock");

		_c._mllSelect = util.GetComponent<MojitoLocalize>(_c._goSelect, "lb_title");
		_c._mllComplete = util.GetComponent<MojitoLocalize>(_c._goComplete, "lb_title");
		_c._mllLock = util.GetComponent<MojitoLocalize>(_c._goLock, "lb_title");

		UIEventListener.Get(gameObject).onClick = OnClick_btn_click;
	}

	public void Initialize(STORYMODE_INFO info, bool selected, bool isLock)
	{
		if (!_initComponent)
		{
			InitComponent();
			_initComponent = true;
		}

		_c._goSelect.SetActive(selected);
		// The lock overlay inside "select" follows isLock on its own, so a row that is both
		// selected and locked shows both.
		_c._goSelectLock.SetActive(isLock);
		_c._goComplete.SetActive(!selected && !isLock);
		_c._goLock.SetActive(!selected && isLock);

		string subTitle = StringManager.Instance().GetString(info.title);

		// Picks the label of the part just activated: select wins, then complete when unlocked,
		// then lock. For example, selected=false and isLock=true picks _mllLock.
		MojitoLocalize mll = _c._goSelect.activeSelf ? _c._mllSelect : _c._goComplete.activeSelf ? _c._mllComplete : _c._mllLock;
		// Id 0 uses the tutorial key. Both keys receive subPhase and the resolved title as format
		// arguments.
		if (info.id == 0)
			mll.key = "story_tutorial";
		else
			mll.key = "story_Num";
        mll.Set(new object[] { info.subPhase, subTitle });
	}

    public void Initialize(MISSION_MAIN_STORY_INFO info, int index, bool selected, bool isLock)
    {
        if (!_initComponent)
        {
            InitComponent();
            _initComponent = true;
        }

        _c._goSelect.SetActive(selected);
        _c._goSelectLock.SetActive(isLock);
        _c._goComplete.SetActive(!selected && !isLock);
        _c._goLock.SetActive(!selected && isLock);

        string subTitle = StringManager.Instance().GetString(info.storyName);

        MojitoLocalize mll = _c._goSelect.activeSelf ? _c._mllSelect : _c._goComplete.activeSelf ? _c._mllComplete : _c._mllLock;
        mll.key = "story_Num";
        // The index is zero-based, so index 0 is shown as number 1.
        mll.Set(new object[] { index + 1, subTitle });
    }

	private void OnClick_btn_click(GameObject go)
	{
		if (_cbClick != null)
		{
			UIGridReuseItem item = util.GetComponent<UIGridReuseItem>(go);
			_cbClick(item._Index);
		}
	}
}
