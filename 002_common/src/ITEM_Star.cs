/*
 * Shows a star rating on an item icon. On the first Initialize, child references are looked up by
 * path into the Comp struct; Initialize then dispatches on item type. Only characters set
 * anything, choosing either a row of up to six small star textures or a large badge with a grade
 * sprite, a star texture and an optional plus icon. Grade 9 is handled last and overrides that
 * choice, showing a six-star plus marker when isPlus is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ITEM_Star : MonoBehaviour
{
	/// <summary>
	/// Number of small star textures the prefab holds, found at small/pivot/01 through 06.
	/// </summary>
	private const int MAX_STAR = 6;

	private struct Comp
	{
		public UIGrid 				_gridSmallStar;
		public List<UITexture>		_lstTexSmallStar;
		public GameObject			_goLarge;
		public UITexture			_texLargePlus;
		public GameObject			_goSmall;
		public UISprite				_spLargeStarGrade;
		public UITexture			_texLargeStar;
		public GameObject			_goBackground;

		public GameObject			_go6StarPlus;

		public void Initialize(GameObject go)
		{
			_lstTexSmallStar	= new List<UITexture>();

			_gridSmallStar 		= util.GetComponent<UIGrid>(go, "small/pivot");
			_goSmall 			= util.Find(go, "small");
			
			for (int i = 0; i < MAX_STAR; ++i)
			{
				UITexture tex = util.GetComponent<UITexture>(go, string.Format("small/pivot/0{0}", i + 1));
				_lstTexSmallStar.Add(tex);
			}
			
			_goLarge 			= util.Find(go, "large");
			_texLargePlus 		= util.GetComponent<UITexture>(go, "large/plus");
			_spLargeStarGrade 	= util.GetComponent<UISprite>(go, "large/Sprite");
			_texLargeStar 		= util.GetComponent<UITexture>(go, "large/star");
			_goBackground 		= util.Find(go, "dummy_bg");
			
			_go6StarPlus 		= util.Find(go, "large/6plus");
		}
	}

	bool _initialized = false;
	/// <summary>
	/// Comp is a struct held in a mutable field, so _c.Initialize fills this field in place;
	/// calling it on a copy would lose the references.
	/// </summary>
	Comp _c = new Comp();
	
	public void Initialize(Define.ITEM_TYPE type, int grade, params object[] args)
	{
		if (!_initialized)
		{
			_c.Initialize(gameObject);
			_initialized = true;
		}

		if (type == Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
		{
			// Character callers must pass two bools in args, hasSkill and then isPlus; a missing
			// or non-bool value throws when unboxed.
			SetCharacterStar(grade, (bool)args[0], (bool)args[1]);
		}
		else if (type == Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
		{
			SetSkillCardStar(grade);
		}
		else if (type == Define.ITEM_TYPE.ITEM_TYPE_DICE)
		{
			SetDiceStar(grade);
		}
		else if (type == Define.ITEM_TYPE.ITEM_TYPE_GOODS)
		{
			SetGoodsStar(grade);
		}
	}
	
	void SetCharacterStar(int grade, bool hasSkill, bool isPlus)
	{
		if (grade < 0)
		{
			_c._goSmall.SetActive(false);
			_c._goLarge.SetActive(false);
		}
		
		Define.CHARACTER_GRADE_TYPE character_grade_type = (Define.CHARACTER_GRADE_TYPE)grade;

		bool isLarge = false;

		if (Character.IsHighGrade(character_grade_type))
			isLarge = true;

		_c._goSmall.SetActive(!isLarge);
		_c._goLarge.SetActive(isLarge);
		
		// These defaults are restored on every call because the grade 9 plus path hides the grade
		// sprite and plus texture and shows the 6plus marker, and the object may be reused for
		// another grade.
		_c._spLargeStarGrade.gameObject.SetActive(true);
		
		_c._go6StarPlus.SetActive(false);
		_c._texLargePlus.gameObject.SetActive(true);
		
		if (isLarge)
		{
			_c._texLargePlus.gameObject.SetActive(isPlus);
			
			string rankPath = null;
			string plusIconPath = null;
			
			// Grades 6 and 10 use gold, 7 and 11 platinum, and 8 and 12 diamond; 10, 11 and 12
			// also append _6star to the rank sprite and take the six-star plus icon. A large grade
			// outside these pairs leaves both paths null.
			if (character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_6 ||
			    character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_10)
			{
				rankPath = "txt_grade_gold";

				if(character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_10)
				{
					rankPath += "_6star";
					plusIconPath = "Sprite/icon_group/icon_star/common_icon_6star_gold_PLUS";
				}
				else
				{
					plusIconPath = "Sprite/icon_group/icon_star/common_icon_star_gold_PLUS";
				}
			}
			else if (character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_7 ||
			         character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_11)
			{
				rankPath = "txt_grade_platinum";

				if(character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_11)
				{
					rankPath += "_6star";
					plusIconPath = "Sprite/icon_group/icon_star/common_icon_6star_platinum_PLUS";
				}
				else
				{
					plusIconPath = "Sprite/icon_group/icon_star/common_icon_star_platinum_PLUS";
				}
			}
			else if (character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8 ||
			         character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_12)
			{
				rankPath = "txt_grade_diamond";

				if(character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_12)
				{
					rankPath += "_6star";
					plusIconPath = "Sprite/icon_group/icon_star/common_icon_6star_diamond_PLUS";
				}
				else
				{
					plusIconPath = "Sprite/icon_group/icon_star/common_icon_star_diamond_PLUS";
				}
			}
			
			UtilForNGUI.SetSprite(_c._spLargeStarGrade, rankPath);
			
			if (plusIconPath != null)
				UtilForNGUI.SetTexture2(_c._texLargePlus, plusIconPath);
			
			string starPath = null;
			
			// This compares the enum's underlying values, so every grade ordered at or above
			// GRADE_7 gets the six-star texture and the rest get the five-star one.
			if (character_grade_type >= Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_7)
			{
				starPath = "Sprite/icon_group/icon_star/common_icon_star_gold_6";
			}
			else
			{
				starPath = "Sprite/icon_group/icon_star/common_icon_star_gold_5";
			}
			
			UtilForNGUI.SetTexture2(_c._texLargeStar, starPath);
		}
		else
		{
			for (int i = 0; i < _c._lstTexSmallStar.Count; ++i)
			{
				// The number of visible small stars is the grade's underlying value plus 2. A
				// value of 1 shows 3 stars, and any value of 4 or more shows all 6, since only
				// MAX_STAR textures exist.
				if (i < (int)character_grade_type + 2)
				{
					_c._lstTexSmallStar[i].gameObject.SetActive(true);

					if (character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_BEGIN)
					{
						UtilForNGUI.SetTexture2(_c._lstTexSmallStar[i], "Sprite/icon_group/icon_star/common_icon_star_bronze");
					}
					else if (character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_3)
					{
						UtilForNGUI.SetTexture2(_c._lstTexSmallStar[i], "Sprite/icon_group/icon_star/common_icon_star_blue");
					}
					else if (character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_4)
					{
						UtilForNGUI.SetTexture2(_c._lstTexSmallStar[i], "Sprite/icon_group/icon_star/common_icon_star_purple");
					}
					else if (character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_5)
					{
						UtilForNGUI.SetTexture2(_c._lstTexSmallStar[i], "Sprite/icon_group/icon_star/common_icon_star_gold");
					}
					else
					{
						UtilForNGUI.SetTexture2(_c._lstTexSmallStar[i], "Sprite/icon_group/icon_star/common_icon_star_6");
					}
				}
				else
				{
					_c._lstTexSmallStar[i].gameObject.SetActive(false);
				}
			}
			
			// The grid is laid out again so its arrangement matches the stars just shown or
			// hidden.
			_c._gridSmallStar.Reposition();
		}
		
		// Grade 9 runs after the general branch and overrides what it chose. With isPlus it
		// switches to the large view showing the 6plus marker and the six-star texture; otherwise
		// it shows small six-star icons, again counted as the value plus 2.
		if (character_grade_type == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_9)
		{
			if (isPlus) // 6성 Plus
			{
				_c._goSmall.SetActive(false);
				_c._goLarge.SetActive(true);
				
				_c._spLargeStarGrade.gameObject.SetActive(false);
				
				_c._go6StarPlus.SetActive(true);
				_c._texLargePlus.gameObject.SetActive(false);
				
				UtilForNGUI.SetTexture2(_c._texLargeStar, "Sprite/icon_group/icon_star/common_icon_star_gold_6");
			}
			else // 6성
			{
				_c._goSmall.SetActive(true);
				_c._goLarge.SetActive(false);
				
				for (int i = 0; i < _c._lstTexSmallStar.Count; ++i)
				{
					if (i < (int)character_grade_type + 2)
					{
						_c._lstTexSmallStar[i].gameObject.SetActive(true);
						UtilForNGUI.SetTexture2(_c._lstTexSmallStar[i], "Sprite/icon_group/icon_star/common_icon_star_6");
					}
					else
					{
						_c._lstTexSmallStar[i].gameObject.SetActive(false);
					}
				}
				
				_c._gridSmallStar.Reposition();
			}
		}
	}
	
	void SetSkillCardStar(int grade)
	{

	}
	
	void SetDiceStar(int grade)
	{

	}
	
	void SetGoodsStar(int grade)
	{

	}
	
	void Refresh(Define.ITEM_TYPE type, int grade)
	{
	}

	public void SetActiveBackground(bool flag)
	{
		// Before the first Initialize, or when the cached background reference is null, this does
		// nothing.
		if (_c._goBackground != null)
			_c._goBackground.SetActive(flag);
	}
}
