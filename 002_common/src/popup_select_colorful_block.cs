/*
 * Shows the colorful block popup in one of two states: a main frame with a brush tinted in the
 * player's color and paint particles, or a wait view while another player chooses.
 * ShowColorfulPopup colors and shows the frame, then after a delay hides it and tells the server
 * this player will select. ShowColorfulPopup_Auto shows the frame without coloring or a message,
 * ShowWaitSelect shows the wait view, and AllOff hides both.
 */
using System.Collections;
using UnityEngine;

public class popup_select_colorful_block : popup_base
{
    private GameObject _goMainFrame;
    private GameObject _goBtn1;
    private GameObject _goEnemy;

    public popup_select_colorful_block()
    {

    }

    /// <summary>
    /// Runs at the start of each show method, so _goMainFrame and _goEnemy are looked up again
    /// every time.
    /// </summary>
    private void InitComponent()
    {
        _goMainFrame = util.Find(gameObject, "mainFrame");
        _goEnemy = util.Find(gameObject, "wait");
    }

    public void ShowColorfulPopup(ingame_main main, int colorIndex, bool isTeam)
    {
        InitComponent();

        SkinnedMeshRenderer _objMeshBrush = util.GetComponent<SkinnedMeshRenderer>(_goMainFrame, "3rd_Brush_F/main_3d/M_Brush");
        // Reading Renderer.material gives this renderer its own material copy, so the tint does
        // not reach other users of the brush material.
        Material material = _objMeshBrush.material;
        ParticleSystem _objParticle = util.GetComponent<ParticleSystem>(_goMainFrame, "Eff_Colorful/paint_dissolve");
        ParticleSystem _objParticle_in = util.GetComponent<ParticleSystem>(_goMainFrame, "Eff_Colorful/paint_dissolve_in");

        if (isTeam)
        {
            material.SetColor("_ColorR", main._characterColors_Team[colorIndex]);
            Texture2D texture = ResourceManager.Load<Texture2D>("Effect/Material/1810/" + GetPaintMaterial(colorIndex, isTeam));
            // Setting the texture on sharedMaterial changes the material asset itself, so every
            // renderer using that material gets the texture.
            _objParticle.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", texture);
            _objParticle_in.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", texture);

        }
        else
        {
            material.SetColor("_ColorR", main._characterColors[colorIndex]);
            Texture2D texture = ResourceManager.Load<Texture2D>("Effect/Material/1810/" + GetPaintMaterial(colorIndex, isTeam));
            _objParticle.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", texture);
            _objParticle_in.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", texture);
        }

        gameObject.SetActive(true);

        ShowSelectColorfulOnoff(false);
        // Started by name, so it can also be stopped by name with StopCoroutine.
        StartCoroutine("Co_WaitSendPacket_Select");
    }

    public void ShowColorfulPopup_Auto()
    {
        InitComponent();

        gameObject.SetActive(true);

        ShowSelectColorfulOnoff(false);
    }

    public void ShowWaitSelect()
    {
        base.Show();
        InitComponent();

        gameObject.SetActive(true);

        ShowSelectColorfulOnoff(true);
        _main.UIBlackBox.SetActive(false); // 다른 팝업이 될 수 있으니 끈다
    }

    private void ShowSelectColorfulOnoff(bool isWait = false)
    {
        if (isWait == false)
        {
            _goMainFrame.SetActive(true);
            _goEnemy.SetActive(false);
        }
        else
        {
            _goMainFrame.SetActive(false);
            _goEnemy.SetActive(true);
        }
    }

    private IEnumerator Co_WaitSendPacket_Select()
    {
        yield return new WaitForSeconds(2.5f);

        _goMainFrame.SetActive(false);
        NetworkProcess.Instance().Send_CG_SELECT_COLORFUL_BLOCK_ONOFF(1); // 1 : 선택하겠다.	
    }

    public void AllOff()
    {
        _goMainFrame.SetActive(false);
        _goEnemy.SetActive(false);
    }

    /// <summary>
    /// Team play uses a different four-color palette than free-for-all; an index outside 0 to 3
    /// returns string.Empty.
    /// </summary>
    private string GetPaintMaterial(int index, bool isTeam = false)
    {
        if (isTeam == false)
        {
            if (index == 0) return "color_bg_red";
            if (index == 1) return "color_bg_blue";
            if (index == 2) return "color_bg_green";
            if (index == 3) return "color_bg_yellow";
            return string.Empty;
        }
        else
        {
            if (index == 0) return "color_bg_red";
            if (index == 1) return "color_bg_pink";
            if (index == 2) return "color_bg_blue";
            if (index == 3) return "color_bg_sky";
            return string.Empty;
        }
    }

    
}
