/*
 * On Start, grows this object's UISprite by however much the widest and tallest referenced labels
 * exceed the base size; the sprite is never shrunk.
 */
using UnityEngine;

public class ResizeByLabel : MonoBehaviour {

    public GameObject[] _baseLabel;
    public int _baseWidth = 100;
    public int _baseHight = 20;

    // Use this for initialization
    void Start () {
        int w = 0;
        int h = 0;
        for( int idx = 0, count = _baseLabel.Length; idx < count; idx++ ) {
            if( _baseLabel[idx] != null ) {
                UILabel label = _baseLabel[idx].GetComponent<UILabel>();
                if( w < label.width )
                    w = label.width;
                if( h < label.height )
                    h = label.height;
            }
        }
        UISprite sprite = gameObject.GetComponent<UISprite>();
        // For example, with a base width of 100 and a widest label of 130, the sprite gains 30; a
        // widest label of 90 leaves the width unchanged.
        if( _baseWidth < w )
            sprite.width += w - _baseWidth;
        if( _baseHight < h )
            sprite.height += h - _baseHight;
    }
}
