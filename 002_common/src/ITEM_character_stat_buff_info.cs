/*
 * Shows one character stat buff as a label with an optional remaining-time label. SetInfo fills
 * the text and starts a small state machine. LateUpdate then shows the buff when it starts,
 * refreshes the countdown and hides it at the end time. Inside the game scene, start and end are
 * judged against the room start time instead of the clock, so the check settles once.
 */
using UnityEngine;

public class ITEM_character_stat_buff_info : MonoBehaviour
{
    private GameObject _go_bg;
    private UILabel _ui_label_stat;
    private UILabel _ui_label_time;
    private EVENT_CHARACTER_STAT_BUFF_INFO _character_stat_buff_info;
		
	/// <summary>
	/// NEED_CHECK waits for the start, SHOW counts down, and DONE stops LateUpdate from doing
	/// anything.
	/// </summary>
	private enum CheckBuffState { NEED_CHECK, SHOW, DONE };
	private CheckBuffState _need_check_buff_state = CheckBuffState.DONE;
    private bool _show_remain_time = false;
    
	public void SetInfo(EVENT_CHARACTER_STAT_BUFF_INFO character_stat_buff_info, int depth, bool show_remain_time)		
	{		
        _character_stat_buff_info = character_stat_buff_info;
        _show_remain_time = show_remain_time;
		
        // The children are looked up again on every SetInfo call, not cached once.
        _go_bg = util.Find(gameObject, "bg");
        _ui_label_stat = util.GetComponent<UILabel>(gameObject, "label_stat");
        _ui_label_time = util.GetComponent<UILabel>(gameObject, "label_date");
        
        int stat_val = character_stat_buff_info.stat_value;
        string stat_key = character_stat_buff_info.stat_string_key;
        string stat_str = string.Format(StringManager.Instance().GetString(stat_key), stat_val);
        _ui_label_stat.text = stat_str;
        
        // The labels are drawn at depth + 1 and depth + 2 so they sit above a background at the
        // given depth.
        _ui_label_stat.depth = depth + 1;
        _ui_label_time.depth = depth + 2;

        _ui_label_time.gameObject.SetActive(_show_remain_time);

		_need_check_buff_state = CheckBuffState.DONE;
		if (!IsEndBuff())
		{
			// A buff that has not ended is shown only if it has already started; otherwise it
			// stays hidden until LateUpdate sees the start time.
			Show (IsStartBuff());	
			_need_check_buff_state = CheckBuffState.NEED_CHECK;
		}
		else
		{
			Show (false);
		}
	}
		
	private bool IsEndBuff()
	{
		long cur_time = TimeManager.GetCurrntUTCTime();
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
		    cur_time = GameGlobal.Instance().RoomInfo.roomStartTime;
		}
		
        long end_time = TimeManager.ToUTCTime(_character_stat_buff_info.end_time);
        // The end time is inclusive, so the buff still counts as active at exactly end_time.
        if (cur_time <= end_time)
        {
        	return false;
       	}
       	return true;
	}
	
	private bool IsStartBuff()
	{
		long cur_time = TimeManager.GetCurrntUTCTime();
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{	
			cur_time = GameGlobal.Instance().RoomInfo.roomStartTime;
		}

        long start_time = TimeManager.ToUTCTime(_character_stat_buff_info.start_time);
        // Starts at exactly start_time; earlier than that it counts as not started.
        if (cur_time < start_time)
        {
        	return false;
       	}
       	return true;
	}
	
	private void UpdateTime()
	{
		// The clock is used even in the game scene, unlike IsStartBuff and IsEndBuff; LateUpdate
		// only calls this outside that scene.
		long cur_time = TimeManager.GetCurrntUTCTime();
		long end_time = TimeManager.ToUTCTime(_character_stat_buff_info.end_time);
       	
        string time_str_key = _character_stat_buff_info.time_string_key;
        string end_date_text = string.Empty;
        long disappear_time = end_time - cur_time;
        
        if (disappear_time > 0)
        {
	        // Above TimeManager.DAY_SEC the text is given in days; otherwise it is given as hours,
	        // minutes and seconds in the SKILL_EVENT_TIME_HOUR string. Either way it is wrapped in
	        // NGUI bracket markup, with time_string_key as the opening tag and [-] closing it.
	        if (disappear_time > TimeManager.DAY_SEC)
	        {
	            end_date_text = string.Format("[{0}]{1}[-]", time_str_key, StringManager.Instance().TimeToStrDay(disappear_time));
	        }
	        else
	        {
	            string hour_text = string.Format(StringManager.Instance().GetString("SKILL_EVENT_TIME_HOUR"), StringManager.Instance().TimeToStrHMS(disappear_time));
	            end_date_text = string.Format("[{0}]{1}[-]", time_str_key, hour_text);
	        }
	        _ui_label_time.text = end_date_text;
	    }
	    else
	    {
	    	Show(false);
	    }
	}
		    
    private void Show(bool show)
    {
    	_go_bg.SetActive(show);
        //기존에 _uiStat을 Active 처리했던 거 view_character_info_list 관련 wrapper list 처리 하다가 안됨.
        _ui_label_stat.gameObject.SetActive(show);
        // The time label follows show only when show_remain_time was requested; otherwise it is
        // always off.
        if (_show_remain_time)
        {
            _ui_label_time.gameObject.SetActive(show);
        }
        else
        {
            _ui_label_time.gameObject.SetActive(_show_remain_time);
        }
    }

	void LateUpdate()
	{
		if (_need_check_buff_state == CheckBuffState.DONE)
		{
			return;
		}
		
		if (!IsStartBuff())
    	{
    		return;	
    	}
    	
		if (_need_check_buff_state == CheckBuffState.NEED_CHECK)
		{
			Show(true);
			_need_check_buff_state = CheckBuffState.SHOW;
		}
		
		// In the game scene the state becomes DONE right after the first showing, because the room
		// start time never changes and the result cannot change.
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
		{
			UpdateTime();
		}
	}
}
