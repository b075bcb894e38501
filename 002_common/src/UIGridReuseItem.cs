/*
 * Marks one pooled grid item: it stores the data index it shows, -1 when free, and forwards its
 * presses with that index to the owning UIGridReuse.
 */
using UnityEngine;

/// <summary>
/// LIST Button Data
/// </summary>
public class UIGridReuseItem : MonoBehaviour
{
    private UIGridReuse _owner;
    public int _Index = -1;
    public bool _Pressed { get; private set; }

    public void Initialize(UIGridReuse owner)
    {
        _owner = owner;

        UIEventListener.Get(gameObject).onPress = OnItemPress;
    }

    public bool IsActive()
    {
        return _Index >= 0;
    }

    /// <summary>
    /// Orders items by _Index, so free items (-1) come first.
    /// </summary>
    public int CompareTo(UIGridReuseItem target)
    {
        if (this._Index > target._Index)
            return 1;
        if (this._Index < target._Index)
            return -1;
        return 0;
    }

    void OnItemPress(GameObject go, bool state)
    {
        _Pressed = state;

        _owner.OnItemPress(_Index, state);
    }
}
