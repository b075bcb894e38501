/*
 * Shows a star count by switching on one child of "stars", or shows a custom star texture instead.
 * Children are keyed by their names parsed as integers when the component is first initialized.
 */
using System.Collections.Generic;
using GodLib;
using UnityEngine;

public class ITEM_alltype_icon_star : MonoBehaviour
{
	private bool _initialized;

	private GameObject _goCustomStar;

	private Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();

	private void InitComponet()
	{
		_dicGoStar.Clear();
		GameObject goStarGroup = util.Find(base.gameObject, "stars");
		for (int i = 0; i < goStarGroup.transform.childCount; i++)
		{
			GameObject goStar = goStarGroup.transform.GetChild(i).gameObject;
			int result;
			// A child whose name is not an integer is logged and skipped. Two children that parse
			// to the same number would make Dictionary.Add throw.
			if (!int.TryParse(goStar.name, out result))
			{
				MLog.LogError("Invalid star num:" + goStar.name);
				continue;
			}
			_dicGoStar.Add(result, goStar);
		}
		_goCustomStar = util.Find(base.gameObject, "custom_star");
	}

	public void Initialize(int star, string customStar = null)
	{
		if (!_initialized)
		{
			InitComponet();
			_initialized = true;
		}
		SetStar(star, customStar);
	}

	private void SetStar(int star, string customStar)
	{
		_goCustomStar.SetActive(false);
		foreach (KeyValuePair<int, GameObject> item in _dicGoStar)
		{
			item.Value.SetActive(false);
		}
		// With no custom star, only the child keyed by the count is shown; a count with no
		// matching child, such as 0 when no child is named "0", leaves every star hidden.
		if (string.IsNullOrEmpty(customStar))
		{
			_goCustomStar.SetActive(false);
			if (_dicGoStar.ContainsKey(star))
			{
				_dicGoStar[star].SetActive(true);
			}
			return;
		}
		// The custom texture is applied to every UITexture under custom_star.
		_goCustomStar.SetActive(true);
		UITexture[] componentsInChildren = _goCustomStar.GetComponentsInChildren<UITexture>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UtilForNGUI.SetTexture2(componentsInChildren[i], customStar);
		}
	}
}
