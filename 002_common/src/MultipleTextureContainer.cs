/*
 * Holds a Texture array assigned in the Inspector for other code to read; the class has no
 * behavior.
 */
using UnityEngine;

public class MultipleTextureContainer : MonoBehaviour
{
    public Texture[] _textures;
}
