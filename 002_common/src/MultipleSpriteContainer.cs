/*
 * Holds a Sprite array assigned in the Inspector for other code to read; the class has no
 * behavior.
 */
using UnityEngine;

public class MultipleSpriteContainer : MonoBehaviour
{
    public Sprite[] _sprites;
}
