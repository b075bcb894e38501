/*
 * Captures the screen, shows it in a screenshot popup, then shares it through an Android send
 * intent and asks the server for the matching reward. Share records the reward kind, share kind
 * and reward widget, then starts the ShareScreenshot coroutine. The coroutine captures the screen
 * and sets the popup title through SetSnsRewardTypeText. SendShare saves the image, launches the
 * intent, calls RequestReward and switches off the widget's reward display. These steps share the
 * type, share_type and _goPopup fields, so Share must run before SendShare for them to hold the
 * right values.
 */
using UnityEngine;

using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;

public class ShareController : MonoBehaviour
{
    /// <summary>
    /// Cached singleton. It is filled lazily by instance, first from the scene and otherwise by
    /// creating a new object.
    /// </summary>
    static ShareController s_Instance = null;

    /// <summary>
    /// Blocks overlapping captures. It is set at the start of ShareScreenshot and cleared only
    /// after its one-second wait, so any Share call made during that time is ignored.
    /// </summary>
    private bool isProcessing = false;
    public bool Processing { get { return isProcessing; } }

    /// <summary>
    /// SNS_REWARD_TYPE_END marks that no SNS reward is pending. RequestReward resets it to that
    /// value after sending.
    /// </summary>
    [HideInInspector]
    public SNS_REWARD_TYPE type { get; set; }

    /// <summary>
    /// The object carrying a ShareReward whose reward display SendShare hides. It is cleared after
    /// use so it is hidden only once.
    /// </summary>
    private GameObject _goPopup = null;

    public enum ShareType
    {
        SNS = 0,
        JOY,

        END
    };

    ShareType share_type = ShareType.SNS;

    public static ShareController instance
    {
        get
        {
            if (!s_Instance)
            {
                s_Instance = (FindObjectOfType(typeof(ShareController)) as ShareController);
                if (!s_Instance)
                {
                    GameObject _gameObject = new GameObject();
                    _gameObject.name = "ShareController";
                    s_Instance = _gameObject.AddComponent(typeof(ShareController)) as ShareController;
                    DontDestroyOnLoad(s_Instance);
                }
            }

            return s_Instance;
        }
    }

    public void Init()
    {

    }

        // Use this for initialization
    void Awake()
    {
		// Parents this controller under a shared PlatformControllerBase object, creating it and
		// keeping it across scene loads if it is missing.
		GameObject GO = GameObject.Find("PlatformControllerBase");
		if(GO == null)
		{
			GO = new GameObject("PlatformControllerBase");			
			DontDestroyOnLoad(GO);
		}
        GO.transform.localPosition = Vector3.zero;
		GO.transform.localScale = Vector3.one;
		GO.transform.localRotation = Quaternion.identity;
		this.transform.parent = GO.transform;
    }

    /// <summary>
    /// The coroutine is started by name, so the method name ShareScreenshot must stay unchanged.
    /// The object passed in is shown only while the capture runs.
    /// </summary>
    public void Share(Transform tf, SNS_REWARD_TYPE _type, GameObject go)
    {
        type = _type;
        share_type = ShareType.SNS;
        _goPopup = go;
        if (tf != null)            
            StartCoroutine("ShareScreenshot", tf.gameObject);
        else
            StartCoroutine("ShareScreenshot", null);
    }

    /// <summary>
    /// Resets type to END, so an SNS share made through this overload gets the default title s2358
    /// and sends END as its reward kind.
    /// </summary>
    public void Share(Transform tf, ShareType srType, GameObject go = null)
    {
        share_type = srType;
        type = SNS_REWARD_TYPE.SNS_REWARD_TYPE_END;
        _goPopup = go;
        if (tf != null)
            StartCoroutine("ShareScreenshot", tf.gameObject);
        else
            StartCoroutine("ShareScreenshot", null);
    }

    public IEnumerator ShareScreenshot(GameObject go)
    {        
        if (isProcessing)
            yield break;

        isProcessing = true;
        NGUITools.SetActive(go, true);
        yield return null;
        // Waiting for the end of the frame lets the object just activated be drawn before
        // ReadPixels reads the screen.
        yield return new WaitForEndOfFrame();
		PopupManager.HideWaitLockPacket();

        Texture2D screenTexture = null;
		// Capture returns one static texture that every call reuses, so a later capture overwrites
		// the image the popup holds.
		screenTexture = ScreenCapture.Capture();
		yield return null;
        GameObject popup = PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SCREENSHOT });
        POPUP_common_popup_screenshot uiRoot = popup.GetComponent<POPUP_common_popup_screenshot>();
        if (uiRoot != null)
        {
            uiRoot.SetScreenShot(screenTexture);

            SetSnsRewardTypeText(uiRoot);
        }
        // Holds the shown object and the isProcessing lock for one more second before releasing
        // them.
        yield return new WaitForSeconds(1);

        NGUITools.SetActive(go, false);

        isProcessing = false;
    }

    /// <summary>
    /// Titles are picked by share kind, then by reward type. Any SNS type not listed falls back to
    /// s2358, and share kinds other than SNS and JOY leave the title unchanged.
    /// </summary>
    void SetSnsRewardTypeText(POPUP_common_popup_screenshot uiRoot)
    {
        if (share_type == ShareType.SNS)
        {
            if (type == SNS_REWARD_TYPE.SNS_REWARD_SKILL)
            {
                uiRoot.uiLabelTitle.text = StringManager.Instance().GetString("s2348");
            }
            else if (type == SNS_REWARD_TYPE.SNS_REWARD_BATTLE_RESULT)
            {
                uiRoot.uiLabelTitle.text = StringManager.Instance().GetString("s2349");
            }
            else if (type == SNS_REWARD_TYPE.SNS_REWARD_CHARACTER)
            {
                uiRoot.uiLabelTitle.text = StringManager.Instance().GetString("s2826");
            }
            else if (type == SNS_REWARD_TYPE.SNS_REWARD_GOODS)
            {
                uiRoot.uiLabelTitle.text = StringManager.Instance().GetString("s2827");
            }
            else if (type == SNS_REWARD_TYPE.SNS_REWARD_RANK)
            {
                uiRoot.uiLabelTitle.text = StringManager.Instance().GetString("s2828");
            }
            else
            {
                uiRoot.uiLabelTitle.text = StringManager.Instance().GetString("s2358");
            }
        }
        else if (share_type == ShareType.JOY)
        {
            uiRoot.uiLabelTitle.text = StringManager.Instance().GetString("FreeJOY_Share");
        }
    }

    void RequestReward()
    {
        if (share_type == ShareType.SNS)
        {
            NetworkProcess.Instance().Send_CG_USE_SNS_REWARD(type);
            type = SNS_REWARD_TYPE.SNS_REWARD_TYPE_END;
        }
        else if (share_type == ShareType.JOY)
        {
            // A JOY share asks for a free charge only while the free-charge count is above zero.
            if (GameGlobal.Instance().GetFreeChargeCount() > 0)
                NetworkProcess.Instance().Send_CG_FREE_CHARGE();
        }
    }

    public void SendShare(Texture2D tx)
    {
        //------ 서버 pingpong, 캡쳐할 때는 서버 pingpong 안보냄. 클라에서 보내서 가짜 이슈.
        NetworkProcess.Instance().Send_CG_DELAYED_PINGPONG();

        byte[] bytes = tx.EncodeToPNG();
        
        // The file name is only accurate to the second, so two shares within the same second write
        // the same file.
        string filePath = Path.Combine(Application.persistentDataPath, (DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png"));
        File.WriteAllBytes(filePath, bytes);


        if (Application.isEditor == false)
        {
            AndroidJavaClass i = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject iObject = new AndroidJavaObject("android.content.Intent");
            iObject.Call<AndroidJavaObject>("setAction", i.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uObject = uClass.CallStatic<AndroidJavaObject>("parse", "file://" + filePath);
            iObject.Call<AndroidJavaObject>("putExtra", i.GetStatic<string>("EXTRA_STREAM"), uObject);

            iObject.Call<AndroidJavaObject>("setType", "image/jpeg");

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            jo.Call("startActivity", iObject);
        }


        // The reward is requested as soon as the intent is launched, without waiting for any
        // result from the share activity.
        RequestReward();

        if (_goPopup != null)
        {
            ShareReward uiSns = _goPopup.GetComponent<ShareReward>();
            if (uiSns != null)
            {
                uiSns.SetOnOff(false);
            }
            _goPopup = null;
        }

		PopupManager.HideWaitLockPacket();
    }
}
