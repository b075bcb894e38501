/*
 * Draws a skill card's image and a frame chosen by its level. Either the star frame for that level
 * is shown, or a custom frame sprite replaces it when the card defines one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ITEM_alltype_icon_skillcard : MonoBehaviour
{
	private bool _initialized;

	private UITexture _texImg;

	private GameObject _goCustomFrame;

	private UISprite _spCustomFrame;

	private Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();

	private void InitComponent()
	{
		_goCustomFrame = util.Find(base.gameObject, "frame/custom");
		_spCustomFrame = util.GetComponent<UISprite>(base.gameObject, "frame/custom/frame");
		_texImg = util.GetComponent<UITexture>(base.gameObject, "frame/item_texture");
		_dicGoStar.Clear();
		// Only levels 2 through 6 have a star frame; each child is found under "frame/" by the
		// name SkillCard.GetStarString returns.
		for (int i = 2; i < 7; i++)
		{
			string starPath = string.Format("frame/{0}", SkillCard.GetStarString(i));
			GameObject value = util.Find(base.gameObject, starPath);
			_dicGoStar.Add(i, value);
		}
	}

	public void Initialize(SkillCard skillCard)
	{
		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}
		int level = skillCard.skillCardInfo.level;
		foreach (KeyValuePair<int, GameObject> item in _dicGoStar)
		{
			item.Value.SetActive(false);
		}
		// Levels above 6 use the level-6 frame, so level 9 maps to key 6. Levels below 2 match no
		// key, which leaves every frame hidden while the image is still set.
		int key = level;
		if (level > 6)
		{
			key = 6;
		}
		if (_dicGoStar.ContainsKey(key))
		{
			_dicGoStar[key].SetActive(true);
			GameObject goStar = _dicGoStar[key];
			if (!string.IsNullOrEmpty(skillCard.skillCardInfo.customFrame))
			{
				goStar.SetActive(false);
				_goCustomFrame.SetActive(true);
				UtilForNGUI.SetSprite2(_spCustomFrame, skillCard.skillCardInfo.customFrame);
			}
			else
			{
				goStar.SetActive(true);
				_goCustomFrame.SetActive(false);
			}
		}
		string fullTextureName = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, skillCard.skillCardInfo.spriteName);
		UtilForNGUI.SetTexture2(_texImg, fullTextureName);
	}
}
