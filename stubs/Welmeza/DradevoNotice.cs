// Stand-in for the publisher's platform SDK (not its code): DradevoNotice, the platform's notices,
// banners and ending popup. The image notices are asked of the platform server (GlobalServerURL,
// /notice/ImageNotice, through the game's own platform request); the other requests succeed and
// leave theirs empty (urgentNotice null, no banners, no ending popup info).
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace Welmeza
{
	public class DradevoUrgentNotice
	{
		public int platform;
		public int dradevoCheckFlag;
		public string content;
		public List<int> bypassUserList = new List<int>();
	}

	public class DradevoImageNotice
	{
		public int idx;
		public int isTop;
		public string image_path;
		public string image_path2;
		public string url;
	}

	public class Banner
	{
	}

	public class EndingPopup_Info
	{
		public string imagePathUrl;
		public string imageLinkUrl;
		public string gameMoreLinkUrl;
	}

	public class DradevoNotice
	{
		private static DradevoNotice s_Instance;

		public static DradevoNotice Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new DradevoNotice();
				}
				return s_Instance;
			}
		}

		public DradevoUrgentNotice urgentNotice;
		public List<DradevoImageNotice> imageNotice = new List<DradevoImageNotice>();
		public List<Banner> banner = new List<Banner>();
		private EndingPopup_Info m_EndingPopupInfo;

		public void GetUrgentNotice(Action<bool, DradevoException> callback)
		{
			callback(true, null);
		}

		public void GetNormalNotice(Action<bool, DradevoException> callback)
		{
			callback(true, null);
		}

		const int ImageNoticeRequest = 1;

		public void GetImageNotice(Action<bool, DradevoException> callback)
		{
			WebNetworkMgr.instance.SendGetDradevo(new REQUEST_DESC(DRADEVO_CATEGORY.NOTICE, ImageNoticeRequest, callback), DradevoManager.GlobalServerURL + "/notice/ImageNotice");
		}

		public void GetBanner(Action<bool, DradevoException> callback)
		{
			callback(true, null);
		}

		public void GetEndingPopup(Action<bool, DradevoException> callback)
		{
			callback(true, null);
		}

		public EndingPopup_Info GetEndingPopupInfo()
		{
			return m_EndingPopupInfo;
		}

		/// <summary>
		/// A platform web reply for a notice request: a non-zero "status" is success.
		/// </summary>
		public void ResponseNotice(REQUEST_DESC requestDesc, JSONNode root)
		{
			if (requestDesc.subCategory == ImageNoticeRequest && root != null && root["status"].AsInt != 0)
			{
				imageNotice.Clear();
				foreach (JSONNode notice in root["notices"].Children)
				{
					imageNotice.Add(new DradevoImageNotice { idx = notice["idx"].AsInt, isTop = notice["isTop"].AsInt, image_path = notice["image_path"], image_path2 = notice["image_path2"], url = notice["url"] });
				}
			}
			Respond(requestDesc, root);
		}

		public void ResponseEndingPopup(REQUEST_DESC requestDesc, JSONNode root)
		{
			Respond(requestDesc, root);
		}

		internal static void Respond(REQUEST_DESC requestDesc, JSONNode root)
		{
			if (requestDesc.functionCallback == null)
			{
				return;
			}
			if (root != null && root["status"].AsInt != 0)
			{
				requestDesc.functionCallback(true, null);
			}
			else
			{
				requestDesc.functionCallback(false, new DradevoException(root != null ? root.ToString() : "no reply"));
			}
		}
	}
}
