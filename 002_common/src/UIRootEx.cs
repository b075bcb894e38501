/*
 * MonoBehaviour base that caches its GameObject and Transform and runs one-time setup. Awake calls
 * Initialize, which is guarded by _isInitialized, fills both caches, and picks up the
 * SceneMessageEx on the scene object named MainMessage. Release stops coroutines and clears the
 * flag, so Initialize can run again.
 */
using UnityEngine;


public class UIRootEx : MonoBehaviour {
	
	private bool _isCachedGameObject;
	private GameObject _gameObject;
	private bool _isCachedTransform;
	private Transform _transform;

	public SceneMessageEx	_sceneMsg		= null;

	/// <summary>
	/// Declared with new, so these caches apply only through a UIRootEx-typed reference. Setting
	/// null clears the cache, and the next get reads base again.
	/// </summary>
	public new GameObject gameObject {
		get {
			if (!_isCachedGameObject)
			{
				_gameObject = base.gameObject;
				_isCachedGameObject = true;
			}
			return _gameObject;
		}

		set { _gameObject = value; _isCachedGameObject = (_gameObject != null); }
	}

	public new Transform transform {
		get {
			if (!_isCachedTransform)
			{
				_transform = base.transform;
				_isCachedTransform = true;
			}
			return _transform;
		}

		set { _transform = value; _isCachedTransform = (_transform != null); }
	}

	public bool _isInitialized { get; private set; }

	protected virtual void Awake()
	{
		if (_isInitialized)
		{
			return;
		}

		Initialize();
	}

	public virtual void Initialize()
	{
		if (_isInitialized)
		{
			return;
		}
		
		_isInitialized = true;		
		gameObject = base.gameObject;
		transform = base.transform;

		GameObject objMain = GameObject.Find("MainMessage");
		if( objMain == null )		return;

		_sceneMsg = objMain.GetComponent<SceneMessageEx>();
	}

	protected virtual void OnEnable()
	{
	}

	/// <summary>
	/// Called when a pooled list item is put back (GridClipping.DeletePoolMemory). The base holds no
	/// textures of its own, so it frees nothing.
	/// </summary>
	public virtual void ReleaseTexture()
	{
	}

	public virtual void Release()
	{
		CoroutineEx.StopAllCoroutineEx(this);
		StopAllCoroutines();
		_isInitialized = false;
	}
}
