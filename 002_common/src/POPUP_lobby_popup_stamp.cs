/*
 * Shows a monthly stamp board with one cell per day of the current month, a countdown to the month
 * reset, and a check button that claims today's stamp. Initialize builds the cells, then shows the
 * check collider only when a day has passed since the last stamp. The check sends a use-stamp
 * request, and PlayStamp animates the given day and asks for the mail list again. When the
 * countdown reaches zero, the coroutine advances the local month data and closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//-----------------------------------------------------------------------
// POPUP_lobby_popup_stamp
//-----------------------------------------------------------------------
public class POPUP_lobby_popup_stamp : POPUP_Base
{
	private UIGrid _grid;
	private GameObject _prefab;
	private UILabel _lblTime;
	private GameObject _goCheckCollider;

	/// <summary>
	/// Day cells keyed by zero-based day index.
	/// </summary>
	private Dictionary<int, ITEM_month_stamp> _dicItemMonthStamp = new Dictionary<int, ITEM_month_stamp>();
	/// <summary>
	/// Replaced by the month's list count in MakeItemList; it caps the stamps that can be claimed.
	/// </summary>
	private int _maxStampCount = 24;

	//-----------------------------------------------------------------------
	// Initialize
	//-----------------------------------------------------------------------
    public override void Initialize()
	{
		base.Initialize();

		this.InitComponent();

		this.MakeItemList();

		this.SetCheckCollider(this.CanReceive());

		_grid.Reposition();

		UIEventListener.Get(_goCheckCollider).onClick = this.OnButton_Check;
		UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = this.OnButton_btn_close;

		this._cbClickBackBoard = this.OnButton_btn_close;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0, null);
	}

	//-----------------------------------------------------------------------
	// Init Component
	//-----------------------------------------------------------------------
	private void InitComponent()
	{
		_prefab = ResourceManager.Load("Prefab/ITEM_MONTH_STAMP") as GameObject;

		_lblTime = util.GetComponent<UILabel>(gameObject, "time/Label");
		_grid = util.GetComponent<UIGrid>(gameObject, "DayGrid");
		_goCheckCollider = util.Find(gameObject, "Check");

		// Started before the cells are built; the timer waits one frame before its first update.
		this.StartCoroutine(this.CoTimer());
	}

	//-----------------------------------------------------------------------
	// MakeItemList
	//-----------------------------------------------------------------------
	private void MakeItemList()
	{
		// One cell per entry in the current month's stamp list.
		_maxStampCount = DataManager.instance.GetMonthStampListCount(GameGlobal.Instance().monthStampInfo.month);
		for (int i = 0; i < _maxStampCount; ++i)
		{
			this.MakeItemStampDay(i);
		}
	}

	private void SetCheckCollider(bool flag)
	{
		this._goCheckCollider.SetActive(flag);
	}

	//-----------------------------------------------------------------------
	// MakeItemStampDay
	//-----------------------------------------------------------------------
	private void MakeItemStampDay(int dayIndex)
	{
        GameObject go = GameObject.Instantiate(_prefab);
		// Setting the parent makes the grid's Reposition in Initialize lay the cell out.
		go.transform.parent = _grid.transform;

		var item = go.AddComponent<ITEM_month_stamp>();
		item.Initialize(GameGlobal.Instance().monthStampInfo.month, dayIndex);

		// Dictionary Add throws on a duplicate key, so each day index may be built only once.
		_dicItemMonthStamp.Add(dayIndex, item);
	}

	//-----------------------------------------------------------------------
	// PlayStamp
	//-----------------------------------------------------------------------
	public void PlayStamp(int day)
	{
		// Days are 1-based while keys are 0-based: day 1 plays cell 0, and days with no cell are
		// ignored.
		int idx = day - 1;

		if (!_dicItemMonthStamp.ContainsKey(idx))
			return;

		_dicItemMonthStamp[idx].PlayStamp();
		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/FX_Stamp" });

		// 메일 리스트 다시 받기.

		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
	}

	//-----------------------------------------------------------------------
	// Co_Timer
	//-----------------------------------------------------------------------
	private IEnumerator<YieldInstruction> CoTimer()
	{
		yield return null;

		while (true)
		{
			long remainTime = GameGlobal.Instance().monthStampInfo.resetMonthTime - TimeManager.GetCurrntUTCTime();
			string remainString = StringManager.Instance().TimeToStr(remainTime, true);
			_lblTime.text = StringManager.Instance().GetSpecialString("LOBBY_DAYPASS_REMAIN_TIME", remainString);

			// When the reset time passes, the month advances locally and the stamp count resets
			// before the popup closes.
			if (remainTime <= 0L)
			{
				// 2592000는 30일
				GameGlobal.Instance().monthStampInfo.month++;
				// Keeps the month in 0–11: 11 becomes 12, then wraps to 0.
				GameGlobal.Instance().monthStampInfo.month %= 12;
				GameGlobal.Instance().monthStampInfo.stampCount = 0;
				GameGlobal.Instance().monthStampInfo.resetMonthTime = TimeManager.GetCurrntUTCTime() + 2592000;

				this.OnButton_btn_close(null);
				yield break;
			}

			yield return new WaitForSeconds(1f);
		}
	}

	private void Close()
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	//-----------------------------------------------------------------------
	// OnButton_btn_close
	//-----------------------------------------------------------------------
	public void OnButton_btn_close(GameObject btnobj)
	{
		this.Close();
	}

	//-----------------------------------------------------------------------
	// CanReceive
	//-----------------------------------------------------------------------
    private bool CanReceive()
	{
		// Stamping is allowed once a day has passed since the last stamp time.
		return TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.stampTime);
	}

	//-----------------------------------------------------------------------
	// OnButton_Check
	//-----------------------------------------------------------------------
	public void OnButton_Check(GameObject btnobj)
	{
		if (this.CanReceive())
		{
			// When every stamp for the month is already claimed, the check just closes the popup.
			if (GameGlobal.Instance().monthStampInfo.stampCount >= _maxStampCount)
			{
				this.Close();
				return;
			}

			NetworkProcess.Instance().Send_CG_USE_MONTH_STAMP();
			// Hiding the collider right after sending stops a second request for the same day.
			this.SetCheckCollider(false);
		}
		else
		{
			this.Close();
		}
	}
}
