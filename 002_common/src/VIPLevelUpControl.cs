/*
 * Copies four public fill values onto four card textures every frame, skipping textures left
 * unassigned, and forwards a level-change call to an optional callback.
 */
using System;
using UnityEngine;

public class VIPLevelUpControl : MonoBehaviour
{
    public UITexture _Card1;
    public UITexture _Card2;
    public UITexture _Card3;
    public UITexture _Card4;

    /// <summary>
    /// Not serialized, so it has to be assigned from code; OnLevelChange does nothing while it is
    /// null.
    /// </summary>
    [NonSerialized]
    public Action _OnEventLevelChangeCb;

    public float _FillAmount1 = 1.0f;
    public float _FillAmount2 = 1.0f;
    public float _FillAmount3 = 1.0f;
    public float _FillAmount4 = 1.0f;

    public void OnLevelChange()
    {
        if (_OnEventLevelChangeCb != null)
            _OnEventLevelChangeCb();
    }

    void Update()
    {
        if(_Card1 != null)
            _Card1.fillAmount = _FillAmount1;
        if (_Card2 != null)
            _Card2.fillAmount = _FillAmount2;
        if (_Card3 != null)
            _Card3.fillAmount = _FillAmount3;
        if (_Card4 != null)
            _Card4.fillAmount = _FillAmount4;
    }
}
