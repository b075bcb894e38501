/*
 * Fills a skill card view. Initialize stores the card, looks up the star, arrow, image and text
 * children by name, fills them through SetInfo, and hides the arrow. SetInfo shows the star object
 * for card levels 2 to 5 and sets the name, the enchant-aware description and the skill texture.
 */
using UnityEngine;

public class GUIEquipSkillCard : MonoBehaviour {

    SkillCard skill_card_;

    GameObject star5_;
    GameObject star4_;
    GameObject star3_;
    GameObject star2_;

    GameObject arrow_;

    UITexture img_;
    UILabel name_;
    UILabel desc_;

    void InitComponent()
    {
        star5_ = util.Find(gameObject, "5star");
        star4_ = util.Find(gameObject, "4star");
        star3_ = util.Find(gameObject, "3star");
        star2_ = util.Find(gameObject, "2star");

        arrow_ = util.Find(gameObject, "ico_arrow");

        img_ = util.GetComponent<UITexture>(gameObject, "IMG_SKILL");
        name_ = util.GetComponent<UILabel>(gameObject, "name");
        desc_ = util.GetComponent<UILabel>(gameObject, "text");
    }

    public void Initialize(SkillCard skillCard)
    {
        skill_card_ = skillCard;

        InitComponent();

        SetInfo();

        arrow_.SetActive(false);
    }

    /// <summary>
    /// Uses the reference cached by Initialize, which must run first.
    /// </summary>
    public void SetActiveArrow(bool flag)
    {
        arrow_.SetActive(flag);
    }

    public void SetInfo()
    {
        // Hidden first so only the object for the current level stays visible.
        star5_.SetActive(false);
        star4_.SetActive(false);
        star3_.SetActive(false);
        star2_.SetActive(false);

        GameObject star_obj = null;
        switch (skill_card_.skillCardInfo.level)
        {
            case 5:
                star_obj = star5_;
                break;
            case 4:
                star_obj = star4_;
                break;
            case 3:
                star_obj = star3_;
                break;
            case 2:
                star_obj = star2_;
                break;
            // Any other level is logged and stops here with every star hidden, leaving the name,
            // description and image as they were.
            default :
                GodLib.MLog.LogError("Invalid skillCardInfo.level: " + skill_card_.skillCardInfo.level);
                return;
        }

        star_obj.SetActive(true);
        
        string skill_name = StringManager.Instance().GetString(skill_card_.skillCardInfo.nameStrID);
        name_.text = skill_name;

        string skill_desc = StringManager.Instance().GetSkillCardDesc(skill_card_.skillCardInfo, skill_card_.enchant_ability_id);
        desc_.text = skill_desc;

        string img_path = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, skill_card_.skillCardInfo.spriteName);
        UtilForNGUI.SetTexture2(img_, img_path);
    }
}
