/*
 * Shows the level-up popup for the level passed as the popup argument. InitComponent binds the
 * level label, the two rows of three reward slots, the next-level guide and the OK button.
 * OnInitialized then fills the current-level rewards and, below max level, the next-level rewards
 * and guide text. Each slot is filled by SetItem. OK, the back button and a click on the back
 * board all close the popup.
 */
using UnityEngine;

public class POPUP_common_popup_user_level_up : POPUP_Base
{
    /// <summary>
    /// One reward slot: its root object plus the icon texture and count label, found under that
    /// root by child path.
    /// </summary>
    class Item
    {
        public GameObject _go;
        public UITexture _texIco;
        public UILabel _lblCount;

        public void InitComponent(GameObject go)
        {
            _go = go;
            _texIco = util.GetComponent<UITexture>(_go, "Texture");
            _lblCount = util.GetComponent<UILabel>(_go, "Label/Label");
        }
    }

    UILabel _lblIconLevel = null;
    UILabel _lblNextLevelGuide = null;
    GameObject _goNextLevel = null;
    Item[] _curLevelItem = new Item[3];
    Item[] _nextLevelItem = new Item[3];

    void InitComponent()
    {
        _goNextLevel = util.Find(gameObject, "next_Reward");
        _lblIconLevel = util.GetComponent<UILabel>(gameObject, "Label_levelup_num");
        _lblNextLevelGuide = util.GetComponent<UILabel>(gameObject, "next_Reward/lblNextLevelGuide");

        for (int i = 0; i < 3; i++)
        {
            _curLevelItem[i] = new Item();
            _curLevelItem[i].InitComponent(util.Find(gameObject, string.Format("Reward/item_{0}", i)));

            _nextLevelItem[i] = new Item();
            _nextLevelItem[i].InitComponent(util.Find(gameObject, string.Format("next_Reward/item_{0}", i)));
        }
        UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
        // The back button handler is registered by method name, so this string must stay the same
        // as OnButton_btn_ok.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok", 0);
        _cbClickBackBoard = OnButton_btn_ok;
    }

    void SetItem(Item item, REWARD_ITEM_INFO rewardItemInfo)
    {
        // A value of zero or less means the slot has no reward, so it is hidden instead of being
        // shown empty.
        if (rewardItemInfo.reward_iteminfo_value > 0)
        {
            string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)rewardItemInfo.reward_ItemType, rewardItemInfo.reward_iteminfoID);
            UtilForNGUI.SetTexture2(item._texIco, textureName);
            item._lblCount.text = StringManager.Instance().GetItemCountString(rewardItemInfo);
            item._go.SetActive(true);
        }
        else
        {
            item._go.SetActive(false);
        }
    }
    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // The argument is unboxed as an int, so callers must pass the new level as a boxed int.
        int curLevel = (int)(_PopupInfo.arg);

        var curUserLevelInfo = DataManager.instance.GetUserLevelInfo(curLevel);
        var nextUserLevelInfo = DataManager.instance.GetUserLevelInfo(curLevel + 1);

        _lblIconLevel.text = curLevel.ToString();
        bool isMaxLevel = (curLevel == DataManager.instance.GetMaxUserLevel());
        _goNextLevel.SetActive(!isMaxLevel);
        if (!isMaxLevel)
        {
            _lblNextLevelGuide.text = StringManager.Instance().GetSpecialString("NEXT_LEVELUP_GUIDE", (curLevel + 1));
        }
        for (int i = 0; i < 3; i++)
        {
            // rewardInfo is read at indexes 0 to 2, so each level entry needs at least three
            // rewards. A null entry leaves those slots in their prefab state.
            if (curUserLevelInfo != null)
            {
                SetItem(_curLevelItem[i], curUserLevelInfo.rewardInfo[i]);
            }

            if (nextUserLevelInfo != null)
            {
                SetItem(_nextLevelItem[i], nextUserLevelInfo.rewardInfo[i]);
            }
        }
    }

    public void OnButton_btn_ok(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
