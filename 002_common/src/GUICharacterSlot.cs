/*
 * Fills a character slot. Initialize stores the character, looks up the star, level and portrait
 * children by path, writes the level and portrait, and shows the grade stars. Grades 5 and 4 each
 * have their own star object; any other grade uses a grid of three single stars.
 */
using UnityEngine;

public class GUICharacterSlot : MonoBehaviour {

	Character _character;

    GameObject  _goStar5;
    GameObject  _goStar4;
    UIGrid      _gridStar3;

    UILabel     _lblLevel;

	UISprite    _spPortrait;
	
	void InitComponent()
    {
        _goStar5 = util.Find(gameObject, "star_info/5star");
        _goStar4 = util.Find(gameObject, "star_info/4star");
        _gridStar3 = util.GetComponent<UIGrid>(gameObject, "star_info/3star");

        _lblLevel = util.GetComponent<UILabel>(gameObject, "name_level/Lv/level");

        _spPortrait = util.GetComponent<UISprite>(gameObject, "img_character");

    }

    public void Initialize(Character character)
    {
        _character = character;

        InitComponent();

        SetMainInfo();

        SetGrade();
    }

    void SetMainInfo()
    {
        _lblLevel.text = _character._level.ToString();

        UtilForNGUI.SetSprite(_spPortrait, _character.charaterInfo.largeportraitName);
    }

    void SetGrade()
    {
        // All star groups are hidden first so only the one for the current grade stays visible.
        _goStar5.SetActive(false);
        _goStar4.SetActive(false);
        _gridStar3.gameObject.SetActive(false);

        if (_character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_5)
        {
            _goStar5.SetActive(true);
        }
        else if (_character.grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_4)
        {
            _goStar4.SetActive(true);
        }
        else
        {
            _gridStar3.gameObject.SetActive(true);

            for (int i = 0; i < 3; i++)
            {
                Transform trChild = _gridStar3.GetChild(i);

                if (trChild == null)
                    break;

                // A child is shown when the grade's integer value is greater than its index, so a
                // value of 2 shows the first two stars.
                trChild.gameObject.SetActive(
                    ((int)_character.grade) > i
                    );
            }

            _gridStar3.Reposition();
        }
    }
}
