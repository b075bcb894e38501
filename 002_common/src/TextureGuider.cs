/*
 * Looks up a texture by name in an inspector-filled list of name/texture pairs. GetTexture returns
 * the first exact, case-sensitive match, or null if none matches.
 */
using UnityEngine;

[System.Serializable]
public class AidTextureGuider
{
    public string name;
    public Texture texture;
};

public class TextureGuider : MonoBehaviour
{
	public AidTextureGuider[] arrTexture;

	//프로젝트 코드
    public Texture GetTexture(string name)
    {
        Texture resPath = null;
        int len = arrTexture.Length;
        for (int i = 0; i < len; i++)
        {
            if (arrTexture[i].name.Equals(name))
            {
                resPath = arrTexture[i].texture;
                break;
            }
        }
        return resPath;
    }
    //프로젝트 코드
}
