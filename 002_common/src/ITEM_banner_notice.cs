/*
 * Stores a notice banner's index and link URL for other code to read back; the URL starts as an
 * empty string, not null.
 */
using UnityEngine;

public class ITEM_banner_notice : MonoBehaviour
{
    private int _notice_index;
    private string _link_url = string.Empty;

    public void SetIndex(int index)
    {
        this._notice_index = index;
    }

    public int GetIndex()
    {
        return this._notice_index;
    }

    public void SetLinkUrl(string url)
    {
        this._link_url = url;
    }

    public string GetLinkUrl()
    {
        return this._link_url;
    }
}
