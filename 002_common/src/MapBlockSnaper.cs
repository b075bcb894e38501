/*
 * Holds grid settings as serialized fields: 15 by 9 cells by default, a center, a block size and a
 * sticker range. It defines no methods.
 */
using UnityEngine;

[ExecuteInEditMode]
internal class MapBlockSnaper : MonoBehaviour
{
    public int _maxX = 15;
    public int _maxY = 9;
    public Vector2 _center = Vector2.zero;
    public Vector2 _blockSize = new Vector2(0.74f, 0.51f);
    public float _stickerRange = 0.4f;

    private bool _started;
}
