/*
 * Boast toast: Play puts a message on the label and restarts the toast animation, using the
 * in-game clip in the game scene. CoAniFinishProcess waits for the clip to finish, then plays the
 * next queued MsgData or closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using GodLib;
using System.Collections;

public class POPUP_common_popup_toast_boast : POPUP_Base
{
	public class MsgData
	{
		public int		boast_type;
		public string	boast_string;
	}

	private const string _aniName = "common_popup_toast_tenten";
	private const string _aniNameIngame = "common_popup_toast_tenten_ingame";
	private const int MAX_MSG_COUNT = 100;

	private GameObject	_go_ani_pivot;
	private Animation		_ani_pivot;

	private UILabel			_ui_label_boast_string;

	Queue<MsgData> _msg_data_queue = new Queue<MsgData>();

	public POPUP_common_popup_toast_boast()
	{

	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
	}

	void InitComponent()
	{
		_go_ani_pivot = util.Find(gameObject, "pivot");
		_ani_pivot = _go_ani_pivot.GetComponent<Animation>();
		_ui_label_boast_string	= util.GetComponent<UILabel>(gameObject, "pivot/AnchorTop/bg/label_appleusername");
	}

	void Play(MsgData msg_data)
	{
		_ui_label_boast_string.text = msg_data.boast_string;

		if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			_ani_pivot.Stop(_aniNameIngame);
			_ani_pivot.Play(_aniNameIngame);
		}
		else
		{
			_ani_pivot.Stop(_aniName);
			_ani_pivot.Play(_aniName);
		}

		// Started and stopped by name because Unity's StopCoroutine(string) only stops coroutines
		// started with the string overload; a new message thus drops the previous watcher.
		StopCoroutine("CoAniFinishProcess");
		StartCoroutine("CoAniFinishProcess");
	}

	IEnumerator CoAniFinishProcess()
	{
		// Polled once per frame until the Animation stops.
		while (_go_ani_pivot.GetComponent<Animation>().isPlaying)
			yield return null;

		if (_msg_data_queue.Count > 0)
		{
			var msg_data = _msg_data_queue.Dequeue();
			Play(msg_data);
		}
		else
		{
			PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
		}

	}
}
