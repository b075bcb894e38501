/*
 * Inspector settings for a localization tester that also runs in edit mode: a language, a display
 * mode, a test key and value, and a reload flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MojitoLocalizeTester : MonoBehaviour
{
    public enum LANG_TYPE
    {
        STRING_KEY,
        LT_KOREAN,
        LT_ENGLISH,
        LT_JAPANESE,
        LT_CHINESE,
        LT_TAIWAN,
        LT_FRENCH,
        LT_GERMAN,
        LT_VIETNAM,
    }

    public enum MODE
    {
        ALL,
        LABEL_ONLY,
    }

    private MODE _prevMode = MODE.ALL;
    public MODE _mode = MODE.ALL;

    /// <summary>
    /// The private previous value starts equal to the public one, so the two differ only after the
    /// inspector value is changed.
    /// </summary>
    private LANG_TYPE _prevLangType = LANG_TYPE.LT_KOREAN;
    public LANG_TYPE _langType = LANG_TYPE.LT_KOREAN;

    public string _testKey;
    public string _testValue;

    public bool _reload;
}
