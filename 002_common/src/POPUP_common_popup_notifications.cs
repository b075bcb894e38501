/*
 * Shows image notices one page at a time, loading each page's image from a URL by index and
 * letting the user step through them with a next button until a close button replaces it. The
 * popup arg gives the start index, the last index, and whether the popup was opened from a banner
 * click. A banner click hides the page counter and checkbox and shows the close button at once.
 * Tapping the image opens the notice's target URL with the encrypted account sequence and the
 * language appended. Closing saves the current UTC time when the checkbox is on, and when the
 * popup was not opened from a banner, it opens the banner notice popup if that is not already
 * open.
 */
using UnityEngine;

public class POPUP_common_popup_notifications : POPUP_Base
{
	public struct ARG
	{
		public bool _IsBannerClick;
		public int _CurIndex;
		public int _MaxIndex;
	}

	private ARG _arg;
	private UILabel _lblNoticeCur;
	private UILabel _lblNoticeMax;
	private UITexture _texImg;
	private GameObject _goCheckBox;
	private GameObject _goPage;
	private GameObject _goBtnClose;
	private GameObject _goBtnNext;
	private UIToggle _toggle;

	private int _endIndex;
	private int _curIndex;
	private int _viewCount = 0;

	public override void OnInitialized()
	{
		base.OnInitialized();

		_texImg = util.GetComponent<UITexture>(gameObject, "Anchor/img");
		_lblNoticeCur = util.GetComponent<UILabel>(gameObject, "Anchor/page/Label_y");
		_lblNoticeMax = util.GetComponent<UILabel>(gameObject, "Anchor/page/Label");
		_toggle = util.GetComponent<UIToggle>(gameObject, "Anchor/checkbox");
		_goBtnClose = util.Find(gameObject, "Anchor/btn_cancel");
		_goBtnNext = util.Find(gameObject, "Anchor/btn_next");
		_goCheckBox = util.Find(gameObject, "Anchor/checkbox");
		_goPage = util.Find(gameObject, "Anchor/page");

		UIEventListener.Get(_goBtnClose).onClick = OnButton_btn_close;
		UIEventListener.Get(_goBtnNext).onClick = OnButton_btn_next;
		UIEventListener.Get(util.Find(gameObject, "Anchor/img")).onClick = OnButton_btn_link;
		UIEventListener.Get(util.Find(gameObject, "Anchor/checkbox")).onClick = OnButton_Toggle;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

		// 데이터 셋팅
		_arg = (ARG)_PopupInfo.arg;
		_curIndex = _arg._CurIndex;
		_endIndex = _arg._CurIndex - 1;

		if (_endIndex <= 0)
			_endIndex = _arg._MaxIndex;

		if (_arg._IsBannerClick)
		{
			_goCheckBox.SetActive(false);
			_goPage.SetActive(false);
		}

		SetInfo(_arg._CurIndex);
	}

	void SetInfo(int index)
	{
		_viewCount++;
		_lblNoticeCur.text = _viewCount.ToString();
		// The counter shows pages viewed over the total, where the total is _MaxIndex + 1 because
		// indices start at 0; with a max index of 2, the first page shows 1 and "/ 3".
		_lblNoticeMax.text = string.Format("/ {0}", _arg._MaxIndex + 1);

		var texName = DradevoController.instance.GetImageNoticeURL(_curIndex);
		if (texName != null && texName.Length > 0)
		{
			UtilForNGUI.SetTextureFromURL(_texImg, texName);
		}

		// Close replaces next once the viewed count reaches past the last index; with a max index
		// of 2, the third page viewed shows close.
		var isCloseBtn = (_viewCount - 1) >= _arg._MaxIndex;
		if (_arg._IsBannerClick)
			isCloseBtn = true;

		_goBtnClose.SetActive(isCloseBtn);
		_goBtnNext.SetActive(!isCloseBtn);
	}

	public void OnButton_Toggle(GameObject btnObj)
	{
		
	}

	public void OnButton_btn_link(GameObject btnObj)
	{
		var url = DradevoController.instance.GetImageNoticeTargetURL(_curIndex);
		if (!string.IsNullOrEmpty(url))
		{
			var encryptAccount = DradevoCrypto.AESEncrypt(GameGlobal.Instance()._account_Seq.ToString());
			var urlParm = url + "?appId=" + encryptAccount + "&language=" + ResourceManager.GetURLLangType(ResourceManager.LangType);
			Application.OpenURL(urlParm);
		}
	}

	public void OnButton_btn_close(GameObject btnObj)
	{
		if (_toggle.value)
		{
			var lastCheckTime = TimeManager.GetCurrntUTCTime().ToString();
			PlayerPrefs.SetString("LOBBY_NOTIFICATION_CHECK_TIME", lastCheckTime);
		}
			
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);

		if (!_arg._IsBannerClick)
		{
			var totalCount = DradevoController.instance.GetImageNoticeCount();
			if (totalCount > 0)
			{
				var popup = PopupManager.GetPopupRoot (PopupManager.POPUPTYPE.IMG_BANNER_NOTICE) as POPUP_common_popup_banner_notifications;
				// The banner popup gets at most 10 entries, because its max index is the smaller
				// of 9 and count - 1.
				if (popup == null)
					PopupManager.ShowPopupEx (new PopupInfo(){popupType = PopupManager.POPUPTYPE.IMG_BANNER_NOTICE, arg = new POPUP_common_popup_banner_notifications.ARG() { _CurIndex = 0, _MaxIndex = Mathf.Min(10 - 1, totalCount - 1) }, isLock = true} );
			}
		}
	}

	void OnButton_btn_next (GameObject btnObj)
	{
		_curIndex++;

		// Next wraps from past the last index back to 0, so starting in the middle of the list
		// still shows every page once.
		if (_curIndex > _arg._MaxIndex)
		{
			_curIndex = 0;
		}

		SetInfo(_curIndex);
	}

	override public void Release()
	{
	}
}
