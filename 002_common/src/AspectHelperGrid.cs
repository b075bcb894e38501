/*
 * Keeps one saved UIGrid cell size for screens whose aspect is at or below _overAspect, and
 * another for wider screens. In Start, Refresh applies the stored size when the mode differs from
 * the last saved one; otherwise it saves the grid's current cell size into that mode's slot.
 */
using UnityEngine;

[ExecuteInEditMode()]
[RequireComponent(typeof(UIGrid))]
public class AspectHelperGrid : MonoBehaviour
{
	public float _overAspect = 1.3666667f;
	public float _curAspect;

	public bool _isOver;
	public bool _commonToOver;
	public bool _overToCommon;

	public Vector2 _overSize = Vector2.one * float.MaxValue;
	public Vector2 _commonSize;

	void Start()
	{
		UIGrid grid = GetComponent<UIGrid>();

		// The MaxValue sentinel marks sizes that were never captured, so the first run copies the
		// grid's cell size into both.
		if(_overSize == Vector2.one * float.MaxValue)
		{
			_overSize = new Vector2(grid.cellWidth, grid.cellHeight);

			_commonSize = new Vector2(grid.cellWidth, grid.cellHeight);
		}

		Refresh();
	}

	void SetSize()
	{
		UIGrid grid = GetComponent<UIGrid>();

		if (_isOver)
		{
			grid.cellWidth = _overSize.x;
			grid.cellHeight = _overSize.y;
		}
		else
		{
			grid.cellWidth = _commonSize.x;
			grid.cellHeight = _commonSize.y;
		}

		// Needed so the children are laid out again with the new cell width and height.
		grid.Reposition();
	}

	void SaveSize()
	{           
		UIGrid grid = GetComponent<UIGrid>();
		
		if(_isOver)
		{
			_overSize = new Vector2(grid.cellWidth, grid.cellHeight);
		}
		else
		{
			_commonSize = new Vector2(grid.cellWidth, grid.cellHeight);
		}
	}

	void Refresh()
	{
		_curAspect = (float)Screen.width / (float)Screen.height;

		bool prev = _isOver;

		_isOver = _overAspect >= _curAspect;

		if(_isOver == prev)
		{
			SaveSize();
		}
		else
		{
			SetSize();
		}
	}
}
