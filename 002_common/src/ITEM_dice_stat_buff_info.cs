/*
 * Shows a stat buff's grade and stat text, plus an optional countdown, only while the current time
 * is inside the buff's start–end window. SetInfo finds the child widgets, stacks their depths
 * above the given panel depth and picks the first visibility. LateUpdate then follows
 * CheckBuffState: it waits for the start, shows once, then either counts down each frame or hides
 * at the end. In the game scene, times are compared against the room start time, so checking stops
 * right after the first show.
 */
using GodLib;
using UnityEngine;

public class ITEM_dice_stat_buff_info : MonoBehaviour
{
    /// <summary>
    /// NEED_CHECK waits for the start time, SHOW means already shown and counting down, and DONE
    /// stops LateUpdate work.
    /// </summary>
    enum CheckBuffState
    {
        NEED_CHECK,
        SHOW,
        DONE
    };

    GameObject _go_bg;
    UILabel _ui_label_stat;
    UILabel _ui_label_grade;
    UILabel _ui_label_time;

    EVENT_GRADE_STAT_BUFF_INFO _dice_stat_buff_info;
    bool _show_remain_time = false;
    CheckBuffState _need_check_buff_state = CheckBuffState.DONE;

    public void SetInfo(EVENT_GRADE_STAT_BUFF_INFO dice_stat_buff_info, int depth, bool show_remain_time)
    {
        _dice_stat_buff_info = dice_stat_buff_info;
        _show_remain_time = show_remain_time;

        UIPanel stat_buff_panel = util.GetComponent<UIPanel>(gameObject);
        stat_buff_panel.depth = depth;
        
        _go_bg = util.Find(gameObject, "bg");
        UISprite bg_sprite = _go_bg.GetComponent<UISprite>();
        // Depths stack above the panel: background +1, text labels +2, time label +3.
        bg_sprite.depth = depth + 1;
        
        _ui_label_stat     = util.GetComponent<UILabel>(gameObject, "label_stat");
        _ui_label_grade = util.GetComponent<UILabel>(gameObject, "label");
        _ui_label_time = util.GetComponent<UILabel>(gameObject, "label_date");

        int grade = dice_stat_buff_info.grade;
        int stat_value = dice_stat_buff_info.stat_value;
        string stat_key_1 = dice_stat_buff_info.stat_string_key_1;
        string stat_key_2 = dice_stat_buff_info.stat_string_key_2;

        // The localized string for each key is a format with {0} filled by the grade or the stat
        // value.
        string gradeText = string.Format(StringManager.Instance().GetString(stat_key_1), grade);
        this._ui_label_grade.text = gradeText;
        this._ui_label_grade.depth = depth + 2;

        string statText = string.Format(StringManager.Instance().GetString(stat_key_2), stat_value);
        this._ui_label_stat.text = statText;
        this._ui_label_stat.depth = depth + 2;

        this._ui_label_time.depth = depth + 3;
        this._ui_label_time.gameObject.SetActive(_show_remain_time);

        _need_check_buff_state = CheckBuffState.DONE;

        // A buff that has not ended is shown now only if it has started, and LateUpdate keeps
        // watching; an ended buff stays hidden and DONE.
        if (IsEndBuff() == false)
        {
            Show(IsStartBuff());
            _need_check_buff_state = CheckBuffState.NEED_CHECK;
        }
        else
            Show(false);
    }

    bool IsEndBuff()
    {
        long currentTime = TimeManager.GetCurrntUTCTime();
        // Inside a game, the fixed room start time replaces the clock, so a result does not change
        // during a match.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
            currentTime = GameGlobal.Instance().RoomInfo.roomStartTime;

        long endTime = TimeManager.ToUTCTime(_dice_stat_buff_info.end_time);

        // The end time is inclusive; the buff still counts as active at exactly endTime.
        if (currentTime <= endTime)
            return false;

        return true;
    }

    bool IsStartBuff()
    {
        long currentTime = TimeManager.GetCurrntUTCTime();
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
            currentTime = GameGlobal.Instance().RoomInfo.roomStartTime;

        long startTime = TimeManager.ToUTCTime(_dice_stat_buff_info.start_time);

        // The start time is inclusive as well.
        if (currentTime < startTime)
            return false;

        return true;
    }

    void UpdateTime()
    {
        // Always uses the live clock, not the room time; LateUpdate only calls it outside the game
        // scene.
        long currentTime = TimeManager.GetCurrntUTCTime();

        long endTime = TimeManager.ToUTCTime(_dice_stat_buff_info.end_time);

        string color_string_key = _dice_stat_buff_info.color_string_key;

        string remain_time_string = string.Empty;

        long remain_time = endTime - currentTime;

        // Zero or negative time left hides the whole item.
        if (remain_time <= 0)
        {
            Show(false);
            return;
        }
        else if (remain_time > (86400)) //1일일 경우 1일 남음으로 표시
        {
            remain_time_string = string.Format("[{0}]{1}[-]", color_string_key, StringManager.Instance().TimeToStrDay(remain_time, "SKILL_EVENT_TIME"));
        }
        else
        {
            string day_string = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(remain_time));
            remain_time_string = string.Format("[{0}]{1}[-]", color_string_key, day_string);
        }

        _ui_label_time.text = remain_time_string;
    }

    void Show(bool show)
    {
        _go_bg.SetActive(show);
        _ui_label_stat.gameObject.SetActive(show);
        _ui_label_grade.gameObject.SetActive(show);
        
        // The time label only follows show when the countdown was requested; otherwise it is kept
        // hidden.
        if (_show_remain_time)
            _ui_label_time.gameObject.SetActive(show);
        else
            _ui_label_time.gameObject.SetActive(_show_remain_time);
    }

    void LateUpdate()
    {
        if (_need_check_buff_state == CheckBuffState.DONE)
            return;

        // Before the start time, nothing changes and the state stays as it is.
        if (IsStartBuff() == false) return;

        if (_need_check_buff_state == CheckBuffState.NEED_CHECK)
        {
            Show(true);
            _need_check_buff_state = CheckBuffState.SHOW;
        }

        if (IsEndBuff())
        {
            Show(false);
            _need_check_buff_state = CheckBuffState.DONE;
        }
        else if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
        {
            _need_check_buff_state = CheckBuffState.DONE;
        }
        else
            UpdateTime();
    }
}
