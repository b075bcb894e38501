/*
 * A lazily created singleton MonoBehaviour that instantiates a UI root prefab and then places
 * scene root UIs, five stacked popup slots, toasts, always-on-top objects, the HUD, chat and a
 * record button under its pivots. The first Instance access builds the container and runs
 * Initialize, which locates the pivots and cameras and fills the popup slot array. Popups flow
 * through SetPopup, which picks a slot, moves the popup under that slot's pivot, reassigns layers
 * and re-ranks camera and panel depths. A slot counts as occupied while its _GoPopup is non-null.
 * Most public methods return early, or Instance returns null, when the current scene is the game
 * scene.
 */
using GodLib;
using static Packet_GC;
using static Packet_OC;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIManager : MonoBehaviour
{
	/// <summary>
	/// One popup slot. _Pivot, _Camera and _Layer are set once in CreatePopupInfos, SetPopup
	/// assigns _PopupBase and _GoPopup, and a non-null _GoPopup marks the slot as occupied.
	/// </summary>
	[Serializable]
	public class PopupInfo
	{
		public GameObject _GoPopup;

		public Transform _Pivot;

		public int _Layer;

		public Camera _Camera;

		public POPUP_Base _PopupBase;
	}

	public enum SHOP_NAVI_STATE
	{
		NONE,
		SHOP_CASH,
		JOYMALL,
		CHARACTER,
		SKILL,
		DICE_DUST,
		GOODS,
		POWDER_MALL,
		LUXURY,
		SHOP_TOPAZ
	}

	private static GUIManager _instance = null;

	private static GameObject _container;

	/// <summary>
	/// Slot i pairs with pivot "PivotPopup/Popup{i+1}" and layer "DEPTH{i+1}". Methods index these
	/// entries without null checks, so they rely on Initialize having run.
	/// </summary>
	private PopupInfo[] _arrPopupInfo = new PopupInfo[5];

	/// <summary>
	/// The arrays and the CreatePopupInfos loop use the literal 5, so changing this constant alone
	/// does not resize them.
	/// </summary>
	public const int MAX_POPUP = 5;

	public int[] _arrCameraDepth = new int[5]
	{
		14,
		24,
		34,
		44,
		54
	};

	/// <summary>
	/// The base panel depth for each slot, matched by index to _arrLayerName in ChangePanelDepth,
	/// so DEPTH3 maps to 70.
	/// </summary>
	public int[] _arrPanelDepth = new int[5]
	{
		50,
		60,
		70,
		80,
		90
	};

	public string[] _arrLayerName = new string[5]
	{
		"DEPTH1",
		"DEPTH2",
		"DEPTH3",
		"DEPTH4",
		"DEPTH5"
	};

	public object _GuiRootArg;

	private GameObject _goUIRoot;

	private GUIUpdateResolution _guiUpdateResolution;

	private GUIhud _guiHud;

	private GUIChat _guiChat;

	private GUIIOSRecordComp _guiIOSRecord;

	/// <summary>
	/// Holds the root UI for each scene. Roots that are not current stay here inactive, so
	/// CreateCurrentRootUI can reuse them.
	/// </summary>
	private Dictionary<GameGlobal.SCENE, GameObject> _dicGoUiRoot = new Dictionary<GameGlobal.SCENE, GameObject>();

	/// <summary>
	/// Reused by ChangePanelDepth and ChangeCameraDepth, which replace and clear these lists on
	/// each call.
	/// </summary>
	private List<UIPanel> _lstCachePanel = new List<UIPanel>();

	private List<Camera> _lstCacheCamera = new List<Camera>();

	public bool _Initialized
	{
		get;
		private set;
	}

	public Transform _pivotUIRoot
	{
		get;
		private set;
	}

	public Transform _PivotToast
	{
		get;
		private set;
	}

	public Transform _PivotAlwaysOnTop
	{
		get;
		private set;
	}

	public Transform _PivotAlwaysOnTopAnchorBottom
	{
		get;
		private set;
	}

	public GameObject _goCurrentRootUI
	{
		get;
		private set;
	}

	public GameObject _goHud
	{
		get
		{
			return _guiHud.gameObject;
		}
	}

	public Camera _CameraUIRoot
	{
		get;
		private set;
	}

	public Camera _CameraAlwaysOnTop
	{
		get;
		private set;
	}

	public GUIUpdateResolution GUIUpdateResolution
	{
		get
		{
			return _guiUpdateResolution;
		}
	}

	public static bool IsValidScene()
	{
		switch (GameGlobal.Instance().GetCurrentScene())
		{
		case GameGlobal.SCENE.SCENE_NONE:
		case GameGlobal.SCENE.SCENE_GAME:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Logs and returns null in the game scene. Otherwise the container is created on first access,
	/// or again after Destroy, and Initialize runs synchronously, so every pivot property is set
	/// before the first caller gets the instance.
	/// </summary>
	public static GUIManager Instance
	{
		get
		{
			if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
			{
				MLog.LogCritical("GUIManager called in game scene.");
				return null;
			}
			if (!_instance)
			{
				_container = new GameObject();
				_container.name = "GUIManagerContainer";
				_instance = _container.AddComponent<GUIManager>();
				_instance.Initialize();
				MLog.Log("UIManagerContainer was created");
			}
			return _instance;
		}
	}

	private void Start()
	{
		// Keeps the container alive across scene loads, so the popup slots and cached roots
		// persist.
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Chat is built lazily under PivotUIRoot. If the prefab fails to load, this returns null and a
	/// later call tries again.
	/// </summary>
	public GUIChat GetChat()
	{
		if (_guiChat == null)
		{
			GameObject prefab = ResourceManager.Load("Prefab/COMMON_CHAT") as GameObject;
			if (prefab != null)
			{
				GameObject goChat = UnityEngine.Object.Instantiate(prefab);
				goChat.name = goChat.name.Replace("(Clone)", string.Empty);
				_guiChat = goChat.AddComponent<GUIChat>();
				_guiChat.Initialize();
				goChat.transform.parent = _pivotUIRoot;
				goChat.transform.localPosition = Vector3.zero;
				goChat.transform.localScale = Vector3.one;
			}
		}
		return _guiChat;
	}

	private void CreatePopupInfos()
	{
		for (int i = 0; i < 5; i++)
		{
			_arrPopupInfo[i] = new PopupInfo();
			// For i = 0 the slot uses child "PivotPopup/Popup1" and layer DEPTH1. Each pivot
			// starts inactive and is activated only when its slot is handed out.
			_arrPopupInfo[i]._Pivot = util.Find(_goUIRoot, "PivotPopup/Popup" + (i + 1), false).transform;
			_arrPopupInfo[i]._Camera = util.GetComponent<Camera>(_arrPopupInfo[i]._Pivot.gameObject, "Camera", false);
			_arrPopupInfo[i]._Layer = LayerMask.NameToLayer("DEPTH" + (i + 1));
			_arrPopupInfo[i]._Pivot.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Order matters here: UIRoot must be instantiated first because every pivot is searched under
	/// it, and _PivotToast must be found before SetActiveToastCamera reads it. _Initialized is set
	/// last.
	/// </summary>
	private void Initialize()
	{
		UnityEngine.Object original = ResourceManager.Load(string.Format("{0}/UIRoot", StringManager.Instance().ExcludeAssetBundlePath));
		_goUIRoot = (UnityEngine.Object.Instantiate(original) as GameObject);
		_goUIRoot.transform.parent = base.transform;
		_goUIRoot.name = "UIRoot";
		_guiUpdateResolution = _goUIRoot.GetComponent<GUIUpdateResolution>();
		_pivotUIRoot = util.Find(_goUIRoot, "PivotUIRoot", false).transform;
		_CameraUIRoot = util.GetComponent<Camera>(_pivotUIRoot.gameObject, "Camera", false);
		CreatePopupInfos();
		_PivotToast = util.Find(_goUIRoot, "PivotToast", false).transform;
		_PivotAlwaysOnTop = util.Find(_goUIRoot, "PivotAlwaysOnTop", false).transform;
		_PivotAlwaysOnTopAnchorBottom = util.Find(_goUIRoot, "PivotAlwaysOnTop/AnchorBottom", false).transform;
		_CameraAlwaysOnTop = util.GetComponent<Camera>(_PivotAlwaysOnTop.gameObject, "Camera", false);
		PopupManager.InitToast();
		SetActiveToastCamera(false);
		_Initialized = true;
	}

	public static void Destroy()
	{
		// Clearing _instance makes the next Instance access rebuild everything from scratch.
		if (!(_container == null))
		{
			UnityEngine.Object.Destroy(_container);
			_instance = null;
			_container = null;
		}
	}

	/// <summary>
	/// Besides returning the component, this switches _goCurrentRootUI to the cached root without
	/// activating it. It returns null if the scene has no cached root.
	/// </summary>
	public UIRootEx GetSceneRoot(GameGlobal.SCENE sceneType)
	{
		if (_dicGoUiRoot.ContainsKey(sceneType))
		{
			_goCurrentRootUI = _dicGoUiRoot[sceneType];
			return _goCurrentRootUI.GetComponent<UIRootEx>();
		}
		return null;
	}

	public UIRootEx CreateCurrentRootUI(GameGlobal.SCENE sceneType)
	{
		// Keys are gathered in removedScenes and removed after the loops, because removing entries
		// while the enumerator is live would invalidate it.
		Dictionary<GameGlobal.SCENE, GameObject>.Enumerator rootEnumerator = _dicGoUiRoot.GetEnumerator();
		List<GameGlobal.SCENE> removedScenes = new List<GameGlobal.SCENE>();
		// Entering login discards every cached root together with the HUD and chat. Other scenes
		// discard only the login, character-create and room roots and keep the rest for reuse.
		if (sceneType == GameGlobal.SCENE.SCENE_LOGIN)
		{
			while (rootEnumerator.MoveNext())
			{
				removedScenes.Add(rootEnumerator.Current.Key);
				UnityEngine.Object.Destroy(rootEnumerator.Current.Value);
				// These calls sit inside the loop, so they run once per cached root and not at all
				// when the dictionary is empty.
				Instance.DestroyBaseHud();
				Instance.DestroyChat();
			}
		}
		else
		{
			while (rootEnumerator.MoveNext())
			{
				if (rootEnumerator.Current.Key == GameGlobal.SCENE.SCENE_LOGIN || rootEnumerator.Current.Key == GameGlobal.SCENE.SCENE_CHARCREATE || rootEnumerator.Current.Key == GameGlobal.SCENE.SCENE_ROOM)
				{
					removedScenes.Add(rootEnumerator.Current.Key);
					UnityEngine.Object.Destroy(rootEnumerator.Current.Value);
				}
			}
		}
		for (int i = 0; i < removedScenes.Count; i++)
		{
			_dicGoUiRoot.Remove(removedScenes[i]);
		}
		if (_goCurrentRootUI != null)
		{
			_goCurrentRootUI.SetActive(false);
		}
		// The component name and prefab path come from the current scene message, so that message
		// must be set before this method is called.
		string componentName = GameGlobal.Instance().currentSceneMsg._ComponentName;
		if (_dicGoUiRoot.ContainsKey(sceneType))
		{
			_goCurrentRootUI = _dicGoUiRoot[sceneType];
			_goCurrentRootUI.SetActive(true);
			// A reused root is reactivated, and its component is looked up by name. The result is
			// null if that component is not a UIRootEx.
			return _goCurrentRootUI.GetComponent(componentName) as UIRootEx;
		}
		string prefabName = GameGlobal.Instance().currentSceneMsg._PrefabName;
		GameObject prefab = ResourceManager.Load(prefabName) as GameObject;
		GameObject goRoot = UnityEngine.Object.Instantiate(prefab);
		goRoot.name = prefab.name;
		if (goRoot != null)
		{
			_dicGoUiRoot.Add(sceneType, goRoot);
			// A new root is cached, gets the named component, and is parented under PivotUIRoot
			// with unit scale and zero position.
			UIRootEx result = goRoot.AddComponentByName(componentName) as UIRootEx;
			_goCurrentRootUI = goRoot;
			goRoot.transform.parent = _pivotUIRoot;
			goRoot.transform.localScale = Vector3.one;
			goRoot.transform.localPosition = Vector3.zero;
			return result;
		}
		return null;
	}

	public void ReleaseCurrentRootUI()
	{
		if (!(_goCurrentRootUI == null))
		{
			// Only the first matching entry is removed. The break also avoids continuing a foreach
			// over a dictionary that was just modified, which would throw.
			foreach (KeyValuePair<GameGlobal.SCENE, GameObject> item in _dicGoUiRoot)
			{
				if (item.Value == _goCurrentRootUI)
				{
					_dicGoUiRoot.Remove(item.Key);
					break;
				}
			}
			UnityEngine.Object.Destroy(_goCurrentRootUI);
		}
	}

	public void OnReceiveGCPacket(int packetType, object packetObj)
	{
		PACKET_GC packetType2 = (PACKET_GC)packetType;
		// The int is cast to PACKET_GC and forwarded to the POPUP_Base of every occupied slot,
		// from slot 0 upward. OC packets below follow the same path.
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			if (!(_arrPopupInfo[i]._GoPopup == null))
			{
				POPUP_Base popup = _arrPopupInfo[i]._GoPopup.GetComponent<POPUP_Base>();
				if (popup != null)
				{
					popup.OnReceiveGCPacket(packetType2, packetObj);
				}
			}
		}
	}

	public void OnReceiveOCPacket(int packetType, object packetObj)
	{
		PACKET_OC packetType2 = (PACKET_OC)packetType;
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			if (!(_arrPopupInfo[i]._GoPopup == null))
			{
				POPUP_Base popup = _arrPopupInfo[i]._GoPopup.GetComponent<POPUP_Base>();
				if (popup != null)
				{
					popup.OnReceiveOCPacket(packetType2, packetObj);
				}
			}
		}
	}

	public void SetAlwaysOnTop(GameObject go)
	{
		go.transform.parent = _PivotAlwaysOnTop;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		// Applies the pivot's layer to the whole hierarchy, so the always-on-top camera renders
		// it. SetAlwaysOnTopOnlyPivot skips this step, so the object keeps its own layer.
		NGUITools.SetLayer(go, _PivotAlwaysOnTop.gameObject.layer);
	}

	public void SetAlwaysOnTopOnlyPivot(GameObject go)
	{
		go.transform.parent = _PivotAlwaysOnTop;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Finds the slot by Unity layer number and returns null if no slot uses that layer. It hides
	/// the pivots of empty slots, then activates the chosen slot's pivot even if that slot is
	/// already occupied.
	/// </summary>
	public PopupInfo GetPopupInfo(int layer)
	{
		int slotIndex = Array.FindIndex(_arrPopupInfo, (PopupInfo x) => x._Layer == layer);
		if (slotIndex == -1)
		{
			return null;
		}
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			if (_arrPopupInfo[i]._GoPopup == null)
			{
				_arrPopupInfo[i]._Pivot.gameObject.SetActive(false);
			}
		}
		_arrPopupInfo[slotIndex]._Pivot.gameObject.SetActive(true);
		return _arrPopupInfo[slotIndex];
	}

	public PopupInfo GetEmptyPopupInfo()
	{
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			if (_arrPopupInfo[i]._GoPopup == null)
			{
				_arrPopupInfo[i]._Pivot.gameObject.SetActive(false);
			}
		}
		int slotIndex = -1;
		// Scans from the top slot downward and stops at the first slot that is occupied and not
		// closing, so slotIndex ends as the lowest reusable slot above it. Example: slot 0 is
		// open, slot 1 is closing and slots 2 to 4 are empty; i = 4, 3, 2 and 1 each set
		// slotIndex, i = 0 breaks, and the result is slot 1. If slot 4 is open and not closing,
		// the result is null even when lower slots are free.
		for (int i = _arrPopupInfo.Length - 1; i >= 0; i--)
		{
			if (!(_arrPopupInfo[i]._GoPopup != null))
			{
				slotIndex = i;
				continue;
			}
			bool isClosing = _arrPopupInfo[i]._PopupBase != null && _arrPopupInfo[i]._PopupBase._PopupInfo != null && _arrPopupInfo[i]._PopupBase._PopupInfo._isClosing;
			if (isClosing)
			{
				slotIndex = i;
				continue;
			}
			break;
		}
		if (slotIndex == -1)
		{
			return null;
		}
		_arrPopupInfo[slotIndex]._Pivot.gameObject.SetActive(true);
		return _arrPopupInfo[slotIndex];
	}

	/// <summary>
	/// Maps the layer name to a base depth, then compresses all panel depths under go, including
	/// inactive ones, into consecutive ranks above that base, keeping equal depths equal. Example:
	/// panels at 0, 0, 5 and 12 on DEPTH2 (base 60) with addDepth 0 become 61, 61, 62 and 63. An
	/// unknown layer is logged and leaves the depths unchanged.
	/// </summary>
	public void ChangePanelDepth(GameObject go, int layer, int addDepth = 0)
	{
		string layerName = LayerMask.LayerToName(layer);
		int popupRootPanelLayer = -1;
		for (int i = 0; i < _arrLayerName.Length; i++)
		{
			if (_arrLayerName[i].Equals(layerName))
			{
				popupRootPanelLayer = _arrPanelDepth[i];
				break;
			}
		}
		if (popupRootPanelLayer == -1)
		{
			MLog.Log("ChangePanelDepth failed. layer:" + layer);
		}
		else
		{
			_lstCachePanel.Clear();
			_lstCachePanel = new List<UIPanel>(go.transform.GetComponentsInChildren<UIPanel>(true));
			_lstCachePanel.Sort((UIPanel lhs, UIPanel rhs) => lhs.depth.CompareTo(rhs.depth));
			// The sentinel makes the first panel always raise rank to 1, provided no panel's depth
			// is exactly -10000.
			int prevDepth = -10000;
			int rank = 0;
			for (int j = 0; j < _lstCachePanel.Count; j++)
			{
				UIPanel panel = _lstCachePanel[j];
				if (panel.depth != prevDepth)
				{
					rank++;
				}
				prevDepth = panel.depth;
				panel.depth = popupRootPanelLayer + rank + addDepth;
			}
			_lstCachePanel.Clear();
		}
	}

	/// <summary>
	/// Applies the same ranking to the cameras under go, placing them above the slot camera.
	/// Example: slot camera 34 and child cameras at -1 and 3 become 35 and 36.
	/// </summary>
	private void ChangeCameraDepth(GameObject go, PopupInfo popupInfo)
	{
		float depth = popupInfo._Camera.depth;
		_lstCacheCamera.Clear();
		_lstCacheCamera = new List<Camera>(go.transform.GetComponentsInChildren<Camera>(true));
		_lstCacheCamera.Sort((Camera lhs, Camera rhs) => lhs.depth.CompareTo(rhs.depth));
		float prevDepth = -10000f;
		float rank = 0f;
		for (int i = 0; i < _lstCacheCamera.Count; i++)
		{
			Camera camera = _lstCacheCamera[i];
			if (camera.depth != prevDepth)
			{
				rank += 1f;
			}
			prevDepth = camera.depth;
			camera.depth = depth + rank;
		}
		_lstCacheCamera.Clear();
		// Asks NGUI's UICamera to resort after the depth changes, so its ordering follows the new
		// camera depths.
		UICamera.mainCamera.GetComponent<UICamera>().Resort();
	}

	public PopupInfo SetPopup(GameObject goPopup, bool changeLayer, int layer)
	{
		PopupInfo popupInfo = null;
		// A caller layer of 12 is replaced by 16 and looked up as a fixed slot through
		// GetPopupInfo. Any other layer is ignored in favour of the free slot's own layer.
		if (layer == 12)
		{
			layer = 16;
			popupInfo = GetPopupInfo(layer);
		}
		else
		{
			popupInfo = GetEmptyPopupInfo();
			if (popupInfo != null)
			{
				layer = popupInfo._Layer;
			}
		}
		if (popupInfo == null)
		{
			// When no slot is available, the popup is destroyed and a "popup full" toast is shown.
			if (goPopup != null)
			{
				UnityEngine.Object.Destroy(goPopup);
				PopupManager.ShowToastID("error_popup_full");
			}
			return null;
		}
		// _PopupBase is recorded so GetEmptyPopupInfo can later check whether this popup is
		// closing.
		popupInfo._PopupBase = goPopup.GetComponent<POPUP_Base>();
		goPopup.transform.parent = popupInfo._Pivot;
		goPopup.transform.localScale = Vector3.one;
		goPopup.name = goPopup.name.Replace("(Clone)", string.Empty);
		if (changeLayer)
		{
			NGUITools.SetLayer(goPopup, layer);
			ChangePanelDepth(goPopup, layer);
		}
		else
		{
			// Without changeLayer, only objects that share the root's original layer move to the
			// slot layer, while others keep their layers. The popup's own cameras are also
			// re-ranked above the slot camera.
			int popupRootLayer = goPopup.layer;
			util.ActionChildRecursive(goPopup.transform, delegate(Transform tr)
			{
				if (tr.gameObject.layer == popupRootLayer)
				{
					tr.gameObject.layer = layer;
				}
			});
			ChangeCameraDepth(goPopup, popupInfo);
			ChangePanelDepth(goPopup, layer);
		}
		// Set last because this field is what marks the slot as occupied.
		popupInfo._GoPopup = goPopup;
		return popupInfo;
	}

	public int GetPopupCount()
	{
		int popupCount = 0;
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			if (!(_arrPopupInfo[i]._GoPopup == null))
			{
				popupCount++;
			}
		}
		return popupCount;
	}

	public void DestroyCommonPopup()
	{
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			if (!(_arrPopupInfo[i]._GoPopup == null))
			{
				POPUP_Base popup = _arrPopupInfo[i]._GoPopup.GetComponent<POPUP_Base>();
				// Destroys only popups whose type value is between 2 and 8 inclusive. _GoPopup is
				// not cleared, but Unity's == null check on a destroyed object makes the slot read
				// as empty afterwards.
				if (!(popup == null) && 1 < (int)popup._PopupInfo.popupType && (int)popup._PopupInfo.popupType < 9)
				{
					UnityEngine.Object.DestroyImmediate(popup.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Destroys immediately, ignores the scene, and clears each slot. ClearAllPopup, by contrast,
	/// uses deferred Destroy and does nothing in the game scene.
	/// </summary>
	public void DestroyAllPopup()
	{
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			if (!(_arrPopupInfo[i]._GoPopup == null))
			{
				UnityEngine.Object.DestroyImmediate(_arrPopupInfo[i]._GoPopup);
				_arrPopupInfo[i]._GoPopup = null;
			}
		}
	}

	/// <summary>
	/// Searches slot roots first, checking only each popup's root object. It then searches the
	/// always-on-top, bottom-anchor and toast subtrees in that order, returning the first match or
	/// null.
	/// </summary>
	public T GetPopupRoot<T>() where T : POPUP_Base
	{
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			if (!(_arrPopupInfo[i]._GoPopup == null))
			{
				T popup = _arrPopupInfo[i]._GoPopup.GetComponent<T>();
				if (!(popup == null))
				{
					return popup;
				}
			}
		}
		T componentInChildren = _PivotAlwaysOnTop.GetComponentInChildren<T>();
		if (componentInChildren != null)
		{
			return componentInChildren;
		}
		componentInChildren = _PivotAlwaysOnTopAnchorBottom.GetComponentInChildren<T>();
		if (componentInChildren != null)
		{
			return componentInChildren;
		}
		componentInChildren = _PivotToast.GetComponentInChildren<T>();
		if (componentInChildren != null)
		{
			return componentInChildren;
		}
		return null;
	}

	/// <summary>
	/// The result is the matched POPUP_Base returned as a UIRootEx, or null if no occupied slot has
	/// that type.
	/// </summary>
	public UIRootEx GetPopupRoot(PopupManager.POPUPTYPE type)
	{
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			if (!(_arrPopupInfo[i]._GoPopup == null))
			{
				POPUP_Base popup = _arrPopupInfo[i]._GoPopup.GetComponent<POPUP_Base>();
				if (!(popup == null) && popup._PopupInfo.popupType == type)
				{
					return popup;
				}
			}
		}
		return null;
	}

	public GameObject GetPoup(string layerName)
	{
		int slotIndex = 0;
		// "DEPTH1" to "DEPTH5" map to slots 0 to 4, and "LAST_DEPTH" maps to the highest occupied
		// slot. Any other name, or LAST_DEPTH with every slot empty, returns null. GetPopupCamera
		// and GetPopupPivot use the same mapping.
		if (layerName.Equals("DEPTH1"))
		{
			slotIndex = 0;
		}
		else if (layerName.Equals("DEPTH2"))
		{
			slotIndex = 1;
		}
		else if (layerName.Equals("DEPTH3"))
		{
			slotIndex = 2;
		}
		else if (layerName.Equals("DEPTH4"))
		{
			slotIndex = 3;
		}
		else if (layerName.Equals("DEPTH5"))
		{
			slotIndex = 4;
		}
		else
		{
			if (!layerName.Equals("LAST_DEPTH"))
			{
				return null;
			}
			slotIndex = GetLastPopupDepth();
			if (slotIndex < 0)
			{
				return null;
			}
		}
		return _arrPopupInfo[slotIndex]._GoPopup;
	}

	/// <summary>
	/// Returns the index of the highest occupied slot, or -1 when every slot is empty.
	/// </summary>
	private int GetLastPopupDepth()
	{
		for (int i = _arrPopupInfo.Length - 1; i >= 0; i--)
		{
			if (_arrPopupInfo[i]._GoPopup != null)
			{
				return i;
			}
		}
		return -1;
	}

	public void SetToast(GameObject goToast)
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			return;
		}
		// Only reparents the toast; its scale and position are not reset here.
		goToast.transform.parent = _PivotToast;
	}

	public void SetWaitLockPacket(GameObject goWaitLockPacket)
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			return;
		}
		goWaitLockPacket.transform.parent = _PivotAlwaysOnTop;
		goWaitLockPacket.transform.localScale = Vector3.one;
	}

	public void DisableEmptyPopupPivot()
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			return;
		}
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			PopupInfo popupInfo = _arrPopupInfo[i];
			if (popupInfo._GoPopup == null)
			{
				popupInfo._Pivot.gameObject.SetActive(false);
			}
		}
	}

	public void SetActiveToastCamera(bool flag)
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			return;
		}
		// Looks only for a direct child named "Camera" and silently does nothing if there is none.
		Transform trCamera = _PivotToast.Find("Camera");
		if (trCamera == null)
		{
			return;
		}
		trCamera.gameObject.SetActive(flag);
	}

	public void SetActiveAlwaysOnTopCamera(bool flag)
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			return;
		}
		Transform trCamera = _PivotAlwaysOnTop.Find("Camera");
		if (trCamera == null)
		{
			return;
		}
		trCamera.gameObject.SetActive(flag);
	}

	/// <summary>
	/// HUD creation is lazy. The Update methods below call _guiHud immediately afterwards, so they
	/// depend on the prefab loading.
	/// </summary>
	private void MakeHud()
	{
		if (_guiHud == null)
		{
			GameObject prefab = ResourceManager.Load("Prefab/COMMON_HUD") as GameObject;
			if (prefab != null)
			{
				GameObject goHud = UnityEngine.Object.Instantiate(prefab);
				goHud.name = goHud.name.Replace("(Clone)", string.Empty);
				_guiHud = goHud.AddComponent<GUIhud>();
				goHud.transform.parent = _pivotUIRoot;
				goHud.transform.localPosition = Vector3.zero;
				goHud.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Outside the game scene, this creates the HUD if needed before setting the chat label. The
	/// two methods that follow do the same for the guild notice and wallet info.
	/// </summary>
	public void UpdateHudChat(string msg)
	{
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
		{
			MakeHud();
			_guiHud.SetChatLabel(msg);
		}
	}

	public void UpdateHudGuildChat(string msg)
	{
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
		{
			MakeHud();
			_guiHud.SetGuildNotice(msg);
		}
	}

	public void UpdateBaseHud()
	{
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
		{
			MakeHud();
			_guiHud.SetWalletInfo(GameGlobal.Instance().WalletInfo);
		}
	}

	/// <summary>
	/// Also destroys the record button, so CreateCurrentRootUI's login cleanup removes it along
	/// with the HUD.
	/// </summary>
	public void DestroyBaseHud()
	{
		if (_guiHud != null)
		{
			UnityEngine.Object.Destroy(_guiHud.gameObject);
			_guiHud = null;
		}
		if (_guiIOSRecord != null)
		{
			UnityEngine.Object.Destroy(_guiIOSRecord.gameObject);
			_guiIOSRecord = null;
		}
	}

	public void DestroyChat()
	{
		if (!(_guiChat == null))
		{
			UnityEngine.Object.Destroy(_guiChat.gameObject);
			_guiChat = null;
		}
	}

	public void ClearAllPopup()
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			return;
		}
		for (int i = 0; i < _arrPopupInfo.Length; i++)
		{
			if (!(_arrPopupInfo[i]._GoPopup == null))
			{
				UnityEngine.Object.Destroy(_arrPopupInfo[i]._GoPopup);
				_arrPopupInfo[i]._GoPopup = null;
			}
		}
	}

	public void ClearAlwaysOnTop()
	{
		if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			return;
		}
		// Destroys everything added under the bottom anchor and the always-on-top pivot, but keeps
		// children named "PivotAlwaysOnTop", "Camera" or "AnchorBottom" so the structure found in
		// Initialize survives. Destroy is deferred, so the children being enumerated are not
		// removed mid-loop.
		IEnumerable<Transform> childAll = _PivotAlwaysOnTopAnchorBottom.GetChildAll();
		using (IEnumerator<Transform> anchorBottomEnumerator = childAll.GetEnumerator())
		{
			while (anchorBottomEnumerator.MoveNext())
			{
				Transform current = anchorBottomEnumerator.Current;
				if (current.name.Equals("AnchorBottom"))
				{
					continue;
				}
				UnityEngine.Object.Destroy(current.gameObject);
			}
		}
		IEnumerable<Transform> childAll2 = _PivotAlwaysOnTop.GetChildAll();
		using (IEnumerator<Transform> alwaysOnTopEnumerator = childAll2.GetEnumerator())
		{
			while (alwaysOnTopEnumerator.MoveNext())
			{
				Transform current2 = alwaysOnTopEnumerator.Current;
				if (current2.name.Equals("PivotAlwaysOnTop") || current2.name.Equals("Camera") || current2.name.Equals("AnchorBottom"))
				{
					continue;
				}
				UnityEngine.Object.Destroy(current2.gameObject);
			}
		}
	}

	public Camera GetPopupCamera(string layerName)
	{
		int slotIndex = 0;
		if (layerName.Equals("DEPTH1"))
		{
			slotIndex = 0;
		}
		else if (layerName.Equals("DEPTH2"))
		{
			slotIndex = 1;
		}
		else if (layerName.Equals("DEPTH3"))
		{
			slotIndex = 2;
		}
		else if (layerName.Equals("DEPTH4"))
		{
			slotIndex = 3;
		}
		else if (layerName.Equals("DEPTH5"))
		{
			slotIndex = 4;
		}
		else
		{
			if (!layerName.Equals("LAST_DEPTH"))
			{
				return null;
			}
			slotIndex = GetLastPopupDepth();
			if (slotIndex < 0)
			{
				return null;
			}
		}
		return _arrPopupInfo[slotIndex]._Camera;
	}

	public Transform GetPopupPivot(int depth)
	{
		// depth is 1-based, so 1 returns slot 0. Values outside 1 to 5 throw
		// IndexOutOfRangeException.
		return _arrPopupInfo[depth - 1]._Pivot;
	}

	public Transform GetPopupPivot(string layerName)
	{
		int slotIndex = 0;
		if (layerName.Equals("DEPTH1"))
		{
			slotIndex = 0;
		}
		else if (layerName.Equals("DEPTH2"))
		{
			slotIndex = 1;
		}
		else if (layerName.Equals("DEPTH3"))
		{
			slotIndex = 2;
		}
		else if (layerName.Equals("DEPTH4"))
		{
			slotIndex = 3;
		}
		else if (layerName.Equals("DEPTH5"))
		{
			slotIndex = 4;
		}
		else
		{
			if (!layerName.Equals("LAST_DEPTH"))
			{
				return null;
			}
			slotIndex = GetLastPopupDepth();
			if (slotIndex < 0)
			{
				return null;
			}
		}
		return _arrPopupInfo[slotIndex]._Pivot;
	}

	/// <summary>
	/// Returns true when the name matches no slot, so unknown layers read as occupied. Through
	/// GetPopupInfo, it also activates the matching slot's pivot.
	/// </summary>
	public bool HasPopupInLayer(string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		PopupInfo popupInfo = GetPopupInfo(layer);
		if (popupInfo == null)
		{
			return true;
		}
		return popupInfo._GoPopup != null;
	}

	public void UpdateLatency(long latency)
	{
		if (_guiHud != null)
		{
			_guiHud.UpdateLatency(latency);
		}
	}

	public void SetActiveHUD(bool flag)
	{
		// SetActive is called only when the state actually changes. Without a HUD, neither this
		// nor UpdateLatency does anything.
		if (_guiHud != null && _guiHud.gameObject.activeSelf != flag)
		{
			_guiHud.gameObject.SetActive(flag);
		}
	}

	/// <summary>
	/// The first call loads the button under the always-on-top pivot, and later calls only toggle
	/// its visibility. If the prefab is missing, nothing happens and the next call tries again.
	/// </summary>
	public void ShowRecordUI(bool show)
	{
		if (_guiIOSRecord != null)
		{
			_guiIOSRecord.ShowUI(show);
		}
		else
		{
			GameObject prefab = ResourceManager.Load("Prefab/GUI/IOS_RECORD_BUTTON") as GameObject;
			if (prefab != null)
			{
				GameObject goRecord = UnityEngine.Object.Instantiate(prefab);
				goRecord.name = goRecord.name.Replace("(Clone)", string.Empty);
				_guiIOSRecord = util.GetOrAddComponent<GUIIOSRecordComp>(goRecord);
				goRecord.transform.parent = _PivotAlwaysOnTop;
				goRecord.transform.localPosition = Vector3.zero;
				goRecord.transform.localScale = Vector3.one;
				_guiIOSRecord.ShowUI(show);
			}
		}
	}
}
