/*
 * Builds and fills the guild shop panel. Create instantiates the shop prefab and attaches this
 * component, and Initialize wires the child widgets once and rebuilds one row per shop entry for
 * the current guild shop level. It then brings stored per-slot shop levels up to that level and
 * fills the rows. _lstGuildShopInfo and _lstItemGuildShop are parallel lists filled in the same
 * order by InitShopList, and SetGuildShopItem pairs them by index. Initialize also requests
 * donation data with SetGuildShopItem as its callback, so the rows are filled once right away and
 * again when that reply arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIGuildShop : MonoBehaviour
{
    private GUIguild _owner;
    private bool _initialized;
    private GameObject _goHelp;
    private UIGrid _grid;
    private MojitoLocalize _mlGuildLevel;
    private UILabel _lblGuildCoin;
    private UITexture _textureGuildCoin;
    /// <summary>
    /// Shop entries for the current shop level, sorted by CompareItem; index i here matches row i
    /// in _lstItemGuildShop.
    /// </summary>
    private List<GUILD_SHOP_INFO> _lstGuildShopInfo = new List<GUILD_SHOP_INFO>();

    private List<ITEM_guild_shop_list> _lstItemGuildShop = new List<ITEM_guild_shop_list>();

    /// <summary>
    /// Loads the shop prefab, instantiates it under trParent and returns the new component;
    /// Initialize must be called before the panel is used.
    /// </summary>
    public static GUIGuildShop Create(Transform trParent)
    {
        GameObject original = ResourceManager.Load("Prefab/GUI/Guild/GUILD_UI_SHOP") as GameObject;
        GameObject goInstance = ResourceManager.Instantiate(original, trParent, -1, false);
        return goInstance.AddComponent<GUIGuildShop>();
    }

    public void Initialize(GUIguild guiGuild)
    {
        this._owner = guiGuild;
        util.Unused(this._owner);
        // Widget lookup and listener hookup happen only on the first Initialize, so reopening the
        // tab does not register the help handlers again.
        if (!this._initialized)
        {
            this.InitComponent();
            this._initialized = true;
        }
        this.InitShopList();
        // Ensures the update message goes out at most once per Initialize, however many slots need
        // their level changed.
        bool updateSent = false;
        for (int i = 0; i < GameGlobal.Instance().EquipInfo.userGuildShop.Length; i++)
        {
            // A slot is updated only when it is non-null, its level differs from the current shop
            // level, and slot 0 holds a non-zero productID.
            if (GameGlobal.Instance().EquipInfo.userGuildShop[i] != null && GameGlobal.Instance().EquipInfo.userGuildShop[i].level != GuildManager.instance.GetGuildShopLevel() && GameGlobal.Instance().EquipInfo.userGuildShop[0].productID != 0)
            {
                if (!updateSent)
                {
                    NetworkProcess.Instance().Send_CG_UPDATE_USER_GUILD_INFO();
                    updateSent = true;
                }
                // The local copy is overwritten after the send. For example, with shop level 3 and
                // two slots stored at level 2, one update is sent and both slots become level 3.
                GameGlobal.Instance().EquipInfo.userGuildShop[i].level = GuildManager.instance.GetGuildShopLevel();
            }
        }
        this.SetGuildShopItem();
        // The donation reply calls SetGuildShopItem again, so labels and rows refresh with the
        // server's data.
        GuildManager.instance.SendGuildUserDonate(new Action(this.SetGuildShopItem), false);
        base.gameObject.SetActive(true);
    }

    private void InitComponent()
    {
        this._goHelp = util.Find(base.gameObject, "btn_info/detail", false);
        this._grid = util.GetComponent<UIGrid>(util.Find(base.gameObject, "ScrollView/grid", false));
        this._mlGuildLevel = util.GetComponent<MojitoLocalize>(util.Find(base.gameObject, "guild_lv/lv", false));
        this._lblGuildCoin = util.GetComponent<UILabel>(util.Find(base.gameObject, "coin/label", false));
        this._textureGuildCoin = util.GetComponent<UITexture>(util.Find(base.gameObject, "coin/ico", false));
        // The info button and the close area inside its detail panel share one handler, and each
        // click toggles the panel.
        UIEventListener helpListener = UIEventListener.Get(util.Find(base.gameObject, "btn_info", false));
        helpListener.onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_help);
        UIEventListener helpCloseListener = UIEventListener.Get(util.Find(base.gameObject, "btn_info/detail/TouchClose/BC", false));
        helpCloseListener.onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_help);
    }

    /// <summary>
    /// Linear scan of the player's shop slots, skipping null entries; returns true if any slot
    /// holds this productID.
    /// </summary>
    private bool IsEquiped(int productID)
    {
        for (int i = 0; i < GameGlobal.Instance().EquipInfo.userGuildShop.Length; i++)
        {
            if (GameGlobal.Instance().EquipInfo.userGuildShop[i] != null && productID == GameGlobal.Instance().EquipInfo.userGuildShop[i].productID)
            {
                return true;
            }
        }
        return false;
    }

    public void InitShopList()
    {
        // Old rows are removed first, so repeated calls rebuild the list instead of appending to
        // it.
        TransformEx.DestroyChildren(this._grid.transform);
        this._lstGuildShopInfo.Clear();
        this._lstItemGuildShop.Clear();
        for (int i = 0; i < DataManager.instance._guildShopInfoMap[GuildManager.instance.GetGuildShopLevel()].Count; i++)
        {
            this._lstGuildShopInfo.Add(DataManager.instance._guildShopInfoMap[GuildManager.instance.GetGuildShopLevel()][i]);
        }
        // Sorting happens before rows are created, so row i shows sorted entry i when
        // SetGuildShopItem pairs them.
        this._lstGuildShopInfo.Sort(new Comparison<GUILD_SHOP_INFO>(this.CompareItem));
        for (int j = 0; j < this._lstGuildShopInfo.Count; j++)
        {
            GameObject original = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_SHOP_LIST") as GameObject;
            GameObject goItem = ResourceManager.Instantiate(original, this._grid.transform, this._grid.gameObject.layer, false);
            ITEM_guild_shop_list itemGuildShop = util.GetOrAddComponent<ITEM_guild_shop_list>(goItem);
            this._lstItemGuildShop.Add(itemGuildShop);
        }
        // Scroll position is reset and the grid laid out right away, so the newly created rows
        // start from the top.
        UIScrollView scrollView = util.GetOrAddComponent<UIScrollView>(util.Find(base.gameObject, "ScrollView", false));
        scrollView.ResetPosition();
        this._grid.repositionNow = true;
        this._grid.Reposition();
    }

    public void SetGuildShopItem()
    {
        this._mlGuildLevel.Set(new object[]
        {
            GuildManager.instance.GetGuildShopLevel()
        });
        this._lblGuildCoin.text = StringManager.Instance().GetStringThousandMarking(GameGlobal.Instance().Inventory.GetGuildCoinCount());
        // The coin icon is looked up as craft item 10000, the same item whose count SetShopInfo
        // reads.
        string textureNameFromItemType = StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_CRAFT, 10000);
        UtilForNGUI.SetTexture2(this._textureGuildCoin, textureNameFromItemType);
        // Relies on both lists having the same length, which InitShopList guarantees by adding one
        // row per entry.
        for (int i = 0; i < this._lstItemGuildShop.Count; i++)
        {
            this._lstItemGuildShop[i].Initialize(this._lstGuildShopInfo[i]);
        }
    }

    /// <summary>
    /// Refreshes existing rows in place without rebuilding them, and shows the coin count as a
    /// plain number with no thousands marks.
    /// </summary>
    public void SetShopInfo()
    {
        for (int i = 0; i < this._lstItemGuildShop.Count; i++)
        {
            this._lstItemGuildShop[i].Refresh();
        }
        this._lblGuildCoin.text = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_CRAFT, 10000, false).ToString();
    }

    private void OnButton_btn_help(GameObject go)
    {
        bool activeSelf = this._goHelp.activeSelf;
        this._goHelp.SetActive(!activeSelf);
    }

    /// <summary>
    /// Equipped products sort before unequipped ones, and ties sort by ascending displayOrder. For
    /// example, if lhs is equipped and rhs is not, the result is -1 and lhs comes first; if neither
    /// is equipped and their displayOrder values are 2 and 5, the result is -1.
    /// </summary>
    private int CompareItem(GUILD_SHOP_INFO lhs, GUILD_SHOP_INFO rhs)
    {
        bool lhsEquipped = this.IsEquiped(lhs.productID);
        bool rhsEquipped = this.IsEquiped(rhs.productID);
        bool sameEquipped = lhsEquipped == rhsEquipped;
        if (!sameEquipped)
        {
            return (!rhsEquipped) ? -1 : 1;
        }
        int orderCompare = lhs.displayOrder.CompareTo(rhs.displayOrder);
        return orderCompare;
    }
}
