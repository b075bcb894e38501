/*
 * At Start, pushes this object away from the widest of the _baseLabel labels, on the axes that
 * _moveType selects. The distance is half of how far that label exceeds _baseWidth or _baseHight.
 * The object moves on an axis only where its position differs from the widest label's, and always
 * in the direction away from that label.
 */
using UnityEngine;

public class MoveByLabel : MonoBehaviour
{
    public enum MOVE_TYPE
    {
        BOTH = 0,
        WIDTH = 1,
        HEIGHT = 2,
    };

    public MoveByLabel.MOVE_TYPE _moveType;

    public GameObject[] _baseLabel;
    public int _baseWidth = 100;
    public int _baseHight = 20;

    private void Start()
    {
        int maxWidth = 0;
        int maxHeight = 0;
        GameObject widestLabel = null;
        int count = this._baseLabel.Length;
        for (int i = 0; i < count; i++)
        {
            // Null entries are skipped, but each assigned entry must carry a UILabel. maxHeight is
            // the widest label's height, not the tallest label's.
            if (this._baseLabel[i] != null)
            {
                UILabel label = this._baseLabel[i].GetComponent<UILabel>();
                if (maxWidth < label.width)
                {
                    maxWidth = label.width;
                    maxHeight = label.height;
                    widestLabel = this._baseLabel[i];
                }
            }
        }
        if (widestLabel == null)
        {
            return;
        }
        Vector3 localPosition = base.gameObject.transform.localPosition;
        if (this._moveType == MoveByLabel.MOVE_TYPE.BOTH || this._moveType == MoveByLabel.MOVE_TYPE.WIDTH)
        {
            if (this._baseWidth < maxWidth)
            {
                if (base.gameObject.transform.localPosition.x != widestLabel.transform.localPosition.x)
                {
                    if (localPosition.x < widestLabel.transform.localPosition.x)
                    {
                        // For example, with _baseWidth 100 and a widest label of 160, the object
                        // moves 30 further from the label.
                        localPosition.x -= (maxWidth - this._baseWidth) * 0.5f;
                    }
                    else
                    {
                        localPosition.x += (maxWidth - this._baseWidth) * 0.5f;
                    }
                }
            }
        }
        if (this._moveType == MoveByLabel.MOVE_TYPE.BOTH || this._moveType == MoveByLabel.MOVE_TYPE.HEIGHT)
        {
            if (this._baseHight < maxHeight)
            {
                // Equal positions count as aligned with the label, so there is no vertical move.
                if (base.gameObject.transform.localPosition.y != widestLabel.transform.localPosition.y)
                {
                    if (localPosition.y < widestLabel.transform.localPosition.y)
                    {
                        localPosition.y -= (maxHeight - this._baseHight) * 0.5f;
                    }
                    else
                    {
                        localPosition.y += (maxHeight - this._baseHight) * 0.5f;
                    }
                }
            }
        }
        base.gameObject.transform.localPosition = localPosition;
    }
}
