/*
 * Runs one season button in the skill-card book. It labels itself with its season, lights up when
 * that season is current, and on click tells the book popup to switch to that season and refresh.
 */
using UnityEngine;

public class Skillcard_popup_book_SeasonBtn : MonoBehaviour
{
    public string _season;
    GameObject _parent;
    POPUP_skillcard_popup_book temp;
    GameObject _goOn;
    GameObject _goOff;

    //button season
    public void InitBtnComponent()
    {
        _goOn = util.Find(this.gameObject, "on");
        _goOff = util.Find(this.gameObject, "off");
        // _season must be set before this call, because both labels are formatted from it.
        util.GetComponent<UILabel>(_goOn).text = StringManager.Instance().Format("s3033", _season);
        util.GetComponent<UILabel>(_goOff).text = StringManager.Instance().Format("s3033", _season);
        UIEventListener.Get(this.gameObject).onClick = OnButton_btn_Season;

        // Finds the book popup by name among the ancestors and caches it, so later clicks call it
        // directly.
        _parent = util.FindParentRecursive(this.transform, "SKILLCARD_POPUP_BOOK", true).gameObject;

        temp = _parent.GetComponent<POPUP_skillcard_popup_book>();
    }

    public void LightLabel(string season)
    {
        // Only the button whose _season equals the given season shows its on state. All other
        // buttons show off.
        if (season == _season)
        {
            _goOff.SetActive(false);
            _goOn.SetActive(true);
        }
        else
        {
            _goOff.SetActive(true);
            _goOn.SetActive(false);
        }
    }

    void OnButton_btn_Season(GameObject goBtn)
    {
        temp.SetCurrentSkillCardBookList( _season );
        temp.Refresh(_season);
    }
}
