/*
 * Shows a season-opening popup for the player's ladder grade. On initialization it fills the title
 * from the current ladder title info, builds a description from the previous and current grade,
 * and plays the grade badge's entrance animation. It also writes the current week rank name into
 * PlayerPrefs. Backdrop taps go to OnButton_btn_touch, which is guarded by the _opening and
 * _closing flags and starts CoClose at most once. CoClose waits a second, then closes this popup
 * and opens the rank popup through PopupManager.
 */
using UnityEngine;
using System.Collections;

public class POPUP_common_popup_genius_open : POPUP_Base
{
    private Comp _c = new Comp();
    /// <summary>
    /// CoOpen clears _opening, and until then taps are ignored. _closing makes the close sequence
    /// start only once, so repeated taps during the one-second wait queue no extra close-and-show
    /// calls.
    /// </summary>
    private bool _opening = true;
    private bool _closing = false;

    private class Comp
    {
        public UILabel _lblTitle;
        public UILabel _lblDesc;
        public UIDefine.LadderGradeImage _ladderGrade = new UIDefine.LadderGradeImage();
    }

    void InitComponent()
    {
        _c._lblTitle = util.GetComponent<UILabel>(gameObject, "title/lb_title");
        _c._lblDesc = util.GetComponent<UILabel>(gameObject, "desc/lb_desc");

        _c._ladderGrade.Initialize(util.Find(gameObject, "ranking_grade"));

        // Backdrop taps reach this popup only through this callback on POPUP_Base. It is the only
        // input handler wired in this class.
        _cbClickBackBoard = OnButton_btn_touch;

        UITexture _uitextureBackBoard = util.GetComponent<UITexture>(gameObject, "back_board/Sprite");
        _uitextureBackBoard.alpha = 0.01f;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
        SetInfo();

        StartCoroutine(CoOpen());
        // Converts the stored week rank name bytes to a string and records it under the
        // season-open key, so code that later reads that key sees the week this popup was shown
        // for.
        string restult = Utility.ByteToString(GameGlobal.Instance().gameRecordInfo.weekRankName, -1);
        PlayerPrefs.SetString(PlayerPrefsKey.SEASON_OPEN_SHOW_WEEK_RANK_NAME, restult);
    }

    private void SetInfo()
    {
        // 타이틀
        RankSeasonTitleInfo rankTitleInfo = DataManager.instance.GetCurrentLadderTitleInfo();
        // Without title info, the title label keeps whatever text the prefab had.
        if (rankTitleInfo != null)
        {
            string title = StringManager.Instance().GetString(rankTitleInfo.name_index);
            // The localized title name and league number are formatted into s2691, and that result
            // is then wrapped by s2690.
            string description = StringManager.Instance().GetSpecialString("s2691", title, rankTitleInfo.league_num);
            _c._lblTitle.text = StringManager.Instance().GetSpecialString("s2690", description);
        }

        // 설명
        Define.RANK_LADDER_GROUP_GRADE beforeGrade = (Define.RANK_LADDER_GROUP_GRADE)GameGlobal.Instance().gameRecordInfo.ladder_reward_grade;
        Define.RANK_LADDER_GROUP_GRADE currentGrade = (Define.RANK_LADDER_GROUP_GRADE)GameGlobal.Instance().gameRecordInfo.ladder_grade;
        // A current grade value larger than the previous reward grade counts as a drop, but only
        // when a previous grade exists. For example, before 2 and current 4 gives isLose and
        // Group_Ranking_Set_1, while a previous grade of NONE always gives Set_2.
        bool isLose = beforeGrade != Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_NONE && beforeGrade < currentGrade;
        string indexName = isLose ? "Group_Ranking_Set_1" : "Group_Ranking_Set_2";

        string gradeString = StringManager.Instance().GetString(GetLadderGradeStringIndex(currentGrade));
        string nickName = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName);
        _c._lblDesc.text = StringManager.Instance().GetSpecialString2(indexName, nickName, gradeString);

        // Refreshes the parent panel after the label text changes.
        GetComponentInParent<UIPanel>().Refresh();

        util.StartSingleCoroutine(this, Co_PlayGradeAnimation());
    }

    private IEnumerator Co_PlayGradeAnimation()
    {
        int beforeGrade = GameGlobal.Instance().gameRecordInfo.ladder_reward_grade;
        int currentGrade = GameGlobal.Instance().gameRecordInfo.ladder_grade;

        string inAnimationName = "user_grade_in";

        // Uses the same ordering as the description: a smaller value than before plays the up
        // variant. For example, before 4 and current 2 plays user_grade_up_in, while before 2 and
        // current 4, or equal grades, play user_grade_in.
        if (beforeGrade > currentGrade)
        {
            inAnimationName = "user_grade_up_in";
        }
	
        _c._ladderGrade.Set((Define.RANK_LADDER_GROUP_GRADE)currentGrade);

        Animation ani = util.GetComponent<Animation>(_c._ladderGrade._goCurGrade);
        // Waits for the entrance clip to finish before switching to the idle clip.
        yield return StartCoroutine(util.WaitAnimation(ani, inAnimationName));
        ani.Play("user_grade_idle");
    }

    private string GetLadderGradeStringIndex(Define.RANK_LADDER_GROUP_GRADE grade)
    {
        // Maps each named grade to its string key, from group_grade_1 for challenger down to
        // group_grade_7 for bronze. Any other value, NONE included, falls back to group_grade_8.
        switch (grade)
        {
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER: return "group_grade_1";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_MASTER: return "group_grade_2";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_DIAMOND: return "group_grade_3";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_PLATINUM: return "group_grade_4";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_GOLD: return "group_grade_5";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_SILVER: return "group_grade_6";
            case Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BRONZE: return "group_grade_7";
            default: return "group_grade_8";
        }
    }

    IEnumerator CoOpen()
    {
        _opening = false;
        yield return new WaitForSeconds(1f);
    }

    IEnumerator CoClose()
    {
        _closing = true;

        yield return new WaitForSeconds(1.0f);

        PopupInfo info = new PopupInfo();
        info.popupType = PopupManager.POPUPTYPE.RANK;

        // Closes this popup and shows the rank popup in one call, passing this popup's info and
        // GameObject.
        PopupManager.CloseAndShowPopupEx(_PopupInfo, gameObject, info, null);
    }

    void OnButton_btn_touch(GameObject go)
    {
        if (_opening)
        {
            return;
        }

        if(_closing)
        {
            return;
        }

        StartCoroutine(CoClose());
    }
}
