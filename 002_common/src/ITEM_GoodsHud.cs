/*
 * Shows one goods slot of the HUD: an icon with its active count, or an empty placeholder when no
 * goods id is set. SetGoods sets the whole display. UpdateGoodsCount later changes only the count,
 * and only for the same goods id when the count is limited. Initialize must run before the others
 * because it caches the child objects.
 */
using UnityEngine;

public class ITEM_GoodsHud : MonoBehaviour
{
    GameObject _goGoods;
    GameObject _goGoodsEmpty;
    GameObject _goActiveCountZero;
    UITexture _texIco;
    UILabel _lblCount;
    GameObject _goActiveUnlimited;

    System.Action<ITEM_GoodsHud> _cbClick;

    /// <summary>
    /// Both start at -1: no goods id is set and the count is unlimited.
    /// </summary>
    int _goodsId = -1;
    int _activeCount = -1;

    public int GoodsId()
    {
        return _goodsId;
    }

    public void Initialize(System.Action<ITEM_GoodsHud> cbClick)
    {
        _cbClick = cbClick;

        _goGoods = util.Find(this.gameObject, "goods");
        _goGoodsEmpty = util.Find(this.gameObject, "goods_empty");
        _goActiveCountZero = util.Find(this.gameObject, "goods/end_frame");
        _texIco = util.GetComponent<UITexture>(_goGoods, "item");
        _lblCount = util.GetComponent<UILabel>(_goGoods, "count/Label");
        _goActiveUnlimited = util.Find(_goGoods, "count/ico_limited");

        // The click is bound to the goods child, not the root, so the empty placeholder has no
        // click binding.
        UIEventListener.Get(_goGoods).onClick = OnClickItem;
    }

    public void SetGoods(int goodsId, int activeCount)
    {
        _goodsId = goodsId;
        _activeCount = activeCount;

        // Any id of 0 or below counts as empty and shows the placeholder.
        if (_goodsId > 0)
        {
            _goGoods.SetActive(true);
            _goGoodsEmpty.SetActive(false);

            string icoName = StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_GOODS, goodsId);
            UtilForNGUI.SetTexture2(_texIco, icoName);
            // -1 shows the unlimited icon and hides the number, and 0 also shows the end frame;
            // for example 2 shows only the label "2".
            _goActiveUnlimited.SetActive(activeCount == -1);
            _goActiveCountZero.SetActive(activeCount == 0);
            _lblCount.gameObject.SetActive(activeCount != -1);
            _lblCount.text = activeCount.ToString();
        }
        else
        {
            _goGoods.SetActive(false);
            _goGoodsEmpty.SetActive(true);
        }
    }

    public void UpdateGoodsCount(int goodsId, int activeCount)
    {
        // Ignored for another goods id or for unlimited goods. The label's visibility is not
        // changed here, so a label hidden by SetGoods stays hidden.
        if (_goodsId == goodsId && _activeCount != -1)
        {
            _goActiveCountZero.SetActive(activeCount == 0);
            _lblCount.text = activeCount.ToString();
        }
    }

    void OnClickItem(GameObject go)
    {
        if (_cbClick != null)
        {
            _cbClick(this);
        }
    }
}
