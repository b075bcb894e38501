// Plain stand-in for the game's servers: what boot asks of the platform's content and CDN addresses,
// which the start points at http://127.0.0.1:8000: the maintenance by-pass check (this machine may
// pass) and the version reply (this build's version, live, no patch, the LOCAL server addresses).
using System;
using Newtonsoft.Json.Linq;

public static class Platform
{
	internal static void Register()
	{
		Web.On("CheckByPassIP", request => "1");
		Web.On("aos", Version);
		Web.On("version", Version);
	}

	static string Version(WebRequest request)
	{
		string Url(int port) => "http://127.0.0.1:" + port;
		var live = new JObject
		{
			["state"] = 0,
			["patch_version"] = 0,
			["login_url"] = Url(8000),
			["friend_url"] = Url(8001),
			["guild_url"] = Url(7000),
			["report_url"] = Url(9000),
			["mission_url"] = Url(3000),
			["billing_url"] = Url(8500),
			["promotion_url"] = Url(5500),
			["misc_url"] = Url(8800),
			["mw_url"] = Url(9300),
			["sg_url"] = Url(9300),
			["tutorial_pass"] = "",
			["display_image_url"] = Url(8000) + "/DisplayImage/",
		};
		return new JObject
		{
			["client_version"] = BuildSetting.MajorVersion + "." + BuildSetting.MinorVersion,
			["bundle_url"] = Url(8000) + "/bundle/",
			["webview_url"] = "",
			["fullpatch_version"] = 0,
			["download_360_url"] = "",
			["live"] = live,
			["review"] = live,
		}.ToString();
	}
}
