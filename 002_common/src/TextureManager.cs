/*
 * Turns remote images into Texture2D objects and keeps each result twice: as an in-memory entry
 * keyed by URL, and as a PNG on disk named from the URL's hash. Later requests load from disk
 * instead of the network. CoDownloadOrCashingTexture fills the shared dictionary, and concurrent
 * requests for one URL wait on its DOWNLOADING entry instead of starting another download.
 * CoSetDownloadOrCashingTexture applies the result to a UITexture; a per-object sequence number
 * lets only the latest request for an object assign its texture. Mall banner helpers build the
 * image URL from server type and language, and old files are pruned when the singleton is first
 * created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;

/// <summary>
/// 텍스쳐 다운로드 매니저.
/// 저장공간은 PersisentDataPath객체를 사용.( 메모리 캐쉬를 사용하지 않는다 )
/// 기기내에 파일이 있으면 파일명(URL의 해시값)을 이용해서 다운로드하지 않고 기기의 파일을 로드 합니다.
/// 해당 스크립트를 IOS에서 사용 할 시에는 문제가 없으나, Android에서 사용할 시에는 WriteAllBytes() 함수를 이용할 때 파일의 크기가 너무 작으면 io error를 뱉는 경우가 있으니 주의 바람.
/// </summary>

public class TextureManager : MonoBehaviour
{
	/// <summary>
	/// One cache entry per URL. Width and height are filled only after a successful load, and _Size
	/// only when the image came from the network.
	/// </summary>
	[System.Serializable]
	public class CachingTextureItem
	{
		public enum State
		{
			DOWNLOADING,
			DONE
		};
		public State _State;
		public string _URL;
		public Texture2D _Texture;
		public int _Width;
		public int _Height;
		public int _Size;
		
		public string _FileName
		{
			// Same URL, same hash text, same file, as long as the string hash stays stable.
			get { return _URL.GetHashCode().ToString(); }
		}
	}

	/// <summary>
	/// Default folder for cached PNGs, also the folder pruned by ClearOldPng and emptied by
	/// ClearPng.
	/// </summary>
	public string _dir = "DownloadTextures";

	public string _s3Address = string.Empty; 
	
	public Dictionary<string, CachingTextureItem> _dicCashingTextureItem = new Dictionary<string, CachingTextureItem>();
	
	public List<CachingTextureItem> _lstCashingTextureItem = new List<CachingTextureItem>();

#region Singleton
	private static TextureManager _TextureManager = null;

	public static TextureManager instance
	{
		get
		{
			// Lazily creates a GameObject that survives scene loads. Awake runs inside
			// AddComponent and sets the field, then files past the keeping period are deleted.
			if (_TextureManager == null)
			{
				GameObject goContainer = new GameObject();
				goContainer.name = "TextureManagerContainer";
				DontDestroyOnLoad(goContainer);
				
				_TextureManager = goContainer.AddComponent(typeof(TextureManager)) as TextureManager;
				_TextureManager.ClearOldPng();
			}
			
			return _TextureManager;
		}
	}
	
	void Awake()
	{
		// A TextureManager placed in a scene also registers here, so the last one to wake becomes
		// the instance.
		_TextureManager = this;
	}
#endregion Singleton
	
	/// <summary>
	/// Counter raised by every set request; the dictionary below keeps the latest value issued per
	/// UITexture GameObject instance ID.
	/// </summary>
	private long _setTextureSeq = 0;
	private Dictionary<int, long> _dicSetTextureSeq = new Dictionary<int, long>();

	private bool HasTexture(string url)
	{
		if( _dicCashingTextureItem.ContainsKey(url) && _dicCashingTextureItem[url]._State == CachingTextureItem.State.DONE )
		{
			return true;
		}

		return false;
	}

	public IEnumerator CoDownloadOrCashingTexture(string url)
	{
		if (url.Length <= 0) {
			MLog.Log("CoDownloadOrCashingTexture url is null");
			yield break;
		}
		
		// An existing entry means the URL is loaded or loading. The caller waits until the
		// download finishes or its entry is removed on failure, then ends without reading it.
		if( _dicCashingTextureItem.ContainsKey(url) == true )
		{
			if( _dicCashingTextureItem[url]._State == CachingTextureItem.State.DOWNLOADING )
			{
				while(true)
				{
					if( _dicCashingTextureItem.ContainsKey(url) == false){
						yield break;
					}
					if( _dicCashingTextureItem[url]._State != CachingTextureItem.State.DOWNLOADING)
					{
						break;
					}
					yield return null;
				}
			}
			yield break;
		}

		if( _dicCashingTextureItem.ContainsKey(url) == false )
		{
			CachingTextureItem item = new CachingTextureItem();
			item._State = CachingTextureItem.State.DOWNLOADING;
			item._URL = url;

			_dicCashingTextureItem.Add(url, item);
			_lstCashingTextureItem.Add(item);
		}

		CachingTextureItem curItem = _dicCashingTextureItem[url];

		// Disk first; only on a miss is the URL fetched and the result saved as PNG.
		Texture2D tex = ReadPng(curItem._FileName);
		if( tex != null )
		{
			curItem._Texture = tex;
		}
		else
		{
			WWW www = new WWW(url);
			while(!www.isDone && string.IsNullOrEmpty(www.error)){
				yield return null;
			}
			
			if( string.IsNullOrEmpty(www.error) == false )
			{
				Debug.LogError("url: "+url +" error: "+ www.error);
				www.Dispose();
				
				// Removing the entry releases any waiters and lets a later call retry the URL.
				_dicCashingTextureItem.Remove( url );
				yield break;
			}
			
			if( www.textureNonReadable == null ){
				Debug.LogError("tex null;");
				_dicCashingTextureItem.Remove( url );
				yield break;
			}

			curItem._Texture = www.texture;
			curItem._Size = www.size;

			WritePng( curItem._Texture, curItem._FileName );
		}

		// Only now are waiters released; the width and height are set right after, in the same
		// frame.
		curItem._State = CachingTextureItem.State.DONE;

		curItem._Width = curItem._Texture.width;
		curItem._Height = curItem._Texture.height;
	}

	public IEnumerator CoSetDownloadOrCashingTexture(UITexture uiTex, string url)
	{


		if( uiTex == null ){
			Debug.LogError("uiTexi null;");
			yield break;
		}

		// The stored value equals setTextureSeq, because nothing runs between the increment and
		// the store.
		long setTextureSeq = ++_setTextureSeq;
		int instanceID = uiTex.gameObject.GetInstanceID();
		_dicSetTextureSeq[instanceID] = _setTextureSeq;

		yield return StartCoroutine( CoDownloadOrCashingTexture ( url) );
		// The UITexture may have been destroyed while waiting; Unity's null comparison then
		// returns true.
		if( uiTex == null )
		{
			yield break;
		}

		// CoDownloadTexture 하는 동안에 SetTexture가 또 호출되었으면, 이 CoDownloadTexture의 결과는 취소한다.
		// 그리고 호출된 SetTexture가 알아서 SetTexture한다.
		if( (_dicSetTextureSeq.ContainsKey(instanceID) == true && _dicSetTextureSeq[instanceID] > setTextureSeq) )
		{
			// Example: two requests for one object get 5 and 6. When request 5 finishes, the
			// stored 6 is greater, so it leaves the assignment to request 6.
			yield break;
		}

		if( uiTex.shader == null ){
			uiTex.shader = Shader.Find("Unlit/Transparent Colored");
		}

		// A failed download assigns null, clearing whatever the texture showed before.
		if( _dicCashingTextureItem.ContainsKey(url) && _dicCashingTextureItem[url]._State == CachingTextureItem.State.DONE )
		{
			uiTex.mainTexture = _dicCashingTextureItem[url]._Texture;
		}
		else
		{
			uiTex.mainTexture = null;
		}
	}
	
	public Texture2D ReadPng(string fileName, string path="")
	{
		return FileUtilEx.ReadPng( 
									string.Format
									(
										"{0}/{1}", 
										string.IsNullOrEmpty(path) ? _dir : path,
										fileName
									) 
								);
	}
	
	public void WritePng(Texture2D tex, string fileName, string path="")
	{
		// The folder is created before writing so the first save into it succeeds.
		FileUtilEx.CreateDir(string.IsNullOrEmpty(path) ? _dir : path);
		
		FileUtilEx.WritePng(tex, string.Format
							(
								"{0}/{1}", 
								string.IsNullOrEmpty(path) ? _dir : path,
								fileName
							)
						);
	}
	
	public void ClearPng()
	{
		FileUtilEx.DeleteAll(_dir);
	}

	public void ClearOldPng(){

		int dayKeeping = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.DOWNLOAD_TEXTURE_KEEPING_DAY);
		// Example: 7 keeping days at now = 1,000,000 gives 1,000,000 − 604,800 = 395,200 as the
		// limit for deleting older files.
		long oldFileLimit = TimeManager.GetCurrntUTCTime() - (TimeManager.DAY_SEC * dayKeeping);
		FileUtilEx.DeleteAllByDateLimit(_dir, oldFileLimit);
		//예전 폴더경로. 삭제 금지.
		FileUtilEx.DeleteAllByDateLimit("DownloadMallTextures", oldFileLimit);//옛날 파일 관리. 예전 리소스가 파일 용량을 많이 차지해서 정리하기로됨.
	}
	
	/// <summary>
	/// Drops texture references and forgets all entries; files on disk are kept.
	/// </summary>
	public void ReleaseCachingTexture()
	{
		var itr = _dicCashingTextureItem.GetEnumerator();
		while( itr.MoveNext() )
		{
			itr.Current.Value._Texture = null;
		}

		_dicCashingTextureItem.Clear();
		_lstCashingTextureItem.Clear();
	}
	
	
	// Mall 배너 이미지 처리
	public void SetMallImage(MISC_DISPLAY_IMAGE_INFO info, UITexture downloadTexture, GameObject goDefualtTexture)
	{
		StartCoroutine ( CoSetMallImage(info, downloadTexture, goDefualtTexture) );
	}

	private string GetServerString ()
	{
		GameGlobal.ExpectedDB expectedDB = GameGlobal.Instance().GetExpectedDB();
		switch (expectedDB) {
		case GameGlobal.ExpectedDB.DEV:			return "dev";
		case GameGlobal.ExpectedDB.QA_BRANCH:	return "branch";
		case GameGlobal.ExpectedDB.QA_TRANK:	return "trunk";
		case GameGlobal.ExpectedDB.REVIEW:		return "review";
		case GameGlobal.ExpectedDB.LIVE:		return "live";
			
		default:
			MLog.LogError("GetServerString(), Not Found DB Type: " + expectedDB);
			// An unknown DB type is logged and falls back to the dev folder.
			return "dev";
		}
	}

	public string GetImageUrl(string strImage)
	{
		string serverString = GetServerString ();
		// Uses the built-in base when _s3Address is empty. The URL is base + server + "/" +
		// language + "/" + image, so any base must end with a slash.
		string s3Address = string.IsNullOrEmpty (_s3Address) ? @"https://display-images.example/DisplayImage/" : _s3Address;
		string lang = ResourceManager.GetLanguage (ResourceManager.LangType, true);
		string url = string.Format (@"{0}{1}/{2}/{3}", s3Address, serverString, lang, strImage);
		
		return url;
	}
	
	private IEnumerator CoSetMallImage(MISC_DISPLAY_IMAGE_INFO info, UITexture downloadTexture, GameObject goDefualtTexture)
	{
		string url = GetImageUrl (info.bannerImage);
		
		// The placeholder is shown only for uncached images. After loading, the texture object is
		// shown and the placeholder hidden, even when the download failed.
		if (HasTexture(url) == false)
		{
			goDefualtTexture.SetActive (true);
			downloadTexture.mainTexture = null;
		}

		yield return StartCoroutine (CoSetDownloadOrCashingTexture(downloadTexture, url));

		if( downloadTexture != null && downloadTexture.gameObject != null)
		{
			downloadTexture.gameObject.SetActive (true);
		}
		
		if (goDefualtTexture != null) {
			goDefualtTexture.SetActive (false);
		}
	}
}
