/*
 * Static helpers for NGUI widgets: setting sprites and atlases, loading textures from resources or
 * web URLs, wiring button and slider events to a MonoBehaviour method by name, enabling buttons
 * and shifting widget depth. Loading goes through ResourceManager and TextureManager, and bad
 * arguments are logged and skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using UnityEngine;

public static class UtilForNGUI
{
    /// <summary>
    /// Only the method name of these callbacks is used, so the method must be declared on the
    /// MonoBehaviour passed with it.
    /// </summary>
    public delegate void BUTTON_CALLBACK(GameObject go);
    public delegate void BUTTON_CALLBACK_VOID();

    /// <summary>
    /// 마우스 갖다 대었을 때 버튼의 이미지가 바껴야 하는데 이 기능은 버튼 단위로만 지원함.
    /// 버튼 하나에 아이콘(스프라이트)과 텍스트(라벨) 두 개의 이미지만 적용되었을 때 사용하는 함수
    /// pressed 이미지 표현은 이 함수 사용 후 UIButton에서 따로 처리하면됨.
    /// </summary>
    public static void HoverSetSprite(UISprite sprite, string spriteName)
    {
        if (sprite == null)
        {
            MLog.LogError("null sprite");
            return;
        }
        GameObject go = sprite.gameObject;
        if (go == null)
        {
            MLog.LogError("go == null");
            return;
        }
        Transform btnTr = go.transform.parent;
        if (btnTr == null)
        {
            MLog.LogError("btnTr == null");
            return;
        }
        UIButton uiBtn = btnTr.GetComponent<UIButton>();
        if (uiBtn == null)
        {
            MLog.LogError("uiBtn == null");
            return;
        }

        // The parent UIButton's normalSprite is set too, so the button shows this sprite when it
        // returns to its normal state.
        sprite.spriteName = spriteName;
        uiBtn.normalSprite = spriteName;
    }

    /// <summary>
    /// 전체 Path를 입력으로 받아 SetSprite 처리
    /// </summary>
    public static void SetSprite2(UISprite uiSprite, string spriteName)
    {
        // Example: "UI/icon_a" loads atlas "Atlas/UI" and sets sprite "icon_a"; parts after the
        // second are ignored. A name with no slash keeps the current atlas.
        string[] fileInfo = spriteName.Split('/');

        if (fileInfo.Length >= 2)
            SetSprite(uiSprite, fileInfo[1], string.Format("Atlas/{0}", fileInfo[0]));
        else
            SetSprite(uiSprite, fileInfo[0], string.Empty);
    }

    /// <summary>
    /// 특정 UISprite에 대한 SetSprite
    /// </summary>
    public static void SetSprite(UISprite uiSprite, string spriteName, string atlasPath = "")
    {
        if (uiSprite == null)
        {
            MLog.LogError("this is not sprite obj");
            return;
        }

        // An empty path leaves the sprite's current atlas in place.
        if (string.IsNullOrEmpty(atlasPath) == false)
        {
            uiSprite.atlas = ResourceManager.Load(atlasPath, typeof(UIAtlas)) as UIAtlas;
        }

        uiSprite.spriteName = spriteName;
    }

    public static void SetTextureFromURL(UITexture uiTex, string url)
    {
        if (uiTex != null)
        {
            // Only strings starting with "http" are accepted, which includes https; anything else
            // leaves the texture unchanged.
            if (url == null || !url.StartsWith("http"))
            {
                // NOTE : url 없음 처리
                MLog.LogWarning("Invalid SetTextureFromURL:" + url);
                return;
            }

            // The download coroutine runs on the TextureManager instance, so it does not depend on
            // the caller's object staying active.
            TextureManager.instance.StartCoroutine(
                TextureManager.instance.CoSetDownloadOrCashingTexture(uiTex, url)
                );
        }
    }

    public static void SetProfileImageFromURL(UITexture uiTex, string url)
    {
        if (uiTex != null)
        {
            // A missing or non-http URL falls back to the default profile texture instead of
            // leaving the old one.
            if (string.IsNullOrEmpty(url) || !url.StartsWith("http"))
            {
                UtilForNGUI.SetTexture2(uiTex, "Sprite/defaultProfileIcon");
                return;
            }

            TextureManager.instance.StartCoroutine(
                TextureManager.instance.CoSetDownloadOrCashingTexture(uiTex, url)
                );
        }
    }

    
    /// <summary>
    /// 특정 UITexture에 대한 SetTexture2
    /// </summary>
    public static void SetTexture2(UITexture uiTex, string textureName)
    {
        if (uiTex == null)
        {
            MLog.LogError("SetTexture2 : Null Texture = " + textureName);
            return;
        }

        // A missing resource clears the texture rather than keeping the previous one.
        if (ResourceManager.Has(textureName))
        {
            uiTex.mainTexture = ResourceManager.Load(textureName) as Texture;
        }
        else
        {
            MLog.Log("Cannot find texture : " + textureName);
            uiTex.mainTexture = null;
        }
    }

    public static void ButtonEventSet(MonoBehaviour mono, string btnGameObjectName, BUTTON_CALLBACK callback)
    {
        UIButton uiBtn = util.GetComponent<UIButton>(mono.gameObject, btnGameObjectName, false);
        if (uiBtn == null)
        {
            MLog.LogError("ButtonEventSet uiBtn is NULL!!!");
            return;
        }
        
        if (callback == null)
        {
            MLog.LogError("ButtonEventSet callback is NULL!!!");
            return;
        }
        
        EventDelegate eventDelegate = new EventDelegate();
        // Bound by method name on mono, with the button's GameObject as parameter 0; a button
        // found by name under mono gets the delegate added to its onClick.
        eventDelegate.Set(mono, callback.Method.Name);
        eventDelegate.parameters[0] = util.MakeParameter(uiBtn.gameObject, typeof(GameObject));
        uiBtn.onClick.Add(eventDelegate);
    }

    public static void SetSliderValue(UIProgressBar uiSlider, float cur, float max)
    {
        if (uiSlider == null)
            return;

        // A zero max gives 0 instead of dividing; other results are not clamped here.
        if (max == 0f)
        {
            uiSlider.value = 0f;
            return;
        }

        uiSlider.value = cur / max;
    }

    public static void SetSliderChangeEvent(MonoBehaviour mono, UIProgressBar uiSlider, BUTTON_CALLBACK_VOID callback)
    {
        if (mono == null || uiSlider == null || callback == null)
            return;

        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(mono, callback.Method.Name);
        uiSlider.onChange.Add(eventDelegate);
    }

    public static void SetButtonEnable(UIButton btn, bool isActive)
    {
        // Besides enabling or disabling the component, the visual state is set so the button looks
        // normal or disabled.
        UIButtonColor.State state = UIButtonColor.State.Disabled;

        if (isActive == true)
            state = UIButtonColor.State.Normal;

        btn.enabled = isActive;
        btn.SetState(state, false);
    }

    public static void SetButtonEnable(UIButton[] btns, bool isActive)
    {
        UIButtonColor.State state = UIButtonColor.State.Disabled;
        if (isActive == true)
            state = UIButtonColor.State.Normal;

        IEnumerator itor = btns.GetEnumerator();
        while (itor.MoveNext())
        {
            UIButton entity = itor.Current as UIButton;
            entity.enabled = isActive;
            entity.SetState(state, false);
        }
    }

    /// <summary>
    /// Adds addDepth to every widget under go, inactive ones included; e.g. depths 3 and 5 with 10
    /// become 13 and 15.
    /// </summary>
    public static void AddDepth(GameObject go, int addDepth)
    {
        if (addDepth == 0)
            return;

        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
        if (widgets == null)
            return;

        for(int i = 0;i < widgets.Length ; i ++)
        {
            widgets[i].depth = widgets[i].depth + addDepth;
        }
    }
}
