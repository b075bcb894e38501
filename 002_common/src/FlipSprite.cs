/*
 * Swaps the SpriteRenderer's sprite between flip_sprite and the sprite it held at Start; this also
 * runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FlipSprite : MonoBehaviour
{
    public Sprite flip_sprite;
    SpriteRenderer _sprite_renderer;
    Sprite _origin_sprite;

    void Awake()
    {
        _sprite_renderer = GetComponent<SpriteRenderer>();   
    }

    void Start()
    {
        // Flip should not be called before Start, since the restore target is captured here.
        _origin_sprite = _sprite_renderer.sprite;
    }

    public void Flip(bool flip)
    {
        if (flip)
        {
            // A null flip_sprite leaves the current sprite in place.
            if (this._sprite_renderer.sprite != this.flip_sprite && this.flip_sprite != null)
            {
                this._sprite_renderer.sprite = this.flip_sprite;
            }
        }
        else
        {
            if (this._sprite_renderer.sprite != this._origin_sprite)
            {
                this._sprite_renderer.sprite = this._origin_sprite;
            }
        }
    }
}
