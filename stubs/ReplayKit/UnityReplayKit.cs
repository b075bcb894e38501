// Stand-in for the Rarebyte.REK ReplayKit plug-in (not its code): UnityReplayKit with the calls the
// game makes. Screen recording is not available here: starting or stopping a recording fails at
// once through StartFailed / StopFailed.
using System;

namespace Rarebyte.REK
{
	public class UnityReplayKit
	{
		public enum STATE
		{
			NONE,
			REQ_RECORD,
			WAIT_RECORD,
			DO_RECORD,
			REQ_STOP,
			WAIT_STOP,
			REQ_PREVIEW,
			WAIT_PREVIEW
		}

		public enum ReplayKitError
		{
			NOT_AVAILABLE
		}

		private static UnityReplayKit s_Instance;

		public static UnityReplayKit Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new UnityReplayKit();
				}
				return s_Instance;
			}
		}

		public STATE State;
		public int ElapsedRecordTime;

		public Action PreStart;
		public Action Started;
		public Action<ReplayKitError> StartFailed;
		public Action PreStop;
		public Action Stopped;
		public Action<ReplayKitError> StopFailed;
		public Action PreShowPreview;
		public Action PreviewCompleted;
		public Action PreDiscard;
		public Action Discarded;

		public bool IsReplayKitAvailable
		{
			get { return false; }
		}

		public bool IsRecording
		{
			get { return false; }
		}

		public void StartRecording()
		{
			if (PreStart != null)
			{
				PreStart();
			}
			if (StartFailed != null)
			{
				StartFailed(ReplayKitError.NOT_AVAILABLE);
			}
		}

		public void StopRecording()
		{
			if (PreStop != null)
			{
				PreStop();
			}
			if (StopFailed != null)
			{
				StopFailed(ReplayKitError.NOT_AVAILABLE);
			}
		}

		/// <summary>
		/// There is never a recording to show, so the preview is over at once.
		/// </summary>
		public void ShowPreview()
		{
			if (PreShowPreview != null)
			{
				PreShowPreview();
			}
			if (PreviewCompleted != null)
			{
				PreviewCompleted();
			}
		}
	}
}
