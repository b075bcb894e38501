/*
 * Plays a queue of movie files one after another through the MediaPlayerCtrl on the same object
 * and shows them on child 0, plus child 1 when modal. LoadMovieList must run first, because it
 * fills the queue, stores the completion callback and hooks the ready, first-frame and end events.
 * PlayMovieList loads the head of the queue, OnReady starts playback and its sound, and OnFinished
 * either loads the next name or restores input and calls the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using GodLib;

[RequireComponent(typeof(MediaPlayerCtrl))]
public class MovieTextureEx : MonoBehaviour {
	private MediaPlayerCtrl m_movieTexture;
	
	public MediaPlayerCtrl movieTexture {
		get {
			return m_movieTexture;
		}
	}
	
	const float _planeConst = 0.2f;	//	映像の回転とスケールの補正（mp4だと間違った値で入るようですが、 詳細不明）

	public bool _isModal;

	[System.NonSerialized]
	public bool _SkipMovie;
	
	public Queue<string> movie_names = new Queue<string>();	//	再生するmp4ファイル名

	/// <summary>
	/// The camera stays off until OnReady finds no camera for this layer.
	/// </summary>
	private void Awake() {
		//カメラを非表示にする
		Camera cam = GetComponent<Camera>();
		if (cam != null)
		{
			cam.enabled = false;
		}
		
		m_movieTexture = GetComponent<MediaPlayerCtrl>();
	}
	
	void SetScale (float width, float height) {
		//  現状、横ピッタリになるサイズになっています （映像の縦横比までは忖度しませんので、縦横比が同じ映像の場合はフルサイズで再生されます。）
		transform.localScale = new Vector3( width, height, 1);
		
		//	ダウンロードしてもMovieTexture.widthなどで取れないので、パラメタで指定
	}
	
	public void SetPlanePos(float x, float y)
	{
		Transform child = transform.GetChild(0);

		child.localPosition = new Vector3(x, y, 0.0f);
	}

	PlayMovieComplete playMovieComplete;

	/// <summary>
	/// Any previous queue is discarded, and the callback is kept until the last OnFinished invokes
	/// it once and clears it.
	/// </summary>
	public void LoadMovieList(IEnumerable<string> names, PlayMovieComplete movieComplete) {
		playMovieComplete = movieComplete;

		//	再生キューを作っておく
		movie_names.Clear();
		names.Each(x => movie_names.Enqueue(x));
		m_movieTexture.OnReady = OnReady;
		m_movieTexture.OnVideoFirstFrameReady = OnVideoFirstFrameReady;
		m_movieTexture.OnEnd = OnFinished;
	}

	public void PlayMovieList()
	{
		float width = OBDAVIA.MobileMovieManager.Instance.UIRoot.manualWidth;
		float height = OBDAVIA.MobileMovieManager.Instance.UIRoot.activeHeight;
		
		PlayMovieList(width, height);
	}

	public void PlayMovieList(float width, float height)
	{
		//	f_screen、 fit_width、fit_heightを考慮し、置換
		SetScale (width, height);
		
		//	動画をスキップする場合はcallbackを呼ぶ
		if (_SkipMovie){
			if (playMovieComplete != null) playMovieComplete.Invoke();
		
			return;
		}				
		
		if (movie_names.Count == 0) {
			Debug.LogError ("movie_names.Count == 0");
			return;
		}

		UICamera.isEnableInput = false;
		
		//	再生キューから最初だけ読み込む
		string file_name = movie_names.FirstOrDefault();

		m_movieTexture.m_strFileName = file_name;
			
		m_movieTexture.Load(m_movieTexture.m_strFileName);
	}

	/// <summary>
	/// Started from OnReady only for intro files, after their BGM was requested. It polls every
	/// frame, so it does not finish while the BGM time stays at 0.
	/// </summary>
	IEnumerator PlayMovieAndSound()
	{
		while (SoundManager.instance.GetSound(true).GetComponent<AudioSource>().time == 0.0f)
		{
			//0.0秒の時はまだシーンのロード中
			yield return null;
		}

		//一時停止してから停止する。これは、シーン切り替え時にprepareが連続で呼ばれると再生速度がおかしくなるため。
		SoundManager.instance.GetSound(true).Pause();
		yield return null;

		//先頭にシークを合わせるため、時間は0.0秒を設定
		SoundManager.instance.GetSound(true).GetComponent<AudioSource>().time = 0.0f;

		//シーン切り替え直後に再生が速くなってしまうので、1秒待ってから再度ポーズ解除。
		yield return new WaitForSeconds(1.0f);
		yield return null;
		SoundManager.instance.GetSound(true).Resume();
	}

	void OnVideoFirstFrameReady()
	{
		MLog.Log("[MovieTextureEx::OnVideoFirstFrameReady] State : ");

		//	Planeを有効に
		Transform child = transform.GetChild(0);		
		child.gameObject.SetActive(true);

		// GetChild(1) is called even when not modal, so the object needs at least two children.
		Transform child2 = transform.GetChild(1);

		if ( _isModal) {
			child2.gameObject.SetActive(true);
		} else {
			child2.gameObject.SetActive(false);
			_isModal = false;
		}

		// This is cleared after the first call and only LoadMovieList registers it, so it runs
		// once per list rather than once per movie.
		m_movieTexture.OnVideoFirstFrameReady = null;
	}

	void OnReady() {
		MLog.Log("[MovieTextureEx::OnReady] State : " + m_movieTexture.GetCurrentState());
		
		if (m_movieTexture.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY	) {	

			bool cameraFoundFlag = false;
			// This object's own camera is enabled only when NGUI has no camera for this object's
			// layer.
			Camera nguiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
			if (nguiCamera != null) {
				cameraFoundFlag = true;
			}
			
			if (!cameraFoundFlag) {
				//カメラを表示する
				Camera cam = GetComponent<Camera>();
				if (cam != null)
				{
					cam.enabled = true;
				}
			}
			
			string file_name = m_movieTexture.m_strFileName;
			m_movieTexture.Play();
			// The sound name is the file name with its extension removed, so intro.mp4 gives
			// intro. Intro files play it as BGM under the bundle path with _kr when LangType is 0
			// and _jp otherwise. google_splash files play no sound, and all other files play
			// Sound/name as a non-BGM sound.
			if(file_name.Contains("intro."))
			{
				//スキップ時に動画と同時に鳴っている音声が止まらなかったので動画のpause処理にあわせて一緒に止まるように改善
				SoundManager.instance.Play(new SoundInfo { soundName = string.Format("{0}/{1}_{2}", StringManager.Instance().ExcludeAssetBundlePath,file_name.Remove(file_name.FindIndex((x) => x == '.'), file_name.Length - file_name.FindIndex((x) => x == '.')),
				                                                       (ResourceManager.LangType == 0)? "kr": "jp"), isBGM = true });
				StartCoroutine ("PlayMovieAndSound");
			} else if(file_name.Contains("google_splash")){
			} else {
				SoundManager.instance.Play (new SoundInfo { soundName = string.Format ("Sound/{0}", file_name.Remove (file_name.FindIndex ((x) => x == '.'), file_name.Length - file_name.FindIndex ((x) => x == '.'))), isBGM = false });
			}

			// This is cleared only once the READY state is reached, so it runs once per load;
			// OnFinished registers it again before loading the next file.
			m_movieTexture.OnReady = null;
		}
	}
	
	void OnFinished() {
		MLog.Log("[MovieTextureEx::OnFinished]");
		
		// The head is dequeued only while the current name is still in the queue, so after
		// ForceStop's Clear nothing is removed and the final branch runs.
		if ( movie_names.Contains(m_movieTexture.m_strFileName ))
			movie_names.Dequeue();
		
		StopMovie();
		
		//	まだ、再生する動画がある場合	
		if (movie_names.Count > 0 ) {		
			m_movieTexture.UnLoad();

			m_movieTexture.OnReady = OnReady;
			PlayMovieList();
			
			return;
		}

		UICamera.isEnableInput = true;
					
		//	Planeを無効に
		Transform child = transform.GetChild(0);		
		child.gameObject.SetActive(false);

		if ( _isModal) {
			Transform child2 = transform.GetChild(1);

			child2.gameObject.SetActive(false);

			_isModal = false;
		}

		m_movieTexture.UnLoad();
		m_movieTexture.OnEnd = null;

		if (playMovieComplete != null) {
			MLog.Log("[MovieTextureEx::OnFinish] Call playMovieComplete");
			playMovieComplete.Invoke();
			playMovieComplete = null;
		}
	}

	public void StopMovie()
	{
		m_movieTexture.Stop();

		//	Planeを無効に
		Transform child = transform.GetChild(0);		
		child.gameObject.SetActive(false);

		if ( _isModal) {
			Transform child2 = transform.GetChild(1);

			child2.gameObject.SetActive(false);

			_isModal = false;
		}

		//	カメラを無効にする（カメラは無効にしないと、Moduleの汎用画像が消える）
		Camera cam = GetComponent<Camera>();
		if (cam != null)
		{
			cam.enabled = false;
		}

		//	Planeの位置をリセット
		SetPlanePos(0,0);
	}

	//	シーンロード時に強制的に動画再生を停止する
	public void ForceStop()
	{
		// Empties the queue, then runs the finish path so that no further movie starts.
		movie_names.Clear();
		OnFinished();
	}
	
	
}
