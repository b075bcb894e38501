using GodLib;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System.Linq;

public class POPUP_common_popup_video_top : POPUP_Base
{
    /// <summary>
    /// Hides the backboard one frame after start, after popup setup has had a chance to enable it.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        NGUITools.SetActive(transform.Find("back_board").gameObject, false);
    }
    UILabel _uiLabel;
    void InitComponent()
    {
        UIEventListener.Get(util.Find(gameObject, "Anchor - Center/Button")).onClick = OnButton_btn_close;
        _uiLabel = util.GetComponent<UILabel>(gameObject, "Anchor - Center/Label");

        // 처음에는 건너뛰기 텍스트를 보여주지 않는다
        NGUITools.SetActive(_uiLabel.gameObject, false);
    }

    public override void Initialize()
    {
        base.Initialize();

        InitComponent();

        // 백버튼 이벤트 (안드로이드)
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);

        StartCoroutine("MovieStart");
    }

    /// <summary>
    /// Skipping needs two taps: the first shows the skip hint, and a second tap within two seconds
    /// stops the movie.
    /// </summary>
    bool bTouch = false;                // 무빙 스킵 버튼을 한 번 눌렀는지
    void OnButton_btn_close(GameObject btnobj)
    {
        // 스킵 관련   
        if (!bTouch)
        {
            // 버튼을 한 번 체크한 상태(건너뛰기 할지 말지 의사 확인 한 번 하는 상태)   
            bTouch = true;
            // Restarting the coroutine resets the two-second window rather than running two
            // timers.
            StopCoroutine("ShowText");
            StartCoroutine("ShowText");
        }
        else
        {
            // 무빙 강제 종료   
            MovieTextureEx movie = OBDAVIA.MobileMovieManager.Instance.MovieTexture;
            if (movie != null)
            {
                movie.ForceStop();
            }
        }
    }

    /// <summary>
    /// Waits one frame before loading and another before playing; if no movie texture exists,
    /// nothing plays and OnFinishMovie is called straight away.
    /// </summary>
    IEnumerator MovieStart()
    {
        yield return null;
        // 오프닝 무비 파일 리스트
        List<string> movieList = new List<string>();
        movieList.Add("intro.mp4");

        MovieTextureEx movieTexture = OBDAVIA.MobileMovieManager.Instance.MovieTexture;

        if (movieTexture != null)
        {
            movieTexture.LoadMovieList(movieList.AsEnumerable(), OnFinishMovie);

            // BGM을 볼륨 20% 낮추고 + 새션을 추가해준다   
            SoundManager.instance.SetVolume(0.2f, true);

            yield return null;
            movieTexture.PlayMovieList();

            // Input is re-enabled here so the skip button can be tapped during playback.
            UICamera.isEnableInput = true;
            // 무한 볼륨 조정 되는 버그 수정을 위해 MUTE를 풀어준다
            SoundManager.instance._MuteBGM = false;
        }
        else
        {
            OnFinishMovie();
        }
    }

    /// <summary>
    /// Runs on normal end and on a forced skip; both popups close and the play count drops before
    /// okAction runs.
    /// </summary>
    void OnFinishMovie()
    {
        MLog.Log("OnFinishMovie Sound");

        // 현재 사용중인 BGM은 무조건 끈다   
        SoundManager.instance.StopBGM();

        // BGM_intro 를 들고 있는 Select_card_POP을 닫는다.    
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
            // A stored BGMSet of 0 means unmuted; any other value mutes.
            SoundManager.instance._MuteBGM = PlayerPrefs.GetInt("BGMSet") == 0 ? false : true;
            SoundManager.instance.Play(new SoundInfo() { isBGM = true, soundName = "Sound/BGM_Lobby" });

            var popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.OPTION_POPUP_VIDEO) as POPUP_common_popup_video;
            if (popup != null)
            {
                PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OPTION_POPUP_VIDEO }, popup.gameObject);
            }
        }

        PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE .OPTION_POPUP_VIDEO_TOP }, gameObject);

        if (OBDAVIA.MobileMovieManager.Instance != null)
        {
            OBDAVIA.MobileMovieManager.Instance.PlayingMovieCount--;
        }

        if (_PopupInfo.okAction != null)
        {
            _PopupInfo.okAction(); 
        }
    }

    /// <summary>
    /// Clearing bTouch after two seconds means a later tap starts the two-step skip again.
    /// </summary>
    IEnumerator ShowText()
    {
        NGUITools.SetActive(_uiLabel.gameObject, true);
        yield return new WaitForSeconds(2.0f);
        NGUITools.SetActive(_uiLabel.gameObject, false);
        // 위 코루틴이 끝나면 2초가 지난 것임...
        bTouch = false;
    }
}
