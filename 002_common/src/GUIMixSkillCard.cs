/*
 * Shows one skill card slot, either as an empty placeholder or as the card image with a single
 * star badge for its level. Initialize stores the card, looks up children and fills the slot in
 * one call, so it looks up the children again on each call.
 */
using UnityEngine;
using GodLib;


public class GUIMixSkillCard : MonoBehaviour
{
	SkillCard		_skillCard;
	UITexture		_texImg;
	GameObject		_goSkill;
	GameObject		_goEmpty;

	GameObject		_goStar5;
	GameObject		_goStar4;
	GameObject		_goStar3;
	GameObject		_goStar2;

	void	InitComponent()
	{
		_goSkill				= util.Find(gameObject, "Skill");
		_goEmpty				= util.Find(gameObject, "Skill_Empty");

		_texImg					= util.GetComponent<UITexture>(gameObject, "Skill/IMG_Skill");

		_goStar5				= util.Find(gameObject, "Skill/star_bg/5star");
		_goStar4				= util.Find(gameObject, "Skill/star_bg/4star");
		_goStar3				= util.Find(gameObject, "Skill/star_bg/3star");
		_goStar2				= util.Find(gameObject, "Skill/star_bg/2star");
	}

	public void		Initialize(SkillCard skillCard)
	{
		_skillCard				= skillCard;

		InitComponent();

		SetInfo();
	}

	void	SetInfo()
	{
		// A null card shows only the empty placeholder and leaves the stars and image untouched.
		if(_skillCard == null)
		{
			_goSkill.SetActive(false);
			_goEmpty.SetActive(true);
			return;
		}
		_goSkill.SetActive(true);
		_goEmpty.SetActive(false);

		_goStar5.SetActive(false);
		_goStar4.SetActive(false);
		_goStar3.SetActive(false);
		_goStar2.SetActive(false);

		GameObject goTemp		= null;

		// Levels 5, 4, 3 and 2 each pick their own star object. Any other level is logged and
		// returns with all stars hidden and the image unchanged.
		switch(_skillCard.skillCardInfo.level)
		{
		case 5:
			goTemp				= _goStar5;
			break;
		case 4:
			goTemp				= _goStar4;
			break;
		case 3:
			goTemp				= _goStar3;
			break;
		case 2:
			goTemp				= _goStar2;
			break;
		default:
			MLog.LogError("Invalid skillCardInfo.level: " + _skillCard.skillCardInfo.level);
			return;
		}

		goTemp.SetActive(true);

		string path					= StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, _skillCard.skillCardInfo.spriteName);
		UtilForNGUI.SetTexture2(_texImg, path);
	}

}
