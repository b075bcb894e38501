/*
 * Shows a scrollable list of image-notice banners for the inclusive index range _CurIndex to
 * _MaxIndex from the popup argument. OnInitialized instantiates one banner prefab per index under
 * a grid, and SetInfo loads each banner's small image from its URL and gives it its notice index
 * and target link. Clicking a banner opens the web view for its stored index. OnLayerChanged sets
 * the scroll panel depth and the layer that banners created afterwards receive.
 */
using GodLib;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_common_popup_banner_notifications : POPUP_Base
{
	/// <summary>
	/// Holds one banner's texture and notice component; list position equals notice index minus
	/// _curIndex.
	/// </summary>
	public class BannerData
	{
		public UITexture _ui_tex;

		public ITEM_banner_notice _banner_notice_comp;
	}

	public struct ARG
	{
		public int _CurIndex;

		public int _MaxIndex;
	}

	private POPUP_common_popup_banner_notifications.ARG _arg;

	private GameObject _goBtnClose;

	private UIPanel _ui_scroll_view_panel;

	private UIGrid _ui_banner_grid;

	/// <summary>
	/// Set only in OnLayerChanged; banners created before that call get layer 0.
	/// </summary>
	private int _popup_layer;

	private int _endIndex;

	private int _curIndex;

	private List<POPUP_common_popup_banner_notifications.BannerData> _banner_data_list = new List<POPUP_common_popup_banner_notifications.BannerData>();

	private string BANNER_NOTICE_PREFAB = "Prefab/GUI/Lobby/BANNER_NOTICE";

	public override void Initialize()
	{
		base.Initialize();
		_goBtnClose = util.Find(gameObject, "Anchor/btn_cancel", false);
		_ui_scroll_view_panel = util.GetComponent<UIPanel>(gameObject, "Anchor/scroll_view_img_list", false);
		_ui_banner_grid = util.GetComponent<UIGrid>(gameObject, "Anchor/scroll_view_img_list/Grid", false);
		UIEventListener.Get(_goBtnClose).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		_arg = (POPUP_common_popup_banner_notifications.ARG)_PopupInfo.arg;
		_curIndex = _arg._CurIndex;
		_endIndex = _arg._MaxIndex;
		// The range is inclusive: CurIndex 2 and MaxIndex 5 give 4 banners, and a MaxIndex below
		// CurIndex creates none.
		int bannerCount = _endIndex - _curIndex + 1;
		MLog.Log(bannerCount);
		GameObject prefab = ResourceManager.Load<GameObject>(BANNER_NOTICE_PREFAB);
		for (int i = 0; i < bannerCount; i++)
		{
			GameObject goBanner = ResourceManager.Instantiate(prefab, _ui_banner_grid.transform, -1, false);
			goBanner.layer = _popup_layer;
			UIEventListener.Get(goBanner).onClick = OnButton_btn_link;
			POPUP_common_popup_banner_notifications.BannerData bannerData = new POPUP_common_popup_banner_notifications.BannerData();
			bannerData._ui_tex = goBanner.GetComponent<UITexture>();
			bannerData._banner_notice_comp = goBanner.GetComponent<ITEM_banner_notice>();
			_banner_data_list.Add(bannerData);
		}
		// Runs once, after all banners are parented, so the grid lays them out together.
		_ui_banner_grid.Reposition();
		SetInfo();
	}

	private void SetInfo()
	{
		for (int i = _curIndex; i <= _endIndex; i++)
		{
			string imageNoticeSmallURL = DradevoController.instance.GetImageNoticeSmallURL(i);
			// A null or empty image URL skips only the texture load; the index and link are still
			// set.
			if (imageNoticeSmallURL != null && imageNoticeSmallURL.Length > 0)
			{
				UtilForNGUI.SetTextureFromURL(_banner_data_list[i - _curIndex]._ui_tex, imageNoticeSmallURL);
			}
			string imageNoticeTargetURL = DradevoController.instance.GetImageNoticeTargetURL(i);
			_banner_data_list[i - _curIndex]._banner_notice_comp.SetIndex(i);
			_banner_data_list[i - _curIndex]._banner_notice_comp.SetLinkUrl(imageNoticeTargetURL);
		}
		_goBtnClose.SetActive(true);
	}

	public override void OnLayerChanged(GUIManager.PopupInfo popupInfo)
	{
		UIPanel component = popupInfo._Pivot.GetComponent<UIPanel>();
		if (component != null)
		{
			// Keeps the scroll view 5 depth steps above the popup's pivot panel.
			_ui_scroll_view_panel.depth = component.depth + 5;
		}
		_popup_layer = popupInfo._Layer;
	}

	public void OnButton_btn_link(GameObject btnObj)
	{
		ITEM_banner_notice component = btnObj.GetComponent<ITEM_banner_notice>();
		if (component != null)
		{
			// Uses the index stored on the clicked banner, not its position in the list.
			DradevoController.instance.ShowWebView(component.GetIndex());
		}
	}

	public void OnButton_btn_close(GameObject btnObj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	public override void Release()
	{
	}
}
