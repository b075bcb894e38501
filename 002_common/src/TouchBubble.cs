/*
 * Shows a speech bubble at _pos on click with a random line from _strIndexes. Every
 * _touchCountToPlaySpecial-th click shows a line from _strSpecialIndexes instead. The bubble is
 * instantiated under this object on the first click and hidden again each time the component is
 * enabled.
 */
using UnityEngine;

public class TouchBubble : MonoBehaviour
{
	public string[] _strIndexes;
	public string[] _strSpecialIndexes;

	public Vector2 _pos;

	public int _touchCountToPlaySpecial = 10;
	public float _specialBlockTime = 1.0f;

	GameObject _goBubble;
	int _touchCount;
	float _blockTimeStamp;

	void OnEnable()
	{
		if (_goBubble != null)
		{
			_goBubble.SetActive(false);
		}
	}

	void OnClick()
	{
		// An empty or null list of normal lines disables clicks entirely, including the special
		// line.
		if (_strIndexes == null || _strIndexes.Length == 0) return;

		if (_goBubble == null)
		{
			var goPrefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_AGIT_BUBBLE") as GameObject;
			_goBubble = ResourceManager.Instantiate(goPrefab, transform, gameObject.layer);
		}

		_touchCount++;

		// With the default of 10, clicks 1 to 9 show normal lines and click 10 shows a special
		// one. Later clicks do nothing until more than _specialBlockTime seconds have passed. The
		// next click then resets the count to 1 and shows a normal line.
		if (_touchCount == _touchCountToPlaySpecial)
		{
			// realtimeSinceStartup ignores time scale, so the block lasts in real seconds.
			_blockTimeStamp = Time.realtimeSinceStartup;
			ShowSpecialBubble();
		}
		else if(_touchCount > _touchCountToPlaySpecial)
		{
			if (Time.realtimeSinceStartup - _blockTimeStamp > _specialBlockTime)
			{
				_touchCount = 1;
				ShowNormalBubble();
			}
		}
		else
		{
			ShowNormalBubble();
		}
	}

	void ShowNormalBubble()
	{
		if (_strIndexes.Length == 0) return;

		_goBubble.transform.localPosition = _pos;

		var bubble = _goBubble.GetOrAddComponent<ITEM_agit_bubble>();
		bubble.Initialize();
		int randomIndex = util.GetRandomNum(0, _strIndexes.Length - 1);
		var strBubbleText = StringManager.Instance().GetString(_strIndexes[randomIndex]);
		bubble.ShowBubble(strBubbleText);
	}

	void ShowSpecialBubble()
	{
		// An empty special list only skips the bubble; the count still advances and the block
		// still applies.
		if (_strSpecialIndexes.Length == 0) return;

		_goBubble.transform.localPosition = _pos;
		
		var bubble = _goBubble.GetOrAddComponent<ITEM_agit_bubble>();
		bubble.Initialize();
		int randomIndex = util.GetRandomNum(0, _strSpecialIndexes.Length - 1);
		var strBubbleText = StringManager.Instance().GetString(_strSpecialIndexes[randomIndex]);
		bubble.ShowBubble(strBubbleText);
	}
}
