/*
 * Extends NGUI's drag-and-drop item so that a press-and-hold drag moves a clone while the original
 * stays in place. The clone keeps its original in origin_item_ and, on release, is checked against
 * the original's list of accepted types. A match hands the target to ProcessOnDragDropRelease and
 * destroys the clone. No surface, the original itself or an unaccepted surface sends the clone
 * back on a spring, after which the original's OnFinishMoveSpring runs and the clone is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GUIGodDragDropItem : UIDragDropItem
{
    [SerializeField]
    Type                        type_;

    [SerializeField]
    int                         slot_index_;

    /// <summary>
    /// Points to this item on the original, and to the dragged-from item on a clone.
    /// </summary>
    GUIGodDragDropItem          origin_item_;

    [SerializeField]
    SpringPosition              spring_position_;

    [SerializeField]
    protected UIWidget          ui_widget_;

    /// <summary>
    /// Set only on a clone, from OnClone until its return move ends.
    /// </summary>
    bool                        is_moving_ = false;
    public Type _Type { get { return type_; } }
    public int _SlotIndex { get { return slot_index_; } }
    public GUIGodDragDropItem _OriginItem { get { return origin_item_; } }

    public enum Type
    {
        SKILL_SMALL_EQUIP,
        SKILL_SMALL_MIX,
        SKILL_LARGE,
        CHARACTER_SMALL_ALL,
        CHARACTER_SMALL_MIX,
        CHARACTER_SMALL_SELL,
        CHARACTER_LARGE_SELL,
        CHARACTER_LARGE,
        GOOD_LARGE,
        SKILL_ENCHANT,
        SKILL_SIMPLE,
        SKILL_SMALL_INVEN,
    }

    /// <summary>
    /// Filled by the owner through ClearDropPossibleType and RegisterDropPossibleType; the release
    /// checks read it from the original item.
    /// </summary>
    List<Type>                  lst_drop_possible_type_ = new List<Type>();
    public List<Type> _LstDropPossibleType { get { return lst_drop_possible_type_; } }

    public virtual void InitComponent()
    {

    }

    public virtual void Initialize(Type type, int slotIndex = -1)
    {
        type_ = type;
        slot_index_ = slotIndex;

        origin_item_ = this;

        // Widget and spring are added only when none is assigned, so repeat calls do not stack
        // components. The added spring starts disabled until MoveSpring needs it.
        if (ui_widget_ == null)
        {
            ui_widget_ = gameObject.AddComponent<UIWidget>();
        }

        if (spring_position_ == null)
        {
            spring_position_ = gameObject.AddComponent<SpringPosition>();
            spring_position_.worldSpace = true;
            spring_position_.strength = 20.0f;
            spring_position_.enabled = false;
        }

        cloneOnDrag = true;

        restriction = UIDragDropItem.Restriction.PressAndHold;
        pressAndHoldDelay = 0.3f;
    }
    
    public void ClearDropPossibleType()
    {
        lst_drop_possible_type_.Clear();
    }

    public void RegisterDropPossibleType(Type type)
    {
        lst_drop_possible_type_.Add(type);
    }

    protected virtual void OnFinishMoveSpring()
    {

    }

    void OnDisable()
    {
        // 아이템 하나가 이동중에 비활성화 시켜버리면 제거해주자.
        if (is_moving_ && gameObject != null )
        {
            Destroy(gameObject);
        }
    }

    protected virtual void MoveSpring(Vector3 from, Vector3 to)
    {
        transform.parent = UIDragDropRoot.root;

        transform.position = from;

        NGUITools.MarkParentAsChanged(gameObject);

        spring_position_.target = to;
        spring_position_.enabled = true;

        // Stopping by name cancels an earlier wait started the same way, so only one wait runs per
        // clone.
        StopCoroutine("CoWaitSpringMoveAndCallFinishReceiver");
		
		if (gameObject.activeInHierarchy && gameObject.activeSelf)
		{
            StartCoroutine("CoWaitSpringMoveAndCallFinishReceiver");
		}
		else
		{
			is_moving_ = false;
			Destroy(gameObject);
		}
    }

    IEnumerator CoWaitSpringMoveAndCallFinishReceiver()
    {
        while (true)
        {
            if (!spring_position_.enabled)
            {
                break;
            }

            float dist = Vector3.Distance(transform.position, spring_position_.target);

            // NGUI에 TweenPosition의 OnFinished 사용하지 않는 이유를 알거 같은데, 
            // 이런 코드를 작성해야하므로 패스하였습니다. 
            if (dist < 0.002f)
            {
                is_moving_ = false;

                break;
            }
            
            yield return null;
        }

        is_moving_ = false;

        // The finish hook runs on the original, not on this clone, which is destroyed right after.
        origin_item_.OnFinishMoveSpring();

        if (gameObject != null)
        {
            NGUITools.DestroyImmediate(gameObject);
        }
    }

    protected override void OnClone(GameObject goOrigin)
    {
        InitComponent();

        if (goOrigin != null)
        {
            GUIGodDragDropItem origin_item = goOrigin.GetComponent<GUIGodDragDropItem>();

            if (origin_item != null)
            {
                origin_item_ = origin_item;
            }
        }

        if (mDragScrollView != null) mDragScrollView.enabled = false;

        // Disable the button
        if (mButton != null) mButton.isEnabled = false;
        else if (mCollider != null) mCollider.enabled = false;

        // Remember the parent
        mParent = mTrans.parent;

        // Find the root object
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);

        // Find the grid
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);

        // Find the table
        mTable = NGUITools.FindInParents<UITable>(mParent);

        // Make this object draggable
        if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;

        Vector3 pos = mTrans.localPosition;
        pos.z = 0f;
        mTrans.localPosition = pos;

        // Disable the spring position (if any)
        TweenPosition tp = GetComponent<TweenPosition>();
        if (tp != null) tp.enabled = false;

        SpringPosition sp = GetComponent<SpringPosition>();
        if (sp != null) sp.enabled = false;

        // Trigger the grid and table lists
        NGUITools.MarkParentAsChanged(gameObject);

        // Marks the clone as moving so that OnDisable and the spring wait clean it up.
        is_moving_ = true;
    }

    protected virtual void ProcessOnDragDropRelease(GUIGodDragDropItem targetItem)
    {
        // The base handles only a null target and a drop onto the item itself, sending the clone
        // back to the original's position; other targets are left to overrides.
        if (targetItem == null)
        {
            MoveSpring(transform.position, origin_item_.transform.position);
            return;
        }

        if ( origin_item_.gameObject.GetHashCode() == targetItem.gameObject.GetHashCode())
        {
            // 자기 자신인 경우
            MoveSpring(transform.position, origin_item_.transform.position);
            return;
        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        // 하나도 맞지 않는 경우는 제거해준다.
        if ( surface == null )
        {
            ProcessOnDragDropRelease(null);
            return;
        }

        // 자기 자신이 가장 많이 들어가 있어서, 비교해본다. 
        if (origin_item_.gameObject.GetHashCode() == surface.GetHashCode())
        {
            ProcessOnDragDropRelease(_OriginItem);
            return;
        }

        for (int i = 0; i < _OriginItem._LstDropPossibleType.Count; i++)
        {
            Type type = _OriginItem._LstDropPossibleType[i];

            // The surface's component is fetched on each pass and compared with each accepted type
            // in turn, and the first match wins.
            GUIGodDragDropItem item = surface.GetComponent<GUIGodDragDropItem>();

            if (item != null && item._Type == type)
            {
                ProcessOnDragDropRelease(item);

                // MoveSpring이 없는 경우가 있다. 삭제해주자.
                NGUITools.Destroy(gameObject);

                return;
            }
        }

        // A surface that is not an item of an accepted type sends the clone back.
        ProcessOnDragDropRelease(null);
    }

    public bool IsIntersects(Bounds dst_bounds)
    {
        return mCollider.bounds.Intersects(dst_bounds);
    }

}
