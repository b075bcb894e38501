/*
 * Swaps lobby backgrounds: InitComponent must run first to find both sprite renderers, after which
 * OnEventChangeBackground copies the second sprite onto the first and hides the second.
 */
using UnityEngine;

public class LobbyBackgroundEvent : MonoBehaviour
{
    private SpriteRenderer _srCharacterBg1;
    private SpriteRenderer _srCharacterBg2;
    private Animation _aniChangeBg;
    private Character _selectedCharacter;

    public void InitComponent()
    {
        this._srCharacterBg1 = util.GetComponent<SpriteRenderer>(base.gameObject, "Anchor/Img_scene_bg", false);
        this._srCharacterBg2 = util.GetComponent<SpriteRenderer>(base.gameObject, "Anchor/Img_scene_bg_2", false);
        this._aniChangeBg = base.GetComponent<Animation>();
        util.Unused(this._aniChangeBg);
    }

    public void OnEventChangeBackground()
    {
        this._srCharacterBg1.sprite = this._srCharacterBg2.sprite;
        this._srCharacterBg2.gameObject.SetActive(false);
    }
}
