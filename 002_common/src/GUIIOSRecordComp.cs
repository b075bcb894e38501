/*
 * Drives an on-screen record control for UnityReplayKit by polling a shared state value on the
 * kit's singleton. ShowUI shows or hides the panel, clears the kit's callbacks, matches the button
 * animation to whether a recording is already running, and restarts UpdateState. UpdateState turns
 * each request state into a kit call, registers callbacks that move the state on, and parks it in
 * a wait state. CoRecordTime counts recorded seconds into ElapsedRecordTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using Rarebyte.REK;

public class GUIIOSRecordComp : MonoBehaviour
{
	Animation	_aniComp;

	//-----------------------------------------------------------------------
	public GUIIOSRecordComp()
	{
	}
	//-----------------------------------------------------------------------
	void Awake()
	{
		_aniComp = util.GetComponent<Animation>(gameObject, "AnchorBottomRight/Panel/record");

		GameObject btnRecord = util.Find(gameObject, "AnchorBottomRight/Panel/record/btn_record");
		UIEventListener.Get(btnRecord).onClick = OnButton_btn_record;
	}
	void OnButton_btn_record(GameObject go)
	{
	}
	IEnumerator UpdateState()
	{
		while (true)
		{
			// A record request registers the start callbacks, calls StartRecording and parks the
			// state in WAIT_RECORD, so the next frame's poll does not start again; the callbacks
			// later move it to DO_RECORD or back to NONE.
			if (UnityReplayKit.Instance.State == UnityReplayKit.STATE.REQ_RECORD)
			{
				UnityReplayKit.Instance.PreStart = () =>
				{
					MLog.Log("PreStart");
				};
				UnityReplayKit.Instance.Started = () =>
				{
					MLog.Log("Started");
					UnityReplayKit.Instance.State = UnityReplayKit.STATE.DO_RECORD;

					_aniComp.Play("record_on");
					_aniComp.PlayQueued("record_idle", QueueMode.CompleteOthers);

					// The timer restarts from zero on every successful start. Stopping before
					// starting keeps a single CoRecordTime running, and the string overloads are
					// required because Unity only stops by name the coroutines that were started
					// by name.
					UnityReplayKit.Instance.ElapsedRecordTime = 0;
					StopCoroutine("CoRecordTime");
					StartCoroutine("CoRecordTime");
				};
				UnityReplayKit.Instance.StartFailed = (UnityReplayKit.ReplayKitError error) =>
				{
					MLog.Log("StartFailed: " + error);
					UnityReplayKit.Instance.State = UnityReplayKit.STATE.NONE;
				};
				UnityReplayKit.Instance.StartRecording();
				UnityReplayKit.Instance.State = UnityReplayKit.STATE.WAIT_RECORD;
			}
			else if (UnityReplayKit.Instance.State == UnityReplayKit.STATE.REQ_STOP)
			{
				// A stop request with nothing recording falls back to NONE; otherwise Stopped
				// moves the state to REQ_PREVIEW, which the next branch handles.
				if (UnityReplayKit.Instance.IsRecording)
				{
					UnityReplayKit.Instance.PreStop = () =>
					{
						MLog.Log("PreStop");
						StopCoroutine("CoRecordTime");
					};
					UnityReplayKit.Instance.StopFailed = (UnityReplayKit.ReplayKitError error) =>
					{
						MLog.Log("StopFailed: " + error);
						UnityReplayKit.Instance.State = UnityReplayKit.STATE.NONE;
					};
					UnityReplayKit.Instance.Stopped = () =>
					{
						MLog.Log("Stopped");
						UnityReplayKit.Instance.State = UnityReplayKit.STATE.REQ_PREVIEW;
					};

					_aniComp.Play("record_off");

					UnityReplayKit.Instance.StopRecording();
					UnityReplayKit.Instance.State = UnityReplayKit.STATE.WAIT_STOP;
				}
				else
					UnityReplayKit.Instance.State = UnityReplayKit.STATE.NONE;
			}
			else if (UnityReplayKit.Instance.State == UnityReplayKit.STATE.REQ_PREVIEW)
			{
				// A preview is only shown once recording has ended; finishing or discarding it
				// returns the state to NONE.
				if (UnityReplayKit.Instance.IsRecording)
				{
					UnityReplayKit.Instance.State = UnityReplayKit.STATE.NONE;
				}
				else
				{
					UnityReplayKit.Instance.PreShowPreview = () =>
					{
						MLog.Log("PreShowPreview");
					};
					UnityReplayKit.Instance.PreviewCompleted = () =>
					{
						MLog.Log("PreviewCompleted");
						UnityReplayKit.Instance.State = UnityReplayKit.STATE.NONE;
					};
					UnityReplayKit.Instance.PreDiscard = () =>
					{
						MLog.Log("PreDiscard");
						UnityReplayKit.Instance.State = UnityReplayKit.STATE.NONE;
					};

					UnityReplayKit.Instance.ShowPreview();
					UnityReplayKit.Instance.State = UnityReplayKit.STATE.WAIT_PREVIEW;
				}
			}

			yield return null;
		}
	}
	public void ShowUI(bool show)
	{
		if(!UnityReplayKit.Instance.IsReplayKitAvailable)
		{
			show = false;
			PlayerPrefs.SetInt("IOS_RECORD", 0);
		}

		gameObject.SetActive(show);

		StopCoroutine("UpdateState");

		// Clearing the callbacks drops lambdas from an earlier UpdateState run, so a late kit
		// event cannot change the state after the panel is reshown or hidden.
		UnityReplayKit.Instance.PreStart = null;
		UnityReplayKit.Instance.StartFailed = null;
		UnityReplayKit.Instance.Started = null;
		UnityReplayKit.Instance.StopFailed = null;
		UnityReplayKit.Instance.Stopped = null;
		UnityReplayKit.Instance.Discarded = null;
		UnityReplayKit.Instance.PreviewCompleted = null;
		UnityReplayKit.Instance.PreStart = null;
		UnityReplayKit.Instance.PreStop = null;
		UnityReplayKit.Instance.PreShowPreview = null;
		UnityReplayKit.Instance.PreDiscard = null;

		if (show)
		{
			// An already running recording resumes its recording look and timer without resetting
			// ElapsedRecordTime; otherwise the idle look is shown and the state reset to NONE.
			if (UnityReplayKit.Instance.IsRecording)
			{
				UnityReplayKit.Instance.State = UnityReplayKit.STATE.DO_RECORD;

				_aniComp.Play("record_on");
				_aniComp.PlayQueued("record_idle", QueueMode.CompleteOthers);

				StartCoroutine("CoRecordTime");
			}
			else
			{
				StopCoroutine("CoRecordTime");

				UnityReplayKit.Instance.ElapsedRecordTime = 0;

				_aniComp.Play("record_in");
				_aniComp.PlayQueued("record_off", QueueMode.CompleteOthers);

				UnityReplayKit.Instance.State = UnityReplayKit.STATE.NONE;
			}

			StartCoroutine("UpdateState");
		}
	}
	IEnumerator CoRecordTime()
	{
		while (true)
		{
			// The first increment happens as soon as the coroutine starts and then one per second,
			// so 2.5 seconds after a start from 0 the value is 3.
			UnityReplayKit.Instance.ElapsedRecordTime++;
			yield return new WaitForSeconds(1.0f);
		}
	}

}
