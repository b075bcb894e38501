/*
 * Shows one goods item with close and unequip buttons; the popup argument carries the item and a
 * callback to run on unequip. The unequip button plays the out sound, starts the closing animation
 * and runs the callback right away, because StartCoroutine returns at the coroutine's first yield.
 */
using System.Collections;
using UnityEngine;

public class POPUP_goods_popup_unequip : POPUP_Base
{
    public class ARG
    {
        public Goods goods;
        public System.Action cbUnequip;
    }

    ITEM_GoodsBasic _item;
    System.Action _cbUnequip;
    ARG _arg;
    bool _initialized;

    void InitComponent()
    {
        PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "item/PI_ITEM");
        prefabInstance.Initialize();
        _item = util.GetOrAddComponent<ITEM_GoodsBasic>(prefabInstance.Instance);

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        UIEventListener.Get(util.Find(gameObject, "btn_unequip")).onClick = OnButton_btn_unequip;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        _arg = (ARG)_PopupInfo.arg;
        _cbUnequip = _arg.cbUnequip;

        // CoClose leaves the object inactive rather than removing it, so it is switched back on
        // here.
        gameObject.SetActive(true);

        if (_initialized == false)
        {
            InitComponent();
            _initialized = true;
        }

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);

        util.PlayPopupInSound();
        _item.Initialize(_arg.goods, false);
    }

    void Close()
    {
        util.PlayPopupOutSound();
        StartCoroutine(CoClose());
    }

    IEnumerator CoClose()
    {
        yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "common_popup_out", null));
        gameObject.SetActive(false);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    /// <summary>
    /// The close button goes through PopupManager instead, while this path only hides the object
    /// after the out animation.
    /// </summary>
    void OnButton_btn_unequip(GameObject go)
    {
        Close();

        if (_cbUnequip != null)
        {
            _cbUnequip();
        }
    }
}
