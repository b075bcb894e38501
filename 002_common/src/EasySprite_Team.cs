/*
 * Gives a sprite renderer its own material built from a team-colouring shader and sends the
 * inspector's hue shift, alpha, saturation, brightness and tint to it, in the editor as well as in
 * play mode. Awake creates and assigns the material, Update sends every value again each frame so
 * slider edits show at once, and OnDestroy can restore the default sprite shader.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Easy Sprites 2D/Team")]
public class EasySprite_Team : MonoBehaviour
{

    [Range(0, 360)]
    public float _HueShift;

    private Material tempMaterial;

    [Range (0, 1)]
    public float _Alpha = 1;
    public float _Saturation = 1;
    public float _ValueBrightness = 1;



    public Color _Color = new Color32(255, 255, 255, 255);

    void Start()
    {
    		
    }

    void Awake()
    {
        // A new material per component keeps one object's colour changes from reaching others; a
        // Renderer must exist on the same object.
        tempMaterial = new Material(Shader.Find("EasySprite2D/Team_EasyS2D"));
        GetComponent<Renderer>().sharedMaterial = tempMaterial;
        // The shader receives the inverse of _Alpha, so the default 1 sends 0 and 0.25 sends 0.75.
        GetComponent<Renderer>().sharedMaterial.SetFloat("_Alpha", 1 - _Alpha);
        GetComponent<Renderer>().sharedMaterial.SetFloat("_HueShift", _HueShift);
        GetComponent<Renderer>().sharedMaterial.SetFloat("_Sat", _Saturation);
        GetComponent<Renderer>().sharedMaterial.SetFloat("_Val", _ValueBrightness);

        GetComponent<Renderer>().sharedMaterial.SetColor("_Color", _Color);
    }

    void Update()
    {
        // Repeats Awake's values every frame so edits made while running appear without
        // reassigning the material.
        GetComponent<Renderer>().sharedMaterial.SetFloat("_Alpha", 1 - _Alpha);
        GetComponent<Renderer>().sharedMaterial.SetFloat("_HueShift", _HueShift);
        GetComponent<Renderer>().sharedMaterial.SetFloat("_Sat", _Saturation);
        GetComponent<Renderer>().sharedMaterial.SetFloat("_Val", _ValueBrightness);

        GetComponent<Renderer>().sharedMaterial.SetColor("_Color", _Color);
    }

    void OnDestroy()
    {
        // The shader is swapped back only in the editor outside play mode, and only when the
        // active scene is no longer loaded.
        if (!Application.isPlaying && Application.isEditor)
        {
            if (!UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded)
            {
                GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Sprites/Default");
            }
        }
    }
}
