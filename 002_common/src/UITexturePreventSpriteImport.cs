/*
 * Marks a failed sprite import by logging the parent's path as an error. It adds an error texture
 * matching texParent's size, drawn one depth above it. The marker object destroys itself when
 * disabled.
 */
using UnityEngine;


[ExecuteInEditMode]
public class UITexturePreventSpriteImport : MonoBehaviour {



    public void Set(GameObject goParent, UITexture texParent)
    {
        Debug.LogError("Sprite Import Error:" + util.GetGameObjectFullPath(goParent), goParent);

        UITexture materialTexture = gameObject.AddComponent<UITexture>();

        materialTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        materialTexture.mainTexture = ResourceManager.Load("Sprite/sprite_import_error") as Texture;
        materialTexture.width = texParent.width;
        materialTexture.height = texParent.height;
        materialTexture.depth = texParent.depth + 1;
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }

}
