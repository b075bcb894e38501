/*
 * Builds a two-button confirmation popup from the PopupInfo it was opened with. The message goes
 * into one label or two, the button captions are looked up by string key, and a probability button
 * appears only for a suitable gacha argument. Yes and no each run the matching action, then the
 * matching game-log callback with whether the probability view was opened, and then close the
 * popup. The back button and a click on the backboard both behave like no.
 */
using UnityEngine;
using GodLib;

public class POPUP_common_popup_resize_yes_no : POPUP_Base
{
	#region Init

	/// <summary>
	/// Passed in as PopupInfo.arg; it describes the item whose drop rates the probability button
	/// can show.
	/// </summary>
	public class GACHA_INFO
	{
		public int _type = 0;
		public int _id = -1;
		public int[] _probOpenID = null;
		public long _count = 1;
	}

	UILabel _lblMessage;
	GameObject _go_two_message_root;
	UILabel _lblYes;
	UILabel _lblNo;

	GameObject _goBtnProbability;

	UILabel[] _lblTwoMessage = new UILabel[2];

	/// <summary>
	/// Result of GetProbOpenID for the gacha's list. A negative value hides the probability button,
	/// zero opens the in-game probability popup, and any other value is placed into a web page URL.
	/// </summary>
	private int _rateOpenID = 0;
	/// <summary>
	/// Set when the probability button is pressed and reset on each OnInitialized; the game-log
	/// callbacks receive it.
	/// </summary>
	private bool _isShowProb = false;

	void InitComponent()
	{
		_lblMessage = util.GetComponent<UILabel>(this.gameObject, "Anchor/set_nick/label");
		_go_two_message_root = util.Find(this.gameObject, "Anchor/text_2");
		_lblTwoMessage[0] = util.GetComponent<UILabel>(this.gameObject, "Anchor/text_2/label_00");
		_lblTwoMessage[1] = util.GetComponent<UILabel>(this.gameObject, "Anchor/text_2/label_01");
		_lblYes = util.GetComponent<UILabel>(this.gameObject, "Anchor/btn_ok/label");
		_lblNo = util.GetComponent<UILabel>(this.gameObject, "Anchor/btn_cancel/label");

		_goBtnProbability = util.Find(this.gameObject, "Anchor/btn_probability");

		UIEventListener.Get(util.Find(this.gameObject, "Anchor/btn_ok")).onClick = OnButton_btn_yes;
		UIEventListener.Get(util.Find(this.gameObject, "Anchor/btn_cancel")).onClick = OnButton_btn_no;
		UIEventListener.Get(_goBtnProbability).onClick = OnButton_btn_ProbOpen;

		_cbClickBackBoard = OnButton_btn_no;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_no");
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();

		if (_PopupInfo.arg != null)
		{
			// A non-null arg must be a GACHA_INFO, or this cast throws.
			GACHA_INFO info = (GACHA_INFO)_PopupInfo.arg;

			_rateOpenID = DataManager.instance.GetProbOpenID( info._probOpenID);
			_goBtnProbability.SetActive(_rateOpenID >= 0);
		}
		else
		{
			_goBtnProbability.SetActive(false);
		}

		_lblYes.text = StringManager.Instance().GetString( _PopupInfo.okBtnName);
		_lblNo.text = StringManager.Instance().GetString( _PopupInfo.cancelBtnName);

		// 2줄 문자
		_go_two_message_root.SetActive(_PopupInfo.use_two_label);

		// In two-label mode the single label is hidden, and message and message2 fill the two
		// lines.
		if (_PopupInfo.use_two_label == false)
		{
			_lblMessage.text = _PopupInfo.message;
		}
		else
		{
			_lblMessage.gameObject.SetActive(false);
			_lblTwoMessage[0].text = _PopupInfo.message;
			_lblTwoMessage[1].text = _PopupInfo.message2;
		}

		_isShowProb = false;
	}

	#endregion Init

	#region Button

	void OnButton_btn_yes(UnityEngine.GameObject btnobj)
	{
		if (_PopupInfo.okAction != null)
		{
			_PopupInfo.okAction();
		}

		if (_PopupInfo.okActionGameLog != null)
		{
			_PopupInfo.okActionGameLog(_isShowProb);
		}

		// Unity's overloaded equality reports a destroyed component as null, so if the ok
		// callbacks already destroyed this popup, the close is skipped.
		if (this == null)
			return;

		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	void OnButton_btn_no(UnityEngine.GameObject btnobj)
	{
		if (_PopupInfo.cancelAction != null)
		{
			_PopupInfo.cancelAction();
		}

		if (_PopupInfo.cancelActionGameLog != null)
		{
			_PopupInfo.cancelActionGameLog(_isShowProb);
		}

		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	void OnButton_btn_ProbOpen(GameObject go)
	{
		_isShowProb = true;

		if (_rateOpenID == 0)
		{
			GACHA_INFO info = (GACHA_INFO)_PopupInfo.arg;

			// The gacha's type, id and count are copied into the probability popup's argument; a
			// _type of 0 opens nothing.
			if (info._type != 0)
			{
				POPUP_popup_probability.ProbabilityArg arg = new POPUP_popup_probability.ProbabilityArg();

				arg.itemType = info._type;
				arg.itemId = info._id;
				arg.itemCount = info._count;

				PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.PROBABILITY, arg = arg });
			}
		}
		else
		{
			// The URL template from data is filled with the open id, the game code, the
			// AES-encrypted account sequence and the current language code, in that order, and
			// then shown in a web view.
			int gameCode = Welmeza.DradevoSettings.GameCode;
			string encAccSeq = DradevoCrypto.AESEncrypt(GameGlobal.Instance()._account_Seq.ToString());
			string URL_POPUP = string.Empty;

			MLog.Log("Call ProbOpen URL");
			URL_POPUP = string.Format(DataManager.instance.GetUrl(Define.eURL_TYPE.PROB_OPEN), _rateOpenID, gameCode, encAccSeq, ResourceManager.GetURLLangType(ResourceManager.LangType));
			MLog.Log("POPUP URL : " + URL_POPUP);

			Welmeza.DradevoManager.ShowWebview(URL_POPUP, CallBackShowWebview);
		}
	}

	void CallBackShowWebview()
	{
		MLog.Log("Call ProbOpen URL Success");
	}

	#endregion Button
};
