/*
 * Lottery toast queue: QueueMsg plays a message at once when no toast animation is running and
 * otherwise leaves it queued. Play decodes the message into a reward icon and two labels and
 * restarts the scene's toast animation. CoAniFinishProcess then moves on to the next message or
 * closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using GodLib;
using System.Collections;
using System;

public class POPUP_common_popup_toast_lottery : POPUP_Base
{
	private const string _aniName = "common_popup_toast_lottery";
	private const string _aniNameIngame = "common_popup_toast_lottery_ingame";

	private UILabel		_lblMessageUserName;
	private UILabel		_lblReward;
	private ITEM_alltype_icon _item;

	private GameObject _goAniPivot;

	private Queue<string> _queueMsg = new Queue<string>();

	public POPUP_common_popup_toast_lottery()
	{

	}

	void InitComponent()
	{
		_goAniPivot = util.Find(gameObject, "AnchorTop/pivot");
		_lblMessageUserName = util.GetComponent<UILabel>(_goAniPivot, "AnchorTop/bg/lb_item");
		_lblReward = util.GetComponent<UILabel>(_goAniPivot, "AnchorTop/bg/lb_name");

		PrefabInstance pi = util.GetComponent<PrefabInstance>(_goAniPivot, "AnchorTop/icon/item");
		pi.Initialize();

		_item = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
		// With its BoxCollider disabled, the toast icon ignores touches.
		ITEM_alltype_icon item = _item.GetComponent<ITEM_alltype_icon>();
		item.GetComponent<BoxCollider>().enabled = false;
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
		// Fields are separated by ^^^ and at least six are needed: item type, item id, value, two
		// message templates and the text for the first template; e.g. 3^^^10^^^50^^^A^^^B^^^C
		// gives type 3, id 10 and value 50. Empty fields are dropped and shift later ones left,
		// and non-numeric first three fields make int.Parse throw.
		string[] values = msg.Split(new string[] { "^^^" }, System.StringSplitOptions.RemoveEmptyEntries);

		string btnStr = values[5];
		REWARD_ITEM_INFO info = new REWARD_ITEM_INFO();
		info.reward_ItemType = int.Parse(values[0]);
		info.reward_iteminfoID = int.Parse(values[1]);
		info.reward_iteminfo_value = int.Parse(values[2]);
		string msg1 = values[3];
		string msg2 = values[4];

		_item.Initialize(info);

		string userNameMsg = StringManager.Instance().GetSpecialString2(msg1, btnStr);
		string rewardVal = StringManager.Instance().GetItemCountString(info, false);
		// The second label's template is filled with the formatted reward count.
		string rewardMsg = StringManager.Instance().GetSpecialString2(msg2, rewardVal);

		_lblMessageUserName.text = userNameMsg;
		_lblReward.text = rewardMsg;

		gameObject.SetActive(true);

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
			// The object is switched off here and back on inside Play before the next toast
			// starts.
			gameObject.SetActive(false);
			Play(msg);
		}
		else
		{
			PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
		}
	}
}
