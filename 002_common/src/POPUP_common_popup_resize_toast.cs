/*
 * Shows short toast messages in one of three layouts, each a child object with its own label, and
 * plays one shared animation clip for all of them. Show plays a message at once and discards
 * anything still waiting. Queue adds an entry to a FIFO queue and starts it only when the clip is
 * idle. OnFinishToast then plays the next queued entry or takes the toast down. Initialize must
 * run first, because Play does nothing until the child objects and labels have been found.
 */
using System.Collections.Generic;

public class POPUP_common_popup_resize_toast : POPUP_Base
{
	const string _aniName = "common_popup_toast";

	#region Enum

	public enum TYPE
	{
		COMMON,
		CHARACTER_RESELL,
		GUIDE_MISSION
	}

	#endregion Enum

	#region Init

	private bool _initComponent;

	private UILabel _lblMsgCommon;
	private UILabel _lblMsgResellCharacter;
	private UILabel _lblMsgGuideMission;

	private UnityEngine.GameObject _goCommon;
	private UnityEngine.GameObject _goResellCharacter;
	private UnityEngine.GameObject _goGuideMission;

	/// <summary>
	/// Pending toasts in arrival order, each with its layout type, text and playback speed. Show
	/// empties it, and Queue and OnFinishToast drain it one entry at a time.
	/// </summary>
	private Queue<KeyValuePair<TYPE, QueueToastInfo>> _queueMsg = new Queue<KeyValuePair<TYPE, QueueToastInfo>>();

	class QueueToastInfo
	{
		public float playSpeed;
		public string msg;

		public QueueToastInfo()
		{
		}

		public QueueToastInfo(string msg, float playSpeed)
		{
			this.msg = msg;
			this.playSpeed = playSpeed;
		}
	}

	void InitComponent()
	{
		_goCommon = util.Find(this.gameObject ,"pivot/common");
		_goResellCharacter = util.Find(this.gameObject ,"pivot/character_sell_result");
		_goGuideMission = util.Find(this.gameObject ,"pivot/guide_mission");

		_lblMsgCommon = util.GetComponent<UILabel>(_goCommon, "lblMessage");
		_lblMsgResellCharacter = util.GetComponent<UILabel>(_goResellCharacter, "label_white");
		_lblMsgGuideMission = util.GetComponent<UILabel>(_goGuideMission, "lblMessage");
	}

	public override void Initialize()
	{
		base.Initialize();
		InitComponent();
		_initComponent = true;
	}

	#endregion Init

	#region Toast

	/// <summary>
	/// Returns how long the toast takes in seconds, which is the clip length divided by the speed;
	/// a 2-second clip at speed 2.0 returns 1.0. Returns 0 if Initialize has not run.
	/// </summary>
	private float Play(TYPE type, string msg, float playSpeed = 1.0f)
	{
		if (!_initComponent)
		{
			return 0;
		}

		if (type == TYPE.COMMON)
		{
			_lblMsgCommon.text = msg;
		}
		else if (type == TYPE.CHARACTER_RESELL)
		{
			_lblMsgResellCharacter.text = msg;
		}
		else if (type == TYPE.GUIDE_MISSION)
		{
			_lblMsgGuideMission.text = msg;
		}

		// Outside the game scene the toast camera is switched on; OnFinishToast switches it off
		// again in the same case.
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
		{
			GUIManager.Instance.SetActiveToastCamera(true);
		}

		_goCommon.SetActive(type == TYPE.COMMON);
		_goResellCharacter.SetActive(type == TYPE.CHARACTER_RESELL);
		_goGuideMission.SetActive(type == TYPE.GUIDE_MISSION);

		this.gameObject.SetActive(true);

		// Stopping first makes a toast that is already showing restart from the beginning with the
		// new text and speed.
		this.GetComponent<UnityEngine.Animation>().Stop(_aniName);
		this.GetComponent<UnityEngine.Animation>()[_aniName].speed = playSpeed;
		this.GetComponent<UnityEngine.Animation>().Play(_aniName);

		if (string.IsNullOrEmpty(msg))	throw new System.ArgumentException("ShowToastError. msg is null");

		return this.GetComponent<UnityEngine.Animation>()[_aniName].length / playSpeed;
	}

	public float Show(string msg, TYPE type = TYPE.COMMON)
	{
		_queueMsg.Clear();
		return Play(type, msg);
	}

	public void Queue(string msg, float playSpeed = 1.0f, TYPE type = TYPE.COMMON)
	{
		_queueMsg.Enqueue(new KeyValuePair<TYPE, QueueToastInfo>(type, new QueueToastInfo(msg, playSpeed)));
		// If the clip is idle, the entry just added is taken straight back off, so the first
		// queued toast plays at once and later ones wait for OnFinishToast.
		if (this.GetComponent<UnityEngine.Animation>().isPlaying == false)
		{
			var toast = _queueMsg.Dequeue();
			Play(toast.Key, toast.Value.msg, toast.Value.playSpeed);
		}
	}



	public void OnFinishToast()
	{

		// Unity's overloaded equality reports a destroyed component or object as null, so a call
		// arriving after destruction returns early.
		if (this == null) return;
		if (this.gameObject == null) return;
		if (_queueMsg.Count > 0)
		{
			var toast = _queueMsg.Dequeue();
			Play(toast.Key, toast.Value.msg, toast.Value.playSpeed);
		}
		else
		{
			// In the game scene the toast object is destroyed; in other scenes it is only hidden,
			// so it can be shown again.
			if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
			{
				UnityEngine.GameObject.Destroy(this.gameObject);
			}
			else
			{
				this.gameObject.SetActive(false);

				GUIManager.Instance.SetActiveToastCamera(false);
			}
		}
	}

	#endregion Toast

};
