/*
 * Queued toast for custom-event rewards: QueueMsg shows a message right away when no animation is
 * playing. Otherwise CoAniFinishProcess picks it up after the current clip, and it closes the
 * popup once the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using GodLib;
using System.Collections;

public class POPUP_common_popup_toast_tenten : POPUP_Base
{
	private const string _aniName = "common_popup_toast_tenten";
	private const string _aniNameIngame = "common_popup_toast_tenten_ingame";

	private UILabel		_lblMessageUser;
	private MojitoLocalize	_mlReward;
	private GameObject	_goAniPivot;

	private Queue<string> _queueMsg = new Queue<string>();

	public POPUP_common_popup_toast_tenten()
	{

	}

	void InitComponent()
	{
		_goAniPivot = util.Find(gameObject, "pivot");
		_lblMessageUser = util.GetComponent<UILabel>(gameObject, "pivot/AnchorTop/bg/label_username");
		_mlReward = util.GetComponent<MojitoLocalize>(gameObject, "pivot/AnchorTop/bg/label_12");
	}

	public override void Initialize()
	{
		base.Initialize();
		InitComponent();
	}

	public void QueueMsg(string message)
	{
		_queueMsg.Enqueue(message);
		if(_goAniPivot.GetComponent<Animation>().isPlaying == false)	// 애니메이션 재생중이 아니면 바로 실행
		{
			// 큐의 첫번째 sms 오브젝트 실행
			string msg = _queueMsg.Dequeue();
			Play(msg);
		}
	}

	void Play(string msg)
	{
		_lblMessageUser.text = msg;
		// The raw message becomes the user label, and the reward name always comes from the last
		// entry of _lstCustomEventReward, which must be non-empty.
		_mlReward.Set(DataManager.instance._lstCustomEventReward[DataManager.instance._lstCustomEventReward.Count - 1].nameStr);
		gameObject.SetActive(true);

		// The game scene uses its own in-game clip; Stop before Play restarts a clip that is
		// already running.
		if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			_goAniPivot.GetComponent<Animation>().Stop(_aniNameIngame);
			_goAniPivot.GetComponent<Animation>().Play(_aniNameIngame);
		}
		else
		{
			_goAniPivot.GetComponent<Animation>().Stop(_aniName);
			_goAniPivot.GetComponent<Animation>().Play(_aniName);
		}

		// Restarted by name so only one finish watcher runs.
		StopCoroutine("CoAniFinishProcess");
		StartCoroutine("CoAniFinishProcess");
	}

	private IEnumerator CoAniFinishProcess()
	{
		while (_goAniPivot.GetComponent<Animation>().isPlaying)
			yield return null;

		if (_queueMsg.Count > 0)
		{
			// 큐의 첫번째 sms 오브젝트 실행
			string msg = _queueMsg.Dequeue();
			gameObject.SetActive(false);
			Play(msg);
		}
		else
		{
			PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
		}
	}
}
