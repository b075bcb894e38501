/*
 * Base for modal in-game popups, each derived from a Unity component that is shown on its own game
 * object. Init must run first: it stores the main game object, reads the countdown length and
 * builds the optional timer label. Show hides the base UI and starts the countdown and fade
 * coroutines, which are started by string name so that the close paths can stop them by name. Ok
 * and Cancel run Close, which plays the out animation, reports the result to the callback and
 * hands control back to the main UI. ShowMap and HideMap scale the widget alpha values so the map
 * can be seen while the screen is touched.
 */
using UnityEngine;
using System.Collections;

public class popup_base : MonoBehaviour
{
    public delegate void CallBackFunc(bool bOk);

    public bool IsShow { get; protected set; }

    /// <summary>
    /// Used by every method after Init, so Init must be called before Show or any close method.
    /// </summary>
    protected ingame_main _main;
    protected CallBackFunc _callBackFunc;

    /// <summary>
    /// Set only when Init builds the timer prefab; CheckTime writes to it, so Show starts that
    /// coroutine under the same condition Init uses.
    /// </summary>
    protected UILabel _goTimeLabel;
    protected GameObject cls;
    protected bool _isShowMap = false;

    protected int _limitTime = 10;
    protected Animation _popupAni = null;

	public virtual void Init(ingame_main main,CallBackFunc func = null)
    {
        _main = main;
        // Overrides the default of 10 with the map's popup time, so the countdown length comes
        // from map data.
        _limitTime = _main.MapLogicInfo.normalPopupTime;
        _callBackFunc = func;
        Transform trans = util.FindChildRecursive(gameObject.transform, "time_count", false);
        if (trans && _main.UseDummyServer == false)
        {
            cls = trans.gameObject;
			// The countdown widget is created as a child of the "time_count" node, and only when
			// that node exists and the dummy server is not in use.
			GameObject go = NGUITools.AddChild( trans.gameObject,ResourceManager.Load<GameObject>( "Prefab/INGAME_POPUP_TIME_COUNT" ) );
            GameObject timeLabel = util.FindChildRecursive(go.transform, "time_num", false).gameObject;
            _goTimeLabel = timeLabel.GetComponent<UILabel>();
        }

        _popupAni = gameObject.GetComponent<Animation>();
    }

    public virtual void Show()
    {
        IsShow = true;
        _main.ActiveBaseUI(false);
        gameObject.SetActive(true);

        // The child lookup repeats Init's test so that CheckTime never runs when _goTimeLabel was
        // not assigned.
        Transform trans = util.FindChildRecursive(gameObject.transform,"time_count",false);
        if( trans && _main.UseDummyServer == false )
        {
            // Started by string so that StopCoroutine("CheckTime") in Close and SimpleClose can
            // stop it; a method-reference start would not be stopped by the string form.
            StartCoroutine("CheckTime");
        }

        Transform text_show_map = util.FindChildRecursive(gameObject.transform,"text_next",false);
        if(text_show_map)
        {
            StartCoroutine("HideShowMapDesc");
        }

        if(_popupAni != null && _popupAni.GetClip("common_popup_in"))
            _popupAni.Play("common_popup_in");
    }

    IEnumerator CheckTime()
    {
        // Counts down on a local copy, so the popup can be shown again and start from the full
        // time. With 10 the label shows 10 down to 0 across 10 one-second waits. The timer sound
        // plays once, right after 4 is shown. After 0 the counter reaches -1 and Cancel runs at
        // once, with no further wait.
        int limitTime = _limitTime;
        while (true)
        {
            _goTimeLabel.text = limitTime.ToString();
            limitTime--;
            if (limitTime == 3)
            { 
                SoundManager.instance.Play(new SoundInfo()
                { 
                     isBGM = false,
                     soundName = "Sound/FX_Timer",
                });
            }
            if (limitTime < 0) break;
            yield return new WaitForSeconds(1f);
        }
        Cancel();
    }

    /// <summary>
    /// Waits 2 seconds, then every 0.05 s lowers the alpha of each widget under "text_next" by
    /// 0.05, so a widget at alpha 1 fades out in about 20 steps. The break leaves only the widget
    /// loop, so the coroutine keeps running until a close method stops it by name.
    /// </summary>
    IEnumerator HideShowMapDesc()
    {
        GameObject goShowMapDesc = util.FindChildRecursive(this.transform, "text_next", false).gameObject;

        yield return new WaitForSeconds(2f);
        while (true)
        {
            UIWidget[] ws = goShowMapDesc.GetComponentsInChildren<UIWidget>(true);
            foreach (var w in ws)
            {
                Color color = w.color;
                color.a -= 0.05f;
                w.color = color;
                if (color.a <= 0)
                    break;
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    protected virtual IEnumerator Close( bool bOk )
    {
        // Cleared before the animation and the callback. If Show runs again during that time,
        // IsShow is true and the final block leaves the popup open.
        IsShow = false;
        StopCoroutine("CheckTime");
        StopCoroutine("HideShowMapDesc");
        // Restores the alpha values that ShowMap scaled down, so that the popup is shown at normal
        // alpha when it opens again.
        if( _isShowMap ) HideMap();

        if (_popupAni != null && _popupAni.GetClip("common_popup_out"))
            yield return StartCoroutine(util.WaitAnimation(_popupAni, "common_popup_out"));

        if (_callBackFunc != null) _callBackFunc(bOk);
        
        if (IsShow == false)
        {
            _main.ActiveBaseUI(true);
            _main.InGamePopupManager.ResetCurPopup();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A close path that reports nothing: no callback runs and the popup manager is not reset. The
    /// base UI comes back before the out animation, not after it.
    /// </summary>
    IEnumerator SimpleClose()
    {
        IsShow = false;
        StopCoroutine("CheckTime");
        StopCoroutine("HideShowMapDesc");
        if (_isShowMap) HideMap();
        _main.ActiveBaseUI(true);
        if (_popupAni != null && _popupAni.GetClip("common_popup_out"))
            yield return StartCoroutine(util.WaitAnimation(_popupAni, "common_popup_out"));


        gameObject.SetActive(false);
    }


    public void SimpleCancel()
    {
        StartCoroutine(SimpleClose());
    }


    public void Cancel()
    {
        StartCoroutine(Close(false));
    }

    public void Ok()
    {
        StartCoroutine( Close( true ) );
    }

    public void ShowMap()
    {
        _isShowMap = true;
        // Multiplies alpha by 0.2 on the popup widgets and by 0.01 on the black box. HideMap
        // multiplies by 5 and 100 to undo this, so 1.0 becomes 0.2 and then 1.0 again. The two
        // calls must alternate, or the alpha values drift.
        UIWidget[] ws = gameObject.GetComponentsInChildren<UIWidget>(true);
        foreach (var w in ws)
        {
            Color color = w.color;
            color.a *= 0.2f;
            w.color = color;
        }

        ws = _main.UIBlackBox.GetComponentsInChildren<UIWidget>(true);
        foreach (var w in ws)
        {
            Color color = w.color;
            color.a *= 0.01f;
            w.color = color;
        }
    }

    public void HideMap()
    {
        _isShowMap = false;
        UIWidget[] ws = gameObject.GetComponentsInChildren<UIWidget>(true);
        foreach (var w in ws)
        {
            Color color = w.color;
            color.a *= 5.0f;
            w.color = color;
        }

        ws = _main.UIBlackBox.GetComponentsInChildren<UIWidget>(true);
        foreach (var w in ws)
        {
            Color color = w.color;
            color.a *= 100.0f;
            w.color = color;
        }
    }

    /// <summary>
    /// While the map is shown, the first frame with no touch on the screen restores the popup.
    /// ShowMap therefore only has effect while a finger is held down.
    /// </summary>
    void Update()
    {
        if (_isShowMap == false)
            return;

        if (Input.touchCount == 0)
        {
            HideMap();
        }
    }
}
