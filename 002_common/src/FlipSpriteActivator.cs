using UnityEngine;

/// <summary>
/// Runs in the editor as well, so ticking Flip_Active in the inspector flips sprites without
/// entering play mode.
/// </summary>
[ExecuteInEditMode]
public class FlipSpriteActivator : MonoBehaviour
{
    public bool Flip_Active;
    private bool _current_active;

	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update () {
        // Its sprites are only walked when the flag changes, not on every frame.
        if (Flip_Active != _current_active)
        {
            _current_active = Flip_Active;
            FlipSprite(transform, _current_active);
        }
	}

    private void FlipSprite(Transform obj,bool flip)
    {
        FlipSprite sprite = obj.GetComponent<FlipSprite>();

        if (sprite != null)
        {
            sprite.Flip(flip);
        }

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            FlipSprite(obj.GetChild(i), flip);
        }
    }
}
