/*
 * Lets the player pick an interleague nation from flag pins, either as a first selection or as a
 * paid change. The popup argument chooses the mode. First selection plays an intro animation and
 * dialogue, then an outro dialogue after success. Change mode shows a price, skips the intro and
 * closes right after the flag animation. SetState chains the flow: the confirm panel's OK sends a
 * select or change packet, and the server reply sends the new MCC and moves through HIDE and
 * FINISH_DIRECTION to CLOSE. The flag list, the confirm panel and the finish animation share
 * _selectedMcc, _recomendedMcc and _prevMcc. MakeFlags must fill the item list and the
 * recommendation before RefreshFlags reads them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GodLib;
using System.Linq;
using System.Timers;

public class POPUP_interleague_popup_select_map : POPUP_Base
{
	/// <summary>
	/// SetState keeps no current-state field, so a state exists only as the action it starts. HIDE
	/// passes straight on to FINISH_DIRECTION.
	/// </summary>
	enum STATE
	{
		START_DIRECTION,	// 시작 연출
		SELECT_MAP,			// 국가 선택
		HIDE,				// 가리기(진동 환경)
		FINISH_DIRECTION,	// 끝 연출
		CLOSE,				// 끝

	}
	/// <summary>
	/// The owner's MCC taken just before the request is sent. The finish animation shows it as the
	/// old flag.
	/// </summary>
	public int _prevMcc;
	/// <summary>
	/// 0 means no nation is selected, and the select button refuses it.
	/// </summary>
	public int _selectedMcc { get; private set; }
	/// <summary>
	/// Taken from the owner info, or else from the account settings. It is reset to 0 when no pin
	/// has that MCC.
	/// </summary>
	int _recomendedMcc;

	class Comp
	{
		public GameObject _goRecommended;
		public UITexture _texFlag;
		public UILabel _lblName;
		public UILabel _lblDesc;

		public GameObject _goBtnSelect;

		public GameObject _goBtnChange;

		public UILabel _lblPrice;
		public UITexture _texPrice;

		public List<ITEM_interleage_select_flag> _lstItem = new List<ITEM_interleage_select_flag>();

		public PopupConfirm _popupConfirm = new PopupConfirm();
	}

	Comp _c = new Comp();
	/// <summary>
	/// True for change mode: change button with price, back button, animator off. False for the
	/// first-selection flow.
	/// </summary>
	bool _isChageState;

	//--------------------------------------
    private void InitComponent()
    {
		_c._popupConfirm.Init(this, util.Find(gameObject, "Anchor/POPUP_CONFIRM"));
		// Stays hidden until PopupConfirm.Show.
		_c._popupConfirm._go.SetActive(false);

		_c._texFlag = util.GetComponent<UITexture>(gameObject, "Anchor/decription/national/flag");
		_c._goRecommended = util.Find(gameObject, "Anchor/decription/national/recommend");
		_c._lblName = util.GetComponent<UILabel>(gameObject, "Anchor/decription/national/Label_nation");
		_c._lblDesc = util.GetComponent<UILabel>(gameObject, "Anchor/decription/national/Label_description");

		_c._goBtnSelect = util.Find(gameObject, "Anchor/decription/btn_select");

		_c._goBtnChange = util.Find(gameObject, "Anchor/decription/btn_change");

		_c._lblPrice = util.GetComponent<UILabel>(gameObject, "Anchor/decription/btn_change/price/label");
		_c._texPrice = util.GetComponent<UITexture>(gameObject, "Anchor/decription/btn_change/price/ico");

		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_close;
        UIEventListener.Get(_c._goBtnSelect).onClick = OnButton_btn_select;
        UIEventListener.Get(_c._goBtnChange).onClick = OnButton_btn_change;
    }
    //--------------------------------------
	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		// The popup argument must be a boxed bool, because this cast throws for null or for any
		// other type.
		_isChageState = (bool)_PopupInfo.arg;
		_c._goBtnSelect.SetActive(!_isChageState);
		_c._goBtnChange.SetActive(_isChageState);
		util.Find(gameObject, "AnchorTopLeft").SetActive(_isChageState);
		if (_isChageState)
		{
			// With the animator off, the intro never plays, and SELECT_MAP is entered directly
			// below.
			GetComponent<Animator>().enabled = false;
			// 뒤로가기
			BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0, null);
		}

		MakeFlags();
		RefreshFlags();

		if (_isChageState)
		{
			SetState(STATE.SELECT_MAP);
		}
		else
		{
			SetState(STATE.START_DIRECTION);
		}
	}

	/// <summary>
	/// Runs the entry action for the given state. The coroutines call it again when their waits
	/// end, which moves the flow forward.
	/// </summary>
	void SetState(STATE state)
	{
		MLog.Log("------------------------" + state);
		switch (state)
		{
		case STATE.START_DIRECTION:
			StartCoroutine(Co_WaitStartDirection());
			break;
		case STATE.SELECT_MAP:
			RefreshFlags();
			break;
		case STATE.HIDE:
			for (int i = 0; i < this.transform.childCount; i++)
			{
				Transform child = this.transform.GetChild(i);
				child.gameObject.SetActive(false);
			}
			// All direct children are hidden first, so the outro runs with the popup's own UI
			// gone.
			SetState(STATE.FINISH_DIRECTION);
			break;
		case STATE.FINISH_DIRECTION:
			StartCoroutine(Co_WaitFinishDirection());
			break;
		case STATE.CLOSE:
			// When the lobby is the root UI, the popup closes only after SendAll's callback has
			// refreshed the lobby. Otherwise it closes at once.
			GUIlobby guiLobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
			if(guiLobby != null)
			{
				InterleagueManager.instance.SendAll(() =>
				{
					guiLobby.Refresh();
					PopupManager.ClosePopupEx(_PopupInfo, gameObject);
				});
			}
			else
			{
				PopupManager.ClosePopupEx(_PopupInfo, gameObject);
			}
			break;
		}
	}

	IEnumerator Co_WaitStartDirection()
	{
		Animator ani = GetComponent<Animator>();

		// 처음 시작 클립은 우회하고 들어가서 루프 한번에 맥이는 경우가 종종 있또..
		while(ani.GetCurrentAnimatorStateInfo(0).IsName("interleague_map") == false)
		{
			yield return null;
		}
		// Waits one full length of the map clip, then polls every flag's Animation each frame
		// until none is playing.
		yield return new WaitForSeconds(ani.GetCurrentAnimatorStateInfo(0).length);
		while (true)
		{
			bool allFinished = true;
			foreach (var item in _c._lstItem)
			{
				if (item.GetComponent<Animation>().isPlaying)
				{
					allFinished = false;
					break;
				}
			}
			if (allFinished)
				break;
			yield return null;
		}

		KeyValueData kv = util.GetComponent<KeyValueData>(gameObject);
		// IndexOf must be greater than 0, so "start" has to appear after the first character. For
		// example, "dlg_start1" matches, but "start1" gives 0 and is skipped.
		List<string> lstData = kv._KV.Where(x=>x.key.IndexOf("start") > 0).Select(x => x.value).ToList();
		PopupInfo popupInfo = new PopupInfo() { popupType = PopupManager.POPUPTYPE.DIALOGUE , arg = lstData};
		GameObject goPopup = PopupManager.ShowPopupEx(popupInfo);
		// Unity's overloaded == treats a destroyed GameObject as null, so this waits until the
		// dialogue popup is destroyed.
		while (goPopup != null)
			yield return null;

		SetState(STATE.SELECT_MAP);
	}

	IEnumerator Co_WaitFinishDirection()
	{
		// UI camera input stays off during the chosen-flag animation and is turned back on
		// afterwards.
		GameGlobal.Instance().SetActiveUICameraInput(false);
		GUIlobby guiLobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
		if (guiLobby != null)
		{
			GameObject go = util.Find(guiLobby.gameObject, "AnchorTopLeft/user_info/national_flag/INTERLEAGUE_CHOSEN_FLAG");
			// Turning it off and on again makes its enable-time behaviour run once more before the
			// old and new flags are set.
			go.SetActive(false);
			go.SetActive(true);
			util.SetNationalFlag(util.GetComponent<UITexture>(go, "prev/flag"), _prevMcc);
			util.SetNationalFlag(util.GetComponent<UITexture>(go, "interleague_shosen_flag01/flag"), _selectedMcc);
			// 모션이 끝나는 것을 기다림
			yield return new WaitForSeconds(go.GetComponent<Animation>()["interleague_chosen_flag"].length + 0.1f);
			go.SetActive(false);
		}

		GameGlobal.Instance().SetActiveUICameraInput(true);

		// Change mode closes here and skips the outro dialogue.
		if(_isChageState)
		{
			SetState(STATE.CLOSE);
			yield break;
		}

		KeyValueData kv = util.GetComponent<KeyValueData>(gameObject);
		// Same key rule as the intro, using "end".
		List<string> lstData = kv._KV.Where(x => x.key.IndexOf("end") > 0).Select(x => x.value).ToList();
		PopupInfo popupInfo = new PopupInfo() { popupType = PopupManager.POPUPTYPE.DIALOGUE, arg = lstData };
		GameObject goPopup = PopupManager.ShowPopupEx(popupInfo);
		while (goPopup != null)
			yield return null;

		SetState(STATE.CLOSE);
	}

	void MakeFlags()
	{
		KeyValueData[] arrKV = util.Find(gameObject, "Anchor/Panel_pins").GetComponentsInChildren<KeyValueData>();
		foreach (var kv in arrKV)
		{
			// Pins whose mcc reads as 0 are skipped and get no item.
			int mcc = kv.AsInt("mcc");
			if (mcc == 0)
				continue;

			PrefabInstance pi = util.GetComponent<PrefabInstance>(kv.gameObject);
			pi.Initialize();
			ITEM_interleage_select_flag item = util.GetOrAddComponent<ITEM_interleage_select_flag>(pi.Instance);
			var info = DataManager.instance._dicNationalFlag.Values.Find(y => y.mcc == mcc);
			item.Initialize(info, OnClickItem);
			_c._lstItem.Add(item);
		}
		// If the owner has no MCC, the account MCC string is parsed, and a failed parse leaves 0.
		// If the result has no pin, for example 450 with no pin for 450, it becomes 0, nothing is
		// preselected and the recommended badge stays hidden.
		_recomendedMcc = GameGlobal.Instance().OwnerInfo.mcc;
		if (_recomendedMcc == 0)
		{
			int.TryParse(Welmeza.DradevoInfoSettings.Instance.Account.mcc, out _recomendedMcc);
			MLog.Log("----------------------------------- mcc1:" + _recomendedMcc);
		}

		MLog.Log("----------------------------------- mcc2:" + _recomendedMcc);
		if (_c._lstItem.FindIndex(x => x._info.mcc == _recomendedMcc) == -1)
			_recomendedMcc = 0;

		_selectedMcc = _recomendedMcc;
	}

	void RefreshFlags()
	{
		foreach (var item in _c._lstItem)
		{
			// Every item is initialized again with its selected and recommended flags.
			bool isRecom = (_recomendedMcc == item._info.mcc);
			bool isSelected = (_selectedMcc == item._info.mcc);
			item.Initialize(item._info, OnClickItem, isSelected, isRecom);
		}
		var info = DataManager.instance._dicNationalFlag.Values.Find(y => y.mcc == _selectedMcc);
		// The large flag texture name is the flag's resource path with "_L" added.
		string texname = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, info.resourcePath) + "_L";
		UtilForNGUI.SetTexture2(_c._texFlag, texname);
		// The badge shows only when the current selection is the recommendation and a
		// recommendation exists.
		_c._goRecommended.SetActive(_selectedMcc == _recomendedMcc && _recomendedMcc != 0);
		_c._lblName.text = StringManager.Instance().GetString(info.stringIndex);
		_c._lblDesc.text = StringManager.Instance().GetString(info.stringDescIndex);

		if (_isChageState)
		{
			// Global data entry 19 is shown as the topaz price. The change confirm callback reads
			// the same entry for its wallet check.
			long price = DataManager.instance._globalDataList[19].value;
			_c._lblPrice.text = price.ToString();

			string itemName = StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_TOPAZ);

			UtilForNGUI.SetTexture2(_c._texPrice, itemName);
		}
	}

	void OnClickItem(NationalFlagInfo info)
	{
		_selectedMcc = info.mcc;
		RefreshFlags();
	}

    //--------------------------------------
    private void OnButton_btn_close(GameObject go)
	{
		// While the confirm panel is open, back or close only plays the panel's out animation and
		// hides it, leaving the popup open.
		if (_c._popupConfirm._go.activeSelf)
		{
			StartCoroutine(Co_CloseConfirm());
			return;
		}
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	private IEnumerator Co_CloseConfirm()
	{
		yield return util.WaitAnimation(_c._popupConfirm._go.GetComponent<Animation>(), "common_popup_out");
		_c._popupConfirm._go.SetActive(false);
	}

	private void OnButton_btn_select(GameObject go)
	{
		if (_selectedMcc == 0)
		{
			PopupManager.ShowToastID("league_nation_not_sellect");
			return;
		}
		NationalFlagInfo info = DataManager.instance._dicNationalFlag.Values.Find(x => x.mcc == _selectedMcc);
		_c._popupConfirm.Show(info, ()=>
		{
			// CanChangeNation is checked when OK is pressed, so a change still being processed
			// blocks the request.
			if (InterleagueManager.instance.CanChangeNation(false) == false)
			{
				// 처리중인 국가 변경 시스템이 있습니다.
				PopupManager.ShowToastID("change_interleague_nation_popup_msg_ing");
				return;
			}

			// Taken before sending, because the owner MCC is the previous nation at this point.
			_prevMcc = GameGlobal.Instance().OwnerInfo.mcc;
			NetworkProcess.Instance().Send_CG_INTERLEAGUE_NATION_SELECT((common.def.nation_code)_selectedMcc);
		});
	}

	private void OnButton_btn_change(GameObject go)
	{
		// Change mode refuses the current nation. The first-selection path has no such check.
		if (_selectedMcc == GameGlobal.Instance().OwnerInfo.mcc)
		{
			// 현재와 같은 국가로는 변경할 수 없습니다.
			PopupManager.ShowToastID("change_interleague_nation_popup_same_nation");
			return;
		}
		NationalFlagInfo info = DataManager.instance._dicNationalFlag.Values.Find(x => x.mcc == _selectedMcc);
		_c._popupConfirm.Show(info, () =>
		{
			if (InterleagueManager.instance.CanChangeNation(false) == false)
			{
				// 처리중인 국가 변경 시스템이 있습니다.
				PopupManager.ShowToastID("change_interleague_nation_popup_msg_ing");
				return;
			}

			long price = DataManager.instance._globalDataList[19].value;
			// The request is not sent when CheckWallet returns false for that price.
			if (util.CheckWallet(Define.ITEM_TYPE.ITEM_TYPE_TOPAZ, price) == false)
				return;

			_prevMcc = GameGlobal.Instance().OwnerInfo.mcc;
			NetworkProcess.Instance().Send_CG_INTERLEAGUE_NATION_CHANGE((common.def.nation_code)_selectedMcc);
		});
	}

	/// <summary>
	/// Both replies are handled the same way: the selected MCC is sent on to the server, then HIDE
	/// starts the outro and close.
	/// </summary>
	public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
	{
		base.OnReceiveGCPacket(packetType, packetObj);
		switch (packetType)
		{
		case Packet_GC.PACKET_GC.GC_INTERLEAGUE_NATION_SELECT:
		case Packet_GC.PACKET_GC.GC_INTERLEAGUE_NATION_CHANGE:
			NetworkProcess.Instance().Send_CG_UPDATE_USER_MCC(_selectedMcc);
			SetState(STATE.HIDE);
			break;
		}
	}

	/// <summary>
	/// A confirmation panel inside the popup. It is a plain class, so it runs its coroutines
	/// through the owner, and it reads the owner's recommended MCC. Show stores the yes-callback,
	/// and OK runs that callback.
	/// </summary>
	class PopupConfirm
	{
		POPUP_interleague_popup_select_map _owner;

		Action _cbYes;
		public GameObject _go;

		public UITexture _texFlag;
		public GameObject _goRecommended;

		public UILabel _lblName;
		public void Init(POPUP_interleague_popup_select_map owner, GameObject go)
		{
			_owner = owner;
			_go = go;
			_texFlag = util.GetComponent<UITexture>(go, "Anchor/national/flag");
			_lblName = util.GetComponent<UILabel>(go, "Anchor/Label_nation");
			_goRecommended = util.Find(go, "Anchor/national/recommend");

			GameObject goLock = util.AddLockBack(_go);
			// Tapping the lock backdrop cancels, the same as the close button.
			UIEventListener.Get(goLock).onClick = OnButton_btn_close;
			UIEventListener.Get(util.Find(go, "Anchor/btn_ok")).onClick = OnButton_btn_ok;
			UIEventListener.Get(util.Find(go, "Anchor/btn_close")).onClick = OnButton_btn_close;
		}

		public void Show(NationalFlagInfo info, Action cbYes)
		{
			_cbYes = cbYes;
			_go.SetActive(true);
			_go.GetComponent<Animation>().Play("common_popup_in");

			_lblName.text = StringManager.Instance().GetString(info.stringIndex);
			util.SetNationalFlag(_texFlag, info.mcc, true);
			bool isRecom = (_owner._recomendedMcc == info.mcc);
			_goRecommended.SetActive(isRecom);

			// 백버튼
			BackButtonController.instance.SetComponentEvent(_owner, "OnButton_btn_close");
		}

		void OnButton_btn_ok(GameObject go)
		{
			// The yes-callback runs at once, while the out animation is still playing, not after
			// it ends.
			_owner.StartCoroutine(Co_Close());
			if (_cbYes != null)
				_cbYes();
		}

		void OnButton_btn_close(GameObject go)
		{
			_owner.StartCoroutine(Co_Close());
		}

		IEnumerator Co_Close()
		{
			// The panel is deactivated only after the out clip finishes.
			yield return util.WaitAnimation(_go.GetComponent<Animation>(), "common_popup_out");
			_go.SetActive(false);
		}
	}
}
