// Stand-in for the Google Mobile Ads Unity plug-in (not its code): the request, size and custom
// native event types that the tree's own GoogleMobileAds/Common interfaces name. An ad service that
// shows no ad: these carry nothing, and nothing in the tree implements those interfaces.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}

	public class AdSize
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}
}
