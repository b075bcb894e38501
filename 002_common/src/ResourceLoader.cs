/*
 * Loads textures by path onto UITexture components, either through ResourceManager.Load or from an
 * asset bundle, as BuildSetting._useResources selects. One lazily found or created instance runs
 * these loads as coroutines. Loads whose paths share the same first segment run one at a time:
 * each coroutine waits while that segment is in the static _ResourceCheck_Name list, adds it,
 * loads, then removes it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GodLib;

public class ResourceLoader : MonoBehaviour
{
    /// <summary>
    /// Cached singleton that the instance getter fills in on first use.
    /// </summary>
    private static ResourceLoader s_Instance = null;
    [HideInInspector]
    public static List<string> _ResourceCheck_Name = new List<string>();

    /// <summary>
    /// Returns the cached instance, else one found in the scene, else a new persistent GameObject
    /// carrying this component.
    /// </summary>
    public static ResourceLoader instance
    {
        get
        {
            if (!s_Instance)
            {
                s_Instance = FindObjectOfType(typeof(ResourceLoader)) as ResourceLoader;

                if (!s_Instance)
                {
                    var loaderObj = new GameObject();
                    loaderObj.name = "ResourceLoader";
                    s_Instance = loaderObj.AddComponent(typeof(ResourceLoader)) as ResourceLoader;
                    DontDestroyOnLoad(s_Instance);
                }
            }
            return s_Instance;
        }
    }

    public void Init()
    {
    }

    /// <summary>
    /// Parents this object under a root named PlatformControllerBase, creating that root and
    /// keeping it across scene loads if it does not exist, with its local transform reset.
    /// </summary>
    void Awake()
    {
        var parentObj = GameObject.Find("PlatformControllerBase");

        if (parentObj == null)
        {
            parentObj = new GameObject("PlatformControllerBase");
            DontDestroyOnLoad(parentObj);
        }

        parentObj.transform.localPosition = Vector3.zero;
        parentObj.transform.localScale = Vector3.one;
        parentObj.transform.localRotation = Quaternion.identity;

        transform.parent = parentObj.transform;
    }

    //texture
    public void Load_Texture(string textureName, UITexture texture2D, bool Perfect = false)
    {
        MLog.Log(string.Format("Load_Texture: textureName:{0}", textureName));

        if(BuildSetting._useResources)
        {
            StartCoroutine(Load_Resource_Texture(textureName, texture2D, Perfect));
        }
        else
        {
            StartCoroutine(Load_AssetBundle_Texture(textureName, texture2D, Perfect));
        }
    }

    //=========================================================
    // Load_Resource
    // - use : StartCoroutine 
    //=========================================================
    public IEnumerator Load_Resource_Texture(string textureName, UITexture texture2D, bool Perfect = false)
    {
        // Lowercasing makes differently cased paths map to the same bundle key, e.g. "Atlas/Hero"
        // becomes "atlas/hero" with bundle name "atlas"; a path without "/" makes IndexOf return
        // -1 and Substring throw.
        textureName = textureName.ToLower();

        string bundleName = textureName.Substring(0, textureName.IndexOf("/"));

        // Polls once per frame until no other load holds this bundle name.
        while (_ResourceCheck_Name.Contains(bundleName))
        {
            yield return null;
        }

        if (texture2D != null)
        {
            _ResourceCheck_Name.Add(bundleName);

            MLog.Log(string.Format("bundleName:{0}, textureName:{1}", bundleName, textureName));

            texture2D.mainTexture = ResourceManager.Load(textureName) as Texture2D;

            if (Perfect)
            {
                texture2D.MakePixelPerfect();
            }
        }

        _ResourceCheck_Name.Remove(bundleName);
    }

    //=========================================================
    // Load_AssetBundle
    // - use : StartCoroutine 
    //=========================================================
    public IEnumerator Load_AssetBundle_Texture(string textureName, UITexture texture2D, bool Perfect = false)
    {
        // Same bundle-name derivation as the Resources path, so both loaders share one key space.
        textureName = textureName.ToLower();

        string bundleName = textureName.Substring(0, textureName.IndexOf("/"));

        while (_ResourceCheck_Name.Contains(bundleName))
        {
            yield return null;
        }

        // Claims the bundle name before the load so later callers wait on it.
        _ResourceCheck_Name.Add(bundleName);

        yield return null;

        var aBundle = ResourceManager.GetAssetBundle(textureName);

        if (aBundle != null)
        {
            // A missing asset releases the bundle name before stopping, so waiting loads are not
            // blocked forever.
            if (!aBundle.Contains(textureName))
            {
                MLog.LogError("Invalid objName : " + textureName + ", in AssetBundle : " + bundleName);
                _ResourceCheck_Name.Remove(bundleName);
                yield break;
            }

            if (texture2D != null)
            {
                texture2D.mainTexture = aBundle.LoadAsset(textureName) as Texture2D;

                if (Perfect)
                {
                    texture2D.MakePixelPerfect();
                }
            }
        }

        // Released whether or not a bundle was found.
        _ResourceCheck_Name.Remove(bundleName);
    }
}
