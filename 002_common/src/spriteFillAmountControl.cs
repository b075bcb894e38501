/*
 * Copies the public FillAmount onto the UISprite on the same object every frame, doing nothing
 * when no UISprite is there.
 */
using UnityEngine;

public class spriteFillAmountControl : MonoBehaviour
{
    UISprite uiSprite;

    public float FillAmount = 1.0f;

    void Awake()
    {
        uiSprite = this.GetComponent<UISprite>();
    }

    void Update()
    {
        if (uiSprite == null)
            return;

        uiSprite.fillAmount = FillAmount;
    }
}
