/*
 * Lazily provides a single MobileMovieManager that owns the MovieTextureEx instantiated from the
 * MovieManager prefab and a UIRoot whose size scales the movie. It also tracks a playing-movie
 * count that drives IsEnabled.
 */
using UnityEngine;
using GodLib;
namespace OBDAVIA
{
	public class MobileMovieManager : MonoBehaviour {
	

		static MobileMovieManager		_instance = null;
	
		public static MobileMovieManager Instance	{
			get	{
				// A manager found in the scene is returned as it is, and only a newly created one
				// gets InitMovie and the constrained 1280x720 UIRoot. _instance is set before
				// InitMovie because InitMovie parents the prefab copy under it.
				if( _instance == null )			{
					_instance = FindObjectOfType(typeof(MobileMovieManager)) as MobileMovieManager;
					if( _instance == null ) {
						GameObject managerObject = new GameObject("MobileMovieManager");

                        _instance = managerObject.AddComponent<MobileMovieManager>();

                        _instance.InitMovie();

                        _instance.Add_UI_Root();
                    }
                }
                return _instance;
			}
		}

		private bool _isEnabled;
		private int _playingMovieCount;

		private MovieTextureEx _movieTexture;

		private UIRoot _uiRoot;

		public UIRoot UIRoot
		{
			get { return _uiRoot; }
		}

		private void Add_UI_Root()
        {
			_uiRoot = this.gameObject.AddComponent<UIRoot>();
			_uiRoot.scalingStyle = UIRoot.Scaling.Constrained;
			_uiRoot.fitHeight = true;
			_uiRoot.fitWidth = true;
			_uiRoot.manualWidth = 1280;
			_uiRoot.manualHeight = 720;
        }

		public MovieTextureEx MovieTexture
		{
			get { return _movieTexture; }
		}

		public int PlayingMovieCount
		{
			get	{ return _playingMovieCount; }
			set {
				if (_playingMovieCount != value)
				{
					_playingMovieCount = value;

					// Only a changed value is handled: 1 or more enables, and 0 or less stores 0
					// and disables, so setting -2 leaves 0.
					if (_playingMovieCount >= 1) {
						_isEnabled = true;
					}
					else if (_playingMovieCount <= 0) {
						_playingMovieCount = 0;
						_isEnabled = false;
					}
				}
			}
		}

		public bool IsEnabled {
			get { return _isEnabled; }
			set { _isEnabled = value; }
        }

		public void Release()
		{
			// Only the static reference is cleared; the object stays, and the next Instance read
			// can find it again.
			_instance	=	null;
		}

		public void InitMovie()
		{
			ReleaseMovieTexture();

			GameObject prefabs = ResourceManager.Load(string.Format("{0}/{1}",StringManager.Instance().ExcludeAssetBundlePath,"MovieManager")) as GameObject;

			GameObject info = Instantiate(prefabs);		
			// Keeps the prefab's name instead of the name with the (Clone) suffix.
			info.name = prefabs.name;
			info.transform.parent = _instance.gameObject.transform;

			_movieTexture = info.GetOrAddComponent<MovieTextureEx>();
		}

		public void ReleaseMovieTexture()
		{
			if (_movieTexture != null)
			{
				_movieTexture.StopMovie();

				_movieTexture	=	null;
			}
		}
	
		public bool isMovie ()
		{
			// Reading Instance creates a manager when none exists yet.
			if (Instance != null)
				return Instance.IsEnabled;	

			return false;
		}
	}
}
