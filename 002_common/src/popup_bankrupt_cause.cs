/*
 * Shows the cause of a loss on the result screen, either as a skill card or as a goods item,
 * chosen from the cause type range. Show builds the view that fits, plays the slide-in animation
 * on "pivot" and makes "pivot" clickable. Each click runs OnButton_Show, which uses _isShow to
 * swap between the in and out animations.
 */
using UnityEngine;

public class popup_bankrupt_cause : MonoBehaviour
{
    /// <summary>
    /// Tracks whether the panel is slid in; OnButton_Show reads it to pick the next animation.
    /// </summary>
    bool _isShow;

    public popup_bankrupt_cause()
    {
    }

    public void Show(int causeType, int causeID)
    {
        // A negative causeID hides the panel and returns before the animation or the click handler
        // are set up.
        _isShow = false;
        if (causeID < 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // Both the skill card and the goods views are prepared first and their pivots hidden; the
        // branches below then turn on only the one that fits.
        PrefabInstance skillCardPrefab = util.GetComponent<PrefabInstance>(util.Find(gameObject, "pivot/skillcard_pivot/skillcard", false));
        skillCardPrefab.Initialize();
        ITEM_skillcard_large_list card = util.GetOrAddComponent<ITEM_skillcard_large_list>(skillCardPrefab.Instance);
        card.enabled = false;
        ITEM_GoodsHexa goods = util.GetOrAddComponent<ITEM_GoodsHexa>(gameObject, "pivot/goods_pivot/ITEM_GOODS_HEXA");
        goods.Initialize(null);      

        GameObject skillcardPivot = util.Find(gameObject, "pivot/skillcard_pivot", false);
        GameObject goodsPivot     = util.Find(gameObject, "pivot/goods_pivot", false);
        skillcardPivot.SetActive(false);
        goodsPivot.SetActive(false);
        // 안내 화살표 
        GameObject ImgInButton = util.Find(gameObject, "pivot/img_allow_in_button", false);
        GameObject ImgOutButton = util.Find(gameObject, "pivot/img_allow_out_button", false);
        ImgInButton.SetActive(true);
        ImgOutButton.SetActive(false);


        // Cause types below 5000 are skill cards, for example 1200. Types from 5000 to 99999 are
        // goods, looked up by causeID. Anything higher hides the panel.
        if (causeType < 5000)
        {
            _isShow = true;

            gameObject.SetActive(true);
            skillcardPivot.SetActive(true);
            USER_ITEM_SKILL userCard = new USER_ITEM_SKILL();
            userCard.iteminfo_skill_ID = causeID;
            // The card is built from a stand-alone user item with seq and limittime set to -1, so
            // it is not tied to a real inventory entry.
            userCard.seq = -1;
            userCard.limittime = -1;
            SkillCard data = SkillCard.Create(userCard);
            card.Initialize(data, -1);
        }
        else if (causeType < 100000)
        {
            ITEM_GOODS info;
            if (DataManager.instance._itemGoodsMap.TryGetValue(causeID, out info))
            {
                _isShow = true;
                gameObject.SetActive(true);
                goodsPivot.SetActive(true); 
                USER_ITEM_GOODS userGoods = new USER_ITEM_GOODS();
                userGoods.iteminfo_ID = causeID;
                // Shown at full experience, so the level and the description come from MaxExp and
                // not from any owned copy.
                userGoods.exp = Goods.MaxExp(userGoods.iteminfo_ID);
                Goods gg = Goods.Create(userGoods, false, 0);

                UILabel _goodsNameLabel = util.GetComponent<UILabel>(gameObject, "pivot/goods_pivot/text_goods_name", false);
                _goodsNameLabel.text = StringManager.Instance().GetItemTypeString(Define.ITEM_TYPE.ITEM_TYPE_GOODS, causeID);

                UILabel _goodsDescLabel = util.GetComponent<UILabel>(gameObject, "pivot/goods_pivot/text_goods_ability", false);
                _goodsDescLabel.text = StringManager.Instance().GetGoodsDesc(gg._id, gg._level, gg._transcendGrade, gg._transcendAbility);

                goods.SetGoods(gg);
            }
            else
            {
                // When causeID is not in the goods table the panel is hidden and _isShow stays
                // false, so a later click would play the "in" animation.
                gameObject.SetActive(false);
            }
            
        }
        else
        {
            gameObject.SetActive(false);
        }

        // Runs in every branch that did not return early, even when the panel was just hidden.
        Animation ani = util.GetComponent<Animation>(gameObject, "pivot", false);
        ani.Play("ingame_result_lose_cause_in");
        UIEventListener.Get(util.Find(gameObject, "pivot", false)).onClick = OnButton_Show;
    }

    void OnButton_Show(GameObject go)
    {

        Animation ani = util.GetComponent<Animation>(gameObject,"pivot", false);
        if (_isShow)
        {
            _isShow = false;
            if(ani != null)
            {
                ani.Play("ingame_result_lose_cause_out");
            }
        }
        else
        {
            _isShow = true;
            if(ani != null)
            {
                ani.Play("ingame_result_lose_cause_in");
            }
        }
    }


}
