/*
 * In Awake, looks under the assigned root for the title object named after the current language,
 * falling back to English. ShowBI later activates that title if it was found.
 */
using UnityEngine;

public class BIControl : MonoBehaviour
{
	public GameObject _GoBI = null;
	private GameObject _goTitle = null;

	// Use this for initialization
	void Awake()
	{
		if( _GoBI == null )
		{
			// With no root, no title is cached, so ShowBI does nothing.
			return;
		}
		
        string animationPath = GetTitlePath();
        _goTitle = util.Find(_GoBI, animationPath);
	}	

    private string GetTitlePath()
    {
        switch (ResourceManager.LangType)
        {
            case ResourceManager.LANGUAGE_TYPE.LT_KOREAN:
                return "LOGIN_TITLE";
            case ResourceManager.LANGUAGE_TYPE.LT_JAPANESE:
                return "LOGIN_TITLE_JP";
            case ResourceManager.LANGUAGE_TYPE.LT_CHINESE:
                return "LOGIN_TITLE_CHN";
            case ResourceManager.LANGUAGE_TYPE.LT_TAIWAN:
                return "LOGIN_TITLE_CT";
            default:
                return "LOGIN_TITLE_EN";
        }

    }

	public void ShowBI()
	{
		if(_goTitle != null)
			_goTitle.SetActive( true );
	}
}
