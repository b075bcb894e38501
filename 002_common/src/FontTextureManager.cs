/*
 * Lazily creates one FontTextureManager on a new container object the first time Instance is read.
 * Its Awake parents the container under a "ControllerBase" object, created and kept across scene
 * loads if none exists. SetLabel asks a label's dynamic font to render the "|" glyph at a size
 * chosen by the current language. A per-font set makes every later call for an already handled
 * font do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GodLib;

public class FontTextureManager : MonoBehaviour
{
    private static FontTextureManager _instance = null;
    private static GameObject _container = null;

    public static FontTextureManager Instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed instance as missing too, so a new
            // container is built in that case.
            if (!_instance)
            {
                _container = new GameObject();
                _container.name = "FontTextureManagerContainer";
                _instance = (FontTextureManager)_container.AddComponent(typeof(FontTextureManager));
                _instance.Initialize();

                _container.transform.localPosition = Vector3.zero;
                _container.transform.localScale = Vector3.one;

                MLog.Log("FontTextureManagerContainer was created");
            }
            return _instance;
        }
    }

    /// <summary>
    /// Fonts whose glyph request has already been made, so each font is requested at most once.
    /// </summary>
    private HashSet<Font> _hasSetInitiliazed = new HashSet<Font>();

    void Awake()
    {
        GameObject commonParent = GameObject.Find("ControllerBase");
        if (commonParent == null)
        {
            commonParent = new GameObject("ControllerBase");
            DontDestroyOnLoad(commonParent);
        }

        commonParent.transform.localPosition = Vector3.zero;
        commonParent.transform.localScale = Vector3.one;
        commonParent.transform.localRotation = Quaternion.identity;

        transform.parent = commonParent.transform;
    }

    void Initialize()
    {
        
    }

    

    public void SetLabel(UILabel label)
    {
        // Labels with no dynamic font assigned have nothing to prepare.
        if (!label.trueTypeFont)
            return;

        if (_hasSetInitiliazed.Contains(label.trueTypeFont))
            return;

        // Korean and every unlisted language request size 1124, and Chinese requests 900.
        if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN)
            label.trueTypeFont.RequestCharactersInTexture("|", 1124);
        else if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_CHINESE)
            label.trueTypeFont.RequestCharactersInTexture("|", 900);
        else
            label.trueTypeFont.RequestCharactersInTexture("|", 1124);

        _hasSetInitiliazed.Add(label.trueTypeFont);
    }
    
}
