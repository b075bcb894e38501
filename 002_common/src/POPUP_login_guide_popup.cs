/*
 * Shows a sequence of login guide images, one per tap, loaded from a path built from the current
 * language and the image name. Show resets to the first image and clears the SHOW_LOGIN_GUIDE
 * preference. The preference goes to 1 only after the last image has been tapped past, at which
 * point the object is deactivated.
 */
using UnityEngine;

//-----------------------------------------------------------------------
// POPUP_login_guide_popup
//-----------------------------------------------------------------------
public class POPUP_login_guide_popup : MonoBehaviour
{
	/// <summary>
	/// Guide image names in the order they are shown; the count sets how many taps finish the
	/// guide.
	/// </summary>
	private static string[] ACCESS_AUTHORITY = new string[] { "guide_ManagePhone_Banner", "guide_AccessAddress_Banner", "guide_AccessFile_Banner" };
	
	private UITexture _uiTextureGuid;
	private int _guideIndex;
	/// <summary>
	/// {0} takes the language name and {1} the image name.
	/// </summary>
	private string guideFormat = StringManager.Instance().ExcludeAssetBundlePath + "/Update_Patch/Sprite/LoginGuide/{0}/{1}";

	//-----------------------------------------------------------------------
	// InitComponent
	//-----------------------------------------------------------------------
	private void InitComponent()
	{
		_uiTextureGuid = util.GetComponent<UITexture>(this.gameObject, "background/guide_bg");

		UIEventListener.Get(util.Find(this.gameObject, "background")).onClick = OnButton_next_guide;
	}

	//-----------------------------------------------------------------------
	// Show
	//-----------------------------------------------------------------------
	public void Show()
	{
		this.InitComponent();

		_guideIndex = 0;

		string lang = ResourceManager.GetLanguage(ResourceManager.LangType);
		_uiTextureGuid.mainTexture = ResourceManager.Load<Texture2D>(
			string.Format(guideFormat, lang, ACCESS_AUTHORITY[_guideIndex]));
		
		// Cleared here, so closing before the end leaves the guide marked as not finished.
		PlayerPrefs.SetInt("SHOW_LOGIN_GUIDE", 0);
	}

	//-----------------------------------------------------------------------
	// OnButton_next_guide
	//-----------------------------------------------------------------------
	private void OnButton_next_guide(GameObject btnObj)
	{
		++_guideIndex;

		// A tap past the last image marks the guide as seen and hides it rather than wrapping
		// around.
		if (_guideIndex >= ACCESS_AUTHORITY.Length)
		{
			PlayerPrefs.SetInt("SHOW_LOGIN_GUIDE", 1);
			this.gameObject.SetActive(false);
			return;
		}

		string lang = ResourceManager.GetLanguage(ResourceManager.LangType);
		_uiTextureGuid.mainTexture = ResourceManager.Load<Texture2D>(
			string.Format(guideFormat, lang, ACCESS_AUTHORITY[_guideIndex]));
	}
}
