/*
 * Creates a copy of _prefab as a child of this object once, on Awake or an explicit Initialize
 * call, also in edit mode, and keeps that copy in Instance.
 */
using System;
using GodLib;
using UnityEngine;

// 프리팹을 인스턴스로 붙이는 스크립트
[ExecuteInEditMode]
[AddComponentMenu("Mojito/Prefab Instance")]
public class PrefabInstance : MonoBehaviour
{
	public GameObject	_prefab;

	public 	GameObject 	Instance { get; set; }

    public  bool        IsParentRoot { get; set; }
    //-----------------------------------
    private GameObject	_prePrefab;

	
	public int _addDepth;

    [NonSerialized]
    private GameObject  _goWillDestory;
    
    private bool   _initialized;
    public bool _refresh;
    
	private void Awake()
	{
        Initialize();
	}

	/// <summary>
	/// _initialized keeps repeated calls from adding a second copy. An existing child named after
	/// the prefab plus (Clone) is only recorded in _goWillDestory here, not removed.
	/// </summary>
	public void Initialize()
	{
		if (_initialized)
		{
			return;
		}
		
		if (_prefab != null)
		{	
			var childDFD = util.FindChildRecursive(gameObject.transform, string.Format("{0}(Clone)", _prefab.name));
			if (childDFD != null)
			{
				_goWillDestory = childDFD.gameObject;
			}

			_prePrefab = _prefab;
			Instance = AddChild(gameObject, _prefab);
		}

		_initialized = true;
	}

	/// <summary>
	/// The new child takes the parent's layer. A nonzero _addDepth is passed to
	/// UtilForNGUI.AddDepth for the new object.
	/// </summary>
	public GameObject AddChild(GameObject goParent, GameObject goPrefab)
	{
		GameObject	goNew = NGUITools.AddChild(goParent, goPrefab);
		NGUITools.SetLayer(goNew, goParent.layer);

		if (_addDepth != 0)
        {
            UtilForNGUI.AddDepth(goNew, _addDepth);
        }

		return goNew;
	}
}
