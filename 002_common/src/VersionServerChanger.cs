/*
 * Turns the version label into a hidden switch: twenty clicks, each within five seconds of the
 * previous one, flip the version server flag between QA and Live at once and show a popup whose OK
 * loads scene_clear.
 */
using GodLib;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VersionServerChanger : MonoBehaviour
{
    private UILabel _lblVersion;

    private float _lastClickTime = 0;
    private int _curClickCount = 0;

    private float LIMIT_CLICK_TIME = 5f; // 시간 한계
    private int MAX_CLICK_COUNT = 20;

    void Awake()
    {
        InitComponent();
    }

    /// <summary>
    /// Needs a UILabel on the same object; the label is enlarged to 600 by 40 and its collider is
    /// kept from resizing automatically.
    /// </summary>
    void InitComponent()
    {
        _lblVersion = this.gameObject.GetComponent<UILabel>();
        _lblVersion.width = 600;
        _lblVersion.height = 40;
        _lblVersion.autoResizeBoxCollider = false;
        UIEventListener.Get(this.gameObject).onClick = OnClick_VersionLabel;
    }

    void OnClick_VersionLabel(GameObject go)
    {
        // The count restarts when more than LIMIT_CLICK_TIME seconds have passed since the
        // previous click. Example: clicks at 10 and 16 give 10 + 5 < 16, so the count resets to 1.
        if (_lastClickTime + LIMIT_CLICK_TIME < Time.time)
            _curClickCount = 0;

        _lastClickTime = Time.time;
        _curClickCount++;
        MLog.Log("ClickVersionLabel:" + Time.time + ", " + _curClickCount);

        // The counter is reset only by the popup's OK, so each further click before that flips the
        // server again; with _isVersion false every click past the limit shows the toast.
        if (_curClickCount >= MAX_CLICK_COUNT)
        {
            if (BuildSetting._isVersion == false)
            {
                PopupManager.ShowToast("Not Available in BuildSetting._isVersion == false", POPUP_common_popup_resize_toast.TYPE.COMMON);
                return;
            }

            bool bIsQA = !WebDefineURL.IsVersionServerQA;
            WebDefineURL.IsVersionServerQA = bIsQA;

            string strServer = "QA";
            if (WebDefineURL.IsVersionServerQA)
                strServer = "QA";
            else
                strServer = "Live";

            PopupInfo pi = new PopupInfo()
            {
                isLock = true,
                message = "Change to " + strServer + "  Server",
                okAction = () =>
                {
                    _curClickCount = 0;
                    // NGUI : Re-load to change info
                    SceneManager.LoadScene("scene_clear");
                }
            };
            PopupManager.ShowPopupEx(pi);
        }
    }
}
