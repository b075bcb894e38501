/*
 * Makes its object open a webview on click, with the URL chosen by the current ResourceManager
 * language; the click handler is registered each time the object is enabled.
 */
using UnityEngine;
using GodLib;

public class LinkURLComp : MonoBehaviour 
{

	public string LinkURL_KR_AOS = string.Empty;
	public string LinkURL_JP_AOS = string.Empty;
	public string LinkURL_CS_AOS = string.Empty;
	public string LinkURL_CT_AOS = string.Empty;
	public string LinkURL_EN_AOS = string.Empty;

	public string LinkURL_KR_IOS = string.Empty;
	public string LinkURL_JP_IOS = string.Empty;
	public string LinkURL_CS_IOS = string.Empty;
	public string LinkURL_CT_IOS = string.Empty;
	public string LinkURL_EN_IOS = string.Empty;

	void OnEnable()
	{
		UIEventListener.Get(gameObject).onClick = OnButton_ShowURL;
	}

	void OnButton_ShowURL( GameObject eventObj )
	{
		ShowURL();
	}

	string GetURL()
	{
		string URL = string.Empty;

		// Korean, Japanese, Chinese and Taiwan map to their own fields; every other language falls
		// back to the English URL.
		if( ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN )
		{
			URL = LinkURL_KR_AOS;
		}
		else if( ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE )
		{
			URL = LinkURL_JP_AOS;	
		}
		else if( ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_CHINESE )
		{
			URL = LinkURL_CS_AOS;
		}
		else if( ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_TAIWAN )
		{
			URL = LinkURL_CT_AOS;
		}
		else
		{
			URL = LinkURL_EN_AOS;
		}

		return URL;
	}

	public void ShowURL()
	{
		string URL = GetURL();
		
		// An empty URL for the current language means the click does nothing.
		if( URL.Length > 0 )
		{
			Welmeza.DradevoManager.ShowWebview( URL, closeLinkURL );
		}
	}

	/// <summary>
	/// Close callback passed to the webview; it only writes a log line.
	/// </summary>
	void closeLinkURL()
	{
		MLog.Log("[LinkURLComp] closeLinkURL");
	}
}
