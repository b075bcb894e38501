/*
 * Plays a queue of interleague rank-change announcements. QueueMsg adds a DATA entry and starts
 * playback if nothing is running. Co_Direction fills two ITEM_interleague_popup_changed panels
 * with previous values, plays a rank-change animation, and swaps in current values when the
 * animation's first event fires. When one message finishes, the next queued one plays; after the
 * last one the popup closes itself. Initialize must run before any message is queued, because the
 * panel references come from it.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using common.dto;

public class POPUP_interleague_popup_rank_changed : POPUP_Base
{
	/// <summary>
	/// When _isMyNationChange is false, the compare* fields fill the first panel and the prev/cur
	/// fields fill the second. When it is true, the prev/cur fields fill the first panel and the
	/// compare* fields are not read.
	/// </summary>
	public class DATA
	{
		public bool _isMyNationChange;

		public interleague_nation_ranking comparePrevNation;
		public interleague_nation_ranking compareCurNation;

		public interleague_nation_ranking prevNation;
		public interleague_nation_ranking curNation;

		public interleague_user_ranking comparePrevUser;
		public interleague_user_ranking compareCurUser;

		public interleague_user_ranking prevUser;
		public interleague_user_ranking curUser;
	}

	private Queue<DATA> _queueMsg = new Queue<DATA>();
	private bool _isPlaying = false;

	private ITEM_interleague_popup_changed _item1;
	private ITEM_interleague_popup_changed _item2;

	private void InitComponent()
	{
		PrefabInstance pi1 = util.GetComponent<PrefabInstance>(gameObject, "Anchor/pivot/INTERLEAGUE_POPUP_RANK_CHANGED_ITEM_1");
		pi1.Initialize();
		_item1 = util.GetOrAddComponent<ITEM_interleague_popup_changed>(pi1.Instance);

		PrefabInstance pi2 = util.GetComponent<PrefabInstance>(gameObject, "Anchor/pivot/INTERLEAGUE_POPUP_RANK_CHANGED_ITEM_2");
		pi2.Initialize();
		_item2 = util.GetOrAddComponent<ITEM_interleague_popup_changed>(pi2.Instance);
	}
	#region Override
	public override void Initialize()
	{
		base.Initialize();
		InitComponent();
	}
	#endregion Override

	public void QueueMsg(DATA data)
	{
		_queueMsg.Enqueue(data);

		// StartCoroutine runs Co_Direction up to its first yield at once, so _isPlaying is already
		// true when this returns and later messages wait in the queue.
		if (!_isPlaying)
		{
			DATA data2 = _queueMsg.Dequeue();
			Play(data2);
		}
	}

	private void Play(DATA msg)
	{
		// Turning the object off and back on stops any coroutine still running on it before the
		// new one starts.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
		StartCoroutine(Co_Direction(msg));
	}

	private IEnumerator Co_Direction(DATA data)
	{
		_isPlaying = true;

		_item1.gameObject.SetActive(false);
		_item2.gameObject.SetActive(false);
		_item1.gameObject.SetActive(true);
		_item2.gameObject.SetActive(true);
		Animation ani = util.GetComponent<Animation>(gameObject);
		CommonAniEventHandler eh = util.GetComponent<CommonAniEventHandler>(gameObject);
		eh._cbEvent1 = () =>
		{
			SetCurData(data);
		};

		ani.Stop();
		ani.Rewind();

		SetPrevData(data);

		// A risen rank picks variant 2_1 for own-nation changes, and anything else picks 2_2.
		// Other nations play the same clip either way.
		if (util.IsHigherRankThan(data.curNation.rank, data.prevNation.rank))
		{
			if (data._isMyNationChange)
				yield return StartCoroutine(util.WaitAnimation(ani, "interleague_popup_rank_change_2_1"));
			else
				yield return StartCoroutine(util.WaitAnimation(ani, "interleague_popup_rank_change_1"));
		}
		else
		{
			if (data._isMyNationChange)
				yield return StartCoroutine(util.WaitAnimation(ani, "interleague_popup_rank_change_2_2"));
			else
				yield return StartCoroutine(util.WaitAnimation(ani, "interleague_popup_rank_change_1"));
		}

		_isPlaying = false;
		
		if (_queueMsg.Count > 0)
		{
			Play(_queueMsg.Dequeue());
			yield break;
		}

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

    private void SetPrevData(DATA data)
    {
		if (data._isMyNationChange)
		{
            _item1.Initialize(ITEM_interleague_popup_changed.TYPE.ALL_NATION, data.prevNation, data.prevUser);
			_item2.Initialize(ITEM_interleague_popup_changed.TYPE.ALL_NATION, data.prevNation, data.prevUser);
		}
		else
		{
			_item1.Initialize(ITEM_interleague_popup_changed.TYPE.ALL_NATION, data.comparePrevNation, data.comparePrevUser);
			_item2.Initialize(ITEM_interleague_popup_changed.TYPE.ALL_NATION, data.prevNation, data.prevUser);
		}
    }

	private void SetCurData(DATA data)
    {
		if (data._isMyNationChange)
			_item1.Initialize(ITEM_interleague_popup_changed.TYPE.ALL_NATION, data.curNation, data.curUser);
		else
		{
			_item1.Initialize(ITEM_interleague_popup_changed.TYPE.ALL_NATION, data.compareCurNation, data.compareCurUser);
			_item2.Initialize(ITEM_interleague_popup_changed.TYPE.ALL_NATION, data.curNation, data.curUser);
		}
    }
}
